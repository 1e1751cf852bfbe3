/*
 * Three controller helpers that each log a start message, do their work, log an end message and
 * return an object. On any exception they log the message as an error and return an HTTP 500
 * response instead. The customer lookup and update each create a new blSelsaNor_Online for their
 * call. Declaring object as the result type lets one method return either a payload or an
 * HttpResponseMessage.
 */
using ValviZa.Utility;
using System;
using System.Net;
using System.Net.Http;
using System.Web.Http;
using FileLogger;
using BussinessLayer.Channels;
using Newtonsoft.Json;
using SelsaNor_ModelLayer;

namespace ValviZa.Controllers
{
    public partial class CommonController : ApiController
    {
        /// <summary>
        /// Wraps the ID in an OrderDetails, the type the business layer's lookup takes, and returns
        /// its string reply unparsed, so callers get raw text rather than a JSON object.
        /// </summary>
        async System.Threading.Tasks.Task<object> GetCustomerDetails(int CustomerID)
        {
            try
            {
                logger.LogMessage("Start Controller : CommonController, Method : GetCustomerDetails", MessageType.Info);
                blSelsaNor_Online objBlMobile = new BussinessLayer.Channels.blSelsaNor_Online();

                OrderDetails objDetails = new OrderDetails();

                objDetails.CustomerID = CustomerID;
                string result = objBlMobile.GetCustomerDetails(objDetails);

                logger.LogMessage("End Controller : CommonController, Method : GetCustomerDetails", MessageType.Success);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller : CommonController, Method : GetCustomerDetails, Exception :  " + ex.Message.ToString(), MessageType.Error);
                // The exception is not rethrown; callers see only a bodiless 500, and the
                // exception message goes only to the log.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }
        }

        /// <summary>
        /// Passes the request model straight to the business layer, then parses its string reply as
        /// dynamic JSON.
        /// </summary>
        async System.Threading.Tasks.Task<object> UpdateCustomerDetails(OnlineCustomerRequestModal objDetails)
        {
            try
            {

                logger.LogMessage("Start Controller:CommonController, Method : UpdateCustomerDetails", MessageType.Info);
                blSelsaNor_Online objBlMobile = new blSelsaNor_Online();
                var response = objBlMobile.UpdateCustomerDetails(objDetails);
                // A reply that is not valid JSON throws here and ends in the catch, so it becomes
                // a 500 as well.
                var result = JsonConvert.DeserializeObject<dynamic>(response);
                logger.LogMessage("End Controller:CommonController, Method : UpdateCustomerDetails", MessageType.Success);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : UpdateCustomerDetails,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }
        }

        async System.Threading.Tasks.Task<object> SendLocationNotification()
        {
            try
            {

                logger.LogMessage("Start Controller:CommonController, Method : SendLocationNotification", MessageType.Info);
                // Builds its result from a false flag and a fixed message, without calling the
                // business layer.
                var result = new CommonOperationResponse<bool, string>(false, "Error while sending notification");
                logger.LogMessage("End Controller:CommonController, Method : SendLocationNotification", MessageType.Success);
                return result;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : SendLocationNotification,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
