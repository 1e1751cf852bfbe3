using System;
using System.Net;
using System.Web.Hosting;
using SelsaNor_ModelLayer;

namespace BussinessLayer
{
    public static partial class Common
    {
        /// <summary>The FMIP-unlocked mail: each {Name} in the template file becomes the value of the property Name.</summary>
        public static string ConvertHTML_FMIPUnlocked(TemplateObject_CompleteOrder values)
        {
            string html = System.IO.File.ReadAllText(HostingEnvironment.MapPath(values.TemplatePath) ?? values.TemplatePath);
            foreach (var p in values.GetType().GetProperties())
                html = html.Replace("{" + p.Name + "}", WebUtility.HtmlEncode(Convert.ToString(p.GetValue(values))));
            return html;
        }
    }
}
