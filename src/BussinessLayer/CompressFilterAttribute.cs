/*
 * After an action runs, replaces the response content with a gzip or deflate copy of its bytes
 * when the client accepts one. The Content-Encoding it sets makes any further application of the
 * filter leave the response alone.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Filters;

namespace ValviZa.Utility
{
    /// <summary>Compresses the answer with gzip or deflate when the request's Accept-Encoding asks for it (once, however many times it is applied).</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class CompressFilterAttribute : ActionFilterAttribute
    {
        public override async Task OnActionExecutedAsync(HttpActionExecutedContext context, CancellationToken cancellationToken)
        {
            HttpContent content = context.Response?.Content;
            var accepted = context.Request.Headers.AcceptEncoding.Select(e => e.Value.ToLowerInvariant()).ToList();
            // gzip wins when both are listed; values are compared lower-cased.
            string encoding = accepted.Contains("gzip") ? "gzip" : accepted.Contains("deflate") ? "deflate" : null;
            if (content == null || encoding == null || content.Headers.ContentEncoding.Any()) return;
            byte[] body = await content.ReadAsByteArrayAsync();
            var packed = new MemoryStream();
            // leaveOpen is true so packed stays readable after the using block disposes the
            // compressor, which writes its final block; ToArray must come after that.
            using (Stream zip = encoding == "gzip" ? new GZipStream(packed, CompressionMode.Compress, true) : (Stream)new DeflateStream(packed, CompressionMode.Compress, true))
                zip.Write(body, 0, body.Length);
            var compressed = new ByteArrayContent(packed.ToArray());
            // Of the old content headers, only the content type is carried over.
            compressed.Headers.ContentType = content.Headers.ContentType;
            compressed.Headers.ContentEncoding.Add(encoding);
            context.Response.Content = compressed;
        }
    }

    /// <summary>The same compression, put on single actions.</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class CompressAttribute : CompressFilterAttribute { }
}
