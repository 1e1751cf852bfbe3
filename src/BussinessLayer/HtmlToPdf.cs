using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace BussinessLayer
{
    /// <summary>Turns HTML into PDF with wkhtmltopdf (the WkHtmlToPdf setting names the program; default on the PATH).</summary>
    public static class HtmlToPdf
    {
        /// <summary>The PDF bytes of an HTML page; images and style sheets may be file paths or URLs.</summary>
        public static byte[] FromHtml(string html)
        {
            string folder = Path.Combine(Path.GetTempPath(), "valviza-pdf-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            try
            {
                string input = Path.Combine(folder, "page.html"), output = Path.Combine(folder, "page.pdf");
                File.WriteAllText(input, html ?? "", Encoding.UTF8);
                var start = new ProcessStartInfo(System.Configuration.ConfigurationManager.AppSettings["WkHtmlToPdf"] ?? "wkhtmltopdf",
                    "-q --enable-local-file-access \"" + input + "\" \"" + output + "\"")
                { UseShellExecute = false, RedirectStandardError = true, CreateNoWindow = true };
                start.EnvironmentVariables["XDG_RUNTIME_DIR"] = folder;
                start.EnvironmentVariables["QT_QPA_PLATFORM"] = "offscreen";
                using (var process = Process.Start(start))
                {
                    string errors = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (!File.Exists(output)) throw new InvalidOperationException("wkhtmltopdf made no PDF: " + errors);
                }
                return File.ReadAllBytes(output);
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        /// <summary>Writes the PDF of an HTML page to a file, making its folder, and gives the path.</summary>
        public static string ToFile(string html, string path)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllBytes(path, FromHtml(html));
            return path;
        }
    }
}
