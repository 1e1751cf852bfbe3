/*
 * Handles POST requests under the "gateway/" routes for retail data. Each action creates a new
 * business-layer object, passes the request model to it, and returns the result as an untyped
 * object for Web API to serialize. Four list actions (getBOHDetail, GetLostDevices, GetAgedDevices
 * and GetStatusForBOH) also enrich the rows. Each fetches BOH rows, copies partner and
 * cache-manager IDs from the request headers onto the dynamic request, and loads phone models
 * through blSelsaNor_Common. It then joins the rows on DeviceID = SKUID to rebuild Capacity and
 * ModelName, removes duplicates, sorts newest first and appends the rows whose DeviceID is 0. The
 * only state held between calls is the singleton logger. Every catch logs or swallows the
 * exception and returns an empty 500 response.
 */
using BussinessLayer.Channels;
using ValviZa.Utility;
using SelsaNor_Helper;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Configuration;
using System.Web.Http;

namespace ValviZa.Controllers
{
    [CompressFilter]
    public class RetailController : ApiController
    {
        /// <summary>
        /// Refers to the logger singleton, so every controller instance writes through the same
        /// logger object even though Web API creates a new controller for each request.
        /// </summary>
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;

        #region getBOHDetail
        /// <summary>
        /// HmacAuthentication is applied here and on the next two actions; the remaining routes in
        /// this controller carry no such attribute.
        /// </summary>
        [HttpPost]
        [HmacAuthentication]
        [Route("gateway/BOHDetail")]
        public async Task<object> getBOHDetail(dynamic obj)
        {
            // This body has no await, so the work runs synchronously on the request thread and the
            // returned task is already complete.
            try
            {
                logger.LogMessage("Start Controller:RetailController, Method : getBOHDetail", FileLogger.MessageType.Info);
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                // The retail layer's result is dynamic here and must be a JSON array string,
                // because the next line parses it as List<BOH>. A JSON "null" gives a null list,
                // and the Where call below then throws, which ends in the 500 branch.
                dynamic result = objcls.getBOHDetail(obj);
                List<BOH> lscamp = JsonConvert.DeserializeObject<List<BOH>>(result);
                HttpRequestHeaders c = Request.Headers;
                // Only EnterPrisePartnerID is checked. If it is present but CacheManagerID is
                // missing, GetValues throws, and a non-numeric value makes Convert.ToInt32 throw;
                // either way the response is a 500.
                if (c.Contains("EnterPrisePartnerID"))
                {
                    // The header values are written after getBOHDetail has already run, so only
                    // the blSelsaNor_Common object below sees them. The retail call used whatever
                    // the body held. A missing body leaves obj null, and this dynamic assignment
                    // then throws.
                    obj.EnterprisePartnerID = Convert.ToInt32(c.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(c.GetValues("CacheManagerID").First());
                }
                blSelsaNor_Common objcls1 = new blSelsaNor_Common(obj);
                // This action uses the ITAD variant of the phone-model lookup and passes the
                // request. The other three list actions call GetAllPhoneModelList_AllCategory with
                // no argument.
                List<PhoneModel> objLstProductSpecialty = objcls1.GetAllPhoneModelListWithITAD(obj);

                // Rows without a device ID are set aside here because the inner join below drops
                // any row that has no matching SKUID. They are appended to the result unchanged at
                // the end.
                List<BOH> lstFiltered = lscamp.Where(x => x.DeviceID == 0).ToList();
                // The inner join drops rows whose nonzero DeviceID has no model with that SKUID. A
                // row that matches several models with the same SKUID appears once per match. The
                // projection copies only the listed fields, so every other BOH property,
                // ActualPrice included, keeps its default.
                var query = (from s in lscamp
                             join y in objLstProductSpecialty on s.DeviceID equals y.SKUID
                             select new BOH
                             {
                                 // Capacity is the raw number. ModelName appends capacity and unit
                                 // only when capacity is above 0. For example, model "X" with 64
                                 // and unit GB gives "X 64 GB", while capacity 0 gives "X " with a
                                 // trailing space.
                                 Capacity = y.StorageCapacity.ToString(),
                                 ModelName = y.DeviceModel + " " + (y.StorageCapacity > 0 ? (y.StorageCapacity + " " + y.MeasurementUnitType.ToString()) : ""),
                                 CreatedDate = s.CreatedDate,
                                 OrderDetailID = s.OrderDetailID,
                                 DeviceID = s.DeviceID,
                                 OrderStatus = s.OrderStatus,
                                 QuotedPrice = s.QuotedPrice,
                                 AssetsID = s.AssetsID,
                                 Asset = s.Asset,
                                 BoxID = s.BoxID,
                                 TAC = s.TAC,
                                 SerialNumber = s.SerialNumber
                             }).ToList().Distinct().OrderByDescending(x => x.CreatedDate).ToList();


                // Anonymous-type keys compare by member values, so rows that agree on every listed
                // field collapse to the first one, which is the newest after the sort. AssetsID
                // and Asset are not in the key, so two rows that differ only in those keep just
                // one of them. GroupBy keeps the order in which each key first appears, so the
                // list stays newest first.
                var result1 = query.GroupBy(x => new { x.ActualPrice, x.BoxID, x.Capacity, x.CreatedDate, x.DeviceID, x.ModelName, x.OrderDetailID, x.OrderStatus, x.QuotedPrice, x.TAC, x.SerialNumber })
                .Select(grp => grp.First()).ToList();
                // Rows with DeviceID 0 go after all joined rows, in their original order. They are
                // neither sorted nor grouped.
                result1.AddRange(lstFiltered);
                logger.LogMessage("End Controller:RetailController, Method : getBOHDetail", FileLogger.MessageType.Debug);
                return result1;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:RetailController, Method : getBOHDetail, Exception : " + ex.Message.ToString(), FileLogger.MessageType.Error);
                // Web API sends an HttpResponseMessage that is returned as object as the response
                // itself, so the client gets a bodiless 500. The exception text goes only to the
                // log.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region getBoxClose
        [HttpPost]
        [HmacAuthentication]
        [Route("gateway/BoxClose")]
        public async Task<object> getBoxClose(BoxModel obj)
        {
            try
            {
                logger.LogMessage("Start Controller:RetailController, Method : getBoxClose", FileLogger.MessageType.Info);
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                // The retail layer's result is treated as a JSON string.
                dynamic result = objcls.getBoxClose(obj);
                // DeserializeObject<object> turns the string into a JSON token tree. The formatter
                // then writes it back as JSON instead of as a quoted string.
                dynamic result1 = JsonConvert.DeserializeObject<object>(result);

                logger.LogMessage("End Controller:RetailController, Method : getBoxClose", FileLogger.MessageType.Debug);
                return result1;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:RetailController, Method : getBoxClose, Exception : " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region Order Complete Transaction
        [HttpPost]
        [HmacAuthentication]
        [Route("gateway/OrderCompleteTransaction")]
        public async Task<object> OrderCompleteTransaction(OnlineCustomerRequestModal obj)
        {
            try
            {
                logger.LogMessage("Start Controller:RetailController, Method : OrderCompleteTransaction", FileLogger.MessageType.Info);
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                // The retail result is returned unchanged and serialized by the configured
                // formatter. This action does no header handling and no parsing.
                Object result = objcls.OrderCompleteTransaction(obj);
                logger.LogMessage("End Controller:RetailController, Method : OrderCompleteTransaction", FileLogger.MessageType.Debug);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:RetailController, Method : OrderCompleteTransaction, Exception : " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region Order Info of Enterprise by Trade in Number
        [HttpPost]
        [Route("gateway/get-enterprise-store-order-detail")]
        public async Task<object> GetEnterpriseStoreOrderDetails(EnterpriseStoreOrderInfoRequestModel obj)
        {
            try
            {
                logger.LogMessage("Start Controller:RetailController, Method : GetEnterpriseStoreOrderDetails", FileLogger.MessageType.Info);
                blSelsaNor_Corporate objData = new blSelsaNor_Corporate();
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                // Passes the typed request straight through; only the retail object does the work.
                Object result = objcls.GetEnterpriseStoreOrderDetails(obj);
                logger.LogMessage("End Controller:RetailController, Method : GetEnterpriseStoreOrderDetails", FileLogger.MessageType.Debug);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:RetailController, Method : GetEnterpriseStoreOrderDetails, Exception : " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region Get Device Order Detail Test Grouping
        [HttpPost]
        [Route("gateway/get-device-order-detail-test-grouping")]
        public async Task<object> GetDeviceOrderDetailTestGrouping(OrderDetailTestGroupingRequestModel obj)
        {
            try
            {
                logger.LogMessage("Start Controller:RetailController, Method : GetDeviceOrderDetailTestGrouping", FileLogger.MessageType.Info);
                blSelsaNor_Corporate objData = new blSelsaNor_Corporate();
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                // Returns the retail layer's grouping result as is.
                Object result = objcls.GetDeviceOrderDetailTestGrouping(obj);
                logger.LogMessage("End Controller:RetailController, Method : GetDeviceOrderDetailTestGrouping", FileLogger.MessageType.Debug);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:RetailController, Method : GetDeviceOrderDetailTestGrouping, Exception : " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region Get Selsanor Test Grouping
        [HttpPost]
        [Route("gateway/get-selsanor-test-grouping")]
        public async Task<object> GetSelsanorTestGrouping(OrderDetailTestGroupingRequestModel obj)
        {
            try
            {
                logger.LogMessage("Start Controller:RetailController, Method : GetSelsanorTestGrouping", FileLogger.MessageType.Info);
                blSelsaNor_Corporate objData = new blSelsaNor_Corporate();
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                // Uses the same request model type as the device-order grouping action above, but
                // calls a different retail method.
                Object result = objcls.GetSelsanorTestGrouping(obj);
                logger.LogMessage("End Controller:RetailController, Method : GetSelsanorTestGrouping", FileLogger.MessageType.Debug);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:RetailController, Method : GetSelsanorTestGrouping, Exception : " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        #endregion

        #region get mcheck info diagnostic result
        [HttpPost]
        [Route("gateway/get-mcheck-info-diagnostic-result")]
        public async Task<object> GetMcheckInfoDiagnosticResult(DeviceScanRequestModel obj)
        {
            try
            {
                logger.LogMessage("Start Controller:RetailController, Method : GetMcheckInfoDiagnosticResult", FileLogger.MessageType.Info);
                blSelsaNor_Corporate objData = new blSelsaNor_Corporate();
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                // The retail layer's result is the response body.
                Object result = objcls.GetMcheckInfoDiagnosticResult(obj);
                logger.LogMessage("End Controller:RetailController, Method : GetMcheckInfoDiagnosticResult", FileLogger.MessageType.Debug);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:RetailController, Method : GetMcheckInfoDiagnosticResult, Exception : " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region SaveAssetsDetails
        [HttpPost]
        [Route("gateway/save-assets-detail")]
        public async Task<object> SaveAssetsDetails(AssetsDetail obj)
        {
            try
            {
                // This action and the next write nothing to the log, even on failure, so an
                // exception here leaves no trace beyond the 500.
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                Object result = objcls.SaveAssetsDetails(obj);
                return result;
            }
            catch (Exception)
            {
                // The exception is discarded without being logged; the client receives only the
                // status code.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region Temp rejected retail order
        [HttpPost]
        [Route("gateway/temp-retail-order-rejected")]
        public async Task<object> TempRetailOrderRejected(TempRetailOrderRejected obj)
        {
            try
            {
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                // Returns whatever the retail layer reports for the rejected order.
                Object result = objcls.TempRetailOrderRejected(obj);
                return result;
            }
            catch (Exception)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region GetLostDevices
        [HttpPost]
        [Route("gateway/GetLostDevices")]
        public async Task<object> GetLostDevices(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller : RetailController, Method : GetLostDevices", FileLogger.MessageType.Info);
                blSelsaNor_Retail objComm = new blSelsaNor_Retail();
                // Unlike getBOHDetail, the retail layer returns a typed List<BOH> here, so no JSON
                // parsing is needed. A null list makes the Where call below throw and leads to the
                // 500 branch.
                List<BOH> result = objComm.GetLostDevices(obj);
                HttpRequestHeaders c = Request.Headers;
                // As in getBOHDetail, the headers overwrite the partner and cache-manager IDs only
                // after the retail query has run. A missing CacheManagerID or a non-numeric value
                // leads to the 500 branch.
                if (c.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(c.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(c.GetValues("CacheManagerID").First());
                }
                blSelsaNor_Common obj1 = new blSelsaNor_Common(obj);
                // The category-wide model list is loaded through the common object built with the
                // header-updated request.
                List<PhoneModel> objLstProductSpecialty = obj1.GetAllPhoneModelList_AllCategory();
                // Rows with DeviceID 0 cannot match the inner join below, so they are kept aside
                // and appended afterwards.
                List<BOH> lstFiltered = result.Where(x => x.DeviceID == 0).ToList();
                var query = (from s in result
                             join y in objLstProductSpecialty on s.DeviceID equals y.SKUID
                             select new BOH
                             {
                                 Capacity = y.StorageCapacity.ToString(),
                                 ModelName = y.DeviceModel + " " + (y.StorageCapacity > 0 ? (y.StorageCapacity + " " + y.MeasurementUnitType.ToString()) : ""),
                                 CreatedDate = s.CreatedDate,
                                 OrderDetailID = s.OrderDetailID,
                                 DeviceID = s.DeviceID,
                                 OrderStatus = s.OrderStatus,
                                 QuotedPrice = s.QuotedPrice,
                                 AssetsID = s.AssetsID,
                                 Asset = s.Asset,
                                 BoxID = s.BoxID,
                                 TAC = s.TAC,
                                 SerialNumber = s.SerialNumber
                             }).ToList().Distinct().OrderByDescending(x => x.CreatedDate).ToList();
                // Collapses rows that are equal on the key fields to the newest one; the appended
                // DeviceID-0 rows are never deduplicated.
                var result1 = query.GroupBy(x => new { x.ActualPrice, x.BoxID, x.Capacity, x.CreatedDate, x.DeviceID, x.ModelName, x.OrderDetailID, x.OrderStatus, x.QuotedPrice, x.TAC, x.SerialNumber })
                .Select(grp => grp.First()).ToList();
                result1.AddRange(lstFiltered);
                logger.LogMessage("End Controller : RetailController, Method : GetLostDevices", FileLogger.MessageType.Debug);
                return result1;
            }
            catch (Exception ex)
            {
                // The log line keeps the exception message, but the client sees only the status
                // code.
                logger.LogMessage("Controller : RetailController, Method : GetLostDevices, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region SaveLostDevice
        [HttpPost]
        [Route("gateway/SaveLostDevice")]
        public async Task<object> SaveLostDevice(LostDevice obj)
        {
            try
            {
                logger.LogMessage("Start Controller : RetailController, Method : SaveLostDevice", FileLogger.MessageType.Info);
                blSelsaNor_Retail objComm = new blSelsaNor_Retail();
                // The retail layer's return value is passed through unchanged as the response.
                var result = objComm.SaveLostDevice(obj);
                logger.LogMessage("End Controller : RetailController, Method : SaveLostDevice", FileLogger.MessageType.Debug);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller : RetailController, Method : SaveLostDevice, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region GetAgedDevices
        [HttpPost]
        [Route("gateway/GetAgedDevices")]
        public async Task<object> GetAgedDevices(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller : RetailController, Method : GetAgedDevices", FileLogger.MessageType.Info);
                blSelsaNor_Retail objComm = new blSelsaNor_Retail();
                // Same enrichment flow as GetLostDevices; only the retail query that supplies the
                // rows differs.
                List<BOH> result = objComm.GetAgedDevices(obj);
                HttpRequestHeaders c = Request.Headers;
                // The header IDs reach only the blSelsaNor_Common instance, because the
                // aged-device query has already run.
                if (c.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(c.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(c.GetValues("CacheManagerID").First());
                }
                blSelsaNor_Common obj1 = new blSelsaNor_Common(obj);
                List<PhoneModel> objLstProductSpecialty = obj1.GetAllPhoneModelList_AllCategory();

                // Rows with DeviceID 0 bypass the join and go to the end of the result.
                List<BOH> lstFiltered = result.Where(x => x.DeviceID == 0).ToList();
                var query = (from s in result
                             join y in objLstProductSpecialty on s.DeviceID equals y.SKUID
                             select new BOH
                             {
                                 Capacity = y.StorageCapacity.ToString(),
                                 ModelName = y.DeviceModel + " " + (y.StorageCapacity > 0 ? (y.StorageCapacity + " " + y.MeasurementUnitType.ToString()) : ""),
                                 CreatedDate = s.CreatedDate,
                                 OrderDetailID = s.OrderDetailID,
                                 DeviceID = s.DeviceID,
                                 OrderStatus = s.OrderStatus,
                                 QuotedPrice = s.QuotedPrice,
                                 AssetsID = s.AssetsID,
                                 Asset = s.Asset,
                                 BoxID = s.BoxID,
                                 TAC = s.TAC,
                                 SerialNumber = s.SerialNumber
                             }).ToList().Distinct().OrderByDescending(x => x.CreatedDate).ToList();

                // Rows that differ only in AssetsID or Asset collapse to one, since those fields
                // are not part of the key.
                var result1 = query.GroupBy(x => new { x.ActualPrice, x.BoxID, x.Capacity, x.CreatedDate, x.DeviceID, x.ModelName, x.OrderDetailID, x.OrderStatus, x.QuotedPrice, x.TAC, x.SerialNumber })
                .Select(grp => grp.First()).ToList();
                result1.AddRange(lstFiltered);
                logger.LogMessage("End Controller : RetailController, Method : GetAgedDevices", FileLogger.MessageType.Debug);
                return result1;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller : RetailController, Method : GetAgedDevices, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region GetStatusForBOH
        [HttpPost]
        [Route("gateway/GetStatusForBOH")]
        public async Task<object> GetStatusForBOH(dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller : RetailController, Method : GetStatusForBOH", FileLogger.MessageType.Info);
                blSelsaNor_Retail objComm = new blSelsaNor_Retail();
                // The status rows come back typed, so the same join, sort, group and append steps
                // apply directly.
                List<BOH> result = objComm.GetStatusForBOH(obj);
                HttpRequestHeaders c = Request.Headers;
                // If the EnterPrisePartnerID header is absent, the IDs already in the request body
                // are used for the model lookup.
                if (c.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(c.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(c.GetValues("CacheManagerID").First());
                }
                blSelsaNor_Common obj1 = new blSelsaNor_Common(obj);
                List<PhoneModel> objLstProductSpecialty = obj1.GetAllPhoneModelList_AllCategory();
                // DeviceID-0 rows are kept aside because the inner join would otherwise drop them.
                List<BOH> lstFiltered = result.Where(x => x.DeviceID == 0).ToList();

                var query = (from s in result
                             join y in objLstProductSpecialty on s.DeviceID equals y.SKUID
                             select new BOH
                             {
                                 Capacity = y.StorageCapacity.ToString(),
                                 ModelName = y.DeviceModel + " " + (y.StorageCapacity > 0 ? (y.StorageCapacity + " " + y.MeasurementUnitType.ToString()) : ""),
                                 CreatedDate = s.CreatedDate,
                                 OrderDetailID = s.OrderDetailID,
                                 DeviceID = s.DeviceID,
                                 OrderStatus = s.OrderStatus,
                                 QuotedPrice = s.QuotedPrice,
                                 AssetsID = s.AssetsID,
                                 Asset = s.Asset,
                                 BoxID = s.BoxID,
                                 TAC = s.TAC,
                                 SerialNumber = s.SerialNumber
                             }).ToList().Distinct().OrderByDescending(x => x.CreatedDate).ToList();

                // The result is newest first for the joined rows, followed by the DeviceID-0 rows
                // in their original order.
                var result1 = query.GroupBy(x => new { x.ActualPrice, x.BoxID, x.Capacity, x.CreatedDate, x.DeviceID, x.ModelName, x.OrderDetailID, x.OrderStatus, x.QuotedPrice, x.TAC, x.SerialNumber })
                .Select(grp => grp.First()).ToList();
                result1.AddRange(lstFiltered);
                logger.LogMessage("End Controller : RetailController, Method : GetStatusForBOH", FileLogger.MessageType.Debug);
                return result1;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller : RetailController, Method : GetStatusForBOH, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region getBohNotificationDetails        
        [HttpPost]
        [Route("gateway/getBohNotificationDetails")]
        public async Task<object> getBohNotificationDetails(BohNotificationModel obj)
        {
            try
            {
                logger.LogMessage("Start Controller:RetailController, Method : getBohNotificationDetails", FileLogger.MessageType.Info);
                blSelsaNor_Retail objcls = new blSelsaNor_Retail();
                // The notification details come back as a JSON string, which the next line parses
                // into a token tree for the response.
                dynamic result = objcls.getBohNotificationDetails(obj);
                dynamic notifications = JsonConvert.DeserializeObject<object>(result);

                logger.LogMessage("End Controller:RetailController, Method : getBohNotificationDetails", FileLogger.MessageType.Debug);
                return notifications;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:RetailController, Method : getBohNotificationDetails, Exception : " + ex.Message.ToString(), FileLogger.MessageType.Error);
                // A parse failure on the notification string also ends here, giving a bodiless
                // 500.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion
    }
}
