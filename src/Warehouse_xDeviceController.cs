/*
 * Exposes HMAC-guarded Web API actions for warehouse device data, answering each request by one of
 * two routes. Some actions relay the request as JSON to a transaction service whose base address
 * comes from app settings, then return the reply parsed into a Warehouse_xResponseMessage. The
 * others call the blSelsaNor_Warehouse_x business layer directly, and the two combined actions
 * merge a diagnostic lookup with a price lookup into one composite object. Relay and diagnostic
 * actions report failures inside a 200 body, while the combined and PDF actions answer failures
 * with a bare 500. All of them log errors through one shared logger.
 */
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using ValviZa.oAuthProvider;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Configuration;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public class Warehouse_xDeviceController : ApiController
    {
        /// <summary>
        /// Taken from the logger's SingleInstance, so every action in this controller writes to the
        /// same shared logger rather than creating its own.
        /// </summary>
        private FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;


        /// <summary>
        /// Relays the caller's model unchanged to the transaction service and passes the reply
        /// back. The base URL is joined by plain concatenation, so the setting must end with a
        /// slash or the route fuses onto its last path segment. This route ends with a slash; the
        /// relay in InsertLastDisconnectDevice does not.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/warehouseGetTodayWeekMonthData")]
        public async Task<HttpResponseMessage> GetTodayWeekMonthData(UserInfoModel model)
        {
            try
            {
                // Built before the inner try so the catch still has an object to fill in if
                // serialization, the POST or parsing throws.
                Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
                try
                {
                    string URL = ConfigurationManager.AppSettings["SelsaNor_TransactionServiceUrl"];
                    string json = JsonConvert.SerializeObject(model);
                    string result1 = apiGatewayHelper.POST(URL + "api/warehouseGetTodayWeekMonthData/", json);

                    // If the service replies with the JSON literal null, response becomes null and
                    // the caller gets 200 with an empty body, not the error shape.
                    response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(result1);
                    return Request.CreateResponse(System.Net.HttpStatusCode.OK, response);
                }
                catch (Exception ex)
                {
                    logger.LogMessage("Warehouse_xController, Method : GetTodayWeekMonthData : ," + ex.ToString(), MessageType.Error);
                    // Failures still answer HTTP 200. Callers must read IsSuccess and Message to
                    // tell success from failure, and Data and Error are cleared so no partial
                    // payload leaks through.
                    response.IsSuccess = false;
                    response.Message = ex.Message.ToString();
                    response.Data = null;
                    response.Error = null;
                    return Request.CreateResponse(System.Net.HttpStatusCode.OK, response);
                }
            }
            catch (Exception)
            {
                // The outer handler only rethrows, so anything thrown inside the inner catch, such
                // as a logging failure, reaches Web API unchanged.
                throw;
            }
        }

        /// <summary>
        /// Same relay pattern as GetTodayWeekMonthData, sending the logout model to the transaction
        /// service's InsertLastDisconnectDevice route, which has no trailing slash.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/InsertLastDisconnectDevice")]
        public async Task<HttpResponseMessage> InsertLastDisconnectDevice(LogoutRequestModel obj)
        {
            try
            {
                Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
                try
                {
                    string URL = ConfigurationManager.AppSettings["SelsaNor_TransactionServiceUrl"];
                    string json = JsonConvert.SerializeObject(obj);
                    string result1 = apiGatewayHelper.POST(URL + "api/InsertLastDisconnectDevice", json);

                    response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(result1);
                    return Request.CreateResponse(System.Net.HttpStatusCode.OK, response);
                }
                catch (Exception ex)
                {
                    logger.LogMessage("Warehouse_xController, Method : InsertLastDisconnectDevice : ," + ex.ToString(), MessageType.Error);
                    response.IsSuccess = false;
                    response.Message = ex.Message.ToString();
                    response.Data = null;
                    response.Error = null;
                    return Request.CreateResponse(System.Net.HttpStatusCode.OK, response);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Synchronous lookup keyed by the UDI route segment. The business layer returns a JSON
        /// string that is parsed into the standard response shape, and errors follow the same
        /// 200-with-IsSuccess-false convention as the relay actions.
        /// </summary>
        [HmacAuthentication]
        [HttpGet]
        [Route("api/GetDiagnosticTest/{UDI}")]
        public HttpResponseMessage GetDiagnostic(string UDI)
        {
            Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();

            try
            {
                blSelsaNor_Warehouse_x bl = new blSelsaNor_Warehouse_x();
                string returnObj = bl.GetDiagnostic(UDI);
                response = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(returnObj);
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, response);
            }
            catch (Exception ex)
            {
                logger.LogMessage("Warehouse_xController, Method : GetDiagnostic : ," + ex.ToString(), MessageType.Error);
                response.IsSuccess = false;
                response.Message = ex.Message.ToString();
                response.Data = null;
                response.Error = null;
                return Request.CreateResponse(System.Net.HttpStatusCode.OK, response);
            }
        }

        /// <summary>
        /// Returns object, so the success and failure shapes differ. On success Web API serializes
        /// the TestsPriceCommonModel with status 200. On any caught exception the caller gets an
        /// HttpResponseMessage with status 500 and no body. The dynamic request must carry UDI,
        /// IsDefaultAPP and, when images are wanted, DeviceID.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetPriceAndTestsWarehouse_x")]
        public async Task<object> GetPriceAndTestsWarehouse_x(dynamic obj)
        {
            logger.LogMessage("Warehouse_xController, Method : GetPriceAndTestsWarehouse_x :=============== Start===========", MessageType.Diagnostic);
            try
            {
                Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
                Warehouse_xResponseMessage result = new Warehouse_xResponseMessage();
                Warehouse_xResponseMessage result1 = new Warehouse_xResponseMessage();
                // Each part (tests, price, images) is set only when its own step yields a result,
                // so the returned model can carry any subset, including none.
                TestsPriceCommonModel commonResult = new TestsPriceCommonModel();

                try
                {
                    System.Net.Http.Headers.HttpRequestHeaders headers = Request.Headers;
                    // UDI is read before the header values are merged into the request, and only
                    // UDI is passed to the diagnostic call.
                    string UDI = Convert.ToString(obj.UDI);
                    // HTTP header names match case-insensitively, so this check and the
                    // differently cased GetValues lookup refer to the same header. Once it is
                    // present, CacheManagerID must be present too, because GetValues throws when a
                    // header is absent and that ends in a 500. Header values overwrite any
                    // matching fields sent in the body.
                    if (headers.Contains("EnterPrisePartnerID"))
                    {
                        obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                        obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                    }

                    // For Test APIs
                    blSelsaNor_Warehouse_x bl = new blSelsaNor_Warehouse_x();
                    logger.LogMessage("Warehouse_xController, Method : GetQuote_Inspect_Price :=============== Call To GetDiagnostic ===========", MessageType.Diagnostic);
                    string returnTestObj = bl.GetDiagnostic(UDI);
                    result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(returnTestObj);
                    // A failed or empty diagnostic is not fatal. Tests are left unset and the
                    // method goes on to the price step.
                    if (result != null && result.IsSuccess == true)
                    {
                        logger.LogMessage("Warehouse_xController, Method : GetQuote_Inspect_Price :=============== Success From GetDiagnostic ===========", MessageType.Diagnostic);
                        // Data is turned back into a string and parsed again into
                        // warehouseX_Diagnostic. A successful result with null Data therefore
                        // throws here and the whole call answers 500.
                        warehouseX_Diagnostic wd = Newtonsoft.Json.JsonConvert.DeserializeObject<warehouseX_Diagnostic>(result.Data.ToString());
                        commonResult.tests = wd;
                    }
                    // Only an IsDefaultAPP value that converts to 0 runs the price and image
                    // steps. For example, 1 returns tests only, while a value that cannot be
                    // converted throws and answers 500.
                    if (Convert.ToInt16(obj.IsDefaultAPP) == 0)
                    {
                        logger.LogMessage("Warehouse_xController, Method : GetQuote_Inspect_Price :=============== Call To GetPriceAndTestsWarehouse_x ===========", MessageType.Diagnostic);
                        // Receives the full dynamic request, including any header-supplied partner
                        // and cache manager IDs.
                        Warehouse_xPhonemodelQuotedPriceResponse phonePrice = bl.GetQuoteInspectPriceNew(obj);
                        if (phonePrice != null)
                        {
                            commonResult.price = phonePrice;
                        }
                        // Images are fetched only when IsGetImages is exactly 1 and only inside
                        // the price branch. The lookup is keyed by DeviceID, not by UDI, and it
                        // goes through blSelsaNor_Warehouse rather than the _x layer.
                        if (Convert.ToInt16(obj.IsGetImages) == 1)
                        {
                            blSelsaNor_Warehouse bl1 = new blSelsaNor_Warehouse();
                            // DeviceID must convert to an int, and a conversion failure answers
                            // 500 even if tests and price were already collected.
                            string result2 = bl1.GetFaultyImages(Convert.ToInt32(obj.DeviceID));
                            result1 = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(result2);
                            commonResult.images = result1;
                        }
                    }
                    // Returned even when every step produced nothing, so an empty model with
                    // status 200 is a possible answer.
                    return commonResult;
                }
                catch (Exception ex)
                {
                    logger.LogMessage("Warehouse_xController, Method : GetPriceAndTestsWarehouse_x : ," + ex.ToString(), MessageType.Error);
                    return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Mirrors GetPriceAndTestsWarehouse_x, with the same header merge, diagnostic step and
        /// IsDefaultAPP gate. The difference is that price comes from the business layer's combined
        /// price-and-failed-test-images call, and no separate image lookup runs.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetPrice_Tests_FailedTestImagesWarehouse_x")]
        public async Task<object> GetPrice_Tests_FailedTestImagesWarehouse_x(dynamic obj)
        {
            logger.LogMessage("Warehouse_xController, Method : GetPrice_Tests_FailedTestImagesWarehouse_x :=============== Start===========", MessageType.Diagnostic);
            try
            {
                Warehouse_xResponseMessage result = new Warehouse_xResponseMessage();
                Warehouse_xResponseMessage response = new Warehouse_xResponseMessage();
                TestsPriceImagesCommonModel commonResult = new TestsPriceImagesCommonModel();

                try
                {
                    System.Net.Http.Headers.HttpRequestHeaders headers = Request.Headers;
                    string UDI = Convert.ToString(obj.UDI);
                    if (headers.Contains("EnterPrisePartnerID"))
                    {
                        obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                        obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                    }

                    blSelsaNor_Warehouse_x bl = new blSelsaNor_Warehouse_x();
                    logger.LogMessage("Warehouse_xController, Method : GetPrice_Tests_FailedTestImagesWarehouse_x :=============== Call To GetDiagnostic ===========", MessageType.Diagnostic);
                    string returnTestObj = bl.GetDiagnostic(UDI);
                    result = JsonConvert.DeserializeObject<Warehouse_xResponseMessage>(returnTestObj);
                    if (result != null && result.IsSuccess == true)
                    {
                        logger.LogMessage("Warehouse_xController, Method : GetPrice_Tests_FailedTestImagesWarehouse_x :=============== Success From GetDiagnostic ===========", MessageType.Diagnostic);
                        warehouseX_Diagnostic wd = Newtonsoft.Json.JsonConvert.DeserializeObject<warehouseX_Diagnostic>(result.Data.ToString());
                        commonResult.tests = wd;
                    }
                    if (Convert.ToInt16(obj.IsDefaultAPP) == 0)
                    {
                        logger.LogMessage("Warehouse_xController, Method : GetPrice_Tests_FailedTestImagesWarehouse_x :=============== Call To GetPriceAndTestsWarehouse_x ===========", MessageType.Diagnostic);
                        // Returns a CommonImagePriceResponseModel, which is stored only when it is
                        // not null.
                        CommonImagePriceResponseModel phonePrice = bl.GetPrice_Tests_FailedTestImagesWarehouse_x(obj);
                        if (phonePrice != null)
                        {
                            commonResult.price = phonePrice;
                        }
                    }
                    return commonResult;
                }
                catch (Exception ex)
                {
                    // The log text names GetPriceAndTestsWarehouse_x, so failures from this
                    // endpoint appear in the log under that method's name.
                    logger.LogMessage("Warehouse_xController, Method : GetPriceAndTestsWarehouse_x : ," + ex.ToString(), MessageType.Error);
                    return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Passes the request to the business layer's full-detail PDF builder and returns its
        /// result unchanged with status 200. Web API decides how that result is serialized.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/Warehouse_xGetReportpdf")]
        public async Task<HttpResponseMessage> Warehouse_xGetReportpdf(ReposrtPdfRequestMosel obj)
        {
            try
            {
                try
                {
                    blSelsaNor_Warehouse_x bl = new blSelsaNor_Warehouse_x();
                    logger.LogMessage("API:ValviZa, Method : Warehouse_xGetReportpdf ", MessageType.Diagnostic);
                    var result = bl.CreateWarehouse_xDetailPDF(obj);
                    return Request.CreateResponse(System.Net.HttpStatusCode.OK, result);
                }
                catch (Exception ex)
                {
                    // Any failure during PDF creation is logged and answers 500.
                    logger.LogMessage("Warehouse_xController, Method : Warehouse_xGetReportpdf : ," + ex.ToString(), MessageType.Error);
                    return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same flow as Warehouse_xGetReportpdf but calls the lite-detail PDF builder instead, and
        /// it logs under its own method name.
        /// </summary>
        [HmacAuthentication]
        [HttpPost]
        [Route("api/Warehouse_x_liteGetReportpdf")]
        public async Task<HttpResponseMessage> Warehouse_x_liteGetReportpdf(ReposrtPdfRequestMosel obj)
        {
            try
            {
                try
                {
                    blSelsaNor_Warehouse_x bl = new blSelsaNor_Warehouse_x();
                    logger.LogMessage("API:ValviZa, Method : Warehouse_x_liteGetReportpdf ", MessageType.Diagnostic);
                    var result = bl.CreateWarehouse_x_liteDetailPDF(obj);
                    return Request.CreateResponse(System.Net.HttpStatusCode.OK, result);
                }
                catch (Exception ex)
                {
                    // As with the full report, failure is logged and answers 500.
                    logger.LogMessage("Warehouse_xController, Method : Warehouse_x_liteGetReportpdf : ," + ex.ToString(), MessageType.Error);
                    return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
