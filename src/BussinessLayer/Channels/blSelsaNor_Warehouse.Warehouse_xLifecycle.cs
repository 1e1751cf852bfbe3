using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The gateway's Warehouse_x reports, roles, erase and inspect lifecycle, batches and faulty images.</summary>
    public partial class blSelsaNor_Warehouse
    {
        /// <summary>The users whom the user {UserID, WarehouseID, UserRoleID (all when 0), SubscriberProductID} sees, as {users}.</summary>
        public string GetAllUsers(Warehouse_UserModel obj)
        {
            var users = blSelsaNor_Warehouse_x.UsersOf(obj);
            return Warehouse_xAnswer(users.Count > 0, users.Count + " users", new CommonRoleEUserModel { users = users });
        }

        public string GetWarehouse_xReport(WarehouseXReportRequestModel obj) { return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().GetWarehouse_xReport(obj), ""); }

        public string GetWarehouse_x_Lite_Full_Report(WarehouseXReportRequestModel obj) { return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().GetWarehouse_x_Lite_Full_Report(obj), ""); }

        public string GetWarehouse_xliteReport(InspectionReportUDIDetail obj) { return Warehouse_xAnswer(JsonConvert.SerializeObject(new blSelsaNor_Warehouse_x().GetWarehouse_xliteReport(obj)), "Device not registered"); }

        public string GetAverageReport(WarehouseXReportRequestModel obj) { return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().GetAverageReport(obj), ""); }

        public string GetHourlyReport(WarehouseXReportRequestModel obj) { return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().GetHourlyReport(obj), ""); }

        /// <summary>Adds the role {Role, Permissions} (RoleID 0) or renames the role RoleID, and sets its permissions.</summary>
        public string AddUpdateRoles(AddUpdateRolePermissionModel obj)
        {
            if (string.IsNullOrWhiteSpace(obj?.Role)) return Warehouse_xAnswer(false, "Role is required");
            if (Db.QueryArray("SELECT 1 FROM Roles WHERE Role = @Role AND RoleID <> @RoleID", new { obj.Role, obj.RoleID }).Count > 0) return Warehouse_xAnswer(false, "A role of this name exists");
            long id = obj.RoleID;
            if (id == 0) id = Db.Insert("INSERT INTO Roles (Role) VALUES (@Role)", new { obj.Role });
            else if (Db.Execute("UPDATE Roles SET Role = @Role WHERE RoleID = @RoleID", new { obj.Role, obj.RoleID }) == 0) return Warehouse_xAnswer(false, "Role not found");
            Db.Execute("DELETE FROM RolePermission WHERE RoleID = @RoleID", new { RoleID = id });
            foreach (var permission in (obj.Permissions ?? new System.Collections.Generic.List<string>()).Where(p => !string.IsNullOrWhiteSpace(p)).Distinct(StringComparer.OrdinalIgnoreCase))
                Db.Execute("INSERT INTO RolePermission (RoleID, Permission) VALUES (@RoleID, @Permission)", new { RoleID = id, Permission = permission });
            return Warehouse_xAnswer(true, obj.RoleID == 0 ? "Role added" : "Role updated", new { RoleID = id });
        }

        /// <summary>Deletes (IsActive false) or restores (true) the role {RoleID}; a role that active users hold is not deleted.</summary>
        public string DeleteResetRoles(RolesModel obj)
        {
            if (!obj.IsActive && Db.QueryArray(@"SELECT 1 FROM WarehouseUserRole ur JOIN WarehouseUser u ON u.WarehouseUserID = ur.WarehouseUserID
                WHERE ur.UserRoleID = @RoleID AND u.IsActive = 1", new { obj.RoleID }).Count > 0)
                return Warehouse_xAnswer(false, "The role has active users");
            return Db.Execute("UPDATE Roles SET IsActive = @IsActive WHERE RoleID = @RoleID", new { obj.IsActive, obj.RoleID }) > 0
                ? Warehouse_xAnswer(true, obj.IsActive ? "Role restored" : "Role deleted") : Warehouse_xAnswer(false, "Role not found");
        }

        /// <summary>The roles with their permissions.</summary>
        public string GetRoles()
        {
            var roles = Db.Query<RolesModel>("SELECT RoleID, Role, IsActive FROM Roles ORDER BY RoleID");
            foreach (var role in roles)
                role.Permissions = Db.QueryArray("SELECT Permission FROM RolePermission WHERE RoleID = @RoleID ORDER BY Permission", new { role.RoleID }).Select(p => (string)p["Permission"]).ToList();
            return JsonConvert.SerializeObject(new CommonRolePermissionModel { Roles = roles });
        }

        private static string Warehouse_xAnswer(Warehouse_xResponseMessage answer) { return JsonConvert.SerializeObject(answer); }

        /// <summary>The erase of the devices {UDIs} of the Users starts now.</summary>
        public string UpdateEraserStartDate(EraseInspectModel obj)
        {
            return Warehouse_xAnswer(blSelsaNor_Warehouse_x.UpdateDevices(obj.UDIs, obj.SubscriberProductID, obj.Users, "EraseStartDate = CURRENT_TIMESTAMP, EraseEndDate = NULL, EraseStatus = 'Erasing', ErrorMessage = NULL", null, "erasing"));
        }

        /// <summary>The inspection of the devices {UDIs} of the Users starts now.</summary>
        public string UpdateInspectStartDate(EraseInspectModel obj)
        {
            return Warehouse_xAnswer(blSelsaNor_Warehouse_x.UpdateDevices(obj.UDIs, obj.SubscriberProductID, obj.Users, "InspectStartDate = CURRENT_TIMESTAMP, InspectEndDate = NULL", null, "inspecting"));
        }

        /// <summary>The inspection of the Warehouse_x Lite devices {UDIs} starts now.</summary>
        public string UpdateInspectStartDate_X_lite(EraseInspectModel obj)
        {
            return Warehouse_xAnswer(blSelsaNor_Warehouse_x.UpdateDevices(obj.UDIs, obj.SubscriberProductID, obj.Users, "InspectStartDate = CURRENT_TIMESTAMP, InspectEndDate = NULL", null, "inspecting", "IsLite = 1"));
        }

        public string UpdateInspectStartDate_X_Lite(EraseInspectModel obj) { return UpdateInspectStartDate_X_lite(obj); }

        /// <summary>The inspection of the one device {UDI} of the Users starts now.</summary>
        public string UpdateInspectSingleStartDate(EraseInspectStatusModel obj)
        {
            return Warehouse_xAnswer(blSelsaNor_Warehouse_x.UpdateDevices(new[] { obj.UDI }, obj.SubscriberProductID, obj.Users, "InspectStartDate = CURRENT_TIMESTAMP, InspectEndDate = NULL", null, "inspecting"));
        }

        /// <summary>The erase of the device {UDI} stopped on an error {ErrorMessage}.</summary>
        public string UpdateErrorStatus(ErrorSatusModel obj)
        {
            if (string.IsNullOrWhiteSpace(obj?.ErrorMessage)) return Warehouse_xAnswer(false, "ErrorMessage is required");
            return Warehouse_xAnswer(blSelsaNor_Warehouse_x.UpdateDevices(new[] { obj.UDI }, obj.SubscriberProductID, null, "EraseStatus = 'Error', ErrorMessage = @ErrorMessage, EraseEndDate = CURRENT_TIMESTAMP", new { obj.ErrorMessage }, "in error"));
        }

        /// <summary>The erase of the device {UDI}, once started, ended now with Status Erased or Failed.</summary>
        public string UpdateErasedStatus(EraseInspectStatusModel obj)
        {
            if (obj?.Status != "Erased" && obj?.Status != "Failed") return Warehouse_xAnswer(false, "Status is Erased or Failed");
            return Warehouse_xAnswer(blSelsaNor_Warehouse_x.UpdateDevices(new[] { obj.UDI }, obj.SubscriberProductID, obj.Users, "EraseStatus = @Status, EraseEndDate = CURRENT_TIMESTAMP", new { obj.Status }, "erase ended", "EraseStartDate IS NOT NULL"));
        }

        /// <summary>The information the device {UDI} reports once erased replaces what was registered.</summary>
        public string UpdateContentAfterErase(Warehouse_xDeviceModel obj)
        {
            var values = JObject.FromObject(obj);
            if (obj.DeviceModelID == 0) values["DeviceModelID"] = null;
            return Warehouse_xAnswer(blSelsaNor_Warehouse_x.UpdateDevices(new[] { obj.UDI }, obj.SubscriberProductID, null, @"IMEI = @IMEI, SerialNumber = @SerialNumber, DeviceModelID = COALESCE(@DeviceModelID, DeviceModelID),
                Make = @Make, Model = @Model, StorageCapacity = @StorageCapacity, Color = @Color, OSVersion = @OSVersion", values, "updated", "EraseStatus = 'Erased'"));
        }

        /// <summary>
        /// A batch {BatchID, UDIs} is valid when every device is registered to one of the users ("1,2,...") the user sees; a valid
        /// batch is kept. Answers the batch with IsValid, Message and the refused devices.
        /// </summary>
        public string ValidateBatchID(Warehouse_xBatchModel obj)
        {
            var users = JsonConvert.SerializeObject((obj.users ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
            var devices = (obj.UDIs ?? new System.Collections.Generic.List<string>()).Select(udi => new { UDI = udi, Device = Db.QueryArray(@"SELECT DeviceID FROM Warehouse_xDevice WHERE UDI = @UDI
                AND (@SubscriberProductID = 0 OR SubscriberProductID = @SubscriberProductID) AND UserID IN (SELECT value FROM json_each(@Users))", new { UDI = udi, obj.SubscriberProductID, Users = users }).FirstOrDefault() }).ToList();
            obj.RefusedUDIs = devices.Where(d => d.Device == null).Select(d => d.UDI).ToList();
            obj.IsValid = !string.IsNullOrWhiteSpace(obj.BatchID) && devices.Count > 0 && obj.RefusedUDIs.Count == 0;
            obj.Message = string.IsNullOrWhiteSpace(obj.BatchID) || devices.Count == 0 ? "BatchID and devices are required"
                : obj.IsValid ? "Batch is valid" : "Devices not of the warehouse's users: " + string.Join(", ", obj.RefusedUDIs);
            if (obj.IsValid)
                foreach (var d in devices)
                    Db.Execute("INSERT OR IGNORE INTO Warehouse_xBatch (BatchID, DeviceID, UserID, WarehouseID) VALUES (@BatchID, @DeviceID, @UserID, @WarehouseID)",
                        new { obj.BatchID, DeviceID = (long)d.Device["DeviceID"], obj.UserID, obj.WarehouseID });
            return JsonConvert.SerializeObject(obj);
        }

        /// <summary>Keeps the images of failed tests {DeviceID (or UDI, SubscriberProductID), DiagnosticTestID, Image}; one of an unknown device or without image is refused.</summary>
        public string InsertFaultyImages(DeviceFaultImages[] obj)
        {
            int saved = 0;
            foreach (var image in obj ?? new DeviceFaultImages[0])
            {
                var device = Db.QueryArray("SELECT DeviceID FROM Warehouse_xDevice WHERE DeviceID = @DeviceID OR (UDI = @UDI AND SubscriberProductID = @SubscriberProductID)",
                    new { image.DeviceID, image.UDI, image.SubscriberProductID }).FirstOrDefault();
                if (device == null || string.IsNullOrWhiteSpace(image.Image)) continue;
                saved += Db.Execute("INSERT INTO Warehouse_xFaultyImage (DeviceID, DiagnosticTestID, Image) VALUES (@DeviceID, @DiagnosticTestID, @Image)",
                    new { DeviceID = (long)device["DeviceID"], image.DiagnosticTestID, image.Image });
            }
            int refused = (obj?.Length ?? 0) - saved;
            return Warehouse_xAnswer(saved > 0 && refused == 0, saved + " images saved, " + refused + " refused", new { Saved = saved, Refused = refused });
        }

        /// <summary>The images of the failed tests (whose latest result failed) of the device id.</summary>
        public string GetFaultyImages(int id)
        {
            var images = Db.QueryArray(@"SELECT FaultyImageID, DeviceID, DiagnosticTestID, Image, CreatedDateUTC FROM Warehouse_xFaultyImage i WHERE DeviceID = @DeviceID AND IsActive = 1
                AND EXISTS (SELECT 1 FROM Warehouse_xDiagnosticResult r WHERE r.DeviceID = i.DeviceID AND r.DiagnosticTestID = i.DiagnosticTestID AND r.TestResult = 0) ORDER BY FaultyImageID", new { DeviceID = id });
            return Warehouse_xAnswer(images.Count > 0, images.Count + " images", images);
        }

        /// <summary>Replaces the image {FaultyImageID, Image}.</summary>
        public string UpdateFaultyImages(WarehouseFaultyImagesResetModel obj)
        {
            if (string.IsNullOrWhiteSpace(obj?.Image)) return Warehouse_xAnswer(false, "Image is required");
            return Db.Execute("UPDATE Warehouse_xFaultyImage SET Image = @Image WHERE FaultyImageID = @FaultyImageID AND IsActive = 1", new { obj.Image, obj.FaultyImageID }) > 0
                ? Warehouse_xAnswer(true, "Image updated") : Warehouse_xAnswer(false, "Image not found");
        }

        /// <summary>Drops the images of the failed test {DeviceID, DiagnosticTestID}, so that the test's images can be taken again.</summary>
        public string Warehouse_xResetFailTestImage(WarehouseFaultyImagesResetModel obj)
        {
            int rows = Db.Execute("UPDATE Warehouse_xFaultyImage SET IsActive = 0 WHERE DeviceID = @DeviceID AND DiagnosticTestID = @DiagnosticTestID AND IsActive = 1", new { obj.DeviceID, obj.DiagnosticTestID });
            return Warehouse_xAnswer(rows > 0, rows > 0 ? rows + " images reset" : "No images of the test");
        }
    }
}
