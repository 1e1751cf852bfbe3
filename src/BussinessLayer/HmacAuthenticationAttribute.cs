/*
 * Authenticates Web API requests by rebuilding the caller's HMAC and comparing it with the one
 * sent. AuthenticateAsync splits the Authorization parameter into app id, timestamp and signature,
 * then reads the body. It passes the method, path and query, that timestamp and the body to Sign,
 * which keys HMAC-SHA256 with the HmacSecret setting. A mismatch only sets ErrorResult, so the
 * pipeline answers 401 instead of running the action.
 */
using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Http.Filters;

namespace ValviZa
{
    /// <summary>
    /// Lets a request through only when its header "Authorization: hmac {appId}:{timestamp}:{signature}" carries
    /// Base64(HMAC-SHA256(secret, METHOD + "\n" + path and query + "\n" + timestamp + "\n" + body)) for the
    /// app id and secret of the HmacAppId and HmacSecret settings; otherwise the answer is 401.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class HmacAuthenticationAttribute : Attribute, IAuthenticationFilter
    {
        public bool AllowMultiple { get { return false; } }

        public async Task AuthenticateAsync(HttpAuthenticationContext context, CancellationToken cancellationToken)
        {
            HttpRequestMessage request = context.Request;
            var auth = request.Headers.Authorization;
            // Any other scheme or a missing parameter gives an empty array, which the length check
            // rejects; a timestamp holding ':' splits into more than three parts and is rejected
            // too.
            string[] parts = auth != null && auth.Scheme.Equals("hmac", StringComparison.OrdinalIgnoreCase) && auth.Parameter != null
                ? auth.Parameter.Split(':') : new string[0];
            string body = request.Content == null ? "" : await request.Content.ReadAsStringAsync();
            if (parts.Length != 3 || parts[0] != ConfigurationManager.AppSettings["HmacAppId"]
                || parts[2] != Sign(request.Method.Method, request.RequestUri.PathAndQuery, parts[1], body))
                context.ErrorResult = new System.Web.Http.Results.StatusCodeResult(HttpStatusCode.Unauthorized, request);
        }

        public Task ChallengeAsync(HttpAuthenticationChallengeContext context, CancellationToken cancellationToken)
        {
            // Nothing is added to a 401 answer here.
            return Task.FromResult(0);
        }

        public static string Sign(string method, string pathAndQuery, string timestamp, string body)
        {
            // The method is upper-cased, so "get" and "GET" sign alike; a client must join the
            // four parts with "\n" in this order and hash their UTF-8 bytes.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["HmacSecret"] ?? "")))
                return Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(
                    method.ToUpperInvariant() + "\n" + pathAndQuery + "\n" + timestamp + "\n" + body)));
        }
    }
}
