/*
 * Exposes warehouse-app HTTP endpoints that forward each request to a business-layer object and
 * return its JSON reply as a Warehouse_xResponseMessage. Most actions follow one path: serialize
 * the bound body to JSON, call a per-request blSelsaNor_Warehouse (or EndUserTradePrice) method,
 * log the returned text, then deserialize it into the response envelope. Where a try/catch wraps
 * that path, failures come back as an envelope with IsSuccess false and a generic message, still
 * with HTTP 200. GetAllPartners can answer from a local Partners.json instead of the business
 * layer. The two download actions copy a bundled file under a unique name and stream that copy
 * back.
 */
using BussinessLayer;
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using FileLogger;
using Ionic.Zip;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public partial class Warehouse_xController : ApiController
    {
        /// <summary>
        /// Binds the body to CommonBulkOrderDetailModel and re-serializes it, so only the model's
        /// own properties reach the business layer; unknown JSON fields are dropped during binding.
        /// Nothing here is wrapped in try/catch, so an exception from the business call or from
        /// deserializing goes to Web API's own error handling instead of the IsSuccess=false
        /// envelope that most other actions return.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/getOrderDetailsFromIMEIOrOrderDetailID")]
        /****************** Method used by warehouse to check order details from IMEI or order detail ID ******************/
        public async Task<object> getOrderDetailsFromIMEIOrOrderDetailID(CommonBulkOrderDetailModel obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : getOrderDetailsFromIMEIOrOrderDetailID", MessageType.Information);
            // The JSON string is the only thing the business method receives, so its property
            // names are the contract between this gateway and blSelsaNor_Warehouse.
            string reqJson = JsonConvert.SerializeObject(obj);
            BussinessLayer.Channels.blSelsaNor_Warehouse p = new BussinessLayer.Channels.blSelsaNor_Warehouse();
            // The business layer returns raw JSON text rather than an object, which is why every
            // action logs it and deserializes it afterwards.
            string response = p.getOrderDetailsFromIMEIOrOrderDetailID(reqJson);
            logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : getOrderDetailsFromIMEIOrOrderDetailID, Response:" + response, MessageType.Information);
            // If response is an empty string, Newtonsoft returns null and the action sends back an
            // empty body with status 200. If response is null, DeserializeObject throws, and with
            // no catch here that becomes a server error.
            Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
            return result;
        }

        /// <summary>
        /// Takes the body as object, which the JSON formatter binds as a JObject, so every field
        /// the client sent survives re-serialization unchanged. Unlike most sibling actions, it
        /// normalizes an empty business reply before deserializing it.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetQuoteInspectPrice")]
        /****************** Method used by warehouse to check Qoute inspect price ******************/
        public async Task<object> GetQuoteInspectPrice(object obj)
        {

            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetQuoteInspectPrice", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.GetQuoteInspectPrice(reqJson);
                // An empty string is turned into null on purpose. DeserializeObject returns null
                // for "" but throws ArgumentNullException for null, so an empty reply goes to the
                // catch block. Trace: "" becomes null, the call throws, and the client gets
                // IsSuccess false with the generic message instead of an empty body.
                if (String.IsNullOrEmpty(response))
                {
                    response = null;
                }
                // The log line comes before deserialization, so a reply that fails to parse is
                // still recorded in full.
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetQuoteInspectPrice, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;
            }

            catch (Exception ex)
            {
                // The failure envelope has the same type as a success, and the action still
                // answers with HTTP 200, so clients have to read IsSuccess to detect a failure.
                // Only ex.Message is logged; the stack trace is not kept.
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetQuoteInspectPrice , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }


        }


        /// <summary>
        /// Returns the vendor lookup reply as-is. An empty business reply is not turned into null
        /// here, so it deserializes to null and the client gets an empty 200 body rather than the
        /// failure envelope that GetQuoteInspectPrice would return.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/getPhoneVendorDetail")]
        /****************** Method used by warehouse to check phone vendor detail ******************/
        public async Task<object> getPhoneVendorDetail(object obj)
        {

            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : getPhoneVendorDetail", MessageType.Information);
            // Serialization happens before the try block, so an exception while serializing the
            // bound object is not turned into the failure envelope.
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.getPhoneVendorDetail(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : getPhoneVendorDetail, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;


            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : getPhoneVendorDetail , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// Same forward, log and deserialize pattern. Because the body is untyped, the gateway
        /// checks no fields at all; which properties are required is decided entirely inside
        /// blSelsaNor_Warehouse.getWarehouseAdminID.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/getWarehouseAdminID")]
        /****************** Method used by warehouse to check warehouse adminID ******************/
        public async Task<object> getWarehouseAdminID(object obj)
        {

            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : getWarehouseAdminID", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.getWarehouseAdminID(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : getWarehouseAdminID, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;
            }
            catch (Exception ex)
            {
                // Status stays 200 on this path too, and Data and Error are set to null explicitly
                // so the serialized envelope carries no leftover payload.
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : getWarehouseAdminID , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;


            }



        }

        /// <summary>
        /// The public route (getWarehouseDetailForWarehouse_x) differs from the method name, while
        /// the log lines use getWarehouseDetail. Search logs by the method name, not by the URL.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/getWarehouseDetailForWarehouse_x")]
        /****************** Method used by warehouse to check warehouse detail ***************/
        public async Task<object> getWarehouseDetail(object obj)
        {

            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : getWarehouseDetail", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.getWarehouseDetail(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : getWarehouseDetail, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;


            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : getWarehouseDetail , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// This route sits under the gateway/ prefix rather than api/ like the other actions, so
        /// clients and any proxy rules must use that prefix to reach it.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/WarehouseProcessLogs")]
        /****************** Method used by warehouse to check process logs ******************/
        public async Task<object> WarehouseProcessLogs(object obj)
        {

            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : WarehouseProcessLogs", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                // The full reply text is written to the log at Information level, so a large
                // process-log payload makes large log entries.
                string response = p.WarehouseProcessLogs(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : WarehouseProcessLogs, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;


            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : WarehouseProcessLogs , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// The route and log label carry the _X suffix, but the call goes to the business method
        /// getOrderDetailStatus. Renaming either side has to keep that mapping.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/getOrderDetailStatusWarehouse_X")]
        /****************** Method used by warehouse to check order details status ******************/
        public async Task<object> getOrderDetailStatusWarehouse_X(object obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : getOrderDetailStatusWarehouse_X", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.getOrderDetailStatus(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : getOrderDetailStatusWarehouse_X, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;


            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : getOrderDetailStatusWarehouse_X , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// Forwards the untyped body to the enterprise lookup and wraps the reply. Exceptions
        /// raised inside the business call or by a reply that is not valid JSON both end in the
        /// generic failure envelope.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/CheckUserFromWhichEnterprise")]
        /****************** Method used by warehouse to check user for which enterprise ******************/
        public async Task<object> CheckUserFromWhichEnterprise(object obj)
        {

            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : CheckUserFromWhichEnterprise", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {

                // A new business object is created for each request, so no business-layer instance
                // or its state is shared between calls to this controller.
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.CheckUserFromWhichEnterprise(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : CheckUserFromWhichEnterprise, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;
            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : CheckUserFromWhichEnterprise , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// Answers from a local Partners.json when that file exists and falls back to the business
        /// layer only when it does not. Deleting or adding the file switches the data source
        /// without any code change.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetAllPartners")]
        /****************** Method used by warehouse to get all partners ******************/
        public async Task<object> GetAllPartners(object obj)
        {

            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetAllPartners", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                // The relative name is resolved against the process's current directory, not
                // through MapPath as the download actions do, so which file is found depends on
                // how the host starts the process.
                var file = System.IO.File.Exists("Partners.json");
                string strJsonData = "";

                if (file == true)
                {
                    // The file content is used verbatim and must already be a serialized
                    // Warehouse_xResponseMessage. In this branch the request body has no effect on
                    // the result, and no response log line is written.
                    strJsonData = System.IO.File.ReadAllText("Partners.json");
                }
                else
                {
                    blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                    // Only the fallback branch passes the request JSON on, so any filtering the
                    // client asks for applies only when Partners.json is absent.
                    string response = p.GetAllPartners(reqJson);
                    logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetAllPartners, Response:" + response, MessageType.Information);
                    strJsonData = response;
                }
                // An empty Partners.json gives "" here, which deserializes to null, so the client
                // receives an empty 200 body. Malformed JSON in the file throws and ends in the
                // failure envelope.
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(strJsonData);
                return result;


            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetAllPartners , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }



        /// <summary>
        /// Forwards the login body unchanged to blSelsaNor_Warehouse.Warehouse_xLogin and returns
        /// its envelope. The reply text, whatever it contains, is written to the Information log
        /// like every other action's.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/Warehouse_xLogin")]
        /****************** Method used by warehouse login api ******************/
        public async Task<object> Warehouse_xLogin(object obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : Warehouse_xLogin", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {

                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.Warehouse_xLogin(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : Warehouse_xLogin, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;
            }
            catch (Exception ex)
            {
                // A login that throws inside the business layer comes back as the same generic
                // envelope as any other failure, so clients cannot tell a rejected login from a
                // server fault by the HTTP status.
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : Warehouse_xLogin , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }


        /// <summary>
        /// Calls EndUserTradePrice instead of blSelsaNor_Warehouse and passes the typed
        /// PriceRequest directly rather than a JSON string. Its log lines are labelled
        /// Warehouse_xCheckIMEI, not with the action name.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/Warehouse_xCheckTradeabilty")]
        /****************** Method used by warehouse to Check IMEI tradability ******************/
        public async Task<object> Warehouse_xCheckTradeabilty(PriceRequest obj)
        {

            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : Warehouse_xCheckIMEI", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {

                EndUserTradePrice p = new EndUserTradePrice();
                // Because the model object itself is passed, the business method reads the bound
                // PriceRequest properties, and the serialized copy built above is not what it
                // sees.
                string response = p.CheckTradeabiltyForWarehouse_x(obj);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : Warehouse_xCheckIMEI, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;
            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : Warehouse_xCheckIMEI , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }


        /// <summary>
        /// Binds the body to Warehouse_xDeviceModel, so only that model's properties reach
        /// AddDeviceInfo after re-serialization. Its log entries use the label AddDeviceInfo_x.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/Add-device-info")]
        /****************** Method used by warehouse to add devcie info details ******************/
        public async Task<object> AddDeviceInfo(Warehouse_xDeviceModel obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : AddDeviceInfo_x", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.AddDeviceInfo(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : AddDeviceInfo_x, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;


            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : AddDeviceInfo_x , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }


        /// <summary>
        /// Carries no HmacAuthentication attribute, unlike the authenticated device-info action
        /// above, so that filter does not run for this route. It forwards to the Lite business
        /// method but logs under the same AddDeviceInfo_x label as AddDeviceInfo, so the log label
        /// alone does not show which route was hit.
        /// </summary>
        [HttpPost]
        [Route("api/Add_Warehouse_X_LiteDeviceInfo")]
        /****************** Method used by warehouse to add devcie info details ******************/
        public async Task<object> Add_Warehouse_X_LiteDeviceInfo(Warehouse_xDeviceModel obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : AddDeviceInfo_x", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.Add_Warehouse_X_LiteDeviceInfo(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : AddDeviceInfo_x, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;


            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : AddDeviceInfo_x , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }


        /// <summary>
        /// Binds InspectionRequestModel and forwards it as JSON to the insert call. The reply
        /// envelope is the only indication of whether the test results were stored.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/InsertDiagnosticsTests")]
        /****************** Method used to insert diagnostic test results data ******************/
        public async Task<object> InsertDiagnosticsTests(InspectionRequestModel obj)
        {

            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : InsertDiagnosticsTests", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.InsertDiagnosticsTests(reqJson);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : InsertDiagnosticsTests, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;


            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : InsertDiagnosticsTests , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// Passes the typed WarehouseXReportRequestModel to the business method directly, so that
        /// model's shape, not a JSON string, is the contract. The same request model also drives
        /// GetAllUsersByUserID, the lite full report and the average and hourly reports.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetWarehouse_xReport")]
        /****************** Method used to get warehouse_x inspection,erase,live report detail ******************/
        public async Task<object> GetWarehouse_xReport(WarehouseXReportRequestModel obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetWarehouse_xReport", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.GetWarehouse_xReport(obj);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetWarehouse_xReport, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                // Report data is returned inside the envelope's Data as whatever the business
                // layer serialized; the gateway does not reshape it.
                return result;

            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetWarehouse_xReport , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// Reuses WarehouseXReportRequestModel as its input, so a change to that model affects this
        /// user lookup as well as the report actions.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetAllUsersByUserID")]
        /****************** Method used to get all users by user ID ******************/
        public async Task<object> GetAllUsersByUserID(WarehouseXReportRequestModel obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetAllUsersByUserID", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.GetAllUsersByUserID(obj);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetAllUsersByUserID, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;

            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetAllUsersByUserID , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// Carries no HmacAuthentication attribute, so that filter does not run for this route.
        /// Otherwise it matches GetWarehouse_xReport except for the business method it calls.
        /// </summary>
        [HttpPost]
        [Route("api/GetWarehouse_x_Lite_Full_Report")]
        /****************** Method used to get warehouse_x Lite inspection,erase,live report detail ******************/
        public async Task<object> GetWarehouse_x_Lite_Full_Report(WarehouseXReportRequestModel obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetWarehouse_x_Lite_Full_Report", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.GetWarehouse_x_Lite_Full_Report(obj);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetWarehouse_x_Lite_Full_Report, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;

            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetWarehouse_x_Lite_Full_Report , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// Takes InspectionReportUDIDetail rather than the shared report model and passes it
        /// through typed to GetWarehouse_xliteReport.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetWarehouse_xliteReport")]
        /****************** Method used to get warehouse_x lite inspection,erase,live report detail ******************/
        public async Task<object> GetWarehouse_xliteReport(InspectionReportUDIDetail obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetWarehouse_xliteReport", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.GetWarehouse_xliteReport(obj);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetWarehouse_xliteReport, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;

            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetWarehouse_xliteReport , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }



        /// <summary>
        /// Same flow as GetWarehouse_xReport with the same request model; only the business method
        /// differs, and it computes the average report.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetAverageReport")]
        /****************** Method used to get warehouse_x average report detail ******************/
        public async Task<object> GetAverageReport(WarehouseXReportRequestModel obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetAverageReport", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.GetAverageReport(obj);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetAverageReport, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;

            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetAverageReport , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// Same flow and request model as GetAverageReport, calling the hourly report method
        /// instead.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetHourlyReport")]
        /****************** Method used to get warehouse_x hourly report detail ******************/
        public async Task<object> GetHourlyReport(WarehouseXReportRequestModel obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetHourlyReport", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            try
            {
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.GetHourlyReport(obj);
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetHourlyReport, Response:" + response, MessageType.Information);
                Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                return result;

            }
            catch (Exception ex)
            {
                Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetHourlyReport , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return msg;

            }
        }

        /// <summary>
        /// Builds the HTTP response itself instead of returning a plain object, but always with
        /// status 200, on failure as well. Log lines here are labelled RoleMangementController, not
        /// Warehouse_xController.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/AddUpdateRoles")]
        /****************** Method to add and update roles and permission ******************/
        public HttpResponseMessage AddUpdateRoles(AddUpdateRolePermissionModel obj)
        {
            // Created before the try block so the catch block can fill in the same instance as the
            // failure envelope.
            Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : RoleMangementController , Method : AddUpdateRoles", MessageType.Information);
                string reqJson = JsonConvert.SerializeObject(obj);
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.AddUpdateRoles(obj);
                // Deserialization comes before the response is logged, so a reply that is not
                // valid JSON is never written to the log, only the exception message. In the other
                // actions the reply is logged first.
                msg = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                logger.LogMessage("mCheck-Gateway : RoleMangementController ,Method : AddUpdateRoles, Response:" + response, MessageType.Information);
                return Request.CreateResponse(HttpStatusCode.OK, msg);
            }

            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : RoleMangementController , Method : AddUpdateRoles , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, msg);

            }
        }

        /// <summary>
        /// Same shape as AddUpdateRoles: the typed RolesModel goes straight to the business layer,
        /// and both success and failure answer with HTTP 200 and an envelope.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/DeleteResetRoles")]
        /****************** Method to delete and reset roles and permission ******************/
        public HttpResponseMessage DeleteResetRoles(RolesModel obj)
        {
            Warehouse_xResponseMessage msg = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : RoleMangementController , Method : DeleteResetRoles", MessageType.Information);
                // AppSettings returns null for a missing key without throwing, so the absence of
                // microServiceApiUrl does not stop this action.
                string strJsonPath = ConfigurationManager.AppSettings["microServiceApiUrl"];
                string reqJson = JsonConvert.SerializeObject(obj);
                blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
                string response = p.DeleteResetRoles(obj);
                msg = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                logger.LogMessage("mCheck-Gateway : RoleMangementController ,Method : DeleteResetRoles, Response:" + response, MessageType.Information);
                return Request.CreateResponse(HttpStatusCode.OK, msg);
            }

            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : RoleMangementController , Method : DeleteResetRoles , Exception : " + ex.Message.ToString(), MessageType.Error);
                msg.IsSuccess = false;
                msg.Message = "Something went wrong.Please try again later";
                msg.Data = null;
                msg.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, msg);

            }
        }


        /// <summary>
        /// Has no try/catch, so an exception from the business call or a reply that fails to parse
        /// bypasses the envelope and reaches Web API's error handling. A successful call is always
        /// wrapped in an explicit 200 response.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/UpdateCustomIMEI")]
        /****************** Method to update custome IMEI ******************/
        public async Task<HttpResponseMessage> UpdateCustomIMEI(UpdateCustomIMEIDevice obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : UpdateCustomIMEI", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
            string response = p.UpdateCustomIMEI(obj);
            logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : UpdateCustomIMEI, Response:" + response, MessageType.Information);
            // An empty reply deserializes to null, which produces a 200 response with an empty
            // body.
            Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
            return Request.CreateResponse(HttpStatusCode.OK, result);
        }



        /// <summary>
        /// Carries neither HmacAuthentication nor a try/catch, so the filter does not run and
        /// failures surface as framework errors rather than the envelope. Log entries use the label
        /// UpdateInspectStartDate.
        /// </summary>
        [HttpPost]
        [Route("api/UpdateInspectStartDate_X_lite")]
        /****************** Method  used to update Inspect start time for warehouse_x lite from warehouse_x app ******************/
        public async Task<HttpResponseMessage> UpdateInspectStartDate_X_lite(EraseInspectModel obj)
        {
            logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : UpdateInspectStartDate", MessageType.Information);
            string reqJson = JsonConvert.SerializeObject(obj);
            blSelsaNor_Warehouse p = new blSelsaNor_Warehouse();
            string response = p.UpdateInspectStartDate_X_lite(obj);
            logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : UpdateInspectStartDate, Response:" + response, MessageType.Information);
            Warehouse_xResponseMessage result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
            return Request.CreateResponse(HttpStatusCode.OK, result);
        }




        /// <summary>
        /// Has no verb attribute, so Web API's naming convention maps it to GET because the name
        /// starts with Get. The manual is copied from the application folder into the PdfPath
        /// folder under a unique name, streamed back as an attachment, and the unique copy is
        /// deleted once the stream is open.
        /// </summary>
        [HmacAuthentication]
        [Route("api/GetUserManual")]
        /****************** To download user manual for warehouse_x app ******************/
        public async Task<HttpResponseMessage> GetUserManual()
        {
            try
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetUserManual", MessageType.Information);
                // Concatenates unpadded numbers, with the minute appearing twice. At 10:07:05.042
                // it gives "7" + "7" + "5" + "42" = "77542", so the download name becomes
                // 77542UserManual.pdf.
                var curId = DateTime.Now.Minute.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();
                string outputFolder = ConfigurationManager.AppSettings["PdfPath"];
                // Plain string concatenation, so PdfPath has to end with a directory separator.
                // Without one, the file name joins the last folder name.
                string path = outputFolder + "UserManual.pdf";
                var fileCreationPath = ConfigurationManager.AppSettings["PdfPath"] + curId + "UserManual.pdf";
                // MapPath resolves the bundled source under the application's UserManual folder,
                // independent of the process's current directory.
                string inputFile = System.Web.Hosting.HostingEnvironment.MapPath("~/UserManual") + @"/UserManual.pdf";
                // Overwrites a fixed-name copy on every call. Only the uniquely named copy below
                // is streamed back to the client.
                File.Copy(inputFile, path, true);
                File.Copy(inputFile, fileCreationPath, true);
                HttpResponseMessage resultHTTP = new HttpResponseMessage(HttpStatusCode.OK);
                // FileShare.Delete is what allows the File.Delete below to succeed while this
                // stream is still open. The open handle keeps the content readable until the
                // response has been sent.
                var stream = new FileStream(fileCreationPath, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
                try
                {

                    resultHTTP.Content = new StreamContent(stream);
                    resultHTTP.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                    resultHTTP.Content.Headers.ContentDisposition.FileName = Path.GetFileName(fileCreationPath);
                    resultHTTP.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    // The length is read from the open stream before the file is deleted, so the
                    // Content-Length header matches the bytes that are sent.
                    resultHTTP.Content.Headers.ContentLength = stream.Length;
                    File.Delete(fileCreationPath);
                }
                catch (Exception ex)
                {
                    // A failure after the stream is opened changes the status to 410 Gone while
                    // keeping the same response object, so content and headers set before the
                    // failure may still be attached.
                    resultHTTP.StatusCode = HttpStatusCode.Gone;
                    logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetUserManual , Exception : " + ex.Message.ToString(), MessageType.Error);
                }
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetUserManual, Response:" + resultHTTP.StatusCode, MessageType.Information);
                return resultHTTP;
            }

            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetUserManual , Exception : " + ex.Message.ToString(), MessageType.Error);

                // Failures before the stream exists, such as a missing source file or an
                // unreadable PdfPath folder, are answered with 412 PreconditionFailed and no body.
                return Request.CreateResponse(HttpStatusCode.PreconditionFailed);
            }

        }


        /// <summary>
        /// Works like GetUserManual, but serves the guide video from the Warehouse_XGuide folder
        /// and is explicitly GET through HttpGet.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetUserGuide")]
        /****************** To download user guide video for warehouse_x app ******************/
        public async Task<HttpResponseMessage> GetUserGuide()
        {
            try
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xController , Method : GetUserGuide", MessageType.Information);
                // Same unpadded minute-minute-second-millisecond name as in GetUserManual, for
                // example "77542", prefixed to Warehouse_X_Guide.mp4.
                var curId = DateTime.Now.Minute.ToString() + DateTime.Now.Minute.ToString() + DateTime.Now.Second.ToString() + DateTime.Now.Millisecond.ToString();

                // One app setting serves as the destination folder for both copies, so it also has
                // to end with a separator.
                string outputFolder = ConfigurationManager.AppSettings["Warehouse_XGuide"];
                string path = outputFolder + "Warehouse_X_Guide.mp4";
                var fileCreationPath = ConfigurationManager.AppSettings["Warehouse_XGuide"] + curId + "Warehouse_X_Guide.mp4";
                string inputFile = System.Web.Hosting.HostingEnvironment.MapPath("~/Warehouse_XGuide") + @"/Warehouse_X_Guide.mp4";
                // Copies the video twice on every call, a fixed-name copy and a unique one, which
                // matters for disk time on large videos. Only the unique copy is streamed back.
                File.Copy(inputFile, path, true);
                File.Copy(inputFile, fileCreationPath, true);
                HttpResponseMessage resultHTTP = new HttpResponseMessage(HttpStatusCode.OK);
                // Opened with delete sharing so the unique copy can be removed right after headers
                // are set, while the open handle keeps the video readable.
                var stream = new FileStream(fileCreationPath, FileMode.Open, FileAccess.Read, FileShare.Read | FileShare.Delete);
                try
                {

                    resultHTTP.Content = new StreamContent(stream);
                    resultHTTP.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment");
                    resultHTTP.Content.Headers.ContentDisposition.FileName = Path.GetFileName(fileCreationPath);
                    resultHTTP.Content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                    resultHTTP.Content.Headers.ContentLength = stream.Length;
                    File.Delete(fileCreationPath);
                }
                catch (Exception ex)
                {
                    // As in GetUserManual, a failure here turns the response into 410 Gone, and
                    // any content already attached is left in place.
                    resultHTTP.StatusCode = HttpStatusCode.Gone;
                    logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetUserGuide , Exception : " + ex.Message.ToString(), MessageType.Error);
                }
                logger.LogMessage("mCheck-Gateway : Warehouse_xController ,Method : GetUserGuide, Response:" + resultHTTP.StatusCode, MessageType.Information);
                return resultHTTP;
            }


            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xController, Method : GetUserGuide , Exception : " + ex.Message.ToString(), MessageType.Error);

                // Setup failures, such as a missing video or folder, give 412 PreconditionFailed
                // with no body, matching the manual download.
                return Request.CreateResponse(HttpStatusCode.PreconditionFailed);
            }
        }






    }
}
