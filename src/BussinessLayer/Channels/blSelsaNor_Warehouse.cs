using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;
using BusinessLayer.Channel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>
    /// The warehouse: its users, the inspection tests, the search of the orders' devices with their FMIP and lost/stolen
    /// state, device status, reset and return, boxes and the images of failed tests.
    /// </summary>
    public partial class blSelsaNor_Warehouse : blSelsaNor_Common
    {
        internal const string OrderDetailRows = @"SELECT d.OrderDetailID, d.OrderID, o.EnterprisePartnerID, d.IMEI, d.SerialNumber, d.DeviceModelID, m.DeviceModelFullName AS DeviceModel,
            d.Price, d.Status, IFNULL(l.IsFMIPLocked, 0) AS IsFMIPLocked, IFNULL(l.IsLostStolen, 0) AS IsLostStolen, IFNULL(d.DeviceModelID = @ZeroValueDeviceModelID, 0) AS IsZeroValue,
            i.Grade, b.BoxName FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID
            LEFT JOIN DeviceLockStatus l ON l.IMEI = d.IMEI LEFT JOIN Inspection i ON i.OrderDetailID = d.OrderDetailID
            LEFT JOIN BoxDevice bd ON bd.OrderDetailID = d.OrderDetailID LEFT JOIN Box b ON b.BoxID = bd.BoxID";

        public blSelsaNor_Warehouse() { }

        /// <summary>Takes the partner's ids from a request object (or GetCall) that carries EnterprisePartnerID and CacheManagerID.</summary>
        public blSelsaNor_Warehouse(object obj) : base(obj) { }

        private static JObject Body(object obj)
        {
            return obj == null ? new JObject() : JObject.FromObject(obj);
        }

        /// <summary>The order details of the WHERE clause, with @ZeroValueDeviceModelID set from its setting.</summary>
        internal static List<OrderDetails> OrderDetailList(string where, JObject args)
        {
            args["ZeroValueDeviceModelID"] = Convert.ToInt32(ConfigurationManager.AppSettings["ZeroValueDeviceModelID"] ?? "0");
            return Db.Query<OrderDetails>(OrderDetailRows + " " + where, args);
        }

        /// <summary>Checks a warehouse login {UserName, Password} against the active users; answers the user with the warehouse.</summary>
        public string WarehouseUserLoginCheck(object obj)
        {
            JObject o = Body(obj);
            var user = Db.QueryArray(@"SELECT u.WarehouseUserID, u.UserName, u.Password, u.EmailAddress, w.WarehouseID, w.Warehouse
                FROM WarehouseUser u JOIN Warehouse w ON w.WarehouseID = u.WarehouseID WHERE u.UserName = @UserName AND u.IsActive = 1",
                new { UserName = (string)o["UserName"] }).FirstOrDefault() as JObject;
            if (user == null || (string)user["Password"] == null || CryptoLib.Crypto.DecryptString((string)user["Password"]) != (string)o["Password"])
                return blEnterPrise.Result(false, "Invalid user name or password");
            user.Remove("Password");
            return blEnterPrise.Result(true, "Login successful", user);
        }

        /// <summary>Changes a warehouse user's password {UserName, Password, NewPassword}, the new one stored encrypted.</summary>
        public string ResetWarehousePassword(object obj)
        {
            JObject o = Body(obj);
            if (string.IsNullOrWhiteSpace((string)o["NewPassword"])) return blEnterPrise.Result(false, "New password is required");
            if (!JObject.Parse(WarehouseUserLoginCheck(obj)).Value<bool>("IsSuccess")) return blEnterPrise.Result(false, "Invalid user name or password");
            Db.Execute("UPDATE WarehouseUser SET Password = @Password WHERE UserName = @UserName",
                new { UserName = (string)o["UserName"], Password = CryptoLib.Crypto.EncryptString((string)o["NewPassword"]) });
            return blEnterPrise.Result(true, "Password changed");
        }

        /// <summary>The active warehouses with their enterprise.</summary>
        public string GetWarehouseData()
        {
            return Db.QueryJson(@"SELECT w.WarehouseID, w.Warehouse, w.Address, w.EnterpriseID, e.Enterprise FROM Warehouse w
                LEFT JOIN Enterprise e ON e.EnterpriseID = w.EnterpriseID WHERE w.IsActive = 1 ORDER BY w.WarehouseID");
        }

        /// <summary>
        /// The partner's tests of a device category (DeviceCategoryType 0: of every type; TestType "": of every test type), once a test,
        /// with the result of the device's mCheck run McheckInformationID where mCheck checks the test (false when any of its checks failed).
        /// </summary>
        public List<WarehouseGrading> InspectionTestDetails(int EnterpriseID, int EnterprisePartnerID, int McheckInformationID, int DeviceCategoryID,
            int DeviceCategoryType, string TestType, int LanguageID)
        {
            return Db.Query<WarehouseGrading>(@"SELECT MIN(g.GradingID) AS GradingID, g.TestTypeID, g.TestType, g.TestID, g.Test, g.TestDetail, MIN(g.TestSequenceID) AS TestSequenceID,
                MAX(g.PercentageDeduction) AS PercentageDeduction, c.DeviceCategoryID, MIN(r.TestResult) AS TestResult
                FROM Grading g JOIN WarehouseGrading c ON c.GradingID = g.GradingID JOIN EnterprisePartner p ON p.EnterprisePartnerID = g.EnterprisePartnerID
                LEFT JOIN MCheckResult r ON r.McheckInformationID = @McheckInformationID AND r.McheckTestID = g.McheckTestID
                WHERE p.EnterpriseID = @EnterpriseID AND g.EnterprisePartnerID = @EnterprisePartnerID AND c.DeviceCategoryID = @DeviceCategoryID
                AND (@DeviceCategoryType = 0 OR c.DeviceCategoryType = @DeviceCategoryType) AND (@TestType = '' OR g.TestType = @TestType) AND g.LanguageID = @LanguageID
                GROUP BY g.TestID, g.TestTypeID ORDER BY MIN(g.TestSequenceID)",
                new { EnterpriseID, EnterprisePartnerID, McheckInformationID, DeviceCategoryID, DeviceCategoryType, TestType = TestType ?? "", LanguageID });
        }

        /// <summary>The results of an mCheck run, with the device it ran on.</summary>
        public string MCheckDetails(int McheckInformationID)
        {
            return blCellDe_Common.ToBool(Db.QueryArray(@"SELECT i.McheckInformationID, i.UDI, i.IMEI, i.DeviceModelID, m.DeviceModelFullName, r.McheckTestID, t.TestName,
                r.TestResult FROM McheckInformation i JOIN MCheckResult r ON r.McheckInformationID = i.McheckInformationID
                LEFT JOIN DiagnosticTest t ON t.DiagnosticTestID = r.McheckTestID LEFT JOIN PhoneModel m ON m.DeviceModelID = i.DeviceModelID
                WHERE i.McheckInformationID = @McheckInformationID ORDER BY r.McheckTestID", new { McheckInformationID })).ToString(Formatting.None);
        }

        /// <summary>
        /// The devices of the order {OrderID} or of the order holding {IMEI}, the searched device {OrderDetailID or IMEI} last;
        /// IsZeroValuePDF says whether the caller wants a label for a zero-value device.
        /// </summary>
        public List<OrderDetails> SearchOrderDetailsMiddleCode(HttpRequestHeaders headers, object obj)
        {
            JObject o = Body(obj);
            var args = new JObject { ["OrderID"] = o["OrderID"], ["IMEI"] = o["IMEI"], ["OrderDetailID"] = o["OrderDetailID"] };
            var list = OrderDetailList(@"WHERE d.OrderID = @OrderID OR d.OrderID IN (SELECT OrderID FROM OrderDetail WHERE IMEI = @IMEI)
                ORDER BY d.OrderDetailID = @OrderDetailID OR d.IMEI = @IMEI, d.OrderDetailID", args);
            list.ForEach(d => d.IsZeroValuePDF = o.Value<bool?>("IsZeroValuePDF") ?? false);
            return list;
        }

        /// <summary>The search of the Frank and Rematra front ends, which search the same way.</summary>
        public List<OrderDetails> SearchOrderDetailsMiddleCode_Frank(HttpRequestHeaders headers, object obj) => SearchOrderDetailsMiddleCode(headers, obj);

        public List<OrderDetails> SearchOrderDetailsMiddleCode_Rematra(HttpRequestHeaders headers, object obj) => SearchOrderDetailsMiddleCode(headers, obj);

        private static string ValidIMEI(string IMEI)
        {
            if (!Regex.IsMatch(IMEI ?? "", "^[0-9]{15}$")) throw new ArgumentException("Invalid IMEI");
            return IMEI;
        }

        /// <summary>Records the FMIP and lost/stolen state the warehouse found on a device {IMEI, IsFMIPLocked?, IsLostStolen?} and answers the order details of the IMEI with it.</summary>
        public List<OrderDetails> CheckLost_FMIP(HttpRequestHeaders headers, object obj)
        {
            JObject o = Body(obj);
            var args = new JObject { ["IMEI"] = ValidIMEI((string)o["IMEI"]), ["IsFMIPLocked"] = o["IsFMIPLocked"], ["IsLostStolen"] = o["IsLostStolen"] };
            Db.Execute(@"INSERT INTO DeviceLockStatus (IMEI, IsFMIPLocked, IsLostStolen) VALUES (@IMEI, IFNULL(@IsFMIPLocked, 0), IFNULL(@IsLostStolen, 0))
                ON CONFLICT (IMEI) DO UPDATE SET IsFMIPLocked = IFNULL(@IsFMIPLocked, IsFMIPLocked), IsLostStolen = IFNULL(@IsLostStolen, IsLostStolen), UpdatedDateUTC = CURRENT_TIMESTAMP", args);
            return OrderDetailList("WHERE d.IMEI = @IMEI ORDER BY d.OrderDetailID", args);
        }

        /// <summary>The recorded FMIP and lost/stolen state of an IMEI (none recorded: neither).</summary>
        public object CheckFMIP(string IMEI)
        {
            var state = Db.QueryArray("SELECT IsFMIPLocked, IsLostStolen FROM DeviceLockStatus WHERE IMEI = @IMEI", new { IMEI = ValidIMEI(IMEI) }).FirstOrDefault();
            return new JObject { ["IMEI"] = IMEI, ["IsFMIPLocked"] = state != null && (long)state["IsFMIPLocked"] == 1, ["IsLostStolen"] = state != null && (long)state["IsLostStolen"] == 1 };
        }

        /// <summary>A made-up IMEI (test TAC 99..., Luhn check digit) that no order, mCheck run or lock record uses.</summary>
        public object GetDummyIMEI()
        {
            var random = new Random();
            while (true)
            {
                string body = "99" + string.Concat(Enumerable.Range(0, 12).Select(i => random.Next(10)));
                int sum = body.Select((c, i) => { int d = (c - '0') * (i % 2 == 1 ? 2 : 1); return d > 9 ? d - 9 : d; }).Sum();
                string imei = body + (10 - sum % 10) % 10;
                if (Db.QueryArray(@"SELECT 1 FROM OrderDetail WHERE IMEI = @IMEI UNION SELECT 1 FROM McheckInformation WHERE IMEI = @IMEI
                    UNION SELECT 1 FROM DeviceLockStatus WHERE IMEI = @IMEI", new { IMEI = imei }).Count == 0)
                    return new JArray(new JObject { ["IMEI"] = imei });
            }
        }

        /// <summary>Sets the status of a device {OrderDetailID, Status}; answers the device changed (none when unknown or no status given).</summary>
        public string UpdateOrderDetailStatus(object obj)
        {
            JObject o = Body(obj);
            var args = new { OrderDetailID = (int?)o["OrderDetailID"], Status = (string)o["Status"] };
            if (string.IsNullOrWhiteSpace(args.Status)) return "[]";
            Db.Execute("UPDATE OrderDetail SET Status = @Status WHERE OrderDetailID = @OrderDetailID", args);
            return Db.QueryJson("SELECT OrderDetailID, OrderID, IMEI, Status FROM OrderDetail WHERE OrderDetailID = @OrderDetailID", args);
        }

        /// <summary>One BoxDetail row as JSON text: the device's box, or the error (ERRORNUMBER not 0) that stopped the change.</summary>
        internal static string BoxResult(int OrderDetailID, int error, string message)
        {
            var row = error == 0 ? Db.QueryArray(@"SELECT d.OrderDetailID, d.Status, b.BoxID, b.BoxName, i.Grade FROM OrderDetail d LEFT JOIN Inspection i ON i.OrderDetailID = d.OrderDetailID
                LEFT JOIN BoxDevice bd ON bd.OrderDetailID = d.OrderDetailID LEFT JOIN Box b ON b.BoxID = bd.BoxID WHERE d.OrderDetailID = @OrderDetailID", new { OrderDetailID })[0]
                : new JObject { ["OrderDetailID"] = OrderDetailID };
            row["ERRORLINE"] = error == 0 ? 0 : 1;
            row["ERRORNUMBER"] = error;
            row["ERRORMESSAGE"] = message;
            return new JArray(row).ToString(Formatting.None);
        }

        /// <summary>Sends a device {OrderDetailID} back to its seller: takes it out of its box and sets its status.</summary>
        public string ReturnToSeller(object obj)
        {
            int id = Body(obj).Value<int?>("OrderDetailID") ?? 0;
            var status = Db.QueryArray("SELECT Status FROM OrderDetail WHERE OrderDetailID = @id", new { id }).FirstOrDefault();
            if (status == null) return BoxResult(id, 50001, "Unknown order detail");
            if ((string)status["Status"] == "Returned to seller") return BoxResult(id, 50002, "The device is already returned to its seller");
            Db.Execute("DELETE FROM BoxDevice WHERE OrderDetailID = @id; UPDATE OrderDetail SET Status = 'Returned to seller' WHERE OrderDetailID = @id", new { id });
            return BoxResult(id, 0, "Returned to seller");
        }

        /// <summary>Records that a device {OrderDetailID} was reset with its FMIP lock removed; answers the device.</summary>
        public string WarehouseResetDevice(object obj)
        {
            var args = new { OrderDetailID = Body(obj).Value<int?>("OrderDetailID") ?? 0 };
            Db.Execute(@"INSERT INTO DeviceLockStatus (IMEI, IsFMIPLocked) SELECT IMEI, 0 FROM OrderDetail WHERE OrderDetailID = @OrderDetailID AND IMEI IS NOT NULL
                ON CONFLICT (IMEI) DO UPDATE SET IsFMIPLocked = 0, UpdatedDateUTC = CURRENT_TIMESTAMP;
                UPDATE OrderDetail SET Status = 'Reset, FMIP unlocked' WHERE OrderDetailID = @OrderDetailID", args);
            return Db.QueryJson("SELECT OrderDetailID, OrderID, IMEI, Status FROM OrderDetail WHERE OrderDetailID = @OrderDetailID", args);
        }

        /// <summary>The boxes (of {WarehouseID} or the box {BoxID} when given) with their devices.</summary>
        public object GetBoxingDetails(object obj)
        {
            JObject o = Body(obj);
            var args = new { WarehouseID = (int?)o["WarehouseID"], BoxID = (int?)o["BoxID"] };
            var boxes = Db.QueryArray(@"SELECT BoxID, BoxName, WarehouseID, Grade, CreatedDateUTC FROM Box
                WHERE (@WarehouseID IS NULL OR WarehouseID = @WarehouseID) AND (@BoxID IS NULL OR BoxID = @BoxID) ORDER BY BoxID", args);
            foreach (JObject box in boxes)
                box["Devices"] = Db.QueryArray(@"SELECT d.OrderDetailID, d.IMEI, m.DeviceModelFullName AS DeviceModel, d.Status FROM BoxDevice bd
                    JOIN OrderDetail d ON d.OrderDetailID = bd.OrderDetailID LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID WHERE bd.BoxID = @BoxID ORDER BY d.OrderDetailID", new { BoxID = box["BoxID"] });
            return boxes;
        }

        /// <summary>Saves the picture of a failed test {OrderDetailID, TestID, ImageName, ImageURL} of a device.</summary>
        public object SaveTestFailedImageDetail(object obj)
        {
            JObject o = Body(obj);
            var args = new { OrderDetailID = (int?)o["OrderDetailID"], TestID = (int?)o["TestID"], ImageName = (string)o["ImageName"], ImageURL = (string)o["ImageURL"] };
            if (args.TestID == null || string.IsNullOrWhiteSpace(args.ImageURL)) return new ResponseMessage { IsSuccess = false, Message = "TestID and ImageURL are required" };
            if (Db.QueryArray("SELECT 1 FROM OrderDetail WHERE OrderDetailID = @OrderDetailID", args).Count == 0) return new ResponseMessage { IsSuccess = false, Message = "Unknown order detail" };
            long id = Db.Insert("INSERT INTO TestFailedImage (OrderDetailID, TestID, ImageName, ImageURL) VALUES (@OrderDetailID, @TestID, @ImageName, @ImageURL)", args);
            return new ResponseMessage { IsSuccess = true, Message = "Image saved", Data = new { TestFailedImageID = id } };
        }

        /// <summary>The pictures of the failed tests of a device {OrderDetailID}, of one test when TestID is given.</summary>
        public object SearchTestFailedImageDetail(object obj)
        {
            JObject o = Body(obj);
            return Db.QueryArray(@"SELECT f.TestFailedImageID, f.OrderDetailID, f.TestID, (SELECT MIN(g.Test) FROM Grading g WHERE g.TestID = f.TestID) AS Test, f.ImageName, f.ImageURL, f.CreatedDateUTC
                FROM TestFailedImage f WHERE f.OrderDetailID = @OrderDetailID AND (@TestID IS NULL OR f.TestID = @TestID) ORDER BY f.TestFailedImageID",
                new { OrderDetailID = (int?)o["OrderDetailID"], TestID = (int?)o["TestID"] });
        }

        /// <summary>The tests a device {OrderDetailID} failed at its inspection, each with its pictures.</summary>
        public object InspectionTestFailedDetail(object obj)
        {
            int id = Body(obj).Value<int?>("OrderDetailID") ?? 0;
            var tests = Db.QueryArray(@"SELECT i.OrderDetailID, i.Grade, f.value AS TestID, (SELECT MIN(g.Test) FROM Grading g WHERE g.TestID = f.value) AS Test
                FROM Inspection i, json_each(i.FailedTestIDs) f WHERE i.OrderDetailID = @id ORDER BY f.value", new { id });
            foreach (JObject test in tests)
                test["Images"] = SearchTestFailedImageDetail(new { OrderDetailID = id, TestID = (int)test["TestID"] }) as JArray;
            return tests;
        }
    }

    /// <summary>Holds the request types of the warehouse's GET calls.</summary>
    public class blMicrotrack
    {
        /// <summary>The partner ids of a GET request, for the business classes' constructors.</summary>
        public class GetCall
        {
            public int EnterprisePartnerID { get; set; }
            public int CacheManagerID { get; set; }
        }
    }
}
