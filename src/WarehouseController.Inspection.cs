/*
 * Exposes POST actions on the warehouse controller for device re-inspection, saving inspections,
 * fetching a label and listing device statuses. Most actions read the request headers, pass the
 * posted payload and those headers to a business-layer object, deserialize the JSON text it
 * returns into a list of box details and return that list. The two save actions also fetch a print
 * label and attach it to the first entry. In the actions wrapped in try/catch, a failure is logged
 * through the shared logger and turned into a 500 response. The status action instead reduces the
 * Authorization header to a token, loads the status list and narrows it with an optional filter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using FileLogger;
using BussinessLayer.Channels;
using CelleDe_ModelLayer;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using System.Text.RegularExpressions;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        #region digital health check device from warehouse
        [System.Web.Http.HttpPost]
        [ActionName("WarehouseDeviceReInspection")]
        public async Task<Object> WarehouseDeviceReInspection(dynamic obj)
        {
            try
            {
                HttpRequestHeaders ReqHeader = Request.Headers;
                blCellDe_Warehouse bllWrhsDevice = new blCellDe_Warehouse();
                // The business layer returns JSON text, which the next line turns into box
                // details; the headers are passed through unchanged.
                dynamic objectResult = bllWrhsDevice.WarehouseDeviceReInspection(obj, ReqHeader);
                List<CellDe_ModelLayer.BoxDetail> DeviceData = JsonConvert.DeserializeObject<List<CellDe_ModelLayer.BoxDetail>>(objectResult);

                if (DeviceData != null && DeviceData.Count > 0)
                {
                    // Only the first row's error fields are checked: both zero counts as success,
                    // and only then is a log line written, while the list is returned either way.
                    if (DeviceData[0].ERRORLINE == 0 && DeviceData[0].ERRORNUMBER == 0)
                    {
                        logger.LogMessage("API:ValviZa, Method : WarehouseDeviceReInspection, Call to SendLocationNotification  ", FileLogger.MessageType.Normal);

                    }
                }

                return DeviceData;

            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : WarehouseResetDevice, Exception : " + ex.Message, FileLogger.MessageType.Error);
                // Any exception, including a failed deserialization, yields a bare 500 with no
                // body, and the message reaches only the log.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }
        #endregion

        #region digital health check save DLL
        [System.Web.Http.HttpPost]
        [ActionName("SaveInspection")]
        public async Task<Object> SaveInspection(OrderDetails obj)
        {
            try
            {
                HttpRequestHeaders ReqHeader = Request.Headers;
                blCellDe_Warehouse bllWrhsSaveInspection = new blCellDe_Warehouse();
                blCellDe_Shipment bllWrhsGetBPACLabel = new blCellDe_Shipment();
                dynamic objData = bllWrhsSaveInspection.SaveInspection(obj, ReqHeader);
                List<CellDe_ModelLayer.BoxDetail> BPDetailData = JsonConvert.DeserializeObject<List<CellDe_ModelLayer.BoxDetail>>(objData);
                CellDe_ModelLayer.labelModel model = new CellDe_ModelLayer.labelModel();

                // The label is requested only after the save call returns, using the same order
                // details and headers as the save.
                model.PDFImage = bllWrhsGetBPACLabel.GetPrintLabel(obj, ReqHeader);
                if (model.PDFImage != null)
                {
                    // The PDF goes onto the first box entry only; when no label comes back, every
                    // entry keeps whatever PDFImage the deserialized JSON gave it.
                    BPDetailData[0].PDFImage = model.PDFImage;
                }
                return BPDetailData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : SaveInspection, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region to GET THE LASTEST PRINT BPDETAIL LABEL accept order id / Box id
        [System.Web.Http.HttpPost]
        [ActionName("GetLabelInfo")]
        public async Task<Object> GetLabelInfo(int OrderDetailID)
        {
            try
            {
                HttpRequestHeaders ReqHeader = Request.Headers;
                blCellDe_Common bllLabel = new blCellDe_Common();
                GetLabelResponseModel BPDetailData = new GetLabelResponseModel();
                // Only the order detail id reaches the label builder, and its response model is
                // returned as it comes back.
                BPDetailData = bllLabel.CreateBPACLabel(OrderDetailID);
                return BPDetailData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetLabelInfo, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion


        #region digital health check save DLL
        [System.Web.Http.HttpPost]
        [ActionName("SaveInspection_Tortevio")]
        public async Task<Object> SaveInspectionTortevio(OrderDetails obj)
        {
            try
            {
                HttpRequestHeaders ReqHeader = Request.Headers;
                blCellDe_Warehouse bllWrhsSaveInspection = new blCellDe_Warehouse();
                blCellDe_Shipment bllWrhsGetBPACLabel = new blCellDe_Shipment();
                // Follows the same flow as SaveInspection but stores through the Tortevio save
                // routine, while the label still comes from the shipment layer's GetPrintLabel.
                dynamic objData = bllWrhsSaveInspection.SaveInspection_Tortevio(obj, ReqHeader);
                List<CellDe_ModelLayer.BoxDetail> BPDetailData = JsonConvert.DeserializeObject<List<CellDe_ModelLayer.BoxDetail>>(objData);
                CellDe_ModelLayer.labelModel model = new CellDe_ModelLayer.labelModel();

                model.PDFImage = bllWrhsGetBPACLabel.GetPrintLabel(obj, ReqHeader);
                if (model.PDFImage != null)
                {
                    BPDetailData[0].PDFImage = model.PDFImage;
                }
                return BPDetailData;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : SaveInspection, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion
        #region to get all the device status details
        [System.Web.Http.HttpPost]
        [ActionName("DevicesStatus")]
        public async Task<Object> DevicesStatus(dynamic obj)
        {

            // This action has no try/catch, so a missing Authorization header or a failing load
            // propagates to Web API's own error handling instead of the logged 500 the other
            // actions use.
            HttpRequestHeaders ReqHeader = Request.Headers;
                     
                blCellDe_Warehouse bll = new blCellDe_Warehouse();
                CelleDe_ModelLayer.Common objcall = new CelleDe_ModelLayer.Common();
                objcall.MethodName = "DevicesStatus";

                ReqHeader.GetValues("Authorization").First();
                // Every character that is not an ASCII letter, digit or space is removed, so
                // "Bearer abc.def-1" becomes "Bearer abcdef1".
                string strToken = Regex.Replace(ReqHeader.GetValues("Authorization").First(), @"[^a-zA-Z0-9 ]+", "");
                // bp_id is read dynamically from the posted JSON body.
                IEnumerable<DeviceStatusResponse> objdata = bll.GetDevicesStatusList(obj.bp_id, strToken);

                if (objcall.MethodName == "DevicesStatus")
                {
                    // Filter is optional: when the body has no Filter property, the
                    // null-conditional leaves filter null and the full list is returned.
                    FilterData filter = obj.Filter?.ToObject<FilterData>();
                    if (filter != null)
                    {
                        if (filter.SearchType == "OrderNumber")
                        {
                            // SearchText is parsed again for each row; text such as "12a" fails
                            // TryParse and empties the result instead of throwing.
                            objdata = objdata.Where(x => int.TryParse(filter.SearchText, out int orderID) && x.OrderID == orderID).ToList();
                        }
                        else if (filter.SearchType == "OrderDetailID")
                        {
                            objdata = objdata.Where(x => int.TryParse(filter.SearchText, out int orderDetailID) && x.OrderDetailID == orderDetailID).ToList();
                        }
                        else if (filter.SearchType == "EmailId")
                        {
                            // This is an exact, case-sensitive string comparison.
                            objdata = objdata.Where(x => x.EmailId == Convert.ToString(filter.SearchText)).ToList();
                        }
                        else if (filter.SearchType == "IMEI")
                        {
                            objdata = objdata.Where(x => x.IMEI == filter.SearchText).ToList();
                        }
                        else if (filter.SearchType == "SerialNumber")
                        {
                            objdata = objdata.Where(x => x.SerialNumber == filter.SearchText).ToList();
                        }
                        else if (filter.SearchType == "DeviceModel")
                        {
                            // Contains is an ordinal, case-sensitive substring match, so "Gal"
                            // matches "Galaxy S9" but "gal" does not.
                            objdata = objdata.Where(x => x.DeviceModel.Contains(filter.SearchText)).ToList();
                        }
                        else if (filter.SearchType == "BoxName")
                        {
                            objdata = objdata.Where(x => x.BoxName.Contains(filter.SearchText)).ToList();
                        }
                        else if (filter.SearchType == "PhoneGrade")
                        {
                            objdata = objdata.Where(x => x.PhoneGrade == filter.SearchText).ToList();
                        }
                        else if (filter.SearchType == "Status")
                        {
                            // The Status search compares against the filter's DeviceStatus, not
                            // its SearchText.
                            objdata = objdata.Where(x => x.OrderDetailStatus == filter.DeviceStatus).ToList();
                        }
                    }
                }
                // A SearchType that matches none of the branches leaves the list unfiltered.
                return objdata;
        }
        #endregion
    }
}
