using System.Configuration;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace ValviZa.Controllers
{
    /// <summary>The back-end Warehouse_x service's pieces (Warehouse_xController.VerbActions.cs, .LoginAndDevices.cs, .Reports.cs) log through this; the report upload masks with it.</summary>
    public partial class Warehouse_xController
    {
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;

        /// <summary>The uploaded report's text as masked so far in this request.</summary>
        private string maskedReport;

        /// <summary>
        /// Masks each occurrence of the word (any case) in the uploaded report with as many '*', and keeps the masked report
        /// under its file name in the DiagnosticReportsFolder folder.
        /// </summary>
        private void reportWordReplacement(Stream stream, string word, HttpPostedFile item)
        {
            if (maskedReport == null)
            {
                stream.Position = 0;
                maskedReport = new StreamReader(stream, Encoding.UTF8).ReadToEnd();
            }
            maskedReport = Regex.Replace(maskedReport, Regex.Escape(word), new string('*', word.Length), RegexOptions.IgnoreCase);
            File.WriteAllText(Path.Combine(ConfigurationManager.AppSettings["DiagnosticReportsFolder"], Path.GetFileName(item.FileName)), maskedReport);
        }
    }
}
