using System;
using System.Configuration;
using System.IO;
using System.Net;
using System.Web.Hosting;
using CellDe_ModelLayer;
using ModelsLayer;
using Newtonsoft.Json.Linq;

namespace BussinessLayer
{
    /// <summary>The online mails and documents: each fills the HTML template at its TemplatePath.</summary>
    public static partial class Common
    {
        /// <summary>The template file (a virtual or physical path) with each {Name} replaced by the HTML-encoded value of the field Name.</summary>
        public static string FillTemplate(object values, string templatePath = null)
        {
            var fields = JObject.FromObject(values);
            templatePath = templatePath ?? (string)fields["TemplatePath"];
            string html = File.ReadAllText(HostingEnvironment.MapPath(templatePath) ?? templatePath);
            foreach (var field in fields.Properties())
                html = html.Replace("{" + field.Name + "}", WebUtility.HtmlEncode(field.Value.Type == JTokenType.Null ? "" : field.Value.ToString()));
            return html;
        }

        public static string ConvertHTML_EmailPreCondition(TemplateObject_CustomerRequest values) { return FillTemplate(values); }

        public static string ConvertHTML_SecretCode(TemplateObject_SecretCode values) { return FillTemplate(values); }

        public static string ConvertHTML_AccountCreation(TemplateObject_AccountCreated values) { return FillTemplate(values); }

        public static string ConvertHTML_CompleteOrder(TemplateObject_CompleteOrder values) { return FillTemplate(values); }

        public static string ConvertHTML_UserDetails(UserModel values) { return FillTemplate(values); }

        /// <summary>The device-diagnostics mail: template DeviceDiagnosticsTemplatepath of the partner and language.</summary>
        public static string ConvertHTML_DeviceDiagnostics(DeviceDiagnosticModel values)
        {
            return FillTemplate(values, ConfigurationManager.AppSettings["MailTemplateFolder"] + values.EnterprisePartnerID + "/" + (values.LanguageID == 0 ? 1 : values.LanguageID)
                + ConfigurationManager.AppSettings["DeviceDiagnosticsTemplatepath"]);
        }
    }

    /// <summary>Renders a filled HTML template (the object's TemplatePath and fields) to a PDF file.</summary>
    public class GeneratePdf
    {
        public void GeneratePDF(object template, string path)
        {
            HtmlToPdf.ToFile(Common.FillTemplate(template), path);
        }
    }

    public class ImageProcess
    {
        /// <summary>Writes a Base64 image (or data URL) as the file fileName in the folder.</summary>
        public void SaveImages(string fileName, string base64Text, string folder)
        {
            Directory.CreateDirectory(folder);
            File.WriteAllBytes(Path.Combine(folder, fileName), Convert.FromBase64String(base64Text.Substring(base64Text.IndexOf(',') + 1)));
        }
    }
}
