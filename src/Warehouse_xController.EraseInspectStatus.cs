/*
 * Records erase and inspect progress for warehouse devices through HTTP POST actions, each of
 * which hands a request model to a new blSelsaNor_Warehouse instance and returns that layer's JSON
 * reply parsed as a Warehouse_xResponseMessage. Three start-date actions first ask the business
 * layer for all users matching the caller's UserID, WarehouseID and SubscriberProductID, write
 * their IDs into the request's Users field as one comma-separated string, and only then call the
 * matching update. The other four actions pass the request straight through without a user lookup.
 * Every action answers with HTTP 200, even on failure, so callers must read IsSuccess and Message
 * rather than the status code.
 */
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public partial class Warehouse_xController : ApiController
    {
        #region ERASED DEVICE 
        /// <summary>
        /// UpdateEraserStartDate
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/UpdateErasedStartDate")]
        public async Task<HttpResponseMessage> UpdateEraserStartDate(EraseInspectModel obj)
        {
            // This default-constructed envelope is what gets returned when the user lookup fails
            // or gives no user list, and it is also the object the catch block fills in.
            Warehouse_xResponseMessage Warehouse_xResponse = new Warehouse_xResponseMessage();
            Warehouse_xResponseMessage RespEraseSatatus = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("Srat : Gateway : Warehouse_xController , Method : UpdateEraserStartDate", MessageType.Information);
                // A new business-layer instance is made for each request, so nothing is kept
                // between calls.
                blSelsaNor_Warehouse _blJalriRaWarehouse = new blSelsaNor_Warehouse();
                // The lookup model copies only UserID, WarehouseID and SubscriberProductID from
                // the request, so the list of users found depends on those three fields alone.
                Warehouse_UserModel mdlUserModel = new Warehouse_UserModel();
                mdlUserModel.UserID = obj.UserID;
                mdlUserModel.WarehouseID = obj.WarehouseID;
                mdlUserModel.SubscriberProductID = obj.SubscriberProductID;
                logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateEraserStartDate , Call To Get All Users", MessageType.Information);
                // The business layer returns JSON text, which the next line parses into the common
                // response envelope.
                string res1 = _blJalriRaWarehouse.GetAllUsers(mdlUserModel);
                RespEraseSatatus = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(res1);
                CommonRoleEUserModel objCommonRoleEUser = null;
                // The update runs only when the lookup reply parsed, reported IsSuccess and
                // carried Data; any other outcome falls through to return the default envelope
                // with status 200.
                if (RespEraseSatatus != null)
                {
                    if (RespEraseSatatus.IsSuccess && RespEraseSatatus.Data != null)
                    {
                        logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateEraserStartDate , Success From Get All Users", MessageType.Success);
                        // The text form of Data is parsed a second time as a CommonRoleEUserModel
                        // to reach its users list; if that parse gives null, reading users below
                        // throws and the catch block returns the generic failure.
                        objCommonRoleEUser = JsonConvert.DeserializeObject<CommonRoleEUserModel>(RespEraseSatatus.Data.ToString());
                        // A null users list yields null here and skips the update, while an empty
                        // list yields an empty array, which still passes the null check below.
                        var UserData = (objCommonRoleEUser.users == null) ? null : objCommonRoleEUser.users.Select(x => x.UserID).ToList().ToArray();
                        if (UserData != null)
                        {
                            // Example: users with UserIDs 4, 7 and 9 give "4,7,9"; an empty array
                            // gives an empty string, and the update is still called with it.
                            string UsersIds = string.Join(",", UserData);
                            // The caller's request object is changed in place, so the business
                            // layer receives the original fields plus this user list in one model.
                            obj.Users = UsersIds;
                            string w = _blJalriRaWarehouse.UpdateEraserStartDate(obj);
                            // The update's reply replaces the default envelope and is returned as
                            // parsed.
                            Warehouse_xResponse = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(w);
                            logger.LogMessage("Gateway : Warehouse_xController ,Method : UpdateEraserStartDate,", MessageType.Information);
                        }
                    }
                }
                logger.LogMessage("End : Gateway : Warehouse_xController ,Method : UpdateEraserStartDate, ", MessageType.Information);
                // The status is 200 whatever the outcome; success or failure is carried only
                // inside the envelope.
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponse);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace or inner exceptions.
                logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateEraserStartDate , Exception : " + ex.Message.ToString(), MessageType.Exception);
                // The caller always sees this fixed message, while the exception detail stays in
                // the log.
                Warehouse_xResponse.IsSuccess = false;
                Warehouse_xResponse.Message = "Something went wrong.Please try again later";
                Warehouse_xResponse.Data = null;
                Warehouse_xResponse.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponse);
            }
        }

        /// <summary>
        /// UpdateInspectStartDate
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/UpdateInspectStartDate")]
        public async Task<HttpResponseMessage> UpdateInspectStartDate(EraseInspectModel obj)
        {
            // Follows the same lookup-then-update flow as UpdateEraserStartDate, returning this
            // default envelope when the lookup gives no user list.
            Warehouse_xResponseMessage Warehouse_xResponse = new Warehouse_xResponseMessage();
            Warehouse_xResponseMessage RespEraseSatatus = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("Start : Gateway : Warehouse_xController , Method : UpdateInspectStartDate", MessageType.Information);
                blSelsaNor_Warehouse _blJalriRaWarehouse = new blSelsaNor_Warehouse();
                Warehouse_UserModel mdlUserModel = new Warehouse_UserModel();
                mdlUserModel.UserID = obj.UserID;
                mdlUserModel.WarehouseID = obj.WarehouseID;
                mdlUserModel.SubscriberProductID = obj.SubscriberProductID;
                logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateInspectStartDate , Call To Get All Users", MessageType.Information);
                // The lookup uses the same three identifying fields as in UpdateEraserStartDate,
                // so both actions resolve the same set of users for the same caller.
                string res1 = _blJalriRaWarehouse.GetAllUsers(mdlUserModel);
                RespEraseSatatus = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(res1);
                CommonRoleEUserModel objCommonRoleEUser = null;
                if (RespEraseSatatus != null)
                {
                    if (RespEraseSatatus.IsSuccess && RespEraseSatatus.Data != null)
                    {
                        logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateInspectStartDate , Success From Get All Users", MessageType.Success);
                        // As in UpdateEraserStartDate, a null result here makes the users access
                        // throw and ends in the generic failure reply.
                        objCommonRoleEUser = JsonConvert.DeserializeObject<CommonRoleEUserModel>(RespEraseSatatus.Data.ToString());
                        var UserData = (objCommonRoleEUser.users == null) ? null : objCommonRoleEUser.users.Select(x => x.UserID).ToList().ToArray();

                        if (UserData != null)
                        {
                            string UsersIds = string.Join(",", UserData);
                            obj.Users = UsersIds;
                            // Only this call differs from UpdateEraserStartDate; the lookup and
                            // joining before it are identical, so a change to that part usually
                            // has to be repeated in all three start-date actions.
                            string w = _blJalriRaWarehouse.UpdateInspectStartDate(obj);
                            Warehouse_xResponse = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(w);
                            logger.LogMessage("Gateway : Warehouse_xController ,Method : UpdateInspectStartDate,", MessageType.Information);
                        }
                    }
                }
                logger.LogMessage("End , Gateway : Warehouse_xController ,Method : UpdateInspectStartDate,", MessageType.Information);
                // HTTP 200 is returned even when no update ran.
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponse);
            }
            catch (Exception ex)
            {
                // The exception is logged with this action's own name, which keeps its entries
                // apart from UpdateEraserStartDate's in the log.
                logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateInspectStartDate , Exception : " + ex.Message.ToString(), MessageType.Exception);
                Warehouse_xResponse.IsSuccess = false;
                Warehouse_xResponse.Message = "Something went wrong.Please try again later";
                Warehouse_xResponse.Data = null;
                Warehouse_xResponse.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponse);
            }
        }

        /// <summary>
        /// UpdateInspectStartDate_X_Lite
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        public async Task<HttpResponseMessage> UpdateInspectStartDate_X_Lite(EraseInspectModel obj)
        {
            // Unlike UpdateInspectStartDate there is no user lookup here: obj reaches the business
            // layer as received, so its Users value is whatever the caller sent. This action also
            // carries no Route or HmacAuthentication attribute, unlike the others in this region.
            SelsaNor_ModelLayer.Warehouse_xResponseMessage Warehouse_xResponsex = new SelsaNor_ModelLayer.Warehouse_xResponseMessage();
            try
            {
                // The log lines for this action are labelled DeviceController and
                // UpdateInspectStartDate, so searching the log for this action's own name will not
                // find them.
                logger.LogMessage("mCheck-Gateway : DeviceController , Method : UpdateInspectStartDate", MessageType.Information);
                string microServiceUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                var stringPayload = JsonConvert.SerializeObject(obj);
                blSelsaNor_Warehouse _blJalriRaWarehouse = new blSelsaNor_Warehouse();
                // The business layer's text reply is parsed into the envelope and returned without
                // further checks.
                string responsdata = _blJalriRaWarehouse.UpdateInspectStartDate_X_Lite(obj);
                Warehouse_xResponsex = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(responsdata);
                // The whole raw reply is written to the log, so its size and content end up in the
                // log as they are.
                logger.LogMessage("mCheck-Gateway : DeviceController ,Method : UpdateInspectStartDate, Response:" + responsdata, MessageType.Information);
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponsex);
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : DeviceController , Method : UpdateInspectStartDate , Exception : " + ex.Message.ToString(), MessageType.Exception);
                // The catch path gives the same generic failure envelope as the other actions,
                // again with HTTP 200.
                Warehouse_xResponsex.IsSuccess = false;
                Warehouse_xResponsex.Message = "Something went wrong.Please try again later";
                Warehouse_xResponsex.Data = null;
                Warehouse_xResponsex.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponsex);
            }
        }

        /// <summary>
        /// UpdateInspectSingleStartDate
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/UpdateInspectSingleStartDate")]
        public async Task<HttpResponseMessage> UpdateInspectSingleStartDate(EraseInspectStatusModel obj)
        {
            // Takes an EraseInspectStatusModel rather than an EraseInspectModel, but runs the same
            // lookup-then-update flow, so that model must also carry UserID, WarehouseID,
            // SubscriberProductID and a writable Users field.
            Warehouse_xResponseMessage Warehouse_xResponse = new Warehouse_xResponseMessage();
            Warehouse_xResponseMessage RespEraseSatatus = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("Start : Gateway : Warehouse_xController , Method : UpdateInspectSingleStartDate", MessageType.Information);
                blSelsaNor_Warehouse _blJalriRaWarehouse = new blSelsaNor_Warehouse();
                Warehouse_UserModel mdlUserModel = new Warehouse_UserModel();
                mdlUserModel.UserID = obj.UserID;
                mdlUserModel.WarehouseID = obj.WarehouseID;
                mdlUserModel.SubscriberProductID = obj.SubscriberProductID;
                logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateInspectSingleStartDate , Call To Get All Users", MessageType.Information);
                // The user lookup goes through the same GetAllUsers call as the two other
                // start-date actions.
                string res1 = _blJalriRaWarehouse.GetAllUsers(mdlUserModel);
                RespEraseSatatus = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(res1);
                CommonRoleEUserModel objCommonRoleEUser = null;
                if (RespEraseSatatus != null)
                {
                    if (RespEraseSatatus.IsSuccess && RespEraseSatatus.Data != null)
                    {
                        logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateInspectSingleStartDate , Success From Get All Users", MessageType.Success);
                        objCommonRoleEUser = JsonConvert.DeserializeObject<CommonRoleEUserModel>(RespEraseSatatus.Data.ToString());
                        // As before, a null users list skips the update and leaves the default
                        // envelope, while an empty list still leads to an update with an empty
                        // Users string.
                        var UserData = (objCommonRoleEUser.users == null) ? null : objCommonRoleEUser.users.Select(x => x.UserID).ToList().ToArray();

                        if (UserData != null)
                        {
                            string UsersIds = string.Join(",", UserData);
                            obj.Users = UsersIds;
                            // The joined user IDs travel with the request into this single-device
                            // update, in the same comma-separated form as in
                            // UpdateEraserStartDate.
                            string w = _blJalriRaWarehouse.UpdateInspectSingleStartDate(obj);
                            Warehouse_xResponse = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(w);
                            logger.LogMessage("Gateway : Warehouse_xController ,Method : UpdateInspectSingleStartDate,", MessageType.Information);
                        }
                    }
                }
                logger.LogMessage("End , Gateway : Warehouse_xController ,Method : UpdateInspectSingleStartDate,", MessageType.Information);
                // The reply is HTTP 200 whether the update ran, was skipped, or returned failure
                // in its envelope.
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponse);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateInspectSingleStartDate , Exception : " + ex.Message.ToString(), MessageType.Exception);
                Warehouse_xResponse.IsSuccess = false;
                Warehouse_xResponse.Message = "Something went wrong.Please try again later";
                Warehouse_xResponse.Data = null;
                Warehouse_xResponse.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponse);
            }
        }

        /// <summary>
        /// UpdateErrorStatus
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/UpdateErrorStatus")]
        public async Task<HttpResponseMessage> UpdateErrorStatus(ErrorSatusModel obj)
        {
            // Pass-through action: obj goes to the business layer unchanged and the JSON reply is
            // parsed into this envelope, with no user lookup.
            SelsaNor_ModelLayer.Warehouse_xResponseMessage Warehouse_xResponsex = new SelsaNor_ModelLayer.Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("weFix-Gateway : Warehouse_xController , Method : UpdateErrorStatus", MessageType.Information);
                string microServiceUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                var stringPayload = JsonConvert.SerializeObject(obj);
                blSelsaNor_Warehouse _blJalriRaWarehouse = new blSelsaNor_Warehouse();
                // The business layer's reply text is the only input to the envelope returned
                // below.
                string responsdata = _blJalriRaWarehouse.UpdateErrorStatus(obj);
                Warehouse_xResponsex = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(responsdata);
                // The full reply text is logged under the weFix-Gateway label, unlike the
                // mCheck-Gateway label used by the actions after it.
                logger.LogMessage("weFix-Gateway : Warehouse_xController ,Method : UpdateErrorStatus, Response:" + responsdata, MessageType.Information);
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponsex);
            }
            catch (Exception ex)
            {
                logger.LogMessage("weFix-Gateway : Warehouse_xController , Method : UpdateErrorStatus , Exception : " + ex.Message.ToString(), MessageType.Exception);
                // An exception anywhere in the try block, including a parse failure of the reply,
                // ends here with the generic failure envelope.
                Warehouse_xResponsex.IsSuccess = false;
                Warehouse_xResponsex.Message = "Something went wrong.Please try again later";
                Warehouse_xResponsex.Data = null;
                Warehouse_xResponsex.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponsex);
            }
        }

        /// <summary>
        /// UpdateErasedStatus
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/UpdateErasedStatus")]
        public async Task<HttpResponseMessage> UpdateErasedStatus(EraseInspectStatusModel obj)
        {
            // Same pass-through shape as UpdateErrorStatus, using the EraseInspectStatusModel that
            // UpdateInspectSingleStartDate also accepts, but its Users field is not filled here,
            // so it keeps whatever the caller sent.
            Warehouse_xResponseMessage Warehouse_xResponsex = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : UpdateErasedStatus", MessageType.Information);
                string microServiceUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                var stringPayload = JsonConvert.SerializeObject(obj);
                blSelsaNor_Warehouse _blJalriRaWarehouse = new blSelsaNor_Warehouse();
                // Whatever status change the business layer makes is reported only through the
                // envelope parsed on the next line.
                string responsdata = _blJalriRaWarehouse.UpdateErasedStatus(obj);
                Warehouse_xResponsex = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(responsdata);
                // The raw reply is logged before the parsed copy is returned.
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : UpdateErasedStatus, Response:" + responsdata, MessageType.Information);
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponsex);
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : UpdateErasedStatus , Exception : " + ex.Message.ToString(), MessageType.Exception);
                Warehouse_xResponsex.IsSuccess = false;
                Warehouse_xResponsex.Message = "Something went wrong.Please try again later";
                Warehouse_xResponsex.Data = null;
                Warehouse_xResponsex.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponsex);
            }
        }

        /// <summary>
        /// UpdateContentAfterErase
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/UpdateContentAfterErase")]
        public async Task<HttpResponseMessage> UpdateContentAfterErase(Warehouse_xDeviceModel obj)
        {
            // Pass-through for a Warehouse_xDeviceModel: the model goes to the business layer as
            // received and its JSON reply becomes the response.
            Warehouse_xResponseMessage Warehouse_xResponsex = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : UpdateContentAfterErase", MessageType.Information);
                string microServiceUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                var stringPayload = JsonConvert.SerializeObject(obj);
                blSelsaNor_Warehouse _blJalriRaWarehouse = new blSelsaNor_Warehouse();
                // No fields of obj are checked or changed before this call, so any validation is
                // left to the business layer.
                string responsdata = _blJalriRaWarehouse.UpdateContentAfterErase(obj);
                Warehouse_xResponsex = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(responsdata);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : UpdateContentAfterErase, Response:" + responsdata, MessageType.Information);
                // As with every action in this region, the status is 200 and the outcome is read
                // from IsSuccess.
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponsex);
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : UpdateContentAfterErase , Exception : " + ex.Message.ToString(), MessageType.Exception);
                // Data and Error are cleared so the failure reply carries only the flag and the
                // fixed message.
                Warehouse_xResponsex.IsSuccess = false;
                Warehouse_xResponsex.Message = "Something went wrong.Please try again later";
                Warehouse_xResponsex.Data = null;
                Warehouse_xResponsex.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, Warehouse_xResponsex);
            }
        }
        #endregion
    }
}
