using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>Warehouse_x reports, the erase and inspect lifecycle of the devices and lost/stolen order details.</summary>
    public partial class blSelsaNor_Warehouse_x
    {
        private const string DeviceReportQuery = @"SELECT d.*, ROUND((julianday(d.EraseEndDate) - julianday(d.EraseStartDate)) * 86400) AS EraseSeconds,
            ROUND((julianday(d.InspectEndDate) - julianday(d.InspectStartDate)) * 86400) AS InspectSeconds FROM Warehouse_xDevice d ";

        private static string SqliteDate(DateTime? date)
        {
            return date?.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// The devices of a report: of the report's users (those the user VendorId sees in the warehouse, when no users are
        /// given), of the warehouse and subscriber product when not 0, of Warehouse_x Lite or not when lite says, whose
        /// first erase or inspection (else registration) falls in FromDate-ToDate.
        /// </summary>
        private static List<Warehouse_xDeviceReportModel> ReportDevices(WarehouseXReportRequestModel obj, bool? lite)
        {
            var users = obj.users ?? (obj.WarehouseID == 0 ? null : UsersOf(new Warehouse_UserModel { UserID = obj.VendorId, UserRoleID = obj.FilterUserroleID == 0 ? obj.RoleID : obj.FilterUserroleID, WarehouseID = obj.WarehouseID, SubscriberProductID = obj.SubscriberProductID }));
            return Db.Query<Warehouse_xDeviceReportModel>(DeviceReportQuery + @"WHERE (@Users IS NULL OR d.UserID IN (SELECT value FROM json_each(@Users)))
                AND (@WarehouseID = 0 OR d.WarehouseID = @WarehouseID) AND (@SubscriberProductID = 0 OR d.SubscriberProductID = @SubscriberProductID)
                AND (@IsLite IS NULL OR d.IsLite = @IsLite)
                AND julianday(COALESCE(d.EraseStartDate, d.InspectStartDate, d.CreatedDateUTC)) BETWEEN julianday(COALESCE(@FromDate, '0001-01-01')) AND julianday(COALESCE(@ToDate, '9999-12-31'))
                ORDER BY d.DeviceID", new
            {
                Users = users == null ? null : JsonConvert.SerializeObject(users.Select(u => u.UserID)), obj.WarehouseID, obj.SubscriberProductID,
                IsLite = lite, FromDate = SqliteDate(obj.FromDate), ToDate = SqliteDate(obj.ToDate)
            });
        }

        private static string Report(List<Warehouse_xDeviceReportModel> devices)
        {
            return JsonConvert.SerializeObject(new ReportCommonModelWarehouse
            {
                TotalDevices = devices.Count, Erased = devices.Count(d => d.EraseStatus == "Erased"), EraseFailed = devices.Count(d => d.EraseStatus == "Failed" || d.EraseStatus == "Error"),
                Inspected = devices.Count(d => d.InspectEndDate != null), InProgress = devices.Count(d => (d.EraseStartDate != null && d.EraseEndDate == null) || (d.InspectStartDate != null && d.InspectEndDate == null)),
                Devices = devices
            });
        }

        /// <summary>The erase, inspection and live (in progress) figures of the report's devices, with the devices.</summary>
        public string GetWarehouse_xReport(WarehouseXReportRequestModel obj)
        {
            return Report(ReportDevices(obj, false));
        }

        /// <summary>The same for the devices checked with Warehouse_x Lite.</summary>
        public string GetWarehouse_x_Lite_Full_Report(WarehouseXReportRequestModel obj)
        {
            return Report(ReportDevices(obj, true));
        }

        /// <summary>One device {UDI, SubscriberProductID (any when 0)} with its times and test results; null when not registered.</summary>
        public object GetWarehouse_xliteReport(InspectionReportUDIDetail obj)
        {
            var device = Db.Query<Warehouse_xDeviceReportModel>(DeviceReportQuery + "WHERE d.UDI = @UDI AND (@SubscriberProductID = 0 OR d.SubscriberProductID = @SubscriberProductID) ORDER BY d.UpdatedDateUTC DESC LIMIT 1",
                new { obj.UDI, obj.SubscriberProductID }).FirstOrDefault();
            if (device != null)
                device.Tests = Db.Query<InspectionTestResult>("SELECT DiagnosticTestID, TestResult FROM Warehouse_xDiagnosticResult WHERE DeviceID = @DeviceID ORDER BY DiagnosticTestID", new { device.DeviceID });
            return device;
        }

        /// <summary>Per inspector (the user who registered the devices): the devices and their average erase and inspection seconds.</summary>
        public string GetAverageReport(WarehouseXReportRequestModel obj)
        {
            var names = Db.Query<WarehouseUserModel>("SELECT WarehouseUserID AS UserID, UserName FROM WarehouseUser").ToDictionary(u => u.UserID, u => u.UserName);
            return JsonConvert.SerializeObject(new CommonAverageInspectorModel
            {
                Inspectors = ReportDevices(obj, null).GroupBy(d => d.UserID).Select(g => new AverageInspectorModel
                {
                    UserID = g.Key, UserName = names.TryGetValue(g.Key, out var name) ? name : null, Devices = g.Count(),
                    AverageEraseSeconds = g.Average(d => d.EraseSeconds), AverageInspectSeconds = g.Average(d => d.InspectSeconds)
                }).ToList()
            });
        }

        /// <summary>Per hour of the day the inspections started in: the devices and their average inspection seconds.</summary>
        public string GetHourlyReport(WarehouseXReportRequestModel obj)
        {
            return JsonConvert.SerializeObject(new CommonHourInspectorModel
            {
                Hours = ReportDevices(obj, null).Where(d => d.InspectStartDate != null).GroupBy(d => d.InspectStartDate.Value.Hour).OrderBy(g => g.Key)
                    .Select(g => new HourInspectorModel { Hour = g.Key, Devices = g.Count(), AverageInspectSeconds = g.Average(d => d.InspectSeconds) }).ToList()
            });
        }

        /// <summary>
        /// Sets the columns (SQL "Column = value" list) of the devices {UDIs} of the subscriber product (any when 0) that belong to
        /// the Users ("1,2,..."; any user when null) and, when a condition is given, meet it; names the devices left unchanged.
        /// </summary>
        internal static Warehouse_xResponseMessage UpdateDevices(IEnumerable<string> UDIs, int SubscriberProductID, string Users, string set, object values, string done, string condition = "1")
        {
            var args = JObject.FromObject(values ?? new object());
            args["SubscriberProductID"] = SubscriberProductID;
            args["Users"] = Users == null ? null : JsonConvert.SerializeObject(Users.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse));
            var missing = new List<string>();
            foreach (var udi in UDIs ?? new List<string>())
            {
                args["UDI"] = udi;
                if (Db.Execute("UPDATE Warehouse_xDevice SET " + set + @", UpdatedDateUTC = CURRENT_TIMESTAMP WHERE UDI = @UDI AND (@SubscriberProductID = 0 OR SubscriberProductID = @SubscriberProductID)
                    AND (@Users IS NULL OR UserID IN (SELECT value FROM json_each(@Users))) AND " + condition, args) == 0) missing.Add(udi);
            }
            int updated = (UDIs?.Count() ?? 0) - missing.Count;
            return Answer(updated > 0 && missing.Count == 0, updated + " devices " + done + (missing.Count > 0 ? "; not found or not allowed: " + string.Join(", ", missing) : ""), new { Updated = updated, NotFound = missing });
        }

        /// <summary>Ends the inspection of the devices {UDIs} whose inspection started: the inspection end time is now.</summary>
        public object EraseInspect(EraseInspectModel obj)
        {
            return UpdateDevices(obj.UDIs, obj.SubscriberProductID, obj.Users, "InspectEndDate = CURRENT_TIMESTAMP", null, "inspected", "InspectStartDate IS NOT NULL");
        }

        /// <summary>Overwrites the erase and inspection times and erase status of the device {UDI} with those the app kept.</summary>
        public object ForceSyncInspectionData(ForceSyncInspectionDataRequest request)
        {
            return UpdateDevices(new[] { request.UDI }, request.SubscriberProductID, null, @"EraseStartDate = @EraseStartDate, EraseEndDate = @EraseEndDate, EraseStatus = @EraseStatus,
                InspectStartDate = @InspectStartDate, InspectEndDate = @InspectEndDate", new
            {
                EraseStartDate = SqliteDate(request.EraseStartDate), EraseEndDate = SqliteDate(request.EraseEndDate), request.EraseStatus,
                InspectStartDate = SqliteDate(request.InspectStartDate), InspectEndDate = SqliteDate(request.InspectEndDate)
            }, "synchronised");
        }

        /// <summary>Marks the IMEIs of the order details {IMEIOrOrderDetailIDs} lost or stolen (or not, IsLostStolen); with an EnterpriseID header only those of that enterprise.</summary>
        public object UpdateLostStolenStatus(CommonBulkOrderDetailModel obj, HttpRequestHeaders headers)
        {
            int? enterprise = headers != null && headers.Contains("EnterpriseID") ? Convert.ToInt32(headers.GetValues("EnterpriseID").First()) : (int?)null;
            var missing = new List<string>();
            foreach (var item in obj?.IMEIOrOrderDetailIDs ?? new List<string>())
            {
                var detail = OrderDetail(item);
                if (detail == null || (enterprise != null && Db.QueryArray("SELECT 1 FROM EnterprisePartner WHERE EnterprisePartnerID = @EnterprisePartnerID AND EnterpriseID = @EnterpriseID",
                    new { detail.EnterprisePartnerID, EnterpriseID = enterprise }).Count == 0)) { missing.Add(item); continue; }
                Db.Execute(@"INSERT INTO DeviceLockStatus (IMEI, IsLostStolen) VALUES (@IMEI, @IsLostStolen)
                    ON CONFLICT (IMEI) DO UPDATE SET IsLostStolen = excluded.IsLostStolen, UpdatedDateUTC = CURRENT_TIMESTAMP", new { detail.IMEI, obj.IsLostStolen });
            }
            int updated = (obj?.IMEIOrOrderDetailIDs?.Count ?? 0) - missing.Count;
            return Answer(updated > 0 && missing.Count == 0, updated + " order details updated" + (missing.Count > 0 ? "; not found or of another enterprise: " + string.Join(", ", missing) : ""), new { Updated = updated, NotFound = missing });
        }
    }
}
