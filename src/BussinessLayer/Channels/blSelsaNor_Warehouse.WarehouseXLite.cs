using System.Configuration;
using System.IO;
using System.Net;
using System.Web.Hosting;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>Warehouse X Lite dashboard: the back-office users of the enterprise clients and their licence mails.</summary>
    public partial class blSelsaNor_Warehouse
    {
        /// <summary>Queues the mail with the login of a user the partner service created for an enterprise client (its first
        /// user comes with the client).</summary>
        public void EnterpriseClientUserCreation(WarehouseXLite_EnterpriseModel user)
        {
            QueueLiteMail(user.EmailAddress, "Your Warehouse X Lite login", "UserCreation.html", user);
        }

        /// <summary>Queues the mail telling an enterprise client that part of its licensed volume is consumed.</summary>
        public void EnterpriseClientEmailSendLicenceConsumed(WarehouseLite_VolumeConsume_EmailModel consumed)
        {
            QueueLiteMail(consumed.EmailAddress, "Warehouse X Lite: licence partly consumed", "LicencePartialConsumed.html", consumed);
        }

        /// <summary>Queues the mail telling an enterprise client that all its licensed volume is consumed.</summary>
        public void EnterpriseClientEmailSendFullLicenceConsumed(WarehouseLite_VolumeConsume_EmailModel consumed)
        {
            QueueLiteMail(consumed.EmailAddress, "Warehouse X Lite: licence fully consumed", "LicenceFullConsumed.html", consumed);
        }

        /// <summary>Fills the template of MailTemplateFolder/WarehouseXLite/ (each {Name} becomes the value of property Name) and queues the mail.</summary>
        private static void QueueLiteMail(string to, string subject, string template, object values)
        {
            string path = ConfigurationManager.AppSettings["MailTemplateFolder"] + "WarehouseXLite/" + template;
            string html = File.ReadAllText(HostingEnvironment.MapPath(path) ?? path);
            foreach (var p in values.GetType().GetProperties())
                html = html.Replace("{" + p.Name + "}", WebUtility.HtmlEncode(p.GetValue(values)?.ToString()));
            new SendEmail().AddToMailQueue(new EmailQueue { EmailTo = to, EmailSubject = subject, EmailBodyContent = html });
        }
    }
}
