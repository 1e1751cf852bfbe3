/*
 * Three POST actions each create a fresh blSelsaNor_Warehouse, pass the request body to one of its
 * methods and return what comes back. The two read actions deserialize the business layer's JSON
 * string into typed lists, while the note-adding action returns the result unchanged. Every action
 * catches any exception, logs its message and returns a bare 500 response instead of data.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web.Http;




using System.Net.Mail;
using System.Web;


using Newtonsoft.Json;
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;

using System.Xml.Serialization;






namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        /// <summary>
        /// The dynamic body goes to the business layer untouched. Declaring the return type as
        /// Object lets the action return either the device list or an error response message.
        /// </summary>
        [HttpPost]
        public async Task<Object> GetLocationHistoryReport(dynamic obj){
  
          try
          {
                blSelsaNor_Warehouse objBlSelsaNor_Warehouse = new blSelsaNor_Warehouse();
                var result = objBlSelsaNor_Warehouse.GetLocationHistoryReport(obj);

                List<DeviceStatusResponse> lstDeviceStatusResponse = JsonConvert.DeserializeObject<List<DeviceStatusResponse>>(result);

                return lstDeviceStatusResponse;
            }catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetLocationHistoryReport, Exception : " + ex.Message, FileLogger.MessageType.Error);
                // Only the exception message is logged, and the caller receives a 500 status with
                // no detail.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }



        [HttpPost]
        [ActionName("AddTransactionReportNotes")]
        public async Task<Object> AddTransactionReportNotes(TransactionReportNotes obj)
        {
            try
            {
                HttpRequestHeaders headers = this.Request.Headers;

                blSelsaNor_Warehouse objBlSelsaNor_Warehouse = new blSelsaNor_Warehouse();
                // This result is returned as the business layer produced it, with no JSON
                // conversion, unlike the two read actions.
                var result = objBlSelsaNor_Warehouse.AddTransactionReportNotes(obj);

                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : AddUnexpectedDevice, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        [HttpPost]
        [ActionName("GetTransactionReportNotes")]
        public async Task<Object> GetTransactionReportNotes(TransactionReportNotes obj)
        {

            try
            {
                HttpRequestHeaders headers = this.Request.Headers;

                blSelsaNor_Warehouse objBlSelsaNor_Warehouse = new blSelsaNor_Warehouse();
                var result = objBlSelsaNor_Warehouse.GetTransactionReportNotes(obj);

                List<TransactionReportNotes> lstReportNotes = new List<TransactionReportNotes>();

                // The list allocated above is replaced here, so a JSON "null" result returns null
                // rather than an empty list.
                lstReportNotes = JsonConvert.DeserializeObject<List<TransactionReportNotes>>(result);

                return lstReportNotes;

            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : AddUnexpectedDevice, Exception : " + ex.Message, FileLogger.MessageType.Error);
                // A failure in either the business call or deserialization ends here as a 500
                // response.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }
    }
}
