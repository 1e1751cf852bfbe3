/*
 * Tests the payment-file endpoints against the seeded customers: the list of rows due per payment
 * type, building a file from those rows, and setting a file's status. Due wraps the customer-type
 * query, and Post prefixes the payment-file-generation route. Building a file takes its rows out
 * of the due list, while marking a file failed puts them back. That is why the status test can
 * build a second PayPal file from the same two rows.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>Payment files over the seeded customers: Bank transfer (Ann, encrypted bank details), PayPal (Ben), Cheque (Cleo).</summary>
    [Collection("server")]
    public class PaymentFileTests
    {
        private readonly ServerFixture server;

        public PaymentFileTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// Lists the rows due for payment for one type. A row leaves this list once it is in a
        /// built file, and comes back if that file is marked failed.
        /// </summary>
        private JToken Due(string type) => server.PostJson("api/payment-generation/get-customer-type", new { PaymentType = type });

        private JToken Post(string route, object body) => server.PostJson("api/payment-file-generation/" + route, body);

        [Fact]
        public void CustomersDueAPaymentAreListedPerTypeWithTheirModels()
        {
            // Payment types come back in this fixed order, with Cash last.
            Assert.Equal(new[] { "Bank transfer", "PayPal", "Cheque", "Cash" }, Post("get-payment-types", new { }).Select(t => (string)t["PaymentType"]));
            // the accepted, inspected details only: 9033 is still quoted
            Assert.Equal(new[] { "9031:Apple iPhone 12 64GB:340:Cleo", "9032:Samsung Galaxy S21 128GB:270:Cleo" },
                Due("Cheque").Select(r => r["OrderDetailID"] + ":" + r["ModelName"] + ":" + (int)r["TransactionAmount"] + ":" + r["FirstName"]));
            Assert.Empty(Due("Cash"));
        }

        [Fact]
        public void PaymentFileIsMadeOfTheDueRowsWhichThenLeaveTheDueList()
        {
            // 9012 of a model added without SKU id: listed once, under its own model
            int model = (int)JToken.Parse((string)server.PostJson("gateway/InsertPhoneDetails", new { DeviceVendor = "Samsung", DeviceModel = "Galaxy NoSku", StorageCapacity = "64GB" }))["Data"]["DeviceModelID"];
            server.Query("UPDATE OrderDetail SET DeviceModelID = @v WHERE OrderDetailID = 9012", model);
            Assert.Equal(new[] { "9011:Apple iPhone 12 64GB", "9012:Samsung Galaxy NoSku 64GB" }, Due("Bank transfer").Select(r => r["OrderDetailID"] + ":" + r["ModelName"]));
            var made = Post("add-payment-details", new { PaymentType = "Bank transfer" });
            // Rows counts the due rows put in the file; both Bank transfer rows are taken.
            Assert.Equal(2, (int)made["Data"]["Rows"]);
            int file = (int)made["Data"]["PaymentFileID"];
            // Once in a file, the rows are no longer due. A second build for the same type reports
            // nothing due, and an unknown type fails.
            Assert.Empty(Due("Bank transfer"));
            Assert.Equal("No payments due for Bank transfer", (string)Post("add-payment-details", new { PaymentType = "Bank transfer" })["Message"]);
            Assert.False((bool)Post("add-payment-details", new { PaymentType = "Gift card" })["IsSuccess"]);

            var rows = Post("get-payment-details", new { PaymentFileID = file });
            // Amounts are the accepted prices: 350 + 280 = 630, which is the TotalAmount shown for
            // the file below.
            Assert.Equal(new[] { "9011:Apple iPhone 12 64GB:350", "9012:Samsung Galaxy NoSku 64GB:280" }, rows.Select(r => r["OrderDetailId"] + ":" + r["ModelName"] + ":" + (int)r["Amount"]));
            // The first row's bank details come back readable, and the address is joined from its
            // parts with commas. The key names are spelled as the endpoint returns them.
            Assert.Equal("Ann Example|1 First Street, Unit 2, Sydney, NSW, 2000|12345678|062-000",
                string.Join("|", new[] { "CustomerName", "CusomerAddress", "CustomerAccountNumber", "CustomerSortCode" }.Select(k => (string)rows[0][k])));
            var shown = Post("get-payment-file-details", new { PaymentFileID = file }).Single();
            // A newly built file has the status Generated.
            Assert.Equal("Bank transfer:Generated:2:630", shown["PaymentType"] + ":" + shown["PaymentStatus"] + ":" + shown["Rows"] + ":" + (int)shown["TotalAmount"]);
        }

        [Fact]
        public void PaymentStatusIsSetAndRowsOfAFailedFileAreDueAgain()
        {
            int file = (int)Post("add-payment-details", new { PaymentType = "PayPal" })["Data"]["PaymentFileID"];
            // The lower-case failed is accepted, and afterwards each row reads Failed and is due
            // again.
            Assert.True((bool)Post("update-payment-status", new { PaymentFileID = file, PaymentStatus = "failed" })["IsSuccess"]);
            Assert.Equal(new[] { "9021:Failed", "9022:Failed" }, Post("get-payment-status", new { PaymentFileID = file }).Select(r => r["OrderDetailID"] + ":" + r["PaymentStatus"]));
            Assert.Equal(2, Due("PayPal").Count());

            // The same two PayPal rows go into a new file.
            file = (int)Post("add-payment-details", new { PaymentType = "PayPal" })["Data"]["PaymentFileID"];
            // Sent is refused as a status, and so is an id of a file that does not exist.
            Assert.False((bool)Post("update-payment-status", new { PaymentFileID = file, PaymentStatus = "Sent" })["IsSuccess"]);
            Assert.False((bool)Post("update-payment-status", new { PaymentFileID = 99999, PaymentStatus = "Paid" })["IsSuccess"]);
            // Paid is set on the file and on every row, and paid rows stay out of the due list.
            Assert.True((bool)Post("update-payment-status", new { PaymentFileID = file, PaymentStatus = "Paid" })["IsSuccess"]);
            Assert.All(Post("get-payment-status", new { PaymentFileID = file }), r => Assert.Equal("Paid", (string)r["PaymentStatus"]));
            Assert.Equal("Paid", (string)Post("get-payment-file-details", new { PaymentFileID = file }).Single()["PaymentStatus"]);
            Assert.Empty(Due("PayPal"));
        }
    }
}
