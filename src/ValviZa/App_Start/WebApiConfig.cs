/*
 * Sets up the gateway's Web API: attribute routes only, with RewindRequestBodyFilter added
 * globally to every action.
 */
using System.Web.Http;

namespace ValviZa
{
    public static class WebApiConfig
    {
        public static void Register(HttpConfiguration config)
        {
            config.MapHttpAttributeRoutes();
            config.Filters.Add(new ValviZa.Utility.RewindRequestBodyFilter());
        }
    }
}
