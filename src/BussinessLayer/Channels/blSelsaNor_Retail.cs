using System.Collections.Generic;
using System.Linq;
using BusinessLayer.Channel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>
    /// Retail stores: the trade-ins a store completes and its back of house (BOH), the devices it holds until their box
    /// is closed or they are lost; asset tags, notifications, store orders, device test results, rejected temporary orders.
    /// </summary>
    public class blSelsaNor_Retail
    {
        public const string InStore = "In store", BoxClosed = "Box closed", Lost = "Lost";

        private const string BohRows = @"SELECT d.OrderDetailID, d.DeviceID, d.OrderStatus, d.QuotedPrice, d.BoxID, d.TAC, d.SerialNumber, d.CreatedDate, a.AssetsID, a.Asset
            FROM RetailOrderDetail d LEFT JOIN RetailAssetsDetail a ON a.OrderDetailID = d.OrderDetailID WHERE d.StoreID = @StoreID";

        private static List<BOH> Devices(string where, object args)
        {
            return Db.Query<BOH>(BohRows + where + " ORDER BY d.OrderDetailID", args);
        }

        private static int? StoreID(object obj) => JObject.FromObject(obj).Value<int?>("StoreID");

        private static void Notify(int StoreID, int? OrderDetailID, string Notification)
        {
            Db.Execute("INSERT INTO RetailBohNotification (StoreID, OrderDetailID, Notification) VALUES (@StoreID, @OrderDetailID, @Notification)", new { StoreID, OrderDetailID, Notification });
        }

        /// <summary>The devices the store {StoreID} holds, as JSON text.</summary>
        public string getBOHDetail(object obj)
        {
            return JsonConvert.SerializeObject(Devices(" AND d.OrderStatus = @Status", new { StoreID = StoreID(obj), Status = InStore }));
        }

        /// <summary>The devices the store {StoreID} reported lost.</summary>
        public List<BOH> GetLostDevices(object obj)
        {
            return Devices(" AND d.OrderStatus = @Status", new { StoreID = StoreID(obj), Status = Lost });
        }

        /// <summary>The devices the store {StoreID} has held longer than {Days} days.</summary>
        public List<BOH> GetAgedDevices(object obj)
        {
            return Devices(" AND d.OrderStatus = @Status AND julianday('now') - julianday(d.CreatedDate) > @Days",
                new { StoreID = StoreID(obj), Status = InStore, Days = JObject.FromObject(obj).Value<double?>("Days") });
        }

        /// <summary>The store's {StoreID} devices of the status {OrderStatus} ("In store", "Box closed", "Lost"), all of them when none is given.</summary>
        public List<BOH> GetStatusForBOH(object obj)
        {
            return Devices(" AND (@Status IS NULL OR d.OrderStatus = @Status)", new { StoreID = StoreID(obj), Status = JObject.FromObject(obj).Value<string>("OrderStatus") });
        }

        /// <summary>Puts back-of-house devices of the store in a new box and closes it, so that they leave the back of house.</summary>
        public string getBoxClose(BoxModel obj)
        {
            var ids = obj.OrderDetailIDs ?? new List<int>();
            if (ids.Count == 0) return blEnterPrise.Result(false, "No devices to put in the box");
            var held = Devices(" AND d.OrderStatus = @Status", new { obj.StoreID, Status = InStore }).Select(d => d.OrderDetailID);
            var missing = ids.Except(held).ToList();
            if (missing.Count > 0) return blEnterPrise.Result(false, "Not in the store's back of house: " + string.Join(", ", missing));
            long box = Db.Insert("INSERT INTO RetailBox (StoreID, BoxName) VALUES (@StoreID, @BoxName)", new { obj.StoreID, obj.BoxName });
            Db.Execute("UPDATE RetailOrderDetail SET BoxID = @BoxID, OrderStatus = @Status WHERE OrderDetailID IN (SELECT value FROM json_each(@IDs))",
                new { BoxID = box, Status = BoxClosed, IDs = JsonConvert.SerializeObject(ids) });
            Notify(obj.StoreID, null, "Box " + box + " closed with " + ids.Distinct().Count() + " devices");
            return blEnterPrise.Result(true, "Box closed", new { BoxID = box, OrderDetailIDs = ids.Distinct() });
        }

        /// <summary>Reports a back-of-house device lost.</summary>
        public object SaveLostDevice(LostDevice obj)
        {
            var device = Db.QueryArray("SELECT StoreID FROM RetailOrderDetail WHERE OrderDetailID = @OrderDetailID AND OrderStatus = @Status", new { obj.OrderDetailID, Status = InStore }).FirstOrDefault();
            if (device == null) return new ResponseMessage { IsSuccess = false, Message = "The device is not in a back of house" };
            Db.Execute("INSERT INTO RetailLostDevice (OrderDetailID, Reason) VALUES (@OrderDetailID, @Reason)", new { obj.OrderDetailID, obj.Reason });
            Db.Execute("UPDATE RetailOrderDetail SET OrderStatus = @Status WHERE OrderDetailID = @OrderDetailID", new { obj.OrderDetailID, Status = Lost });
            Notify((int)device["StoreID"], obj.OrderDetailID, "Device " + obj.OrderDetailID + " reported lost" + (string.IsNullOrWhiteSpace(obj.Reason) ? "" : ": " + obj.Reason));
            return new ResponseMessage { IsSuccess = true, Message = "Lost device saved" };
        }

        /// <summary>Gives a store's device its asset tag, or changes it.</summary>
        public object SaveAssetsDetails(AssetsDetail obj)
        {
            if (string.IsNullOrWhiteSpace(obj.Asset)) return new ResponseMessage { IsSuccess = false, Message = "Asset is required" };
            if (Db.QueryArray("SELECT 1 FROM RetailOrderDetail WHERE OrderDetailID = @OrderDetailID", new { obj.OrderDetailID }).Count == 0)
                return new ResponseMessage { IsSuccess = false, Message = "Unknown order detail" };
            Db.Execute(@"INSERT INTO RetailAssetsDetail (OrderDetailID, Asset) VALUES (@OrderDetailID, @Asset)
                ON CONFLICT (OrderDetailID) DO UPDATE SET Asset = excluded.Asset", new { obj.OrderDetailID, obj.Asset });
            return new ResponseMessage { IsSuccess = true, Message = "Asset saved", Data = Db.QueryArray("SELECT AssetsID, OrderDetailID, Asset FROM RetailAssetsDetail WHERE OrderDetailID = @OrderDetailID", new { obj.OrderDetailID })[0] };
        }

        /// <summary>The back-of-house notifications of the store, newest first, as JSON text.</summary>
        public string getBohNotificationDetails(BohNotificationModel obj)
        {
            if (Db.QueryArray("SELECT 1 FROM Store WHERE StoreID = @StoreID", new { obj.StoreID }).Count == 0) return blEnterPrise.Result(false, "Unknown store");
            return blEnterPrise.Result(true, "", Db.QueryArray(@"SELECT BohNotificationID, OrderDetailID, Notification, CreatedDate FROM RetailBohNotification
                WHERE StoreID = @StoreID ORDER BY BohNotificationID DESC", new { obj.StoreID }));
        }

        /// <summary>Completes a customer's trade-in at an active store: its device joins the store's back of house. A missing trade-in number is made.</summary>
        public object OrderCompleteTransaction(OnlineCustomerRequestModal obj)
        {
            if (Db.QueryArray("SELECT 1 FROM Store WHERE StoreID = @StoreID AND IsActive = 1", new { obj.StoreID }).Count == 0)
                return new ResponseMessage { IsSuccess = false, Message = "Unknown store" };
            if (string.IsNullOrWhiteSpace(obj.IMEI)) return new ResponseMessage { IsSuccess = false, Message = "IMEI is required" };
            if (string.IsNullOrWhiteSpace(obj.TransactionId)) obj.TransactionId = "RT" + Common.RandomString(10).ToUpperInvariant();
            long id = Db.Insert(@"INSERT INTO RetailOrderDetail (TransactionId, StoreID, FirstName, LastName, EmailAddress, IDnumber, Address1, Address2, PlaceNumber, City, StateCode, PostCode,
                DeviceID, DeviceFUllName, SerialNumber, TAC, CurrencySymbol, QuotedPrice) VALUES (@TransactionId, @StoreID, @FirstName, @LastName, @EmailAddress, @IDnumber, @Address1, @Address2,
                @PlaceNumber, @City, @StateCode, @PostCode, @DeviceID, @DeviceFUllName, @IMEI, substr(@IMEI, 1, 8), @CurrencySymbol, @QuotedPrice)", obj);
            return new ResponseMessage { IsSuccess = true, Message = "Order completed", Data = new { OrderDetailID = id, obj.TransactionId } };
        }

        /// <summary>The store order of the partner with the trade-in number, with its store and model.</summary>
        public object GetEnterpriseStoreOrderDetails(EnterpriseStoreOrderInfoRequestModel obj)
        {
            var order = Db.QueryArray(@"SELECT d.*, s.Store, s.EnterprisePartnerID, m.DeviceModelFullName FROM RetailOrderDetail d JOIN Store s ON s.StoreID = d.StoreID
                LEFT JOIN PhoneModel m ON m.SKUID = d.DeviceID AND d.DeviceID <> 0 WHERE d.TransactionId = @TransactionId AND s.EnterprisePartnerID = @EnterprisePartnerID",
                new { obj.TransactionId, obj.EnterprisePartnerID }).FirstOrDefault();
            return new ResponseMessage { IsSuccess = order != null, Message = order != null ? "" : "No store order with the trade-in number", Data = order };
        }

        /// <summary>The order detail's partner and the latest mCheck run of its device (by IMEI), or the reason there is none.</summary>
        private static string Run(int OrderDetailID, out JToken detail)
        {
            detail = Db.QueryArray(@"SELECT d.OrderDetailID, d.SerialNumber, s.EnterprisePartnerID, (SELECT MAX(i.McheckInformationID) FROM McheckInformation i WHERE i.IMEI = d.SerialNumber) AS McheckInformationID
                FROM RetailOrderDetail d JOIN Store s ON s.StoreID = d.StoreID WHERE d.OrderDetailID = @OrderDetailID", new { OrderDetailID }).FirstOrDefault();
            return detail == null ? "Unknown order detail" : detail["McheckInformationID"].Type == JTokenType.Null ? "No mCheck information for the device" : null;
        }

        /// <summary>Groups test rows: each group passed when all its tests passed, failed when one failed, else untested (null).</summary>
        private static ResponseMessage Grouped(JToken detail, JArray rows, string key, string name)
        {
            blCellDe_Common.ToBool(rows);
            var groups = rows.GroupBy(r => r[key].ToString()).Select(g => new JObject
            {
                [key] = g.First()[key],
                [name] = g.First()[name],
                ["TestResult"] = g.Any(t => t["TestResult"].Type == JTokenType.Boolean && !(bool)t["TestResult"]) ? false : g.All(t => t["TestResult"].Type == JTokenType.Boolean) ? (bool?)true : null,
                ["Tests"] = new JArray(g.Select(t => new JObject { ["McheckTestID"] = t["McheckTestID"], ["TestName"] = t["TestName"], ["TestResult"] = t["TestResult"] }))
            });
            return new ResponseMessage { IsSuccess = true, Message = "", Data = new { OrderDetailID = detail["OrderDetailID"], IMEI = detail["SerialNumber"], Groups = groups } };
        }

        /// <summary>The mCheck results of the order detail's device, grouped by the partner's test groups.</summary>
        public object GetDeviceOrderDetailTestGrouping(OrderDetailTestGroupingRequestModel obj)
        {
            string error = Run(obj.OrderDetailID, out JToken detail);
            if (error != null) return new ResponseMessage { IsSuccess = false, Message = error };
            return Grouped(detail, Db.QueryArray(@"SELECT g.TestGroup, t.DiagnosticTestID AS McheckTestID, t.TestName, r.TestResult FROM CellDeTestGroup g
                JOIN DiagnosticTest t ON ',' || REPLACE(g.DiagnosticTestIDs, ' ', '') || ',' LIKE '%,' || t.DiagnosticTestID || ',%'
                LEFT JOIN MCheckResult r ON r.McheckTestID = t.DiagnosticTestID AND r.McheckInformationID = @McheckInformationID
                WHERE g.EnterprisePartnerID = @EnterprisePartnerID ORDER BY g.TestGroup, t.DiagnosticTestID", new { McheckInformationID = (long)detail["McheckInformationID"], EnterprisePartnerID = (int)detail["EnterprisePartnerID"] }),
                "TestGroup", "TestGroup");
        }

        /// <summary>The mCheck results of the order detail's device, grouped by the partner's grading tests.</summary>
        public object GetSelsanorTestGrouping(OrderDetailTestGroupingRequestModel obj)
        {
            string error = Run(obj.OrderDetailID, out JToken detail);
            if (error != null) return new ResponseMessage { IsSuccess = false, Message = error };
            return Grouped(detail, Db.QueryArray(@"SELECT g.TestID, g.Test, g.McheckTestID, t.TestName, r.TestResult FROM Grading g
                JOIN DiagnosticTest t ON t.DiagnosticTestID = g.McheckTestID
                LEFT JOIN MCheckResult r ON r.McheckTestID = g.McheckTestID AND r.McheckInformationID = @McheckInformationID
                WHERE g.EnterprisePartnerID = @EnterprisePartnerID ORDER BY g.TestSequenceID, g.McheckTestID", new { McheckInformationID = (long)detail["McheckInformationID"], EnterprisePartnerID = (int)detail["EnterprisePartnerID"] }),
                "TestID", "Test");
        }

        /// <summary>The latest mCheck run of a scanned device {UDI or IMEI} with its test results.</summary>
        public object GetMcheckInfoDiagnosticResult(DeviceScanRequestModel obj)
        {
            string udi = string.IsNullOrWhiteSpace(obj.UDI) ? (string)Db.QueryArray("SELECT UDI FROM McheckInformation WHERE IMEI = @IMEI ORDER BY McheckInformationID DESC LIMIT 1", new { obj.IMEI }).FirstOrDefault()?["UDI"] : obj.UDI;
            return new blSelsaNor_Common().DetailsFromUDI(new McheckRequest { UDI = udi });
        }

        /// <summary>Marks a saved temporary retail order {TempOrderID, Reason} rejected, which takes it out of the store's list; an unknown order or a second rejection is refused.</summary>
        public object TempRetailOrderRejected(TempRetailOrderRejected obj)
        {
            if (obj.TempOrderID <= 0) return new ResponseMessage { IsSuccess = false, Message = "TempOrderID is required" };
            if (Db.QueryArray("SELECT 1 FROM TempOrder WHERE TempOrderID = @TempOrderID", new { obj.TempOrderID }).Count == 0) return new ResponseMessage { IsSuccess = false, Message = "Unknown temporary order" };
            int saved = Db.Execute("INSERT OR IGNORE INTO RetailTempOrderRejected (TempOrderID, Reason) VALUES (@TempOrderID, @Reason)", new { obj.TempOrderID, obj.Reason });
            return new ResponseMessage { IsSuccess = saved == 1, Message = saved == 1 ? "Temporary retail order rejected" : "The temporary retail order is already rejected" };
        }
    }

    /// <summary>The SelsaNor corporate business class; the retail routes only construct it.</summary>
    public class blSelsaNor_Corporate
    {
    }
}
