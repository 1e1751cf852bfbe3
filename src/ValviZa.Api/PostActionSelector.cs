using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace ValviZa.Api
{
    /// <summary>
    /// The gateway forwards each call with the verb of its own route, which is not always the verb the back-end action takes
    /// (a POST to Get... actions, a GET to actions that take POST): a POST or GET that finds no action is matched again with the other verb.
    /// </summary>
    public class PostActionSelector : ApiControllerActionSelector
    {
        public override HttpActionDescriptor SelectAction(HttpControllerContext context)
        {
            HttpMethod method = context.Request.Method;
            try { return base.SelectAction(context); }
            catch (HttpResponseException) when (method == HttpMethod.Post || method == HttpMethod.Get)
            {
                context.Request.Method = method == HttpMethod.Post ? HttpMethod.Get : HttpMethod.Post;
                try { return base.SelectAction(context); }
                finally { context.Request.Method = method; }
            }
        }
    }
}
