/*
 * Each gateway method hands the request to blSelsaNor_Warehouse_x and returns JSON text. Most
 * results are wrapped by one of the two Warehouse_xAnswer overloads: one builds the message from
 * explicit fields, the other parses a lookup's JSON to decide whether anything was found. The
 * device-saving and order-detail methods serialize the lookup's result as it is, without the
 * wrapper. UpdateCustomIMEI and UpdateDevicesColor check their input before calling UpdateDevice.
 */
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>
    /// The gateway's Warehouse_x methods: they take the JSON text (or model) of a request and answer the JSON text of a
    /// Warehouse_xResponseMessage, in process, over the lookups of blSelsaNor_Warehouse_x.
    /// </summary>
    public partial class blSelsaNor_Warehouse
    {
        /// <summary>
        /// The Teams methods use this overload too; blSelsaNor_Warehouse_x.Answer builds the
        /// response object that is serialized here.
        /// </summary>
        private static string Warehouse_xAnswer(bool IsSuccess, string Message, object Data = null)
        {
            return JsonConvert.SerializeObject(blSelsaNor_Warehouse_x.Answer(IsSuccess, Message, Data));
        }

        /// <summary>Wraps a lookup's JSON answer: found when it is not null and, where it says, successful.</summary>
        private static string Warehouse_xAnswer(string json, string notFound)
        {
            // The lookup must return valid JSON, and the text "null" parses to a Null token.
            var data = JToken.Parse(json);
            // For example, null is not found, an array is found, an object without IsSuccess is
            // found, and {"IsSuccess":false} is not found.
            bool found = data.Type != JTokenType.Null && (data.Type != JTokenType.Object || (bool?)data["IsSuccess"] != false);
            string message = data.Type == JTokenType.Object ? (string)data["Message"] : null;
            // The whole parsed answer becomes Data, and a Null token gives no Data.
            return Warehouse_xAnswer(found, message ?? (found ? "Success" : notFound), data.Type == JTokenType.Null ? null : data);
        }

        public string getOrderDetailsFromIMEIOrOrderDetailID(string json)
        {
            // The result is serialized directly, so the caller gets the lookup's own shape rather
            // than a Warehouse_xResponseMessage.
            return JsonConvert.SerializeObject(new blSelsaNor_Warehouse_x().getOrderDetailsFromIMEIOrOrderDetailID(JsonConvert.DeserializeObject<CommonBulkOrderDetailModel>(json)));
        }

        public string getOrderDetailStatus(string json)
        {
            return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().getOrderDetailStatusWarehouse_X(json), "Order detail not found");
        }

        public string CheckUserFromWhichEnterprise(string json)
        {
            return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().CheckUserFromWhichEnterprise(json), "User not found");
        }

        public string GetQuoteInspectPrice(string json)
        {
            // The quote's own IsSuccess and Message are reused, and the whole quote is returned as
            // Data.
            var quote = blSelsaNor_Warehouse_x.QuoteInspectedDevice(blSelsaNor_Warehouse_x.Body(json));
            return Warehouse_xAnswer(quote.IsSuccess, quote.Message, quote);
        }

        public string getPhoneVendorDetail(string json)
        {
            var vendor = blSelsaNor_Warehouse_x.Vendor(blSelsaNor_Warehouse_x.Body(json));
            return Warehouse_xAnswer(vendor != null, vendor != null ? "Success" : "Model not found", vendor);
        }

        public string getWarehouseAdminID(string json)
        {
            return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().getWarehouseAdminID(json), "The warehouse has no admin");
        }

        public string getWarehouseDetail(string json)
        {
            return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().getWarehouseDetail(json), "Warehouse not found");
        }

        public string GetAllPartners(string json)
        {
            // The empty notFound gives an empty message on failure unless the lookup supplies its
            // own Message; the next two methods work the same way.
            return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().GetAllPartners(json), "");
        }

        public string WarehouseProcessLogs(string json)
        {
            return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().WarehouseProcessLogs(json), "");
        }

        public string Warehouse_xLogin(string json)
        {
            return Warehouse_xAnswer(new blSelsaNor_Warehouse_x().Warehouse_xLogin(json), "");
        }

        public string AddDeviceInfo(string json)
        {
            return JsonConvert.SerializeObject(new blSelsaNor_Warehouse_x().SaveDeviceInformation(JsonConvert.DeserializeObject<Warehouse_xDeviceModel>(json)));
        }

        public string Add_Warehouse_X_LiteDeviceInfo(string json)
        {
            return JsonConvert.SerializeObject(new blSelsaNor_Warehouse_x().SaveDeviceInformation_Warehouse_X_Lite(JsonConvert.DeserializeObject<Warehouse_xDeviceModel>(json)));
        }

        public string InsertDiagnosticsTests(string json)
        {
            return JsonConvert.SerializeObject(new blSelsaNor_Warehouse_x().InsertDiagnosticsTests(JsonConvert.DeserializeObject<InspectionRequestModel>(json), null));
        }

        /// <summary>The users whom the user sees, as {Warehouse_UserList}.</summary>
        public string GetAllUsersByUserID(Warehouse_UserModel obj)
        {
            var users = blSelsaNor_Warehouse_x.UsersOf(obj);
            // No users gives IsSuccess false.
            return Warehouse_xAnswer(users.Count > 0, users.Count + " users", new Warehouse_xGetUserResponseModel { Warehouse_UserList = users });
        }

        /// <summary>The same for a report question: the user VendorId, the role FilterUserroleID (else RoleID).</summary>
        public string GetAllUsersByUserID(WarehouseXReportRequestModel obj)
        {
            // FilterUserroleID 0 means no filter, so RoleID is used instead. For example,
            // FilterUserroleID 0 with RoleID 3 gives UserRoleID 3. VendorId is taken as the user.
            return GetAllUsersByUserID(new Warehouse_UserModel { UserID = obj.VendorId, UserRoleID = obj.FilterUserroleID == 0 ? obj.RoleID : obj.FilterUserroleID, WarehouseID = obj.WarehouseID, SubscriberProductID = obj.SubscriberProductID });
        }

        public string UpdateCustomIMEI(UpdateCustomIMEIDevice obj)
        {
            // Null, any length other than 15, or a character that is not a digit is refused before
            // anything is written.
            if (obj?.CustomIMEI == null || obj.CustomIMEI.Length != 15 || !obj.CustomIMEI.All(char.IsDigit)) return Warehouse_xAnswer(false, "A custom IMEI has 15 digits");
            // The column name and the success message are passed to UpdateDevice, and its result
            // is serialized as it is.
            return JsonConvert.SerializeObject(blSelsaNor_Warehouse_x.UpdateDevice(obj.UDI, obj.SubscriberProductID, "CustomIMEI", obj.CustomIMEI, "Custom IMEI saved"));
        }

        public string UpdateDevicesColor(DeviceColorModel obj)
        {
            // Null, empty and whitespace colours are refused.
            if (string.IsNullOrWhiteSpace(obj?.Color)) return Warehouse_xAnswer(false, "Color is required");
            return JsonConvert.SerializeObject(blSelsaNor_Warehouse_x.UpdateDevice(obj.UDI, obj.SubscriberProductID, "Color", obj.Color, "Color saved"));
        }
    }
}
