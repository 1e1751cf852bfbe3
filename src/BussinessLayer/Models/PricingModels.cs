using System.Collections.Generic;

namespace SelsaNor_ModelLayer
{
    /// <summary>A price question: the partner, the model, the grade and the tests the device failed.</summary>
    public class PriceRequest
    {
        public int EnterprisePartnerID { get; set; }
        public int CacheManagerID { get; set; }
        public int DeviceModelID { get; set; }
        public string Grade { get; set; }
        public List<int> FailedTestIDs { get; set; }
    }

    /// <summary>A price answer: the list price of the model at the grade less the deductions of the failed tests.</summary>
    public class PriceResponseMessage
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public int DeviceModelID { get; set; }
        public string Grade { get; set; }
        public decimal ListPrice { get; set; }
        public decimal PercentageDeduction { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>A request to trade a device the price list does not know (table Tradebility).</summary>
    public class Tradebility
    {
        public string UDI { get; set; }
        public string DeviceMake { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceCapacity { get; set; }
        public string DeviceMarketingName { get; set; }
        public string EmailID { get; set; }
    }

    /// <summary>The partner's website settings of WebsiteURL.json beside its mail templates.</summary>
    public class WebsiteCommon
    {
        public string TradebleSubject { get; set; }
        public string FMIPLockedRemovedSubject { get; set; }
        public string WebsiteURL { get; set; }
        public string ContactEmail { get; set; }
    }

    /// <summary>The values of the device-tradeable mail template.</summary>
    public class TemplateObject_DeviceTradeable
    {
        public string appBaseUrl { get; set; }
        public string TemplatePath { get; set; }
        public string SupportEmail { get; set; }
        public string UDI { get; set; }
        public string DeviceModel { get; set; }
        public string EmailID { get; set; }
        public string IMEI { get; set; }
        public string DeviceMarketingName { get; set; }
        public string Comments { get; set; }
    }

    /// <summary>A mail waiting to be sent (table EmailQueue).</summary>
    public class EmailQueue
    {
        public string EmailTo { get; set; }
        public string EmailSubject { get; set; }
        public string EmailBodyContent { get; set; }
        public int SubscriberId { get; set; }
        public int EventId { get; set; }
        public int OrderDetailID { get; set; }
    }

    /// <summary>The events a queued mail is sent for.</summary>
    public enum Events
    {
        OrderStatus = 1
    }
}
