/*
 * Exposes HTTP POST endpoints under the gateway/ route prefix and hands each request to a
 * business-layer object, so the controller itself holds almost no logic. Most endpoints re-read
 * the raw request body into a string, overwrite the bound parameter with it, and await the
 * matching method on blCommon with that text. A smaller group builds a blSelsaNor_Common instance
 * per request, often seeded with partner and cache-manager IDs taken from request headers or from
 * the payload, and wraps the call in start, end and exception logging. Only endpoints carrying
 * HmacAuthentication get that filter, while CompressFilter applies to every endpoint in the class.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using ValviZa;
using FileLogger;
using System.Net.Http.Headers;
using BussinessLayer.Channels;
using BussinessLayer.Comman;
using SelsaNor_ModelLayer;
using System.Threading.Tasks;
using ValviZa.Utility;

namespace ValviZa.Controllers
{
    [CompressFilter]
    public partial class CommonController : ApiController
    {

        /// <summary>
        /// Unlike most endpoints here, this one forwards the model-bound parameter as it is instead
        /// of re-reading the body as a string, and it carries no HmacAuthentication attribute.
        /// </summary>
        [HttpPost]
        [Route("gateway/UserLoginCheck")]
        public async Task<object> UserLoginCheck(dynamic obj)
        {
            return await blCommon.UserLoginCheck(obj);

        }
        [HttpPost]
        [Route("gateway/VerifyUserCredential")]
        public async Task<object> VerifyUserCredential(dynamic obj)
        {
            // The body stream is read again to get the raw request text, and the dynamic parameter
            // is replaced by that string, so the business method receives unparsed text rather
            // than the bound object; Result waits for the stream task before ReadToEnd runs.
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.verifyUserCredential(obj);

        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/PhoneModelList")]
        public async Task<object> PhoneModelList(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.PhoneModelList(obj);
        }



        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/PhoneModelTacList")]
        public async Task<object> PhoneModelTacList(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.PhoneModelTacList(obj);
        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GradingDetail")]
        public async Task<object> GradingDetail(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            // The two false arguments are fixed here; GradingDetail_Tortevio below passes the same
            // pair to its own variant, so both routes share one call shape.
            var result = blCommon.UploadGradingDetail(obj, false, false);
            return await result;
        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GradingDetail_Tortevio")]
        public async Task<object> GradingDetail_Tortevio(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            var result = blCommon.UploadGradingDetail_Tortevio(obj, false, false);
            return await result;
        }


        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetPartnerDetails")]
        public async Task<object> GetPartnerDetails(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.GetPartnerDetails(obj);

        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/McheckPhoneGradingDetail")]
        public async Task<object> GetMcheckPhoneGradingDetail(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            // Passes true as the second argument; this flag is fixed per route, not taken from the
            // request.
            return await blCommon.GetMcheckPhoneGradingDetail(obj, true);
        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/McheckMapTestResult")]
        public async Task<object> GetMcheckMapTestResult(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.GetMcheckMapTestResult(obj);
        }


        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetMcheckDefaultPricing")]
        public async Task<object> GetMcheckDefaultPricing(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.GetMcheckDefaultPricing(obj);
        }


        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetDeviceImage")]
        public async Task<object> GetDeviceImage(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.GetDeviceImage(obj);
        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/IMEIDuplicateValidate")]
        public async Task<object> IMEIDuplicateValidate(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.IMEIDuplicateValidate(obj);

        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetPartnerPricingList")]
        public async Task<object> GetPartnerPriceList(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.GetPartnerPriceList(obj);
        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetPartnerPricingList_Tortevio")]
        public async Task<object> GetPartnerPriceList_Tortevio(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.GetPartnerPriceList_Tortevio(obj);
        }


        /// <summary>
        /// IsMcheckSearch is a simple type, so Web API binds it from the query string rather than
        /// the body; when the query omits it the value stays false and is forwarded unchanged.
        /// GetPhoneModelInfoByModelName below binds the same flag the same way.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetPhoneModelInfoByIMEI")]
        public async Task<object> GetPhoneModelInfoByIMEI(dynamic obj, bool IsMcheckSearch = false)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.GetPhoneModelInfoByIMEI(obj, IsMcheckSearch);
        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetPhoneModelInfoByModelName")]
        public async Task<object> GetPhoneModelInfoByModelName(dynamic obj, bool IsMcheckSearch = false)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
             return await blCommon.GetPhoneModelInfoByModelName(obj, IsMcheckSearch);
        }


        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/McheckInformation")]
        public async Task<object> McheckInformation(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.McheckInformation(obj);
        }

        /// <summary>
        /// Here obj is the body deserialized as McheckRequest, not a raw string, and the business
        /// object is built without partner or cache-manager IDs; there is no HmacAuthentication
        /// attribute on this route.
        /// </summary>
        [HttpPost]
        [Route("gateway/MCheck/DetailsFromUDI")]
        public object DetailsFromUDI( SelsaNor_ModelLayer.McheckRequest obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : DetailsFromUDI", MessageType.Request);
                blSelsaNor_Common _objBal = new blSelsaNor_Common();
                var response = _objBal.DetailsFromUDI(obj);
                logger.LogMessage("End Controller:CommonController, Method : DetailsFromUDI", MessageType.Response);
                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Start Controller:CommonController, Method : DetailsFromUDI,Exception : " + ex.Message, MessageType.Exception);
                // On any exception the message is logged and a bare 500 response is returned as
                // the result object, so the caller sees an error status with no body instead of an
                // unhandled exception.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);


            }


        }
        /// <summary>
        /// Pricing runs only when the EnterPrisePartnerID header is present; without it the freshly
        /// constructed, empty PriceResponseMessage is returned with a normal success status.
        /// HttpHeaders lookups ignore case, so Contains and GetValues match the same header despite
        /// the different spelling.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetPriceForTradeInPro")]
        public SelsaNor_ModelLayer.PriceResponseMessage GetPriceForTradeInPro(SelsaNor_ModelLayer.PriceRequest obj)
        {
            SelsaNor_ModelLayer.PriceResponseMessage priceResponse = new SelsaNor_ModelLayer.PriceResponseMessage();
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetPriceForTradeInPro", MessageType.Request);
                var headers = Request.Headers;
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    // First takes the first value when the header is repeated; a non-numeric value
                    // makes Convert.ToInt32 throw, which the catch turns into a 500.
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                    // Once the partner header is present, CacheManagerID must also be sent,
                    // because GetValues throws when a header is absent and that exception also
                    // ends in a 500.
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                    // Both IDs are copied onto the request before the business object is created
                    // from them, so the constructor and GetPriceForTradeInPro see the same values.
                    blSelsaNor_Common _objBAL = new blSelsaNor_Common(obj.EnterprisePartnerID, obj.CacheManagerID);
                    priceResponse = _objBAL.GetPriceForTradeInPro(obj);
                }
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetPriceForTradeInPro,Exception : " + ex.Message, MessageType.Exception);
                // Rethrowing as HttpResponseException makes Web API answer with status 500 and no
                // exception detail; the End log entry below is then skipped.
                throw new HttpResponseException(HttpStatusCode.InternalServerError);

            }
            // Reached both after a successful pricing call and when the partner header was
            // missing.
            logger.LogMessage("End Controller:CommonController, Method : GetPriceForTradeInPro", MessageType.Response);
            return priceResponse;
        }


        /// <summary>
        /// Uses the same header gate as GetPriceForTradeInPro, but obj is dynamic, so the two ID
        /// assignments are resolved at run time against whatever the body deserialized into, and
        /// the whole object, not the two integers, goes to the constructor.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetDefaultPriceForWarehouse_x")]
        public SelsaNor_ModelLayer.PriceResponseMessage GetDefaultPriceForWarehouse_x(dynamic obj)
        {
            SelsaNor_ModelLayer.PriceResponseMessage priceResponse = new SelsaNor_ModelLayer.PriceResponseMessage();
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetDefaultPriceForWarehouse_x", MessageType.Request);
                var headers = Request.Headers;
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                    blSelsaNor_Common _objBAL = new blSelsaNor_Common(obj);
                    priceResponse = _objBAL.GetDefaultPriceForWarehouse_x(obj);
                }
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetDefaultPriceForWarehouse_x,Exception : " + ex.Message, MessageType.Exception);
                throw new HttpResponseException(HttpStatusCode.InternalServerError);

            }
            logger.LogMessage("End Controller:CommonController, Method : GetDefaultPriceForWarehouse_x", MessageType.Response);
            return priceResponse;
        }


        /// <summary>
        /// Returns false when the partner header is absent or when any exception occurs; unlike the
        /// pricing endpoints, failures are logged and swallowed rather than turned into a 500, so
        /// the caller only sees false.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/DeletePartnerDB")]
        public Boolean DeletePartnerDB()
        {
            Boolean retunValue = false;
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : DeletePartnerDB", MessageType.Request);
                var headers = Request.Headers;
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    int EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                    int CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                    // The two header IDs are passed to the constructor, and DropPartnerDB is then
                    // called on that instance with no further arguments, so the IDs decide what it
                    // acts on.
                    blSelsaNor_Common _objBAL = new blSelsaNor_Common(EnterprisePartnerID, CacheManagerID);

                    retunValue = _objBAL.DropPartnerDB();
                }
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : DeletePartnerDB,Exception : " + ex.Message, MessageType.Exception);
            }
            logger.LogMessage("End Controller:CommonController, Method : DeletePartnerDB", MessageType.Response);
            return retunValue;
        }

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/getModelDetailsForPrice")]
        public async Task<object> getModelDetailsForPrice(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.getModelDetailsForPrice(obj);
        }

        /// <summary>
        /// uploadPrice and uploadDeviceLocation below follow the same raw-body pattern as the
        /// filtered endpoints but carry no HmacAuthentication attribute.
        /// </summary>
        [HttpPost]
        [Route("gateway/uploadPrice")]
        public async Task<object> uploadPrice(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.uploadPrice(obj);
        }

        [HttpPost]
        [Route("gateway/uploadDeviceLocation")]
        public async Task<object> uploadDeviceLocation(dynamic obj)
        {
            obj = new System.IO.StreamReader((Request.Content.ReadAsStreamAsync()).Result).ReadToEnd();
            return await blCommon.uploadDeviceLocation(obj);
        }

        /// <summary>
        /// Declared async yet contains no await, so the work runs synchronously and the returned
        /// task is already complete. The bound dynamic obj is passed as it is rather than re-read
        /// from the body. Exceptions are logged and swallowed, leaving ste null, and that null is
        /// what the caller receives.
        /// </summary>
        [HttpPost]
        [Route("gateway/verify-store")]
        public async Task<object> Verify_Store(dynamic obj)
        {
            object ste = null;
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : Verify_Store", MessageType.Request);
                blSelsaNor_Common _objBAL = new blSelsaNor_Common();
                ste = _objBAL.Verify_Store(obj);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : Verify_Store,Exception : " + ex.Message, MessageType.Exception);

            }
            logger.LogMessage("End Controller:CommonController, Method : Verify_Store", MessageType.Response);
            return ste;
        }

        /// <summary>
        /// Partner and cache-manager IDs come from responseMessage.Data rather than from headers,
        /// so a request with no HMAC attribute still chooses its partner through the payload.
        /// </summary>
        [HttpPost]
        [Route("gateway/get-price-ByUDID")]
        public async Task<object> getPriceByUDID(SelsaNor_ModelLayer.ResponseMessage responseMessage)
        {
            object obj = null;
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : getPriceByUDID", MessageType.Request);
                // A null responseMessage or Data throws here inside the try, so the endpoint logs
                // the exception and returns null instead of failing the request.
                blSelsaNor_Common _objBAL = new blSelsaNor_Common(responseMessage.Data.EnterprisePartnerID, responseMessage.Data.CacheManagerID);
                obj = _objBAL.getPriceByUDID(responseMessage);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : getPriceByUDID,Exception : " + ex.Message, MessageType.Exception);

            }
            logger.LogMessage("End Controller:CommonController, Method : getPriceByUDID", MessageType.Response);
            return obj;
        }
        /// <summary>
        /// Mirrors getPriceByUDID with the HMAC filter added; here the End log entry is written
        /// inside the try, so it appears only when the business call succeeds.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/get-price-ByUDID_Tortevio")]
        public async Task<object> getPriceByUDID_Tortevio(SelsaNor_ModelLayer.ResponseMessage responseMessage)
        {
            object obj = null;
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : getPriceByUDID_Tortevio", MessageType.Request);
                blSelsaNor_Common _objBAL = new blSelsaNor_Common(responseMessage.Data.EnterprisePartnerID, responseMessage.Data.CacheManagerID);
                obj = _objBAL.getPriceByUDID_Tortevio(responseMessage);
                logger.LogMessage("End Controller:CommonController, Method : getPriceByUDID_Tortevio", MessageType.Response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : getPriceByUDID_Tortevio,Exception : " + ex.Message, MessageType.Exception);

            }
            return obj;
        }


        /// <summary>
        /// The body parameter is ignored; the business call takes no arguments, so every request
        /// gets the same alias list.
        /// </summary>
        [HttpPost]
        [Route("gateway/GetPhoneModelAliases")]
        public async Task<object> GetPhoneModelAliases(dynamic obj)
        {

            return await blCommon.GetPhoneModelAliases();
        }

        /// <summary>
        /// Passes the typed Tradebility model straight through, with no authentication attribute,
        /// logging or exception handling at this layer, so any failure surfaces as it comes from
        /// blCommon.
        /// </summary>
        [HttpPost]
        [Route("gateway/ManageTradebility")]
        public async Task<object> ManageTradebility(SelsaNor_ModelLayer.Tradebility obj)
        {
            return await blCommon.ManageTradebility(obj);
        }

    }
}
