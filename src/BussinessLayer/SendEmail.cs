using System.Web.Hosting;
using SelsaNor_ModelLayer;

namespace BussinessLayer
{
    /// <summary>The mail queue: mails wait in table EmailQueue until a sender sends them.</summary>
    public partial class SendEmail
    {
        public long AddToMailQueue(EmailQueue email)
        {
            return Db.Insert(@"INSERT INTO EmailQueue (EmailTo, EmailSubject, EmailBodyContent, SubscriberId, EventId)
                VALUES (@EmailTo, @EmailSubject, @EmailBodyContent, @SubscriberId, @EventId)", email);
        }
    }

    /// <summary>Fills mail templates: each {Name} in the template file becomes the value of the property Name.</summary>
    public static partial class Common
    {
        public static string ConvertHTML_DeviceTradeble(TemplateObject_DeviceTradeable values)
        {
            string html = System.IO.File.ReadAllText(HostingEnvironment.MapPath(values.TemplatePath) ?? values.TemplatePath);
            foreach (var p in values.GetType().GetProperties())
                html = html.Replace("{" + p.Name + "}", System.Net.WebUtility.HtmlEncode((string)p.GetValue(values)));
            return html;
        }
    }
}
