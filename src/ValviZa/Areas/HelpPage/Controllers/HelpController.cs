/*
 * Builds the help pages from the Web API explorer. Index lists every described route sorted by
 * relative path. Api finds one route by its friendly id, gives its verb and path as the title, and
 * passes the media-type samples to the view.
 */
using System.Linq;
using System.Web.Http;
using System.Web.Mvc;

namespace ValviZa.Areas.HelpPage.Controllers
{
    /// <summary>Lists the gateway's Web API routes (Index) and shows one of them (Api).</summary>
    public class HelpController : Controller
    {
        public ActionResult Index()
        {
            ViewBag.Title = "ValviZa Web API Help Page";
            return View(GlobalConfiguration.Configuration.Services.GetApiExplorer().ApiDescriptions
                .OrderBy(d => d.RelativePath).ToList());
        }

        public ActionResult Api(string apiId)
        {
            var description = GlobalConfiguration.Configuration.Services.GetApiExplorer().ApiDescriptions
                .FirstOrDefault(d => d.GetFriendlyId() == apiId);
            // An id that matches no route description answers 404 instead of an empty page.
            if (description == null)
                return HttpNotFound();
            ViewBag.Title = description.HttpMethod.Method + " " + description.RelativePath;
            ViewBag.Samples = GlobalConfiguration.Configuration.GetSamplesForMediaTypes();
            return View(description);
        }
    }
}
