/*
 * Exposes Web API endpoints under the gateway/ route prefix for enterprises, partners, stores and
 * users. Each action logs a start line, creates a fresh blEnterPrise, passes it the request body
 * and turns the JSON string it returns into model objects. Only the logger is shared between
 * requests. Any exception is logged with its message and becomes a bare 500 response, so callers
 * get either deserialized models or an HttpResponseMessage holding only a status code. The actions
 * are marked async but never await, so each body runs to completion before its task is returned.
 */
using BusinessLayer.Channel;
using SelsaNor_ModelLayer;
using FileLogger;
using Microsoft.CSharp.RuntimeBinder;
using ModelLayer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Web.Http;

namespace PriviNix.Controllers
{
    public class StoreManagementController : ApiController
    {
        /// <summary>
        /// One shared logger instance taken from FileLogger.SingleInstance, used by every action
        /// for its start line and its error line.
        /// </summary>
        private FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;
      
        /// <summary>
        /// Passes the dynamic body to GetEnterpriseDetails unchanged and expects back a JSON array
        /// of EnterPriseModel.
        /// </summary>
        [HttpGet]
        [Route("gateway/GetEnterPriseData")]
        public async Task<object> GetEnterPrise(dynamic obj)
        {
            try
            {
                logger.LogMessage("********************** GetEnterPriseData Start ********************** ", MessageType.Information);
                // The empty list is overwritten by the deserialized result, so it only matters if
                // deserialization is never reached.
                List<EnterPriseModel> lstFormats = new List<EnterPriseModel>();
                blEnterPrise bl = new blEnterPrise();
                var OutPut = bl.GetEnterpriseDetails(obj);
                // Text that is not valid JSON for a list of EnterPriseModel makes
                // DeserializeObject throw, and the catch below turns that into a 500.
                lstFormats = JsonConvert.DeserializeObject<List<EnterPriseModel>>(OutPut);
                return lstFormats;
            }
            catch (Exception ex)
            {

                logger.LogMessage("API:gateway, Method : GetEnterPriseData, Exception : " + ex.Message, MessageType.Error);
                // The declared return type is object, so this HttpResponseMessage is sent as the
                // response itself; the exception text goes only to the log.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        [Route("gateway/GetStoreDetails")]
        public async Task<object> GetStoreDetails(EnterPriseModel obj)
        {
            try
            {
                logger.LogMessage("********************** GetStoreDetails Start ********************** ", MessageType.Information);
                List<EnterPriseModel> lstFormats = new List<EnterPriseModel>();
                blEnterPrise bl = new blEnterPrise();
                // The whole EnterPriseModel is forwarded, so the filtering rules live in
                // blEnterPrise.GetStoreDetails.
                var OutPut = bl.GetStoreDetails(obj);
                lstFormats = JsonConvert.DeserializeObject<List<EnterPriseModel>>(OutPut);
                return lstFormats;
            }
            catch (Exception ex)
            {

                logger.LogMessage("API:gateway, Method : GetStoreDetails, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The action method is named GetEnteriseData, but clients reach it through the
        /// GetEnterprisePartnerData route.
        /// </summary>
        [HttpPost]
        [Route("gateway/GetEnterprisePartnerData")]
        public async Task<object> GetEnteriseData(EnterPriseModel obj)
        {
            try
            {
                logger.LogMessage("********************** GetEnterprisePartnerData Start ********************** ", MessageType.Information);
                List<EnterPriseModel> lstFormats = new List<EnterPriseModel>();
                blEnterPrise bl = new blEnterPrise();
                // Only EnterpriseID is used from the body. If that property is a reference or
                // nullable type and is null, Convert.ToInt32 turns it into 0 instead of failing.
                var OutPut = bl.GetEnterprisePartnerDetails(Convert.ToInt32(obj.EnterpriseID));
                lstFormats = JsonConvert.DeserializeObject<List<EnterPriseModel>>(OutPut);
                return lstFormats;
            }
            catch (Exception ex)
            {

                logger.LogMessage("API:gateway, Method : GetEnterprisePartnerData, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        [Route("gateway/CreateStore")]
        public async Task<object> CreateStore(dynamic obj)
        {
            ResponseMessage lstFormats = new ResponseMessage();
            try
            {
                logger.LogMessage("********************** CreateStore Start ********************** ", MessageType.Information);
                List<EnterPriseModel> lstResult = new List<EnterPriseModel>();
                blEnterPrise bl = new blEnterPrise();
                var OutPut = bl.CreateStore(obj);
                // The result is a single ResponseMessage, not a list, so the outcome of the create
                // travels in the body while the HTTP status stays 200.
                lstFormats = JsonConvert.DeserializeObject<ResponseMessage>(OutPut);
                return lstFormats;
            }
            catch (Exception ex)
            {

                logger.LogMessage("API:gateway, Method : CreateStore, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        [Route("gateway/UpdateisActive")]
        public async Task<object> UpdateisActive(dynamic obj)
        {
            try
            {
                logger.LogMessage("********************** UpdateisActive Start ********************** ", MessageType.Information);
                List<EnterPriseModel> lstFormats = new List<EnterPriseModel>();
                blEnterPrise bl = new blEnterPrise();
                // The return value of IsActiveUpdate is not inspected. The caller gets 200
                // whenever the call completes, and a 500 only if it throws.
                var OutPut = bl.IsActiveUpdate(obj);
                return Request.CreateResponse(HttpStatusCode.OK);
            }
            catch (Exception ex)
            {

                logger.LogMessage("API:gateway, Method : UpdateisActive, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        [Route("gateway/GetStores")]
        public async Task<object> GetStores(EnterPriseModel obj)
        {
            try
            {
                logger.LogMessage("********************** GetStores Start ********************** ", MessageType.Information);
                List<EnterPriseModel> lstFormats = new List<EnterPriseModel>();
                blEnterPrise bl = new blEnterPrise();

               // Stores are looked up by EnterprisePartnerID alone, converted the same way as
               // EnterpriseID in GetEnteriseData.
               var OutPut = bl.GetStores(Convert.ToInt32(obj.EnterprisePartnerID));
                lstFormats = JsonConvert.DeserializeObject<List<EnterPriseModel>>(OutPut);
               
                return lstFormats;
            }
            catch (Exception ex)
            {

                logger.LogMessage("API:gateway, Method : GetStores, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        [Route("gateway/GetUsers")]
        public async Task<object> GetUsers(EnterPriseModel obj)
        {
            try
            {
                logger.LogMessage("********************** GetUsers Start ********************** ", MessageType.Information);
                List<EnterPriseModel> lstFormats = new List<EnterPriseModel>();
                blEnterPrise bl = new blEnterPrise();
                var OutPut = bl.GetUsers(obj);
                lstFormats = JsonConvert.DeserializeObject<List<EnterPriseModel>>(OutPut);
                // Copies each user into a new EnterPriseModel with Password set to null, so stored
                // passwords are not sent back. Any EnterPriseModel property not listed here is
                // left at its default.
                var users = lstFormats.Select(e => new EnterPriseModel
                {
                    Password = null,
                    Enterprise = e.Enterprise,
                    EmailAddress = e.EmailAddress,
                    EnterprisePartner = e.EnterprisePartner,
                    IsActive = e.IsActive,
                    Store = e.Store,
                    EnterpriseID = e.EnterpriseID,
                    EnterprisePartnerID = e.EnterprisePartnerID,
                    StoreID = e.StoreID,
                    CreatedDateUTC = e.CreatedDateUTC,
                    UserName = e.UserName
                    
                }).ToList();
                // Returns the projected copies, not lstFormats, so adding a field to the response
                // means adding it to the initializer above.
                return users;
            }
            catch (Exception ex)
            {

                logger.LogMessage("API:gateway, Method : GetUsers, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        [Route("gateway/CreateUsers")]
        public async Task<object> CreateUsers(dynamic obj)
        {
            ResponseMessage lstFormats = new ResponseMessage();
            try
            {
                logger.LogMessage("********************** CreateUsers Start ********************** ", MessageType.Information);
                List<UserRequest> lstResult = new List<UserRequest>();
                blEnterPrise bl = new blEnterPrise();
                // The dynamic body goes to CreateUsers as is; any validation of its contents
                // happens inside blEnterPrise.
                var OutPut = bl.CreateUsers(obj);
                // As in CreateStore, the JSON is read as one ResponseMessage describing the result
                // of the create.
                lstFormats = JsonConvert.DeserializeObject<ResponseMessage>(OutPut);
                return lstFormats;
            }
            catch (Exception ex)
            {

                // The error line names CreateUsers, matching the route, so log entries can be
                // traced back to this endpoint.
                logger.LogMessage("API:gateway, Method : CreateUsers, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
