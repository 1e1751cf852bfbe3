/*
 * Administers enterprises, partners, stores and users. Reads answer Db.QueryJson text, while
 * writes validate their input and answer a ResponseMessage envelope through Result. The support
 * tool's AddStore also reaches CreateStore. In the list filters, a NULL enterprise or partner id
 * and a zero store id each mean "any".
 */
using System.Collections.Generic;
using BussinessLayer;
using ModelLayer;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BusinessLayer.Channel
{
    /// <summary>PriviNix store administration: enterprises, their partners, the partners' stores and the stores' users.</summary>
    public class blEnterPrise
    {
        /// <summary>
        /// Shared select for GetStoreDetails and GetStores. Its inner joins keep only stores whose
        /// partner and enterprise rows exist.
        /// </summary>
        private const string StoreRows = @"SELECT e.EnterpriseID, e.Enterprise, p.EnterprisePartnerID, p.EnterprisePartner, s.StoreID, s.Store, s.IsActive, s.CreatedDateUTC
            FROM Store s JOIN EnterprisePartner p ON p.EnterprisePartnerID = s.EnterprisePartnerID JOIN Enterprise e ON e.EnterpriseID = p.EnterpriseID";

        /// <summary>
        /// Internal, so other classes in the same assembly can produce this envelope too.
        /// </summary>
        internal static string Result(bool isSuccess, string message, object data = null)
        {
            return JsonConvert.SerializeObject(new ResponseMessage { IsSuccess = isSuccess, Message = message, Data = data });
        }

        public string GetEnterpriseDetails(object obj)
        {
            return Db.QueryJson("SELECT EnterpriseID, Enterprise, IsActive, CreatedDateUTC FROM Enterprise ORDER BY Enterprise");
        }

        public string GetStoreDetails(EnterPriseModel obj)
        {
            // NULL ids and StoreID 0 each disable their own filter. For example,
            // EnterprisePartnerID 5 with StoreID 0 lists every store of partner 5.
            return Db.QueryJson(StoreRows + @" WHERE (@EnterpriseID IS NULL OR e.EnterpriseID = @EnterpriseID)
                AND (@EnterprisePartnerID IS NULL OR p.EnterprisePartnerID = @EnterprisePartnerID) AND (@StoreID = 0 OR s.StoreID = @StoreID) ORDER BY s.Store",
                new { obj.EnterpriseID, obj.EnterprisePartnerID, obj.StoreID });
        }

        public string GetEnterprisePartnerDetails(int EnterpriseID)
        {
            // Lists every partner of the enterprise, active or not, sorted by name.
            return Db.QueryJson(@"SELECT e.EnterpriseID, e.Enterprise, p.EnterprisePartnerID, p.EnterprisePartner, p.IsActive, p.CreatedDateUTC
                FROM EnterprisePartner p JOIN Enterprise e ON e.EnterpriseID = p.EnterpriseID WHERE p.EnterpriseID = @EnterpriseID ORDER BY p.EnterprisePartner", new { EnterpriseID });
        }

        /// <summary>Adds a store {EnterprisePartnerID, Store} to an existing partner.</summary>
        public string CreateStore(object obj)
        {
            JObject o = JObject.FromObject(obj);
            var args = new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], Store = (string)o["Store"] };
            // A missing EnterprisePartnerID binds NULL and matches nothing, so it is reported as
            // "not found".
            if (Db.QueryArray("SELECT 1 FROM EnterprisePartner WHERE EnterprisePartnerID = @EnterprisePartnerID", args).Count == 0)
                return Result(false, "Enterprise partner not found");
            // The duplicate check is scoped to one partner, so two partners may each have a store
            // with the same name.
            if (string.IsNullOrWhiteSpace(args.Store) || Db.QueryArray("SELECT 1 FROM Store WHERE EnterprisePartnerID = @EnterprisePartnerID AND Store = @Store", args).Count > 0)
                return Result(false, "Store name is empty or already exists");
            // The new StoreID is whatever Db.Insert returns for the inserted row.
            return Result(true, "Store created", new { StoreID = Db.Insert("INSERT INTO Store (EnterprisePartnerID, Store) VALUES (@EnterprisePartnerID, @Store)", args) });
        }

        /// <summary>Sets IsActive of a store {StoreID, IsActive}.</summary>
        public string IsActiveUpdate(object obj)
        {
            JObject o = JObject.FromObject(obj);
            // A missing IsActive becomes false, so a body that omits it deactivates the store. n
            // is 0 when no store has that id.
            int n = Db.Execute("UPDATE Store SET IsActive = @IsActive WHERE StoreID = @StoreID", new { StoreID = (int?)o["StoreID"], IsActive = (bool?)o["IsActive"] ?? false });
            return Result(n > 0, n > 0 ? "Store updated" : "Store not found");
        }

        public string GetStores(int EnterprisePartnerID)
        {
            return Db.QueryJson(StoreRows + " WHERE s.EnterprisePartnerID = @EnterprisePartnerID ORDER BY s.Store", new { EnterprisePartnerID });
        }

        /// <summary>The users of the enterprise, partner or store given, with their passwords as stored (encrypted).</summary>
        public string GetUsers(EnterPriseModel obj)
        {
            // Uses the same filter rules as GetStoreDetails; the Password column is returned as
            // stored.
            return Db.QueryJson(@"SELECT e.EnterpriseID, e.Enterprise, p.EnterprisePartnerID, p.EnterprisePartner, s.StoreID, s.Store, u.UserName, u.Password, u.EmailAddress, u.IsActive, u.CreatedDateUTC
                FROM Users u JOIN Store s ON s.StoreID = u.StoreID JOIN EnterprisePartner p ON p.EnterprisePartnerID = s.EnterprisePartnerID JOIN Enterprise e ON e.EnterpriseID = p.EnterpriseID
                WHERE (@EnterpriseID IS NULL OR e.EnterpriseID = @EnterpriseID) AND (@EnterprisePartnerID IS NULL OR p.EnterprisePartnerID = @EnterprisePartnerID)
                AND (@StoreID = 0 OR s.StoreID = @StoreID) ORDER BY u.UserName", new { obj.EnterpriseID, obj.EnterprisePartnerID, obj.StoreID });
        }

        /// <summary>Creates one user {StoreID, UserName, Password, EmailAddress} or an array of them; passwords are stored encrypted.</summary>
        public string CreateUsers(object obj)
        {
            JToken users = JToken.FromObject(obj);
            var failed = new List<string>();
            // A single object is wrapped into a one-element array, so both request shapes take the
            // same loop.
            foreach (JObject u in users is JArray ? users : new JArray(users))
            {
                // A missing or empty password stays NULL; any other password is encrypted before
                // it is written.
                var args = new { StoreID = (int?)u["StoreID"], UserName = (string)u["UserName"], EmailAddress = (string)u["EmailAddress"],
                    Password = string.IsNullOrEmpty((string)u["Password"]) ? null : CryptoLib.Crypto.EncryptString((string)u["Password"]) };
                // Each user is checked and inserted on its own, and the loop goes on after a
                // failure, collecting the reasons.
                if (Db.QueryArray("SELECT 1 FROM Store WHERE StoreID = @StoreID", args).Count == 0)
                    failed.Add(args.UserName + ": store not found");
                else if (string.IsNullOrWhiteSpace(args.UserName) || Db.Execute(@"INSERT OR IGNORE INTO Users (StoreID, UserName, Password, EmailAddress)
                    VALUES (@StoreID, @UserName, @Password, @EmailAddress)", args) == 0)
                    failed.Add(args.UserName + ": user name is empty or already exists");
            }
            // IsSuccess is true only when no user failed. For example, two bad entries give "a:
            // store not found; b: user name is empty or already exists".
            return Result(failed.Count == 0, failed.Count == 0 ? "Users created" : string.Join("; ", failed));
        }
    }
}
