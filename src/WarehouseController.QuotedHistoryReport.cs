/*
 * Serves the quoted history report from a POST body. The raw body goes to the warehouse business
 * layer, and its JSON reply is deserialized into DeviceStatusResponse rows. Those rows are then
 * narrowed in memory by one optional search field and an optional device status, and any exception
 * is logged and answered with HTTP 500.
 */
using SelsaNor_ModelLayer;
using FileLogger;
using BussinessLayer.Channels;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using System.Collections.Generic;
using System.Linq;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        /// <summary>
        /// Returns either the filtered list or, on failure, an HttpResponseMessage, which is why
        /// the declared type is object.
        /// </summary>
        public async System.Threading.Tasks.Task<object> GetQuotedHistoryReport([FromBody] dynamic obj)
        {
            try
            {
                blSelsaNor_Warehouse blWarehouse = new blSelsaNor_Warehouse();
                // Only these three body fields drive the local filtering below.
                FilterData filter = new FilterData()
                {
                    SearchFilter = obj.SearchFilter,
                    SearchText = obj.SearchText,
                    DeviceStatus=obj.DeviceStatus,

                };
                // The whole dynamic body is passed on rather than the filter object, and every
                // returned row is filtered afterwards in memory.
                var APiResponse = blWarehouse.GetQuotedHistoryReport(obj);
                List<DeviceStatusResponse> Results = JsonConvert.DeserializeObject<List<DeviceStatusResponse>>(APiResponse);

                blSelsaNor_Common cmn = new blSelsaNor_Common();
                if (filter.SearchFilter == "OrderID")
                {
                    // SearchText is converted once per row, so text such as "12a" throws a
                    // FormatException, which the catch turns into HTTP 500.
                    Results = Results.Where(x => x.OrderID == Convert.ToInt32(filter.SearchText)).ToList();

                }
                else if (filter.SearchFilter == "OrderDetailID")
                {
                    Results = Results.Where(x => x.OrderDetailID == Convert.ToInt32(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "Channel")
                {
                    // Case-insensitive exact match, so "Web" matches a channel stored as "web".
                    Results = Results.Where(x => x.Channel.ToLower() == Convert.ToString(filter.SearchText.ToLower())).ToList();
                }
                else if (filter.SearchFilter == "IMEI")
                {
                    Results = Results.Where(x => x.IMEI == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "SerialNumber")
                {
                    Results = Results.Where(x => x.SerialNumber == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "DeviceModel")
                {
                    // Contains is case-sensitive and matches substrings, so "Gal" matches "Galaxy
                    // S9" but "gal" does not.
                    Results = Results.Where(x => x.DeviceModel.Contains(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "BoxName")
                {
                    Results = Results.Where(x => x.BoxName.Contains(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "PaymentType")
                {
                    Results = Results.Where(x => x.PaymentType.ToLower() == filter.SearchText.ToLower()).ToList();
                }


                // Applied after the search filter, so a row must pass both. A SearchFilter value
                // not listed above skips straight to this step.
                if (!string.IsNullOrEmpty(filter.DeviceStatus))
                {
                    Results = Results.Where(x => x.OrderDetailStatus == filter.DeviceStatus).ToList();
                }
                return Results;
            }
            catch (Exception ex)
            {
                // Only the exception message is logged, not the stack trace.
                logger.LogMessage("API:ValviZa, Method : GetQuotedHistoryReport, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

    }
}
