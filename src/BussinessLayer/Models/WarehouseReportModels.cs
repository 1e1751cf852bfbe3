using System;

namespace SelsaNor_ModelLayer
{
    /// <summary>A device's quote beside its inspection: dates, IMEIs, serial numbers, devices, values and test results of each.</summary>
    public class VarianceReportResponse
    {
        public int EnterprisePartnerID { get; set; }
        public string Channel { get; set; }
        public int OrderID { get; set; }
        public int OrderDetailID { get; set; }
        public int SKUID { get; set; }
        public string QuotedDeviceVendor { get; set; }
        public DateTime? QuotedDate { get; set; }
        public DateTime? RecievedDate { get; set; }
        public DateTime? InspectedDate { get; set; }
        public string QuotedIMEI { get; set; }
        public string InspectedIMEI { get; set; }
        public string QuotedSerailNumber { get; set; }
        public string InspectedSerialNumber { get; set; }
        public string QuotedDevice { get; set; }
        public string InspectedDevice { get; set; }
        public decimal? QuotedValue { get; set; }
        public decimal? InspectedValue { get; set; }
        public decimal? Variance { get; set; }
        public int? Evidence { get; set; }
        public string FOHINSPECTIONRESULT { get; set; }
        public string WarehouseINSPECTIONRESULT { get; set; }
        public string InspectionComments { get; set; }
        public string PaymentType { get; set; }
        public string VideoName { get; set; }
        public string Assets { get; set; }
        public string OrderDetailStatus { get; set; }
        public string BoxName { get; set; }
        public string FailedTest { get; set; }
    }

    /// <summary>A device sold on: its order, IMEI and serial number, the buyer and the price.</summary>
    public class DeviceSalesResponse
    {
        public int OrderID { get; set; }
        public int OrderDetailID { get; set; }
        public string IMEI { get; set; }
        public string SerialNumber { get; set; }
        public string DeviceModel { get; set; }
        public string EmailId { get; set; }
        public decimal? SalePrice { get; set; }
        public DateTime? SoldDate { get; set; }
    }

    /// <summary>The seller of a quoted device, as stored (encrypted) until the report decrypts it.</summary>
    public class QuotedReportCustomerResponse
    {
        public int OrderDetailID { get; set; }
        public string SellerFName { get; set; }
        public string SellerLName { get; set; }
        public string EmailId { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }
        public string StateCode { get; set; }
        public string Country { get; set; }
        public string ContactNumber { get; set; }
        public string IdentityType { get; set; }
        public string IDnumber { get; set; }
        public string PlaceNumber { get; set; }
    }

    /// <summary>A channel (enterprise partner) that orders come through.</summary>
    public class EnterpriseChannelMappingDetails
    {
        public int EnterprisePartnerID { get; set; }
        public string EnterprisePartner { get; set; }
        public int EnterpriseID { get; set; }
        public string Enterprise { get; set; }
    }

    public class PartnerChannelInfo
    {
        public int EnterprisePartnerID { get; set; }
    }

    /// <summary>A note on a transaction (order detail) of the reports.</summary>
    public class TransactionReportNotes
    {
        public int TransactionReportNoteID { get; set; }
        public int OrderDetailID { get; set; }
        public string UserName { get; set; }
        public string Notes { get; set; }
        public DateTime? CreatedDateUTC { get; set; }
    }
}

namespace CellDe_ModelLayer
{
    public class VarianceReportResponse : SelsaNor_ModelLayer.VarianceReportResponse { }

    public class FilterData : SelsaNor_ModelLayer.FilterData { }
}

namespace ModelsLayer
{
    /// <summary>A device that came to the warehouse without an order of it.</summary>
    public class UnexpectedDeviceModel
    {
        public int EnterprisePartnerID { get; set; }
        public int CacheManagerID { get; set; }
        public int WarehouseID { get; set; }
        public string UserName { get; set; }
        public string IMEI { get; set; }
        public string SerialNumber { get; set; }
        public int SKUID { get; set; }
        public string Comments { get; set; }
    }
}
