/*
 * Runs corporate trade-in from quote to inspection. GetQuoteValue prices each device through
 * blSelsaNor_Common.Quote and stores a CorporateBasket with one CorporateQuote row per device. A
 * basket's status comes from its CorporateOrder row, or is 'Quoted' when it has none.
 * QuoteOrderTransact creates the order as Ordered, and MoveOrder then advances it to Completed and
 * then Confirmed, each step requiring the one before. LogisticTrackingNumber must run before
 * pickup or tracking, because those read the CorporateShipment rows it writes. Inspections link
 * quoted devices to mCheck runs by UDI or IMEI.
 */
using System;
using System.Configuration;
using System.Linq;
using BusinessLayer.Channel;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using ValviZa.oAuthProvider;

namespace BussinessLayer.Channels
{
    /// <summary>Corporate trade-in: baskets priced from the partner's price list, their orders through to confirmation, carrier shipments and
    /// the inspections (mCheck runs) of the ordered devices.</summary>
    public partial class blCellDe_Corporate
    {
        /// <summary>
        /// Shared select of order rows; callers append their own WHERE clause. The join to the
        /// basket supplies the customer and the partner.
        /// </summary>
        private const string OrderRows = @"SELECT o.CorporateOrderID, o.OrderNo, o.CorporateBasketID, b.CorporateCustomerID, b.EnterprisePartnerID, o.Status, o.OrderValue,
            o.CreatedDateUTC, o.CompletedDateUTC, o.ConfirmedDateUTC FROM CorporateOrder o JOIN CorporateBasket b ON b.CorporateBasketID = o.CorporateBasketID";

        /// <summary>Prices a basket {EnterprisePartnerID, CacheManagerID, CorporateCustomerID, Devices: [{DeviceModelID, Grade, UDI, IMEI, FailedTestIDs}]}
        /// from the partner's price list and keeps it as a quote; a basket with a device the list does not price is not kept.</summary>
        public object GetQuoteValue(object obj)
        {
            JObject o = Body(obj);
            // A missing partner becomes 0, while a missing customer stays null and so matches no
            // row in the check below, which answers "Customer not found".
            var args = new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"] ?? 0, CorporateCustomerID = (int?)o["CorporateCustomerID"] };
            // A Devices value that is not an array gives an empty basket, and entries that are not
            // objects are dropped.
            var devices = (o["Devices"] as JArray ?? new JArray()).OfType<JObject>().ToList();
            if (Db.QueryArray("SELECT 1 FROM CorporateCustomer WHERE CorporateCustomerID = @CorporateCustomerID AND EnterprisePartnerID = @EnterprisePartnerID AND IsActive = 1", args).Count == 0)
                return new SelsaNor_ModelLayer.ResponseMessage { Message = "Customer not found" };
            if (devices.Count == 0) return new SelsaNor_ModelLayer.ResponseMessage { Message = "The basket has no devices" };
            // CacheManagerID defaults to 0 like the partner, and the pricing object lives only for
            // this request.
            var pricing = new blSelsaNor_Common(args.EnterprisePartnerID, (int?)o["CacheManagerID"] ?? 0);
            // Yields one price per device, in the order of the devices; the inserts below pair
            // prices[i] with devices[i] by index. A missing DeviceModelID is priced as model 0,
            // and FailedTestIDs is passed as null when absent.
            var prices = devices.Select(d => pricing.Quote((int?)d["DeviceModelID"] ?? 0, (string)d["Grade"], d["FailedTestIDs"]?.ToObject<int[]>())).ToList();
            // If any device fails, nothing is stored. Data carries every price result, so the
            // caller can see which device failed.
            if (prices.Any(p => !p.IsSuccess))
                return new SelsaNor_ModelLayer.ResponseMessage { Message = "A device of the basket has no price", Data = prices };
            // The basket value is the sum of the device prices: two devices priced 120 and 80 give
            // a QuoteValue of 200. The id from Db.Insert becomes the CorporateBasketID of every
            // quote row.
            long basket = Db.Insert("INSERT INTO CorporateBasket (EnterprisePartnerID, CorporateCustomerID, QuoteValue) VALUES (@EnterprisePartnerID, @CorporateCustomerID, @QuoteValue)",
                new { args.EnterprisePartnerID, args.CorporateCustomerID, QuoteValue = prices.Sum(p => p.Price) });
            // Each row keeps the list price, the deduction and the final price from the pricing
            // result. UDI and IMEI come from the request and are what inspections are later
            // matched on.
            for (int i = 0; i < devices.Count; i++)
                Db.Execute(@"INSERT INTO CorporateQuote (CorporateBasketID, DeviceModelID, Grade, UDI, IMEI, ListPrice, PercentageDeduction, QuotedPrice)
                    VALUES (@CorporateBasketID, @DeviceModelID, @Grade, @UDI, @IMEI, @ListPrice, @PercentageDeduction, @Price)", new { CorporateBasketID = basket, prices[i].DeviceModelID,
                    prices[i].Grade, UDI = (string)devices[i]["UDI"], IMEI = (string)devices[i]["IMEI"], prices[i].ListPrice, prices[i].PercentageDeduction, prices[i].Price });
            // Re-reads the basket so the answer shows status Quoted and the device rows with their
            // model names.
            return new SelsaNor_ModelLayer.ResponseMessage { IsSuccess = true, Message = "Quote saved", Data = BasketStatus(basket) };
        }

        /// <summary>The basket with its status (Quoted until it is ordered, then its order's) and its quoted devices; null when there is none.</summary>
        private static JObject BasketStatus(long? CorporateBasketID)
        {
            // The LEFT JOIN keeps baskets with no order, and IFNULL turns their missing status
            // into 'Quoted', which QuoteOrderTransact tests for.
            var basket = Db.QueryArray(@"SELECT b.CorporateBasketID, b.EnterprisePartnerID, b.CorporateCustomerID, b.QuoteValue, IFNULL(o.Status, 'Quoted') AS Status,
                o.CorporateOrderID, o.OrderNo, b.CreatedDateUTC FROM CorporateBasket b LEFT JOIN CorporateOrder o ON o.CorporateBasketID = b.CorporateBasketID
                WHERE b.CorporateBasketID = @CorporateBasketID", new { CorporateBasketID }).FirstOrDefault() as JObject;
            // Devices are ordered by quote id, which is insertion order. A quote whose model has
            // no PhoneModel row is left out by the inner join.
            if (basket != null)
                basket["Devices"] = Db.QueryArray(@"SELECT q.CorporateQuoteID, q.DeviceModelID, m.DeviceModelFullName, q.Grade, q.UDI, q.IMEI, q.ListPrice, q.PercentageDeduction, q.QuotedPrice
                    FROM CorporateQuote q JOIN PhoneModel m ON m.DeviceModelID = q.DeviceModelID WHERE q.CorporateBasketID = @CorporateBasketID ORDER BY q.CorporateQuoteID", new { CorporateBasketID });
            return basket;
        }

        /// <summary>The basket {CorporateBasketID} with its status and devices.</summary>
        public string GetBasketStatus(object obj)
        {
            // A missing id matches no basket, so the answer is "Basket not found".
            JObject basket = BasketStatus((long?)Body(obj)["CorporateBasketID"]);
            return blEnterPrise.Result(basket != null, basket != null ? "" : "Basket not found", basket);
        }

        /// <summary>The customer's baskets {EnterprisePartnerID, CorporateCustomerID?} with their status, devices and value, the latest first.</summary>
        public object GetQuoteHistory(object obj)
        {
            JObject o = Body(obj);
            // Returns the raw array rather than a Result wrapper. A missing partner matches
            // nothing, and a missing customer lists all of the partner's baskets. Devices is the
            // count of quote rows in each basket.
            return Db.QueryArray(@"SELECT b.CorporateBasketID, b.CorporateCustomerID, b.QuoteValue, IFNULL(o.Status, 'Quoted') AS Status, o.OrderNo, b.CreatedDateUTC,
                (SELECT COUNT(*) FROM CorporateQuote q WHERE q.CorporateBasketID = b.CorporateBasketID) AS Devices
                FROM CorporateBasket b LEFT JOIN CorporateOrder o ON o.CorporateBasketID = b.CorporateBasketID
                WHERE b.EnterprisePartnerID = @EnterprisePartnerID AND (@CorporateCustomerID IS NULL OR b.CorporateCustomerID = @CorporateCustomerID)
                ORDER BY b.CorporateBasketID DESC", new { EnterprisePartnerID = (int?)o["EnterprisePartnerID"], CorporateCustomerID = (int?)o["CorporateCustomerID"] });
        }

        /// <summary>Turns the quoted basket {CorporateBasketID} into an order (status Ordered); a basket already ordered is refused.</summary>
        public string QuoteOrderTransact(object obj)
        {
            JObject basket = BasketStatus((long?)Body(obj)["CorporateBasketID"]);
            if (basket == null) return blEnterPrise.Result(false, "Basket not found");
            // Any status other than 'Quoted' means an order row exists, so a second order for the
            // same basket is refused.
            if ((string)basket["Status"] != "Quoted") return blEnterPrise.Result(false, "The basket is already ordered as " + basket["OrderNo"]);
            // The order number is "CO" plus the basket id padded to at least six digits, so basket
            // 42 gives CO000042. OrderValue is copied from the quote value when the order is
            // placed.
            long order = Db.Insert(@"INSERT INTO CorporateOrder (CorporateBasketID, OrderNo, Status, OrderValue) VALUES (@CorporateBasketID, @OrderNo, 'Ordered', @QuoteValue)",
                new { CorporateBasketID = (long)basket["CorporateBasketID"], OrderNo = "CO" + ((long)basket["CorporateBasketID"]).ToString("D6"), QuoteValue = (decimal)basket["QuoteValue"] });
            return blEnterPrise.Result(true, "Order placed", Order(order));
        }

        /// <summary>
        /// One order row by id, or null when none matches.
        /// </summary>
        private static JToken Order(long? CorporateOrderID)
        {
            return Db.QueryArray(OrderRows + " WHERE o.CorporateOrderID = @CorporateOrderID", new { CorporateOrderID }).FirstOrDefault();
        }

        /// <summary>Moves the order {CorporateOrderID} from one status to the next and stamps the date column of the step.</summary>
        private static string MoveOrder(object obj, string from, string to, string dateColumn)
        {
            long? id = (long?)Body(obj)["CorporateOrderID"];
            JToken order = Order(id);
            if (order == null) return blEnterPrise.Result(false, "Order not found");
            // Refuses steps out of order; confirming an order still in Ordered answers "The order
            // is Ordered, not Completed".
            if ((string)order["Status"] != from) return blEnterPrise.Result(false, "The order is " + order["Status"] + ", not " + from);
            // dateColumn is spliced into the SQL text, and only the constant column names of the
            // two callers reach it. The Status = @from condition means the update changes nothing
            // if the status moved after the check above.
            Db.Execute("UPDATE CorporateOrder SET Status = @to, " + dateColumn + " = CURRENT_TIMESTAMP WHERE CorporateOrderID = @id AND Status = @from", new { id, from, to });
            // The message uses the new status in lower case, such as "Order completed", and the
            // order is re-read so its new date shows.
            return blEnterPrise.Result(true, "Order " + to.ToLowerInvariant(), Order(id));
        }

        /// <summary>Completes the ordered transaction {CorporateOrderID}: the devices are handed over.</summary>
        public string QuoteOrderCompleteTransaction(object obj)
        {
            // First step after ordering; only an order in Ordered status moves.
            return MoveOrder(obj, "Ordered", "Completed", "CompletedDateUTC");
        }

        /// <summary>Confirms the completed order {CorporateOrderID}.</summary>
        public string QuoteOrderConfirmComplete(object obj)
        {
            // Last step; only an order already Completed moves.
            return MoveOrder(obj, "Completed", "Confirmed", "ConfirmedDateUTC");
        }

        /// <summary>The order {CorporateOrderID} or {OrderNo} with its status and dates.</summary>
        public string GetOrderStatus(object obj)
        {
            JObject o = Body(obj);
            // Matches the id or the order number. When both are given, either can match, and the
            // first row returned is taken.
            JToken order = Db.QueryArray(OrderRows + " WHERE o.CorporateOrderID = @CorporateOrderID OR o.OrderNo = @OrderNo",
                new { CorporateOrderID = (long?)o["CorporateOrderID"], OrderNo = (string)o["OrderNo"] }).FirstOrDefault();
            return blEnterPrise.Result(order != null, order != null ? "" : "Order not found", order);
        }

        /// <summary>The carrier's API (the AusPostServiceUrl setting) answers the JSON body posted (GET when none) to the path.</summary>
        private static JObject Carrier(string path, object body = null)
        {
            // The path is appended directly to the setting, so any separator the path needs must
            // already end the setting.
            string url = ConfigurationManager.AppSettings["AusPostServiceUrl"] + path;
            // DateParseHandling.None keeps the carrier's dates as text, so they are stored exactly
            // as sent.
            return JsonConvert.DeserializeObject<JObject>(body == null ? apiGatewayHelper.GET(url) : apiGatewayHelper.POST(url, JsonConvert.SerializeObject(body)),
                new JsonSerializerSettings { DateParseHandling = DateParseHandling.None });
        }

        /// <summary>The carrier's errors as a refusal, or null when it sent none.</summary>
        private static string CarrierErrors(JObject answer)
        {
            // Several errors are joined with "; ", so two messages A and B give "A; B", with the
            // error array as data. Null tells the caller to go on.
            return answer["errors"] is JArray errors && errors.Count > 0 ? blEnterPrise.Result(false, string.Join("; ", errors.Select(e => (string)e["message"])), errors) : null;
        }

        /// <summary>Books the order's shipment {CorporateOrderID, From, To, Items: [{weight, length, width, height}]} with the carrier and keeps the
        /// tracking number of each item (parcel).</summary>
        public string LogisticTrackingNumber(object obj)
        {
            JObject o = Body(obj);
            JToken order = Order((long?)o["CorporateOrderID"]);
            if (order == null) return blEnterPrise.Result(false, "Order not found");
            // Each item is copied, leaving the request untouched, and numbered from 1 under the
            // order number: CO000042-1, CO000042-2 and so on.
            var items = new JArray((o["Items"] as JArray ?? new JArray()).OfType<JObject>().Select((item, i) => new JObject(item) { ["item_reference"] = order["OrderNo"] + "-" + (i + 1) }));
            // One shipment is booked per call, referenced by the order number. From and To are
            // passed on as received.
            JObject answer = Carrier("shipments", new { shipments = new[] { new { shipment_reference = (string)order["OrderNo"], from = o["From"], to = o["To"], items } } });
            string refused = CarrierErrors(answer);
            if (refused != null) return refused;
            JToken shipment = answer["shipments"][0];
            // Stores one row per parcel, all sharing the shipment's id. A later call adds rows
            // beside the existing ones.
            foreach (JToken item in shipment["items"])
                Db.Execute("INSERT INTO CorporateShipment (CorporateOrderID, ShipmentID, TrackingNumber) VALUES (@CorporateOrderID, @ShipmentID, @TrackingNumber)",
                    new { CorporateOrderID = (long)order["CorporateOrderID"], ShipmentID = (string)shipment["shipment_id"], TrackingNumber = (string)item["tracking_details"]["article_id"] });
            // Answers every shipment row of the order, including any from earlier calls.
            return blEnterPrise.Result(true, "Shipment booked", Shipments((long)order["CorporateOrderID"]));
        }

        /// <summary>
        /// Rows are in insertion order; PickupID and PickupDate stay null until a pickup is booked.
        /// </summary>
        private static JArray Shipments(long CorporateOrderID)
        {
            return Db.QueryArray("SELECT CorporateShipmentID, ShipmentID, TrackingNumber, PickupID, PickupDate FROM CorporateShipment WHERE CorporateOrderID = @CorporateOrderID ORDER BY CorporateShipmentID", new { CorporateOrderID });
        }

        /// <summary>Books the carrier's pickup of the order's shipments {CorporateOrderID, PickupDate (yyyy-MM-dd)} and keeps the booking.</summary>
        public string LogisticShipmentPickup(object obj)
        {
            JObject o = Body(obj);
            var args = new { CorporateOrderID = (long?)o["CorporateOrderID"], PickupDate = (string)o["PickupDate"] };
            // A missing order id looks up order 0, which leads to the refusal below.
            JArray shipments = Shipments(args.CorporateOrderID ?? 0);
            if (shipments.Count == 0) return blEnterPrise.Result(false, "The order has no shipment: ask for a tracking number first");
            // Items of one booking share a shipment id, so Distinct sends each id only once.
            JObject answer = Carrier("pickups", new { shipment_ids = shipments.Select(s => (string)s["ShipmentID"]).Distinct(), pickup_date = args.PickupDate });
            string refused = CarrierErrors(answer);
            if (refused != null) return refused;
            // Every shipment row of the order gets the same pickup. The stored date is the one the
            // carrier answered, not the one requested.
            Db.Execute("UPDATE CorporateShipment SET PickupID = @PickupID, PickupDate = @PickupDate WHERE CorporateOrderID = @CorporateOrderID",
                new { args.CorporateOrderID, PickupID = (string)answer["pickup"]["pickup_id"], PickupDate = (string)answer["pickup"]["pickup_date"] });
            return blEnterPrise.Result(true, "Pickup booked", Shipments(args.CorporateOrderID.Value));
        }

        /// <summary>Asks the carrier for the tracking events of the order's shipments {CorporateOrderID} and keeps them.</summary>
        public string LogisticShipmentTracking(object obj)
        {
            long id = (long?)Body(obj)["CorporateOrderID"] ?? 0;
            JArray shipments = Shipments(id);
            if (shipments.Count == 0) return blEnterPrise.Result(false, "The order has no shipment: ask for a tracking number first");
            // All tracking numbers go in one escaped path segment: AB1 and AB2 become "AB1%2CAB2".
            JObject answer = Carrier("track/" + Uri.EscapeDataString(string.Join(",", shipments.Select(s => (string)s["TrackingNumber"]))));
            foreach (JToken result in answer["tracking_results"])
            {
                // Each tracking result is matched to its stored row by tracking number.
                var shipment = new { CorporateShipmentID = (long)shipments.First(s => (string)s["TrackingNumber"] == (string)result["tracking_id"])["CorporateShipmentID"] };
                // Deleting before inserting replaces the shipment's events with the carrier's
                // latest list, so repeated calls do not duplicate them.
                Db.Execute("DELETE FROM CorporateTrackingEvent WHERE CorporateShipmentID = @CorporateShipmentID", shipment);
                foreach (JToken e in result["events"] ?? new JArray())
                    Db.Execute("INSERT INTO CorporateTrackingEvent (CorporateShipmentID, EventDate, Location, Description) VALUES (@CorporateShipmentID, @EventDate, @Location, @Description)",
                        new { shipment.CorporateShipmentID, EventDate = (string)e["date"], Location = (string)e["location"], Description = (string)e["description"] });
            }
            // Answers the freshly stored events by re-reading them.
            return GetTrackingDetails(obj);
        }

        /// <summary>The order's shipments {CorporateOrderID} with the tracking events kept of each.</summary>
        public string GetTrackingDetails(object obj)
        {
            JArray shipments = Shipments((long?)Body(obj)["CorporateOrderID"] ?? 0);
            // Events sort by their date text, and by rowid (insertion order) when dates are equal.
            foreach (JObject s in shipments)
                s["Events"] = Db.QueryArray("SELECT EventDate, Location, Description FROM CorporateTrackingEvent WHERE CorporateShipmentID = @CorporateShipmentID ORDER BY EventDate, rowid",
                    new { CorporateShipmentID = (long)s["CorporateShipmentID"] });
            // The result counts as a failure when the order has no shipment rows.
            return blEnterPrise.Result(shipments.Count > 0, shipments.Count > 0 ? "" : "The order has no shipment", shipments);
        }

        /// <summary>
        /// Joins every quoted device of an ordered basket (the inner join on CorporateOrder drops
        /// unordered baskets) to each mCheck run sharing its UDI or IMEI. FailedTests counts
        /// results with TestResult 0. Callers append an AND condition or an ORDER BY.
        /// </summary>
        private const string InspectionRows = @"SELECT q.CorporateQuoteID, o.OrderNo, q.DeviceModelID, m.DeviceModelFullName, q.UDI, q.IMEI, i.McheckInformationID, i.CreatedDateUTC AS InspectedDateUTC,
            (SELECT COUNT(*) FROM MCheckResult r WHERE r.McheckInformationID = i.McheckInformationID AND r.TestResult = 0) AS FailedTests
            FROM CorporateQuote q JOIN CorporateBasket b ON b.CorporateBasketID = q.CorporateBasketID JOIN CorporateOrder o ON o.CorporateBasketID = b.CorporateBasketID
            JOIN PhoneModel m ON m.DeviceModelID = q.DeviceModelID JOIN McheckInformation i ON i.UDI = q.UDI OR i.IMEI = q.IMEI
            WHERE b.CorporateCustomerID = @CorporateCustomerID AND (@CorporateQuoteID IS NULL OR q.CorporateQuoteID = @CorporateQuoteID)";

        /// <summary>
        /// A missing customer is null and matches no rows; a missing quote id means all of the
        /// customer's devices.
        /// </summary>
        private static object Inspected(JObject o)
        {
            return new { CorporateCustomerID = (int?)o["CorporateCustomerID"], CorporateQuoteID = (int?)o["CorporateQuoteID"] };
        }

        /// <summary>The latest inspection (mCheck run) of each ordered device of the customer {CorporateCustomerID, CorporateQuoteID?}, with the tests it failed.</summary>
        public string GetInspectionDetails(object obj)
        {
            // Keeps only the run with the highest McheckInformationID for each device, taken as
            // the latest one.
            JArray rows = Db.QueryArray(InspectionRows + @" AND i.McheckInformationID = (SELECT MAX(l.McheckInformationID) FROM McheckInformation l WHERE l.UDI = q.UDI OR l.IMEI = q.IMEI)
                ORDER BY q.CorporateQuoteID", Inspected(Body(obj)));
            // Test names of the failed results, in test-id order; a result with no DiagnosticTest
            // row gives no name.
            foreach (JObject row in rows)
                row["FailedTestNames"] = new JArray(Db.QueryArray(@"SELECT d.TestName FROM MCheckResult r JOIN DiagnosticTest d ON d.DiagnosticTestID = r.McheckTestID
                    WHERE r.McheckInformationID = @McheckInformationID AND r.TestResult = 0 ORDER BY r.McheckTestID", new { McheckInformationID = (long)row["McheckInformationID"] }).Select(t => t["TestName"]));
            // The rows are answered as a plain JSON array, not wrapped in a Result.
            return rows.ToString(Formatting.None);
        }

        /// <summary>Every inspection (mCheck run) of the customer's ordered devices {CorporateCustomerID, CorporateQuoteID?}, the latest first.</summary>
        public object GetInspectionHistory(object obj)
        {
            // One row per run per device, newest run id first.
            return Db.QueryArray(InspectionRows + " ORDER BY i.McheckInformationID DESC", Inspected(Body(obj)));
        }

        /// <summary>The test results of one inspection {McheckInformationID}, each with its diagnostic test and the partner's grading test behind it.</summary>
        public object GetInspectionResultDetails(object obj)
        {
            // The LEFT JOINs keep results that have no diagnostic test or grading rule, with nulls
            // in those columns. The grading rule is looked up for the partner that ran the
            // inspection.
            return blCellDe_Common.ToBool(Db.QueryArray(@"SELECT r.McheckTestID, d.TestName, g.Test AS GradingTest, g.PercentageDeduction, r.TestResult
                FROM MCheckResult r JOIN McheckInformation i ON i.McheckInformationID = r.McheckInformationID LEFT JOIN DiagnosticTest d ON d.DiagnosticTestID = r.McheckTestID
                LEFT JOIN Grading g ON g.McheckTestID = r.McheckTestID AND g.EnterprisePartnerID = i.EnterprisePartnerID
                WHERE r.McheckInformationID = @McheckInformationID ORDER BY r.McheckTestID", new { McheckInformationID = (int?)Body(obj)["McheckInformationID"] }));
        }
    }
}
