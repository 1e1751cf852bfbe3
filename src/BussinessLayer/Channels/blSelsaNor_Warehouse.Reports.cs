using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using BusinessLayer.Channel;
using ModelsLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>
    /// The warehouse's reports on the orders' devices, each for the request's partner and quote dates {EnterprisePartnerID, FromDate, ToDate}
    /// (all when not given); unexpected devices, channel types and the notes on transactions.
    /// </summary>
    public partial class blSelsaNor_Warehouse
    {
        /// <summary>The quote date (the creation date when there is none) and the type of the customer's latest payment information ("" when none).</summary>
        internal const string QuoteDate = "IFNULL(d.QuotedDate, d.CreatedDateUTC)";
        internal const string PaymentTypeOf = @"IFNULL((SELECT t.PaymentType FROM PaymentInformation pi JOIN PaymentType t ON t.PaymentTypeID = pi.PaymentTypeID
            WHERE pi.CustomerID = o.CustomerID ORDER BY pi.CustomerPaymentID DESC LIMIT 1), '') AS PaymentType";

        internal const string ReportFrom = @" FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID LEFT JOIN EnterprisePartner p ON p.EnterprisePartnerID = o.EnterprisePartnerID
            LEFT JOIN PhoneModel qm ON qm.DeviceModelID = d.DeviceModelID LEFT JOIN DeviceVendor qv ON qv.DeviceVendorID = qm.DeviceVendorID
            LEFT JOIN Inspection i ON i.OrderDetailID = d.OrderDetailID LEFT JOIN PhoneModel im ON im.DeviceModelID = i.InspectedDeviceModelID
            LEFT JOIN BoxDevice bd ON bd.OrderDetailID = d.OrderDetailID LEFT JOIN Box b ON b.BoxID = bd.BoxID
            WHERE (@EnterprisePartnerID IS NULL OR o.EnterprisePartnerID = @EnterprisePartnerID)
            AND (@FromDate IS NULL OR date(" + QuoteDate + ") >= date(@FromDate)) AND (@ToDate IS NULL OR date(" + QuoteDate + ") <= date(@ToDate)) ";

        internal const string DeviceRows = @"SELECT d.OrderID, d.OrderDetailID, o.EnterprisePartnerID, p.EnterprisePartner AS Channel, d.IMEI, d.SerialNumber, IFNULL(qm.SKUID, 0) AS SKUID,
            qv.DeviceVendor, qm.DeviceModelFullName AS DeviceModel, i.Grade AS PhoneGrade, b.BoxID, IFNULL(b.BoxName, '') AS BoxName, " + PaymentTypeOf + ", o.OrderStatus, d.Status AS OrderDetailStatus, " + QuoteDate + " AS Date" + ReportFrom;

        internal const string QuoteRows = @"SELECT o.EnterprisePartnerID, p.EnterprisePartner AS Channel, d.OrderID, d.OrderDetailID, IFNULL(qm.SKUID, 0) AS SKUID, qv.DeviceVendor AS QuotedDeviceVendor,
            " + QuoteDate + @" AS QuotedDate, i.InspectedDateUTC AS InspectedDate, d.IMEI AS QuotedIMEI, i.InspectedIMEI, d.SerialNumber AS QuotedSerailNumber, i.InspectedSerialNumber,
            qm.DeviceModelFullName AS QuotedDevice, im.DeviceModelFullName AS InspectedDevice, d.Price AS QuotedValue, i.InspectedValue, i.InspectedValue - d.Price AS Variance,
            (SELECT COUNT(*) FROM TestFailedImage f WHERE f.OrderDetailID = d.OrderDetailID) AS Evidence,
            (SELECT json_group_array(r.McheckTestID) FROM MCheckResult r WHERE r.TestResult = 0 AND r.McheckInformationID =
                (SELECT MAX(McheckInformationID) FROM McheckInformation WHERE IMEI = d.IMEI)) AS FOHINSPECTIONRESULT,
            i.FailedTestIDs AS WarehouseINSPECTIONRESULT, i.Comments AS InspectionComments, " + PaymentTypeOf + @",
            (SELECT group_concat(f.ImageName, ', ') FROM TestFailedImage f WHERE f.OrderDetailID = d.OrderDetailID AND f.ImageName LIKE '%.mp4') AS VideoName,
            (SELECT group_concat(f.ImageURL, ' ') FROM TestFailedImage f WHERE f.OrderDetailID = d.OrderDetailID) AS Assets, d.Status AS OrderDetailStatus, IFNULL(b.BoxName, '') AS BoxName,
            (SELECT group_concat(Test, ', ') FROM (SELECT DISTINCT g.TestID, g.Test FROM Grading g JOIN json_each(i.FailedTestIDs) f ON f.value = g.TestID ORDER BY g.TestID)) AS FailedTest" + ReportFrom;

        /// <summary>The report's rows as JSON text: the SQL, then the request's partner and dates, then the rest of the condition (which may use @OrderDetailID).</summary>
        internal static string Report(string rows, object obj, string condition)
        {
            JObject o = Body(obj);
            return Db.QueryJson(rows + condition, new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], FromDate = (string)o["FromDate"], ToDate = (string)o["ToDate"], OrderDetailID = (int?)o["OrderDetailID"] });
        }

        /// <summary>Every device of the orders with its status, grade and box, unexpected devices included.</summary>
        public string GetDeviceReport(object obj) => Report(DeviceRows, obj, "ORDER BY d.OrderDetailID");

        /// <summary>The devices quoted to customers (not the unexpected ones) with their status.</summary>
        public string GetQuotedHistoryReport(object obj) => Report(DeviceRows, obj, "AND d.OrderDetailID NOT IN (SELECT OrderDetailID FROM UnexpectedDevice) ORDER BY " + QuoteDate + ", d.OrderDetailID");

        /// <summary>The inspected devices with pictures of failed tests, beside their quotes.</summary>
        public string GetImageCapturedReport(object obj) => Report(QuoteRows, obj, "AND i.OrderDetailID IS NOT NULL AND EXISTS (SELECT 1 FROM TestFailedImage f WHERE f.OrderDetailID = d.OrderDetailID) ORDER BY d.OrderDetailID");

        /// <summary>The devices sent back to inspection at least once, beside their quotes.</summary>
        public string GetReInspectionReport(object obj) => Report(QuoteRows, obj, "AND i.ReInspectedCount > 0 ORDER BY d.OrderDetailID");

        /// <summary>Every device with its lock state as DeviceStatus.</summary>
        public string GetBackOfficeDeviceReport(object obj)
        {
            return Report(DeviceRows.Replace(QuoteDate + " AS Date", QuoteDate + @" AS Date, CASE WHEN l.IsFMIPLocked = 1 THEN 'FMIP locked' WHEN l.IsLostStolen = 1 THEN 'Lost or stolen'
                ELSE 'Clear' END AS DeviceStatus").Replace("WHERE (@EnterprisePartnerID", "LEFT JOIN DeviceLockStatus l ON l.IMEI = d.IMEI WHERE (@EnterprisePartnerID"), obj, "ORDER BY d.OrderDetailID");
        }

        /// <summary>The places reported by the devices (through the mCheck runs of their IMEI), latest first; of one device {OrderDetailID} when given.</summary>
        public string GetLocationHistoryReport(object obj)
        {
            string rows = DeviceRows.Replace(QuoteDate + " AS Date", "l.Latitude, l.Longitude, l.CreatedDateUTC AS Date")
                .Replace("WHERE (@EnterprisePartnerID", @"JOIN DeviceLocation l ON l.UDI IN (SELECT UDI FROM McheckInformation WHERE IMEI = d.IMEI) WHERE (@EnterprisePartnerID");
            return Report(rows, obj, "AND (@OrderDetailID IS NULL OR d.OrderDetailID = @OrderDetailID) ORDER BY l.DeviceLocationID DESC");
        }

        /// <summary>The devices sold on, with their buyer and price, sold in the request's dates.</summary>
        public string GetDeviceSalesReport(object obj)
        {
            JObject o = Body(obj);
            return Db.QueryJson(@"SELECT d.OrderID, d.OrderDetailID, d.IMEI, d.SerialNumber, m.DeviceModelFullName AS DeviceModel, s.BuyerEmail AS EmailId, s.SalePrice, s.SoldDateUTC AS SoldDate
                FROM DeviceSale s JOIN OrderDetail d ON d.OrderDetailID = s.OrderDetailID JOIN Orders o ON o.OrderID = d.OrderID LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID
                WHERE (@EnterprisePartnerID IS NULL OR o.EnterprisePartnerID = @EnterprisePartnerID) AND (@FromDate IS NULL OR date(s.SoldDateUTC) >= date(@FromDate))
                AND (@ToDate IS NULL OR date(s.SoldDateUTC) <= date(@ToDate)) ORDER BY s.DeviceSaleID",
                new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], FromDate = (string)o["FromDate"], ToDate = (string)o["ToDate"] });
        }

        /// <summary>
        /// The seller of a quoted device {OrderDetailID}, its personal fields encrypted with CryptoLib for the back-end action, which decrypts them
        /// (the Customer table holds them as the online and common customer jobs write them: in plain text).
        /// </summary>
        public string GetQuotedHistoryReportCustomerData(object obj)
        {
            var rows = Db.QueryArray(@"SELECT d.OrderDetailID, c.FirstName AS SellerFName, c.LastName AS SellerLName, c.EmailAddress AS EmailId, c.Address1, c.Address2, c.Address3, c.City,
                c.PostCode, c.StateCode, c.Country, c.MobileNumber AS ContactNumber, c.IdentityType, c.IDNumber AS IDnumber, c.PlaceNumber
                FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID JOIN Customer c ON c.CustomerID = o.CustomerID WHERE d.OrderDetailID = @OrderDetailID",
                new { OrderDetailID = Body(obj).Value<int?>("OrderDetailID") });
            foreach (JObject row in rows)
                foreach (var name in new[] { "SellerFName", "SellerLName", "EmailId", "Address1", "Address2", "Address3", "City", "PostCode", "ContactNumber", "StateCode", "IDnumber", "PlaceNumber" })
                    row[name] = CryptoLib.Crypto.EncryptString((string)row[name] ?? "");
            return rows.ToString(Formatting.None);
        }

        /// <summary>
        /// Books a device that came without an order {EnterprisePartnerID, WarehouseID, UserName, IMEI or SerialNumber, SKUID, Comments}: an order of its own
        /// with the device, which then shows in the device report and can be inspected.
        /// </summary>
        public string AddUnexpectedDevice(UnexpectedDeviceModel obj)
        {
            var model = Db.QueryArray("SELECT DeviceModelID FROM PhoneModel WHERE SKUID = @SKUID AND SKUID <> 0", obj).FirstOrDefault();
            string error = model == null ? "Unknown SKU" : obj.IMEI == null && string.IsNullOrWhiteSpace(obj.SerialNumber) ? "IMEI or serial number is required"
                : obj.IMEI != null && !Regex.IsMatch(obj.IMEI, "^[0-9]{15}$") ? "Invalid IMEI" : null;
            if (error != null) return JsonConvert.SerializeObject(new[] { new ResponseMessage { IsSuccess = false, Message = error } });
            long order = Db.Insert("INSERT INTO Orders (EnterprisePartnerID, OrderStatus) VALUES (@EnterprisePartnerID, 'Unexpected device')", obj);
            long id = Db.Insert(@"INSERT INTO OrderDetail (OrderID, IMEI, SerialNumber, DeviceModelID, Price, Status) VALUES (@OrderID, @IMEI, @SerialNumber, @DeviceModelID, 0, 'Unexpected device')",
                new { OrderID = order, obj.IMEI, obj.SerialNumber, DeviceModelID = model["DeviceModelID"] });
            Db.Execute("INSERT INTO UnexpectedDevice (OrderDetailID, WarehouseID, UserName, Comments) VALUES (@OrderDetailID, @WarehouseID, @UserName, @Comments)",
                new { OrderDetailID = id, obj.WarehouseID, obj.UserName, obj.Comments });
            return JsonConvert.SerializeObject(new[] { new ResponseMessage { IsSuccess = true, Message = "Unexpected device added", Data = new { OrderID = order, OrderDetailID = id } } });
        }

        /// <summary>The SelsaNor front end books unexpected devices the same way.</summary>
        public string AddUnexpectedDevice_Selsanor(UnexpectedDeviceModel obj) => AddUnexpectedDevice(obj);

        /// <summary>The channel types of a partner.</summary>
        public string GetChannelTypeDetails(PartnerChannelInfo obj)
        {
            return Db.QueryJson("SELECT EnterprisePartnerID, ChannelTypeID, ChannelType FROM PartnerChannelType WHERE EnterprisePartnerID = @EnterprisePartnerID ORDER BY ChannelTypeID", obj);
        }

        /// <summary>Adds a note {OrderDetailID, UserName, Notes} to a transaction.</summary>
        public object AddTransactionReportNotes(TransactionReportNotes obj)
        {
            if (string.IsNullOrWhiteSpace(obj.Notes)) return new ResponseMessage { IsSuccess = false, Message = "Notes are required" };
            if (Db.QueryArray("SELECT 1 FROM OrderDetail WHERE OrderDetailID = @OrderDetailID", obj).Count == 0) return new ResponseMessage { IsSuccess = false, Message = "Unknown order detail" };
            long id = Db.Insert("INSERT INTO TransactionReportNotes (OrderDetailID, UserName, Notes) VALUES (@OrderDetailID, @UserName, @Notes)", obj);
            return new ResponseMessage { IsSuccess = true, Message = "Note added", Data = new { TransactionReportNoteID = id } };
        }

        /// <summary>The notes of a transaction {OrderDetailID}, oldest first.</summary>
        public string GetTransactionReportNotes(TransactionReportNotes obj)
        {
            return Db.QueryJson("SELECT TransactionReportNoteID, OrderDetailID, UserName, Notes, CreatedDateUTC FROM TransactionReportNotes WHERE OrderDetailID = @OrderDetailID ORDER BY TransactionReportNoteID", obj);
        }
    }

    public partial class blCellDe_Warehouse
    {
        /// <summary>The inspected devices whose inspected value differs from their quote.</summary>
        public string GetVarianceReport(object obj) => blSelsaNor_Warehouse.Report(blSelsaNor_Warehouse.QuoteRows, obj, "AND i.OrderDetailID IS NOT NULL AND i.InspectedValue IS NOT d.Price ORDER BY d.OrderDetailID");
    }

    public partial class blSelsaNor_Common
    {
        /// <summary>The channels orders come through: the enterprise partners.</summary>
        public List<EnterpriseChannelMappingDetails> GetEnterpriseChannels()
        {
            return Db.Query<EnterpriseChannelMappingDetails>(@"SELECT p.EnterprisePartnerID, p.EnterprisePartner, e.EnterpriseID, e.Enterprise FROM EnterprisePartner p
                JOIN Enterprise e ON e.EnterpriseID = p.EnterpriseID ORDER BY p.EnterprisePartnerID");
        }

        /// <summary>The names of the tests in result (JSON list of ids): mCheck tests when IsMcheck, else the partners' grading tests; null when there is no list.</summary>
        public string GetTestList(string result, bool? IsMcheck = null)
        {
            if (string.IsNullOrEmpty(result)) return null;
            return string.Join(", ", Db.QueryArray(IsMcheck == true
                ? "SELECT TestName AS Test FROM DiagnosticTest WHERE DiagnosticTestID IN (SELECT value FROM json_each(@result)) ORDER BY DiagnosticTestID"
                : "SELECT DISTINCT Test FROM Grading WHERE TestID IN (SELECT value FROM json_each(@result)) ORDER BY TestID", new { result }).Select(t => (string)t["Test"]));
        }
    }
}
