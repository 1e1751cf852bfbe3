using System.Linq;
using CellDe_ModelLayer;
using Newtonsoft.Json;

namespace BussinessLayer.Channels
{
    /// <summary>The CellDe warehouse business methods; the dashboard's user lookup stands here.</summary>
    public partial class blCellDe_Warehouse
    {
        /// <summary>The users whom the user {UserID, WarehouseID, UserRoleID, SubscriberProductID} sees, as {Warehouse_UserList}.</summary>
        public string GetAllUsersByUserID(Warehouse_UserModel obj)
        {
            var users = blSelsaNor_Warehouse_x.UsersOf(obj).Select(u => JsonConvert.DeserializeObject<Warehouse_UserModel>(JsonConvert.SerializeObject(u))).ToList();
            return JsonConvert.SerializeObject(new Warehouse_xResponseMessage
            {
                IsSuccess = users.Count > 0, Message = users.Count + " users", Data = users.Count > 0 ? new Warehouse_xGetUserResponseModel { Warehouse_UserList = users } : null
            });
        }
    }
}
