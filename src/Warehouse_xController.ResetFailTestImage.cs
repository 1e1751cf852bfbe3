/*
 * Handles a POST that resets faulty warehouse test images: the request model goes to the warehouse
 * business layer, whose JSON string reply is deserialized into a response message and returned.
 * Both the request and the raw reply are written to the debug log. Any exception is logged and
 * replaced with a generic failure message.
 */
using System;
using BussinessLayer.Channels;
using System.Net.Http;
using System.Net;
using System.Net.Http.Headers;
using FileLogger;
using SelsaNor_ModelLayer;
using Newtonsoft.Json;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public partial class Warehouse_xController : ApiController
    {
        [HmacAuthentication]
        [HttpPost]
        [Route("api/Warehouse_xResetFailTestImage")]
        public async System.Threading.Tasks.Task<HttpResponseMessage> Warehouse_xResetFailTestImage(WarehouseFaultyImagesResetModel obj)
        {
            // Created before the try block so the catch block has an object to fill in even if the
            // business call or deserialization throws.
            Warehouse_xResponseMessage record = new Warehouse_xResponseMessage();
            try
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xDeviceController , Method : Warehouse_xResetFailTestImage", MessageType.DEBUG);
                blSelsaNor_Warehouse busLayer = new blSelsaNor_Warehouse();
                string response = busLayer.Warehouse_xResetFailTestImage(obj);
                record = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(response);
                logger.LogMessage("mCheck-Gateway : Warehouse_xDeviceController ,Method : Warehouse_xResetFailTestImage, Response:" + response, MessageType.DEBUG);
                return Request.CreateResponse(HttpStatusCode.OK, record);
            }
            catch (Exception ex)
            {
                logger.LogMessage("mCheck-Gateway : Warehouse_xDeviceController , Method : Warehouse_xResetFailTestImage , Exception : " + ex.Message.ToString(), MessageType.ERROR);
                // Each field the caller reads is set here, so the reply never carries a partly
                // filled result.
                record.IsSuccess = false;
                record.Message = "Something went wrong.Please try again later";
                record.Data = null;
                // The exception's details are not sent to the caller.
                record.Error = null;
                // This path also answers HTTP 200, so callers can tell failure only through
                // IsSuccess.
                return Request.CreateResponse(HttpStatusCode.OK, record);
            }
        }
    }
}
