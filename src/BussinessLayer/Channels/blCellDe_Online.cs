/*
 * Takes online orders and customers for a partner and records the customer's decision on a
 * warehouse quote. An order call finds or registers the customer by e-mail address within the
 * partner, then writes one Orders row and one OrderDetail row, both 'Confirm', and reads the
 * detail back. Quote decisions for expected and unexpected devices go through one shared routine.
 * That routine allows one decision per detail and kind, and updates both OrderStatus and the
 * Status column read by the payment files. Sale agreements are built as encoded HTML, turned into
 * a PDF and uploaded by SFTP.
 */
using System;
using System.Configuration;
using System.Linq;
using System.Net;
using BusinessLayer.Utility;
using CellDe_ModelLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BussinessLayer.Channels
{
    /// <summary>The back-end's online orders and customers: orders with their details, warehouses, sale contracts and quote decisions.</summary>
    public partial class blCellDe_Online
    {
        /// <summary>Saves the order of the customer (registered on the way when new); the rows of its details, with OrderStatus and ErrorMessage.</summary>
        public dynamic OnlineOrderCompleteTransaction(OnlineCustomerRequestModal obj)
        {
            // The error comes back in the same array-of-rows shape as a success, with OrderStatus
            // "Error", so callers read both from the same fields.
            if (string.IsNullOrWhiteSpace(obj.EmailAddress))
                return new JArray(new JObject { ["OrderStatus"] = "Error", ["ErrorMessage"] = "EmailAddress is required" });
            // When no customer matches, FirstOrDefault gives null, the ?. chain yields null and ??
            // turns it into 0, which sends control into registration below.
            obj.CustomerID = (int?)Db.QueryArray("SELECT CustomerID FROM Customer WHERE EmailAddress = @EmailAddress AND EnterprisePartnerID = @EnterprisePartnerID",
                new { obj.EmailAddress, obj.EnterprisePartnerID }).FirstOrDefault()?["CustomerID"] ?? 0;
            // A new customer is registered without a password; an existing customer's stored
            // details are left untouched by the values in this request.
            if (obj.CustomerID == 0)
                obj.CustomerID = (int)Db.Insert(@"INSERT INTO Customer (EnterprisePartnerID, FirstName, LastName, EmailAddress, MobileNumber, DeviceCategoryID, Address1, Address2, Address3, City, PostCode, StateCode)
                    VALUES (@EnterprisePartnerID, @FirstName, @LastName, @EmailAddress, @MobileNumber, @DeviceCategoryID, @Address1, @Address2, @Address3, @City, @PostCode, @StateCode)",
                    new { obj.EnterprisePartnerID, obj.FirstName, obj.LastName, obj.EmailAddress, obj.MobileNumber, obj.DeviceCategoryID, obj.Address1, obj.Address2, obj.Address3, obj.City, obj.PostCode, obj.StateCode });
            // The Orders row is only the parent: each call adds exactly one detail below it.
            long orderId = Db.Insert("INSERT INTO Orders (CustomerID, EnterprisePartnerID, LogisticChoiceKey, OrderStatus) VALUES (@CustomerID, @EnterprisePartnerID, @LogisticChoiceKey, 'Confirm')",
                new { obj.CustomerID, obj.EnterprisePartnerID, obj.LogisticChoiceKey });
            // the warehouse and the payment files read the model (given, or found by make, model and capacity), Price, Status and QuotedDate
            long detailId = Db.Insert(@"INSERT INTO OrderDetail (OrderID, IMEI, Make, Model, Capacity, DeviceCategoryID, QuotedPrice, ActualPrice, PercentageDeduction,
                    CurrencyID, CurrencySymbol, OrderStatus, CustomerDocument, DeviceModelID, Price, Status, QuotedDate)
                VALUES (@OrderID, @IMEI, @Make, @Model, @Capacity, @DeviceCategoryID, @QuotedPrice, @ActualPrice, @PercentageDeduction, @CurrencyID, @CurrencySymbol, 'Confirm', @CustomerDocument,
                    COALESCE(NULLIF(@DeviceModelID, 0), (SELECT m.DeviceModelID FROM PhoneModel m JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID
                    WHERE v.DeviceVendor = @Make AND m.DeviceModel = @Model AND IFNULL(m.StorageCapacity, '') = IFNULL(@Capacity, '')), 0), @QuotedPrice, 'Confirm', CURRENT_TIMESTAMP)",
                new { OrderID = orderId, obj.IMEI, obj.Make, obj.Model, obj.Capacity, obj.DeviceCategoryID, obj.QuotedPrice, obj.ActualPrice, obj.PercentageDeduction,
                    obj.CurrencyID, obj.CurrencySymbol, obj.CustomerDocument, obj.DeviceModelID });
            // Reads the new detail back joined to its order so the caller receives the ids, status
            // and the stored CreatedDate; ErrorMessage is always NULL on this path.
            return Db.QueryArray(@"SELECT d.OrderDetailID, o.OrderID, o.CustomerID, d.OrderStatus, NULL AS ErrorMessage, d.CreatedDate
                FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID WHERE d.OrderDetailID = @id", new { id = detailId });
        }

        /// <summary>The partner's warehouses, as JSON text of a list of WarehouseDetail.</summary>
        public string GetWarehouseDetail(Enterprise obj)
        {
            return Db.QueryJson("SELECT Warehouse, Address1, Address2, Address3, City, PostCode, State FROM Warehouse WHERE EnterprisePartnerID = @EnterprisePartnerID", obj);
        }

        /// <summary>Makes the sale agreement of a retail order as a PDF and puts it by SFTP in the ftpOrderLabelFolder (SaleAgreement_{OrderDetailID}.pdf).</summary>
        public void DeviceSaleContract(OnlineCustomerRequestModal obj, dynamic row, string OrderDetailID)
        {
            // Every value placed in the page goes through HtmlEncode; Convert.ToString turns null
            // into an empty string, so missing fields print blank.
            Func<object, string> e = v => WebUtility.HtmlEncode(Convert.ToString(v));
            // row is dynamic and must expose Warehouse, Address1, City, PostCode and CreatedDate;
            // if any of them is missing, the call fails at run time.
            string html = "<html><body><h1>Sale agreement, order " + e(OrderDetailID) + "</h1><p>Seller: " + e(obj.FirstName + " " + obj.LastName) + " (" + e(obj.EmailAddress)
                + ")</p><p>Device: " + e(obj.Make + " " + obj.Model + " " + obj.Capacity) + ", IMEI " + e(obj.IMEI) + "</p><p>Price: " + e(obj.CurrencySymbol) + " " + e(obj.QuotedPrice)
                + "</p><p>Buyer: " + e(row.Warehouse) + ", " + e(row.Address1) + ", " + e(row.City) + " " + e(row.PostCode) + "</p><p>Date: " + e(row.CreatedDate) + "</p></body></html>";
            // The file name depends only on OrderDetailID, so a second agreement for the same
            // detail is written to the same path.
            Sftp.Upload(ConfigurationManager.AppSettings["ftpOrderLabelFolder"] + "SaleAgreement_" + OrderDetailID + ".pdf", HtmlToPdf.FromHtml(html));
        }

        /// <summary>Registers a customer of the partner with the (encrypted) password in obj.Password; JSON of {Status, Message, CustomerID, TheftCheck}.</summary>
        public string AddCustomer(OnlineCustomerRequestModal obj)
        {
            // No password rule is checked here; obj.Password is stored exactly as it arrives.
            if (string.IsNullOrWhiteSpace(obj.EmailAddress))
                return JsonConvert.SerializeObject(new { Status = false, Message = "EmailAddress is required" });
            // E-mail addresses are unique within a partner only; the same address may register
            // under another partner.
            if (Db.QueryArray("SELECT 1 FROM Customer WHERE EmailAddress = @EmailAddress AND EnterprisePartnerID = @EnterprisePartnerID", new { obj.EmailAddress, obj.EnterprisePartnerID }).Count > 0)
                return JsonConvert.SerializeObject(new { Status = false, Message = "The email address is already registered" });
            // A TheftCheck of 0 is stored and returned as 1; any other value is kept.
            int theftCheck = obj.TheftCheck == 0 ? 1 : obj.TheftCheck;
            long id = Db.Insert(@"INSERT INTO Customer (EnterprisePartnerID, FirstName, LastName, EmailAddress, Password, MobileNumber, TheftCheck, DeviceCategoryID)
                VALUES (@EnterprisePartnerID, @FirstName, @LastName, @EmailAddress, @Password, @MobileNumber, @TheftCheck, @DeviceCategoryID)",
                new { obj.EnterprisePartnerID, obj.FirstName, obj.LastName, obj.EmailAddress, obj.Password, obj.MobileNumber, TheftCheck = theftCheck, obj.DeviceCategoryID });
            return JsonConvert.SerializeObject(new { Status = true, Message = "Customer added", CustomerID = id, TheftCheck = theftCheck });
        }

        public UpdateWarehouseQuoteResponse WarehouseQuoteAcceptReject(WarehouseQuoteRequestModel obj, int EnterprisePartnerID)
        {
            // false selects the ordinary quote, whose decision is kept apart from the
            // unexpected-device quote of the same detail.
            return DecideQuote(obj, EnterprisePartnerID, false);
        }

        public UpdateWarehouseQuoteResponse WarehouseUnexpectedQuoteAcceptReject(WarehouseQuoteRequestModel obj, int EnterprisePartnerID)
        {
            return DecideQuote(obj, EnterprisePartnerID, true);
        }

        /// <summary>Keeps the customer's one decision on the (unexpected-device) quote of an order detail and sets the detail's status from it.</summary>
        private static UpdateWarehouseQuoteResponse DecideQuote(WarehouseQuoteRequestModel obj, int EnterprisePartnerID, bool unexpected)
        {
            var answer = new UpdateWarehouseQuoteResponse { OrderDetailID = obj.OrderDetailID };
            // The LEFT JOIN keeps the detail when no decision exists, leaving IsAccepted null. An
            // EnterprisePartnerID of 0 skips the partner check, so any detail is reachable.
            var detail = Db.QueryArray(@"SELECT d.OrderStatus, q.IsAccepted FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID
                LEFT JOIN WarehouseQuote q ON q.OrderDetailID = d.OrderDetailID AND q.IsUnexpected = @unexpected
                WHERE d.OrderDetailID = @OrderDetailID AND (@EnterprisePartnerID = 0 OR o.EnterprisePartnerID = @EnterprisePartnerID)",
                new { obj.OrderDetailID, EnterprisePartnerID, unexpected }).FirstOrDefault();
            // Status is left unset in both early returns, and nothing is written.
            if (detail == null)
            {
                answer.Message = "No order detail " + obj.OrderDetailID;
                return answer;
            }
            // Set before the decided-check so a refused call still reports the detail's current
            // status.
            answer.OrderStatus = (string)detail["OrderStatus"];
            // A non-null IsAccepted means this kind of quote was already answered; the first
            // decision stands.
            if (detail["IsAccepted"].Type != JTokenType.Null)
            {
                answer.Message = "The quote was already decided";
                return answer;
            }
            // For example, unexpected = true with IsAccepted = false gives
            // "UnexpectedQuoteRejected", and false with true gives "QuoteAccepted".
            answer.OrderStatus = (unexpected ? "UnexpectedQuote" : "Quote") + (obj.IsAccepted ? "Accepted" : "Rejected");
            // The quote row is written before the detail is updated; this row is what later calls
            // find, and what makes them stop at the decided-check.
            Db.Execute("INSERT INTO WarehouseQuote (OrderDetailID, IsUnexpected, QuotedPrice, CurrencySymbol, IsAccepted) VALUES (@OrderDetailID, @unexpected, @QuotedPrice, @CurrencySymbol, @IsAccepted)",
                new { obj.OrderDetailID, unexpected, obj.QuotedPrice, obj.CurrencySymbol, obj.IsAccepted });
            // Status is what the payment files read: an accepted, inspected device is due a payment
            Db.Execute("UPDATE OrderDetail SET OrderStatus = @OrderStatus, Status = CASE WHEN @IsAccepted THEN 'Accepted' ELSE 'Rejected' END WHERE OrderDetailID = @OrderDetailID",
                new { answer.OrderStatus, obj.IsAccepted, obj.OrderDetailID });
            answer.Status = true;
            answer.Message = obj.IsAccepted ? "Quote accepted" : "Quote rejected";
            return answer;
        }
    }
}
