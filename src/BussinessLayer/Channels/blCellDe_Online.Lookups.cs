/*
 * Reads the lookup tables for one enterprise partner, such as identity types, languages,
 * currencies, states, reports and payment or shipment types, and writes customer payout accounts,
 * held orders, hand-typed IMEIs and condition pictures. Every method makes its own parameterised
 * calls through Db, and no state is shared between calls. The TempOrders helper turns held-order
 * rows back into models; the order is serialised into OrderInfo before its TempOrderID is known,
 * so the helper puts the row's own id back on each one. Document paths are built from the
 * ftpCustomerDocumentFolder app setting and passed through Crypto.EncryptString.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using CellDe_ModelLayer;
using CryptoLib;
using Newtonsoft.Json;

namespace BussinessLayer.Channels
{
    /// <summary>The back-end's online lookups (seeded tables), payment information, temporary orders, manual IMEI and documents.</summary>
    public partial class blCellDe_Online
    {
        /// <summary>The identity types in the partner's languages (or in the one asked).</summary>
        public List<IdentityTypeModel> GetIndentityType(int EnterprisePartnerID, int? LanguageID)
        {
            // The join on PartnerLanguage keeps only languages the partner has, and a null
            // LanguageID turns the WHERE into a pass, so every such language is returned.
            return Db.Query<IdentityTypeModel>(@"SELECT i.IdentityTypeID, i.LanguageID, i.IdentityType FROM IdentityType i
                JOIN PartnerLanguage l ON l.LanguageID = i.LanguageID AND l.EnterprisePartnerID = @EnterprisePartnerID
                WHERE @LanguageID IS NULL OR i.LanguageID = @LanguageID ORDER BY i.LanguageID, i.IdentityTypeID", new { EnterprisePartnerID, LanguageID });
        }

        /// <summary>
        /// Payment and shipment types share one PartnerPaymentType table and are told apart by
        /// Kind; both are narrowed to the dealer's country and the partner.
        /// </summary>
        private static List<PaymentIntegrationData> PaymentTypes(PaymentIntegrationModel obj, string kind)
        {
            return Db.Query<PaymentIntegrationData>(@"SELECT PaymentTypeID, PaymentType, PaymentCode, IsDefault FROM PartnerPaymentType
                WHERE Kind = @kind AND CountryCode = @DealerCountryCode AND EnterprisePartnerID = @EnterPrisePartnerID ORDER BY PaymentTypeID",
                new { kind, obj.DealerCountryCode, obj.EnterPrisePartnerID });
        }

        public List<PaymentIntegrationData> GetPaymentIntegrationType(PaymentIntegrationModel obj) { return PaymentTypes(obj, "Payment"); }

        public PaymentShipmentTypeModel GetPaymentShipmentType(PaymentIntegrationModel obj)
        {
            return new PaymentShipmentTypeModel { DealerCountryCode = obj.DealerCountryCode, EnterPrisePartnerID = obj.EnterPrisePartnerID, ShipmentTypes = PaymentTypes(obj, "Shipment") };
        }

        /// <summary>
        /// Keeps the customer's payout account in PaymentInformation, which the payment files read: holder, account and bank code (as BSB)
        /// encrypted when IsEncrypted, under the partner's payment type and the payment type of the same name; the payment types the customer holds.
        /// </summary>
        public List<PaymentIntegrationData> AddCustomerPaymentInformation(PaymentInformation obj)
        {
            // The payment type must be a 'Payment' row of the same partner the customer belongs
            // to; an unknown customer, a shipment type or another partner's type all throw here,
            // before anything is written.
            if (Db.QueryArray(@"SELECT 1 FROM Customer c JOIN PartnerPaymentType t ON t.EnterprisePartnerID = c.EnterprisePartnerID AND t.Kind = 'Payment'
                    WHERE c.CustomerID = @CustomerID AND t.PaymentTypeID = @PaymentTypeID", new { obj.CustomerID, obj.PaymentTypeID }).Count == 0)
                throw new ArgumentException("Unknown customer or payment type");
            // Null values stay null rather than being encrypted, and with IsEncrypted false the
            // values are stored as given; the IsEncrypted column records which case the row is in.
            Func<string, string> keep = v => obj.IsEncrypted && v != null ? Crypto.EncryptString(v) : v;
            // PaymentTypeID is found by matching the partner type's name in PaymentType: with no
            // match no row is inserted and nothing fails, and with several matches one row is
            // inserted for each.
            Db.Execute(@"INSERT INTO PaymentInformation (CustomerID, PaymentTypeID, PartnerPaymentTypeID, AccountName, AccountNumber, BSB, IsEncrypted)
                SELECT @CustomerID, g.PaymentTypeID, t.PaymentTypeID, @AccountHolderName, @AccountNumber, @BankCode, @IsEncrypted
                FROM PartnerPaymentType t JOIN PaymentType g ON g.PaymentType = t.PaymentType WHERE t.PaymentTypeID = @PaymentTypeID",
                new { obj.CustomerID, obj.PaymentTypeID, AccountHolderName = keep(obj.AccountHolderName), AccountNumber = keep(obj.AccountNumber), BankCode = keep(obj.BankCode), obj.IsEncrypted });
            // DISTINCT folds repeated accounts of the same partner type into one entry, so the
            // list shows each type the customer holds once.
            return Db.Query<PaymentIntegrationData>(@"SELECT DISTINCT t.PaymentTypeID, t.PaymentType, t.PaymentCode, t.IsDefault FROM PaymentInformation p
                JOIN PartnerPaymentType t ON t.PaymentTypeID = p.PartnerPaymentTypeID WHERE p.CustomerID = @CustomerID", new { obj.CustomerID });
        }

        public List<Reports> GetReports(Reports obj)
        {
            return Db.Query<Reports>("SELECT ReportID, LanguageID, ReportName, Description FROM Report WHERE LanguageID = @LanguageID ORDER BY ReportID", new { obj.LanguageID });
        }

        public List<LanguageModel> GetLanguage(int EnterprisePartnerID)
        {
            return Db.Query<LanguageModel>(@"SELECT g.LanguageID, g.Language, g.LanguageCode, l.IsDefault FROM PartnerLanguage l JOIN Language g ON g.LanguageID = l.LanguageID
                WHERE l.EnterprisePartnerID = @EnterprisePartnerID ORDER BY g.LanguageID", new { EnterprisePartnerID });
        }

        public object GetCurrency(int EnterprisePartnerID, int? LanguageID)
        {
            // Unlike the identity types, currencies are filtered on PartnerCurrency itself; a null
            // LanguageID returns the partner's currencies in every language.
            return Db.Query<CurrencyModel>(@"SELECT CurrencyID, LanguageID, CurrencyCode, CurrencySymbol, Currency FROM PartnerCurrency
                WHERE EnterprisePartnerID = @EnterprisePartnerID AND (@LanguageID IS NULL OR LanguageID = @LanguageID) ORDER BY LanguageID, CurrencyID", new { EnterprisePartnerID, LanguageID });
        }

        public object GetStateCode(StateCodeModel obj)
        {
            return Db.Query<StateCodeModel>("SELECT CountryCode, StateCode, State FROM StateCode WHERE CountryCode = @CountryCode ORDER BY StateCode", new { obj.CountryCode });
        }

        /// <summary>Keeps the complete-order request for later, under the customer's e-mail address and the store; Data is its TempOrderID.</summary>
        public ResponseMessage1 SaveCompleteOrderInfoTemporarily(TemporarilyCompleteOrderModel obj)
        {
            // A StoreID of 0 counts as absent, so the request needs an e-mail address or a
            // non-zero store, either being enough.
            if (string.IsNullOrWhiteSpace(obj.EmailAddress) && obj.StoreID == 0)
                return new ResponseMessage1 { Message = "EmailAddress or StoreID is required" };
            // OrderInfo is serialised while TempOrderID still holds the value the request came
            // with, so the stored JSON does not carry the new id; TempOrders restores it from the
            // column when reading.
            obj.TempOrderID = (int)Db.Insert("INSERT INTO TempOrder (EnterprisePartnerID, StoreID, EmailAddress, OrderInfo) VALUES (@EnterprisePartnerID, @StoreID, @EmailAddress, @OrderInfo)",
                new { obj.EnterprisePartnerID, obj.StoreID, obj.EmailAddress, OrderInfo = JsonConvert.SerializeObject(obj) });
            return new ResponseMessage1 { IsSuccess = true, Message = "Saved", Data = obj.TempOrderID };
        }

        private static List<TemporarilyCompleteOrderModel> TempOrders(string where, object args)
        {
            // The caller's where fragment is placed into the query as it stands, and its
            // parameters are bound from args, whose property names must match the @names in that
            // fragment.
            return Db.QueryArray("SELECT TempOrderID, OrderInfo FROM TempOrder WHERE " + where + " ORDER BY TempOrderID", args).Select(r =>
            {
                var order = JsonConvert.DeserializeObject<TemporarilyCompleteOrderModel>((string)r["OrderInfo"]);
                // Overwrites the id read from the JSON with the row's real key.
                order.TempOrderID = (int)r["TempOrderID"];
                return order;
            }).ToList();
        }

        /// <summary>The customer's saved orders (one, when TempOrderID is given).</summary>
        public object GetTempOrder(TempOrderModel obj)
        {
            // A TempOrderID of 0 returns every held order for the e-mail address; any other value
            // returns at most that one.
            return TempOrders("EnterprisePartnerID = @EnterprisePartnerID AND EmailAddress = @EmailAddress AND (@TempOrderID = 0 OR TempOrderID = @TempOrderID)", obj);
        }

        public object GetTempRetailOrderDetails(TempRetailOrderDetailModel obj)
        {
            // Orders listed in RetailTempOrderRejected are left out, so a rejected retail order no
            // longer appears for the store.
            return TempOrders("EnterprisePartnerID = @EnterprisePartnerID AND StoreID = @StoreID AND TempOrderID NOT IN (SELECT TempOrderID FROM RetailTempOrderRejected)", obj);
        }

        /// <summary>Keeps an IMEI typed in by hand; it must be 15 digits with a right check digit (Luhn).</summary>
        public object SaveImeiManually(ManuallyProcessData obj)
        {
            // A null IMEI becomes empty, fails the length test and yields "Invalid IMEI" rather
            // than an exception.
            string imei = obj.IMEI ?? "";
            // Luhn check: digits at odd indexes (1, 3, …, 13) are doubled and their two digits
            // added. For example, 7 becomes 14, which counts as 4 + 1 = 5. The sum of all 15
            // digits, including the check digit at index 14, must be a multiple of 10.
            bool valid = imei.Length == 15 && imei.All(char.IsDigit)
                && imei.Select((c, i) => i % 2 == 1 ? (c - '0') * 2 % 10 + (c - '0') * 2 / 10 : c - '0').Sum() % 10 == 0;
            if (!valid) return new ResponseMessage1 { Message = "Invalid IMEI" };
            // The value Db.Insert returns is handed back as Data; obj supplies the named
            // parameters directly.
            long id = Db.Insert("INSERT INTO ManualImei (EnterprisePartnerID, OrderDetailID, UserID, IMEI, Remarks) VALUES (@EnterprisePartnerID, @OrderDetailID, @UserID, @IMEI, @Remarks)", obj);
            return new ResponseMessage1 { IsSuccess = true, Message = "IMEI saved", Data = id };
        }

        /// <summary>The documents of the order detail (file names on the SFTP server), each with its SFTP path encrypted.</summary>
        public List<CelleDe_ModelLayer.CustomerEncryptDocument> GetCustomerEncryptedData(string OrderDetailID)
        {
            // CustomerDocument holds comma-separated file names; when no detail row exists, names
            // is null and the result is an empty list.
            string names = Db.QueryArray("SELECT CustomerDocument FROM OrderDetail WHERE OrderDetailID = @OrderDetailID", new { OrderDetailID }).Select(r => (string)r["CustomerDocument"]).FirstOrDefault();
            // Empty entries from doubled or trailing commas are dropped. OrderDetailID is
            // converted to int once for each name, so a non-numeric value throws only when at
            // least one name exists. Folder setting and name are joined as they stand, with no
            // separator placed between them.
            return (names ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(n => new CelleDe_ModelLayer.CustomerEncryptDocument
            {
                OrderDetailID = Convert.ToInt32(OrderDetailID), DocumentName = n,
                EncryptedDocument = Crypto.EncryptString(ConfigurationManager.AppSettings["ftpCustomerDocumentFolder"] + n)
            }).ToList();
        }

        /// <summary>Lists the condition pictures (DeviceconditionImages, comma-separated file names) for the order detail.</summary>
        public object CapturingConditionImages(CapturingdeviceconditionModel obj)
        {
            // Each non-empty name gives its own 'Condition' row, repeated names included. With no
            // names nothing is inserted, yet success is still returned.
            foreach (string name in (obj.DeviceconditionImages ?? "").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                Db.Execute("INSERT INTO OrderDetailImage (OrderDetailID, ImageType, ImagePath) VALUES (@OrderDetailID, 'Condition', @name)", new { obj.OrderDetailID, name });
            return new ResponseMessage1 { IsSuccess = true, Message = "Images saved" };
        }

        /// <summary>The pictures of the order detail as JSON text of a list of VarianceReportResponse (Evidence the picture's path).</summary>
        public string GetImageCapturedReportByID(CelleDe_ModelLayer.OrderDetailModel obj)
        {
            // The joins through OrderDetail and Orders return pictures only when the detail's
            // order belongs to the given partner, and ImagePath is aliased to Evidence for the
            // response model.
            return Db.QueryJson(@"SELECT i.OrderDetailID, o.EnterprisePartnerID, i.ImagePath AS Evidence, i.ImageType FROM OrderDetailImage i
                JOIN OrderDetail d ON d.OrderDetailID = i.OrderDetailID JOIN Orders o ON o.OrderID = d.OrderID
                WHERE i.OrderDetailID = @OrderDetailID AND o.EnterprisePartnerID = @EnterprisePartnerID", obj);
        }
    }
}
