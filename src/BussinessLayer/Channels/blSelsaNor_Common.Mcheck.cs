/*
 * Reads model images and aliases, checks IMEIs, and saves and reads mCheck runs with their
 * per-test results, all through SQL run by Db. A run is saved as one McheckInformation row, and
 * its results are keyed by the id that row's insert returns. DetailsFromUDI reads back the run
 * that blCellDe_Common.LatestMcheck returns for a UDI and attaches its results.
 */
using System.Linq;
using System.Text.RegularExpressions;
using BusinessLayer.Channel;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>Model images and aliases, IMEI checks and the mCheck information of devices.</summary>
    public partial class blSelsaNor_Common
    {
        /// <summary>The picture of a model {DeviceModelID}.</summary>
        public string GetDeviceImage(object obj)
        {
            // A missing DeviceModelID binds null, which equals nothing in SQL, so it gives the "no
            // image" result; if a model has several images, only the first row returned is used.
            var image = Db.QueryArray(@"SELECT m.DeviceModelID, m.DeviceModelFullName, i.ImageURL FROM DeviceImage i JOIN PhoneModel m ON m.DeviceModelID = i.DeviceModelID
                WHERE i.DeviceModelID = @DeviceModelID", new { DeviceModelID = (int?)JObject.FromObject(obj)["DeviceModelID"] }).FirstOrDefault();
            return image == null ? blEnterPrise.Result(false, "No image for the model") : blEnterPrise.Result(true, "", image);
        }

        /// <summary>Checks that {IMEI} is 15 digits and that no other device {UDI} has run mCheck with it.</summary>
        public object IMEIDuplicateValidate(object obj)
        {
            JObject o = JObject.FromObject(obj);
            // A missing IMEI or UDI becomes "", so a missing IMEI fails the format check.
            var args = new { IMEI = (string)o["IMEI"] ?? "", UDI = (string)o["UDI"] ?? "" };
            if (!Regex.IsMatch(args.IMEI, "^[0-9]{15}$")) return new ResponseMessage { IsSuccess = false, Message = "Invalid IMEI" };
            // Runs of the same UDI are not duplicates, so a device can rerun mCheck with its own
            // IMEI.
            bool duplicate = Db.QueryArray("SELECT 1 FROM McheckInformation WHERE IMEI = @IMEI AND UDI <> @UDI", args).Count > 0;
            return new ResponseMessage { IsSuccess = !duplicate, Message = duplicate ? "IMEI is already used by another device" : "IMEI is not used by another device", Data = new { IsDuplicate = duplicate } };
        }

        /// <summary>Saves an mCheck run {UDI, IMEI, DeviceModelID, EnterprisePartnerID, CacheManagerID, Results: [{McheckTestID, TestResult}]}.</summary>
        public string McheckInformation(object obj)
        {
            JObject o = JObject.FromObject(obj);
            if (string.IsNullOrWhiteSpace((string)o["UDI"])) return blEnterPrise.Result(false, "UDI is required");
            // The returned id ties each result row to this run.
            long id = Db.Insert(@"INSERT INTO McheckInformation (UDI, IMEI, DeviceModelID, EnterprisePartnerID, CacheManagerID) VALUES (@UDI, @IMEI, @DeviceModelID, @EnterprisePartnerID, @CacheManagerID)",
                new { UDI = (string)o["UDI"], IMEI = (string)o["IMEI"], DeviceModelID = (int?)o["DeviceModelID"], EnterprisePartnerID = (int?)o["EnterprisePartnerID"], CacheManagerID = (int?)o["CacheManagerID"] });
            // A missing Results saves the run alone; a repeated McheckTestID replaces the earlier
            // row, so the last one stays.
            foreach (JToken r in o["Results"] as JArray ?? new JArray())
                Db.Execute("INSERT OR REPLACE INTO MCheckResult (McheckInformationID, McheckTestID, TestResult) VALUES (@McheckInformationID, @McheckTestID, @TestResult)",
                    new { McheckInformationID = id, McheckTestID = (int)r["McheckTestID"], TestResult = (bool)r["TestResult"] });
            return blEnterPrise.Result(true, "mCheck information saved", new { McheckInformationID = id });
        }

        /// <summary>The latest mCheck run of a device {UDI} with its model and test results.</summary>
        public object DetailsFromUDI(McheckRequest obj)
        {
            JObject run = blCellDe_Common.LatestMcheck(obj?.UDI);
            if (run == null) return new ResponseMessage { IsSuccess = false, Message = "No mCheck information for the UDI" };
            // The LEFT JOIN keeps results whose test has no DiagnosticTest row, with a null
            // TestName.
            run["Results"] = blCellDe_Common.ToBool(Db.QueryArray(@"SELECT r.McheckTestID, d.TestName, r.TestResult FROM MCheckResult r
                LEFT JOIN DiagnosticTest d ON d.DiagnosticTestID = r.McheckTestID WHERE r.McheckInformationID = @McheckInformationID ORDER BY r.McheckTestID", new { McheckInformationID = run["McheckInformationID"] }));
            return new ResponseMessage { IsSuccess = true, Message = "", Data = run };
        }

        /// <summary>The aliases of the models, as JSON text.</summary>
        public string GetPhoneModelAliases()
        {
            // Sorted by alias, then by model id, so an alias shared by several models lists them
            // together.
            return Db.QueryJson(@"SELECT a.ModelAliasID, a.Alias, m.DeviceModelID, v.DeviceVendor, m.DeviceModel, m.DeviceModelFullName
                FROM ModelAlias a JOIN PhoneModel m ON m.DeviceModelID = a.DeviceModelID JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID ORDER BY a.Alias, m.DeviceModelID");
        }
    }
}
