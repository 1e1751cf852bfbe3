/*
 * Defines the shapes behind the online flows: website settings and mail subjects, queued mails
 * with attachments, warehouse quote decisions, diagnostics mails, channel settings, validation
 * results and the values filled into the mail and PDF templates. Two classes extend
 * SelsaNor_ModelLayer bases with CellDe-specific members. The Events and LanguageList enums fix
 * their numbers explicitly or by order, so their integer values are part of the data. The
 * ModelsLayer template objects are matched to their templates by property name.
 */
using System.Collections.Generic;

namespace CellDe_ModelLayer
{
    /// <summary>The partner's website settings of WebsiteURL.json, with the subjects of the online mails.</summary>
    public class WebsiteCommon : SelsaNor_ModelLayer.WebsiteCommon
    {
        public string WebsiteURL { get; set; }
        public string ImagesURLPublic { get; set; }
        public string ContactEmail { get; set; }
        public string DeviceDiagnosticURL { get; set; }
        public string DeviceDiagnosticsSubject { get; set; }
        public string SecretCodeSubject { get; set; }
        public string SubscriberSubject { get; set; }
        public string SubPrintLabelSubject { get; set; }
        public string EmailAccountSubject { get; set; }
        public string EmailSubject { get; set; }
        public string CompleteOrderDropOffSubject { get; set; }
        public string RecycleEmailSubject { get; set; }
        public string DelayOrderSubject { get; set; }
    }

    /// <summary>A queued mail about an order, with its attachments (table EmailQueueAttachment).</summary>
    public class EmailQueue : SelsaNor_ModelLayer.EmailQueue
    {
        /// <summary>
        /// Spelled EnterPrisePartnerID, unlike EnterprisePartnerID in most models here, so code
        /// that matches names exactly must use this casing.
        /// </summary>
        public int EnterPrisePartnerID { get; set; }
        public int OrderDetailID { get; set; }
        /// <summary>
        /// HasAttachment is stored apart from Attachments, so whoever fills one must set the other
        /// to match; IsSftpLocation tells how FilePath is to be read.
        /// </summary>
        public bool HasAttachment { get; set; }
        public bool IsSftpLocation { get; set; }
        public List<AttachmentsFiles> Attachments { get; set; }
    }

    public class AttachmentsFiles
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
    }

    /// <summary>The events the online mails are queued for.</summary>
    public enum Events
    {
        /// <summary>
        /// CompleteOrder is 1 and each later member counts up by one, so PreRefurbishment_Mail is 2
        /// and DelayOrder_Mail is 8; inserting a member earlier would renumber all those after it,
        /// so new events belong at the end.
        /// </summary>
        CompleteOrder = 1, PreRefurbishment_Mail, NonTheftToOnline_OrderPlaced, OnlineSecretCode_Email, NonTheft_StoreOrderCreation,
        OnlineAccountCreation_Email, SuperVisorPasswordMail, DelayOrder_Mail
    }

    /// <summary>The languages of the mail template folders, by their ids.</summary>
    public enum LanguageList
    {
        /// <summary>
        /// The values are fixed, so a LanguageID of 3 maps to French; default(LanguageList) is 0,
        /// which names no member.
        /// </summary>
        English = 1, German = 2, French = 3, Spanish = 4, Italian = 5
    }

    /// <summary>A customer's decision on the price the warehouse quoted for an order detail after inspection.</summary>
    public class WarehouseQuoteRequestModel
    {
        public int EnterprisePartnerID { get; set; }
        public int OrderDetailID { get; set; }
        /// <summary>
        /// IsAccepted carries the decision, while QuotedPrice and CurrencySymbol repeat the quote
        /// it applies to.
        /// </summary>
        public bool IsAccepted { get; set; }
        public decimal QuotedPrice { get; set; }
        public string CurrencySymbol { get; set; }
    }

    public class UpdateWarehouseQuoteResponse
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public int OrderDetailID { get; set; }
        public string OrderStatus { get; set; }
    }

    /// <summary>The device-diagnostics mail: the link to the diagnostics sent to the customer.</summary>
    public class DeviceDiagnosticModel
    {
        public string EmailAddress { get; set; }
        public int LanguageID { get; set; }
        public int EnterprisePartnerID { get; set; }
        public string DeviceDiagnosticURL { get; set; }
    }

    /// <summary>The partner's channel settings (table EnterpriseChannelMapping).</summary>
    public class EnterpriseChannelMappingDetails
    {
        public int EnterprisePartnerID { get; set; }
        /// <summary>
        /// Nullable, so a partner without this setting reads null, while ReturnKitReceiveDays and
        /// CurrencyID read 0 when unset.
        /// </summary>
        public int? WarehouseRecievedDay { get; set; }
        public int CurrencyID { get; set; }
        public string CurrencySymbol { get; set; }
        public int ReturnKitReceiveDays { get; set; }
    }

    public class ValidateResult
    {
        /// <summary>
        /// Starts true, so a fresh result counts as valid until a check sets it to false and fills
        /// ErrorMessage.
        /// </summary>
        public bool IsValid { get; set; } = true;
        public string ErrorMessage { get; set; }
    }

    public class OrderSuccess
    {
        public string OrderStatus { get; set; }
        public string ErrorMessage { get; set; }
    }

    public class Enterprise
    {
        public int EnterprisePartnerID { get; set; }
    }

    /// <summary>A warehouse that receives a partner's devices (table Warehouse).</summary>
    public class WarehouseDetail
    {
        public string Warehouse { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }
        public string State { get; set; }
    }
}

namespace CellDe_ModelLayer
{
    /// <summary>The values of the complete-order mail template.</summary>
    public class TemplateObject_CompleteOrder
    {
        public string TemplatePath { get; set; }
        public string appBaseUrl { get; set; }
        public int LanguageID { get; set; }
        public int DeviceCategoryID { get; set; }
        public string LogisticChoiceKey { get; set; }
        /// <summary>
        /// OrderDetailID and OrderDate are text here, unlike the numeric id elsewhere, so the
        /// caller converts them before filling the template.
        /// </summary>
        public string OrderDetailID { get; set; }
        public string OrderDate { get; set; }
        public string Warehouse { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }
        public string IMEI { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Capacity { get; set; }
        public decimal QuotedPrice { get; set; }
        public decimal ActualPrice { get; set; }
        /// <summary>
        /// PercentageDeduction sits beside QuotedPrice and ActualPrice so the template can show
        /// both prices and the deduction between them.
        /// </summary>
        public decimal PercentageDeduction { get; set; }
        public string CurrencySymbol { get; set; }
        public string UserName { get; set; }
        public string CustomerName { get; set; }
        public string WebsiteURL { get; set; }
        public string ContactEmail { get; set; }
        public string ExpiryDate { get; set; }
        public string TermsNCondition { get; set; }
        public int ReturnKitReceiveDays { get; set; }
    }
}

namespace CellDe_ModelLayer.Enums
{
    /// <summary>
    /// Confirm is the only member, so its value is 0, the same as default(WarehouseStatus).
    /// </summary>
    public enum WarehouseStatus { Confirm }

    /// <summary>The logistics choices of an order.</summary>
    public static class ShipmentAppSettings
    {
        /// <summary>
        /// Plain string constants; comparing with them by == is an exact, case-sensitive match.
        /// </summary>
        public const string ReturnShippingKit = "ReturnShippingKit", PrepaidShippingLabel = "PrepaidShippingLabel";
    }
}

namespace ValviZa.Enums
{
    /// <summary>
    /// MobilePhones is 1, so a DeviceCategoryID of 1 matches it and 0 matches no member.
    /// </summary>
    public enum DeviceCategory { MobilePhones = 1 }
}

namespace ModelsLayer
{
    /// <summary>The values of the HTML templates (mails and PDFs): each {Name} in the template is the property Name.</summary>
    public class TemplateObject_CustomerRequest
    {
        public string TemplatePath { get; set; }
        /// <summary>
        /// Placeholders follow property names as spelled, so templates must write {appBaseUrl} and
        /// {websiteURL} in this lower-case form.
        /// </summary>
        public string appBaseUrl { get; set; }
        public string websiteURL { get; set; }
        public string SignName { get; set; }
        public string CustomerEmail { get; set; }
        public string CustomerName { get; set; }
        public string TheftCheck { get; set; }
        public string Subject { get; set; }
    }

    public class TemplateObject_SecretCode
    {
        public string TemplatePath { get; set; }
        public string appBaseUrl { get; set; }
        public string SecretCode { get; set; }
        public string ContactEmail { get; set; }
        public string CustomerName { get; set; }
    }

    public class TemplateObject_AccountCreated
    {
        public string TemplatePath { get; set; }
        public string appBaseUrl { get; set; }
        /// <summary>
        /// QrCode is text, so the picture has to be supplied in a form the template can embed.
        /// </summary>
        public string QrCode { get; set; }
        public string WebsiteURL { get; set; }
        public string FirstName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
    }
}
