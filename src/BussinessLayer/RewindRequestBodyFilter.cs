using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace ValviZa.Utility
{
    /// <summary>
    /// Binding a body parameter reads the request stream to its end, so an action that reads Request.Content again
    /// would get "": registered for all actions, this rewinds the body once the parameters are bound.
    /// </summary>
    public class RewindRequestBodyFilter : ActionFilterAttribute
    {
        public override void OnActionExecuting(HttpActionContext context)
        {
            var body = context.Request.Content?.ReadAsStreamAsync().Result;
            if (body != null && body.CanSeek) body.Position = 0;
        }
    }
}
