/*
 * Serves a POST endpoint that returns variance report rows. The raw request is passed to the
 * warehouse business layer, whose JSON result is deserialized into response records. Those records
 * are then narrowed in memory by one optional search field and an optional device status, and any
 * exception is logged and turned into an HTTP 500 response.
 */
using BussinessLayer.Channels;
using CellDe_ModelLayer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        #region GetVarianceReport
        /// <summary>
        /// Getting list of Variance Report Details.
        /// </summary>
        /// <returns>The list of Variance Report Details response.</returns>
        [HttpPost]
        public async Task<object> GetVarianceReport(dynamic obj)
        {
            try
            {
                blCellDe_Warehouse objblCommon = new blCellDe_Warehouse();

                FilterData filter = new FilterData();


                // The filter values are read from the dynamic request, but the business layer
                // below receives the whole request object, so the filtering that follows happens
                // only in memory.
                filter.SearchFilter = obj.SearchFilter;
                filter.SearchText = obj.SearchText;
                filter.DeviceStatus = obj.DeviceStatus;
                dynamic VarianceReportData = objblCommon.GetVarianceReport(obj);
                List<VarianceReportResponse> data = JsonConvert.DeserializeObject<List<VarianceReportResponse>>(VarianceReportData);
                // Only these seven SearchFilter values narrow the list; any other value, including
                // null, keeps every row.
                if (filter.SearchFilter == "OrderID")
                {
                    // SearchText is converted for each row, so non-numeric text such as "12a"
                    // throws a FormatException that the catch block turns into a 500.
                    data = data.Where(x => x.OrderID == Convert.ToInt32(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "OrderDetailID")
                {
                    data = data.Where(x => x.OrderDetailID == Convert.ToInt32(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "Channel")
                {
                    // Lowercasing both sides makes the channel comparison case-insensitive.
                    data = data.Where(x =>  x.Channel.ToLower() == Convert.ToString(filter.SearchText.ToLower())).ToList();
                }
                else if (filter.SearchFilter == "IMEI")
                {
                    // A row matches if either its inspected or its quoted IMEI equals the text
                    // exactly, with case counting.
                    data = data.Where(x => x.InspectedIMEI == filter.SearchText || x.QuotedIMEI == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "SerialNumber")
                {
                    data = data.Where(x => x.InspectedSerialNumber == filter.SearchText || x.QuotedSerailNumber == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "BoxName")
                {
                    // This is a case-sensitive substring match, so "A1" matches box "BOXA12".
                    data = data.Where(x => x.BoxName.Contains(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "PaymentType")
                {
                    data = data.Where(x => x.PaymentType.ToLower() == filter.SearchText.ToLower()).ToList();
                }
                // The status filter is applied after the search filter, so a row must pass both.
                if (!string.IsNullOrEmpty(filter.DeviceStatus))
                {
                    data = data.Where(x => x.OrderDetailStatus == filter.DeviceStatus).ToList();
                }
                return data;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetQuotedHistoryReport, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }

        #endregion
    }
}
