/*
 * Drives the gateway's Warehouse endpoints end to end through the shared server fixture. Each test
 * writes orders straight into the SQLite data file, calls the gateway over HTTP, and checks the
 * JSON it answers and sometimes the rows the back end wrote. Send builds the request, signed
 * through ServerFixture.Signed unless told otherwise, and adds the partner and cache manager
 * headers. Call adds the 200 OK check and parses the body, and Post and Get are signed shorthands
 * for it. OrderOf primes the back end before inserting rows. Tests share one data file, so random
 * IMEIs keep their rows apart.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>The Warehouse jobs of the gateway, forwarded to the back-end Warehouse service. Orders are put in the data file as the Online jobs leave them.</summary>
    [Collection("server")]
    public partial class WarehouseTests
    {
        /// <summary>
        /// One generator shared by every test instance, because xUnit builds a new instance per
        /// test; NewIMEI locks it because System.Random is not safe for concurrent use.
        /// </summary>
        private static readonly Random random = new Random();
        /// <summary>
        /// Injected by the "server" collection; it supplies the Gateway and Api clients and the
        /// DataFile path that Sql opens.
        /// </summary>
        private readonly ServerFixture server;

        public WarehouseTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// A null body is sent with no content at all; otherwise it is serialized with Json.NET.
        /// The unsigned branch builds a plain request with a UTF-8 JSON body. Both headers are
        /// added to every request, signed or not, and .Result blocks until the gateway answers.
        /// </summary>
        private HttpResponseMessage Send(HttpMethod method, string path, object body = null, bool signed = true)
        {
            string text = body == null ? null : JsonConvert.SerializeObject(body);
            var request = signed ? ServerFixture.Signed(method, path, text) : new HttpRequestMessage(method, path) { Content = text == null ? null : new StringContent(text, Encoding.UTF8, "application/json") };
            request.Headers.Add("EnterPrisePartnerID", "1");
            request.Headers.Add("CacheManagerID", "7");
            return server.Gateway.SendAsync(request).Result;
        }

        /// <summary>
        /// Any status other than 200 fails the test here, so the tests that expect 401 or 404 go
        /// through Send or the Api client instead. JToken.Parse is used because answers may be an
        /// array, an object, a bare string or a bare bool.
        /// </summary>
        private JToken Call(HttpMethod method, string path, object body = null, bool signed = true)
        {
            var response = Send(method, path, body, signed);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        private JToken Post(string path, object body = null) => Call(HttpMethod.Post, path, body);

        private JToken Get(string path) => Call(HttpMethod.Get, path);

        /// <summary>
        /// Opens a fresh connection per call and returns ExecuteScalar's first column of the first
        /// row, or null when no row matches, which the label check in the order search test relies
        /// on.
        /// </summary>
        private object Sql(string sql)
        {
            using (var con = new SqliteConnection("Data Source=" + server.DataFile))
            {
                con.Open();
                using (var cmd = new SqliteCommand(sql, con)) return cmd.ExecuteScalar();
            }
        }

        private static string NewIMEI()
        {
            // "35" plus 13 random digits gives 15 digits, the length of an IMEI; no Luhn check
            // digit is worked out, unlike the dummy IMEI checked in the FMIP test.
            lock (random) return "35" + string.Concat(Enumerable.Range(0, 13).Select(i => random.Next(10)));
        }

        /// <summary>An order (of partner 1 unless given, of customer 0) with a device of each model given; answers the order detail ids and IMEIs.</summary>
        private (int[] ids, string[] imeis) NewOrder(params int[] models) => OrderOf(1, 0, models);

        /// <summary>
        /// Inserts one Shipped order, then one Received detail priced 100 per model, in model
        /// order. For example, OrderOf(1, 0, 1, 2, 5) answers three ids and three IMEIs, where
        /// ids[1] is the model 2 device.
        /// </summary>
        private (int[] ids, string[] imeis) OrderOf(int partner, long customer, params int[] models)
        {
            Post("gateway/GetWarehouseData"); // the back end makes the tables on its first data access
            // The INSERT returns no rows, so the scalar comes from the trailing SELECT on the same
            // connection; SQLite gives it back as a long.
            long order = (long)Sql($"INSERT INTO Orders (EnterprisePartnerID, CustomerID, OrderStatus) VALUES ({partner}, {customer}, 'Shipped'); SELECT last_insert_rowid();");
            string[] imeis = models.Select(m => NewIMEI()).ToArray();
            int[] ids = models.Select((m, i) => (int)(long)Sql($"INSERT INTO OrderDetail (OrderID, IMEI, DeviceModelID, Price, Status) VALUES ({order}, '{imeis[i]}', {m}, 100, 'Received'); SELECT last_insert_rowid();")).ToArray();
            return (ids, imeis);
        }

        /// <summary>
        /// Decodes the base64 text and compares its first four bytes with the "%PDF" signature that
        /// starts every PDF file.
        /// </summary>
        private static void AssertPdf(JToken base64) => Assert.StartsWith("%PDF", Encoding.ASCII.GetString(Convert.FromBase64String((string)base64).Take(4).ToArray()));

        [Fact]
        public void WarehouseUsersLogInAndChangeTheirPassword()
        {
            // A good login answers the warehouse's name and leaves the password out of the answer.
            var login = Post("gateway/WarehouseUserLoginCheck", new { UserName = "warehouse", Password = "warehouse-demo" });
            Assert.Equal("Sydney warehouse", (string)login["Data"]["Warehouse"]);
            Assert.Null(login["Data"]["Password"]);
            Assert.False((bool)Post("gateway/WarehouseUserLoginCheck", new { UserName = "warehouse", Password = "wrong" })["IsSuccess"]);

            Assert.False((bool)Post("gateway/ResetWarehousePassword", new { UserName = "warehouse", Password = "wrong", NewPassword = "next" })["IsSuccess"]);
            // A reset needs the current password; afterwards the old one no longer logs in.
            Assert.True((bool)Post("gateway/ResetWarehousePassword", new { UserName = "warehouse", Password = "warehouse-demo", NewPassword = "next" })["IsSuccess"]);
            Assert.False((bool)Post("gateway/WarehouseUserLoginCheck", new { UserName = "warehouse", Password = "warehouse-demo" })["IsSuccess"]);
            // Puts the demo password back so later tests and reruns can still log in.
            Assert.True((bool)Post("gateway/ResetWarehousePassword", new { UserName = "warehouse", Password = "next", NewPassword = "warehouse-demo" })["IsSuccess"]);
        }

        [Fact]
        public void WarehouseDataListsTheWarehouses()
        {
            // Only names ending in " warehouse" are compared, so any other rows in the list do not
            // break the test; Sydney must still come before Melbourne.
            Assert.Equal(new[] { "Sydney warehouse", "Melbourne warehouse" }, Post("gateway/GetWarehouseData").Select(w => (string)w["Warehouse"]).Where(w => w.EndsWith(" warehouse")));
        }

        [Fact]
        public void InspectionTestsOfADeviceCategoryCarryTheDevicesMcheckResults()
        {
            // Results are posted out of test ID order to show that the answers are matched by
            // McheckTestID and not by position.
            var results = new[] { new { McheckTestID = 2, TestResult = true }, new { McheckTestID = 3, TestResult = false }, new { McheckTestID = 1, TestResult = true } };
            int run = (int)Post("gateway/McheckInformation", new { UDI = "W-" + NewIMEI(), IMEI = NewIMEI(), DeviceModelID = 1, EnterprisePartnerID = 1, Results = results })["Data"]["McheckInformationID"];
            string query = $"?EnterpriseID=1&EnterprisePartnerID=1&McheckInformationID={run}&DeviceCategoryID=1&DeviceCategoryType=";
            // Category type 0 lists all four tests of category 1 in a fixed order; tests the run
            // has no result for show an empty TestResult.
            Assert.Equal(new[] { "Screen:False", "Camera:", "Battery:True", "Body condition:" }, Get("gateway/InspectionTestDetails" + query + "0").Select(t => t["Test"] + ":" + t["TestResult"]));
            // Type 2 leaves Camera out but keeps the remaining tests in the same order.
            Assert.Equal(new[] { "Screen", "Battery", "Body condition" }, Get("gateway/InspectionTestDetails" + query + "2").Select(t => (string)t["Test"]));
            // The same run under another enterprise answers nothing.
            Assert.Empty(Get($"gateway/InspectionTestDetails?EnterpriseID=2&EnterprisePartnerID=1&McheckInformationID={run}&DeviceCategoryID=1&DeviceCategoryType=0"));
            Assert.Equal("Cosmetic", (string)Get($"gateway/CosmeticTestDetail?EnterpriseID=1&EnterprisePartnerID=1&McheckInformationID={run}").Single()["TestType"]);
            // MCheckDetails answers the same run under its own set of test names.
            Assert.Equal(new[] { "Battery:True", "Display:True", "Touch screen:False" }, Get("gateway/MCheckDetails?McheckInformationID=" + run).Select(t => t["TestName"] + ":" + t["TestResult"]));
        }

        [Fact]
        public void OrderSearchesLabelTheSearchedDeviceWhenItIsLockedLostOrScrap()
        {
            // Three devices in one order; the search below is made for the middle one.
            var order = NewOrder(1, 2, 5);
            Post("gateway/ValidateFMIP", new { IMEI = order.imeis[1], IsLostStolen = true });
            var found = Post("gateway/SearchOrderDetails", new { IMEI = order.imeis[1] });
            // A search by IMEI answers every detail of the device's order, with the searched
            // device moved to the end: ids[0], ids[2], then ids[1].
            Assert.Equal(new[] { order.ids[0], order.ids[2], order.ids[1] }, found.Select(d => (int)d["OrderDetailID"]));
            // Only the searched device carries the lost message, the location status and a PDF
            // label.
            Assert.Equal("This device has found Lost & Stolen.|Awaiting LBS Response", found.Last()["FMIPMessage"] + "|" + found.Last()["DeviceLocation"]);
            AssertPdf(found.Last()["PDFImage"]);
            // searched by IMEI alone, the label is kept under the device's order detail
            Assert.Equal("This device has found Lost & Stolen.", (string)Get("gateway/GetLabelInfo?OrderDetailID=" + order.ids[1])["FMIPMessage"]);
            // The label is stored under the matched detail, never under id 0, even though the
            // search sent no OrderDetailID.
            Assert.Null(Sql("SELECT 1 FROM WarehouseLabel WHERE OrderDetailID = 0"));
            Assert.Null((string)found.First()["PDFImage"]);

            Post("gateway/ValidateFMIP", new { IMEI = order.imeis[0], IsFMIPLocked = true });
            // This variant searches by order and detail id; the locked device gets the FMIP
            // message and the "Awaiting FMIP unlock" location.
            var locked = Post("gateway/SearchOrderDetails_Tortevio", new { OrderID = (int)found[0]["OrderID"], OrderDetailID = order.ids[0] }).Last();
            Assert.Equal("This device is FMIP locked.|Awaiting FMIP unlock", locked["FMIPMessage"] + "|" + locked["DeviceLocation"]);

            // With IsZeroValuePDF set, the device is labelled as zero-value scrap with no location
            // but still gets a PDF; without the flag there is no message.
            var scrap = Post("gateway/SearchOrderDetails_Frank", new { IMEI = order.imeis[2], OrderDetailID = order.ids[2], IsZeroValuePDF = true }).Last();
            Assert.Equal("Recycled device - zero value scrap.", (string)scrap["FMIPMessage"]);
            Assert.Null((string)scrap["DeviceLocation"]);
            AssertPdf(scrap["PDFImage"]);
            Assert.Null((string)Post("gateway/SearchOrderDetails_Frank", new { IMEI = order.imeis[2], OrderDetailID = order.ids[2] }).Last()["FMIPMessage"]);

            // An unknown IMEI answers an empty array on each search route.
            Assert.Empty(Post("gateway/SearchOrderDetails", new { IMEI = NewIMEI() }));
            Assert.Empty(Post("gateway/SearchOrderDetails_Frank", new { IMEI = NewIMEI() }));
            // Goes to the back end directly, unsigned and without the gateway headers, and
            // compares the raw body text.
            Assert.Equal("[]", server.Api.PostAsync("api/Warehouse/SearchOrderDetailsByMiddleCode", new StringContent("{\"IMEI\":\"" + NewIMEI() + "\"}", Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void FmipStateIsRecordedAndCheckedByImei()
        {
            var order = NewOrder(1);
            // ValidateFMIP accepts an unsigned call and answers the detail rows that match the
            // IMEI, with both flags.
            var device = Call(HttpMethod.Post, "gateway/ValidateFMIP", new { IMEI = order.imeis[0], IsFMIPLocked = true }, signed: false).Single();
            Assert.Equal(order.ids[0] + ":True:False", device["OrderDetailID"] + ":" + device["IsFMIPLocked"] + ":" + device["IsLostStolen"]);
            // api/CheckIMEI reads the recorded state back but refuses an unsigned request with
            // 401.
            var state = Get("api/CheckIMEI/" + order.imeis[0]);
            Assert.Equal("True:False", state["IsFMIPLocked"] + ":" + state["IsLostStolen"]);
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Get, "api/CheckIMEI/" + order.imeis[0], signed: false).StatusCode);

            // gateway/CheckIMEI answers false for an IMEI already in OrderDetail and true for a
            // fresh one.
            Assert.False((bool)Call(HttpMethod.Get, "gateway/CheckIMEI?IMEI=" + order.imeis[0], signed: false));
            Assert.True((bool)Call(HttpMethod.Get, "gateway/CheckIMEI?IMEI=" + NewIMEI(), signed: false));
            // A 5-digit IMEI still gets HTTP 200, with the error carried as code "500" in the
            // body.
            Assert.Equal("500", (string)Call(HttpMethod.Get, "gateway/CheckIMEI?IMEI=12345", signed: false).Single()["code"]);

            string dummy = (string)Call(HttpMethod.Get, "gateway/GetDummyIMEI", signed: false).Single()["IMEI"];
            Assert.Matches("^99[0-9]{13}$", dummy);
            // Luhn check: every digit at an odd index from the left is doubled, and 9 is taken off
            // any result above 9, so a 7 becomes 14 and then 5. The digits must then add up to a
            // multiple of 10.
            Assert.Equal(0, dummy.Select((c, i) => { int d = (c - '0') * (i % 2 == 1 ? 2 : 1); return d > 9 ? d - 9 : d; }).Sum() % 10);
            // The dummy IMEI must not belong to any order detail.
            Assert.Equal(0L, (long)Sql($"SELECT COUNT(*) FROM OrderDetail WHERE IMEI = '{dummy}'"));
        }

        [Fact]
        public void OrderDetailStatusChangesAndDevicesGoBackToTheirSeller()
        {
            var order = NewOrder(1, 2);
            // A status update answers the updated row; an unknown detail id answers an empty
            // array.
            Assert.Equal("Awaiting FMIP unlock", (string)Post("gateway/UpdateOrderDetailStatus", new { OrderDetailID = order.ids[0], Status = "Awaiting FMIP unlock" }).Single()["Status"]);
            Assert.Empty(Post("gateway/UpdateOrderDetailStatus", new { OrderDetailID = -1, Status = "Received" }));

            // A first return answers ERRORNUMBER 0 and the new status; returning the same device
            // again answers 50002.
            var returned = Post("gateway/ReturnToSeller", new { OrderDetailID = order.ids[1] }).Single();
            Assert.Equal("0:Returned to seller", returned["ERRORNUMBER"] + ":" + returned["Status"]);
            Assert.Equal(50002, (int)Post("gateway/ReturnToSeller", new { OrderDetailID = order.ids[1] }).Single()["ERRORNUMBER"]);
        }

        [Fact]
        public void ResettingADeviceUnlocksItAndQueuesThePartnersMail()
        {
            var order = NewOrder(2);
            Post("gateway/ValidateFMIP", new { IMEI = order.imeis[0], IsFMIPLocked = true });
            // CurrencySymbol is sent percent-encoded: "%24" is "$", and the mail below shows it
            // decoded as "$350.00".
            var reset = new { OrderDetailID = order.ids[0], EnterprisePartnerID = 1, LanguageID = 0, DeviceCategoryID = 1, SKUID = 1002, QuotedPrice = "350.00", CurrencySymbol = "%24", EmailAddress = "ann@example.com", FirstName = "Ann", ClientName = "Demo Partner" };
            // Resetting a locked device unlocks it and queues a mail to the address given, built
            // from the partner name, the detail id, the model and the quoted price.
            Assert.Equal("Reset, FMIP unlocked", (string)Post("gateway/WarehouseResetDevice", reset).Single()["Status"]);
            Assert.False((bool)Get("api/CheckIMEI/" + order.imeis[0])["IsFMIPLocked"]);
            Assert.Equal("Demo Partner: the lock of your device " + order.ids[0] + " is removed", (string)Sql("SELECT EmailSubject FROM EmailQueue WHERE EmailTo = 'ann@example.com' ORDER BY EmailQueueID DESC"));
            Assert.Contains("Dear Ann,", (string)Sql("SELECT EmailBodyContent FROM EmailQueue WHERE EmailTo = 'ann@example.com' ORDER BY EmailQueueID DESC"));
            // The expected body holds a newline followed by five spaces, so the template's line
            // break and indent must stay as they are.
            Assert.Contains("Apple iPhone 12 128GB (order item " + order.ids[0] + "). Our warehouse has reset the device\n     and goes on with your trade-in of $350.00",
                (string)Sql("SELECT EmailBodyContent FROM EmailQueue WHERE EmailTo = 'ann@example.com' ORDER BY EmailQueueID DESC"));

            // An unknown partner answers code "500" in the body.
            Assert.Equal("500", (string)Post("gateway/WarehouseResetDevice", new { OrderDetailID = order.ids[0], EnterprisePartnerID = 99, LanguageID = 1, DeviceCategoryID = 1 }).Single()["code"]);
        }

        [Fact]
        public void SavedInspectionsBoxTheDeviceByGradeAndPrintItsLabel()
        {
            var order = NewOrder(1, 2);
            // The grade is upper-cased, and the box name is built as W{warehouse}-{grade}-{BoxID};
            // for example warehouse 2, grade "b" and box 17 give "W2-B-17".
            var saved = Post("gateway/SaveInspection", new { OrderDetailID = order.ids[0], WarehouseID = 2, UserName = "warehouse", Grade = "b", FailedTestIDs = new[] { 1 } }).Single();
            Assert.Equal("0:B:W2-B-" + saved["BoxID"], saved["ERRORNUMBER"] + ":" + saved["Grade"] + ":" + saved["BoxName"]);
            AssertPdf(saved["PDFImage"]);
            // Saving the same detail a second time answers 50004.
            Assert.Equal(50004, (int)Post("gateway/SaveInspection", new { OrderDetailID = order.ids[0], WarehouseID = 2, Grade = "A" }).Single()["ERRORNUMBER"]);

            // The Tortevio variant answers 50003 without a grade; with grade B in the same
            // warehouse, the device joins the box opened above.
            Assert.Equal(50003, (int)Post("gateway/SaveInspection_Tortevio", new { OrderDetailID = order.ids[1], WarehouseID = 2 }).Single()["ERRORNUMBER"]);
            Assert.Equal(saved["BoxName"], Post("gateway/SaveInspection_Tortevio", new { OrderDetailID = order.ids[1], WarehouseID = 2, Grade = "B" }).Single()["BoxName"]);

            // The label info answers the stored box, grade and PDF for the detail.
            var label = Get("gateway/GetLabelInfo?OrderDetailID=" + order.ids[0]);
            Assert.Equal(saved["BoxName"] + ":B", label["BoxName"] + ":" + label["Grade"]);
            AssertPdf(label["PDFImage"]);
        }

        [Fact]
        public void ReInspectionTakesAnInspectedDeviceOutOfItsBox()
        {
            var order = NewOrder(3);
            // Re-inspecting a device that was never inspected answers 50005.
            Assert.Equal(50005, (int)Post("gateway/WarehouseDeviceReInspection", new { OrderDetailID = order.ids[0] }).Single()["ERRORNUMBER"]);
            string box = (string)Post("gateway/SaveInspection", new { OrderDetailID = order.ids[0], WarehouseID = 1, Grade = "C" }).Single()["BoxName"];
            var back = Post("gateway/WarehouseDeviceReInspection", new { OrderDetailID = order.ids[0] }).Single();
            // Re-inspection names the box the device left, sets its status and clears its BoxName.
            Assert.Equal("Taken out of box " + box + " for re-inspection|Awaiting re-inspection|", back["ERRORMESSAGE"] + "|" + back["Status"] + "|" + back["BoxName"]);
            // Once out of its box, the device can be saved again with 0 instead of 50004.
            Assert.Equal(0, (int)Post("gateway/SaveInspection", new { OrderDetailID = order.ids[0], WarehouseID = 1, Grade = "A" }).Single()["ERRORNUMBER"]);
        }

        [Fact]
        public void BoxingDetailsListTheDevicesOfEachBox()
        {
            var order = NewOrder(1, 4);
            // Both grade D devices of warehouse 2 go into the same box.
            int box = (int)Post("gateway/SaveInspection", new { OrderDetailID = order.ids[0], WarehouseID = 2, Grade = "D" }).Single()["BoxID"];
            Post("gateway/SaveInspection", new { OrderDetailID = order.ids[1], WarehouseID = 2, Grade = "D" });
            var details = Post("gateway/GetBoxingDetails", new { BoxID = box }).Single();
            // Other tests may box grade D devices in warehouse 2 too, so only this order's ids are
            // kept before comparing; they must still come in save order.
            Assert.Equal(order.ids, details["Devices"].Select(d => (int)d["OrderDetailID"]).Where(order.ids.Contains));
            // Filtering by warehouse includes the box only under its own warehouse.
            Assert.Contains(Post("gateway/GetBoxingDetails", new { WarehouseID = 2 }), b => (int)b["BoxID"] == box);
            Assert.DoesNotContain(Post("gateway/GetBoxingDetails", new { WarehouseID = 1 }), b => (int)b["BoxID"] == box);
        }

        [Fact]
        public void PicturesOfFailedTestsAreSavedAndListedWithTheInspection()
        {
            var order = NewOrder(1);
            // Tests 2 and 1 are marked failed, but pictures are then added only to test 1.
            Post("gateway/SaveInspection", new { OrderDetailID = order.ids[0], WarehouseID = 1, Grade = "C", FailedTestIDs = new[] { 2, 1 } });
            foreach (var image in new[] { "screen-1.jpg", "screen-2.jpg" })
                Assert.True((bool)Post("gateway/SaveTestFailedImageDetail", new { OrderDetailID = order.ids[0], TestID = 1, ImageName = image, ImageURL = "https://images.example/" + image })["IsSuccess"]);
            // A missing ImageURL and an unknown detail are refused with messages; the unknown
            // detail still has an ImageURL so it passes the first check.
            Assert.Equal("TestID and ImageURL are required", (string)Post("gateway/SaveTestFailedImageDetail", new { OrderDetailID = order.ids[0], TestID = 2 })["Message"]);
            Assert.Equal("Unknown order detail", (string)Post("gateway/SaveTestFailedImageDetail", new { OrderDetailID = -1, TestID = 2, ImageURL = "x" })["Message"]);

            Assert.Equal(new[] { "Screen:screen-1.jpg", "Screen:screen-2.jpg" }, Post("gateway/SearchTestFailedImageDetail", new { OrderDetailID = order.ids[0] }).Select(i => i["Test"] + ":" + i["ImageName"]));
            // Every failed test is listed, with the number of its pictures, in the order shown
            // rather than the posted order 2, 1.
            Assert.Equal(new[] { "Screen:2", "Camera:0" }, Post("gateway/InspectionTestFailedDetail", new { OrderDetailID = order.ids[0] }).Select(t => t["Test"] + ":" + t["Images"].Count()));
        }

        [Fact]
        public void TheBackEndTakesForwardedCallsWhateverTheirVerbAndRefusesUnsignedGatewayCalls()
        {
            // Direct back-end calls are accepted whatever their verb, and a POST with an empty,
            // untyped body still answers 200.
            Assert.Equal(HttpStatusCode.OK, server.Api.GetAsync("api/Warehouse/InspectionTestDetails?EnterpriseID=1&EnterprisePartnerID=1&McheckInformationID=0&DeviceCategoryID=1&DeviceCategoryType=0").Result.StatusCode);
            Assert.Equal(HttpStatusCode.OK, server.Api.PostAsync("api/Warehouse/GetWarehouseData", new StringContent("")).Result.StatusCode);
            // The back-end route name keeps the underscore, so the spelling without it answers
            // 404.
            Assert.Equal(HttpStatusCode.NotFound, server.Api.PostAsync("api/Warehouse/SaveInspectionTortevio", new StringContent("{}", Encoding.UTF8, "application/json")).Result.StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Post, "gateway/GetWarehouseData", signed: false).StatusCode);
        }
    }
}
