/*
 * Web API actions on the partial OnlineController that mostly create a business-layer channel
 * object (blCellDe_Online or blCellDe_Common), forward the request model or ids to it, and return
 * the result as the response. Partner and subscriber ids come from the EnterPrisePartnerID and
 * SubscriberProductID request headers. GetLanguageForRematra and DelayOrderMail decrypt the
 * partner header with Crypto before converting it to an int, while the warehouse actions convert
 * it directly. Each action logs through loger and wraps its business call in a try block whose
 * catch logs and returns an HTTP 500 response instead of rethrowing. ResendPassword also builds a
 * partner-specific mail template path and queues an email through SendEmail.
 */
using System;
using ModelLayer_Transaction;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Web;
using System.Web.Http;
using BussinessLayer;
using CellDe_ModelLayer;
using CryptoLib;
using FileLogger;
using System.Configuration;
using System.IO;
using Newtonsoft.Json;
using BusinessLayer.Utility;
using System.Threading.Tasks;
using ModelsLayer;
using ValviZa.Utility;
using BussinessLayer.Channels;
using Channels = BussinessLayer.Channels;

namespace ValviZa.Controllers
{
    public partial class OnlineController : ApiController
    {
       
        #region Online project methods

        /// <summary>
        /// this method provide the functionality to  Add customer online 
        /// <param name="obj"></param>
        /// <returns></returns>
        /// </summary>
        /// 
        public async Task<object> AddOnlineCustomer(OnlineCustomerRequestModal obj)
        {
            // Creates an 8-character random password and puts only its encrypted form on obj
            // before calling AddCustomer, so the plain value is never returned to the caller.
            try
            {
                loger.LogMessage("Controller : OnlineController, Method : AddOnlineCustomer", MessageType.Debug);

                Channels.blCellDe_Online ObBlvalidate = new Channels.blCellDe_Online();
                string password = BussinessLayer.Common.RandomString(8);
                obj.Password = Crypto.EncryptString(password);
                // The submitting UserID is copied into Supervisor_UserID before the business call,
                // so the new customer is stored with whoever sent the request as its supervisor.
                obj.Supervisor_UserID = obj.UserID;
                var getResponse = ObBlvalidate.AddCustomer(obj);
                // AddCustomer returns a JSON string, and deserializing it to object yields a JSON
                // token tree, so the business-layer response is passed back with whatever shape it
                // has.
                object ResponseData = JsonConvert.DeserializeObject<object>(getResponse);
                loger.LogMessage("Controller : OnlineController, Method : AddOnlineCustomer", MessageType.End);
                return ResponseData;

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : AddOnlineCustomer,Exception :  " + ex.Message.ToString(), MessageType.Error);
                // The caller gets a bare 500 with no body; the exception message goes only to the
                // log.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// this method provide the functionality to  Resend password
        /// <param name="obj"></param>
        /// <returns></returns>
        /// </summary>
        /// 
        public async Task<Object> ResendPassword(UserModel obj)
        {
            // Returns true once the email is queued for a user the business layer marks valid,
            // false for a user that is not valid, and a 500 response on any exception.
            try
            {
                Channels.blCellDe_Common BLResendPassword = new Channels.blCellDe_Common();
                var GetData = BLResendPassword.ResendPassword(obj);
                UserModel objUserModel = JsonConvert.DeserializeObject<UserModel>(GetData);
                if (objUserModel.IsValidUser)
                {
                    // Starts as "0" so that Convert.ToInt32 below yields 0 when the
                    // SubscriberProductID header is absent.
                    string SubscriberId = "0";
                    HttpRequest httpRequest = HttpContext.Current.Request;
                    string appBaseUrl = httpRequest.Url.GetLeftPart(UriPartial.Authority) + "/";
                    if (httpRequest.Headers["SubscriberProductID"] != null)
                    {
                        // If the header is repeated, only its first value is used.
                        SubscriberId = httpRequest.Headers.GetValues("SubscriberProductID").FirstOrDefault();
                    }
                    string strApId = "";
                    if (httpRequest.Headers["EnterPrisePartnerID"] != null)
                    {
                        strApId = httpRequest.Headers.GetValues("EnterPrisePartnerID").FirstOrDefault() ?? "";
                    }
                    // The partner id is joined into a file path below, so a value containing any
                    // character invalid in a file name, or "..", is rejected; the
                    // ArgumentException falls into the catch and the caller gets a 500.
                    if (strApId.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || strApId.Contains(".."))
                    {
                        throw new ArgumentException("Invalid EnterPrisePartnerID header.");
                    }

                    loger.LogMessage("********************** Resend Password Mail Queue Process Start ********************** ", MessageType.Debug);
                    //========BEGIN geting template from config for each partner=============================//
                    string Template = "";
                    // If MailTemplateFolder is not configured, ToString throws on null and the
                    // request ends in the 500 response.
                    string Templatefolder = ConfigurationManager.AppSettings["MailTemplateFolder"].ToString();
                    // With a partner id the path is folder + id + configured suffix, e.g.
                    // "~/Templates/" + "12" + "/Resend.html" gives "~/Templates/12/Resend.html";
                    // without one, "DefaultTemplate" takes the id's place.
                    if (strApId != "")
                    {
                        Template = Templatefolder + strApId + ConfigurationManager.AppSettings["ResendPasswordTemplatePath"].ToString();
                    }
                    else
                    {
                        Template = Templatefolder + "DefaultTemplate" + ConfigurationManager.AppSettings["ResendPasswordTemplatePath"].ToString();
                    }
                    //======== END geting template from config for each partner=============================//
                    objUserModel.Password = Crypto.DecryptString(objUserModel.Password);
                    // The password was decrypted on the line above, before the model is handed to
                    // ConvertHTML_UserDetails along with this template path.
                    objUserModel.TemplatePath = Template;
                    objUserModel.appBaseUrl = appBaseUrl + Templatefolder.TrimStart('~', '/') + strApId;

                    EmailQueue objEmail = new EmailQueue();
                    objEmail.EmailTo = objUserModel.EmailAddress;
                    objEmail.EmailSubject = "Password";
                    objEmail.EmailBodyContent = Common.ConvertHTML_UserDetails(objUserModel);
                    // A non-numeric SubscriberProductID header makes Convert.ToInt32 throw here,
                    // which ends in the 500 response.
                    objEmail.SubscriberId = Convert.ToInt32(SubscriberId);
                    objEmail.EventId = Convert.ToInt32(Events.SuperVisorPasswordMail);

                    SendEmail blSendEmail = new SendEmail();
                    // The mail is only added to the queue here; true is returned as soon as
                    // queuing returns, not after delivery.
                    blSendEmail.AddToMailQueue(objEmail);

                    loger.LogMessage("********************** Resend Password Mail Queue Process END ********************** ", MessageType.Debug);

                    return true;
                }
                else
                {
                    return false;
                } 
            }
            catch (Exception)
            {
                // Only an end marker is logged at error level; the exception itself is not
                // recorded here.
                loger.LogMessage("********************** Resend Password Mail Queue Process END ********************** ", MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

      
        #endregion

        #region Warehouse

        
        /// <summary>
        /// Decodes the currency symbol, reads the partner id from the header as a plain integer,
        /// and returns the business-layer result unchanged. The header parsing runs before the try
        /// block, so only the business call is covered by the catch.
        /// </summary>
        public async Task<object> WarehouseQuoteAcceptReject(WarehouseQuoteRequestModel obj)
        {
            // UrlDecode turns percent-escapes back into characters, e.g. "%E2%82%AC" becomes "€",
            // and turns "+" into a space.
            obj.CurrencySymbol = HttpUtility.UrlDecode(obj.CurrencySymbol);
            Channels.blCellDe_Online BLWarehouseQuote = new Channels.blCellDe_Online();
            int EnterprisePartnerId = 0;
            HttpRequest httpRequest = HttpContext.Current.Request;
            if (httpRequest.Headers["EnterPrisePartnerID"] != null)
            {
                // Without the header the id stays 0; the header value is converted directly, not
                // decrypted as in GetLanguageForRematra.
                EnterprisePartnerId = Convert.ToInt32(httpRequest.Headers.GetValues("EnterPrisePartnerID").FirstOrDefault());
            }
            try
            {
                loger.LogMessage("Controller : OnlineController, Method : WarehouseQuoteAcceptReject ", MessageType.Debug);

                var getResponse = BLWarehouseQuote.WarehouseQuoteAcceptReject(obj, EnterprisePartnerId);
                return getResponse;
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : WarehouseQuoteAcceptReject, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        
        /// <summary>
        /// Same flow as WarehouseQuoteAcceptReject, with the same header handling outside the try
        /// block, but it calls the unexpected-quote operation of the business layer.
        /// </summary>
        public async Task<object> WarehouseUnexpectedQuoteAcceptReject(WarehouseQuoteRequestModel obj)
        {

            obj.CurrencySymbol = HttpUtility.UrlDecode(obj.CurrencySymbol);
            Channels.blCellDe_Online BLWarehouseUnexpectedQuote = new Channels.blCellDe_Online();
            int EnterprisePartnerId = 0;
            HttpRequest httpRequest = HttpContext.Current.Request;
            if (httpRequest.Headers["EnterPrisePartnerID"] != null)
            {
                EnterprisePartnerId = Convert.ToInt32(httpRequest.Headers.GetValues("EnterPrisePartnerID").FirstOrDefault());
            }
            try
            {
                loger.LogMessage("Controller : OnlineController, Method : WarehouseUnexpectedQuoteAcceptReject ", MessageType.Debug);
                var getResponse = BLWarehouseUnexpectedQuote.WarehouseUnexpectedQuoteAcceptReject(obj, EnterprisePartnerId);
                return getResponse;

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : WarehouseUnexpectedQuoteAcceptReject, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        #endregion

        #region Identity, payment and language

        /// <summary>
        ///  Get Identity type.
        /// <param name="EnterprisePartnerID"></param>
        /// <param name="LanguageID"></param>
        /// <returns></returns>
        /// </summary>
        public async Task<Object> GetIdentityType(int EnterprisePartnerID, int? LanguageID)
        {
            // Forwards the partner id and optional language id unchanged; a null LanguageID is
            // passed through as null, and the list from the business layer is returned as is.
            try
            {
                loger.LogMessage("Start Controller : OnlineController, Method : GetIdentityType", MessageType.Debug);
                Channels.blCellDe_Online BLObj = new Channels.blCellDe_Online();
                List<IdentityTypeModel> objRes = BLObj.GetIndentityType(EnterprisePartnerID, LanguageID);
                loger.LogMessage("End Controller : OnlineController, Method : GetIdentityType", MessageType.End);

                return objRes;
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : GetIdentityType, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Get Payment integration information.
        /// <param name="_obj"></param>
        /// <returns></returns>
        /// </summary>
        public async Task<Object> GetPaymentIntegrationType(PaymentIntegrationModel _obj)
        {
            // Passes the model straight to the business layer and returns its list of payment
            // integration entries.
            try
            {
                loger.LogMessage("Start Controller : OnlineController, Method : GetPaymentIntegrationType", MessageType.Debug);
                Channels.blCellDe_Online BLObj = new Channels.blCellDe_Online();
                List<PaymentIntegrationData> objRes = BLObj.GetPaymentIntegrationType(_obj);
                loger.LogMessage("End Controller : OnlineController, Method : GetPaymentIntegrationType", MessageType.End);

                return objRes;
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : GetPaymentIntegrationType, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Get Reports.
        /// <param name="_obj"></param>
        /// <returns></returns>
        /// </summary>
        public async Task<Object> GetReports(Reports _obj)
        {
            // Passes the report filter model to the business layer and returns the list of reports
            // it builds.
            try
            {
                loger.LogMessage("Start Controller : OnlineController, Method : GetReports", MessageType.Debug);
                Channels.blCellDe_Online BLObj = new Channels.blCellDe_Online();
                List<Reports> objRes = BLObj.GetReports(_obj);
                loger.LogMessage("End Controller : OnlineController, Method : GetReports", MessageType.End);

                return objRes;
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : GetReports, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Get Payment Shipment information.
        /// <param name="_obj"></param>
        /// <returns></returns>
        /// </summary>
        public async Task<Object> GetPaymentShipmentType(PaymentIntegrationModel _obj)
        {
            // Unlike the neighbouring actions, this returns a single PaymentShipmentTypeModel
            // rather than a list.
            try
            {
                loger.LogMessage("Start Controller : OnlineController, Method : GetPaymentShipmentType", MessageType.Debug);
                Channels.blCellDe_Online BLObj = new Channels.blCellDe_Online();
                  PaymentShipmentTypeModel objRes = BLObj.GetPaymentShipmentType(_obj);
                loger.LogMessage("End Controller : OnlineController, Method : GetPaymentShipmentType", MessageType.End);

                return objRes;
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : GetPaymentShipmentType, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Add customer payment information.
        /// <param name="_obj"></param>
        /// <returns></returns>
        /// </summary>
        public async Task<Object> AddCustomerPaymentInformation(PaymentInformation _obj)
        {
            // Stores the payment information through the business layer and returns the list of
            // PaymentIntegrationData that the add call gives back.
            try
            {
                loger.LogMessage("Start Controller : OnlineController, Method : AddCustomerPaymentInformation", MessageType.Debug);
                Channels.blCellDe_Online BLObj = new Channels.blCellDe_Online();
                List<PaymentIntegrationData> objRes = BLObj.AddCustomerPaymentInformation(_obj);
                loger.LogMessage("End Controller : OnlineController, Method : AddCustomerPaymentInformation", MessageType.End);
                return objRes;            
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : AddCustomerPaymentInformation, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// this method provide the functionality to get all languages
        /// <returns></returns>
        /// </summary>
        public async Task<object> GetLanguage(int EnterprisePartnerID)
        {
            // Takes the partner id from the query parameter rather than a header and returns the
            // business layer's language list.
            try
            {
                loger.LogMessage("Start Controller : OnlineController, Method : GetLanguage", MessageType.Debug);
                Channels.blCellDe_Online objlanguageBL = new Channels.blCellDe_Online();
                List<LanguageModel> resData;
                resData = objlanguageBL.GetLanguage(EnterprisePartnerID);
                loger.LogMessage("End Controller : OnlineController, Method : GetLanguage", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : GetLanguage, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// this method provide the functionality to get all languages In Rematra format
        /// <returns></returns>
        /// </summary>
        public async Task<object> GetLanguageForRematra()
        {
            // Same lookup as GetLanguage, but the partner id arrives encrypted in the
            // EnterPrisePartnerID header instead of as a parameter.
            try
            {
                HttpRequest httpRequest = HttpContext.Current.Request;
                // The header is logged in its encrypted form, before any decryption.
                loger.LogMessage("Start Controller : OnlineController, Method : GetLanguageForRematra: EnterPrisePartnerID-" + httpRequest.Headers["EnterPrisePartnerID"], MessageType.Debug);
                Channels.blCellDe_Online objlanguageBL = new Channels.blCellDe_Online();
                List<LanguageModel> resData;
                int EnterprisePartnerID = 0;
                if (httpRequest.Headers["EnterPrisePartnerID"] != null)
                {
                    // The header is decrypted first and the resulting text converted to an int; a
                    // missing header leaves 0, which is then passed to GetLanguage.
                    EnterprisePartnerID = Convert.ToInt32(Crypto.DecryptString(httpRequest.Headers.GetValues("EnterPrisePartnerID").FirstOrDefault()));
                }
                resData = objlanguageBL.GetLanguage(EnterprisePartnerID);
                loger.LogMessage("End Controller : OnlineController, Method : GetLanguageForRematra", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : GetLanguageForRematra, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region Access point
        /// <summary>
        /// this method will Call DelayOrderMail Integration
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public async Task<object> DelayOrderMail(TemporarilyCompleteOrderModel obj)
        {
            // The only action here that awaits its work; it reads both ids from headers and
            // delegates to Common.DelayOrderMail.
            try
            {
                
                HttpRequest httpRequest = HttpContext.Current.Request;
                int EnterprisePartnerID = 0;
                if (httpRequest.Headers["EnterPrisePartnerID"] != null)
                {
                    // Like GetLanguageForRematra, the partner header is decrypted before
                    // conversion; without it the id stays 0.
                    EnterprisePartnerID = Convert.ToInt32(Crypto.DecryptString(httpRequest.Headers.GetValues("EnterPrisePartnerID").FirstOrDefault()));
                }
                int SubscriberID = 0;
                if (httpRequest.Headers["SubscriberProductID"] != null)
                {
                    // The subscriber header is converted directly with no decryption, and defaults
                    // to 0 when absent.
                    SubscriberID = Convert.ToInt32(httpRequest.Headers.GetValues("SubscriberProductID").FirstOrDefault());
                }
                // Awaiting inside the try means an exception thrown by Common.DelayOrderMail is
                // caught below and turned into the 500 response.
                return await Common.DelayOrderMail(obj, EnterprisePartnerID, SubscriberID);
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : DelayOrderMail, Exception :  " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion


    }
}
