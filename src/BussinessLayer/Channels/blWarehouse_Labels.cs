using System;
using System.Linq;
using System.Net;
using System.Net.Http.Headers;
using Newtonsoft.Json.Linq;
using CelleDe_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The warehouse's labels: PDFs made from HTML, the latest of each device kept in table WarehouseLabel.</summary>
    public partial class blCellDe_Shipment
    {
        /// <summary>Makes a label PDF with a title and rows of name and value, keeps it as the device's latest label, and gives it in Base64.</summary>
        internal static string SaveLabel(int OrderDetailID, string FMIPMessage, string title, JObject rows)
        {
            string html = "<html><body style=\"font-family:sans-serif\"><h2>" + WebUtility.HtmlEncode(title) + "</h2><table>"
                + string.Concat(rows.Properties().Select(p => "<tr><td>" + WebUtility.HtmlEncode(p.Name) + "</td><td><b>" + WebUtility.HtmlEncode((string)p.Value) + "</b></td></tr>"))
                + "</table></body></html>";
            byte[] pdf = HtmlToPdf.FromHtml(html);
            Db.Execute("INSERT OR REPLACE INTO WarehouseLabel (OrderDetailID, FMIPMessage, Label) VALUES (@OrderDetailID, @FMIPMessage, @Label)",
                new { OrderDetailID, FMIPMessage, Label = pdf });
            return Convert.ToBase64String(pdf);
        }

        /// <summary>The box label of an inspected device {OrderDetailID}: its box, grade and model; null when the device is not boxed.</summary>
        public string GetPrintLabel(SelsaNor_ModelLayer.OrderDetails obj, HttpRequestHeaders headers)
        {
            var row = Db.QueryArray(@"SELECT d.OrderDetailID, d.IMEI, m.DeviceModelFullName AS DeviceModel, i.Grade, b.BoxName FROM OrderDetail d
                JOIN Inspection i ON i.OrderDetailID = d.OrderDetailID JOIN BoxDevice bd ON bd.OrderDetailID = d.OrderDetailID JOIN Box b ON b.BoxID = bd.BoxID
                LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID WHERE d.OrderDetailID = @OrderDetailID", new { obj.OrderDetailID }).FirstOrDefault() as JObject;
            return row == null ? null : SaveLabel(obj.OrderDetailID, null, "Box " + row["BoxName"], row);
        }
    }

    public partial class blCellDe_Common
    {
        /// <summary>The latest label of a device with its box and grade; null when it has none.</summary>
        public GetLabelResponseModel CreateBPACLabel(int OrderDetailID)
        {
            var label = Db.QueryArray(@"SELECT l.OrderDetailID, d.IMEI, m.DeviceModelFullName AS DeviceModel, i.Grade, b.BoxName, l.FMIPMessage, l.CreatedDateUTC, l.Label AS PDFImage
                FROM WarehouseLabel l JOIN OrderDetail d ON d.OrderDetailID = l.OrderDetailID LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID
                LEFT JOIN Inspection i ON i.OrderDetailID = l.OrderDetailID LEFT JOIN BoxDevice bd ON bd.OrderDetailID = l.OrderDetailID LEFT JOIN Box b ON b.BoxID = bd.BoxID
                WHERE l.OrderDetailID = @OrderDetailID", new { OrderDetailID }).FirstOrDefault();
            if (label == null) return null;
            label["PDFImage"] = (string)label["PDFImage"];
            return label.ToObject<GetLabelResponseModel>();
        }
    }

    public partial class blSelsaNor_Online
    {
        /// <summary>Makes the warehouse label of a device that is FMIP locked, lost/stolen or of zero value, with its message, and keeps it as the device's latest label (under the device's own order detail, whatever the request's).</summary>
        public bool SaveWarehouseLabelPDF(SelsaNor_ModelLayer.OrderDetails obj, int OrderDetailID)
        {
            blCellDe_Shipment.SaveLabel(obj.OrderDetailID, obj.FMIPMessage, obj.FMIPMessage, new JObject
            {
                ["Order"] = obj.OrderID.ToString(), ["Order detail"] = obj.OrderDetailID.ToString(), ["IMEI"] = obj.IMEI, ["Device"] = obj.DeviceModel
            });
            return true;
        }
    }

    public partial class blSelsaNor_Shipment
    {
        /// <summary>The device's latest label in Base64; null when it has none.</summary>
        public string GetPrintLabel(SelsaNor_ModelLayer.OrderDetails obj, HttpRequestHeaders headers)
        {
            var label = Db.QueryArray("SELECT Label FROM WarehouseLabel WHERE OrderDetailID = @OrderDetailID", new { obj.OrderDetailID }).FirstOrDefault();
            return label == null ? null : (string)label["Label"];
        }
    }
}
