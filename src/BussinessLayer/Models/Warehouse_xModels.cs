using System;
using System.Collections.Generic;

namespace SelsaNor_ModelLayer
{
    /// <summary>A user of a warehouse (table WarehouseUser), without the password.</summary>
    public class WarehouseUserModel
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public int WarehouseID { get; set; }
        public string Warehouse { get; set; }
        public int EnterpriseID { get; set; }
        public int UserRoleID { get; set; }
        public string UserRole { get; set; }
        public int SubscriberProductID { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>Whose users to list: the user, the role to list (all when 0), the warehouse and the subscriber product.</summary>
    public class Warehouse_UserModel
    {
        public int UserID { get; set; }
        public int UserRoleID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
    }

    public class Warehouse_xGetUserResponseModel
    {
        public List<WarehouseUserModel> Warehouse_UserList { get; set; }
    }

    public class CommonRoleEUserModel
    {
        public List<WarehouseUserModel> users { get; set; }
    }

    /// <summary>A warehouse with its enterprise and partner, or a partner of an enterprise (GetAllPartners).</summary>
    public class Warehouse_xUsersModel
    {
        public int EnterpriseID { get; set; }
        public string Enterprise { get; set; }
        public int EnterprisePartnerID { get; set; }
        public string EnterprisePartner { get; set; }
        public int WarehouseID { get; set; }
        public string Warehouse { get; set; }
        public string Address { get; set; }
    }

    /// <summary>Whether the user {UserID} belongs to the enterprise {EnterpriseID}: Valid is 1 when so.</summary>
    public class WarehouseStatusModel1
    {
        public bool IsSuccess { get; set; }
        public int Valid { get; set; }
        public string Message { get; set; }
    }

    /// <summary>The status of an order detail.</summary>
    public class WarehouseSatussReponseModel
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public int OrderDetailID { get; set; }
        public string IMEI { get; set; }
        public int OrderDetailStatusID { get; set; }
        public string OrderDetailStatus { get; set; }
        public bool IsLostStolen { get; set; }
    }

    /// <summary>Order details named by IMEI or by OrderDetailID (a number), one item each.</summary>
    public class CommonBulkOrderDetailModel
    {
        public List<string> IMEIOrOrderDetailIDs { get; set; }
        public bool IsLostStolen { get; set; }
    }

    /// <summary>One step of a warehouse process on a device (table WarehouseProcessLog).</summary>
    public class WarehouseProcessLogModel
    {
        public int WarehouseProcessLogID { get; set; }
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public string UDI { get; set; }
        public string Process { get; set; }
        public string Details { get; set; }
        public DateTime CreatedDateUTC { get; set; }
    }

    /// <summary>The answer to a process log: the new entry's id and the device's log so far.</summary>
    public class WarehouseProcessResponseModel
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public int WarehouseProcessLogID { get; set; }
        public List<WarehouseProcessLogModel> Logs { get; set; }
    }

    public class DiagnosticTestModel
    {
        public int DiagnosticTestID { get; set; }
        public string TestName { get; set; }
    }

    /// <summary>The diagnostic tests of a subscriber product.</summary>
    public class DiagnosticTestsResponseModel
    {
        public int SubscriberProductID { get; set; }
        public List<DiagnosticTestModel> Tests { get; set; }
    }

    public class Warehouse_xLoginResponseModel
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public WarehouseUserModel user { get; set; }
        public DiagnosticTestsResponseModel diagnosticTests { get; set; }
    }

    /// <summary>A device the Warehouse_x app registers (table Warehouse_xDevice), one per UDI and subscriber product.</summary>
    public class Warehouse_xDeviceModel
    {
        public int DeviceID { get; set; }
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
        public string IMEI { get; set; }
        public string SerialNumber { get; set; }
        public int DeviceModelID { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string StorageCapacity { get; set; }
        public string Color { get; set; }
        public string OSVersion { get; set; }
        public int WarehouseID { get; set; }
        public int UserID { get; set; }
    }

    public class DeviceColorModel
    {
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
        public string Color { get; set; }
    }

    public class UpdateCustomIMEIDevice
    {
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
        public string CustomIMEI { get; set; }
    }

    public class InspectionTestResult
    {
        public int DiagnosticTestID { get; set; }
        public bool TestResult { get; set; }
    }

    /// <summary>The diagnostic test results of a device the app uploads.</summary>
    public class InspectionRequestModel
    {
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public List<InspectionTestResult> Tests { get; set; }
    }

    /// <summary>A report question or an uploaded report: the warehouse, the user (VendorId), the role, the device and period.</summary>
    public class WarehouseXReportRequestModel
    {
        public int WarehouseID { get; set; }
        public int VendorId { get; set; }
        public int FilterUserroleID { get; set; }
        public int RoleID { get; set; }
        public int SubscriberProductID { get; set; }
        public List<WarehouseUserModel> users { get; set; }
        public string UDI { get; set; }
        public string FileName { get; set; }
        public DateTime? FromDate { get; set; }
        public DateTime? ToDate { get; set; }
    }

    public class InspectionReportUDIDetail
    {
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
    }

    public class ReportCommonModelWarehouse { }

    public class CommonAverageInspectorModel { }

    public class CommonHourInspectorModel { }

    public class AddUpdateRolePermissionModel { }

    public class RolesModel { }

    public class CommonRolePermissionModel { }

    public class EraseInspectModel
    {
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
        public string Users { get; set; }
    }

    public class EraseInspectStatusModel
    {
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
        public string Users { get; set; }
    }

    public class ErrorSatusModel { }

    public class ForceSyncInspectionDataRequest { }

    public class Warehouse_xBatchModel
    {
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
        public string users { get; set; }
    }

    public class DeviceFaultImages { }

    public class WarehouseFaultyImagesResetModel { }
}

namespace CellDe_ModelLayer
{
    /// <summary>An order detail (table OrderDetails) with its order, model and status; IsValidUser and Message2 tell whether its creator is of the caller's enterprise.</summary>
    public class OrderDetailModel
    {
        public int OrderDetailID { get; set; }
        public int OrderID { get; set; }
        public string IMEI { get; set; }
        public int DeviceModelID { get; set; }
        public string DeviceModel { get; set; }
        public int EnterprisePartnerID { get; set; }
        public int OrderDetailStatusID { get; set; }
        public string OrderDetailStatus { get; set; }
        public decimal Price { get; set; }
        public bool IsLostStolen { get; set; }
        public int CreatedBy { get; set; }
        public DateTime CreatedDateUTC { get; set; }
        public bool IsValidUser { get; set; }
        public string Message2 { get; set; }
    }

    public class WarehouseStatusModel1 : SelsaNor_ModelLayer.WarehouseStatusModel1 { }

    /// <summary>The quote of an inspected device: its model's price at the grade less the deductions of the tests it failed.</summary>
    public class Warehouse_xPhonemodelQuotedPriceResponse : SelsaNor_ModelLayer.PriceResponseMessage
    {
        public string UDI { get; set; }
        public List<int> FailedTestIDs { get; set; }
    }

    public class DeviceVendorModel
    {
        public int DeviceVendorID { get; set; }
        public string DeviceVendor { get; set; }
        public int DeviceModelID { get; set; }
        public string DeviceModel { get; set; }
    }
}
