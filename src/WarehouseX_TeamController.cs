/*
 * Exposes team operations as POST endpoints. Each endpoint passes the bound request model to a
 * business-layer class and returns that class's JSON reply to the client. Every action follows the
 * same path: log the entry, create a new blSelsaNor_Warehouse, call its method of the same name to
 * get a JSON string, deserialize it into Warehouse_xResponseMessage, log the raw text, and reply
 * with HTTP 200. The actions share only the logger, and the three routes can be called in any
 * order.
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
    /// Web API creates a new instance of this controller for each request, so the logger field and
    /// the business object below last for only one call.
    /// </summary>
    public class WarehouseX_TeamController : ApiController
    {
        /// <summary>
        /// Read from the static SingleInstance member each time a controller instance is
        /// constructed.
        /// </summary>
        private FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;

        #region GetAllTeams

        /// <summary>
        /// Clients call the route text, not the method name, and this action takes a
        /// Warehouse_UserModel from the request body rather than a team model.
        /// </summary>
        [HmacAuthentication]
        [HttpPost][Route("api/GetAllTeams")]
        public System.Net.Http.HttpResponseMessage GetAllTeams(Warehouse_UserModel user)
        {
            // Created before the try so the catch block has an object to fill when the business
            // call or the deserialization throws before the reassignment below.
            Warehouse_xResponseMessage objSelsaNor_ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : TeamManagementController , Method : GetAllTeams", MessageType.INFO);

                var microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                BussinessLayer.Channels.blSelsaNor_Warehouse bLTeam = new BussinessLayer.Channels.blSelsaNor_Warehouse(); 

                // The business layer returns JSON that is already serialized, and the user model
                // is passed on unchanged; an empty request body reaches it as null.
                string respContent = bLTeam.GetAllTeams(user);

                // The reply text has to fit the Warehouse_xResponseMessage shape; text that is not
                // valid JSON throws here and ends in the catch block with the general message.
                objSelsaNor_ResponseMessage = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(respContent);
                // The whole reply is written at INFO level, so each log entry grows with the
                // number of teams returned.
                logger.LogMessage("mCheck-Gateway : TeamManagementController ,Method : GetAllTeams, Response:" + respContent, MessageType.INFO);

                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, so the stack trace and any inner exceptions are not
                // kept.
                logger.LogMessage("mCheck-Gateway : TeamManagementController , Method : GetAllTeams , Exception : " + ex.Message.ToString(), MessageType.ERROR);
                // Failures are still returned as HTTP 200, with IsSuccess false, no Data, a
                // general message, and no Error; the exception stays in the log.
                objSelsaNor_ResponseMessage.IsSuccess = false;
                objSelsaNor_ResponseMessage.Message = "Something went wrong.Please try again later";
                objSelsaNor_ResponseMessage.Data = null;
                objSelsaNor_ResponseMessage.Error = null;
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
        }

        #endregion GetAllTeams

        #region AddUpdateTeams

        /// <summary>
        /// The route is api/AddUpdateTeam in the singular while the method is AddUpdateTeams;
        /// clients must use the route text.
        /// </summary>
        [HttpPost]
        [HmacAuthentication]
        [Route("api/AddUpdateTeam")]
        public System.Net.Http.HttpResponseMessage AddUpdateTeams(TeamModel obj)
        {
            Warehouse_xResponseMessage objSelsaNor_ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : TeamManagementController , Method : AddUpdateTeams", MessageType.INFO);

                var microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                var content = JsonConvert.SerializeObject(obj);
                BussinessLayer.Channels.blSelsaNor_Warehouse bLTeam = new BussinessLayer.Channels.blSelsaNor_Warehouse();
               
                // Whether this adds or updates is decided inside the business layer; this action
                // forwards the TeamModel as bound and does not inspect it.
                string respContent = bLTeam.AddUpdateTeams(obj);

                objSelsaNor_ResponseMessage = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(respContent);
                logger.LogMessage("mCheck-Gateway : TeamManagementController ,Method : AddUpdateTeams, Response:" + respContent, MessageType.INFO);

                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : TeamManagementController , Method : AddUpdateTeams , Exception : " + ex.Message.ToString(), MessageType.ERROR);
                objSelsaNor_ResponseMessage.IsSuccess = false;
                objSelsaNor_ResponseMessage.Message = "Something went wrong.Please try again later";
                objSelsaNor_ResponseMessage.Data = null;
                objSelsaNor_ResponseMessage.Error = null;
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
        }

        #endregion AddUpdateTeams

        #region ResetTeam

        /// <summary>
        /// Takes the same TeamModel input and runs the same pipeline as AddUpdateTeams; it differs
        /// only in the business-layer method it calls.
        /// </summary>
        [HttpPost]
        [HmacAuthentication]
        [Route("api/ResetTeam")]
        public System.Net.Http.HttpResponseMessage ResetTeam(TeamModel obj)
        {
            Warehouse_xResponseMessage objSelsaNor_ResponseMessage = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : TeamManagementController , Method : ResetTeam", MessageType.INFO);

                var microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                var content = JsonConvert.SerializeObject(obj);
                BussinessLayer.Channels.blSelsaNor_Warehouse bLTeam = new BussinessLayer.Channels.blSelsaNor_Warehouse(); 

                string respContent = bLTeam.ResetTeam(obj);

                objSelsaNor_ResponseMessage = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(respContent);
                logger.LogMessage("mCheck-Gateway : TeamManagementController ,Method : ResetTeam, Response:" + respContent, MessageType.INFO);

                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
            catch (Exception ex)
            {
                // The log tag names TeamManagementController, so log searches should use that text
                // rather than this class name.
                logger.LogMessage("mCheck-Gateway : TeamManagementController , Method : ResetTeam , Exception : " + ex.Message.ToString(), MessageType.ERROR);
                objSelsaNor_ResponseMessage.IsSuccess = false;
                objSelsaNor_ResponseMessage.Message = "Something went wrong.Please try again later";
                objSelsaNor_ResponseMessage.Data = null;
                objSelsaNor_ResponseMessage.Error = null;
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, objSelsaNor_ResponseMessage);
            }
        }

        #endregion ResetTeam

    }
}
