/*
 * Web API actions that hand requests to the common business-layer object and shape its answers for
 * the client. The storage action builds a dynamic bag from partner and cache headers, loads the
 * full phone model list and returns the distinct storage capacities of one model. The due
 * diligence and newsletter actions pass their input straight through, then deserialize the JSON
 * string the business layer returns. Each action logs entry and exit, and on an exception logs the
 * message and returns a 500 response instead of throwing.
 */
using BussinessLayer.Channels;
using ValviZa.Models;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using SelsaNor_ModelLayer;
using System.Linq;
using System.Data;
using Newtonsoft.Json;
using CryptoLib;
using FileLogger;
using ValviZa.Utility;

namespace ValviZa.Controllers
{
    public partial class CommonController : ApiController
    {
        #region Improve Phone Model MatchingDetail
        /// <summary>
        /// This API used to PhoneModelStorageListByModel 
        /// </summary>
        /// <param name="objModel">objModel</param> 
        /// <returns></returns>
        public async Task<object> PhoneModelStorageListByModel(PhoneModel objModel)
        {
            logger.LogMessage("Start Controller:CommonController, Method : PhoneModelStorageListByModel", MessageType.ControllerIN);
            try
            {

                // The bag stays empty when the partner header is absent, and the same bag goes
                // both to the business-object constructor and to the list call.
                dynamic additionalData = new System.Dynamic.ExpandoObject();
                var headers = this.Request.Headers;
                // Only the partner header's presence is tested, so CacheManagerID must arrive with
                // it. Only the first value of each header is used, and it must be numeric text for
                // Convert.ToInt32.
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    additionalData.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    additionalData.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }
                blSelsaNor_Common objblSelsaNor_Common = new blSelsaNor_Common(additionalData);

                List<PhoneModel> objlistPhoneModel = objblSelsaNor_Common.GetAllPhoneModelList(additionalData);
                // Filters the whole list to one DeviceModelID and projects each row to an
                // anonymous type holding only StorageCapacity. Anonymous types compare by value,
                // so Distinct removes repeats. For example, rows for model 5 with capacities 64,
                // 64 and 128 give [{64}, {128}]. If no row matches, the result is an empty list.
                var storageCapacities = objlistPhoneModel.Where(x => x.DeviceModelID == objModel.DeviceModelID).Select(s => new { StorageCapacity = s.StorageCapacity }).Distinct().ToList();

                logger.LogMessage("End Controller:CommonController, Method : PhoneModelStorageListByModel", MessageType.ControllerOut);
                // The list is serialized as a JSON array of objects, each with a single
                // StorageCapacity property.
                return storageCapacities;
                



            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : PhoneModelStorageListByModel,Exception : " + ex.Message, MessageType.Error);
                // The HttpResponseMessage is returned as the object result, so the client receives
                // a 500 status with no body.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }


        }

        #endregion
        #region Duediligence

        public async Task<Object> GetApplicationDetailsduediligence(dynamic obj)
        {
            logger.LogMessage("Start Controller:CommonController, Method : GetApplicationDetailsduediligence", MessageType.ControllerIN);
            try
            {
                blSelsaNor_Common objblSelsaNor_Common = new blSelsaNor_Common();
                // Because obj is dynamic, this call is bound at run time, and it yields the JSON
                // text that is parsed below.
                var strJsonString = objblSelsaNor_Common.GetApplicationDetailsduediligence(obj);
                Duediligence objduediligence = new Duediligence();
                // Members missing from the JSON keep their default values. Malformed text throws
                // here and ends in the 500 response below.
                objduediligence = JsonConvert.DeserializeObject<Duediligence>(strJsonString);
                logger.LogMessage("End Controller:CommonController, Method : GetApplicationDetailsduediligence", MessageType.ControllerOut);
                return objduediligence;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetApplicationDetailsduediligence,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }
        }

        public async Task<Object> GetApplicationDuediligenceConstraints(dynamic obj)
        {
            logger.LogMessage("Start Controller:CommonController, Method : GetApplicationDuediligenceConstraints", MessageType.ControllerIN);
            try
            {
                blSelsaNor_Common objblSelsaNor_Common = new blSelsaNor_Common();
                // Follows the same pass-through and parse sequence as the details action, and
                // fails the same way on bad JSON.
                var strJsonString = objblSelsaNor_Common.GetApplicationDuediligenceConstraints(obj);
                Duediligence objduediligence = new Duediligence();
                objduediligence = JsonConvert.DeserializeObject<Duediligence>(strJsonString);
                logger.LogMessage("End Controller:CommonController, Method : GetApplicationDuediligenceConstraints", MessageType.ControllerOut);
                return objduediligence;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetApplicationDuediligenceConstraints,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }
        }

        public async Task<Object> SETDuediligenceMaster(dynamic obj)
        {
            logger.LogMessage("Start Controller:CommonController, Method : SETDuediligenceMaster", MessageType.ControllerIN);
            try
            {
                blSelsaNor_Common objblSelsaNor_Common = new blSelsaNor_Common();
                // The business layer's reply is parsed into the same Duediligence shape used by
                // the two read actions.
                var strJsonString = objblSelsaNor_Common.SETDuediligenceMaster(obj);
                Duediligence objduediligence = new Duediligence();
                objduediligence = JsonConvert.DeserializeObject<Duediligence>(strJsonString);
                logger.LogMessage("End Controller:CommonController, Method : SETDuediligenceMaster", MessageType.ControllerOut);
                return objduediligence;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : SETDuediligenceMaster,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        #endregion
        #region API of NewsLetter Subscription
        /// <summary>
        /// This API used to Save Newsletter Subscriber Details
        /// </summary>
        /// <param name="objSubscriber">objSubscriber</param>        
        /// <returns></returns>
        public async Task<object> SaveNewsletterSubscriber(NewsletterSubscriberModel objSubscriber)
        {
            logger.LogMessage("Start Controller:CommonController, Method : SaveNewsletterSubscriber", MessageType.ControllerIN);
            try
            {
                blSelsaNor_Common objblSelsaNor_Common = new blSelsaNor_Common();
                dynamic strvalue = objblSelsaNor_Common.SaveNewsletterSubscriber(objSubscriber);
                // strvalue is dynamic, so this call is also bound at run time. Parsing into object
                // yields a Newtonsoft JToken, which the formatter writes back out with the same
                // JSON structure it had.
                var strJsonString = JsonConvert.DeserializeObject<object>(strvalue);
                logger.LogMessage("End Controller:CommonController, Method : SaveNewsletterSubscriber", MessageType.ControllerOut);
                return strJsonString;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : SaveNewsletterSubscriber,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }
        }

        #endregion

    }
}
