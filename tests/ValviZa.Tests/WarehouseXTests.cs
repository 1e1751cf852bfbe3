using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>The Warehouse_x jobs of the gateway (in process) and of the back-end API, on the seeded orders, warehouses and users.</summary>
    [Collection("server")]
    public class WarehouseXTests
    {
        private readonly ServerFixture server;
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public WarehouseXTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Posts to the gateway, signed, with the headers given as name, value, ...</summary>
        private JToken Post(string path, object body, params string[] headers)
        {
            var request = ServerFixture.Signed(HttpMethod.Post, path, JsonConvert.SerializeObject(body));
            for (int i = 0; i < headers.Length; i += 2) request.Headers.Add(headers[i], headers[i + 1]);
            var response = server.Gateway.SendAsync(request).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        private JToken Api(HttpMethod method, string path, object body, params string[] headers)
        {
            var request = new HttpRequestMessage(method, path) { Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json") };
            for (int i = 0; i < headers.Length; i += 2) request.Headers.Add(headers[i], headers[i + 1]);
            var response = server.Api.SendAsync(request).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        private void AddDevice(string udi, int model)
        {
            Assert.True((bool)Post("api/Add-device-info", new { UDI = udi, SubscriberProductID = 1, DeviceModelID = model, WarehouseID = 1, UserID = 2 })["IsSuccess"]);
        }

        [Fact]
        public void OrderLookupFindsOrderDetailsByImeiOrIdWithTheirStatus()
        {
            var detail = Post("api/getOrderDetailFromIMEI", new { IMEI = "353288110000011" }, "EnterpriseID", "1");
            Assert.Equal("1|True|Valid User", detail["OrderDetailID"] + "|" + detail["IsValidUser"] + "|" + detail["Message2"]);
            var bulk = Post("api/getOrderDetailsFromIMEIOrOrderDetailID", new { IMEIOrOrderDetailIDs = new[] { "353288110000011", "2", "999" } });
            Assert.Equal(new[] { 1, 2 }, bulk["Data"].Select(d => (int)d["OrderDetailID"]));
            Assert.EndsWith("not found: 999", (string)bulk["Message"]);
            Assert.Equal("Received", (string)Post("api/getOrderDetailStatusWarehouse_X", new { OrderDetailID = 2 })["Data"]["OrderDetailStatus"]);
            Assert.Equal(1, (int)Post("api/CheckUserFromWhichEnterprise", new { UserID = 2, EnterpriseID = 2 })["Data"]["Valid"]);
            Assert.Equal("Created", (string)Api(HttpMethod.Delete, "api/Warehouse_x/Delete", new { IMEI = "358538110000013" })["OrderDetailStatus"]);
            Assert.Equal(0, (int)Api(HttpMethod.Options, "api/Warehouse_x/Options", new { UserID = 1, EnterpriseID = 2 })["Valid"]);
        }

        [Fact]
        public void OrderLookupTellsWhenTheOrderIsOfAnotherEnterpriseOrUnknown()
        {
            var detail = Post("api/getOrderDetailFromIMEI", new { IMEI = "358538110000013" }, "EnterpriseID", "1");
            Assert.Equal("3|False|Invalid User", detail["OrderDetailID"] + "|" + detail["IsValidUser"] + "|" + detail["Message2"]);
            Assert.Equal(JTokenType.Null, Post("api/getOrderDetailFromIMEI", new { IMEI = "000" }, "EnterpriseID", "1").Type);
            Assert.Equal("Order detail not found", (string)Post("api/getOrderDetailStatusWarehouse_X", new { IMEI = "000" })["Message"]);
        }

        [Fact]
        public void QuotesTakeTheInspectedDevicesFailedTestsAndTradeabilityTheGradePrice()
        {
            int cache = new Random().Next(1000, 1000000);
            string grade = "W" + tag, udi = "Q" + tag;
            var upload = new HttpRequestMessage(HttpMethod.Post, "gateway/uploadPrice") { Content = new StringContent(JsonConvert.SerializeObject(new { EnterprisePartnerID = 1, Prices = new[] { new { DeviceModelID = 4, Grade = grade, Price = 500 } } }), Encoding.UTF8, "application/json") };
            upload.Headers.Add("EnterPrisePartnerID", "1");
            upload.Headers.Add("CacheManagerID", cache.ToString());
            server.Gateway.SendAsync(upload).Result.EnsureSuccessStatusCode();
            AddDevice(udi, 4);
            Post("api/InsertDiagnosticsTests", new { UDI = udi, SubscriberProductID = 1, UserID = 2, Tests = new[] { new { DiagnosticTestID = 1, TestResult = true }, new { DiagnosticTestID = 2, TestResult = false } } });
            var quote = Post("api/GetQuoteInspectPrice", new { UDI = udi, Grade = grade, EnterprisePartnerID = 1, CacheManagerID = cache })["Data"];
            Assert.Equal("500|30|350|1", $"{(int)quote["ListPrice"]}|{(int)quote["PercentageDeduction"]}|{(int)quote["Price"]}|{string.Join(",", quote["FailedTestIDs"])}");
            Assert.Equal(350, (int)Post("api/GetQuote_Inspect_Price", new { UDI = udi, Grade = grade }, "EnterPrisePartnerID", "1", "CacheManagerID", cache.ToString())["Price"]);
            Assert.Equal("Device not registered", (string)Post("api/GetQuote_Inspect_Price", new { UDI = "none", Grade = grade }, "EnterPrisePartnerID", "1", "CacheManagerID", cache.ToString())["Message"]);
            Assert.Equal("Samsung", (string)Post("api/getPhoneVendorDetail", new { DeviceModelID = 4 })["Data"]["DeviceVendor"]);
            Assert.Equal("Apple", (string)Post("api/GetVendorDetail", new { DeviceModel = "iPhone 13" })["DeviceVendor"]);
            Assert.Equal("Model not found", (string)Post("api/getPhoneVendorDetail", new { DeviceModelID = 99 })["Message"]);
            var trade = Post("api/Warehouse_xCheckTradeabilty", new { EnterprisePartnerID = 1, CacheManagerID = cache, DeviceModelID = 4, Grade = grade, FailedTestIDs = new[] { 3 } });
            Assert.Equal("True|Device is tradeable|450", trade["IsSuccess"] + "|" + trade["Message"] + "|" + (int)trade["Data"]["Price"]);
            var refused = Api(HttpMethod.Post, "CheckTradeability", new { EnterprisePartnerID = 1, CacheManagerID = cache, DeviceModelID = 4, Grade = "none" + tag });
            Assert.Equal("False|Device is not tradeable: No price for this model and grade", refused["IsSuccess"] + "|" + refused["Message"]);
        }

        [Fact]
        public void WarehousePartnerAndUserLookups()
        {
            Assert.Equal("wx.admin", (string)Post("api/getWarehouseAdminID", new { WarehouseID = 1 })["Data"]["UserName"]);
            Assert.Equal("The warehouse has no admin", (string)Post("api/getWarehouseAdminID", new { WarehouseID = 99 })["Message"]);
            var warehouse = Post("api/getWarehouseDetailForWarehouse_x", new { WarehouseID = 2 })["Data"];
            Assert.Equal("Other Warehouse|Other Enterprise", warehouse["Warehouse"] + "|" + warehouse["Enterprise"]);
            Assert.Equal("Other Partner", (string)Post("api/GetAllPartners", new { EnterpriseID = 2 })["Data"].Single()["EnterprisePartner"]);
            Assert.Equal(new[] { 1, 2 }, Post("api/GetAllUsersByUserID", new { WarehouseID = 1, VendorId = 1 })["Data"]["Warehouse_UserList"].Select(u => (int)u["UserID"]));
            Assert.Equal(new[] { 2 }, Post("api/GetAllUsersByUserID", new { WarehouseID = 1, VendorId = 2 })["Data"]["Warehouse_UserList"].Select(u => (int)u["UserID"]));
            Assert.Equal("wx.other", (string)Api(HttpMethod.Post, "api/Warehouse_x/Post", new { WarehouseID = 2 })["UserName"]);
            Assert.Equal("Demo Warehouse", (string)Api(HttpMethod.Put, "api/Warehouse_x/Put", new { WarehouseID = 1 })["Warehouse"]);
            Assert.Contains(JArray.Parse(server.Api.GetStringAsync("GetAllPartners").Result), p => (string)p["EnterprisePartner"] == "Demo Partner");
        }

        [Fact]
        public void ProcessLogsKeepEachStepOfADevice()
        {
            string udi = "P" + tag;
            Post("gateway/WarehouseProcessLogs", new { UDI = udi, Process = "Received", UserID = 2, WarehouseID = 1 });
            Assert.Equal("UDI and Process are required", (string)Post("gateway/WarehouseProcessLogs", new { UDI = udi })["Message"]);
            var logs = Api(HttpMethod.Post, "api/Warehouse_x/Get", new { UDI = udi, Process = "Erased", UserID = 2, WarehouseID = 1 });
            Assert.Equal(new[] { "Received", "Erased" }, logs["Logs"].Select(l => (string)l["Process"]));
        }

        [Fact]
        public void LoginAcceptsTheRightPasswordAndListsTheUsersDiagnosticTests()
        {
            var login = Post("api/Warehouse_xLogin", new { UserName = "wx.inspector", Password = "wx-inspector-1" });
            Assert.Equal("Inspector|Demo Warehouse", login["Data"]["user"]["UserRole"] + "|" + login["Data"]["user"]["Warehouse"]);
            Assert.Equal("Invalid user name or password", (string)Post("api/Warehouse_xLogin", new { UserName = "wx.inspector", Password = "wrong" })["Message"]);
            var api = Api(HttpMethod.Post, "Warehouse_xLogin", new { UserName = "wx.admin", Password = "wx-admin-1" });
            Assert.Equal(10, api["diagnosticTests"]["Tests"].Count());
            Assert.Equal(JTokenType.Null, Api(HttpMethod.Post, "Warehouse_xLogin", new { UserName = "wx.admin", Password = "wx-other-1" })["user"].Type);
        }

        [Fact]
        public void DeviceInformationIsSavedAndUpdated()
        {
            string udi = "D" + tag;
            AddDevice(udi, 1);
            Assert.Equal("UDI is required", (string)Post("api/Add-device-info", new { IMEI = "353288110000011" })["Message"]);
            var lite = server.Gateway.PostAsync("api/Add_Warehouse_X_LiteDeviceInfo", new StringContent(JsonConvert.SerializeObject(new { UDI = "L" + tag, DeviceModelID = 3 }), Encoding.UTF8, "application/json")).Result;
            Assert.True((bool)JToken.Parse(lite.Content.ReadAsStringAsync().Result)["IsSuccess"]);
            Assert.Equal("Color saved", (string)Post("api/UpdateDevicesColor", new { UDI = udi, SubscriberProductID = 1, Color = "Blue" })["Message"]);
            Assert.Equal("Device not registered", (string)Post("api/UpdateDevicesColor", new { UDI = "none", Color = "Red" })["Message"]);
            Assert.Equal("Custom IMEI saved", (string)Post("api/UpdateCustomIMEI", new { UDI = udi, CustomIMEI = "356938035643809" })["Message"]);
            Assert.Equal("A custom IMEI has 15 digits", (string)Post("api/UpdateCustomIMEI", new { UDI = udi, CustomIMEI = "12345" })["Message"]);
            // the back end registers the device under the subscriber product of the header
            Api(HttpMethod.Post, "AddDeviceInfo", new { UDI = "B" + tag, SubscriberProductID = 1, DeviceModelID = 4 }, "SubscriberProductID", "2");
            Api(HttpMethod.Post, "Add_Warehouse_X_LiteDeviceInfo", new { UDI = "BL" + tag, DeviceModelID = 4 }, "SubscriberProductID", "2");
            Assert.Equal("Device not registered", (string)Api(HttpMethod.Post, "api/UpdateCustomIMEI", new { UDI = "B" + tag, SubscriberProductID = 1, CustomIMEI = "356938035643817" })["Message"]);
            Assert.Equal("Custom IMEI saved", (string)Api(HttpMethod.Post, "api/UpdateCustomIMEI", new { UDI = "B" + tag, SubscriberProductID = 2, CustomIMEI = "356938035643817" })["Message"]);
        }

        [Fact]
        public void DiagnosticResultsAreSavedForTheTestsOfTheSubscriberProduct()
        {
            string udi = "T" + tag;
            AddDevice(udi, 1);
            var saved = Post("api/InsertDiagnosticsTests", new { UDI = udi, SubscriberProductID = 1, Tests = new[] { new { DiagnosticTestID = 1, TestResult = true }, new { DiagnosticTestID = 14, TestResult = true } } });
            Assert.Equal("False|1 test results saved, 1 refused|14", saved["IsSuccess"] + "|" + saved["Message"] + "|" + saved["Data"]["Refused"].Single());
            Assert.Equal("Device not registered", (string)Post("api/InsertDiagnosticsTests", new { UDI = "none", SubscriberProductID = 1 })["Message"]);
            Api(HttpMethod.Post, "AddDeviceInfo", new { UDI = udi }, "SubscriberProductID", "2");
            var api = Api(HttpMethod.Post, "InsertDiagnosticsTests", new { UDI = udi, Tests = new[] { new { DiagnosticTestID = 11, TestResult = true }, new { DiagnosticTestID = 12, TestResult = false } } }, "SubscriberProductID", "2");
            Assert.Equal("True|2 test results saved, 0 refused", api["IsSuccess"] + "|" + api["Message"]);
        }

        [Fact]
        public void UploadedReportIsStoredWithTheMaskedWordsGone()
        {
            string name = "report-" + tag + ".txt";
            var form = new MultipartFormDataContent
            {
                { new StringContent("T" + tag), "UDI" }, { new StringContent("1"), "WarehouseID" }, { new StringContent("2"), "VendorId" },
                { new ByteArrayContent(Encoding.UTF8.GetBytes("Report of T" + tag + "\nPassword: Secret42, Confidential\n")), "report", name }
            };
            var request = new HttpRequestMessage(HttpMethod.Post, "UploadWarehouse_xReport") { Content = form };
            request.Headers.Add("referenceNumber", "REF-" + tag);
            var answer = JToken.Parse(server.Api.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
            Assert.Equal("True|" + name, answer["IsSuccess"] + "|" + answer["Data"]["FileName"]);
            string stored = Directory.GetDirectories(Path.GetTempPath(), "valviza-test-*").Select(run => Path.Combine(run, "DiagnosticReports", name)).Single(File.Exists);
            Assert.Equal("Report of T" + tag + "\n********: ******42, ************\n", File.ReadAllText(stored));
        }
    }
}
