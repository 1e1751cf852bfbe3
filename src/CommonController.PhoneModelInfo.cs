/*
 * Exposes three Web API actions that look up a partner phone price list and phone model details by
 * IMEI or by model name. Each action copies partner and cache IDs from request headers into the
 * dynamic request object, builds a blCellDe_Common from that object, and passes the same object to
 * one of its lookup methods. Start and end are logged. Any exception is logged by its message only
 * and returned as a 500 response object instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Runtime.Remoting.Messaging;
using System.Threading.Tasks;
using System.Web.Http;
using FileLogger;
using BussinessLayer.Channels;
using ValviZa.Utility;
using System.Net.Http.Headers;
using CellDe_ModelLayer;
using CryptoLib;
using Newtonsoft.Json;

namespace ValviZa.Controllers
{
    [CompressFilter]
    public partial class CommonController : ApiController
    {
        public async Task<object> GetPartnerPriceList_Tortevio(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetPartnerPriceList_Tortevio", MessageType.Start);
                HttpRequestHeaders headers = Request.Headers;
                // CacheManagerID is read only when EnterPrisePartnerID is present. If that second
                // header is missing, GetValues throws and the catch returns 500. A header value
                // that is not an integer string makes Convert.ToInt32 throw with the same result.
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }
                // The header IDs are written into obj before this constructor runs, so the
                // business object sees them both at construction and in the call that follows.
                blCellDe_Common objBL = new blCellDe_Common(obj);
                object result = objBL.GetAllPhonePriceList_Tortevio(obj);
                logger.LogMessage("End Controller:CommonController, Method : GetPartnerPriceList_Tortevio", MessageType.End);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetPartnerPriceList_Tortevio,Exception : " + ex.Message, MessageType.Exception);
                // The 500 response is returned as an ordinary result rather than rethrown, so
                // callers get no exception detail.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        public async Task<object> GetPhoneModelInfoByIMEI(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetPhoneModelInfoByIMEI", MessageType.Start);
                HttpRequestHeaders headers = Request.Headers;
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }
                blCellDe_Common objBL = new blCellDe_Common(obj);
                // IsMcheckSearch is read from the request body here. Casting it to bool? turns a
                // null value into false; a non-boolean value throws at runtime.
                List<PhoneModel> phoneModels = objBL.GetPhoneModelInfoByIMEI(obj, Convert.ToBoolean((bool?)obj.IsMcheckSearch ?? false));
                // Projecting to an anonymous type gives value equality over all listed properties,
                // so Distinct drops rows whose fields all match. For example, two identical SKU
                // rows become one. Distinct is lazy and runs when the result is serialized.
                var distinctModels = phoneModels.Select(f => new
                {
                    f.DeviceModel,
                    f.DeviceModelFullName,
                    f.DeviceModelID,
                    f.DeviceVendor,
                    f.DeviceVendorID,
                    f.EndDate,
                    f.ErrorMessage,
                    f.IsMcheckDeviceAvailable,
                    f.IsValid,
                    f.MeasurementUnitType,
                    f.SKUID,
                    f.StandardisedFullName,
                    f.StartDate,
                    f.StorageCapacity
                }).ToList().Distinct();
                logger.LogMessage("End Controller:CommonController, Method : GetPhoneModelInfoByIMEI", MessageType.End);
                return distinctModels;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetPhoneModelInfoByIMEI,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Unlike the IMEI lookup, the search flag arrives as a separate bound parameter instead of
        /// being read from obj.
        /// </summary>
        public async Task<object> GetPhoneModelInfoByModelName(dynamic obj, bool IsMcheckSearch)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetPhoneModelInfoByModelName", MessageType.Start);
                HttpRequestHeaders headers = Request.Headers;
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }
                blCellDe_Common objBL = new blCellDe_Common(obj);
                // The business-layer result is returned unchanged, with no projection or
                // de-duplication as in the IMEI lookup.
                object result = objBL.GetPhoneModelInfoByModelName(obj, IsMcheckSearch);
                logger.LogMessage("End Controller:CommonController, Method : GetPhoneModelInfoByModelName", MessageType.End);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetPhoneModelInfoByModelName,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
