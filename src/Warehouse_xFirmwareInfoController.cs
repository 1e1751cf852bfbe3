/*
 * Exposes firmware endpoints that relay each request to a partner service and return its JSON
 * reply. Each action reads the base address from the SelsaNor_PartnerServiceUrl app setting and
 * appends its own relative path. POST actions send the model as a JSON body, and GET actions
 * append the route ID. The reply is parsed into a response envelope and returned with status 200.
 * Any exception is logged and still answered with 200, with IsSuccess false and a generic message,
 * so callers must check IsSuccess rather than the HTTP status.
 */
using BussinessLayer.Channels;
using ValviZa.oAuthProvider;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;

namespace ValviZa.Controllers
{
    /// <summary>
    /// Holds no per-request state besides the shared logger, so its actions do not depend on each
    /// other or on call order.
    /// </summary>
    public class Warehouse_xFirmwareInfoController : ApiController
    {
        /// <summary>
        /// Uses one shared logger instance for all actions and controller instances.
        /// </summary>
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;

        /// <summary>
        /// Returns the partner's reply parsed as ResponseMessage, a different envelope type from
        /// the Delete and Get actions, which use Warehouse_xResponseMessage.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/InsertFirmwareInfo")]
        public HttpResponseMessage InsertFirmwareInfo(WarehouseFirmwareInfoModel obj)
        {
            ResponseMessage response = new ResponseMessage();
            try
            {
                // The base address is joined by plain concatenation, so it must end with "/". For
                // example, "base/" gives "base/api/InsertFirmwareInfo". A missing setting is null,
                // and concatenation then leaves only "api/InsertFirmwareInfo".
                string celldeurl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];
                string body = JsonConvert.SerializeObject(obj);
                string data = apiGatewayHelper.POST(celldeurl + "api/InsertFirmwareInfo", body);
                // The partner's envelope replaces the empty one created above and is passed
                // through unchanged, whatever its IsSuccess value.
                response = JsonConvert.DeserializeObject<ResponseMessage>(data);
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                // Only the exception message goes to the log, and the "FirmwareController" label
                // is the same in every action of this class.
                logger.LogMessage("Selsanor-Gateway : FirmwareController , Method : InsertFirmwareInfo , Exception : " + ex.Message.ToString(), MessageType.EXCEPTION);
                // The envelope created before the try is filled in here, so the failure reply has
                // the same type as a success reply.
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                // The exception's details are not sent to the caller.
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }

        [HmacAuthentication]
        [HttpPost]
        [Route("api/DeleteFirmwareInfo")]
        public HttpResponseMessage DeleteFirmwareInfo(WarehouseFirmwareInfoModel obj)
        {
            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
            try
            {
                string celldeurl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];
                string body = JsonConvert.SerializeObject(obj);

                string data = apiGatewayHelper.POST(celldeurl + "api/DeleteFirmwareInfo", body);
                response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(data);
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : FirmwareController , Method : DeleteFirmwareInfo , Exception : " + ex.Message.ToString(), MessageType.EXCEPTION);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }

        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetFirmwareInfo")]
        public HttpResponseMessage GetFirmwareInfo(WarehouseFirmwareInfoModel obj)
        {
            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
            try
            {

                string celldeurl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];
                string body = JsonConvert.SerializeObject(obj);

                string data = apiGatewayHelper.POST(celldeurl + "api/GetFirmwareInfo", body);
                response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(data);
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : FirmwareController , Method : GetFirmwareInfo , Exception : " + ex.Message.ToString(), MessageType.EXCEPTION);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }

        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetFirmWareDownloadPath/{SubscriberProductID}")]
        public HttpResponseMessage GetFirmWareDownloadPath(int SubscriberProductID)
        {
            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
            try
            {
                string celldeurl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];
                string data = apiGatewayHelper.GET(celldeurl + "api/GetFirmWareDownloadPath/" + SubscriberProductID); 
                response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(data);
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : FirmwareController , Method : GetFirmWareDownloadPath , Exception : " + ex.Message.ToString(), MessageType.EXCEPTION);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }


        [HmacAuthentication]
        [HttpGet]
        [Route("api/WarehouseGetFirmWareDownloadPathDashboard/{SubscriberProductID}")]
        public HttpResponseMessage WarehouseGetFirmWareDownloadPathDashboard(int SubscriberProductID)
        {
            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
            try
            {
                string celldeurl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];
                string data = apiGatewayHelper.GET(celldeurl + "api/WarehouseGetFirmWareDownloadPathDashboard/" + SubscriberProductID);
                response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(data);
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : FirmwareController , Method : WarehouseGetFirmWareDownloadPathDashboard , Exception : " + ex.Message.ToString(), MessageType.EXCEPTION);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }


        [HmacAuthentication]
        [HttpPost]
        [Route("api/AddUpdateFirmwarePath")]
        public HttpResponseMessage AddUpdateFirmwarePath(FirmwarePathModel obj)
        {
            ResponseMessage response = new ResponseMessage();
            try
            {
                string celldeurl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];
     
                string body = JsonConvert.SerializeObject(obj);
                string data = apiGatewayHelper.POST(celldeurl + "api/AddUpdateFirmwarePath", body);
                response = JsonConvert.DeserializeObject<ResponseMessage>(data);
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                
                logger.LogMessage("Selsanor-Gateway : FirmwareController , Method : AddUpdateFirmwarePath , Exception : " + ex.Message.ToString(), MessageType.EXCEPTION);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }

    }
}
