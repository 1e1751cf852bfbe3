/*
 * Holds the data shapes for lookups (payment and shipment types, identity types, languages,
 * reports, currencies, states), stored complete-order requests, hand-typed IMEIs, inspection
 * pictures and document references. The types only carry values and do no work of their own. The
 * CelleDe_ModelLayer namespace exposes several CellDe_ModelLayer types again through empty
 * subclasses, so code in either namespace uses the same members. SelsaNor_ModelLayer adds the
 * prepaid-number answer and its status names.
 */
using System.Collections.Generic;

namespace CellDe_ModelLayer
{
    /// <summary>The payment (or shipment) types of a dealer country and partner (table PaymentType).</summary>
    public class PaymentIntegrationModel
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string DealerCountryCode { get; set; }
        public int EnterPrisePartnerID { get; set; }
        /// <summary>
        /// The list has no initialiser, so it stays null until a caller assigns it; readers should
        /// not assume an empty list.
        /// </summary>
        public List<PaymentIntegrationData> PaymentTypes { get; set; }
    }

    public class PaymentIntegrationData
    {
        public int PaymentTypeID { get; set; }
        public string PaymentType { get; set; }
        public string PaymentCode { get; set; }
        /// <summary>
        /// Nothing here keeps IsDefault to a single entry; several or none may carry it.
        /// </summary>
        public bool IsDefault { get; set; }
    }

    public class PaymentShipmentTypeModel
    {
        public string DealerCountryCode { get; set; }
        public int EnterPrisePartnerID { get; set; }
        /// <summary>
        /// Shipment types reuse PaymentIntegrationData, so a shipment entry has the same id, name,
        /// code and default flag as a payment entry.
        /// </summary>
        public List<PaymentIntegrationData> ShipmentTypes { get; set; }
    }

    /// <summary>A customer's payout account (table PaymentInformation); holder, account and bank code kept encrypted when IsEncrypted.</summary>
    public class PaymentInformation
    {
        public int CustomerID { get; set; }
        public int EnterprisePartnerID { get; set; }
        public int PaymentTypeID { get; set; }
        public string AccountHolderName { get; set; }
        public string AccountNumber { get; set; }
        public string BankCode { get; set; }
        /// <summary>
        /// The type does no encryption itself, so whoever sets the three account strings must keep
        /// this flag in step with whether they hold cipher text.
        /// </summary>
        public bool IsEncrypted { get; set; }
    }

    public class IdentityTypeModel
    {
        public int IdentityTypeID { get; set; }
        public int LanguageID { get; set; }
        public string IdentityType { get; set; }
    }

    public class LanguageModel
    {
        public int LanguageID { get; set; }
        public string Language { get; set; }
        public string LanguageCode { get; set; }
        public bool IsDefault { get; set; }
    }

    public class Reports
    {
        public int ReportID { get; set; }
        public int LanguageID { get; set; }
        public string ReportName { get; set; }
        public string Description { get; set; }
    }

    public class CurrencyModel
    {
        public int CurrencyID { get; set; }
        public int LanguageID { get; set; }
        public string CurrencyCode { get; set; }
        public string CurrencySymbol { get; set; }
        public string Currency { get; set; }
    }

    public class StateCodeModel
    {
        public string CountryCode { get; set; }
        public string StateCode { get; set; }
        public string State { get; set; }
    }

    /// <summary>A complete-order request kept for later (table TempOrder): read back by the customer's e-mail or the retail store.</summary>
    public class TemporarilyCompleteOrderModel
    {
        public int TempOrderID { get; set; }
        public int EnterprisePartnerID { get; set; }
        public int StoreID { get; set; }
        public int LanguageID { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string IMEI { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Capacity { get; set; }
        /// <summary>
        /// Decimal keeps the amount exact; the price carries no currency, which is why
        /// CurrencySymbol travels beside it.
        /// </summary>
        public decimal QuotedPrice { get; set; }
        public string CurrencySymbol { get; set; }
        public int DeviceCategoryID { get; set; }
        public bool IsMannualOrder { get; set; }
        /// <summary>
        /// Typed as object, so a deserialiser fills it with whatever shape the incoming data has,
        /// and users must check its runtime type before reading it.
        /// </summary>
        public object IdentityType { get; set; }
        public string IdentityValue { get; set; }
        public string CustomerDocument { get; set; }
        public int DelayDays { get; set; }
    }

    public class TempOrderModel
    {
        /// <summary>
        /// A lighter key for a stored order: its id, partner and e-mail, without the order's
        /// content.
        /// </summary>
        public int TempOrderID { get; set; }
        public int EnterprisePartnerID { get; set; }
        public string EmailAddress { get; set; }
    }

    public class TempRetailOrderDetailModel
    {
        public int EnterprisePartnerID { get; set; }
        public int StoreID { get; set; }
    }

    /// <summary>An IMEI typed in by hand for an order detail (table ManualImei).</summary>
    public class ManuallyProcessData
    {
        public int EnterprisePartnerID { get; set; }
        /// <summary>
        /// OrderDetailID is an int here, while DeviceMismatch carries it as text.
        /// </summary>
        public int OrderDetailID { get; set; }
        public int UserID { get; set; }
        public string IMEI { get; set; }
        public string Remarks { get; set; }
    }

    /// <summary>Pictures of an order detail's device (table OrderDetailImage, files under ProductImagesLocation).</summary>
    public class UploadInspectionImages
    {
        public int OrderDetailID { get; set; }
        /// <summary>
        /// Null until assigned, like the other list properties in these models.
        /// </summary>
        public List<CapturingdeviceconditionModel> Images { get; set; }
    }

    public class CapturingdeviceconditionModel
    {
        public int OrderDetailID { get; set; }
        public string ImageType { get; set; }
        public string ImageName { get; set; }
        public string ImagePath { get; set; }
        /// <summary>
        /// ImagePath and ImageBase64String are separate properties, so a sender can fill either
        /// one; nothing here requires one of them.
        /// </summary>
        public string ImageBase64String { get; set; }
        public string CustomerDocument { get; set; }
        public string DeviceconditionImages { get; set; }
    }

    /// <summary>An order detail and partner, each as Base64 of its number.</summary>
    public class DeviceMismatch
    {
        /// <summary>
        /// Both are strings because they hold Base64 text, so a receiver must decode them before
        /// using them as numbers.
        /// </summary>
        public string OrderDetailID { get; set; }
        public string EnterprisePartnerID { get; set; }
    }

    public class CreateShipmentOrder { }
}

namespace CelleDe_ModelLayer
{
    /// <summary>
    /// These empty subclasses add no members. Each one can be passed wherever its CellDe_ModelLayer
    /// base is expected, but a base instance is not one of them.
    /// </summary>
    public class TemporarilyCompleteOrderModel : CellDe_ModelLayer.TemporarilyCompleteOrderModel { }
    public class TempOrderModel : CellDe_ModelLayer.TempOrderModel { }
    public class TempRetailOrderDetailModel : CellDe_ModelLayer.TempRetailOrderDetailModel { }
    public class StateCodeModel : CellDe_ModelLayer.StateCodeModel { }
    public class ManuallyProcessData : CellDe_ModelLayer.ManuallyProcessData { }
    public class CapturingdeviceconditionModel : CellDe_ModelLayer.CapturingdeviceconditionModel { }
    public class DeviceMismatch : CellDe_ModelLayer.DeviceMismatch { }

    /// <summary>A customer's document of an order detail, with its SFTP path encrypted (CryptoLib).</summary>
    public class CustomerEncryptDocument
    {
        public int OrderDetailID { get; set; }
        public string DocumentName { get; set; }
        /// <summary>
        /// Holds the encrypted text of the document's path, not the document's content.
        /// </summary>
        public string EncryptedDocument { get; set; }
    }

    public class OrderDetailModel
    {
        public int OrderDetailID { get; set; }
        public int EnterprisePartnerID { get; set; }
    }

    /// <summary>The captured pictures of an order detail, as the quoted-history report lists them.</summary>
    public class VarianceReportResponse
    {
        public int OrderDetailID { get; set; }
        public int EnterprisePartnerID { get; set; }
        /// <summary>
        /// Evidence is text, paired with ImageType to say which kind of picture it is.
        /// </summary>
        public string Evidence { get; set; }
        public string ImageType { get; set; }
    }
}

namespace SelsaNor_ModelLayer
{
    /// <summary>The answer of the prepaid-number service: Status "Success" or "Failure".</summary>
    public class CommonOutPut
    {
        public string Message { get; set; }
        /// <summary>
        /// Status is text rather than ResponseType, so comparing it means converting, e.g.
        /// ResponseType.Success.ToString() gives "Success".
        /// </summary>
        public string Status { get; set; }
    }

    public enum ResponseType { Success, Failure }
}
