/*
 * Relays enterprise-dashboard, user, licence, logo and inspection-type requests to a backend
 * partner service, and for volume figures also to a transaction service. Both base URLs are read
 * from app settings on each request. Most actions serialize their body to JSON and call
 * apiGatewayHelper.GET or POST with the base URL plus a relative route of the same name. They then
 * deserialize the reply into a ResponseMessage1 envelope and return it with status 200. Every
 * action catches exceptions and still answers 200, so callers must read IsSuccess or the body, not
 * the HTTP status. Client creation, user addition and the two email actions also call
 * blSelsaNor_Warehouse for local work.
 */
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

using BussinessLayer;
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using ValviZa.oAuthProvider;

namespace ValviZa.Controllers
{
    /// <summary>
    /// Every action carries HmacAuthentication, so requests must pass that filter before any
    /// backend call is made. The only field is the logger, and all other state lives in locals of
    /// each action.
    /// </summary>
    public class WarehouseXLite_DashBoardController : ApiController
    {
        /// <summary>
        /// This is the one shared logger instance. Each action writes an Info entry on entry,
        /// another once a reply arrives, and an Error entry with only the exception message when
        /// the catch runs.
        /// </summary>
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;


        #region API Metthods DashBoard Services


        /// <summary>
        /// Method To Get Client Specific Details On Enterprise SUPER ADMIN Dashboard
        /// </summary>
        /// <created>30-Jul-2019</created>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/getEnterpriseClientData")]
        public async Task<HttpResponseMessage> getEnterpriseClientData(WarehouseXLite_EnterpriseModel obj)
        {
            // The envelope is created before the try so that the catch block always has an object
            // to fill, even when the backend call throws before anything is assigned.
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : getEnterpriseClientData", MessageType.Info);

                var resp = string.Empty;
                // The relative route is appended to this setting by plain string concatenation, so
                // the setting must end in a slash. For example, a base ending in "/" gives base +
                // "api/getEnterpriseClientData".
                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];
                var requestBody = JsonConvert.SerializeObject(obj);
                // The helper returns the backend's raw response text. The request model is passed
                // through unchanged as JSON, with no validation at this layer.
                resp = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/getEnterpriseClientData", requestBody);

                // The backend's own envelope is returned as-is, so its IsSuccess, Message, Data
                // and Error reach the caller untouched.
                data = JsonConvert.DeserializeObject<ResponseMessage1>(resp);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : getEnterpriseClientData, Response:" + resp, MessageType.Info);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : getEnterpriseClientData , Exception : " + ex.Message.ToString(), MessageType.Error);
                // Any exception from the backend call or from JSON parsing ends here. The caller
                // gets IsSuccess false and a fixed message, with Data and Error cleared, and the
                // exception text is only written to the log.
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
        }


        /// <summary>
        /// Method To Create Enterprise Client On Enterprise Admin Dashboard
        /// </summary>
        /// <created>30-Jul-2019</created>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/createEnterpriseClient")]
        public async Task<HttpResponseMessage> CreateEnterpriseClient(WarehouseXLite_EnterpriseModel obj)
        {
            // The action first relays the creation to the partner service. It then decides, from
            // the shape of the returned Data, whether to run the local user-creation step.
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : CreateEnterpriseClient", MessageType.Info);

                var resp = string.Empty;
                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];
                var requestBody = JsonConvert.SerializeObject(obj);
                // The full enterprise model, including its credential fields, is sent as the
                // request body, and the same object is later handed to the local user-creation
                // step.
                resp = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/createEnterpriseClient", requestBody);

                data = JsonConvert.DeserializeObject<ResponseMessage1>(resp);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : CreateEnterpriseClient, Response:" + resp, MessageType.Info);

                // Local user creation is considered only when the reply parsed into an envelope
                // and the backend reported success. A failed creation is passed back to the caller
                // with no local side effect.
                if (data != null && data.IsSuccess)
                {
                    DataTable dt = new DataTable();
                    // Data's string form is parsed as a JSON table. If Data is null, ToString
                    // throws, control drops into the catch, and the caller receives the generic
                    // failure envelope instead of the backend's reply.
                    dt = JsonConvert.DeserializeObject<DataTable>(data.Data.ToString());
                    // Only a table with zero rows triggers the local step. A backend reply of "[]"
                    // leads to EnterpriseClientUserCreation, while a reply with one or more rows
                    // skips it and returns the envelope unchanged.
                    if (dt != null && dt.Rows.Count == 0)
                    {
                        //Insert User Info At Time Of Enterprise Client Creation
                        blSelsaNor_Warehouse objwarehouse = new blSelsaNor_Warehouse();
                        // This receives the original request model, the same one already forwarded
                        // to the backend. Any exception it throws is caught below and replaces the
                        // backend's success envelope with the failure one.
                        objwarehouse.EnterpriseClientUserCreation(obj);
                    }
                }

                // The response is the backend's envelope. Nothing from the local user-creation
                // step is added to it.
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : CreateEnterpriseClient , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
        }
         

        /// <summary>
        /// Method To Updates Enterprise Client On Enterprise Admin Dashboard
        /// </summary>
        /// <created> 31-Jul-2019</created>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/updateEnterpriseClient")]
        public async Task<HttpResponseMessage> UpdateEnterprise(WarehouseXLite_EnterpriseModel obj)
        {
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : UpdateEnterprise", MessageType.Info);

                var resp = string.Empty;
                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];
                var requestBody = JsonConvert.SerializeObject(obj);
                // An update is a plain relay, so no local user or email step follows, unlike
                // creation.
                resp = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/updateEnterpriseClient", requestBody);

                data = JsonConvert.DeserializeObject<ResponseMessage1>(resp);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : UpdateEnterprise, Response:" + resp, MessageType.Info);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : UpdateEnterprise , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
        }


        #endregion





        #region API Methods User Creation

        //Returns All User List in Backoffice
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetAll_Users/{EnterPriseClientID}")]
        public HttpResponseMessage GetAll_Users(int EnterPriseClientID)
        {
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                // Log entries in this user region are labelled UserManagementController rather
                // than this class name, so search the logs by that label.
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : GetAll_Users", MessageType.Info);

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];


                // The client ID becomes a path segment, so client 42 is requested as base +
                // "api/GetAll_Users/42". A missing or non-numeric segment is rejected by route
                // binding before this action runs.
                var responseFromServer = apiGatewayHelper.GET(SelsaNor_PartnerServiceUrl + "api/GetAll_Users/" + EnterPriseClientID);
                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                logger.LogMessage("Selsanor-Gateway : UserManagementController ,Method : GetAll_Users, Response:" + responseFromServer, MessageType.Info);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : GetAll_Users , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
        }


        //Inserts and Update User As per ID in Backoffice
        [HttpPost]
        [HmacAuthentication]
        [Route("api/AddUpdate_Users")]
        public HttpResponseMessage AddUpdate_Users(WarehouseLite_UserModel obj)
        {
            // The user is added or updated by the backend. When the backend reports an addition,
            // this action reuses the enterprise user-creation step with a model built from the
            // user's fields.
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : AddUpdate_Users", MessageType.Info);

                var resp = string.Empty;

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                var requestBody = JsonConvert.SerializeObject(obj);


                // The whole user model, password included, is sent as JSON. The backend decides
                // between insert and update.
                resp = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/AddUpdate_Users", requestBody);
                data = JsonConvert.DeserializeObject<ResponseMessage1>(resp);

                logger.LogMessage("Selsanor-Gateway : UserManagementController ,Method : AddUpdate_Users, Response:" + data, MessageType.Info);


                // Mapping and local creation happen only after a successful backend reply. On
                // failure the envelope is returned with no local step.
                if (data != null && data.IsSuccess == true)
                {

                    WarehouseXLite_EnterpriseModel emailModel = new WarehouseXLite_EnterpriseModel();
                    blSelsaNor_Warehouse objwarehouse = new blSelsaNor_Warehouse();

                    emailModel.EnterPriseClientID = obj.EnterPriseClientID;
                    // The client-name slot is filled with the person's full name joined by one
                    // space, so FirstName "Ana" and LastName "Lee" give "Ana Lee".
                    emailModel.EnterPriseClientName = obj.FirstName + " " + obj.LastName;
                    emailModel.EmailAddress = obj.EmailAddress;
                    emailModel.Username = obj.UserName;
                    emailModel.Password = obj.Password;

                    // An addition is recognised only by the case-sensitive substring "added" in
                    // Data's text, so a reply whose Data lacks that word, such as an update, skips
                    // the local creation. A null Data would throw here and drop into the catch.
                    if (data.Data.ToString().Contains("added"))
                    {
                        // This receives the mapped model, not the user model, so only the ID,
                        // name, email, username and password fields set above are filled.
                        objwarehouse.EnterpriseClientUserCreation(emailModel);
                    }


                }

                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : AddUpdate_Users , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
        }


        // Update User Account Password//

        [HttpPost]
        [HmacAuthentication]
        [Route("api/update-user-password")]
        public HttpResponseMessage UpdateUserPassword(WarehouseLite_UserModel obj)
        {
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : UpdateUserPassword", MessageType.Info);

                var resp = string.Empty;

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                var requestBody = JsonConvert.SerializeObject(obj);


                // This is a pure relay of the user model to the backend's password route, with no
                // local step. The backend envelope is returned unchanged.
                resp = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/update-user-password", requestBody);
                data = JsonConvert.DeserializeObject<ResponseMessage1>(resp);

                logger.LogMessage("Selsanor-Gateway : UserManagementController ,Method : UpdateUserPassword, Response:" + data, MessageType.Info);


                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : AddUpdate_Users , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
        }


        #endregion



        #region API Methods License Management


        //Returns Enterprise list in Backoffice
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetEnterpriseClientLicence/{EnterPriseClientID}")]
        public HttpResponseMessage GetEnterpriseClientLicence(int EnterPriseClientID)
        {
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GetEnterpriseClientLicence", MessageType.Info);

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                // The client ID is appended as a path segment, as in GetAll_Users: client 7
                // becomes base + "api/GetEnterpriseClientLicence/7".
                var responseFromServer = apiGatewayHelper.GET(SelsaNor_PartnerServiceUrl + "api/GetEnterpriseClientLicence/" + EnterPriseClientID);
                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterpriseClientLicence, Response:" + responseFromServer, MessageType.Info);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : GetAll_Users , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
        }


        //Inserts and Update    Enterprise License As per ID in Backoffice
        [HttpPost]
        [HmacAuthentication]
        [Route("api/CreateUpdateEnterPriseClientLicence")]
        public HttpResponseMessage CreateEnterPriseClientLicence(WarehouseXLite_LicenseManagement obj)
        {
            // One route serves both create and update, because the action posts to the backend's
            // CreateUpdate route and leaves the choice to the backend.
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : CreateEnterPriseClientLicence", MessageType.Info);

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                var requestBody = JsonConvert.SerializeObject(obj);

                // The licence model is sent unchanged, and the backend's envelope is passed back
                // as-is.
                var responseFromServer = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/CreateUpdateEnterPriseClientLicence", requestBody);
                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : CreateEnterPriseClientLicence, Response:" + data, MessageType.Info);

                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : CreateEnterPriseClientLicence , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
        }


        //Returns License Type in Backoffice
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetEnterPriseClientLicenceType")]
        public HttpResponseMessage GetEnterPriseClientLicenceType()
        {
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GetEnterPriseClientLicenceType", MessageType.Info);

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                // This lookup takes no parameters, so every caller receives the same backend list
                // of licence types.
                var responseFromServer = apiGatewayHelper.GET(SelsaNor_PartnerServiceUrl + "api/GetEnterPriseClientLicenceType");
                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterPriseClientLicenceType, Response:" + responseFromServer, MessageType.Info);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : GetEnterPriseClientLicenceType , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
        }

        //Returns License Category in Backoffice
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetEnterPriseClientLicenceCategory")]
        public HttpResponseMessage GetEnterPriseClientLicenceCategory()
        {
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GetEnterPriseClientLicenceCategory", MessageType.Info);

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                // This is a parameterless lookup, like the licence-type list, returning the
                // backend's category list inside its envelope.
                var responseFromServer = apiGatewayHelper.GET(SelsaNor_PartnerServiceUrl + "api/GetEnterPriseClientLicenceCategory");
                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterPriseClientLicenceCategory, Response:" + responseFromServer, MessageType.Info);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : GetEnterPriseClientLicenceCategory , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
        }


        #endregion






        #region API Methods Logo Management


        //Returns Enterprise Client Logo
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetEnterpriseClientLogo")]
        public HttpResponseMessage GetEnterpriseClientLogo()
        {
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GetEnterpriseClientLogo", MessageType.Info);

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                // No client ID is sent here, so which logo comes back is decided entirely by the
                // backend for this request.
                var responseFromServer = apiGatewayHelper.GET(SelsaNor_PartnerServiceUrl + "api/GetEnterpriseClientLogo" );
                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterpriseClientLogo, Response:" + responseFromServer, MessageType.Info);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : GetEnterpriseClientLogo , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
        }


        //Inserts and Update    Enterprise Logo As per ID in Backoffice
        [HttpPost]
        [HmacAuthentication]
        [Route("api/CreateEnterPriseClientLogo")]
        public HttpResponseMessage CreateEnterPriseClientLogo(WarehouseXLite_LogoManagement obj)
        {
            // The logo model is posted to the backend's create route. Its log entries carry the
            // CreateEnterPriseClientLicence label, so search by that label.
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : CreateEnterPriseClientLicence", MessageType.Info);

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                var requestBody = JsonConvert.SerializeObject(obj);

                var responseFromServer = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/CreateEnterPriseClientLogo", requestBody);
                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : CreateEnterPriseClientLicence, Response:" + data, MessageType.Info);

                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : CreateEnterPriseClientLicence , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
        }

        #endregion



        #region API Methods Functionality Management


        //Get Inspection Type
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GETEnterPriseClientInspectionType")]
        public HttpResponseMessage GETEnterPriseClientInspectionType()
        {
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GETEnterPriseClientInspectionType", MessageType.Info);

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                // This is a parameterless lookup of inspection types, relayed and returned inside
                // the backend's envelope.
                var responseFromServer = apiGatewayHelper.GET(SelsaNor_PartnerServiceUrl + "api/GETEnterPriseClientInspectionType");
                data = JsonConvert.DeserializeObject<ResponseMessage1>(responseFromServer);

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GETEnterPriseClientInspectionType, Response:" + responseFromServer, MessageType.Info);
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Selsanor-Gateway : UserManagementController , Method : GETEnterPriseClientInspectionType , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);

            }
        }


        #endregion



        #region API Methods Dashboard Version 1.0.5



        //Returns Enterprise Client Volume Consume As per ID in EnterpriseAdmin DashBoard
        [HttpPost]
        [HmacAuthentication]
        [Route("api/GetEnterpriseClientVolumeConsumeStatus")]
        public HttpResponseMessage GetEnterpriseClientVolumeConsumeStatus(WarehouseLite_VolumeConsume obj)
        {
            // Two backend calls feed this action. The partner service returns user-detail records
            // for the client, and the transaction service supplies the consumed volume for the
            // first record. The envelope is built here rather than taken from either service.
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GetEnterpriseClientVolumeConsumeStatus", MessageType.Info);



                var resp = string.Empty;

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                var SelsaNor_TransactionServiceUrl = ConfigurationManager.AppSettings["SelsaNor_TransactionServiceUrl"];


                // The request model is serialized once and sent to the partner service's
                // user-details route.
                var requestBodyUserID = JsonConvert.SerializeObject(obj);


                resp = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/GetEnterpriseClientUserDetails", requestBodyUserID);
                // The partner reply is read as a list of records of the same type as the request.
                // Only the first element is used below.
                List<WarehouseLite_VolumeConsume> obj1 = JsonConvert.DeserializeObject<List<WarehouseLite_VolumeConsume>>(resp);


                if (obj1 != null)
                {
                    if (obj1.Count > 0)
                    {
                        // The transaction service is called only when the first record has a
                        // non-empty UserIds. Otherwise the record is returned with whatever
                        // VolumeConsumed the partner service gave.
                        if (!string.IsNullOrEmpty(obj1[0].UserIds))
                        {
                            // The partner record itself, including its UserIds, becomes the body
                            // of the transaction-service request.
                            var requestBodyConsumed = JsonConvert.SerializeObject(obj1[0]);

                            resp = apiGatewayHelper.POST(SelsaNor_TransactionServiceUrl + "api/GetEnterpriseClientVolumeConsumeStatus", requestBodyConsumed);
                            WarehouseLite_VolumeConsume obj2 = JsonConvert.DeserializeObject<WarehouseLite_VolumeConsume>(resp);
                            // The consumed volume from the transaction service overwrites the
                            // partner value whatever its size. If that reply parses to null, this
                            // line throws and the caller gets the generic failure envelope.
                            obj1[0].VolumeConsumed = obj2.VolumeConsumed;

                        }


                        logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterpriseClientVolumeConsumeStatus, Response:" + obj1, MessageType.Info);

                        // Success returns a single record in Data, not the list, so callers of
                        // this route read an object rather than an array.
                        data.IsSuccess = true;
                        data.Message = "Success GetEnterpriseClientVolumeConsumeStatus";
                        data.Data = obj1[0];
                        data.Error = null;
                        return Request.CreateResponse(HttpStatusCode.OK, data);
                    }
                    else
                    {
                        // An empty list gets the same warning envelope as a null list below, with
                        // IsSuccess false.
                        logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterpriseClientVolumeConsumeStatus, Response:" + obj1, MessageType.Info);
                        data.IsSuccess = false;
                        data.Message = "Warning: No Record found";
                        data.Data = null;
                        data.Error = null;
                        return Request.CreateResponse(HttpStatusCode.OK, data);
                    }

                }
                else
                {
                    // A null parse of the partner reply also ends here. This keeps the two "no
                    // record" cases indistinguishable to the caller.
                    logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterpriseClientVolumeConsumeStatus, Response:" + obj1, MessageType.Info);
                    data.IsSuccess = false;
                    data.Message = "Warning: No Record found";
                    data.Data = null;
                    data.Error = null;
                    return Request.CreateResponse(HttpStatusCode.OK, data);
                }
            }
            catch (Exception ex)
            {

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GetEnterpriseClientVolumeConsumeStatus , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
        }

        //Returns Enterprise Volume Consume Report As per ID in EnterpriseAdmin DashBoard And Licensekey
        [HttpPost]
        [HmacAuthentication]
        [Route("api/GetEnterpriseVolumeConsumeReport")]
        public HttpResponseMessage GetEnterpriseVolumeConsumeReport(WarehouseLite_EnterpriseReport obj)
        {
            // The partner service supplies the report rows, and each row that has UserIds gets its
            // consumed volume from a separate transaction-service call.
            ResponseMessage1 data = new ResponseMessage1();
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GetEnterpriseVolumeConsumeReport", MessageType.Info);


                var resp = string.Empty;

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                var SelsaNor_TransactionServiceUrl = ConfigurationManager.AppSettings["SelsaNor_TransactionServiceUrl"];


                var requestBodyUserID = JsonConvert.SerializeObject(obj);


                // The report filter model goes to the partner service's report route, which
                // returns the rows as a list.
                resp = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/GetEnterpriseVolumeConsumeReport", requestBodyUserID);
                List<WarehouseLite_VolumeConsume> obj1 = JsonConvert.DeserializeObject<List<WarehouseLite_VolumeConsume>>(resp);


                if (obj1 != null)
                {
                    // The calls run one after another, one per row with a non-empty UserIds, so a
                    // report of 20 such rows makes 20 sequential transaction-service requests.
                    foreach (var w in obj1)
                    {
                        if (!string.IsNullOrEmpty(w.UserIds))
                        {
                            // Each row is sent as its own request body, so the transaction service
                            // sees that row's UserIds and fields.
                            var requestBodyConsumed = JsonConvert.SerializeObject(w);

                            resp = apiGatewayHelper.POST(SelsaNor_TransactionServiceUrl + "api/GetEnterpriseClientVolumeConsumeStatus", requestBodyConsumed);
                            WarehouseLite_VolumeConsume obj2 = JsonConvert.DeserializeObject<WarehouseLite_VolumeConsume>(resp);

                            if (obj2 != null)
                            {
                                // Only a positive value replaces the row's VolumeConsumed. A null
                                // reply or a value of 0 leaves the partner value, so a partner 5
                                // with a transaction 0 stays 5. A negative reply is ignored too.
                                if (obj2.VolumeConsumed > 0)
                                {
                                    w.VolumeConsumed = obj2.VolumeConsumed;
                                }
                            }

                        }
                    }

                    logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterpriseVolumeConsumeReport, Response:" + obj1, MessageType.Info);
                    data.IsSuccess = true;
                    data.Message = "Success GetEnterpriseVolumeConsumeReport";
                    // The whole list is returned, and an empty list also counts as success: the
                    // partner reply "[]" gives IsSuccess true with an empty Data. Only a null
                    // parse yields the warning.
                    data.Data = obj1;
                    data.Error = null;
                    return Request.CreateResponse(HttpStatusCode.OK, data);
                }
                else
                {
                    // This branch is reached only when the partner reply parses to null, for
                    // example when it is the JSON literal null.
                    logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterpriseVolumeConsumeReport, Response:" + obj1, MessageType.Info);
                    data.IsSuccess = false;
                    data.Message = "Warning: No Record found";
                    data.Data = null;
                    data.Error = null;
                    return Request.CreateResponse(HttpStatusCode.OK, data);
                }
            }
            catch (Exception ex)
            {

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController, Method : GetEnterpriseVolumeConsumeReport , Exception : " + ex.Message.ToString(), MessageType.Error);
                data.IsSuccess = false;
                data.Message = "Something went wrong.Please try again later";
                data.Data = null;
                data.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, data);
            }
        }

        //Returns Enterprise Client Status As per ID in Client Portal Login
        [HttpPost]
        [HmacAuthentication]
        [Route("api/GetEnterpriseClientStatus")]
        public HttpResponseMessage GetEnterpriseClientStatus(WarehouseLite_VolumeConsume obj)
        {
            // Unlike the other actions, this one returns no envelope. The body is a bare record, a
            // warning string, or an empty string, all with status 200. Its log entries use the
            // GetEnterpriseClientVolumeConsumeStatus label.
            try
            {
                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GetEnterpriseClientVolumeConsumeStatus", MessageType.Info);



                var resp = string.Empty;

                var SelsaNor_PartnerServiceUrl = ConfigurationManager.AppSettings["SelsaNor_PartnerServiceUrl"];

                var SelsaNor_TransactionServiceUrl = ConfigurationManager.AppSettings["SelsaNor_TransactionServiceUrl"];


                var requestBodyUserID = JsonConvert.SerializeObject(obj);


                // The same user-details route as the volume-status action is used, so the two
                // actions start from the same partner records.
                resp = apiGatewayHelper.POST(SelsaNor_PartnerServiceUrl + "api/GetEnterpriseClientUserDetails", requestBodyUserID);
                List<WarehouseLite_VolumeConsume> obj1 = JsonConvert.DeserializeObject<List<WarehouseLite_VolumeConsume>>(resp);


                // A null list, an empty list and a first record without UserIds all fall through
                // to the warning string. The volume-status action, by contrast, still returns the
                // record when UserIds is empty.
                if (obj1 != null && obj1.Count > 0 && !string.IsNullOrEmpty(obj1[0].UserIds))
                {
                    var requestBodyConsumed = JsonConvert.SerializeObject(obj1[0]);

                    resp = apiGatewayHelper.POST(SelsaNor_TransactionServiceUrl + "api/GetEnterpriseClientVolumeConsumeStatus", requestBodyConsumed);
                    // A null transaction reply is tolerated here: the check below skips it and the
                    // partner value stays.
                    WarehouseLite_VolumeConsume obj2 = JsonConvert.DeserializeObject<WarehouseLite_VolumeConsume>(resp);

                    if (obj2 != null)
                    {
                        // The test is ">= 0", so a consumed value of 0 does overwrite here, unlike
                        // the report action. Only a negative value keeps the partner figure.
                        if (obj2.VolumeConsumed >= 0)
                        {
                            obj1[0].VolumeConsumed = obj2.VolumeConsumed;
                        }

                    }


                    logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterpriseClientVolumeConsumeStatus, Response:" + obj1, MessageType.Info);
                    // The first record is returned directly as the body, not wrapped in
                    // ResponseMessage1.
                    return Request.CreateResponse(HttpStatusCode.OK, obj1[0]);


                }

                
                    logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController ,Method : GetEnterpriseClientVolumeConsumeStatus, Response:" + obj1, MessageType.Info);
                    // The caller gets a JSON string instead of a record, so it must tell the two
                    // body shapes apart.
                    return Request.CreateResponse(HttpStatusCode.OK, "Warning: No Record found");
                
            }
            catch (Exception ex)
            {

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : GetEnterpriseClientVolumeConsumeStatus , Exception : " + ex.Message.ToString(), MessageType.Error);
                // On any exception the body is an empty string, still with status 200.
                return Request.CreateResponse(HttpStatusCode.OK, string.Empty);
            }
        }


        //Sends Email To EnterpriseAdmin on Partial Consumtion as required
        [HttpPost]
        [HmacAuthentication]
        [Route("api/EnterpriseClientEmailSendLicencePartialConsumed")]
        public HttpResponseMessage EnterpriseClientEmailSendLicenceConsumed(WarehouseLite_VolumeConsume_EmailModel obj)
        {
            // No backend HTTP call is made here; the business layer does the work directly. The
            // public route name says PartialConsumed while the action and business method names do
            // not.
            try
            {
                logger.LogMessage("SelsaNor-Gateway : WarehouseXLite_DashBoardController , Method : EnterpriseClientEmailSendLicencePartialConsumed", MessageType.Info);


                blSelsaNor_Warehouse objWarehouse = new blSelsaNor_Warehouse();

                // The model is handed over unchanged. Whether and how an email goes out is decided
                // inside the business layer.
                objWarehouse.EnterpriseClientEmailSendLicenceConsumed(obj);

                // "Email Sent" only means the business call returned without throwing. Any
                // exception gives an empty-string body with status 200 instead.
                return Request.CreateResponse(HttpStatusCode.OK, "Email Sent");
            }
            catch (Exception ex)
            {

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : EnterpriseClientEmailSendLicencePartialConsumed , Exception : " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.OK, string.Empty);
            }
        }

        //Sends Email To EnterpriseAdmin On Full  Consumtion of License as required
        [HttpPost]
        [HmacAuthentication]
        [Route("api/EnterpriseClientEmailSendLicenceFullConsumed")]
        public HttpResponseMessage EnterpriseClientEmailSendLicenceFullConsumed(WarehouseLite_VolumeConsume_EmailModel obj)
        {
            // This mirrors the partial-consumption action but calls the full-consumption email
            // method, with the same response behaviour.
            try
            {
                logger.LogMessage("SelsaNor-Gateway : WarehouseXLite_DashBoardController , Method : EnterpriseClientEmailSendLicenceFullConsumed", MessageType.Info);


                blSelsaNor_Warehouse objWarehouse = new blSelsaNor_Warehouse();

                // The full-consumption mail is sent by a separate business method, so the two
                // email routes cannot be swapped by changing the model alone.
                objWarehouse.EnterpriseClientEmailSendFullLicenceConsumed(obj);

                // As with the partial route, this text is returned whenever the business call
                // completes, and an exception yields an empty string.
                return Request.CreateResponse(HttpStatusCode.OK, "Email Sent");
            }
            catch (Exception ex)
            {

                logger.LogMessage("Selsanor-Gateway : WarehouseXLite_DashBoardController , Method : EnterpriseClientEmailSendLicenceFullConsumed , Exception : " + ex.Message.ToString(), MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.OK, string.Empty);
            }
        }

        #endregion



    }
}
