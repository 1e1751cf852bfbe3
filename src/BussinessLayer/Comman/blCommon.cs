using System.Threading.Tasks;
using ValviZa.Service;

namespace BussinessLayer.Comman
{
    /// <summary>
    /// The gateway's client of the back-end Common service: each member posts what it is given to the action
    /// api/Common/{action} of the API at the APIURI setting, with the caller's partner headers, and gives back its JSON answer.
    /// </summary>
    public static class blCommon
    {
        private static Task<object> Post(string action, object body)
        {
            return NetworkProcessor.Post("api/Common/" + action, body, true, WebHelper.APIURI);
        }

        /// <summary>The back end checks a login {UserName, Password} with VerifyUserCredential.</summary>
        public static Task<object> UserLoginCheck(object obj) { return Post("VerifyUserCredential", obj); }
        public static Task<object> verifyUserCredential(string obj) { return Post("VerifyUserCredential", obj); }
        public static Task<object> PhoneModelList(string obj) { return Post("PhoneModelList", obj); }
        public static Task<object> PhoneModelTacList(string obj) { return Post("PhoneModelTacList", obj); }
        // The grading actions take no flags; the gateway passes false for both.
        public static Task<object> UploadGradingDetail(string obj, bool flag1, bool flag2) { return Post("GradingDetail", obj); }
        /// <summary>The grading tests are the same for the Tortevio front end: the back end's GradingDetail serves it.</summary>
        public static Task<object> UploadGradingDetail_Tortevio(string obj, bool flag1, bool flag2) { return Post("GradingDetail", obj); }
        public static Task<object> GetPartnerDetails(string obj) { return Post("GetPartnerDetails", obj); }
        // The back-end action takes no flag; the gateway passes true.
        public static Task<object> GetMcheckPhoneGradingDetail(string obj, bool flag) { return Post("GetMcheckPhoneGradingDetail", obj); }
        public static Task<object> GetMcheckMapTestResult(string obj) { return Post("GetMcheckMapTestResult", obj); }
        public static Task<object> GetMcheckDefaultPricing(string obj) { return Post("GetMcheckDefaultPricing", obj); }
        public static Task<object> GetDeviceImage(string obj) { return Post("GetDeviceImage", obj); }
        public static Task<object> IMEIDuplicateValidate(string obj) { return Post("IMEIDuplicateValidate", obj); }
        public static Task<object> GetPartnerPriceList(string obj) { return Post("GetPartnerPriceList", obj); }
        public static Task<object> GetPartnerPriceList_Tortevio(string obj) { return Post("GetPartnerPriceList_Tortevio", obj); }

        /// <summary>The back-end action reads IsMcheckSearch from the body: the flag goes there unless the body says true.</summary>
        public static Task<object> GetPhoneModelInfoByIMEI(string obj, bool IsMcheckSearch)
        {
            var body = Newtonsoft.Json.Linq.JObject.Parse(obj);
            if (IsMcheckSearch || body["IsMcheckSearch"] == null) body["IsMcheckSearch"] = IsMcheckSearch;
            return Post("GetPhoneModelInfoByIMEI", body);
        }

        public static Task<object> GetPhoneModelInfoByModelName(string obj, bool IsMcheckSearch)
        {
            return Post("GetPhoneModelInfoByModelName?IsMcheckSearch=" + IsMcheckSearch.ToString().ToLowerInvariant(), obj);
        }

        public static Task<object> McheckInformation(string obj) { return Post("McheckInformation", obj); }
        public static Task<object> getModelDetailsForPrice(string obj) { return Post("getModelDetailsForPrice", obj); }
        public static Task<object> uploadPrice(string obj) { return Post("uploadPrice", obj); }
        public static Task<object> uploadDeviceLocation(string obj) { return Post("uploadDeviceLocation", obj); }
        public static Task<object> GetPhoneModelAliases() { return Post("GetPhoneModelAliases", null); }
        public static Task<object> ManageTradebility(SelsaNor_ModelLayer.Tradebility obj) { return Post("ManageTradebility", obj); }
    }
}
