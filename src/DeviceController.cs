/*
 * Forwards a posted non-tradeable lead device model to the transaction service and relays that
 * service's reply to the caller. The model is serialized to JSON and posted to a configured base
 * URL plus a fixed path. The reply is then deserialized into Warehouse_xResponseMessage and
 * returned with status 200. Any exception along the way is logged and turned into a failure
 * envelope, which also goes back with status 200.
 */
using ValviZa.oAuthProvider;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public class DeviceController : ApiController
    {
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;



        [HttpPost]
        [Route("gateway/InsertNonTradeAbleLeadDevice")]
        public HttpResponseMessage InsertNonTradeAbleLeadDevice(NonTradeAbleLeadDevicesModel obj)
        {
            // Created before the try so the catch block has an envelope to fill when the call
            // fails.
            Warehouse_xResponseMessage apiRes = new Warehouse_xResponseMessage();
            try
            {
               

                logger.LogMessage("Start Selsanor-Gateway : DeviceController , Method : InsertNonTradeAbleLeadDevice", FileLogger.MessageType.Information);
                // The setting is joined to the path with no separator, so it must end with '/' to
                // form a valid address.
                string TransactionURL = ConfigurationManager.AppSettings["SelsaNor_TransactionServiceUrl"];
                var jsonRequest = JsonConvert.SerializeObject(obj);
                string response = apiGatewayHelper.POST(TransactionURL + "api/InsertNonTradeAbleLeadDevice", jsonRequest);
                // The downstream reply replaces the envelope as a whole, so IsSuccess, Message and
                // Data come from the transaction service.
                apiRes = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);

                logger.LogMessage("End Selsanor-Gateway : DeviceController ,Method : InsertNonTradeAbleLeadDevice, Response:" + response, FileLogger.MessageType.Success);
               
                return Request.CreateResponse(HttpStatusCode.OK, apiRes);

            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : DeviceController , Method : InsertNonTradeAbleLeadDevice , Exception : " + ex.Message.ToString() + " , StackTrace : " + ex.StackTrace, FileLogger.MessageType.Error);
                // Callers must read IsSuccess, because the HTTP status stays OK even on failure.
                apiRes.IsSuccess = false;
                apiRes.Message = ex.Message.ToString();
                apiRes.Data = null;
                apiRes.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, apiRes);

            }

        }
    }
}
