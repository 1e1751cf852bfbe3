/*
 * Drives the gateway's Warehouse X Lite endpoints for enterprise clients, users, licences, logos,
 * volume consumption, consumption mails and firmware, all with signed requests through the shared
 * fixture. Each test instance gets an eight-character tag cut from a fresh GUID and puts it in
 * every name it creates. This keeps those names unique across tests and across reruns on the same
 * data file. CreateClient makes a client and then finds its id by listing all clients. MailsTo
 * reads queued mails straight from the EmailQueue table. Call always signs and adds no partner
 * headers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>The Warehouse X Lite dashboard and firmware jobs of the gateway, over the partner and transaction stand-ins.</summary>
    [Collection("server")]
    public class WarehouseXLiteTests
    {
        private readonly ServerFixture server;
        /// <summary>
        /// The first eight hex digits of a new GUID, so each test instance gets its own tag.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public WarehouseXLiteTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Any status other than 200 fails the test; the answer may be an object, an array or a
        /// bare string.
        /// </summary>
        private JToken Call(HttpMethod method, string path, object body = null)
        {
            var response = server.Gateway.SendAsync(ServerFixture.Signed(method, path, body == null ? null : JsonConvert.SerializeObject(body))).Result;
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            return JToken.Parse(response.Content.ReadAsStringAsync().Result);
        }

        private JToken Post(string path, object body) => Call(HttpMethod.Post, path, body);

        private JToken Get(string path) => Call(HttpMethod.Get, path);

        /// <summary>The subject and body of each mail queued to the address.</summary>
        private List<string[]> MailsTo(string address)
        {
            var mails = new List<string[]>();
            using (var con = new SqliteConnection("Data Source=" + server.DataFile))
            {
                con.Open();
                // The address is passed as a parameter; each row becomes a pair where [0] is the
                // subject and [1] is the body.
                var cmd = new SqliteCommand("SELECT EmailSubject, EmailBodyContent FROM EmailQueue WHERE EmailTo = @to", con);
                cmd.Parameters.AddWithValue("@to", address);
                using (var reader = cmd.ExecuteReader())
                    while (reader.Read()) mails.Add(new[] { reader.GetString(0), reader.GetString(1) });
            }
            return mails;
        }

        private int CreateClient(string name)
        {
            // The login and the password are derived from the name, so the tests can look for them
            // in the welcome mail.
            var created = Post("api/createEnterpriseClient", new { EnterPriseClientName = name, EmailAddress = name + "@lite.example", Username = name + ".admin", Password = "pw-" + name });
            Assert.True((bool)created["IsSuccess"]);
            // Client id 0 lists every client; Single requires exactly one with this name, which
            // the tag guarantees.
            return (int)Post("api/getEnterpriseClientData", new { EnterPriseClientID = 0 })["Data"].Single(c => (string)c["EnterPriseClientName"] == name)["EnterPriseClientID"];
        }

        [Fact]
        public void EnterpriseClientIsCreatedWithItsFirstUserMailedOnceThenReadAndUpdated()
        {
            string name = "acme" + tag, mail = name + "@lite.example";
            int id = CreateClient(name);
            // The upper-cased name is still refused, even with a new mail and user, so the name
            // check ignores case.
            var again = Post("api/createEnterpriseClient", new { EnterPriseClientName = name.ToUpper(), EmailAddress = "other" + mail, Username = "other" + tag, Password = "pw" });
            Assert.Equal("Enterprise client already exists", (string)again["Message"]);
            var mails = MailsTo(mail);
            // Only the first creation queued a mail, and its body holds the admin login and the
            // plain password.
            Assert.Single(mails);
            Assert.Contains(name + ".admin", mails[0][1]);
            Assert.Contains("pw-" + name, mails[0][1]);
            // Creating the client also created its first user under the given login.
            Assert.Equal(name + ".admin", (string)Get("api/GetAll_Users/" + id)["Data"].Single()["UserName"]);

            Assert.True((bool)Post("api/updateEnterpriseClient", new { EnterPriseClientID = id, EmailAddress = "new" + mail })["IsSuccess"]);
            Assert.Equal("new" + mail, (string)Post("api/getEnterpriseClientData", new { EnterPriseClientID = id })["Data"].Single()["EmailAddress"]);
            // An unknown client id cannot be updated, and a creation without a password fails.
            Assert.Equal("No Record found", (string)Post("api/updateEnterpriseClient", new { EnterPriseClientID = 999999, EmailAddress = mail })["Message"]);
            Assert.False((bool)Post("api/createEnterpriseClient", new { EnterPriseClientName = "nopw" + tag, EmailAddress = "nopw" + mail, Username = "nopw" + tag })["IsSuccess"]);
        }

        [Fact]
        public void BackOfficeUsersAreAddedAndMailedUpdatedWithoutMailListedAndChangeTheirPassword()
        {
            int id = CreateClient("users" + tag);
            string login = "kim" + tag, mail = login + "@lite.example";
            var user = new { EnterPriseClientID = id, FirstName = "Kim", LastName = "Lee", EmailAddress = mail, UserName = login, Password = "Kim-pw1" };
            var added = Post("api/AddUpdate_Users", user);
            Assert.Contains("added", (string)added["Data"]);
            // User names are compared without regard to case.
            Assert.Equal("User name already taken", (string)Post("api/AddUpdate_Users", new { EnterPriseClientID = id, UserName = login.ToUpper(), Password = "x" })["Message"]);
            int userId = (int)Get("api/GetAll_Users/" + id)["Data"].Single(u => (string)u["UserName"] == login)["UserID"];
            // Sending a UserID updates that user instead of adding a new one.
            Assert.Contains("updated", (string)Post("api/AddUpdate_Users", new { UserID = userId, EnterPriseClientID = id, LastName = "Lee-Smith", EmailAddress = mail })["Data"]);
            var mails = MailsTo(mail);
            // Only the addition mailed the user; the mail keeps the name as added, "Kim Lee", not
            // the later last name.
            Assert.Single(mails);
            Assert.Contains("Kim Lee", mails[0][1]);
            var users = Get("api/GetAll_Users/" + id)["Data"];
            // Users are listed with the client's admin first, then the added user, and no password
            // is exposed.
            Assert.Equal(new[] { "users" + tag + ".admin", login }, users.Select(u => (string)u["UserName"]));
            Assert.Equal("Lee-Smith", (string)users[1]["LastName"]);
            Assert.Null(users[1]["Password"]);

            Assert.Equal("Wrong user name or password", (string)Post("api/update-user-password", new { UserName = login, Password = "wrong", NewPassword = "Kim-pw2" })["Message"]);
            Assert.True((bool)Post("api/update-user-password", new { UserName = login, Password = "Kim-pw1", NewPassword = "Kim-pw2" })["IsSuccess"]);
            // After the change, the old password no longer works.
            Assert.False((bool)Post("api/update-user-password", new { UserName = login, Password = "Kim-pw1", NewPassword = "Kim-pw3" })["IsSuccess"]);
            // An unknown client id answers "No Record found".
            Assert.Equal("No Record found", (string)Get("api/GetAll_Users/999999")["Message"]);
        }

        [Fact]
        public void LicencesAreCreatedUpdatedAndListedWithTheirTypeAndCategory()
        {
            int id = CreateClient("licence" + tag);
            Assert.Contains(Get("api/GetEnterPriseClientLicenceType")["Data"], t => (string)t["LicenceType"] == "Annual subscription");
            // Licence categories are a fixed list of three.
            Assert.Equal(3, Get("api/GetEnterPriseClientLicenceCategory")["Data"].Count());
            var created = Post("api/CreateUpdateEnterPriseClientLicence", new { EnterPriseClientID = id, LicenceTypeID = 2, LicenceCategoryID = 3, TotalVolume = 5, StartDate = "2026-12-01", EndDate = "2027-11-30" });
            int licenceId = (int)created["Data"]["LicenceID"];
            // Sending the LicenceID updates that licence's volume to 8 instead of adding another.
            Post("api/CreateUpdateEnterPriseClientLicence", new { LicenceID = licenceId, EnterPriseClientID = id, LicenceTypeID = 2, LicenceCategoryID = 3, TotalVolume = 8 });
            Post("api/CreateUpdateEnterPriseClientLicence", new { EnterPriseClientID = id, LicenceTypeID = 1, LicenceCategoryID = 1, TotalVolume = 2 });
            // An unknown licence type or a zero volume is refused.
            Assert.False((bool)Post("api/CreateUpdateEnterPriseClientLicence", new { EnterPriseClientID = id, LicenceTypeID = 9, LicenceCategoryID = 1, TotalVolume = 2 })["IsSuccess"]);
            Assert.False((bool)Post("api/CreateUpdateEnterPriseClientLicence", new { EnterPriseClientID = id, LicenceTypeID = 1, LicenceCategoryID = 1, TotalVolume = 0 })["IsSuccess"]);
            var licences = Get("api/GetEnterpriseClientLicence/" + id)["Data"];
            // Licences are listed in creation order, with their type and category names joined in:
            // type 2 is "Annual subscription" and category 3 is "Enterprise".
            Assert.Equal(new[] { "8:Annual subscription:Enterprise", "2:Volume bundle:Warehouse" },
                licences.Select(l => l["TotalVolume"] + ":" + l["LicenceType"] + ":" + l["LicenceCategory"]));
        }

        [Fact]
        public void ClientLogosAreReplacedAndListedBesideTheInspectionTypes()
        {
            int id = CreateClient("logo" + tag);
            Post("api/CreateEnterPriseClientLogo", new { EnterPriseClientID = id, LogoName = "a.png", LogoImage = "iVBORw0KGgo=" });
            // A second logo replaces the first, so the client keeps just one, b.png.
            Post("api/CreateEnterPriseClientLogo", new { EnterPriseClientID = id, LogoName = "b.png", LogoImage = "iVBORw0KGgoB" });
            // A logo without an image is refused.
            Assert.False((bool)Post("api/CreateEnterPriseClientLogo", new { EnterPriseClientID = id, LogoName = "c.png" })["IsSuccess"]);
            var logo = Get("api/GetEnterpriseClientLogo")["Data"].Single(l => (int)l["EnterPriseClientID"] == id);
            Assert.Equal("b.png:logo" + tag, logo["LogoName"] + ":" + logo["EnterPriseClientName"]);
            // Inspection types come in a fixed order.
            Assert.Equal(new[] { "Full diagnostics", "Quick check", "Cosmetic grading" }, Get("api/GETEnterPriseClientInspectionType")["Data"].Select(t => (string)t["InspectionType"]));
        }

        [Fact]
        public void VolumeConsumedIsTheNumberOfInspectionsTheClientsUsersMade()
        {
            // the stand-in's transactions: users 1 and 2 of the demo client made all 4 inspections
            var demo = Post("api/GetEnterpriseClientVolumeConsumeStatus", new { EnterPriseClientID = 1 })["Data"];
            // UserIds joins the client's user ids with commas; VolumeConsumed counts their
            // inspections against the licence total of 10.
            Assert.Equal("1,2:4:10", demo["UserIds"] + ":" + demo["VolumeConsumed"] + ":" + demo["TotalVolume"]);
            int id = CreateClient("volume" + tag);
            // A new client with no users' inspections has consumed 0.
            Assert.Equal(0, (int)Post("api/GetEnterpriseClientVolumeConsumeStatus", new { EnterPriseClientID = id })["Data"]["VolumeConsumed"]);
            // Client id 0 reports every client, including the one just created.
            var report = Post("api/GetEnterpriseVolumeConsumeReport", new { EnterPriseClientID = 0 })["Data"];
            Assert.Equal(4, (int)report.Single(r => (int)r["EnterPriseClientID"] == 1)["VolumeConsumed"]);
            Assert.Equal(0, (int)report.Single(r => (int)r["EnterPriseClientID"] == id)["VolumeConsumed"]);
            Assert.Equal(4, (int)Post("api/GetEnterpriseClientStatus", new { EnterPriseClientID = 1 })["VolumeConsumed"]);

            // An unknown client gets the warning as a Message from the volume status route, but as
            // the bare answer from the status route.
            Assert.Equal("Warning: No Record found", (string)Post("api/GetEnterpriseClientVolumeConsumeStatus", new { EnterPriseClientID = 999999 })["Message"]);
            Assert.Equal("Warning: No Record found", (string)Post("api/GetEnterpriseClientStatus", new { EnterPriseClientID = 999999 }));
        }

        [Fact]
        public void PartialAndFullConsumptionMailsAreQueued()
        {
            string mail = "consumed" + tag + "@lite.example";
            // The volumes are taken from the request and not read from the client's licence.
            var consumed = new { EnterPriseClientID = 1, EnterPriseClientName = "Demo Lite Client", EmailAddress = mail, TotalVolume = 10, VolumeConsumed = 8 };
            Assert.Equal("Email Sent", (string)Post("api/EnterpriseClientEmailSendLicencePartialConsumed", consumed));
            Assert.Equal("Email Sent", (string)Post("api/EnterpriseClientEmailSendLicenceFullConsumed", consumed));
            var mails = MailsTo(mail);
            // Each route queues its own subject, in send order.
            Assert.Equal(new[] { "Warehouse X Lite: licence partly consumed", "Warehouse X Lite: licence fully consumed" }, mails.Select(m => m[0]));
            Assert.Contains("8 of the 10", mails[0][1]);
            // With no address or name, the route answers an empty string instead of "Email Sent".
            Assert.Equal("", (string)Post("api/EnterpriseClientEmailSendLicenceFullConsumed", new { EnterPriseClientID = 1, TotalVolume = 10 }));
        }

        [Fact]
        public void FirmwareReleasesAreRecordedWithDownloadPathsAndTheLatestIsOffered()
        {
            // A random product id keeps releases from other runs out of this product's lists.
            int product = new Random().Next(1000, 1000000);
            int first = (int)Post("api/InsertFirmwareInfo", new { SubscriberProductID = product, FirmwareName = "Lite", FirmwareVersion = "1.0.4" })["Data"]["FirmwareInfoID"];
            int second = (int)Post("api/InsertFirmwareInfo", new { SubscriberProductID = product, FirmwareName = "Lite", FirmwareVersion = "1.0.5" })["Data"]["FirmwareInfoID"];
            // A release without a FirmwareName is refused.
            Assert.False((bool)Post("api/InsertFirmwareInfo", new { SubscriberProductID = product, FirmwareVersion = "1.0.5" })["IsSuccess"]);
            Assert.Equal(new[] { "1.0.4", "1.0.5" }, Post("api/GetFirmwareInfo", new { SubscriberProductID = product })["Data"].Select(f => (string)f["FirmwareVersion"]));
            // Releases are not offered for download until one has a path.
            Assert.False((bool)Get("api/GetFirmWareDownloadPath/" + product)["IsSuccess"]);

            Post("api/AddUpdateFirmwarePath", new { FirmwareInfoID = first, FirmwarePath = "https://files.example/1.0.4.bin" });
            Post("api/AddUpdateFirmwarePath", new { FirmwareInfoID = second, FirmwarePath = "https://files.example/1.0.5.bn" });
            // A second path for the same release replaces the first.
            Post("api/AddUpdateFirmwarePath", new { FirmwareInfoID = second, FirmwarePath = "https://files.example/1.0.5.bin" });
            Assert.False((bool)Post("api/AddUpdateFirmwarePath", new { FirmwareInfoID = 999999, FirmwarePath = "x" })["IsSuccess"]);
            // The newest release with a path is the one offered; the dashboard lists every release
            // that has a path.
            Assert.Equal("https://files.example/1.0.5.bin", (string)Get("api/GetFirmWareDownloadPath/" + product)["Data"]["FirmwarePath"]);
            Assert.Equal(2, Get("api/WarehouseGetFirmWareDownloadPathDashboard/" + product)["Data"].Count());

            Assert.True((bool)Post("api/DeleteFirmwareInfo", new { FirmwareInfoID = second })["IsSuccess"]);
            // Deleting a release twice fails the second time; the earlier release is then offered
            // instead.
            Assert.False((bool)Post("api/DeleteFirmwareInfo", new { FirmwareInfoID = second })["IsSuccess"]);
            Assert.Equal("1.0.4", (string)Get("api/GetFirmWareDownloadPath/" + product)["Data"]["FirmwareVersion"]);
            Assert.Equal(new[] { "https://files.example/1.0.4.bin" }, Get("api/WarehouseGetFirmWareDownloadPathDashboard/" + product)["Data"].Select(f => (string)f["FirmwarePath"]));
        }
    }
}
