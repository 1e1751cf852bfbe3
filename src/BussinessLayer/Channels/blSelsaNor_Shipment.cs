/*
 * Books and records carrier shipments for order details, then answers questions about them.
 * GetShipmentDetailsForApi fills a request, PostShipment sends it to the AusPost-style service,
 * and AddShipmentDetails and UpdateShipmentLabelDetails store what comes back. Shipments is the
 * shared reader: it turns stored relative docket paths into full addresses for the lookups. Labels
 * are built as PDFs and kept on SFTP, FTP or the local label folder. Printing, status and
 * return-batch methods work on the ShipmentDocument and ReturnShipmentBatchDetail tables.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using FluentFTP;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;
using SelsaNor_ModelLayer.ShipmentManager;

namespace BussinessLayer.Channels
{
    /// <summary>
    /// Shipments of order details: booked at the AusPost-style carrier (AusPostServiceUrl), or with IDT and EPICORE, whose
    /// docket addresses are kept relative to IDTServiceUrl and EPICOREServiceUrl; their labels, documents and return batches.
    /// </summary>
    public partial class blSelsaNor_Shipment
    {
        /// <summary>
        /// One client is shared by every instance and every call, so requests reuse it instead of
        /// opening new clients.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();
        /// <summary>
        /// These stay 0 when the parameterless constructor is used; only the second constructor
        /// sets them.
        /// </summary>
        public int EnterprisePartnerID { get; set; }
        public int CacheManagerID { get; set; }

        public blSelsaNor_Shipment() { }

        public blSelsaNor_Shipment(int EnterprisePartnerID, int CacheManagerID)
        {
            this.EnterprisePartnerID = EnterprisePartnerID;
            this.CacheManagerID = CacheManagerID;
        }

        /// <summary>
        /// The aliases match the ShipmentDetails property names that ToObject fills. Shipments also
        /// reads "docketImage" and "LogisticChoiceKey" by these names, so renaming either breaks
        /// the docket address step.
        /// </summary>
        private const string ShipmentRows = @"SELECT ShipmentDetailId, OrderDetailID AS OrderDetailId, LogisticChoiceKey, ShipmentReference, ShipmentId, TrackingNoReference,
            DocketImage AS docketImage, HandlingInstructions AS handlingInstructions,
            ProductKey AS productKey, LabelUrl FROM Shipment";

        /// <summary>
        /// The where text is placed into the SQL as is; callers give fixed conditions and pass
        /// their values through args.
        /// </summary>
        private static List<ShipmentDetails> Shipments(string where, object args)
        {
            var rows = Db.QueryArray(ShipmentRows + " WHERE " + where + " ORDER BY ShipmentDetailId", args);
            // A row with key "IDT" gets the IDTServiceUrl setting in front of its stored path. If
            // the setting is absent, adding null leaves the relative path unchanged. Rows with no
            // docket stay null.
            foreach (JObject row in rows)
                if (row["docketImage"].Type != JTokenType.Null)
                    row["docketImage"] = ConfigurationManager.AppSettings[(string)row["LogisticChoiceKey"] + "ServiceUrl"] + (string)row["docketImage"];
            // Rows come back in ShipmentDetailId order, so FirstOrDefault in the callers gives the
            // earliest stored shipment.
            return rows.ToObject<List<ShipmentDetails>>();
        }

        /// <summary>Fills the carrier's shipments request for the order detail: from the customer to the partner's warehouse, the device as its item.</summary>
        public void GetShipmentDetailsForApi(CreateShipmentOrder obj, CreateShipmentsModel shipments, CreateLabelModel labels)
        {
            // The LEFT JOINs keep the row when the partner has no warehouse or the model is
            // unknown. Row is null only for an unknown order detail.
            var row = Db.QueryArray(@"SELECT c.FirstName || ' ' || c.LastName AS Name, c.Address1, c.Address2, c.City, c.StateCode, c.PostCode,
                w.Warehouse, w.Address1 AS WAddress1, w.City AS WCity, w.StateCode AS WStateCode, w.PostCode AS WPostCode, m.DeviceModelFullName
                FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID JOIN Customer c ON c.CustomerID = o.CustomerID
                LEFT JOIN PartnerWarehouse w ON w.EnterprisePartnerID = o.EnterprisePartnerID LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID
                WHERE d.OrderDetailID = @OrderDetailId", new { obj.OrderDetailId }).FirstOrDefault();
            // The reference is the order detail id as text; AddShipmentDetails converts it back to
            // the OrderDetailID it stores.
            var item = new ShipmentItem { shipment_reference = obj.OrderDetailId.ToString() };
            // An unknown order detail still adds an item, carrying only its reference and no
            // addresses or articles.
            if (row != null)
            {
                // Null address lines are dropped, so a customer without Address2 gets a single
                // line.
                item.from = new ShipmentAddress { name = (string)row["Name"], lines = new[] { (string)row["Address1"], (string)row["Address2"] }.Where(l => l != null).ToList(), suburb = (string)row["City"], state = (string)row["StateCode"], postcode = (string)row["PostCode"] };
                // With no warehouse row, to stays unset and the custom label later prints an empty
                // name.
                if (row["Warehouse"].Type != JTokenType.Null)
                    item.to = new ShipmentAddress { name = (string)row["Warehouse"], lines = new List<string> { (string)row["WAddress1"] }, suburb = (string)row["WCity"], state = (string)row["WStateCode"], postcode = (string)row["WPostCode"] };
                item.items.Add(new ShipmentArticle { item_reference = obj.OrderDetailId.ToString(), product_id = "3D85", item_description = (string)row["DeviceModelFullName"], weight = 0.5m });
            }
            // The item goes onto the caller's list and labels is not touched, so calling once per
            // order detail builds one multi-shipment request.
            shipments.shipments.Add(item);
        }

        /// <summary>Posts the request to the carrier's path (shipments, labels) and gives its answer as it came, errors included.</summary>
        public string PostShipment(string apiPath, object model)
        {
            var content = new StringContent(JsonConvert.SerializeObject(model), Encoding.UTF8, "application/json");
            // The status code is not checked, so an error body is returned just like a success
            // body. .Result blocks the calling thread until the reply arrives.
            using (var response = client.PostAsync(ConfigurationManager.AppSettings["AusPostServiceUrl"] + apiPath, content).Result)
                return response.Content.ReadAsStringAsync().Result;
        }

        public void LogError(ErrorItem error)
        {
            // The ErrorItem supplies the parameters by property name.
            Db.Execute("INSERT INTO ShipmentError (OrderDetailID, RequestApiUrl, Code, Message) VALUES (@OrderDetailId, @RequestApiUrl, @code, @message)", error);
        }

        /// <summary>Stores each item of the booked shipments; gives the id of the first.</summary>
        public int AddShipmentDetails(CreateShipmentsModel obj)
        {
            // With no items the loop never runs and 0 is returned.
            long first = 0;
            foreach (var s in obj.shipments)
                foreach (var i in s.items)
                {
                    // Each item becomes its own Shipment row. The shipment reference must be the
                    // order detail id in digits, as GetShipmentDetailsForApi sets it. The tracking
                    // number is null when an item has no tracking details.
                    long id = Db.Insert(@"INSERT INTO Shipment (OrderDetailID, LogisticChoiceKey, ShipmentReference, ShipmentId, TrackingNoReference, HandlingInstructions, ProductKey)
                        VALUES (@OrderDetailID, 'AusPost', @ShipmentReference, @ShipmentId, @TrackingNo, @Description, @ProductKey)",
                        new { OrderDetailID = Convert.ToInt32(s.shipment_reference), ShipmentReference = s.shipment_reference, ShipmentId = s.shipment_id, TrackingNo = i.tracking_details?.article_id, Description = i.item_description, ProductKey = i.product_id });
                    // For items stored as ids 7, 8 and 9, first stays 7.
                    if (first == 0) first = id;
                }
            return (int)first;
        }

        /// <summary>Keeps the label's request id and address on the shipment of the stored item.</summary>
        public void UpdateShipmentLabelDetails(CreateLabelModel obj)
        {
            // Only the first label is used, so the list needs at least one entry.
            var label = obj.labels[0];
            // Every row sharing the ShipmentId of the given detail row is updated. All items of
            // one booked shipment get the same label.
            Db.Execute(@"UPDATE Shipment SET LabelRequestId = @request_id, LabelUrl = @url, Status = 'Labelled'
                WHERE ShipmentId = (SELECT ShipmentId FROM Shipment WHERE ShipmentDetailId = @ShipmentDetailId)", label);
        }

        /// <summary>Uploads the label PDF (Base64) to the SFTP server as {ftpOrderLabelFolder}{reference}.pdf.</summary>
        public async Task<ShipmentResponseModel> UploadtoSftp(string base64Label, string reference, string requestId)
        {
            // The folder setting is joined without a separator, so it must end with one.
            string file = ConfigurationManager.AppSettings["ftpOrderLabelFolder"] + reference + ".pdf";
            // The upload runs on a worker thread. A bad Base64 string throws FormatException,
            // which surfaces at the await.
            await Task.Run(() => BusinessLayer.Utility.Sftp.Upload(file, Convert.FromBase64String(base64Label)));
            return new ShipmentResponseModel { IsSuccess = true, Message = "Label uploaded", ShipmentReference = reference, RequestId = requestId, FileName = file };
        }

        public string GetTrackingDetails(TrackingModel obj)
        {
            // A row matches on either the order detail or the tracking number, so one request can
            // return rows from both.
            return Db.QueryJson(@"SELECT OrderDetailID AS OrderDetailId, LogisticChoiceKey, TrackingNoReference AS TrackingNo, ShipmentId, Status, CreatedDateUTC
                FROM Shipment WHERE OrderDetailID = @OrderDetailId OR TrackingNoReference = @TrackingNo ORDER BY ShipmentDetailId", obj);
        }

        /// <summary>The shipments of the document's order detail; null when it has none.</summary>
        public List<ShipmentDetails> GetTrackingDetails(DocumentShipmentModel obj)
        {
            var list = Shipments("OrderDetailID = @OrderDetailId", new { obj.OrderDetailId });
            // Callers must check for null, not for an empty list.
            return list.Count == 0 ? null : list;
        }

        public string GetShipmentDetails(ShipmentDetails obj)
        {
            // Passing only one of the two ids still works, since a row needs to match just one
            // condition.
            return JsonConvert.SerializeObject(Shipments("OrderDetailID = @OrderDetailId OR ShipmentDetailId = @ShipmentDetailId", new { obj.OrderDetailId, obj.ShipmentDetailId }));
        }

        public Task SaveLogisticRequestResponse(string json, string verb, string direction, string api, int OrderDetailId)
        {
            Db.Execute("INSERT INTO LogisticRequestResponse (OrderDetailID, Verb, Direction, Api, Body) VALUES (@OrderDetailId, @verb, @direction, @api, @json)",
                new { OrderDetailId, verb, direction, api, json });
            // The insert has already finished, so the returned task is complete.
            return Task.CompletedTask;
        }

        /// <summary>The order's own label (prefix + shipment reference as its barcode) for the first shipment, as Base64 PDF.</summary>
        public string CreateCustomLabelForAustralianPost(CreateShipmentsModel obj, int OrderDetailId, string prefix)
        {
            // Only the first shipment is labelled. A null prefix or name concatenates as empty
            // text.
            var s = obj.shipments[0];
            return Convert.ToBase64String(HtmlToPdf.FromHtml("<h1>" + prefix + s.shipment_reference + "</h1><p>" + s.to?.name + "</p><p>Order detail " + OrderDetailId + "</p>"));
        }

        public string CreateCustomLabelForDHLPost(CreateShipmentOrder obj, int OrderDetailId)
        {
            return Convert.ToBase64String(HtmlToPdf.FromHtml("<h1>DHL " + obj.OrderNo + "</h1><p>Order detail " + OrderDetailId + "</p>"));
        }

        /// <summary>Files the return kit's label as the order detail's shipment document, on the local label folder.</summary>
        public void UpdateShipmentDocument(CreateShipmentOrder obj, string base64Label)
        {
            // The file is named {OrderDetailId}.pdf, and a second call for the same detail
            // overwrites it.
            File.WriteAllBytes(Path.Combine(Common.Utility.FolderLocation, obj.OrderDetailId + ".pdf"), Convert.FromBase64String(base64Label));
            // ShipmentNo is set to the order detail id as well.
            Db.Execute("INSERT INTO ShipmentDocument (OrderDetailID, ShipmentNo, LogisticChoice) VALUES (@OrderDetailId, @OrderDetailId, @LogisticChoiceKey)", obj);
        }

        /// <summary>The first IDT shipment of the order.</summary>
        public ShipmentDetails GetShipmentDetailsByOrderId(int OrderId)
        {
            return Shipments("LogisticChoiceKey = 'IDT' AND OrderDetailID IN (SELECT OrderDetailID FROM OrderDetail WHERE OrderID = @OrderId)", new { OrderId }).FirstOrDefault();
        }

        /// <summary>The EPICORE identity shipment booked under the order number (shipment prefix + order detail id).</summary>
        public IdentityModel GetIdentityTypeDetailsByOrderId(int OrderId)
        {
            // ShipmentReference is stored as text, so the id is compared as its digit string and
            // must match exactly.
            var s = Shipments("LogisticChoiceKey = 'EPICORE' AND ShipmentReference = @OrderId", new { OrderId = OrderId.ToString() }).FirstOrDefault();
            return s == null ? null : new IdentityModel { orderNo = s.ShipmentReference, docketImage = s.docketImage };
        }

        public ShipmentDocInfo GetShipmentDocumentDetails(int OrderDetailId, string ShopperTrackNo, string ShipmentTrackNo)
        {
            return Db.Query<ShipmentDocInfo>(@"SELECT ShipmentNo, LogisticChoice, FTPId FROM ShipmentDocument
                WHERE OrderDetailID = @OrderDetailId AND (ShopperTrackNo = @ShopperTrackNo OR ShipmentTrackNo = @ShipmentTrackNo)",
                new { OrderDetailId, ShopperTrackNo, ShipmentTrackNo }).FirstOrDefault();
        }

        /// <summary>Downloads a stored label from the label FTP server (FtpHost, FtpPort, FtpUser, FtpPassword); path is under Utility.FTPUrl.</summary>
        public byte[] GetFTPAttachment(string path, int OrderDetailId)
        {
            var settings = ConfigurationManager.AppSettings;
            // For path = FTPUrl + "labels\12.pdf", remote becomes "/labels/12.pdf". The path must
            // start with FTPUrl, or the cut lands in the wrong place.
            string remote = "/" + path.Substring(Common.Utility.FTPUrl.Length).Replace('\\', '/');
            // Disposing the client at the end of the using block closes the connection, even when
            // the throw below runs.
            using (var ftp = new FtpClient(settings["FtpHost"], settings["FtpUser"], settings["FtpPassword"], int.Parse(settings["FtpPort"])))
            {
                ftp.Connect();
                // DownloadBytes returns false instead of throwing when the file cannot be read, so
                // it is turned into an exception here.
                if (!ftp.DownloadBytes(out byte[] bytes, remote))
                    throw new FileNotFoundException("No label " + remote + " on the FTP server for order detail " + OrderDetailId);
                return bytes;
            }
        }

        /// <summary>The shipments of the document's order detail to print: ShipmentReferenceNo, HandlingInstruction, ProductKey.</summary>
        public ISPResult GetPrintingDocumentPDF(DocumentShipmentModel obj)
        {
            // The aliases give the column names the printing code expects.
            string rows = Db.QueryJson(@"SELECT TrackingNoReference AS ShipmentReferenceNo, HandlingInstructions AS HandlingInstruction, ProductKey
                FROM Shipment WHERE OrderDetailID = @OrderDetailId ORDER BY ShipmentDetailId", new { obj.OrderDetailId });
            // Deserializing can yield null, so result is always a table, empty when nothing
            // matched.
            return new ISPResult { result = JsonConvert.DeserializeObject<DataTable>(rows) ?? new DataTable() };
        }

        /// <summary>Sets the status (default Printed) of each document named; gives how many were found.</summary>
        public int UpdateShipmentDocumentStatus(List<DocumentShipmentModel> list)
        {
            // The count is rows updated, not list entries: three entries matching 1, 0 and 2 rows
            // give 3. A null list gives 0.
            return (list ?? new List<DocumentShipmentModel>()).Sum(d => Db.Execute(@"UPDATE ShipmentDocument SET DocumentStatus = COALESCE(@DocumentStatus, 'Printed'), StatusDateUTC = CURRENT_TIMESTAMP
                WHERE OrderDetailID = @OrderDetailId AND (ShopperTrackNo = @ShopperTrackNo OR ShipmentTrackNo = @ShipmentTrackNo)", d));
        }

        /// <summary>Marks the order detail received in its return shipment batch; gives that batch's order details.</summary>
        public List<ReturnShipmentBatchModel> UpdateReturnShipmentBatchOrderDetailByOrderId(DocumentShipmentModel obj)
        {
            // The update runs first so the rows read next already show Received. A detail that
            // appears in several batches is marked in each.
            Db.Execute("UPDATE ReturnShipmentBatchDetail SET Status = 'Received', ReceivedDateUTC = CURRENT_TIMESTAMP WHERE OrderDetailID = @OrderDetailId", new { obj.OrderDetailId });
            // Returns every row of each batch holding the order detail, and an empty list when it
            // belongs to no batch.
            return Db.Query<ReturnShipmentBatchModel>(@"SELECT ReturnShipmentBatchID, OrderDetailID AS OrderDetailId, ShipmentTrackNo, Status, ReceivedDateUTC FROM ReturnShipmentBatchDetail
                WHERE ReturnShipmentBatchID IN (SELECT ReturnShipmentBatchID FROM ReturnShipmentBatchDetail WHERE OrderDetailID = @OrderDetailId) ORDER BY OrderDetailID", new { obj.OrderDetailId });
        }
    }
}
