using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using SelsaNor_ModelLayer;
using ZXing;
using ZXing.Common;

namespace ValviZa.Controllers
{
    /// <summary>The shipment documents: an HTML page a shipment from templates/outboundship.html, with a barcode, as PDF.</summary>
    public partial class ShipmentController
    {
        /// <summary>Digits that put before an order detail id make its identity order number, and put before a shipment number its label file's name.</summary>
        private const string ShipmentPrefix = "10";
        private const string IdtLabelPrefix = "IDT_";

        private string BindShipmentLabelHeaderHTML()
        {
            return "<h2 style=\"font-family:sans-serif\">Outbound shipment document</h2><p style=\"font-family:sans-serif\">Printed " + DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm") + " UTC</p>";
        }

        /// <summary>The template once a row of the data set's first table, each {Column} replaced by the row's value.</summary>
        private StringBuilder BindShipmentBodyHTML(DataSet data, string template)
        {
            var html = new StringBuilder();
            foreach (DataRow row in data.Tables[0].Rows)
            {
                string page = template;
                foreach (DataColumn column in row.Table.Columns)
                    page = page.Replace("{" + column.ColumnName + "}", WebUtility.HtmlEncode(row[column].ToString()));
                html.Append(page);
            }
            return html;
        }

        /// <summary>A Code 128 barcode of the first shipment's tracking number, as a Base64 PNG.</summary>
        private string CreateBarCodeforShipment(List<ShipmentDetails> shipments)
        {
            var writer = new BarcodeWriter { Format = BarcodeFormat.CODE_128, Options = new EncodingOptions { Height = 80, Width = 320, Margin = 10 } };
            using (var image = writer.Write(shipments[0].TrackingNoReference))
            using (var png = new MemoryStream())
            {
                image.Save(png, ImageFormat.Png);
                return Convert.ToBase64String(png.ToArray());
            }
        }

        /// <summary>The page (header and barcode when asked, then the body) as a PDF attachment {name}.pdf.</summary>
        private HttpResponseMessage ExportHtmlToPDF(string headerHtml, string bodyHtml, string name, List<ShipmentDetails> shipments, string showHeader, string showBarcode)
        {
            string html = "<html><head><meta charset=\"utf-8\"></head><body>" + (showHeader == "Y" ? headerHtml : "")
                + (showBarcode == "Y" && shipments.Count > 0 ? "<img src=\"data:image/png;base64," + CreateBarCodeforShipment(shipments) + "\">" : "")
                + bodyHtml + "</body></html>";
            var response = new HttpResponseMessage(HttpStatusCode.OK) { Content = new ByteArrayContent(BussinessLayer.HtmlToPdf.FromHtml(html)) };
            response.Content.Headers.ContentType = new MediaTypeHeaderValue("application/pdf");
            response.Content.Headers.ContentDisposition = new ContentDispositionHeaderValue("attachment") { FileName = name + ".pdf" };
            return response;
        }
    }
}
