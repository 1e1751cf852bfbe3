using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>Partner price lists and price quotes, price upload and the partner cache, stores, device locations and tradability.</summary>
    public partial class blSelsaNor_Common
    {
        /// <summary>Takes the partner's ids as they come out of a JSON body (ResponseMessage.Data).</summary>
        public blSelsaNor_Common(JToken EnterprisePartnerID, JToken CacheManagerID) : this((int)EnterprisePartnerID, (int)CacheManagerID) { }

        /// <summary>The partner's price list, one row a model and grade, from the partner cache.</summary>
        internal static JArray PriceList(int EnterprisePartnerID, int CacheManagerID)
        {
            return PartnerCache.Get(EnterprisePartnerID, CacheManagerID, "PriceList", () => Db.QueryArray(@"SELECT p.DeviceModelID, v.DeviceVendor, m.DeviceModel,
                m.StorageCapacity, m.IsMcheckDeviceAvailable, p.Grade, p.Price FROM PartnerPrice p JOIN PhoneModel m ON m.DeviceModelID = p.DeviceModelID
                JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID WHERE p.EnterprisePartnerID = @EnterprisePartnerID
                ORDER BY v.DeviceVendor, m.DeviceModel, m.DeviceModelID, p.Grade", new { EnterprisePartnerID }));
        }

        /// <summary>The partner's price list {EnterprisePartnerID, CacheManagerID, DeviceModelID?}, of one model when DeviceModelID is given.</summary>
        public object GetAllPhonePriceList(object obj)
        {
            int? model = JObject.FromObject(obj).Value<int?>("DeviceModelID");
            return new JArray(PriceList(EnterprisePartnerID, CacheManagerID).Where(r => model == null || (int)r["DeviceModelID"] == model));
        }

        /// <summary>The default (best-grade) price of each model that mCheck can test.</summary>
        public string GetMcheckDefaultPricing(object obj)
        {
            return JsonConvert.SerializeObject(PriceList(EnterprisePartnerID, CacheManagerID).Where(r => (bool)r["IsMcheckDeviceAvailable"])
                .GroupBy(r => (int)r["DeviceModelID"]).Select(g => g.OrderByDescending(r => (decimal)r["Price"]).First()));
        }

        /// <summary>The models named {DeviceModel} (short or full name) with the partner's price of each grade.</summary>
        public object getModelDetailsForPrice(object obj, int EnterprisePartnerID)
        {
            return Db.QueryArray(@"SELECT m.DeviceModelID, v.DeviceVendor, m.DeviceModel, m.DeviceModelFullName, m.StorageCapacity, p.Grade, p.Price
                FROM PhoneModel m JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID
                LEFT JOIN PartnerPrice p ON p.DeviceModelID = m.DeviceModelID AND p.EnterprisePartnerID = @EnterprisePartnerID
                WHERE m.DeviceModel = @DeviceModel COLLATE NOCASE OR m.DeviceModelFullName = @DeviceModel COLLATE NOCASE
                ORDER BY m.DeviceModelID, p.Grade", new { EnterprisePartnerID, DeviceModel = JObject.FromObject(obj).Value<string>("DeviceModel") });
        }

        /// <summary>The list price of the model at the grade, less the partner's deductions for the failed tests.</summary>
        internal PriceResponseMessage Quote(int DeviceModelID, string Grade, IEnumerable<int> FailedTestIDs)
        {
            var answer = new PriceResponseMessage { DeviceModelID = DeviceModelID, Grade = Grade };
            var row = PriceList(EnterprisePartnerID, CacheManagerID)
                .FirstOrDefault(r => (int)r["DeviceModelID"] == DeviceModelID && string.Equals((string)r["Grade"], Grade, StringComparison.OrdinalIgnoreCase));
            if (row == null)
            {
                answer.Message = "No price for this model and grade";
                return answer;
            }
            answer.ListPrice = (decimal)row["Price"];
            answer.PercentageDeduction = Math.Min(100, (decimal)Db.QueryArray(@"SELECT TOTAL(Deduction) AS Deduction FROM (SELECT MAX(PercentageDeduction) AS Deduction
                FROM Grading WHERE EnterprisePartnerID = @EnterprisePartnerID AND TestID IN (SELECT value FROM json_each(@Failed)) GROUP BY TestID)",
                new { EnterprisePartnerID, Failed = JsonConvert.SerializeObject(FailedTestIDs ?? new int[0]) })[0]["Deduction"]);
            answer.Price = Math.Round(answer.ListPrice * (100 - answer.PercentageDeduction) / 100, 2);
            answer.IsSuccess = true;
            answer.Message = "Price found";
            return answer;
        }

        public PriceResponseMessage GetPriceForTradeInPro(PriceRequest obj)
        {
            return Quote(obj.DeviceModelID, obj.Grade, obj.FailedTestIDs);
        }

        /// <summary>The price of a flawless device {DeviceModelID}: the best grade's price with no deductions.</summary>
        public PriceResponseMessage GetDefaultPriceForWarehouse_x(object obj)
        {
            int model = JObject.FromObject(obj).Value<int>("DeviceModelID");
            var best = PriceList(EnterprisePartnerID, CacheManagerID).Where(r => (int)r["DeviceModelID"] == model).OrderByDescending(r => (decimal)r["Price"]).FirstOrDefault();
            return Quote(model, best == null ? null : (string)best["Grade"], null);
        }

        /// <summary>The prices of the grades given (all the list's grades when none) for the device of the latest mCheck run of Data.UDI, less its failed tests.</summary>
        private List<PriceResponseMessage> QuoteDevice(JObject Data, params string[] Grades)
        {
            JObject run = blCellDe_Common.LatestMcheck((string)Data["UDI"]);
            if (run == null) return new List<PriceResponseMessage> { new PriceResponseMessage { Message = "No mCheck information for the UDI" } };
            int model = (int?)run["DeviceModelID"] ?? 0;
            var failed = Db.QueryArray(@"SELECT DISTINCT g.TestID FROM Grading g JOIN MCheckResult r ON r.McheckTestID = g.McheckTestID
                WHERE g.EnterprisePartnerID = @EnterprisePartnerID AND r.McheckInformationID = @McheckInformationID AND r.TestResult = 0",
                new { EnterprisePartnerID, McheckInformationID = (long)run["McheckInformationID"] }).Select(r => (int)r["TestID"]).ToList();
            if (Grades.Length == 0)
                Grades = PriceList(EnterprisePartnerID, CacheManagerID).Where(r => (int)r["DeviceModelID"] == model).Select(r => (string)r["Grade"]).ToArray();
            return Grades.Select(g => Quote(model, g, failed)).ToList();
        }

        /// <summary>The price of the device {UDI, Grade} tested by mCheck.</summary>
        public object getPriceByUDID(ResponseMessage responseMessage)
        {
            JObject data = JObject.FromObject((object)responseMessage.Data);
            return QuoteDevice(data, (string)data["Grade"])[0];
        }

        /// <summary>The prices of every grade for the device {UDI} tested by mCheck.</summary>
        public object getPriceByUDID_Tortevio(ResponseMessage responseMessage)
        {
            return QuoteDevice(JObject.FromObject((object)responseMessage.Data));
        }

        /// <summary>Saves a price list {EnterprisePartnerID, Prices: [{DeviceModelID, Grade, Price}]}; rows of unknown models or without grade or price are refused.</summary>
        public object uploadPrice(object obj)
        {
            var body = JObject.FromObject(obj);
            int partner = body.Value<int>("EnterprisePartnerID");
            var refused = new JArray();
            int saved = 0;
            foreach (JObject p in body["Prices"] ?? new JArray())
            {
                var args = new { EnterprisePartnerID = partner, DeviceModelID = p.Value<int?>("DeviceModelID"), Grade = p.Value<string>("Grade"), Price = p.Value<decimal?>("Price") };
                if (args.Price == null || args.Price < 0 || string.IsNullOrWhiteSpace(args.Grade)
                    || Db.QueryArray("SELECT 1 FROM PhoneModel WHERE DeviceModelID = @DeviceModelID", args).Count == 0)
                {
                    refused.Add(p);
                    continue;
                }
                saved += Db.Execute(@"INSERT INTO PartnerPrice (EnterprisePartnerID, DeviceModelID, Grade, Price) VALUES (@EnterprisePartnerID, @DeviceModelID, @Grade, @Price)
                    ON CONFLICT (EnterprisePartnerID, DeviceModelID, Grade) DO UPDATE SET Price = excluded.Price, UpdatedDateUTC = CURRENT_TIMESTAMP", args);
            }
            return new ResponseMessage { IsSuccess = refused.Count == 0, Message = saved + " prices saved, " + refused.Count + " refused", Data = new { Saved = saved, Refused = refused } };
        }

        /// <summary>Drops the partner's cache, so that the next reads load the saved data again.</summary>
        public bool DropPartnerDB()
        {
            PartnerCache.Drop(EnterprisePartnerID, CacheManagerID);
            return true;
        }

        /// <summary>Checks that {EnterprisePartnerID, Store} names an active store of the partner.</summary>
        public object Verify_Store(object obj)
        {
            var body = JObject.FromObject(obj);
            var store = Db.QueryArray(@"SELECT s.StoreID, s.Store, p.EnterprisePartnerID, p.EnterprisePartner FROM Store s
                JOIN EnterprisePartner p ON p.EnterprisePartnerID = s.EnterprisePartnerID
                WHERE s.EnterprisePartnerID = @EnterprisePartnerID AND s.Store = @Store AND s.IsActive = 1",
                new { EnterprisePartnerID = body.Value<int?>("EnterprisePartnerID"), Store = body.Value<string>("Store") }).FirstOrDefault();
            return new ResponseMessage { IsSuccess = store != null, Message = store != null ? "Store verified" : "Unknown store", Data = store };
        }

        /// <summary>Saves one device location {UDI, Latitude, Longitude} or an array of them; one without UDI or with coordinates out of range is refused.</summary>
        public object UploadLocation(object obj)
        {
            var body = JToken.FromObject(obj);
            var refused = new JArray();
            int saved = 0;
            foreach (JObject l in body is JArray ? body : new JArray(body))
            {
                var args = new { UDI = l.Value<string>("UDI"), Latitude = l.Value<double?>("Latitude"), Longitude = l.Value<double?>("Longitude") };
                if (string.IsNullOrWhiteSpace(args.UDI) || !(Math.Abs(args.Latitude ?? 999) <= 90) || !(Math.Abs(args.Longitude ?? 999) <= 180))
                    refused.Add(l);
                else
                    saved += Db.Execute("INSERT INTO DeviceLocation (UDI, Latitude, Longitude) VALUES (@UDI, @Latitude, @Longitude)", args);
            }
            return new ResponseMessage { IsSuccess = refused.Count == 0, Message = saved + " locations saved, " + refused.Count + " refused", Data = new { Saved = saved, Refused = refused } };
        }

        /// <summary>Saves a tradability request; one without UDI or e-mail is not saved.</summary>
        public bool ManageTradebility(Tradebility obj)
        {
            if (obj == null || string.IsNullOrWhiteSpace(obj.UDI) || string.IsNullOrWhiteSpace(obj.EmailID)) return false;
            Db.Insert(@"INSERT INTO Tradebility (UDI, DeviceMake, DeviceModel, DeviceCapacity, DeviceMarketingName, EmailID)
                VALUES (@UDI, @DeviceMake, @DeviceModel, @DeviceCapacity, @DeviceMarketingName, @EmailID)", obj);
            return true;
        }
    }
}
