/*
 * Tests the retail store flow through the signed gateway as partner 1 with cache id 17. Store
 * trade-ins land in that store's back of house, where devices can be reported lost, given asset
 * tags, aged or closed into a box, and each of these changes leaves a notification. Each test
 * creates its own stores, named with a per-instance tag, so lists per store hold only that test's
 * devices. Lookups by transaction id, temporary orders and their rejection, mCheck results grouped
 * two ways, the VAT form PDF and non-tradeable leads are covered as well.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>Retail stores: the back of house, store trade-ins, device test results, the VAT form and non-tradeable leads.</summary>
    [Collection("server")]
    public class RetailTests
    {
        private readonly ServerFixture server;
        /// <summary>
        /// xUnit builds a new instance for each test, so each test gets its own tag for store
        /// names, transaction ids, asset tags and test group names.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// One generator is shared by all instances. Imei locks it because Random is not
        /// thread-safe.
        /// </summary>
        private static readonly Random random = new Random();

        public RetailTests(ServerFixture server)
        {
            this.server = server;
        }

        private HttpResponseMessage Send(string path, object body)
        {
            // A string body is sent as it is, and anything else is serialized. Either way, the
            // same text is signed.
            var request = ServerFixture.Signed(HttpMethod.Post, path, body as string ?? JsonConvert.SerializeObject(body));
            request.Headers.Add("EnterPrisePartnerID", "1");
            request.Headers.Add("CacheManagerID", "17");
            return server.Gateway.SendAsync(request).Result;
        }

        private JToken Post(string path, object body)
        {
            var response = Send(path, body);
            // Any status other than OK fails the test here, so Post only suits calls expected to
            // succeed at the HTTP level.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        private static string Imei(string tac = "35328811")
        {
            // The eight-digit TAC plus seven random digits makes a fifteen-digit IMEI.
            lock (random) return tac + random.Next(1000000, 9999999);
        }

        /// <summary>
        /// Creates a store for partner 1 and returns its StoreID. Adding the tag to the name keeps
        /// the store unique to the test.
        /// </summary>
        private int Store(string name = "Store") => (int)server.PostJson("gateway/CreateStore", new { EnterprisePartnerID = 1, Store = name + " " + tag })["Data"]["StoreID"];

        /// <summary>
        /// Completes a store trade-in of the given device id at a quote of 100 and returns the new
        /// OrderDetailID. A random IMEI is used when none is given.
        /// </summary>
        private int Trade(int store, int deviceId, string imei = null) =>
            (int)Post("gateway/OrderCompleteTransaction", new { StoreID = store, FirstName = "Ada", DeviceID = deviceId, IMEI = imei ?? Imei(), QuotedPrice = 100 })["Data"]["OrderDetailID"];

        /// <summary>
        /// Sorting the ids keeps comparisons independent of the order the server lists the devices
        /// in.
        /// </summary>
        private int[] Ids(string path, object body) => Post(path, body).Select(d => (int)d["OrderDetailID"]).OrderBy(i => i).ToArray();

        [Fact]
        public void BackOfHouseListsTheStoresDevicesWithTheirModelNames()
        {
            int store = Store(), other = Store("Other");
            // Device ids 1001 and 2001 resolve to model names, but device 0 has none, so its
            // ModelName comes back null.
            int iphone = Trade(store, 1001), galaxy = Trade(store, 2001), unknown = Trade(store, 0);
            var boh = Post("gateway/BOHDetail", new { StoreID = store });
            Assert.Equal(new[] { "iPhone 12 64 GB", "Galaxy S21 128 GB", null }, new[] { iphone, galaxy, unknown }.Select(id => (string)boh.Single(d => (int)d["OrderDetailID"] == id)["ModelName"]));
            // TAC is the first eight digits of the IMEI, the fixed prefix that Imei uses.
            Assert.Equal("35328811", (string)boh.Single(d => (int)d["OrderDetailID"] == iphone)["TAC"]);
            // The other store has no trade-ins, so its list is empty.
            Assert.Empty(Post("gateway/BOHDetail", new { StoreID = other }));
            Assert.Equal(new[] { iphone, galaxy, unknown }, Ids("gateway/GetStatusForBOH", new { StoreID = store, OrderStatus = "In store" }));
            // Without a signature, BOHDetail answers 401.
            Assert.Equal(401, (int)server.Gateway.PostAsync("gateway/BOHDetail", new StringContent("{\"StoreID\":1}", Encoding.UTF8, "application/json")).Result.StatusCode);
        }

        [Fact]
        public void LostDevicesAssetTagsAndNotificationsShowInTheNextList()
        {
            int store = Store();
            int kept = Trade(store, 1001), lost = Trade(store, 1003);
            // Reporting the device lost takes it out of the back of house, so a second report is
            // refused.
            Assert.True((bool)Post("gateway/SaveLostDevice", new { OrderDetailID = lost, Reason = "Missing at count" })["IsSuccess"]);
            Assert.Equal("The device is not in a back of house", (string)Post("gateway/SaveLostDevice", new { OrderDetailID = lost })["Message"]);
            var lostList = Post("gateway/GetLostDevices", new { StoreID = store });
            Assert.Equal("iPhone 13 128 GB|Lost", (string)lostList.Single()["ModelName"] + "|" + lostList.Single()["OrderStatus"]);
            Assert.Equal(new[] { kept }, Ids("gateway/BOHDetail", new { StoreID = store }));

            Assert.True((bool)Post("gateway/save-assets-detail", new { OrderDetailID = kept, Asset = "TAG-" + tag })["IsSuccess"]);
            // An empty asset tag is refused with a message.
            Assert.Equal("Asset is required", (string)Post("gateway/save-assets-detail", new { OrderDetailID = kept, Asset = "" })["Message"]);
            Assert.Equal("TAG-" + tag, (string)Post("gateway/BOHDetail", new { StoreID = store }).Single()["Asset"]);

            var notices = Post("gateway/getBohNotificationDetails", new { StoreID = store })["Data"];
            // The lost report leaves a notification quoting the device id and the reason given.
            Assert.Equal("Device " + lost + " reported lost: Missing at count", (string)notices.Single()["Notification"]);
            // Store 0 is refused as unknown.
            Assert.Equal("Unknown store", (string)Post("gateway/getBohNotificationDetails", new { StoreID = 0 })["Message"]);
        }

        [Fact]
        public void ClosingABoxTakesItsDevicesOutOfTheBackOfHouse()
        {
            int store = Store(), other = Store("Other");
            int a = Trade(store, 1001), b = Trade(store, 1002), c = Trade(store, 1003), elsewhere = Trade(other, 1001);
            // A box that includes a device from another store is refused, naming that device. An
            // empty device list is refused as well.
            Assert.Equal("Not in the store's back of house: " + elsewhere, (string)Post("gateway/BoxClose", new { StoreID = store, OrderDetailIDs = new[] { a, elsewhere } })["Message"]);
            Assert.Equal("No devices to put in the box", (string)Post("gateway/BoxClose", new { StoreID = store, OrderDetailIDs = new int[0] })["Message"]);
            // Closing a and b returns a box id. Both move to Box closed with that BoxID and leave
            // the back of house, where only c remains.
            int box = (int)Post("gateway/BoxClose", new { StoreID = store, BoxName = "Box 1", OrderDetailIDs = new[] { a, b } })["Data"]["BoxID"];
            Assert.Equal(new[] { c }, Ids("gateway/BOHDetail", new { StoreID = store }));
            var closed = Post("gateway/GetStatusForBOH", new { StoreID = store, OrderStatus = "Box closed" });
            Assert.Equal(new[] { a, b }, closed.Select(d => (int)d["OrderDetailID"]).OrderBy(i => i));
            Assert.All(closed, d => Assert.Equal(box, (int)d["BoxID"]));
            // The first notification reports the box and its count of 2 devices.
            Assert.Equal("Box " + box + " closed with 2 devices", (string)Post("gateway/getBohNotificationDetails", new { StoreID = store })["Data"][0]["Notification"]);
        }

        [Fact]
        public void AgedDevicesAreThoseHeldLongerThanTheDaysAsked()
        {
            int store = Store();
            int old = Trade(store, 1001);
            // The three-second pause puts the two trade-ins far enough apart for the
            // fractional-day query below.
            Thread.Sleep(3000);
            int fresh = Trade(store, 1002);
            // Days may be fractional: 1.5 / 86400 is 1.5 seconds, so only the device held for
            // about three seconds counts. Zero days takes both devices, and one day takes none.
            Assert.Equal(new[] { old }, Ids("gateway/GetAgedDevices", new { StoreID = store, Days = 1.5 / 86400 }));
            Assert.Equal(new[] { old, fresh }, Ids("gateway/GetAgedDevices", new { StoreID = store, Days = 0 }));
            Assert.Empty(Post("gateway/GetAgedDevices", new { StoreID = store, Days = 1 }));
        }

        [Fact]
        public void StoreOrdersAreFoundByTradeInNumberAndTemporaryOrdersRejectedOnce()
        {
            int store = Store();
            // A transaction id given at trade-in is echoed back and later finds the order.
            var done = Post("gateway/OrderCompleteTransaction", new { StoreID = store, FirstName = "Alan", LastName = "Turing", DeviceID = 1003, IMEI = Imei(), QuotedPrice = 420.5, TransactionId = "T-" + tag });
            Assert.Equal("T-" + tag, (string)done["Data"]["TransactionId"]);
            // An unknown store and a missing IMEI are each refused with their own message.
            Assert.Equal("Unknown store", (string)Post("gateway/OrderCompleteTransaction", new { StoreID = 0, IMEI = Imei() })["Message"]);
            Assert.Equal("IMEI is required", (string)Post("gateway/OrderCompleteTransaction", new { StoreID = store })["Message"]);

            var order = server.PostJson("gateway/get-enterprise-store-order-detail", new { EnterprisePartnerID = 1, TransactionId = "T-" + tag })["Data"];
            // QuotedPrice keeps its decimals, so 420.5 comes back unchanged.
            Assert.Equal("Turing|Store " + tag + "|Apple iPhone 13 128GB|420.5", order["LastName"] + "|" + order["Store"] + "|" + order["DeviceModelFullName"] + "|" + (decimal)order["QuotedPrice"]);
            // The same transaction id under partner 2 is not found.
            Assert.False((bool)server.PostJson("gateway/get-enterprise-store-order-detail", new { EnterprisePartnerID = 2, TransactionId = "T-" + tag })["IsSuccess"]);

            // The new TempOrderID comes back in the Message field, so it is cast from there.
            Func<string, int> saveTemp = name => (int)server.Post("gateway/save-complete-order-info-temporarily", new { EnterprisePartnerID = 1, StoreID = store, FirstName = name })["Message"];
            int kept = saveTemp("Kept"), temp = saveTemp("Rejected");
            // Rejecting one temporary order removes it from the list. Rejecting it again, using an
            // unknown id, or giving no id each get their own message.
            Assert.True((bool)server.PostJson("gateway/temp-retail-order-rejected", new { TempOrderID = temp, Reason = "Changed mind" })["IsSuccess"]);
            Assert.Equal(new[] { kept }, server.Post("gateway/get-temp-retail-order", new { EnterprisePartnerID = 1, StoreID = store })["ListObject"].Select(o => (int)o["TempOrderID"]));
            Assert.Equal("The temporary retail order is already rejected", (string)server.PostJson("gateway/temp-retail-order-rejected", new { TempOrderID = temp })["Message"]);
            Assert.Equal("Unknown temporary order", (string)server.PostJson("gateway/temp-retail-order-rejected", new { TempOrderID = int.MaxValue })["Message"]);
            Assert.Equal("TempOrderID is required", (string)server.PostJson("gateway/temp-retail-order-rejected", new { Reason = "none" })["Message"]);
        }

        [Fact]
        public void DeviceTestResultsAreGroupedByTestGroupAndByGradingTest()
        {
            int store = Store();
            string imei = Imei();
            int tested = Trade(store, 1001, imei), untested = Trade(store, 1002);
            // Makes a test group from diagnostic tests 2 and 3, given as a comma list with a
            // space.
            server.PostJson("api/updateCellDeGroups", new { EnterprisePartnerID = 1, TestGroup = "Screen " + tag, DiagnosticTestIDs = "2, 3" });
            // The mCheck results are tied to the traded-in device by its IMEI: test 2 passes, test
            // 3 fails and test 1 passes.
            Post("gateway/McheckInformation", new { UDI = "UDI-" + tag, IMEI = imei, DeviceModelID = 1, EnterprisePartnerID = 1, Results = new[] { new { McheckTestID = 2, TestResult = true }, new { McheckTestID = 3, TestResult = false }, new { McheckTestID = 1, TestResult = true } } });

            var group = server.PostJson("gateway/get-device-order-detail-test-grouping", new { OrderDetailID = tested })["Data"]["Groups"].Single(g => (string)g["TestGroup"] == "Screen " + tag);
            // A group fails if any of its tests fails. Display passed but Touch screen failed, so
            // the group reads False.
            Assert.Equal("False|Display:True,Touch screen:False", group["TestResult"] + "|" + string.Join(",", group["Tests"].Select(t => t["TestName"] + ":" + t["TestResult"])));
            var grading = server.PostJson("gateway/get-selsanor-test-grouping", new { OrderDetailID = tested })["Data"]["Groups"];
            // The grading tests come back in a fixed order. Camera has no result here, so its
            // TestResult is empty.
            Assert.Equal("Screen:False,Camera:,Battery:True", string.Join(",", grading.Select(g => g["Test"] + ":" + g["TestResult"])));
            // A device without mCheck data is refused with a message.
            Assert.Equal("No mCheck information for the device", (string)server.PostJson("gateway/get-selsanor-test-grouping", new { OrderDetailID = untested })["Message"]);
            Assert.Equal("Unknown order detail", (string)server.PostJson("gateway/get-device-order-detail-test-grouping", new { OrderDetailID = 0 })["Message"]);

            var scan = server.PostJson("gateway/get-mcheck-info-diagnostic-result", new { IMEI = imei })["Data"];
            // The lookup by IMEI returns the UDI, with the results ordered by test id 1, 2, 3,
            // although they were posted as 2, 3, 1.
            Assert.Equal("UDI-" + tag + "|1,2,3", scan["UDI"] + "|" + string.Join(",", scan["Results"].Select(r => (int)r["McheckTestID"])));
            Assert.False((bool)server.PostJson("gateway/get-mcheck-info-diagnostic-result", new { IMEI = "000" })["IsSuccess"]);
        }

        [Fact]
        public void VatFormIsAPdfInBase64()
        {
            // The form comes back as a JSON string of base64. Once decoded, it must start with the
            // %PDF header.
            var pdf = Convert.FromBase64String((string)server.PostJson("gateway/GetVATFormPDF", new { FirstName = "Ada", LastName = "Lovelace", DeviceFUllName = "Apple iPhone 12 64GB", CurrencySymbol = "NOK", QuotedPrice = 350, TransactionId = "T-" + tag }));
            Assert.Equal("%PDF", Encoding.ASCII.GetString(pdf, 0, 4));
            // An empty body gets a 500 rather than a refusal message.
            Assert.Equal(HttpStatusCode.InternalServerError, server.Gateway.PostAsync("gateway/GetVATFormPDF", new StringContent("", Encoding.UTF8, "application/json")).Result.StatusCode);
        }

        [Fact]
        public void NonTradeableLeadsAreKeptByTheTransactionServiceOncePerImei()
        {
            // The fixed TAC 35111111 plus random digits gives a fresh IMEI.
            string imei = Imei("35111111");
            var saved = server.PostJson("gateway/InsertNonTradeAbleLeadDevice", new { EnterprisePartnerID = 1, IMEI = imei, DeviceMake = "Nokia", DeviceModel = "3310", EmailAddress = tag + "@example.com" });
            Assert.Equal(imei + "|Lead saved", saved["Data"]["IMEI"] + "|" + saved["Message"]);
            // A second lead for the same IMEI is refused even with fewer fields, and a lead with
            // no partner is refused outright.
            var again = server.PostJson("gateway/InsertNonTradeAbleLeadDevice", new { EnterprisePartnerID = 1, IMEI = imei, EmailAddress = tag + "@example.com" });
            Assert.Equal("False|A lead for the IMEI is kept already", again["IsSuccess"] + "|" + again["Message"]);
            Assert.False((bool)server.PostJson("gateway/InsertNonTradeAbleLeadDevice", new { IMEI = Imei("35111111") })["IsSuccess"]);
        }
    }
}
