using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Net;
using Newtonsoft.Json;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The data of the shipment documents.</summary>
    public class blSelsaNor_PDFDocument
    {
        /// <summary>One row a stored shipment of the list (by tracking number): the carrier's data, the sender, the receiving warehouse and the device.</summary>
        public DataSet GetShipmentPrintData(List<ShipmentDetails> shipments)
        {
            var table = new DataTable("Shipment");
            foreach (var s in shipments)
                table.Merge(JsonConvert.DeserializeObject<DataTable>(Db.QueryJson(@"SELECT s.TrackingNoReference, s.ShipmentId, s.LogisticChoiceKey, s.HandlingInstructions, s.ProductKey,
                    d.OrderDetailID, d.IMEI, m.DeviceModelFullName, c.FirstName || ' ' || c.LastName AS CustomerName, c.Address1, c.City, c.StateCode, c.PostCode,
                    w.Warehouse, w.Address1 AS WarehouseAddress, w.City AS WarehouseCity, w.StateCode AS WarehouseStateCode, w.PostCode AS WarehousePostCode
                    FROM Shipment s JOIN OrderDetail d ON d.OrderDetailID = s.OrderDetailID JOIN Orders o ON o.OrderID = d.OrderID
                    JOIN Customer c ON c.CustomerID = o.CustomerID LEFT JOIN PartnerWarehouse w ON w.EnterprisePartnerID = o.EnterprisePartnerID
                    LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID WHERE s.TrackingNoReference = @TrackingNoReference", new { s.TrackingNoReference })));
            var set = new DataSet();
            set.Tables.Add(table);
            return set;
        }
    }

    public partial class blSelsaNor_Online
    {
        /// <summary>Writes the order detail's label, addressed to the warehouse, as {orderDetailId}.pdf in the folder.</summary>
        public bool SaveLabelPDF(OnlineCustomerRequestModal obj, int orderDetailId, WarehouseDetail warehouse, string ftpFolder)
        {
            HtmlToPdf.ToFile("<h1>" + orderDetailId + "</h1><p>" + WebUtility.HtmlEncode(string.Join(", ", warehouse.Warehouse, warehouse.Address1, warehouse.City, warehouse.StateCode, warehouse.PostCode)) + "</p>",
                Path.Combine(ftpFolder, orderDetailId + ".pdf"));
            return true;
        }
    }
}
