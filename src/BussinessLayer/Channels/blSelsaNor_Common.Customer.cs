/*
 * Reads and saves customers, newsletter subscriptions, due-diligence answers and device-location
 * mails for one partner, through SQL run by Db. The partner comes from the instance's
 * EnterprisePartnerID or from the request body, and the two kinds of call choose between them in
 * opposite orders. The due-diligence methods take a loosely typed body, turn it into a JObject and
 * end in Duediligence. Duediligence reloads the questions joined to any saved answers, so each of
 * its callers gets the same JSON shape back, including after a save.
 */
using System;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>Customers, newsletter subscribers, the due-diligence answers of applications and device-location notifications.</summary>
    public partial class blSelsaNor_Common
    {
        /// <summary>The customer {CustomerID}, or else the customer of {EmailAddress} at {EnterprisePartnerID}; an empty model (CustomerID 0) when there is none.</summary>
        public CustomerModel GetCustomerDetails(OrderDetails obj)
        {
            return Db.Query<CustomerModel>(@"SELECT CustomerID, EnterprisePartnerID, FirstName, LastName, EmailAddress, MobileNumber, Address1, Address2, Address3, City, PostCode, StateCode
                FROM Customer WHERE CustomerID = @CustomerID OR (@CustomerID = 0 AND EmailAddress = @EmailAddress AND EnterprisePartnerID = @EnterprisePartnerID)", obj).FirstOrDefault() ?? new CustomerModel();
        }

        public object GetCustomerDetails(int CustomerID)
        {
            return GetCustomerDetails(new OrderDetails { CustomerID = CustomerID });
        }

        /// <summary>Saves a customer's details: CustomerID 0 adds a customer (EmailAddress required), another CustomerID updates the fields given.</summary>
        public object UpdateCustomerDetails(OnlineCustomerRequestModal obj)
        {
            // CustomerID 0 is the signal to create a row, so a caller updating must pass the
            // existing id.
            if (obj.CustomerID == 0)
            {
                if (string.IsNullOrWhiteSpace(obj.EmailAddress)) return new SuccessStatus { Message = "EmailAddress is required" };
                // refint carries the value Insert returns, cast to int.
                long id = Db.Insert(@"INSERT INTO Customer (EnterprisePartnerID, FirstName, LastName, EmailAddress, MobileNumber, Address1, Address2, Address3, City, PostCode, StateCode)
                    VALUES (@EnterprisePartnerID, @FirstName, @LastName, @EmailAddress, @MobileNumber, @Address1, @Address2, @Address3, @City, @PostCode, @StateCode)", obj);
                return new SuccessStatus { Status = true, Message = "Customer added", refint = (int)id };
            }
            // IFNULL keeps the stored value wherever the parameter is null, so only non-null
            // fields overwrite; an empty string is not null and does overwrite.
            int n = Db.Execute(@"UPDATE Customer SET FirstName = IFNULL(@FirstName, FirstName), LastName = IFNULL(@LastName, LastName), EmailAddress = IFNULL(@EmailAddress, EmailAddress),
                MobileNumber = IFNULL(@MobileNumber, MobileNumber), Address1 = IFNULL(@Address1, Address1), Address2 = IFNULL(@Address2, Address2), Address3 = IFNULL(@Address3, Address3),
                City = IFNULL(@City, City), PostCode = IFNULL(@PostCode, PostCode), StateCode = IFNULL(@StateCode, StateCode), UpdatedDateUTC = CURRENT_TIMESTAMP WHERE CustomerID = @CustomerID", obj);
            // Execute's row count tells a missing customer apart: 0 rows gives Status false with
            // the id echoed back.
            return new SuccessStatus { Status = n > 0, Message = n > 0 ? "Customer updated" : "Customer not found", refint = obj.CustomerID };
        }

        /// <summary>Subscribes {EnterprisePartnerID, EmailAddress} to the partner's newsletter; an invalid or already subscribed address is refused.</summary>
        public object SaveNewSubscriberDetails(NewsletterSubscriberModel obj)
        {
            if (!Regex.IsMatch(obj?.EmailAddress ?? "", @"^[^@\s]+@[^@\s]+\.[^@\s]+$")) return new SuccessStatus { Message = "Invalid email address" };
            // The duplicate check is per partner, so the same address can subscribe at another
            // partner.
            if (Db.QueryArray("SELECT 1 FROM NewsletterSubscriber WHERE EnterprisePartnerID = @EnterprisePartnerID AND EmailAddress = @EmailAddress", obj).Count > 0)
                return new SuccessStatus { Message = "Email address is already subscribed" };
            long id = Db.Insert("INSERT INTO NewsletterSubscriber (EnterprisePartnerID, EmailAddress) VALUES (@EnterprisePartnerID, @EmailAddress)", obj);
            return new SuccessStatus { Status = true, Message = "Subscribed", refint = (int)id };
        }

        /// <summary>The same subscription, as JSON text.</summary>
        public string SaveNewsletterSubscriber(NewsletterSubscriberModel obj)
        {
            return JsonConvert.SerializeObject(SaveNewSubscriberDetails(obj));
        }

        /// <summary>The partner asked about: the one given, else the body's EnterprisePartnerID.</summary>
        private int PartnerOf(JObject o)
        {
            // The instance's partner wins over the body; e.g. instance 0 and body 7 gives 7, and
            // neither gives 0, which matches no questions.
            return EnterprisePartnerID != 0 ? EnterprisePartnerID : o.Value<int?>("EnterprisePartnerID") ?? 0;
        }

        /// <summary>The partner's due-diligence questions with the answers of the application, as JSON text of Duediligence.</summary>
        private string Duediligence(JObject o, string ApplicationID, string message)
        {
            var args = new { EnterprisePartnerID = PartnerOf(o), ApplicationID };
            // The LEFT JOIN keeps unanswered questions with a null Answer; with a null
            // ApplicationID the join condition never matches, so every Answer is null.
            var questions = Db.Query<DuediligenceQuestion>(@"SELECT q.DuediligenceQuestionID, q.Question, q.IsMandatory, a.Answer, a.AnsweredDateUTC FROM DuediligenceQuestion q
                LEFT JOIN DuediligenceAnswer a ON a.DuediligenceQuestionID = q.DuediligenceQuestionID AND a.ApplicationID = @ApplicationID
                WHERE q.EnterprisePartnerID = @EnterprisePartnerID ORDER BY q.SequenceID, q.DuediligenceQuestionID", args);
            // An empty question list overrides any caller's message, such as "n answers saved".
            if (questions.Count == 0) message = "No due-diligence questions for the partner";
            // IsComplete needs every mandatory question answered; with no questions All is true,
            // but IsSuccess stays false.
            return JsonConvert.SerializeObject(new Duediligence
            {
                IsSuccess = questions.Count > 0, Message = message, EnterprisePartnerID = args.EnterprisePartnerID, ApplicationID = ApplicationID,
                IsComplete = questions.All(q => !q.IsMandatory || !string.IsNullOrWhiteSpace(q.Answer)), Questions = questions
            });
        }

        /// <summary>The partner's due-diligence questions.</summary>
        public string GetApplicationDuediligenceConstraints(object obj)
        {
            return Duediligence(JObject.FromObject(obj ?? new object()), null, "");
        }

        /// <summary>The partner's due-diligence questions with the answers of the application {ApplicationID}.</summary>
        public string GetApplicationDetailsduediligence(object obj)
        {
            JObject o = JObject.FromObject(obj ?? new object());
            // A missing or blank ApplicationID stops here, before any query, with IsSuccess left
            // false.
            if (string.IsNullOrWhiteSpace((string)o["ApplicationID"])) return JsonConvert.SerializeObject(new Duediligence { Message = "ApplicationID is required" });
            return Duediligence(o, (string)o["ApplicationID"], "");
        }

        /// <summary>Saves the answers {ApplicationID, Answers: [{DuediligenceQuestionID, Answer}]} to the partner's questions; with an unknown question or an empty answer none is saved.</summary>
        public string SETDuediligenceMaster(object obj)
        {
            JObject o = JObject.FromObject(obj ?? new object());
            string application = (string)o["ApplicationID"];
            // Answers missing from the body or not an array become an empty list, which the check
            // below refuses.
            var answers = (o["Answers"] as JArray ?? new JArray()).Select(a => new { ApplicationID = application, DuediligenceQuestionID = (int?)a["DuediligenceQuestionID"], Answer = (string)a["Answer"] }).ToList();
            // Only the partner's own question ids count as known, so an id from another partner
            // refuses the whole request.
            var known = Db.QueryArray("SELECT DuediligenceQuestionID FROM DuediligenceQuestion WHERE EnterprisePartnerID = @EnterprisePartnerID", new { EnterprisePartnerID = PartnerOf(o) })
                .Select(q => (int)q["DuediligenceQuestionID"]).ToList();
            // Validation is all-or-nothing: with three answers and one blank or unknown, none of
            // the three is saved.
            if (string.IsNullOrWhiteSpace(application) || answers.Count == 0 || answers.Any(a => a.DuediligenceQuestionID == null || !known.Contains(a.DuediligenceQuestionID.Value) || string.IsNullOrWhiteSpace(a.Answer)))
                return JsonConvert.SerializeObject(new Duediligence { ApplicationID = application, Message = "ApplicationID and answers to the partner's questions are required" });
            // The upsert replaces an earlier answer and restamps AnsweredDateUTC; two entries for
            // one question both count in the message, and the later Answer stays.
            foreach (var a in answers)
                Db.Execute(@"INSERT INTO DuediligenceAnswer (ApplicationID, DuediligenceQuestionID, Answer) VALUES (@ApplicationID, @DuediligenceQuestionID, @Answer)
                    ON CONFLICT (ApplicationID, DuediligenceQuestionID) DO UPDATE SET Answer = excluded.Answer, AnsweredDateUTC = CURRENT_TIMESTAMP", a);
            return Duediligence(o, application, answers.Count + " answers saved");
        }

        /// <summary>Queues a mail to the partner's support address {EnterprisePartnerID} with the latest location saved for the device {UDI}.</summary>
        public void SendLocationNotification(object obj)
        {
            JObject o = JObject.FromObject(obj ?? new object());
            // Unlike PartnerOf, the body's EnterprisePartnerID wins here and the instance's is the
            // fallback.
            var args = new { EnterprisePartnerID = o.Value<int?>("EnterprisePartnerID") ?? EnterprisePartnerID, UDI = (string)o["UDI"] };
            var support = Db.QueryArray("SELECT SupportEmail FROM PartnerSupportEmail WHERE EnterprisePartnerID = @EnterprisePartnerID", args).FirstOrDefault();
            // The highest DeviceLocationID is taken as the latest; "|| ''" turns the values into
            // text for the mail.
            var location = Db.QueryArray("SELECT Latitude || '' AS Latitude, Longitude || '' AS Longitude, CreatedDateUTC || '' AS LocatedAt FROM DeviceLocation WHERE UDI = @UDI ORDER BY DeviceLocationID DESC LIMIT 1", args).FirstOrDefault();
            // Both lookups run before these checks; the first support row returned is the one
            // mailed.
            if (support == null) throw new ArgumentException("The partner has no support address");
            if (location == null) throw new ArgumentException("No location saved for the device");
            // The UDI is HTML-encoded in the body but not in the subject.
            new SendEmail().AddToMailQueue(new EmailQueue
            {
                EmailTo = (string)support["SupportEmail"],
                EmailSubject = "Device location: " + args.UDI,
                EmailBodyContent = string.Format("<p>The device {0} was last located at latitude {1}, longitude {2} ({3} UTC).</p>",
                    WebUtility.HtmlEncode(args.UDI), location["Latitude"], location["Longitude"], location["LocatedAt"])
            });
        }
    }
}
