/*
 * Exposes five Web API verb actions, each following the same path: the dynamic request body goes
 * to a newly created business-layer object, whose result is turned into a string with ToString and
 * deserialized as JSON into a verb-specific model that is returned. Each action builds its own
 * business-layer instance, so no state is shared between calls. Any exception, including a
 * deserialization failure, is caught and replaced by an empty 500 response. Only Delete writes log
 * lines around this path.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web.Http;
using SelsaNor_ModelLayer;
using Newtonsoft.Json;
using BussinessLayer.Channels;
using FileLogger;

namespace ValviZa.Controllers
{
    public partial class Warehouse_xController : ApiController
    {
        /// <summary>
        /// The return type is Object so one action can return either the parsed model on success or
        /// an HttpResponseMessage on failure.
        /// </summary>
        public async System.Threading.Tasks.Task<Object> Post(dynamic obj)
        {
            try
            {
                var headers = Request.Headers;

                blSelsaNor_Warehouse_x BL = new blSelsaNor_Warehouse_x();
                object result = BL.getWarehouseAdminID(obj);
                // The business result's ToString must yield JSON matching WarehouseUserModel; a
                // null result throws here and ends in the 500 branch.
                WarehouseUserModel sample = JsonConvert.DeserializeObject<WarehouseUserModel>(result.ToString());
                return (sample);
            }
            catch (Exception ex)
            {
                // The exception detail is not passed on, so the client sees only the status code,
                // with no body.
                return (Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError));
            }
        }
        public async System.Threading.Tasks.Task<Object> Put(dynamic obj)
        {
            try
            {
                var headers = Request.Headers;

                blSelsaNor_Warehouse_x BL = new blSelsaNor_Warehouse_x();
                object result = BL.getWarehouseDetail(obj);
                // A JSON shape that does not fit Warehouse_xUsersModel makes DeserializeObject
                // throw, which also ends as a 500.
                Warehouse_xUsersModel sample = JsonConvert.DeserializeObject<Warehouse_xUsersModel>(result.ToString());
                return (sample);
            }
            catch (Exception ex)
            {
                return (Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError));
            }
        }
        public async System.Threading.Tasks.Task<Object> Get(dynamic obj)
        {
            try
            {
                var headers = Request.Headers;

                blSelsaNor_Warehouse_x BL = new blSelsaNor_Warehouse_x();
                object result = BL.WarehouseProcessLogs(obj);
                // Same pattern as Post, with the log result parsed into
                // WarehouseProcessResponseModel.
                WarehouseProcessResponseModel sample = JsonConvert.DeserializeObject<WarehouseProcessResponseModel>(result.ToString());
                return (sample);              
            }
            catch (Exception ex)
            {
                return (Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError));
            }
        }
        public async System.Threading.Tasks.Task<Object> Delete(dynamic obj)
        {
            try
            {
                // The Start line is written before the business call, so a failing call still
                // leaves a Start entry paired with the Exception entry below.
                logger.LogMessage("***  Start *** ,ValviZa, Method : getOrderDetailStatusWarehouse_X ", FileLogger.MessageType.Normal);
                var headers = Request.Headers;

                blSelsaNor_Warehouse_x BL = new blSelsaNor_Warehouse_x();
                object result = BL.getOrderDetailStatusWarehouse_X(obj);
                WarehouseSatussReponseModel sample = JsonConvert.DeserializeObject<WarehouseSatussReponseModel>(result.ToString());
                // These Debug lines are reached only after deserialization succeeds, so a parse
                // failure skips them.
                logger.LogMessage("API:ValviZa, Method : getOrderDetailStatusWarehouse_X ,SUccess", FileLogger.MessageType.Debug);
                logger.LogMessage("*** End ***ValviZa, Method : getOrderDetailStatusWarehouse_X ,SUccess", FileLogger.MessageType.Debug);
                return (sample);
            }
            catch (Exception ex)
            {
                // The message is appended directly after the word Exception; the stack trace is
                // not logged.
                logger.LogMessage("API:ValviZa, Method : getOrderDetailStatusWarehouse_X , Exception" + ex.Message.ToString(), FileLogger.MessageType.Error);
                return (Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError));
            }
        }
        public async System.Threading.Tasks.Task<Object> Options(dynamic obj)
        {
            try
            {
                var headers = Request.Headers;

                blSelsaNor_Warehouse_x BL = new blSelsaNor_Warehouse_x();
                object result = BL.CheckUserFromWhichEnterprise(obj);
                WarehouseStatusModel1 sample = JsonConvert.DeserializeObject<WarehouseStatusModel1>(result.ToString());
                return (sample);
            }
            catch (Exception ex)
            {
                return (Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError));
            }
        }
    }
}
