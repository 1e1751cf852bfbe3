/*
 * Exposes HTTP endpoints under the "gateway/" route prefix. Each endpoint logs a start message,
 * builds a blSelsaNor_Common business object, hands it the request and logs an end message before
 * returning the result. Several endpoints first copy EnterprisePartnerID and CacheManagerID from
 * request headers into the request model, overwriting body values, and then pass those IDs to the
 * business constructor. Errors are handled in several ways: some endpoints throw
 * HttpResponseException(500), some return a 500 HttpResponseMessage as the result,
 * CheckModelExists returns a default status, and DeletePartnerDB returns false. Only the endpoints
 * marked HmacAuthentication run that filter.
 */
using CryptoLib;
using FileLogger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Threading.Tasks;
using SelsaNor_ModelLayer;
using BussinessLayer.Channels;
using Newtonsoft.Json;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Net;

namespace ValviZa.Controllers
{
    public partial class CommonController : ApiController
    {
        /// <summary>
        /// Every endpoint in this class writes its start, end and error lines through this one
        /// logger, taken from FileLogger.SingleInstance.
        /// </summary>
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;

        /// <summary>
        /// Passes the OrderDetails body to GetCustomerDetails and returns the CustomerModel it
        /// produces. The empty model created first is only a placeholder, replaced when the
        /// business call succeeds. No method here awaits anything, so the async endpoints complete
        /// synchronously on the request thread.
        /// </summary>
        [HmacAuthentication()]
        [Route("gateway/GetCustDetails"), HttpPost]
        public async Task<SelsaNor_ModelLayer.CustomerModel> GetCustDetails(SelsaNor_ModelLayer.OrderDetails obj)
        {

        
            CustomerModel obechitem = new SelsaNor_ModelLayer.CustomerModel();
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetCustDetails", MessageType.Info);

                var objuserlogin = new BussinessLayer.Channels.blSelsaNor_Common();
                obechitem = objuserlogin.GetCustomerDetails(obj);
               
                
            }
            catch (Exception ex)
            {
                // Only ex.Message is logged here, so the stack trace is lost. The PhoneModel and
                // due-diligence endpoints log the whole exception instead.
                logger.LogMessage("Controller:CommonController, Method : GetCustDetails,Exception : " + ex.Message, MessageType.Error);
                // Throwing HttpResponseException sends a bare 500 to the client. Neither the
                // placeholder model nor any exception detail goes back to the caller.
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }

            // The end message is written at Debug level while the start message uses Info, so the
            // two can land at different log levels.
            logger.LogMessage("End Controller:CommonController, Method : GetCustDetails", MessageType.Debug);

            return obechitem;
        }

        /// <summary>
        /// Uses the same pattern as GetCustDetails. The parameterless business constructor means no
        /// partner or cache IDs reach the business layer for this call.
        /// </summary>
        [HmacAuthentication()]
        [Route("gateway/GetTestToolTip"), HttpPost]
        public async Task<List<TestToolTipModel>> GetTestToolTip(TestToolTipModel obj)
        {
            List<TestToolTipModel> obechitem = new List<SelsaNor_ModelLayer.TestToolTipModel>();
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetTestToolTip", MessageType.Info);

                var objuserlogin = new BussinessLayer.Channels.blSelsaNor_Common();
                obechitem = objuserlogin.GetTestToolTip(obj);

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetTestToolTip,Exception : " + ex.Message, MessageType.Error);
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }

            logger.LogMessage("End Controller:CommonController, Method : GetTestToolTip", MessageType.Debug);

            return obechitem;
        }

        /// <summary>
        /// Returns trade-in device prices for a partner. The partner and cache IDs come from the
        /// body, or from headers when the CacheManagerID header is present.
        /// </summary>
        [HmacAuthentication()]
        [Route("gateway/getTradingDevices"), HttpPost]
        public async Task<List<TradeInDevicePriceModel>> getTradingDevices(TradingDevicesModel obj)
        {
            List<TradeInDevicePriceModel> _objModel = new List<TradeInDevicePriceModel>();
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : getTradingDevices", MessageType.Info);
                {
                    var headers = Request.Headers;

                    // The condition tests only for CacheManagerID, but the next line also reads
                    // EnterprisePartnerID. If that header is missing, GetValues throws
                    // InvalidOperationException. A non-numeric value makes Convert.ToInt32 throw
                    // FormatException. Either way the catch turns it into a 500. Header names are
                    // matched case-insensitively by HttpHeaders.
                    if (headers.Contains("CacheManagerID"))
                    {

                        // Example: with the headers EnterprisePartnerID: 12 and CacheManagerID: 3,
                        // obj carries 12 and 3 whatever the body held. When the CacheManagerID
                        // header is absent, the body values are kept.
                        obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                        obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                    }
                }

                // The business object must be built after the header override so that it is scoped
                // to the final IDs, which are also still on obj.
                var _blCommon = new blSelsaNor_Common(obj.EnterprisePartnerID, obj.CacheManagerID);
                _objModel = _blCommon.getTradingDevices(obj);
            }
            catch (Exception ex)
            {

                logger.LogMessage("Controller:CommonController, Method : getTradingDevices,Exception : " + ex.Message, MessageType.Error);
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }

            logger.LogMessage("End Controller:CommonController, Method : getTradingDevices", MessageType.Debug);

            return _objModel;
        }

        /// <summary>
        /// This endpoint is synchronous and declared as object. On success it returns whatever the
        /// business call produces. On failure the 500 HttpResponseMessage itself becomes the return
        /// value, and Web API sends that message instead of formatting it as data.
        /// </summary>
        [HmacAuthentication()]
        [Route("gateway/InspectionWarehouseResultDetails"), HttpPost]
        public object GetInspectionWarehouseResultDetails(InspectionResultModel obj)
        {

            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetInspectionWarehouseResultDetails", MessageType.Info);

                var objuserlogin = new BussinessLayer.Channels.blSelsaNor_Common();


                var response = objuserlogin.GetInspectionWarehouseResultDetails(obj);

                logger.LogMessage("End Controller:CommonController, Method : GetInspectionWarehouseResultDetails", MessageType.Debug);

                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetInspectionWarehouseResultDetails,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }


        }

        /// <summary>
        /// This endpoint has no HmacAuthentication attribute. A failure does not produce an error
        /// status: the caller gets a normal response carrying the freshly constructed
        /// SuccessStatus.
        /// </summary>
        [Route("gateway/CheckModelExists"), HttpPost]
        public SuccessStatus CheckModelExists(PriceRequest obj)
        {
            
            SuccessStatus _objstatus = new SuccessStatus();
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : CheckModelExists", MessageType.Info);
                var userlogin = new blSelsaNor_Common();
                _objstatus = userlogin.CheckModelExists(obj);


            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : CheckModelExists,Exception : " + ex.Message, MessageType.Error);
                // The assignment on the try line never completed, so _objstatus is still the
                // default instance at this point.
                return _objstatus;
            }

            logger.LogMessage("End Controller:CommonController, Method : CheckModelExists", MessageType.Debug);

            return _objstatus;
        }



        /// <summary>
        /// Reads data/MakeModelList.json from the application folder on every call and returns its
        /// parsed content. No business layer is involved and the request body is ignored. A missing
        /// file or malformed JSON ends in the catch and a 500 response.
        /// </summary>
        [Route("gateway/MakeModelList"), HttpPost]
        async public Task<dynamic> MakeModelList()
        {
            try
            {

                logger.LogMessage("Controller:CommonController,Method:MakeModelList: Start Controller", MessageType.Info);
                // Server.MapPath depends on HttpContext.Current, which is available only while the
                // request runs under ASP.NET hosting.
                string response = System.IO.File.ReadAllText(System.Web.HttpContext.Current.Server.MapPath("~/data/MakeModelList.json"));
                logger.LogMessage("Controller:CommonController,Method:MakeModelList: End Controller", MessageType.Info);
                // With no target type given, JsonConvert.DeserializeObject returns a JToken tree,
                // which is serialized back out as the same JSON structure.
                return JsonConvert.DeserializeObject(response);

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:MakeModelList: exception: " + ex, MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }

        }



        /// <summary>
        /// Returns phone models for a make, scoped to the partner and cache IDs. The IDs are taken
        /// from headers when an EnterPrisePartnerID header exists.
        /// </summary>
        [Route("gateway/PhoneModelListByMake"), HttpPost]
        async public Task<dynamic> PhoneModelListByMake(PhoneModel objModel)
        {
            try
            {

                logger.LogMessage("Controller:CommonController,Method:PhoneModelListByMake: Start Controller", MessageType.Info);

                var headers = Request.Headers;
                // The presence check is on the partner header, yet CacheManagerID is read
                // unconditionally inside. A request that sends only the partner header therefore
                // fails with a 500.
                if (headers.Contains("EnterPrisePartnerID"))
                {

                    objModel.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    objModel.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }

                var _bccommon = new blSelsaNor_Common(objModel.EnterprisePartnerID,objModel.CacheManagerID);
                List<PhoneModel> response = _bccommon.GetAllPhoneModelList(objModel);

                logger.LogMessage("Controller:CommonController,Method:PhoneModelListByMake: End Controller", MessageType.Info);
                return response;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:PhoneModelListByMake: exception: " + ex, MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }

        }


        /// <summary>
        /// Calls the same GetAllPhoneModelList as PhoneModelListByMake, with the same header
        /// handling. Any difference between the two results comes only from the fields the caller
        /// sets on objModel.
        /// </summary>
        [Route("gateway/PhoneModelStorageListByModel"), HttpPost]
        async public Task<dynamic> PhoneModelStorageListByModel(PhoneModel objModel)
        {
            try
            {

                logger.LogMessage("Controller:CommonController,Method:PhoneModelStorageListByModel: Start Controller", MessageType.Info);

                var headers = Request.Headers;
                if (headers.Contains("EnterPrisePartnerID"))
                {

                    objModel.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    objModel.CacheManagerID= Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }

                var _bccommon = new blSelsaNor_Common(objModel.EnterprisePartnerID,objModel.CacheManagerID);
                List<PhoneModel> response = _bccommon.GetAllPhoneModelList(objModel);
              
                logger.LogMessage("Controller:CommonController,Method:PhoneModelStorageListByModel: End Controller", MessageType.Info);
                return response;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:PhoneModelStorageListByModel: exception: " + ex, MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }

        }

        #region DueDiligence   

        /// <summary>
        /// The raw body is forwarded as an untyped object. The DueDiligenceModel exists only to
        /// carry the header IDs into the business constructor. Without the CacheManagerID header,
        /// those IDs keep whatever a new DueDiligenceModel holds.
        /// </summary>
        [HmacAuthentication()]
        [Route("gateway/GetApplicationDetailsduediligence"), HttpPost]
        async public Task<dynamic> GetApplicationDetailsduediligence(Object obj)
        {
            
            try
            {
                SelsaNor_ModelLayer.DueDiligenceModel _objModel = new DueDiligenceModel();
                logger.LogMessage("Controller:CommonController,Method:GetApplicationDetailsduediligence: Start Controller", MessageType.Info);
                {
                    var headers = Request.Headers;

                    // The same rule applies as in getTradingDevices: presence is tested on
                    // CacheManagerID, but EnterprisePartnerID must also be present and numeric, or
                    // the call returns 500.
                    if (headers.Contains("CacheManagerID"))
                    {

                        _objModel.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                        _objModel.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                    }
                }
                var _objdue = new blSelsaNor_Common(_objModel.EnterprisePartnerID, _objModel.CacheManagerID);
                object response = _objdue.GetApplicationDetailsduediligence(obj);


                logger.LogMessage("Controller:CommonController,Method:GetApplicationDetailsduediligence: End Controller", MessageType.Info);
                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:GetApplicationDetailsduediligence: exception: " + ex, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

            
        }

        /// <summary>
        /// The route name Getduediligence maps to this constraints method. It differs from
        /// GetApplicationDetailsduediligence only in the business method it calls.
        /// </summary>
        [HmacAuthentication()]
        [Route("gateway/Getduediligence"), HttpPost]
        async public Task<dynamic> GetApplicationDuediligenceConstraints(Object obj)
        {

            try
            {
                SelsaNor_ModelLayer.DueDiligenceModel _objModel = new DueDiligenceModel();
                logger.LogMessage("Controller:CommonController,Method:GetApplicationDuediligenceConstraints: Start Controller", MessageType.Info);
                {
                    var headers = Request.Headers;

                    if (headers.Contains("CacheManagerID"))
                    {

                        _objModel.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                        _objModel.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                    }
                }

                var _objdue = new blSelsaNor_Common(_objModel.EnterprisePartnerID, _objModel.CacheManagerID);
                object response = _objdue.GetApplicationDuediligenceConstraints(obj);


                logger.LogMessage("Controller:CommonController,Method:GetApplicationDuediligenceConstraints: End Controller", MessageType.Info);
                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:GetApplicationDuediligenceConstraints: exception: " + ex, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        /// <summary>
        /// This endpoint has no HmacAuthentication attribute. _objZeroValue stays null until the
        /// business call returns, and that value is sent back. A failure returns a 500
        /// HttpResponseMessage instead of throwing.
        /// </summary>
        [Route("gateway/get-zerovalue-price"), HttpPost]
        public async Task<dynamic> getZerovaluePrice(SelsaNor_ModelLayer.ZeroValuePriceRequest obj)        
        {
            dynamic _objZeroValue = null;
                try
                {
                    logger.LogMessage("Start Controller:CommonController, Method : getZerovaluePrice", MessageType.Info);
                    {
                        var headers = Request.Headers;                        
                        // The EnterPrisePartnerID header gates the override. The CacheManagerID
                        // header must then also be present and numeric.
                        if (headers.Contains("EnterPrisePartnerID"))
                        {
                            obj.EnterprisePartnerID= Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());                                                        
                            obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                        }
                    }
                    var _blCommon = new blSelsaNor_Common(obj.EnterprisePartnerID, obj.CacheManagerID);
                    _objZeroValue = _blCommon.getZerovaluePrice(obj);
                }
                catch (Exception ex)
                {

                    logger.LogMessage("Controller:CommonController, Method : getZerovaluePrice,Exception : " + ex.Message, MessageType.Error);
                    return Request.CreateResponse(HttpStatusCode.InternalServerError);
                }

                logger.LogMessage("End Controller:CommonController, Method : getZerovaluePrice", MessageType.Debug);

            return _objZeroValue;
        }

        #region DueDiligenceMaster

        /// <summary>
        /// Forwards the untyped body to SETDuediligenceMaster. Unlike the two due-diligence readers
        /// above, the header override here is gated on EnterprisePartnerID, not on CacheManagerID.
        /// </summary>
        [HmacAuthentication()]
        [Route("gateway/SETDuediligenceMaster"), HttpPost]
        async public Task<dynamic> SETDuediligenceMaster(Object obj)
        {

            try
            {
                SelsaNor_ModelLayer.DueDiligenceModel _objModel = new DueDiligenceModel();
                logger.LogMessage("Controller:CommonController,Method:SETDuediligenceMaster: Start Controller", MessageType.Info);
                {
                    var headers = Request.Headers;

                    if (headers.Contains("EnterprisePartnerID"))
                    {

                        _objModel.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                        _objModel.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                    }
                }
               var _objdue = new blSelsaNor_Common(_objModel.EnterprisePartnerID, _objModel.CacheManagerID);
              
                object response = _objdue.SETDuediligenceMaster(obj);


                logger.LogMessage("Controller:CommonController,Method:SETDuediligenceMaster: End Controller", MessageType.Info);
                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:SETDuediligenceMaster: exception: " + ex, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }


        }
        #endregion

        #region  Newsletter subscriber
        /// <summary>
        /// This endpoint has no HmacAuthentication attribute and uses the parameterless business
        /// constructor.
        /// </summary>
        [Route("gateway/SaveNewsletterSubscriberDetails"), HttpPost]
        async public Task<dynamic> SaveNewsletterSubscriber(NewsletterSubscriberModel objSubscriber)
        {
            try
            {
                logger.LogMessage("Controller:CommonController,Method:SaveNewsletterSubscriberDetails: Start Controller", MessageType.Info);

                var _bccomon = new blSelsaNor_Common();
                var response = _bccomon.SaveNewSubscriberDetails(objSubscriber);

                logger.LogMessage("Controller:CommonController,Method:SaveNewsletterSubscriberDetails:End Controller", MessageType.Info);

                // The response is serialized to a JSON string here. Web API then formats that
                // string as the body, so a JSON formatter sends it as a quoted string literal, not
                // as an object.
                return JsonConvert.SerializeObject(response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:SaveNewsletterSubscriberDetails: exception: " + ex, MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }

        }
        #endregion

        #region Online Activation Customer
        /// <summary>
        /// A GET endpoint that takes the customer ID from the URL segment and returns the business
        /// result as is. A failure returns a 500 HttpResponseMessage.
        /// </summary>
        [HmacAuthentication]
        [Route("gateway/GetCustomerDetails/{CustomerID}"), HttpGet]
        async public Task<dynamic> GetCustomerDetails(int CustomerID)
        {


            try
            {
                logger.LogMessage("Controller:CommonController,Method:GetCustomerDetails: Start Controller", MessageType.Info);

                var _bccomon = new blSelsaNor_Common();
                var response = _bccomon.GetCustomerDetails(CustomerID);

                logger.LogMessage("Controller:CommonController,Method:GetCustomerDetails:End Controller", MessageType.Info);

                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:GetCustomerDetails: exception: " + ex, MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }

        }
        #endregion

        #region Delete_Mongo_PartnerDB

        /// <summary>
        /// Passes the OnlineCustomerRequestModal body to UpdateCustomerDetails with no partner or
        /// cache scoping. The result is returned unchanged, or a 500 message on failure.
        /// </summary>
        [HmacAuthentication]
        [Route("gateway/UpdateCustomerDetails"), HttpPost]
        async public Task<dynamic> UpdateCustomerDetails(OnlineCustomerRequestModal objDetails)
        {
            try
            {
                logger.LogMessage("Controller:CommonController,Method:UpdateCustomerDetails: Start Controller", MessageType.Info);

                var _bccomon = new blSelsaNor_Common();
                var response = _bccomon.UpdateCustomerDetails(objDetails);

                logger.LogMessage("Controller:CommonController,Method:UpdateCustomerDetails:End Controller", MessageType.Info);

                return response;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:UpdateCustomerDetails: exception: " + ex, MessageType.Error);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }
        }

        /// <summary>
        /// Drops the partner's database through DropPartnerDB, then repopulates it by requesting
        /// the full phone model list for the same IDs. The return value reflects only the drop. If
        /// the drop returned true and the rebuild then throws, the catch still leaves _IsSuccess
        /// true.
        /// </summary>
        [HmacAuthentication]
        [Route("gateway/DeleteRecreateMongoPartnerDB/{EnterprisePartnerID}/{CacheManagerID}"), HttpGet]
        public Boolean DeletePartnerDB(int EnterprisePartnerID, int CacheManagerID)
        {
            Boolean _IsSuccess = false;
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : DeleteRecreateMongoPartnerDB: Start: Drop & Recreate Mongo DB", MessageType.Info);

                var _blCommon = new blSelsaNor_Common(EnterprisePartnerID, CacheManagerID);
                _IsSuccess = _blCommon.DropPartnerDB();

                logger.LogMessage("End Controller:CommonController, Method : DeleteRecreateMongoPartnerDB: Drop Mongo Success", MessageType.Debug);

                // An ExpandoObject carries the two route IDs in place of a PhoneModel. Because it
                // is dynamic, the constructor call and GetAllPhoneModelList below are bound at
                // runtime, against the argument's actual types.
                dynamic _GetMakeModelResponse = new System.Dynamic.ExpandoObject();
                _GetMakeModelResponse.EnterprisePartnerID = EnterprisePartnerID;
                _GetMakeModelResponse.CacheManagerID = CacheManagerID;

                // A second business object is built with the same IDs as the first.
                // makeModelResult is not used afterwards: the call is made for the side effect of
                // loading the list again.
                _blCommon = new blSelsaNor_Common(_GetMakeModelResponse.EnterprisePartnerID, _GetMakeModelResponse.CacheManagerID);
                List<PhoneModel> makeModelResult = _blCommon.GetAllPhoneModelList(_GetMakeModelResponse);

                logger.LogMessage("End Controller:CommonController, Method : DeleteRecreateMongoPartnerDB: Recreate Mongo Success", MessageType.Debug);

            }
            catch (Exception ex)
            {
                // Only the message is logged. The method returns false only if DropPartnerDB threw
                // or returned false.
                logger.LogMessage("Controller:CommonController, Method : DeleteRecreateMongoPartnerDB,Exception : " + ex.Message, MessageType.Error);
            }
            return _IsSuccess;
        }
        #endregion


        #region SendNotification

        /// <summary>
        /// This endpoint has no HmacAuthentication attribute. It forwards the untyped body to
        /// SendLocationNotification and ignores any result from that call.
        /// </summary>
        [Route("gateway/SendLocationNotification"), HttpPost]
        async public Task<dynamic> SendLocationNotification(Object obj)
        {

            try
            {

                logger.LogMessage("Controller:CommonController,Method:SendLocationNotification: Start Controller", MessageType.Info);

                var _objCommon = new blSelsaNor_Common();
                _objCommon.SendLocationNotification(obj);


                logger.LogMessage("Controller:CommonController,Method:SendLocationNotification: End Controller", MessageType.Info);
                // The HttpStatusCode.OK enum value is returned as the response body. The actual
                // HTTP status is the default 200, and Json.NET by default writes the enum as the
                // number 200.
                return System.Net.HttpStatusCode.OK;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController,Method:SendLocationNotification: exception: " + ex, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }
        #endregion
    }
}
