/*
 * Serves Web API actions for defective-unit handling in the warehouse: boxing details, test-failed
 * image records, inspection of failed tests, an IMEI lookup and device lock checks. Each action
 * builds a new blSelsaNor_Warehouse, passes its argument straight through, and returns the result,
 * so no state is shared between actions or calls. Every action catches any exception, logs its
 * message through the class's logger, and answers with HTTP 500 instead of data. The actions are
 * marked async but contain no await, so each call finishes before its task is returned.
 */
using BussinessLayer.Channels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using System.Net.Http;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        #region Online Defective Unit Details
        [HttpPost]
        public async Task<object> GetBoxingDetails(dynamic obj)
        {
            try
            {

                blSelsaNor_Warehouse BL_ActiveOrder = new blSelsaNor_Warehouse();
                var boxingDetails = BL_ActiveOrder.GetBoxingDetails(obj);
                // Serializing and then deserializing turns the business-layer result into a plain
                // List<object> of JSON tokens. A null result becomes the JSON text "null" and
                // comes back as null. A result that is a JSON object rather than an array makes
                // DeserializeObject throw, which ends in the catch and a 500.
                var _res = JsonConvert.DeserializeObject<List<object>>(JsonConvert.SerializeObject(boxingDetails));
                return _res;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetBoxingDetails, Exception : " + ex.Message, FileLogger.MessageType.Exception);
                // The return type is object, so the HttpResponseMessage is the action result
                // itself and Web API sends it as the response: the client sees status 500 with no
                // body.
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        public async Task<object> SaveTestFailedImageDetail(dynamic obj)
        {
            try
            {

                blSelsaNor_Warehouse BL_ActiveOrder = new blSelsaNor_Warehouse();
                var saveimagedetails = BL_ActiveOrder.SaveTestFailedImageDetail(obj);
                // Returned as-is, so the response shape is whatever SaveTestFailedImageDetail
                // yields.
                return saveimagedetails;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : SaveTestFailedImageDetail, Exception : " + ex.Message, FileLogger.MessageType.Exception);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        public async Task<object> SearchTestFailedImageDetail(dynamic obj)
        {
            try
            {

                blSelsaNor_Warehouse BL_ActiveOrder = new blSelsaNor_Warehouse();
                var searchimagedetails = BL_ActiveOrder.SearchTestFailedImageDetail(obj);
                return searchimagedetails;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : SearchTestFailedImageDetail, Exception : " + ex.Message, FileLogger.MessageType.Exception);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        [HttpPost]
        public async Task<object> InspectionTestFailedDetail(dynamic obj)
        {
            try
            {

                blSelsaNor_Warehouse BL_ActiveOrder = new blSelsaNor_Warehouse();
                var searchimagedetails = BL_ActiveOrder.InspectionTestFailedDetail(obj);
                return searchimagedetails;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : InspectionTestFailedDetail, Exception : " + ex.Message, FileLogger.MessageType.Exception);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        [HttpGet]
        public async Task<object> CheckIMEI(string IMEI)
        {
            try
            {

                blSelsaNor_Warehouse BL_WarehouseOnlineQc = new blSelsaNor_Warehouse();
                // The response is true only when CheckFMIP finds the device neither FMIP locked nor
                // lost or stolen; CheckFMIPDetails returns the whole result.
                dynamic result = BL_WarehouseOnlineQc.CheckFMIP(IMEI);
                // Each dynamic member is cast to bool, so a missing member or a null value throws
                // and leads to a 500. For example, IsFMIPLocked false and IsLostStolen true gives
                // true && false, so the response is false.
                return !(bool)result.IsFMIPLocked && !(bool)result.IsLostStolen;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : CheckIMEI, Exception : " + ex.Message, FileLogger.MessageType.Exception);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        [HttpGet]
        public async Task<object> GetDummyIMEI()
        {
            try
            {

                blSelsaNor_Warehouse BL_WarehouseOnlineQc = new blSelsaNor_Warehouse();
                var resobj = BL_WarehouseOnlineQc.GetDummyIMEI();
                // Uses the same round trip as GetBoxingDetails, so it has the same null and
                // non-array behaviour.
                var result = JsonConvert.DeserializeObject<List<object>>(JsonConvert.SerializeObject(resobj));
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetDummyIMEI, Exception : " + ex.Message, FileLogger.MessageType.Exception);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        [HttpGet]
        public async Task<object> CheckFMIPDetails(string IMEI)
        {
            try
            {

                blSelsaNor_Warehouse BL_WarehouseOnlineQc = new blSelsaNor_Warehouse();
                // Returns the full CheckFMIP result, so callers get every field it carries instead
                // of the single bool that CheckIMEI returns.
                return BL_WarehouseOnlineQc.CheckFMIP(IMEI);
            }
            catch (Exception ex)
            {
                // The log entry carries the name CheckIMEI, so failures here are logged under that
                // method name.
                logger.LogMessage("API:ValviZa, Method : CheckIMEI, Exception : " + ex.Message, FileLogger.MessageType.Exception);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }
        #endregion
        #region stockPickUpBucket
        #endregion


    }
}
