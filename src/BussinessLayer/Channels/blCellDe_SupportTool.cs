/*
 * Serves the support tool's lookups and edits over enterprises, partners, stores, users,
 * diagnostic test groups and the phone model catalogue, with SQL run through the shared Db helper.
 * Most methods answer through Result, which serializes a ResponseMessage1 envelope of success
 * flag, message and data. mCheckTests, GetDeviceModel and GetStorageCapacity instead pass through
 * Db.QueryJson's text without that envelope. Write methods first read their JSON body through
 * Body, then validate, then write.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BussinessLayer.Channels
{
    /// <summary>The support tool: enterprises, partners, stores and users; diagnostic test groups; the phone model catalogue.</summary>
    public class blCellDe_SupportTool
    {
        /// <summary>
        /// Shared head of both model queries, to which each caller appends its own WHERE and ORDER
        /// BY. The correlated subquery joins a model's aliases with ", ", giving NULL when the
        /// model has none. The inner join drops models whose vendor row is missing.
        /// </summary>
        private const string ModelRows = @"SELECT m.DeviceModelID, m.DeviceVendorID, v.DeviceVendor, m.DeviceModel, m.DeviceModelFullName, m.StorageCapacity, m.SKUID,
            (SELECT group_concat(a.Alias, ', ') FROM ModelAlias a WHERE a.DeviceModelID = m.DeviceModelID) AS Aliases
            FROM PhoneModel m JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID";

        /// <summary>
        /// Every enveloped answer goes through here, so changing the envelope type changes the JSON
        /// shape of all of them at once.
        /// </summary>
        private static string Result(bool isSuccess, string message, object data = null)
        {
            return JsonConvert.SerializeObject(new ResponseMessage1 { IsSuccess = isSuccess, Message = message, Data = data });
        }

        /// <summary>
        /// A null request becomes an empty object, so the field lookups that follow yield null
        /// instead of throwing.
        /// </summary>
        private static JObject Body(object obj)
        {
            return obj == null ? new JObject() : JObject.FromObject(obj);
        }

        public string GetEnterprise()
        {
            // Inactive enterprises are included, because the query does not filter on IsActive.
            return Result(true, "", Db.QueryArray("SELECT EnterpriseID, Enterprise, IsActive, CreatedDateUTC FROM Enterprise ORDER BY Enterprise"));
        }

        /// <summary>Adds an enterprise {Enterprise, EnterprisePartner}; a partner given is added under the enterprise of that name, new or existing.</summary>
        public string AddEnterprise(object obj)
        {
            JObject o = Body(obj);
            var args = new { Enterprise = (string)o["Enterprise"], EnterprisePartner = (string)o["EnterprisePartner"] };
            if (string.IsNullOrWhiteSpace(args.Enterprise)) return Result(false, "Enterprise name is required");
            // INSERT OR IGNORE makes a repeated name a no-op; added records whether a row was
            // really written.
            bool added = Db.Execute("INSERT OR IGNORE INTO Enterprise (Enterprise) VALUES (@Enterprise)", args) > 0;
            // Reading the id back by name works whether the row was just inserted or already
            // existed. For example, an existing name with no partner answers false, "Enterprise
            // already exists", together with that enterprise's id.
            long id = (long)Db.QueryArray("SELECT EnterpriseID FROM Enterprise WHERE Enterprise = @Enterprise", args)[0]["EnterpriseID"];
            if (string.IsNullOrWhiteSpace(args.EnterprisePartner))
                return Result(added, added ? "Enterprise added" : "Enterprise already exists", new { EnterpriseID = id });
            // A partner name is ignored only when the same name already exists under this
            // enterprise. The enterprise itself stays added even when this fails.
            if (Db.Execute("INSERT OR IGNORE INTO EnterprisePartner (EnterpriseID, EnterprisePartner) VALUES (@EnterpriseID, @EnterprisePartner)",
                new { EnterpriseID = id, args.EnterprisePartner }) == 0)
                return Result(false, "Enterprise partner already exists", new { EnterpriseID = id });
            // Looked up by both enterprise and name, so the same partner name under another
            // enterprise is not picked up.
            long partnerId = (long)Db.QueryArray("SELECT EnterprisePartnerID FROM EnterprisePartner WHERE EnterpriseID = @EnterpriseID AND EnterprisePartner = @EnterprisePartner",
                new { EnterpriseID = id, args.EnterprisePartner })[0]["EnterprisePartnerID"];
            return Result(true, "Enterprise partner added", new { EnterpriseID = id, EnterprisePartnerID = partnerId });
        }

        public string GetStore()
        {
            // Inner joins leave out any store whose partner or enterprise row is missing.
            return Result(true, "", Db.QueryArray(@"SELECT s.StoreID, s.Store, s.IsActive, p.EnterprisePartnerID, p.EnterprisePartner, e.EnterpriseID, e.Enterprise
                FROM Store s JOIN EnterprisePartner p ON p.EnterprisePartnerID = s.EnterprisePartnerID JOIN Enterprise e ON e.EnterpriseID = p.EnterpriseID ORDER BY s.Store"));
        }

        /// <summary>Adds a store {EnterprisePartnerID, Store}, as the PriviNix store administration does.</summary>
        public string AddStore(object obj)
        {
            // The answer comes from CreateStore's own Result, which wraps a ResponseMessage rather
            // than this class's ResponseMessage1.
            return new BusinessLayer.Channel.blEnterPrise().CreateStore(Body(obj));
        }

        public string GetPartner()
        {
            return Result(true, "", Db.QueryArray(@"SELECT p.EnterprisePartnerID, p.EnterprisePartner, p.IsActive, e.EnterpriseID, e.Enterprise
                FROM EnterprisePartner p JOIN Enterprise e ON e.EnterpriseID = p.EnterpriseID ORDER BY p.EnterprisePartner"));
        }

        public string GetUser()
        {
            // Users without a matching store row are left out by the inner join.
            return Result(true, "", Db.QueryArray(@"SELECT u.UserID, u.UserName, u.EmailAddress, u.IsActive, s.StoreID, s.Store
                FROM Users u JOIN Store s ON s.StoreID = u.StoreID ORDER BY u.UserName"));
        }

        public string CellDeTestGroups(int EnterprisePartnerID)
        {
            // A partner with no groups still answers IsSuccess true, with an empty list.
            return Result(true, "", Db.QueryArray("SELECT TestGroup, DiagnosticTestIDs FROM CellDeTestGroup WHERE EnterprisePartnerID = @EnterprisePartnerID ORDER BY TestGroup", new { EnterprisePartnerID }));
        }

        public string WarehouseTestGroups(int WarehouseID)
        {
            return Result(true, "", Db.QueryArray("SELECT TestGroup, DiagnosticTestIDs FROM WarehouseTestGroup WHERE WarehouseID = @WarehouseID ORDER BY TestGroup", new { WarehouseID }));
        }

        /// <summary>The diagnostic tests of a subscriber product, as JSON text.</summary>
        public string mCheckTests(int SubscriberProductID)
        {
            // Passes Db.QueryJson's text through as it stands, with no success envelope around it.
            return Db.QueryJson("SELECT DiagnosticTestID, TestName FROM DiagnosticTest WHERE SubscriberProductID = @SubscriberProductID ORDER BY DiagnosticTestID", new { SubscriberProductID });
        }

        /// <summary>Saves a partner's test group {EnterprisePartnerID, TestGroup, DiagnosticTestIDs ("1,2,...")}.</summary>
        public string updateCellDeGroups(object obj)
        {
            JObject o = Body(obj);
            var args = new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], TestGroup = (string)o["TestGroup"], DiagnosticTestIDs = (string)o["DiagnosticTestIDs"] };
            // A missing or non-numeric EnterprisePartnerID binds NULL, which matches no row, so
            // the answer is "not found".
            if (Db.QueryArray("SELECT 1 FROM EnterprisePartner WHERE EnterprisePartnerID = @EnterprisePartnerID", args).Count == 0)
                return Result(false, "Enterprise partner not found");
            // An upsert on (EnterprisePartnerID, TestGroup): saving an existing group name
            // replaces its DiagnosticTestIDs string whole instead of merging it. SQLite needs a
            // unique key on those columns for this conflict target.
            Db.Execute(@"INSERT INTO CellDeTestGroup (EnterprisePartnerID, TestGroup, DiagnosticTestIDs) VALUES (@EnterprisePartnerID, @TestGroup, @DiagnosticTestIDs)
                ON CONFLICT (EnterprisePartnerID, TestGroup) DO UPDATE SET DiagnosticTestIDs = excluded.DiagnosticTestIDs", args);
            return Result(true, "Test group saved");
        }

        /// <summary>Saves a warehouse's test group {WarehouseID, TestGroup, DiagnosticTestIDs ("1,2,...")}.</summary>
        public string updateWarehouseGroups(object obj)
        {
            JObject o = Body(obj);
            var args = new { WarehouseID = (int?)o["WarehouseID"], TestGroup = (string)o["TestGroup"], DiagnosticTestIDs = (string)o["DiagnosticTestIDs"] };
            // Only the presence of the two keys is checked; the warehouse itself is not looked up.
            if (args.WarehouseID == null || string.IsNullOrWhiteSpace(args.TestGroup)) return Result(false, "WarehouseID and TestGroup are required");
            // Same replace-on-conflict rule as the partner groups, keyed on (WarehouseID,
            // TestGroup).
            Db.Execute(@"INSERT INTO WarehouseTestGroup (WarehouseID, TestGroup, DiagnosticTestIDs) VALUES (@WarehouseID, @TestGroup, @DiagnosticTestIDs)
                ON CONFLICT (WarehouseID, TestGroup) DO UPDATE SET DiagnosticTestIDs = excluded.DiagnosticTestIDs", args);
            return Result(true, "Test group saved");
        }

        /// <summary>The catalogue details of a model {DeviceModelID} or of a maker's models {DeviceVendorID}.</summary>
        public string GetModelDetailsforPrice(object obj)
        {
            JObject o = Body(obj);
            // Each filter is skipped when its value is NULL. With neither set, every model is
            // returned; with only DeviceVendorID 3, every model of vendor 3 is returned; with both
            // set, a row must match both. IsActive is not filtered here.
            JArray rows = Db.QueryArray(ModelRows + " WHERE (@DeviceModelID IS NULL OR m.DeviceModelID = @DeviceModelID) AND (@DeviceVendorID IS NULL OR m.DeviceVendorID = @DeviceVendorID) ORDER BY m.DeviceModel",
                new { DeviceModelID = (int?)o["DeviceModelID"], DeviceVendorID = (int?)o["DeviceVendorID"] });
            // An empty result answers IsSuccess false, still carrying the empty array.
            return Result(rows.Count > 0, rows.Count > 0 ? "" : "No model found", rows);
        }

        /// <summary>The catalogue's models with their aliases, as JSON text.</summary>
        public string GetDeviceModel(object obj)
        {
            // The request is not read; only active models are listed, sorted by vendor name and
            // then model.
            return Db.QueryJson(ModelRows + " WHERE m.IsActive = 1 ORDER BY v.DeviceVendor, m.DeviceModel");
        }

        /// <summary>Adds an alias {DeviceModelID, Alias} to a model, or renames the alias {ModelAliasID, Alias}.</summary>
        public string SaveUpdateModelAlias(object obj)
        {
            JObject o = Body(obj);
            var args = new { ModelAliasID = (int?)o["ModelAliasID"], DeviceModelID = (int?)o["DeviceModelID"], Alias = (string)o["Alias"] };
            // When ModelAliasID is given, the update path is taken and DeviceModelID is not used.
            // UPDATE OR IGNORE skips a rename that breaks a uniqueness constraint, so 0 rows means
            // either no such alias or a clash.
            if (args.ModelAliasID != null)
                return Db.Execute("UPDATE OR IGNORE ModelAlias SET Alias = @Alias WHERE ModelAliasID = @ModelAliasID", args) > 0 ? Result(true, "Alias updated") : Result(false, "Alias not found or already exists");
            // Checked before the alias, so an unknown model reports "Model not found" even when
            // the alias is also empty.
            if (Db.QueryArray("SELECT 1 FROM PhoneModel WHERE DeviceModelID = @DeviceModelID", args).Count == 0)
                return Result(false, "Model not found");
            // The || short-circuits, so a blank alias is rejected before any insert is tried; 0
            // inserted rows means a duplicate was ignored.
            if (string.IsNullOrWhiteSpace(args.Alias) || Db.Execute("INSERT OR IGNORE INTO ModelAlias (DeviceModelID, Alias) VALUES (@DeviceModelID, @Alias)", args) == 0)
                return Result(false, "Alias is empty or already exists");
            return Result(true, "Alias saved");
        }

        /// <summary>Adds a model {DeviceVendor, DeviceModel, DeviceModelFullName, StorageCapacity, SKUID} to the catalogue, and its maker if new.</summary>
        public string InsertPhoneDetails(object obj)
        {
            JObject o = Body(obj);
            // Without DeviceModelFullName, the name is built from vendor, model and storage. For
            // example, vendor "V", model "M1" and no storage give "V M1 ", which Trim turns into
            // "V M1".
            var args = new { DeviceVendor = (string)o["DeviceVendor"], DeviceModel = (string)o["DeviceModel"], StorageCapacity = (string)o["StorageCapacity"],
                DeviceModelFullName = (string)o["DeviceModelFullName"] ?? ((string)o["DeviceVendor"] + " " + (string)o["DeviceModel"] + " " + (string)o["StorageCapacity"]).Trim(),
                SKUID = (int?)o["SKUID"] };
            if (string.IsNullOrWhiteSpace(args.DeviceVendor) || string.IsNullOrWhiteSpace(args.DeviceModel))
                return Result(false, "DeviceVendor and DeviceModel are required");
            // The vendor must exist before the PhoneModel insert, because that insert resolves its
            // id by name.
            Db.Execute("INSERT OR IGNORE INTO DeviceVendor (DeviceVendor) VALUES (@DeviceVendor)", args);
            // IFNULL makes a missing and an empty storage capacity count as the same variant in
            // this duplicate check.
            if (Db.QueryArray(@"SELECT 1 FROM PhoneModel m JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID
                WHERE v.DeviceVendor = @DeviceVendor AND m.DeviceModel = @DeviceModel AND IFNULL(m.StorageCapacity, '') = IFNULL(@StorageCapacity, '')", args).Count > 0)
                return Result(false, "Model already exists");
            // INSERT…SELECT takes DeviceVendorID from the vendor row by name. StandardisedFullName
            // starts equal to the full name, and the id Db.Insert returns is answered as
            // DeviceModelID.
            long id = Db.Insert(@"INSERT INTO PhoneModel (DeviceVendorID, DeviceModel, DeviceModelFullName, StandardisedFullName, StorageCapacity, SKUID)
                SELECT DeviceVendorID, @DeviceModel, @DeviceModelFullName, @DeviceModelFullName, @StorageCapacity, @SKUID FROM DeviceVendor WHERE DeviceVendor = @DeviceVendor", args);
            return Result(true, "Model added", new { DeviceModelID = id });
        }

        public string GetStorageCapacity()
        {
            // Raw JSON text in id order, not in capacity order.
            return Db.QueryJson("SELECT StorageCapacityID, StorageCapacity FROM StorageCapacity ORDER BY StorageCapacityID");
        }
    }
}
