/*
 * Four Web API actions each pass the dynamic request body to a blSelsaNor_Common business object
 * and return its answer. All but GetDeviceImage first copy the EnterPrisePartnerID and
 * CacheManagerID headers into the body as integers, when the first header is present. Two actions
 * get JSON text back and parse it, while the other two return the business result as it is. Any
 * exception is logged and turned into a 500 response, and because nothing is awaited, each action
 * runs synchronously.
 */
using BussinessLayer.Channels;
using ValviZa.Models;
using ValviZa.Utility;
using FileLogger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.Mvc;
using CryptoLib;
namespace ValviZa.Controllers
{
	public partial class CommonController : ApiController
	{
		/// <summary>
		/// The header values are written onto obj before blSelsaNor_Common is built, so the object
		/// given to both the constructor and the pricing call already carries them.
		/// </summary>
		public async Task<object> GetMcheckDefaultPricing(dynamic obj)
		{
			try
			{
				logger.LogMessage("Start Controller:CommonController, Method : GetMcheckDefaultPricing", MessageType.INFO);
				HttpRequestHeaders reqHeaders = base.Request.Headers;
				// Only EnterPrisePartnerID is checked. If it is present but CacheManagerID is
				// missing, GetValues throws, and the catch returns a 500.
				if (reqHeaders.Contains("EnterPrisePartnerID"))
				{
					// A header value of "42" becomes 42. Text that is not numeric throws
					// FormatException, which ends in the same 500 path.
					obj.EnterprisePartnerID = Convert.ToInt32(reqHeaders.GetValues("EnterPrisePartnerID").First());
					obj.CacheManagerID = Convert.ToInt32(reqHeaders.GetValues("CacheManagerID").First());
				}
				// The business layer returns JSON text. Parsing it into a JToken makes Web API
				// send it as a JSON body rather than as one quoted string.
				object result = JsonConvert.DeserializeObject<object>(new blSelsaNor_Common(obj).GetMcheckDefaultPricing(obj));
				logger.LogMessage("End Controller:CommonController, Method : GetMcheckDefaultPricing", MessageType.DEBUG);
				return result;
			}
			catch (Exception e)
			{
				logger.LogMessage("Controller:CommonController, Method : GetMcheckDefaultPricing,Exception : " + e.Message, MessageType.ERROR);
				// The HttpResponseMessage is returned as an object, so callers get a bare 500 with
				// no error text.
				return Request.CreateResponse(HttpStatusCode.InternalServerError);
			}
		}

		public async Task<object> GetDeviceImage(dynamic obj)
		{
			try
			{
				logger.LogMessage("Start Controller:CommonController, Method : GetDeviceImage", MessageType.INFO);
                // Unlike the other actions, this one reads no headers and uses the parameterless
                // constructor.
                object result = JsonConvert.DeserializeObject<object>(new blSelsaNor_Common().GetDeviceImage(obj));
				logger.LogMessage("End Controller:CommonController, Method : GetDeviceImage", MessageType.DEBUG);
				return result;
			}
			catch (Exception e)
			{
				logger.LogMessage("Controller:CommonController, Method : GetDeviceImage,Exception : " + e.Message, MessageType.ERROR);
				return Request.CreateResponse(HttpStatusCode.InternalServerError);
			}
		}
		public async Task<object> IMEIDuplicateValidate(dynamic obj)
		{
			try
			{
				logger.LogMessage("Start Controller:CommonController, Method : IMEIDuplicateValidate", MessageType.INFO);
				HttpRequestHeaders reqHeaders = base.Request.Headers;
				if (reqHeaders.Contains("EnterPrisePartnerID"))
				{
					obj.EnterprisePartnerID = Convert.ToInt32(reqHeaders.GetValues("EnterPrisePartnerID").First());
					obj.CacheManagerID = Convert.ToInt32(reqHeaders.GetValues("CacheManagerID").First());
				}
				// The result is returned without JSON parsing, so whatever the business layer
				// returns is serialized directly.
				object result = new blSelsaNor_Common(obj).IMEIDuplicateValidate(obj);
				logger.LogMessage("End Controller:CommonController, Method : IMEIDuplicateValidate", MessageType.DEBUG);
				return result;
			}
			catch (Exception e)
			{
				logger.LogMessage("Controller:CommonController, Method : IMEIDuplicateValidate,Exception : " + e.Message, MessageType.ERROR);
				return Request.CreateResponse(HttpStatusCode.InternalServerError);
			}
		}

		public async Task<object> GetPartnerPriceList(dynamic obj)
		{
			try {
				logger.LogMessage("Start Controller:CommonController, Method : GetPartnerPriceList", MessageType.INFO);
				System.Net.Http.Headers.HttpRequestHeaders reqHeaders = base.Request.Headers;
				if (reqHeaders.Contains("EnterPrisePartnerID"))
				{
					obj.EnterprisePartnerID = Convert.ToInt32 (reqHeaders.GetValues ("EnterPrisePartnerID").First());
					obj.CacheManagerID = Convert.ToInt32 (reqHeaders.GetValues ("CacheManagerID").First());
				}
				// The action maps to GetAllPhonePriceList, which receives the header values set
				// just above.
				object result = new blSelsaNor_Common(obj).GetAllPhonePriceList(obj);
				logger.LogMessage ("End Controller:CommonController, Method : GetPartnerPriceList", MessageType.DEBUG);
				return result;
			}
			catch (Exception ex) {
				logger.LogMessage ("Controller:CommonController, Method : GetPartnerPriceList,Exception : " + ex.Message, MessageType.ERROR);
				return Request.CreateResponse (HttpStatusCode.InternalServerError);
			}
		}
	}
}
