using System;
using System.Configuration;
using System.Net.Http;

namespace BussinessLayer
{
    /// <summary>Asks the MCollect service (setting MCollectServiceUrl) for the information it collected from the device.</summary>
    public static class MCollectAsyncCall
    {
        public static string GetDeviceInfo(int timeoutSeconds)
        {
            using (var client = new HttpClient { Timeout = TimeSpan.FromSeconds(timeoutSeconds > 0 ? timeoutSeconds : 100) })
                return client.GetStringAsync(ConfigurationManager.AppSettings["MCollectServiceUrl"] + "api/GetDeviceInfo").Result;
        }
    }
}
