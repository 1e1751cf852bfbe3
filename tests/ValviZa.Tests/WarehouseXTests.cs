/*
 * Drives the Warehouse_x endpoints of both the signed in-process gateway (Post) and the back-end
 * API (Api) against seeded orders, warehouses 121 and 122, and users 121 to 123. Tests register
 * tagged devices with AddDevice, then push them through the later stages, such as diagnostic
 * results, erase and inspect times, faulty images and batches, and read the outcome back from the
 * report and lookup endpoints. Several tests call the same job on both services to show how they
 * differ, for example where the subscriber product or enterprise comes from a header. Prices are
 * uploaded under a random cache ID and a tagged grade, and report periods fall on a random past
 * day, so that each test reads only its own data.
 */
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
        /// <summary>
        /// In-process gateway and back-end API clients shared by every test in the "server"
        /// collection.
        /// </summary>
        private readonly ServerFixture server;
        /// <summary>
        /// Per-test suffix for UDIs, grades, roles and report names, so tests that share the
        /// database never see each other's rows.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public WarehouseXTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Posts to the gateway, signed, with the headers given as name, value, ...</summary>
        private JToken Post(string path, object body, params string[] headers)
        {
            var request = ServerFixture.Signed(HttpMethod.Post, path, JsonConvert.SerializeObject(body));
            // Headers come in name, value pairs. An odd count makes headers[i + 1] run past the
            // end of the array and throw.
            for (int i = 0; i < headers.Length; i += 2) request.Headers.Add(headers[i], headers[i + 1]);
            var response = server.Gateway.SendAsync(request).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        private JToken Api(HttpMethod method, string path, object body, params string[] headers)
        {
            // Back-end calls are not signed, and the JSON body is attached for every method,
            // including DELETE and OPTIONS.
            var request = new HttpRequestMessage(method, path) { Content = new StringContent(JsonConvert.SerializeObject(body), Encoding.UTF8, "application/json") };
            for (int i = 0; i < headers.Length; i += 2) request.Headers.Add(headers[i], headers[i + 1]);
            var response = server.Api.SendAsync(request).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>Registers a device of the user in the warehouse and gives its DeviceID.</summary>
        private int AddDevice(string udi, int model = 1, int user = 122, int warehouse = 121, bool lite = false)
        {
            // The lite flag switches to the Lite registration endpoint. By default the device
            // belongs to inspector 122 in warehouse 121, for product 1 and model 1.
            var added = Post(lite ? "api/Add_Warehouse_X_LiteDeviceInfo" : "api/Add-device-info", new { UDI = udi, SubscriberProductID = 1, DeviceModelID = model, WarehouseID = warehouse, UserID = user });
            Assert.True((bool)added["IsSuccess"]);
            return (int)added["Data"]["DeviceID"];
        }

        [Fact]
        public void OrderLookupFindsOrderDetailsByImeiOrIdWithTheirStatus()
        {
            var detail = Post("api/getOrderDetailFromIMEI", new { IMEI = "353288110001211" }, "EnterpriseID", "1");
            // With the EnterpriseID header set to 1, the order detail of this IMEI is found and
            // flagged as belonging to a valid user.
            Assert.Equal("1211|True|Valid User", detail["OrderDetailID"] + "|" + detail["IsValidUser"] + "|" + detail["Message2"]);
            // The bulk lookup accepts IMEIs and order detail IDs mixed together, returns the ones
            // it finds in order, and names the misses in its message.
            var bulk = Post("api/getOrderDetailsFromIMEIOrOrderDetailID", new { IMEIOrOrderDetailIDs = new[] { "353288110001211", "1212", "999" } });
            Assert.Equal(new[] { 1211, 1212 }, bulk["Data"].Select(d => (int)d["OrderDetailID"]));
            Assert.EndsWith("not found: 999", (string)bulk["Message"]);
            Assert.Equal("Received", (string)Post("api/getOrderDetailStatusWarehouse_X", new { OrderDetailID = 1212 })["Data"]["OrderDetailStatus"]);
            Assert.Equal(1, (int)Post("api/CheckUserFromWhichEnterprise", new { UserID = 122, EnterpriseID = 121 })["Data"]["Valid"]);
            // The back end's DELETE and OPTIONS routes act as lookups here: the first returns an
            // order status by IMEI, the second a Valid flag of 0 for this user and enterprise.
            Assert.Equal("Accepted", (string)Api(HttpMethod.Delete, "api/Warehouse_x/Delete", new { IMEI = "358538110001221" })["OrderDetailStatus"]);
            Assert.Equal(0, (int)Api(HttpMethod.Options, "api/Warehouse_x/Options", new { UserID = 121, EnterpriseID = 121 })["Valid"]);
        }

        [Fact]
        public void OrderLookupTellsWhenTheOrderIsOfAnotherEnterpriseOrUnknown()
        {
            var detail = Post("api/getOrderDetailFromIMEI", new { IMEI = "358538110001221" }, "EnterpriseID", "1");
            // Order 1221 is found but does not belong to enterprise 1, so IsValidUser is false and
            // Message2 says "Invalid User".
            Assert.Equal("1221|False|Invalid User", detail["OrderDetailID"] + "|" + detail["IsValidUser"] + "|" + detail["Message2"]);
            // An unknown IMEI makes the gateway answer a bare JSON null, not an object with a
            // message.
            Assert.Equal(JTokenType.Null, Post("api/getOrderDetailFromIMEI", new { IMEI = "000" }, "EnterpriseID", "1").Type);
            Assert.Equal("Order detail not found", (string)Post("api/getOrderDetailStatusWarehouse_X", new { IMEI = "000" })["Message"]);
        }

        [Fact]
        public void QuotesTakeTheInspectedDevicesFailedTestsAndTradeabilityTheGradePrice()
        {
            int cache = new Random().Next(1000, 1000000);
            string grade = "W" + tag, udi = "Q" + tag;
            // The price upload is built by hand and sent unsigned, and only its status code is
            // checked.
            var upload = new HttpRequestMessage(HttpMethod.Post, "gateway/uploadPrice") { Content = new StringContent(JsonConvert.SerializeObject(new { EnterprisePartnerID = 1, Prices = new[] { new { DeviceModelID = 4, Grade = grade, Price = 500 } } }), Encoding.UTF8, "application/json") };
            upload.Headers.Add("EnterPrisePartnerID", "1");
            upload.Headers.Add("CacheManagerID", cache.ToString());
            server.Gateway.SendAsync(upload).Result.EnsureSuccessStatusCode();
            AddDevice(udi, 4);
            // Test 1 passes and test 2 fails for the new model-4 device, so the quote below
            // deducts only for the failed test.
            Post("api/InsertDiagnosticsTests", new { UDI = udi, SubscriberProductID = 1, UserID = 122, Tests = new[] { new { DiagnosticTestID = 1, TestResult = true }, new { DiagnosticTestID = 2, TestResult = false } } });
            var quote = Post("api/GetQuoteInspectPrice", new { UDI = udi, Grade = grade, EnterprisePartnerID = 1, CacheManagerID = cache })["Data"];
            // The list price of 500 less the 30 % deduction gives 350.
            Assert.Equal("500|30|350|1", $"{(int)quote["ListPrice"]}|{(int)quote["PercentageDeduction"]}|{(int)quote["Price"]}|{string.Join(",", quote["FailedTestIDs"])}");
            // The same quote can be asked with the partner and cache IDs in headers instead of in
            // the body.
            Assert.Equal(350, (int)Post("api/GetQuote_Inspect_Price", new { UDI = udi, Grade = grade }, "EnterPrisePartnerID", "1", "CacheManagerID", cache.ToString())["Price"]);
            Assert.Equal("Device not registered", (string)Post("api/GetQuote_Inspect_Price", new { UDI = "none", Grade = grade }, "EnterPrisePartnerID", "1", "CacheManagerID", cache.ToString())["Message"]);
            Assert.Equal("Samsung", (string)Post("api/getPhoneVendorDetail", new { DeviceModelID = 4 })["Data"]["DeviceVendor"]);
            Assert.Equal("Apple", (string)Post("api/GetVendorDetail", new { DeviceModel = "iPhone 13" })["DeviceVendor"]);
            Assert.Equal("Model not found", (string)Post("api/getPhoneVendorDetail", new { DeviceModelID = 99 })["Message"]);
            // With failed test 3, the asserted price of 450 is 500 less 50.
            var trade = Post("api/Warehouse_xCheckTradeabilty", new { EnterprisePartnerID = 1, CacheManagerID = cache, DeviceModelID = 4, Grade = grade, FailedTestIDs = new[] { 3 } });
            Assert.Equal("True|Device is tradeable|450", trade["IsSuccess"] + "|" + trade["Message"] + "|" + (int)trade["Data"]["Price"]);
            // An untagged "none" grade has no uploaded price, so the back end refuses and passes
            // the reason on in its message.
            var refused = Api(HttpMethod.Post, "CheckTradeability", new { EnterprisePartnerID = 1, CacheManagerID = cache, DeviceModelID = 4, Grade = "none" + tag });
            Assert.Equal("False|Device is not tradeable: No price for this model and grade", refused["IsSuccess"] + "|" + refused["Message"]);
        }

        [Fact]
        public void WarehousePartnerAndUserLookups()
        {
            Assert.Equal("wx.admin", (string)Post("api/getWarehouseAdminID", new { WarehouseID = 121 })["Data"]["UserName"]);
            // Warehouse 99 has no admin user, which is answered with a message instead of a
            // failing status.
            Assert.Equal("The warehouse has no admin", (string)Post("api/getWarehouseAdminID", new { WarehouseID = 99 })["Message"]);
            var warehouse = Post("api/getWarehouseDetailForWarehouse_x", new { WarehouseID = 122 })["Data"];
            Assert.Equal("Warehouse_x Other|Warehouse_x Other Enterprise", warehouse["Warehouse"] + "|" + warehouse["Enterprise"]);
            Assert.Equal("Warehouse_x Other Partner", (string)Post("api/GetAllPartners", new { EnterpriseID = 121 })["Data"].Single()["EnterprisePartner"]);
            // As admin, VendorId 121 sees both seeded users of warehouse 121; as inspector,
            // VendorId 122 sees only itself.
            Assert.Equal(new[] { 121, 122 }, Post("api/GetAllUsersByUserID", new { WarehouseID = 121, VendorId = 121 })["Data"]["Warehouse_UserList"].Select(u => (int)u["UserID"]));
            Assert.Equal(new[] { 122 }, Post("api/GetAllUsersByUserID", new { WarehouseID = 121, VendorId = 122 })["Data"]["Warehouse_UserList"].Select(u => (int)u["UserID"]));
            Assert.Equal("wx.other", (string)Api(HttpMethod.Post, "api/Warehouse_x/Post", new { WarehouseID = 122 })["UserName"]);
            Assert.Equal("Warehouse_x Demo", (string)Api(HttpMethod.Put, "api/Warehouse_x/Put", new { WarehouseID = 121 })["Warehouse"]);
            // This back-end route is a plain GET answering a bare JSON array, not the IsSuccess
            // envelope of the gateway.
            Assert.Contains(JArray.Parse(server.Api.GetStringAsync("GetAllPartners").Result), p => (string)p["EnterprisePartner"] == "Demo Partner");
        }

        [Fact]
        public void ProcessLogsKeepEachStepOfADevice()
        {
            string udi = "P" + tag;
            // The gateway log call is not checked, because the back-end call below shows the
            // Received entry was stored.
            Post("gateway/WarehouseProcessLogs", new { UDI = udi, Process = "Received", UserID = 122, WarehouseID = 121 });
            Assert.Equal("UDI and Process are required", (string)Post("gateway/WarehouseProcessLogs", new { UDI = udi })["Message"]);
            // The back end adds the Erased step and returns the device's whole log, so both steps
            // come back in the order they were logged.
            var logs = Api(HttpMethod.Post, "api/Warehouse_x/Get", new { UDI = udi, Process = "Erased", UserID = 122, WarehouseID = 121 });
            Assert.Equal(new[] { "Received", "Erased" }, logs["Logs"].Select(l => (string)l["Process"]));
        }

        [Fact]
        public void LoginAcceptsTheRightPasswordAndListsTheUsersDiagnosticTests()
        {
            var login = Post("api/Warehouse_xLogin", new { UserName = "wx.inspector", Password = "wx-inspector-1" });
            // The gateway wraps the login answer in Data, and the user carries its role and
            // warehouse names.
            Assert.Equal("Inspector|Warehouse_x Demo", login["Data"]["user"]["UserRole"] + "|" + login["Data"]["user"]["Warehouse"]);
            Assert.Equal("Invalid user name or password", (string)Post("api/Warehouse_xLogin", new { UserName = "wx.inspector", Password = "wrong" })["Message"]);
            var api = Api(HttpMethod.Post, "Warehouse_xLogin", new { UserName = "wx.admin", Password = "wx-admin-1" });
            // The back end answers the login unwrapped, with the 10 diagnostic tests of product 1.
            Assert.Equal(10, api["diagnosticTests"]["Tests"].Count());
            // A wrong password at the back end gives a null user instead of a failure message.
            Assert.Equal(JTokenType.Null, Api(HttpMethod.Post, "Warehouse_xLogin", new { UserName = "wx.admin", Password = "wx-other-1" })["user"].Type);
        }

        [Fact]
        public void DeviceInformationIsSavedAndUpdated()
        {
            string udi = "D" + tag;
            AddDevice(udi, 1);
            Assert.Equal("UDI is required", (string)Post("api/Add-device-info", new { IMEI = "353288110001211" })["Message"]);
            // The Lite registration is posted without a signature and still succeeds.
            var lite = server.Gateway.PostAsync("api/Add_Warehouse_X_LiteDeviceInfo", new StringContent(JsonConvert.SerializeObject(new { UDI = "L" + tag, DeviceModelID = 3 }), Encoding.UTF8, "application/json")).Result;
            Assert.True((bool)JToken.Parse(lite.Content.ReadAsStringAsync().Result)["IsSuccess"]);
            Assert.Equal("Color saved", (string)Post("api/UpdateDevicesColor", new { UDI = udi, SubscriberProductID = 1, Color = "Blue" })["Message"]);
            Assert.Equal("Device not registered", (string)Post("api/UpdateDevicesColor", new { UDI = "none", Color = "Red" })["Message"]);
            Assert.Equal("Custom IMEI saved", (string)Post("api/UpdateCustomIMEI", new { UDI = udi, CustomIMEI = "356938035643809" })["Message"]);
            // A custom IMEI is refused unless it has 15 digits.
            Assert.Equal("A custom IMEI has 15 digits", (string)Post("api/UpdateCustomIMEI", new { UDI = udi, CustomIMEI = "12345" })["Message"]);
            // the back end registers the device under the subscriber product of the header
            Api(HttpMethod.Post, "AddDeviceInfo", new { UDI = "B" + tag, SubscriberProductID = 1, DeviceModelID = 4 }, "SubscriberProductID", "2");
            Api(HttpMethod.Post, "Add_Warehouse_X_LiteDeviceInfo", new { UDI = "BL" + tag, DeviceModelID = 4 }, "SubscriberProductID", "2");
            // The device was registered under product 2 from the header, so looking it up as
            // product 1 fails and as product 2 succeeds.
            Assert.Equal("Device not registered", (string)Api(HttpMethod.Post, "api/UpdateCustomIMEI", new { UDI = "B" + tag, SubscriberProductID = 1, CustomIMEI = "356938035643817" })["Message"]);
            Assert.Equal("Custom IMEI saved", (string)Api(HttpMethod.Post, "api/UpdateCustomIMEI", new { UDI = "B" + tag, SubscriberProductID = 2, CustomIMEI = "356938035643817" })["Message"]);
        }

        [Fact]
        public void DiagnosticResultsAreSavedForTheTestsOfTheSubscriberProduct()
        {
            string udi = "T" + tag;
            AddDevice(udi, 1);
            var saved = Post("api/InsertDiagnosticsTests", new { UDI = udi, SubscriberProductID = 1, Tests = new[] { new { DiagnosticTestID = 1, TestResult = true }, new { DiagnosticTestID = 14, TestResult = true } } });
            // Test 14 does not belong to product 1, so it is refused while test 1 is saved. A
            // single refusal makes IsSuccess false even though one result was stored.
            Assert.Equal("False|1 test results saved, 1 refused|14", saved["IsSuccess"] + "|" + saved["Message"] + "|" + saved["Data"]["Refused"].Single());
            Assert.Equal("Device not registered", (string)Post("api/InsertDiagnosticsTests", new { UDI = "none", SubscriberProductID = 1 })["Message"]);
            // Registers the same UDI again under product 2 from the header, so that tests 11 and
            // 12 are accepted for it.
            Api(HttpMethod.Post, "AddDeviceInfo", new { UDI = udi }, "SubscriberProductID", "2");
            var api = Api(HttpMethod.Post, "InsertDiagnosticsTests", new { UDI = udi, Tests = new[] { new { DiagnosticTestID = 11, TestResult = true }, new { DiagnosticTestID = 12, TestResult = false } } }, "SubscriberProductID", "2");
            Assert.Equal("True|2 test results saved, 0 refused", api["IsSuccess"] + "|" + api["Message"]);
        }

        [Fact]
        public void UploadedReportIsStoredWithTheMaskedWordsGone()
        {
            string name = "report-" + tag + ".txt";
            // A multipart form with the UDI, warehouse and vendor fields and a text file whose
            // second line holds words the upload must mask.
            var form = new MultipartFormDataContent
            {
                { new StringContent("T" + tag), "UDI" }, { new StringContent("121"), "WarehouseID" }, { new StringContent("122"), "VendorId" },
                { new ByteArrayContent(Encoding.UTF8.GetBytes("Report of T" + tag + "\nPassword: Secret42, Confidential\n")), "report", name }
            };
            var request = new HttpRequestMessage(HttpMethod.Post, "UploadWarehouse_xReport") { Content = form };
            request.Headers.Add("referenceNumber", "REF-" + tag);
            var answer = JToken.Parse(server.Api.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
            Assert.Equal("True|" + name, answer["IsSuccess"] + "|" + answer["Data"]["FileName"]);
            // The stored file is looked for in every temporary "valviza-test-*" run folder; Single
            // fails if none or more than one of them holds this tagged name.
            string stored = Directory.GetDirectories(Path.GetTempPath(), "valviza-test-*").Select(run => Path.Combine(run, "DiagnosticReports", name)).Single(File.Exists);
            // Masked words are replaced character by character while digits stay: "Password"
            // becomes eight asterisks, "Secret42" becomes six asterisks followed by 42, and
            // "Confidential" becomes twelve asterisks.
            Assert.Equal("Report of T" + tag + "\n********: ******42, ************\n", File.ReadAllText(stored));
            var bare = new HttpRequestMessage(HttpMethod.Post, "UploadWarehouse_xReport") { Content = new MultipartFormDataContent { { new StringContent("T" + tag), "UDI" } } };
            bare.Headers.Add("referenceNumber", "REF-" + tag);
            // An upload without the report file part ends in a server error instead of a refusal
            // message.
            Assert.Equal(HttpStatusCode.InternalServerError, server.Api.SendAsync(bare).Result.StatusCode); // no report file
        }

        /// <summary>
        /// Erasing runs from start for eraseMinutes, and inspection begins when erasing ends and
        /// lasts inspectMinutes; with eraseMinutes 10 and inspectMinutes 4, the sync records 600 s
        /// of erasing and 240 s of inspecting.
        /// </summary>
        private void Sync(string udi, DateTime start, int eraseMinutes, string status, int inspectMinutes)
        {
            Api(HttpMethod.Post, "api/ForceSyncInspectionData", new { UDI = udi, SubscriberProductID = 1, EraseStartDate = start, EraseEndDate = start.AddMinutes(eraseMinutes), EraseStatus = status,
                InspectStartDate = start.AddMinutes(eraseMinutes), InspectEndDate = start.AddMinutes(eraseMinutes + inspectMinutes) });
        }

        [Fact]
        public void ReportsCountAndAverageTheDevicesOfTheUsersWarehouseAndPeriod()
        {
            var random = new Random();
            // A random day between 1990 and 2019 lets the period query pick up only the three
            // devices synced below.
            var day = new DateTime(1990 + random.Next(30), 1 + random.Next(12), 1 + random.Next(28));
            AddDevice("R1" + tag);
            AddDevice("R2" + tag, user: 121);
            // R3 is registered through the Lite endpoint, so it counts in the Lite report and not
            // in the full one.
            AddDevice("R3" + tag, lite: true);
            Sync("R1" + tag, day.AddHours(9), 10, "Erased", 4);
            Sync("R2" + tag, day.AddHours(9.5), 20, "Failed", 6);
            Sync("R3" + tag, day.AddHours(11), 5, "Erased", 2);
            var period = new { WarehouseID = 121, VendorId = 121, SubscriberProductID = 1, FromDate = day, ToDate = day.AddDays(1) };
            var report = Post("api/GetWarehouse_xReport", period)["Data"];
            // Only R1 and R2 count: R1 was erased and R2 failed, both were inspected, and none is
            // still in progress.
            Assert.Equal("2|1|1|2|0", $"{report["TotalDevices"]}|{report["Erased"]}|{report["EraseFailed"]}|{report["Inspected"]}|{report["InProgress"]}");
            // R1 erased for 10 minutes and R2 for 20, giving 600 and 1200 seconds.
            Assert.Equal(new[] { 600, 1200 }, report["Devices"].Select(d => (int)d["EraseSeconds"]));
            // VendorId 122 limits the report to the inspector's own devices, leaving R1.
            Assert.Equal("R1" + tag, (string)Api(HttpMethod.Post, "api/GetWarehouse_xReport", new { period.WarehouseID, VendorId = 122, period.FromDate, period.ToDate })["Devices"].Single()["UDI"]);
            Assert.Equal("R3" + tag, (string)Post("api/GetWarehouse_x_Lite_Full_Report", period)["Data"]["Devices"].Single()["UDI"]);
            Assert.Empty(Api(HttpMethod.Post, "api/GetWarehouse_x_Lite_Full_Report", new { period.WarehouseID, VendorId = 121, FromDate = day.AddDays(1), ToDate = day.AddDays(2) })["Devices"]);
            var inspectors = Post("api/GetAverageReport", period)["Data"]["Inspectors"];
            // The inspector has R1 and R3: (600 + 300) / 2 = 450 s of erasing and (240 + 120) / 2
            // = 180 s of inspecting. The admin has only R2: 1200 s and 360 s.
            Assert.Equal(new[] { "wx.inspector 2 450 180", "wx.admin 1 1200 360" }, inspectors.Select(i => $"{i["UserName"]} {i["Devices"]} {i["AverageEraseSeconds"]} {i["AverageInspectSeconds"]}"));
            // Devices are grouped by the hour of their erase start: R1 (9:00) and R2 (9:30) fall
            // in hour 9 with an average of (240 + 360) / 2 = 300 s of inspecting, and R3 falls in
            // hour 11 with 120 s.
            Assert.Equal(new[] { "9 2 300", "11 1 120" }, Api(HttpMethod.Post, "api/GetHourlyReport", period)["Hours"].Select(h => $"{h["Hour"]} {h["Devices"]} {h["AverageInspectSeconds"]}"));
            // R1 inspected for 4 minutes, which gives 240 seconds.
            Assert.Equal(240, (int)Post("api/GetWarehouse_xliteReport", new { UDI = "R1" + tag })["Data"]["InspectSeconds"]);
            Assert.Equal("Device not registered", (string)Post("api/GetWarehouse_xliteReport", new { UDI = "none" })["Message"]);
        }

        [Fact]
        public void RolesAreAddedChangedDeletedAndListedWithTheirPermissions()
        {
            // The permissions list repeats "reports" in another case; only the name conflict on
            // the next line is asserted.
            int role = (int)Post("api/AddUpdateRoles", new { RoleID = 0, Role = "Lead " + tag, Permissions = new[] { "reports", "erase", "Reports" } })["Data"]["RoleID"];
            // The role name check ignores case, so "lead" clashes with "Lead".
            Assert.Equal("A role of this name exists", (string)Post("api/AddUpdateRoles", new { RoleID = 0, Role = "lead " + tag })["Message"]);
            Assert.Equal("Role updated", (string)Post("api/AddUpdateRoles", new { RoleID = role, Role = "Supervisor " + tag, Permissions = new[] { "reports", "roles" } })["Message"]);
            Assert.Equal("Role deleted", (string)Post("api/DeleteResetRoles", new { RoleID = role, IsActive = false })["Message"]);
            // Role 2 still has active users, so it cannot be deleted.
            Assert.Equal("The role has active users", (string)Post("api/DeleteResetRoles", new { RoleID = 2, IsActive = false })["Message"]);
            var response = server.Gateway.SendAsync(ServerFixture.Signed(HttpMethod.Get, "api/GetRoles")).Result;
            var listed = JToken.Parse(response.Content.ReadAsStringAsync().Result)["Roles"].Single(r => (int)r["RoleID"] == role);
            // The listing shows the renamed role, inactive after its deletion, with the
            // permissions of the last update.
            Assert.Equal("Supervisor " + tag + "|False|reports,roles", listed["Role"] + "|" + listed["IsActive"] + "|" + string.Join(",", listed["Permissions"]));
        }

        [Fact]
        public void DeviceWalkedThroughEraseAndInspectShowsItsTimesInTheReports()
        {
            string udi = "W" + tag, other = "V" + tag;
            AddDevice(udi);
            AddDevice(other, user: 121);
            var inspector = new { UserID = 122, WarehouseID = 121, SubscriberProductID = 1, UDIs = new[] { udi, other } };
            // The inspector may start erasing only its own device; other belongs to admin 121 and
            // is named as refused.
            Assert.Equal("1 devices erasing; not found or not allowed: " + other, (string)Post("api/UpdateErasedStartDate", inspector)["Message"]);
            // Any erase status other than Erased or Failed is refused.
            Assert.Equal("Status is Erased or Failed", (string)Post("api/UpdateErasedStatus", new { UDI = udi, SubscriberProductID = 1, Status = "Done" })["Message"]);
            Assert.True((bool)Post("api/UpdateErasedStatus", new { UDI = udi, SubscriberProductID = 1, Status = "Erased" })["IsSuccess"]);
            // An unknown UDI is reported in the message, with a count of zero.
            Assert.Equal("0 devices in error; not found or not allowed: none", (string)Post("api/UpdateErrorStatus", new { UDI = "none", SubscriberProductID = 1, ErrorMessage = "Locked" })["Message"]);
            Assert.True((bool)Post("api/UpdateContentAfterErase", new { UDI = udi, SubscriberProductID = 1, IMEI = "353288110001211", Color = "Black" })["IsSuccess"]);
            Assert.True((bool)Post("api/UpdateInspectStartDate", new { inspector.UserID, inspector.WarehouseID, inspector.SubscriberProductID, UDIs = new[] { udi } })["IsSuccess"]);
            // The admin starts inspecting its own device by itself, through the single-device
            // endpoint.
            Assert.True((bool)Post("api/UpdateInspectSingleStartDate", new { UserID = 121, WarehouseID = 121, SubscriberProductID = 1, UDI = other })["IsSuccess"]);
            var lite = server.Gateway.PostAsync("api/UpdateInspectStartDate_X_lite", new StringContent(JsonConvert.SerializeObject(new { UDIs = new[] { udi } }), Encoding.UTF8, "application/json")).Result;
            // The unsigned Lite call with no user or product finds no allowed device and names the
            // UDI.
            Assert.Equal("0 devices inspecting; not found or not allowed: " + udi, (string)JToken.Parse(lite.Content.ReadAsStringAsync().Result)["Message"]);
            // The back end marks the erase and inspect step of the given UDIs and returns how many
            // rows it changed.
            Assert.Equal(1, (int)Api(HttpMethod.Post, "api/EraseInspect", new { UDIs = new[] { udi }, SubscriberProductID = 1 })["Data"]["Updated"]);
            Assert.True((bool)Post("api/UpdateErrorStatus", new { UDI = other, SubscriberProductID = 1, ErrorMessage = "Locked" })["IsSuccess"]);
            // With no dates in the request, the report still lists the warehouse's devices,
            // including both walked here.
            var devices = Post("api/GetWarehouse_xReport", new { WarehouseID = 121, VendorId = 121, SubscriberProductID = 1 })["Data"]["Devices"];
            var walked = devices.Single(d => (string)d["UDI"] == udi);
            Assert.Equal("Erased|Black", walked["EraseStatus"] + "|" + walked["Color"]);
            // The steps run within moments of one another, so only non-negative durations can be
            // asserted.
            Assert.True((double)walked["EraseSeconds"] >= 0 && (double)walked["InspectSeconds"] >= 0);
            // The error call on other turned its status into Error and kept the message "Locked".
            Assert.Equal("Error|Locked", devices.Single(d => (string)d["UDI"] == other)["EraseStatus"] + "|" + devices.Single(d => (string)d["UDI"] == other)["ErrorMessage"]);
        }

        [Fact]
        public void FaultyImagesAreKeptListedAndReset()
        {
            int device = AddDevice("F" + tag);
            Post("api/InsertDiagnosticsTests", new { UDI = "F" + tag, SubscriberProductID = 1, Tests = new[] { new { DiagnosticTestID = 2, TestResult = false }, new { DiagnosticTestID = 5, TestResult = false } } });
            // The first image is given by DeviceID, the second by UDI with its product, and the
            // third matches no device and is refused.
            var saved = Post("api/InsertFaultyImages", new object[] { new { DeviceID = device, DiagnosticTestID = 2, Image = "display.png" },
                new { UDI = "F" + tag, SubscriberProductID = 1, DiagnosticTestID = 5, Image = "camera.png" }, new { DeviceID = 0, UDI = "none", DiagnosticTestID = 1, Image = "x.png" } });
            Assert.Equal("2 images saved, 1 refused", (string)saved["Message"]);
            // Reads the image names of the device each time it is called, so the list can be
            // checked again after each reset or re-run.
            Func<string[]> images = () => JToken.Parse(server.Gateway.SendAsync(ServerFixture.Signed(HttpMethod.Get, "api/GetFaultyImages/" + device)).Result.Content.ReadAsStringAsync().Result)["Data"].Select(i => (string)i["Image"]).ToArray();
            Assert.Equal(new[] { "display.png", "camera.png" }, images());
            Assert.Equal("1 images reset", (string)Post("api/Warehouse_xResetFailTestImage", new { DeviceID = device, DiagnosticTestID = 2 })["Message"]);
            // The second reset of the same test finds nothing left and says so.
            Assert.Equal("No images of the test", (string)Post("api/Warehouse_xResetFailTestImage", new { DeviceID = device, DiagnosticTestID = 2 })["Message"]);
            Assert.Equal(new[] { "camera.png" }, images());
            // a failed test run again that passes has no faulty images
            Post("api/InsertDiagnosticsTests", new { UDI = "F" + tag, SubscriberProductID = 1, Tests = new[] { new { DiagnosticTestID = 5, TestResult = true } } });
            Assert.Empty(images());
            // Once the failed test passes on a re-run, the price answer also lists no faulty
            // images.
            Assert.Empty(Post("api/GetPrice_Tests_FailedTestImagesWarehouse_x", new { UDI = "F" + tag })["price"]["FailedTestImages"]);
        }

        [Fact]
        public void HelpDownloadsStreamTheManualAndTheGuide()
        {
            var manual = server.Gateway.SendAsync(ServerFixture.Signed(HttpMethod.Get, "api/GetUserManual")).Result;
            Assert.Equal("application/octet-stream", manual.Content.Headers.ContentType.MediaType);
            Assert.StartsWith("%PDF", Encoding.ASCII.GetString(manual.Content.ReadAsByteArrayAsync().Result));
            var guide = server.Gateway.SendAsync(ServerFixture.Signed(HttpMethod.Get, "api/GetUserGuide")).Result;
            Assert.EndsWith("Warehouse_X_Guide.mp4", guide.Content.Headers.ContentDisposition.FileName);
            // Bytes 4 to 7 of an MP4 file hold the "ftyp" box type, so this checks that the guide
            // is an MP4 stream.
            Assert.Equal("ftyp", Encoding.ASCII.GetString(guide.Content.ReadAsByteArrayAsync().Result, 4, 4));
        }

        [Fact]
        public void BatchIsValidOnlyWithDevicesOfTheWarehousesUsers()
        {
            AddDevice("B1" + tag);
            AddDevice("B2" + tag, user: 121);
            // B3 belongs to user 123 in warehouse 122, outside the warehouse whose batch is
            // validated.
            AddDevice("B3" + tag, user: 123, warehouse: 122);
            var valid = Post("gateway/Warehouse_xValidateBatchID", new { UserID = 121, WarehouseID = 121, SubscriberProductID = 1, BatchID = "B" + tag, UDIs = new[] { "B1" + tag, "B2" + tag } })["Data"];
            Assert.Equal("True|Batch is valid", valid["IsValid"] + "|" + valid["Message"]);
            var refused = Post("gateway/Warehouse_xValidateBatchID", new { UserID = 121, WarehouseID = 121, SubscriberProductID = 1, BatchID = "C" + tag, UDIs = new[] { "B1" + tag, "B3" + tag } })["Data"];
            // The refused batch names only the device from the other warehouse.
            Assert.Equal("False|B3" + tag, refused["IsValid"] + "|" + refused["RefusedUDIs"].Single());
            // The inspector cannot batch a device of admin 121, even though both are in warehouse
            // 121.
            Assert.False((bool)Post("gateway/Warehouse_xValidateBatchID", new { UserID = 122, WarehouseID = 121, SubscriberProductID = 1, BatchID = "D" + tag, UDIs = new[] { "B2" + tag } })["Data"]["IsValid"]);
        }

        [Fact]
        public void LostOrStolenStatusShowsInTheOrderLookup()
        {
            var update = Post("api/UpdateLostStolenStatus", new { IMEIOrOrderDetailIDs = new[] { "354071150001212", "1221" }, IsLostStolen = true }, "EnterpriseID", "1");
            // Order 1221 belongs to another enterprise, so only the IMEI's order detail is
            // flagged.
            Assert.Equal("1 order details updated; not found or of another enterprise: 1221", (string)update["Message"]);
            Assert.True((bool)Post("api/getOrderDetailFromIMEI", new { IMEI = "354071150001212" }, "EnterpriseID", "1")["IsLostStolen"]);
            // Clearing the flag is sent without the EnterpriseID header and still succeeds.
            Assert.True((bool)Post("api/UpdateLostStolenStatus", new { IMEIOrOrderDetailIDs = new[] { "1212" }, IsLostStolen = false })["IsSuccess"]);
            Assert.False((bool)Post("api/getOrderDetailStatusWarehouse_X", new { OrderDetailID = 1212 })["Data"]["IsLostStolen"]);
        }
    }
}
