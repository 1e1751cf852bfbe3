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
        /// Returns the filtered list on success, or an HTTP 500 response object on any failure;
        /// callers get different shapes.
        /// </summary>
        public async System.Threading.Tasks.Task<object> GetQuotedHistoryReport([FromBody] dynamic obj)
        {
            try
            {
                blSelsaNor_Warehouse blWarehouse = new blSelsaNor_Warehouse();
                FilterData flter = new FilterData()
                {
                    SearchFilter = obj.SearchFilter,
                    SearchText = obj.SearchText,
                    DeviceStatus=obj.DeviceStatus,

                };
                // The whole body is passed on, not just the filter fields.
                var APiResponse = blWarehouse.GetQuotedHistoryReport(obj);
                List<DeviceStatusResponse> Results = JsonConvert.DeserializeObject<List<DeviceStatusResponse>>(APiResponse);

                blSelsaNor_Common cmn = new blSelsaNor_Common();
                // An unrecognised or empty SearchFilter leaves the report unfiltered.
                if (flter.SearchFilter == "OrderID")
                {
                    // SearchText is parsed once per row here; a non-numeric value throws, which
                    // lands in the catch and yields a 500.
                    Results = Results.Where(x => x.OrderID == Convert.ToInt32(flter.SearchText)).ToList();

                }
                else if (flter.SearchFilter == "OrderDetailID")
                {
                    Results = Results.Where(x => x.OrderDetailID == Convert.ToInt32(flter.SearchText)).ToList();
                }
                else if (flter.SearchFilter == "Channel")
                {
                    // ToLower on both sides makes the channel match case-insensitive; a row with a
                    // null Channel throws.
                    Results = Results.Where(x => x.Channel.ToLower() == Convert.ToString(flter.SearchText.ToLower())).ToList();
                }
                else if (flter.SearchFilter == "IMEI")
                {
                    Results = Results.Where(x => x.IMEI == flter.SearchText).ToList();
                }
                else if (flter.SearchFilter == "SerialNumber")
                {
                    Results = Results.Where(x => x.SerialNumber == flter.SearchText).ToList();
                }
                else if (flter.SearchFilter == "DeviceModel")
                {
                    // Contains is ordinal and case-sensitive, so partial model names match but
                    // differing case does not.
                    Results = Results.Where(x => x.DeviceModel.Contains(flter.SearchText)).ToList();
                }
                else if (flter.SearchFilter == "BoxName")
                {
                    Results = Results.Where(x => x.BoxName.Contains(flter.SearchText)).ToList();
                }
                else if (flter.SearchFilter == "PaymentType")
                {
                    Results = Results.Where(x => x.PaymentType.ToLower() == flter.SearchText.ToLower()).ToList();
                }


                // The status filter is applied after and on top of the search filter, so both must
                // hold; an empty or null status skips it.
                if (!string.IsNullOrEmpty(flter.DeviceStatus))
                {
                    Results = Results.Where(x => x.OrderDetailStatus == flter.DeviceStatus).ToList();
                }
                return Results;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetQuotedHistoryReport, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

    }
}
