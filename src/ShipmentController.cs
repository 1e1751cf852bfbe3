/*
 * Exposes HTTP endpoints for carrier shipments, label files and shipment documents. Creating a
 * carrier shipment takes two remote posts in a fixed order: the shipments post must succeed first,
 * because its returned shipments become the body of the labels post. The label is then either
 * downloaded or built locally, base64-encoded and uploaded through UploadtoSftp. Other endpoints
 * look up tracking and shipment records and return them as JSON. Label and document endpoints
 * return PDFs read from a local folder or an FTP store, or render them from an HTML template. The
 * only state shared between calls is the singleton logger; every request builds its own
 * business-layer objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using SelsaNor_ModelLayer;
using System.Net.Http.Headers;
using BussinessLayer.Channels;
using System.Web.Http.Results;

using FileLogger;
using System.Data;
using System.Web;
using System.Web.Hosting;

using System.IO;
using SelsaNor_ModelLayer.ShipmentManager;
using System.Text;
using System.Xml.Serialization;
using SelsaNor_ModelLayer.Enums;
using System.Net.Http.Formatting;
using ValviZa.Utility;
using BussinessLayer.Shipment;
using Newtonsoft.Json;

namespace ValviZa.Controllers
{
    /// <summary>
    /// Note : This Api controllers are used to get and update orders details.
    /// </summary>
    [CompressFilter]
    public partial class ShipmentController : ApiController
    {
        /// <summary>
        /// Every endpoint writes its start, end and exception messages to this one shared logger
        /// instance. Exception entries record only ex.Message, so stack traces are not kept.
        /// </summary>
        FileLogger.FileLogger loger = FileLogger.FileLogger.SingleInstance;

        #region IntegratedShipmentApi	

        /// <summary>
        /// Create Ausposrt Shipment
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>

        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/CreateShipmentAusPost")]
        public async Task<Object> CreateShipmentAusPost(SelsaNor_ModelLayer.CreateShipmentOrder obj)
        {
            // Any exception in the flow, including a failed remote call, bad JSON or bad header
            // text, is logged and turned into a bare 500 response.
            try
            {
                // Holds the value AddShipmentDetails returns for the saved shipment row. It is
                // later stamped on the first label as ShipmentDetailId, which links the label to
                // that row.
                int isSavedShipmentDetails = 0;
                int EnterprisePartnerID = 0, CacheManagerID = 0;
                // These text values name the remote resource passed to PostShipment. They are also
                // copied into RequestApiUrl on a returned error, so a logged error shows which of
                // the two steps failed.
                string shipments = "shipments", labels = "labels";
                // Both models start empty, and GetShipmentDetailsForApi fills them from the
                // incoming order before anything is posted.
                SelsaNor_ModelLayer.CreateShipmentsModel Createshipments = new SelsaNor_ModelLayer.CreateShipmentsModel();
                SelsaNor_ModelLayer.CreateLabelModel shipmentLabels = new SelsaNor_ModelLayer.CreateLabelModel();
                var httpRequest = HttpContext.Current.Request;
                var headers = this.Request.Headers;
                // When the EnterprisePartnerID header is absent, both IDs stay 0. CacheManagerID
                // is read only inside this branch. If its own header is missing, GetValues returns
                // null, the ?. operator passes null on, and Convert.ToInt32 of a null string
                // yields 0. A non-numeric value throws and ends in the 500 branch.
                if (httpRequest.Headers["EnterPrisePartnerID"] != null)
                {
                    EnterprisePartnerID = Convert.ToInt32(httpRequest.Headers.GetValues("EnterprisePartnerID").First());
                    CacheManagerID = Convert.ToInt32(httpRequest.Headers.GetValues("CacheManagerID")?.First());
                }
                // The business object is scoped to the partner and cache-manager IDs from the
                // headers, so the same order can resolve differently for different partners.
                blSelsaNor_Shipment getCreateShipment = new blSelsaNor_Shipment(EnterprisePartnerID, CacheManagerID);
                getCreateShipment.GetShipmentDetailsForApi(obj, Createshipments, shipmentLabels);
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Create Shipment Request: " + JsonConvert.SerializeObject(Createshipments));
                // PostShipment returns the raw response body as a string. That body is
                // deserialized twice: first as a shipments model, and on failure as an error
                // model.
                var getShipment = getCreateShipment.PostShipment(shipments, Createshipments);
                SelsaNor_ModelLayer.CreateShipmentsModel objshipments = JsonConvert.DeserializeObject<CreateShipmentsModel>(getShipment);
                // A null model or an empty shipments list means the carrier sent an error body.
                // Only its first error is kept. It is tagged with the failing step and with the
                // order detail ID, which is parsed from the first shipment's shipment_reference;
                // that reference must be numeric text. The error is logged through the business
                // layer and returned to the caller in place of a shipment.
                if (objshipments == null || objshipments.shipments.Count == 0)
                {
                    var error = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.ErrorsModel>(getShipment);
                    error.errors[0].RequestApiUrl = shipments;
                    error.errors[0].OrderDetailId = Convert.ToInt32(Createshipments.shipments[0].shipment_reference);
                    getCreateShipment.LogError(error.errors[0]);
                    return error.errors[0];
                }
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Create Shipment Response: " + getShipment);
                // The shipment is saved before any label is requested. If the label step later
                // fails, the saved shipment row stays in place.
                isSavedShipmentDetails = getCreateShipment.AddShipmentDetails(objshipments);
                // The label request reuses the shipments exactly as the carrier returned them, not
                // as they were sent. The returned entries carry what the labels call needs, which
                // is why this step must follow a successful shipments post.
                shipmentLabels.shipments = objshipments.shipments;
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Create Label Request: " + JsonConvert.SerializeObject(shipmentLabels));
                var GetLabel = getCreateShipment.PostShipment(labels, shipmentLabels);
                var objlabel = JsonConvert.DeserializeObject<CreateLabelModel>(GetLabel);
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Create Label Response: " + GetLabel);
                // The label response follows the same rule as the shipment response. It counts as
                // an error only when it is null or has no labels, and only the first error is
                // returned.
                if (objlabel == null || objlabel.labels.Count == 0)
                {
                    var error = JsonConvert.DeserializeObject<SelsaNor_ModelLayer.ErrorsModel>(GetLabel);
                    error.errors[0].RequestApiUrl = labels;
                    error.errors[0].OrderDetailId = Convert.ToInt32(Createshipments.shipments[0].shipment_reference);
                    getCreateShipment.LogError(error.errors[0]);
                    return error.errors[0];
                }
                // Only the first label is linked to the saved shipment row. Any further labels in
                // the response are passed on to UpdateShipmentLabelDetails without this ID.
                objlabel.labels[0].ShipmentDetailId = isSavedShipmentDetails;
                getCreateShipment.UpdateShipmentLabelDetails(objlabel);
                var client = new WebClient();
                // The label file is fetched synchronously from the URL in the carrier's response,
                // so the request thread blocks until the whole file has arrived.
                var labelData = client.DownloadData(objlabel.labels[0].url);
                blSelsaNor_Common objcommon = new blSelsaNor_Common();
                // The raw label bytes are base64-encoded because UploadtoSftp takes the file as
                // text.
                var fileContent = Convert.ToBase64String(labelData);
                // The uploaded file is keyed by the first shipment's reference and the label's
                // request ID. The upload result is returned to the caller as the endpoint's
                // response.
                var FTPResponse = await getCreateShipment.UploadtoSftp(fileContent, Createshipments.shipments[0].shipment_reference, objlabel.labels[0].request_id);
                return FTPResponse;
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Exception: " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Validate Suburb
        /// </summary>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/ValidateSuburbAddress")]
        public async Task<Object> ValidateSuburbAddress(SelsaNor_ModelLayer.Address obj)
        {
            // Any exception here is logged and returned as a 500.
            try
            {
                loger.LogMessage("Start ShipmentController, Method: ValidateSuburbAddress", MessageType.INFO);
                // These defaults apply when the matching header is absent: CacheManagerID becomes
                // 1 and EnterprisePartnerID becomes 0. A non-numeric header value throws and ends
                // in the 500 branch.
                int CacheManagerID = 1, EnterprisePartnerID = 0;
                var httpRequest = HttpContext.Current.Request;
                var headers = this.Request.Headers;
                if (httpRequest.Headers["CacheManagerID"] != null)
                {
                    CacheManagerID = Convert.ToInt32(httpRequest.Headers.GetValues("CacheManagerID").First());
                }
                if (httpRequest.Headers["EnterprisePartnerID"] != null)
                {
                    EnterprisePartnerID = Convert.ToInt32(httpRequest.Headers.GetValues("EnterprisePartnerID").First());
                }
                AddressValidationResponse objvalidateResponse = new AddressValidationResponse();
                loger.LogMessage("End ShipmentController, Method: ValidateSuburbAddress", MessageType.OUTPUT);
                return objvalidateResponse;
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: ValidateSuburbAddress, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///  Get shipment tracking details % status
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetShipmentTrackingDetails")]
		public async Task<Object> GetShipmentTrackingDetails(SelsaNor_ModelLayer.TrackingModel obj)
        {
            // Exceptions, including a null or malformed JSON string from the business layer, are
            // logged and become a 500.
            try
            {
                loger.LogMessage("Start ShipmentController, Method: GetShipmentTrackingDetails", MessageType.INFO);
                // The parameterless constructor is used, so no partner or cache-manager scoping
                // applies to this lookup.
                blSelsaNor_Shipment getShipmentTracking = new blSelsaNor_Shipment();
                var shipmentTrackingInfo = getShipmentTracking.GetTrackingDetails(obj);
                // GetTrackingDetails returns JSON text. It is parsed into a list of TrackingModel
                // so the framework can serialize the list back to the client.
                var GetShipmentTrackingInfo = JsonConvert.DeserializeObject<List<SelsaNor_ModelLayer.TrackingModel>>(shipmentTrackingInfo);

                loger.LogMessage("End ShipmentController, Method: GetShipmentTrackingDetails", MessageType.OUTPUT);
                return GetShipmentTrackingInfo;
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: GetShipmentTrackingDetails, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        ///  Get shipment details info based on Id.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HttpPost]
        [Route("gateway/Shipment/GetShipmentDetails")]
        public async Task<Object> GetShipmentDetails(SelsaNor_ModelLayer.ShipmentDetails obj)
        {
            try
            {
                loger.LogMessage("Start ShipmentController, Method: GetShipmentDetails", MessageType.INFO);
                // The lookup uses the parameterless business object, and its JSON string result is
                // parsed into a list of ShipmentDetails for the response.
                blSelsaNor_Shipment getShipmentTracking = new blSelsaNor_Shipment();
                var bResponseResult = getShipmentTracking.GetShipmentDetails(obj);
                var GetShipmentTrackingInfo = JsonConvert.DeserializeObject<List<SelsaNor_ModelLayer.ShipmentDetails>>(bResponseResult);
                loger.LogMessage("Start ShipmentController, Method: GetShipmentDetails", MessageType.OUTPUT);
                return GetShipmentTrackingInfo;
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: GetShipmentDetails, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Create australian post shipment order
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="EnterprisePartnerID"></param>
        /// <param name="CacheManagerID"></param>
        /// <returns></returns>
        public async Task<Object> CreateShipmentOrderAustralianPost(SelsaNor_ModelLayer.CreateShipmentOrder obj, int EnterprisePartnerID, int CacheManagerID)
        {
            // Runs the same shipment-then-label sequence as CreateShipmentAusPost, but takes the
            // partner and cache IDs as arguments instead of headers. It also stores every request
            // and response body through SaveLogisticRequestResponse, tagged with the HTTP method,
            // the direction, the step and the order detail ID. Exceptions are logged and returned
            // as a 500 response object.
            try
            {
                loger.LogMessage("Start ShipmentController, Method: CreateShipmentOrderAustralianPost", MessageType.INFO);
                int isSavedShipmentDetails = 0;
                // This stays null only if an early error return happens. Both label branches
                // assign it before the method reaches its end.
                ShipmentResponseModel shipmentResponse = null;
                string base64EnocodedLabel = string.Empty;
                string shipments = "shipments", labels = "labels";
                SelsaNor_ModelLayer.CreateShipmentsModel Createshipments = new SelsaNor_ModelLayer.CreateShipmentsModel();
                SelsaNor_ModelLayer.CreateLabelModel shipmentLabels = new SelsaNor_ModelLayer.CreateLabelModel();
                blSelsaNor_Shipment getCreateShipment = new blSelsaNor_Shipment(EnterprisePartnerID, CacheManagerID);
                getCreateShipment.GetShipmentDetailsForApi(obj, Createshipments, shipmentLabels);
                // The request is stored before it is posted, so the stored request is kept even if
                // the post throws or returns an error.
                await getCreateShipment.SaveLogisticRequestResponse(JsonConvert.SerializeObject(Createshipments), "POST", "Request", "Shipment", obj.OrderDetailId).ConfigureAwait(false);
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Create Shipment Request: " + JsonConvert.SerializeObject(Createshipments));
                var getShipment = getCreateShipment.PostShipment(shipments, Createshipments);
                var objshipments = JsonConvert.DeserializeObject<CreateShipmentsModel>(getShipment);
                if (objshipments == null || objshipments.shipments.Count == 0)
                {
                    var error = JsonConvert.DeserializeObject<ErrorsModel>(getShipment);
                    error.errors[0].RequestApiUrl = shipments;
                    error.errors[0].OrderDetailId = Convert.ToInt32(Createshipments.shipments[0].shipment_reference);
                    getCreateShipment.LogError(error.errors[0]);
                    return error.errors[0];
                }
                // The shipment response is stored only on success. The error branch above returns
                // before this line and logs the error through LogError instead.
                await getCreateShipment.SaveLogisticRequestResponse(getShipment, "POST", "Response", "Shipment", obj.OrderDetailId).ConfigureAwait(false);

                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Create Shipment Response: " + getShipment);
                isSavedShipmentDetails = getCreateShipment.AddShipmentDetails(objshipments);
                shipmentLabels.shipments = objshipments.shipments;

                // The label request is stored even when the custom-label branch below is taken and
                // no label request is actually sent.
                await getCreateShipment.SaveLogisticRequestResponse(JsonConvert.SerializeObject(shipmentLabels), "POST", "Request", "Label", obj.OrderDetailId).ConfigureAwait(false);
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Create Label Request: " + JsonConvert.SerializeObject(shipmentLabels));
                // When the IsFrankCustomLabel setting is on, the label is built locally from the
                // returned shipments with the configured prefix, and the carrier's labels resource
                // is never called. In that case no label row update happens, and the upload gets
                // an empty request ID.
                if (SelsaNor_ModelLayer.Enums.ShipmentAppSettings.IsFrankCustomLabel)
                {
                    base64EnocodedLabel = getCreateShipment.CreateCustomLabelForAustralianPost(objshipments, obj.OrderDetailId, SelsaNor_ModelLayer.Enums.ShipmentAppSettings.FrankAuspostPrefix);
                    shipmentResponse = await getCreateShipment.UploadtoSftp(base64EnocodedLabel, Createshipments.shipments[0].shipment_reference, "");
                }
                else
                {
                    // This is the same label flow as CreateShipmentAusPost. The raw label response
                    // is stored before it is checked, so error bodies are stored too.
                    var GetLabel = getCreateShipment.PostShipment(labels, shipmentLabels);
                    var objlabel = JsonConvert.DeserializeObject<CreateLabelModel>(GetLabel);
                    await getCreateShipment.SaveLogisticRequestResponse(GetLabel, "POST", "Response", "Label", obj.OrderDetailId).ConfigureAwait(false);
                    loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Create Label Response: " + GetLabel);
                    if (objlabel == null || objlabel.labels.Count == 0)
                    {
                        var error = JsonConvert.DeserializeObject<ErrorsModel>(GetLabel);
                        error.errors[0].RequestApiUrl = labels;
                        error.errors[0].OrderDetailId = Convert.ToInt32(Createshipments.shipments[0].shipment_reference);
                        getCreateShipment.LogError(error.errors[0]);
                        return error.errors[0];
                    }
                    // Only the first label is linked to the saved shipment row through the ID that
                    // AddShipmentDetails returned.
                    objlabel.labels[0].ShipmentDetailId = isSavedShipmentDetails;
                    getCreateShipment.UpdateShipmentLabelDetails(objlabel);
                    var client = new WebClient();
                    var labelData = client.DownloadData(objlabel.labels[0].url);
                    blSelsaNor_Common objcommon = new blSelsaNor_Common();
                    // This assignment is kept in base64EnocodedLabel, not in a local variable,
                    // because the return-kit step below reuses the same encoded label.
                    base64EnocodedLabel = Convert.ToBase64String(labelData);
                    shipmentResponse = await getCreateShipment.UploadtoSftp(base64EnocodedLabel, Createshipments.shipments[0].shipment_reference, objlabel.labels[0].request_id);
                }
                // For the ReturnShippingKit choice, the encoded label, whether built locally or
                // downloaded, is also written to the shipment document after the upload.
                if (obj.LogisticChoiceKey == SelsaNor_ModelLayer.Enums.ShipmentAppSettings.ReturnShippingKit)
                {
                    getCreateShipment.UpdateShipmentDocument(obj, base64EnocodedLabel);
                }

                loger.LogMessage("End ShipmentController, Method: CreateShipmentOrderAustralianPost", MessageType.OUTPUT);
                return shipmentResponse;
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Exception: " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Get Shipment Label
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetShipmentLabel")]
        public async Task<HttpResponseMessage> GetShipmentLabel([FromBody]CreateShipmentOrder obj)
        {
            // Exceptions are logged and become a 500. When no label URL is resolved, the method
            // falls through to the 400 at the end.
            try
            {
                loger.LogMessage("Start ShipmentController, Method: CreateShipmentOrderAustralianPost");
                string url = string.Empty;
                string shipmentLabelOrderNo = string.Empty;
                var httpReqRes = new HttpRequestResponse();
                CreateShipmentOrder OrderModel = obj;
                ShipmentDetails objShipment = null;

                var httpRequest = HttpContext.Current.Request;

                // A label is looked up only for the IDTID logistic choice. Any other key leaves
                // url empty and leads to the 400 response.
                if (OrderModel.LogisticChoiceKey == BussinessLayer.ErrorHandling.ApplicationConstants.IDTID)
                {
                    objShipment = new blSelsaNor_Shipment().GetShipmentDetailsByOrderId(OrderModel.OrderId);
                    if (objShipment != null)
                    {
                        // The record's docketImage must be an absolute URI, or the Uri constructor
                        // throws and the request gets a 500.
                        Uri Uri = new Uri(objShipment.docketImage);
                        // The label URL is derived from the docket image URL by swapping one path
                        // segment; for example, .../docketimages/123.pdf becomes
                        // .../labels/123.pdf. If the segment is not present, the docket image URL
                        // itself is used.
                        url = Uri.AbsoluteUri.Replace(@"/docketimages/", "/labels/");
                        // The download file name is the order number with the
                        // ChannelJalriraShopify constant text removed, for example wherever it
                        // occurs in OrderNo.
                        shipmentLabelOrderNo = OrderModel.OrderNo.Replace(ApplicationConstants.ChannelJalriraShopify, string.Empty);
                    }
                }
                if (!string.IsNullOrEmpty(url))
                {
                    // The files are staged under the application's downloads folder, which is
                    // created on first use.
                    var dir = HostingEnvironment.MapPath("/downloads");
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    WebClient req = new WebClient();
                    // path is used only to produce the attachment file name in the
                    // Content-Disposition header. The file on disk uses fullPath.
                    var path = "downloads/" + shipmentLabelOrderNo + ".pdf";
                    var fullPath = Path.Combine(dir, shipmentLabelOrderNo + ".pdf");
                    // The file name comes from request data, so this check makes sure it resolves
                    // inside the downloads folder. A name containing ".." segments or a rooted
                    // path fails the check and gets a 400 before any file is written.
                    if (!IsInsideFolder(dir, fullPath))
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest);
                    }
                    // WebClient.DownloadFile overwrites any existing file with the same order
                    // number, so repeated requests for an order reuse one file.
                    req.DownloadFile(url, fullPath);
                    var response = new HttpResponseMessage();
                    response.StatusCode = HttpStatusCode.OK;
                    // The whole file is read back into memory before it is returned, and the copy
                    // on disk is left in place.
                    var stream = new MemoryStream(System.IO.File.ReadAllBytes(fullPath));
                    response.Content = new StreamContent(stream);
                    response.Content.Headers.ContentType =
                        new MediaTypeHeaderValue("application/pdf");
                    response.Content.Headers.ContentDisposition =
                        new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment");
                    response.Content.Headers.ContentDisposition.FileName = Path.GetFileName(path);
                    return response;
                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: CreateShipmentOrderAustralianPost, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
            // This line is reached only when no label URL was resolved.
            loger.LogMessage("End ShipmentController, Method: CreateShipmentOrderAustralianPost", MessageType.OUTPUT);
            return Request.CreateResponse(HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Get identity Type Label 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetIdentityTypeLabel")]
        public async Task<HttpResponseMessage> GetIdentityTypeLabel([FromBody]CreateIdentityTypeOrder obj)
        {
            // Mirrors GetShipmentLabel for the EPICORE logistic choice, but uses the record's
            // docket image URL as is and names the file after the record's orderNo.
            try
            {
                loger.LogMessage("Start ShipmentController, Method: CreateShipmentOrderAustralianPost");
                string url = string.Empty;
                string shipmentLabelOrderNo = string.Empty;
                var httpReqRes = new HttpRequestResponse();
                CreateIdentityTypeOrder OrderModel = obj;
                IdentityModel objIdentity = null;
                var httpRequest = HttpContext.Current.Request;
                if (OrderModel.LogisticChoiceKey == BussinessLayer.ErrorHandling.ApplicationConstants.EPICORE)
                {
                    // ShipmentPrefix and OrderDetailId are joined as text and then parsed. The
                    // joined text must be digits that fit in an Int32; otherwise Convert.ToInt32
                    // throws and the request gets a 500.
                    objIdentity = new blSelsaNor_Shipment().GetIdentityTypeDetailsByOrderId(Convert.ToInt32(ShipmentPrefix + OrderModel.OrderDetailId));
                    if (objIdentity != null)
                    {
                        Uri Uri = new Uri(objIdentity.docketImage);
                        // Unlike GetShipmentLabel, no path segment is rewritten, so the docket
                        // image URL itself is downloaded.
                        url = Uri.AbsoluteUri;
                        shipmentLabelOrderNo = objIdentity.orderNo;
                    }
                }
                if (!string.IsNullOrEmpty(url))
                {
                    var dir = HostingEnvironment.MapPath("/downloads");
                    if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);
                    WebClient req = new WebClient();
                    var path = "downloads/" + shipmentLabelOrderNo + ApplicationConstants.PdfExtension;
                    var fullPath = Path.Combine(dir, shipmentLabelOrderNo + ApplicationConstants.PdfExtension);
                    // The orderNo comes from the stored record, so the same containment check is
                    // applied before anything is written to disk.
                    if (!IsInsideFolder(dir, fullPath))
                    {
                        return Request.CreateResponse(HttpStatusCode.BadRequest);
                    }
                    req.DownloadFile(url, fullPath);
                    var response = new HttpResponseMessage();
                    response.StatusCode = HttpStatusCode.OK;
                    var stream = new MemoryStream(System.IO.File.ReadAllBytes(fullPath));
                    response.Content = new StreamContent(stream);
                    response.Content.Headers.ContentType =
                        new MediaTypeHeaderValue("application/pdf");
                    response.Content.Headers.ContentDisposition =
                        new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment");
                    response.Content.Headers.ContentDisposition.FileName = Path.GetFileName(path);
                    return response;
                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: GetIdentityTypeLabel, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
            loger.LogMessage("End ShipmentController, Method: GetIdentityTypeLabel", MessageType.OUTPUT);
            return Request.CreateResponse(HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Both paths are fully resolved before they are compared, so ".." segments and relative
        /// parts are applied first. Any trailing separator is trimmed from the base and exactly one
        /// is added back. That way C:\app\downloads does not count as a prefix of
        /// C:\app\downloads2\x. The comparison ignores case, which matches how file paths are
        /// compared on Windows.
        /// </summary>
        private static bool IsInsideFolder(string baseDir, string fullPath)
        {
            var root = Path.GetFullPath(baseDir).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            return Path.GetFullPath(fullPath).StartsWith(root, StringComparison.OrdinalIgnoreCase);
        }


        /// <summary>
        /// Download shipment document
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/DownloadShipmentDocument")]
        public async Task<HttpResponseMessage> DownloadShipmentDocument([FromBody]DocumentShipmentModel obj)
        {
            // The HTML template text starts empty and stays empty when there is no current HTTP
            // context.
            string strHtml = string.Empty;
            StringBuilder sbHtml = new StringBuilder();
            try
            {
                // A null result from the lookup skips the rendering and leads to the 400 at the
                // end. Exceptions from the lookup, the template read or the export become a 500.
                var shipmentDetailList = new blSelsaNor_Shipment().GetTrackingDetails(obj);
                if (shipmentDetailList != null)
                {
                    var HeaderHtml = BindShipmentLabelHeaderHTML();


                    //Read the HTML Template or read from string builder 
                    if (HttpContext.Current != null && HttpContext.Current.Server != null)
                    {
                        // The template is read from the site's /templates folder on every request.
                        // If the file is missing, File.ReadAllText throws and the request gets a
                        // 500.
                        strHtml = File.ReadAllText(HttpContext.Current.Server.MapPath("/templates/outboundship.html"));
                    }
                    // The print data is loaded as a DataSet for the found shipments. The DataSet
                    // and the template are then merged into the body HTML.
                    DataSet dsCustomer = new blSelsaNor_PDFDocument().GetShipmentPrintData(shipmentDetailList);
                    sbHtml = BindShipmentBodyHTML(dsCustomer, strHtml);

                    //Invoke a function to Generate Barcode Image and pass in the required data
                    //Get string of Base64 Image
                    string barCodeImage = CreateBarCodeforShipment(shipmentDetailList);
                    //Invoke a function to Export HTML To PDF
                    //We need to pass in the HTML, HTML Page Heading, header and format to be exported
                    return ExportHtmlToPDF(HeaderHtml, sbHtml.ToString(), "ShipmentDocumentPDF", shipmentDetailList.ToList(), "Y", "Y");
                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: DownloadShipmentDocument, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
            return Request.CreateResponse(HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Get Printing PDF Document
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetPrintingDocumentPDF")]
        public async Task<HttpResponseMessage> GetPrintingDocumentPDF([FromBody]List<DocumentShipmentModel> obj)
        {
            // Only the first model in the posted list is used. An empty list passes null to the
            // business call.
            loger.LogMessage("Start ShipmentController, Method: GetPrintingDocumentPDF");
            try
            {
                DocumentShipmentModel ShipmentModal = obj.FirstOrDefault();
                blSelsaNor_Shipment objBL = new blSelsaNor_Shipment();
                List<ShipmentDetails> shipmentDetailList = new List<ShipmentDetails>();
                // The stored result's DataTable must contain the ShipmentReferenceNo,
                // HandlingInstruction and ProductKey columns; a missing column throws and the
                // request gets a 500.
                ISPResult objISP = objBL.GetPrintingDocumentPDF(ShipmentModal);
                DataTable dtResult = objISP.result;
                foreach (DataRow item in dtResult.Rows)
                {
                    // Each row becomes a ShipmentDetails that has only these three fields set.
                    // This gives the same input shape that DownloadShipmentDocument gets from its
                    // tracking lookup.
                    ShipmentDetails shipment = new ShipmentDetails();
                    shipment.TrackingNoReference = item["ShipmentReferenceNo"].ToString();
                    shipment.handlingInstructions = item["HandlingInstruction"].ToString();
                    shipment.productKey = item["ProductKey"].ToString();
                    shipmentDetailList.Add(shipment);
                }

                // The list is created above, so an empty result still reaches the PDF export with
                // an empty list instead of returning a 400.
                if (shipmentDetailList != null)
                {
                    string strHtml = string.Empty;
                    StringBuilder sbHtml = new StringBuilder();
                    var HeaderHtml = BindShipmentLabelHeaderHTML();
                    //Read the HTML Template or read from string builder 
                    if (HttpContext.Current != null && HttpContext.Current.Server != null)
                    {
                        strHtml = File.ReadAllText(HttpContext.Current.Server.MapPath("/templates/outboundship.html"));
                    }
                    DataSet dsCustomer = new blSelsaNor_PDFDocument().GetShipmentPrintData(shipmentDetailList);
                    sbHtml = BindShipmentBodyHTML(dsCustomer, strHtml);

                    //Invoke a function to Export HTML To PDF
                    //We need to pass in the HTML, HTML Page Heading, header and format to be exported
                    loger.LogMessage("End ShipmentController, Method: GetPrintingDocumentPDF, returning ExportHtmlToPDF(), LogMessageType.OUTPUT");
                    return ExportHtmlToPDF(HeaderHtml, sbHtml.ToString(), "ShipmentDocumentPDF", shipmentDetailList, "Y", "Y");
                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: GetPrintingDocumentPDF, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);


            }
            loger.LogMessage("End ShipmentController, Method: GetPrintingDocumentPDF", MessageType.OUTPUT);
            return Request.CreateResponse(HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Get Shipment Document To Print(Get Download)
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetShipmentDocumentDetails")]
        public async Task<HttpResponseMessage> GetShipmentDocumentDetails([FromBody]DocumentShipmentModel obj)
        {
            loger.LogMessage("Start ShipmentController, Method: GetShipmentDocumentDetails");
            try
            {
                string downloadPath = string.Empty;
                string trackingNo = string.Empty;
                DocumentShipmentModel ShipmentModal = obj;
                string ftpId = string.Empty;
                bool isIdmaxLabel = false;
                // When the FTPID setting is not numeric, TryParse leaves FTPId at 0. Then only
                // records whose FTPId is "0" are read from local disk.
                int.TryParse(SelsaNor_ModelLayer.Enums.ShipmentAppSettings.FTPID, out int FTPId);
                // The record is found by order detail ID together with the shopper and shipment
                // tracking numbers. A null result leaves downloadPath empty and leads to the 400
                // at the end.
                var lstShipmentDetail = new blSelsaNor_Shipment().GetShipmentDocumentDetails(ShipmentModal.OrderDetailId, ShipmentModal.ShopperTrackNo, ShipmentModal.ShipmentTrackNo);
                if (lstShipmentDetail != null)
                {
                    trackingNo = lstShipmentDetail.ShipmentNo;

                    // Path.Combine gets one string that is already joined, so it adds no
                    // separator. FTPUrl and the prefix must already provide any separators. The
                    // first two logistic choices share ShipmentPrefix, and the third uses
                    // IdtLabelPrefix.
                    if (lstShipmentDetail.LogisticChoice == ApplicationConstants.ShopifyAusPost || lstShipmentDetail.LogisticChoice == ApplicationConstants.ShopifyIDmaxIdentity)
                    {
                        downloadPath = Path.Combine(BussinessLayer.Common.Utility.FTPUrl + ShipmentPrefix + lstShipmentDetail.ShipmentNo + ".pdf");
                        ftpId = lstShipmentDetail.FTPId;
                    }
                    else if (lstShipmentDetail.LogisticChoice == ApplicationConstants.ShopifyIDmax)
                    {
                        downloadPath = Path.Combine(BussinessLayer.Common.Utility.FTPUrl + IdtLabelPrefix + lstShipmentDetail.ShipmentNo + ".pdf");
                        isIdmaxLabel = true;
                        ftpId = lstShipmentDetail.FTPId;
                    }
                    else
                    {
                        // Any other logistic choice reads from the local FolderLocation. ftpId is
                        // set to "0" so that the local-read branch below is taken.
                        downloadPath = Path.Combine(BussinessLayer.Common.Utility.FolderLocation + IdtLabelPrefix + lstShipmentDetail.ShipmentNo + ".pdf");
                        ftpId = "0";
                    }
                }
                if (!string.IsNullOrEmpty(downloadPath))
                {
                    var response = new HttpResponseMessage();
                    response.StatusCode = HttpStatusCode.OK;
                    // The file is read directly from disk when the record's FTP ID matches the
                    // configured one, or when the fallback folder was chosen. For example, with
                    // FTPID set to 3, a record with FTPId "3" reads locally and one with "5" goes
                    // through GetFTPAttachment.
                    if (ftpId == FTPId.ToString() || ftpId == "0")
                    {
                        try
                        {
                            // Any read failure, such as a missing file, returns a 404 instead of a
                            // 500 because of the bare catch around the read.
                            var stream = new MemoryStream(System.IO.File.ReadAllBytes(downloadPath));
                            response.Content = new StreamContent(stream);
                        }
                        catch { return Request.CreateResponse(HttpStatusCode.NotFound); }
                    }
                    else
                    {
                        blSelsaNor_Shipment objShipment = new blSelsaNor_Shipment();
                        // The file is fetched through the business layer's FTP access for that
                        // order detail. Null bytes would make the MemoryStream constructor throw,
                        // which leads to a 500.
                        var fileBytes = objShipment.GetFTPAttachment(downloadPath, ShipmentModal.OrderDetailId);
                        var stream = new MemoryStream(fileBytes);
                        response.Content = new StreamContent(stream);
                    }
                    response.Content.Headers.ContentType = new MediaTypeHeaderValue(ApplicationConstants.PdfContentType);
                    response.Content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment");
                    // Files from the IDmax logistic choice are named after the shopper tracking
                    // number, with the order prefix added. All other files are named after the
                    // shipment number from the record.
                    if (isIdmaxLabel)
                    {
                        response.Content.Headers.ContentDisposition.FileName = ApplicationConstants.ShopifyOrderPrefix + ShipmentModal.ShopperTrackNo + ApplicationConstants.PdfExtension;
                    }
                    else
                    {
                        response.Content.Headers.ContentDisposition.FileName = trackingNo + ApplicationConstants.PdfExtension;
                    }

                    return response;
                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: GetShipmentDocumentDetails, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
            loger.LogMessage("End ShipmentController, Method: GetShipmentDocumentDetails", MessageType.OUTPUT);
            return Request.CreateResponse(HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Get Shipment Download Document
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetShipmentDownloadedDocument")]
        public async Task<HttpResponseMessage> GetShipmentDownloadedDocument([FromBody]DocumentShipmentModel obj)
        {
            // Same path selection, local-or-FTP choice and error mapping as
            // GetShipmentDocumentDetails. The attachment is always named after the shipment
            // number.
            loger.LogMessage("Start ShipmentController, Method: GetShipmentDownloadedDocument");
            try
            {
                string downloadPath = string.Empty;
                string trackingNo = string.Empty;
                DocumentShipmentModel ShipmentModal = obj;
                string ftpId = string.Empty;
                int.TryParse(SelsaNor_ModelLayer.Enums.ShipmentAppSettings.FTPID, out int FTPId);
                var lstShipmentDetail = new blSelsaNor_Shipment().GetShipmentDocumentDetails(ShipmentModal.OrderDetailId, ShipmentModal.ShopperTrackNo, ShipmentModal.ShipmentTrackNo);
                if (lstShipmentDetail != null)
                {
                    trackingNo = lstShipmentDetail.ShipmentNo;

                    if (lstShipmentDetail.LogisticChoice == ApplicationConstants.ShopifyAusPost || lstShipmentDetail.LogisticChoice == ApplicationConstants.ShopifyIDmaxIdentity)
                    {
                        downloadPath = Path.Combine(BussinessLayer.Common.Utility.FTPUrl + ShipmentPrefix + lstShipmentDetail.ShipmentNo + ".pdf");
                        ftpId = lstShipmentDetail.FTPId;
                    }
                    else if (lstShipmentDetail.LogisticChoice == ApplicationConstants.ShopifyIDmax)
                    {
                        downloadPath = Path.Combine(BussinessLayer.Common.Utility.FTPUrl + IdtLabelPrefix + lstShipmentDetail.ShipmentNo + ".pdf");
                        ftpId = lstShipmentDetail.FTPId;
                    }
                    else
                    {
                        downloadPath = Path.Combine(BussinessLayer.Common.Utility.FolderLocation + IdtLabelPrefix + lstShipmentDetail.ShipmentNo + ".pdf");
                        ftpId = "0";
                    }
                }
                if (!string.IsNullOrEmpty(downloadPath))
                {
                    var response = new HttpResponseMessage();
                    response.StatusCode = HttpStatusCode.OK;
                    // The local read is used when the record's FTP ID equals the parsed FTPID
                    // setting or is the "0" fallback. Otherwise the file comes through
                    // GetFTPAttachment.
                    if (ftpId == FTPId.ToString() || ftpId == "0")
                    {
                        try
                        {
                            var stream = new MemoryStream(System.IO.File.ReadAllBytes(downloadPath));
                            response.Content = new StreamContent(stream);
                        }
                        catch { return Request.CreateResponse(HttpStatusCode.NotFound); }
                    }
                    else
                    {
                        blSelsaNor_Shipment objShipment = new blSelsaNor_Shipment();
                        var fileBytes = objShipment.GetFTPAttachment(downloadPath, ShipmentModal.OrderDetailId);
                        var stream = new MemoryStream(fileBytes);
                        response.Content = new StreamContent(stream);
                    }
                    
                    response.Content.Headers.ContentType = new MediaTypeHeaderValue(ApplicationConstants.PdfContentType);
                    response.Content.Headers.ContentDisposition = new System.Net.Http.Headers.ContentDispositionHeaderValue("attachment");
                    response.Content.Headers.ContentDisposition.FileName = trackingNo + ApplicationConstants.PdfExtension;

                    return response;
                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: GetShipmentDownloadedDocument, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
            loger.LogMessage("ShipmentController, Method: GetShipmentDownloadedDocument", MessageType.OUTPUT);
            return Request.CreateResponse(HttpStatusCode.BadRequest);
        }

        /// <summary>
        /// Get Update Shipment Status
        /// </summary>
        /// <param name="objList"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/UpdateShipmentDocumentStatus")]
        public async Task<HttpResponseMessage> UpdateShipmentDocumentStatus([FromBody]List<DocumentShipmentModel> objList)
        {
            loger.LogMessage("Start ShipmentController, Method: UpdateShipmentDocumentStatus");
            try
            {
                // The business call returns a count, and any count above zero counts as success.
                // Zero or a negative value gives a 404.
                int i = new blSelsaNor_Shipment().UpdateShipmentDocumentStatus(objList);
                if (i > 0)
                {
                    return Request.CreateResponse(HttpStatusCode.OK);
                }
                else
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound);
                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: UpdateShipmentDocumentStatus, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// To get return shipment batch order detail 
        /// </summary>
        /// <param name="objList"></param>
        /// <returns></returns>
        [HmacAuthentication]
        [HttpPost]
        [Route("gateway/GetReturnShipmentBatchOrderDetail")]
        public async Task<HttpResponseMessage> GetReturnShipmentBatchOrderDetail([FromBody]DocumentShipmentModel objList)
        {
            loger.LogMessage("Start ShipmentController, Method: GetReturnShipmentBatchOrderDetail");
            try
            {
                // The business call's name shows it updates the return batch records, and the list
                // it returns is sent back. A null or empty list gives a 404, with that same list
                // as the body.
                var returnShipmentModel = new blSelsaNor_Shipment().UpdateReturnShipmentBatchOrderDetailByOrderId(objList);
                if (returnShipmentModel != null && returnShipmentModel.Count > 0)
                {
                    return Request.CreateResponse(HttpStatusCode.OK, returnShipmentModel);
                }
                else
                {
                    return Request.CreateResponse(HttpStatusCode.NotFound, returnShipmentModel);
                }
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: GetReturnShipmentBatchOrderDetail, Exception : " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        #region DHL Shipment API
        /// <summary>
        /// Create shipment order1
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="orderDetailId"></param>
        /// <returns></returns>
        public async Task<Object> CreateShipmentOrderDHLPost(OnlineCustomerRequestModal obj, string orderDetailId, WarehouseDetail _WarehouseDetail, string ftpFolder)
        {
            // retVal is boxed into the Task<Object> result, so callers get a bool on success and
            // an HttpResponseMessage on failure.
            bool retVal = false;
            try
            {
                blSelsaNor_Online objBlOnline = new blSelsaNor_Online();
                loger.LogMessage("APIController : ShipmentController , Method : CreateShipmentOrderDHLPost");
                // orderDetailId must be numeric text; otherwise Convert.ToInt32 throws and the 500
                // response is returned. The label saving, including the FTP folder and warehouse
                // details, is done entirely inside SaveLabelPDF.
                retVal = objBlOnline.SaveLabelPDF(obj, Convert.ToInt32(orderDetailId), _WarehouseDetail, ftpFolder);

                return retVal;
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Exception: " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Create DHL shipment label and upload it
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="orderDetailId"></param>
        /// <returns></returns>
        public async Task<Object> CreateShipmentDHLPost(CreateShipmentOrder obj, string orderDetailId, WarehouseDetail _WarehouseDetail, string ftpFolder)
        {
            // The label string is declared outside the try block, so it is still in scope for the
            // catch.
            string labelData = string.Empty;
            try
            {
                ShipmentResponseModel shipmentResponse = null;
                loger.LogMessage("APIController : ShipmentController , Method : CreateShipmentOrderDHLPost");
                blSelsaNor_Shipment getBarcode = new blSelsaNor_Shipment();
                // The label is built locally from the order instead of being fetched from a
                // carrier. orderDetailId must parse as an Int32 for this call.
                labelData = getBarcode.CreateCustomLabelForDHLPost(obj, Convert.ToInt32(orderDetailId));
                // The upload is keyed by orderDetailId and gets an empty request ID, as in the
                // custom-label branch of CreateShipmentOrderAustralianPost.
                shipmentResponse = await getBarcode.UploadtoSftp(labelData, orderDetailId, "");
                // For a ReturnShippingKit order, the same label string is also written to the
                // shipment document, but only after the upload has finished.
                if (obj.LogisticChoiceKey == ShipmentAppSettings.ReturnShippingKit)
                {
                    getBarcode.UpdateShipmentDocument(obj, labelData);
                }
                return shipmentResponse;
            }
            catch (Exception ex)
            {
                loger.LogMessage("ShipmentController, Method: CreateShipmentAusPost, Exception: " + ex.Message.ToString(), MessageType.ERROR);
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }
        }
        #endregion

        #endregion
    }
}
