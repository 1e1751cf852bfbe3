/*
 * Drives the gateway's shipment and self-service portal endpoints synchronously. Post signs each
 * JSON body with ServerFixture.Signed and can add a SubscriberProductID header. Json parses the
 * reply, and Pdf checks a named PDF attachment and returns its bytes. Served labels are compared
 * byte for byte with the seed files that SeededLabel locates. Some tests write state, such as the
 * AusPost booking, document status or a return kit request, and then read it back within the same
 * test.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>Shipments and the self-service portal over the seeded orders 901-903, their IDT/EPICORE shipments and stored labels.</summary>
    [Collection("server")]
    public class ShipmentTests
    {
        private readonly ServerFixture server;

        public ShipmentTests(ServerFixture server)
        {
            this.server = server;
        }

        /// <summary>
        /// The call blocks on .Result. A null subscriberProductId leaves the header off entirely
        /// rather than sending an empty value, and the inspection test relies on that.
        /// </summary>
        private HttpResponseMessage Post(string path, object body, string subscriberProductId = null)
        {
            var request = ServerFixture.Signed(HttpMethod.Post, path, JsonConvert.SerializeObject(body));
            if (subscriberProductId != null) request.Headers.Add("SubscriberProductID", subscriberProductId);
            return server.Gateway.SendAsync(request).Result;
        }

        /// <summary>
        /// Parses whatever body comes back, success or error, so callers read error fields such as
        /// message from the same token.
        /// </summary>
        private JToken Json(string path, object body, string subscriberProductId = null) => JToken.Parse(Post(path, body, subscriberProductId).Content.ReadAsStringAsync().Result);

        /// <summary>Asserts a PDF attachment of that name and gives its bytes.</summary>
        private byte[] Pdf(HttpResponseMessage response, string fileName)
        {
            Assert.Equal(HttpStatusCode.OK, response.StatusCode);
            Assert.Equal(fileName, response.Content.Headers.ContentDisposition.FileName);
            byte[] bytes = response.Content.ReadAsByteArrayAsync().Result;
            // Only the %PDF signature in the first four bytes is checked. A body shorter than four
            // bytes makes GetString throw here instead of failing the assertion.
            Assert.Equal("%PDF", System.Text.Encoding.ASCII.GetString(bytes, 0, 4));
            return bytes;
        }

        /// <summary>
        /// Walks up from the test binaries' folder until it finds a directory holding start.sh,
        /// then reads the file under stubs/labels there. If no ancestor has start.sh,
        /// Path.GetDirectoryName eventually returns null and Path.Combine throws.
        /// </summary>
        private static byte[] SeededLabel(string path)
        {
            string root = System.AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "start.sh"))) root = Path.GetDirectoryName(root);
            return File.ReadAllBytes(Path.Combine(root, "stubs", "labels", path));
        }

        [Fact]
        public void AusPostShipmentIsBookedAndLabelled()
        {
            // IsSuccess is paired with the label path relative to the SFTP root. That file must
            // then exist under the run folder's sftp directory.
            var upload = Json("gateway/CreateShipmentAusPost", new { OrderId = 902, OrderDetailId = 9022, OrderNo = "JS-1902", LogisticChoiceKey = "AusPost" });
            Assert.Equal("True:Labels/9022.pdf", upload["IsSuccess"] + ":" + upload["FileName"]);
            Assert.True(File.Exists(Path.Combine(server.RunFolder, "sftp", "Labels", "9022.pdf")));
            // One order detail can have several shipments, so the AusPost shipment is picked by
            // its logistic choice. Single fails if there are none or more than one.
            var stored = server.PostJson("gateway/Shipment/GetShipmentDetails", new { OrderDetailId = 9022 }).Single(s => (string)s["LogisticChoiceKey"] == "AusPost");
            // The tracking number is checked only for its shape: CP, then nine digits, then AU.
            Assert.Matches("^CP\\d{9}AU$", (string)stored["TrackingNoReference"]);
            Assert.Equal("%PDF", server.Gateway.GetStringAsync((string)stored["LabelUrl"]).Result.Substring(0, 4));
            // Looking up the new tracking number must lead back to order detail 9022 in Labelled
            // status.
            var tracking = Json("gateway/GetShipmentTrackingDetails", new { TrackingNo = (string)stored["TrackingNoReference"] }).Single();
            Assert.Equal("9022:Labelled", tracking["OrderDetailId"] + ":" + tracking["Status"]);
        }

        [Fact]
        public void CarrierRefusalAnswersItsFirstErrorForTheOrderDetail()
        {
            // The carrier's refusal surfaces as the message, RequestApiUrl and OrderDetailId
            // fields of one object. GetShipmentDetails then finds nothing stored for 99999.
            var error = Json("gateway/CreateShipmentAusPost", new { OrderId = 1, OrderDetailId = 99999, LogisticChoiceKey = "AusPost" });
            Assert.Equal("from is required:shipments:99999", error["message"] + ":" + error["RequestApiUrl"] + ":" + error["OrderDetailId"]);
            Assert.Empty(server.PostJson("gateway/Shipment/GetShipmentDetails", new { OrderDetailId = 99999 }));
        }

        [Fact]
        public void ShipmentsAreLookedUpByOrderDetailAndTrackingNumber()
        {
            Assert.Equal(new[] { "CN2021:Delivered" }, Json("gateway/GetShipmentTrackingDetails", new { OrderDetailId = 9021 }).Select(t => t["TrackingNo"] + ":" + t["Status"]));
            var epicore = server.PostJson("gateway/Shipment/GetShipmentDetails", new { ShipmentDetailId = 9031 }).Single();
            Assert.EndsWith("/epicore/docket/109031", (string)epicore["docketImage"]);
            // This suburb and postcode pair must be answered with IsValid false.
            Assert.False((bool)Json("gateway/ValidateSuburbAddress", new { Suburb = "Sydney", PostCode = "2000" })["IsValid"]);
        }

        [Fact]
        public void CourierLabelsComeFromTheCarriersForTheirLogisticChoiceOnly()
        {
            // Labels are served only for the matching carrier. Order 902 gets its IDT label as
            // 1902.pdf, but the same order under AusPost is a 400. Likewise, EPICORE serves 9031's
            // label as 109031.pdf but refuses 9011.
            Pdf(Post("gateway/GetShipmentLabel", new { OrderId = 902, OrderNo = "JS-1902", LogisticChoiceKey = "IDT" }), "1902.pdf");
            Assert.Equal(HttpStatusCode.BadRequest, Post("gateway/GetShipmentLabel", new { OrderId = 902, OrderNo = "JS-1902", LogisticChoiceKey = "AusPost" }).StatusCode);
            Pdf(Post("gateway/GetIdentityTypeLabel", new { OrderDetailId = "9031", LogisticChoiceKey = "EPICORE" }), "109031.pdf");
            Assert.Equal(HttpStatusCode.BadRequest, Post("gateway/GetIdentityTypeLabel", new { OrderDetailId = "9011", LogisticChoiceKey = "EPICORE" }).StatusCode);
        }

        [Fact]
        public void ShipmentDocumentsArePdfsOfTheOrderDetailsShipments()
        {
            // An order detail without shipments, such as 12345, is a 400. GetPrintingDocumentPDF
            // takes an array of order details and still answers one file under the same name.
            Pdf(Post("gateway/DownloadShipmentDocument", new { OrderDetailId = 9021 }), "ShipmentDocumentPDF.pdf");
            Assert.Equal(HttpStatusCode.BadRequest, Post("gateway/DownloadShipmentDocument", new { OrderDetailId = 12345 }).StatusCode);
            Pdf(Post("gateway/GetPrintingDocumentPDF", new[] { new { OrderDetailId = 9021 }, new { OrderDetailId = 9022 } }), "ShipmentDocumentPDF.pdf");
        }

        [Fact]
        public void StoredLabelsAreReadFromTheLabelFolderOrDownloadedByFtp()
        {
            // FTP server 1 is this machine's label folder; the IDmax label of server 2 comes by FTP under the shopper's order name
            Assert.Equal(SeededLabel("ftp/10000901.pdf"), Pdf(Post("gateway/GetShipmentDocumentDetails", new { OrderDetailId = 9011, ShopperTrackNo = "SH-9011" }), "000901.pdf"));
            // Order detail 9021's stored label is served under two names: Order-SH-9021.pdf when
            // asked by the shopper's tracking number, and CN2021.pdf when asked by the shipment's
            // tracking number.
            Assert.Equal(SeededLabel("ftp/IDT_CN2021.pdf"), Pdf(Post("gateway/GetShipmentDocumentDetails", new { OrderDetailId = 9021, ShopperTrackNo = "SH-9021" }), "Order-SH-9021.pdf"));
            Assert.Equal(SeededLabel("ftp/IDT_CN2021.pdf"), Pdf(Post("gateway/GetShipmentDownloadedDocument", new { OrderDetailId = 9021, ShipmentTrackNo = "CN2021" }), "CN2021.pdf"));
            // DHL9031's label comes from the local seed folder rather than the ftp one.
            Assert.Equal(SeededLabel("local/IDT_DHL9031.pdf"), Pdf(Post("gateway/GetShipmentDownloadedDocument", new { OrderDetailId = 9031, ShipmentTrackNo = "DHL9031" }), "DHL9031.pdf"));
        }

        [Fact]
        public void MissingStoredLabelsAndUnknownDocumentsAreRefused()
        {
            // Three refusals pin three status codes: 404 for 9032, 500 for CN2022 on 9022, and 400
            // when CN2021 is asked for under 9011, which is not its order detail.
            Assert.Equal(HttpStatusCode.NotFound, Post("gateway/GetShipmentDocumentDetails", new { OrderDetailId = 9032, ShipmentTrackNo = "DHL9032" }).StatusCode);
            Assert.Equal(HttpStatusCode.InternalServerError, Post("gateway/GetShipmentDownloadedDocument", new { OrderDetailId = 9022, ShipmentTrackNo = "CN2022" }).StatusCode);
            Assert.Equal(HttpStatusCode.BadRequest, Post("gateway/GetShipmentDownloadedDocument", new { OrderDetailId = 9011, ShipmentTrackNo = "CN2021" }).StatusCode);
        }

        [Fact]
        public void DocumentStatusAndReturnBatchesAreUpdated()
        {
            // The batch mixes one item identified by shopper tracking number with one identified
            // by shipment tracking number plus an explicit status. A batch holding only the
            // unmatched pair SH-0000 is a 404.
            Assert.Equal(HttpStatusCode.OK, Post("gateway/UpdateShipmentDocumentStatus", new object[] {
                new { OrderDetailId = 9011, ShopperTrackNo = "SH-9011" }, new { OrderDetailId = 9031, ShipmentTrackNo = "DHL9031", DocumentStatus = "Downloaded" } }).StatusCode);
            Assert.Equal(HttpStatusCode.NotFound, Post("gateway/UpdateShipmentDocumentStatus", new[] { new { OrderDetailId = 9011, ShopperTrackNo = "SH-0000" } }).StatusCode);

            // Order detail 9012's batch must include a Received entry, while 9033 has no return
            // batch and is a 404.
            var batch = Post("gateway/GetReturnShipmentBatchOrderDetail", new { OrderDetailId = 9012 });
            Assert.Equal(HttpStatusCode.OK, batch.StatusCode);
            Assert.Contains("9012:Received", JToken.Parse(batch.Content.ReadAsStringAsync().Result).Select(d => d["OrderDetailId"] + ":" + d["Status"]));
            Assert.Equal(HttpStatusCode.NotFound, Post("gateway/GetReturnShipmentBatchOrderDetail", new { OrderDetailId = 9033 }).StatusCode);
        }

        [Fact]
        public void PortalShowsOrderDetailsAndTheirStatusHistory()
        {
            // Both details of order 902 come back in this order, each carrying the customer's
            // first name.
            Assert.Equal(new[] { "9021:Ben", "9022:Ben" }, Json("gateway/SSP/GetOrderDetail", new { OrderID = 902 }).Select(d => d["OrderDetailID"] + ":" + d["FirstName"]));
            // The sequence comparison pins the order of the history entries as well as their
            // statuses.
            Assert.Equal(new[] { "Quoted", "Received", "Accepted" }, Json("gateway/GetOrderDetailStatusHistory", new { OrderDetailID = 9011 }).Select(s => (string)s["Status"]));
            // These two portal calls answer bare JSON strings rather than objects, so the token is
            // cast straight to string.
            Assert.Equal("###Location Not FOund ### RM NAGAR", (string)server.PostJson("gateway/SSP/OrderHistoryDetail", new { OrderDetailID = 9011 }));
            Assert.StartsWith("###OrderDetailStatus", (string)server.PostJson("gateway/SSP/OrderDetailStatus", new { OrderDetailID = 9011 }));
        }

        [Fact]
        public void InspectionsAndFaultImagesAnswerWithAnyOrNoSubscriberProductHeader()
        {
            // The header is tried with a value, absent and with an unknown product, and every
            // answer must be identical.
            foreach (var product in new[] { "1", null, "40000" })
            {
                Assert.Equal(new[] { "C", "B" }, Json("gateway/GetInspectionHistoryDetails", new { OrderDetailID = 9011 }, product).Select(i => (string)i["Grade"]));
                // Page 2 of size 2 over three images holds only the third image. Count therefore
                // reports the total of 3 while list has a single entry.
                var page = Json("gateway/GetWarehouseUploadedImages", new { OrderDetailID = 9011, PageNumber = 2, PageSize = 2 }, product);
                Assert.Equal("3:9011-side.jpg", page["Count"] + ":" + Path.GetFileName((string)page["list"].Single()["ImageURL"]));
            }
        }

        [Fact]
        public void ReturnKitRequestIsKeptAndShowsInTheStatusHistory()
        {
            // The saved request must appear as the last history entry, with remarks built from
            // Address1 and PostCode.
            var saved = Json("gateway/SSP/UpdateReturnKitRequestInformation", new { OrderDetailID = 9032, Address1 = "9 Third Lane", City = "Brisbane", StateCode = "QLD", PostCode = "4000" });
            Assert.True((bool)saved["IsSuccess"]);
            Assert.Equal("Return kit requested:To 9 Third Lane, 4000", Json("gateway/GetOrderDetailStatusHistory", new { OrderDetailID = 9032 }).Select(s => s["Status"] + ":" + s["Remarks"]).Last());
            // An unknown order detail is answered with a message rather than an error status. A
            // request missing PostCode is refused with IsSuccess false.
            Assert.Equal("Order detail not found", (string)Json("gateway/SSP/UpdateReturnKitRequestInformation", new { OrderDetailID = 9099, Address1 = "x", PostCode = "1" })["Message"]);
            Assert.False((bool)Json("gateway/SSP/UpdateReturnKitRequestInformation", new { OrderDetailID = 9032, Address1 = "9 Third Lane" })["IsSuccess"]);
        }
    }
}
