/*
 * Two Web API actions look up a device's order details through the warehouse business layer. They
 * also annotate the last result when it is FMIP locked, lost or stolen, or zero-value with
 * IsZeroValuePDF also set. Each action clears EnterprisePartnerID on the request and runs its own
 * search. It then sets a warning message and saves a warehouse label PDF for the given
 * OrderDetailID. Only if that save succeeds does it fetch the print label from the shipment layer,
 * using the incoming request headers. The caller gets either the list or a bare 500 response,
 * hence the object return type.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using SelsaNor_ModelLayer;
using BussinessLayer.Channels;
using System.Net.Http.Headers;
using System.Windows;
using FileLogger;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        #region SearchOrderDetailsByMiddleCode
        /// <summary>
        /// API to search order details by middle code
        /// </summary>
        /// <param name="obj">Enterprise partner code as SalesOrderNumber, IMEI</param>
        /// <returns>List of order details</returns>
        public async Task<object> SearchOrderDetailsByMiddleCode(dynamic obj)
        {
            try
            {
                // The headers are captured up front because GetPrintLabel needs them at the end of
                // the flow.
                HttpRequestHeaders headers = Request.Headers;
                // The partner ID is forced to 0 on the incoming object before it reaches both the
                // constructor and the search, so any value the caller sent is overridden.
                obj.EnterprisePartnerID = 0;
                blSelsaNor_Warehouse objJalriRa = new blSelsaNor_Warehouse(obj);
                List<OrderDetails> lstOrderDetails = objJalriRa.SearchOrderDetailsMiddleCode(null, obj);
                // Only the last entry of the list is checked and changed; a search that finds no
                // order answers the empty list.
                if (lstOrderDetails.Count == 0) return lstOrderDetails;
                OrderDetails lastOrder = lstOrderDetails[lstOrderDetails.Count - 1];
                // The messages below are tested in a fixed order: FMIP locked, then lost or
                // stolen, then zero value. A device that is both locked and lost therefore gets
                // only the FMIP text.
                if (lastOrder.IsFMIPLocked || lastOrder.IsLostStolen || (lastOrder.IsZeroValue && lastOrder.IsZeroValuePDF))
                {
                    blSelsaNor_Online objOnlineB = new blSelsaNor_Online();
                    blSelsaNor_Shipment blSelsaNorShipment = new blSelsaNor_Shipment();
                    if (lastOrder.IsFMIPLocked)
                    {
                        lastOrder.FMIPMessage = "This device is FMIP locked.";
                    }
                    else if (lastOrder.IsLostStolen)
                    {
                        lastOrder.FMIPMessage = "This device has found Lost & Stolen.";
                    }
                    else if (lastOrder.IsZeroValue)
                    {
                        lastOrder.FMIPMessage = "Recycled device - zero value scrap.";
                    }
                    // Saving must succeed before the label is fetched. If it returns false,
                    // PDFImage stays as the search left it, and the list is still returned with
                    // the message set.
                    bool labelSaved = objOnlineB.SaveWarehouseLabelPDF(lastOrder, Convert.ToInt32(obj.OrderDetailID));

                    if (labelSaved)
                    {
                        // lastOrder is the list's own element, so the label shows up in the
                        // returned list without reassigning it.
                        lastOrder.PDFImage = blSelsaNorShipment.GetPrintLabel(lastOrder, headers);
                    }
                }
                return lstOrderDetails;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : SearchOrderDetails, Exception : " + ex.Message, MessageType.ERROR);
                // Any failure, including a non-numeric OrderDetailID, returns a bare
                // 500 with only the message logged.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #region SearchOrderDetails
        /// <summary>
        /// API to search order details by ID
        /// </summary>
        /// <param name="obj">Enterprise partner code as SalesOrderNumber, IMEI</param>
        /// <returns>List of order details</returns>
        public async Task<object> SearchOrderDetails_Frank(dynamic obj)
        {
            try
            {
                HttpRequestHeaders headers = Request.Headers;
                obj.EnterprisePartnerID = 0;
                blSelsaNor_Warehouse objJalriRa = new blSelsaNor_Warehouse(obj);
                // The flow matches SearchOrderDetailsByMiddleCode except that the _Frank search
                // variant supplies the list.
                List<OrderDetails> lstOrderDetails = objJalriRa.SearchOrderDetailsMiddleCode_Frank(null, obj);
                if (lstOrderDetails.Count == 0) return lstOrderDetails;
                if (lstOrderDetails[lstOrderDetails.Count - 1].IsFMIPLocked || lstOrderDetails[lstOrderDetails.Count - 1].IsLostStolen || (lstOrderDetails[lstOrderDetails.Count - 1].IsZeroValue && lstOrderDetails[lstOrderDetails.Count - 1].IsZeroValuePDF))
                {
                    blSelsaNor_Online objOnlineB = new blSelsaNor_Online();
                    blSelsaNor_Shipment blSelsaNorShipment = new blSelsaNor_Shipment();
                    // OrderDetails must be a class, since PDFImage is later assigned through the
                    // list indexer. AddlOrderDetails is therefore the same object, and the
                    // messages set on it land in the returned list.
                    var AddlOrderDetails = lstOrderDetails[lstOrderDetails.Count - 1];
                    if (lstOrderDetails[lstOrderDetails.Count - 1].IsFMIPLocked)
                    {
                        AddlOrderDetails.FMIPMessage = "This device is FMIP locked.";
                    }
                    else if (lstOrderDetails[lstOrderDetails.Count - 1].IsLostStolen)
                    {
                        AddlOrderDetails.FMIPMessage = "This device has found Lost & Stolen.";
                    }
                    else if (lstOrderDetails[lstOrderDetails.Count - 1].IsZeroValue)
                    {
                        AddlOrderDetails.FMIPMessage = "Recycled device - zero value scrap.";
                    }
                    // Convert.ToInt32 on the dynamic OrderDetailID throws for non-numeric input,
                    // which sends control to the catch block.
                    bool isSuccess = objOnlineB.SaveWarehouseLabelPDF(AddlOrderDetails, Convert.ToInt32(obj.OrderDetailID));

                    if (isSuccess)
                    {
                        var base64PDFString = blSelsaNorShipment.GetPrintLabel(AddlOrderDetails, headers);

                        lstOrderDetails[lstOrderDetails.Count - 1].PDFImage = base64PDFString;
                    }
                }
                return lstOrderDetails;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : SearchOrderDetails, Exception : " + ex.Message, MessageType.ERROR);
                // An HttpResponseMessage is returned in place of the list, and only the exception
                // message is logged.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        #endregion
    }
}
