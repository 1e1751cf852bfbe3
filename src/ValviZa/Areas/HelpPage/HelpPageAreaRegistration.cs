/*
 * Registers the "HelpPage" MVC area. It routes Help/{action}/{apiId} to the Help controller,
 * defaulting to Index with no apiId, and then applies the help-page sample settings.
 */
using System.Web.Http;
using System.Web.Mvc;

namespace ValviZa.Areas.HelpPage
{
    public class HelpPageAreaRegistration : AreaRegistration
    {
        public override string AreaName
        {
            get
            {
                return "HelpPage";
            }
        }

        public override void RegisterArea(AreaRegistrationContext context)
        {
            context.MapRoute(
                "HelpPage_Default",
                "Help/{action}/{apiId}",
                new { controller = "Help", action = "Index", apiId = UrlParameter.Optional });
            // This runs each time the area is registered and acts on the global Web API
            // configuration, not on the area's MVC routes.
            HelpPageConfig.Register(GlobalConfiguration.Configuration);
        }

    }
}
