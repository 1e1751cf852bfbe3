/*
 * Walks the corporate trade-in jobs through the gateway, mostly with signed POSTs whose JSON
 * answers are parsed without a status check; Refused asserts refusals from IsSuccess and Message.
 * Each test makes its own partner with NewPartner, so customer lists, dashboards and quote history
 * hold only that test's data. Basket and Order chain the usual setup: a partner with a price list,
 * one customer, a quote for two devices, then the order made from that basket. Later calls reuse
 * ids taken from earlier answers, so the steps within a test depend on their order.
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
    /// <summary>Corporate trade-in: customers, supervisors, enterprises, dashboards, lookups, quotes and orders, logistics, inspections.</summary>
    [Collection("server")]
    public class CorporateTests
    {
        private readonly ServerFixture server;

        public CorporateTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// With signed false the request is plain JSON without the fixture's signature. A partner
        /// above 0 adds the partner headers with cache id 1, which the price upload and the Mcheck
        /// runs use.
        /// </summary>
        private HttpResponseMessage Send(HttpMethod method, string path, object body, bool signed = true, int partner = 0)
        {
            string json = body == null ? null : JsonConvert.SerializeObject(body);
            var request = signed ? ServerFixture.Signed(method, path, json) : new HttpRequestMessage(method, path) { Content = new StringContent(json, Encoding.UTF8, "application/json") };
            if (partner > 0)
            {
                request.Headers.Add("EnterPrisePartnerID", partner.ToString());
                request.Headers.Add("CacheManagerID", "1");
            }
            return server.Gateway.SendAsync(request).Result;
        }

        /// <summary>
        /// Parses the answer whatever its status. A body given with a GET is still sent as JSON
        /// content.
        /// </summary>
        private JToken Call(HttpMethod method, string path, object body = null) => JToken.Parse(Send(method, path, body).Content.ReadAsStringAsync().Result);

        private JToken Post(string path, object body) => Call(HttpMethod.Post, path, body);

        /// <summary>
        /// Asserts a refusal: IsSuccess is false and the message is exactly the one given.
        /// </summary>
        private static void Refused(JToken answer, string message)
        {
            Assert.False((bool)answer["IsSuccess"]);
            Assert.Equal(message, (string)answer["Message"]);
        }

        /// <summary>
        /// A GUID in the enterprise name makes each call a new enterprise, so the partner starts
        /// with no customers, prices or orders.
        /// </summary>
        private int NewPartner(string enterprise = null) =>
            (int)Post("gateway/AddEnterprise", new { Enterprise = enterprise ?? "Corp " + Guid.NewGuid().ToString("N"), EnterprisePartner = "Head office" })["Data"]["EnterprisePartnerID"];

        /// <summary>
        /// AddCustomer answers an array; the id is taken from its first entry.
        /// </summary>
        private int NewCustomer(int partner, string email) =>
            (int)Post("gateway/AddCustomer", new { EnterprisePartnerID = partner, FirstName = "Ann", LastName = "Lee", EmailAddress = email })[0]["CorporateCustomerID"];

        /// <summary>A partner with a price list, a customer and the customer's basket of two devices (iPhone 12 64GB at B, Galaxy S21 at A).</summary>
        private JToken Basket(out int partner, out int customer, string udi = null, string imei = null)
        {
            partner = NewPartner();
            // Sent unsigned but with the partner's headers, and its answer is not checked. The
            // prices are model 1 at grade A for 400 and grade B for 320, and model 4 at grade A
            // for 300.
            Send(HttpMethod.Post, "gateway/uploadPrice", new { EnterprisePartnerID = partner, Prices = new[] { new { DeviceModelID = 1, Grade = "A", Price = 400 },
                new { DeviceModelID = 1, Grade = "B", Price = 320 }, new { DeviceModelID = 4, Grade = "A", Price = 300 } } }, signed: false, partner: partner);
            customer = NewCustomer(partner, "buyer@corp.example");
            // The optional udi and imei tag the two devices so later Mcheck runs can be matched to
            // this order. The quote comes to 320 + 300 = 620.
            return Post("gateway/GetQuoteValue", new { EnterprisePartnerID = partner, CorporateCustomerID = customer,
                Devices = new object[] { new { DeviceModelID = 1, Grade = "B", UDI = udi }, new { DeviceModelID = 4, Grade = "A", IMEI = imei } } });
        }

        /// <summary>
        /// Turns the basket into an order and returns the order's Data, with CorporateOrderID,
        /// OrderNo and OrderValue.
        /// </summary>
        private JToken Order(out int partner, out int customer, string udi = null, string imei = null)
        {
            int basket = (int)Basket(out partner, out customer, udi, imei)["Data"]["CorporateBasketID"];
            return Post("gateway/QuoteOrderTransact", new { CorporateBasketID = basket })["Data"];
        }

        [Fact]
        public void CustomersGetAPasswordThatChangesOnlyWithTheOldOne()
        {
            int partner = NewPartner();
            var added = Post("gateway/AddCustomer", new { EnterprisePartnerID = partner, FirstName = "Ann", LastName = "Lee", EmailAddress = "ann@corp.example" })[0];
            Assert.Equal("Added", (string)added["Message"]);
            string password = (string)added["Password"];
            // A new customer gets a generated 8-character password, which appears in this answer.
            Assert.Equal(8, password.Length);
            int bob = NewCustomer(partner, "bob@corp.example");
            // The email check ignores case, and a refused add carries no password.
            var again = Post("gateway/AddCustomer", new { EnterprisePartnerID = partner, EmailAddress = "ANN@corp.example" })[0];
            Assert.Equal("EmailAddress already registered", (string)again["Message"]);
            Assert.Null((string)again["Password"]);
            // The same request unsigned is rejected with 401.
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Post, "gateway/GetCustomerDetails", new { EnterprisePartnerID = partner }, signed: false).StatusCode);
            var customers = Post("gateway/GetCustomerDetails", new { EnterprisePartnerID = partner });
            Assert.Equal(new[] { "ann@corp.example", "bob@corp.example" }, customers.Select(c => (string)c["EmailAddress"]));
            // The listing does not carry the password.
            Assert.Null(customers[0]["Password"]);

            // The change requests differ only in the old password given.
            object Change(string old) => new { EnterprisePartnerID = partner, EmailAddress = "ann@corp.example", OldPassword = old, NewPassword = "n3w-pass" };
            Refused(Post("gateway/ChangeUserPass", Change("wrong")), "Invalid user name or password");
            Assert.True((bool)Post("gateway/ChangeUserPass", Change(password))["IsSuccess"]);
            // After a change, the first password no longer works as the old one.
            Refused(Post("gateway/ChangeUserPass", Change(password)), "Invalid user name or password");

            Assert.True((bool)Post("gateway/DeleteCustomer", new { CorporateCustomerID = bob })["IsSuccess"]);
            // The second delete of the same customer answers Customer not found, and the customer
            // has left the list.
            Refused(Post("gateway/DeleteCustomer", new { CorporateCustomerID = bob }), "Customer not found");
            Assert.Equal(new[] { "ann@corp.example" }, Post("gateway/GetCustomerDetails", new { EnterprisePartnerID = partner }).Select(c => (string)c["EmailAddress"]));
        }

        [Fact]
        public void SupervisorsSeeTheirLinkedCustomersOrAll()
        {
            int partner = NewPartner(), ann = NewCustomer(partner, "ann@corp.example"), bob = NewCustomer(partner, "bob@corp.example");
            // stranger belongs to a second, separate partner.
            int cy = NewCustomer(partner, "cy@corp.example"), stranger = NewCustomer(NewPartner(), "x@corp.example");
            int sue = (int)Post("gateway/AddSupervisor", new { EnterprisePartnerID = partner, FirstName = "Sue", EmailAddress = "sue@corp.example" })["Data"]["CorporateSupervisorID"];
            int tom = (int)Post("gateway/AddSupervisor", new { EnterprisePartnerID = partner, FirstName = "Tom", EmailAddress = "tom@corp.example", IsAllSellerAllow = true })["Data"]["CorporateSupervisorID"];
            Refused(Post("gateway/AddSupervisor", new { EnterprisePartnerID = partner, EmailAddress = "SUE@corp.example" }), "EmailAddress already registered");

            var link = Post("gateway/LinkCustomerToSupervisor", new { CorporateSupervisorID = sue, CorporateCustomerIDs = new[] { ann, bob, stranger } });
            // Linking skips the customer of the other partner and reports it under Refused; the
            // two others are linked.
            Assert.Equal(new[] { stranger }, link["Data"]["Refused"].Select(i => (int)i));
            // Reads the customer ids that a supervisor sees from the first entry of
            // GetSupervisorDetails for that supervisor.
            int[] Sees(int supervisor) => Post("gateway/GetSupervisorDetails", new { EnterprisePartnerID = partner, CorporateSupervisorID = supervisor })[0]["Customers"].Select(c => (int)c["CorporateCustomerID"]).ToArray();
            Assert.Equal(new[] { ann, bob }, Sees(sue));
            // Tom has IsAllSellerAllow, so he sees all three of the partner's customers without
            // any links, and still not the stranger.
            Assert.Equal(new[] { ann, bob, cy }, Sees(tom));

            // The answer echoes the new flag. With the flag off and no links of his own, Tom sees
            // nobody.
            Assert.False((bool)Post("gateway/IsAllSellerAllow", new { CorporateSupervisorID = tom, IsAllSellerAllow = false })["Data"]["IsAllSellerAllow"]);
            Assert.Empty(Sees(tom));
            Assert.True((bool)Post("gateway/DeleteSupervisor", new { CorporateSupervisorID = sue })["IsSuccess"]);
            // The deleted supervisor leaves the partner's list and can no longer take links.
            Assert.Equal(new[] { "tom@corp.example" }, Post("gateway/GetSupervisorDetails", new { EnterprisePartnerID = partner }).Select(s => (string)s["EmailAddress"]));
            Refused(Post("gateway/LinkCustomerToSupervisor", new { CorporateSupervisorID = sue, CorporateCustomerIDs = new[] { cy } }), "Supervisor not found");
        }

        [Fact]
        public void EnterprisesGetPartnersAndMailSettings()
        {
            string enterprise = "Acme " + Guid.NewGuid().ToString("N");
            // Two partners with the same enterprise name share one EnterpriseID. A partner name
            // that matches an existing one in any case is refused.
            var sydney = Post("gateway/AddEnterprise", new { Enterprise = enterprise, EnterprisePartner = "Sydney" })["Data"];
            var perth = Post("gateway/AddEnterprise", new { Enterprise = enterprise, EnterprisePartner = "Perth" })["Data"];
            Assert.Equal((int)sydney["EnterpriseID"], (int)perth["EnterpriseID"]);
            Refused(Post("gateway/AddEnterprise", new { Enterprise = enterprise, EnterprisePartner = "PERTH" }), "Enterprise partner already exists");
            // The enterprise's partners are expected in name order, Perth before Sydney, although
            // Sydney was added first.
            Assert.Equal(new[] { "Perth", "Sydney" }, Post("gateway/GetEnterprisePartnerDetails", new { EnterpriseID = (int)sydney["EnterpriseID"] }).Select(p => (string)p["EnterprisePartner"]));

            var settings = new { EnterprisePartnerID = (int)sydney["EnterprisePartnerID"], SmtpHost = "smtp.acme.example", SmtpPort = 587, EnableSsl = true, UserName = "mailer", Password = "s3cret", FromAddress = "tradein@acme.example" };
            Assert.True((bool)Post("gateway/AddEnterpriseMailSettings", settings)["IsSuccess"]);
            // Perth's settings have a FromAddress without an @, no credentials and port 25, and
            // the save is expected to fail.
            Assert.False((bool)Post("gateway/AddEnterpriseMailSettings", new { EnterprisePartnerID = (int)perth["EnterprisePartnerID"], SmtpHost = "smtp.acme.example", SmtpPort = 25, FromAddress = "perth.acme.example" })["IsSuccess"]);
            var saved = Post("gateway/GetEnterpriseMailSettings", new { settings.EnterprisePartnerID })["Data"];
            Assert.Equal(587, (int)saved["SmtpPort"]);
            Assert.True((bool)saved["EnableSsl"]);
            // The stored password is not returned.
            Assert.Null(saved["Password"]);
            // Perth, whose save failed, has no settings.
            Refused(Post("gateway/GetEnterpriseMailSettings", new { EnterprisePartnerID = (int)perth["EnterprisePartnerID"] }), "No mail settings for the partner");
        }

        [Fact]
        public void DashboardsCountThePartnersCustomersQuotesAndOrders()
        {
            // The order gives one customer, one quote of 620 and one order of 620.
            Order(out int partner, out int customer);
            // A second quote, for model 1 at grade A priced 400, is left unordered.
            Post("gateway/GetQuoteValue", new { EnterprisePartnerID = partner, CorporateCustomerID = customer, Devices = new[] { new { DeviceModelID = 1, Grade = "A" } } });
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            var counts = Post("gateway/GetPartnerDashboardData", new { EnterprisePartnerID = partner, FromDate = today, ToDate = today })["Data"];
            // Counts for today: Customers 1, Quotes 2, QuoteValue 620 + 400 = 1020, Orders 1,
            // OrderValue 620.
            Assert.Equal("1 2 1020 1 620", string.Join(" ", new[] { "Customers", "Quotes", "QuoteValue", "Orders", "OrderValue" }.Select(k => (int)counts[k])));
            // A FromDate far in the future with no ToDate counts no quotes.
            Assert.Equal(0, (int)Post("gateway/GetPartnerDashboardData", new { EnterprisePartnerID = partner, FromDate = "2099-01-01" })["Data"]["Quotes"]);
            // A range whose FromDate is after its ToDate is refused rather than answered empty.
            Refused(Post("gateway/GetTransactionDashboardData", new { EnterprisePartnerID = partner, FromDate = today, ToDate = "2000-01-01" }), "FromDate is after ToDate");
            var byStatus = Post("gateway/GetTransactionDashboardData", new { EnterprisePartnerID = partner, FromDate = today })["Data"].Single();
            // Grouped by status, the single order is still Ordered, with its two devices and 620.
            Assert.Equal("Ordered 1 2 620", byStatus["Status"] + " " + byStatus["Orders"] + " " + byStatus["Devices"] + " " + (int)byStatus["OrderValue"]);
        }

        [Fact]
        public void LookupsAnswerModelsCountriesAndCurrencies()
        {
            Assert.Contains(Post("gateway/GetPhoneModels", new { }), m => (string)m["DeviceModelFullName"] == "Apple iPhone 12 64GB");
            // GetCountry is a GET. Without a filter it lists six countries, and a lower-case code
            // sent in the body still matches.
            Assert.Equal(6, Call(HttpMethod.Get, "gateway/GetCountry").Count());
            Assert.Equal("Ireland EUR", string.Join(" ", Call(HttpMethod.Get, "gateway/GetCountry", new { CountryCode = "ie" }).Select(c => c["Country"] + " " + c["CurrencyCode"])));
            // There are five currencies in all, and filtering by DE leaves exactly one.
            Assert.Equal(5, Post("gateway/GetCurrency", new { }).Count());
            Assert.Equal("€", (string)Post("gateway/GetCurrency", new { CountryCode = "DE" }).Single()["CurrencySymbol"]);
        }

        [Fact]
        public void ABasketIsPricedOrderedCompletedAndConfirmed()
        {
            var quote = Basket(out int partner, out int customer);
            Assert.Equal(620m, (decimal)quote["Data"]["QuoteValue"]); // 320 for the iPhone at B, 300 for the Galaxy at A
            Assert.Equal(new[] { 320m, 300m }, quote["Data"]["Devices"].Select(d => (decimal)d["QuotedPrice"]));
            // Model 4 has no grade C price, so the quote is refused with a message.
            var unpriced = Post("gateway/GetQuoteValue", new { EnterprisePartnerID = partner, CorporateCustomerID = customer, Devices = new[] { new { DeviceModelID = 4, Grade = "C" } } });
            Assert.Equal("A device of the basket has no price", (string)unpriced["Message"]);

            int basket = (int)quote["Data"]["CorporateBasketID"];
            // Reads the basket status by a GET with a JSON body; the query-string form is checked
            // further down.
            string BasketStatus() => (string)Call(HttpMethod.Get, "gateway/GetBasketStatus", new { CorporateBasketID = basket })["Data"]["Status"];
            Assert.Equal("Quoted", BasketStatus());
            var order = Post("gateway/QuoteOrderTransact", new { CorporateBasketID = basket })["Data"];
            Assert.Equal(620m, (decimal)order["OrderValue"]);
            // A basket can be ordered only once, and the second try names the existing order
            // number.
            Refused(Post("gateway/QuoteOrderTransact", new { CorporateBasketID = basket }), "The basket is already ordered as " + order["OrderNo"]);
            var id = new { CorporateOrderID = (int)order["CorporateOrderID"] };
            string OrderStatus() => (string)Call(HttpMethod.Get, "gateway/GetOrderStatus", new { OrderNo = (string)order["OrderNo"] })["Data"]["Status"];
            Assert.Equal("Ordered", OrderStatus());
            // The same statuses, read through the query string instead of a body.
            Assert.Equal("Ordered|Ordered", Call(HttpMethod.Get, "gateway/GetOrderStatus?OrderNo=" + order["OrderNo"])["Data"]["Status"] + "|" + Call(HttpMethod.Get, "gateway/GetBasketStatus?CorporateBasketID=" + basket)["Data"]["Status"]);
            // Confirming needs a Completed order. The order then moves from Ordered to Completed
            // to Confirmed, and the basket follows to Confirmed.
            Refused(Post("gateway/QuoteOrderConfirmComplete", id), "The order is Ordered, not Completed");
            Assert.True((bool)Post("gateway/QuoteOrderCompleteTransaction", id)["IsSuccess"]);
            Assert.Equal("Completed", OrderStatus());
            Assert.True((bool)Post("gateway/QuoteOrderConfirmComplete", id)["IsSuccess"]);
            Assert.Equal("Confirmed", OrderStatus());
            Assert.Equal("Confirmed", BasketStatus());
            // Without an OrderNo, no order is found.
            Refused(Call(HttpMethod.Get, "gateway/GetOrderStatus"), "Order not found");

            // The customer has one quote, now Confirmed, with two devices worth 620.
            var history = Post("gateway/GetQuoteHistory", new { EnterprisePartnerID = partner, CorporateCustomerID = customer }).Single();
            Assert.Equal("Confirmed 2 620", history["Status"] + " " + history["Devices"] + " " + (int)history["QuoteValue"]);
        }

        [Fact]
        public void ShipmentsGetTrackingNumbersPickupsAndEvents()
        {
            // Only the order id is needed, so the partner and customer are discarded.
            var id = new { CorporateOrderID = (int)Order(out _, out _)["CorporateOrderID"] };
            string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
            // A pickup needs shipments, and those exist only after tracking numbers are booked.
            Refused(Post("gateway/LogisticShipmentPickup", new { id.CorporateOrderID, PickupDate = today }), "The order has no shipment: ask for a tracking number first");
            var from = new { name = "Acme", lines = new[] { "1 George St" }, suburb = "Sydney", state = "NSW", postcode = "2000" };
            var to = new { name = "Warehouse", lines = new[] { "5 Dock Rd" }, suburb = "Botany", state = "NSW", postcode = "2019" };
            // Items are validated one by one. The second item, index 1 counting from zero, lacks a
            // weight.
            Refused(Post("gateway/LogisticTrackingNumber", new { id.CorporateOrderID, From = from, To = to, Items = new object[] { new { weight = 1.2 }, new { length = 20 } } }), "items[1].weight is required");
            var booked = Post("gateway/LogisticTrackingNumber", new { id.CorporateOrderID, From = from, To = to, Items = new[] { new { weight = 1.2 }, new { weight = 0.8 } } })["Data"];
            // Each item becomes a shipment with its own tracking number.
            Assert.Equal(2, booked.Select(s => (string)s["TrackingNumber"]).Distinct().Count());

            // A pickup date in the past is refused. Today is accepted and is set on every
            // shipment.
            Refused(Post("gateway/LogisticShipmentPickup", new { id.CorporateOrderID, PickupDate = "2000-01-01" }), "pickup_date is in the past");
            Assert.All(Post("gateway/LogisticShipmentPickup", new { id.CorporateOrderID, PickupDate = today })["Data"], s => Assert.Equal(today, (string)s["PickupDate"]));
            var tracked = Post("gateway/LogisticShipmentTracking", id)["Data"];
            // Each shipment's events are, in order, the receipt of its information and the pickup
            // booked for today.
            Assert.All(tracked, s => Assert.Equal(new[] { "Shipping information received", "Pickup booked for " + today }, s["Events"].Select(e => (string)e["Description"])));
            // GetTrackingDetails answers the same data as LogisticShipmentTracking.
            Assert.Equal(tracked.ToString(), Post("gateway/GetTrackingDetails", id)["Data"].ToString());
        }

        [Fact]
        public void InspectionsOfTheOrderedDevicesShowTheirFailedTests()
        {
            // The UDI tags the ordered model 1 device. The 15-digit IMEI, with the TAC of model 4,
            // tags the model 4 device.
            string udi = "CORP-" + Guid.NewGuid().ToString("N"), imei = "35853811" + new Random().Next(1000000, 9999999);
            Order(out _, out int customer, udi, imei);
            // Three Mcheck runs go out with partner header 1, and their answers are ignored. The
            // UDI device first fails test 4, then passes test 1 and fails test 2. A different UDI
            // carrying the ordered IMEI passes test 1, so that run reaches the order only through
            // the IMEI.
            foreach (var run in new object[] { new { UDI = udi, DeviceModelID = 1, EnterprisePartnerID = 1, Results = new[] { new { McheckTestID = 4, TestResult = false } } },
                new { UDI = udi, DeviceModelID = 1, EnterprisePartnerID = 1, Results = new[] { new { McheckTestID = 1, TestResult = true }, new { McheckTestID = 2, TestResult = false } } },
                new { UDI = "other-" + udi, IMEI = imei, DeviceModelID = 4, EnterprisePartnerID = 1, Results = new[] { new { McheckTestID = 1, TestResult = true } } } })
                Send(HttpMethod.Post, "gateway/McheckInformation", run, partner: 1);

            var latest = Post("gateway/GetInspectionDetails", new { CorporateCustomerID = customer });
            // The latest run per ordered device: the UDI device fails Display (test 2), and the
            // IMEI device fails nothing.
            Assert.Equal(new[] { "Display", "" }, latest.Select(d => string.Join(",", d["FailedTestNames"])));
            var history = Post("gateway/GetInspectionHistory", new { CorporateCustomerID = customer });
            // The history lists every run, newest first: the IMEI run with 0 failures, then the
            // two UDI runs with one failure each.
            Assert.Equal(new[] { 0, 1, 1 }, history.Select(h => (int)h["FailedTests"]));
            // The last entry is the first UDI run, whose only result is test 4: the Front camera,
            // graded as Camera, which failed.
            var first = Post("gateway/InspectionResultDetails", new { McheckInformationID = (int)history.Last()["McheckInformationID"] }).Single();
            Assert.Equal("Front camera Camera False", first["TestName"] + " " + first["GradingTest"] + " " + first["TestResult"]);
            // A customer with no ordered devices has no inspections.
            Assert.Empty(Post("gateway/GetInspectionDetails", new { CorporateCustomerID = NewCustomer(1, "nobody-" + udi + "@corp.example") }));
        }
    }
}
