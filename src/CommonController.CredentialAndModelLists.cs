/*
 * Four Web API actions each log on entry, pass the dynamic request body to a new blCellDe_Common
 * instance, log on exit and return what it produced. The credential and IP actions receive a JSON
 * string from the business layer and parse it into a generic object. The two phone-model actions
 * first copy partner and cache identifiers from request headers onto the body, when present, and
 * also pass the body to the business layer constructor. Any exception is logged with its message
 * and turned into an HTTP 500 response. No method awaits anything, so each runs synchronously and
 * returns an already completed task.
 */
using BussinessLayer.Channels;
using FileLogger;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using ValviZa.Utility;
using System.Data;
using System.Net.Http.Headers;
using System.Web.Caching;

namespace ValviZa.Controllers
{
    public partial class CommonController : ApiController
    {
        public async Task<object> VerifyUserCredential(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : VerifyUserCredential", MessageType.Message);
                blCellDe_Common BL = new blCellDe_Common();
                // The business layer returns JSON text, and parsing it here lets Web API serialize
                // the structure itself rather than sending the text back as one quoted string.
                // Malformed text throws and ends up in the 500 branch below.
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(BL.VerifyUserCredential(obj));
                logger.LogMessage("End Controller:CommonController, Method : VerifyUserCredential", MessageType.Information);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : VerifyUserCredential,Exception : " + ex.Message, MessageType.Error);
                // The response message is returned as a plain object, so the client gets status
                // 500 with no body instead of an unhandled exception.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        public async Task<object> getTrackIP(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : getTrackIP", MessageType.Message);
                blCellDe_Common BL = new blCellDe_Common();
                // Same flow as VerifyUserCredential: JSON text from the business layer is parsed
                // before it is returned.
                var result = Newtonsoft.Json.JsonConvert.DeserializeObject<object>(BL.getTrackIP(obj));
                logger.LogMessage("End Controller:CommonController, Method : getTrackIP", MessageType.Information);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : getTrackIP,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }

        public async Task<object> PhoneModelList(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : PhoneModelList", MessageType.Message);
                System.Net.Http.Headers.HttpRequestHeaders headers = Request.Headers;
                // Only the partner header is tested. If it is present but CacheManagerID is
                // absent, GetValues throws, and a non-numeric value makes Convert.ToInt32 throw;
                // either way the result is a 500. Header names are matched without regard to case.
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());

                }
                blCellDe_Common BL = new blCellDe_Common(obj);
                List<CellDe_ModelLayer.PhoneModel> result = BL.GetAllPhoneModelList(obj);
                // Drops every model whose DeviceModelID equals the ZeroValueDeviceModelID app
                // setting, which is read and converted once per element. If the setting is
                // missing, Convert.ToInt32(null) gives 0, so models with ID 0 are removed.
                result = result.Where(x => x.DeviceModelID != Convert.ToInt32(ConfigurationManager.AppSettings["ZeroValueDeviceModelID"])).ToList();
                logger.LogMessage("End Controller:CommonController, Method : PhoneModelList", MessageType.Information);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : PhoneModelList,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        public async Task<object> PhoneModelTacList(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : PhoneModelTacList", MessageType.Message);
                System.Net.Http.Headers.HttpRequestHeaders headers = Request.Headers;
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());

                }
                blCellDe_Common BL = new blCellDe_Common(obj);
                // This result is returned as the business layer gives it, without the
                // ZeroValueDeviceModelID filter applied in PhoneModelList.
                var result = BL.GetPhoneModelTacList(obj);
                logger.LogMessage("End Controller:CommonController, Method : PhoneModelTacList", MessageType.Information);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : PhoneModelTacList,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
