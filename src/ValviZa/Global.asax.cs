/*
 * Starts the gateway: areas such as the help page first, then the Web API setup, then the MVC
 * routes.
 */
using System.Web.Http;
using System.Web.Mvc;
using System.Web.Routing;

namespace ValviZa
{
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            AreaRegistration.RegisterAllAreas();
            GlobalConfiguration.Configure(WebApiConfig.Register);
            RouteConfig.RegisterRoutes(RouteTable.Routes);
        }
    }
}
