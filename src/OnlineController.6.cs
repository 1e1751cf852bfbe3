using System.Web.Http;


namespace ValviZa.Controllers
{
    public partial class OnlineController : ApiController
    {
    }
}
