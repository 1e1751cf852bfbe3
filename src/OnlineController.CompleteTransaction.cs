/*
 * Completes an online customer order and, when the first result row comes back confirmed, queues
 * an HTML confirmation email for it. The request is first normalised: optional headers are read,
 * language and device category get defaults, a customer document may be uploaded, and enterprise
 * channel mapping details supply the currency and warehouse data. A non-empty IMEI that fails
 * duplicate validation stops the order before the business layer is called. Otherwise the order is
 * completed, warehouse address fields are copied onto every result row, and the mail is built from
 * per-enterprise template files and configuration settings, with PDF attachments. Mail-building
 * errors are only logged, so the order result is still returned; any other exception becomes an
 * HTTP 500 response.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Web;
using System.Web.Http;
using ValviZa.Models;
using ValviZa.Utility;
using System.Net.Http.Headers;
using System.Configuration;
using Newtonsoft.Json;
using System.Threading.Tasks;
using BussinessLayer.Channels;
using BussinessLayer;
using CellDe_ModelLayer;
using CryptoLib;
namespace ValviZa.Controllers
{
    public partial class OnlineController : ApiController
    {
        /// <summary>
        /// Returns one of three shapes: the business layer's dynamic order rows, a one-element
        /// OrderSuccess list with status "IMEIDuplicate", or an HttpResponseMessage with status
        /// 500.
        /// </summary>
        public async Task<object> OrderCompleteTransaction(OnlineCustomerRequestModal obj)
        {
            loger.LogMessage("Controller : OnlineController, Method : OrderCompleteTransaction, LanguageID: " + obj.LanguageID, FileLogger.MessageType.Trace);
            BussinessLayer.Channels.blCellDe_Common objbll = new BussinessLayer.Channels.blCellDe_Common(obj.EnterprisePartnerID, 0);
            try
            {
                // Stays "0" when the SubscriberProductID header is absent, so the queued mail
                // later gets SubscriberId 0.
                string headersData = "0";
                var request = HttpContext.Current.Request;
                string applicationPath = request.Url.GetLeftPart(UriPartial.Authority);
                applicationPath = applicationPath + "/";
                // This header is read through HttpContext.Current, while CacheManagerID below is
                // read from the Web API request headers.
                if (request.Headers["SubscriberProductID"] != null)
                {
                    headersData = request.Headers.GetValues("SubscriberProductID").FirstOrDefault();
                }
                System.Net.Http.Headers.HttpRequestHeaders Headers = Request.Headers;
                if (Headers.Contains("CacheManagerID"))
                {
                    // Only the first header value is used; a non-numeric value throws here and
                    // ends in the 500 response.
                    obj.CacheManagerID = Convert.ToInt32(Headers.GetValues("CacheManagerID").First());
                    objbll = new BussinessLayer.Channels.blCellDe_Common(obj.EnterprisePartnerID, obj.CacheManagerID);
                }
                if (obj.LanguageID == 0)
                {
                    obj.LanguageID = 1;
                }
                if (obj.DeviceCategoryID == 0)
                {
                    obj.DeviceCategoryID = (int)ValviZa.Enums.DeviceCategory.MobilePhones;
                }
                BussinessLayer.Channels.blCellDe_Online objModule = new BussinessLayer.Channels.blCellDe_Online();
                string customerdocument = string.Empty;
                // The document is uploaded only for non-temporary orders with a non-empty value,
                // and the field is then overwritten with whatever UploadtoSftp returns, which
                // later goes onto the first result row.
                if (obj.CustomerDocument != null && obj.CustomerDocument != "" && !obj.IsTempOrder)
                {
                    BussinessLayer.Channels.blCellDe_Common bl = new BussinessLayer.Channels.blCellDe_Common();
                    string imagename = obj.CustomerDocument;
                    customerdocument = bl.UploadtoSftp(imagename);
                    obj.CustomerDocument = customerdocument;
                }
                EnterpriseChannelMappingDetails objMap = new EnterpriseChannelMappingDetails();
                objMap.EnterprisePartnerID = obj.EnterprisePartnerID;
                // The lookup's result replaces objMap, and its currency, warehouse-received days
                // and return-kit receive days are used later in this method.
                objMap = objbll.GetEnterpriseChannelMappingDetails(objMap);
                if (objMap.WarehouseRecievedDay != null)
                {
                    obj.WarehouseRecievedDay = Convert.ToInt32(objMap.WarehouseRecievedDay);
                }
                obj.CurrencySymbol = objMap.CurrencySymbol;
                dynamic return_var = null;

                // When IMEI is empty no validation runs, and the check below uses the
                // default-constructed result's IsValid.
                ValidateResult objValidate = new ValidateResult();
                if (!string.IsNullOrEmpty(obj.IMEI))
                {
                    objValidate = objbll.IMEIDuplicateValidate(obj);
                }
                if (!objValidate.IsValid)
                {
                    // A duplicate IMEI returns this single status row straight away, so no order
                    // is completed and no mail is queued.
                    List<OrderSuccess> lstOrder = new List<OrderSuccess>();

                    OrderSuccess objOrder = new OrderSuccess();
                    objOrder.OrderStatus = "IMEIDuplicate";
                    objOrder.ErrorMessage = objValidate.ErrorMessage;

                    lstOrder.Add(objOrder);
                    return lstOrder;
                }
                // CurrencyID comes from the channel mapping just before the order is completed, so
                // any value sent by the client is replaced.
                obj.CurrencyID = objMap.CurrencyID;
                return_var = objModule.OnlineOrderCompleteTransaction(obj);


                // Decoded only after the order call, so the business layer receives the symbol as
                // it arrived and the mail shows the decoded form, e.g. "%C2%A3" becomes "£".
                obj.CurrencySymbol = System.Web.HttpUtility.UrlDecode(obj.CurrencySymbol);

                //Send Order Confirmation Mail
                Enterprise ent = new Enterprise();
                ent.EnterprisePartnerID = obj.EnterprisePartnerID;
                var objWarehouse = objModule.GetWarehouseDetail(ent);
                // The warehouse details arrive as a JSON string and are turned into a list here.
                List<WarehouseDetail> lstWare = JsonConvert.DeserializeObject<List<WarehouseDetail>>(objWarehouse);

                if (return_var != null && lstWare != null)
                {
                    // Every warehouse overwrites the fields on every row, so when several
                    // warehouses come back, each row ends with the last warehouse's address; with
                    // warehouses A then B, all rows carry B.
                    foreach (WarehouseDetail w in lstWare)
                    {
                        foreach (dynamic d in return_var)
                        {
                            d.Warehouse = w.Warehouse;
                            d.Address1 = w.Address1;
                            d.Address2 = w.Address2;
                            d.Address3 = w.Address3;
                            d.City = w.City;
                            d.PostCode = w.PostCode;
                            d.State = w.State;
                        }
                    }

                    // Only the first row decides whether mail is sent: its ErrorMessage must be
                    // empty and its OrderStatus must equal the name of the Confirm warehouse
                    // status.
                    if (string.IsNullOrEmpty(Convert.ToString(return_var[0].ErrorMessage)) && Convert.ToString(return_var[0].OrderStatus) == CellDe_ModelLayer.Enums.WarehouseStatus.Confirm.ToString())
                    {
                        loger.LogMessage("Controller : OnlineController, Method : OrderCompleteTransaction Status : " + return_var[0].OrderStatus + ", CustomerID:" + obj.CustomerID, FileLogger.MessageType.Trace);
                        // The first row carries back the uploaded document path, or the original
                        // value when no upload took place.
                        return_var[0].CustomerDocument = obj.CustomerDocument;
                        // Any exception while building or queuing the mail is caught and logged
                        // below, so the completed order is still returned to the caller.
                        try
                        {
                            var OrderDetailID = Convert.ToString(return_var[0].OrderDetailID);
                            loger.LogMessage("Controller : OnlineCOntroller, Method : OrderCompleteTransaction ===== Mail Queue Process Start====== ", FileLogger.MessageType.Trace);

                            // When mail is paused the whole template, attachment and queue step is
                            // skipped.
                            if (!obj.IsConfirmOrderMailPause)
                            {

                            SendEmail objSendmail = new SendEmail();
                            loger.LogMessage("=========================== Complete Order Mail Queue Process Start =========================== ", FileLogger.MessageType.Trace);
                            EmailQueue mailQueue = new EmailQueue();

                            string templateFilePath = "";
                            string WebsiteURL = "";
                            string ContactEmail = "";
                            // AppSettings returns null for a missing key, so ToString throws here
                            // and the inner catch logs it without sending mail.
                            string templateFolder = ConfigurationManager.AppSettings["MailTemplateFolder"].ToString();

                            // obj.LanguageID was already set to 1 when it was 0, so this value
                            // equals obj.LanguageID.
                            int languageId = obj.LanguageID == 0 ? 1 : obj.LanguageID;
                            // A device category above 1 selects a sibling template folder, e.g.
                            // partner 5, language 2, category 3 gives the folder ".../5/2_ITAD".
                            string templateSuffix = obj.DeviceCategoryID > 1 ? "_ITAD" : "";

                            // The shared subjects, website URL and contact email come from this
                            // JSON file in the enterprise folder, read as ISO-8859-1, even when
                            // the default template is chosen below.
                            StreamReader r = new StreamReader(HttpContext.Current.Server.MapPath(templateFolder + ent.EnterprisePartnerID + "/" + languageId + templateSuffix + "/WebsiteURL.json"), Encoding.GetEncoding("iso-8859-1"));
                            WebsiteCommon webCommon = JsonConvert.DeserializeObject<WebsiteCommon>(r.ReadToEnd());
                            r.Close();

                            var EmailSubjectData = "";
                            // A positive enterprise ID picks enterprise-specific templates;
                            // otherwise the "DefaultTemplate" folder is used and WebsiteURL and
                            // ContactEmail stay empty.
                            if (ent.EnterprisePartnerID > 0)
                            {

                                // Paid orders choose their template by logistics choice; if the
                                // key matches neither return kit nor prepaid label, the template
                                // path and subject stay empty.
                                if (!obj.IsZeroValue)
                                {
                                    if (obj.LogisticChoiceKey == CellDe_ModelLayer.Enums.ShipmentAppSettings.ReturnShippingKit)
                                    {

                                        templateFilePath = templateFolder + ent.EnterprisePartnerID + "/" + languageId + templateSuffix + ConfigurationManager.AppSettings["CompleteOrderDropOfftemplatepath"].ToString();
                                        EmailSubjectData = webCommon.CompleteOrderDropOffSubject;

                                    }
                                    else if (obj.LogisticChoiceKey == CellDe_ModelLayer.Enums.ShipmentAppSettings.PrepaidShippingLabel)
                                    {
                                        templateFilePath = templateFolder + ent.EnterprisePartnerID + "/" + languageId + templateSuffix + ConfigurationManager.AppSettings["CompleteOrdertemplatepath"].ToString();
                                        EmailSubjectData = webCommon.EmailSubject;
                                    }
                                }
                                else
                                {
                                    // The recycle template path for zero-value orders does not use
                                    // the "_ITAD" suffix.
                                    templateFilePath = templateFolder + ent.EnterprisePartnerID + "/" + languageId + ConfigurationManager.AppSettings["RecycleCompleteOrdertemplatepath"].ToString();
                                    EmailSubjectData = webCommon.RecycleEmailSubject;
                                }
                                WebsiteURL = webCommon.WebsiteURL;
                                ContactEmail = webCommon.ContactEmail;
                            }
                            else
                            {
                                if (!obj.IsZeroValue)
                                {
                                    templateFilePath = templateFolder + "DefaultTemplate" + ConfigurationManager.AppSettings["CompleteOrdertemplatepath"].ToString();
                                    EmailSubjectData = webCommon.EmailSubject;
                                }
                                else
                                {
                                    templateFilePath = templateFolder + "DefaultTemplate" + ConfigurationManager.AppSettings["RecycleCompleteOrdertemplatepath"].ToString();
                                    EmailSubjectData = webCommon.RecycleEmailSubject;
                                }
                            }
                            // The subject template marks the order number with the "{XXXX}"
                            // placeholder.
                            EmailSubjectData = EmailSubjectData.Replace("{XXXX}", OrderDetailID);
                            if (!string.IsNullOrEmpty(obj.Capacity) && (obj.DeviceCategoryID == Convert.ToInt16(ValviZa.Enums.DeviceCategory.MobilePhones)))
                            {
                                // For mobile phones "64GB" is kept, while "0 GB" parses to 0 and
                                // becomes empty; text that is not a number after removing "GB"
                                // throws and the mail is skipped through the inner catch.
                                obj.Capacity = Convert.ToInt32(obj.Capacity.Replace("GB", "").Trim()) > 0 ? obj.Capacity : "";
                            }
                            TemplateObject_CompleteOrder templateValues = new TemplateObject_CompleteOrder()
                            {
                                LanguageID = languageId,
                                LogisticChoiceKey = obj.LogisticChoiceKey,
                                appBaseUrl = applicationPath + templateFolder.TrimStart(new char[] { '~', '/' }) + ent.EnterprisePartnerID + "/" + languageId,
                                TemplatePath = templateFilePath,
                                OrderDetailID = OrderDetailID,
                                Warehouse = Convert.ToString(return_var[0].Warehouse),
                                Address1 = Convert.ToString(return_var[0].Address1),
                                Address3 = Convert.ToString(return_var[0].Address3),
                                City = Convert.ToString(return_var[0].City),
                                PostCode = Convert.ToString(return_var[0].PostCode),
                                OrderDate = Convert.ToString(return_var[0].CreatedDate),
                                IMEI = obj.IMEI,
                                Make = obj.Make,
                                Model = obj.Model,
                                Capacity = obj.Capacity,
                                QuotedPrice = obj.QuotedPrice,
                                ActualPrice = obj.ActualPrice,
                                PercentageDeduction = obj.PercentageDeduction,
                            };
                            templateValues.CurrencySymbol = Convert.ToString(obj.CurrencySymbol);
                            templateValues.Address2 = Convert.ToString(return_var[0].Address2);
                            templateValues.UserName = obj.EmailAddress;
                            templateValues.CustomerName = obj.FirstName;
                            templateValues.WebsiteURL = WebsiteURL;
                            templateValues.ContactEmail = ContactEmail;
                            templateValues.DeviceCategoryID = obj.DeviceCategoryID;
                            var validateDate = "";
                            // Zero or negative expiry days show "Not available"; otherwise the
                            // date is UTC today plus that many days.
                            if (obj.QuoteExpireDays <= 0)
                            {
                                validateDate = "Not available";
                            }
                            else
                            {
                                DateTime today = DateTime.UtcNow;
                                today = today.AddDays(obj.QuoteExpireDays);
                                // In a custom format "/" becomes the culture's date separator, so
                                // the Replace turns a '-' separator back into '/'.
                                validateDate = today.ToString("dd/MM/yyyy").Replace('-', '/');
                            }
                            templateValues.ExpiryDate = validateDate;
                            templateValues.TermsNCondition = WebsiteURL + "/terms-condition";
                            mailQueue.EmailTo = Convert.ToString(obj.EmailAddress);
                            mailQueue.EmailSubject = Convert.ToString(EmailSubjectData);
                            templateValues.ReturnKitReceiveDays = objMap.ReturnKitReceiveDays;
                            mailQueue.EmailBodyContent = BussinessLayer.Common.ConvertHTML_CompleteOrder(templateValues);
                            // The subscriber header value is parsed here; a non-numeric value
                            // throws and is logged by the inner catch.
                            mailQueue.SubscriberId = Convert.ToInt32(headersData);
                            mailQueue.EventId = Convert.ToInt32(CellDe_ModelLayer.Events.CompleteOrder); //For Complete Order = 1

                            //Attachment
                            string ftpOrderLabelFolder = ConfigurationManager.AppSettings["ftpOrderLabelFolder"].ToString();
                            bool isSftp = false;
                            List<AttachmentsFiles> lstAttachments = new List<AttachmentsFiles>();
                            // OrderDetailID must be numeric here, or the mail is abandoned through
                            // the inner catch.
                            mailQueue.OrderDetailID = Convert.ToInt32(OrderDetailID);
                            AttachmentsFiles attchOne = new AttachmentsFiles();
                            attchOne.FileName = "ShipmentOrder_" + OrderDetailID + ".pdf";
                            // The shipment order PDF is expected in the logistics folder under the
                            // order ID, while the sale agreement and label come from the order
                            // label folder.
                            attchOne.FilePath = Path.Combine(Convert.ToString(ConfigurationManager.AppSettings["ftpFolderNameLogistics"]), OrderDetailID + ".pdf");
                            lstAttachments.Add(attchOne);

                            if (obj.IsRetailOrder)
                            {
                                //Generate Contract
                                BussinessLayer.Channels.blCellDe_Online blonline = new BussinessLayer.Channels.blCellDe_Online();
                                // The sale contract is generated before it is attached, so its
                                // file must already exist under the attachment path given below.
                                blonline.DeviceSaleContract(obj, return_var[0], OrderDetailID);
                                AttachmentsFiles attchContract = new AttachmentsFiles();
                                attchContract.FileName = "SaleAgreement_" + OrderDetailID + ".pdf";
                                attchContract.FilePath = Path.Combine(Convert.ToString(ConfigurationManager.AppSettings["ftpOrderLabelFolder"]), "SaleAgreement_" + OrderDetailID + ".pdf");
                                lstAttachments.Add(attchContract);
                            }
                            if (isSftp)
                            {
                                AttachmentsFiles attchLabel = new AttachmentsFiles();
                                attchLabel.FileName = "Label_" + OrderDetailID + ".pdf";
                                attchLabel.FilePath = Path.Combine(Convert.ToString(ConfigurationManager.AppSettings["ftpOrderLabelFolder"]), OrderDetailID + ".pdf");
                                lstAttachments.Add(attchLabel);
                            }
                            // The shipment PDF is always in the list, so the attachment flags are
                            // set on every mail that reaches this point.
                            if (lstAttachments.Count > 0)
                            {
                                mailQueue.HasAttachment = true;
                                mailQueue.IsSftpLocation = true;
                                mailQueue.Attachments = lstAttachments;
                            }
                            if (obj.DeviceCategoryID > 0)
                            {
                                AttachmentsFiles attchDeviceLabel = new AttachmentsFiles();
                                attchDeviceLabel.FileName = "Label_" + OrderDetailID + ".pdf";
                                attchDeviceLabel.FilePath = Path.Combine(Convert.ToString(ConfigurationManager.AppSettings["ftpOrderLabelFolder"]), OrderDetailID + ".pdf");
                                lstAttachments.Add(attchDeviceLabel);
                            }
                            objSendmail = new SendEmail();

                            // The mail is queued rather than sent directly, with the event ID,
                            // subscriber and order detail ID stored alongside it.
                            objSendmail.AddToMailQueue(mailQueue);
                            loger.LogMessage("********************** Complete Order Mail Queue Process END ********************** ", FileLogger.MessageType.Trace);
                            loger.LogMessage("Controller : OnlineCOntroller, Method : OrderCompleteTransaction ===== Mail Queue Process END ====== ", FileLogger.MessageType.Trace);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Only the exception message is logged, and the caller still receives
                            // the completed order rows.
                            loger.LogMessage("Controller : OnlineCOntroller, Method : OrderCompleteTransaction, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                        }
                    }
                }

                // The business layer's rows are returned even when mail was skipped or failed.
                return return_var;
            }
            catch (Exception ex)
            {
                // Any exception reaching this handler yields an empty 500 response, and the
                // exception itself is not logged here.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
