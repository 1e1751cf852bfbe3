/*
 * Handles the online customer's account steps: secret codes stored with an expiry computed by
 * SQLite, customer lookup by e-mail within a partner, registration, password resend and uploads.
 * GetCustomerDetails is the shared lookup behind code issue and the registered-email check.
 * ResendAccountPassword builds on ResendPassword's JSON and needs an HTTP request in progress to
 * form its base URL. Registration and quote decisions are passed on to blCellDe_Online.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Hosting;
using BusinessLayer.Utility;
using CellDe_ModelLayer;
using CryptoLib;
using ModelLayer_Transaction;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BussinessLayer.Channels
{
    /// <summary>Online customers: secret codes (valid for 15 minutes), registration, passwords, quote decisions and order checks.</summary>
    public partial class blCellDe_Common
    {
        /// <summary>
        /// One column list, shared by the customer lookups, so that they map the same CustomerModel
        /// fields.
        /// </summary>
        private const string CustomerColumns = "CustomerID, EnterprisePartnerID, FirstName, LastName, EmailAddress, MobileNumber, TheftCheck";

        /// <summary>Stores a new code for the e-mail address (obj.IsValidate false) or checks the code given against the stored one.</summary>
        public SuccessStatus ManageSecretCode(SecretCodeModel obj)
        {
            // A missing address is refused before any row is written or checked.
            if (string.IsNullOrWhiteSpace(obj.EmailAddress)) return new SuccessStatus { Message = "EmailAddress is required", CustomerName = "" };
            if (!obj.IsValidate)
            {
                // The code comes from obj.SecretCode; it is not generated here. OR REPLACE lets a
                // new code overwrite a row with the same unique key. The expiry is SQLite's
                // current UTC time plus 15 minutes.
                Db.Execute(@"INSERT OR REPLACE INTO SecretCode (EmailAddress, EnterprisePartnerID, SecretCode, ExpiryDateUTC)
                    VALUES (@EmailAddress, @EnterprisePartnerID, @SecretCode, datetime('now', '+15 minutes'))", obj);
                // The code is issued whether or not a customer exists; an unknown address just
                // gives an empty CustomerName.
                var customer = GetCustomerDetails(new OrderDetails { EmailAddress = obj.EmailAddress, EnterprisePartnerID = obj.EnterprisePartnerID });
                return new SuccessStatus { Status = true, Message = "Secret code issued", CustomerName = customer == null ? "" : (customer.FirstName + " " + customer.LastName).Trim() };
            }
            // Email, partner and code must all match and the expiry must still be ahead. Expired
            // rows are not removed; they simply stop matching.
            bool valid = Db.QueryArray(@"SELECT 1 FROM SecretCode WHERE EmailAddress = @EmailAddress AND EnterprisePartnerID = @EnterprisePartnerID
                AND SecretCode = @SecretCode AND ExpiryDateUTC > datetime('now')", obj).Count > 0;
            return new SuccessStatus { Status = valid, Message = valid ? "Valid secret code" : "Invalid or expired secret code", CustomerName = "" };
        }

        /// <summary>The customer of the partner with the e-mail address, or null.</summary>
        public CustomerModel GetCustomerDetails(OrderDetails obj)
        {
            // When several customers match, the first row is used; none gives null.
            return Db.Query<CustomerModel>("SELECT " + CustomerColumns + " FROM Customer WHERE EmailAddress = @EmailAddress AND EnterprisePartnerID = @EnterprisePartnerID",
                new { obj.EmailAddress, obj.EnterprisePartnerID }).FirstOrDefault();
        }

        /// <summary>
        /// Registered means a Customer row with this address exists for the partner, with or
        /// without a password.
        /// </summary>
        public SuccessStatus IsEmailRegistered(SecretCodeModel obj)
        {
            bool known = GetCustomerDetails(new OrderDetails { EmailAddress = obj.EmailAddress, EnterprisePartnerID = obj.EnterprisePartnerID }) != null;
            return new SuccessStatus { Status = known, Message = known ? "Email address registered" : "Email address not registered" };
        }

        /// <summary>Registers the customer with a generated password (left encrypted in obj.Password); Message is the new CustomerID, refint its theft check.</summary>
        public SuccessStatus AddOnlineCustomer(OnlineCustomerRequestModal obj)
        {
            // Only when the caller gave no password is an 8-character random one made; it is
            // encrypted before storing.
            if (string.IsNullOrEmpty(obj.Password)) obj.Password = Crypto.EncryptString(Common.RandomString(8));
            // AddCustomer answers JSON text; Status, CustomerID, Message and TheftCheck are read
            // from it, and the casts throw if those fields are missing.
            var added = JObject.Parse(new blCellDe_Online().AddCustomer(obj));
            bool ok = (bool)added["Status"];
            // On success Message carries the new CustomerID instead of a text message.
            return new SuccessStatus { Status = ok, Message = ok ? (string)added["CustomerID"] : (string)added["Message"], refint = ok ? (int)added["TheftCheck"] : 0 };
        }

        public UpdateWarehouseQuoteResponse CustomerQuoteAcceptReject(WarehouseQuoteRequestModel obj)
        {
            return new blCellDe_Online().WarehouseQuoteAcceptReject(obj, obj.EnterprisePartnerID);
        }

        public UpdateWarehouseQuoteResponse CustomerUnexpectedQuoteAcceptReject(WarehouseQuoteRequestModel obj)
        {
            return new blCellDe_Online().WarehouseUnexpectedQuoteAcceptReject(obj, obj.EnterprisePartnerID);
        }

        /// <summary>The account of the e-mail address (of the partner, when given) as JSON of a UserModel; IsValidUser when it has a password.</summary>
        public string ResendPassword(UserModel obj)
        {
            // A partner of 0 searches all partners. Only rows with a password count. IsValidUser
            // is the constant 1, so a found account reads as valid.
            var user = Db.Query<UserModel>(@"SELECT EnterprisePartnerID, EmailAddress, FirstName, Password, 1 AS IsValidUser FROM Customer
                WHERE EmailAddress = @EmailAddress AND (@EnterprisePartnerID = 0 OR EnterprisePartnerID = @EnterprisePartnerID) AND Password IS NOT NULL",
                new { obj.EmailAddress, obj.EnterprisePartnerID }).FirstOrDefault();
            // When nothing is found, only EmailAddress is set and IsValidUser keeps its default,
            // false.
            return JsonConvert.SerializeObject(user ?? new UserModel { EmailAddress = obj.EmailAddress });
        }

        /// <summary>Queues the account's password mail (template ResendPasswordTemplatePath of the partner).</summary>
        public SuccessStatus ResendAccountPassword(UserModel obj)
        {
            // Goes through ResendPassword's JSON so that both methods use the same lookup rules.
            var user = JsonConvert.DeserializeObject<UserModel>(ResendPassword(obj));
            if (!user.IsValidUser) return new SuccessStatus { Message = "No account for the email address" };
            // Partner 0 or less uses the DefaultTemplate folder instead of a partner folder.
            string folder = ConfigurationManager.AppSettings["MailTemplateFolder"], partner = user.EnterprisePartnerID > 0 ? user.EnterprisePartnerID.ToString() : "DefaultTemplate";
            // The stored password is encrypted; it is decrypted only for the mail body.
            user.Password = Crypto.DecryptString(user.Password);
            user.TemplatePath = folder + partner + ConfigurationManager.AppSettings["ResendPasswordTemplatePath"];
            user.appBaseUrl = HttpContext.Current.Request.Url.GetLeftPart(UriPartial.Authority) + "/" + folder.TrimStart('~', '/') + partner;
            // The mail is queued, not sent here, so success only means it was queued.
            new SendEmail().AddToMailQueue(new EmailQueue
            {
                EmailTo = user.EmailAddress, EmailSubject = "Password", EmailBodyContent = Common.ConvertHTML_UserDetails(user),
                EnterPrisePartnerID = user.EnterprisePartnerID, EventId = (int)Events.SuperVisorPasswordMail
            });
            return new SuccessStatus { Status = true, Message = "Password sent" };
        }

        /// <summary>Uploads a customer document (Base64, or a data URL) by SFTP to the ftpCustomerDocumentFolder; gives its file name.</summary>
        public string UploadtoSftp(string document)
        {
            string name = "CustomerDocument_" + Guid.NewGuid().ToString("N") + ".jpeg";
            // Everything after the first comma is decoded, which removes a data URL prefix. With
            // no comma, IndexOf gives -1 and the whole string is decoded.
            Sftp.Upload(ConfigurationManager.AppSettings["ftpCustomerDocumentFolder"] + name, Convert.FromBase64String(document.Substring(document.IndexOf(',') + 1)));
            return name;
        }

        public EnterpriseChannelMappingDetails GetEnterpriseChannelMappingDetails(EnterpriseChannelMappingDetails obj)
        {
            // With no mapping row, the request object comes back as is, so its currency fields
            // keep whatever the caller set.
            return Db.Query<EnterpriseChannelMappingDetails>("SELECT * FROM EnterpriseChannelMapping WHERE EnterprisePartnerID = @EnterprisePartnerID",
                new { obj.EnterprisePartnerID }).FirstOrDefault() ?? obj;
        }

        /// <summary>An IMEI is a duplicate while an order of the partner holds it.</summary>
        public ValidateResult IMEIDuplicateValidate(OnlineCustomerRequestModal obj)
        {
            // Any order detail of the partner with this IMEI counts, whatever its status; other
            // partners' orders are ignored.
            bool taken = Db.QueryArray(@"SELECT 1 FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID
                WHERE d.IMEI = @IMEI AND o.EnterprisePartnerID = @EnterprisePartnerID", new { obj.IMEI, obj.EnterprisePartnerID }).Count > 0;
            return new ValidateResult { IsValid = !taken, ErrorMessage = taken ? "An order already holds the IMEI " + obj.IMEI : null };
        }
    }
}
