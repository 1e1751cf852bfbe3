/*
 * Builds a report of captured-image inspection rows for a web API call. It takes the report rows
 * as JSON from the warehouse business layer, then adds device model names and channel names by
 * joining the rows against the phone model list and the enterprise channel list. Rows with SKUID
 * zero and a quoted vendor are joined to channels only and then appended. The combined list is
 * then narrowed by an optional search field and device status. On any exception it logs the
 * message and returns a 500 response, so callers get either a list or an HttpResponseMessage.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Web.Http;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using Newtonsoft.Json;

using FileLogger;
using BussinessLayer;


namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        
        /// <summary>
        /// The same dynamic obj supplies the filter values and is also passed whole to the business
        /// layer, so its members are resolved at runtime.
        /// </summary>
        public async Task<object> GetImageCapturedReport(dynamic obj)
        {
            try
            {
                blSelsaNor_Warehouse warehouseBL = new blSelsaNor_Warehouse();

                FilterData filter = new FilterData();
                filter.SearchFilter = obj.SearchFilter;
                filter.SearchText = obj.SearchText;
                filter.DeviceStatus = obj.DeviceStatus;
              


                var rawData = warehouseBL.GetImageCapturedReport(obj);
                // rawData is a JSON array string that is turned into typed rows here.
                List<VarianceReportResponse> result = JsonConvert.DeserializeObject<List<VarianceReportResponse>>(rawData);//models list

                blSelsaNor_Common objcomm = new blSelsaNor_Common();
                
                var phoneModelJson = objcomm.getPhoneModelList();
                var channels = objcomm.GetEnterpriseChannels();
              
                List<PhoneModel> objPhoneModels = JsonConvert.DeserializeObject<List<PhoneModel>>(phoneModelJson);
                
                // The inner join below keeps only rows whose SKUID matches a phone model.
                // SKUID-zero rows that have a quoted vendor are collected here so they can be
                // added back with a channel but no model.
                List<VarianceReportResponse> finalresult = result.Where(x => x.SKUID == 0).ToList();
                finalresult = finalresult.Where(x => x.QuotedDeviceVendor != null).ToList();
                // Both joins are inner joins, so a row with no matching model or channel is
                // dropped, and a row matching two channels appears twice. Quoted and inspected
                // device both take the one model name found through SKUID.
                var response = result.Join(objPhoneModels, f => f.SKUID, s => s.SKUID, (f, s) => new { f, s }).Join(channels, a => a.f.EnterprisePartnerID, t => t.EnterprisePartnerID, (a, t) => new VarianceReportResponse()
                {
                    Channel = t.EnterprisePartner,

                    OrderID = a.f.OrderID,
                    OrderDetailID = a.f.OrderDetailID,
                    QuotedDate = a.f.QuotedDate,
                    RecievedDate = a.f.RecievedDate,
                    InspectedDate = a.f.InspectedDate,
                    QuotedIMEI = a.f.QuotedIMEI,
                    InspectedIMEI = a.f.InspectedIMEI,
                    QuotedSerailNumber = a.f.QuotedSerailNumber,
                    InspectedSerialNumber = a.f.InspectedSerialNumber,
                    QuotedDevice = a.s.DeviceModelFullName,
                    InspectedDevice = a.s.DeviceModelFullName,
                    QuotedValue = a.f.QuotedValue,
                    InspectedValue = a.f.InspectedValue,
                    Variance = a.f.Variance,
                    Evidence = a.f.Evidence,
                    FOHINSPECTIONRESULT = objcomm.GetTestList(a.f.FOHINSPECTIONRESULT, true),
                    WarehouseINSPECTIONRESULT = objcomm.GetTestList(a.f.WarehouseINSPECTIONRESULT),
                    InspectionComments = a.f.InspectionComments,
                    PaymentType = a.f.PaymentType,
                    VideoName=a.f.VideoName,
                    Assets = a.f.Assets,
                    OrderDetailStatus = a.f.OrderDetailStatus,
                    BoxName = a.f.BoxName
                }).ToList();
                // This projection sets no QuotedDevice or InspectedDevice, so those stay at their
                // defaults for these rows.
                finalresult = finalresult.Join(channels, f => f.EnterprisePartnerID, t => t.EnterprisePartnerID, (f, t) => new VarianceReportResponse()
                {
                    Channel = t.EnterprisePartner,
                    OrderID = f.OrderID,
                    OrderDetailID = f.OrderDetailID,
                    QuotedDate = f.QuotedDate,
                    RecievedDate = f.RecievedDate,
                    InspectedDate = f.InspectedDate,
                    QuotedIMEI = f.QuotedIMEI,
                    InspectedIMEI = f.InspectedIMEI,
                    QuotedSerailNumber = f.QuotedSerailNumber,
                    InspectedSerialNumber = f.InspectedSerialNumber,
                    QuotedValue = f.QuotedValue,
                    InspectedValue = f.InspectedValue,
                    Variance = f.Variance,
                    Evidence = f.Evidence,
                    FOHINSPECTIONRESULT = objcomm.GetTestList(f.FOHINSPECTIONRESULT, true),
                    WarehouseINSPECTIONRESULT = objcomm.GetTestList(f.WarehouseINSPECTIONRESULT),
                    InspectionComments = f.InspectionComments,
                    PaymentType = f.PaymentType,
                    VideoName = f.VideoName,
                    Assets = f.Assets,
                    OrderDetailStatus = f.OrderDetailStatus,
                    BoxName = f.BoxName
                }).ToList();
                // Rows without a model come after all model-matched rows.
                response.AddRange(finalresult);
                // SearchFilter is compared exactly and case-sensitively, and any other value
                // applies no search.
                if (filter.SearchFilter == "OrderID")
                {
                    // Non-numeric SearchText, such as "12a", makes Convert.ToInt32 throw, so the
                    // catch block returns a 500.
                    response = response.Where(x => x.OrderID == Convert.ToInt32(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "OrderDetailID")
                {
                    response = response.Where(x => x.OrderDetailID == Convert.ToInt32(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "Channel")
                {
                    // Lowercasing both sides makes "Retail" match "retail", and a row with a null
                    // Channel throws inside this lambda.
                    response = response.Where(x => x.Channel.ToLower() == Convert.ToString(filter.SearchText.ToLower())).ToList();
                }
                else if (filter.SearchFilter == "IMEI")
                {
                    // A match on either the quoted or the inspected IMEI keeps the row, and the
                    // comparison is case-sensitive.
                    response = response.Where(x => x.InspectedIMEI == filter.SearchText || x.QuotedIMEI==filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "SerialNumber")
                {
                    response = response.Where(x => x.InspectedSerialNumber == filter.SearchText || x.QuotedSerailNumber == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "BoxName")
                {
                    // BoxName uses a case-sensitive substring match, so "B1" matches "BOX-B12".
                    response = response.Where(x => x.BoxName.Contains(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "PaymentType")
                {
                    // PaymentType uses case-insensitive whole-value equality, unlike the BoxName
                    // search.
                    response = response.Where(x => x.PaymentType.ToLower() == filter.SearchText.ToLower()).ToList();
                }
                // An empty or missing DeviceStatus skips this filter.
                if(!string.IsNullOrEmpty(filter.DeviceStatus))
                {
                    // Status must match exactly, including case, and this runs after any search
                    // filter.
                    response = response.Where(x => x.OrderDetailStatus == filter.DeviceStatus).ToList();
                }
                return response;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the caller receives an empty 500
                // response.
                logger.LogMessage("API:ValviZa, Method : GetQuotedHistoryReport, Exception : " + ex.Message, MessageType.Critical);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
