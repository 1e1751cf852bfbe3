/*
 * Private async handlers of a partial Web API controller, each wrapping its work in a try block
 * whose catch turns any exception into an HTTP 500 response. The main flow saves a temporary
 * order. Customer identity documents arrive as name and base64 pairs. Each pair is written out as
 * an image or PDF, and the set is uploaded over SFTP. The returned file names replace the document
 * field before the business layer saves the order. Most other methods pass their model to a new
 * business-layer object and return its result unchanged. None of them awaits anything, so each
 * runs synchronously and returns an already-completed task.
 */
using BussinessLayer;
using BussinessLayer.Channels;
using ValviZa.Utility;
using CelleDe_ModelLayer;
using Common = BussinessLayer.Common;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using System.Web;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public partial class OnlineController : ApiController
    {
        #region Online

        /// <summary>
        /// This api used to save order for customer
        /// </summary>
        /// <param name="obj"></param>
        /// <returns>response1 with order information</returns>
        private async Task<object> SaveCompleteOrderInfoTemporarily(TemporarilyCompleteOrderModel obj)
        {
            // Everything from document decoding to the final save sits in this try, so a failure
            // at any step, such as a malformed entry, ends in the catch below with a 500 response
            // and no partial result.
            try
            {
                //log entry
                loger.LogMessage("Start Controller : OnlineController, Method : SaveCompleteOrderInfoTemporarily", FileLogger.MessageType.Start);

                BussinessLayer.Channels.blCellDe_Online blOnline = new BussinessLayer.Channels.blCellDe_Online();
                string fileNames = string.Empty;

                List<string> pics = new List<string>();
                List<string> pdfs = new List<string>();

                // Manual orders skip document processing entirely, even when a document string is
                // present, and so does the SFTP upload further down.
                if (!string.IsNullOrEmpty(obj.CustomerDocument) && !obj.IsMannualOrder)
                {
                    // Codes 1 to 3 overwrite IdentityValue with a fixed label; any other number
                    // leaves whatever IdentityValue the caller sent.
                    int identityType = Convert.ToInt32(obj.IdentityType);
                    switch (identityType)
                    {
                        case 1:
                            obj.IdentityValue = "Drivers License";
                            break;
                        case 2:
                            obj.IdentityValue = "Passport";
                            break;
                        case 3:
                            obj.IdentityValue = "ID card";
                            break;
                    }

                    //customer identity documents
                    EncDecCustomerDocument enc = new EncDecCustomerDocument();

                    //get the urls from comma separated urls.
                    string strUrls = obj.CustomerDocument;
                    // Entries are joined by '#', and each one holds a name and a base64 body
                    // separated by a comma. The literal "undefined" is stripped first, and a
                    // trailing '#' is trimmed; Split drops the empty entries left, so a field
                    // holding only "undefined" has none. For example, "a.jpg,AAA#b.pdf,BBB#"
                    // splits into two entries.
                    strUrls = strUrls.Replace("undefined", "");
                    strUrls = strUrls.TrimEnd('#');
                    string[] urls = strUrls.Split(new[] { '#' }, StringSplitOptions.RemoveEmptyEntries);
                    string docName = "";
                    string pic = "";
                    // Each entry is handled on its own; a new watermark helper is created per
                    // entry, and the result goes into either pics or pdfs so the upload later
                    // receives every file, not just the last.
                    foreach (string url in urls)
                    {
                        //get the document name
                        string docNames = url.Split(',')[0];
                        //get the url
                        string docBase64Str = url.Split(',')[1];

                        GenerateWateMark water = new GenerateWateMark();
                        // The type is judged from the base64 content by the helper; any result
                        // other than "pdf" is treated as an image.
                        string extension = water.GetFileExtension(docBase64Str);
                        if (extension != "pdf")
                        {
                            pic = water.Base64StringToImage(docBase64Str, docNames, obj.EnterprisePartnerID);
                            pics.Add(pic);
                        }
                        else
                        {
                            pic = water.Base64StringToPdf(docBase64Str, docNames, obj.EnterprisePartnerID);
                            pdfs.Add(pic);
                        }               
                    }
                    // Only the value from the last entry is kept here, while the full sets stay in
                    // pics and pdfs. When no entries survive the split, pic is still "", so
                    // CustomerDocument becomes empty and the upload block below is skipped.
                    obj.CustomerDocument = pic;
                }

                // The same test is repeated after the loop, so it now also checks that processing
                // produced a non-empty last file before anything is uploaded.
                if (!string.IsNullOrEmpty(obj.CustomerDocument) && !obj.IsMannualOrder)
                {
                    blCellDe_Common bl = new blCellDe_Common();
                    string customerDocument = obj.CustomerDocument;
                    // The upload receives the last file plus both lists, and its returned
                    // file-name string replaces the base64 payload on the model, so the stored
                    // order holds names rather than document bodies.
                    fileNames = bl.UploadtoSftpIdentity(customerDocument, pics, pdfs);
                    obj.CustomerDocument = fileNames;
                }


                //If the device category is not selected while placing an order from website then by default it will be Mobile.
                if (obj.DeviceCategoryID == 0)
                {
                    // Zero means no category was chosen, so the order defaults to mobile phones
                    // before it is saved.
                    obj.DeviceCategoryID = (int)ValviZa.Enums.DeviceCategory.MobilePhones;
                }

                //currency Symble Encode
                obj.CurrencySymbol = HttpUtility.UrlEncode(obj.CurrencySymbol);

                // A null response and an unsuccessful one both fall through to the generic failure
                // object below; on success only Data from the business result is passed back.
                ResponseMessage1 objR = blOnline.SaveCompleteOrderInfoTemporarily(obj);
                if (objR != null && objR.IsSuccess)
                {
                    return new
                    {
                        IsSuccess = true,
                        Message = "Record saved successfuly",
                        Data = objR.Data,
                    };
                }

                //log entry
                loger.LogMessage("End Controller : OnlineController, Method : SaveCompleteOrderInfoTemporarily", FileLogger.MessageType.End);
                // The End log entry is written only on this failure path, because the success path
                // returns above it.
                return new
                {
                    IsSuccess = false,
                    Message = "An error occured",
                };
            }
            catch (Exception)
            { //log entry
                // Unlike the other handlers, this catch does not log the exception message.
                loger.LogMessage("Controller : OnlineController, Method : SaveCompleteOrderInfoTemporarily", FileLogger.MessageType.Error);
                // Request.CreateResponse builds an HttpResponseMessage, which the object return
                // type allows in place of the normal payload.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        private async Task<object> GetTempOrder(TempOrderModel obj)
        {
            try
            {//log entry
                loger.LogMessage("Controller : OnlineController, Method : GetTempOrder", FileLogger.MessageType.Start);
                BussinessLayer.Channels.blCellDe_Online blOnline = new BussinessLayer.Channels.blCellDe_Online();
                // The business result is returned as-is, with no success wrapper, so the shape the
                // caller sees is whatever GetTempOrder returns.
                return blOnline.GetTempOrder(obj);
            }
            catch (Exception ex)
            {
                //log entry
                loger.LogMessage("Controller : OnlineController, Method : GetTempOrder, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        private async Task<object> GetTempRetailOrderDetails(TempRetailOrderDetailModel obj)
        {
            try
            {//log entry
                loger.LogMessage("Controller : OnlineController, Method : GetTempRetailOrderDetails", FileLogger.MessageType.Start);
                BussinessLayer.Channels.blCellDe_Online blOnline = new BussinessLayer.Channels.blCellDe_Online();
                // The business result passes straight through, as in GetTempOrder.
                return blOnline.GetTempRetailOrderDetails(obj);
            }
            catch (Exception ex)
            {
                //log entry
                loger.LogMessage("Controller : OnlineController, Method : GetTempRetailOrderDetails, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        private async Task<object> GetStateCode(StateCodeModel obj)
        {
            try
            {//log entry
                loger.LogMessage("Controller : OnlineController, Method : GetStateCode", FileLogger.MessageType.Start);
                BussinessLayer.Channels.blCellDe_Online blOnline = new BussinessLayer.Channels.blCellDe_Online();
                // The state code lookup result is returned unchanged to the caller.
                return blOnline.GetStateCode(obj);
            }
            catch (Exception ex)
            {
                //log entry
                loger.LogMessage("Controller : OnlineController, Method : GetStateCode, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        private async Task<object> SaveImeiManually(ManuallyProcessData obj)
        {
            try
            {//log entry
                // The log entries in this method use the GetStateCode label, so manual IMEI saves
                // appear under that name in the log.
                loger.LogMessage("Controller : OnlineController, Method : GetStateCode", FileLogger.MessageType.Start);
                BussinessLayer.Channels.blCellDe_Online blOnline = new BussinessLayer.Channels.blCellDe_Online();
                // The manual data model goes straight to the business layer, and its result is
                // returned without inspection.
                return blOnline.SaveImeiManually(obj);
            }
            catch (Exception ex)
            {
                //log entry
                loger.LogMessage("Controller : OnlineController, Method : GetStateCode, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }

        /// <summary>
        /// This api used to get company Currency in online
        /// </summary>
        /// <returns>List of Currency</returns>
        private async Task<object> GetCurrency(int EnterprisePartnerID, int? LanguageID)
        {
            try
            {
                //log entry
                loger.LogMessage("Start Controller : OnlineController, Method : GetCurrency", FileLogger.MessageType.Start);
                BussinessLayer.Channels.blCellDe_Online blOnline = new BussinessLayer.Channels.blCellDe_Online();
                // A null LanguageID is passed through unchanged to the business layer.
                var res = blOnline.GetCurrency(EnterprisePartnerID, LanguageID);

                //log entry
                loger.LogMessage("End Controller : OnlineController, Method : GetCurrency", FileLogger.MessageType.End);
                // The End entry is logged only when the lookup does not throw.
                return res;
            }
            catch (Exception ex)
            { //log entry
                loger.LogMessage("Controller : OnlineController, Method : GetCurrency, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// This api used to get customer documents
        /// </summary>
        /// <param name="OrderDetailID"></param>
        /// <returns>IEnumerable<CustomerEncryptDocument></returns>
        private async Task<object> GetCustomerEncryptedData(string OrderDetailID)
        {
            try
            {
                //log entry
                loger.LogMessage("Controller : OnlineController, Method : GetCustomerEncryptedData", FileLogger.MessageType.Start);
                // A null ID gives a 400 response; an empty string is not caught here and goes on
                // to the business layer.
                if (OrderDetailID != null)
                {
                    BussinessLayer.Channels.blCellDe_Online blOnline = new BussinessLayer.Channels.blCellDe_Online();
                    List<CustomerEncryptDocument> res = blOnline.GetCustomerEncryptedData(OrderDetailID);
                    ResponseMessage1 objR = new ResponseMessage1();
                    // A null list and an empty list both produce the Warning response with
                    // IsSuccess false and the "No records found" error.
                    if (res != null && res.Count > 0)
                    {
                        objR.Message = "Success";
                        objR.IsSuccess = true;
                        objR.Data = res;
                        objR.Error = null;
                    }
                    else
                    {
                        objR.Message = "Warning";
                        objR.IsSuccess = false;
                        objR.Data = null;
                        objR.Error = "No records found";
                    }

                    return objR;
                }
                // This 400 is reached only when OrderDetailID is null.
                return Request.CreateResponse(HttpStatusCode.BadRequest);
            }
            catch (Exception)
            {
                // The exception is swallowed without logging, so this path leaves no Error entry.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        private async Task<object> GetBlankResponse()
        {
            try
            {
                //log entry
                loger.LogMessage("Controller : OnlineController, Method : GetStateCode", FileLogger.MessageType.Start);
                // An empty string is the whole payload; only the logging call above could make the
                // catch run.
                return "";
            }
            catch (Exception ex)
            {
                //log entry
                loger.LogMessage("Controller : OnlineController, Method : GetStateCode, Exception :  " + ex.Message.ToString(), FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Capturing Device Condition Images Save 
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private async Task<object> CapturingConditionImages(CapturingdeviceconditionModel obj)
        {
            try
            {
                //log entry
                loger.LogMessage("Controller : OnlineController, Method : CapturingConditionImages", FileLogger.MessageType.Start);
                // HttpContext.Current supplies the live request for this call.
                HttpRequest request = HttpContext.Current.Request;
                string imagepath = request.Url.GetLeftPart(UriPartial.Authority) + "/";
                BussinessLayer.Channels.blCellDe_Online blOnline = new BussinessLayer.Channels.blCellDe_Online();
                string fileNames = string.Empty;
                //Upload to the Sftp.
                if (!string.IsNullOrEmpty(obj.CustomerDocument))
                {
                    blCellDe_Common bl = new blCellDe_Common();
                    string customerDocument = obj.CustomerDocument;
                    // The upload returns the stored file names, which replace the raw document
                    // content on the model.
                    fileNames = bl.UploadCapturingconditionImagestoSftp(customerDocument);
                    obj.CustomerDocument = fileNames;
                }
                // DeviceconditionImages gets the same file-name string that now sits in
                // CustomerDocument.
                obj.DeviceconditionImages = fileNames;
                return blOnline.CapturingConditionImages(obj);
            }
            catch (Exception)
            {
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        private async Task<object> GetQuotedHistoryReport(DeviceMismatch obj)
        {
            try
            {
                BussinessLayer.Channels.blCellDe_Online blOnline = new BussinessLayer.Channels.blCellDe_Online();
                OrderDetailModel objParams = new OrderDetailModel();
                // Both IDs arrive encoded and go through Common.Base64Decode before parsing; a
                // decoded value that is not an integer makes Convert.ToInt32 throw, which the
                // catch turns into a 500.
                objParams.OrderDetailID = Convert.ToInt32(Common.Base64Decode(obj.OrderDetailID));
                objParams.EnterprisePartnerID = Convert.ToInt32(Common.Base64Decode(obj.EnterprisePartnerID));
                // The report comes back as a JSON string and is deserialized into a typed list, so
                // callers get objects rather than raw JSON.
                var res1 = blOnline.GetImageCapturedReportByID(objParams);
                List<VarianceReportResponse> data = JsonConvert.DeserializeObject<List<VarianceReportResponse>>(res1);
                // The typed list is returned directly, without the IsSuccess wrapper that other
                // handlers use.
                return data;
            }
            catch (Exception ex)
            {
                //log entry
                loger.LogMessage("API:ValviZa, Method : GetQuotedHistoryReport, Exception : " + ex.Message, FileLogger.MessageType.Error);
                // The catch logs the exception message under the API label before returning the
                // 500 response.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        #endregion
    }
}
