/*
 * Exposes Web API endpoints for an online order flow: customer registration, order completion,
 * one-time secret codes, quote decisions, lookups and image retrieval. Most actions create a
 * blCellDe_Common object per call, pass the request model through and return its status object.
 * Errors are logged and, in most actions, their message is returned on that status.
 * AddOnlineCustomer and OrderCompleteTransaction first call ManageSecretCode in validate mode and
 * stop with its status if the code is rejected. After that they may save base64 images, read
 * per-partner, per-language WebsiteURL.json settings under MailTemplateFolder, render a PDF and
 * queue or send emails. The only state kept across calls is the singleton logger; every other
 * value comes from configuration, the current HttpContext request or the request model.
 */
using BussinessLayer;
using BussinessLayer.Channels;
using CellDe_ModelLayer;
using CryptoLib;
using ValviZa.Utility;
using FileLogger;
using ModelLayer_Transaction;
using ModelsLayer;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Mail;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace ValviZa.Controllers
{
    [CompressFilter]
    public partial class OnlineController : ApiController
    {
        /// <summary>
        /// One logger instance from FileLogger.SingleInstance, shared by every action in this
        /// controller for entry messages and error messages.
        /// </summary>
        FileLogger.FileLogger loger = FileLogger.FileLogger.SingleInstance;

        /// <summary>
        /// Completes an online order in four steps. It validates the secret code through
        /// ManageSecretCode, hands the request to ChannelsCommon.Ch_OrderCompleteTransaction, and
        /// only on success does the follow-up work. With serviceDetail present, that work stores
        /// the signature and prints the refurbishing report. Without it, the work produces the
        /// pre-refurbishment PDF and the mails. The returned Status is whatever was last assigned.
        /// So an exception in the follow-up work after a successful channel call still returns
        /// Status true, with the exception message in Message.
        /// </summary>
        [HttpPost]
        [Route("gateway/OnlineOrderCompleteTransaction")]
        public async Task<object> OrderCompleteTransaction(OnlineCustomerRequestModal obj)
        {
            #region Definition
            SuccessStatus status = new SuccessStatus();
            // A LanguageID of 0 is treated as unset and becomes 1 before any template folder path
            // is built from it.
            if (obj.LanguageID == 0)
            {
                obj.LanguageID = 1;
            }
            status.Status = false;
            #endregion Definition
            try
            {
                loger.LogMessage("Controller : OnlineController, Method : OrderCompleteTransaction, EmailAddress : " + obj.EmailAddress, MessageType.INFO);

                // IsValidate = true makes ManageSecretCode check SecretCodeInput against the
                // stored code instead of generating and mailing a new one. IsLogin = false skips
                // loading customer details.
                var secretCodeRequest = new SecretCodeModel { EmailAddress = obj.EmailAddress, SecretCode = obj.SecretCodeInput, IsValidate = true, IsLogin = false, EnterprisePartnerID = obj.EnterprisePartnerID };
                // The cast holds because ManageSecretCode returns a SuccessStatus on every path.
                SuccessStatus successStatus = (SuccessStatus)await ManageSecretCode(secretCodeRequest);

                // A rejected code returns ManageSecretCode's own status, with its Message, so the
                // order never reaches the channel layer.
                if (successStatus.Status == false)
                {
                    return successStatus;
                }


                #region Definition
                ChannelsCommon channel = new ChannelsCommon();
                #endregion Definition

                #region Temporary Skip For Partner
                // For enterprise partner 3, IsOrderProceed is forced to false before the channel
                // call. When serviceDetail is null and the user is not B2B, the pre-refurbishment
                // PDF branch below therefore runs for that partner.
                if (obj.EnterprisePartnerID == 3)
                {
                    obj.IsOrderProceed = false;
                }
                #endregion Partner
                // The channel result is reused below: refstr as the order detail ID, refint as the
                // customer ID, and Message as the PDF file name.
                status = await channel.Ch_OrderCompleteTransaction(obj);

                if (status.Status)
                {
                    // When serviceDetail is present, the signature image is stored and a
                    // refurbishing report printed. Otherwise the customer details, PDF and mail
                    // path runs.
                    if (obj.serviceDetail != null)
                    {
                        // SignImage must be base64 image data. A malformed string throws here and
                        // lands in the outer catch after the channel call has already succeeded.
                        MemoryStream ms = new MemoryStream(Convert.FromBase64String(obj.serviceDetail.SignImage));
                        System.Drawing.Image returnImage = System.Drawing.Image.FromStream(ms);
                        System.Drawing.Bitmap currentImage = new System.Drawing.Bitmap(returnImage);

                        // The file name comes from the current time with seven fractional-second
                        // digits. The same name is used for both saved copies and is passed to the
                        // report as SignImage.
                        string signimage = DateTime.Now.ToString("ddmmyyyyHmmssfffffff") + ".jpeg";
                        String signpath = ConfigurationManager.AppSettings["slipSignatureFilePath"].ToString() + signimage;
                        if (signpath != null)
                        {
                            currentImage.Save(signpath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        // The first bitmap is disposed and a new one is built from returnImage for
                        // the second folder. returnImage and ms stay undisposed until after both
                        // saves, because Image.FromStream needs its stream for the image's
                        // lifetime.
                        currentImage.Dispose();
                        currentImage = null;
                        currentImage = new System.Drawing.Bitmap(returnImage);
                        // The second copy goes to slipSignatureFilePath_Store under the same file
                        // name, so both folders hold identical files.
                        signpath = ConfigurationManager.AppSettings["slipSignatureFilePath_Store"].ToString() + signimage;
                        if (signpath != null)
                        {
                            currentImage.Save(signpath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        currentImage.Dispose(); returnImage.Dispose(); ms.Dispose();


                        // Anonymous object for PrintRefurbishingReport. It takes the order detail
                        // ID from the channel result and the saved signature file name rather than
                        // the base64 data, and fixes IsReCheckQC to false and
                        // PaymentTransactionNumber to empty.
                        var obj_serviceDetail = new
                        {
                            OrderDetailID = status.refstr,
                            DealerCode = obj.serviceDetail.DealerCode,
                            Address1 = obj.serviceDetail.Address1,
                            Address2 = obj.serviceDetail.Address2,
                            Address3 = obj.serviceDetail.Address3,
                            PostalCode = obj.serviceDetail.PostalCode,
                            City = obj.serviceDetail.City,
                            Country = obj.serviceDetail.Country,
                            StoreName = obj.serviceDetail.StoreName,
                            TechnicianName = obj.serviceDetail.TechnicianName,
                            TransactionChannel = obj.serviceDetail.TransactionChannel,
                            TransactionTime = obj.serviceDetail.TransactionTime,
                            InvoiceNo = obj.serviceDetail.InvoiceNo,
                            SignImage = signimage.ToString(),
                            IMEI = obj.serviceDetail.IMEI,
                            EnterprisePartnerPartnersCode = obj.serviceDetail.EnterprisePartnerPartnersCode,
                            Price = obj.serviceDetail.Price,
                            IsReCheckQC = false,
                            TechnicalServiceComment = obj.serviceDetail.TechnicalServiceComment,
                            PaymentTransactionNumber = "",
                            CallOrigin = obj.serviceDetail.CallOrigin,
                            PickedDate = obj.serviceDetail.PickedDate,
                            TechnicalServiceTermsConditions = obj.serviceDetail.TechnicalServiceTermsConditions,
                            IsTermsConditions = obj.serviceDetail.IsTermsConditions
                        };
                        // The report status is not inspected; the method still returns the channel
                        // status.
                        SuccessStatus success = (SuccessStatus)await PrintRefurbishingReport(obj_serviceDetail);
                    }
                    else
                    {
                        #region Permission

                        // Customer details are fetched by email and partner ID so that TheftCheck
                        // can be shown in the PDF template below. A null result is handled there.
                        CustomerModel model = (CustomerModel)await GetCustomerDetails(new { EmailAddress = obj.EmailAddress, EnterprisePartnerID = obj.EnterprisePartnerID, });

                        #endregion Permission


                        #region Without Checksum
                        // Only orders that are neither proceeding nor B2B get the
                        // pre-refurbishment PDF and customer mail. The isSendMail block further
                        // down runs whatever this condition gives.
                        if (!obj.IsOrderProceed && !obj.IsB2BUser)
                        {
                            #region Definition
                            string filename = DateTime.Now.ToString("ddmmyyyyHmmssfffffff") + ".jpeg";
                            ImageProcess imageProcess = new ImageProcess();
                            string signFolder = ConfigurationManager.AppSettings["signPath"].ToString();
                            // DealerSign names a .txt file inside the signPath folder that holds
                            // the dealer signature as text.
                            string path = String.Concat(signFolder, obj.DealerSign, ".txt");
                            // IsWithinFolder rejects DealerSign values that resolve outside
                            // signPath, for example through ..\ segments. The exception goes to
                            // the outer catch and its message is returned.
                            if (!IsWithinFolder(signFolder, path))
                            {
                                throw new UnauthorizedAccessException("Invalid dealer signature.");
                            }
                            // The file content is handed to ImageProcess.SaveImages, which stores
                            // it under signaturePath as filename. The text file is then deleted,
                            // so a second completion with the same DealerSign fails at this read.
                            string signString = System.IO.File.ReadAllText(path);
                            imageProcess.SaveImages(filename, signString, ConfigurationManager.AppSettings["signaturePath"].ToString());
                            System.IO.File.Delete(path);
                            #endregion Definition

                            string id = "";
                            string path2 = ConfigurationManager.AppSettings["MailTemplateFolder"].ToString();
                            // Settings are read from
                            // MailTemplateFolder/{partner}/{language}/WebsiteURL.json. The
                            // LanguageList cast followed by Convert.ToInt16 yields the number
                            // again, so LanguageID 2 gives the folder segment "2".
                            WebsiteCommon websiteCommon = JsonConvert.DeserializeObject<WebsiteCommon>(File.ReadAllText(HttpContext.Current.Server.MapPath(path2 + obj.EnterprisePartnerID + "/" + Convert.ToInt16((LanguageList)
                                  ((Int16)obj.LanguageID)) + "/" + "WebsiteURL.json")));

                            string websiteURL = websiteCommon.WebsiteURL;
                            string PublicURL = websiteCommon.ImagesURLPublic;
                            string subject = websiteCommon.SubPrintLabelSubject;
                            // Here this always equals obj.LanguageID, since that was already
                            // defaulted to 1 at the top.
                            int languageID = obj.LanguageID == 0 ? 1 : obj.LanguageID;
                            // A partner ID above 0 uses that partner's own pre-refurbishment
                            // template under its language folder. An ID of 0 or less falls back to
                            // DefaultTemplate with no language segment.
                            if (obj.EnterprisePartnerID > 0)
                            {
                                id = path2 + obj.EnterprisePartnerID + "/" + languageID + ConfigurationManager.AppSettings["PreRefurbishmentDocument"].ToString();


                            }
                            else
                            {
                                id = path2 + "DefaultTemplate" + ConfigurationManager.AppSettings["PreRefurbishmentDocument"].ToString();
                            }
                            var request = HttpContext.Current.Request;
                            string appBaseUrl = request.Url.GetLeftPart(UriPartial.Authority) + "/";

                            TemplateObject_CustomerRequest org = new TemplateObject_CustomerRequest();

                            org.appBaseUrl = appBaseUrl + path2.TrimStart('~', '/') + obj.EnterprisePartnerID + "/" + Convert.ToInt16(((LanguageList)
                                   ((Int16)obj.LanguageID)));
                            org.websiteURL = PublicURL;
                            org.SignName = filename;

                            org.CustomerEmail = obj.EmailAddress;
                            org.TemplatePath = id;

                            // TheftCheck 2 maps to "No-Service". Any other value, or no customer
                            // record, maps to "Yes".
                            org.TheftCheck = model != null && model.TheftCheck == 1 ? "Yes" : model != null && model.TheftCheck == 2 ? "No-Service" : "Yes";
                            // An empty FirstName shows "Customer"; otherwise first and last name
                            // are joined with a space.
                            org.CustomerName = (obj.FirstName != "") ? obj.FirstName + " " + obj.LastName : "Customer";

                            #region AddPdfGeneration
                            GeneratePdf genrate = new GeneratePdf();
                            // The PDF is named after status.Message from the channel call and
                            // written under pdfGeneration plus Pre_Refurbishment/.
                            string publicpath = (ConfigurationManager.AppSettings["pdfGeneration"].ToString() + "Pre_Refurbishment/" + status.Message + ".pdf");
                            genrate.GeneratePDF(org, publicpath);

                            #region Email To Customer

                            // The mail body is rendered from the same template object as the PDF.
                            // The mail is only queued here, not sent.
                            EmailQueue emailQ = new EmailQueue();
                            emailQ.EmailTo = Convert.ToString(obj.EmailAddress);
                            emailQ.EmailSubject = Convert.ToString(subject);
                            emailQ.EmailBodyContent = Common.ConvertHTML_EmailPreCondition(org);
                            // This mail always uses subscriber 12 instead of a value from the
                            // request or headers.
                            emailQ.SubscriberId = 12;
                            emailQ.EventId = Convert.ToInt32(Events.PreRefurbishment_Mail);

                            SendEmail sendEmail = new SendEmail();
                            sendEmail.AddToMailQueue(emailQ);
                            #endregion Email To Customer
                            #endregion AddPdfGeneration
                        }
                        #endregion Without Checksum


                        #region Send Email
                        // isSendMail works as a switch: any non-empty value enables the order
                        // email, while a missing or empty setting disables it.
                        string sendMail = (ConfigurationManager.AppSettings["isSendMail"] != null) ? ConfigurationManager.AppSettings["isSendMail"].ToString() : "";

                        if (sendMail != "" && sendMail != null)
                        {
                            OrderDetails details = new OrderDetails();
                            details.EnterprisePartnerID = obj.EnterprisePartnerID;
                            details.OrderDetailID = status.refstr;
                            details.CustomerID = status.refint;
                            details.DeviceModelRepairLabourID = 1;

                            // IsDeviceMatched is inverted into IsDeviceMismatched: null gives
                            // false, true gives false, false gives true.
                            details.IsDeviceMismatched = obj.IsDeviceMatched == null ? false : (bool)obj.IsDeviceMatched ? false : true;
                            SendEmail svcSendEmail = new SendEmail();

                            // The order email is built from these IDs by SendEmail.Send.
                            // DeviceModelRepairLabourID is fixed to 1, and CustomerID comes from
                            // refint.
                            await svcSendEmail.Send(details);
                        }
                        #endregion Send Email
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is returned; status.Status keeps its last value.
                loger.LogMessage("Controller : OnlineController, Method : OrderCompleteTransaction, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                status.Message = ex.Message;
            }


            return status;
        }

        /// <summary>
        /// Queues a device diagnostics email to _obj.EmailAddress and returns "success". On any
        /// failure it logs and answers with HTTP 500 instead of a status object.
        /// </summary>
        [HttpPost]
        [Route("api/Online/SendEmail")]
        public string SendEmail(DeviceDiagnosticModel _obj)
        {
            try
            {
                loger.LogMessage("Controller : OnlineController, Method : SendEmail", MessageType.INFO);
                string mailTemplateFolder = ConfigurationManager.AppSettings["MailTemplateFolder"].ToString();

                string path2 = mailTemplateFolder;

                EmailQueue emailQ = new EmailQueue();
                emailQ.EmailTo = _obj.EmailAddress;
                // LanguageID 0 becomes 1 and is used directly as the language folder segment of
                // WebsiteURL.json.
                int languageID = _obj.LanguageID == 0 ? 1 : _obj.LanguageID;


                WebsiteCommon websiteCommon = JsonConvert.DeserializeObject<WebsiteCommon>(File.ReadAllText(HttpContext.Current.Server.MapPath(path2 + _obj.EnterprisePartnerID + "/" + languageID + "/" + "WebsiteURL.json")));
                // DeviceDiagnosticURL is copied onto the request model because
                // ConvertHTML_DeviceDiagnostics renders the body from that model.
                _obj.DeviceDiagnosticURL = websiteCommon.DeviceDiagnosticURL;
                string subject = websiteCommon.DeviceDiagnosticsSubject;
                emailQ.EmailSubject = subject;

                emailQ.EmailBodyContent = Common.ConvertHTML_DeviceDiagnostics(_obj);
                // This mail uses the NonTheftToOnline_OrderPlaced event id and leaves SubscriberId
                // unset.
                emailQ.EventId = Convert.ToInt16(Events.NonTheftToOnline_OrderPlaced);

                SendEmail sendMail = new SendEmail();
                sendMail.AddToMailQueue(emailQ);

                loger.LogMessage("Controller : OnlineController , Method : SendEmail, :Email Pushed to Queue ", MessageType.INFO);
            }
            catch (Exception ex)
            {
                loger.LogMessage("mCheck-Wrapper-Service : ApiController , Method : SendEmail, Error : " + ex.Message.ToString(), MessageType.ERROR);
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }
            return "success";
        }



        /// <summary>
        /// Serves two modes on one endpoint. With IsValidate false, it generates a new code, stores
        /// it through blCellDe_Common.ManageSecretCode and mails it. With IsValidate true, the
        /// supplied code is checked by that same business call, and if IsLogin is set the customer
        /// details are attached. Callers in this controller use validate mode and gate their work
        /// on Status. Any exception sets Status false and returns its message.
        /// </summary>
        [HttpPost]
        [Route("gateway/ManageSecretCode")]
        public async Task<object> ManageSecretCode(SecretCodeModel obj)
        {
            SuccessStatus status = new SuccessStatus();
            int languageID = obj.LanguageID == 0 ? 1 : obj.LanguageID;
            status.Status = false;
            try
            {
                loger.LogMessage("Controller : OnlineController, Method : ManageSecretCode, EmailAddress : " + obj.EmailAddress, MessageType.INFO);

                SendEmail sendEmail = new SendEmail();

                String Message = "";

                if (!obj.IsValidate)
                {
                    // A four-digit code from GenerateRandomNo replaces any SecretCode the caller
                    // sent.
                    var Code = GenerateRandomNo();
                    obj.SecretCode = Code.ToString();
                }

                #region Manage Secret Code At DB
                blCellDe_Common bL = new blCellDe_Common();
                #region 
                // IsEncrypted is taken from configuration and overrides the caller's value. A
                // missing setting converts to false.
                bool IsEncrypted = Convert.ToBoolean(ConfigurationManager.AppSettings["IsEncrypted"]);
                obj.IsEncrypted = IsEncrypted;
                #endregion
                status = bL.ManageSecretCode(obj);
                #endregion Manage Secret Code At DB
                #region Send SecretCode Mail
                // Mail goes out only when a new code was generated and the business layer reported
                // it stored.
                if (status.Status && !obj.IsValidate)
                {
                    var request = HttpContext.Current.Request;
                    string SubscriberProductID = "0";
                    string EnterPrisePartnerID = "";
                    string secretCodeSubject = "";
                    string contactEmail = "";
                    // Without the headers, SubscriberProductID stays "0" and EnterPrisePartnerID
                    // stays empty. In this method the partner comes from the header, not from
                    // obj.EnterprisePartnerID.
                    if (request.Headers["SubscriberProductID"] != null)
                    {
                        SubscriberProductID = request.Headers.GetValues("SubscriberProductID").FirstOrDefault();
                    }
                    if (request.Headers["EnterPrisePartnerID"] != null)
                    {
                        EnterPrisePartnerID = request.Headers.GetValues("EnterPrisePartnerID").FirstOrDefault();
                    }
                    string id = "";

                    string mailTemplateFolder = ConfigurationManager.AppSettings["MailTemplateFolder"].ToString();
                    // Device categories above 1 read settings from a language folder with an _ITAD
                    // suffix, e.g. "2_ITAD". The template path built below does not use the
                    // suffix.
                    string itadSuffix = obj.DeviceCategoryID > 1 ? "_ITAD" : "";

                    if (EnterPrisePartnerID != "")
                    {
                        // The settings file is read as ISO-8859-1. Without a partner header,
                        // subject and contact email stay empty and the default template is used.
                        using (StreamReader rea = new StreamReader(HttpContext.Current.Server.MapPath(mailTemplateFolder + EnterPrisePartnerID + "/" + languageID + itadSuffix + "/" + "WebsiteURL.json"), Encoding.GetEncoding("iso-8859-1")))
                        {
                            WebsiteCommon websiteCommon = JsonConvert.DeserializeObject<WebsiteCommon>(rea.ReadToEnd());
                            secretCodeSubject = websiteCommon.SecretCodeSubject;
                            contactEmail = websiteCommon.ContactEmail;
                        }
                         id = mailTemplateFolder + EnterPrisePartnerID + "/" + languageID + ConfigurationManager.AppSettings["SecretCodeTemplatepath"].ToString();


                    }
                    else
                    {
                         id = mailTemplateFolder + "DefaultTemplate" + ConfigurationManager.AppSettings["SecretCodeTemplatepath"].ToString();
                    }

                    string appBaseUrl = request.Url.GetLeftPart(UriPartial.Authority) + "/";


                    Message = (obj.SecretCode != null) ? obj.SecretCode : "";
                    string Year = DateTime.Now.Year.ToString();

                    TemplateObject_SecretCode org = new TemplateObject_SecretCode();
                    // With no partner header, EnterPrisePartnerID is empty, so the language number
                    // follows the template folder directly.
                    org.appBaseUrl = appBaseUrl + mailTemplateFolder.TrimStart('~', '/') + EnterPrisePartnerID + "/" + languageID;
                    org.SecretCode = obj.SecretCode;
                    org.TemplatePath = id;
                    org.ContactEmail = contactEmail;
                    // Name precedence: first the name returned by the business layer if it is not
                    // empty, then the caller's CustomerName, and finally "Customer".
                    org.CustomerName = status.CustomerName != "" ? status.CustomerName :
                                                 (obj.CustomerName == "" || obj.CustomerName == null) ? "Customer" : obj.CustomerName;

                    // When IsResendButtonClicked is set, the mail is sent synchronously over SMTP
                    // using host, port, sender credentials and the SSL flag from configuration.
                    // Otherwise it is added to the mail queue.
                    if (obj.IsResendButtonClicked)
                    {
                        using (MailMessage mail = new MailMessage())
                        {
                            mail.DeliveryNotificationOptions = DeliveryNotificationOptions.OnFailure;
                            mail.IsBodyHtml = true;
                            mail.Subject = Convert.ToString(secretCodeSubject);
                            mail.Priority = MailPriority.Normal;
                            mail.Body = Convert.ToString(Common.ConvertHTML_SecretCode(org));
                            mail.From = new MailAddress(ConfigurationManager.AppSettings["EmailFrom"], ConfigurationManager.AppSettings["EmailDisplayName"]);
                            mail.To.Add(Convert.ToString(obj.EmailAddress));

                            using (SmtpClient smtp = new SmtpClient(ConfigurationManager.AppSettings["EmailHost"], Convert.ToInt32(ConfigurationManager.AppSettings["EmailPort"])))
                            {
                                smtp.UseDefaultCredentials = false;
                                NetworkCredential mailCredentials = new NetworkCredential(
                                    ConfigurationManager.AppSettings["EmailFrom"], ConfigurationManager.AppSettings["EmailPassword"]);
                                smtp.Credentials = mailCredentials;
                                smtp.EnableSsl = Convert.ToBoolean(ConfigurationManager.AppSettings["Email_EnableSsl"]);
                                smtp.DeliveryMethod = SmtpDeliveryMethod.Network;
                                // A failed send is logged and tried once more. A second failure
                                // reaches the outer catch, which returns Status false with the
                                // message, although the new code is already stored.
                                try
                                {
                                    smtp.Send(mail);
                                }
                                catch (Exception e)
                                {
                                    loger.LogMessage("Controller : OnlineCOntroller, Method : ManageSecretCode, Exception :  " + e.Message.ToString(), MessageType.ERROR);
                                    smtp.Send(mail);
                                }
                            }
                        }

                    }
                    else
                    {
                        EmailQueue emailQ = new EmailQueue();
                        emailQ.EmailTo = Convert.ToString(obj.EmailAddress);
                        emailQ.EmailSubject = Convert.ToString(secretCodeSubject);
                        emailQ.EmailBodyContent = Common.ConvertHTML_SecretCode(org);
                        // The SubscriberProductID header must be numeric, or Convert.ToInt32
                        // throws here.
                        emailQ.SubscriberId = Convert.ToInt32(SubscriberProductID);
                        emailQ.EventId = Convert.ToInt32(Events.OnlineSecretCode_Email);
                        SendEmail sendMail = new SendEmail();
                        sendMail.AddToMailQueue(emailQ);
                    }

                    status.Status = true;
                }
                #endregion
                else if (status.Status && obj.IsLogin)
                {
                    CustomerModel customer = new CustomerModel();
                    OrderDetails details = new OrderDetails();
                    details.EmailAddress = obj.EmailAddress;
                    details.EnterprisePartnerID = obj.EnterprisePartnerID;
                    details.IsEncrypted = obj.IsEncrypted;
                    customer = bL.GetCustomerDetails(details);
                    status.CustomerDetail = customer;

                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : ManageSecretCode, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                status.Message = ex.Message.ToString();
                status.Status = false;
            }
            return status;
        }

        /// <summary>
        /// Marked with HmacAuthentication. It passes the email, with the configured IsEncrypted
        /// flag, to blCellDe_Common.IsEmailRegistered and returns that status or the exception
        /// message.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/IsEmailRegistered")]
        public async Task<object> IsEmailRegistered(SecretCodeModel obj)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;
            try
            {
                loger.LogMessage("Controller : OnlineController, Method : IsEmailRegistered, EmailAddress : " + obj.EmailAddress, MessageType.INFO);

                #region Manage Secret Code At DB
                bool IsEncrypted = Convert.ToBoolean(ConfigurationManager.AppSettings["IsEncrypted"]);
                obj.IsEncrypted = IsEncrypted;
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.IsEmailRegistered(obj);

                #endregion Manage Secret Code At DB

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : IsEmailRegistered, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                status.Message = ex.Message.ToString();
            }
            return status;
        }
      

        /// <summary>
        /// Registers an online customer after validating the secret code. After a successful insert
        /// it may save the customer image. Category 1 then renders the pre-refurbishment PDF,
        /// queues the customer mail and optionally sends the order email. Category 2 queues the
        /// account-credential mail instead. On success status.Message is parsed as a number
        /// (subscriber and customer ID) and names the PDF, so it must hold digits.
        /// </summary>
        [HttpPost]
        [Route("gateway/AddOnlineCustomer")]
        public async Task<object> AddOnlineCustomer(OnlineCustomerRequestModal obj)
        {

            #region Definition
            SuccessStatus status = new SuccessStatus();
            if (obj.LanguageID == 0)
            {
                obj.LanguageID = 1;
            }
            status.Status = false;
            #endregion Definition
            try
            {

                var secretCodeRequest = new SecretCodeModel { EmailAddress = obj.EmailAddress, SecretCode = obj.SecretCodeInput, IsValidate = true, IsLogin = false, EnterprisePartnerID = obj.EnterprisePartnerID };
                SuccessStatus successStatus = (SuccessStatus)await ManageSecretCode(secretCodeRequest);

                if (successStatus.Status == false)
                {
                    return successStatus;
                }
                loger.LogMessage("NewCustomerRequest", MessageType.INFO);
                loger.LogMessage("EmailAddress : " + obj.EmailAddress + ", EnterprisePartnerID : " + obj.EnterprisePartnerID, MessageType.INFO);
               
               
                blCellDe_Common bL = new blCellDe_Common();

                #region Website URL Changes
                if (obj.WebsiteURL != null && obj.WebsiteURL != "")
                {
                    obj.WebsiteURL = obj.WebsiteURL.Replace("https://", "").Replace("http://", "").Replace("www.", "").Replace("WWW.", "").Split('/')[0].Trim().ToLower();
                }
                #endregion

                // The business layer receives the already normalized WebsiteURL.
                status = bL.AddOnlineCustomer(obj);

                string id = "";

                string path2 = ConfigurationManager.AppSettings["MailTemplateFolder"].ToString();

                string websiteURL = "";
                string appBaseUrl = "";

                if (status.Status)
                {
                    #region Definition
                    var request = HttpContext.Current.Request;
                    MemoryStream ms;
                    System.Drawing.Image returnImage;
                    System.Drawing.Bitmap currentImage;
                    string imageName = "";
                    #endregion Definition
                    #region Save Customer Imeage
                    // An optional base64 customer image is saved as JPEG under
                    // slipSignatureFilePath. Its file name becomes SignName in the template below,
                    // and it stays empty when no image was sent.
                    if (!string.IsNullOrEmpty(obj.CustomerImage))
                    {
                        ms = new MemoryStream(Convert.FromBase64String(obj.CustomerImage));
                        returnImage = System.Drawing.Image.FromStream(ms);
                        currentImage = new System.Drawing.Bitmap(returnImage);
                        imageName = DateTime.Now.ToString("ddmmyyyyHmmssfffffff") + ".jpeg";
                        String signpath = ConfigurationManager.AppSettings["slipSignatureFilePath"].ToString() + imageName;
                        if (signpath != null)
                        {
                            currentImage.Save(signpath, System.Drawing.Imaging.ImageFormat.Jpeg);
                        }
                        currentImage.Dispose(); returnImage.Dispose(); ms.Dispose();
                    }
                    #endregion 
                    // Only device category 1 gets the PDF and customer mail in this method.
                    if (obj.DeviceCategoryID == 1)
                    {

                        #region Website URL Changes
                        if (obj.WebsiteURL != null && obj.WebsiteURL != "" && obj.WebsiteURL != "robotest.cloud-portal.example" && obj.WebsiteURL != "robotest.online-portal.example")
                        {
                            WebsiteCommon webCommon = JsonConvert.DeserializeObject<WebsiteCommon>(File.ReadAllText(HttpContext.Current.Server.MapPath(path2 + obj.EnterprisePartnerID + "/" + Convert.ToInt16((LanguageList)
                                  ((Int16)obj.LanguageID)) + "/" + "WebsiteURL.json")));
                            webCommon.WebsiteURL = obj.WebsiteURL;

                        }
                        #endregion
                        #region Definition
                        GeneratePdf generate = new GeneratePdf();


                        // Partner and language settings are loaded for the mail. If the caller's
                        // WebsiteURL differs from the configured one, ignoring case, the caller's
                        // host replaces it for this mail only.
                        var WebsiteURLData = JsonConvert.DeserializeObject<WebsiteCommon>(File.ReadAllText(HttpContext.Current.Server.MapPath(path2 + obj.EnterprisePartnerID + "/" + Convert.ToInt16((LanguageList)
                                 ((Int16)obj.LanguageID)) + "/" + "WebsiteURL.json")));



                        #endregion Definition
                        if (obj.WebsiteURL != null)
                        {
                            if (WebsiteURLData.WebsiteURL.ToLower() != obj.WebsiteURL.ToLower())
                            {
                                WebsiteURLData.WebsiteURL = obj.WebsiteURL;
                                // For one listed host the contact email is also replaced by a
                                // fixed address.
                                WebsiteURLData.ContactEmail = obj.WebsiteURL == "partner-test.online-portal.example" ? "test@online-portal.example" : WebsiteURLData.ContactEmail;

                            }
                        }

                        websiteURL = WebsiteURLData.WebsiteURL;
                        string PublicURL = WebsiteURLData.ImagesURLPublic;


                        string subject = WebsiteURLData.SubscriberSubject;

                        // Partner 22 gets a fixed subject that ends in status.refint instead of
                        // SubscriberSubject.
                        if (obj.EnterprisePartnerID == 22)
                        {
                            subject = "RepairDesk: Your repair order " + status.refint;
                        }

                        int languageID = obj.LanguageID == 0 ? 1 : obj.LanguageID;

                        if (obj.EnterprisePartnerID > 0)
                        {
                            id = path2 + obj.EnterprisePartnerID + "/" + languageID + ConfigurationManager.AppSettings["PreRefurbishmentDocument"].ToString();


                        }
                        else
                        {
                            id = path2 + "DefaultTemplate" + ConfigurationManager.AppSettings["PreRefurbishmentDocument"].ToString();
                        }


                        appBaseUrl = request.Url.GetLeftPart(UriPartial.Authority) + "/";

                        if (obj.WebsiteURL != null)
                        {
                            // For the two listed test hosts, the website URL, public image URL and
                            // subject are replaced with fixed values.
                            if (obj.WebsiteURL.ToLower() == "robotest.cloud-portal.example" || obj.WebsiteURL.ToLower() == "robotest.online-portal.example")
                            {
                                websiteURL = "www.cloud-portal.example";
                                PublicURL = "www.cloud-portal.example/";
                                subject = "Thanks for using mCheck CloUd";
                            }
                        }

                        TemplateObject_CustomerRequest org = new TemplateObject_CustomerRequest();

                        org.appBaseUrl = appBaseUrl + path2.TrimStart('~', '/') + obj.EnterprisePartnerID + "/" + Convert.ToInt16(((LanguageList)
                               ((Int16)obj.LanguageID))) ;
                              
                        org.websiteURL = PublicURL;
                        org.SignName = imageName;

                        org.CustomerEmail = obj.EmailAddress;
                        org.TemplatePath = id;

                        // Here status.refint is read as the theft-check value: 2 gives
                        // "No-Service", anything else gives "Yes".
                        org.TheftCheck = status.refint == 1 ? "Yes" : status.refint == 2 ? "No-Service" : "Yes";
                        org.CustomerName = (obj.FirstName != "") ? obj.FirstName + " " + obj.LastName : "Customer";

                        #region Condition Issue
                        // refint is cleared after it is read, so a caller of this branch always
                        // receives 0 in refint.
                        status.refint = 0;
                        #endregion Condition Issue
                        org.Subject = subject;
                        #region AddPdfGeneration
                      
                        // status.Message names the PDF here and is converted to the subscriber ID
                        // below. A non-numeric message throws at that conversion, after the PDF
                        // has been written.
                        string publicpath = (ConfigurationManager.AppSettings["pdfGeneration"].ToString() + "Pre_Refurbishment/" + status.Message + ".pdf");
                        generate.GeneratePDF(org, publicpath);

                        #region Email To Customer

                        EmailQueue emailQ = new EmailQueue();
                        emailQ.EmailTo = Convert.ToString(obj.EmailAddress);
                        emailQ.EmailSubject = Convert.ToString(subject);
                        emailQ.EmailBodyContent = Common.ConvertHTML_EmailPreCondition(org);
                        // Unlike the queue entry in OrderCompleteTransaction, this one also
                        // carries the partner ID.
                        emailQ.EnterPrisePartnerID = Convert.ToInt32(obj.EnterprisePartnerID); 
                        emailQ.SubscriberId = Convert.ToInt32(status.Message);
                        emailQ.EventId = Convert.ToInt32(Events.NonTheft_StoreOrderCreation);

                        SendEmail sendEmail = new SendEmail();
                        sendEmail.AddToMailQueue(emailQ);
                        #endregion Email To Customer
                        #endregion AddPdfGeneration
                    }
                    string sendMail = (System.Configuration.ConfigurationManager.AppSettings["isSendMail"] != null) ? System.Configuration.ConfigurationManager.AppSettings["isSendMail"].ToString() : "";

                    // Unlike OrderCompleteTransaction, the order email here also requires
                    // DeviceCategoryID 1. CustomerID is parsed from status.Message rather than
                    // taken from refint.
                    if (sendMail != "" && sendMail != null && obj.DeviceCategoryID == 1)
                    {
                        OrderDetails details = new OrderDetails();
                        details.EnterprisePartnerID = obj.EnterprisePartnerID;
                        details.OrderDetailID = status.refstr;
                        details.CustomerID = Convert.ToInt32(status.Message);
                        details.DeviceModelRepairLabourID = 1;

                        details.IsDeviceMismatched = obj.IsDeviceMatched == null ? false : (bool)obj.IsDeviceMatched ? false : true;
                        SendEmail svcSendEmail = new SendEmail();
                       
                        await svcSendEmail.Send(details);
                    }


                    // Category 2 customers get an account mail carrying their credentials. The
                    // call is synchronous, and its exceptions are caught by the outer handler.
                    if(obj.DeviceCategoryID == 2)
                    {
                        SendAccountCredential(obj);
                    }
                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : AddOnlineCustomer, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                status.Message = ex.Message.ToString();
            }
            return status;
        }
        /// <summary>
        /// Queues the account-creation mail for a new customer. Settings always come from language
        /// folder 1 of the partner. A partner ID of 0 or less uses the default template and leaves
        /// the website URL empty. The decrypted password and the email as user name go into the
        /// template object, so both appear in the rendered body.
        /// </summary>
        public void SendAccountCredential(OnlineCustomerRequestModal obj)
        {
            string subscriberProductID = "0";
            int enterprisePartnerID = obj.EnterprisePartnerID;
            int storeID = obj.StoreID;
            string storeType = ConfigurationManager.AppSettings["StoreType"];
            string Qrcode = "";
            string mailTemplateFolder = ConfigurationManager.AppSettings["MailTemplateFolder"].ToString();

            if (obj.EnterprisePartnerID > 0)
            {
                // The QR code image path is built from the partner folder and the QrCodeImage
                // setting, with no language segment.
                Qrcode = mailTemplateFolder + obj.EnterprisePartnerID + ConfigurationManager.AppSettings["QrCodeImage"].ToString();


            }
            else
            {
                Qrcode = mailTemplateFolder + "DefaultTemplate" + ConfigurationManager.AppSettings["QrCodeImage"].ToString();
            }
            var request = HttpContext.Current.Request;

            var appBaseUrl = request.Url.GetLeftPart(UriPartial.Authority) + "/";
            if (request.Headers["SubscriberProductID"] != null)
            {
                subscriberProductID = request.Headers.GetValues("SubscriberProductID").FirstOrDefault();
            }

            loger.LogMessage("============= Account Creation Mail Queue Process Start  ====== ", MessageType.INFO);

            string websiteURL = "";
            string id = "";
            int languageId = 1;

            #region Website URL Changes

            // Read before the partner check, so a partner ID of 0 still needs a
            // 0/1/WebsiteURL.json file under the template folder.
            WebsiteCommon websiteCommon = JsonConvert.DeserializeObject<WebsiteCommon>(File.ReadAllText(HttpContext.Current.Server.MapPath(mailTemplateFolder + obj.EnterprisePartnerID + "/" + languageId + "/" + "WebsiteURL.json")));
            
            if (obj.EnterprisePartnerID > 0)
            {
                id = mailTemplateFolder + obj.EnterprisePartnerID + ConfigurationManager.AppSettings["AccountTemplatepath"].ToString();
                websiteURL = websiteCommon.WebsiteURL;

            }
            else
            {
                id = mailTemplateFolder + "DefaultTemplate" + ConfigurationManager.AppSettings["AccountTemplatepath"].ToString();
            }

            string subject = websiteCommon.EmailAccountSubject;


            TemplateObject_AccountCreated org = new TemplateObject_AccountCreated();
            org.QrCode = Qrcode;
            org.appBaseUrl = appBaseUrl + mailTemplateFolder.TrimStart('~', '/') + obj.EnterprisePartnerID ;
            org.WebsiteURL = websiteURL;
            org.FirstName = obj.FirstName;
            org.TemplatePath = id;
            org.UserName = obj.EmailAddress;
            // obj.Password arrives encrypted and is decrypted with Crypto.DecryptString for the
            // template.
            org.Password = Crypto.DecryptString(obj.Password);

            EmailQueue emailQ = new EmailQueue();

            emailQ.EmailTo = Convert.ToString(obj.EmailAddress);
            emailQ.EmailSubject = Convert.ToString(subject);
            emailQ.EmailBodyContent = Common.ConvertHTML_AccountCreation(org);
            // The header value must parse as an integer; an absent header leaves "0".
            emailQ.SubscriberId = Convert.ToInt32(subscriberProductID);
            emailQ.EventId = Convert.ToInt32(Events.OnlineAccountCreation_Email);

            SendEmail sendMail = new SendEmail();
            sendMail.AddToMailQueue(emailQ);

           
            loger.LogMessage("********************** Account Creation Mail Queue Process END ********************** ", MessageType.INFO);
            #endregion
        }

        /// <summary>
        /// Checks that filePath, after normalization, lies under the folder named by folderPrefix.
        /// The base is the directory part of prefix plus "_", with a separator re-added. So
        /// C:\signs\ gives C:\signs\, while C:\signs without a trailing separator gives C:\. The
        /// trailing separator stops C:\signs2\x from matching C:\signs. GetFullPath resolves ..
        /// segments, so C:\signs\..\x.txt becomes C:\x.txt and the check fails. Case is ignored,
        /// and a null prefix resolves against the current directory.
        /// </summary>
        private static bool IsWithinFolder(string folderPrefix, string filePath)
        {
            string baseDir = Path.GetDirectoryName(Path.GetFullPath((folderPrefix ?? "") + "_"));
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(filePath);
            return fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Returns a code from 1000 to 9998. Four random bytes from RandomNumberGenerator form a
        /// uint, which is reduced modulo 8999 (max minus min) and added to 1000. For example, a
        /// value of 10000 gives 10000 % 8999 = 1001, so the code is 2001.
        /// </summary>
        public int GenerateRandomNo()
        {
            int _min = 1000;
            int _max = 9999;
            using (RandomNumberGenerator _rdm = RandomNumberGenerator.Create())
            {
                byte[] bytes = new byte[4];
                _rdm.GetBytes(bytes);
                uint value = BitConverter.ToUInt32(bytes, 0);
                return _min + (int)(value % (uint)(_max - _min));
            }
        }

        /// <summary>
        /// Marked with HmacAuthentication. It passes the customer's quote decision to
        /// blCellDe_Common.CustomerQuoteAcceptReject. On an exception it logs and returns an empty
        /// UpdateWarehouseQuoteResponse with no error text.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/WarehouseQuoteAcceptReject")]
        public async Task<object> WarehouseQuoteAcceptReject(WarehouseQuoteRequestModel obj)
        {
            UpdateWarehouseQuoteResponse status = new UpdateWarehouseQuoteResponse();
            try
            {
                // obj is concatenated into the log text, so what gets logged depends on the
                // model's ToString.
                loger.LogMessage("Controller : OnlineController, Method : WarehouseQuoteAcceptReject, CustomerQuoteAcceptReject : " + obj, MessageType.INFO);

                blCellDe_Common bL = new blCellDe_Common();
                status = bL.CustomerQuoteAcceptReject(obj);

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : WarehouseQuoteAcceptReject, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
            }
            return status;
        }

        /// <summary>
        /// Same shape as WarehouseQuoteAcceptReject but for unexpected quotes, through
        /// CustomerUnexpectedQuoteAcceptReject. Errors likewise return an empty response.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/WarehouseUnexpectedQuoteAcceptReject")]
        public async Task<object> WarehouseUnexpectedQuoteAcceptReject(WarehouseQuoteRequestModel obj)
        {
            UpdateWarehouseQuoteResponse status = new UpdateWarehouseQuoteResponse();
            try
            {
                loger.LogMessage("Controller : OnlineController, Method : WarehouseUnexpectedQuoteAcceptReject, CustomerQuoteAcceptReject : " + obj, MessageType.INFO);

                blCellDe_Common bL = new blCellDe_Common();
                status = bL.CustomerUnexpectedQuoteAcceptReject(obj);
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : WarehouseUnexpectedQuoteAcceptReject, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
            }
            return status;
        }
       
        /// <summary>
        /// Delegates to ResendAccountPassword. A failure logs the email address and returns Status
        /// false with the exception message.
        /// </summary>
        [HttpPost]
        [Route("gateway/ResendPassword")]
        public async Task<object> ResendPassword(UserModel obj)
        {
            SuccessStatus status = new SuccessStatus();
            try
            {
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.ResendAccountPassword(obj);
            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineController, Method : ResendPassword, EmailAddress : " + obj.EmailAddress + " ,Exception : " + ex.Message.ToString(), MessageType.ERROR);
                status.Status = false;
                status.Message = ex.Message;
            }
            return status;
        }

        /// <summary>
        /// EnterprisePartnerID and the optional LanguageID come from the route. An explicit 0
        /// language becomes 1, while an omitted one is passed on as null.
        /// </summary>
        [HttpGet]
        [Route("gateway/GetIdentityType/{EnterprisePartnerID}/{LanguageID?}")]
        public async Task<object> GetIdentityType(int EnterprisePartnerID = 0 ,int? LanguageID=null)
        {
            SuccessStatus status = new SuccessStatus();
            try
            {

                if(LanguageID == 0)
                {
                    LanguageID = 1;
                }
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.GetIdentityTYpe(EnterprisePartnerID,LanguageID);

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : GetIdentityType, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                status.Message = ex.Message.ToString();
            }
            return status;
        }

        /// <summary>
        /// Looks up the payment integration for the dealer country code and partner. On an error
        /// the fresh model is returned with Status false and no message.
        /// </summary>
        [HttpPost]
        [Route("gateway/GetPaymentIntegrationType")]
        public async Task<object> GetPaymentIntegrationType(PaymentIntegrationModel _obj)
        {
            PaymentIntegrationModel status = new PaymentIntegrationModel();
            status.Status = false;
            try
            {
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.GetPaymentIntegrationType(_obj.DealerCountryCode, _obj.EnterPrisePartnerID);

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : GetPaymentIntegration, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                return status;

            }
            return status;
        }


        /// <summary>
        /// LanguageID 0 becomes 1 before the report lookup. Errors are logged and return Status
        /// false without a message.
        /// </summary>
        [HttpPost]
        [Route("gateway/GetReports")]
        public async Task<object> GetReports(Reports _obj)
        {
            SuccessStatus status = new SuccessStatus();
            try
            {

                if (_obj.LanguageID == 0)
                {
                    _obj.LanguageID = 1;
                }
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.GetReports(_obj);

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : GetReports, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                status.Status = false;
            }
            return status;
        }

        /// <summary>
        /// Same pattern as GetPaymentIntegrationType, but for shipment type. An error returns the
        /// fresh model with Status false.
        /// </summary>
        [HttpPost]
        [Route("gateway/GetPaymentShipmentType")]
        public async Task<object> GetPaymentShipmentType(PaymentIntegrationModel _obj)
        {
            PaymentIntegrationModel status = new PaymentIntegrationModel();
            status.Status = false;
            try
            {
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.GetPaymentShipmentType(_obj.DealerCountryCode, _obj.EnterPrisePartnerID);

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : GetPaymentShipmentType, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                return status;

            }
            return status;
        }

        /// <summary>
        /// Stores payment information with IsEncrypted taken from configuration, overriding the
        /// caller's value. Errors return the exception message.
        /// </summary>
        [HttpPost]
        [Route("gateway/AddCustomerPaymentInformation")]
        public async Task<object> AddCustomerPaymentInformation(PaymentInformation _obj)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;
            try
            {
                blCellDe_Common bL = new blCellDe_Common();
                bool IsEncrypted = Convert.ToBoolean(ConfigurationManager.AppSettings["IsEncrypted"]);
                _obj.IsEncrypted = IsEncrypted;
                status = bL.AddCustomerPaymentInformation(_obj);

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : AddCustomerPaymentInformation, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                status.Message = ex.Message.ToString();
                return status;

            }
            return status;
        }

        /// <summary>
        /// The error log records only a fixed text; the exception message goes back in
        /// status.Message.
        /// </summary>
        [HttpGet]
        [Route("gateway/GetLanguage/{EnterprisePartnerID}")]
        public async Task<object> GetLanguage(int EnterprisePartnerID)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;

            try
            {
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.GetLanguage(EnterprisePartnerID);

            }
            catch (Exception ex)
            {
                loger.LogMessage("OnlineController | GetLanguage ", MessageType.ERROR);
                status.Message = ex.Message;
                return status;

            }
            return status;
        }

        /// <summary>
        /// Parameterless language lookup from the business layer, with the same error handling as
        /// GetLanguage.
        /// </summary>
        [HttpGet]
        [Route("gateway/GetLanguageForTortevio")]
        public async Task<object> GetLanguageForTortevio()
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;

            try
            {
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.GetLanguageForTortevio();

            }
            catch (Exception ex)
            {
                loger.LogMessage("OnlineController | GetLanguageForTortevio ", MessageType.ERROR);
                status.Message = ex.Message;
                return status;

            }
            return status;
        }

        /// <summary>
        /// Saves order data temporarily through the business layer. Errors return Status false with
        /// the message and are not logged.
        /// </summary>
        [HttpPost]
        [Route("gateway/save-complete-order-info-temporarily")]
        public async Task<object> SaveCompleteOrderInfoTemporarily(TemporarilyCompleteOrderModel obj)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;

            try
            {
                blCellDe_Common bl = new blCellDe_Common();
                status = bl.SaveCompleteOrderInfoTemporarily(obj);

            }
            catch (Exception ex)
            {
                status.Message = ex.Message;
                return status;
            }
            return status;
        }

        /// <summary>
        /// Stores inspection images through the business layer. Errors return Status false with the
        /// message and are not logged.
        /// </summary>
        [HttpPost]
        [Route("gateway/upload-inspection-images")]
        public async Task<object> UploadInspectionImages(UploadInspectionImages inspection)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;

            try
            {
                blCellDe_Common bl = new blCellDe_Common();
                status = bl.UploadInspectionImages(inspection);

            }
            catch (Exception ex)
            {
                status.Message = ex.Message;
                return status;
            }
            return status;
        }

        /// <summary>
        /// Reads a temporary order. Errors return Status false with the message and are not logged.
        /// </summary>
        [HttpPost]
        [Route("gateway/get-temp-order")]
        public async Task<object> GetTempOrder(TempOrderModel obj)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;

            try
            {
                blCellDe_Common bl = new blCellDe_Common();
                status = bl.GetTempOrder(obj);

            }
            catch (Exception ex)
            {
                status.Message = ex.Message;
                return status;
            }
            return status;
        }

        /// <summary>
        /// Reads temporary retail order details. Errors return Status false with the message and
        /// are not logged.
        /// </summary>
        [HttpPost]
        [Route("gateway/get-temp-retail-order")]
        public async Task<object> GetTempRetailOrderDetails(TempRetailOrderDetailModel obj)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;

            try
            {
                blCellDe_Common bl = new blCellDe_Common();
                status = bl.GetTempRetailOrderDetails(obj);

            }
            catch (Exception ex)
            {
                status.Message = ex.Message;
                return status;
            }
            return status;
        }

        /// <summary>
        /// State code lookup. Errors are logged and the message returned; Status is not preset
        /// here.
        /// </summary>
        [HttpPost]
        [Route("gateway/GetStateCode")]
        public async Task<object> GetStateCode(StateCodeModel obj)
        {
            SuccessStatus status = new SuccessStatus();
            try
            {
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.GetStateCode(obj);

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : GetStateCode, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                status.Message = ex.Message.ToString();
                return status;

            }
            return status;
        }

        /// <summary>
        /// Stores a manually entered IMEI. Errors return Status false with the message and are not
        /// logged.
        /// </summary>
        [HttpPost]
        [Route("gateway/save-imei-manually")]
        public async Task<object> SaveImeiManually(ManuallyProcessData obj)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;

            try
            {
                blCellDe_Common bl = new blCellDe_Common();
                status = bl.SaveImeiManually(obj);
            }
            catch (Exception ex)
            {
                status.Message = ex.Message;
                return status;
            }
            return status;
        }

        /// <summary>
        /// Like GetIdentityType: an explicit LanguageID of 0 becomes 1, while an omitted one is
        /// passed as null to GetCurrency.
        /// </summary>
        [HttpGet]
        [Route("gateway/GetCurrency/{EnterprisePartnerID}/{LanguageID?}")]
        public async Task<object> GetCurrency(int EnterprisePartnerID,int? LanguageID = null)
        {
            SuccessStatus status = new SuccessStatus();
            try
            {
                if (LanguageID == 0)
                {
                    LanguageID = 1;
                }

                blCellDe_Common bL = new blCellDe_Common();
                status = bL.GetCurrency(EnterprisePartnerID,LanguageID);

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : GetCurrency, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                status.Message = ex.Message.ToString();
                return status;
            }
            return status;
        }

        /// <summary>
        /// Unlike most actions here, a failure answers with HTTP 500 rather than a status object.
        /// The order detail ID comes from the route as a string.
        /// </summary>
        [HttpGet]
        [Route("gateway/get-customer-encrypted-doc/{OrderDetailID}")]
        public async Task<object> GetCustomerEncryptedData(string OrderDetailID)
        {
            CustomerModel status = new CustomerModel();


            try
            {
                blCellDe_Common bl = new blCellDe_Common();
                status = bl.GetCustomerEncryptedData(OrderDetailID);

            }
            catch (Exception ex)
            {
                loger.LogMessage("Controller : OnlineCOntroller, Method : GetCustomerEncryptedData, Exception :  " + ex.Message.ToString(), MessageType.ERROR);
                throw new HttpResponseException(HttpStatusCode.InternalServerError);
            }

            return status;
        }

        [HttpPost]
        [Route("gateway/generate-Courier")]
        public async Task<object> generate_Courier(CreateShipmentOrder obj)
        {
            
            object status = new SuccessStatus();
            return status;
        }

        /// <summary>
        /// Stores captured condition images through the business layer. Errors return Status false
        /// with the message.
        /// </summary>
        [HttpPost]
        [Route("gateway/capturing-condition-images")]
        public async Task<object> CapturingConditionImages(CapturingdeviceconditionModel obj)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;

            try
            {
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.CapturingConditionImages(obj);
            }
            catch (Exception ex)
            {
                status.Message = ex.Message;
                return status;
            }
            return status;
        }


        /// <summary>
        /// Fetches the captured-image report and inlines each image file as base64. Every
        /// ListObject entry is cast to CapturingdeviceconditionModel, so an entry of another type
        /// throws and goes to the catch.
        /// </summary>
        [HttpPost]
        [Route("gateway/GetImageCapturedReportByID")]
        public async Task<object> GetImageCapturedReportByID(DeviceMismatch obj)
        {
            SuccessStatus status = new SuccessStatus();
            status.Status = false;

            try
            {
                blCellDe_Common bL = new blCellDe_Common();
                status = bL.GetImageCapturedReportByID(obj);

                if(status.Status)
                {
                    if(status.ListObject != null && status.ListObject.Count > 0)
                    {
                        foreach(var list in status.ListObject)
                        {
                            CapturingdeviceconditionModel img = (CapturingdeviceconditionModel)list;
                            // Entries with an empty or null ImagePath are left without
                            // ImageBase64String.
                            if(img.ImagePath != "" && img.ImagePath!=null)
                            {
                                // ImagePath is taken as relative to the ProductImagesLocation
                                // setting and appended to it as is.
                                string _path = ConfigurationManager.AppSettings["ProductImagesLocation"].ToString() + img.ImagePath;
                                // A missing or unreadable file throws and stops the loop. The
                                // catch returns the business status, whose Status may already be
                                // true, with Message set and only the earlier entries filled.
                                byte[] buffer = File.ReadAllBytes(_path);
                                img.ImageBase64String = Convert.ToBase64String(buffer);
                            }
                            
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                status.Message = ex.Message;
                return status;
            }
            return status;
        }
    }
}
