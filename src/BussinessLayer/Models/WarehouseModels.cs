using System;
using System.Collections.Generic;

namespace SelsaNor_ModelLayer
{
    /// <summary>A device of an order (table OrderDetail) as the warehouse sees it: its lock state, grade, label and box; also
    /// names the customer of an order, by CustomerID or by EmailAddress within the partner.</summary>
    public class OrderDetails
    {
        public int OrderDetailID { get; set; }
        public int OrderID { get; set; }
        public int CustomerID { get; set; }
        public string EmailAddress { get; set; }
        public int EnterprisePartnerID { get; set; }
        public string IMEI { get; set; }
        public string SerialNumber { get; set; }
        public int DeviceModelID { get; set; }
        public string DeviceModel { get; set; }
        public decimal Price { get; set; }
        public string Status { get; set; }
        public bool IsFMIPLocked { get; set; }
        public bool IsLostStolen { get; set; }
        public bool IsZeroValue { get; set; }
        public bool IsZeroValuePDF { get; set; }
        public string FMIPMessage { get; set; }
        public string PDFImage { get; set; }
        public string DeviceLocation { get; set; }
        public int WarehouseID { get; set; }
        public string UserName { get; set; }
        public int McheckInformationID { get; set; }
        public string Grade { get; set; }
        public string Comments { get; set; }
        public List<int> FailedTestIDs { get; set; }
        public string BoxName { get; set; }
    }

    /// <summary>An inspection or cosmetic test of a partner's device category, with the device's mCheck result when it has one.</summary>
    public class WarehouseGrading
    {
        public int GradingID { get; set; }
        public int TestTypeID { get; set; }
        public string TestType { get; set; }
        public int TestID { get; set; }
        public string Test { get; set; }
        public string TestDetail { get; set; }
        public int TestSequenceID { get; set; }
        public decimal PercentageDeduction { get; set; }
        public int DeviceCategoryID { get; set; }
        public bool? TestResult { get; set; }
    }

    /// <summary>A result row of a box change: the box the device is in; ERRORNUMBER 0 is success, else ERRORMESSAGE says why.</summary>
    public class BoxDetail
    {
        public int ERRORLINE { get; set; }
        public int ERRORNUMBER { get; set; }
        public string ERRORMESSAGE { get; set; }
        public int OrderDetailID { get; set; }
        public int? BoxID { get; set; }
        public string BoxName { get; set; }
        public string Grade { get; set; }
        public string Status { get; set; }
        public string PDFImage { get; set; }
    }

    /// <summary>The values of the FMIP-unlocked mail template.</summary>
    public class TemplateObject_CompleteOrder
    {
        public string LogisticChoiceKey { get; set; }
        public string appBaseUrl { get; set; }
        public string TemplatePath { get; set; }
        public string ClientName { get; set; }
        public string Model { get; set; }
        public string QuotedPrice { get; set; }
        public string OrderDetailID { get; set; }
        public string CurrencySymbol { get; set; }
        public string UserName { get; set; }
        public string CustomerName { get; set; }
        public string ContactEmail { get; set; }
        public string WebsiteURL { get; set; }
    }

    /// <summary>The filter of the device reports.</summary>
    public class FilterData
    {
        public string SearchFilter { get; set; }
        public string SearchText { get; set; }
        public string SearchType { get; set; }
        public string DeviceStatus { get; set; }
    }

    /// <summary>A device of the device status reports.</summary>
    public class DeviceStatusResponse
    {
        public int OrderID { get; set; }
        public int OrderDetailID { get; set; }
        public int EnterprisePartnerID { get; set; }
        public string Channel { get; set; }
        public string EmailId { get; set; }
        public string IMEI { get; set; }
        public string SerialNumber { get; set; }
        public int SKUID { get; set; }
        public string DeviceVendor { get; set; }
        public string DeviceModel { get; set; }
        public string PhoneGrade { get; set; }
        public int? BoxID { get; set; }
        public string BoxName { get; set; }
        public string PaymentType { get; set; }
        public string OrderStatus { get; set; }
        public string OrderDetailStatus { get; set; }
        public string DeviceStatus { get; set; }
        public DateTime? Date { get; set; }
        public double? Latitude { get; set; }
        public double? Longitude { get; set; }
    }

    /// <summary>Holds the calls to the VAS API.</summary>
    public class CommonModel
    {
        public static class InvokeController
        {
            /// <summary>Calls the VAS API (microServiceApiUrl) at path with the verb: its JSON object answer as a dictionary, a failure as the exception.</summary>
            public static async System.Threading.Tasks.Task<object> VasInvokeApi(string path, string verb)
            {
                try
                {
                    using (var client = new System.Net.Http.HttpClient())
                    {
                        var answer = await client.SendAsync(new System.Net.Http.HttpRequestMessage(new System.Net.Http.HttpMethod(verb),
                            System.Configuration.ConfigurationManager.AppSettings["microServiceApiUrl"] + path));
                        answer.EnsureSuccessStatusCode();
                        return Newtonsoft.Json.JsonConvert.DeserializeObject<Dictionary<string, object>>(await answer.Content.ReadAsStringAsync());
                    }
                }
                catch (Exception ex)
                {
                    return ex;
                }
            }
        }
    }
}

namespace ValviZa.Model
{
    public class IpmaxModel
    {
        /// <summary>The paths of the VAS API and the messages of its callers.</summary>
        public static class ApiClass
        {
            public const string getWarehouseSKUList = "api/getWarehouseSKUList";
            public const string Message_Failed = "The VAS API gave no answer";
        }
    }
}

namespace CellDe_ModelLayer
{
    public class BoxDetail : SelsaNor_ModelLayer.BoxDetail { }

    public class labelModel
    {
        public string PDFImage { get; set; }
    }
}

namespace CelleDe_ModelLayer
{
    public class OrderDetails : SelsaNor_ModelLayer.OrderDetails { }

    public class DeviceStatusResponse : SelsaNor_ModelLayer.DeviceStatusResponse { }

    public class FilterData : SelsaNor_ModelLayer.FilterData { }

    /// <summary>The call a business method is made for.</summary>
    public class Common
    {
        public string MethodName { get; set; }
    }

    /// <summary>The latest label of a device: the order detail, its box and grade, and the label PDF in Base64.</summary>
    public class GetLabelResponseModel
    {
        public int OrderDetailID { get; set; }
        public string IMEI { get; set; }
        public string DeviceModel { get; set; }
        public string Grade { get; set; }
        public string BoxName { get; set; }
        public string FMIPMessage { get; set; }
        public DateTime? CreatedDateUTC { get; set; }
        public string PDFImage { get; set; }
    }
}
