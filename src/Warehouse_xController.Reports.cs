/*
 * Exposes POST endpoints that pass request models to business-layer channel objects and return
 * what those channels produce. Most report endpoints get a JSON string back and deserialize it
 * into a typed model. GetWarehouse_xReport first fetches a user list when a warehouse is given and
 * attaches that list to the request before asking for the report. The report endpoints log any
 * exception and answer with status 500, while UpdateCustomIMEI answers 200 with a failure
 * envelope. EraseInspect and ForceSyncInspectionData have no exception handling. Each call creates
 * its own channel instance, so endpoints share no state apart from the logger.
 */
using BussinessLayer;
using Channels = BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using Newtonsoft.Json;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public partial class Warehouse_xController : ApiController
    {
        /// <summary>
        /// The declared return type is object, so the method can return a report model, null, or an
        /// HttpResponseMessage carrying status 500.
        /// </summary>
        [Route("api/GetWarehouse_xReport")]
        [HttpPost]
        public async Task<object> GetWarehouse_xReport([FromBody] WarehouseXReportRequestModel obj)
        {
            try
            {
                // m stays null unless a report call succeeds, so a failed user lookup returns null
                // instead of an error status.
                ReportCommonModelWarehouse m = null;

                // A nonzero WarehouseID means the report covers that warehouse's users, so they
                // are fetched first; a WarehouseID of 0 goes straight to the report call.
                if (obj.WarehouseID != 0)
                {
                    // FilterUserroleID takes priority when it is nonzero: with RoleID 3 and
                    // FilterUserroleID 0 the lookup uses role 3, and with FilterUserroleID 5 it
                    // uses role 5. VendorId is sent as the UserID.
                    Warehouse_UserModel ln = new Warehouse_UserModel
                    {
                        UserID = obj.VendorId,
                        UserRoleID = obj.FilterUserroleID == 0 ? obj.RoleID : obj.FilterUserroleID,
                        WarehouseID = obj.WarehouseID,
                        SubscriberProductID = obj.SubscriberProductID
                    };

                    Channels.blSelsaNor_Warehouse wg = new Channels.blSelsaNor_Warehouse(); 
                    string usersResult = wg.GetAllUsersByUserID(ln);
                    // The channel returns a JSON envelope as a string; the null check avoids
                    // deserializing a null string.
                    var responseMessage = usersResult == null ? null : JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(usersResult);
                    if (usersResult != null)
                    {
                        // The envelope's Data holds the user payload. ToString turns it back into
                        // JSON text so it can be deserialized a second time, into the user list
                        // model.
                        var response = JsonConvert.DeserializeObject<Warehouse_xGetUserResponseModel>(responseMessage.Data.ToString());
                        if (response != null)
                        {
                            // The fetched list replaces any users sent in the request body, so the
                            // report channel gets the stored users along with the caller's
                            // filters.
                            obj.users = response.Warehouse_UserList;
                            Channels.blSelsaNor_Warehouse_x pr = new Channels.blSelsaNor_Warehouse_x();
                            var result = pr.GetWarehouse_xReport(obj);

                            m = JsonConvert.DeserializeObject<ReportCommonModelWarehouse>(result);
                            logger.LogMessage("API:ValviZa, Method : GetWarehouse_xReport , Call to GetWarehouse_xReport Success", FileLogger.MessageType.Normal);
                        }
                        else
                        {
                            logger.LogMessage("API:ValviZa, Method : GetWarehouse_xReport , Null response while getting all users", FileLogger.MessageType.Normal);
                        }
                    }
                    else
                    {
                        // Both failure paths log the same message and leave m null.
                        logger.LogMessage("API:ValviZa, Method : GetWarehouse_xReport , Null response while getting all users", FileLogger.MessageType.Normal);

                    }
                }
                else
                {
                   
                    // Without a warehouse, obj.users is passed on exactly as the caller sent it.
                    Channels.blSelsaNor_Warehouse_x pr = new Channels.blSelsaNor_Warehouse_x();
                    var result = pr.GetWarehouse_xReport(obj);

                    m = JsonConvert.DeserializeObject<ReportCommonModelWarehouse>(result);
                    logger.LogMessage("API:ValviZa, Method : GetWarehouse_xReport , Call to GetWarehouse_xReport Success", FileLogger.MessageType.Normal);
                }
                return m;
            }
            catch (Exception Ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetWarehouse_xReport , Call to GetWarehouse_xReport Exception : " + Ex.Message.ToString(), FileLogger.MessageType.Exception);
                // The caller gets a bare 500 response; the exception text appears only in the log.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }


        /// <summary>
        /// Follows the same path as the no-warehouse branch above, but calls the lite full report
        /// method. Its log entries reuse the GetWarehouse_xReport wording.
        /// </summary>
        [Route("api/GetWarehouse_x_Lite_Full_Report")]
        [HttpPost]
        public async Task<object> GetWarehouse_x_Lite_Full_Report([FromBody] WarehouseXReportRequestModel obj)
        {
            try
            {
                Channels.blSelsaNor_Warehouse_x pr = new Channels.blSelsaNor_Warehouse_x();
                var result = pr.GetWarehouse_x_Lite_Full_Report(obj);

                ReportCommonModelWarehouse m = JsonConvert.DeserializeObject<ReportCommonModelWarehouse>(result);
                logger.LogMessage("API:ValviZa, Method : GetWarehouse_xReport , Call to GetWarehouse_xReport Success", FileLogger.MessageType.Normal);
                return m;
            }
            catch (Exception Ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetWarehouse_xReport , Call to GetWarehouse_xReport Exception : " + Ex.Message.ToString(), FileLogger.MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Takes an InspectionReportUDIDetail and returns the channel result without deserializing
        /// it, unlike the other report endpoints.
        /// </summary>
        [Route("api/GetWarehouse_xliteReport")]
        [HttpPost]
        public async Task<object> GetWarehouse_xliteReport([FromBody] InspectionReportUDIDetail obj)
        {
            try
            {
                Channels.blSelsaNor_Warehouse_x pr = new Channels.blSelsaNor_Warehouse_x();
                var result = pr.GetWarehouse_xliteReport(obj);
                logger.LogMessage("API:ValviZa, Method : GetWarehouse_xliteReport , Call to GetWarehouse_xliteReport Success", FileLogger.MessageType.Normal);

                return result;
            }
            catch (Exception Ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetWarehouse_xliteReport , Call to GetWarehouse_xliteReport Exception : " + Ex.Message.ToString(), FileLogger.MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }



        /// <summary>
        /// The channel's JSON is turned into a CommonAverageInspectorModel; if deserialization
        /// fails, the method returns the 500 response below.
        /// </summary>
        [Route("api/GetAverageReport")]
        [HttpPost]
        public async Task<object> GetAverageReport([FromBody] WarehouseXReportRequestModel obj)
        {
            try
            {
                Channels.blSelsaNor_Warehouse_x pr = new Channels.blSelsaNor_Warehouse_x();
                var result = pr.GetAverageReport(obj);
                CommonAverageInspectorModel m = JsonConvert.DeserializeObject<CommonAverageInspectorModel>(result);

                logger.LogMessage("API:ValviZa, Method : GetAverageReport , Call to GetAverageReport , Success", FileLogger.MessageType.Normal);
                return m;
            }
            catch (Exception Ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetAverageReport , Call to GetAverageReport Exception : " + Ex.Message.ToString(), FileLogger.MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// The hourly variant deserializes into CommonHourInspectorModel and otherwise follows the
        /// same path as GetAverageReport.
        /// </summary>
        [Route("api/GetHourlyReport")]
        [HttpPost]
        public async Task<object> GetHourlyReport([FromBody] WarehouseXReportRequestModel obj)
        {
            try
            {
                Channels.blSelsaNor_Warehouse_x pr = new Channels.blSelsaNor_Warehouse_x();
                var result = pr.GetHourlyReport(obj);
                CommonHourInspectorModel m = JsonConvert.DeserializeObject<CommonHourInspectorModel>(result);
                logger.LogMessage("API:ValviZa, Method : GetHourlyReport , Call to GetHourlyReport Success ", FileLogger.MessageType.Normal);

                return m;
            }
            catch (Exception Ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetHourlyReport , Call to GetHourlyReport Exception : " + Ex.Message.ToString(), FileLogger.MessageType.Exception);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Always replies with status 200, and success or failure is carried in the envelope's
        /// IsSuccess and Message.
        /// </summary>
        [Route("api/UpdateCustomIMEI")]
        [HttpPost]
        public async Task<HttpResponseMessage> UpdateCustomIMEI([FromBody] UpdateCustomIMEIDevice obj)
        {
            // The envelope is created before the try block so the catch block has an object to
            // fill in.
            Warehouse_xResponseMessage returnobj = new Warehouse_xResponseMessage();

            try
            {
                logger.LogMessage("Srat : Gateway : Warehouse_xController , Method : UpdateCustomIMEI", FileLogger.MessageType.Normal);

                Channels.blSelsaNor_Warehouse wg = new Channels.blSelsaNor_Warehouse();

                // The channel's JSON reply becomes the response envelope directly, with no checks
                // on its contents.
                returnobj = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(wg.UpdateCustomIMEI(obj));
                logger.LogMessage("End : Gateway : Warehouse_xController ,Method : UpdateCustomIMEI, ", FileLogger.MessageType.Normal);

                return Request.CreateResponse(HttpStatusCode.OK, returnobj);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Gateway : Warehouse_xController , Method : UpdateCustomIMEI , Exception : " + ex.Message.ToString(), FileLogger.MessageType.Exception);
                // The catch block marks the envelope as failed with a generic message and clears
                // Data and Error, so no exception details reach the caller.
                returnobj.IsSuccess = false;
                returnobj.Message = "Something went wrong.Please try again later";
                returnobj.Data = null;
                returnobj.Error = null;
                return Request.CreateResponse(HttpStatusCode.OK, returnobj);
            }
        }

        /// <summary>
        /// There is no try/catch here, so an exception from the channel is not logged by this
        /// method. Any result is returned with status 200.
        /// </summary>
        [Route("api/EraseInspect")]
        [HttpPost]
        public async Task<HttpResponseMessage> EraseInspect([FromBody] EraseInspectModel obj)
        {
            BussinessLayer.Channels.blSelsaNor_Warehouse_x wg = new BussinessLayer.Channels.blSelsaNor_Warehouse_x();
            var result=wg.EraseInspect(obj);
            return Request.CreateResponse(HttpStatusCode.OK, result);
        }

        /// <summary>
        /// This follows the same pattern as EraseInspect: the channel result is returned with
        /// status 200 and nothing is logged here.
        /// </summary>
        [Route("api/ForceSyncInspectionData")]
        [HttpPost]
        public async Task<HttpResponseMessage> ForceSyncInspectionData([FromBody] ForceSyncInspectionDataRequest request)
        {
            BussinessLayer.Channels.blSelsaNor_Warehouse_x wg = new BussinessLayer.Channels.blSelsaNor_Warehouse_x();
            var result=wg.ForceSyncInspectionData(request);
            return Request.CreateResponse(HttpStatusCode.OK, result);
        }
    }
}
