/*
 * An ASP.NET Web API controller that exposes support-tool endpoints. Each action builds a fresh
 * business-layer object per call, calls one method that returns a JSON string, and hands the
 * result back in one of four forms: parsed into ResponseMessage1, parsed into a generic object,
 * parsed into a list of PhoneModel, or returned unparsed. Any exception is caught, and the caller
 * gets a bare 500 response. Only the enterprise, store, partner and user actions carry
 * HmacAuthentication. The two test-group actions merge two business-layer results into one
 * DiagnosticTestGroupsModel.
 */
using BussinessLayer.Channels;
using ValviZa.Models;
using CellDe_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public class SupportToolController : ApiController
    {
        /// <summary>
        /// Points to the shared SingleInstance logger. The logged actions write a Start entry
        /// before calling the business layer, an End entry after parsing, and the exception message
        /// on failure.
        /// </summary>
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;
        /// <summary>
        /// Begins as an empty ResponseMessage1. GetEnterprise, GetStore, GetPartner, GetUser,
        /// updateCellDeGroups and updateWarehouseGroups overwrite it before returning it, so each
        /// of those returns the value it just parsed, not an earlier one.
        /// </summary>
        ResponseMessage1 _responseMessage = new ResponseMessage1();




        /// <summary>
        /// Fetches the enterprise data as a JSON string and parses it into ResponseMessage1, which
        /// Web API then serializes back to the client. If the string is not valid JSON for that
        /// shape, JsonConvert throws and the client receives a 500 instead.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("api/support-tool/get-enterprise")]
        public async Task<object> GetEnterprise()
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : GetEnterprise", MessageType.LOG);
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.GetEnterprise();
                // A null string makes DeserializeObject throw an ArgumentNullException, which the
                // catch below turns into a 500.
                _responseMessage = JsonConvert.DeserializeObject<ResponseMessage1>(str);


                logger.LogMessage("End SupportToolController : DeviceController , Method : GetEnterprise", MessageType.INFO);
                return _responseMessage;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : GetEnterprise, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                // Only the status code reaches the client. The exception message is written to the
                // log and not sent in the response body.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The request body is bound as a plain object and forwarded to the business layer without
        /// any checks. The returned JSON is parsed into a generic object rather than returned as a
        /// string.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/support-tool/add-enterprise")]
        public async Task<object> AddEnterprise(object obj)
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : AddEnterprise", MessageType.LOG);
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                var objResult = objService.AddEnterprise(obj);
                // Parsing into object produces a Json.NET token tree. The client therefore
                // receives the business layer's JSON structure directly, not a quoted string
                // holding JSON text.
                var newResult = JsonConvert.DeserializeObject<object>(objResult);
                logger.LogMessage("End SupportToolController : SupportToolController , Method : AddEnterprise", MessageType.INFO);
                return newResult;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : AddEnterprise, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Follows the same steps as GetEnterprise, but reads store data from the business layer.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("api/support-tool/get-store")]
        public async Task<object> GetStore()
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : GetStore", MessageType.LOG);
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.GetStore();
                _responseMessage = JsonConvert.DeserializeObject<ResponseMessage1>(str);


                logger.LogMessage("End SupportToolController : SupportToolController , Method : GetStore", MessageType.INFO);
                return _responseMessage;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : GetStore, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Follows the same pass-through pattern as AddEnterprise. The body goes to AddStore
        /// unchanged, and the reply is parsed into a generic object.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/support-tool/add-store")]
        public async Task<object> AddStore(object obj)
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : AddStore", MessageType.LOG);
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                var objResult = objService.AddStore(obj);
                var newResult = JsonConvert.DeserializeObject<object>(objResult);
                logger.LogMessage("End SupportToolController : SupportToolController , Method : AddStore", MessageType.INFO);
                return newResult;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : AddStore, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Follows the same steps as GetEnterprise, reading partner data into ResponseMessage1.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("api/support-tool/get-partner")]
        public async Task<object> GetPartner()
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : GetPartner", MessageType.LOG);
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.GetPartner();
                _responseMessage = JsonConvert.DeserializeObject<ResponseMessage1>(str);


                logger.LogMessage("End SupportToolController : SupportToolController , Method : GetPartner", MessageType.INFO);
                return _responseMessage;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : GetPartner, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Follows the same steps as GetEnterprise, reading user data into ResponseMessage1.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("api/support-tool/get-user")]
        public async Task<object> GetUser()
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : GetUser", MessageType.LOG);
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.GetUser();
                _responseMessage = JsonConvert.DeserializeObject<ResponseMessage1>(str);


                logger.LogMessage("End SupportToolController : SupportToolController , Method : GetUser", MessageType.INFO);
                return _responseMessage;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : GetUser, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// Makes two business-layer calls and combines them. It fetches test groups by
        /// EnterprisePartnerID and mCheck tests by SubscriberProductID. A null body makes the
        /// property access throw, which yields a 500.
        /// </summary>
        [HttpPost]
        [Route("api/support-tool/cellde-testgroup")]
        public async Task<object> CellDeTestGroups(EnterpriseWarehouseSubscriberModel obj)
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : CellDeTestGroups", MessageType.LOG);
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.CellDeTestGroups(obj.EnterprisePartnerID);
                string str1 = objService.mCheckTests(obj.SubscriberProductID);
                DiagnosticTestGroupsModel getResults = new DiagnosticTestGroupsModel();
                // Only the Data part of the first result is kept. If the string parses to null,
                // for example the literal null, reading Data throws and the caller gets a 500.
                ResponseMessage1 AllTestGroup = JsonConvert.DeserializeObject<ResponseMessage1>(str);


                getResults.CelldeTestGroup = AllTestGroup.Data;
                // The second result is stored as the raw string from mCheckTests, with no parsing.
                getResults.mCheckTestGroup = str1;
                logger.LogMessage("End SupportToolController : SupportToolController , Method : CellDeTestGroups", MessageType.LOG);
                return getResults;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : CellDeTestGroups, Exception : " + ex.Message.ToString(), MessageType.LOG);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Forwards the body unchanged to updateCellDeGroups and returns the reply parsed into
        /// ResponseMessage1, which also replaces the shared field.
        /// </summary>
        [HttpPost]
        [Route("api/updateCellDeGroups")]
        public async Task<object> updateCellDeGroups(object obj)
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : updateCellDeGroups", MessageType.LOG);
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.updateCellDeGroups(obj);
                _responseMessage = JsonConvert.DeserializeObject<ResponseMessage1>(str);


                logger.LogMessage("End SupportToolController : SupportToolController , Method : updateCellDeGroups", MessageType.INFO);
                return _responseMessage;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : updateCellDeGroups, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Gets the phone model list from blCellDe_Common instead of the support-tool class. The
        /// returned string must be a JSON array. Any other JSON makes deserialization into
        /// List&lt;PhoneModel&gt; throw, giving a 500.
        /// </summary>
        [HttpPost]
        [Route("api/support-tool/phone-model-list")]
        public async Task<object> PhoneModelList(object obj)
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : PhoneModelList", MessageType.LOG);
                HttpRequestHeaders hrh = this.Request.Headers;
                blCellDe_Common objService = new blCellDe_Common();
                string str = objService.getPhoneModelList();
                List<PhoneModel> oList = JsonConvert.DeserializeObject<List<PhoneModel>>(str);
                logger.LogMessage("End SupportToolController : SupportToolController , Method : PhoneModelList", MessageType.INFO);
                return oList;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : PhoneModelList, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Forwards the body to GetModelDetailsforPrice and parses the reply into a local
        /// ResponseMessage1. The shared field is left untouched.
        /// </summary>
        [HttpPost]
        [Route("api/getmodeldetailsforprice")]
        public async Task<object> GetModelDetailsforPrice(object obj)
        {
            try
            {
                logger.LogMessage("Start SupportToolController : SupportToolController , Method : GetModelDetailsforPrice", MessageType.LOG);
                HttpRequestHeaders hrh = this.Request.Headers;
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.GetModelDetailsforPrice(obj);
                ResponseMessage1 objResult = JsonConvert.DeserializeObject<ResponseMessage1>(str);
                logger.LogMessage("End SupportToolController : SupportToolController , Method : GetModelDetailsforPrice", MessageType.INFO);
                return objResult;
            }
            catch (Exception ex)
            {
                logger.LogMessage("SupportToolController : SupportToolController , Method : GetModelDetailsforPrice, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns the business-layer string without parsing it and writes no log entries. With the
        /// JSON formatter, the client receives it as a single string value.
        /// </summary>
        [HttpGet]
        [Route("api/getdevicemodel")]
        public async Task<object> GetDeviceModel(object obj)
        {
            try
            {
                HttpRequestHeaders hrh = this.Request.Headers;
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string objResult = objService.GetDeviceModel(obj);
                return objResult;
            }
            catch (Exception)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Forwards the body to SaveUpdateModelAlias and parses the reply into ResponseMessage1.
        /// Unlike the earlier actions, it writes no log entries.
        /// </summary>
        [HttpPost]
        [Route("api/SaveUpdateModelAlias")]
        public async Task<object> SaveUpdateModelAlias(object obj)
        {
            try
            {
                HttpRequestHeaders hrh = this.Request.Headers;
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.SaveUpdateModelAlias(obj);
                ResponseMessage1 objResult = JsonConvert.DeserializeObject<ResponseMessage1>(str);
                return objResult;
            }
            catch (Exception)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Listed under the gateway route prefix. The body goes to InsertPhoneDetails, and the
        /// returned string is sent back unparsed.
        /// </summary>
        [HttpPost]
        [Route("gateway/InsertPhoneDetails")]
        public async Task<object> InsertPhoneDetails(object obj)
        {
            try
            {
                HttpRequestHeaders hrh = this.Request.Headers;
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string objResult = objService.InsertPhoneDetails(obj);
                return objResult;
            }
            catch (Exception)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Takes no input and returns the storage capacity string from the business layer unparsed.
        /// Failures produce a bare 500 with nothing logged.
        /// </summary>
        [HttpGet]
        [Route("gateway/GetStorageCapacity")]
        public async Task<object> GetStorageCapacity()
        {
            try
            {
                HttpRequestHeaders hrh = this.Request.Headers;
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string objResult = objService.GetStorageCapacity();
                return objResult;
            }
            catch (Exception)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// Follows the same merge as CellDeTestGroups, but the first lookup is keyed by WarehouseID
        /// instead of EnterprisePartnerID. The mCheck lookup still uses SubscriberProductID, and
        /// this action writes no log entries.
        /// </summary>
        [HttpPost]
        [Route("api/support-tool/warehouse-testgroup")]
        public async Task<object> WarehouseTestGroups(EnterpriseWarehouseSubscriberModel obj)
        {
            try
            {
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.WarehouseTestGroups(obj.WarehouseID);
                string str1 = objService.mCheckTests(obj.SubscriberProductID);
                DiagnosticTestGroupsModel getResults = new DiagnosticTestGroupsModel();
                ResponseMessage1 AllTestGroup = JsonConvert.DeserializeObject<ResponseMessage1>(str);


                // As in CellDeTestGroups, a null parse result makes reading Data throw, so the
                // response becomes a 500.
                getResults.CelldeTestGroup = AllTestGroup.Data;
                getResults.mCheckTestGroup = str1;
                return getResults;
            }
            catch (Exception)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        [Route("api/updateWarehouseGroups")]
        public async Task<object> updateWarehouseGroups(object obj)
        {
            try
            {
                blCellDe_SupportTool objService = new blCellDe_SupportTool();
                string str = objService.updateWarehouseGroups(obj);
                // The assignment expression both stores the parsed ResponseMessage1 in the shared
                // field and returns that same value in one step.
                return _responseMessage = JsonConvert.DeserializeObject<ResponseMessage1>(str);
            }
            catch (Exception)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
