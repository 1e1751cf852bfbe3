/*
 * Creates a fresh enterprise and partner through the signed support tool, then drives the
 * gateway's store and user endpoints for that partner. The test creates, lists and deactivates
 * stores, then creates and lists users. Every name carries a random tag so reruns against the same
 * database do not collide with earlier rows.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    [Collection("server")]
    public class StoreManagementTests
    {
        private readonly ServerFixture server;
        /// <summary>
        /// Eight hex characters of a new GUID. xUnit constructs the class anew for each test, so
        /// each test gets its own tag.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public StoreManagementTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void StoresAndUsersAreCreatedListedAndDeactivated()
        {
            var ids = server.PostJson("api/support-tool/add-enterprise", new { Enterprise = "PriviNix " + tag, EnterprisePartner = "Partner " + tag }, sign: true)["Data"];
            int enterpriseId = (int)ids["EnterpriseID"], partnerId = (int)ids["EnterprisePartnerID"];
            Assert.Contains(server.GetJson("gateway/GetEnterPriseData"), e => (int)e["EnterpriseID"] == enterpriseId);
            Assert.Equal(partnerId, (int)server.PostJson("gateway/GetEnterprisePartnerData", new { EnterpriseID = enterpriseId }).Single()["EnterprisePartnerID"]);
            Assert.Empty(server.PostJson("gateway/GetStores", new { EnterprisePartnerID = partnerId }));

            int first = (int)server.PostJson("gateway/CreateStore", new { EnterprisePartnerID = partnerId, Store = "First" })["Data"]["StoreID"];
            int second = (int)server.PostJson("gateway/CreateStore", new { EnterprisePartnerID = partnerId, Store = "Second" })["Data"]["StoreID"];
            // Store names must be unique within a partner, so a second store named First is
            // refused with IsSuccess false.
            Assert.False((bool)server.PostJson("gateway/CreateStore", new { EnterprisePartnerID = partnerId, Store = "First" })["IsSuccess"]);
            var body = new StringContent(JToken.FromObject(new { StoreID = first, IsActive = false }).ToString(), Encoding.UTF8, "application/json");
            Assert.True(server.Gateway.PostAsync("gateway/UpdateisActive", body).Result.IsSuccessStatusCode);
            var stores = server.PostJson("gateway/GetStores", new { EnterprisePartnerID = partnerId });
            // A deactivated store is still listed, with IsActive False, and the stores come back
            // in creation order.
            Assert.Equal(new[] { "First:False", "Second:True" }, stores.Select(s => s["Store"] + ":" + s["IsActive"]));
            Assert.Equal("Second", (string)server.PostJson("gateway/GetStoreDetails", new { EnterpriseID = enterpriseId, StoreID = second }).Single()["Store"]);

            var users = new[] { new { StoreID = first, UserName = "ann" + tag, Password = "pw-1!", EmailAddress = "ann@example.com" },
                new { StoreID = second, UserName = "ben" + tag, Password = "pw-2", EmailAddress = "ben@example.com" } };
            // CreateUsers accepts an array here. It is refused for an unknown store and for a user
            // name that already exists.
            Assert.True((bool)server.PostJson("gateway/CreateUsers", users)["IsSuccess"]);
            Assert.False((bool)server.PostJson("gateway/CreateUsers", new { StoreID = 99999, UserName = "x" + tag, Password = "x" })["IsSuccess"]);
            Assert.False((bool)server.PostJson("gateway/CreateUsers", users[0])["IsSuccess"]);
            var listed = server.PostJson("gateway/GetUsers", new { EnterprisePartnerID = partnerId });
            Assert.Equal(new[] { "ann" + tag + "::First", "ben" + tag + "::Second" }, listed.Select(u => u["UserName"] + ":" + u["Password"] + ":" + u["Store"])); // no password leaves
        }
    }
}
