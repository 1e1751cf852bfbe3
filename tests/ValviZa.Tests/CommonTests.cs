/*
 * Drives the gateway's common jobs end to end through the shared server fixture. Send builds a
 * signed POST with the partner and cache headers, and Post reads the JSON answer after insisting
 * on status 200. Each test seeds its own data with the per-instance tag and cache values, so
 * repeated runs and other classes do not collide on names, IMEIs or cache ids. The Mcheck test
 * reads one saved device back through grading, mapping, details and duplicate checks, so its steps
 * must run in the order written.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>The Common jobs of the gateway, each forwarded to the back-end API with the caller's partner headers.</summary>
    [Collection("server")]
    public class CommonTests
    {
        /// <summary>
        /// Shared through the xUnit "server" collection, so every class in that collection uses one
        /// running server, and none of them runs in parallel with another.
        /// </summary>
        private readonly ServerFixture server;
        /// <summary>
        /// xUnit builds a new instance for each test, so tag and cache are fresh for every test.
        /// The tag keeps user, store and UDI names unique.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Sent as CacheManagerID on every request and also used to build a unique IMEI. The range
        /// 1000 to 999999 always fits in seven digits.
        /// </summary>
        private readonly int cache = new Random().Next(1000, 1000000);

        public CommonTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// The partner defaults to 1, the seeded partner whose catalogue and grading these tests
        /// expect. An encoding, when given, asks the gateway to compress its answer. A null body
        /// serializes to the JSON literal null.
        /// </summary>
        private HttpResponseMessage Send(string path, object body, int partner = 1, string encoding = null)
        {
            var request = ServerFixture.Signed(HttpMethod.Post, path, JsonConvert.SerializeObject(body));
            request.Headers.Add("EnterPrisePartnerID", partner.ToString());
            request.Headers.Add("CacheManagerID", cache.ToString());
            if (encoding != null) request.Headers.Add("Accept-Encoding", encoding);
            // Blocks on the async send and does not check the status, so callers can assert
            // failures themselves.
            return server.Gateway.SendAsync(request).Result;
        }

        private JToken Post(string path, object body, int partner = 1)
        {
            // Fails the test on any status other than 200 before parsing, so callers only handle
            // successful forwarded answers.
            var response = Send(path, body, partner);
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        [Fact]
        public void LoginAcceptsTheRightPasswordOnly()
        {
            // The enterprise and store are made through the signed support-tool API. The user is
            // then created through the gateway under that store, so the login answer must name
            // that store.
            int partnerId = (int)server.PostJson("api/support-tool/add-enterprise", new { Enterprise = "Login " + tag, EnterprisePartner = "P " + tag }, sign: true)["Data"]["EnterprisePartnerID"];
            int storeId = (int)server.PostJson("api/support-tool/add-store", new { EnterprisePartnerID = partnerId, Store = "S " + tag }, sign: true)["Data"]["StoreID"];
            server.PostJson("gateway/CreateUsers", new[] { new { StoreID = storeId, UserName = "u" + tag, Password = "pw-" + tag } });
            var login = Post("gateway/UserLoginCheck", new { UserName = "u" + tag, Password = "pw-" + tag });
            Assert.Equal("S " + tag, (string)login["Data"]["Store"]);
            // The login answer must not carry the password back.
            Assert.Null(login["Data"]["Password"]);
            Assert.True((bool)Post("gateway/VerifyUserCredential", new { UserName = "u" + tag, Password = "pw-" + tag })["IsSuccess"]);
            Assert.Equal("Invalid user name or password", (string)Post("gateway/VerifyUserCredential", new { UserName = "u" + tag, Password = "wrong" })["Message"]);
        }

        [Fact]
        public void CatalogueListsModelsWithoutTheZeroValueModelTheirTacsAndAliases()
        {
            // Only ids up to 5 are compared, so models added by other tests are ignored; id 5 must
            // be missing from the list.
            Assert.Equal(new[] { 1, 2, 3, 4 }, Post("gateway/PhoneModelList", new { }).Select(m => (int)m["DeviceModelID"]).Where(id => id <= 5));
            // TAC 35328811 belongs to models 1 and 2, and the same pair shares the alias A2403.
            Assert.Equal(new[] { 1, 2 }, Post("gateway/PhoneModelTacList", new { }).Where(t => (string)t["TAC"] == "35328811").Select(t => (int)t["DeviceModelID"]));
            Assert.Equal(new[] { 1, 2 }, Post("gateway/GetPhoneModelAliases", new { }).Where(a => (string)a["Alias"] == "A2403").Select(a => (int)a["DeviceModelID"]));
        }

        [Fact]
        public void ModelsAreIdentifiedByImeiTacAndByNameWithTheirImages()
        {
            // An IMEI's first eight digits are its TAC. Here 35328811 gives models 1 and 2, and
            // 35853811 gives model 4 only.
            Assert.Equal(new[] { 1, 2 }, Post("gateway/GetPhoneModelInfoByIMEI", new { IMEI = "353288110000011" }).Select(m => (int)m["DeviceModelID"]));
            Assert.Equal(4, (int)Post("gateway/GetPhoneModelInfoByIMEI", new { IMEI = "358538110000011" }).Single()["DeviceModelID"]);
            // With IsMcheckSearch=true the same IMEI still answers one row, but it is marked
            // invalid with an error message instead of naming model 4.
            var notMcheck = Post("gateway/GetPhoneModelInfoByIMEI?IsMcheckSearch=true", new { IMEI = "358538110000011" }).Single();
            Assert.Equal("False|No model found for the IMEI", notMcheck["IsValid"] + "|" + notMcheck["ErrorMessage"]);
            Assert.Equal(4, (int)Post("gateway/GetPhoneModelInfoByModelName", new { ModelName = "SM-G991B" }).Single()["DeviceModelID"]);
            // In Mcheck search a partial model name finds nothing.
            Assert.Empty(Post("gateway/GetPhoneModelInfoByModelName?IsMcheckSearch=true", new { ModelName = "Galaxy" }));
            Assert.Equal("images/apple-iphone-13.png", (string)Post("gateway/GetDeviceImage", new { DeviceModelID = 3 })["Data"]["ImageURL"]);
            // Model 4 has no image, so the answer carries a message instead of an ImageURL.
            Assert.Equal("No image for the model", (string)Post("gateway/GetDeviceImage", new { DeviceModelID = 4 })["Message"]);
        }

        [Fact]
        public void GradingListsEachTestOfThePartnerOnce()
        {
            // Each test is listed once with its deduction percent, in this order, by both grading
            // jobs.
            var expected = new[] { "Screen:30", "Camera:15", "Battery:10", "Body condition:20" };
            Assert.Equal(expected, Post("gateway/GradingDetail", new { }).Select(t => t["Test"] + ":" + (int)t["PercentageDeduction"]));
            Assert.Equal(expected, Post("gateway/GradingDetail_Tortevio", new { }).Select(t => t["Test"] + ":" + (int)t["PercentageDeduction"]));
            // An unknown partner header yields an empty list, not an error.
            Assert.Empty(Post("gateway/GradingDetail", new { }, partner: 99999));
        }

        [Fact]
        public void McheckResultsAreSavedAndGradeTheDevice()
        {
            // The cache value, padded to seven digits, completes a 15-digit IMEI with the TAC of
            // models 1 and 2. For example, cache 4321 gives 353288110004321.
            string udi = "UDI-" + tag, imei = "35328811" + cache.ToString("D7");
            // Tests 1 to 5 all pass except test 4.
            var results = new[] { 1, 2, 3, 4, 5 }.Select(id => new { McheckTestID = id, TestResult = id != 4 }).ToArray();
            var saved = Post("gateway/McheckInformation", new { UDI = udi, IMEI = imei, DeviceModelID = 1, EnterprisePartnerID = 1, CacheManagerID = cache, Results = results });
            Assert.True((bool)saved["IsSuccess"]);
            // Leaving out the UDI is refused with a message, still with status 200.
            Assert.Equal("UDI is required", (string)Post("gateway/McheckInformation", new { IMEI = imei })["Message"]);

            var grading = Post("gateway/McheckPhoneGradingDetail", new { UDI = udi })["Data"];
            // Test 4 is the Front camera, which is graded as Camera (see the corporate inspection
            // test). So only Camera fails, and the deduction is Camera's 15. Body condition has no
            // Mcheck result, so its TestResult is empty.
            Assert.Equal(15, (int)grading["PercentageDeduction"]);
            Assert.Equal(new[] { "Screen:True", "Camera:False", "Battery:True", "Body condition:" }, grading["Tests"].Select(t => t["Test"] + ":" + t["TestResult"]));
            // Called with an empty body but the same cache header, the mapping answer must equal
            // the grading of the device just saved.
            Assert.Equal(new[] { "Screen:True", "Camera:False", "Battery:True", "Body condition:" }, Post("gateway/McheckMapTestResult", new { }).Select(t => t["Test"] + ":" + t["TestResult"]));

            // DetailsFromUDI goes through the fixture's PostJson without the partner headers. Its
            // five results are named by Mcheck test.
            var details = server.PostJson("gateway/MCheck/DetailsFromUDI", new { UDI = udi })["Data"];
            Assert.Equal("Apple iPhone 12 64GB|Battery,Display,Touch screen,Front camera,Rear camera", details["DeviceModelFullName"] + "|" + string.Join(",", details["Results"].Select(r => r["TestName"])));
            // An unknown UDI answers IsSuccess false.
            Assert.False((bool)server.PostJson("gateway/MCheck/DetailsFromUDI", new { UDI = "none-" + tag })["IsSuccess"]);

            // The IMEI is not a duplicate for the UDI that saved it, but it is for any other UDI.
            // A 5-digit IMEI is refused as invalid.
            Assert.True((bool)Post("gateway/IMEIDuplicateValidate", new { IMEI = imei, UDI = udi })["IsSuccess"]);
            Assert.True((bool)Post("gateway/IMEIDuplicateValidate", new { IMEI = imei, UDI = "other" })["Data"]["IsDuplicate"]);
            Assert.Equal("Invalid IMEI", (string)Post("gateway/IMEIDuplicateValidate", new { IMEI = "12345" })["Message"]);
        }

        [Fact]
        public void ForwardedAnswersAreCompressedAsAskedAndBackEndFailuresAre500()
        {
            // Each encoding is asked for in turn. The body is read as a raw stream and
            // decompressed by hand, which shows the gateway really compressed it.
            foreach (var encoding in new[] { "gzip", "deflate" })
            {
                var response = Send("gateway/GetDeviceImage", new { DeviceModelID = 3 }, encoding: encoding);
                Assert.Equal(encoding, response.Content.Headers.ContentEncoding.Single());
                var packed = response.Content.ReadAsStreamAsync().Result;
                using (var reader = new StreamReader(encoding == "gzip" ? new GZipStream(packed, CompressionMode.Decompress) : (Stream)new DeflateStream(packed, CompressionMode.Decompress)))
                    Assert.Contains("apple-iphone-13.png", reader.ReadToEnd());
            }
            // A null body makes the back end fail, and the gateway answers 500.
            Assert.Equal(HttpStatusCode.InternalServerError, Send("gateway/VerifyUserCredential", null).StatusCode);
        }
    }
}
