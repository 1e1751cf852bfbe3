/*
 * Relays warehouse dashboard requests to a transaction service behind HMAC-authenticated Web API
 * routes. Each action serializes its request model to JSON and POSTs it to the base URL from the
 * CellDe_TransactionServiceUrl app setting plus that action's own route. It then deserializes the
 * reply into a Warehouse_xResponseMessage and returns it with status 200. GetLatestDevices first
 * fetches the vendor's users through the business layer and attaches them to the request before
 * relaying. On an exception, each action logs the message and still answers 200 with IsSuccess
 * false, so callers must read IsSuccess rather than the HTTP status.
 */
using CellDe_ModelLayer;
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public class Warehouse_xDashboardController : ApiController
    {
        /// <summary>
        /// Shared single instance, so every controller created for a request writes through the
        /// same logger.
        /// </summary>
        private FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;

        #region GetDashboard
        [HmacAuthenticationAttribute]
        [HttpPost]
        [Route("api/dashboard")]
        public async Task<HttpResponseMessage> GetDashboard(WarehouseDashboardRequestModel obj)
        {
            // Created before the try block so the catch block can fill in and return the same
            // object.
            Warehouse_xResponseMessage ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("Cellde-Gateway : WarehouseDashboardController , Method : GetDashboard", FileLogger.MessageType.Normal);

                // The setting is joined to the route by plain concatenation, so it must end with a
                // slash: "base/" gives "base/api/dashboard", while "base" gives
                // "baseapi/dashboard".
                string ApiUrl = ConfigurationManager.AppSettings["CellDe_TransactionServiceUrl"];
                string WarehouseString = Newtonsoft.Json.JsonConvert.SerializeObject(obj);

                // The POST returns the raw body as text; a body that is not valid JSON makes the
                // next line throw, which sends control to the catch path.
                string strResponse = oAuthProvider.apiGatewayHelper.POST(ApiUrl + "api/dashboard", WarehouseString);
                // Only fields that Warehouse_xResponseMessage declares survive this round trip;
                // anything else in the service reply is dropped before returning.
                ResponseMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(strResponse);
                logger.LogMessage("Cellde-Gateway : WarehouseDashboardController ,Method : GetDashboard, Response:" + strResponse, FileLogger.MessageType.Normal);
                return Request.CreateResponse(HttpStatusCode.OK, ResponseMessage);
            }
            catch (Exception Ex)
            {
                logger.LogMessage("Cellde-Gateway : DeviceController , Method : GetDashboard , Exception : " + Ex.Message.ToString(), FileLogger.MessageType.Error);
                // The HTTP status stays 200 on failure; Data and Error are cleared so no partial
                // result from the try block leaks out.
                ResponseMessage.IsSuccess = false;
                ResponseMessage.Message = "Something went wrong.Please try again later";
                ResponseMessage.Data = null;
                ResponseMessage.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, ResponseMessage);
            }
        }
        #endregion

        #region GetDashboardLineChart
        [HmacAuthenticationAttribute]
        [HttpPost]
        [Route("api/dashboard-linechart")]
        public async Task<HttpResponseMessage> GetDashboardLineChart(DashboardRequestModel obj)
        {
            Warehouse_xResponseMessage ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("Cellde-Gateway : WarehouseDashboardController , Method : GetDashboardLineChart", FileLogger.MessageType.Normal);

                string ApiUrl = ConfigurationManager.AppSettings["CellDe_TransactionServiceUrl"];
                string WarehouseString = Newtonsoft.Json.JsonConvert.SerializeObject(obj);

                // Same relay as GetDashboard, using the line-chart route and a
                // DashboardRequestModel body.
                string strResponse = oAuthProvider.apiGatewayHelper.POST(ApiUrl + "api/dashboard-linechart", WarehouseString);
                ResponseMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(strResponse);
                logger.LogMessage("Cellde-Gateway : WarehouseDashboardController ,Method : GetDashboardLineChart, Response:" + strResponse, FileLogger.MessageType.Normal);
                return Request.CreateResponse(HttpStatusCode.OK, ResponseMessage);
            }
            catch (Exception Ex)
            {
                logger.LogMessage("Cellde-Gateway : DeviceController , Method : GetDashboardLineChart , Exception : " + Ex.Message.ToString(), FileLogger.MessageType.Error);
                ResponseMessage.IsSuccess = false;
                ResponseMessage.Message = "Something went wrong.Please try again later";
                ResponseMessage.Data = null;
                ResponseMessage.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, ResponseMessage);
            }
        }
        #endregion


        #region GetLatestDevices
        [HmacAuthenticationAttribute]
        [HttpPost]
        [Route("api/dashboard-recentActivity")]
        public async Task<HttpResponseMessage> GetLatestDevices(DashboardRequestModel obj)
        {
            Warehouse_xResponseMessage ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("Cellde-Gateway : WarehouseDashboardController , Method : GetLatestDevices", FileLogger.MessageType.Normal);

                //get Users for the corresponding vendor
                Warehouse_UserModel User = new Warehouse_UserModel();
                // The vendor id is passed as the user id, so the lookup returns users keyed by the
                // requesting vendor together with its role, warehouse and subscriber product.
                User.UserID = obj.VendorId;
                User.UserRoleID = obj.RoleID;
                User.WarehouseID = obj.WarehouseID;
                User.SubscriberProductID = obj.SubscriberProductID;

                BussinessLayer.Channels.blCellDe_Warehouse Warehouse = new BussinessLayer.Channels.blCellDe_Warehouse();
                dynamic response = Warehouse.GetAllUsersByUserID(User);
                // The dynamic result is converted to string at run time; a non-string result
                // throws here and ends in the catch path.
                string strResponse = response;
                Warehouse_xResponseMessage userInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(strResponse);
                if (userInfo != null && userInfo.Data != null)
                {
                    // Data is turned back into text with ToString and parsed again, so its printed
                    // form must be JSON matching Warehouse_xGetUserResponseModel.
                    Warehouse_xGetUserResponseModel response1 = Newtonsoft.Json.JsonConvert.DeserializeObject<Warehouse_xGetUserResponseModel>(userInfo.Data.ToString());
                    if (response1 != null)
                    {
                        // A null Warehouse_UserList throws here, so the request goes to the catch
                        // path instead of being relayed.
                        obj.info = response1.Warehouse_UserList.ToArray();
                        string ApiUrl = ConfigurationManager.AppSettings["CellDe_TransactionServiceUrl"];
                        string WarehouseString = Newtonsoft.Json.JsonConvert.SerializeObject(obj);

                        // The outgoing body now carries the user array in info, along with the
                        // caller's original fields.
                        string strResponse1 = oAuthProvider.apiGatewayHelper.POST(ApiUrl + "api/dashboard-recentActivity", WarehouseString);
                        ResponseMessage = Newtonsoft.Json.JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(strResponse1);
                        logger.LogMessage("Cellde-Gateway : WarehouseDashboardController ,Method : GetLatestDevices, Response:" + strResponse1, FileLogger.MessageType.Normal);
                    }
                    else
                    {
                        // No relay happens in this branch, so the response returned below is the
                        // freshly constructed message with the model's default values.
                        logger.LogMessage("API:ValviZa, Method : GetLatestDevices , Null response while getting all users" , FileLogger.MessageType.Normal);
                    }
                }
                else
                {
                    // Same outcome as the inner else: the user lookup gave nothing usable, and an
                    // unfilled message is returned with status 200.
                    logger.LogMessage("API:ValviZa, Method : GetLatestDevices , Null response while getting all users", FileLogger.MessageType.Normal);
                }
                return Request.CreateResponse(HttpStatusCode.OK, ResponseMessage);
            }
            catch (Exception Ex)
            {
                logger.LogMessage("Cellde-Gateway : DeviceController , Method : GetLatestDevices , Exception : " + Ex.Message.ToString(), FileLogger.MessageType.Error);
                ResponseMessage.IsSuccess = false;
                ResponseMessage.Message = "Something went wrong.Please try again later";
                ResponseMessage.Data = null;
                ResponseMessage.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, ResponseMessage);
            }
        }
        #endregion


    }
}
