/*
 * Checks the warehouse report endpoints against devices that each test sets up itself, using the
 * partial class's shared helpers. NewPartner creates a tagged partner with grade prices, OrderOf
 * and NewOrder return new order detail ids and IMEIs, and Sql edits rows directly. Each test then
 * drives inspection, FMIP, mCheck, location, sale or note endpoints and asserts the report rows
 * that result. Working on a fresh partner keeps rows from other tests out of partner-filtered
 * reports.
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
    /// <summary>The Warehouse reports, unexpected devices, channel types and transaction notes.</summary>
    public partial class WarehouseTests
    {
        /// <summary>A new partner with prices of model 1 at grades A (300) and B (250).</summary>
        private int NewPartner()
        {
            // A new tag per call makes every call create a separate enterprise and partner.
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            int partner = (int)server.PostJson("api/support-tool/add-enterprise", new { Enterprise = "Reports " + tag, EnterprisePartner = "Channel " + tag }, sign: true)["Data"]["EnterprisePartnerID"];
            // uploadPrice is sent unsigned. The grade B price of 250 is the inspected value the
            // variance report uses later.
            Call(HttpMethod.Post, "gateway/uploadPrice", new { EnterprisePartnerID = partner, Prices = new[] { new { DeviceModelID = 1, Grade = "A", Price = 300 }, new { DeviceModelID = 1, Grade = "B", Price = 250 } } }, signed: false);
            return partner;
        }

        [Fact]
        public void DeviceStatusReportsFilterTheDevicesOfTheOrders()
        {
            int partner = NewPartner();
            var order = OrderOf(partner, 902, 1, 2, 4); // the seeded customer Ben, paid by PayPal
            Post("gateway/SaveInspection", new { OrderDetailID = order.ids[0], WarehouseID = 1, Grade = "A" });
            Post("gateway/ValidateFMIP", new { IMEI = order.imeis[1], IsFMIPLocked = true });
            // Each row is rendered as id:status, so a whole report compares in one assertion.
            Func<JToken, string> row = r => r["OrderDetailID"] + ":" + r["OrderDetailStatus"];

            // Without a status filter all three devices appear. The inspected device becomes
            // Inspected, and the FMIP lock leaves the second one Received.
            Assert.Equal(new[] { order.ids[0] + ":Inspected", order.ids[1] + ":Received", order.ids[2] + ":Received" }, Post("gateway/GetDeviceReport", new { EnterprisePartnerID = partner }).Select(row));
            Assert.Equal(new[] { order.ids[1] + ":Received", order.ids[2] + ":Received" }, Post("gateway/GetDeviceReport", new { EnterprisePartnerID = partner, DeviceStatus = "Received" }).Select(row));
            // An empty DeviceStatus applies no status filter, so only the model search narrows the
            // rows.
            Assert.Equal(new[] { order.ids[2] + ":Received" }, Post("gateway/GetDeviceReport", new { EnterprisePartnerID = partner, SearchFilter = "DeviceModel", SearchText = "Galaxy", DeviceStatus = "" }).Select(row));
            // A non-numeric OrderID search is answered as one row whose code is 500.
            Assert.Equal("500", (string)Post("gateway/GetDeviceReport", new { SearchFilter = "OrderID", SearchText = "abc" }).Single()["code"]);
            // Only the inspected device has a box name matching W1-A-.
            Assert.Equal(new[] { order.ids[0] + ":Inspected" }, Post("gateway/GetDeviceReport", new { EnterprisePartnerID = partner, SearchFilter = "BoxName", SearchText = "W1-A-" }).Select(row));
            Assert.Equal(new[] { order.ids[1] + ":Received", order.ids[2] + ":Received" }, Post("gateway/GetQuotedHistoryReport", new { EnterprisePartnerID = partner, SearchFilter = "PaymentType", SearchText = "paypal", DeviceStatus = "Received" }).Select(row));

            // The rows are reversed before comparison. The FMIP lock recorded for the second IMEI
            // shows as that device's DeviceStatus.
            Assert.Equal(new[] { "Clear", "FMIP locked", "Clear" }, Post("gateway/GetBackOfficeDeviceReport", new { EnterprisePartnerID = partner }).Reverse().Select(r => (string)r["DeviceStatus"]));

            string udi = "UDI-" + order.imeis[1];
            // The mCheck record links the UDI to the second IMEI. The location report then lists
            // the two uploaded points in reverse of upload order.
            Post("gateway/McheckInformation", new { UDI = udi, IMEI = order.imeis[1], DeviceModelID = 2, EnterprisePartnerID = partner, Results = new object[0] });
            Post("gateway/uploadDeviceLocation", new[] { new { UDI = udi, Latitude = -33.86, Longitude = 151.2 }, new { UDI = udi, Latitude = -37.81, Longitude = 144.96 } });
            Assert.Equal(new[] { "-37.81,144.96", "-33.86,151.2" }, Post("gateway/GetLocationHistoryReport", new { OrderDetailID = order.ids[1] }).Select(l => l["Latitude"] + "," + l["Longitude"]));

            // DevicesStatus goes through the Api client with a bearer header and a hand-written
            // body whose bp_id is the partner. Searching by the customer's email must return every
            // order detail of the order, in order.
            var request = new HttpRequestMessage(HttpMethod.Post, "api/Warehouse/DevicesStatus") { Content = new StringContent("{\"bp_id\":" + partner + ",\"Filter\":{\"SearchType\":\"EmailId\",\"SearchText\":\"ben@example.com\"}}", Encoding.UTF8, "application/json") };
            request.Headers.TryAddWithoutValidation("Authorization", "Bearer some.token");
            Assert.Equal(order.ids, JToken.Parse(server.Api.SendAsync(request).Result.Content.ReadAsStringAsync().Result).Select(d => (int)d["OrderDetailID"]));
        }

        [Fact]
        public void TheFourQuoteReportsEachAnswerTheirOwnReport()
        {
            int partner = NewPartner();
            var order = OrderOf(partner, 0, 1, 1, 1);
            // Raw SQL sets prices on the second and third details and moves the whole order's
            // quoted date into the range the reports filter on below.
            Sql($"UPDATE OrderDetail SET Price = 250 WHERE OrderDetailID = {order.ids[1]}; UPDATE OrderDetail SET Price = 300 WHERE OrderDetailID = {order.ids[2]}; UPDATE OrderDetail SET QuotedDate = '2020-11-05 10:00:00' WHERE OrderID = (SELECT OrderID FROM OrderDetail WHERE OrderDetailID = {order.ids[0]})");
            // mCheck test 2 fails for the third device. The first device's inspection fails test 2
            // and gets a captured image.
            Post("gateway/McheckInformation", new { UDI = "R-" + order.imeis[2], IMEI = order.imeis[2], DeviceModelID = 1, EnterprisePartnerID = partner, Results = new[] { new { McheckTestID = 2, TestResult = false } } });
            Post("gateway/SaveInspection", new { OrderDetailID = order.ids[0], WarehouseID = 1, Grade = "B", FailedTestIDs = new[] { 2 } });
            Post("gateway/SaveTestFailedImageDetail", new { OrderDetailID = order.ids[0], TestID = 2, ImageName = "camera.jpg", ImageURL = "https://images.example/camera.jpg" });
            Post("gateway/SaveInspection", new { OrderDetailID = order.ids[1], WarehouseID = 1, Grade = "B" });
            Post("gateway/SaveInspection", new { OrderDetailID = order.ids[2], WarehouseID = 1, Grade = "A" });
            Post("gateway/WarehouseDeviceReInspection", new { OrderDetailID = order.ids[2] });
            Func<string, int[]> ids = name => Post("gateway/" + name, new { EnterprisePartnerID = partner, FromDate = "2020-11-01", ToDate = "2020-11-30" }).Select(r => (int)r["OrderDetailID"]).ToArray();

            // Only the quoted history lists all three details, while each of the other three
            // reports picks out one.
            Assert.Equal(order.ids, ids("GetQuotedHistoryReport"));
            var variance = Post("gateway/GetVarianceReport", new { EnterprisePartnerID = partner }).Single();
            // The first detail is quoted 100 and inspected at grade B, worth 250, so the variance
            // is 250 - 100 = 150. Details two and three were priced at their grades' 250 and 300,
            // so they have no variance row.
            Assert.Equal(order.ids[0] + ":100:250:150", variance["OrderDetailID"] + ":" + (decimal)variance["QuotedValue"] + ":" + (decimal)variance["InspectedValue"] + ":" + (decimal)variance["Variance"]);
            var captured = Post("gateway/GetImageCapturedReport", new { EnterprisePartnerID = partner }).Single();
            // The failed test 2 appears by its name, Camera, with the saved image URL as its
            // asset.
            Assert.Equal(order.ids[0] + ":Camera:https://images.example/camera.jpg", captured["OrderDetailID"] + ":" + captured["WarehouseINSPECTIONRESULT"] + ":" + captured["Assets"]);
            var reinspected = Post("gateway/GetReInspectionReport", new { EnterprisePartnerID = partner }).Single();
            // The re-inspection row shares the variance row's OrderID because all three details
            // belong to one order. Its quoted date is the one set by SQL.
            Assert.Equal(order.ids[2] + ":" + (int)variance["OrderID"] + ":Awaiting re-inspection:Display:2020-11-05", reinspected["OrderDetailID"] + ":" + reinspected["OrderID"] + ":" + reinspected["OrderDetailStatus"]
                + ":" + reinspected["FOHINSPECTIONRESULT"] + ":" + ((DateTime)reinspected["QuotedDate"]).ToString("yyyy-MM-dd"));
        }

        [Fact]
        public void QuotedReportCustomerDataComesBackDecrypted()
        {
            // SQLite's last_insert_rowid returns a 64-bit integer, hence the cast to long.
            long customer = (long)Sql(@"INSERT INTO Customer (FirstName, LastName, EmailAddress, Address1, City, PostCode, StateCode, Country, MobileNumber, IdentityType, IDNumber)
                VALUES ('Ann', 'Smith', 'ann@example.com', '1 Main St', 'Sydney', '2000', 'NSW', 'AU', '0400000000', 'Passport', 'P1234567'); SELECT last_insert_rowid();");
            var order = OrderOf(1, customer, 1);
            var seller = Post("gateway/GetQuotedHistoryReportCustomerData", new { OrderDetailID = order.ids[0] });
            // The report must return the stored customer fields as plain values, with SellerFName
            // holding first and last name joined.
            Assert.Equal("Ann Smith|Smith|ann@example.com|1 Main St|Sydney|AU|0400000000|P1234567", string.Join("|", new[] { "SellerFName", "SellerLName", "EmailId", "Address1", "City", "Country", "ContactNumber", "IDnumber" }.Select(f => (string)seller[f])));
            // An unknown order detail gives an empty list rather than an error.
            Assert.Empty(Post("gateway/GetQuotedHistoryReportCustomerData", new { OrderDetailID = -1 }));
        }

        [Fact]
        public void SalesReportListsTheDevicesSoldFilteredByBuyer()
        {
            int partner = NewPartner();
            var order = OrderOf(partner, 0, 1, 2);
            // Sales rows are written directly by SQL, and the report returns each buyer email as
            // EmailId.
            Sql($"INSERT INTO DeviceSale (OrderDetailID, BuyerEmail, SalePrice) VALUES ({order.ids[0]}, 'buyer-a@example.com', 420), ({order.ids[1]}, 'buyer-b@example.com', 390)");
            Assert.Equal(new[] { "buyer-a@example.com:420", "buyer-b@example.com:390" }, Post("gateway/GetDeviceSalesReport", new { EnterprisePartnerID = partner }).Select(s => s["EmailId"] + ":" + (int)s["SalePrice"]));
            Assert.Equal(order.imeis[1], (string)Post("gateway/GetDeviceSalesReport", new { EnterprisePartnerID = partner, SearchFilter = "EmailAddress", SearchText = "buyer-b@example.com" }).Single()["IMEI"]);
            // Partner 1's report holds only the seeded sales, because new sales in this test go to
            // a fresh partner.
            Assert.Equal(new[] { 9011, 9021, 9031 }, Post("gateway/GetDeviceSalesReport", new { EnterprisePartnerID = 1 }).Select(s => (int)s["OrderDetailID"])); // the seeded sales
        }

        [Fact]
        public void UnexpectedDevicesShowInTheDeviceReportButNotInTheQuotedHistory()
        {
            int partner = NewPartner();
            string imei = NewIMEI();
            // AddUnexpectedDevice takes an IMEI and the _Selsanor variant takes a serial number.
            // Each returns one row, and an unknown SKU comes back as a Message row.
            var added = Call(HttpMethod.Post, "gateway/AddUnexpectedDevice", new { EnterprisePartnerID = partner, WarehouseID = 1, IMEI = imei, SKUID = 1001 }, signed: false).Single();
            var selsanor = Call(HttpMethod.Post, "gateway/AddUnexpectedDevice_Selsanor", new { EnterprisePartnerID = partner, WarehouseID = 1, SerialNumber = "SN-" + imei, SKUID = 2001 }, signed: false).Single();
            Assert.Equal("Unknown SKU", (string)Call(HttpMethod.Post, "gateway/AddUnexpectedDevice_Selsanor", new { EnterprisePartnerID = partner, IMEI = imei, SKUID = 9 }, signed: false).Single()["Message"]);

            // The serial-number device has no IMEI, so its row starts with an empty field.
            Assert.Equal(new[] { imei + ":Apple iPhone 12 64GB", ":Samsung Galaxy S21 128GB" }, Post("gateway/GetDeviceReport", new { EnterprisePartnerID = partner, DeviceStatus = "Unexpected device" }).Select(d => d["IMEI"] + ":" + d["DeviceModel"]));
            // The second insert takes the next OrderDetailID, one above the first.
            Assert.Equal((int)selsanor["Data"]["OrderDetailID"], (int)added["Data"]["OrderDetailID"] + 1);
            // Unexpected devices carry no quote, so the partner's quoted history stays empty.
            Assert.Empty(Post("gateway/GetQuotedHistoryReport", new { EnterprisePartnerID = partner }));
        }

        [Fact]
        public void ChannelTypesOfThePartner()
        {
            // Partner 1 has two channel types, listed as Online and then Store.
            Assert.Equal(new[] { "Online", "Store" }, Post("gateway/GetChannelType", new { EnterprisePartnerID = 1 }).Select(c => (string)c["ChannelType"]));
        }

        [Fact]
        public void TransactionNotesAreAddedAndListed()
        {
            var order = NewOrder(1);
            foreach (var note in new[] { "Customer called about the price", "Price agreed" })
                Assert.True((bool)Call(HttpMethod.Post, "gateway/AddTransactionReportNotes", new { OrderDetailID = order.ids[0], UserName = "warehouse", Notes = note })["IsSuccess"]);
            // Notes made only of whitespace count as missing.
            Assert.Equal("Notes are required", (string)Call(HttpMethod.Post, "gateway/AddTransactionReportNotes", new { OrderDetailID = order.ids[0], Notes = " " })["Message"]);
            // The unsigned request is refused with 401, so only the two signed notes are listed
            // afterwards.
            Assert.Equal(HttpStatusCode.Unauthorized, Send(HttpMethod.Post, "gateway/AddTransactionReportNotes", new { OrderDetailID = order.ids[0], Notes = "Unsigned" }, signed: false).StatusCode);
            // Notes come back in the order they were added.
            Assert.Equal(new[] { "Customer called about the price", "Price agreed" }, Post("gateway/GetTransactionReportNotes", new { OrderDetailID = order.ids[0] }).Select(n => (string)n["Notes"]));
        }
    }
}
