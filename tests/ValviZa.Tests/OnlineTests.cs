/*
 * Runs xUnit tests against a live server shared through the "server" collection. Each test calls
 * the gateway or back-end API over HTTP, then checks what followed: rows in the SQLite database,
 * mail files in the SMTP pickup folder, and generated PDFs and uploaded files under the run
 * folder. Every test instance gets its own tag and IMEI, which keeps its email addresses and
 * orders apart from other tests and earlier runs. OnlineClient provides the Post and Query
 * extensions these checks rely on, and the JPEG used as a signature or document.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>The online customers and orders: secret codes, registration, order completion, passwords, quote decisions and mails.</summary>
    [Collection("server")]
    public class OnlineTests
    {
        /// <summary>
        /// Shared by every test in the collection, while xUnit creates a new OnlineTests instance
        /// per test, so tag, jpeg and imei below are fresh for each test.
        /// </summary>
        private readonly ServerFixture server;
        /// <summary>
        /// The first 8 hex characters of a hyphen-free GUID; it is mixed into every address so the
        /// Mails and PickedUp filters only see this test's mails.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
        private readonly string jpeg = OnlineClient.Jpeg();
        /// <summary>
        /// Random.Next excludes its upper bound, so seven digits are always appended, giving 15
        /// characters, e.g. 35407115 + 4821337; equal values in two tests can only happen by
        /// chance.
        /// </summary>
        private readonly string imei = "35407115" + new Random().Next(1000000, 9999999);

        public OnlineTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Rows come in queue order, so Last() is the newest mail and Single() asserts exactly one
        /// was queued for the address.
        /// </summary>
        private JArray Mails(string to) => server.Query("SELECT EmailQueueID, EmailSubject, EventId, EmailBodyContent FROM EmailQueue WHERE EmailTo = @v ORDER BY EmailQueueID", to);

        /// <summary>
        /// Reads every pickup file, oldest write time first, and keeps those whose raw text holds
        /// "To: " plus the address; the prefix stops "acct-x" from matching a search for "x".
        /// </summary>
        private string[] PickedUp(string to) => Directory.GetFiles(Path.Combine(server.RunFolder, "mail")).OrderBy(File.GetLastWriteTimeUtc).Select(File.ReadAllText).Where(m => m.Contains("To: " + to)).ToArray();

        /// <summary>Asks a secret code by the resend button, which mails it by SMTP to the pickup folder, and reads it there.</summary>
        private string SecretCode(string email)
        {
            // The resend flag and partner header 1 make the server send the code by SMTP instead
            // of queuing it, as the first test shows.
            Assert.True((bool)server.Post("gateway/ManageSecretCode", new { EmailAddress = email, EnterprisePartnerID = 1, IsResendButtonClicked = true }, partner: 1)["Status"]);
            // Takes the newest picked-up mail and the last bold four-digit number in it, so a
            // template with several bold numbers yields the final one.
            return Regex.Matches(PickedUp(email).Last(), @"<b>(\d{4})</b>").Cast<Match>().Last().Groups[1].Value;
        }

        [Fact]
        public void SecretCodesAreMailedAndOnlyTheRightCodeIsAccepted()
        {
            string email = "code-" + tag + "@example.com";
            // Without the resend flag the code mail goes into EmailQueue, which is why exactly one
            // queued row is found next.
            Assert.True((bool)server.Post("gateway/ManageSecretCode", new { EmailAddress = email, EnterprisePartnerID = 1 }, partner: 1)["Status"]);
            var queued = Mails(email).Single();
            Assert.Equal("Your secret code|4", queued["EmailSubject"] + "|" + queued["EventId"]);
            string code = SecretCode(email);
            // The resend issues a new code, and the single queue row afterwards shows the resend
            // adds no queue entry.
            Assert.NotEqual(code, Regex.Match((string)queued["EmailBodyContent"], @"<b>(\d{4})</b>").Groups[1].Value);
            Assert.Single(Mails(email));

            Assert.Equal("True|Valid secret code", Validate(email, code));
            // Chooses a guaranteed different code: "1001" if the real one is "1000", otherwise
            // "1000".
            Assert.Equal("False|Invalid or expired secret code", Validate(email, code == "1000" ? "1001" : "1000"));
            // A valid code is bound to its address; the same digits for another address are
            // refused.
            Assert.Equal("False|Invalid or expired secret code", Validate("other-" + email, code));
        }

        private string Validate(string email, string code)
        {
            var status = server.Post("gateway/ManageSecretCode", new { EmailAddress = email, EnterprisePartnerID = 1, IsValidate = true, SecretCode = code });
            // Joins status and message so one assert checks both; a boolean JValue renders as
            // "True" or "False".
            return status["Status"] + "|" + status["Message"];
        }

        [Fact]
        public void CustomersRegisterWithTheirDocumentOrAccountMailAndGetTheirPasswordAgain()
        {
            string store = "store-" + tag + "@example.com", online = "online-" + tag + "@example.com";
            // The secret code is fetched before the object is built. TheftCheck 2 is what yields
            // the "No-Service" text checked in the mail below.
            var customer = new { EmailAddress = store, EnterprisePartnerID = 1, SecretCodeInput = SecretCode(store), FirstName = "Anna", LastName = "Berg", DeviceCategoryID = 1, CustomerImage = jpeg, TheftCheck = 2, WebsiteURL = "https://shop.example/trade" };
            Assert.Equal("Email address not registered", (string)server.Post("gateway/IsEmailRegistered", new { EmailAddress = store, EnterprisePartnerID = 1 }, sign: true)["Message"]);
            var added = server.Post("gateway/AddOnlineCustomer", customer);
            Assert.True((bool)added["Status"]);
            // On success the Message field carries the document reference that names the generated
            // PDF.
            Assert.True(File.Exists(Path.Combine(server.RunFolder, "files/pdf/Pre_Refurbishment/" + added["Message"] + ".pdf")));
            var mail = Mails(store).Last();
            Assert.Equal("Your pre-refurbishment document|5", mail["EmailSubject"] + "|" + mail["EventId"]);
            Assert.Contains("Dear Anna Berg", (string)mail["EmailBodyContent"]);
            Assert.Contains("Theft check passed: No-Service", (string)mail["EmailBodyContent"]);
            // Besides the queued document mail, an order mail is sent by SMTP to the pickup
            // folder.
            Assert.Contains("Subject: Your order", PickedUp(store).Last());
            Assert.Contains("www.valviza.example", File.ReadAllText(Path.Combine(server.RunFolder, "www/ValviZa/MailTemplates/1/1/WebsiteURL.json"))); // the partner's own stays
            Assert.Equal("Email address registered", (string)server.Post("gateway/IsEmailRegistered", new { EmailAddress = store, EnterprisePartnerID = 1 }, sign: true)["Message"]);
            // Reposting the same customer is refused as a duplicate, before any other check
            // matters.
            Assert.Equal("The email address is already registered", (string)server.Post("gateway/AddOnlineCustomer", customer)["Message"]);
            // A wrong code for a new address fails with the secret-code message.
            Assert.Equal("Invalid or expired secret code", (string)server.Post("gateway/AddOnlineCustomer", new { EmailAddress = online, EnterprisePartnerID = 1, SecretCodeInput = "1" })["Message"]);

            Assert.True((bool)server.Post("gateway/AddOnlineCustomer", new { EmailAddress = online, EnterprisePartnerID = 1, SecretCodeInput = SecretCode(online), FirstName = "Otto", DeviceCategoryID = 2 })["Status"]);
            var account = Mails(online).Last();
            Assert.Equal("Your account|6", account["EmailSubject"] + "|" + account["EventId"]);
            // Groups[1].Value is empty when nothing matches, so the next assert proves the account
            // mail held an eight-character password.
            string password = Regex.Match((string)account["EmailBodyContent"], @"Password: (\w{8})").Groups[1].Value;
            Assert.NotEqual("", password);

            Assert.Equal("Password sent", (string)server.Post("gateway/ResendPassword", new { EmailAddress = online })["Message"]);
            // The resent mail carries the same password in bold, so resending does not create a
            // new one.
            Assert.Contains("<b>" + password + "</b>", (string)Mails(online).Last()["EmailBodyContent"]);
            Assert.Equal("No account for the email address", (string)server.Post("gateway/ResendPassword", new { EmailAddress = "none-" + online })["Message"]);
        }

        [Fact]
        public void OrdersCompleteWithTheRefurbishingReportOrThePreConditionDocument()
        {
            string email = "order-" + tag + "@example.com", code = SecretCode(email);
            var service = server.Post("gateway/OnlineOrderCompleteTransaction", new
            {
                EmailAddress = email, EnterprisePartnerID = 1, SecretCodeInput = code, FirstName = "Carl", IMEI = imei, Make = "Apple", Model = "iPhone 12",
                serviceDetail = new { SignImage = jpeg, StoreName = "Leeds Central", TechnicianName = "Tom", IMEI = imei, Price = 150 }
            });
            Assert.True((bool)service["Status"]);
            // A serviceDetail block leads to a refurbishing report whose file name is the refstr
            // of the response.
            Assert.True(File.Exists(Path.Combine(server.RunFolder, "files/pdf/RefurbishingReport/" + service["refstr"] + ".pdf")));

            // The DealerSign name below points the server at this signature file; the later assert
            // shows the server deletes it after use.
            File.WriteAllText(Path.Combine(server.RunFolder, "files/sign/DS-" + tag + ".txt"), jpeg);
            // The IMEI gets a "1" appended so this second order passes the duplicate check, and
            // without serviceDetail a pre-condition document is made instead.
            var store = server.Post("gateway/OnlineOrderCompleteTransaction", new { EmailAddress = email, EnterprisePartnerID = 1, SecretCodeInput = code, FirstName = "Carl", LastName = "Lind", IMEI = imei + "1", QuotedPrice = 520, DealerSign = "DS-" + tag });
            Assert.True((bool)store["Status"]);
            Assert.True(File.Exists(Path.Combine(server.RunFolder, "files/pdf/Pre_Refurbishment/" + store["refstr"] + ".pdf")));
            Assert.False(File.Exists(Path.Combine(server.RunFolder, "files/sign/DS-" + tag + ".txt")));
            Assert.Equal("Your pre-condition document", (string)Mails(email).Last()["EmailSubject"]);
            // The picked-up mail shows the IMEI's end and the price formatted as "$ 520".
            Assert.Contains(imei + "1), $ 520", PickedUp(email).Last());
            // LIKE with a trailing '%' matches both orders, imei and imei plus "1", and both must
            // be confirmed.
            Assert.Equal("Confirm|Confirm", string.Join("|", server.Query("SELECT OrderStatus FROM OrderDetail WHERE IMEI LIKE @v || '%'", imei).Select(r => r["OrderStatus"])));

            // A third order reusing the first IMEI is refused, naming the IMEI.
            Assert.Equal("An order already holds the IMEI " + imei, (string)server.Post("gateway/OnlineOrderCompleteTransaction", new { EmailAddress = email, EnterprisePartnerID = 1, SecretCodeInput = code, IMEI = imei })["Message"]);
            Assert.Equal("Invalid or expired secret code", (string)server.Post("gateway/OnlineOrderCompleteTransaction", new { EmailAddress = email, EnterprisePartnerID = 1, SecretCodeInput = "x", IMEI = "1" })["Message"]);
        }

        [Fact]
        public void GermanAndItadCustomersGetTheirSecretCodeAndOrderMails()
        {
            // Three language and category pairs: language 2 gives German subjects for either
            // category, and language 1 gives English ones even for category 2.
            foreach (var c in new[] { new { Language = 2, Category = 1, Code = "Ihr Geheimcode", Order = "Ihre Bestellung " }, new { Language = 1, Category = 2, Code = "Your secret code", Order = "Your order " },
                new { Language = 2, Category = 2, Code = "Ihr Geheimcode", Order = "Ihre Bestellung " } })
            {
                string email = "lang" + c.Language + "-" + c.Category + "-" + tag + "@example.com";
                // The response is not checked; only the queued subjects matter here.
                server.Post("gateway/ManageSecretCode", new { EmailAddress = email, EnterprisePartnerID = 1, LanguageID = c.Language, DeviceCategoryID = c.Category }, partner: 1);
                var row = server.Post("api/Online/OrderCompleteTransaction", new { EmailAddress = email, EnterprisePartnerID = 1, LanguageID = c.Language, DeviceCategoryID = c.Category, LogisticChoiceKey = "PrepaidShippingLabel" }, server.Api, partner: 1)[0];
                // Exactly two queued mails in order: the code mail, then the order mail whose
                // subject ends with the new OrderDetailID.
                Assert.Equal(new[] { c.Code, c.Order + row["OrderDetailID"] }, Mails(email).Select(m => (string)m["EmailSubject"]));
            }
        }

        /// <summary>
        /// Places a minimal order through the back-end API for partner 1 and returns its
        /// OrderDetailID.
        /// </summary>
        private int Order(string email)
        {
            var row = server.Post("api/Online/OrderCompleteTransaction", new { EmailAddress = email, EnterprisePartnerID = 1, Make = "Apple", Model = "iPhone 13" }, server.Api, partner: 1)[0];
            return (int)row["OrderDetailID"];
        }

        [Fact]
        public void QuoteDecisionsShowInTheOrderStatusOnce()
        {
            string email = "quote-" + tag + "@example.com";
            int accepted = Order(email), rejected = Order(email);
            // Joins every property value of the response in property order, so these asserts
            // depend on the server returning Status, Message, OrderDetailID and OrderStatus in
            // that order.
            Func<string, object, string> decide = (path, body) => string.Join("|", ((JObject)server.Post(path, body, sign: true)).Properties().Select(p => p.Value));
            Assert.Equal("True|Quote accepted|" + accepted + "|QuoteAccepted", decide("gateway/WarehouseQuoteAcceptReject", new { OrderDetailID = accepted, IsAccepted = true, QuotedPrice = 190, EnterprisePartnerID = 1 }));
            Assert.Equal("True|Quote rejected|" + rejected + "|QuoteRejected", decide("gateway/WarehouseQuoteAcceptReject", new { OrderDetailID = rejected, IsAccepted = false, QuotedPrice = 90, EnterprisePartnerID = 1 }));
            // A second decision on an already decided quote is refused, and the status stays
            // QuoteRejected.
            Assert.Equal("False|The quote was already decided|" + rejected + "|QuoteRejected", decide("gateway/WarehouseQuoteAcceptReject", new { OrderDetailID = rejected, IsAccepted = true, EnterprisePartnerID = 1 }));
            // The unexpected-quote endpoint still works after a normal acceptance and moves the
            // order to UnexpectedQuoteRejected.
            Assert.Equal("True|Quote rejected|" + accepted + "|UnexpectedQuoteRejected", decide("gateway/WarehouseUnexpectedQuoteAcceptReject", new { OrderDetailID = accepted, IsAccepted = false, QuotedPrice = 40, EnterprisePartnerID = 1 }));
            // Under partner 2 the order is not found, and the status value comes back empty.
            Assert.Equal("False|No order detail " + accepted + "|" + accepted + "|", decide("gateway/WarehouseQuoteAcceptReject", new { OrderDetailID = accepted, IsAccepted = true, EnterprisePartnerID = 2 }));
            Assert.Equal("UnexpectedQuoteRejected|QuoteRejected", string.Join("|", new[] { accepted, rejected }.Select(id => server.Query("SELECT OrderStatus FROM OrderDetail WHERE OrderDetailID = @v", id.ToString())[0]["OrderStatus"])));
        }

        [Fact]
        public void DiagnosticsMailIsQueued()
        {
            string email = "diag-" + tag + "@example.com";
            // The API answers with the bare JSON string "success".
            Assert.Equal("success", (string)server.Post("api/Online/SendEmail", new { EmailAddress = email, EnterprisePartnerID = 1, LanguageID = 1 }));
            var mail = Mails(email).Single();
            Assert.Equal("Check your device", (string)mail["EmailSubject"]);
            Assert.Contains("https://www.valviza.example/diagnostics", (string)mail["EmailBodyContent"]);
        }

        [Fact]
        public void BackEndSavesOrdersQueuesTheirMailWithAttachmentsAndUploadsTheDocumentBySftp()
        {
            string email = "api-" + tag + "@example.com";
            var order = new { EmailAddress = email, EnterprisePartnerID = 1, FirstName = "Dora", IMEI = imei, Make = "Apple", Model = "iPhone 13", Capacity = "128GB", QuotedPrice = 320, LogisticChoiceKey = "PrepaidShippingLabel", IsRetailOrder = true, CustomerDocument = jpeg };
            var row = server.Post("api/Online/OrderCompleteTransaction", order, server.Api, partner: 1)[0];
            Assert.Equal("Confirm|Demo Warehouse", row["OrderStatus"] + "|" + row["Warehouse"]);
            // The file named in the response under sftp/CustomerDocuments must equal the decoded
            // upload byte for byte.
            Assert.Equal(Convert.FromBase64String(jpeg), File.ReadAllBytes(Path.Combine(server.RunFolder, "sftp/CustomerDocuments", (string)row["CustomerDocument"])));
            Assert.True(File.Exists(Path.Combine(server.RunFolder, "sftp/Labels/SaleAgreement_" + row["OrderDetailID"] + ".pdf")));
            var mail = Mails(email).Single();
            Assert.Equal("Your order " + row["OrderDetailID"] + "|1", mail["EmailSubject"] + "|" + mail["EventId"]);
            Assert.Contains("for $ 320", (string)mail["EmailBodyContent"]);
            Assert.Contains("\"https://demo-partner.valviza.example/terms-condition\"", (string)mail["EmailBodyContent"]);
            // Assert.Equal on sequences checks order too, so the three attachments must come back
            // as ShipmentOrder, SaleAgreement, Label; the query has no ORDER BY and relies on the
            // database's row order.
            Assert.Equal(new[] { "ShipmentOrder_", "SaleAgreement_", "Label_" }.Select(n => n + row["OrderDetailID"] + ".pdf"),
                server.Query("SELECT FileName FROM EmailQueueAttachment WHERE EmailQueueID = @v", mail["EmailQueueID"].ToString()).Select(a => (string)a["FileName"]));
            // Reposting the same order is not an error; the row comes back with status
            // IMEIDuplicate.
            Assert.Equal("IMEIDuplicate", (string)server.Post("api/Online/OrderCompleteTransaction", order, server.Api, partner: 1)[0]["OrderStatus"]);
            // Validation failures come back in the ErrorMessage of the first row.
            Assert.Equal("EmailAddress is required", (string)server.Post("api/Online/OrderCompleteTransaction", new { EnterprisePartnerID = 1 }, server.Api)[0]["ErrorMessage"]);

            Assert.Equal("The email address is already registered", (string)server.Post("api/Online/AddOnlineCustomer", new { EmailAddress = email, EnterprisePartnerID = 1 }, server.Api)["Message"]);
            Assert.True((bool)server.Post("api/Online/AddOnlineCustomer", new { EmailAddress = "acct-" + email, EnterprisePartnerID = 1, FirstName = "Dora" }, server.Api)["Status"]);
            // The API's ResendPassword answers with a bare boolean rather than an object.
            Assert.True((bool)server.Post("api/Online/ResendPassword", new { EmailAddress = "acct-" + email }, server.Api, partner: 1));
            // Single() here means the account created through the API queued no mail of its own;
            // only the password mail exists.
            Assert.Equal("Password|7", Mails("acct-" + email).Single()["EmailSubject"] + "|" + Mails("acct-" + email).Single()["EventId"]);
            // The address is registered by its order but has no account, so no password can be
            // resent.
            Assert.False((bool)server.Post("api/Online/ResendPassword", new { EmailAddress = email }, server.Api));
            // The currency symbol is sent URL-encoded, and the final query shows it stored decoded
            // as "€" for the regular quote.
            Assert.Equal("QuoteAccepted", (string)server.Post("api/Online/WarehouseQuoteAcceptReject", new { OrderDetailID = row["OrderDetailID"], IsAccepted = true, CurrencySymbol = "%E2%82%AC" }, server.Api, partner: 1)["OrderStatus"]);
            Assert.Equal("UnexpectedQuoteRejected", (string)server.Post("api/Online/WarehouseUnexpectedQuoteAcceptReject", new { OrderDetailID = row["OrderDetailID"], IsAccepted = false }, server.Api, partner: 1)["OrderStatus"]);
            Assert.Equal("€", (string)server.Query("SELECT CurrencySymbol FROM WarehouseQuote WHERE OrderDetailID = @v AND IsUnexpected = 0", row["OrderDetailID"].ToString())[0]["CurrencySymbol"]);
        }
    }

    /// <summary>Calls of the online tests: the partner headers on each request, the data file's rows and a picture.</summary>
    internal static class OnlineClient
    {
        /// <summary>A small picture (a signature, a document) as Base64 JPEG.</summary>
        internal static string Jpeg()
        {
            // A 60 by 30 pixel canvas keeps the Base64 string small.
            using (var bitmap = new System.Drawing.Bitmap(60, 30))
            using (var stream = new MemoryStream())
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap))
                {
                    g.Clear(System.Drawing.Color.White);
                    // One blue diagonal so the picture is not blank.
                    g.DrawLine(System.Drawing.Pens.Blue, 5, 25, 55, 5);
                }
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Jpeg);
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        /// <summary>Encrypts (or decrypts) as CryptoLib does with the programs' CryptoKey: Base64 of a random IV and the AES cipher text.</summary>
        internal static string Crypt(string text, bool encrypt = true)
        {
            using (var aes = System.Security.Cryptography.Aes.Create())
            using (var sha = System.Security.Cryptography.SHA256.Create())
            {
                // The SHA-256 of the passphrase gives a 32-byte key, so AES-256 is used, with the
                // CBC and PKCS7 defaults of Aes.Create.
                aes.Key = sha.ComputeHash(Encoding.UTF8.GetBytes("change-this-crypto-key"));
                byte[] data = encrypt ? Encoding.UTF8.GetBytes(text) : Convert.FromBase64String(text);
                // Aes.Create makes a random IV, which is put before the cipher text. For "abc"
                // that is 16 IV bytes plus one 16-byte block, 32 bytes, or 44 Base64 characters.
                if (encrypt) return Convert.ToBase64String(aes.IV.Concat(aes.CreateEncryptor().TransformFinalBlock(data, 0, data.Length)).ToArray());
                // Decrypting reverses the layout: the first 16 bytes are the IV and the rest is
                // cipher text.
                aes.IV = data.Take(16).ToArray();
                return Encoding.UTF8.GetString(aes.CreateDecryptor().TransformFinalBlock(data, 16, data.Length - 16));
            }
        }

        /// <summary>
        /// Sends a JSON POST through the given client, or the fixture's gateway client when none is
        /// given, blocking on the result. Any JSON reply is returned as a JToken: object, array,
        /// string or boolean.
        /// </summary>
        internal static JToken Post(this ServerFixture server, string path, object body, HttpClient client = null, bool sign = false, object partner = null)
        {
            string json = JsonConvert.SerializeObject(body);
            // With sign set, ServerFixture.Signed builds the request from the same JSON; otherwise
            // a plain UTF-8 JSON body is used.
            var request = sign ? ServerFixture.Signed(HttpMethod.Post, path, json) : new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            request.Headers.Add("SubscriberProductID", "3");
            request.Headers.Add("CacheManagerID", "5");
            // The partner header is only sent when a partner is given, which several calls above
            // rely on to test requests without it.
            if (partner != null) request.Headers.Add("EnterPrisePartnerID", partner.ToString());
            // The status code is not checked, so error replies are parsed like successes; a body
            // that is not JSON throws here.
            return JToken.Parse((client ?? server.Gateway).SendAsync(request).Result.Content.ReadAsStringAsync().Result);
        }

        internal static JArray Query(this ServerFixture server, string sql, object value)
        {
            using (var con = new SqliteConnection("Data Source=" + Path.Combine(server.RunFolder, "valviza.db")))
            using (var cmd = new SqliteCommand(sql, con))
            {
                con.Open();
                cmd.Parameters.AddWithValue("@v", value);
                using (var reader = cmd.ExecuteReader())
                {
                    var rows = new JArray();
                    while (reader.Read())
                        rows.Add(new JObject(Enumerable.Range(0, reader.FieldCount).Select(i => new JProperty(reader.GetName(i), reader.IsDBNull(i) ? null : reader.GetValue(i)))));
                    return rows;
                }
            }
        }
    }
}
