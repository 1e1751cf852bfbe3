using System.Configuration;
using System.IO;
using System.Net;
using System.Web.Hosting;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The VAT form of a trade-in as a PDF, from the HTML template of the VATFormTemplate setting.</summary>
    public class blSelsaNor_VATForm
    {
        /// <summary>Fills each {{Field}} of the template with the model's field (HTML-encoded) and turns the page into PDF bytes.</summary>
        public byte[] GetVATFormPDF(VATFormModel obj)
        {
            string template = ConfigurationManager.AppSettings["VATFormTemplate"] ?? "~/Templates/VATForm.html";
            string html = File.ReadAllText(HostingEnvironment.MapPath(template) ?? template);
            foreach (var p in typeof(VATFormModel).GetProperties())
                html = html.Replace("{{" + p.Name + "}}", WebUtility.HtmlEncode(p.GetValue(obj)?.ToString() ?? ""));
            return HtmlToPdf.FromHtml(html);
        }
    }
}
