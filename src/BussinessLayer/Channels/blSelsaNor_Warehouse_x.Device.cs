using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>A registered device's diagnostic results, its quote less the failed tests' deductions, its faulty images and its report PDFs.</summary>
    public partial class blSelsaNor_Warehouse_x
    {
        /// <summary>The latest registered device of the UDI (of the subscriber product when not 0) with its test results; null when none.</summary>
        internal static warehouseX_Diagnostic DeviceDiagnostic(string UDI, int SubscriberProductID = 0)
        {
            var device = Db.Query<warehouseX_Diagnostic>(@"SELECT DeviceID, UDI, SubscriberProductID, IMEI, SerialNumber, DeviceModelID, Make, Model, StorageCapacity,
                Color, OSVersion FROM Warehouse_xDevice WHERE UDI = @UDI AND (@SubscriberProductID = 0 OR SubscriberProductID = @SubscriberProductID)
                ORDER BY UpdatedDateUTC DESC, DeviceID DESC LIMIT 1", new { UDI, SubscriberProductID }).FirstOrDefault();
            if (device != null)
                device.Tests = Db.Query<DiagnosticTestResultModel>(@"SELECT r.DiagnosticTestID, t.TestName, r.TestResult FROM Warehouse_xDiagnosticResult r
                    JOIN DiagnosticTest t ON t.DiagnosticTestID = r.DiagnosticTestID WHERE r.DeviceID = @DeviceID ORDER BY r.DiagnosticTestID", new { device.DeviceID });
            return device;
        }

        /// <summary>The images of the device's failed tests (whose latest result failed), with the test names.</summary>
        internal static List<FaultyImageModel> FailedTestImages(int DeviceID)
        {
            return Db.Query<FaultyImageModel>(@"SELECT i.FaultyImageID, i.DeviceID, i.DiagnosticTestID, t.TestName, i.Image FROM Warehouse_xFaultyImage i
                JOIN DiagnosticTest t ON t.DiagnosticTestID = i.DiagnosticTestID JOIN Warehouse_xDiagnosticResult r ON r.DeviceID = i.DeviceID AND r.DiagnosticTestID = i.DiagnosticTestID
                WHERE i.DeviceID = @DeviceID AND i.IsActive = 1 AND r.TestResult = 0 ORDER BY i.FaultyImageID", new { DeviceID });
        }

        /// <summary>The device of the UDI with its diagnostic test results, in a response message.</summary>
        public string GetDiagnostic(string UDI)
        {
            var device = DeviceDiagnostic(UDI);
            return JsonConvert.SerializeObject(new Warehouse_xResponseMessage { IsSuccess = device != null, Message = device != null ? "Success" : "Device not registered", Data = device });
        }

        /// <summary>
        /// The quote of the registered device {UDI, Grade, EnterprisePartnerID, CacheManagerID}: the partner's list price of its model at the
        /// grade less the partner's deductions for the tests it failed.
        /// </summary>
        public Warehouse_xPhonemodelQuotedPriceResponse GetQuoteInspectPriceNew(object obj)
        {
            return DeviceQuote<Warehouse_xPhonemodelQuotedPriceResponse>(JObject.FromObject(obj), out _);
        }

        /// <summary>The same quote with the images of the device's failed tests.</summary>
        public CommonImagePriceResponseModel GetPrice_Tests_FailedTestImagesWarehouse_x(object obj)
        {
            var quote = DeviceQuote<CommonImagePriceResponseModel>(JObject.FromObject(obj), out warehouseX_Diagnostic device);
            quote.FailedTestImages = device == null ? new List<FaultyImageModel>() : FailedTestImages(device.DeviceID);
            return quote;
        }

        private static T DeviceQuote<T>(JObject body, out warehouseX_Diagnostic device) where T : Warehouse_xPhonemodelQuotedPriceResponse, new()
        {
            device = DeviceDiagnostic((string)body["UDI"]);
            if (device == null) return new T { UDI = (string)body["UDI"], Message = "Device not registered" };
            int partner = (int?)body["EnterprisePartnerID"] ?? 0;
            var failed = Db.QueryArray(@"SELECT DISTINCT g.TestID FROM Grading g JOIN Warehouse_xDiagnosticResult r ON r.DiagnosticTestID = g.McheckTestID
                WHERE g.EnterprisePartnerID = @EnterprisePartnerID AND r.DeviceID = @DeviceID AND r.TestResult = 0 ORDER BY g.TestID",
                new { EnterprisePartnerID = partner, device.DeviceID }).Select(r => (int)r["TestID"]).ToList();
            var quote = JObject.FromObject(new blSelsaNor_Common(partner, (int?)body["CacheManagerID"] ?? 0).Quote(device.DeviceModelID ?? 0, (string)body["Grade"], failed)).ToObject<T>();
            quote.UDI = device.UDI;
            quote.FailedTestIDs = failed;
            return quote;
        }

        /// <summary>The Base64 text of the full report PDF of the device {UDI}: its details and every test result.</summary>
        public object CreateWarehouse_xDetailPDF(ReposrtPdfRequestMosel obj)
        {
            return ReportPdf(obj, "Warehouse_xDetail.html", false);
        }

        /// <summary>The Base64 text of the lite report PDF of the device {UDI}: its details and its failed tests.</summary>
        public object CreateWarehouse_x_liteDetailPDF(ReposrtPdfRequestMosel obj)
        {
            return ReportPdf(obj, "Warehouse_x_liteDetail.html", true);
        }

        /// <summary>Fills the template of ~/ReportTemplates/ ({Field} of the device, {Rows} of its tests) and makes its PDF; "" for a device not registered.</summary>
        private static string ReportPdf(ReposrtPdfRequestMosel obj, string template, bool failedOnly)
        {
            var device = DeviceDiagnostic(obj?.UDI, obj?.SubscriberProductID ?? 0);
            if (device == null) return "";
            string path = "~/ReportTemplates/" + template, html = File.ReadAllText(HostingEnvironment.MapPath(path) ?? path);
            foreach (var p in typeof(warehouseX_Diagnostic).GetProperties().Where(p => p.Name != "Tests"))
                html = html.Replace("{" + p.Name + "}", WebUtility.HtmlEncode(Convert.ToString(p.GetValue(device))));
            var tests = device.Tests.Where(t => !failedOnly || !t.TestResult).ToList();
            html = html.Replace("{Rows}", string.Concat(tests.Select(t => "<tr><td>" + WebUtility.HtmlEncode(t.TestName) + "</td><td>" + (t.TestResult ? "Passed" : "Failed") + "</td></tr>")))
                .Replace("{Passed}", device.Tests.Count(t => t.TestResult).ToString()).Replace("{Failed}", device.Tests.Count(t => !t.TestResult).ToString());
            return Convert.ToBase64String(HtmlToPdf.FromHtml(html));
        }
    }
}
