/*
 * Handles a warehouse device-reset request: the business layer performs the reset and returns
 * JSON, which is parsed into a list and returned to the caller, and a notification email is then
 * built and queued. The email content comes from a per-partner, per-language template folder whose
 * WebsiteURL.json supplies the subject, site URL and contact email. That folder path is built from
 * request values and checked against the configured template root before any file is read. Any
 * exception is logged and turned into a 500 response, so a failure while building the email also
 * discards the reset result after the business-layer call has already run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Configuration;
using System.IO;
using System.Web;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using ValviZa.Models;

using BussinessLayer;
using BussinessLayer.Channels;

using CryptoLib;
using SelsaNor_ModelLayer;

using FileLogger;
using Newtonsoft.Json;

using System.Data.SqlClient;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {       
        public async Task<object> WarehouseResetDevice(dynamic obj)
        {
            try
            {
                BussinessLayer.Channels.blSelsaNor_Warehouse warehouseResetDevice = new blSelsaNor_Warehouse();
                // The reset runs before any email work; its JSON result must be an array, or
                // deserializing it throws and the catch returns 500.
                var user = warehouseResetDevice.WarehouseResetDevice(obj);
                List<object> responeData = JsonConvert.DeserializeObject<List<object>>(user);
                string symbol = obj.CurrencySymbol;

                SendEmail email = new SendEmail();
                logger.LogMessage("=========================== Complete Order Mail Queue Process Start =========================== ", MessageType.Debug);
                EmailQueue model = new EmailQueue();
                #region prepare html    

                string TemplatePath = "";
                string PartnerLogo = "";
                string WebsiteURL = "";
                
                string templateFolder = ConfigurationManager.AppSettings["MailTemplateFolder"].ToString();

                var request = HttpContext.Current.Request;
                var serverroot = request.Url.GetLeftPart(UriPartial.Authority) + "/";
                // A LanguageID of 0 falls back to 1; e.g. partner 7, LanguageID 0,
                // DeviceCategoryID 2 gives the folder templateFolder + "7/1_ITAD".
                int currentLanguageKey = obj.LanguageID == 0 ? 1 : obj.LanguageID;
                string deviceSuffix = obj.DeviceCategoryID > 1 ? "_ITAD" : "";

                string partnerFolder = templateFolder + obj.EnterprisePartnerID + "/" + currentLanguageKey + deviceSuffix;
                // Both paths are mapped to physical paths first, so a partner value that resolves
                // outside the template root is rejected before any file is opened.
                if (!IsWithinFolder(HttpContext.Current.Server.MapPath(partnerFolder), HttpContext.Current.Server.MapPath(templateFolder)))
                {
                    throw new ArgumentException("Invalid enterprise partner.");
                }

                StreamReader re = new StreamReader(HttpContext.Current.Server.MapPath(partnerFolder + "/WebsiteURL.json"), System.Text.Encoding.GetEncoding("iso-8859-1"));
                string jsonString = re.ReadToEnd();
                re.Close();
                WebsiteCommon wb = JsonConvert.DeserializeObject<WebsiteCommon>(jsonString);

                string subject = "";

                // Only a positive partner ID sets the template path and subject; otherwise both
                // stay empty strings.
                if (obj.EnterprisePartnerID > 0)
                {
                    TemplatePath = partnerFolder + ConfigurationManager.AppSettings["WarehouseFMIPUnLocked"].ToString();
                    subject = wb.FMIPLockedRemovedSubject;
                }
                WebsiteURL = wb.WebsiteURL;
                // PartnerLogo holds the contact email from the JSON and is passed on as
                // ContactEmail below.
                PartnerLogo = wb.ContactEmail;

                // E.g. a subject "Order {XXXX}" with OrderDetailID 123 becomes "Order 123".
                subject = subject.Replace("{XXXX}", Convert.ToString(obj.OrderDetailID));

                SelsaNor_ModelLayer.TemplateObject_CompleteOrder objCompleteOrder = new SelsaNor_ModelLayer.TemplateObject_CompleteOrder();
                objCompleteOrder.LogisticChoiceKey = obj.LogisticChoiceKey;
                // Built without the device suffix, so it points at the plain language folder even
                // for ITAD devices.
                objCompleteOrder.appBaseUrl = (serverroot + templateFolder.TrimStart('~', '/') + obj.EnterprisePartnerID + "/" + currentLanguageKey);
                objCompleteOrder.TemplatePath = TemplatePath;
                objCompleteOrder.ClientName = obj.ClientName;
                if (obj.SKUID > 0)
                {
                    blSelsaNor_Common blencry = new blSelsaNor_Common();
                    // If no model matches the SKU, plist[0] throws and the whole request ends in
                    // the 500 response.
                    List<PhoneModel> plist = blencry.GetDeviceModel().Where(x => x.SKUID == Convert.ToInt16(obj.SKUID)).ToList();
                    objCompleteOrder.Model = blencry.ReturnDeviceInfo(plist[0]);
                }
                else
                {
                    objCompleteOrder.Model = obj.ModelName;
                }
                objCompleteOrder.QuotedPrice = obj.QuotedPrice;
                objCompleteOrder.OrderDetailID = obj.OrderDetailID;
                // The symbol arrives URL-encoded, e.g. "%24" decodes to "$".
                objCompleteOrder.CurrencySymbol = HttpUtility.UrlDecode(symbol);
                objCompleteOrder.UserName = obj.EmailAddress;
                objCompleteOrder.CustomerName = obj.FirstName;
                objCompleteOrder.ContactEmail = PartnerLogo;
                objCompleteOrder.WebsiteURL = WebsiteURL;

                model.EmailTo = Convert.ToString(obj.EmailAddress);
                model.EmailSubject = Convert.ToString(subject);
                model.EmailBodyContent = Common.ConvertHTML_FMIPUnlocked(objCompleteOrder);
                model.OrderDetailID = Convert.ToInt32(obj.OrderDetailID);
                #endregion  
                email = new SendEmail();
                email.AddToMailQueue(model);

                logger.LogMessage("********************** Complete Order Mail Queue Process END ********************** ", MessageType.Debug);
                logger.LogMessage("Controller : OnlineCOntroller, Method : OrderCompleteTransaction ===== Mail Queue Process END ====== ", MessageType.Debug);

                return responeData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : WarehouseResetDevice, Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Both paths are normalized with GetFullPath, so "..\" segments are resolved before
        /// comparing.
        /// </summary>
        private static bool IsWithinFolder(string path, string baseFolder)
        {
            // One separator is forced onto the base so "C:\Mail" does not accept "C:\MailOld\x";
            // as a result a path equal to the base itself returns false.
            string basePath = Path.GetFullPath(baseFolder).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // Comparison ignores case.
            return Path.GetFullPath(path).StartsWith(basePath, StringComparison.OrdinalIgnoreCase);
        }
    }    
}
