using System.Collections.Generic;
using System.Linq;
using BusinessLayer.Channel;
using CellDe_ModelLayer;
using Newtonsoft.Json.Linq;

namespace BussinessLayer.Channels
{
    /// <summary>Logins, the phone catalogue with its TAC codes, the partner's grading tests and the mCheck results of devices.</summary>
    public partial class blCellDe_Common
    {
        internal const string PhoneModelRows = @"SELECT m.DeviceModelID, m.DeviceVendorID, v.DeviceVendor, m.DeviceModel, m.DeviceModelFullName, m.StandardisedFullName, m.StorageCapacity,
            IFNULL(m.SKUID, 0) AS SKUID, m.MeasurementUnitType, m.IsMcheckDeviceAvailable, 1 AS IsValid, m.StartDate, m.EndDate
            FROM PhoneModel m JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID";

        /// <summary>Checks a login {UserName, Password} against the active users; answers the user with the store and partner.</summary>
        public string VerifyUserCredential(object obj)
        {
            JObject o = JObject.FromObject(obj);
            var user = Db.QueryArray(@"SELECT u.UserID, u.UserName, u.Password, u.EmailAddress, s.StoreID, s.Store, p.EnterprisePartnerID, p.EnterprisePartner, e.EnterpriseID, e.Enterprise
                FROM Users u JOIN Store s ON s.StoreID = u.StoreID JOIN EnterprisePartner p ON p.EnterprisePartnerID = s.EnterprisePartnerID JOIN Enterprise e ON e.EnterpriseID = p.EnterpriseID
                WHERE u.UserName = @UserName AND u.IsActive = 1", new { UserName = (string)o["UserName"] }).FirstOrDefault() as JObject;
            if (user == null || (string)user["Password"] == null || CryptoLib.Crypto.DecryptString((string)user["Password"]) != (string)o["Password"])
                return blEnterPrise.Result(false, "Invalid user name or password");
            user.Remove("Password");
            return blEnterPrise.Result(true, "Login successful", user);
        }

        /// <summary>Records a visit from the address {IPAddress} and answers how many visits came from it.</summary>
        public string getTrackIP(object obj)
        {
            var args = new { IPAddress = (string)JObject.FromObject(obj)["IPAddress"] };
            if (string.IsNullOrWhiteSpace(args.IPAddress)) return blEnterPrise.Result(false, "IPAddress is required");
            Db.Execute("INSERT INTO TrackIP (IPAddress) VALUES (@IPAddress)", args);
            return blEnterPrise.Result(true, "", new { args.IPAddress, Visits = Db.QueryArray("SELECT COUNT(*) AS n FROM TrackIP WHERE IPAddress = @IPAddress", args)[0]["n"] });
        }

        /// <summary>The active models, kept in the partner's cache until DropPartnerDB.</summary>
        public List<PhoneModel> GetAllPhoneModelList(object obj)
        {
            return PartnerCache.Get(EnterprisePartnerID, CacheManagerID, "CellDe.PhoneModelList",
                () => Db.Query<PhoneModel>(PhoneModelRows + " WHERE m.IsActive = 1 ORDER BY v.DeviceVendor, m.DeviceModel, m.DeviceModelID"));
        }

        /// <summary>The TAC codes (the first 8 digits of an IMEI) of the active models.</summary>
        public object GetPhoneModelTacList(object obj)
        {
            return Db.QueryArray(@"SELECT t.TAC, m.DeviceModelID, v.DeviceVendor, m.DeviceModel, m.DeviceModelFullName, m.StorageCapacity
                FROM PhoneModelTac t JOIN PhoneModel m ON m.DeviceModelID = t.DeviceModelID JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID
                WHERE m.IsActive = 1 ORDER BY t.TAC, m.DeviceModelID");
        }

        /// <summary>The models of the IMEI's TAC {IMEI} (with IsMcheckSearch only those mCheck can test); none gives one invalid entry that says why.</summary>
        public List<PhoneModel> GetPhoneModelInfoByIMEI(object obj, bool IsMcheckSearch)
        {
            string imei = (string)JObject.FromObject(obj)["IMEI"] ?? "";
            var models = imei.Length < 8 ? new List<PhoneModel>() : Db.Query<PhoneModel>(PhoneModelRows + @" JOIN PhoneModelTac t ON t.DeviceModelID = m.DeviceModelID
                WHERE t.TAC = @TAC AND m.IsActive = 1 AND (@IsMcheckSearch = 0 OR m.IsMcheckDeviceAvailable = 1) ORDER BY m.DeviceModelID", new { TAC = imei.Substring(0, 8), IsMcheckSearch });
            if (models.Count == 0) models.Add(new PhoneModel { IsValid = false, ErrorMessage = "No model found for the IMEI" });
            return models;
        }

        /// <summary>The active models whose name contains {ModelName} or that have it as alias (with IsMcheckSearch only those mCheck can test).</summary>
        public object GetPhoneModelInfoByModelName(object obj, bool IsMcheckSearch)
        {
            string name = ((string)JObject.FromObject(obj)["ModelName"] ?? "").Trim();
            if (name == "") return new List<PhoneModel>();
            return Db.Query<PhoneModel>(PhoneModelRows + @" WHERE m.IsActive = 1 AND (@IsMcheckSearch = 0 OR m.IsMcheckDeviceAvailable = 1) AND (m.DeviceModel LIKE @Like
                OR m.DeviceModelFullName LIKE @Like OR EXISTS (SELECT 1 FROM ModelAlias a WHERE a.DeviceModelID = m.DeviceModelID AND a.Alias = @Name)) ORDER BY m.DeviceModelID",
                new { Name = name, Like = "%" + name + "%", IsMcheckSearch });
        }

        /// <summary>The partner's grading tests, a row per mCheck test behind each.</summary>
        public List<Grading> getGradingDetail(object obj)
        {
            return Db.Query<Grading>(@"SELECT g.*, p.EnterprisePartner FROM Grading g JOIN EnterprisePartner p ON p.EnterprisePartnerID = g.EnterprisePartnerID
                WHERE g.EnterprisePartnerID = @EnterprisePartnerID ORDER BY g.TestSequenceID, g.GradingID", new { EnterprisePartnerID });
        }

        /// <summary>The mCheck results of the partner's latest device run under the caller's CacheManagerID, as JSON text of a list of MCheckResult.</summary>
        public string GetMcheckMapTestResult(object obj)
        {
            return ToBool(Db.QueryArray(@"SELECT McheckTestID, TestResult FROM MCheckResult WHERE McheckInformationID = (SELECT MAX(McheckInformationID) FROM McheckInformation
                WHERE EnterprisePartnerID = @EnterprisePartnerID AND CacheManagerID = @CacheManagerID) ORDER BY McheckTestID", new { EnterprisePartnerID, CacheManagerID })).ToString();
        }

        /// <summary>Grades the device {UDI} by its latest mCheck run: each grading test of the partner passed (all its mCheck tests passed), failed or untested, and the deductions of those failed.</summary>
        public string GetMcheckPhoneGradingDetail(object obj)
        {
            JObject run = LatestMcheck((string)JObject.FromObject(obj)["UDI"]);
            if (run == null) return blEnterPrise.Result(false, "No mCheck information for the UDI");
            JArray tests = ToBool(Db.QueryArray(@"SELECT g.TestID, g.Test, g.TestType, g.PercentageDeduction,
                CASE WHEN COUNT(r.McheckTestID) = 0 THEN NULL ELSE COUNT(r.McheckTestID) = COUNT(*) AND MIN(r.TestResult) = 1 END AS TestResult
                FROM Grading g LEFT JOIN MCheckResult r ON r.McheckTestID = g.McheckTestID AND r.McheckInformationID = @McheckInformationID
                WHERE g.EnterprisePartnerID = @EnterprisePartnerID GROUP BY g.TestID ORDER BY MIN(g.TestSequenceID)", new { McheckInformationID = run["McheckInformationID"], EnterprisePartnerID }));
            decimal deduction = tests.Where(t => t["TestResult"].Type == JTokenType.Boolean && !(bool)t["TestResult"]).Sum(t => (decimal)t["PercentageDeduction"]);
            return blEnterPrise.Result(true, "", new { UDI = run["UDI"], DeviceModelID = run["DeviceModelID"], PercentageDeduction = deduction, Tests = tests });
        }

        /// <summary>The latest mCheck run of a device, or null.</summary>
        internal static JObject LatestMcheck(string UDI)
        {
            return Db.QueryArray(@"SELECT i.McheckInformationID, i.UDI, i.IMEI, i.DeviceModelID, m.DeviceModelFullName, i.EnterprisePartnerID, i.CreatedDateUTC
                FROM McheckInformation i LEFT JOIN PhoneModel m ON m.DeviceModelID = i.DeviceModelID WHERE i.UDI = @UDI ORDER BY i.McheckInformationID DESC LIMIT 1", new { UDI }).FirstOrDefault() as JObject;
        }

        /// <summary>SQLite gives the TestResult bits as numbers: turns them into true/false.</summary>
        internal static JArray ToBool(JArray rows)
        {
            foreach (var row in rows.Where(r => r["TestResult"].Type == JTokenType.Integer)) row["TestResult"] = (long)row["TestResult"] == 1;
            return rows;
        }
    }
}
