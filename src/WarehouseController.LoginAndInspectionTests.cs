/*
 * Exposes warehouse actions on a Web API controller. Each action builds a blSelsaNor_Warehouse,
 * calls one of its methods and returns the outcome. The login, password reset, warehouse data and
 * MCheck actions get a JSON string from the business layer and deserialize it into an object
 * graph. The two inspection actions instead return typed WarehouseGrading lists, after copying an
 * optional CacheManagerID header and the partner ID into a GetCall handed to the business object's
 * constructor. Every action catches any exception, logs its message through logger and returns an
 * HTTP 500 response in place of data.
 */
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Web.Http;
using static BussinessLayer.Channels.blMicrotrack;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        /* Method   : WarehouseUserLoginCheck
           Purpose  : To check login of User
           Created  : 12-Apr-2021
           Revision : 0      
        */
        /// <summary>
        /// WarehouseUserLoginCheck.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<object> WarehouseUserLoginCheck(dynamic obj)
        {
            try
            {
                // A fresh business object is built per request with no GetCall, unlike the
                // inspection actions.
                blSelsaNor_Warehouse blobj = new blSelsaNor_Warehouse();
                // Because obj is dynamic, this call and the DeserializeObject call after it are
                // bound at runtime. A mismatch in the business method's signature or return type
                // therefore surfaces as an exception caught below, not at compile time.
                var ds = blobj.WarehouseUserLoginCheck(obj);
                // The non-generic DeserializeObject turns the string into a token tree, so the
                // response is written as the JSON structure itself rather than as one quoted
                // string.
                var jsondatasource = JsonConvert.DeserializeObject(ds);
                return jsondatasource;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : WarehouseUserLoginCheck, Exception : " + ex.Message, MessageType.ERROR);

                // The 500 response has no body; the exception text reaches only the log.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /* Method   : ResetWarehousePassword
           Purpose  : To change/reset password
           Created  : 12-Apr-2021
           Revision : 0      
        */
        /// <summary>
        /// ResetWarehousePassword.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<object> ResetWarehousePassword(dynamic obj)
        {
            try
            {
                blSelsaNor_Warehouse blobj = new blSelsaNor_Warehouse();
                // Same dynamic binding as the login action, so any binding failure is caught and
                // turned into a 500.
                var ds = blobj.ResetWarehousePassword(obj);
                var jsondatasource = JsonConvert.DeserializeObject(ds);
                return jsondatasource;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : ResetWarehousePassword, Exception : " + ex.Message, MessageType.ERROR);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        public async System.Threading.Tasks.Task<object> GetWarehouseData()
        {
            try
            {
                blSelsaNor_Warehouse blobj = new blSelsaNor_Warehouse();
                // Takes no input and sets no GetCall, so the same request always reaches the
                // business layer unchanged.
                var ds = blobj.GetWarehouseData();
                var jsonresult = JsonConvert.DeserializeObject(ds);
                return jsonresult;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetWarehouseData, Exception : " + ex.Message, MessageType.ERROR);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// InspectionTestDetails.
        /// </summary>
        /// <param name="EnterpriseID"></param>
        /// <param name="EnterprisePartnerID"></param>
        /// <param name="McheckInformationID"></param>
        /// <param name="DeviceCategoryID"></param>
        /// <param name="DeviceCategoryType"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<object> InspectionTestDetails(Int32 EnterpriseID, Int32 EnterprisePartnerID,
            Int32 McheckInformationID, Int32 DeviceCategoryID, Int32 DeviceCategoryType)
        {
            try
            {
                var headers = Request.Headers;
                GetCall obj = new GetCall();

                // Without the header, GetCall keeps its default values, including
                // EnterprisePartnerID, yet is still passed to the constructor below.
                if (headers.Contains("CacheManagerID"))
                {
                    obj.EnterprisePartnerID = EnterprisePartnerID;
                    // Only the first header value is used. A non-numeric value makes
                    // Convert.ToInt32 throw, which ends in a 500.
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }

                blSelsaNor_Warehouse blobj = new blSelsaNor_Warehouse(obj);
                // The last two arguments are fixed at an empty string and 1 for this endpoint.
                List<WarehouseGrading> TestTypeDetailsList = blobj.InspectionTestDetails(EnterpriseID, EnterprisePartnerID,
                    McheckInformationID, DeviceCategoryID, DeviceCategoryType, "", 1);

                return TestTypeDetailsList;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : InspectionTestDetails, Exception : " + ex.Message, MessageType.ERROR);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        /// <summary>
        /// CosmeticTestDetail.
        /// </summary>
        /// <param name="EnterpriseID"></param>
        /// <param name="EnterprisePartnerID"></param>
        /// <param name="McheckInformationID"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<object> CosmeticTestDetail(Int32 EnterpriseID, Int32 EnterprisePartnerID,
            Int32 McheckInformationID)
        {
            try
            {
                // Convert.ToInt16 returns 0 when the setting is missing, so only tests with
                // TestTypeID 0 would remain. A value outside the Int16 range, such as 40000,
                // throws OverflowException and yields a 500.
                Int32 TestTypeID = Convert.ToInt16(ConfigurationManager.AppSettings["TestTypeID"]);
                var headers = Request.Headers;
                GetCall obj = new GetCall();

                if (headers.Contains("CacheManagerID"))
                {
                    obj.EnterprisePartnerID = EnterprisePartnerID;
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }

                blSelsaNor_Warehouse blobj = new blSelsaNor_Warehouse(obj);
                // DeviceCategoryID and DeviceCategoryType are fixed at 1 and 0 here rather than
                // taken from the request.
                List<WarehouseGrading> TestTypeDetailsList = blobj.InspectionTestDetails(EnterpriseID, EnterprisePartnerID,
                    McheckInformationID, 1, 0, "", 1);

                // The filter runs in memory after the full list is fetched. If nothing matches, an
                // empty list is returned, not an error.
                TestTypeDetailsList = TestTypeDetailsList.Where(x => x.TestTypeID == TestTypeID).ToList();

                return TestTypeDetailsList;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : CosmeticTestDetail, Exception : " + ex.Message, MessageType.ERROR);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /* Method   : MCheckDetails
         Purpose  : To get MCheckDetails of User
         Created  : 12-Apr-2021
         Revision : 0      
        */
        /// <summary>
        /// MCheckDetails.
        /// </summary>
        /// <param name="McheckInformationID"></param>
        /// <returns></returns>
        public async System.Threading.Tasks.Task<object> MCheckDetails(Int32 McheckInformationID)
        {
            try
            {
                blSelsaNor_Warehouse blobj = new blSelsaNor_Warehouse();
                var ds = blobj.MCheckDetails(McheckInformationID);
                // Deserializing to List<object> requires the payload to be a JSON array. An object
                // payload throws, and so does a null string, and either case returns a 500.
                List<object> jsondatasource = JsonConvert.DeserializeObject<List<object>>(ds);
                return jsondatasource;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : MCheckDetails, Exception : " + ex.Message, MessageType.ERROR);

                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
