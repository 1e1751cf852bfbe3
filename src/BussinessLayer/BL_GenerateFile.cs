/*
 * Finds the order details due a payment, batches them into payment files, reads the files back and
 * sets their status. The DueRows query is shared: AddPaymentDetail lists its rows and
 * AddPaymentFileDetails copies the same rows into PaymentFileDetail, so what a caller sees listed
 * is what gets filed. A row stops being due once a detail row that is not Failed refers to it, so
 * marking a file Failed through UpdateFilePaymentStatus puts its rows back into DueRows. Decrypted
 * turns stored bank fields into plain text before the JSON rows are mapped onto models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer
{
    /// <summary>
    /// Payment files: the customers due a payment (order details inspected and accepted, in no payment file that has not
    /// failed; the amount is the warehouse's inspected value the customer accepted, else the order's price), the files made of
    /// them and their status. Bank details stored encrypted (IsEncrypted) are decrypted here.
    /// </summary>
    public class BL_GenerateFile
    {
        /// <summary>
        /// The class has no fields of its own, so every caller can share this one instance.
        /// </summary>
        public static readonly BL_GenerateFile SingleInstance = new BL_GenerateFile();

        private const string DueRows = @"SELECT pt.PaymentTypeID, pt.PaymentType, od.OrderDetailID, pi.CustomerPaymentID, c.CustomerID, m.DeviceModelID AS ModelID, od.IMEI, od.SerialNumber,
            c.EmailAddress, IFNULL((SELECT CurrencyCode FROM Currency WHERE CurrencyID = od.CurrencyID), pi.CurrencyType) AS CurencyType, IFNULL((SELECT InspectedValue FROM Inspection WHERE OrderDetailID = od.OrderDetailID), od.Price) AS TransactionAmount, od.QuotedDate, od.InspectedDate,
            CAST(julianday('now') - julianday(od.InspectedDate) AS INTEGER) AS Age, c.FirstName, c.LastName, c.Address1, c.Address2, c.Address3,
            c.City, c.StateCode, c.PostCode, pi.AccountName, pi.AccountNumber, pi.BSB, pi.AccountType AS CustomerAccountType, pi.BranchCode,
            c.MobileNumber AS CustomerMobileNumber, pi.IsEncrypted
            FROM OrderDetail od JOIN Orders o ON o.OrderID = od.OrderID JOIN Customer c ON c.CustomerID = o.CustomerID
            JOIN PaymentInformation pi ON pi.CustomerPaymentID = (SELECT MAX(CustomerPaymentID) FROM PaymentInformation WHERE CustomerID = c.CustomerID)
            JOIN PaymentType pt ON pt.PaymentTypeID = pi.PaymentTypeID JOIN PhoneModel m ON m.DeviceModelID = od.DeviceModelID
            WHERE od.InspectedDate IS NOT NULL AND od.Status = 'Accepted' AND pt.PaymentType = @PaymentType
            AND NOT EXISTS (SELECT 1 FROM PaymentFileDetail d WHERE d.OrderDetailID = od.OrderDetailID AND d.PaymentStatus <> 'Failed')";

        /// <summary>The rows with the bank details that were stored encrypted decrypted.</summary>
        private static List<T> Decrypted<T>(JArray rows)
        {
            // The nullable cast makes a missing or null IsEncrypted count as not encrypted. Empty
            // fields are skipped, so DecryptString only gets real values. The rows are changed in
            // place before mapping.
            foreach (JObject row in rows.Where(r => (bool?)r["IsEncrypted"] == true))
                foreach (var name in new[] { "AccountName", "AccountNumber", "BSB", "BranchCode" })
                    if (!string.IsNullOrEmpty((string)row[name])) row[name] = CryptoLib.Crypto.DecryptString((string)row[name]);
            // Mapping goes by column name, so the aliases in the queries decide which model
            // property each value fills.
            return rows.ToObject<List<T>>();
        }

        /// <summary>The customers due a payment of the type named PaymentType.</summary>
        public IEnumerable<CustomerPaymentTypeModel> AddPaymentDetail(string PaymentType)
        {
            // DueRows has no ordering of its own, so it is added here for a stable listing by
            // OrderDetailID.
            return Decrypted<CustomerPaymentTypeModel>(Db.QueryArray(DueRows + " ORDER BY od.OrderDetailID", new { PaymentType }));
        }

        /// <summary>Makes a payment file of the rows due a payment of the type obj.PaymentType; they are then no longer due.</summary>
        public object AddPaymentFileDetails(CustomerPaymentTypeModel obj)
        {
            // A dictionary is used so that later steps can add PaymentTypeID, FileName and
            // PaymentFileID, and every statement binds the same @PaymentType.
            var args = new Dictionary<string, object> { ["PaymentType"] = obj.PaymentType };
            var type = Db.QueryArray("SELECT PaymentTypeID FROM PaymentType WHERE PaymentType = @PaymentType", args).FirstOrDefault();
            // An unknown type is refused before anything is written.
            if (type == null) return new ResponseMessage { IsSuccess = false, Message = "Unknown payment type" };
            // Due rows are counted before the PaymentFile insert, so no empty file is created.
            if (Db.QueryArray(DueRows, args).Count == 0) return new ResponseMessage { IsSuccess = false, Message = "No payments due for " + obj.PaymentType };
            args["PaymentTypeID"] = (int)type["PaymentTypeID"];
            // Spaces are removed from the type and the UTC time is appended to the second. Two
            // files of one type made in the same second therefore get the same name.
            args["FileName"] = "PaymentFile-" + obj.PaymentType.Replace(" ", "") + "-" + DateTime.UtcNow.ToString("yyyyMMddHHmmss");
            // The value Db.Insert gives back is kept as PaymentFileID for the detail insert that
            // follows.
            args["PaymentFileID"] = Db.Insert("INSERT INTO PaymentFile (PaymentTypeID, FileName) VALUES (@PaymentTypeID, @FileName)", args);
            int rows = Db.Execute(@"INSERT INTO PaymentFileDetail (PaymentFileID, OrderDetailID, CustomerPaymentID, Amount)
                SELECT @PaymentFileID, OrderDetailID, CustomerPaymentID, TransactionAmount FROM (" + DueRows + ")", args);
            return new ResponseMessage { IsSuccess = true, Message = rows + " payments added to " + args["FileName"],
                Data = new { PaymentFileID = args["PaymentFileID"], FileName = args["FileName"], Rows = rows } };
        }

        /// <summary>The rows of the payment file obj.PaymentFileID.</summary>
        public IEnumerable<DownlaodExcelFileModel> GetPrePaymentDetails(DownlaodExcelFileModel obj)
        {
            // Joins on the stored CustomerPaymentID and reads the stored d.Amount, not the
            // customer's latest details or a fresh inspection value, so the file shows what was
            // filed.
            var rows = Decrypted<DownlaodExcelFileModel>(Db.QueryArray(@"SELECT d.PaymentFileID, d.OrderDetailID AS OrderDetailId, m.DeviceModelID AS ModelID, od.IMEI, od.SerialNumber,
                CAST(julianday('now') - julianday(od.InspectedDate) AS INTEGER) AS Age, od.QuotedDate, od.InspectedDate, c.EmailAddress, d.Amount,
                IFNULL((SELECT CurrencyCode FROM Currency WHERE CurrencyID = od.CurrencyID), pi.CurrencyType) AS CurencyType, c.FirstName, c.LastName, c.Address1, c.Address2, c.Address3, c.City, c.StateCode, c.PostCode,
                pi.BankName AS CustomerBankName, pi.AccountNumber, pi.AccountName, pi.BSB, pi.BranchCode, c.MobileNumber AS CustomerMobileNumber,
                pi.AccountType AS CustomerAccountType, pi.IsEncrypted
                FROM PaymentFileDetail d JOIN OrderDetail od ON od.OrderDetailID = d.OrderDetailID JOIN Orders o ON o.OrderID = od.OrderID
                JOIN Customer c ON c.CustomerID = o.CustomerID JOIN PaymentInformation pi ON pi.CustomerPaymentID = d.CustomerPaymentID
                JOIN PhoneModel m ON m.DeviceModelID = od.DeviceModelID WHERE d.PaymentFileID = @PaymentFileID ORDER BY d.OrderDetailID", new { obj.PaymentFileID }));
            foreach (var r in rows)
            {
                // Trim keeps a missing first or last name from leaving a stray space; a row with
                // only a last name gives just that name.
                r.CustomerName = (r.FirstName + " " + r.LastName).Trim();
                // Blank parts are dropped before joining: parts "A", "", null, "C" give "A, C".
                r.CusomerAddress = string.Join(", ", new[] { r.Address1, r.Address2, r.Address3, r.City, r.StateCode, r.PostCode }.Where(p => !string.IsNullOrWhiteSpace(p)));
                r.CustomerAccountNumber = r.AccountNumber;
                // BSB is what fills the sort code of the export.
                r.CustomerSortCode = r.BSB;
            }
            return rows;
        }

        /// <summary>The payment file obj.PaymentFileID (all files when 0) with its payment type, rows, total and status.</summary>
        public object GetPaymentFileDetails(GetpaymentFileDetailsModel obj)
        {
            // A PaymentFileID of 0 matches every file. The LEFT JOIN keeps a file with no rows,
            // giving Rows 0, and IFNULL turns its NULL sum into 0.
            return Db.QueryArray(@"SELECT f.PaymentFileID, f.FileName, t.PaymentType, f.PaymentStatus, COUNT(d.PaymentFileDetailID) AS Rows, IFNULL(SUM(d.Amount), 0) AS TotalAmount,
                f.CreatedDateUTC, f.UpdatedDateUTC FROM PaymentFile f JOIN PaymentType t ON t.PaymentTypeID = f.PaymentTypeID
                LEFT JOIN PaymentFileDetail d ON d.PaymentFileID = f.PaymentFileID WHERE @PaymentFileID = 0 OR f.PaymentFileID = @PaymentFileID
                GROUP BY f.PaymentFileID ORDER BY f.PaymentFileID", new { obj.PaymentFileID });
        }

        /// <summary>The payment status of each row of the payment file obj.PaymentFileID.</summary>
        public object GetPaymentStatus(GetpaymentFileDetailsModel obj)
        {
            // An unknown file id gives an empty array rather than an error.
            return Db.QueryArray(@"SELECT d.PaymentFileID, f.FileName, d.OrderDetailID, od.IMEI, d.Amount, d.PaymentStatus, d.UpdatedDateUTC
                FROM PaymentFileDetail d JOIN PaymentFile f ON f.PaymentFileID = d.PaymentFileID JOIN OrderDetail od ON od.OrderDetailID = d.OrderDetailID
                WHERE d.PaymentFileID = @PaymentFileID ORDER BY d.OrderDetailID", new { obj.PaymentFileID });
        }

        /// <summary>Marks the payment file obj.PaymentFileID and its rows Paid or Failed (obj.PaymentStatus); the rows of a failed file are due again.</summary>
        public object UpdateFilePaymentStatus(GetpaymentFileDetailsModel obj)
        {
            // Matches ignoring case and returns the canonical spelling, so "paid" becomes "Paid";
            // any other value gives null.
            string status = new[] { "Paid", "Failed" }.FirstOrDefault(s => s.Equals(obj.PaymentStatus, StringComparison.OrdinalIgnoreCase));
            if (status == null) return new ResponseMessage { IsSuccess = false, Message = "PaymentStatus must be Paid or Failed" };
            var args = new { obj.PaymentFileID, PaymentStatus = status };
            // The file is updated first; zero rows affected means no such file, and its detail
            // rows are left untouched.
            if (Db.Execute("UPDATE PaymentFile SET PaymentStatus = @PaymentStatus, UpdatedDateUTC = CURRENT_TIMESTAMP WHERE PaymentFileID = @PaymentFileID", args) == 0)
                return new ResponseMessage { IsSuccess = false, Message = "No payment file " + obj.PaymentFileID };
            // Every row of the file gets the file's status. With Failed they match DueRows again
            // and can go into a new file.
            int rows = Db.Execute("UPDATE PaymentFileDetail SET PaymentStatus = @PaymentStatus, UpdatedDateUTC = CURRENT_TIMESTAMP WHERE PaymentFileID = @PaymentFileID", args);
            return new ResponseMessage { IsSuccess = true, Message = "Payment file " + obj.PaymentFileID + " and its " + rows + " rows marked " + status };
        }

        /// <summary>The payment types.</summary>
        public object GetPaymentTypes(CustomerPaymentTypeModel obj)
        {
            return Db.QueryArray("SELECT PaymentTypeID, PaymentType FROM PaymentType ORDER BY PaymentTypeID");
        }
    }
}
