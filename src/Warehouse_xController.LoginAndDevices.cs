/*
 * Exposes Web API endpoints for a warehouse client: partner listing, login with attached
 * diagnostic tests, tradeability checks, device registration, diagnostic test inserts and report
 * uploads. Each action creates a new blSelsaNor_Warehouse_x and passes it the bound body, and
 * sometimes the request headers. It returns the business-layer result, often after deserializing
 * it from JSON into a model, or a bare 500 response when anything throws. Apart from the class's
 * logger, no state is shared between calls. Report upload runs in two phases: first it masks words
 * in the posted file, and only then does it record the report through the business layer.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using BussinessLayer;
using FileLogger;
using SelsaNor_ModelLayer;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Threading;
using BussinessLayer.Channels;

namespace ValviZa.Controllers
{
    public partial class Warehouse_xController : ApiController
    {
        /// <summary>
        /// The business layer returns JSON text, which is deserialized into a list of users. Any
        /// exception, including malformed JSON, produces a bare 500 with nothing logged.
        /// </summary>
        [Route("GetAllPartners")]
        [HttpGet]
        public async Task<object> GetAllPartners(dynamic obj)
        {
            try
            {
                var headers = Request.Headers;
                blSelsaNor_Warehouse_x blJalriraObj = new blSelsaNor_Warehouse_x();
                var response = blJalriraObj.GetAllPartners(obj);
                List<Warehouse_xUsersModel> result = JsonConvert.DeserializeObject<List<Warehouse_xUsersModel>>(response);
                return result;
            }
            catch (Exception)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        [Route("Warehouse_xLogin")]
        [HttpPost]
        public async Task<object> Warehouse_xLogin(dynamic obj)
        {
            try
            {
                logger.LogMessage("API:ValviZa, Method : Warehouse_xLogin , Call To Warehouse_XLogin", MessageType.Information);
                var headers = Request.Headers;
                blSelsaNor_Warehouse_x blJalriraObj = new blSelsaNor_Warehouse_x();
                var response = blJalriraObj.Warehouse_xLogin(obj);
                Warehouse_xLoginResponseModel result = JsonConvert.DeserializeObject<Warehouse_xLoginResponseModel>(response);


                // Diagnostic tests are attached only when login yields a user. Otherwise the
                // deserialized result is returned unchanged, even when it is null.
                if (result != null && result.user != null)
                {
                    // The user's SubscriberProductID selects which diagnostic tests are fetched,
                    // so this call depends on the login response being deserialized first.
                    var result1 = blJalriraObj.Warehouse_xGetDiagnosticTests(result.user.SubscriberProductID);
                    logger.LogMessage("API:ValviZa, Method : Warehouse_xLogin , Call To Warehouse_XLogin: resulrt1" + result1, MessageType.Information);

                    Warehouse_xResponseMessage result2 = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(result1);

                    // The tests response is a wrapper whose Data is converted back to text with
                    // ToString and parsed a second time. If the wrapper or its Data is null, the
                    // NullReferenceException reaches the catch, and the caller gets a 500 instead
                    // of the login result.
                    result.diagnosticTests = JsonConvert.DeserializeObject<DiagnosticTestsResponseModel>(result2.Data.ToString());
                }//if ends here



                logger.LogMessage("API:ValviZa, Method : Warehouse_xLogin , Success", MessageType.Information);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : Warehouse_xLogin , Call to Warehouse_XLogin Exception : " + ex.Message.ToString(), MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        [Route("CheckTradeability")]
        [HttpPost]
        public async Task<object> Warehouse_xCheckTradeabilty(PriceRequest obj)
        {
            try
            {
                logger.LogMessage("API:ValviZa, Method : Warehouse_xCheckTradeabilty , Call To Warehouse_xCheckTradeabilty", MessageType.Information);
                var headers = Request.Headers;
                blSelsaNor_Warehouse_x blJalriraObj = new blSelsaNor_Warehouse_x();
                // This returns the typed PriceResponseMessage without reshaping it. The log line
                // embeds the object's ToString output.
                PriceResponseMessage response = blJalriraObj.Warehouse_xCheckTradeability(obj);
                logger.LogMessage("API:ValviZa, Method : Warehouse_xCheckTradeabilty , Call To Warehouse_xCheckTradeabilty: Result" + response, MessageType.Information);
                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : Warehouse_xCheckTradeabilty , Call to Warehouse_xCheckTradeabilty Exception : " + ex.Message.ToString(), MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        [Route("AddDeviceInfo")]
        [HttpPost]
        public async Task<object> AddDeviceInfo(Warehouse_xDeviceModel obj)
        {
            try
            {
                var headers = Request.Headers;
                if (Request.Headers.Contains("SubscriberProductID"))
                {
                    // A SubscriberProductID header overrides any value sent in the body. It must
                    // fit a 16-bit integer: "42" becomes 42, while "40000" or "abc" throws and
                    // ends in a 500. A header present with no value converts to 0.
                    obj.SubscriberProductID = Convert.ToInt16(Request.Headers.GetValues("SubscriberProductID").FirstOrDefault());


                }//if ends here



                blSelsaNor_Warehouse_x blJalriraObj = new blSelsaNor_Warehouse_x();
                object response = blJalriraObj.SaveDeviceInformation(obj);
                logger.LogMessage("API:ValviZa, Method : AddDeviceInfo , Success", MessageType.Information);

                logger.LogMessage("API:ValviZa, Method : GetAllPhoneModelWithALias , Success", MessageType.Information);
                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : AddDeviceInfo , Call to AddDeviceInfo Exception : " + ex.Message.ToString(), MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [Route("Add_Warehouse_X_LiteDeviceInfo")]
        [HttpPost]
        public async Task<object> Add_Warehouse_X_LiteDeviceInfo(Warehouse_xDeviceModel obj)
        {
            try
            {
                var headers = Request.Headers;
                if (Request.Headers.Contains("SubscriberProductID"))
                {
                    // The header override follows the same Int16 rules as AddDeviceInfo. Only the
                    // business-layer save method differs.
                    obj.SubscriberProductID = Convert.ToInt16(Request.Headers.GetValues("SubscriberProductID").FirstOrDefault());


                }//if ends here



                blSelsaNor_Warehouse_x blJalriraObj = new blSelsaNor_Warehouse_x();
                object response = blJalriraObj.SaveDeviceInformation_Warehouse_X_Lite(obj);
                logger.LogMessage("API:ValviZa, Method : Add_Warehouse_X_LiteDeviceInfo , Success", MessageType.Information);
                

                                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : Add_Warehouse_X_LiteDeviceInfo , Call to Add_Warehouse_X_LiteDeviceInfo Exception : " + ex.Message.ToString(), MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [Route("InsertDiagnosticsTests")]
        [HttpPost]
        public async Task<object> InsertDiagnosticsTests(InspectionRequestModel obj)
        {

            try
            {

                var headers = Request.Headers;
                blSelsaNor_Warehouse_x blJalriraObj = new blSelsaNor_Warehouse_x();
                // The whole header collection is handed to the business layer, which reads
                // whatever values it needs itself.
                object response = blJalriraObj.InsertDiagnosticsTests(obj, headers);
                logger.LogMessage("API:ValviZa, Method : InsertDiagnosticsTests , Call to InsertDiagnosticsTests Success", MessageType.Information);

                return (response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : InsertDiagnosticsTests , Call to InsertDiagnosticsTests Exception : " + ex.Message.ToString(), MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        [Route("UploadWarehouse_xReport")]
        [HttpPost]
        public async Task<object> UploadWarehouse_xReport(WarehouseXReportRequestModel obj)
        {

            // Every upload waits four seconds on the request thread before reading anything,
            // including uploads that are later rejected.
            Thread.Sleep(4000);
            var headers = Request.Headers;

            var refNumber = headers.Contains(@"referenceNumber") ? headers.GetValues(@"referenceNumber") : null;

            try
            {

                // The target folder comes from configuration. If the key is absent, the null path
                // makes directory creation throw, and the request ends in a 500.
                string reportsFolderPath = System.Configuration.ConfigurationManager.AppSettings["DiagnosticReportsFolder"];


                if (!Directory.Exists(reportsFolderPath))
                {
                    Directory.CreateDirectory(reportsFolderPath);
                }//if ends here

              
                // Only the first posted file is processed. A request with no files throws here and
                // returns a 500.
                var item = HttpContext.Current.Request.Files[0];


                // A file name containing "postman", matched case-sensitively, returns "0"
                // immediately. That skips both the masking and the business-layer upload.
                if (item.FileName.Contains("postman"))
                {
                    return "0";

                }
                var extension = item.FileName.Split('.').LastOrDefault();

                // A zero-length file skips masking but still falls through to the business-layer
                // upload below.
                if (item.ContentLength > 0)
                {

                    var stream = item.InputStream;

                    // reportWordReplacement is called once for each word from getWords, in the
                    // order they are returned. Every call receives the same input stream and
                    // posted file.
                    foreach (var word in DataMasking.FormMasking.getWords())
                    {
                        reportWordReplacement(stream, word, item);

                    }//for loop ends here
                }//if ends
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : UploadWarehouse_xReport , Call to UploadWarehouse_xReport Exception : " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }
            // This phase runs only when the masking phase finished without throwing. Its failures
            // return the string "-1" rather than a 500, so callers can tell a recording error from
            // a file-handling error.
            try
            {
                blSelsaNor_Warehouse_x blJalriraObj = new blSelsaNor_Warehouse_x();
                object response = blJalriraObj.UploadWarehouse_xReport(obj);
                logger.LogMessage("API:ValviZa, Method : InsertDiagnosticsTests , Call to InsertDiagnosticsTests Success", MessageType.Information);
                return (response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : InsertDiagnosticsTests , Call to InsertDiagnosticsTests Exception : " + ex.Message.ToString(), MessageType.Error);
                return "-1";
            }
        }
    }
}
