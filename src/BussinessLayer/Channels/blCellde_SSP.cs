using System.Linq;
using CellDe_ModelLayer;
using CellDe_ModelLayer.ActionLog;
using CellDe_ModelLayer.Notification;
using CellDe_ModelLayer.PhoneWizard;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BussinessLayer.Channels
{
    /// <summary>The self-service portal: a customer's order details, their inspections, status history and return kits.</summary>
    public class blCellde_SSP
    {
        /// <summary>The order detail (OrderDetailID), or all of the order (OrderID), with its device and customer.</summary>
        public object GetOrderDetailByID(OrderHistoryModel obj)
        {
            return Db.QueryArray(@"SELECT d.OrderDetailID, d.OrderID, d.IMEI, d.SerialNumber, m.DeviceModelFullName, d.Price, d.Status, d.QuotedDate, d.InspectedDate,
                c.CustomerID, c.FirstName, c.LastName, c.EmailAddress, o.CreatedDateUTC AS OrderDate
                FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID JOIN Customer c ON c.CustomerID = o.CustomerID
                LEFT JOIN PhoneModel m ON m.DeviceModelID = d.DeviceModelID
                WHERE d.OrderDetailID = @OrderDetailID OR d.OrderID = @OrderID ORDER BY d.OrderDetailID", obj);
        }

        /// <summary>The inspections of an order detail {OrderDetailID}, oldest first.</summary>
        public object GetInspectionHistory(object obj)
        {
            var args = new { OrderDetailID = (string)JObject.FromObject(obj ?? new object())["OrderDetailID"] };
            return Db.QueryArray(@"SELECT InspectionResultID, OrderDetailID, Grade, Comments, InspectedDateUTC FROM InspectionResult
                WHERE OrderDetailID = @OrderDetailID ORDER BY InspectedDateUTC", args);
        }

        public string GetOrderDetailStatusHistory(OrderDetailStatusHistoryRequestModel obj)
        {
            return Db.QueryJson("SELECT OrderDetailID, Status, Remarks, StatusDateUTC FROM OrderDetailStatusHistory WHERE OrderDetailID = @OrderDetailID ORDER BY StatusDateUTC, OrderDetailStatusHistoryID", obj);
        }

        /// <summary>Keeps where the order detail's return kit goes (the last request wins) and notes it in its status history.</summary>
        public string UpdateReturnKitRequestInformation(ReturnKitInformation obj)
        {
            if (!Db.QueryArray("SELECT 1 FROM OrderDetail WHERE OrderDetailID = @OrderDetailID", obj).Any())
                return JsonConvert.SerializeObject(new ApiResponse { IsSuccess = false, Message = "Order detail not found" });
            if (string.IsNullOrWhiteSpace(obj.Address1) || string.IsNullOrWhiteSpace(obj.PostCode))
                return JsonConvert.SerializeObject(new ApiResponse { IsSuccess = false, Message = "Address1 and PostCode are required" });
            Db.Execute(@"INSERT OR REPLACE INTO ReturnKitRequest (OrderDetailID, Address1, Address2, City, StateCode, PostCode)
                VALUES (@OrderDetailID, @Address1, @Address2, @City, @StateCode, @PostCode)", obj);
            Db.Execute("INSERT INTO OrderDetailStatusHistory (OrderDetailID, Status, Remarks) VALUES (@OrderDetailID, 'Return kit requested', 'To ' || @Address1 || ', ' || @PostCode)", obj);
            return JsonConvert.SerializeObject(new ApiResponse { IsSuccess = true, Message = "Return kit request saved", Data = obj });
        }
    }

    /// <summary>The pictures of failed tests that the warehouse took of an order detail (gateway/SaveTestFailedImageDetail), a page at a time.</summary>
    public class blCellde_GetfaultImages
    {
        public FaultedImagesResult GetFaultedImages(FaultedImageRequestModel obj)
        {
            var args = new { obj.OrderDetailID, Skip = (obj.PageNumber - 1) * obj.PageSize, obj.PageSize };
            return new FaultedImagesResult
            {
                Results = Db.QueryArray("SELECT TestFailedImageID, OrderDetailID, TestID, ImageName, ImageURL, CreatedDateUTC FROM TestFailedImage WHERE OrderDetailID = @OrderDetailID ORDER BY TestFailedImageID LIMIT @PageSize OFFSET @Skip", args),
                TotalCount = Db.QueryArray("SELECT TestFailedImageID FROM TestFailedImage WHERE OrderDetailID = @OrderDetailID", args).Count
            };
        }
    }
}
