using System.Linq;
using CryptoLib;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The Warehouse_x Lite app's login of a warehouse user and the diagnostic tests of the user's subscriber product.</summary>
    public class blSelsaNor_Warehouse_x_Lite
    {
        /// <summary>Signs the active warehouse user {UserName, Password} in; the stored password is encrypted with CryptoLib.</summary>
        public string Warehouse_x_Lite_Login(object obj)
        {
            var body = JObject.FromObject(obj);
            var row = Db.QueryArray("SELECT WarehouseUserID AS UserID, WarehouseID, Password FROM WarehouseUser WHERE UserName = @UserName AND IsActive = 1", new { UserName = (string)body["UserName"] }).FirstOrDefault();
            if (row == null || row["Password"].Type == JTokenType.Null || Crypto.DecryptString((string)row["Password"]) != (string)body["Password"])
                return JsonConvert.SerializeObject(new Warehouse_x_Lite_LoginResponseModel { Message = "Invalid user name or password" });
            var user = blSelsaNor_Warehouse_x.UsersOf(new Warehouse_UserModel { UserID = (int)row["UserID"], WarehouseID = (int)row["WarehouseID"] }).First(u => u.UserID == (int)row["UserID"]);
            return JsonConvert.SerializeObject(new Warehouse_x_Lite_LoginResponseModel { IsSuccess = true, Message = "Login successful", user = user });
        }

        /// <summary>The diagnostic tests of the subscriber product, in a response message (Data null when it has none).</summary>
        public string Warehouse_x_Lite_GetDiagnosticTests(int SubscriberProductID)
        {
            var tests = Db.Query<DiagnosticTestModel>("SELECT DiagnosticTestID, TestName FROM DiagnosticTest WHERE SubscriberProductID = @SubscriberProductID ORDER BY DiagnosticTestID", new { SubscriberProductID });
            return JsonConvert.SerializeObject(new Warehouse_xResponseMessage
            {
                IsSuccess = tests.Count > 0, Message = tests.Count > 0 ? tests.Count + " diagnostic tests" : "No diagnostic tests for the subscriber product",
                Data = tests.Count > 0 ? new Warehouse_x_Lite_DiagnosticTestsResponseModel { SubscriberProductID = SubscriberProductID, Tests = tests } : null
            });
        }
    }
}
