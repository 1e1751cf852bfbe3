/*
 * Exposes an API endpoint that fills in enterprise partner and cache manager IDs from request
 * headers, asks the business layer for phone grading details, and returns the result as parsed
 * JSON.
 */
using BussinessLayer.Channels;
using ValviZa.Utility;
using CellDe_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public partial class CommonController : ApiController
    {
        public async Task<object> GetMcheckPhoneGradingDetail([FromBody]dynamic obj)
        {
            try
            {
                logger.LogMessage("Start Controller:CommonController, Method : GetMcheckPhoneGradingDetail", MessageType.FunctionEntry);
                // When the partner header is present, both IDs are written onto the dynamic
                // request body, so the business layer gets them from the body alone. Only the
                // first value of each header is used.
                if (Request.Headers.Contains("EnterPrisePartnerID"))
                {
                    var getentDetails = Request.Headers.GetValues("EnterPrisePartnerID").First();
                    obj.EnterprisePartnerID = Convert.ToInt32(getentDetails);
                    var getCacheDetails = Request.Headers.GetValues("CacheManagerID").First();
                    obj.CacheManagerID = Convert.ToInt32(getCacheDetails);

                }
                blCellDe_Common blObj = new blCellDe_Common(obj);
                var gradeResult = blObj.GetMcheckPhoneGradingDetail(obj);
                // gradeResult is a JSON string. Parsing it into a token tree makes Web API send it
                // as a JSON body instead of one quoted string.
                var returnResult = JsonConvert.DeserializeObject<object>(gradeResult);

                logger.LogMessage("End Controller:CommonController, Method : GetMcheckPhoneGradingDetail", MessageType.FunctionExit);
                return returnResult;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetMcheckPhoneGradingDetail,Exception : " + ex.Message, MessageType.Error);
                // Any failure, including a non-numeric header value, yields an empty 500 response.
                // Only the exception message is logged.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
