/*
 * Builds a device report for the API caller. It fetches the report as JSON from the warehouse
 * business layer and deserializes it into a list. It then narrows the list by at most one search
 * field, chosen by SearchFilter, and then by DeviceStatus. Any exception is logged and turned into
 * a 500 response.
 */
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        /// <summary>
        /// This method call to return value filtered on user selection
        /// </summary>
        /// <param name="obj"></param>
        public async Task<object> GetDeviceReport(dynamic obj)
        {
            // A SearchText that cannot convert to an integer for the OrderID or OrderDetailID
            // filters throws here and ends in the catch below.
            try
            {
                blSelsaNor_Warehouse warehouseBL = new blSelsaNor_Warehouse();

                FilterData filter = new FilterData()
                {
                    SearchFilter = obj.SearchFilter,
                    SearchText = obj.SearchText,
                    DeviceStatus = obj.DeviceStatus
                };

                // The full dynamic request is passed, not the filter; the filtering below runs in
                // memory on the result.
                var reportJson = warehouseBL.GetDeviceReport(obj);
                List<DeviceStatusResponse> deviceReport = JsonConvert.DeserializeObject<List<DeviceStatusResponse>>(reportJson);

                // Only the first matching branch runs. The comparison is exact and case-sensitive,
                // so an unknown or differently cased SearchFilter leaves the list unfiltered.
                if (filter.SearchFilter == "OrderID")
                {
                    // The text is converted for each row, so "12" keeps only rows whose OrderID is
                    // 12.
                    deviceReport = deviceReport.Where(x => x.OrderID == Convert.ToInt32(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "OrderDetailID")
                {
                    deviceReport = deviceReport.Where(x => x.OrderDetailID == Convert.ToInt32(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "Channel")
                {
                    // Channel and PaymentType match the whole value, ignoring case.
                    deviceReport = deviceReport.Where(x => x.Channel.ToLower() == Convert.ToString(filter.SearchText.ToLower())).ToList();
                }
                else if (filter.SearchFilter == "IMEI")
                {
                    deviceReport = deviceReport.Where(x => x.IMEI == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "SerialNumber")
                {
                    deviceReport = deviceReport.Where(x => x.SerialNumber == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "DeviceModel")
                {
                    // Matches a case-sensitive substring: "Galaxy" keeps "Galaxy S10" but not
                    // "galaxy s10".
                    deviceReport = deviceReport.Where(x => x.DeviceModel.Contains(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "BoxName")
                {
                    deviceReport = deviceReport.Where(x => x.BoxName.Contains(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "PaymentType")
                {
                    deviceReport = deviceReport.Where(x => x.PaymentType.ToLower() == filter.SearchText.ToLower()).ToList();
                }

                // An empty or missing status skips this step.
                if (!string.IsNullOrEmpty(filter.DeviceStatus))
                {
                    // Runs after the field filter, so both conditions must hold.
                    deviceReport = deviceReport.Where(x => x.OrderDetailStatus == filter.DeviceStatus).ToList();
                }
                return deviceReport;
            }
            catch (Exception ex)
            {
                this.logger.LogMessage("API:ValviZa, Method : GetDeviceReport, Exception : " + ex.Message, FileLogger.MessageType.ERROR);
                // The caller gets a 500 status with no body; only the exception message is logged.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
