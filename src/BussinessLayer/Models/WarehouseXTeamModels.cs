using System.Collections.Generic;

namespace SelsaNor_ModelLayer
{
    /// <summary>The quote of an inspected device: its model's price at the grade less the deductions of the tests it failed.</summary>
    public class Warehouse_xPhonemodelQuotedPriceResponse : PriceResponseMessage
    {
        public string UDI { get; set; }
        public List<int> FailedTestIDs { get; set; }
    }

    /// <summary>A team of a warehouse (table WarehouseX_Team) and its members (WarehouseX_TeamMember).</summary>
    public class TeamModel
    {
        public int TeamID { get; set; }
        public string TeamName { get; set; }
        public int WarehouseID { get; set; }
        public List<int> UserIDs { get; set; }
        public List<WarehouseUserModel> Members { get; set; }
    }

    /// <summary>Deletes (IsDelete) or resets (makes active again) the user UserID.</summary>
    public class Warehouse_RequestModel
    {
        public int UserID { get; set; }
        public bool IsDelete { get; set; }
    }

    public class UserInfoModel
    {
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
    }

    /// <summary>The device the user's app last disconnected from.</summary>
    public class LogoutRequestModel
    {
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
        public string UDI { get; set; }
        public string IMEI { get; set; }
    }

    public class ReposrtPdfRequestMosel
    {
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
    }

    public class DiagnosticTestResultModel : DiagnosticTestModel
    {
        public bool TestResult { get; set; }
    }

    /// <summary>A registered device (table Warehouse_xDevice) with its diagnostic test results.</summary>
    public class warehouseX_Diagnostic
    {
        public int DeviceID { get; set; }
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
        public string IMEI { get; set; }
        public string SerialNumber { get; set; }
        public int? DeviceModelID { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string StorageCapacity { get; set; }
        public string Color { get; set; }
        public string OSVersion { get; set; }
        public List<DiagnosticTestResultModel> Tests { get; set; }
    }

    /// <summary>An image of a failed test of a device (table Warehouse_xFaultyImage).</summary>
    public class FaultyImageModel
    {
        public int FaultyImageID { get; set; }
        public int DeviceID { get; set; }
        public int DiagnosticTestID { get; set; }
        public string TestName { get; set; }
        public string Image { get; set; }
    }

    public class CommonImagePriceResponseModel : Warehouse_xPhonemodelQuotedPriceResponse
    {
        public List<FaultyImageModel> FailedTestImages { get; set; }
    }

    public class TestsPriceCommonModel
    {
        public warehouseX_Diagnostic tests { get; set; }
        public Warehouse_xPhonemodelQuotedPriceResponse price { get; set; }
        public Warehouse_xResponseMessage images { get; set; }
    }

    public class TestsPriceImagesCommonModel
    {
        public warehouseX_Diagnostic tests { get; set; }
        public CommonImagePriceResponseModel price { get; set; }
    }

    public class Warehouse_x_Lite_DiagnosticTestsResponseModel
    {
        public int SubscriberProductID { get; set; }
        public List<DiagnosticTestModel> Tests { get; set; }
    }

    public class Warehouse_x_Lite_LoginResponseModel
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public WarehouseUserModel user { get; set; }
        public Warehouse_x_Lite_DiagnosticTestsResponseModel diagnosticTests { get; set; }
    }
}

namespace CellDe_ModelLayer
{
    public class Warehouse_xResponseMessage : SelsaNor_ModelLayer.Warehouse_xResponseMessage { }

    public class Warehouse_UserModel : SelsaNor_ModelLayer.Warehouse_UserModel { }

    public class Warehouse_xGetUserResponseModel
    {
        public List<Warehouse_UserModel> Warehouse_UserList { get; set; }
    }

    /// <summary>The dashboard of the user VendorId (of the role RoleID) for the warehouse and subscriber product.</summary>
    public class WarehouseDashboardRequestModel
    {
        public int VendorId { get; set; }
        public int RoleID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
    }

    /// <summary>The same, with the users whose recent activity is asked for.</summary>
    public class DashboardRequestModel : WarehouseDashboardRequestModel
    {
        public Warehouse_UserModel[] info { get; set; }
    }
}
