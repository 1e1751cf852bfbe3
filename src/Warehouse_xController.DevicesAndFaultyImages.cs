/*
 * Exposes HTTP endpoints on a partial API controller that pass device colour, batch validation,
 * role lookup, lost/stolen status and faulty image requests to business layer objects. Most
 * actions create a new business layer instance per call, take back a JSON string, deserialize it
 * into a response envelope and return it with status 200. When those actions fail, they log the
 * exception message and return a generic failure envelope, still with status 200, while GetRoles
 * and UpdateLostStolenStatus answer with status 500. Batch validation alone makes two dependent
 * calls in order: it fetches the users first, then sends their IDs along with the batch to be
 * validated.
 */
using System;
using System.Linq;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Net;
using System.Threading.Tasks;
using System.Web.Http;
using FileLogger;
using System.Net.Mail;
using BussinessLayer.Channels;
using Newtonsoft.Json;
using System.Configuration;
using SelsaNor_ModelLayer;
using System.IO.Compression;
namespace ValviZa.Controllers
{
    public partial class Warehouse_xController : ApiController
    {
        [HmacAuthentication]
        [HttpPost]
        [Route("api/UpdateDevicesColor")]
        public async Task<HttpResponseMessage> UpdateDevicesColor(DeviceColorModel obj)
        {
            // Created before the try block so the catch branch can fill in and return the same
            // envelope.
            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : DeviceController , Method : UpdateDevicesColor", MessageType.DataTrace);
                string microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                string parameter = JsonConvert.SerializeObject(obj);
                blSelsaNor_Warehouse bl = new blSelsaNor_Warehouse();
                string jsondata = bl.UpdateDevicesColor(obj);
                // The business layer's JSON is passed through as the envelope; a null string makes
                // DeserializeObject throw, which lands in the catch below.
                response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(jsondata);
                logger.LogMessage("mCheck-Gateway : DeviceController ,Method : UpdateDevicesColor, Response:" + jsondata, MessageType.DataTrace);
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the status stays 200, so callers must
                // read IsSuccess rather than the HTTP status to detect failure.
                logger.LogMessage("mCheck-Gateway : DeviceController , Method : UpdateDevicesColor , Exception : " + ex.Message.ToString(), FileLogger.MessageType.DataLogging);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }

        }

        /// <summary>
        /// Validates a batch only for the users returned by a user lookup that is scoped by the
        /// request's user, warehouse and subscriber product.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/Warehouse_xValidateBatchID")]
        public async Task<HttpResponseMessage> Warehouse_xValidateBatchID(Warehouse_xBatchModel obj)
        {
            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
            Warehouse_xResponseMessage getResponse = new Warehouse_xResponseMessage();
            // Overwritten by the validation result on the success path; otherwise unused.
            Warehouse_xBatchModel getUdpateResponse = new Warehouse_xBatchModel();


            try
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xDeviceController , Method : Warehouse_xValidateBatchID", MessageType.DataTrace);
                blSelsaNor_Warehouse bl = new blSelsaNor_Warehouse();

                // Copies only the three scoping fields from the batch request into the model used
                // for the user lookup.
                Warehouse_UserModel item = new Warehouse_UserModel()
                {
                    UserID = obj.UserID,
                    WarehouseID = obj.WarehouseID,
                    SubscriberProductID = obj.SubscriberProductID
                };

                string jsondata = bl.GetAllUsers(item);
                getResponse = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(jsondata);

                CommonRoleEUserModel modelUser = null;

                // The lookup must succeed and carry data before validation runs; otherwise the
                // envelope is returned as it was created, with only an error trace logged.
                if (getResponse != null && getResponse.IsSuccess && getResponse.Data != null)
                {
                    // Data is turned back into text and deserialized again, because its runtime
                    // type after the first deserialization is not the typed user model.
                    modelUser = JsonConvert.DeserializeObject<CommonRoleEUserModel>(getResponse.Data.ToString());
                    // A null users collection yields a null array, which skips validation
                    // silently, with no log entry. An empty collection yields an empty array, not
                    // null, so validation still runs with obj.users set to an empty string.
                    int[] userArray = modelUser.users == null ? null : modelUser.users.Select(x => x.UserID).ToList().ToArray();
                    if (userArray != null)
                    {
                        // Builds the user list as comma-separated IDs, for example users 4, 9 and
                        // 12 become "4,9,12", and stores it on the request before it is forwarded.
                        string usersString = String.Join(",", userArray);
                        obj.users = usersString;

                        string data = bl.ValidateBatchID(obj);
                        getUdpateResponse = JsonConvert.DeserializeObject<Warehouse_xBatchModel>(data);
                        // IsSuccess is set to true whatever the validation result contains; the
                        // batch model in Data carries the actual outcome.
                        response.IsSuccess = true;
                        response.Data = getUdpateResponse;
                        logger.LogMessage("mCheck-Gateway : Warehouse_xDeviceController ,Method : Warehouse_xValidateBatchID, Success", MessageType.FlowTrace);
                    }
                }
                else
                {
                    logger.LogMessage("mCheck-Gateway : Warehouse_xDeviceController ,Method : Warehouse_xValidateBatchID, Null response while getting users.", MessageType.ErrorTrace);
                }

                    // Every path that does not throw returns status 200, including the case where
                    // the user lookup failed.
                    return Request.CreateResponse(HttpStatusCode.OK, response);
                
               
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xDeviceController , Method : Warehouse_xValidateBatchID , Exception : " + ex.Message.ToString(), FileLogger.MessageType.DataLogging);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }

        }

        /// <summary>
        /// Returns the typed role model on success, or an HttpResponseMessage with status 500 on
        /// failure; the object return type lets both pass through.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetRoles")]
        public async Task<object> GetRoles()
        {
            try
            {
                HttpRequestHeaders headers = Request.Headers;

                SelsaNor_ModelLayer.ResponseMessage responsemodel = new SelsaNor_ModelLayer.ResponseMessage();
                blSelsaNor_Warehouse bl = new blSelsaNor_Warehouse();
               
                // Because the result is dynamic, the call to DeserializeObject is bound at
                // runtime, so a result that is not a string fails at that point and is handled by
                // the catch.
                dynamic GetResponse = bl.GetRoles();

                 CommonRolePermissionModel commonRolePermission = JsonConvert.DeserializeObject<CommonRolePermissionModel>(GetResponse);

                return commonRolePermission; 
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetRoles, Exception : " + ex.Message, MessageType.DataLogging);
                // The client gets a bare 500 with no envelope, unlike the actions that report
                // failure inside a 200 response.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        /// <summary>
        /// Uses blSelsaNor_Warehouse_x rather than blSelsaNor_Warehouse and passes the request
        /// headers through, returning whatever object that call yields.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/UpdateLostStolenStatus")]
        public async Task<object> UpdateLostStolenStatus(CommonBulkOrderDetailModel obj)
        {
            try
            {
                // The incoming request headers are forwarded unchanged to the business layer call
                // below.
                HttpRequestHeaders headers = Request.Headers;

              
                blSelsaNor_Warehouse_x bl = new blSelsaNor_Warehouse_x();
                // Whatever object the business layer produces goes back to the client as it is,
                // with no envelope and no deserialization.
                object GetResponse = bl.UpdateLostStolenStatus(obj,headers);

                
                logger.LogMessage("API:ValviZa, Method : UpdateLostStolenStatus , Success", MessageType.DataTrace);
                return GetResponse;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : UpdateLostStolenStatus , Call to UpdateLostStolenStatus Exception : " + ex.Message.ToString(), MessageType.DataLogging);
                // Only the message is logged; the caller sees an empty 500 response.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        /// <summary>
        /// Forwards the whole array of image records in a single business layer call and returns
        /// its JSON as the envelope.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/InsertFaultyImages")]
        public async Task<HttpResponseMessage> InsertFaultyImages(DeviceFaultImages[] obj)
        {
            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
            try
            {
                string microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                string parameter = JsonConvert.SerializeObject(obj);
               
                blSelsaNor_Warehouse bl = new blSelsaNor_Warehouse();
               
                // The entire array goes through in one call; this action writes no per-item
                // handling and no trace log before the call.
                string jsondata = bl.InsertFaultyImages(obj);   
                response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(jsondata);
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : DeviceController , Method : InsertFaultyImages , Exception : " + ex.Message.ToString(), FileLogger.MessageType.DataLogging);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        /// <summary>
        /// Fetches the faulty images for the device identified by the integer route segment and
        /// returns the business layer's JSON as the envelope.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetFaultyImages/{id}")]
        public async Task<HttpResponseMessage> GetFaultyImages(int id)
        {
            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
            try
            {
                string microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
              
                blSelsaNor_Warehouse bl = new blSelsaNor_Warehouse();
               
                string jsondata = bl.GetFaultyImages(id);
            
                // The envelope's shape comes entirely from the business layer string; nothing here
                // checks whether any images were found.
                response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(jsondata);
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : DeviceController , Method : GetFaultyImages , Exception : " + ex.Message.ToString(), MessageType.DataLogging);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
        }
        /// <summary>
        /// Resets or updates faulty image records through the business layer and logs the raw
        /// response before returning it.
        /// </summary>
        [HttpPost]
        public async Task<HttpResponseMessage> UpdateFaultyImages(WarehouseFaultyImagesResetModel obj)
        {

            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();

            try
            {
                logger.LogMessage("mCheck-Gateway : DeviceController , Method : UpdateFaultyImages", FileLogger.MessageType.DataTrace);
                string microServiceApiUrl = ConfigurationManager.AppSettings["microServiceApiUrl"];
                string parameter = JsonConvert.SerializeObject(obj);

                blSelsaNor_Warehouse bl = new blSelsaNor_Warehouse();
          
                // Held as dynamic, so the deserialization below and the string concatenation in
                // the log are resolved at runtime against the actual returned type.
                dynamic jsondata = bl.UpdateFaultyImages(obj);
               
                response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(jsondata);

                // The full raw response text is written to the trace log, so large payloads make
                // large log entries.
                logger.LogMessage("mCheck-Gateway : DeviceController ,Method : UpdateFaultyImages, Response:" + jsondata, MessageType.DataTrace);

                return Request.CreateResponse(HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                // Failures keep the 200 status with IsSuccess false, matching the other
                // envelope-returning actions in this file.
                logger.LogMessage("mCheck-Gateway : DeviceController , Method : UpdateFaultyImages , Exception : " + ex.Message.ToString(), FileLogger.MessageType.DataLogging);
                response.IsSuccess = false;
                response.Message = "Something went wrong.Please try again later";
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, response);
            }

        }
    }
}
