using System.Collections.Generic;
using System.Linq;
using CryptoLib;
using Newtonsoft.Json;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>
    /// Warehouse_x teams and users: the warehouse's teams and their members, its users (passwords encrypted with CryptoLib)
    /// and the faulty images of a device. Each method answers the JSON text of a Warehouse_xResponseMessage.
    /// </summary>
    public partial class blSelsaNor_Warehouse
    {
        private static string Envelope(bool IsSuccess, string Message, object Data = null)
        {
            return JsonConvert.SerializeObject(new Warehouse_xResponseMessage { IsSuccess = IsSuccess, Message = Message, Data = Data });
        }

        private const string WarehouseUserQuery = @"SELECT u.UserID, u.UserName, u.FirstName, u.LastName, u.EmailAddress, u.WarehouseID, w.Warehouse, w.EnterpriseID,
            u.UserRoleID, r.Role AS UserRole, u.SubscriberProductID, u.IsActive FROM WarehouseUser u JOIN Warehouse w ON w.WarehouseID = u.WarehouseID
            JOIN Roles r ON r.RoleID = u.UserRoleID ";

        /// <summary>
        /// The active users whom the user {UserID, WarehouseID} sees: all the warehouse's users for its admin, else the user alone;
        /// only those of the role UserRoleID and of the subscriber product when they are not 0.
        /// </summary>
        internal static List<WarehouseUserModel> UsersSeenBy(Warehouse_UserModel obj)
        {
            return Db.Query<WarehouseUserModel>(WarehouseUserQuery + @"WHERE u.WarehouseID = @WarehouseID AND u.IsActive = 1
                AND (u.UserID = @UserID OR EXISTS (SELECT 1 FROM WarehouseUser a JOIN Roles ar ON ar.RoleID = a.UserRoleID
                    WHERE a.UserID = @UserID AND a.WarehouseID = @WarehouseID AND a.IsActive = 1 AND ar.Role = 'Admin'))
                AND (@UserRoleID = 0 OR u.UserRoleID = @UserRoleID) AND (@SubscriberProductID = 0 OR u.SubscriberProductID = @SubscriberProductID)
                ORDER BY u.UserID", new { obj.UserID, obj.WarehouseID, obj.UserRoleID, obj.SubscriberProductID });
        }

        /// <summary>The teams of the user's warehouse {WarehouseID}, each with its members.</summary>
        public string GetAllTeams(Warehouse_UserModel user)
        {
            var teams = Db.Query<TeamModel>("SELECT TeamID, TeamName, WarehouseID FROM WarehouseX_Team WHERE WarehouseID = @WarehouseID ORDER BY TeamID", new { user.WarehouseID });
            foreach (var team in teams)
            {
                team.Members = Db.Query<WarehouseUserModel>(WarehouseUserQuery + "JOIN WarehouseX_TeamMember m ON m.UserID = u.UserID WHERE m.TeamID = @TeamID ORDER BY u.UserID", new { team.TeamID });
                team.UserIDs = team.Members.Select(m => m.UserID).ToList();
            }
            return Envelope(teams.Count > 0, teams.Count + " teams", teams);
        }

        /// <summary>
        /// Adds the team {TeamName, WarehouseID, UserIDs} (TeamID 0) or renames it and replaces its members. A member must be an
        /// active user of the team's warehouse and in no other team; the name is unique in the warehouse.
        /// </summary>
        public string AddUpdateTeams(TeamModel obj)
        {
            if (string.IsNullOrWhiteSpace(obj?.TeamName)) return Envelope(false, "TeamName is required");
            var team = obj.TeamID == 0 ? obj : Db.Query<TeamModel>("SELECT TeamID, TeamName, WarehouseID FROM WarehouseX_Team WHERE TeamID = @TeamID", obj).FirstOrDefault();
            if (team == null) return Envelope(false, "No team " + obj.TeamID);
            var ids = (obj.UserIDs ?? new List<int>()).Distinct().ToList();
            var refused = ids.Where(id => Db.QueryArray(@"SELECT 1 FROM WarehouseUser u WHERE u.UserID = @UserID AND u.WarehouseID = @WarehouseID AND u.IsActive = 1
                AND NOT EXISTS (SELECT 1 FROM WarehouseX_TeamMember m WHERE m.UserID = u.UserID AND m.TeamID <> @TeamID)", new { UserID = id, team.WarehouseID, obj.TeamID }).Count == 0).ToList();
            if (refused.Count > 0) return Envelope(false, "Users not free to join the team: " + string.Join(", ", refused), refused);
            if (Db.QueryArray("SELECT 1 FROM WarehouseX_Team WHERE WarehouseID = @WarehouseID AND TeamName = @TeamName AND TeamID <> @TeamID", new { team.WarehouseID, obj.TeamName, obj.TeamID }).Count > 0)
                return Envelope(false, "The warehouse already has a team " + obj.TeamName);
            long teamID = obj.TeamID;
            if (teamID == 0)
                teamID = Db.Insert("INSERT INTO WarehouseX_Team (WarehouseID, TeamName) VALUES (@WarehouseID, @TeamName)", new { obj.WarehouseID, obj.TeamName });
            else
                Db.Execute("UPDATE WarehouseX_Team SET TeamName = @TeamName WHERE TeamID = @TeamID", obj);
            Db.Execute("DELETE FROM WarehouseX_TeamMember WHERE TeamID = @TeamID", new { TeamID = teamID });
            foreach (int id in ids)
                Db.Execute("INSERT INTO WarehouseX_TeamMember (TeamID, UserID) VALUES (@TeamID, @UserID)", new { TeamID = teamID, UserID = id });
            return Envelope(true, obj.TeamID == 0 ? "Team added" : "Team updated", new { TeamID = teamID, UserIDs = ids });
        }

        /// <summary>Empties the team {TeamID}: its members are free to join another team.</summary>
        public string ResetTeam(TeamModel obj)
        {
            if (Db.QueryArray("SELECT 1 FROM WarehouseX_Team WHERE TeamID = @TeamID", new { obj.TeamID }).Count == 0) return Envelope(false, "No team " + obj.TeamID);
            int freed = Db.Execute("DELETE FROM WarehouseX_TeamMember WHERE TeamID = @TeamID", new { obj.TeamID });
            return Envelope(true, "Team reset, " + freed + " members freed");
        }

        /// <summary>The users whom the user {UserID, WarehouseID, UserRoleID (all when 0), SubscriberProductID (all when 0)} sees, as {users}.</summary>
        public string GetAllUsers(Warehouse_UserModel obj)
        {
            var users = UsersSeenBy(obj);
            return Envelope(users.Count > 0, users.Count + " users", new CommonRoleEUserModel { users = users });
        }

        /// <summary>The users of the supplier's (enterprise's) warehouses {EnterpriseID}, of one warehouse when WarehouseID is not 0, deleted ones too.</summary>
        public string GetUsersBySupplier(WarehouseUserModel obj)
        {
            var users = Db.Query<WarehouseUserModel>(WarehouseUserQuery + "WHERE w.EnterpriseID = @EnterpriseID AND (@WarehouseID = 0 OR u.WarehouseID = @WarehouseID) ORDER BY u.UserID",
                new { obj.EnterpriseID, obj.WarehouseID });
            return Envelope(users.Count > 0, users.Count + " users", new CommonRoleEUserModel { users = users });
        }

        /// <summary>
        /// Adds the user {UserName, Password, WarehouseID, UserRoleID, SubscriberProductID, names, mail} (UserID 0) or updates the
        /// fields given; the user name is unique and the password is stored encrypted.
        /// </summary>
        public string AddUpdateUsers(Warehouse_UserModel obj)
        {
            if (obj.UserID != 0 && Db.QueryArray("SELECT 1 FROM WarehouseUser WHERE UserID = @UserID", new { obj.UserID }).Count == 0) return Envelope(false, "No user " + obj.UserID);
            if (obj.UserName != null && Db.QueryArray("SELECT 1 FROM WarehouseUser WHERE UserName = @UserName AND UserID <> @UserID", new { obj.UserName, obj.UserID }).Count > 0)
                return Envelope(false, "User name already taken");
            if (obj.UserRoleID != 0 && Db.QueryArray("SELECT 1 FROM Roles WHERE RoleID = @UserRoleID", new { obj.UserRoleID }).Count == 0) return Envelope(false, "No role " + obj.UserRoleID);
            if (obj.WarehouseID != 0 && Db.QueryArray("SELECT 1 FROM Warehouse WHERE WarehouseID = @WarehouseID", new { obj.WarehouseID }).Count == 0) return Envelope(false, "No warehouse " + obj.WarehouseID);
            var args = new
            {
                obj.UserID, obj.UserName, obj.FirstName, obj.LastName, obj.EmailAddress, Password = string.IsNullOrEmpty(obj.Password) ? null : Crypto.EncryptString(obj.Password),
                WarehouseID = obj.WarehouseID == 0 ? (int?)null : obj.WarehouseID, UserRoleID = obj.UserRoleID == 0 ? (int?)null : obj.UserRoleID,
                SubscriberProductID = obj.SubscriberProductID == 0 ? (int?)null : obj.SubscriberProductID
            };
            if (obj.UserID == 0)
            {
                if (string.IsNullOrWhiteSpace(obj.UserName) || args.Password == null || args.WarehouseID == null || args.UserRoleID == null)
                    return Envelope(false, "UserName, Password, WarehouseID and UserRoleID are required");
                long id = Db.Insert(@"INSERT INTO WarehouseUser (WarehouseID, UserRoleID, SubscriberProductID, UserName, Password, FirstName, LastName, EmailAddress)
                    VALUES (@WarehouseID, @UserRoleID, COALESCE(@SubscriberProductID, 1), @UserName, @Password, @FirstName, @LastName, @EmailAddress)", args);
                return Envelope(true, "User added", new { UserID = id });
            }
            Db.Execute(@"UPDATE WarehouseUser SET UserName = COALESCE(@UserName, UserName), Password = COALESCE(@Password, Password), FirstName = COALESCE(@FirstName, FirstName),
                LastName = COALESCE(@LastName, LastName), EmailAddress = COALESCE(@EmailAddress, EmailAddress), WarehouseID = COALESCE(@WarehouseID, WarehouseID),
                UserRoleID = COALESCE(@UserRoleID, UserRoleID), SubscriberProductID = COALESCE(@SubscriberProductID, SubscriberProductID) WHERE UserID = @UserID", args);
            return Envelope(true, "User updated", new { obj.UserID });
        }

        /// <summary>Deletes the user {UserID} (IsDelete: inactive, out of its team) or resets a deleted one to active.</summary>
        public string DeleteResetUsers(Warehouse_RequestModel obj)
        {
            if (Db.Execute("UPDATE WarehouseUser SET IsActive = @IsActive WHERE UserID = @UserID", new { obj.UserID, IsActive = !obj.IsDelete }) == 0) return Envelope(false, "No user " + obj.UserID);
            if (obj.IsDelete) Db.Execute("DELETE FROM WarehouseX_TeamMember WHERE UserID = @UserID", new { obj.UserID });
            return Envelope(true, obj.IsDelete ? "User deleted" : "User reset");
        }

        /// <summary>The images of the failed tests of the device {DeviceID}.</summary>
        public string GetFaultyImages(int DeviceID)
        {
            var images = blSelsaNor_Warehouse_x.FaultyImages(DeviceID);
            return Envelope(images.Count > 0, images.Count + " faulty images", images);
        }
    }
}
