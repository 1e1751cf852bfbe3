using System.Collections.Generic;
using Newtonsoft.Json;
using SelsaNor_ModelLayer;

// A copy of the Warehouse_x pieces (issue 12) that main holds and the teams and users of issue 15 use, with main's names and
// signatures: delete this file when merging with main.
namespace SelsaNor_ModelLayer
{
    public class WarehouseUserModel
    {
        public int UserID { get; set; }
        public string UserName { get; set; }
        public string EmailAddress { get; set; }
        public int WarehouseID { get; set; }
        public string Warehouse { get; set; }
        public int EnterpriseID { get; set; }
        public int UserRoleID { get; set; }
        public string UserRole { get; set; }
        public int SubscriberProductID { get; set; }
        public bool IsActive { get; set; }
    }

    public class CommonRoleEUserModel
    {
        public List<WarehouseUserModel> users { get; set; }
    }

    public class DiagnosticTestModel
    {
        public int DiagnosticTestID { get; set; }
        public string TestName { get; set; }
    }
}

namespace BussinessLayer.Channels
{
    public partial class blSelsaNor_Warehouse_x
    {
        private const string UserQuery = @"SELECT u.WarehouseUserID AS UserID, u.UserName, u.EmailAddress, u.WarehouseID, w.Warehouse, w.EnterpriseID,
            COALESCE(ur.UserRoleID, 0) AS UserRoleID, r.Role AS UserRole, COALESCE(ur.SubscriberProductID, 0) AS SubscriberProductID, u.IsActive
            FROM WarehouseUser u JOIN Warehouse w ON w.WarehouseID = u.WarehouseID LEFT JOIN WarehouseUserRole ur ON ur.WarehouseUserID = u.WarehouseUserID
            LEFT JOIN Roles r ON r.RoleID = ur.UserRoleID ";

        public static List<WarehouseUserModel> UsersOf(Warehouse_UserModel obj)
        {
            return Db.Query<WarehouseUserModel>(UserQuery + @"WHERE u.WarehouseID = @WarehouseID AND u.IsActive = 1
                AND (u.WarehouseUserID = @UserID OR EXISTS (SELECT 1 FROM WarehouseUser a JOIN WarehouseUserRole ar ON ar.WarehouseUserID = a.WarehouseUserID
                    JOIN Roles rr ON rr.RoleID = ar.UserRoleID WHERE a.WarehouseUserID = @UserID AND a.WarehouseID = @WarehouseID AND rr.Role = 'Admin'))
                AND (@UserRoleID = 0 OR ur.UserRoleID = @UserRoleID) AND (@SubscriberProductID = 0 OR ur.SubscriberProductID = @SubscriberProductID)
                ORDER BY u.WarehouseUserID", new { obj.UserID, obj.WarehouseID, obj.UserRoleID, obj.SubscriberProductID });
        }
    }

    public partial class blSelsaNor_Warehouse
    {
        private static string Warehouse_xAnswer(bool IsSuccess, string Message, object Data = null)
        {
            return JsonConvert.SerializeObject(new Warehouse_xResponseMessage { IsSuccess = IsSuccess, Message = Message, Data = Data });
        }

        public string GetAllUsers(Warehouse_UserModel obj)
        {
            var users = blSelsaNor_Warehouse_x.UsersOf(obj);
            return Warehouse_xAnswer(users.Count > 0, users.Count + " users", new CommonRoleEUserModel { users = users });
        }

        public string GetFaultyImages(int id)
        {
            var images = Db.QueryArray("SELECT FaultyImageID, DeviceID, DiagnosticTestID, Image, CreatedDateUTC FROM Warehouse_xFaultyImage WHERE DeviceID = @DeviceID AND IsActive = 1 ORDER BY FaultyImageID", new { DeviceID = id });
            return Warehouse_xAnswer(images.Count > 0, images.Count + " images", images);
        }
    }
}
