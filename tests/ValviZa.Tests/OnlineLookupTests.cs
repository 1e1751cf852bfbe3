/*
 * Checks the online lookups and stores by two routes: gateway routes through the fixture's Post
 * and GetJson, and the back end's api/Online actions through Api, which can add a partner value.
 * Names flattens a list into one comma-joined string of a single field, so a test asserts order
 * and content at once. Several tests read the database with Query to see what was stored, and
 * decrypt stored values with OnlineClient.Crypt. The watermark test runs the back end's marker
 * class in-process, after building the web context and settings that class reads, and clears the
 * context at the end.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>The online lookups, payment information, reports, temporary orders, manual IMEI, documents, device images,
    /// prepaid numbers, the delay mail and the document watermarks.</summary>
    [Collection("server")]
    public class OnlineLookupTests
    {
        private readonly ServerFixture server;
        /// <summary>
        /// Fresh for each test instance. It keeps emails and remarks unique, so database reads find
        /// only this test's rows.
        /// </summary>
        private readonly string tag = Guid.NewGuid().ToString("N").Substring(0, 8);

        public OnlineLookupTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Joins the given field of each entry with commas; an entry without the field gives an
        /// empty item.
        /// </summary>
        private string Names(JToken list, string field) => string.Join(",", list.Select(t => t[field]));

        /// <summary>
        /// Posts to the back-end API client rather than the gateway. A partner, when given, is
        /// handed to the fixture with the request.
        /// </summary>
        private JToken Api(string action, object body, object partner = null) => server.Post("api/Online/" + action, body, server.Api, partner: partner);

        [Fact]
        public void LanguagesOfThePartnerAndOfTheProduct()
        {
            // Partner 1 has English and German. Partner 99 has none and answers Status false.
            Assert.Equal("English,German", Names(server.GetJson("gateway/GetLanguage/1")["ListObject"], "Language"));
            Assert.Equal("False|No languages", server.GetJson("gateway/GetLanguage/99")["Status"] + "|" + server.GetJson("gateway/GetLanguage/99")["Message"]);
            // The Tortevio list is not per partner and holds five language codes.
            Assert.Equal("en,de,fr,es,it", Names(server.GetJson("gateway/GetLanguageForTortevio")["ListObject"], "LanguageCode"));
        }

        [Fact]
        public void LookupsAnswerInTheLanguageAskedOrInAllThePartnersLanguages()
        {
            // Without a language id, the identity types come in every language of the partner,
            // English first. Id 2 gives the German names and id 0 the English ones.
            Assert.Equal("Drivers License,Passport,ID card,Führerschein,Reisepass,Personalausweis", Names(server.GetJson("gateway/GetIdentityType/1")["ListObject"], "IdentityType"));
            Assert.Equal("Führerschein,Reisepass,Personalausweis", Names(server.GetJson("gateway/GetIdentityType/1/2")["ListObject"], "IdentityType"));
            Assert.Equal("Drivers License,Passport,ID card", Names(server.GetJson("gateway/GetIdentityType/1/0")["ListObject"], "IdentityType"));
            Assert.Equal("Euro,Britisches Pfund", Names(server.GetJson("gateway/GetCurrency/1/2")["ListObject"], "Currency"));
            // Without a language id there are four entries in all, against two for German alone.
            Assert.Equal(4, server.GetJson("gateway/GetCurrency/1")["ListObject"].Count());
            // A lower-case country code still matches. An unknown country answers a message.
            Assert.Equal("BE,BY,HH", Names(server.Post("gateway/GetStateCode", new { CountryCode = "de" })["ListObject"], "StateCode"));
            Assert.Equal("No states for the country", (string)server.Post("gateway/GetStateCode", new { CountryCode = "XX" })["Message"]);
        }

        [Fact]
        public void PaymentTypesOfTheCountryAndTheCustomersPaymentInformationKeptEncrypted()
        {
            // Payment types depend on the dealer country: DE has two, FR has none, and GB has one
            // shipment type.
            Assert.Equal("SEPA,PAYPAL", Names(server.Post("gateway/GetPaymentIntegrationType", new { DealerCountryCode = "DE", EnterPrisePartnerID = 1 })["PaymentTypes"], "PaymentCode"));
            Assert.Equal("No payment types for the country", (string)server.Post("gateway/GetPaymentIntegrationType", new { DealerCountryCode = "FR", EnterPrisePartnerID = 1 })["Message"]);
            Assert.Equal("PrepaidShippingLabel", Names(server.Post("gateway/GetPaymentShipmentType", new { DealerCountryCode = "GB", EnterPrisePartnerID = 1 })["PaymentTypes"], "PaymentCode"));

            // The tagged email makes the customer, and the payment row read below, this test's
            // own.
            int customer = (int)Api("AddOnlineCustomer", new { EmailAddress = "pay-" + tag + "@example.com", EnterprisePartnerID = 1, FirstName = "Pia" })["CustomerID"];
            var account = new { CustomerID = customer, PaymentTypeID = 1, AccountHolderName = "Pia Lund", AccountNumber = "DE89370400440532013000" };
            Assert.Equal("Payment information saved", (string)server.Post("gateway/AddCustomerPaymentInformation", account)["Message"]);
            // Reads the stored row straight from the database. Crypt with false decrypts, and the
            // name and the number must both decrypt to what was sent.
            var kept = server.Query("SELECT AccountName, AccountNumber, IsEncrypted FROM PaymentInformation WHERE CustomerID = @v", customer).Single();
            Assert.Equal("Pia Lund|DE89370400440532013000", OnlineClient.Crypt((string)kept["AccountName"], false) + "|" + OnlineClient.Crypt((string)kept["AccountNumber"], false));
            // An unknown payment type id is refused.
            Assert.Equal("Unknown customer or payment type", (string)server.Post("gateway/AddCustomerPaymentInformation", new { CustomerID = customer, PaymentTypeID = 99 })["Message"]);
        }

        [Fact]
        public void ReportsOfTheLanguageAskedOrOfEnglish()
        {
            // LanguageID 2 gives the German report names; with no id the English ones come back.
            Assert.Equal("Bestellungen,Angebote", Names(server.Post("gateway/GetReports", new { LanguageID = 2 })["ListObject"], "ReportName"));
            Assert.Equal("Orders,Quotes", Names(server.Post("gateway/GetReports", new { })["ListObject"], "ReportName"));
        }

        [Fact]
        public void TemporaryOrdersAreReadBackByTheCustomerAndByTheStore()
        {
            string email = "temp-" + tag + "@example.com";
            // A random store id keeps that store's list to the two orders made here.
            int store = new Random().Next(1000, 1000000);
            // The new TempOrderID comes back in Message and is compared with the read-back below.
            int first = (int)server.Post("gateway/save-complete-order-info-temporarily", new { EnterprisePartnerID = 1, EmailAddress = email, StoreID = store, FirstName = "Tina", Make = "Apple", Model = "iPhone 12", QuotedPrice = 200, IdentityType = 2 })["Message"];
            // This walk-in order has no email, only the store.
            server.Post("gateway/save-complete-order-info-temporarily", new { EnterprisePartnerID = 1, StoreID = store, FirstName = "Walk-in", Make = "Samsung", Model = "Galaxy S21" });
            // An order needs either an email or a store id.
            Assert.Equal("EmailAddress or StoreID is required", (string)server.Post("gateway/save-complete-order-info-temporarily", new { EnterprisePartnerID = 1, FirstName = "Nobody" })["Message"]);

            var mine = server.Post("gateway/get-temp-order", new { EnterprisePartnerID = 1, EmailAddress = email })["ListObject"].Single();
            // Reading by email gives only the first order, with its quoted price and identity type
            // kept.
            Assert.Equal(first + "|Tina|iPhone 12|200|2", mine["TempOrderID"] + "|" + mine["FirstName"] + "|" + mine["Model"] + "|" + (decimal)mine["QuotedPrice"] + "|" + mine["IdentityType"]);
            // Reading by store gives both orders, Tina before Walk-in.
            Assert.Equal("Tina,Walk-in", Names(server.Post("gateway/get-temp-retail-order", new { EnterprisePartnerID = 1, StoreID = store })["ListObject"], "FirstName"));
            // The same email under partner 2 finds nothing.
            Assert.Equal("No saved order", (string)server.Post("gateway/get-temp-order", new { EnterprisePartnerID = 2, EmailAddress = email })["Message"]);
        }

        [Fact]
        public void ManualImeiMustBeFifteenDigitsWithTheRightCheckDigit()
        {
            // Takes the first two properties of the answer, the status and the message. The last
            // digit must be the Luhn check digit of the first fourteen. Doubling 9,1,4,0,2,7,1
            // gives digit sums totalling 30, the other digits sum to 22, and 52 needs 8 to reach
            // 60. So the number ending 518 passes and the one ending 519 fails.
            Assert.Equal("True|IMEI saved", string.Join("|", ((JObject)server.Post("gateway/save-imei-manually", new { EnterprisePartnerID = 1, IMEI = "490154203237518", Remarks = tag })).Properties().Take(2).Select(p => p.Value)));
            Assert.Equal("Invalid IMEI", (string)server.Post("gateway/save-imei-manually", new { EnterprisePartnerID = 1, IMEI = "490154203237519" })["Message"]);
            // Ten digits are refused whatever the check digit.
            Assert.Equal("Invalid IMEI", (string)server.Post("gateway/save-imei-manually", new { EnterprisePartnerID = 1, IMEI = "4901542032" })["Message"]);
            // Exactly one ManualImei row carries this test's tag.
            Assert.Single(server.Query("SELECT 1 FROM ManualImei WHERE Remarks = @v", tag));
        }

        [Fact]
        public void DocumentsAndDevicePicturesOfAnOrderDetail()
        {
            // One base64 JPEG is reused for the document and for all the pictures.
            string jpeg = OnlineClient.Jpeg();
            // Partner 1 is passed to the API. The answer is an array, and its first entry holds
            // the order detail id and the stored document name.
            var order = Api("OrderCompleteTransaction", new { EmailAddress = "docs-" + tag + "@example.com", EnterprisePartnerID = 1, FirstName = "Dora", CustomerDocument = jpeg }, 1)[0];
            int id = (int)order["OrderDetailID"];
            var customer = server.GetJson("gateway/get-customer-encrypted-doc/" + id);
            Assert.Equal("Dora|" + order["CustomerDocument"], customer["FirstName"] + "|" + customer["CustomerDocuments"][0]["DocumentName"]);
            // The encrypted document value decrypts to the document's path under
            // CustomerDocuments.
            Assert.Equal("CustomerDocuments/" + order["CustomerDocument"], OnlineClient.Crypt((string)customer["CustomerDocuments"][0]["EncryptedDocument"], false));

            // Two inspection images and, next, one condition image are added to the order detail.
            Assert.Equal("2 images saved", (string)server.Post("gateway/upload-inspection-images", new { OrderDetailID = id, Images = new[] { new { ImageBase64String = jpeg }, new { ImageBase64String = jpeg } } })["Message"]);
            Assert.True((bool)server.Post("gateway/capturing-condition-images", new { OrderDetailID = id, ImageBase64String = jpeg })["Status"]);
            // Without an OrderDetailID the id is 0, and the refusal names it.
            Assert.Equal("No order detail 0", (string)server.Post("gateway/capturing-condition-images", new { ImageBase64String = jpeg })["Message"]);
            // The report takes both ids as base64 of their UTF-8 digits; for example, 1 becomes
            // MQ==.
            Func<int, int, JToken> report = (detail, partner) => server.Post("gateway/GetImageCapturedReportByID", new
            {
                OrderDetailID = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(detail.ToString())),
                EnterprisePartnerID = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(partner.ToString()))
            });
            var pictures = report(id, 1)["ListObject"];
            // The inspection pictures come back first, and each carries the same base64 that was
            // sent.
            Assert.Equal("Inspection,Inspection,Condition", Names(pictures, "ImageType"));
            Assert.All(pictures, p => Assert.Equal(jpeg, (string)p["ImageBase64String"]));
            // The same detail under partner 2 has no images.
            Assert.Equal("No images of the order detail", (string)report(id, 2)["Message"]);
            // An empty courier request answers Status false with an empty Message.
            Assert.Equal("False|", server.Post("gateway/generate-Courier", new { })["Status"] + "|" + server.Post("gateway/generate-Courier", new { })["Message"]);
        }

        [Fact]
        public void BackEndIssuesPrepaidNumbersQueuesTheDelayMailAndAnswersItsLookups()
        {
            string email = "back-" + tag + "@example.com";
            // The issued prepaid number comes back in Message and starts with PP.
            var issued = Api("ActivatePrepaidNumberRequest", new { EmailAddress = email, EnterprisePartnerID = 1, MobileNumber = "+4915112345" });
            Assert.True((bool)issued["Status"]);
            Assert.StartsWith("PP", (string)issued["Message"]);
            // Asking again for the same email, without a mobile number, returns the identical
            // answer.
            Assert.Equal(issued.ToString(), Api("ActivatePrepaidNumberRequest", new { EmailAddress = email, EnterprisePartnerID = 1 }).ToString());
            Assert.Equal("False|EmailAddress is required", Api("ActivatePrepaidNumberRequest", new { EnterprisePartnerID = 1 })["Status"] + "|" + Api("ActivatePrepaidNumberRequest", new { EnterprisePartnerID = 1 })["Message"]);

            // These actions get the partner id as Crypt of "1", encrypted.
            string partner = OnlineClient.Crypt("1");
            // The mail is queued in EmailQueue. Its body names the make and model, an empty IMEI
            // and the delay in days.
            Assert.True((bool)Api("DelayOrderMail", new { EmailAddress = email, FirstName = "Tina", Make = "Apple", Model = "iPhone 12", DelayDays = 5 }, partner)["IsSuccess"]);
            var mail = server.Query("SELECT EmailSubject, EmailBodyContent FROM EmailQueue WHERE EmailTo = @v", email).Single();
            Assert.Equal("Your order is delayed", (string)mail["EmailSubject"]);
            Assert.Contains("Apple iPhone 12 (IMEI ) is delayed by 5 days", (string)mail["EmailBodyContent"]);
            // Without an email, a message comes back instead.
            Assert.Equal("EmailAddress is required", (string)Api("DelayOrderMail", new { FirstName = "Tina" }, partner)["Message"]);

            Assert.Equal("English,German", Names(Api("GetLanguageForRematra", new { }, partner), "Language"));
            // An unknown partner, encrypted the same way, gets an empty list.
            Assert.Empty(Api("GetLanguageForRematra", new { }, OnlineClient.Crypt("99")));
            Assert.Equal("English,German", Names(Api("GetLanguage?EnterprisePartnerID=1", new { }), "Language"));
            // A GET with the partner and the language in the query string; language 2 gives the
            // German names.
            Assert.Equal("Führerschein,Reisepass,Personalausweis", Names(JArray.Parse(server.Api.GetStringAsync("api/Online/GetIdentityType?EnterprisePartnerID=1&LanguageID=2").Result), "IdentityType"));
            Assert.Equal("SEPA,PAYPAL", Names(Api("GetPaymentIntegrationType", new { DealerCountryCode = "DE", EnterPrisePartnerID = 1 }), "PaymentCode"));
            // From the API, DE has two shipment types, answered under ShipmentTypes.
            Assert.Equal("PrepaidShippingLabel,ReturnShippingKit", Names(Api("GetPaymentShipmentType", new { DealerCountryCode = "DE", EnterPrisePartnerID = 1 })["ShipmentTypes"], "PaymentCode"));
            Assert.Equal("Orders,Quotes", Names(Api("GetReports", new { LanguageID = 1 }), "ReportName"));
            int customer = (int)Api("AddOnlineCustomer", new { EmailAddress = email, EnterprisePartnerID = 1 })["CustomerID"];
            // The API's answer to a payment save lists the payment type saved, here PAYPAL for id
            // 2.
            Assert.Equal("PAYPAL", Names(Api("AddCustomerPaymentInformation", new { CustomerID = customer, PaymentTypeID = 2, AccountNumber = email }), "PaymentCode"));
        }

        [Fact]
        public void WatermarksArePutOnPicturesAndOnEveryPageOfPdfs()
        {
            // The back end's deployed folder under the run folder. The trailing slash lets file
            // and folder names be appended directly.
            string root = Path.Combine(server.RunFolder, "www", "ValviZa.Api") + "/";
            // These app domain values and a SimpleWorkerRequest give the marker a current
            // HttpContext whose paths resolve into that folder.
            AppDomain.CurrentDomain.SetData(".appPath", root);
            AppDomain.CurrentDomain.SetData(".appVPath", "/");
            System.Web.HttpContext.Current = new System.Web.HttpContext(new System.Web.Hosting.SimpleWorkerRequest("", "", new StringWriter()));
            var settings = System.Configuration.ConfigurationManager.AppSettings; // the back end's settings, as its requests read them
            // AppSettings is read-only. Clearing its IsReadOnly flag by reflection lets the back
            // end's Web.config appSettings be copied into it.
            typeof(System.Collections.Specialized.NameObjectCollectionBase).GetProperty("IsReadOnly", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(settings, false);
            foreach (var add in System.Xml.Linq.XDocument.Load(root + "Web.config").Descendants("appSettings").Single().Elements("add"))
                settings[(string)add.Attribute("key")] = (string)add.Attribute("value");
            // The marker is the back end's own controller class, run in-process.
            var marker = new ValviZa.Controllers.GenerateWateMark();
            string picture;
            // A plain white 300 by 200 PNG, so any drawn mark shows up as a darker pixel.
            using (var bitmap = new System.Drawing.Bitmap(300, 200))
            using (var stream = new MemoryStream())
            {
                using (var g = System.Drawing.Graphics.FromImage(bitmap)) g.Clear(System.Drawing.Color.White);
                bitmap.Save(stream, System.Drawing.Imaging.ImageFormat.Png);
                picture = Convert.ToBase64String(stream.ToArray());
            }
            // The answer is a data URI: the prefix passed in, a comma, then the marked image in
            // base64.
            string marked = marker.Base64StringToImage(picture, "data:image/png;base64", 1);
            Assert.StartsWith("data:image/png;base64,", marked);
            // At least one pixel of row 30, columns 20 to 79, must be darker than near-white,
            // which shows that a mark was drawn.
            using (var result = new System.Drawing.Bitmap(new MemoryStream(Convert.FromBase64String(marked.Split(',')[1]))))
                Assert.Contains(Enumerable.Range(0, 60), x => result.GetPixel(x + 20, 30).R < 250);

            // Two pages, split by a page break.
            byte[] pdf = BussinessLayer.HtmlToPdf.FromHtml("<p>page one</p><p style='page-break-before: always'>page two</p>");
            string stamped = marker.Base64StringToPdf(Convert.ToBase64String(pdf), "data:application/pdf;base64", 1);
            Assert.StartsWith("data:application/pdf;base64,", stamped);
            // Counts the image objects in each page's XObject resources, 0 for a page that has
            // none.
            Func<byte[], int[]> pictures = bytes =>
            {
                using (var document = PdfSharp.Pdf.IO.PdfReader.Open(new MemoryStream(bytes), PdfSharp.Pdf.IO.PdfDocumentOpenMode.Import))
                    return document.Pages.Cast<PdfSharp.Pdf.PdfPage>().Select(p => p.Resources.Elements.GetDictionary("/XObject")?.Elements.Count ?? 0).ToArray();
            };
            // Stamping adds one image object to every page; for example, counts 0,0 become 1,1.
            Assert.Equal(pictures(pdf).Select(n => n + 1), pictures(Convert.FromBase64String(stamped.Split(',')[1])));
            // Given a picture instead of a PDF, stamping answers an empty string.
            Assert.Equal("", marker.Base64StringToPdf(picture, "data:application/pdf;base64", 1));
            foreach (string left in Directory.GetFiles(root + "MailTemplates", "*.pdf")) File.Delete(left); // the failed stamping leaves its input
            // Clears the context so later tests do not run under it.
            System.Web.HttpContext.Current = null;
        }
    }
}
