/*
 * Tests pricing through the gateway as partner 1 calls it. It covers price uploads and the lists
 * that show them, and quotes that take the grade price less a share per failed test. It also
 * checks the partner cache, which keeps serving old prices to a cache id until DeletePartnerDB
 * drops it. Partner and store details, device location uploads with range checks, and tradability
 * requests are covered too. The local Post signs the body and adds the partner headers unless told
 * not to, so each test can also show what the gateway does without them.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>Price lists and quotes, price upload and the partner cache, partner and store, device locations, tradability.</summary>
    [Collection("server")]
    public class PricingTests
    {
        private readonly ServerFixture server;

        public PricingTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Posts through the gateway as the demo partner's client does: signed, with the partner headers.</summary>
        private JToken Post(string path, object body, int partner = 1, int cache = 1, bool signed = true)
        {
            // The same serialized text is signed and sent, so the signature covers exactly the
            // body the gateway receives.
            string json = JsonConvert.SerializeObject(body);
            var request = signed ? ServerFixture.Signed(HttpMethod.Post, path, json)
                : new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            // A partner of 0 sends neither header. CacheManagerID selects the partner cache that a
            // quote reads, as the cache test shows with id 2.
            if (partner > 0)
            {
                request.Headers.Add("EnterPrisePartnerID", partner.ToString());
                request.Headers.Add("CacheManagerID", cache.ToString());
            }
            // Blocks on the async calls and parses whatever body comes back, including failure
            // objects and bare true or false answers.
            return JToken.Parse(server.Gateway.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Uploads for partner 1 go unsigned. Each price is a model id, a grade and an amount.
        /// </summary>
        private JToken Upload(params object[] prices)
        {
            return Post("gateway/uploadPrice", new { EnterprisePartnerID = 1, Prices = prices }, signed: false);
        }

        [Fact]
        public void PartnerPriceListsShowTheUploadedPrices()
        {
            // Model 4 is priced here but must be missing from the mCheck default list below.
            Upload(new { DeviceModelID = 3, Grade = "A", Price = 550 }, new { DeviceModelID = 3, Grade = "B", Price = 450 }, new { DeviceModelID = 4, Grade = "A", Price = 300 });
            Assert.Equal(new[] { "A 550", "B 450" }, Post("gateway/GetPartnerPricingList", new { DeviceModelID = 3 }).Select(r => r["Grade"] + " " + (int)r["Price"]));
            // The Tortevio list nests the prices under each model, here grades A then B.
            var tortevio = Post("gateway/GetPartnerPricingList_Tortevio", new { }).Single(m => (int)m["DeviceModelID"] == 3);
            Assert.Equal(new[] { "A", "B" }, tortevio["Prices"].Select(p => (string)p["Grade"]));
            var defaults = Post("gateway/GetMcheckDefaultPricing", new { });
            Assert.Equal(550, (int)defaults.Single(m => (int)m["DeviceModelID"] == 3)["Price"]);
            Assert.DoesNotContain(defaults, m => (int)m["DeviceModelID"] == 4); // mCheck does not test the Galaxy S21
            // The lookup by full model name returns the grades uploaded above.
            var details = Post("gateway/getModelDetailsForPrice", new { DeviceModel = "Apple iPhone 13 128GB" });
            Assert.Equal(new[] { "A", "B" }, details.Select(r => (string)r["Grade"]));
        }

        [Fact]
        public void QuotesTakeTheGradePriceLessTheFailedTests()
        {
            Upload(new { DeviceModelID = 1, Grade = "A", Price = 400 }, new { DeviceModelID = 1, Grade = "B", Price = 320 });
            // The cache drop after the upload lets the quote see the new prices. Grade B is 320,
            // and failed test 2 takes 15%: 320 × 0.85 = 272.
            Post("gateway/DeletePartnerDB", new { });
            var quote = Post("gateway/GetPriceForTradeInPro", new { DeviceModelID = 1, Grade = "B", FailedTestIDs = new[] { 2 } });
            Assert.Equal(272m, (decimal)quote["Price"]); // the camera test takes 15%
            // The warehouse default price matches the grade A price of 400.
            Assert.Equal(400m, (decimal)Post("gateway/GetDefaultPriceForWarehouse_x", new { DeviceModelID = 1 })["Price"]);

            // A fresh UDI keeps this device's mCheck results apart from those of other runs.
            string udi = "UDI-" + Guid.NewGuid().ToString("N");
            // mCheck test 1 fails for this device, which takes 10% off the quotes by UDI: 400 ×
            // 0.9 = 360 for grade A.
            Post("gateway/McheckInformation", new { UDI = udi, DeviceModelID = 1, EnterprisePartnerID = 1, Results = new[] { new { McheckTestID = 1, TestResult = false } } });
            var data = new { EnterprisePartnerID = 1, CacheManagerID = 1, UDI = udi, Grade = "A" };
            // The Data wrapper carries the partner and cache ids in the body, so no partner
            // headers are sent.
            Assert.Equal(360m, (decimal)Post("gateway/get-price-ByUDID", new { Data = data }, partner: 0, signed: false)["Price"]); // the battery test takes 10%
            // The Tortevio variant returns a quote per grade: A at 360, and B at 320 × 0.9 = 288.
            Assert.Equal(new[] { 360m, 288m }, Post("gateway/get-price-ByUDID_Tortevio", new { Data = data }, partner: 0).Select(q => (decimal)q["Price"]));
        }

        [Fact]
        public void QuotesWithoutAPriceOrADeviceAreRefused()
        {
            // Model 2 has no grade Z price, so the quote is refused with a message.
            Assert.Equal("No price for this model and grade", (string)Post("gateway/GetPriceForTradeInPro", new { DeviceModelID = 2, Grade = "Z" })["Message"]);
            var unknown = Post("gateway/get-price-ByUDID", new { Data = new { EnterprisePartnerID = 1, CacheManagerID = 1, UDI = "no-such-device", Grade = "A" } }, partner: 0, signed: false);
            Assert.False((bool)unknown["IsSuccess"]);
            // The same quote fails without the partner headers.
            Assert.False((bool)Post("gateway/GetPriceForTradeInPro", new { DeviceModelID = 1, Grade = "A" }, partner: 0)["IsSuccess"]); // no partner headers
        }

        [Fact]
        public void UploadedPricesReachCachedQuotesOnlyOnceThePartnerCacheIsDropped()
        {
            // This test uses cache id 2 throughout. The first drop makes cache 2 load the 500
            // price.
            var price = new { DeviceModelID = 2, Grade = "A", FailedTestIDs = new int[0] };
            Upload(new { DeviceModelID = 2, Grade = "A", Price = 500 });
            Post("gateway/DeletePartnerDB", new { }, cache: 2);
            Assert.Equal(500m, (decimal)Post("gateway/GetPriceForTradeInPro", price, cache: 2)["Price"]);

            // Unknown model 99 makes the upload report failure and list the refused row, yet the
            // valid 480 still reaches the price list.
            var upload = Upload(new { DeviceModelID = 2, Grade = "A", Price = 480 }, new { DeviceModelID = 99, Grade = "A", Price = 1 });
            Assert.False((bool)upload["IsSuccess"]);
            Assert.Equal(99, (int)upload["Data"]["Refused"].Single()["DeviceModelID"]);
            Assert.Equal(480m, (decimal)Post("gateway/GetPartnerPricingList", new { DeviceModelID = 2 }).Single()["Price"]);
            // Cache 2 keeps quoting 500 until it is dropped.
            Assert.Equal(500m, (decimal)Post("gateway/GetPriceForTradeInPro", price, cache: 2)["Price"]);
            // DeletePartnerDB needs a signature: with only the partner header and no Authorization
            // header, the gateway answers 401.
            var unsigned = new HttpRequestMessage(HttpMethod.Post, "gateway/DeletePartnerDB") { Content = new StringContent("{}", Encoding.UTF8, "application/json") };
            unsigned.Headers.Add("EnterPrisePartnerID", "1");
            Assert.Equal(HttpStatusCode.Unauthorized, server.Gateway.SendAsync(unsigned).Result.StatusCode);
            // The signed drop answers a bare true, after which cache 2 quotes 480.
            Assert.True((bool)Post("gateway/DeletePartnerDB", new { }, cache: 2));
            Assert.Equal(480m, (decimal)Post("gateway/GetPriceForTradeInPro", price, cache: 2)["Price"]);
            // Without the partner headers, the drop answers false.
            Assert.False((bool)Post("gateway/DeletePartnerDB", new { }, partner: 0)); // no partner headers
        }

        [Fact]
        public void PartnerDetailsListTheStoresAndOnlyKnownStoresAreVerified()
        {
            // A unique store name lets Contains and verify-store find only this test's store.
            string store = "Store " + Guid.NewGuid().ToString("N");
            Post("gateway/CreateStore", new { EnterprisePartnerID = 1, Store = store }, partner: 0, signed: false);
            var partner = Post("gateway/GetPartnerDetails", new { });
            Assert.Equal("Demo Partner", (string)partner["Data"]["EnterprisePartner"]);
            Assert.Contains(partner["Data"]["Stores"], s => (string)s["Store"] == store);
            // Unknown partner 4242 gets a failure answer.
            Assert.False((bool)Post("gateway/GetPartnerDetails", new { }, partner: 4242)["IsSuccess"]);
            Assert.True((bool)Post("gateway/verify-store", new { EnterprisePartnerID = 1, Store = store }, partner: 0, signed: false)["IsSuccess"]);
            Assert.False((bool)Post("gateway/verify-store", new { EnterprisePartnerID = 1, Store = "Nowhere" }, partner: 0, signed: false)["IsSuccess"]);
        }

        [Fact]
        public void DeviceLocationsAreSavedAndOnesOutOfRangeRefused()
        {
            // The body is a bare array of locations. Latitude 91 is outside −90 to 90, so LOC-3 is
            // refused while the other two are saved.
            var answer = Post("gateway/uploadDeviceLocation", new object[]
            {
                new { UDI = "LOC-1", Latitude = 52.37, Longitude = 4.89 }, new { UDI = "LOC-2", Latitude = -33.87, Longitude = 151.21 }, new { UDI = "LOC-3", Latitude = 91, Longitude = 0 }
            }, partner: 0, signed: false);
            Assert.Equal(2, (int)answer["Data"]["Saved"]);
            Assert.Equal("LOC-3", (string)answer["Data"]["Refused"].Single()["UDI"]);
        }

        [Fact]
        public void TradabilityRequestsAreSavedAndMailedUnlessIncomplete()
        {
            var request = new { UDI = "TR-1", DeviceMake = "Apple", DeviceModel = "iPhone 15", DeviceCapacity = "256GB", DeviceMarketingName = "iPhone 15", EmailID = "customer@example.com" };
            // With the partner header, the request uses partner 1's template; without it, the
            // default template. Both answer a bare true, while a request lacking the model,
            // capacity and email answers false.
            Assert.True((bool)Post("gateway/ManageTradebility", request, signed: false)); // partner 1's template
            Assert.True((bool)Post("gateway/ManageTradebility", request, partner: 0, signed: false)); // the default template
            Assert.False((bool)Post("gateway/ManageTradebility", new { UDI = "TR-2", DeviceMake = "Apple" }, partner: 0, signed: false));
        }
    }
}
