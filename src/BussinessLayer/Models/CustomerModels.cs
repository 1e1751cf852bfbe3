/*
 * Plain data classes that carry customers, order requests, secret codes, users and operation
 * results between callers, with no logic of their own. The SelsaNor_ModelLayer types hold the
 * definitions, and each CellDe_ModelLayer type of the same name is an empty subclass of one of
 * them, so it has the same properties and is accepted wherever its base is. Property names act as
 * a contract: FillTemplate turns each one into a {Name} placeholder and Db turns each one into an
 * @Name parameter, both matched by exact name and case, so renaming a property leaves the matching
 * template text or SQL parameter unmatched.
 */
using System.Collections.Generic;

namespace SelsaNor_ModelLayer
{
    /// <summary>A customer of a partner (table Customer); the password is kept encrypted and never answered.</summary>
    public class CustomerModel
    {
        public int CustomerID { get; set; }
        public int EnterprisePartnerID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNumber { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }
        public string StateCode { get; set; }
        public int TheftCheck { get; set; }
        public List<CelleDe_ModelLayer.CustomerEncryptDocument> CustomerDocuments { get; set; }
    }

    /// <summary>A customer's request (CustomerID 0 is a new customer): registration, an online order of a device with its price
    /// and logistics choice, or a trade-in at a store (the device's SKU id and IMEI and the quoted price).</summary>
    public class OnlineCustomerRequestModal : CustomerModel
    {
        public int StoreID { get; set; }
        public string TransactionId { get; set; }
        public string IDnumber { get; set; }
        public string PlaceNumber { get; set; }
        public int DeviceID { get; set; }
        public string DeviceFUllName { get; set; }
        public string IMEI { get; set; }
        public string CurrencySymbol { get; set; }
        public decimal QuotedPrice { get; set; }
        public int CacheManagerID { get; set; }
        public int LanguageID { get; set; }
        public int UserID { get; set; }
        public int Supervisor_UserID { get; set; }
        public string SecretCodeInput { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// Hides CustomerModel.TheftCheck rather than overriding it, so the two are separate
        /// values. Code that holds the object typed as a CustomerModel reads and writes the base
        /// one, while code typed as this class sees this one.
        /// </summary>
        public int TheftCheck { get; set; }
        public string WebsiteURL { get; set; }
        public string CustomerImage { get; set; }
        public string CustomerDocument { get; set; }
        public string DealerSign { get; set; }
        public bool IsOrderProceed { get; set; }
        public bool IsB2BUser { get; set; }
        public bool IsTempOrder { get; set; }
        public bool IsRetailOrder { get; set; }
        public bool IsZeroValue { get; set; }
        public bool IsConfirmOrderMailPause { get; set; }
        /// <summary>
        /// Nullable, unlike the other flags: a request whose JSON leaves this field out keeps null
        /// here, where the bool flags fall back to false, so a missing value can be told apart from
        /// false.
        /// </summary>
        public bool? IsDeviceMatched { get; set; }
        public int DeviceCategoryID { get; set; }
        public int DeviceModelID { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public string Capacity { get; set; }
        public decimal ActualPrice { get; set; }
        public decimal PercentageDeduction { get; set; }
        public int QuoteExpireDays { get; set; }
        public int CurrencyID { get; set; }
        public int WarehouseRecievedDay { get; set; }
        public string LogisticChoiceKey { get; set; }
        /// <summary>
        /// A nested object that stays null unless the request supplies it, so code that reads its
        /// fields has to allow for null.
        /// </summary>
        public ServiceDetail serviceDetail { get; set; }
    }

    /// <summary>The service (refurbishing) details a store hands in with an order, with the customer's signature (Base64 JPEG).</summary>
    public class ServiceDetail
    {
        public string SignImage { get; set; }
        public string DealerCode { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string PostalCode { get; set; }
        public string City { get; set; }
        public string Country { get; set; }
        public string StoreName { get; set; }
        public string TechnicianName { get; set; }
        public string TransactionChannel { get; set; }
        public string TransactionTime { get; set; }
        public string InvoiceNo { get; set; }
        public string IMEI { get; set; }
        public string EnterprisePartnerPartnersCode { get; set; }
        public decimal Price { get; set; }
        public string TechnicalServiceComment { get; set; }
        public string CallOrigin { get; set; }
        public string PickedDate { get; set; }
        public string TechnicalServiceTermsConditions { get; set; }
        public bool IsTermsConditions { get; set; }
    }

    /// <summary>A secret-code request: issue a code to an e-mail address, or validate the code given (table SecretCode).</summary>
    public class SecretCodeModel
    {
        public int EnterprisePartnerID { get; set; }
        public int LanguageID { get; set; }
        public int DeviceCategoryID { get; set; }
        public string EmailAddress { get; set; }
        public string SecretCode { get; set; }
        public string CustomerName { get; set; }
        public bool IsValidate { get; set; }
        public bool IsLogin { get; set; }
        public bool IsEncrypted { get; set; }
        public bool IsResendButtonClicked { get; set; }
    }

    /// <summary>A user (customer account) whose password is sent again.</summary>
    public class UserModel
    {
        public int EnterprisePartnerID { get; set; }
        public string EmailAddress { get; set; }
        public string FirstName { get; set; }
        public string Password { get; set; }
        public bool IsValidUser { get; set; }
        /// <summary>
        /// FillTemplate reads this field when it is given no path, mapping it through
        /// HostingEnvironment.MapPath and using it as given when that yields null. Every property
        /// then fills its {Name} placeholder HTML-encoded, with null as empty text, so FirstName
        /// "Ann &amp; Bo" becomes "Ann &amp;amp; Bo"; TemplatePath and Password fill placeholders
        /// too.
        /// </summary>
        public string TemplatePath { get; set; }
        /// <summary>
        /// A template must spell this placeholder {appBaseUrl} with the lower-case start, since the
        /// replacement is case-sensitive.
        /// </summary>
        public string appBaseUrl { get; set; }
    }

    /// <summary>The answer of a business method: whether it worked, what happened, and the id of the row it concerns.</summary>
    public class SuccessStatus
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public string refstr { get; set; }
        public int refint { get; set; }
        public string CustomerName { get; set; }
        /// <summary>
        /// Typed as the CellDe_ModelLayer subclass, so only an instance of that class can be
        /// assigned here, not a plain SelsaNor_ModelLayer.CustomerModel, nor an
        /// OnlineCustomerRequestModal of either namespace.
        /// </summary>
        public CellDe_ModelLayer.CustomerModel CustomerDetail { get; set; }
        public List<object> ListObject { get; set; }
    }
}

namespace CellDe_ModelLayer
{
    /// <summary>
    /// Each class below adds nothing to its base. An instance passes wherever the base type is
    /// asked for, but a base instance has to be copied into one to go the other way.
    /// </summary>
    public class CustomerModel : SelsaNor_ModelLayer.CustomerModel { }

    public class OnlineCustomerRequestModal : SelsaNor_ModelLayer.OnlineCustomerRequestModal { }

    public class ServiceDetail : SelsaNor_ModelLayer.ServiceDetail { }

    public class SecretCodeModel : SelsaNor_ModelLayer.SecretCodeModel { }

    public class UserModel : SelsaNor_ModelLayer.UserModel { }

    public class SuccessStatus : SelsaNor_ModelLayer.SuccessStatus { }
}

namespace ModelLayer_Transaction
{
    /// <summary>The order (detail) a mail is about, with its customer.</summary>
    public class OrderDetails
    {
        public int EnterprisePartnerID { get; set; }
        /// <summary>
        /// Held as text here, while the payment models hold their order detail id as an int.
        /// </summary>
        public string OrderDetailID { get; set; }
        public int CustomerID { get; set; }
        public int DeviceModelRepairLabourID { get; set; }
        public bool IsDeviceMismatched { get; set; }
        public string EmailAddress { get; set; }
        public bool IsEncrypted { get; set; }
    }
}
