using System;
using System.Configuration;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using Newtonsoft.Json;

namespace ValviZa.Service
{
    /// <summary>The gateway's calls to the back-end API: the answer's JSON comes back as a JSON token; an answer that is not a success throws.</summary>
    public static class NetworkProcessor
    {
        private static readonly HttpClient client = new HttpClient(new HttpClientHandler { AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate });
        private static readonly string[] partnerHeaders = { "EnterPrisePartnerID", "CacheManagerID", "SubscriberProductID" };

        /// <summary>Posts the body (JSON text as it is, any other object serialized) to baseUrl + url; with passHeaders the caller's partner headers go along.</summary>
        public static Task<object> Post(string url, object body, bool passHeaders, string baseUrl)
        {
            return Send(new HttpRequestMessage(HttpMethod.Post, new Uri(new Uri(baseUrl), url))
            {
                Content = new StringContent(body as string ?? (body == null ? "" : JsonConvert.SerializeObject(body)), Encoding.UTF8, "application/json")
            }, passHeaders);
        }

        public static Task<object> Get(string url, object body, bool passHeaders, string baseUrl)
        {
            return Send(new HttpRequestMessage(HttpMethod.Get, new Uri(new Uri(baseUrl), url)), passHeaders);
        }

        private static async Task<object> Send(HttpRequestMessage request, bool passHeaders)
        {
            var caller = HttpContext.Current?.Request.Headers;
            if (passHeaders && caller != null)
                foreach (string name in partnerHeaders)
                    if (caller[name] != null) request.Headers.TryAddWithoutValidation(name, caller[name]);
            using (HttpResponseMessage response = await client.SendAsync(request))
            {
                string text = await response.Content.ReadAsStringAsync();
                if (!response.IsSuccessStatusCode)
                    throw new HttpRequestException("The back-end API answered " + (int)response.StatusCode + " to " + request.RequestUri.AbsolutePath);
                return JsonConvert.DeserializeObject(text);
            }
        }
    }

    public static class WebHelper
    {
        /// <summary>The base address of the back-end API.</summary>
        public static string APIURI { get { return ConfigurationManager.AppSettings["APIURI"]; } }
    }

    public static class Helper
    {
        public static ValviZa.Model.ErrorModel HandleError(Exception ex)
        {
            return new ValviZa.Model.ErrorModel { code = "500", message = ex.Message, status = ex.GetType().Name };
        }
    }
}

namespace ValviZa.Model
{
    /// <summary>The error row the gateway answers when a call to the back-end API fails.</summary>
    public class ErrorModel
    {
        public string status { get; set; }
        public string message { get; set; }
        public string code { get; set; }
    }
}
