/*
 * Exercises the gateway's team, user, dashboard, device-count, diagnostic-price, report and
 * Lite-login endpoints end to end through the shared server fixture. Each test builds its own
 * users or devices through the Post and AddUser helpers, then reads them back through the listing
 * and report endpoints and compares a few joined fields as one string. Names are suffixed with a
 * per-instance tag, so rows from other tests and earlier runs sharing the same database never
 * collide. Tests that upload prices also use a random cache ID, and then pass it along on every
 * price request.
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
    /// <summary>The Warehouse_x teams, users, dashboard, device and Lite login jobs of the gateway (seeded warehouse 121 with wx.admin (121) and
    /// wx.inspector (122), devices WX-DEMO-0001 and -0002), over the transaction services' stand-ins.</summary>
    [Collection("server")]
    public class WarehouseXTeamTests
    {
        /// <summary>
        /// Shared fixture that holds the in-process gateway client and the path of the SQLite data
        /// file that the users test reads directly.
        /// </summary>
        private readonly ServerFixture server;
        /// <summary>
        /// Eight hex characters of a fresh GUID; xUnit makes a new instance per test, so each test
        /// gets its own suffix for user, team, grade and UDI names.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public WarehouseXTeamTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>Posts signed, as the demo partner's app does (partner 1 and the cache given).</summary>
        private JToken Post(string path, object body, int cache = 1)
        {
            // The body is serialized to JSON and signed by the fixture before the partner and
            // cache headers are added.
            var request = ServerFixture.Signed(HttpMethod.Post, path, JsonConvert.SerializeObject(body));
            request.Headers.Add("EnterPrisePartnerID", "1");
            request.Headers.Add("CacheManagerID", cache.ToString());
            var response = server.Gateway.SendAsync(request).Result;
            // Every call through this helper must answer 200, so business failures are read from
            // IsSuccess and Message in the body, not from the status code.
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Unlike Post, this sends a signed GET with the UDI in the path, adds no partner or cache
        /// headers and does not check the status, so a "Device not registered" answer can still be
        /// parsed.
        /// </summary>
        private JToken Diagnostic(string UDI)
        {
            var response = server.Gateway.SendAsync(ServerFixture.Signed(HttpMethod.Get, "api/GetDiagnosticTest/" + UDI)).Result;
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// Adds a user in warehouse 121, role 2 and product 1 unless told otherwise, and fails the
        /// test on a refusal. The user name carries the tag, the password is "pw-" plus the name,
        /// and the e-mail carries no tag, which is why team members are later matched by e-mail.
        /// </summary>
        private int AddUser(string name, int role = 2, int product = 1, int warehouse = 121)
        {
            var added = Post("api/AddUpdateUsers", new { UserName = name + tag, Password = "pw-" + name, WarehouseID = warehouse, UserRoleID = role, SubscriberProductID = product, EmailAddress = name + "@wx.example" });
            Assert.True((bool)added["IsSuccess"], (string)added["Message"]);
            return (int)added["Data"]["UserID"];
        }

        /// <summary>
        /// Lists the users visible to the given user in warehouse 121. If Data or users is missing
        /// from the answer, the null-conditional chain falls back to an empty array, so a refusal
        /// looks the same as seeing nobody.
        /// </summary>
        private int[] UsersSeen(int user, string path = "api/GetAllUsers") => Post(path, new { UserID = user, WarehouseID = 121 })["Data"]?["users"]?.Select(u => (int)u["UserID"]).ToArray() ?? new int[0];

        [Fact]
        public void TeamsAreAddedListedWithTheirMembersUpdatedAndReset()
        {
            // Three fresh users in warehouse 121; a and b start the Night team, and c is kept free
            // for the later conflicts.
            int a = AddUser("ann"), b = AddUser("bob"), c = AddUser("cid");
            var added = Post("api/AddUpdateTeam", new { TeamName = "Night" + tag, WarehouseID = 121, UserIDs = new[] { a, b } });
            int team = (int)added["Data"]["TeamID"];
            // UserID 121 is the seeded admin. Single finds the new team among every team ever
            // created in the warehouse and throws if the ID were listed twice.
            var listed = Post("api/GetAllTeams", new { UserID = 121, WarehouseID = 121 })["Data"].Single(t => (int)t["TeamID"] == team);
            Assert.Equal(new[] { "ann@wx.example", "bob@wx.example" }, listed["Members"].Select(m => (string)m["EmailAddress"]));

            // b already belongs to Night, so the whole Day request is refused, and the message
            // names only the user who is taken.
            var taken = Post("api/AddUpdateTeam", new { TeamName = "Day" + tag, WarehouseID = 121, UserIDs = new[] { b, c } });
            Assert.Equal("Users not free to join the team: " + b, (string)taken["Message"]);
            Assert.False((bool)Post("api/AddUpdateTeam", new { TeamName = "Other" + tag, WarehouseID = 121, UserIDs = new[] { 123 } })["IsSuccess"]);
            Assert.Equal("TeamName is required", (string)Post("api/AddUpdateTeam", new { WarehouseID = 121, UserIDs = new[] { c } })["Message"]);

            // Updating Night (now Late) to b and c drops a from it; that is why a can then join a
            // new Day team on the next line.
            Assert.Equal("Team updated", (string)Post("api/AddUpdateTeam", new { TeamID = team, TeamName = "Late" + tag, UserIDs = new[] { b, c } })["Message"]);
            Assert.True((bool)Post("api/AddUpdateTeam", new { TeamName = "Day" + tag, WarehouseID = 121, UserIDs = new[] { a } })["IsSuccess"]);
            // The rename to "day" differs from the existing Day team only in case, so the refusal
            // shows that team names are compared case-insensitively.
            Assert.False((bool)Post("api/AddUpdateTeam", new { TeamID = team, TeamName = "day" + tag, UserIDs = new[] { b } })["IsSuccess"]);
            listed = Post("api/GetAllTeams", new { UserID = 121, WarehouseID = 121 })["Data"].Single(t => (int)t["TeamID"] == team);
            // The names and members of Late are checked in one string: with b = 10 and c = 11, the
            // expected text is "Late<tag>:10,11".
            Assert.Equal("Late" + tag + ":" + b + "," + c, listed["TeamName"] + ":" + string.Join(",", listed["UserIDs"]));

            // Resetting frees both members of Late, and the next line proves it, because b and c
            // can then join the new Early team.
            Assert.Equal("Team reset, 2 members freed", (string)Post("api/ResetTeam", new { TeamID = team })["Message"]);
            Assert.True((bool)Post("api/AddUpdateTeam", new { TeamName = "Early" + tag, WarehouseID = 121, UserIDs = new[] { b, c } })["IsSuccess"]);
            Assert.Equal("No team 999999", (string)Post("api/ResetTeam", new { TeamID = 999999 })["Message"]);
            // A signed POST with no body makes the listing fail. The answer carries IsSuccess
            // false and an empty or null Error, so the exception text is not sent to the caller.
            var failed = JToken.Parse(server.Gateway.SendAsync(ServerFixture.Signed(HttpMethod.Post, "api/GetAllTeams")).Result.Content.ReadAsStringAsync().Result);
            Assert.Equal("False:", failed["IsSuccess"] + ":" + failed["Error"]); // the exception stays in the log
        }

        [Fact]
        public void UsersAreAddedWithEncryptedPasswordsSeenByTheirAdminListedBySupplierDeletedAndReset()
        {
            int user = AddUser("dee");
            // The same name in capitals is rejected, so user names are unique regardless of case.
            Assert.Equal("User name already taken", (string)Post("api/AddUpdateUsers", new { UserName = ("dee" + tag).ToUpper(), Password = "x", WarehouseID = 121, UserRoleID = 2 })["Message"]);
            Assert.False((bool)Post("api/AddUpdateUsers", new { UserName = "nopw" + tag, WarehouseID = 121, UserRoleID = 2 })["IsSuccess"]);
            Assert.Equal("No role 9", (string)Post("api/AddUpdateUsers", new { UserName = "role" + tag, Password = "x", WarehouseID = 121, UserRoleID = 9 })["Message"]);
            using (var con = new SqliteConnection("Data Source=" + server.DataFile))
            {
                con.Open();
                // Reads the stored password straight from the WarehouseUser table; the
                // concatenated user ID is an int the test obtained itself.
                string stored = (string)new SqliteCommand("SELECT Password FROM WarehouseUser WHERE WarehouseUserID = " + user, con).ExecuteScalar();
                Assert.NotEqual("pw-dee", stored);
                // Convert.FromBase64String throws on anything that is not Base64, so this asserts
                // that the stored value is a non-empty Base64 string rather than the plain
                // password.
                Assert.NotEmpty(Convert.FromBase64String(stored));
            }

            Assert.Contains(user, UsersSeen(121));
            // A role-2 user sees only itself, while the admin 121 on the previous line sees the
            // new user among the others.
            Assert.Equal(new[] { user }, UsersSeen(user));
            var bySupplier = Post("api/GetUsersBySupplier", new { EnterpriseID = 1 })["Data"]["users"];
            Assert.Contains(bySupplier, u => (int)u["UserID"] == user && (string)u["Warehouse"] == "Warehouse_x Demo");
            // The supplier listing for enterprise 1 includes warehouse 121's users but not
            // wx.other, a user of another warehouse.
            Assert.DoesNotContain(bySupplier, u => (string)u["UserName"] == "wx.other");

            // The update promotes the user to role 1; the next line shows that the user then sees
            // inspector 122 as well.
            Assert.Equal("User updated", (string)Post("api/AddUpdateUsers", new { UserID = user, EmailAddress = "dale@wx.example", UserRoleID = 1 })["Message"]);
            Assert.Contains(122, UsersSeen(user));
            Assert.Equal("User deleted", (string)Post("api/DeleteResetUsers", new { UserID = user, IsDelete = true })["Message"]);
            Assert.DoesNotContain(user, UsersSeen(121));
            // After deletion the user drops out of the admin's list but stays in the supplier
            // listing, marked inactive.
            Assert.Contains(Post("api/GetUsersBySupplier", new { EnterpriseID = 1, WarehouseID = 121 })["Data"]["users"], u => (int)u["UserID"] == user && !(bool)u["IsActive"]);
            Assert.Equal("User reset", (string)Post("api/DeleteResetUsers", new { UserID = user, IsDelete = false })["Message"]);
            Assert.Contains(user, UsersSeen(121));
            Assert.Equal("No user 999999", (string)Post("api/DeleteResetUsers", new { UserID = 999999, IsDelete = true })["Message"]);
        }

        [Fact]
        public void LastDisconnectedDevicesAreKeptAndCountedForTheUser()
        {
            int user = AddUser("eve");
            // A brand-new user has no disconnected devices, so all three periods count zero.
            var before = Post("api/warehouseGetTodayWeekMonthData", new { UserID = user, WarehouseID = 121, SubscriberProductID = 1 })["Data"];
            Assert.Equal("0:0:0", before["Today"] + ":" + before["Week"] + ":" + before["Month"]);
            foreach (var udi in new[] { "E1" + tag, "E2" + tag })
                Assert.True((bool)Post("api/InsertLastDisconnectDevice", new { UserID = user, WarehouseID = 121, SubscriberProductID = 1, UDI = udi })["IsSuccess"]);
            Assert.Equal("UserID and UDI are required", (string)Post("api/InsertLastDisconnectDevice", new { UserID = user, WarehouseID = 121 })["Message"]);
            var after = Post("api/warehouseGetTodayWeekMonthData", new { UserID = user, WarehouseID = 121, SubscriberProductID = 1 })["Data"];
            // Both inserts happened just now, so each of Today, Week and Month counts 2, and the
            // refused insert without a UDI was not counted.
            Assert.Equal("2:2:2", after["Today"] + ":" + after["Week"] + ":" + after["Month"]);
        }

        [Fact]
        public void DashboardFiguresLineChartAndRecentActivityAreThoseOfTheUsersDevices()
        {
            int user = AddUser("fay");
            foreach (var udi in new[] { "F1" + tag, "F2" + tag, "F3" + tag })
                Post("api/InsertLastDisconnectDevice", new { UserID = user, WarehouseID = 121, SubscriberProductID = 1, UDI = udi });
            // Role 2 with VendorId set to the new user limits the figures to that user's three
            // devices; the same request body is reused for all three dashboard calls.
            var mine = new { VendorId = user, RoleID = 2, WarehouseID = 121, SubscriberProductID = 1 };
            var figures = Post("api/dashboard", mine)["Data"];
            // Three devices in total, three today, and a single user (this one) gives "3:3:1".
            Assert.Equal("3:3:1", figures["TotalDevices"] + ":" + figures["Today"] + ":" + figures["Users"]);
            // As admin (role 1), the whole warehouse counts, so the total is at least this user's
            // 3 plus the devices of other tests; only a lower bound can be asserted.
            Assert.True((int)Post("api/dashboard", new { VendorId = 121, RoleID = 1, WarehouseID = 121, SubscriberProductID = 1 })["Data"]["TotalDevices"] >= 6);
            var chart = Post("api/dashboard-linechart", mine)["Data"];
            // Seven daily points with today last: all three devices fall on the final point and
            // the six earlier days are zero.
            Assert.Equal(new[] { 0, 0, 0, 0, 0, 0, 3 }, chart.Select(d => (int)d["Devices"]));

            var recent = Post("api/dashboard-recentActivity", mine)["Data"];
            // Recent activity lists the newest insert first, so F3, F2, F1 is the reverse of the
            // insert order.
            Assert.Equal(new[] { "F3" + tag, "F2" + tag, "F1" + tag }, recent.Select(d => (string)d["UDI"]));
            var nobody = Post("api/dashboard-recentActivity", new { VendorId = 999999, RoleID = 2, WarehouseID = 121, SubscriberProductID = 1 });
            Assert.False((bool)nobody["IsSuccess"]);
            // An unknown vendor gives IsSuccess false with no Error text.
            Assert.Null((string)nobody["Error"]);
        }

        [Fact]
        public void DiagnosticsComeWithThePriceLessTheFailedTestsDeductionsAndTheFaultyImages()
        {
            // a grade and cache of this test alone; WX-DEMO-0001 (model 4) failed Display (Screen, 30 %) and Front camera (Camera, 15 %)
            string grade = "G" + tag;
            // The cache ID is random so that prices uploaded by earlier runs under the same
            // partner do not affect this grade.
            int cache = new Random().Next(1000, 1000000);
            // The uploaded list price of 400 for model 4 under this test's own grade is the base
            // that the price assertions below depend on.
            Post("gateway/uploadPrice", new { EnterprisePartnerID = 1, Prices = new[] { new { DeviceModelID = 4, Grade = grade, Price = 400 } } }, cache);
            var diagnostic = Diagnostic("WX-DEMO-0001")["Data"];
            Assert.Equal(new[] { "Display", "Front camera" }, diagnostic["Tests"].Where(t => !(bool)t["TestResult"]).Select(t => (string)t["TestName"]));
            Assert.Equal("Device not registered", (string)Diagnostic("NO-" + tag)["Message"]);

            var full = Post("api/GetPriceAndTestsWarehouse_x", new { UDI = "WX-DEMO-0001", IsDefaultAPP = 0, Grade = grade, IsGetImages = 1, DeviceID = 151 }, cache);
            // The two failed tests deduct 30 % and 15 %, a total of 45 %, so the price is 400 × (1
            // − 0.45) = 220.
            Assert.Equal("400:45:220", (decimal)full["price"]["ListPrice"] + ":" + (decimal)full["price"]["PercentageDeduction"] + ":" + (decimal)full["price"]["Price"]);
            // Faulty images are looked up by DeviceID: 151 has three, while an unknown ID such as
            // 40000 gives an empty list instead of an error.
            Assert.Equal(3, full["images"]["Data"].Count());
            Assert.Empty(Post("api/GetPriceAndTestsWarehouse_x", new { UDI = "WX-DEMO-0001", IsDefaultAPP = 0, Grade = grade, IsGetImages = 1, DeviceID = 40000 }, cache)["images"]["Data"]);
            Assert.Equal(6, full["tests"]["Tests"].Count());
            var noImages = Post("api/GetPriceAndTestsWarehouse_x", new { UDI = "WX-DEMO-0001", IsDefaultAPP = 0, Grade = grade }, cache);
            // Without IsGetImages, images comes back as JSON null instead of an empty list.
            Assert.Equal(JTokenType.Null, noImages["images"].Type);
            var testsOnly = Post("api/GetPriceAndTestsWarehouse_x", new { UDI = "WX-DEMO-0002", IsDefaultAPP = 1 }, cache);
            // With IsDefaultAPP set to 1 and no grade, only the tests are answered and price is
            // null.
            Assert.Equal("WX-DEMO-0002:Null", testsOnly["tests"]["UDI"] + ":" + testsOnly["price"].Type);
            // Without IsDefaultAPP, a grade with no uploaded price for this model makes the price
            // part carry the refusal while the request itself still answers 200.
            Assert.Equal("No price for this model and grade", (string)Post("api/GetPriceAndTestsWarehouse_x", new { UDI = "WX-DEMO-0002", Grade = grade }, cache)["price"]["Message"]);

            var withImages = Post("api/GetPrice_Tests_FailedTestImagesWarehouse_x", new { UDI = "WX-DEMO-0001", IsDefaultAPP = 0, Grade = grade }, cache)["price"];
            Assert.Equal(220m, (decimal)withImages["Price"]);
            // Display appears twice because each faulty image is listed once, and Display owns two
            // of the device's three images.
            Assert.Equal(new[] { "Display", "Display", "Front camera" }, withImages["FailedTestImages"].Select(i => (string)i["TestName"]));
        }

        [Fact]
        public void ReportPdfsAreMadeOfTheDevicesDiagnosticsAndEmptyForAnUnknownDevice()
        {
            foreach (var path in new[] { "api/Warehouse_xGetReportpdf", "api/Warehouse_x_liteGetReportpdf" })
            {
                // The answer is a JSON string holding Base64, and the decoded bytes must start
                // with the PDF header.
                byte[] pdf = Convert.FromBase64String((string)Post(path, new { UDI = "WX-DEMO-0001" }));
                Assert.Equal("%PDF-", Encoding.ASCII.GetString(pdf, 0, 5));
                // For an unknown device, both report endpoints answer an empty string instead of
                // an error object.
                Assert.Equal("", (string)Post(path, new { UDI = "NO-" + tag }));
            }
        }

        [Fact]
        public void LiteLoginAnswersTheUserWithTheTestsOfItsProductAndRefusesAWrongPassword()
        {
            var login = Post("api/Warehouse_x_Lite_Login", new { UserName = "wx.inspector", Password = "wx-inspector-1" });
            // Inspector's seeded credentials: the user belongs to product 1, and product 1 has 10
            // diagnostic tests.
            Assert.Equal("wx.inspector:1:10", login["user"]["UserName"] + ":" + login["user"]["SubscriberProductID"] + ":" + login["diagnosticTests"]["Tests"].Count());
            var wrong = Post("api/Warehouse_x_Lite_Login", new { UserName = "wx.inspector", Password = "wx-inspector-2" });
            Assert.Equal("False:Invalid user name or password", wrong["IsSuccess"] + ":" + wrong["Message"]);

            // a product without diagnostic tests: the login still answers, without tests; a deleted user is refused
            int user = AddUser("gus", product: 3);
            // gus belongs to product 3, which has no diagnostic tests: the login still succeeds
            // but diagnosticTests is null.
            var noTests = Post("api/Warehouse_x_Lite_Login", new { UserName = "gus" + tag, Password = "pw-gus" });
            Assert.Equal("True:Null", noTests["IsSuccess"] + ":" + noTests["diagnosticTests"].Type);
            Post("api/DeleteResetUsers", new { UserID = user, IsDelete = true });
            // The same credentials fail once the user is deleted, so the Lite login checks that a
            // user is active.
            Assert.False((bool)Post("api/Warehouse_x_Lite_Login", new { UserName = "gus" + tag, Password = "pw-gus" })["IsSuccess"]);
        }
    }
}
