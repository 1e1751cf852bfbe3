/*
 * Exposes GET endpoints that proxy lookups to downstream services and wrap each reply in a
 * Warehouse_xResponseMessage envelope. Each one reads a base URL from app settings and appends a
 * path built from its route values. It then issues a GET request, parses the body as dynamic JSON
 * into Data, and sets IsSuccess true with Message "Success". The list and size-band lookups use
 * the master service setting, and the test list uses the partner service setting. Exceptions are
 * logged and returned as a failure envelope, still with status 200.
 */
using ValviZa.oAuthProvider;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public class IWatchController : ApiController
    {
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;

        /// <summary>
        /// Returns the full list with no parameters and is the only endpoint here that logs the
        /// start and end of a call.
        /// </summary>
        [HttpGet]
        [Route("api/IWatchList")]
        public HttpResponseMessage IWatchList()
        {
            
            Warehouse_xResponseMessage apiRes = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("Start Selsanor-Gateway : DeviceController , Method : InsertNonTradeAbleLeadDevice", FileLogger.MessageType.Information);
                // The base URL is concatenated directly with "api/…", so the configured value
                // needs a trailing '/'.
                string TransactionURL = ConfigurationManager.AppSettings["selsanor_masterserviceurl"];
                string response = apiGatewayHelper.GET(TransactionURL + "api/IWatchList");
                apiRes.IsSuccess = true;
                apiRes.Message = "Success";
                // Unlike the device insert, the downstream body is not treated as an envelope:
                // whatever JSON comes back is nested under Data. A body that is not valid JSON
                // throws here and is handled by the catch block.
                apiRes.Data = JsonConvert.DeserializeObject<dynamic>(response);
                logger.LogMessage("End Selsanor-Gateway : DeviceController ,Method : InsertNonTradeAbleLeadDevice, Response:" + response, FileLogger.MessageType.Success);
                return Request.CreateResponse(HttpStatusCode.OK, apiRes);

            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : DeviceController , Method : InsertNonTradeAbleLeadDevice , Exception : " + ex.Message.ToString() + " , StackTrace : " + ex.StackTrace, FileLogger.MessageType.Error);
                // Data and Error are cleared so that no partial result reaches the caller, and
                // Message carries the exception text.
                apiRes.IsSuccess = false;
                apiRes.Message = ex.Message.ToString();
                apiRes.Data = null;
                apiRes.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, apiRes);

            }

        }


        /// <summary>
        /// The lookup is keyed by the integer modelID taken from the route.
        /// </summary>
        [HttpGet]
        [Route("api/IWatchSizeBandList/{modelID}")]
        public HttpResponseMessage IWatchSizeBandList(int modelID)
        {

            Warehouse_xResponseMessage apiRes = new Warehouse_xResponseMessage();
            try
            {
              
                string TransactionURL = ConfigurationManager.AppSettings["selsanor_masterserviceurl"];
                // The id is appended as decimal text, so modelID 7 requests
                // "api/IWatchSizeBandList/7" on the master service base URL.
                string response = apiGatewayHelper.GET(TransactionURL + "api/IWatchSizeBandList/"+modelID);
                apiRes.IsSuccess = true;
                apiRes.Message = "Success";
                apiRes.Data = JsonConvert.DeserializeObject<dynamic>(response);
                return Request.CreateResponse(HttpStatusCode.OK, apiRes);

            }
            catch (Exception ex)
            {
                // Failures here are logged but not the success path, so only errors of this lookup
                // appear in the log.
                logger.LogMessage("Selsanor-Gateway : IWatchSizeBandList , Method : IWatchSizeBandList , Exception : " + ex.Message.ToString() + " , StackTrace : " + ex.StackTrace, FileLogger.MessageType.Error);
                apiRes.IsSuccess = false;
                apiRes.Message = ex.Message.ToString();
                apiRes.Data = null;
                apiRes.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, apiRes);

            }

        }



        /// <summary>
        /// Both route values are integers and are passed through unchanged to the partner service.
        /// </summary>
        [HttpGet]
        [Route("api/GetIWatchTestList/{SubscriberProductID}/{TestTypeID}")]
        public HttpResponseMessage GetIWatchTestList(int SubscriberProductID, int TestTypeID)
        {

            Warehouse_xResponseMessage apiRes = new Warehouse_xResponseMessage();
            try
            {

                string TransactionURL = ConfigurationManager.AppSettings["selsanor_partnerserviceurl"];
                // The path is built as ID/TestTypeID, so SubscriberProductID 12 with TestTypeID 3
                // requests "api/GetIWatchTestList/12/3".
                string response = apiGatewayHelper.GET(TransactionURL + "api/GetIWatchTestList/" + SubscriberProductID + "/"+ TestTypeID);
                apiRes.IsSuccess = true;
                apiRes.Message = "Success";
                apiRes.Data = JsonConvert.DeserializeObject<dynamic>(response);
                return Request.CreateResponse(HttpStatusCode.OK, apiRes);

            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : GetIWatchTestList , Method : GetIWatchTestList , Exception : " + ex.Message.ToString() + " , StackTrace : " + ex.StackTrace, FileLogger.MessageType.Error);
                // The error shape matches the other endpoints, so a caller can handle every
                // failure from this controller the same way.
                apiRes.IsSuccess = false;
                apiRes.Message = ex.Message.ToString();
                apiRes.Data = null;
                apiRes.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, apiRes);

            }

        }
    }
}
