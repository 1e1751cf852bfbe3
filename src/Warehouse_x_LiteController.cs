/*
 * Handles a login call by passing the raw JSON body to a business-layer object and parsing the
 * JSON it returns into a login response. When that response has a user with a positive
 * SubscriberProductID, it makes a second business-layer call for that product's diagnostic tests
 * and attaches them to the login response before returning it.
 */
using BussinessLayer.Channels;
using ValviZa.oAuthProvider;
using SelsaNor_ModelLayer;
using FileLogger;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public class Warehouse_x_LiteController : ApiController
    {
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;


        [HmacAuthentication]
        [HttpPost]
        [Route("api/Warehouse_x_Lite_Login")]
        public async Task<object> Warehouse_x_Lite_Login(dynamic obj)
        {
            try
            {
                blSelsaNor_Warehouse_x_Lite blCelle = new blSelsaNor_Warehouse_x_Lite();
                var headers = this.Request.Headers;
                logger.LogMessage("API:ValviZa, Method : Warehouse_x_Lite_Login , Call To Warehouse_x_Lite_Login", MessageType.NORMAL);
             
                // A null parse result skips the test lookup and is still returned as it is.
                SelsaNor_ModelLayer.Warehouse_x_Lite_LoginResponseModel data1 = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_x_Lite_LoginResponseModel>(blCelle.Warehouse_x_Lite_Login(obj));
                if (data1 != null)
                {
                    // An ID of zero or below, or a missing user, means no diagnostic tests are
                    // fetched, and the login data is returned without them.
                    if (data1.user != null && data1.user.SubscriberProductID > 0)
                    {
                        // The result is dynamic, so it is bound at run time and must be JSON text
                        // when passed to DeserializeObject below.
                        dynamic DiagnosticTestCheck = blCelle.Warehouse_x_Lite_GetDiagnosticTests(data1.user.SubscriberProductID);
                        SelsaNor_ModelLayer.Warehouse_xResponseMessage data = new SelsaNor_ModelLayer.Warehouse_xResponseMessage();
                        // These defaults are replaced or ignored, and only a non-null parsed test
                        // list reaches data1.
                        SelsaNor_ModelLayer.Warehouse_x_Lite_DiagnosticTestsResponseModel data2 = new SelsaNor_ModelLayer.Warehouse_x_Lite_DiagnosticTestsResponseModel();
                        if (DiagnosticTestCheck != null)
                        {
                            data = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_xResponseMessage>(DiagnosticTestCheck);
                            // Data holds the test list as a nested JSON value; it is turned back
                            // into text and parsed again; a null Data (no tests) leaves no list.
                            data2 = data.Data == null ? null : JsonConvert.DeserializeObject<SelsaNor_ModelLayer.Warehouse_x_Lite_DiagnosticTestsResponseModel>(data.Data.ToString());
                            if (data2 != null)
                            {
                                data1.diagnosticTests = data2;
                            }

                        }
                    }
                }
                // This is logged whenever no exception was thrown, including when data1 is null.
                logger.LogMessage("API:ValviZa, Method : Warehouse_xLogin , Success", MessageType.NORMAL);
                return data1;




            }
            catch (Exception ex)
            {

                logger.LogMessage("API:ValviZa, Method : Warehouse_xLogin , Call to Warehouse_XLogin Exception : " + ex.Message, MessageType.EXCEPTION);
                // Unlike the firmware gateway, a failure here is reported through the HTTP status
                // with no response body.
                return this.Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }





    }
}
