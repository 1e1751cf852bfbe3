/*
 * Exposes a set of HTTP gateway endpoints, each handing its request body to a new
 * blCellDe_Corporate business-layer object and returning that object's reply. Most handlers get a
 * JSON string back and parse it with JsonConvert.DeserializeObject into a Json.NET token, so Web
 * API writes it out as a JSON object or array rather than as one quoted string.
 * GetCustomerDetails, GetQuoteValue, GetQuoteHistory, GetInspectionHistory and
 * InspectionTestDetails return the business-layer result without parsing it. Every handler logs
 * its start and end through one shared logger, and any exception is logged by its message and
 * turned into an empty 500 response. AddCustomer also creates a password, and DeleteCustomer also
 * runs a second delete; no other state is kept between requests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using FileLogger;
using CellDe_ModelLayer;
using BussinessLayer.Channels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValviZa.Utility;
using CryptoLib;

namespace ValviZa.Controllers
{
    /// <summary>
    /// CompressFilter is on the class, so it applies to every action below. HmacAuthentication is
    /// set on each action separately, so a new action is only authenticated if it carries that
    /// attribute itself.
    /// </summary>
    [CompressFilter]
    public class CorporateController : ApiController
    {

        /// <summary>
        /// Web API builds a new controller for each request, so this field only points each
        /// instance at the same singleton logger and holds no per-request state.
        /// </summary>
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;
        /// <summary>
        /// Creates a customer with a password made on the server. The parameter is a typed model
        /// rather than dynamic, so Web API binds the JSON body to OnlineCustomerRequestModal first.
        /// A body that binds to nothing leaves obj null, and the Password assignment below then
        /// throws into the 500 branch.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/AddCustomer")]
        public async Task<object> AddCustomer(OnlineCustomerRequestModal obj)
        {
            try
            {
                // Start and end entries bracket every handler. When the catch branch runs, the end
                // entry is missing and an exception entry takes its place, which is how a failed
                // call can be picked out in the log.
                logger.LogMessage("Start Controller:CorporateController, Method : AddCustomer", MessageType.Start);
                // A new business-layer object is made on every call, so no instance is shared
                // between requests or between handlers.
                var instance = new blCellDe_Corporate();
                // The plain eight-character password is kept only in this local so it can be
                // returned to the caller. The business layer receives only the encrypted form set
                // on the next line.
                var password = BussinessLayer.Common.RandomString(8);
                obj.Password = Crypto.EncryptString(password);
                // The reply is a JSON string. It is parsed into typed ResponseModel entries rather
                // than through the generic parse used elsewhere, because the password has to be
                // written into a field of the first entry.
                var result = instance.AddCustomer(obj);
                // A reply that does not parse as an array of ResponseModel throws here, and the
                // request ends in the catch branch with a 500.
                List<ResponseModel> resData = JsonConvert.DeserializeObject<List<ResponseModel>>(result);

                // Only the first entry is checked, and all three tests must pass.
                // Convert.ToBoolean accepts a bool or text such as "true", and it turns null into
                // false. Message must equal "Added" exactly, case included. For example,
                // [{Success:"true", Message:"Added"}] gets the password. [{Success:"true",
                // Message:"Exists"}] and an empty array get none; the Count test is checked first,
                // so an empty array never reaches the index.
                if (resData.Count > 0 && Convert.ToBoolean(resData[0].Success) && resData[0].Message == "Added")
                {
                    // The plain password goes back only on this branch, so a reply for any other
                    // outcome carries no password, and the caller sees it only in this response.
                    resData[0].Password = password;
                }
                logger.LogMessage("End Controller:CorporateController, Method : AddCustomer", MessageType.End);
                // The typed list is returned as is and serialized by Web API, with Password filled
                // on its first entry only when the test above passed.
                return resData;
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged, without the stack trace or any inner exception. The
                // client gets a bare 500 with no body describing the failure.
                logger.LogMessage("Controller:CorporateController, Method : AddCustomer,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns customer details. Unlike most handlers here, the result is returned exactly as
        /// the business layer gives it, with no JSON parsing, so its shape in the response depends
        /// on that method's return type.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetCustomerDetails")]
        public async Task<object> GetCustomerDetails(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetCustomerDetails", MessageType.Start);
                var instance = new blCellDe_Corporate();
                // Because obj is dynamic, this call is bound at runtime and result is dynamic too.
                // If the business layer has no matching overload, a binder exception is raised,
                // which the catch below turns into a 500.
                var result = instance.GetCustomerDetails(obj);
                logger.LogMessage("End Controller:CorporateController, Method : GetCustomerDetails", MessageType.End);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetCustomerDetails,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }

        /// <summary>
        /// Returns partner dashboard data. The dynamic body is passed through whole, so the
        /// business layer decides which fields it needs; this handler checks none of them.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetPartnerDashboardData")]
        public async Task<object> GetPartnerDashboardData(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetPartnerDashboardData", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.GetPartnerDashboardData(obj);
                // Since result is dynamic, this call is also bound at runtime and needs a JSON
                // string. A null, a value that is not a string, or malformed JSON throws into the
                // catch. For valid text, a JObject, JArray or JValue comes back, and Web API
                // serializes it as real JSON.
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetPartnerDashboardData", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetPartnerDashboardData,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }

        /// <summary>
        /// Follows the same flow as the partner dashboard: the reply string is parsed, so the
        /// client gets a JSON structure and not escaped text.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetTransactionDashboardData")]
        public async Task<object> GetTransactionDashboardData(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetTransactionDashboardData", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.GetTransactionDashboardData(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetTransactionDashboardData", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetTransactionDashboardData,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// The AddEnterprise route maps to AddCorporateEnterprise in the business layer, so a
        /// search for the route name alone will not find the method that does the work.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/AddEnterprise")]
        public async Task<object> AddEnterprise(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : AddEnterprise", MessageType.Start);
                var instance = new blCellDe_Corporate();
                // The whole body goes through unchecked, so required enterprise fields are
                // enforced, if at all, beyond this controller.
                var result = instance.AddCorporateEnterprise(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : AddEnterprise", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : AddEnterprise,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }



        }

        /// <summary>
        /// Returns partner details for an enterprise. It uses the same pass-and-parse pattern, and
        /// the business method has the same name as the route.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetEnterprisePartnerDetails")]
        public async Task<object> GetEnterprisePartnerDetails(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetEnterprisePartnerDetails", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.GetEnterprisePartnerDetails(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetEnterprisePartnerDetails", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetEnterprisePartnerDetails,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }



        }

        /// <summary>
        /// Writes an enterprise's mail settings; GetEnterpriseMailSettings reads them back through
        /// the same business class. Both pass the body through untouched and parse the JSON reply.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/AddEnterpriseMailSettings")]

        public async Task<object> AddEnterpriseMailSettings(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : AddEnterpriseMailSettings", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.AddEnterpriseMailSettings(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : AddEnterpriseMailSettings", MessageType.End);
                return resData;



            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : AddEnterpriseMailSettings,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }



        }

        /// <summary>
        /// The read side of the mail settings pair: the body usually identifies the enterprise, and
        /// the parsed reply is returned as JSON.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetEnterpriseMailSettings")]
        public async Task<object> GetEnterpriseMailSettings(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetEnterpriseMailSettings", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.GetEnterpriseMailSettings(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetEnterpriseMailSettings", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetEnterpriseMailSettings,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns the phone model list. The parameter is declared as plain object rather than
        /// dynamic and is never used.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetPhoneModels")]
        public async Task<object> GetPhoneModels(object obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetPhoneModels", MessageType.Start);
                var instance = new blCellDe_Corporate();
                // The business call takes no arguments, so any body, or none, gives the same list.
                // Only the HMAC check stands between a caller and this data.
                var result = instance.GetPhoneModels();
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetPhoneModels", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetPhoneModels,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }



        /// <summary>
        /// One of three quote-order handlers, along with QuoteOrderConfirmComplete and
        /// QuoteOrderTransact. Each maps one route to the business method of the same name and
        /// parses its reply; no call order between them is checked in this controller.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/QuoteOrderCompleteTransaction")]
        public async Task<object> QuoteOrderCompleteTransaction(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : QuoteOrderCompleteTransaction", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.QuoteOrderCompleteTransaction(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : QuoteOrderCompleteTransaction", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : QuoteOrderCompleteTransaction,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Confirms that a quote order is complete. The body goes to the business method unchanged,
        /// and a reply that is not JSON text ends as a 500.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/QuoteOrderConfirmComplete")]
        public async Task<object> QuoteOrderConfirmComplete(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : QuoteOrderConfirmComplete", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.QuoteOrderConfirmComplete(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : QuoteOrderConfirmComplete", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : QuoteOrderConfirmComplete,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Starts the logistics group, with LogisticShipmentPickup and LogisticShipmentTracking.
        /// All three pass the body to the business method of the same name and return its parsed
        /// JSON reply.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/LogisticTrackingNumber")]
        public async Task<object> LogisticTrackingNumber(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : LogisticTrackingNumber", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.LogisticTrackingNumber(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : LogisticTrackingNumber", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : LogisticTrackingNumber,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }

        /// <summary>
        /// Handles shipment pickup. It follows the logistics pattern above, and only the exception
        /// text reaches the log when the business call fails.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/LogisticShipmentPickup")]
        public async Task<object> LogisticShipmentPickup(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : LogisticShipmentPickup", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.LogisticShipmentPickup(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : LogisticShipmentPickup", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : LogisticShipmentPickup,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Handles shipment tracking in the same way. GetTrackingDetails further down is a separate
        /// route with its own business method.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/LogisticShipmentTracking")]
        public async Task<object> LogisticShipmentTracking(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : LogisticShipmentTracking", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.LogisticShipmentTracking(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : LogisticShipmentTracking", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : LogisticShipmentTracking,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// Transacts a quote order by passing the body to QuoteOrderTransact and parsing the reply,
        /// like the other quote-order handlers.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/QuoteOrderTransact")]
        public async Task<object> QuoteOrderTransact(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : QuoteOrderTransact", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.QuoteOrderTransact(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : QuoteOrderTransact", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : QuoteOrderTransact,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns a quote value. Like GetQuoteHistory, it skips the JSON parse and returns the
        /// business result directly.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetQuoteValue")]
        public async Task<object> GetQuoteValue(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetQuoteValue", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.GetQuoteValue(obj);
                logger.LogMessage("End Controller:CorporateController, Method : GetQuoteValue", MessageType.End);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetQuoteValue,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// This is a GET action, so normally no body is bound and obj arrives null. The handler
        /// then builds its input from the query string instead.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("gateway/GetOrderStatus")]
        public async Task<object> GetOrderStatus(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetOrderStatus", MessageType.Start);

                var instance = new blCellDe_Corporate();
                // When obj is null, each query pair becomes a string-to-string dictionary entry;
                // for example, ?a=1&b=2 becomes {"a":"1","b":"2"}. A key repeated in the query
                // string makes ToDictionary throw, which ends as a 500. If a body did bind, the
                // query string is ignored.
                var result = instance.GetOrderStatus(obj ?? Request.GetQueryNameValuePairs().ToDictionary(p => p.Key, p => p.Value));
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetOrderStatus", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetOrderStatus,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Uses the same GET-with-query-fallback pattern as GetOrderStatus, and the same
        /// duplicate-key rule applies.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("gateway/GetBasketStatus")]
        public async Task<object> GetBasketStatus(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetBasketStatus", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.GetBasketStatus(obj ?? Request.GetQueryNameValuePairs().ToDictionary(p => p.Key, p => p.Value));
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetBasketStatus", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetBasketStatus,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns quote history. The result goes back unparsed, so it is serialized according to
        /// whatever type the business layer returns.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetQuoteHistory")]
        public async Task<object> GetQuoteHistory(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetQuoteHistory", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.GetQuoteHistory(obj);
                logger.LogMessage("End Controller:CorporateController, Method : GetQuoteHistory", MessageType.End);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetQuoteHistory,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// Returns inspection details with the reply parsed as JSON. GetInspectionHistory below
        /// returns its result unparsed, so the two replies can be shaped differently.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetInspectionDetails")]
        public async Task<object> GetInspectionDetails(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetInspectionDetails", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.GetInspectionDetails(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetInspectionDetails", MessageType.End);
                return resData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetInspectionDetails,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// Returns inspection history. No JSON parse is done, and the business result is handed
        /// straight to Web API's formatter.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetInspectionHistory")]
        public async Task<object> GetInspectionHistory(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetInspectionHistory", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.GetInspectionHistory(obj);
                logger.LogMessage("End Controller:CorporateController, Method : GetInspectionHistory", MessageType.End);
                return result;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetInspectionHistory,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns tracking details. The parsed JSON reply is returned, and parse failures lead to
        /// a 500 like every other handler.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetTrackingDetails")]
        public async Task<object> GetTrackingDetails(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetTrackingDetails", MessageType.Start);

                var instance = new blCellDe_Corporate();
                var result = instance.GetTrackingDetails(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetTrackingDetails", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetTrackingDetails,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Changes a user's password. The body, including any password fields, goes to the business
        /// layer as is; this controller neither encrypts nor checks them.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/ChangeUserPass")]
        public async Task<object> ChangeUserPass(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : ChangeUserPass", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.ChangeUserPass(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : ChangeUserPass", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : ChangeUserPass,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }



        /// <summary>
        /// Returns the country list over GET. Unlike GetOrderStatus and GetBasketStatus, it has no
        /// query-string fallback, so obj is passed on as bound, including when it is null.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("gateway/GetCountry")]
        public async Task<object> GetCountry(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetCountry", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.GetCountry(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetCountry", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetCountry,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The method name differs from its route: clients call gateway/InspectionResultDetails,
        /// which runs GetInspectionResultDetails in the business layer. The result is returned
        /// unparsed.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/InspectionResultDetails")]
        public async Task<object> InspectionTestDetails(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : InspectionTestDetails", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.GetInspectionResultDetails(obj);
                logger.LogMessage("End Controller:CorporateController, Method : InspectionTestDetails", MessageType.End);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : InspectionTestDetails,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The AddSupervisor route maps to AddCorporateSupervisor. The reply is parsed and
        /// returned, and any failure becomes a 500.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/AddSupervisor")]
        public async Task<object> AddSupervisor(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : AddSupervisor", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.AddCorporateSupervisor(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : AddSupervisor", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : AddSupervisor,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// Returns supervisor details. The body passes through, and the JSON reply is parsed before
        /// it is returned.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetSupervisorDetails")]
        public async Task<object> GetSupervisorDetails(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetSupervisorDetails", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.GetSupervisorDetails(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetSupervisorDetails", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : GetSupervisorDetails,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The reply is parsed like the others, so the client receives whatever JSON the business
        /// layer builds, not a bool produced in this controller.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/IsAllSellerAllow")]
        public async Task<object> IsAllSellerAllow(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : IsAllSellerAllow", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.IsAllSellerAllow(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : IsAllSellerAllow", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : IsAllSellerAllow,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// Links a customer to a supervisor. All linking rules, such as whether both exist, are
        /// left to the business method; this handler only forwards the body and parses the result.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/LinkCustomerToSupervisor")]
        public async Task<object> LinkCustomerToSupervisor(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : LinkCustomerToSupervisor", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.LinkCustomerToSupervisor(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : LinkCustomerToSupervisor", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Start Controller:CorporateController, Method : LinkCustomerToSupervisor,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        /// <summary>
        /// Deletes a supervisor with a single business call. Unlike DeleteCustomer, there is no
        /// second delete step after it.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/DeleteSupervisor")]
        public async Task<object> DeleteSupervisor(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : DeleteSupervisor", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.DeleteSupervisor(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : DeleteSupervisor", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : DeleteSupervisor,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Deletes a customer, then on success deletes the matching user through a second call with
        /// the same body.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/DeleteCustomer")]
        public async Task<object> DeleteCustomer(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : DeleteCustomer", MessageType.Start);
                var instance = new blCellDe_Corporate();
                // The reply must be a JSON object string with a boolean IsSuccess. The check below
                // casts it to string and reads that property, so a reply without it, or one shaped
                // as an array, throws into the catch after the customer delete has already run.
                var result = instance.DeleteCustomer(obj);
                // The user record is deleted only when the customer delete succeeded. Its reply is
                // not sent to the client: the response reflects the customer delete, so a failure
                // in this step is reported only if it throws, and then as a 500.
                var userInfo = (bool)JObject.Parse((string)result)["IsSuccess"] ? instance.DeleteUser(obj) : 0;
                // The reply string is parsed a second time here to build the response; the parse
                // above was used only to read IsSuccess.
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : DeleteCustomer", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CorporateController, Method : DeleteCustomer,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns currencies over POST, while GetCountry uses GET. Both pass obj through and
        /// return the parsed JSON reply.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetCurrency")]
        public async Task<object> GetCurrency(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetCurrency", MessageType.Start);
                var instance = new blCellDe_Corporate();
                var result = instance.GetCurrency(obj);
                var resData = JsonConvert.DeserializeObject(result);
                logger.LogMessage("End Controller:CorporateController, Method : GetCurrency", MessageType.End);
                return resData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Start Controller:CorporateController, Method : GetCurrency,Exception : " + ex.Message, MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }




    }
}
