/*
 * Decodes Base64 text, queues the delayed-order mail to a customer, issues one prepaid consumer
 * number per partner and e-mail address, and adds two small string helpers. The mail picks its
 * template folder from the partner and language, reads that folder's WebsiteURL.json for subject
 * and contact address, and fills the delay template through FillTemplate.
 */
using System;
using System.Configuration;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Web.Hosting;
using CellDe_ModelLayer;
using Newtonsoft.Json;
using SelsaNor_ModelLayer;

namespace BussinessLayer
{
    public static partial class Common
    {
        public static string Base64Decode(string base64)
        {
            // The bytes are read as UTF-8; text that is not valid Base64 makes Convert throw
            // FormatException.
            return Encoding.UTF8.GetString(Convert.FromBase64String(base64));
        }

        /// <summary>Queues the mail telling the customer that the saved order is delayed (template DelayOrderTemplatepath of the partner and language).</summary>
        public static async Task<object> DelayOrderMail(TemporarilyCompleteOrderModel obj, int EnterprisePartnerID, int SubscriberID)
        {
            // A missing address ends here, before any template file is read.
            if (string.IsNullOrWhiteSpace(obj.EmailAddress)) return new { IsSuccess = false, Message = "EmailAddress is required" };
            // Example: partner 12 with LanguageID 0 gives MailTemplateFolder + "12/1", language 0
            // counting as 1; partner 0 or below uses DefaultTemplate.
            string folder = ConfigurationManager.AppSettings["MailTemplateFolder"] + (EnterprisePartnerID > 0 ? EnterprisePartnerID + "/" + (obj.LanguageID == 0 ? 1 : obj.LanguageID) : "DefaultTemplate");
            var site = JsonConvert.DeserializeObject<CellDe_ModelLayer.WebsiteCommon>(File.ReadAllText(HostingEnvironment.MapPath(folder + "/WebsiteURL.json")));
            // The JSON round trip turns the model into a JObject, so ContactEmail can join its
            // fields as one more {Name} for the template.
            var values = JsonConvert.DeserializeObject<Newtonsoft.Json.Linq.JObject>(JsonConvert.SerializeObject(obj));
            values["ContactEmail"] = site.ContactEmail;
            new SendEmail().AddToMailQueue(new SelsaNor_ModelLayer.EmailQueue
            {
                EmailTo = obj.EmailAddress, EmailSubject = site.DelayOrderSubject, SubscriberId = SubscriberID, EventId = (int)CellDe_ModelLayer.Events.DelayOrder_Mail,
                EmailBodyContent = FillTemplate(values, folder + ConfigurationManager.AppSettings["DelayOrderTemplatepath"])
            });
            return new { IsSuccess = true, Message = "Delay mail queued" };
        }
    }

    /// <summary>The customer identity documents' helper; its one user only makes one.</summary>
    public class EncDecCustomerDocument { }

    /// <summary>Prepaid consumer numbers: one a customer (e-mail address) of a partner, kept in table PrepaidConsumerNumber.</summary>
    public class OnlineRequestBL
    {
        public async Task<CommonOutPut> RequestPrepaidConsumerNumber(SelsaNor_ModelLayer.OnlineCustomerRequestModal obj)
        {
            if (string.IsNullOrWhiteSpace(obj.EmailAddress)) return new CommonOutPut { Status = ResponseType.Failure.ToString(), Message = "EmailAddress is required" };
            // Number form: PP, the two-digit UTC year and month, then 8 characters from
            // Common.RandomString upper-cased.
            var args = new { obj.EnterprisePartnerID, obj.EmailAddress, obj.MobileNumber, ConsumerNumber = "PP" + DateTime.UtcNow.ToString("yyMM") + Common.RandomString(8).ToUpperInvariant() };
            Db.Execute(@"INSERT OR IGNORE INTO PrepaidConsumerNumber (ConsumerNumber, EnterprisePartnerID, EmailAddress, MobileNumber)
                VALUES (@ConsumerNumber, @EnterprisePartnerID, @EmailAddress, @MobileNumber)", args);
            // The answer comes from this SELECT, not from args, so when OR IGNORE skips the insert
            // the caller gets the number already kept for the partner and address.
            string number = (string)Db.QueryArray("SELECT ConsumerNumber FROM PrepaidConsumerNumber WHERE EnterprisePartnerID = @EnterprisePartnerID AND EmailAddress = @EmailAddress", args)[0]["ConsumerNumber"];
            return new CommonOutPut { Status = ResponseType.Success.ToString(), Message = number };
        }
    }
}

namespace ValviZa.Utility
{
    public static class Helpers
    {
        public static string GetJsonString<T>(T value) { return JsonConvert.SerializeObject(value); }

        /// <summary>Whether the strings are equal when case and spaces are ignored.</summary>
        public static bool IsEqualIgnoreCaseandSpace(this string value, string other)
        {
            // Only space characters are removed, and null on either side gives false; "iPhone 12"
            // and "IPHONE12" compare equal.
            return value != null && other != null && string.Equals(value.Replace(" ", ""), other.Replace(" ", ""), StringComparison.OrdinalIgnoreCase);
        }
    }
}
