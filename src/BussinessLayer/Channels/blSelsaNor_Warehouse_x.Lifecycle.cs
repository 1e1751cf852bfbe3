using System;
using System.Net.Http.Headers;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>Warehouse_x reports, roles, the erase and inspect lifecycle, faulty images, batches and lost/stolen status (the second Warehouse_x issue).</summary>
    public partial class blSelsaNor_Warehouse
    {
        private static Exception Part2() { return new NotImplementedException("Not available yet: the second Warehouse_x issue brings it"); }

        /// <summary>The users whom the user {UserID, WarehouseID, UserRoleID (all when 0), SubscriberProductID} sees, as {users}.</summary>
        public string GetAllUsers(Warehouse_UserModel obj)
        {
            var users = blSelsaNor_Warehouse_x.UsersOf(obj);
            return Warehouse_xAnswer(users.Count > 0, users.Count + " users", new CommonRoleEUserModel { users = users });
        }

        public string GetWarehouse_xReport(WarehouseXReportRequestModel obj) { throw Part2(); }
        public string GetWarehouse_x_Lite_Full_Report(WarehouseXReportRequestModel obj) { throw Part2(); }
        public string GetWarehouse_xliteReport(InspectionReportUDIDetail obj) { throw Part2(); }
        public string GetAverageReport(WarehouseXReportRequestModel obj) { throw Part2(); }
        public string GetHourlyReport(WarehouseXReportRequestModel obj) { throw Part2(); }
        public string AddUpdateRoles(AddUpdateRolePermissionModel obj) { throw Part2(); }
        public string DeleteResetRoles(RolesModel obj) { throw Part2(); }
        public string GetRoles() { throw Part2(); }
        public string UpdateEraserStartDate(EraseInspectModel obj) { throw Part2(); }
        public string UpdateInspectStartDate(EraseInspectModel obj) { throw Part2(); }
        public string UpdateInspectStartDate_X_lite(EraseInspectModel obj) { throw Part2(); }
        public string UpdateInspectStartDate_X_Lite(EraseInspectModel obj) { throw Part2(); }
        public string UpdateInspectSingleStartDate(EraseInspectStatusModel obj) { throw Part2(); }
        public string UpdateErrorStatus(ErrorSatusModel obj) { throw Part2(); }
        public string UpdateErasedStatus(EraseInspectStatusModel obj) { throw Part2(); }
        public string UpdateContentAfterErase(Warehouse_xDeviceModel obj) { throw Part2(); }
        public string ValidateBatchID(Warehouse_xBatchModel obj) { throw Part2(); }
        public string InsertFaultyImages(DeviceFaultImages[] obj) { throw Part2(); }
        public string GetFaultyImages(int id) { throw Part2(); }
        public string UpdateFaultyImages(WarehouseFaultyImagesResetModel obj) { throw Part2(); }
        public string Warehouse_xResetFailTestImage(WarehouseFaultyImagesResetModel obj) { throw Part2(); }
    }

    public partial class blSelsaNor_Warehouse_x
    {
        private static Exception Part2() { return new NotImplementedException("Not available yet: the second Warehouse_x issue brings it"); }

        public string GetWarehouse_xReport(WarehouseXReportRequestModel obj) { throw Part2(); }
        public string GetWarehouse_x_Lite_Full_Report(WarehouseXReportRequestModel obj) { throw Part2(); }
        public object GetWarehouse_xliteReport(InspectionReportUDIDetail obj) { throw Part2(); }
        public string GetAverageReport(WarehouseXReportRequestModel obj) { throw Part2(); }
        public string GetHourlyReport(WarehouseXReportRequestModel obj) { throw Part2(); }
        public object EraseInspect(EraseInspectModel obj) { throw Part2(); }
        public object ForceSyncInspectionData(ForceSyncInspectionDataRequest request) { throw Part2(); }
        public object UpdateLostStolenStatus(CommonBulkOrderDetailModel obj, HttpRequestHeaders headers) { throw Part2(); }
    }
}
