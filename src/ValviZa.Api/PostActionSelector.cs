using System.Net.Http;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace ValviZa.Api
{
    /// <summary>
    /// The gateway posts to every back-end action, also to those whose names make Web API take them for GET only
    /// (Get..., getModelDetailsForPrice): a POST that finds no action is matched again as a GET.
    /// </summary>
    public class PostActionSelector : ApiControllerActionSelector
    {
        public override HttpActionDescriptor SelectAction(HttpControllerContext context)
        {
            try { return base.SelectAction(context); }
            catch (HttpResponseException) when (context.Request.Method == HttpMethod.Post)
            {
                context.Request.Method = HttpMethod.Get;
                try { return base.SelectAction(context); }
                finally { context.Request.Method = HttpMethod.Post; }
            }
        }
    }
}
