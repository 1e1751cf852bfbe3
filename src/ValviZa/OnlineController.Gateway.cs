using System;
using System.Configuration;
using System.IO;
using System.Threading.Tasks;
using BussinessLayer;
using BussinessLayer.Channels;
using CellDe_ModelLayer;
using ModelLayer_Transaction;
using Newtonsoft.Json.Linq;

namespace ValviZa.Controllers
{
    /// <summary>The members the gateway's order completion calls beside its routes.</summary>
    public partial class OnlineController
    {
        /// <summary>The refurbishing report of a service order: a PDF (pdfGeneration/RefurbishingReport/{OrderDetailID}.pdf) of the service details and the signature.</summary>
        private async Task<object> PrintRefurbishingReport(object serviceDetail)
        {
            var values = JObject.FromObject(serviceDetail);
            string folder = ConfigurationManager.AppSettings["MailTemplateFolder"];
            values["TemplatePath"] = folder + "DefaultTemplate" + ConfigurationManager.AppSettings["RefurbishingReportTemplatepath"];
            values["SignImagePath"] = new Uri(Path.GetFullPath(ConfigurationManager.AppSettings["slipSignatureFilePath"] + values["SignImage"])).AbsoluteUri;
            string path = ConfigurationManager.AppSettings["pdfGeneration"] + "RefurbishingReport/" + values["OrderDetailID"] + ".pdf";
            new GeneratePdf().GeneratePDF(values, path);
            return new SuccessStatus { Status = true, Message = path };
        }

        /// <summary>The customer of the e-mail address and partner (a CustomerModel, or null).</summary>
        private async Task<object> GetCustomerDetails(object customer)
        {
            return new blCellDe_Common().GetCustomerDetails(JObject.FromObject(customer).ToObject<OrderDetails>());
        }
    }
}
