/*
 * Starts the gateway and API programs with start.sh in a session of their own, on free loopback
 * ports, with a fresh run folder and data file, then waits until both answer. xUnit makes one
 * instance for the server collection, so every test class in it shares the same running programs
 * and data. Tests reach the programs through the Gateway client and sign requests with Signed
 * where a route needs it. Dispose ends the whole process group the script started.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace ValviZa.Tests
{
    /// <summary>Starts both programs and the stand-ins as start.sh does, on free ports with a fresh data file.</summary>
    public class ServerFixture : IDisposable
    {
        /// <summary>
        /// Signed uses these as the client id and the HMAC key unless another key is passed.
        /// </summary>
        public const string AppId = "valviza-client", Secret = "change-this-shared-secret";
        private readonly Process process;
        private readonly string runFolder;
        public readonly HttpClient Gateway, Api;
        /// <summary>
        /// The same path is handed to the script as VALVIZA_DB.
        /// </summary>
        public string DataFile => Path.Combine(runFolder, "valviza.db");

        /// <summary>The run folder: data file, mail pickup folder (mail/), SFTP folder (sftp/) and the programs' files (files/).</summary>
        public string RunFolder => runFolder;

        public ServerFixture()
        {
            string root = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(root, "start.sh"))) root = Path.GetDirectoryName(root);
            // Each fixture gets a new temp folder, so each run starts with its own data file.
            runFolder = Path.Combine(Path.GetTempPath(), "valviza-test-" + Guid.NewGuid().ToString("N"));
            int gatewayPort = FreePort(), apiPort = FreePort(), stubPort = FreePort();
            // setsid starts the script in a new session whose group id is this process's id, which
            // lets Dispose signal the whole group.
            var start = new ProcessStartInfo("setsid", "bash start.sh") { WorkingDirectory = root, UseShellExecute = false };
            // The script receives the build switch, the ports and the run paths through
            // environment variables.
            start.EnvironmentVariables["SKIP_BUILD"] = "1";
            start.EnvironmentVariables["GATEWAY_PORT"] = gatewayPort.ToString();
            start.EnvironmentVariables["API_PORT"] = apiPort.ToString();
            start.EnvironmentVariables["STUB_PORT"] = stubPort.ToString();
            start.EnvironmentVariables["SFTP_PORT"] = FreePort().ToString();
            start.EnvironmentVariables["SMTP_PORT"] = FreePort().ToString();
            start.EnvironmentVariables["FTP_PORT"] = FreePort().ToString();
            start.EnvironmentVariables["VALVIZA_RUN"] = runFolder;
            start.EnvironmentVariables["VALVIZA_DB"] = Path.Combine(runFolder, "valviza.db");
            process = Process.Start(start);
            // Both clients point at loopback with a 100-second timeout. Tests pass paths relative
            // to these base addresses, without a leading slash.
            Gateway = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + gatewayPort + "/"), Timeout = TimeSpan.FromSeconds(100) };
            Api = new HttpClient { BaseAddress = new Uri("http://127.0.0.1:" + apiPort + "/"), Timeout = TimeSpan.FromSeconds(100) };
            // If either program does not come up, the processes already started are killed before
            // the exception is rethrown.
            try
            {
                WaitFor(Gateway);
                WaitFor(Api);
            }
            catch
            {
                Dispose();
                throw;
            }
        }

        private static int FreePort()
        {
            // Binding port 0 lets the OS choose a free port, which is read and then released.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void WaitFor(HttpClient client)
        {
            // Polls every 500 ms for up to three minutes.
            for (var until = DateTime.UtcNow.AddMinutes(3); DateTime.UtcNow < until; Thread.Sleep(500))
            {
                try
                {
                    // Any answer below 500, even a 404 for this made-up path, means the program is
                    // listening. Connection failures surface from .Result as AggregateException
                    // and are retried.
                    if ((int)client.GetAsync("api/none").Result.StatusCode < 500) return;
                }
                catch (AggregateException) { }
            }
            throw new TimeoutException("the programs did not start");
        }

        /// <summary>Signs a request for a [HmacAuthentication] route as the README shows.</summary>
        public static HttpRequestMessage Signed(HttpMethod method, string path, string body = null, string secret = Secret)
        {
            var request = new HttpRequestMessage(method, path);
            if (body != null) request.Content = new StringContent(body, Encoding.UTF8, "application/json");
            // The Unix-seconds timestamp goes into both the signed text and the header.
            string timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(secret)))
            {
                // The signed text is the method, the path with a leading slash added, the
                // timestamp and the body (or empty), joined by newlines. For example, POST to
                // gateway/BOHDetail signs "POST", "/gateway/BOHDetail", the timestamp and the JSON
                // body.
                string signature = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(
                    method.Method + "\n/" + path + "\n" + timestamp + "\n" + (body ?? ""))));
                // The header carries the scheme hmac with the app id, timestamp and base64
                // signature separated by colons.
                request.Headers.Authorization = new System.Net.Http.Headers.AuthenticationHeaderValue("hmac", AppId + ":" + timestamp + ":" + signature);
            }
            return request;
        }

        public string Get(string path) => Gateway.GetStringAsync(path).Result;

        public JToken GetJson(string path, bool sign = false) => sign ? JToken.Parse(Gateway.SendAsync(Signed(HttpMethod.Get, path)).Result.Content.ReadAsStringAsync().Result) : JToken.Parse(Get(path));

        public JToken PostJson(string path, object body, bool sign = false)
        {
            // A string body is sent unchanged, and other objects are turned into JSON through
            // JToken.
            string text = body is string s ? s : JToken.FromObject(body).ToString();
            var request = sign ? Signed(HttpMethod.Post, path, text) : new HttpRequestMessage(HttpMethod.Post, path) { Content = new StringContent(text, Encoding.UTF8, "application/json") };
            // The body is parsed whatever the status code, so failure answers reach the caller as
            // JSON.
            return JToken.Parse(Gateway.SendAsync(request).Result.Content.ReadAsStringAsync().Result);
        }

        public void Dispose()
        {
            // kill with a negative id signals the process group set up by setsid, which reaches
            // the programs the script started as well as bash.
            Process.Start("kill", "-TERM -- -" + process.Id).WaitForExit();
            // Waits up to ten seconds for the script itself to exit.
            process.WaitForExit(10000);
        }
    }

    /// <summary>
    /// Ties the collection name server, used by every test class here, to one shared ServerFixture,
    /// so those classes run one after another against the same programs.
    /// </summary>
    [CollectionDefinition("server")]
    public class ServerCollection : ICollectionFixture<ServerFixture> { }
}
