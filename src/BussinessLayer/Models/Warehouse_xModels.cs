using System;
using System.Collections.Generic;

namespace SelsaNor_ModelLayer
{
    /// <summary>A user of a warehouse (table WarehouseUser) with the role and subscriber product of WarehouseUserRole, without the password.</summary>
    public class WarehouseUserModel
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string EmailAddress { get; set; }
        public int WarehouseID { get; set; }
        public string Warehouse { get; set; }
        public int EnterpriseID { get; set; }
        public int UserRoleID { get; set; }
        public string UserRole { get; set; }
        public int SubscriberProductID { get; set; }
        public bool IsActive { get; set; }
    }

    /// <summary>Whose users to list: the user, the role to list (all when 0), the warehouse and the subscriber product; or the user
    /// to add or update.</summary>
    public class Warehouse_UserModel
    {
        public int UserID { get; set; }
        public int UserRoleID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string EmailAddress { get; set; }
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

    /// <summary>A registered device with its erase and inspection times (seconds from start to end) and, for one device, its test results.</summary>
    public class Warehouse_xDeviceReportModel : Warehouse_xDeviceModel
    {
        public string CustomIMEI { get; set; }
        public bool IsLite { get; set; }
        public DateTime? EraseStartDate { get; set; }
        public DateTime? EraseEndDate { get; set; }
        public string EraseStatus { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime? InspectStartDate { get; set; }
        public DateTime? InspectEndDate { get; set; }
        public double? EraseSeconds { get; set; }
        public double? InspectSeconds { get; set; }
        public List<InspectionTestResult> Tests { get; set; }
    }

    /// <summary>The devices of a report with their counts: erased, erase failed, inspected and still in progress.</summary>
    public class ReportCommonModelWarehouse
    {
        public int TotalDevices { get; set; }
        public int Erased { get; set; }
        public int EraseFailed { get; set; }
        public int Inspected { get; set; }
        public int InProgress { get; set; }
        public List<Warehouse_xDeviceReportModel> Devices { get; set; }
    }

    public class AverageInspectorModel
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public int Devices { get; set; }
        public double? AverageEraseSeconds { get; set; }
        public double? AverageInspectSeconds { get; set; }
    }

    public class CommonAverageInspectorModel
    {
        public List<AverageInspectorModel> Inspectors { get; set; }
    }

    public class HourInspectorModel
    {
        public int Hour { get; set; }
        public int Devices { get; set; }
        public double? AverageInspectSeconds { get; set; }
    }

    public class CommonHourInspectorModel
    {
        public List<HourInspectorModel> Hours { get; set; }
    }

    /// <summary>A role to add (RoleID 0) or change, with its permissions.</summary>
    public class AddUpdateRolePermissionModel
    {
        public int RoleID { get; set; }
        public string Role { get; set; }
        public List<string> Permissions { get; set; }
    }

    /// <summary>A role with its permissions; to DeleteResetRoles, the role and whether it is active (false deletes, true restores).</summary>
    public class RolesModel
    {
        public int RoleID { get; set; }
        public string Role { get; set; }
        public bool IsActive { get; set; }
        public List<string> Permissions { get; set; }
    }

    public class CommonRolePermissionModel
    {
        public List<RolesModel> Roles { get; set; }
    }

    /// <summary>The devices {UDIs} whose erase or inspection starts, done by the user, limited to the Users ("1,2,...") that user sees.</summary>
    public class EraseInspectModel
    {
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
        public string Users { get; set; }
        public List<string> UDIs { get; set; }
    }

    /// <summary>One device {UDI} whose inspection starts, or whose erase ended with Status (Erased, Failed).</summary>
    public class EraseInspectStatusModel
    {
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
        public string Users { get; set; }
        public string UDI { get; set; }
        public string Status { get; set; }
    }

    public class ErrorSatusModel
    {
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
        public string ErrorMessage { get; set; }
    }

    /// <summary>The erase and inspection times of a device as the app kept them, to overwrite the stored ones.</summary>
    public class ForceSyncInspectionDataRequest
    {
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
        public DateTime? EraseStartDate { get; set; }
        public DateTime? EraseEndDate { get; set; }
        public string EraseStatus { get; set; }
        public DateTime? InspectStartDate { get; set; }
        public DateTime? InspectEndDate { get; set; }
    }

    /// <summary>A batch {BatchID, UDIs} to validate against the users the user sees; the answer says IsValid and which devices were refused.</summary>
    public class Warehouse_xBatchModel
    {
        public int UserID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
        public string users { get; set; }
        public string BatchID { get; set; }
        public List<string> UDIs { get; set; }
        public bool IsValid { get; set; }
        public string Message { get; set; }
        public List<string> RefusedUDIs { get; set; }
    }

    /// <summary>An image of a failed diagnostic test of a device (by DeviceID, or UDI and subscriber product).</summary>
    public class DeviceFaultImages
    {
        public int DeviceID { get; set; }
        public string UDI { get; set; }
        public int SubscriberProductID { get; set; }
        public int DiagnosticTestID { get; set; }
        public string Image { get; set; }
    }

    /// <summary>The images of one failed test of a device to reset, or one image (FaultyImageID) to replace.</summary>
    public class WarehouseFaultyImagesResetModel
    {
        public int DeviceID { get; set; }
        public int DiagnosticTestID { get; set; }
        public int FaultyImageID { get; set; }
        public string Image { get; set; }
    }
}

namespace CellDe_ModelLayer
{
    /// <summary>An order detail (table OrderDetail) with its order, model and status; CreatedBy is the order's customer; IsValidUser and Message2 tell whether that one is of the caller's enterprise.</summary>
    public class OrderDetailModel
    {
        public int OrderDetailID { get; set; }
        public int OrderID { get; set; }
        public string IMEI { get; set; }
        public int DeviceModelID { get; set; }
        public string DeviceModel { get; set; }
        public int EnterprisePartnerID { get; set; }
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
