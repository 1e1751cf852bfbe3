/*
 * Manages a partner's corporate customers and supervisors, enterprises and partners, mail
 * settings, dashboards and country and currency lookups. Body turns each request into a JObject,
 * and missing fields read as null through the casts. Deleting a customer or supervisor only sets
 * IsActive to 0, and lookups, duplicate checks and links consider active rows only. Passwords are
 * stored encrypted through Crypto and left out of every read. Most methods answer through
 * blEnterPrise.Result, while some return raw arrays or a ResponseModel list.
 */
using System.Collections.Generic;
using System.Linq;
using BusinessLayer.Channel;
using CellDe_ModelLayer;
using CryptoLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BussinessLayer.Channels
{
    /// <summary>Corporate trade-in: a partner's customers and their supervisors, enterprises and their mail settings, dashboards and lookups.
    /// Quotes, orders, logistics and inspections stand in the files beside this one.</summary>
    public partial class blCellDe_Corporate
    {
        /// <summary>
        /// Leaves out Password. The string must end at the table name, because GetSupervisorDetails
        /// appends the alias " c" before its WHERE clause.
        /// </summary>
        private const string CustomerRows = "SELECT CorporateCustomerID, EnterprisePartnerID, FirstName, LastName, EmailAddress, CreatedDateUTC FROM CorporateCustomer";

        /// <summary>The request's JSON object (an empty one for a request without a body).</summary>
        private static JObject Body(object obj)
        {
            // A null request becomes an empty object, so each field read from it is null.
            return obj == null ? new JObject() : JObject.FromObject(obj);
        }

        /// <summary>Adds a customer {EnterprisePartnerID, FirstName, LastName, EmailAddress} with the encrypted Password; answers one ResponseModel row.</summary>
        public string AddCustomer(OnlineCustomerRequestModal obj)
        {
            // The answer stays a failure with this message unless a check below changes it.
            var answer = new ResponseModel { Message = "EmailAddress is required" };
            // The password is stored as received. ChangeUserPass decrypts the stored value with
            // Crypto, so the caller must send it already encrypted.
            var args = new { obj.EnterprisePartnerID, obj.FirstName, obj.LastName, obj.EmailAddress, obj.Password };
            if (!string.IsNullOrWhiteSpace(args.EmailAddress))
            {
                if (Db.QueryArray("SELECT 1 FROM EnterprisePartner WHERE EnterprisePartnerID = @EnterprisePartnerID", args).Count == 0)
                    answer.Message = "Enterprise partner not found";
                else if (Db.QueryArray("SELECT 1 FROM CorporateCustomer WHERE EnterprisePartnerID = @EnterprisePartnerID AND EmailAddress = @EmailAddress AND IsActive = 1", args).Count > 0)
                    answer.Message = "EmailAddress already registered";
                else
                {
                    answer.CorporateCustomerID = Db.Insert(@"INSERT INTO CorporateCustomer (EnterprisePartnerID, FirstName, LastName, EmailAddress, Password)
                        VALUES (@EnterprisePartnerID, @FirstName, @LastName, @EmailAddress, @Password)", args);
                    answer.Success = true;
                    answer.Message = "Added";
                }
            }
            // The single answer is sent as a one-element list.
            return JsonConvert.SerializeObject(new List<ResponseModel> { answer });
        }

        /// <summary>The partner's active customers {EnterprisePartnerID, CorporateCustomerID?}, without their passwords.</summary>
        public object GetCustomerDetails(object obj)
        {
            JObject o = Body(obj);
            // A missing partner matches nothing; a missing customer id lists all of the partner's
            // active customers.
            return Db.QueryArray(CustomerRows + @" WHERE EnterprisePartnerID = @EnterprisePartnerID AND IsActive = 1
                AND (@CorporateCustomerID IS NULL OR CorporateCustomerID = @CorporateCustomerID) ORDER BY CorporateCustomerID",
                new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], CorporateCustomerID = (int?)o["CorporateCustomerID"] });
        }

        /// <summary>Changes the password of an active customer {EnterprisePartnerID, EmailAddress, OldPassword, NewPassword} when the old one is right.</summary>
        public string ChangeUserPass(object obj)
        {
            JObject o = Body(obj);
            var user = Db.QueryArray("SELECT CorporateCustomerID, Password FROM CorporateCustomer WHERE EnterprisePartnerID = @EnterprisePartnerID AND EmailAddress = @EmailAddress AND IsActive = 1",
                new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], EmailAddress = (string)o["EmailAddress"] }).FirstOrDefault();
            // Unknown users, users whose password was cleared by DeleteUser, and wrong passwords
            // all get the same message. The stored password is decrypted and compared with
            // OldPassword.
            if (user == null || (string)user["Password"] == null || Crypto.DecryptString((string)user["Password"]) != (string)o["OldPassword"])
                return blEnterPrise.Result(false, "Invalid user name or password");
            // The new password is checked only after the old one has been verified.
            if (string.IsNullOrWhiteSpace((string)o["NewPassword"])) return blEnterPrise.Result(false, "NewPassword is required");
            Db.Execute("UPDATE CorporateCustomer SET Password = @Password WHERE CorporateCustomerID = @CorporateCustomerID",
                new { Password = Crypto.EncryptString((string)o["NewPassword"]), CorporateCustomerID = (long)user["CorporateCustomerID"] });
            return blEnterPrise.Result(true, "Password changed");
        }

        /// <summary>Deletes the customer {CorporateCustomerID}: it leaves the customer lists and its supervisors; its quotes and orders stay.</summary>
        public string DeleteCustomer(object obj)
        {
            var args = new { CorporateCustomerID = (int?)Body(obj)["CorporateCustomerID"] };
            // Only a customer that is still active counts, so deleting it twice answers "Customer
            // not found" the second time.
            int n = Db.Execute("UPDATE CorporateCustomer SET IsActive = 0 WHERE CorporateCustomerID = @CorporateCustomerID AND IsActive = 1", args);
            // Links to supervisors go whether the customer was active or not; quotes and orders
            // are not touched.
            Db.Execute("DELETE FROM CorporateSupervisorCustomer WHERE CorporateCustomerID = @CorporateCustomerID", args);
            return blEnterPrise.Result(n > 0, n > 0 ? "Customer deleted" : "Customer not found");
        }

        /// <summary>Deletes the login of the customer {CorporateCustomerID}: its password.</summary>
        public int DeleteUser(object obj)
        {
            // Returns the number of rows changed, 0 for an unknown id. Inactive customers are
            // cleared too.
            return Db.Execute("UPDATE CorporateCustomer SET Password = NULL WHERE CorporateCustomerID = @CorporateCustomerID", new { CorporateCustomerID = (int?)Body(obj)["CorporateCustomerID"] });
        }

        /// <summary>Adds a supervisor {EnterprisePartnerID, FirstName, LastName, EmailAddress, IsAllSellerAllow}.</summary>
        public string AddCorporateSupervisor(object obj)
        {
            JObject o = Body(obj);
            // IsAllSellerAllow defaults to false when absent.
            var args = new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], FirstName = (string)o["FirstName"], LastName = (string)o["LastName"],
                EmailAddress = (string)o["EmailAddress"], IsAllSellerAllow = (bool?)o["IsAllSellerAllow"] ?? false };
            if (string.IsNullOrWhiteSpace(args.EmailAddress)) return blEnterPrise.Result(false, "EmailAddress is required");
            if (Db.QueryArray("SELECT 1 FROM EnterprisePartner WHERE EnterprisePartnerID = @EnterprisePartnerID", args).Count == 0)
                return blEnterPrise.Result(false, "Enterprise partner not found");
            if (Db.QueryArray("SELECT 1 FROM CorporateSupervisor WHERE EnterprisePartnerID = @EnterprisePartnerID AND EmailAddress = @EmailAddress AND IsActive = 1", args).Count > 0)
                return blEnterPrise.Result(false, "EmailAddress already registered");
            // The new id is returned inside Data.
            return blEnterPrise.Result(true, "Supervisor added", new { CorporateSupervisorID = Db.Insert(@"INSERT INTO CorporateSupervisor (EnterprisePartnerID, FirstName, LastName, EmailAddress, IsAllSellerAllow)
                VALUES (@EnterprisePartnerID, @FirstName, @LastName, @EmailAddress, @IsAllSellerAllow)", args) });
        }

        /// <summary>The partner's active supervisors {EnterprisePartnerID, CorporateSupervisorID?}, each with the customers it sees: all the partner's when IsAllSellerAllow, else those linked to it.</summary>
        public string GetSupervisorDetails(object obj)
        {
            JObject o = Body(obj);
            // "IsAllSellerAllow = 1" yields 0 or 1, which the loop turns into a boolean.
            JArray supervisors = Db.QueryArray(@"SELECT CorporateSupervisorID, EnterprisePartnerID, FirstName, LastName, EmailAddress, IsAllSellerAllow = 1 AS IsAllSellerAllow, CreatedDateUTC
                FROM CorporateSupervisor WHERE EnterprisePartnerID = @EnterprisePartnerID AND IsActive = 1 AND (@CorporateSupervisorID IS NULL OR CorporateSupervisorID = @CorporateSupervisorID)
                ORDER BY CorporateSupervisorID", new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], CorporateSupervisorID = (int?)o["CorporateSupervisorID"] });
            foreach (JObject s in supervisors)
            {
                s["IsAllSellerAllow"] = (long)s["IsAllSellerAllow"] == 1;
                // When the flag is true, all of the partner's active customers are listed;
                // otherwise only the linked ones. A supervisor without the flag, linked to
                // customers 3 and 5, sees those two while they stay active.
                s["Customers"] = Db.QueryArray(CustomerRows + @" c WHERE c.EnterprisePartnerID = @EnterprisePartnerID AND c.IsActive = 1 AND (@IsAllSellerAllow OR EXISTS
                    (SELECT 1 FROM CorporateSupervisorCustomer l WHERE l.CorporateCustomerID = c.CorporateCustomerID AND l.CorporateSupervisorID = @CorporateSupervisorID))
                    ORDER BY c.CorporateCustomerID", new { EnterprisePartnerID = (long)s["EnterprisePartnerID"], IsAllSellerAllow = (bool)s["IsAllSellerAllow"], CorporateSupervisorID = (long)s["CorporateSupervisorID"] });
            }
            // Answered as a plain JSON array.
            return supervisors.ToString(Formatting.None);
        }

        /// <summary>Links customers {CorporateSupervisorID, CorporateCustomerIDs: [..]} to a supervisor; customers who are not active customers of its partner are refused.</summary>
        public string LinkCustomerToSupervisor(object obj)
        {
            JObject o = Body(obj);
            // Inactive supervisors count as not found.
            var supervisor = Db.QueryArray("SELECT CorporateSupervisorID, EnterprisePartnerID FROM CorporateSupervisor WHERE CorporateSupervisorID = @CorporateSupervisorID AND IsActive = 1",
                new { CorporateSupervisorID = (int?)o["CorporateSupervisorID"] }).FirstOrDefault();
            if (supervisor == null) return blEnterPrise.Result(false, "Supervisor not found");
            var refused = new JArray();
            int linked = 0;
            // A missing list links nothing, and the answer is a failure reading "0 customers
            // linked, 0 refused".
            foreach (JToken id in o["CorporateCustomerIDs"] ?? new JArray())
            {
                // The partner comes from the supervisor row, not the request, so customers of
                // another partner are refused.
                var args = new { CorporateSupervisorID = (long)supervisor["CorporateSupervisorID"], EnterprisePartnerID = (long)supervisor["EnterprisePartnerID"], CorporateCustomerID = (int?)id };
                if (Db.QueryArray("SELECT 1 FROM CorporateCustomer WHERE CorporateCustomerID = @CorporateCustomerID AND EnterprisePartnerID = @EnterprisePartnerID AND IsActive = 1", args).Count == 0)
                    refused.Add(id);
                else
                    linked += Db.Execute("INSERT OR IGNORE INTO CorporateSupervisorCustomer (CorporateSupervisorID, CorporateCustomerID) VALUES (@CorporateSupervisorID, @CorporateCustomerID)", args);
            }
            // Succeeds only if nothing was refused and at least one link is new. Ids 3 and 9, with
            // 9 belonging to another partner, answer "1 customers linked, 1 refused" as a failure.
            return blEnterPrise.Result(refused.Count == 0 && linked > 0, linked + " customers linked, " + refused.Count + " refused", new { Linked = linked, Refused = refused });
        }

        /// <summary>Sets whether the supervisor {CorporateSupervisorID, IsAllSellerAllow?} sees all the partner's customers (when the flag is given) and answers the setting.</summary>
        public string IsAllSellerAllow(object obj)
        {
            JObject o = Body(obj);
            var args = new { CorporateSupervisorID = (int?)o["CorporateSupervisorID"], IsAllSellerAllow = (bool?)o["IsAllSellerAllow"] };
            // Without the flag, the call only reads the setting.
            if (args.IsAllSellerAllow != null)
                Db.Execute("UPDATE CorporateSupervisor SET IsAllSellerAllow = @IsAllSellerAllow WHERE CorporateSupervisorID = @CorporateSupervisorID AND IsActive = 1", args);
            var row = Db.QueryArray("SELECT CorporateSupervisorID, IsAllSellerAllow = 1 AS IsAllSellerAllow FROM CorporateSupervisor WHERE CorporateSupervisorID = @CorporateSupervisorID AND IsActive = 1", args).FirstOrDefault();
            if (row == null) return blEnterPrise.Result(false, "Supervisor not found");
            // The stored 0 or 1 is answered as a boolean.
            row["IsAllSellerAllow"] = (long)row["IsAllSellerAllow"] == 1;
            return blEnterPrise.Result(true, "", row);
        }

        /// <summary>Deletes the supervisor {CorporateSupervisorID} with its links to customers.</summary>
        public string DeleteSupervisor(object obj)
        {
            var args = new { CorporateSupervisorID = (int?)Body(obj)["CorporateSupervisorID"] };
            // Only an active supervisor counts as deleted.
            int n = Db.Execute("UPDATE CorporateSupervisor SET IsActive = 0 WHERE CorporateSupervisorID = @CorporateSupervisorID AND IsActive = 1", args);
            // Links are removed whether or not the supervisor was active.
            Db.Execute("DELETE FROM CorporateSupervisorCustomer WHERE CorporateSupervisorID = @CorporateSupervisorID", args);
            return blEnterPrise.Result(n > 0, n > 0 ? "Supervisor deleted" : "Supervisor not found");
        }

        /// <summary>Adds a partner {Enterprise, EnterprisePartner}, to the enterprise of that name, which is made when it is new.</summary>
        public string AddCorporateEnterprise(object obj)
        {
            JObject o = Body(obj);
            var args = new { Enterprise = (string)o["Enterprise"], EnterprisePartner = (string)o["EnterprisePartner"] };
            if (string.IsNullOrWhiteSpace(args.Enterprise) || string.IsNullOrWhiteSpace(args.EnterprisePartner))
                return blEnterPrise.Result(false, "Enterprise and EnterprisePartner are required");
            // The lookup after the insert finds the enterprise by name, whether this call made it
            // or it already existed.
            Db.Execute("INSERT OR IGNORE INTO Enterprise (Enterprise) VALUES (@Enterprise)", args);
            long enterprise = (long)Db.QueryArray("SELECT EnterpriseID FROM Enterprise WHERE Enterprise = @Enterprise", args)[0]["EnterpriseID"];
            // The same partner name may exist under another enterprise, but not twice under this
            // one.
            if (Db.QueryArray("SELECT 1 FROM EnterprisePartner WHERE EnterpriseID = @EnterpriseID AND EnterprisePartner = @EnterprisePartner", new { EnterpriseID = enterprise, args.EnterprisePartner }).Count > 0)
                return blEnterPrise.Result(false, "Enterprise partner already exists");
            return blEnterPrise.Result(true, "Enterprise partner added", new { EnterpriseID = enterprise, EnterprisePartnerID = Db.Insert(
                "INSERT INTO EnterprisePartner (EnterpriseID, EnterprisePartner) VALUES (@EnterpriseID, @EnterprisePartner)", new { EnterpriseID = enterprise, args.EnterprisePartner }) });
        }

        /// <summary>The partners of the enterprise {EnterpriseID}.</summary>
        public string GetEnterprisePartnerDetails(object obj)
        {
            // A missing EnterpriseID is passed as 0.
            return new blEnterPrise().GetEnterprisePartnerDetails((int?)Body(obj)["EnterpriseID"] ?? 0);
        }

        /// <summary>Saves the partner's mail settings {EnterprisePartnerID, SmtpHost, SmtpPort, EnableSsl, UserName, Password, FromAddress, FromName}; the password is stored encrypted.</summary>
        public string AddEnterpriseMailSettings(object obj)
        {
            JObject o = Body(obj);
            // The password is encrypted only when given. When an existing row is replaced, a
            // missing password or any other missing field is stored as null.
            var args = new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], SmtpHost = (string)o["SmtpHost"], SmtpPort = (int?)o["SmtpPort"], EnableSsl = (bool?)o["EnableSsl"] ?? false,
                UserName = (string)o["UserName"], Password = o["Password"] == null ? null : Crypto.EncryptString((string)o["Password"]), FromAddress = (string)o["FromAddress"], FromName = (string)o["FromName"] };
            // The partner must exist before the values are checked.
            if (Db.QueryArray("SELECT 1 FROM EnterprisePartner WHERE EnterprisePartnerID = @EnterprisePartnerID", args).Count == 0)
                return blEnterPrise.Result(false, "Enterprise partner not found");
            // The port must be between 1 and 65535. A missing FromAddress makes the "?." test
            // null, which is not true, so it is refused like an address without "@".
            if (string.IsNullOrWhiteSpace(args.SmtpHost) || !(args.SmtpPort > 0 && args.SmtpPort < 65536) || args.FromAddress?.Contains("@") != true)
                return blEnterPrise.Result(false, "SmtpHost, SmtpPort (1-65535) and FromAddress (an e-mail address) are required");
            // INSERT OR REPLACE writes the whole row, so every field must be sent again on each
            // save.
            Db.Execute(@"INSERT OR REPLACE INTO CorporateMailSetting (EnterprisePartnerID, SmtpHost, SmtpPort, EnableSsl, UserName, Password, FromAddress, FromName)
                VALUES (@EnterprisePartnerID, @SmtpHost, @SmtpPort, @EnableSsl, @UserName, @Password, @FromAddress, @FromName)", args);
            return blEnterPrise.Result(true, "Mail settings saved");
        }

        /// <summary>The partner's mail settings {EnterprisePartnerID}, without the password.</summary>
        public string GetEnterpriseMailSettings(object obj)
        {
            // The password is never read back; EnableSsl comes out as 0 or 1 and is turned into a
            // boolean below.
            var row = Db.QueryArray(@"SELECT EnterprisePartnerID, SmtpHost, SmtpPort, EnableSsl = 1 AS EnableSsl, UserName, FromAddress, FromName, UpdatedDateUTC
                FROM CorporateMailSetting WHERE EnterprisePartnerID = @EnterprisePartnerID", new { EnterprisePartnerID = (int?)Body(obj)["EnterprisePartnerID"] }).FirstOrDefault();
            if (row != null) row["EnableSsl"] = (long)row["EnableSsl"] == 1;
            return blEnterPrise.Result(row != null, row != null ? "" : "No mail settings for the partner", row);
        }

        /// <summary>The period {FromDate, ToDate} (yyyy-MM-dd, either may be left out) of a dashboard with the partner; null when FromDate is after ToDate.</summary>
        private static object Period(JObject o)
        {
            // Open ends become sentinels that sort before and after any yyyy-MM-dd text, so a
            // missing FromDate covers all earlier data.
            var args = new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], FromDate = (string)o["FromDate"] ?? "0000-00-00", ToDate = (string)o["ToDate"] ?? "9999-99-99" };
            // Compares the texts character by character, which orders yyyy-MM-dd dates correctly.
            return string.CompareOrdinal(args.FromDate, args.ToDate) > 0 ? null : args;
        }

        /// <summary>The partner's counts over the period {EnterprisePartnerID, FromDate, ToDate}: customers and supervisors added, quotes and their value, orders and their value.</summary>
        public string GetPartnerDashboardData(object obj)
        {
            object args = Period(Body(obj));
            if (args == null) return blEnterPrise.Result(false, "FromDate is after ToDate");
            // Customers and supervisors are counted by their own creation dates and only while
            // active. Baskets are counted by the basket's creation date, and their orders come
            // through the LEFT JOIN, counted only where one exists. TOTAL gives 0 when no rows
            // match, and the aggregate always returns the one row taken with [0].
            return blEnterPrise.Result(true, "", Db.QueryArray(@"SELECT
                (SELECT COUNT(*) FROM CorporateCustomer WHERE EnterprisePartnerID = @EnterprisePartnerID AND IsActive = 1 AND date(CreatedDateUTC) BETWEEN @FromDate AND @ToDate) AS Customers,
                (SELECT COUNT(*) FROM CorporateSupervisor WHERE EnterprisePartnerID = @EnterprisePartnerID AND IsActive = 1 AND date(CreatedDateUTC) BETWEEN @FromDate AND @ToDate) AS Supervisors,
                COUNT(*) AS Quotes, TOTAL(b.QuoteValue) AS QuoteValue, COUNT(o.CorporateOrderID) AS Orders, TOTAL(o.OrderValue) AS OrderValue
                FROM CorporateBasket b LEFT JOIN CorporateOrder o ON o.CorporateBasketID = b.CorporateBasketID
                WHERE b.EnterprisePartnerID = @EnterprisePartnerID AND date(b.CreatedDateUTC) BETWEEN @FromDate AND @ToDate", args)[0]);
        }

        /// <summary>The partner's orders made in the period {EnterprisePartnerID, FromDate, ToDate}, by status: orders, devices and value.</summary>
        public string GetTransactionDashboardData(object obj)
        {
            object args = Period(Body(obj));
            if (args == null) return blEnterPrise.Result(false, "FromDate is after ToDate");
            // Filters on the order's creation date. The join repeats an order for each of its
            // devices, so an order with 3 devices gives Orders 1 and Devices 3 through COUNT
            // DISTINCT. The value sums the quoted prices rather than OrderValue.
            return blEnterPrise.Result(true, "", Db.QueryArray(@"SELECT o.Status, COUNT(DISTINCT o.CorporateOrderID) AS Orders, COUNT(q.CorporateQuoteID) AS Devices, TOTAL(q.QuotedPrice) AS OrderValue
                FROM CorporateOrder o JOIN CorporateBasket b ON b.CorporateBasketID = o.CorporateBasketID JOIN CorporateQuote q ON q.CorporateBasketID = b.CorporateBasketID
                WHERE b.EnterprisePartnerID = @EnterprisePartnerID AND date(o.CreatedDateUTC) BETWEEN @FromDate AND @ToDate GROUP BY o.Status ORDER BY o.Status", args));
        }

        /// <summary>The active phone models of the catalogue.</summary>
        public string GetPhoneModels()
        {
            return JsonConvert.SerializeObject(new blCellDe_Common().GetAllPhoneModelList(null));
        }

        /// <summary>The countries with their currency, or the one of {CountryCode}.</summary>
        public string GetCountry(object obj)
        {
            // A missing CountryCode lists every country; the inner join drops countries without a
            // currency row.
            return Db.QueryJson(@"SELECT c.CountryID, c.Country, c.CountryCode, c.CurrencyID, m.CurrencyCode FROM Country c JOIN Currency m ON m.CurrencyID = c.CurrencyID
                WHERE @CountryCode IS NULL OR c.CountryCode = @CountryCode ORDER BY c.Country", new { CountryCode = (string)Body(obj)["CountryCode"] });
        }

        /// <summary>The currencies, or the one of the country {CountryCode}.</summary>
        public string GetCurrency(object obj)
        {
            // DISTINCT removes repeats of a currency shared by several countries, and the LEFT
            // JOIN keeps currencies with no country when no code is given.
            return Db.QueryJson(@"SELECT DISTINCT m.CurrencyID, m.Currency, m.CurrencyCode, m.CurrencySymbol FROM Currency m LEFT JOIN Country c ON c.CurrencyID = m.CurrencyID
                WHERE @CountryCode IS NULL OR c.CountryCode = @CountryCode ORDER BY m.CurrencyCode", new { CountryCode = (string)Body(obj)["CountryCode"] });
        }
    }
}
