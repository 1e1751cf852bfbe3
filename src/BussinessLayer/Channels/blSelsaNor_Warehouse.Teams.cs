/*
 * Keeps a warehouse's teams, its users and their roles in the database, and answers each request
 * through Warehouse_xAnswer. GetAllTeams and GetUsersBySupplier build on the shared TeamUserQuery
 * select by appending their own joins and filters. A user belongs to at most one team:
 * AddUpdateTeams refuses users already in another team, and ResetTeam or deleting a user removes
 * the membership rows that free them. AddUpdateUsers writes a WarehouseUser row and its
 * WarehouseUserRole row, and it treats 0 or null fields as "not given".
 */
using System.Collections.Generic;
using System.Linq;
using CryptoLib;
using Newtonsoft.Json;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>
    /// Warehouse_x teams and users: the warehouse's teams and their members, its users (passwords encrypted with CryptoLib).
    /// Each method answers the JSON text of a Warehouse_xResponseMessage.
    /// </summary>
    public partial class blSelsaNor_Warehouse
    {
        /// <summary>
        /// The select has no WHERE and ends in a space, so callers append a JOIN or WHERE directly.
        /// The LEFT JOINs keep users that have no role row; such a user reads UserRoleID 0,
        /// SubscriberProductID 0 and UserRole null.
        /// </summary>
        private const string TeamUserQuery = @"SELECT u.WarehouseUserID AS UserID, u.UserName, u.EmailAddress, u.WarehouseID, w.Warehouse, w.EnterpriseID,
            COALESCE(ur.UserRoleID, 0) AS UserRoleID, r.Role AS UserRole, COALESCE(ur.SubscriberProductID, 0) AS SubscriberProductID, u.IsActive
            FROM WarehouseUser u JOIN Warehouse w ON w.WarehouseID = u.WarehouseID LEFT JOIN WarehouseUserRole ur ON ur.WarehouseUserID = u.WarehouseUserID
            LEFT JOIN Roles r ON r.RoleID = ur.UserRoleID ";

        /// <summary>The teams of the user's warehouse {WarehouseID}, each with its members.</summary>
        public string GetAllTeams(Warehouse_UserModel user)
        {
            // Only the request's WarehouseID is used, so a request with WarehouseID 0 normally
            // finds no teams.
            var teams = Db.Query<TeamModel>("SELECT TeamID, TeamName, WarehouseID FROM WarehouseX_Team WHERE WarehouseID = @WarehouseID ORDER BY TeamID", new { user.WarehouseID });
            foreach (var team in teams)
            {
                // One member query runs per team; the extra JOIN narrows the shared select to the
                // members of that team.
                team.Members = Db.Query<WarehouseUserModel>(TeamUserQuery + "JOIN WarehouseX_TeamMember m ON m.UserID = u.WarehouseUserID WHERE m.TeamID = @TeamID ORDER BY u.WarehouseUserID", new { team.TeamID });
                // UserIDs is filled from the members, so a team read here has the same shape that
                // AddUpdateTeams takes.
                team.UserIDs = team.Members.Select(m => m.UserID).ToList();
            }
            // An empty result is answered as IsSuccess false with "0 teams", which means nothing
            // was found rather than an error.
            return Warehouse_xAnswer(teams.Count > 0, teams.Count + " teams", teams);
        }

        /// <summary>
        /// Adds the team {TeamName, WarehouseID, UserIDs} (TeamID 0) or renames it and replaces its members. A member must be an
        /// active user of the team's warehouse and in no other team; the name is unique in the warehouse.
        /// </summary>
        public string AddUpdateTeams(TeamModel obj)
        {
            // The null-conditional also rejects a null request, so obj is non-null from here on.
            if (string.IsNullOrWhiteSpace(obj?.TeamName)) return Warehouse_xAnswer(false, "TeamName is required");
            // A new team stands in for itself, so its WarehouseID comes from the request. An
            // existing team is reloaded instead, so the checks below use its stored WarehouseID
            // and the request cannot move it to another warehouse.
            var team = obj.TeamID == 0 ? obj : Db.Query<TeamModel>("SELECT TeamID, TeamName, WarehouseID FROM WarehouseX_Team WHERE TeamID = @TeamID", obj).FirstOrDefault();
            if (team == null) return Warehouse_xAnswer(false, "No team " + obj.TeamID);
            // A null list empties the team on update. Distinct keeps a repeated id from being
            // inserted twice.
            var ids = (obj.UserIDs ?? new List<int>()).Distinct().ToList();
            // A user is accepted only if it is in the team's warehouse, active, and in no team
            // other than this one. For a new team TeamID is 0, so any existing membership refuses
            // the user. For example, updating team 9 with ids [3, 5] while user 5 is in team 7
            // gives refused [5].
            var refused = ids.Where(id => Db.QueryArray(@"SELECT 1 FROM WarehouseUser u WHERE u.WarehouseUserID = @UserID AND u.WarehouseID = @WarehouseID AND u.IsActive = 1
                AND NOT EXISTS (SELECT 1 FROM WarehouseX_TeamMember m WHERE m.UserID = u.WarehouseUserID AND m.TeamID <> @TeamID)", new { UserID = id, team.WarehouseID, obj.TeamID }).Count == 0).ToList();
            // Nothing is written when any id is refused, and the refused ids come back as Data.
            if (refused.Count > 0) return Warehouse_xAnswer(false, "Users not free to join the team: " + string.Join(", ", refused), refused);
            // Excluding the team's own row lets an update keep its current name.
            if (Db.QueryArray("SELECT 1 FROM WarehouseX_Team WHERE WarehouseID = @WarehouseID AND TeamName = @TeamName AND TeamID <> @TeamID", new { team.WarehouseID, obj.TeamName, obj.TeamID }).Count > 0)
                return Warehouse_xAnswer(false, "The warehouse already has a team " + obj.TeamName);
            long teamID = obj.TeamID;
            if (teamID == 0)
                teamID = Db.Insert("INSERT INTO WarehouseX_Team (WarehouseID, TeamName) VALUES (@WarehouseID, @TeamName)", new { obj.WarehouseID, obj.TeamName });
            else
                Db.Execute("UPDATE WarehouseX_Team SET TeamName = @TeamName WHERE TeamID = @TeamID", obj);
            // Members are replaced wholesale: every old row is deleted, then each requested id is
            // inserted.
            Db.Execute("DELETE FROM WarehouseX_TeamMember WHERE TeamID = @TeamID", new { TeamID = teamID });
            foreach (int id in ids)
                Db.Execute("INSERT INTO WarehouseX_TeamMember (TeamID, UserID) VALUES (@TeamID, @UserID)", new { TeamID = teamID, UserID = id });
            // The message is chosen by the request's TeamID, which is 0 for a new team, while Data
            // carries the id that was inserted or updated.
            return Warehouse_xAnswer(true, obj.TeamID == 0 ? "Team added" : "Team updated", new { TeamID = teamID, UserIDs = ids });
        }

        /// <summary>Empties the team {TeamID}: its members are free to join another team.</summary>
        public string ResetTeam(TeamModel obj)
        {
            // This check is needed because a delete count of 0 alone cannot tell an unknown team
            // from an empty one.
            if (Db.QueryArray("SELECT 1 FROM WarehouseX_Team WHERE TeamID = @TeamID", new { obj.TeamID }).Count == 0) return Warehouse_xAnswer(false, "No team " + obj.TeamID);
            int freed = Db.Execute("DELETE FROM WarehouseX_TeamMember WHERE TeamID = @TeamID", new { obj.TeamID });
            return Warehouse_xAnswer(true, "Team reset, " + freed + " members freed");
        }

        /// <summary>The users of the supplier's (enterprise's) warehouses {EnterpriseID}, of one warehouse when WarehouseID is not 0, deleted ones too.</summary>
        public string GetUsersBySupplier(WarehouseUserModel obj)
        {
            // WarehouseID 0 selects every warehouse of the enterprise. There is no IsActive
            // filter, so deleted users are listed with IsActive false.
            var users = Db.Query<WarehouseUserModel>(TeamUserQuery + "WHERE w.EnterpriseID = @EnterpriseID AND (@WarehouseID = 0 OR u.WarehouseID = @WarehouseID) ORDER BY u.WarehouseUserID",
                new { obj.EnterpriseID, obj.WarehouseID });
            return Warehouse_xAnswer(users.Count > 0, users.Count + " users", new CommonRoleEUserModel { users = users });
        }

        /// <summary>
        /// Adds the user {UserName, Password, EmailAddress, WarehouseID, UserRoleID, SubscriberProductID} (UserID 0) or updates the
        /// fields given; the user name is unique and the password is stored encrypted.
        /// </summary>
        public string AddUpdateUsers(Warehouse_UserModel obj)
        {
            // UserID 0 means a new user; any other id must already exist.
            if (obj.UserID != 0 && Db.QueryArray("SELECT 1 FROM WarehouseUser WHERE WarehouseUserID = @UserID", new { obj.UserID }).Count == 0) return Warehouse_xAnswer(false, "No user " + obj.UserID);
            // A null UserName skips the check, and on update the stored name is then kept. The
            // user's own row is excluded so it can keep its name.
            if (obj.UserName != null && Db.QueryArray("SELECT 1 FROM WarehouseUser WHERE UserName = @UserName AND WarehouseUserID <> @UserID", new { obj.UserName, obj.UserID }).Count > 0)
                return Warehouse_xAnswer(false, "User name already taken");
            // Role and warehouse are checked only when given, since 0 means "not given".
            if (obj.UserRoleID != 0 && Db.QueryArray("SELECT 1 FROM Roles WHERE RoleID = @UserRoleID", new { obj.UserRoleID }).Count == 0) return Warehouse_xAnswer(false, "No role " + obj.UserRoleID);
            if (obj.WarehouseID != 0 && Db.QueryArray("SELECT 1 FROM Warehouse WHERE WarehouseID = @WarehouseID", new { obj.WarehouseID }).Count == 0) return Warehouse_xAnswer(false, "No warehouse " + obj.WarehouseID);
            // Zeros and an empty password become null so that the COALESCE calls in the UPDATE
            // keep the stored values. A password that is given is stored encrypted.
            var args = new
            {
                obj.UserID, obj.UserName, obj.EmailAddress, Password = string.IsNullOrEmpty(obj.Password) ? null : Crypto.EncryptString(obj.Password),
                WarehouseID = obj.WarehouseID == 0 ? (int?)null : obj.WarehouseID, UserRoleID = obj.UserRoleID == 0 ? (int?)null : obj.UserRoleID,
                SubscriberProductID = obj.SubscriberProductID == 0 ? (int?)null : obj.SubscriberProductID
            };
            if (obj.UserID == 0)
            {
                // These checks run after the 0-to-null mapping, so a zero WarehouseID or
                // UserRoleID counts as missing.
                if (string.IsNullOrWhiteSpace(obj.UserName) || args.Password == null || args.WarehouseID == null || args.UserRoleID == null)
                    return Warehouse_xAnswer(false, "UserName, Password, WarehouseID and UserRoleID are required");
                long id = Db.Insert("INSERT INTO WarehouseUser (WarehouseID, UserName, Password, EmailAddress) VALUES (@WarehouseID, @UserName, @Password, @EmailAddress)", args);
                // A missing SubscriberProductID defaults to 1.
                Db.Execute("INSERT INTO WarehouseUserRole (WarehouseUserID, UserRoleID, SubscriberProductID) VALUES (@UserID, @UserRoleID, COALESCE(@SubscriberProductID, 1))",
                    new { UserID = id, args.UserRoleID, args.SubscriberProductID });
                return Warehouse_xAnswer(true, "User added", new { UserID = id });
            }
            // Each null argument keeps its column, so an update cannot clear a field, such as the
            // email, to null.
            Db.Execute(@"UPDATE WarehouseUser SET UserName = COALESCE(@UserName, UserName), Password = COALESCE(@Password, Password), EmailAddress = COALESCE(@EmailAddress, EmailAddress),
                WarehouseID = COALESCE(@WarehouseID, WarehouseID) WHERE WarehouseUserID = @UserID", args);
            // When the user has no role row, the update touches 0 rows and a row is inserted, but
            // only if a role was given. For example, user 8 with UserRoleID 2 gets the row (8, 2,
            // 1).
            if (Db.Execute("UPDATE WarehouseUserRole SET UserRoleID = COALESCE(@UserRoleID, UserRoleID), SubscriberProductID = COALESCE(@SubscriberProductID, SubscriberProductID) WHERE WarehouseUserID = @UserID", args) == 0 && args.UserRoleID != null)
                Db.Execute("INSERT INTO WarehouseUserRole (WarehouseUserID, UserRoleID, SubscriberProductID) VALUES (@UserID, @UserRoleID, COALESCE(@SubscriberProductID, 1))", args);
            return Warehouse_xAnswer(true, "User updated", new { obj.UserID });
        }

        /// <summary>Deletes the user {UserID} (IsDelete: inactive, out of its team) or resets a deleted one to active.</summary>
        public string DeleteResetUsers(Warehouse_RequestModel obj)
        {
            // IsActive is the opposite of IsDelete. When 0 rows are affected, the user id is
            // unknown.
            if (Db.Execute("UPDATE WarehouseUser SET IsActive = @IsActive WHERE WarehouseUserID = @UserID", new { obj.UserID, IsActive = !obj.IsDelete }) == 0) return Warehouse_xAnswer(false, "No user " + obj.UserID);
            // Only a delete drops the membership; a reset leaves the user without a team.
            if (obj.IsDelete) Db.Execute("DELETE FROM WarehouseX_TeamMember WHERE UserID = @UserID", new { obj.UserID });
            return Warehouse_xAnswer(true, obj.IsDelete ? "User deleted" : "User reset");
        }
    }
}
