/*
 * Web API actions on the warehouse controller take a dynamic JSON body, pass it to business-layer
 * warehouse objects and return what those objects produce. The order search adds a step of its
 * own. It labels the last order detail it finds when that detail is flagged, and for a flagged
 * detail it saves a warehouse label PDF and attaches the printed label. The status update and
 * return-to-seller actions get JSON text back from the business layer and deserialize it before
 * returning. Every action catches any exception, logs its message at Debug level and answers HTTP
 * 500 with no body.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using Newtonsoft.Json;
using FileLogger;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Net.Http.Headers;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;

namespace ValviZa.Controllers
{
  public partial class WarehouseController : ApiController
  {
    /// <summary>
    /// The partner ID is forced to 0 before the warehouse object is built, so any value the caller
    /// sent is overwritten. The same body is then passed to both the constructor and the search.
    /// </summary>
    [HttpPost]
    [ActionName("SearchOrderDetails")]
    public async Task<object> SearchOrderDetails(dynamic obj)
    {
      try
      {
        // The request headers are kept because GetPrintLabel needs them further down.
        var header = Request.Headers;
        obj.EnterprisePartnerID = 0;
        blSelsaNor_Warehouse objblSelsaNor_Warehouse = new blSelsaNor_Warehouse(obj);
        List<OrderDetails> lstOrderdetail = objblSelsaNor_Warehouse.SearchOrderDetailsMiddleCode_Rematra(null, obj);
        #region check L&S and FMIP
        // Only the last item in the list is checked and labelled; any earlier items are returned
        // unchanged. A search that finds no order answers the empty list.
        if (lstOrderdetail.Count == 0) return lstOrderdetail;
        // A zero-value device qualifies only if IsZeroValuePDF is also set. For example, a detail
        // with IsZeroValue true, IsZeroValuePDF false and no lock or loss flag gets no label.
        if (lstOrderdetail[lstOrderdetail.Count - 1].IsFMIPLocked ||
            lstOrderdetail[lstOrderdetail.Count - 1].IsLostStolen ||
            (lstOrderdetail[lstOrderdetail.Count - 1].IsZeroValue &&
             lstOrderdetail[lstOrderdetail.Count - 1].IsZeroValuePDF))
        {
          blSelsaNor_Online objblSelsaNor_Online = new blSelsaNor_Online();
          blSelsaNor_Shipment objblSelsaNor_Shipment = new blSelsaNor_Shipment();
          // objOnl is the same object as the last list element, so the message and location set
          // below reach SaveWarehouseLabelPDF and the returned list alike.
          var objOnl = lstOrderdetail[lstOrderdetail.Count - 1];
          // The checks run in priority order. A device that is both FMIP-locked and lost gets only
          // the FMIP message and "Awaiting FMIP unlock".
          if (lstOrderdetail[lstOrderdetail.Count - 1].IsFMIPLocked)
          {
            objOnl.FMIPMessage = "This device is FMIP locked.";
            lstOrderdetail[lstOrderdetail.Count - 1].DeviceLocation = "Awaiting FMIP unlock";
          }
          else if (lstOrderdetail[lstOrderdetail.Count - 1].IsLostStolen)
          {
            objOnl.FMIPMessage = "This device has found Lost & Stolen.";
            lstOrderdetail[lstOrderdetail.Count - 1].DeviceLocation = "Awaiting LBS Response";
          }
          else if (lstOrderdetail[lstOrderdetail.Count - 1].IsZeroValue)
          {
            objOnl.FMIPMessage = "Recycled device - zero value scrap.";
          }
          // to create PDF.
          if (objblSelsaNor_Online.SaveWarehouseLabelPDF(objOnl, Convert.ToInt32(obj.OrderDetailID)))
          {
            // The label is fetched only if the PDF save succeeded. The ID passed to the save comes
            // from the request body's OrderDetailID, not from the found item.
            string pdf = objblSelsaNor_Shipment.GetPrintLabel(objOnl, header);
            lstOrderdetail[lstOrderdetail.Count - 1].PDFImage = pdf;
          }
        }
        #endregion
        return lstOrderdetail;
      }
      catch (Exception ex)
      {
        logger.LogMessage("API:ValviZa, Method : SearchOrderDetails, Exception : " + ex.Message, MessageType.Debug);
        return Request.CreateResponse(HttpStatusCode.InternalServerError);
      }
    }


    [HttpPost]
    [ActionName("ValidateFMIP")]
    public async Task<object> ValidateFMIP(dynamic obj)
    {
      try
      {
        var header = Request.Headers;
        blSelsaNor_Warehouse objblSelsaNor_Warehouse = new blSelsaNor_Warehouse(obj);        
        // Unlike the search, this action leaves EnterprisePartnerID as the caller sent it.
        List<OrderDetails> lstOrderdetail = objblSelsaNor_Warehouse.CheckLost_FMIP(null, obj);        
        return lstOrderdetail;
      }
      catch (Exception ex)
      {
        logger.LogMessage("API:ValviZa, Method : ValidateFMIP, Exception : " + ex.Message, MessageType.Debug);
        return Request.CreateResponse(HttpStatusCode.InternalServerError);
      }
    }


    [HttpPost]
    [ActionName("UpdateOrderDetailStatus")]
    public async Task<object> UpdateOrderDetailStatus(dynamic obj)
    {
      try
      {
        blSelsaNor_Warehouse objblSelsaNor_Warehouse = new blSelsaNor_Warehouse();
        var dtJson = objblSelsaNor_Warehouse.UpdateOrderDetailStatus(obj);
        // The rows are deserialized as untyped objects, so whatever shape the business layer
        // produced passes straight through to the caller.
        List<object> lstResult = JsonConvert.DeserializeObject<List<object>>(dtJson);        
        return lstResult;
      }
      catch (Exception ex)
      {
        logger.LogMessage("API:ValviZa, Method : UpdateOrderDetailStatus, Exception : " + ex.Message, MessageType.Debug);
        return Request.CreateResponse(HttpStatusCode.InternalServerError);
      }
    }


    /// <summary>
    /// returns the order to the seller; the SendLocationNotification call is only logged
    /// </summary>
    /// <param name="obj"></param>
    /// <returns></returns>
    [HttpPost]
    [ActionName("ReturnToSeller")]
    public async Task<object> ReturnToSeller(dynamic obj)
    {
      try
      {
        blSelsaNor_Warehouse objblSelsaNor_Warehouse = new blSelsaNor_Warehouse();
        var dtJson = objblSelsaNor_Warehouse.ReturnToSeller(obj);
        List<BoxDetail> lstResult = JsonConvert.DeserializeObject<List<BoxDetail>>(dtJson);
        // Success means the first row has ERRORLINE and ERRORNUMBER both 0, and only then is the
        // notification line logged. The list is returned either way, including rows that carry
        // error numbers.
        if (lstResult != null && lstResult.Count > 0 && lstResult[0].ERRORLINE == 0 && lstResult[0].ERRORNUMBER == 0)
        {
          logger.LogMessage("API:ValviZa, Method : ReturnToSeller, Call to SendLocationNotification  ", MessageType.Normal);
        }
        return lstResult;
      }
      catch (Exception ex)
      {
        logger.LogMessage("API:ValviZa, Method : ReturnToSeller, Exception : " + ex.Message, MessageType.Debug);
        return Request.CreateResponse(HttpStatusCode.InternalServerError);
      }
    }
  }
}
