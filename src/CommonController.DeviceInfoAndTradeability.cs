/*
 * Web API actions on the partial CommonController that hand request bodies to blSelsaNor_Common
 * and return what it produces, logging entry and exit around each call. Each public action catches
 * every exception, logs only its message and returns an empty 500 response. Some actions take
 * partner, cache-manager or subscriber IDs from request headers. uploadPrice drops the partner
 * cache after the upload. McollectInformation fetches device information under a configured
 * timeout. ManageTradebility queues a support email from partner-specific template folders when
 * the business layer reports success.
 */
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;
using System.Windows;
using BussinessLayer;
using BussinessLayer.Channels;
using ValviZa.Models;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using ValviZa.Utility;

namespace ValviZa.Controllers
{
    public partial class CommonController : ApiController
    {

        /// <summary>
        /// The business layer returns a JSON string. Parsing it into a dynamic value lets Web API
        /// write it out as a JSON object rather than as one quoted string.
        /// </summary>
        [Compress]
        public async Task<Object> McheckInformation(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : McheckInformation", MessageType.Information);
                var result = JsonConvert.DeserializeObject<dynamic>(new blSelsaNor_Common().McheckInformation(obj));
                logger.LogMessage("End Controller:CommonController, Method : McheckInformation", MessageType.Exit);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : McheckInformation,Exception : " + ex.Message, MessageType.Error);
                // Returning an HttpResponseMessage through the Object result makes Web API send
                // that response as it is, not serialize it as data.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [Compress]
        public async Task<Object> getModelDetailsForPrice(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : getModelDetailsForPrice", MessageType.Information);
                var httpHeaders = Request.Headers;
                int enterPrisePartnerID = 0;
                // The partner header is optional and defaults to 0. Convert.ToInt16 throws on a
                // non-numeric value or on one outside -32768..32767, which ends in the 500 branch.
                if (Request.Headers.Contains("EnterPrisePartnerID"))
                {
                    enterPrisePartnerID = Convert.ToInt16(Request.Headers.GetValues("EnterPrisePartnerID").FirstOrDefault());
                }
                // Unlike McheckInformation, the business-layer result is returned without JSON
                // parsing, so Web API serializes whatever object it is.
                var result = new blSelsaNor_Common().getModelDetailsForPrice(obj, enterPrisePartnerID);
                logger.LogMessage("End Controller:CommonController, Method : getModelDetailsForPrice", MessageType.Exit);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : getModelDetailsForPrice,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        [Compress]
        public async Task<Object> uploadPrice(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : uploadPrice", MessageType.Information);
                var httpHeaders = Request.Headers;
                // Both headers are required: HttpHeaders.GetValues throws
                // InvalidOperationException when a header is missing. Because they are parsed
                // before the upload, a missing or non-numeric header stops the request before any
                // price is uploaded.
                int enterprisepartnerID = Convert.ToInt32(httpHeaders.GetValues("EnterprisePartnerID").First());
                int cachemanagerID = Convert.ToInt32(httpHeaders.GetValues("CacheManagerID").First());
                var result = new blSelsaNor_Common().uploadPrice(obj);
                bool deletePartnerCache = false;
                // The cache drop runs only after uploadPrice returns without throwing. Its bool
                // result does not change the response, but an exception here yields a 500 even
                // though the upload has already happened.
                blSelsaNor_Common oblSelsaNor_Common = new blSelsaNor_Common(enterprisepartnerID, cachemanagerID);
                deletePartnerCache = oblSelsaNor_Common.DropPartnerDB();
                logger.LogMessage("End Controller:CommonController, Method : uploadPrice", MessageType.Exit);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : uploadPrice,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [Compress]
        public async Task<Object> uploadDeviceLocation(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : uploadDeviceLocation", MessageType.Information);
                var httpHeaders = Request.Headers;
                // The location body goes straight to UploadLocation, and its result is returned
                // without parsing.
                var result = new blSelsaNor_Common().UploadLocation(obj);
                bool deletePartnerCache = false;
                logger.LogMessage("End Controller:CommonController, Method : uploadDeviceLocation", MessageType.Exit);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : uploadDeviceLocation,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [Compress]
        public async Task<Object> McollectInformation(Object obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : McollectInformation", MessageType.Information);
                string eppID = "";
                string _returnInfo = "";
                int timeout;
                // Convert.ToInt32 turns a missing ResponseTimeOut setting (null) into 0 and throws
                // on a non-numeric value.
                timeout = Convert.ToInt32(ConfigurationManager.AppSettings["ResponseTimeOut"]);
                // Headers are read from the System.Web request here; its NameValueCollection
                // indexer returns null for an absent header, so eppID stays empty.
                HttpRequest request = HttpContext.Current.Request;
                if (request.Headers["EnterPrisePartnerID"] != null)
                {
                    eppID = request.Headers.GetValues("EnterPrisePartnerID").FirstOrDefault();
                }
                // Timing lines are written only for the exact strings "3" and "4"; a value such as
                // "03" does not match.
                bool isLogging = (eppID == "3" || eppID == "4");
                if (isLogging)
                    logger.LogMessage("[MCollectInformation] Get device information start:" + DateTime.Now);

                // The inner catch rethrows, so a failure or timeout in GetDeviceInfo reaches the
                // outer catch and produces a 500.
                try
                {
                    _returnInfo = MCollectAsyncCall.GetDeviceInfo(timeout);
                }
                catch (Exception ex)
                {
                    _returnInfo = ex.Message;
                    throw;
                }
                if (isLogging)
                   logger.LogMessage("[MCollectInformation] Get device information end:" + DateTime.Now);

                // Text that is not valid JSON makes DeserializeObject throw, which also ends in
                // the 500 branch.
                var result = JsonConvert.DeserializeObject<dynamic>(_returnInfo);
                _returnInfo = string.Empty;
                logger.LogMessage("End Controller:CommonController, Method : McollectInformation", MessageType.Exit);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : McollectInformation,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [Compress]
        public async Task<Object> GetPhoneModelAliases()
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetPhoneModelAliases", MessageType.Information);
                var httpHeaders = Request.Headers;
                // The non-generic DeserializeObject yields Json.NET token objects, which Web API
                // writes back out as JSON.
                var result = JsonConvert.DeserializeObject(new blSelsaNor_Common().GetPhoneModelAliases());
                logger.LogMessage("End Controller:CommonController, Method : GetPhoneModelAliases", MessageType.Exit);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetPhoneModelAliases,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        #region to Manage Tradability

        /// <summary>
        /// The result is the bool from the business layer, or a 500 response if any step throws,
        /// including the email steps after a successful business call.
        /// </summary>
        public async Task<Object> ManageTradebility(Tradebility obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : ManageTradebility", MessageType.Information);
                // SPID defaults to "0" so that the Convert.ToInt32 for SubscriberId yields 0 when
                // the header is absent. langid is fixed at 1 and picks the language subfolder
                // under the partner folder.
                string SPID = "0";
                string EEP = "";
                int langid = 1; //Default english
                HttpRequest request = HttpContext.Current.Request;
                if (request.Headers["SubscriberProductID"] != null)
                {
                    SPID = request.Headers.GetValues("SubscriberProductID").FirstOrDefault();
                }

                if (request.Headers["EnterPrisePartnerID"] != null)
                {
                    EEP = request.Headers.GetValues("EnterPrisePartnerID").FirstOrDefault();
                }

                blSelsaNor_Common _blSelsaNor_Common = new blSelsaNor_Common();
                // The email is built and queued only when this returns true. A false result is
                // returned as it is, with no email.
                bool IsSent = _blSelsaNor_Common.ManageTradebility(obj);
                      
                if (IsSent)
                {
                    #region Email Support

                    string BaseURL = request.Url.GetLeftPart(UriPartial.Authority) + "/";
                    string TemplateFolderPath = "";
                    string TemplateLocation = System.Configuration.ConfigurationManager.AppSettings["MailTemplateFolder"].ToString();
                    // EEP is joined into file paths below, so it must pass IsFolderName. This
                    // check runs only after the business call has already succeeded.
                    if (EEP != "" && !IsFolderName(EEP))
                    {
                        throw new ArgumentException("Invalid EnterPrisePartnerID header value.");
                    }
                    // With EEP "5" the JSON is read from the configured folder plus
                    // "5/1/WebsiteURL.json". Without EEP it is read from
                    // "DefaultTemplate/WebsiteURL.json". A missing file or setting throws and
                    // gives a 500.
                    var urls = JsonConvert.DeserializeObject<WebsiteCommon>(System.IO.File.ReadAllText(HttpContext.Current.Server.MapPath(TemplateLocation + (EEP != "" ? EEP + "/" + langid : "DefaultTemplate") + "/WebsiteURL.json")));
                    if (EEP != "")
                    {
                        // The body template is looked up in the same partner/language or
                        // DefaultTemplate folder that supplied WebsiteURL.json.
                        TemplateFolderPath = TemplateLocation + EEP + "/" + langid + System.Configuration.ConfigurationManager.AppSettings["TradebleTemplatepath"].ToString();
                    }
                    else
                    {
                        TemplateFolderPath = TemplateLocation + "DefaultTemplate" + System.Configuration.ConfigurationManager.AppSettings["TradebleTemplatepath"].ToString();
                    }
                    //Send Email
                    string supportEmail = System.Configuration.ConfigurationManager.AppSettings["TradebleSupportEmail"].ToString();
                    string EmailSubject = urls.TradebleSubject;
                    // TrimStart removes every leading '~' and '/' so the app-relative setting can
                    // follow BaseURL. Without EEP, appBaseUrl ends at the template root, not at
                    // DefaultTemplate. IMEI and Comments are fixed at "N/A".
                    TemplateObject_DeviceTradeable DeviceTradeable_TemplateObject = new TemplateObject_DeviceTradeable
                    {
                        appBaseUrl = BaseURL + TemplateLocation.TrimStart('~', '/') + EEP,
                        TemplatePath = TemplateFolderPath,
                        SupportEmail = supportEmail,
                        UDI = obj.UDI,
                        DeviceModel = obj.DeviceMake + " " + obj.DeviceModel + " " + obj.DeviceCapacity,
                        EmailID = obj.EmailID,
                        IMEI = "N/A",
                        DeviceMarketingName = obj.DeviceMarketingName,
                        Comments = "N/A"
                    };
                    EmailQueue email = new EmailQueue();
                    // The message goes to the configured support address; the customer's EmailID
                    // appears only inside the rendered body.
                    email.EmailTo = Convert.ToString(DeviceTradeable_TemplateObject.SupportEmail);
                    email.EmailSubject = Convert.ToString(EmailSubject);
                    email.EmailBodyContent = BussinessLayer.Common.ConvertHTML_DeviceTradeble(DeviceTradeable_TemplateObject);
                    // A non-numeric SubscriberProductID header makes Convert.ToInt32 throw here,
                    // so the email is not queued and a 500 is returned.
                    email.SubscriberId = Convert.ToInt32(SPID);
                    email.EventId = Convert.ToInt32(Events.OrderStatus);

                    SendEmail objSentEmail = new SendEmail();
                    // The email is added to a queue here rather than delivered within this
                    // request.
                    objSentEmail.AddToMailQueue(email);

                    #endregion
                }
                logger.LogMessage("End Controller:CommonController, Method : ManageTradebility", MessageType.Exit);
                return IsSent;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : ManageTradebility,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// True only for a non-empty name with no trailing dots or spaces and no character from
        /// Path.GetInvalidFileNameChars. "12" passes, "12." and "a/b" fail, and ".." fails because
        /// trimming it leaves an empty string.
        /// </summary>
        private static bool IsFolderName(string name)
        {
            return name.Length > 0
                && name.TrimEnd('.', ' ') == name
                && name.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        #endregion

    }
}
