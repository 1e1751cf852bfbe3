/*
 * Serves the MVC home page view, with its title set through ViewBag.
 */
using System.Web.Mvc;

namespace ValviZa.Controllers
{
    public class HomeController : Controller
    {
        public ActionResult Index()
        {
            ViewBag.Title = "Home Page";

            return View();
        }
    }
}
