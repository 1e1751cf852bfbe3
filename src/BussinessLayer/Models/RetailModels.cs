using System;
using System.Collections.Generic;

namespace SelsaNor_ModelLayer
{
    /// <summary>A device of a retail store's back of house (table RetailOrderDetail), with its asset tag and its model's name and capacity.</summary>
    public class BOH
    {
        public int OrderDetailID { get; set; }
        public int DeviceID { get; set; }
        public string ModelName { get; set; }
        public string Capacity { get; set; }
        public DateTime CreatedDate { get; set; }
        public string OrderStatus { get; set; }
        public decimal QuotedPrice { get; set; }
        public decimal ActualPrice { get; set; }
        public int? AssetsID { get; set; }
        public string Asset { get; set; }
        public int? BoxID { get; set; }
        public string TAC { get; set; }
        public string SerialNumber { get; set; }
    }

    /// <summary>Packs a store's back-of-house devices in a box and closes it (table RetailBox).</summary>
    public class BoxModel
    {
        public int StoreID { get; set; }
        public string BoxName { get; set; }
        public List<int> OrderDetailIDs { get; set; }
    }

    /// <summary>Asks for a store order of a partner by its trade-in number.</summary>
    public class EnterpriseStoreOrderInfoRequestModel
    {
        public int EnterprisePartnerID { get; set; }
        public string TransactionId { get; set; }
    }

    /// <summary>Asks for the test results of the device of a store order detail.</summary>
    public class OrderDetailTestGroupingRequestModel
    {
        public int OrderDetailID { get; set; }
    }

    /// <summary>A scanned device: its mCheck UDI or its IMEI.</summary>
    public class DeviceScanRequestModel
    {
        public string UDI { get; set; }
        public string IMEI { get; set; }
    }

    /// <summary>The asset tag a store gives a back-of-house device (table RetailAssetsDetail).</summary>
    public class AssetsDetail
    {
        public int OrderDetailID { get; set; }
        public string Asset { get; set; }
    }

    /// <summary>Rejects a temporary retail order (table RetailTempOrderRejected).</summary>
    public class TempRetailOrderRejected
    {
        public int TempOrderID { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>A back-of-house device reported lost (table RetailLostDevice).</summary>
    public class LostDevice
    {
        public int OrderDetailID { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>Asks for the back-of-house notifications of a store (table RetailBohNotification).</summary>
    public class BohNotificationModel
    {
        public int StoreID { get; set; }
    }

    /// <summary>The customer and order fields printed on the VAT form.</summary>
    public class VATFormModel
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string IDnumber { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string PlaceNumber { get; set; }
        public string City { get; set; }
        public string StateCode { get; set; }
        public string PostalCode { get; set; }
        public string DeviceFUllName { get; set; }
        public string Currency { get; set; }
        public decimal QuotedPrice { get; set; }
        public string CreatedDate { get; set; }
        public string TransactionId { get; set; }
    }

    /// <summary>A device the partner cannot trade, kept as a lead by the transaction service.</summary>
    public class NonTradeAbleLeadDevicesModel
    {
        public int EnterprisePartnerID { get; set; }
        public string IMEI { get; set; }
        public string DeviceMake { get; set; }
        public string DeviceModel { get; set; }
        public string StorageCapacity { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string PhoneNumber { get; set; }
    }
}
