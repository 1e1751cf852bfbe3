/*
 * Takes a posted prepaid-number activation request, logs it, passes it to
 * OnlineRequestBL.RequestPrepaidConsumerNumber and logs the result. The business result is cut
 * down to a message and a true/false status in a 200 OK reply.
 */
using System;
using System.Net.Http;
using System.Web.Http;
using System.Threading.Tasks;
using BussinessLayer;
using SelsaNor_ModelLayer;
using ValviZa.Utility;
using System.Net.Http.Headers;
using System.Resources;
using System.Net.Http.Formatting;
using System.Web.Http.Filters;
namespace ValviZa.Controllers
{
    public partial class OnlineController : ApiController
    {
        [HttpPost]
        public async Task<object> ActivatePrepaidNumberRequest([FromBody]OnlineCustomerRequestModal obj)
        {
            // With a null body the business call is skipped, so this empty object's own Message
            // reaches the reply.
            CommonOutPut output = new CommonOutPut();
            bool boolean = false;
            if (obj != null)
            {
                loger.LogMessage("InputServices API Request : " + Helpers.GetJsonString<OnlineCustomerRequestModal>(obj), FileLogger.MessageType.Request);
                output = await new OnlineRequestBL().RequestPrepaidConsumerNumber(obj);
                loger.LogMessage("InputServices API Response : " + Helpers.GetJsonString<CommonOutPut>(output), FileLogger.MessageType.Response);
            }
            // A null business result becomes a generic retry message.
            if (output == null)
            {
                output = new CommonOutPut();
                output.Message = "Something went wrong.Please try again later";
            }
            // Status is true only when output.Status matches the Success name under
            // IsEqualIgnoreCaseandSpace.
            if (output != null && output.Status.IsEqualIgnoreCaseandSpace(ResponseType.Success.ToString()))
                boolean = true;
            // Only Message and the boolean leave this method; the other fields of output are
            // dropped.
            return Ok(new
            {
                Message = output.Message,
                Status = boolean
            });
        }
    }
}
