/*
 * Exposes Web API gateway endpoints that pass each incoming request on to a path of the same or
 * similar name under api/Warehouse on the service at WebHelper.APIURI. POST actions hand their
 * bound body to NetworkProcessor.Post without reading it, and GET actions rebuild a query string
 * from their bound parameters for NetworkProcessor.Get. Each action awaits the downstream call and
 * returns its result as is. When anything in the try block throws, the action returns a
 * one-element List<ErrorModel> instead. The actions share no state beyond the logger field, so
 * they can be called in any order.
 */
using ValviZa.Model;
using ValviZa.Service;
using FileLogger;
using ModelsLayer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Web.UI.WebControls;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        /// <summary>
        /// Reference taken from FileLogger's SingleInstance property when the controller is
        /// constructed; Web API builds a controller per request, so each instance reads the same
        /// shared logger object.
        /// </summary>
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;
        /// <summary>
        /// Passes the login payload to api/Warehouse/WarehouseUserLoginCheck and returns whatever
        /// NetworkProcessor.Post yields. The body is bound as object, so no shape or field is
        /// checked here; validation, if any, happens downstream.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/WarehouseUserLoginCheck")]
        public async Task<object> WarehouseUserLoginCheck(object obj)
        {
            // Declared empty outside the try and assigned inside it, so a failure while reading
            // WebHelper.APIURI is caught by the same handler as a failed downstream call.
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                // The literal true is passed to NetworkProcessor in every call in this controller;
                // its effect is decided inside NetworkProcessor.
                return await NetworkProcessor.Post($"api/Warehouse/WarehouseUserLoginCheck", obj, true, mBaseURL);

            }
            catch (Exception ex)
            {
                // Helper.HandleError builds the ErrorModel, then status is overwritten with the
                // raw exception message, so any status HandleError set is replaced. The action
                // returns a plain object, not an HTTP error result, so Web API serializes this
                // list with a 200 OK response. Callers therefore tell failure from success by the
                // body's shape, not the status code.
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }
        /// <summary>
        /// Passes the password-reset payload to api/Warehouse/ResetWarehousePassword; the flow and
        /// error shape match WarehouseUserLoginCheck.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/ResetWarehousePassword")]
        public async Task<object> ResetWarehousePassword(Object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;

                // The body is not inspected here; whatever Web API bound from the request is what
                // NetworkProcessor receives.
                return await NetworkProcessor.Post($"api/Warehouse/ResetWarehousePassword", obj, true, mBaseURL);

            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }
        /// <summary>
        /// Takes no parameters and posts a null body to api/Warehouse/GetWarehouseData, so the
        /// caller supplies nothing beyond the request itself.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetWarehouseData")]
        public async Task<object> GetWarehouseData()
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetWarehouseData", null, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }
        /// <summary>
        /// GET action that folds five integer query parameters into the downstream query string in
        /// a fixed order. Unlike the POST actions, it fills its own ErrorModel instead of calling
        /// Helper.HandleError.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("gateway/InspectionTestDetails")]
        public async Task<object> InspectionTestDetails(int EnterpriseID, int EnterprisePartnerID, int McheckInformationID, int DeviceCategoryID, int DeviceCategoryType)
        {
            // Created before the try so the catch block can fill it; on success it is simply
            // discarded.
            ErrorModel er = new ErrorModel();
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                // With EnterpriseID=1, EnterprisePartnerID=2, McheckInformationID=3,
                // DeviceCategoryID=4 and DeviceCategoryType=5, this yields
                // "api/Warehouse/InspectionTestDetails?EnterpriseID=1&EnterprisePartnerID=2
                // &McheckInformationID=3&DeviceCategoryID=4&DeviceCategoryType=5", including the
                // space the literal places before the third ampersand. The leading $ has no holes,
                // so the string is built purely by concatenation.
                string url = $"api/Warehouse/InspectionTestDetails?EnterpriseID=" + EnterpriseID + "&EnterprisePartnerID=" + EnterprisePartnerID + " &McheckInformationID=" + McheckInformationID + "&DeviceCategoryID=" + DeviceCategoryID + "&DeviceCategoryType=" + DeviceCategoryType;
                // No body goes with the GET; the second argument is null, as in every GET action
                // here.
                return await NetworkProcessor.Get(url, null, true, mBaseURL);
            }
            catch (Exception ex)
            {

                // message and status both carry ex.Message, and code gets the fixed text "OPS
                // failed" rather than a numeric code.
                er.message = ex.Message;
                er.status = ex.Message;
                er.code = "OPS failed";
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Same pattern as InspectionTestDetails with three parameters. For 7, 8 and 9 the path
        /// becomes "api/Warehouse/CosmeticTestDetail?EnterpriseID=7&amp;EnterprisePartnerID=8
        /// &amp;McheckInformationID=9"; the trailing empty string adds nothing.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("gateway/CosmeticTestDetail")]
        public async Task<object> CosmeticTestDetail(int EnterpriseID, int EnterprisePartnerID, int McheckInformationID)
        {
            ErrorModel er = new ErrorModel();
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                string url = $"api/Warehouse/CosmeticTestDetail?EnterpriseID=" + EnterpriseID + "&EnterprisePartnerID=" + EnterprisePartnerID + " &McheckInformationID=" + McheckInformationID + "";
                return await NetworkProcessor.Get(url, null, true, mBaseURL);
            }
            catch (Exception ex)
            {

                // Fills the locally created ErrorModel by hand, with the same "OPS failed" code as
                // InspectionTestDetails.
                er.message = ex.Message;
                er.status = ex.Message;
                er.code = "OPS failed";
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Single-parameter GET action: McheckInformationID 42 becomes
        /// "api/Warehouse/MCheckDetails?McheckInformationID=42". Its catch sets code to "500"
        /// instead of "OPS failed", so error codes differ between the GET actions of this
        /// controller.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("gateway/MCheckDetails")]
        public async Task<object> MCheckDetails(int McheckInformationID)
        {

            ErrorModel er = new ErrorModel();
            string mBaseURL = "";

            try
            {
                mBaseURL = WebHelper.APIURI;
                string url = $"api/Warehouse/MCheckDetails?McheckInformationID=" + McheckInformationID + "";
                return await NetworkProcessor.Get(url, null, true, mBaseURL);
            }
            catch (Exception ex)
            {
                // All three ErrorModel fields are set here, and status and message end up
                // identical.
                er.status = ex.Message;
                er.code = "500";
                er.message = ex.Message;
                return new List<ErrorModel>() { er };
            }

        }
        /// <summary>
        /// Passes an order search body to api/Warehouse/SearchOrderDetails without reading it.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/SearchOrderDetails")]
        public async Task<object> SearchOrderDetails(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/SearchOrderDetails", obj, true, mBaseURL);

            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }
        /// <summary>
        /// Posts to api/Warehouse/SearchOrderDetails_Frank, a downstream path separate from
        /// SearchOrderDetails.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/SearchOrderDetails_Frank")]
        public async Task<object> SearchOrderDetails_Frank(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/SearchOrderDetails_Frank", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Although routed as gateway/SearchOrderDetails_Tortevio, this posts to
        /// api/Warehouse/SearchOrderDetails, the same path SearchOrderDetails uses, so both gateway
        /// routes reach one downstream action.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/SearchOrderDetails_Tortevio")]
        public async Task<object> SearchOrderDetails_Tortevio(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/SearchOrderDetails", obj, true, mBaseURL);

            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }
        /// <summary>
        /// Carries only the HttpPost and Route attributes, without the HmacAuthentication attribute
        /// that most actions here have; otherwise it passes the body to api/Warehouse/ValidateFMIP.
        /// </summary>
        [HttpPost]
        [Route("gateway/ValidateFMIP")]
        public async Task<object> ValidateFMIP(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/ValidateFMIP", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }

        /// <summary>
        /// Passes an order-detail status update to api/Warehouse/UpdateOrderDetailStatus; this
        /// action does not alter the body.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/UpdateOrderDetailStatus")]
        public async Task<object> UpdateOrderDetailStatus(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/UpdateOrderDetailStatus", obj, true, mBaseURL);

            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }
        /// <summary>
        /// Passes the body to api/Warehouse/ReturnToSeller and returns the downstream result or the
        /// error list.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/ReturnToSeller")]
        public async Task<object> ReturnToSeller(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/ReturnToSeller", obj, true, mBaseURL);

            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }
        /// <summary>
        /// Passes the body to api/Warehouse/WarehouseResetDevice with the same error handling as
        /// the other POST actions.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/WarehouseResetDevice")]
        public async Task<object> WarehouseResetDevice(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/WarehouseResetDevice", obj, true, mBaseURL);

            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }
        /// <summary>
        /// Passes the body to api/Warehouse/WarehouseDeviceReInspection.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/WarehouseDeviceReInspection")]
        public async Task<object> WarehouseDeviceReInspection(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/WarehouseDeviceReInspection", obj, true, mBaseURL);

            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }

        /// <summary>
        /// Takes SelsaNor_ModelLayer.OrderDetails rather than object, so Web API binds the request
        /// body into that type first, and the bound instance is what gets posted to
        /// api/Warehouse/SaveInspection. JSON members with no matching property on that type are
        /// not carried along.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/SaveInspection")]
        public async Task<object> SaveInspection(SelsaNor_ModelLayer.OrderDetails obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/SaveInspection", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }

        }

        /// <summary>
        /// GET action: OrderDetailID 1001 becomes "api/Warehouse/GetLabelInfo?OrderDetailID=1001".
        /// Errors use code "500", as in MCheckDetails.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("gateway/GetLabelInfo")]
        public async Task<object> GetLabelInfo(int OrderDetailID)
        {

            ErrorModel er = new ErrorModel();
            string mBaseURL = "";

            try
            {
                mBaseURL = WebHelper.APIURI;
                string url = $"api/Warehouse/GetLabelInfo?OrderDetailID=" + OrderDetailID + "";
                return await NetworkProcessor.Get(url, null, true, mBaseURL);
            }
            catch (Exception ex)
            {
                // Builds the error by hand instead of through Helper.HandleError, so its fields
                // come only from the exception message and the fixed "500".
                er.status = ex.Message;
                er.code = "500";
                er.message = ex.Message;
                return new List<ErrorModel>() { er };
            }

        }

        /// <summary>
        /// Binds the same OrderDetails type as SaveInspection but posts to its own path,
        /// api/Warehouse/SaveInspection_Tortevio.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/SaveInspection_Tortevio")]
        public async Task<object> SaveInspection_Tortevio(SelsaNor_ModelLayer.OrderDetails obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/SaveInspection_Tortevio", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Report actions from here on share one shape: the filter body is posted as is to the
        /// api/Warehouse path of the same name, and the downstream result is returned.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetDeviceReport")]
        public async Task<object> GetDeviceReport(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetDeviceReport", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Passes the report filter to api/Warehouse/GetQuotedHistoryReport.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetQuotedHistoryReport")]
        public async Task<object> GetQuotedHistoryReport(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;

                return await NetworkProcessor.Post($"api/Warehouse/GetQuotedHistoryReport", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Passes the report filter to api/Warehouse/GetVarianceReport.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]

        [Route("gateway/GetVarianceReport")]
        public async Task<object> GetVarianceReport(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetVarianceReport", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Passes the report filter to api/Warehouse/GetImageCapturedReport.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetImageCapturedReport")]
        public async Task<object> GetImageCapturedReport(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetImageCapturedReport", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Passes the report filter to api/Warehouse/GetReInspectionReport.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetReInspectionReport")]
        public async Task<object> GetReInspectionReport(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetReInspectionReport", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Passes the report filter to api/Warehouse/GetBackOfficeDeviceReport.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetBackOfficeDeviceReport")]
        public async Task<object> GetBackOfficeDeviceReport(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetBackOfficeDeviceReport", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Passes the body to api/Warehouse/GetBoxingDetails.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetBoxingDetails")]
        public async Task<object> GetBoxingDetails(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetBoxingDetails", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Passes the body to api/Warehouse/SaveTestFailedImageDetail; whatever content the body
        /// holds travels inside the object unread by this action.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/SaveTestFailedImageDetail")]
        public async Task<object> SaveTestFailedImageDetail(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/SaveTestFailedImageDetail", obj, true, mBaseURL);

            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Passes the search body to api/Warehouse/SearchTestFailedImageDetail.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/SearchTestFailedImageDetail")]
        public async Task<object> SearchTestFailedImageDetail(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/SearchTestFailedImageDetail", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {

                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }

        /// <summary>
        /// Passes the body to api/Warehouse/InspectionTestFailedDetail.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/InspectionTestFailedDetail")]
        public async Task<object> InspectionTestFailedDetail(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/InspectionTestFailedDetail", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }

        /// <summary>
        /// Has no HmacAuthentication attribute. The IMEI text is concatenated into the query
        /// without escaping, so an IMEI of 351 becomes "api/Warehouse/CheckIMEI?IMEI=351". Unlike
        /// the other GET actions, its errors go through Helper.HandleError.
        /// </summary>
        [HttpGet]
        [Route("gateway/CheckIMEI")]
        public async Task<object> CheckIMEI(string IMEI)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                string url = $"api/Warehouse/CheckIMEI?IMEI=" + IMEI + "";
                return await NetworkProcessor.Get(url, null, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Parameterless GET to api/Warehouse/GetDummyIMEI, also without the HmacAuthentication
        /// attribute.
        /// </summary>
        [HttpGet]
        [Route("gateway/GetDummyIMEI")]
        public async Task<object> GetDummyIMEI()
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                string url = $"api/Warehouse/GetDummyIMEI";
                return await NetworkProcessor.Get(url, null, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }

        /// <summary>
        /// Routed outside the gateway/ prefix: the IMEI comes from the path segment of
        /// api/CheckIMEI/{IMEI} and goes downstream as a query value. For IMEI 123 the path is
        /// "api/Warehouse/CheckFMIPDetails/?IMEI=123", with a slash before the question mark. This
        /// route is separate from gateway/CheckIMEI and reaches a different downstream action.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("api/CheckIMEI/{IMEI}")]
        public async Task<object> CheckLostIMEI(string IMEI)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                string url = $"api/Warehouse/CheckFMIPDetails/?IMEI=" + IMEI + "";
                return await NetworkProcessor.Get(url, null, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }

        /// <summary>
        /// Passes the report filter to api/Warehouse/GetDeviceSalesReport.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetDeviceSalesReport")]
        public async Task<object> GetDeviceSalesReport(object obj)
        {

            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;

                return await NetworkProcessor.Post($"api/Warehouse/GetDeviceSalesReport", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Binds the body to ModelsLayer.UnexpectedDeviceModel before posting it to
        /// api/Warehouse/AddUnexpectedDevice, and has no HmacAuthentication attribute.
        /// </summary>
        [HttpPost]
        [Route("gateway/AddUnexpectedDevice")]
        public async Task<object> AddUnexpectedDevice(ModelsLayer.UnexpectedDeviceModel obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;

                return await NetworkProcessor.Post($"api/Warehouse/AddUnexpectedDevice", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Same model type and attributes as AddUnexpectedDevice, but posts to
        /// api/Warehouse/AddUnexpectedDevice_Selsanor.
        /// </summary>
        [HttpPost]
        [Route("gateway/AddUnexpectedDevice_Selsanor")]
        public async Task<object> AddUnexpectedDevice_Selsanor(ModelsLayer.UnexpectedDeviceModel obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;

                return await NetworkProcessor.Post($"api/Warehouse/AddUnexpectedDevice_Selsanor", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }

        /// <summary>
        /// The route name gateway/GetChannelType differs from both the method name and the
        /// downstream path api/Warehouse/GetChannelTypeDetails; the body is bound to
        /// SelsaNor_ModelLayer.PartnerChannelInfo first.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetChannelType")]
        public async Task<object> GetChannelTypeDetails(SelsaNor_ModelLayer.PartnerChannelInfo obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetChannelTypeDetails", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }

        /// <summary>
        /// Passes the report filter to api/Warehouse/GetQuotedHistoryReportCustomerData.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetQuotedHistoryReportCustomerData")]
        public async Task<object> GetQuotedHistoryReportCustomerData(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;

                return await NetworkProcessor.Post($"api/Warehouse/GetQuotedHistoryReportCustomerData", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }

        /// <summary>
        /// Passes the report filter to api/Warehouse/GetLocationHistoryReport.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetLocationHistoryReport")]
        public async Task<object> GetLocationHistoryReport(object obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetLocationHistoryReport", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }

        /// <summary>
        /// Binds the body to SelsaNor_ModelLayer.TransactionReportNotes and posts it to
        /// api/Warehouse/AddTransactionReportNotes.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/AddTransactionReportNotes")]
        public async Task<object> AddTransactionReportNotes(SelsaNor_ModelLayer.TransactionReportNotes obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;

                return await NetworkProcessor.Post($"api/Warehouse/AddTransactionReportNotes", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
        /// <summary>
        /// Uses the same TransactionReportNotes type as AddTransactionReportNotes, here as the
        /// lookup input posted to api/Warehouse/GetTransactionReportNotes.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetTransactionReportNotes")]
        public async Task<object> GetTransactionReportNotes(SelsaNor_ModelLayer.TransactionReportNotes obj)
        {
            string mBaseURL = "";
            try
            {
                mBaseURL = WebHelper.APIURI;
                return await NetworkProcessor.Post($"api/Warehouse/GetTransactionReportNotes", obj, true, mBaseURL);
            }
            catch (Exception ex)
            {
                ErrorModel er = Helper.HandleError(ex);
                er.status = ex.Message;
                return new List<ErrorModel> { er };
            }
        }
    }
}
