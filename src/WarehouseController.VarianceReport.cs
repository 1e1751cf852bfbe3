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
            // A single catch covers every step below, so a bad search text (such as non-numeric
            // text for an order filter) or a null field reaches this block and the caller gets a
            // 500 rather than a filtered or empty list.
            try
            {
                blCellDe_Warehouse objblCommon = new blCellDe_Warehouse();

                FilterData flter = new FilterData();


                flter.SearchFilter = obj.SearchFilter;
                flter.SearchText = obj.SearchText;
                flter.DeviceStatus = obj.DeviceStatus;
                dynamic VarianceReportData = objblCommon.GetVarianceReport(obj);
                List<VarianceReportResponse> data = JsonConvert.DeserializeObject<List<VarianceReportResponse>>(VarianceReportData);
                // Filters are compared by exact, case-sensitive name; any other value, including
                // null, leaves the list unfiltered before the status filter.
                if (flter.SearchFilter == "OrderID")
                {
                    // Convert.ToInt32 runs once per row; a null SearchText converts to 0, which
                    // matches no order, while non-numeric text throws.
                    data = data.Where(x => x.OrderID == Convert.ToInt32(flter.SearchText)).ToList();
                }
                else if (flter.SearchFilter == "OrderDetailID")
                {
                    data = data.Where(x => x.OrderDetailID == Convert.ToInt32(flter.SearchText)).ToList();
                }
                else if (flter.SearchFilter == "Channel")
                {
                    data = data.Where(x =>  x.Channel.ToLower() == Convert.ToString(flter.SearchText.ToLower())).ToList();
                }
                else if (flter.SearchFilter == "IMEI")
                {
                    data = data.Where(x => x.InspectedIMEI == flter.SearchText || x.QuotedIMEI == flter.SearchText).ToList();
                }
                else if (flter.SearchFilter == "SerialNumber")
                {
                    data = data.Where(x => x.InspectedSerialNumber == flter.SearchText || x.QuotedSerailNumber == flter.SearchText).ToList();
                }
                else if (flter.SearchFilter == "BoxName")
                {
                    // Contains is case-sensitive here, unlike the Channel and PaymentType matches.
                    data = data.Where(x => x.BoxName.Contains(flter.SearchText)).ToList();
                }
                else if (flter.SearchFilter == "PaymentType")
                {
                    data = data.Where(x => x.PaymentType.ToLower() == flter.SearchText.ToLower()).ToList();
                }
                // Device status applies on top of the search filter; an empty status keeps every
                // row.
                if (!string.IsNullOrEmpty(flter.DeviceStatus))
                {
                    data = data.Where(x => x.OrderDetailStatus == flter.DeviceStatus).ToList();
                }
                return data;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetQuotedHistoryReport, Exception : " + ex.Message, FileLogger.MessageType.Error);
                // Only the message is logged, and the response carries no body.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }

        #endregion
    }
}
