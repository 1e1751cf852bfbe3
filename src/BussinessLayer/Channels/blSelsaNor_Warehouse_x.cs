using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using CellDe_ModelLayer;
using CryptoLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;
using WarehouseStatusModel1 = SelsaNor_ModelLayer.WarehouseStatusModel1;
using Warehouse_UserModel = SelsaNor_ModelLayer.Warehouse_UserModel;
using Warehouse_xResponseMessage = SelsaNor_ModelLayer.Warehouse_xResponseMessage;
using Warehouse_xPhonemodelQuotedPriceResponse = CellDe_ModelLayer.Warehouse_xPhonemodelQuotedPriceResponse;

namespace BussinessLayer.Channels
{
    /// <summary>
    /// The Warehouse_x business methods: order lookups, quotes, warehouses and their users, process logs, login, the devices
    /// the app registers, their diagnostics and reports. Lookups answer JSON text of the model their callers read.
    /// </summary>
    public partial class blSelsaNor_Warehouse_x
    {
        /// <summary>A request body as JSON: a JObject, JSON text or a model; none (or "null") gives an empty object.</summary>
        internal static JObject Body(object obj)
        {
            if (obj is string text) obj = JToken.Parse(text);
            return obj as JObject ?? (obj == null || obj is JValue ? new JObject() : JObject.FromObject(obj));
        }

        internal static Warehouse_xResponseMessage Answer(bool IsSuccess, string Message, object Data = null)
        {
            return new Warehouse_xResponseMessage { IsSuccess = IsSuccess, Message = Message, Data = Data };
        }

        /// <summary>Order details with their order's partner and customer (who created it) and the IMEI's lost/stolen state.</summary>
        private const string OrderDetailQuery = @"SELECT d.OrderDetailID, d.OrderID, d.IMEI, d.DeviceModelID, m.DeviceModelFullName AS DeviceModel,
            o.EnterprisePartnerID, d.Status AS OrderDetailStatus, d.Price, COALESCE(l.IsLostStolen, 0) AS IsLostStolen, o.CustomerID AS CreatedBy, o.CreatedDateUTC
            FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID LEFT JOIN DeviceLockStatus l ON l.IMEI = d.IMEI
            LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID ";

        /// <summary>The latest order detail of the IMEI, or of the OrderDetailID when the item is that number; null when none.</summary>
        internal static OrderDetailModel OrderDetail(string IMEIOrOrderDetailID)
        {
            return Db.Query<OrderDetailModel>(OrderDetailQuery + "WHERE d.IMEI = @Item OR d.OrderDetailID = @Item ORDER BY d.IMEI = @Item DESC, d.OrderDetailID DESC LIMIT 1",
                new { Item = IMEIOrOrderDetailID }).FirstOrDefault();
        }

        /// <summary>The order details of each item of {IMEIOrOrderDetailIDs}; the items found nowhere are named in the message.</summary>
        public Warehouse_xResponseMessage getOrderDetailsFromIMEIOrOrderDetailID(CommonBulkOrderDetailModel obj)
        {
            var items = obj?.IMEIOrOrderDetailIDs ?? new List<string>();
            var found = items.Select(OrderDetail).Where(d => d != null).GroupBy(d => d.OrderDetailID).Select(g => g.First()).ToList();
            var missing = items.Where(i => OrderDetail(i) == null).ToList();
            return Answer(found.Count > 0, found.Count + " order details found" + (missing.Count > 0 ? "; not found: " + string.Join(", ", missing) : ""), found);
        }

        /// <summary>The status of the order detail {OrderDetailID} or of the IMEI's latest {IMEI}.</summary>
        public string getOrderDetailStatusWarehouse_X(object obj)
        {
            var body = Body(obj);
            var detail = OrderDetail((string)body["OrderDetailID"] ?? (string)body["IMEI"] ?? "");
            if (detail == null) return JsonConvert.SerializeObject(new WarehouseSatussReponseModel { Message = "Order detail not found" });
            return JsonConvert.SerializeObject(new WarehouseSatussReponseModel
            {
                IsSuccess = true, Message = detail.OrderDetailStatus, OrderDetailID = detail.OrderDetailID, IMEI = detail.IMEI,
                OrderDetailStatus = detail.OrderDetailStatus, IsLostStolen = detail.IsLostStolen
            });
        }

        /// <summary>Whether the user {UserID} who created an order (its customer) belongs to the enterprise {EnterpriseID}: Valid 1 when so.</summary>
        public string CheckUserFromWhichEnterprise(object obj)
        {
            var body = Body(obj);
            var user = Db.QueryArray(@"SELECT p.EnterpriseID FROM Customer c JOIN EnterprisePartner p ON p.EnterprisePartnerID = c.EnterprisePartnerID
                WHERE c.CustomerID = @UserID", new { UserID = (int?)body["UserID"] }).FirstOrDefault();
            if (user == null) return JsonConvert.SerializeObject(new WarehouseStatusModel1 { Message = "User not found" });
            bool same = (int)user["EnterpriseID"] == ((int?)body["EnterpriseID"] ?? 0);
            return JsonConvert.SerializeObject(new WarehouseStatusModel1 { IsSuccess = true, Valid = same ? 1 : 0, Message = same ? "User of the enterprise" : "User of another enterprise" });
        }

        /// <summary>Warehouse users with their warehouse and, for the Warehouse_x app, their role and subscriber product.</summary>
        private const string UserQuery = @"SELECT u.WarehouseUserID AS UserID, u.UserName, u.EmailAddress, u.WarehouseID, w.Warehouse, w.EnterpriseID,
            COALESCE(ur.UserRoleID, 0) AS UserRoleID, r.Role AS UserRole, COALESCE(ur.SubscriberProductID, 0) AS SubscriberProductID, u.IsActive
            FROM WarehouseUser u JOIN Warehouse w ON w.WarehouseID = u.WarehouseID LEFT JOIN WarehouseUserRole ur ON ur.WarehouseUserID = u.WarehouseUserID
            LEFT JOIN Roles r ON r.RoleID = ur.UserRoleID ";

        /// <summary>The active admin of the warehouse {WarehouseID} (null when it has none).</summary>
        public string getWarehouseAdminID(object obj)
        {
            return JsonConvert.SerializeObject(Db.Query<WarehouseUserModel>(UserQuery + "WHERE u.WarehouseID = @WarehouseID AND r.Role = 'Admin' AND u.IsActive = 1 ORDER BY u.WarehouseUserID LIMIT 1",
                new { WarehouseID = (int?)Body(obj)["WarehouseID"] }).FirstOrDefault());
        }

        /// <summary>The warehouse {WarehouseID} with its enterprise (null when unknown).</summary>
        public string getWarehouseDetail(object obj)
        {
            return JsonConvert.SerializeObject(Db.Query<Warehouse_xUsersModel>(@"SELECT w.WarehouseID, w.Warehouse, w.Address, e.EnterpriseID, e.Enterprise
                FROM Warehouse w LEFT JOIN Enterprise e ON e.EnterpriseID = w.EnterpriseID WHERE w.WarehouseID = @WarehouseID",
                new { WarehouseID = (int?)Body(obj)["WarehouseID"] }).FirstOrDefault());
        }

        /// <summary>The active partners with their enterprises, of the enterprise {EnterpriseID} when given.</summary>
        public string GetAllPartners(object obj)
        {
            return Db.QueryJson(@"SELECT e.EnterpriseID, e.Enterprise, p.EnterprisePartnerID, p.EnterprisePartner FROM EnterprisePartner p
                JOIN Enterprise e ON e.EnterpriseID = p.EnterpriseID WHERE p.IsActive = 1 AND e.IsActive = 1
                AND (@EnterpriseID IS NULL OR e.EnterpriseID = @EnterpriseID) ORDER BY e.Enterprise, p.EnterprisePartner",
                new { EnterpriseID = (int?)Body(obj)["EnterpriseID"] });
        }

        /// <summary>
        /// The users whom the user sees in the warehouse: all its users for its admin, else the user alone; only those of
        /// the role UserRoleID when it is not 0, and of the subscriber product when that is not 0.
        /// </summary>
        public static List<WarehouseUserModel> UsersOf(Warehouse_UserModel obj)
        {
            return Db.Query<WarehouseUserModel>(UserQuery + @"WHERE u.WarehouseID = @WarehouseID AND u.IsActive = 1
                AND (u.WarehouseUserID = @UserID OR EXISTS (SELECT 1 FROM WarehouseUser a JOIN WarehouseUserRole ar ON ar.WarehouseUserID = a.WarehouseUserID
                    JOIN Roles rr ON rr.RoleID = ar.UserRoleID WHERE a.WarehouseUserID = @UserID AND a.WarehouseID = @WarehouseID AND rr.Role = 'Admin'))
                AND (@UserRoleID = 0 OR ur.UserRoleID = @UserRoleID) AND (@SubscriberProductID = 0 OR ur.SubscriberProductID = @SubscriberProductID)
                ORDER BY u.WarehouseUserID", obj);
        }

        /// <summary>Keeps one step {UserID, WarehouseID, UDI, Process, Details} of a device's warehouse process; answers the device's log so far.</summary>
        public string WarehouseProcessLogs(object obj)
        {
            var body = Body(obj);
            var step = new { UserID = (int?)body["UserID"], WarehouseID = (int?)body["WarehouseID"], UDI = (string)body["UDI"], Process = (string)body["Process"], Details = (string)body["Details"] };
            if (string.IsNullOrWhiteSpace(step.UDI) || string.IsNullOrWhiteSpace(step.Process))
                return JsonConvert.SerializeObject(new WarehouseProcessResponseModel { Message = "UDI and Process are required" });
            long id = Db.Insert("INSERT INTO WarehouseProcessLog (UserID, WarehouseID, UDI, Process, Details) VALUES (@UserID, @WarehouseID, @UDI, @Process, @Details)", step);
            return JsonConvert.SerializeObject(new WarehouseProcessResponseModel
            {
                IsSuccess = true, Message = "Process logged", WarehouseProcessLogID = (int)id,
                Logs = Db.Query<WarehouseProcessLogModel>("SELECT * FROM WarehouseProcessLog WHERE UDI = @UDI ORDER BY WarehouseProcessLogID", step)
            });
        }

        /// <summary>Signs a warehouse user in {UserName, Password}; the stored password is encrypted with CryptoLib.</summary>
        public string Warehouse_xLogin(object obj)
        {
            var body = Body(obj);
            var row = Db.QueryArray("SELECT WarehouseUserID AS UserID, Password FROM WarehouseUser WHERE UserName = @UserName AND IsActive = 1", new { UserName = (string)body["UserName"] }).FirstOrDefault();
            if (row == null || Crypto.DecryptString((string)row["Password"]) != (string)body["Password"])
                return JsonConvert.SerializeObject(new Warehouse_xLoginResponseModel { Message = "Invalid user name or password" });
            var user = Db.Query<WarehouseUserModel>(UserQuery + "WHERE u.WarehouseUserID = @UserID", new { UserID = (long)row["UserID"] }).First();
            return JsonConvert.SerializeObject(new Warehouse_xLoginResponseModel { IsSuccess = true, Message = "Login successful", user = user });
        }

        /// <summary>The diagnostic tests of the subscriber product, in a response message.</summary>
        public string Warehouse_xGetDiagnosticTests(int SubscriberProductID)
        {
            var tests = Db.Query<DiagnosticTestModel>("SELECT DiagnosticTestID, TestName FROM DiagnosticTest WHERE SubscriberProductID = @SubscriberProductID ORDER BY DiagnosticTestID", new { SubscriberProductID });
            return JsonConvert.SerializeObject(Answer(tests.Count > 0, tests.Count + " diagnostic tests", new DiagnosticTestsResponseModel { SubscriberProductID = SubscriberProductID, Tests = tests }));
        }

        /// <summary>A device is tradeable when the partner's price list prices its model at the grade above 0 after the failed tests' deductions.</summary>
        public PriceResponseMessage Warehouse_xCheckTradeability(PriceRequest obj)
        {
            var quote = new blSelsaNor_Common(obj.EnterprisePartnerID, obj.CacheManagerID).Quote(obj.DeviceModelID, obj.Grade, obj.FailedTestIDs);
            quote.Message = !quote.IsSuccess ? "Device is not tradeable: " + quote.Message : quote.Price > 0 ? "Device is tradeable" : "Device is not tradeable: no value left";
            quote.IsSuccess = quote.IsSuccess && quote.Price > 0;
            return quote;
        }

        /// <summary>The quote of the registered device {UDI, SubscriberProductID?, Grade} for the partner: its model's price less the deductions of the tests it failed.</summary>
        internal static Warehouse_xPhonemodelQuotedPriceResponse QuoteInspectedDevice(JObject body)
        {
            var args = new { UDI = (string)body["UDI"], SubscriberProductID = (int?)body["SubscriberProductID"] ?? 0, EnterprisePartnerID = (int?)body["EnterprisePartnerID"] ?? 0 };
            var device = Db.QueryArray("SELECT DeviceID, DeviceModelID FROM Warehouse_xDevice WHERE UDI = @UDI AND (@SubscriberProductID = 0 OR SubscriberProductID = @SubscriberProductID) ORDER BY UpdatedDateUTC DESC LIMIT 1", args).FirstOrDefault();
            if (device == null) return new Warehouse_xPhonemodelQuotedPriceResponse { UDI = args.UDI, Message = "Device not registered" };
            var failed = Db.QueryArray(@"SELECT DISTINCT g.TestID FROM Grading g JOIN Warehouse_xDiagnosticResult r ON r.DiagnosticTestID = g.McheckTestID
                WHERE g.EnterprisePartnerID = @EnterprisePartnerID AND r.DeviceID = @DeviceID AND r.TestResult = 0 ORDER BY g.TestID",
                new { args.EnterprisePartnerID, DeviceID = (long)device["DeviceID"] }).Select(r => (int)r["TestID"]).ToList();
            var quote = new blSelsaNor_Common(args.EnterprisePartnerID, (int?)body["CacheManagerID"] ?? 0).Quote((int?)device["DeviceModelID"] ?? 0, (string)body["Grade"], failed);
            var answer = JObject.FromObject(quote).ToObject<Warehouse_xPhonemodelQuotedPriceResponse>();
            answer.UDI = args.UDI;
            answer.FailedTestIDs = failed;
            return answer;
        }

        /// <summary>The maker of the model {DeviceModelID} or {DeviceModel} (short or full name); null when unknown.</summary>
        internal static DeviceVendorModel Vendor(JObject body)
        {
            return Db.Query<DeviceVendorModel>(@"SELECT v.DeviceVendorID, v.DeviceVendor, m.DeviceModelID, m.DeviceModelFullName AS DeviceModel FROM PhoneModel m
                JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID WHERE m.DeviceModelID = @DeviceModelID
                OR m.DeviceModel = @DeviceModel COLLATE NOCASE OR m.DeviceModelFullName = @DeviceModel COLLATE NOCASE ORDER BY m.DeviceModelID LIMIT 1",
                new { DeviceModelID = (int?)body["DeviceModelID"], DeviceModel = (string)body["DeviceModel"] }).FirstOrDefault();
        }

        private static Warehouse_xResponseMessage SaveDevice(Warehouse_xDeviceModel obj, bool IsLite)
        {
            if (obj == null || string.IsNullOrWhiteSpace(obj.UDI)) return Answer(false, "UDI is required");
            var args = JObject.FromObject(obj);
            args["IsLite"] = IsLite;
            if (obj.DeviceModelID == 0) args["DeviceModelID"] = null;
            Db.Execute(@"INSERT INTO Warehouse_xDevice (UDI, SubscriberProductID, IMEI, SerialNumber, DeviceModelID, Make, Model, StorageCapacity, Color, OSVersion, WarehouseID, UserID, IsLite)
                VALUES (@UDI, @SubscriberProductID, @IMEI, @SerialNumber, @DeviceModelID, @Make, @Model, @StorageCapacity, @Color, @OSVersion, @WarehouseID, @UserID, @IsLite)
                ON CONFLICT (UDI, SubscriberProductID) DO UPDATE SET IMEI = excluded.IMEI, SerialNumber = excluded.SerialNumber, DeviceModelID = excluded.DeviceModelID,
                Make = excluded.Make, Model = excluded.Model, StorageCapacity = excluded.StorageCapacity, Color = excluded.Color, OSVersion = excluded.OSVersion,
                WarehouseID = excluded.WarehouseID, UserID = excluded.UserID, IsLite = excluded.IsLite, UpdatedDateUTC = CURRENT_TIMESTAMP", args);
            return Answer(true, "Device information saved", Db.QueryArray("SELECT DeviceID FROM Warehouse_xDevice WHERE UDI = @UDI AND SubscriberProductID = @SubscriberProductID", args)[0]);
        }

        /// <summary>Registers the device {UDI, SubscriberProductID, IMEI, model...} or updates its information.</summary>
        public object SaveDeviceInformation(Warehouse_xDeviceModel obj)
        {
            return SaveDevice(obj, false);
        }

        /// <summary>The same for a device checked with Warehouse_x Lite.</summary>
        public object SaveDeviceInformation_Warehouse_X_Lite(Warehouse_xDeviceModel obj)
        {
            return SaveDevice(obj, true);
        }

        /// <summary>Sets one field of the registered device {UDI, SubscriberProductID (any when 0)}.</summary>
        internal static Warehouse_xResponseMessage UpdateDevice(string UDI, int SubscriberProductID, string set, object value, string saved)
        {
            int rows = Db.Execute("UPDATE Warehouse_xDevice SET " + set + " = @Value, UpdatedDateUTC = CURRENT_TIMESTAMP WHERE UDI = @UDI AND (@SubscriberProductID = 0 OR SubscriberProductID = @SubscriberProductID)",
                new { Value = value, UDI, SubscriberProductID });
            return rows > 0 ? Answer(true, saved) : Answer(false, "Device not registered");
        }

        /// <summary>
        /// Saves the results of the diagnostic tests the device {UDI, SubscriberProductID (else the header's), UserID, Tests} ran; a test that is not
        /// one of the subscriber product's diagnostic tests is refused. A test run again keeps its latest result.
        /// </summary>
        public object InsertDiagnosticsTests(InspectionRequestModel obj, HttpRequestHeaders headers)
        {
            if (obj.SubscriberProductID == 0 && headers != null && headers.Contains("SubscriberProductID"))
                obj.SubscriberProductID = Convert.ToInt32(headers.GetValues("SubscriberProductID").First());
            var device = Db.QueryArray("SELECT DeviceID FROM Warehouse_xDevice WHERE UDI = @UDI AND SubscriberProductID = @SubscriberProductID", new { obj.UDI, obj.SubscriberProductID }).FirstOrDefault();
            if (device == null) return Answer(false, "Device not registered");
            var known = Db.QueryArray("SELECT DiagnosticTestID FROM DiagnosticTest WHERE SubscriberProductID = @SubscriberProductID", new { obj.SubscriberProductID }).Select(r => (int)r["DiagnosticTestID"]).ToList();
            var refused = new List<int>();
            foreach (var test in obj.Tests ?? new List<InspectionTestResult>())
            {
                if (!known.Contains(test.DiagnosticTestID)) { refused.Add(test.DiagnosticTestID); continue; }
                Db.Execute(@"INSERT INTO Warehouse_xDiagnosticResult (DeviceID, DiagnosticTestID, TestResult, UserID) VALUES (@DeviceID, @DiagnosticTestID, @TestResult, @UserID)
                    ON CONFLICT (DeviceID, DiagnosticTestID) DO UPDATE SET TestResult = excluded.TestResult, UserID = excluded.UserID, CreatedDateUTC = CURRENT_TIMESTAMP",
                    new { DeviceID = (long)device["DeviceID"], test.DiagnosticTestID, test.TestResult, obj.UserID });
            }
            int saved = (obj.Tests?.Count ?? 0) - refused.Count;
            return Answer(refused.Count == 0 && saved > 0, saved + " test results saved, " + refused.Count + " refused", new { Saved = saved, Refused = refused });
        }

        /// <summary>Records the report {FileName, UDI, WarehouseID, VendorId, SubscriberProductID} that the upload stored.</summary>
        public object UploadWarehouse_xReport(WarehouseXReportRequestModel obj)
        {
            if (obj == null || string.IsNullOrWhiteSpace(obj.FileName)) return Answer(false, "No report file");
            long id = Db.Insert(@"INSERT INTO Warehouse_xReport (UDI, WarehouseID, UserID, SubscriberProductID, FileName)
                VALUES (@UDI, @WarehouseID, @VendorId, @SubscriberProductID, @FileName)", new { obj.UDI, obj.WarehouseID, obj.VendorId, obj.SubscriberProductID, obj.FileName });
            return Answer(true, "Report uploaded", new { Warehouse_xReportID = id, obj.FileName });
        }
    }
}
