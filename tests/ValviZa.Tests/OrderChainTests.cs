/*
 * Drives one online order from start to payment against the shared server. It requests a secret
 * code, reads the code back from the SecretCode table, completes the order, then uses the returned
 * refstr as the order detail id for every later call. The order must be found, inspected, pictured
 * and accepted in that sequence, because each step expects the status the previous one set. It
 * then adds a Cash payment type and the customer's bank details, and checks that the due row and
 * the generated file carry the accepted 200 rather than the 300 quoted online.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>One online order through the groups that share its tables: warehouse search, inspection and pictures (seen in the self-service portal with the status history), the customer's quote decision, the payment file.</summary>
    [Collection("server")]
    public class OrderChainTests
    {
        /// <summary>
        /// Shared by every class in the server collection, so rows written here stay in the data
        /// the other test classes read. The random email and IMEI keep this order apart from the
        /// others.
        /// </summary>
        private readonly ServerFixture server;

        public OrderChainTests(ServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void AnOnlineOrderIsFoundInspectedAcceptedAndPaid()
        {
            // A random eight-character email prefix gives a fresh customer each run. The fixed
            // eight-digit TAC plus seven random digits gives a fifteen-digit IMEI, so the
            // single-row lookups below only match this order.
            string email = "chain-" + Guid.NewGuid().ToString("N").Substring(0, 8) + "@example.com", imei = "35328811" + new Random().Next(1000000, 9999999);
            server.Post("gateway/ManageSecretCode", new { EmailAddress = email, EnterprisePartnerID = 1 }, partner: 1);
            // The code is taken from the table rather than from mail, so the ManageSecretCode post
            // above must run first.
            string code = server.Query("SELECT SecretCode FROM SecretCode WHERE EmailAddress = @v", email)[0]["SecretCode"].ToString();
            var order = server.Post("gateway/OnlineOrderCompleteTransaction", new { EmailAddress = email, EnterprisePartnerID = 1, SecretCodeInput = code, FirstName = "Chris", LastName = "Chain",
                IMEI = imei, Make = "Apple", Model = "iPhone 12", Capacity = "64GB", QuotedPrice = 300, Address1 = "1 Chain St", City = "Perth", PostCode = "6000", StateCode = "WA" });
            // refstr carries the new order detail id, and every later call is keyed on it.
            int id = (int)order["refstr"];

            // Single checks that the random IMEI matches exactly one order. Confirm is the first
            // status, and it heads the history checked further down.
            var found = server.Post("gateway/SearchOrderDetails", new { IMEI = imei }, sign: true, partner: 1).Single();
            Assert.Equal("Apple iPhone 12 64GB|300|Confirm", found["DeviceModel"] + "|" + (int)found["Price"] + "|" + found["Status"]);
            Assert.Equal("Confirm", (string)server.Post("gateway/GetDeviceReport", new { EnterprisePartnerID = 1 }, sign: true, partner: 1).Single(r => (int)r["OrderDetailID"] == id)["OrderStatus"]);
            // Grade C of model 1 is priced at 200 before grading. The DeletePartnerDB call that
            // follows drops partner 1's cached prices, so the upload is not hidden by an older
            // cached copy.
            server.Post("gateway/uploadPrice", new { EnterprisePartnerID = 1, Prices = new[] { new { DeviceModelID = 1, Grade = "C", Price = 200 } } }, partner: 1);
            server.Post("gateway/DeletePartnerDB", new { }, sign: true, partner: 1);
            // Grading the device C moves it to Inspected, and the same grade then shows in the
            // inspection history.
            Assert.Equal("Inspected", (string)server.Post("gateway/SaveInspection", new { OrderDetailID = id, WarehouseID = 1, Grade = "C" }, sign: true, partner: 1)[0]["Status"]);
            Assert.Equal("C", (string)server.Post("gateway/GetInspectionHistoryDetails", new { OrderDetailID = id }, sign: true).Single()["Grade"]);
            server.Post("gateway/SaveTestFailedImageDetail", new { OrderDetailID = id, TestID = 1, ImageName = "screen.jpg", ImageURL = "https://images.example/screen.jpg" }, sign: true);
            // The answer holds a Count and a page of pictures in list. With one picture saved,
            // both show it.
            var pictures = server.Post("gateway/GetWarehouseUploadedImages", new { OrderDetailID = id, PageNumber = 1, PageSize = 10 }, sign: true);
            Assert.Equal("1:screen.jpg", pictures["Count"] + ":" + pictures["list"].Single()["ImageName"]);
            // Accepting at 200, the grade C price, makes 200 the amount paid later instead of the
            // 300 quoted online.
            Assert.True((bool)server.Post("gateway/WarehouseQuoteAcceptReject", new { OrderDetailID = id, IsAccepted = true, QuotedPrice = 200, EnterprisePartnerID = 1 }, sign: true)["Status"]);
            // One status per step taken above, oldest first.
            Assert.Equal(new[] { "Confirm", "Inspected", "Accepted" }, server.Post("gateway/GetOrderDetailStatusHistory", new { OrderDetailID = id }, sign: true).Select(s => (string)s["Status"]));

            // Adds payment type 90 for partner 1 with INSERT OR IGNORE, so an existing row with
            // that key does not make the statement fail.
            server.Query("INSERT OR IGNORE INTO PartnerPaymentType (PaymentTypeID, EnterprisePartnerID, CountryCode, Kind, PaymentType, PaymentCode) VALUES (90, 1, 'ZZ', 'Payment', 'Cash', 'CASH')", "");
            // refint from the order answer is the customer id that the bank details attach to.
            server.Post("gateway/AddCustomerPaymentInformation", new { CustomerID = (int)order["refint"], PaymentTypeID = 90, AccountHolderName = "Chris Chain", AccountNumber = "12345678", BankCode = "062-000" });
            // Cash is the PaymentType of row 90. Single assumes this order is the only row due for
            // Cash.
            var due = server.PostJson("api/payment-generation/get-customer-type", new { PaymentType = "Cash" }).Single();
            // The due row joins the order, model, accepted price, bank details and address. BSB
            // carries the BankCode given above, and the expected currency is AUD.
            Assert.Equal(id + ":Apple iPhone 12 64GB:200:12345678:062-000:1 Chain St Perth WA 6000:AUD", due["OrderDetailID"] + ":" + due["ModelName"] + ":" + (int)due["TransactionAmount"] + ":" + due["AccountNumber"] + ":" + due["BSB"]
                + ":" + due["Address1"] + " " + due["City"] + " " + due["StateCode"] + " " + due["PostCode"] + ":" + due["CurencyType"]);
            // Generating the Cash file returns its id under Data, and the detail query reads the
            // file by that id.
            int file = (int)server.PostJson("api/payment-file-generation/add-payment-details", new { PaymentType = "Cash" })["Data"]["PaymentFileID"];
            var paid = server.PostJson("api/payment-file-generation/get-payment-details", new { PaymentFileID = file }).Single();
            Assert.Equal(id + ":200:Chris Chain:AUD", paid["OrderDetailId"] + ":" + (int)paid["Amount"] + ":" + paid["CustomerName"] + ":" + paid["CurencyType"]);

            // The report shows the seller's full name given at order time in SellerFName, next to
            // the email used for the code.
            var seller = server.Post("gateway/GetQuotedHistoryReportCustomerData", new { OrderDetailID = id }, sign: true, partner: 1);
            Assert.Equal("Chris Chain|" + email, seller["SellerFName"] + "|" + seller["EmailId"]);
        }
    }
}
