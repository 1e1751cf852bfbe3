/*
 * Exposes four user endpoints as POST routes, each forwarding to the business-layer method of the
 * same name. Every action takes a model bound from the request body and creates a new
 * blSelsaNor_Warehouse. It then turns the JSON string that method returns into a
 * Warehouse_xResponseMessage and sends it back with HTTP 200. Successes and failures both arrive
 * in that envelope, and the IsSuccess flag tells them apart. The actions share only the logger and
 * do not depend on each other's order.
 */
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Net.Http;
using System.Web.Http;

namespace ValviZa.Controllers
{
    /// <summary>
    /// Web API creates a new instance of this controller per request, so nothing set on it survives
    /// between calls.
    /// </summary>
    public class WarehouseX_UserController : ApiController
    {
        /// <summary>
        /// Uses the same SingleInstance source as the team controller, so both controllers write
        /// through whatever object that member returns.
        /// </summary>
        private FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;

        #region GetAllUsers

        /// <summary>
        /// Accepts Warehouse_UserModel, the same type AddUpdateUsers takes, whereas
        /// GetUsersBySupplier binds the separately named WarehouseUserModel.
        /// </summary>
        [HmacAuthentication]
        [HttpPost][Route("api/GetAllUsers")]
        public System.Net.Http.HttpResponseMessage GetAllUsers(Warehouse_UserModel obj)
        {
            // Built before the try so the catch block can still set IsSuccess and Message when the
            // business call or the deserialization throws first.
            Warehouse_xResponseMessage objSelsaNor_ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : UserManagementController , Method : GetAllUsers", MessageType.INFO);

                var microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                BussinessLayer.Channels.blSelsaNor_Warehouse bLUser = new BussinessLayer.Channels.blSelsaNor_Warehouse(); 

                // The reply comes back as JSON text rather than a typed object; the bound model,
                // or null for an empty body, is passed through unchanged.
                string respContent = bLUser.GetAllUsers(obj);

                // If the text is not JSON or does not fit Warehouse_xResponseMessage, Json.NET
                // throws and control moves to the catch block below.
                objSelsaNor_ResponseMessage = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(respContent);
                // Logs the complete reply at INFO, so for a large user list every entry ends up in
                // the log file.
                logger.LogMessage("mCheck-Gateway : UserManagementController ,Method : GetAllUsers, Response:" + respContent, MessageType.INFO);

                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
            catch (Exception ex)
            {
                // Only the exception message is written; the stack trace is not.
                logger.LogMessage("mCheck-Gateway : UserManagementController , Method : GetAllUsers , Exception : " + ex.Message.ToString(), MessageType.ERROR);
                // The error path keeps the same envelope as success: IsSuccess false, Data null,
                // a general message, and no Error. Callers can therefore use a single
                // parser.
                objSelsaNor_ResponseMessage.IsSuccess = false;
                objSelsaNor_ResponseMessage.Message = "Something went wrong.Please try again later";
                objSelsaNor_ResponseMessage.Data = null;
                objSelsaNor_ResponseMessage.Error = null;
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
        }

        #endregion GetAllUsers

        #region GetUsersBySupplier

        /// <summary>
        /// The input type WarehouseUserModel has no underscore and is a different class from the
        /// Warehouse_UserModel that the other user actions bind.
        /// </summary>
        [HttpPost]
        [HmacAuthentication]
        [Route("api/GetUsersBySupplier")]
        public System.Net.Http.HttpResponseMessage GetUsersBySupplier(WarehouseUserModel obj)
        {
            Warehouse_xResponseMessage objSelsaNor_ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : UserManagementController , Method : GetUsersBySupplier", MessageType.INFO);

                var microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                var content = JsonConvert.SerializeObject(obj);
                BussinessLayer.Channels.blSelsaNor_Warehouse bLUser = new BussinessLayer.Channels.blSelsaNor_Warehouse(); 

                // Any selection of users happens in the business layer; this action adds no checks
                // of its own.
                string respContent = bLUser.GetUsersBySupplier(obj);

                objSelsaNor_ResponseMessage = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(respContent);
                logger.LogMessage("mCheck-Gateway : UserManagementController ,Method : GetUsersBySupplier, Response:" + respContent, MessageType.INFO);

                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : UserManagementController , Method : GetUsersBySupplier , Exception : " + ex.Message.ToString(), MessageType.ERROR);
                objSelsaNor_ResponseMessage.IsSuccess = false;
                objSelsaNor_ResponseMessage.Message = "Something went wrong.Please try again later";
                objSelsaNor_ResponseMessage.Data = null;
                objSelsaNor_ResponseMessage.Error = null;
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
        }

        #endregion GetUsersBySupplier

        #region AddUpdateUsers

        [HttpPost]
        [HmacAuthentication]
        [Route("api/AddUpdateUsers")]
        public System.Net.Http.HttpResponseMessage AddUpdateUsers(Warehouse_UserModel obj)
        {
            Warehouse_xResponseMessage objSelsaNor_ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : UserManagementController , Method : AddUpdateUsers", MessageType.INFO);

                var microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                var content = JsonConvert.SerializeObject(obj);
                BussinessLayer.Channels.blSelsaNor_Warehouse bLUser = new BussinessLayer.Channels.blSelsaNor_Warehouse();

                // Adding versus updating is decided in the business layer from the model it
                // receives; the gateway exposes one route for both.
                string respContent = bLUser.AddUpdateUsers(obj);

                // On success the envelope carries the IsSuccess, Message, Data and Error values
                // that the business layer's JSON supplies.
                objSelsaNor_ResponseMessage = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(respContent);
                logger.LogMessage("mCheck-Gateway : UserManagementController ,Method : AddUpdateUsers, Response:" + respContent, MessageType.INFO);

                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : UserManagementController , Method : AddUpdateUsers , Exception : " + ex.Message.ToString(), MessageType.ERROR);
                objSelsaNor_ResponseMessage.IsSuccess = false;
                objSelsaNor_ResponseMessage.Message = "Something went wrong.Please try again later";
                objSelsaNor_ResponseMessage.Data = null;
                objSelsaNor_ResponseMessage.Error = null;
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
        }

        #endregion AddUpdateUsers

        #region DeleteResetUsers

        /// <summary>
        /// Binds Warehouse_RequestModel, the only user action whose input is not one of the user
        /// model types.
        /// </summary>
        [HttpPost]
        [HmacAuthentication]
        [Route("api/DeleteResetUsers")]
        public System.Net.Http.HttpResponseMessage DeleteResetUsers(Warehouse_RequestModel obj)
        {
            Warehouse_xResponseMessage objSelsaNor_ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : UserManagementController , Method : DeleteResetUsers", MessageType.INFO);

                var microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                var content = JsonConvert.SerializeObject(obj);
                BussinessLayer.Channels.blSelsaNor_Warehouse bLUser = new BussinessLayer.Channels.blSelsaNor_Warehouse(); 
             
                // One route covers both operations in the method name; which one runs is decided
                // by the business layer from the request.
                string respContent = bLUser.DeleteResetUsers(obj);

                objSelsaNor_ResponseMessage = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(respContent);
                logger.LogMessage("mCheck-Gateway : UserManagementController ,Method : DeleteResetUsers, Response:" + respContent, MessageType.INFO);

                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
            catch (Exception ex)
            {
                // The client receives the same fixed message as from the other actions and cannot
                // tell which step failed, so this log entry is the only place the cause is kept.
                logger.LogMessage("mCheck-Gateway : UserManagementController , Method : DeleteResetUsers , Exception : " + ex.Message.ToString(), MessageType.ERROR);
                objSelsaNor_ResponseMessage.IsSuccess = false;
                objSelsaNor_ResponseMessage.Message = "Something went wrong.Please try again later";
                objSelsaNor_ResponseMessage.Data = null;
                objSelsaNor_ResponseMessage.Error = null;
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
        }

        #endregion DeleteResetUsers

    }
}
