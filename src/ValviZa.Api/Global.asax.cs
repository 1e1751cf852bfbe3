/*
 * Configures the back-end Web API at start-up: attribute routes, a reader for multipart form
 * bodies, an action selector that retries with the other verb, then the convention route.
 */
using System.Web.Http;

namespace ValviZa.Api
{
    /// <summary>The back-end API: attribute routes and the convention route api/{controller}/{action}/{id}.</summary>
    public class WebApiApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            GlobalConfiguration.Configure(config =>
            {
                config.MapHttpAttributeRoutes();
                config.Formatters.Add(new MultipartFormFormatter());
                // Without this replacement, a gateway POST to a GET-only action, or the reverse,
                // would find no action.
                config.Services.Replace(typeof(System.Web.Http.Controllers.IHttpActionSelector), new PostActionSelector());
                config.Routes.MapHttpRoute("DefaultApi", "api/{controller}/{action}/{id}", new { id = RouteParameter.Optional });
            });
        }
    }
}
