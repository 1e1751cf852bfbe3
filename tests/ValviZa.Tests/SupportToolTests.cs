/*
 * Covers the signed support-tool API together with the test group and device model endpoints.
 * AddPartner posts a signed add-enterprise request and returns its Data with the new IDs. Tests
 * chain those IDs into stores, groups and listings. Every name carries a per-test random suffix,
 * so counts filtered by name see only that test's rows. A separate test checks that support-tool
 * routes answer 401 without a valid signature.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    [Collection("server")]
    public class SupportToolTests
    {
        private readonly ServerFixture server;
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public SupportToolTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// An enterprise name that already exists, paired with a new partner name, adds another
        /// partner under that enterprise.
        /// </summary>
        private JToken AddPartner(string enterprise, string partner) =>
            server.PostJson("api/support-tool/add-enterprise", new { Enterprise = enterprise, EnterprisePartner = partner }, sign: true)["Data"];

        [Fact]
        public void DirectoryAddsEnterprisesPartnersAndStoresAndListsThem()
        {
            int partnerId = (int)AddPartner("Ent " + tag, "North " + tag)["EnterprisePartnerID"];
            // A second partner name under the same enterprise yields a different partner ID.
            // Posting the same enterprise without any partner is refused.
            Assert.NotEqual(partnerId, (int)AddPartner("Ent " + tag, "South " + tag)["EnterprisePartnerID"]);
            var again = server.PostJson("api/support-tool/add-enterprise", new { Enterprise = "Ent " + tag }, sign: true);
            Assert.False((bool)again["IsSuccess"]);
            foreach (var store in new[] { "A", "B" })
                Assert.True((bool)server.PostJson("api/support-tool/add-store", new { EnterprisePartnerID = partnerId, Store = store + tag }, sign: true)["IsSuccess"]);
            // An unknown partner ID is reported through Message rather than an HTTP error.
            Assert.Equal("Enterprise partner not found", (string)server.PostJson("api/support-tool/add-store", new { EnterprisePartnerID = 99999, Store = "X" }, sign: true)["Message"]);

            // Both counts are 2 because they are filtered to this test's partner and tagged
            // enterprise: two stores, and the North and South partners.
            Assert.Equal(2, server.GetJson("api/support-tool/get-store", sign: true)["Data"].Count(s => (int)s["EnterprisePartnerID"] == partnerId));
            Assert.Equal(2, server.GetJson("api/support-tool/get-partner", sign: true)["Data"].Count(p => (string)p["Enterprise"] == "Ent " + tag));
            Assert.True((bool)server.GetJson("api/support-tool/get-user", sign: true)["IsSuccess"]);
            // No secret is passed here, so Signed uses its default secret. The wrongly signed
            // request in the next test differs only in that secret.
            var signed = server.Gateway.SendAsync(ServerFixture.Signed(HttpMethod.Get, "api/support-tool/get-enterprise")).Result;
            Assert.Contains(JToken.Parse(signed.Content.ReadAsStringAsync().Result)["Data"], e => (string)e["Enterprise"] == "Ent " + tag);
        }

        [Fact]
        public void GetEnterpriseRejectsUnsignedAndWronglySignedRequests()
        {
            // A missing signature, a wrong secret, an unsigned POST and an unsigned get-user all
            // answer 401.
            Assert.Equal(HttpStatusCode.Unauthorized, server.Gateway.GetAsync("api/support-tool/get-enterprise").Result.StatusCode);
            var wrong = ServerFixture.Signed(HttpMethod.Get, "api/support-tool/get-enterprise", secret: "not-the-secret");
            Assert.Equal(HttpStatusCode.Unauthorized, server.Gateway.SendAsync(wrong).Result.StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, server.Gateway.PostAsync("api/support-tool/add-enterprise", new StringContent("{\"Enterprise\":\"Unsigned\"}", Encoding.UTF8, "application/json")).Result.StatusCode);
            Assert.Equal(HttpStatusCode.Unauthorized, server.Gateway.GetAsync("api/support-tool/get-user").Result.StatusCode);
        }

        [Fact]
        public void TestGroupsAreSavedAndReadWithTheProductsTests()
        {
            int partnerId = (int)AddPartner("Groups " + tag, "Partner " + tag)["EnterprisePartnerID"];
            // Saving a group name again for the same partner replaces its test IDs. Quick goes
            // from 1,2,3 to 1,2, and no second Quick row appears.
            server.PostJson("api/updateCellDeGroups", new { EnterprisePartnerID = partnerId, TestGroup = "Quick", DiagnosticTestIDs = "1,2,3" });
            server.PostJson("api/updateCellDeGroups", new { EnterprisePartnerID = partnerId, TestGroup = "Full", DiagnosticTestIDs = "1,2,3,4,5" });
            Assert.True((bool)server.PostJson("api/updateCellDeGroups", new { EnterprisePartnerID = partnerId, TestGroup = "Quick", DiagnosticTestIDs = "1,2" })["IsSuccess"]);
            Assert.False((bool)server.PostJson("api/updateCellDeGroups", new { EnterprisePartnerID = 99999, TestGroup = "Quick", DiagnosticTestIDs = "1" })["IsSuccess"]);
            var cellde = server.PostJson("api/support-tool/cellde-testgroup", new { EnterprisePartnerID = partnerId, SubscriberProductID = 1 });
            // The expected sequence lists Full before Quick, each with its latest test IDs.
            Assert.Equal(new[] { "Full:1,2,3,4,5", "Quick:1,2" }, cellde["CelldeTestGroup"].Select(g => g["TestGroup"] + ":" + g["DiagnosticTestIDs"]));
            // mCheckTestGroup holds a JSON array inside a string, so it is parsed a second time.
            // For product 1 it lists ten tests.
            Assert.Equal(10, JArray.Parse((string)cellde["mCheckTestGroup"]).Count);

            // A random warehouse ID keeps this run from reading groups left by earlier runs.
            int warehouseId = new Random().Next(100000, 999999);
            server.PostJson("api/updateWarehouseGroups", new { WarehouseID = warehouseId, TestGroup = "Intake", DiagnosticTestIDs = "11,12" });
            var warehouse = server.PostJson("api/support-tool/warehouse-testgroup", new { WarehouseID = warehouseId, SubscriberProductID = 2 });
            Assert.Equal("11,12", (string)warehouse["CelldeTestGroup"].Single()["DiagnosticTestIDs"]);
            // For product 2, the fourth entry of the parsed test list is the heart-rate sensor
            // test.
            Assert.Equal("Heart-rate sensor", (string)JArray.Parse((string)warehouse["mCheckTestGroup"])[3]["TestName"]);
        }

        [Fact]
        public void ModelsInsertedGetAliasesAndAreListed()
        {
            string vendor = "Vendor " + tag;
            // InsertPhoneDetails answers a JSON string, so the reply is parsed again to reach
            // Data, IsSuccess and Message.
            JToken Insert(string model) => JToken.Parse((string)server.PostJson("gateway/InsertPhoneDetails", new { DeviceVendor = vendor, DeviceModel = model, StorageCapacity = "128GB", SKUID = 7 }));
            int modelId = (int)Insert("One")["Data"]["DeviceModelID"];
            Assert.True((bool)Insert("Two")["IsSuccess"]);
            Assert.Equal("Model already exists", (string)Insert("One")["Message"]);
            Assert.True((bool)server.PostJson("api/SaveUpdateModelAlias", new { DeviceModelID = modelId, Alias = "A" + tag })["IsSuccess"]);
            // Saving an alias the model already has is refused.
            Assert.False((bool)server.PostJson("api/SaveUpdateModelAlias", new { DeviceModelID = modelId, Alias = "A" + tag })["IsSuccess"]);

            var details = server.PostJson("api/getmodeldetailsforprice", new { DeviceModelID = modelId })["Data"].Single();
            // The full name joins vendor, model and storage capacity with spaces, and the aliases
            // come back in a separate field.
            Assert.Equal(vendor + " One 128GB|A" + tag, details["DeviceModelFullName"] + "|" + details["Aliases"]);
            Assert.Equal(2, server.PostJson("api/support-tool/phone-model-list", new { }).Count(m => (string)m["DeviceVendor"] == vendor));
            // getdevicemodel and GetStorageCapacity also return JSON strings that need a second
            // parse, whereas phone-model-list is already an array.
            Assert.Equal(2, JArray.Parse((string)server.GetJson("api/getdevicemodel")).Count(m => (string)m["DeviceVendor"] == vendor));
            Assert.Contains("128GB", JArray.Parse((string)server.GetJson("gateway/GetStorageCapacity")).Select(c => (string)c["StorageCapacity"]));
        }
    }
}
