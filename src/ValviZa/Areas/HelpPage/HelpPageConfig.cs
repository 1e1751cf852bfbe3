/*
 * Sets the help pages' sample for the application/bson media type to one fixed line of text, and
 * is called from the area registration.
 */
using System.Net.Http.Headers;
using System.Web;
using System.Web.Hosting;
using System.Web.Http;

namespace ValviZa.Areas.HelpPage
{
    public static class HelpPageConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.SetSampleForMediaType(
              new TextSample("Binary JSON content. See http://bsonspec.org for details."),
              new MediaTypeHeaderValue("application/bson"));
        }

    }
}
