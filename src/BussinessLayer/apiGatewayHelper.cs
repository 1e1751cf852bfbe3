using System.Net;
using System.Text;

namespace ValviZa.oAuthProvider
{
    /// <summary>Calls the master, partner and transaction services; a failed call throws to the caller.</summary>
    public static class apiGatewayHelper
    {
        public static string GET(string url)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
                return client.DownloadString(url);
        }

        public static string POST(string url, string body)
        {
            using (var client = new WebClient { Encoding = Encoding.UTF8 })
            {
                client.Headers[HttpRequestHeader.ContentType] = "application/json";
                return client.UploadString(url, body ?? "");
            }
        }
    }
}
