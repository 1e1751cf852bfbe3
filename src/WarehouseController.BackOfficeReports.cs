/*
 * Serves two back-office GET reports by fetching rows from the warehouse business layer as JSON
 * and enriching them with phone model data, plus channel names for the re-inspection report, from
 * the common business layer. Rows with SKUID 0 skip the model join and are appended afterwards
 * with the device fields they already carry. Each action catches any exception, logs its message
 * and returns a 500 response instead of the list, so callers must handle both result shapes.
 */
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        /// <summary>
        /// Returns device status rows sorted by OrderDetailID, newest first; the request object
        /// goes to the business layer unchanged, and that layer decides the filtering.
        /// </summary>
        [HttpGet]
        [ActionName("getBackOfficeDeviceReport")]
        public async Task<object> GetBackOfficeDeviceReport(dynamic obj)
        {
            try
            {
                blSelsaNor_Warehouse objWM = new blSelsaNor_Warehouse();
                var response = objWM.GetBackOfficeDeviceReport(obj);
                // Newtonsoft turns a JSON null into a null list, which makes the Where below throw
                // and ends in the catch with a 500.
                List<DeviceStatusResponse> deviceStatusResponse = JsonConvert.DeserializeObject<List<DeviceStatusResponse>>(response);
                var headers = this.Request.Headers;
                blSelsaNor_Common objcomm = new blSelsaNor_Common();
                var resultResponse = objcomm.getPhoneModelList();
                List<PhoneModel> phoneModels = JsonConvert.DeserializeObject<List<PhoneModel>>(resultResponse);
                // SKUID 0 rows are set aside because the inner join below keeps only rows whose
                // SKUID matches a model; with SKUIDs 0, 5 and 9 against models {5}, row 5 is
                // enriched, row 9 is dropped, and row 0 is kept here for appending.
                List<DeviceStatusResponse> rowsWithoutModel = deviceStatusResponse.Where(x => x.SKUID == 0).ToList<DeviceStatusResponse>();
                // Takes vendor and full model name from the matched PhoneModel and shows empty
                // IMEI or serial numbers as "N/A"; a SKUID shared by several models yields one row
                // per model.
                List<DeviceStatusResponse> rowsWithModel = deviceStatusResponse.Join(phoneModels, f => f.SKUID, s => s.SKUID, (f, s) => new DeviceStatusResponse
                {
                    EnterprisePartnerID = f.EnterprisePartnerID,
                    OrderID = f.OrderID,
                    OrderDetailID = f.OrderDetailID,
                    OrderStatus = f.OrderStatus,
                    OrderDetailStatus = f.OrderDetailStatus,
                    IMEI = string.IsNullOrEmpty(f.IMEI) ? "N/A" : f.IMEI,
                    SerialNumber = string.IsNullOrEmpty(f.SerialNumber) ? "N/A" : f.SerialNumber,
                    DeviceVendor = s.DeviceVendor,
                    DeviceModel = s.DeviceModelFullName,
                    DeviceStatus = f.DeviceStatus,
                    Date = f.Date
                }).ToList<DeviceStatusResponse>().Distinct().OrderByDescending(x => x.OrderDetailID).ToList<DeviceStatusResponse>();
                // Keeps the first row of each group of equal key fields so that repeated join rows
                // collapse to one; SerialNumber and OrderDetailStatus are not in the key, so rows
                // that differ only in those merge, and the first row in the descending order above
                // wins.
                List<DeviceStatusResponse> distinctRows = rowsWithModel.GroupBy(x => new
                {
                    x.EnterprisePartnerID,
                    x.BoxID,
                    x.OrderID,
                    x.OrderDetailID,
                    x.OrderStatus,
                    x.IMEI,
                    x.DeviceVendor,
                    x.DeviceModel,
                    x.DeviceStatus,
                    x.Date
                }).Select(grp => grp.First<DeviceStatusResponse>()).ToList<DeviceStatusResponse>();
                // Unmatched rows are added after the grouping, so they are never merged with each
                // other or with enriched rows.
                distinctRows.AddRange(rowsWithoutModel);
                // The sort is run again so that the appended rows take their place by
                // OrderDetailID instead of staying at the end.
                return distinctRows.OrderByDescending(x => x.OrderDetailID).ToList<DeviceStatusResponse>();
            }
            catch (Exception exception)
            {
                // Only the exception message is logged, not the stack trace.
                this.logger.LogMessage("API:ValviZa, Method : GetBackOfficeDeviceReport, Exception : " + exception.Message, FileLogger.MessageType.Exception);
                return this.Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Returns quoted-versus-inspected variance rows labeled with a channel name: model-matched
        /// rows come first and SKUID 0 rows last, with no sort applied.
        /// </summary>
        [HttpGet]
        [ActionName("GetReInspectionReport")]
        public async Task<object> GetReInspectionReport(dynamic obj)
        {
            try
            {
                blSelsaNor_Warehouse objWM = new blSelsaNor_Warehouse();
                var response = objWM.GetReInspectionReport(obj);
                List<VarianceReportResponse> varianceReportResponse = JsonConvert.DeserializeObject<List<VarianceReportResponse>>(response);
                var headers = this.Request.Headers;
                blSelsaNor_Common objcomm = new blSelsaNor_Common();
                // The channel and model lists are loaded once per request and reused for every
                // join below.
                List<EnterpriseChannelMappingDetails> channels = objcomm.GetEnterpriseChannels();
                List<PhoneModel> phoneModels = objcomm.GetDeviceModel(null);
                List<VarianceReportResponse> rowsWithoutModel = varianceReportResponse.Where(x => x.SKUID == 0).ToList<VarianceReportResponse>();
                // SKUID 0 rows with no quoted vendor are left out of the report entirely.
                rowsWithoutModel = rowsWithoutModel.Where(x => x.QuotedDeviceVendor != null).ToList<VarianceReportResponse>();
                // Two inner joins run in turn, first on SKUID to a phone model and then on
                // EnterprisePartnerID to a channel, so a row that lacks either match is dropped;
                // both device fields come from the same matched model.
                List<VarianceReportResponse> varianceReportResponses = varianceReportResponse.Join(phoneModels, f => f.SKUID, s => s.SKUID, (f, s) => new { f, s }).Join(channels, a => a.f.EnterprisePartnerID, t => t.EnterprisePartnerID, (a, t) => new VarianceReportResponse
                {
                    EnterprisePartnerID = a.f.EnterprisePartnerID,
                    Channel = t.EnterprisePartner,
                    OrderID = a.f.OrderID,
                    OrderDetailID = a.f.OrderDetailID,
                    QuotedDate = a.f.QuotedDate,
                    RecievedDate = a.f.RecievedDate,
                    InspectedDate = a.f.InspectedDate,
                    QuotedIMEI = a.f.QuotedIMEI,
                    InspectedIMEI = a.f.InspectedIMEI,
                    QuotedSerailNumber = a.f.QuotedSerailNumber,
                    InspectedSerialNumber = a.f.InspectedSerialNumber,
                    QuotedDevice = objcomm.ReturnDeviceInfo(a.s),
                    InspectedDevice = objcomm.ReturnDeviceInfo(a.s),
                    QuotedValue = a.f.QuotedValue,
                    InspectedValue = a.f.InspectedValue,
                    Variance = a.f.Variance,
                    Evidence = a.f.Evidence,
                    FOHINSPECTIONRESULT = objcomm.GetTestList(a.f.FOHINSPECTIONRESULT, true),
                    WarehouseINSPECTIONRESULT = objcomm.GetTestList(a.f.WarehouseINSPECTIONRESULT, null),
                    InspectionComments = a.f.InspectionComments,
                    PaymentType = a.f.PaymentType,
                    OrderDetailStatus = a.f.OrderDetailStatus,
                    FailedTest = a.f.FailedTest
                }).ToList<VarianceReportResponse>();
                // SKUID 0 rows also need a channel mapping to survive; QuotedDevice and
                // InspectedDevice are not assigned here, so they keep the type's default.
                rowsWithoutModel = rowsWithoutModel.Join(channels, f => f.EnterprisePartnerID, t => t.EnterprisePartnerID, (f, t) => new VarianceReportResponse
                {
                    EnterprisePartnerID = f.EnterprisePartnerID,
                    Channel = t.EnterprisePartner,
                    OrderID = f.OrderID,
                    OrderDetailID = f.OrderDetailID,
                    QuotedDate = f.QuotedDate,
                    RecievedDate = f.RecievedDate,
                    InspectedDate = f.InspectedDate,
                    QuotedIMEI = f.QuotedIMEI,
                    InspectedIMEI = f.InspectedIMEI,
                    QuotedSerailNumber = f.QuotedSerailNumber,
                    InspectedSerialNumber = f.InspectedSerialNumber,
                    QuotedValue = f.QuotedValue,
                    InspectedValue = f.InspectedValue,
                    Variance = f.Variance,
                    Evidence = f.Evidence,
                    FOHINSPECTIONRESULT = objcomm.GetTestList(f.FOHINSPECTIONRESULT, true),
                    WarehouseINSPECTIONRESULT = objcomm.GetTestList(f.WarehouseINSPECTIONRESULT, null),
                    InspectionComments = f.InspectionComments,
                    PaymentType = f.PaymentType,
                    OrderDetailStatus = f.OrderDetailStatus,
                    FailedTest = f.FailedTest
                }).ToList<VarianceReportResponse>();
                // Appending puts rows without a model after all enriched rows, and their order is
                // kept as returned.
                varianceReportResponses.AddRange(rowsWithoutModel);
                return varianceReportResponses;
            }
            catch (Exception exception)
            {
                this.logger.LogMessage("API:ValviZa, Method : GetQuotedHistoryReport, Exception : " + exception.Message, FileLogger.MessageType.Exception);
                // The error response is a bare 500 with no body.
                return this.Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
