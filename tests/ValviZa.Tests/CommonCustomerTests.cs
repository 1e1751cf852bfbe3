/*
 * Drives the gateway and the back-end over HTTP through the shared ServerFixture and checks their
 * answers. Send builds each POST, signed or not, and adds the partner and cache headers. Post
 * requires 200 and parses the JSON, and PostText parses a second time where the gateway returns
 * JSON as a string. Each test instance gets a random tag and cache id, so its addresses,
 * application ids and cached price lists stay apart from other runs. NewPartner supplies a fresh
 * partner where a test needs a price list of its own.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Text;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>The gateway's jobs of CommonController.Customers (customers, due diligence, newsletter, inspection results, tooltips,
    /// trading devices, model lists, partner cache, location notifications) and the back-end actions of .10 and .11.</summary>
    [Collection("server")]
    public class CommonCustomerTests
    {
        /// <summary>
        /// The "server" collection shares this fixture, and xUnit runs the tests in that collection
        /// one at a time.
        /// </summary>
        private readonly ServerFixture server;
        /// <summary>
        /// Eight hex characters from a new GUID, made once per test because xUnit builds a new
        /// instance for each test.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// A random CacheManagerID from 1000 to 999999, sent on every call and given again in the
        /// path of the recreate route.
        /// </summary>
        private readonly int cache = new Random().Next(1000, 1000000);

        public CommonCustomerTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Signed requests come from ServerFixture.Signed, and unsigned ones are plain JSON POSTs.
        /// The partner defaults to 1 and the client to the gateway, so back-end calls pass
        /// server.Api. The call blocks on Result.
        /// </summary>
        private HttpResponseMessage Send(string path, object body, bool signed, int partner = 1, HttpClient client = null)
        {
            string json = JsonConvert.SerializeObject(body);
            var request = signed ? ServerFixture.Signed(HttpMethod.Post, path, json)
                : new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            request.Headers.Add("EnterPrisePartnerID", partner.ToString());
            request.Headers.Add("CacheManagerID", cache.ToString());
            return (client ?? server.Gateway).SendAsync(request).Result;
        }

        /// <summary>
        /// The test fails unless the answer is 200. Tests that expect 401 or 500 call Send and read
        /// the status themselves.
        /// </summary>
        private JToken Post(string path, object body, bool signed = false, int partner = 1, HttpClient client = null)
        {
            var response = Send(path, body, signed, partner, client);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>The gateway's due-diligence and newsletter actions hand on the business layer's JSON text as a JSON string.</summary>
        private JToken PostText(string path, object body, bool signed = false) => JToken.Parse((string)Post(path, body, signed));

        /// <summary>
        /// Registers an enterprise with a unique name through the signed support-tool route and
        /// returns the partner id from Data, so price uploads never touch partner 1.
        /// </summary>
        private int NewPartner() => (int)server.PostJson("api/support-tool/add-enterprise", new { Enterprise = "Cust " + Guid.NewGuid().ToString("N"), EnterprisePartner = "P " + tag }, sign: true)["Data"]["EnterprisePartnerID"];

        [Fact]
        public void CustomerIsAddedAndReadByIdAndByEmail()
        {
            // Adding by e-mail address returns the new customer's id in refint.
            var added = Post("gateway/UpdateCustomerDetails", new { EnterprisePartnerID = 1, FirstName = "Ada", EmailAddress = tag + "@example.org", City = "London" }, signed: true);
            int id = (int)added["refint"];
            Assert.Equal("Customer added", (string)added["Message"]);
            // The same customer is read by id with a signed GET, and then by partner and e-mail
            // address with a POST.
            var read = server.GetJson("gateway/GetCustomerDetails/" + id, sign: true);
            Assert.Equal("Ada|London", read["FirstName"] + "|" + read["City"]);
            Assert.Equal(id, (int)Post("gateway/GetCustDetails", new { EnterprisePartnerID = 1, EmailAddress = tag + "@example.org" }, signed: true)["CustomerID"]);
            // Both reads refuse unsigned requests with 401, over POST and over GET alike.
            Assert.Equal(HttpStatusCode.Unauthorized, Send("gateway/GetCustDetails", new { CustomerID = id }, signed: false).StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, server.Gateway.GetAsync("gateway/GetCustomerDetails/" + id).Result.StatusCode);
        }

        [Fact]
        public void CustomerUpdateChangesOnlyTheFieldsGivenAndUnknownCustomersAreReported()
        {
            int id = (int)Post("gateway/UpdateCustomerDetails", new { EnterprisePartnerID = 1, FirstName = "Ada", EmailAddress = tag + "@example.org", City = "London" }, signed: true)["refint"];
            // The update gives only City and MobileNumber, so the read after it must still show
            // FirstName Ada.
            Assert.Equal("Customer updated", (string)Post("gateway/UpdateCustomerDetails", new { CustomerID = id, City = "Paris", MobileNumber = "0123" }, signed: true)["Message"]);
            var read = Post("gateway/GetCustDetails", new { CustomerID = id }, signed: true);
            Assert.Equal("Ada|Paris|0123", read["FirstName"] + "|" + read["City"] + "|" + read["MobileNumber"]);
            // An unknown id still answers 200, with Status False and a message, which is checked
            // after the unsigned call.
            var unknown = Post("gateway/UpdateCustomerDetails", new { CustomerID = 999999, City = "Rome" }, signed: true);
            Assert.Equal(HttpStatusCode.Unauthorized, Send("gateway/UpdateCustomerDetails", new { CustomerID = id, City = "Rome" }, signed: false).StatusCode);
            Assert.Equal("False|Customer not found", unknown["Status"] + "|" + unknown["Message"]);
            // Adding without a CustomerID requires an e-mail address.
            Assert.Equal("EmailAddress is required", (string)Post("gateway/UpdateCustomerDetails", new { EnterprisePartnerID = 1, FirstName = "Bob" }, signed: true)["Message"]);
            // A GET for an unknown id returns a customer with CustomerID 0, not an error.
            Assert.Equal(0, (int)server.GetJson("gateway/GetCustomerDetails/999999", sign: true)["CustomerID"]);
        }

        [Fact]
        public void DueDiligenceAnswersShowInTheNextReadOfTheApplication()
        {
            // The question list must hold ids 1, 2 and 3 in that order.
            Assert.Equal(new[] { 1, 2, 3 }, PostText("gateway/Getduediligence", new { }, signed: true)["Questions"].Select(q => (int)q["DuediligenceQuestionID"]));
            var answers = new { ApplicationID = "APP-" + tag, Answers = new[] { new { DuediligenceQuestionID = 1, Answer = "Yes" }, new { DuediligenceQuestionID = 2, Answer = "No" } } };
            Assert.True((bool)PostText("gateway/SETDuediligenceMaster", answers, signed: true)["IsComplete"]); // question 3 is optional
            var read = PostText("gateway/GetApplicationDetailsduediligence", new { ApplicationID = "APP-" + tag }, signed: true);
            // Question 3 has no answer and reads back as null.
            Assert.Equal(new[] { "Yes", "No", null }, read["Questions"].Select(q => (string)q["Answer"]));
            // Question 99 does not exist, so the whole save fails, and the next read shows no
            // answer at all, not even question 1's.
            var unknown = new { ApplicationID = "APP-X" + tag, Answers = new[] { new { DuediligenceQuestionID = 1, Answer = "Yes" }, new { DuediligenceQuestionID = 99, Answer = "Yes" } } };
            Assert.False((bool)PostText("gateway/SETDuediligenceMaster", unknown, signed: true)["IsSuccess"]);
            Assert.All(PostText("gateway/GetApplicationDetailsduediligence", new { ApplicationID = "APP-X" + tag }, signed: true)["Questions"], q => Assert.Null((string)q["Answer"]));
            // A missing ApplicationID is reported in Message, not by a status code.
            Assert.Equal("ApplicationID is required", (string)PostText("gateway/GetApplicationDetailsduediligence", new { }, signed: true)["Message"]);
        }

        [Fact]
        public void NewsletterRefusesASecondSubscriptionOfTheSameAddress()
        {
            // These calls are unsigned. The second address differs only in case and is refused, so
            // the duplicate check ignores case.
            Assert.True((bool)PostText("gateway/SaveNewsletterSubscriberDetails", new { EnterprisePartnerID = 1, EmailAddress = tag + "@example.org" })["Status"]);
            Assert.Equal("Email address is already subscribed", (string)PostText("gateway/SaveNewsletterSubscriberDetails", new { EnterprisePartnerID = 1, EmailAddress = tag.ToUpper() + "@EXAMPLE.org" })["Message"]);
            Assert.Equal("Invalid email address", (string)PostText("gateway/SaveNewsletterSubscriberDetails", new { EnterprisePartnerID = 1, EmailAddress = "no-address" })["Message"]);
        }

        [Fact]
        public void InspectionResultShowsTheGradeAndTheFailedTests()
        {
            // Places an online order through the back-end, then saves a warehouse inspection of
            // its device with the given grade. Grade B fails test 2, and any other grade fails
            // none.
            Func<string, int> detail = grade => // an online order's device, inspected in the warehouse
            {
                int id = (int)server.Post("api/Online/OrderCompleteTransaction", new { EmailAddress = "insp-" + tag + "@example.com", EnterprisePartnerID = 1, Make = "Apple", Model = "iPhone 12" }, server.Api)[0]["OrderDetailID"];
                Post("gateway/SaveInspection", new { OrderDetailID = id, WarehouseID = 1, Grade = grade, FailedTestIDs = grade == "B" ? new[] { 2 } : new int[0] }, signed: true);
                return id;
            };
            // OrderDetailID is sent as text, and the failed test 2 must read as Camera.
            var result = Post("gateway/InspectionWarehouseResultDetails", new { OrderDetailID = detail("B").ToString() }, signed: true)["Data"];
            Assert.Equal("B|Camera", result["Grade"] + "|" + result["FailedTests"].Single()["Test"]);
            Assert.Empty(Post("gateway/InspectionWarehouseResultDetails", new { OrderDetailID = detail("A").ToString() }, signed: true)["Data"]["FailedTests"]);
            // Order detail 0 has no inspection and is answered with a message.
            Assert.Equal("No inspection result for the order detail", (string)Post("gateway/InspectionWarehouseResultDetails", new { OrderDetailID = "0" }, signed: true)["Message"]);
        }

        [Fact]
        public void TestToolTipsComeInThePartnersLanguage()
        {
            // With no LanguageID or TestID, all four tests come back in English, in order.
            Assert.Equal(new[] { "Screen", "Camera", "Battery", "Body condition" }, Post("gateway/GetTestToolTip", new { EnterprisePartnerID = 1 }, signed: true).Select(t => (string)t["Test"]));
            // LanguageID 2 together with TestID 2 returns only that test's German text.
            Assert.StartsWith("Machen Sie", (string)Post("gateway/GetTestToolTip", new { EnterprisePartnerID = 1, LanguageID = 2, TestID = 2 }, signed: true).Single()["TestToolTipDetail"]);
            // A language with no texts returns an empty list, with no fallback.
            Assert.Empty(Post("gateway/GetTestToolTip", new { EnterprisePartnerID = 1, LanguageID = 9 }, signed: true));
        }

        [Fact]
        public void TradingDevicesAndTheZeroValuePriceComeFromThePartnersPriceList()
        {
            // A fresh partner, so its list holds only the two rows uploaded next, and the upload
            // is unsigned.
            int partner = NewPartner();
            Post("gateway/uploadPrice", new { EnterprisePartnerID = partner, Prices = new[] { new { DeviceModelID = 3, Grade = "A", Price = 500 }, new { DeviceModelID = 5, Grade = "A", Price = 5 } } }, partner: partner);
            Assert.Equal(new[] { "3 A 500", "5 A 5" }, Post("gateway/getTradingDevices", new { }, signed: true, partner: partner).Select(d => d["DeviceModelID"] + " " + d["Grade"] + " " + (int)d["Price"]));
            // The zero-value price is 5, the price uploaded for model 5. A new partner with no
            // upload gets a message instead.
            Assert.Equal(5, (int)Post("gateway/get-zerovalue-price", new { }, partner: partner)["Price"]);
            Assert.Equal("No price for this model and grade", (string)Post("gateway/get-zerovalue-price", new { }, partner: NewPartner())["Message"]);
        }

        [Fact]
        public void MakeModelListAndModelCheck()
        {
            // Makes come in vendor order, and the first one lists models 1 to 3.
            var makes = Post("gateway/MakeModelList", new { });
            Assert.Equal(new[] { "Apple", "Samsung" }, makes.Select(m => (string)m["DeviceVendor"]));
            Assert.Equal(new[] { 1, 2, 3 }, makes[0]["Models"].Select(m => (int)m["DeviceModelID"]));
            Assert.True((bool)Post("gateway/CheckModelExists", new { DeviceModelID = 3 })["Status"]);
            Assert.Equal("Model not found", (string)Post("gateway/CheckModelExists", new { DeviceModelID = 999999 })["Message"]);
        }

        [Fact]
        public void AMakeGivesItsModelsAndAModelItsStorageVariants()
        {
            // Rows with ids above 5 are left out, so only the first five models are compared.
            Assert.Equal(new[] { 4 }, Post("gateway/PhoneModelListByMake", new { DeviceVendorID = 2 }).Select(m => (int)m["DeviceModelID"]).Where(id => id <= 5));
            Assert.Equal(new[] { 1, 2, 3 }, Post("gateway/PhoneModelListByMake", new { DeviceVendorID = 1 }).Select(m => (int)m["DeviceModelID"]).Where(id => id <= 5));
            // Model 1 has two variants, 64 then 128, and an unknown model has none.
            Assert.Equal(new[] { "64", "128" }, Post("gateway/PhoneModelStorageListByModel", new { DeviceModelID = 1 }).Where(m => (int)m["DeviceModelID"] <= 5).Select(m => (string)m["StorageCapacity"]));
            Assert.Empty(Post("gateway/PhoneModelStorageListByModel", new { DeviceModelID = 999999 }));
        }

        [Fact]
        public void RecreatingThePartnerCacheShowsTheNewPrices()
        {
            // A fresh partner whose single price is uploaded, read, and then changed, to show when
            // the gateway's cached list is refreshed.
            int partner = NewPartner();
            Post("gateway/uploadPrice", new { EnterprisePartnerID = partner, Prices = new[] { new { DeviceModelID = 3, Grade = "A", Price = 100 } } }, partner: partner);
            Func<int> price = () => (int)Post("gateway/getTradingDevices", new { }, signed: true, partner: partner).Single()["Price"];
            Assert.Equal(100, price());
            Post("gateway/uploadPrice", new { EnterprisePartnerID = partner, Prices = new[] { new { DeviceModelID = 3, Grade = "A", Price = 120 } } }, partner: partner);
            Assert.Equal(100, price()); // the gateway still holds the cached list
            // An unsigned recreate is refused and leaves the cached 100 in place. The signed call
            // with the same partner and cache id drops the cache, so the next read shows 120.
            Assert.Equal(HttpStatusCode.Unauthorized, server.Gateway.GetAsync("gateway/DeleteRecreateMongoPartnerDB/" + partner + "/" + cache).Result.StatusCode);
            Assert.Equal(100, price());
            Assert.True((bool)server.GetJson("gateway/DeleteRecreateMongoPartnerDB/" + partner + "/" + cache, sign: true));
            Assert.Equal(120, price());
        }

        [Fact]
        public void LocationNotificationQueuesAMailToThePartnersSupport()
        {
            // Records a location for a device id marked with the tag, through an unsigned call.
            Post("gateway/uploadDeviceLocation", new { UDI = "LOC-" + tag, Latitude = 52.52, Longitude = 13.405 });
            // Unsigned notifications are accepted. An unknown device, or a new partner, gives 500.
            Assert.Equal(HttpStatusCode.OK, Send("gateway/SendLocationNotification", new { EnterprisePartnerID = 1, UDI = "LOC-" + tag }, signed: false).StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, Send("gateway/SendLocationNotification", new { EnterprisePartnerID = 1, UDI = "LOC-none" + tag }, signed: false).StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, Send("gateway/SendLocationNotification", new { EnterprisePartnerID = NewPartner(), UDI = "LOC-" + tag }, signed: false).StatusCode);
            // Reads the fixture's private runFolder by reflection, to open its SQLite database
            // directly.
            string runFolder = (string)typeof(ServerFixture).GetField("runFolder", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(server);
            using (var con = new SqliteConnection("Data Source=" + Path.Combine(runFolder, "valviza.db")))
            using (var cmd = new SqliteCommand("SELECT EmailTo || '|' || EmailBodyContent FROM EmailQueue WHERE EmailSubject = @s", con))
            {
                con.Open();
                // The queued mail is found by its subject and checked as recipient|body, with the
                // coordinates as they were uploaded.
                cmd.Parameters.AddWithValue("@s", "Device location: LOC-" + tag);
                Assert.StartsWith("support@demo-partner.example|<p>The device LOC-" + tag + " was last located at latitude 52.52, longitude 13.405", (string)cmd.ExecuteScalar());
            }
        }

        [Fact]
        public void BackEndActionsListMakesModelsAndStorageAndKeepDueDiligenceAndSubscribers()
        {
            // Back-end calls go straight to server.Api. The make list contains the second vendor
            // but not the ZeroValue entry.
            var makes = Post("api/Common/MakeModelList", new { }, client: server.Api).Select(m => (string)m["DeviceVendor"]).ToList();
            Assert.Contains("Samsung", makes);
            Assert.DoesNotContain("ZeroValue", makes);
            Assert.Equal(new[] { "Galaxy S21" }, Post("api/Common/PhoneModelListByMake", new { DeviceVendorID = 2 }, client: server.Api).Where(m => (int)m["DeviceModelID"] <= 5).Select(m => (string)m["DeviceModel"]));
            Assert.Equal("128", (string)Post("api/Common/PhoneModelStorageListByModel", new { DeviceModelID = 2 }, client: server.Api).Single()["StorageCapacity"]);
            // The same three lists, fetched through server.Post without the partner or cache
            // headers, must give the same results.
            Assert.Contains("Samsung", server.Post("api/Common/MakeModelList", new { }, server.Api).Select(m => (string)m["DeviceVendor"])); // no partner headers
            Assert.Equal(new[] { "Galaxy S21" }, server.Post("api/Common/PhoneModelListByMake", new { DeviceVendorID = 2 }, server.Api).Where(m => (int)m["DeviceModelID"] <= 5).Select(m => (string)m["DeviceModel"]));
            Assert.Equal("128", (string)server.Post("api/Common/PhoneModelStorageListByModel", new { DeviceModelID = 2 }, server.Api).Single()["StorageCapacity"]);
            Assert.Equal(3, Post("api/Common/GetApplicationDuediligenceConstraints", new { EnterprisePartnerID = 1 }, client: server.Api)["Questions"].Count());
            // Answering only the optional question 3 saves, but leaves the application incomplete,
            // and the answer reads back at index 2.
            var saved = Post("api/Common/SETDuediligenceMaster", new { EnterprisePartnerID = 1, ApplicationID = "API-" + tag, Answers = new[] { new { DuediligenceQuestionID = 3, Answer = "Shop" } } }, client: server.Api);
            Assert.False((bool)saved["IsComplete"]);
            Assert.Equal("Shop", (string)Post("api/Common/GetApplicationDetailsduediligence", new { EnterprisePartnerID = 1, ApplicationID = "API-" + tag }, client: server.Api)["Questions"][2]["Answer"]);
            // A second subscription of the same address gives Status False.
            Assert.True((bool)Post("api/Common/SaveNewsletterSubscriber", new { EnterprisePartnerID = 1, EmailAddress = "api" + tag + "@example.org" }, client: server.Api)["Status"]);
            Assert.False((bool)Post("api/Common/SaveNewsletterSubscriber", new { EnterprisePartnerID = 1, EmailAddress = "api" + tag + "@example.org" }, client: server.Api)["Status"]);
        }
    }
}
