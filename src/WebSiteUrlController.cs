/*
 * Declares an API controller that has only an empty constructor, so it defines no actions of its
 * own.
 */
using BussinessLayer.Channels;
using ValviZa.oAuthProvider;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System.Web.Http;
using System.Runtime.Caching;

namespace ValviZa.Controllers
{
    public class WebSiteUrlController : ApiController
    {
        public WebSiteUrlController()
        {

        }
    }
}
