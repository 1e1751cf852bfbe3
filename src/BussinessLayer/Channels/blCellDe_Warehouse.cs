using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CelleDe_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The warehouse's inspections: saving a device's grade and failed tests into the box of its grade, re-inspection, device status.</summary>
    public partial class blCellDe_Warehouse
    {
        /// <summary>
        /// Saves the inspection of a device {OrderDetailID, WarehouseID, UserName, McheckInformationID, Grade, Comments, FailedTestIDs; IMEI, SerialNumber,
        /// DeviceModelID when they differ from the quote}, valued at the partner's price of the grade less the failed tests, and puts it in the
        /// warehouse's box of its grade (made when there is none); a device already boxed needs a re-inspection first. Each inspection is kept in
        /// the order detail's inspection history (InspectionResult), which the self-service portal lists.
        /// </summary>
        public string SaveInspection(SelsaNor_ModelLayer.OrderDetails obj, HttpRequestHeaders headers)
        {
            var status = Db.QueryArray(@"SELECT d.OrderDetailID, d.IMEI, d.SerialNumber, d.DeviceModelID, o.EnterprisePartnerID, bd.BoxID FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID
                LEFT JOIN BoxDevice bd ON bd.OrderDetailID = d.OrderDetailID WHERE d.OrderDetailID = @OrderDetailID", new { obj.OrderDetailID });
            if (status.Count == 0) return blSelsaNor_Warehouse.BoxResult(obj.OrderDetailID, 50001, "Unknown order detail");
            if (string.IsNullOrWhiteSpace(obj.Grade)) return blSelsaNor_Warehouse.BoxResult(obj.OrderDetailID, 50003, "Grade is required");
            if (status[0]["BoxID"].Type != JTokenType.Null) return blSelsaNor_Warehouse.BoxResult(obj.OrderDetailID, 50004, "The device is already inspected and boxed; ask for a re-inspection first");
            JToken quoted = status[0];
            int model = obj.DeviceModelID != 0 ? obj.DeviceModelID : (int?)quoted["DeviceModelID"] ?? 0;
            string grade = obj.Grade.Trim().ToUpperInvariant();
            int cache = headers != null && headers.Contains("CacheManagerID") ? Convert.ToInt32(headers.GetValues("CacheManagerID").First()) : 0;
            var value = new blSelsaNor_Common((int?)quoted["EnterprisePartnerID"] ?? 0, cache).Quote(model, grade, obj.FailedTestIDs);
            var args = new
            {
                obj.OrderDetailID, obj.WarehouseID, obj.UserName, McheckInformationID = obj.McheckInformationID == 0 ? (int?)null : obj.McheckInformationID,
                InspectedIMEI = obj.IMEI ?? (string)quoted["IMEI"], InspectedSerialNumber = obj.SerialNumber ?? (string)quoted["SerialNumber"], InspectedDeviceModelID = model,
                InspectedValue = value.IsSuccess ? value.Price : (decimal?)null, Grade = grade, obj.Comments, FailedTestIDs = JsonConvert.SerializeObject(obj.FailedTestIDs ?? new List<int>()),
                EnterprisePartnerID = (int?)quoted["EnterprisePartnerID"] ?? 0
            };
            Db.Execute(@"INSERT INTO Inspection (OrderDetailID, WarehouseID, UserName, McheckInformationID, InspectedIMEI, InspectedSerialNumber, InspectedDeviceModelID, InspectedValue, Grade, Comments, FailedTestIDs)
                VALUES (@OrderDetailID, @WarehouseID, @UserName, @McheckInformationID, @InspectedIMEI, @InspectedSerialNumber, @InspectedDeviceModelID, @InspectedValue, @Grade, @Comments, @FailedTestIDs)
                ON CONFLICT (OrderDetailID) DO UPDATE SET WarehouseID = @WarehouseID, UserName = @UserName, McheckInformationID = @McheckInformationID, InspectedIMEI = @InspectedIMEI,
                InspectedSerialNumber = @InspectedSerialNumber, InspectedDeviceModelID = @InspectedDeviceModelID, InspectedValue = @InspectedValue, Grade = @Grade, Comments = @Comments,
                FailedTestIDs = @FailedTestIDs, InspectedDateUTC = CURRENT_TIMESTAMP;
                INSERT INTO Box (WarehouseID, Grade) SELECT @WarehouseID, @Grade WHERE NOT EXISTS (SELECT 1 FROM Box WHERE WarehouseID = @WarehouseID AND Grade = @Grade);
                UPDATE Box SET BoxName = 'W' || WarehouseID || '-' || Grade || '-' || BoxID WHERE BoxName IS NULL;
                INSERT INTO BoxDevice (OrderDetailID, BoxID) SELECT @OrderDetailID, BoxID FROM Box WHERE WarehouseID = @WarehouseID AND Grade = @Grade;
                UPDATE OrderDetail SET Status = 'Inspected', InspectedDate = CURRENT_TIMESTAMP WHERE OrderDetailID = @OrderDetailID;
                INSERT INTO InspectionResult (OrderDetailID, EnterprisePartnerID, Grade, Comments) VALUES (@OrderDetailID, @EnterprisePartnerID, @Grade, @Comments)", args);
            return blSelsaNor_Warehouse.BoxResult(obj.OrderDetailID, 0, "Inspection saved");
        }

        /// <summary>The Tortevio front end saves the same inspection.</summary>
        public string SaveInspection_Tortevio(SelsaNor_ModelLayer.OrderDetails obj, HttpRequestHeaders headers)
        {
            return SaveInspection(obj, headers);
        }

        /// <summary>Sends an inspected device {OrderDetailID} back to inspection: takes it out of its box and counts the re-inspection; its last inspection stays until the next is saved.</summary>
        public string WarehouseDeviceReInspection(object obj, HttpRequestHeaders headers)
        {
            int id = JObject.FromObject(obj).Value<int?>("OrderDetailID") ?? 0;
            var box = Db.QueryArray(@"SELECT b.BoxName FROM Inspection i LEFT JOIN BoxDevice bd ON bd.OrderDetailID = i.OrderDetailID LEFT JOIN Box b ON b.BoxID = bd.BoxID
                WHERE i.OrderDetailID = @id", new { id });
            if (box.Count == 0) return blSelsaNor_Warehouse.BoxResult(id, 50005, "The device has not been inspected");
            Db.Execute(@"DELETE FROM BoxDevice WHERE OrderDetailID = @id; UPDATE OrderDetail SET Status = 'Awaiting re-inspection' WHERE OrderDetailID = @id;
                UPDATE Inspection SET ReInspectedCount = ReInspectedCount + 1 WHERE OrderDetailID = @id", new { id });
            return blSelsaNor_Warehouse.BoxResult(id, 0, "Taken out of box " + box[0]["BoxName"] + " for re-inspection");
        }

        /// <summary>The devices of the business partner bp_id (an EnterprisePartnerID) with their customer's e-mail address, status, grade and box.</summary>
        public IEnumerable<DeviceStatusResponse> GetDevicesStatusList(object bp_id, string token)
        {
            return Db.Query<DeviceStatusResponse>(@"SELECT d.OrderID, d.OrderDetailID, o.EnterprisePartnerID, c.EmailAddress AS EmailId, d.IMEI, d.SerialNumber, IFNULL(m.SKUID, 0) AS SKUID,
                v.DeviceVendor, m.DeviceModelFullName AS DeviceModel, i.Grade AS PhoneGrade, b.BoxID, IFNULL(b.BoxName, '') AS BoxName, o.OrderStatus, d.Status AS OrderDetailStatus, d.CreatedDateUTC AS Date
                FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID LEFT JOIN Customer c ON c.CustomerID = o.CustomerID LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID LEFT JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID
                LEFT JOIN Inspection i ON i.OrderDetailID = d.OrderDetailID LEFT JOIN BoxDevice bd ON bd.OrderDetailID = d.OrderDetailID LEFT JOIN Box b ON b.BoxID = bd.BoxID
                WHERE o.EnterprisePartnerID = @bp_id ORDER BY d.OrderDetailID", new { bp_id = bp_id?.ToString() });
        }
    }
}
