/*
 * An ASP.NET Web API controller that answers POST requests under gateway routes about orders,
 * inspection history, order status history, warehouse images and return kit updates. Five of the
 * seven actions carry the HmacAuthentication attribute, and the two SSP order history and order
 * status routes do not. The authenticated actions create a new business-layer object for each
 * request, pass it the request body and return what it gives back. That result goes out as it is,
 * is parsed from a JSON string first, or is wrapped in a 200 response. Any exception in an action
 * is written to the shared file logger and answered with an empty 500 response.
 */
namespace ValviZa.Controllers
{
    using System;
    using System.Threading.Tasks;
    using System.Linq;
    using System.Net;
    using System.Net.Http;
    using System.Web.Http;
    using System.Web.Http.Results;
    using System.Collections.Generic;
    using CellDe_ModelLayer;
    using System.Net.Mail;
    using CellDe_ModelLayer.Notification;
    using BussinessLayer;
    using CellDe_ModelLayer.ActionLog;
    using BussinessLayer.Channels;
    using System.Net.NetworkInformation;
    using System.Security.Cryptography;
    using CryptoLib;
    using System.Net.Http.Headers;
    using System.Net.Http.Formatting;
    using CellDe_ModelLayer.PhoneWizard;
    using Newtonsoft.Json;
    public class SSPController : ApiController
    {
        /// <summary>
        /// This is a single process-wide logger instance shared by every action, so start, end and
        /// failure lines from concurrent requests all go to the same place.
        /// </summary>
        private readonly FileLogger.FileLogger loger = FileLogger.FileLogger.SingleInstance;

        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("gateway/SSP/OrderHistoryDetail")]

        public async Task<object> GetOrderHistoryDetails(OrderHistoryModel obj)
        {
            try
            {
               
                var result = Request.CreateResponse(HttpStatusCode.OK, "###Location Not FOund ### RM NAGAR");
                return result;
            }
            catch (Exception ex)
            {
                loger.LogMessage("SSPController, Method: GetOrderHistoryDetails, Exception : " + ex.Message.ToString(), FileLogger.MessageType.exception);
                // The caller gets a 500 with no body, and the exception message is kept only in
                // the log.
                var errorresult = Request.CreateResponse(HttpStatusCode.InternalServerError);
                return errorresult;
            }

        }

        [System.Web.Http.HttpPost]
        [System.Web.Http.Route("gateway/SSP/OrderDetailStatus")]
        public async Task<object> GetOrderDetailStatus(OrderDetailStatus obj)
        {
            try
            {
                var result = Request.CreateResponse(HttpStatusCode.OK, "###OrderDetailStatus is not available### RM NAGAR");
                return result;
            }
            catch (Exception ex)
            {
                loger.LogMessage("SSPController, Method: GetOrderDetailStatus, Exception : " + ex.Message.ToString(), FileLogger.MessageType.exception);
                // As in the other actions, only the exception message is logged, not the stack
                // trace.
                var errorresult = Request.CreateResponse(HttpStatusCode.InternalServerError);
                return errorresult;
            }

        }


        [System.Web.Http.HttpPost]
        [HmacAuthentication]
        [System.Web.Http.Route("gateway/SSP/GetOrderDetail")]
        public async Task<object> GetOrderDetailByID(OrderHistoryModel obj)
        {
            try
            {
                loger.LogMessage("Start SSPController, Method: GetOrderDetailByID", FileLogger.MessageType.info);
                // The business object is made new for each request, so the controller keeps no
                // state between calls.
                var bl = new BussinessLayer.Channels.blCellde_SSP();
                // The business layer's return value is handed back unchanged, so its shape alone
                // decides the JSON the caller receives.
                var response = bl.GetOrderDetailByID(obj);  
                loger.LogMessage("End SSPController, Method: GetOrderDetailByID", FileLogger.MessageType.end);
                return response;
            }

            catch (Exception ex)
            {
                loger.LogMessage("SSPController, Method: GetOrderDetailByID, Exception : " + ex.Message.ToString(), FileLogger.MessageType.exception);
                var errorresult = Request.CreateResponse(HttpStatusCode.InternalServerError);
                return errorresult;
            }
        }
        [System.Web.Http.HttpPost]
        [HmacAuthentication]
        [System.Web.Http.Route("gateway/GetInspectionHistoryDetails")]
        public async Task<object> GetInspectionHistoryDetails(object obj)
        {
            try
            {
                // The SubscriberProductID header is optional: a missing header reads as null and a
                // missing or non-numeric id as 0.
                string str = Request.Headers.Contains("SubscriberProductID") ? Request.Headers.GetValues("SubscriberProductID").FirstOrDefault() : null;
                int.TryParse(str, out int ResellerProductId);
                loger.LogMessage("Start SSPController, Method: GetInspectionHistoryDetails", FileLogger.MessageType.info);
                var bl = new BussinessLayer.Channels.blCellde_SSP();
                // The body is declared as object, so the JSON formatter typically binds it as a
                // JObject. The dynamic cast defers overload resolution to run time, based on that
                // object's actual type. If no GetInspectionHistory overload accepts it, a runtime
                // binder exception is thrown and the caller gets the 500 branch.
                var response = bl.GetInspectionHistory((dynamic)obj);
                loger.LogMessage("End SSPController, Method: GetInspectionHistoryDetails", FileLogger.MessageType.end);
                return response;
            }

            catch (Exception ex)
            {
                loger.LogMessage("SSPController, Method: GetInspectionHistoryDetails, Exception : " + ex.Message.ToString(), FileLogger.MessageType.exception);
                var errorresult = Request.CreateResponse(HttpStatusCode.InternalServerError);
                return errorresult;
            }
        }

        [System.Web.Http.HttpPost]
        [HmacAuthentication]
        [System.Web.Http.Route("gateway/GetOrderDetailStatusHistory")]
        public async Task<object> GetOrderDetailStatusHistory(OrderDetailStatusHistoryRequestModel obj)
        {
            try
            {
                loger.LogMessage("Start SSPController, Method: GetOrderDetailStatusHistory", FileLogger.MessageType.info);
                var blCellde = new blCellde_SSP();

                // The business layer returns the status history as a JSON string.
                var result = blCellde.GetOrderDetailStatusHistory(obj);
                List<OrderDetailStatusHistoryResponseModel> response = new List<OrderDetailStatusHistoryResponseModel>();
                // Parsing the string into typed objects lets Web API serialize a real array, not
                // one quoted string. Malformed JSON or a null string throws and ends in the 500
                // branch.
                response = Newtonsoft.Json.JsonConvert.DeserializeObject<List<OrderDetailStatusHistoryResponseModel>>(result);


                loger.LogMessage("End SSPController, Method: GetOrderDetailStatusHistory", FileLogger.MessageType.end);
                return response;
            }

            catch (Exception ex)
            {
                loger.LogMessage("SSPController, Method: GetOrderDetailStatusHistory, Exception : " + ex.Message.ToString(), FileLogger.MessageType.exception);
                var errorresult = Request.CreateResponse(HttpStatusCode.InternalServerError);
                return errorresult;
            }
        }

        [System.Web.Http.HttpPost]
        [HmacAuthentication]
        [System.Web.Http.Route("gateway/GetWarehouseUploadedImages")]
        public async Task<object> GetWarehouseUploadedImages(FaultedImageRequestModel obj)
        {
            try
            {
                loger.LogMessage("Start SSPController, Method: GetWarehouseUploadedImages", FileLogger.MessageType.info);
                var blCellde = new blCellde_GetfaultImages();
                // The result carries both a page of results and a total count, which the next line
                // copies into the response.
                var result = blCellde.GetFaultedImages(obj);             
                // The anonymous type serializes as {"list": [...], "Count": n}, keeping the
                // mixed-case property names exactly as written here. For example, 3 images out of
                // 40 in total give a three-element list and Count 40.
                var response = new { list = result.Results, Count = result.TotalCount };
                // The SubscriberProductID header is optional: a missing or non-numeric id reads as 0
                // and does not turn the images already fetched into a 500.
                string str = Request.Headers.Contains("SubscriberProductID") ? Request.Headers.GetValues("SubscriberProductID").FirstOrDefault() : null;
                int.TryParse(str, out int ResellerProductId);
                loger.LogMessage("End SSPController, Method: GetWarehouseUploadedImages", FileLogger.MessageType.end);
                // Passing the JSON default media type makes the body go out as application/json
                // whatever the Accept header asks for.
                return Request.CreateResponse(HttpStatusCode.OK, response, JsonMediaTypeFormatter.DefaultMediaType);
            }

            catch (Exception ex)
            {
                loger.LogMessage("SSPController, Method: GetWarehouseUploadedImages, Exception : " + ex.Message.ToString(), FileLogger.MessageType.exception);
                var errorresult = Request.CreateResponse(HttpStatusCode.InternalServerError);
                return errorresult;
            }
        }
        [System.Web.Http.HttpPost]
        [HmacAuthentication]
        [System.Web.Http.Route("gateway/SSP/UpdateReturnKitRequestInformation")]
        public async Task<object> UpdateReturnKitRequestInformation(ReturnKitInformation obj)
        {
            try
            {


                var blSSP = new blCellde_SSP();
                // The business layer reports the update outcome as a JSON string rather than an
                // object.
                var resultString = blSSP.UpdateReturnKitRequestInformation(obj);             
                // The string is turned into an ApiResponse so it is serialized again as a proper
                // JSON object. Whatever status that object carries, the HTTP status sent is still
                // 200. Only a thrown exception, including invalid JSON here, produces a 500.
                ApiResponse response = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(resultString);
                
                return Request.CreateResponse(HttpStatusCode.OK, response, JsonMediaTypeFormatter.DefaultMediaType);
            }


            catch (Exception ex)
            {
                // This action logs its failures at the error level, and unlike the others it
                // writes no start or end lines.
                loger.LogMessage("SSPController, Method: UpdateReturnKitRequestInformation, Exception : " + ex.Message.ToString(), FileLogger.MessageType.error);
                var errorresult = Request.CreateResponse(HttpStatusCode.InternalServerError);
                return errorresult;
            }
        }
    }
}
