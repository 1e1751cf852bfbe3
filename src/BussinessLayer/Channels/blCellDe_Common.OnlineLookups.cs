/*
 * Shapes the online lookups into SuccessStatus answers, mostly by handing blCellDe_Online's rows
 * to Listed. Images are saved as files under ProductImagesLocation and then recorded in
 * OrderDetailImage, and GetImageCapturedReportByID reads those records back with ids sent in
 * Base64. Identity and condition uploads share UploadDataUrl, which decodes data URLs and sends
 * them by SFTP.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using BusinessLayer.Utility;
using CellDe_ModelLayer;
using CryptoLib;
using Newtonsoft.Json.Linq;

namespace BussinessLayer.Channels
{
    /// <summary>The gateway's online lookups, payment, reports, temporary orders, manual IMEI, documents and device images.</summary>
    public partial class blCellDe_Common
    {
        /// <summary>
        /// Status is true only when there is at least one row. Casting to object lets any row type
        /// fill ListObject.
        /// </summary>
        private static SuccessStatus Listed<T>(IEnumerable<T> rows, string none)
        {
            var list = rows.Cast<object>().ToList();
            return new SuccessStatus { Status = list.Count > 0, Message = list.Count > 0 ? "Success" : none, ListObject = list };
        }

        public SuccessStatus GetIdentityTYpe(int EnterprisePartnerID, int? LanguageID)
        {
            // Every lookup of this kind reports an empty result as Status false with its own
            // message, not as an error.
            return Listed(new blCellDe_Online().GetIndentityType(EnterprisePartnerID, LanguageID), "No identity types");
        }

        public PaymentIntegrationModel GetPaymentIntegrationType(string DealerCountryCode, int EnterPrisePartnerID)
        {
            // The request object doubles as the response, with the found types and status filled
            // in.
            var request = new PaymentIntegrationModel { DealerCountryCode = DealerCountryCode, EnterPrisePartnerID = EnterPrisePartnerID };
            request.PaymentTypes = new blCellDe_Online().GetPaymentIntegrationType(request);
            // No payment types for the dealer country gives Status false.
            request.Status = request.PaymentTypes.Count > 0;
            request.Message = request.Status ? "Success" : "No payment types for the country";
            return request;
        }

        public PaymentIntegrationModel GetPaymentShipmentType(string DealerCountryCode, int EnterPrisePartnerID)
        {
            var request = new PaymentIntegrationModel { DealerCountryCode = DealerCountryCode, EnterPrisePartnerID = EnterPrisePartnerID };
            // Shipment types are returned in the PaymentTypes property of the same model.
            request.PaymentTypes = new blCellDe_Online().GetPaymentShipmentType(request).ShipmentTypes;
            request.Status = request.PaymentTypes.Count > 0;
            request.Message = request.Status ? "Success" : "No shipment types for the country";
            return request;
        }

        public SuccessStatus AddCustomerPaymentInformation(PaymentInformation obj)
        {
            // Success is reported whenever the call returns; an exception from it propagates.
            new blCellDe_Online().AddCustomerPaymentInformation(obj);
            return new SuccessStatus { Status = true, Message = "Payment information saved" };
        }

        public SuccessStatus GetReports(Reports obj) { return Listed(new blCellDe_Online().GetReports(obj), "No reports"); }

        public SuccessStatus GetLanguage(int EnterprisePartnerID) { return Listed(new blCellDe_Online().GetLanguage(EnterprisePartnerID), "No languages"); }

        /// <summary>Every language of the product, whichever partner offers it.</summary>
        public SuccessStatus GetLanguageForTortevio()
        {
            return Listed(Db.Query<LanguageModel>("SELECT LanguageID, Language, LanguageCode FROM Language ORDER BY LanguageID"), "No languages");
        }

        public SuccessStatus GetCurrency(int EnterprisePartnerID, int? LanguageID)
        {
            // The cast throws InvalidCastException if the call returns anything other than a
            // List<CurrencyModel>.
            return Listed((List<CurrencyModel>)new blCellDe_Online().GetCurrency(EnterprisePartnerID, LanguageID), "No currencies");
        }

        public SuccessStatus GetStateCode(StateCodeModel obj) { return Listed((List<StateCodeModel>)new blCellDe_Online().GetStateCode(obj), "No states for the country"); }

        public SuccessStatus SaveCompleteOrderInfoTemporarily(TemporarilyCompleteOrderModel obj)
        {
            var saved = new blCellDe_Online().SaveCompleteOrderInfoTemporarily(obj);
            // On success, Message is obj.TempOrderID as it stands after the save.
            return new SuccessStatus { Status = saved.IsSuccess, Message = saved.IsSuccess ? obj.TempOrderID.ToString() : saved.Message };
        }

        public SuccessStatus GetTempOrder(TempOrderModel obj) { return Listed((List<TemporarilyCompleteOrderModel>)new blCellDe_Online().GetTempOrder(obj), "No saved order"); }

        public SuccessStatus GetTempRetailOrderDetails(TempRetailOrderDetailModel obj)
        {
            return Listed((List<TemporarilyCompleteOrderModel>)new blCellDe_Online().GetTempRetailOrderDetails(obj), "No saved order");
        }

        public SuccessStatus SaveImeiManually(ManuallyProcessData obj)
        {
            // The cast assumes the call's result is a ResponseMessage1.
            var saved = (ResponseMessage1)new blCellDe_Online().SaveImeiManually(obj);
            return new SuccessStatus { Status = saved.IsSuccess, Message = saved.Message };
        }

        /// <summary>The customer of the order detail with the documents of the detail (their SFTP paths encrypted).</summary>
        public CustomerModel GetCustomerEncryptedData(string OrderDetailID)
        {
            // Single throws when the order detail is unknown or when the join yields more than one
            // row.
            var customer = Db.Query<CustomerModel>(@"SELECT c.CustomerID, c.EnterprisePartnerID, c.FirstName, c.LastName, c.EmailAddress, c.MobileNumber, c.TheftCheck
                FROM OrderDetail d JOIN Orders o ON o.OrderID = d.OrderID JOIN Customer c ON c.CustomerID = o.CustomerID WHERE d.OrderDetailID = @OrderDetailID", new { OrderDetailID }).Single();
            customer.CustomerDocuments = new blCellDe_Online().GetCustomerEncryptedData(OrderDetailID);
            return customer;
        }

        /// <summary>Saves each Base64 picture of the inspection as a file under ProductImagesLocation and lists it for the order detail.</summary>
        public SuccessStatus UploadInspectionImages(UploadInspectionImages obj)
        {
            // Null Images counts as none. Each image is saved in turn, so a failure partway
            // through leaves the earlier ones saved.
            foreach (var image in obj.Images ?? new List<CapturingdeviceconditionModel>())
                SaveImage(obj.OrderDetailID, "Inspection", image.ImageBase64String);
            // The count is of images received; no failure reached this point.
            return new SuccessStatus { Status = true, Message = (obj.Images ?? new List<CapturingdeviceconditionModel>()).Count + " images saved" };
        }

        public SuccessStatus CapturingConditionImages(CapturingdeviceconditionModel obj)
        {
            // The returned path is relative: the order detail folder plus the file name.
            obj.ImagePath = SaveImage(obj.OrderDetailID, "Condition", obj.ImageBase64String);
            return new SuccessStatus { Status = true, Message = obj.ImagePath };
        }

        private static string SaveImage(int orderDetailID, string type, string base64)
        {
            // An unknown order detail throws before any file is written.
            if (Db.QueryArray("SELECT 1 FROM OrderDetail WHERE OrderDetailID = @orderDetailID", new { orderDetailID }).Count == 0)
                throw new ArgumentException("No order detail " + orderDetailID);
            // For detail 42 this gives "42/Condition_" plus 32 hex digits and ".jpg". The file
            // goes into ProductImagesLocation + "42" under the name part alone.
            string name = orderDetailID + "/" + type + "_" + Guid.NewGuid().ToString("N") + ".jpg";
            new ImageProcess().SaveImages(Path.GetFileName(name), base64, ConfigurationManager.AppSettings["ProductImagesLocation"] + orderDetailID);
            // The row is written after the file, and with the relative path that
            // GetImageCapturedReportByID returns.
            Db.Execute("INSERT INTO OrderDetailImage (OrderDetailID, ImageType, ImagePath) VALUES (@orderDetailID, @type, @name)", new { orderDetailID, type, name });
            return name;
        }

        /// <summary>The pictures of the order detail (the ids come as Base64 of their numbers), ImagePath relative to ProductImagesLocation.</summary>
        public SuccessStatus GetImageCapturedReportByID(DeviceMismatch obj)
        {
            // Both ids are decoded from Base64. The partner filter means a detail that belongs to
            // another partner gives no rows.
            var rows = Db.Query<CapturingdeviceconditionModel>(@"SELECT i.OrderDetailID, i.ImageType, i.ImagePath FROM OrderDetailImage i
                JOIN OrderDetail d ON d.OrderDetailID = i.OrderDetailID JOIN Orders o ON o.OrderID = d.OrderID
                WHERE i.OrderDetailID = @id AND o.EnterprisePartnerID = @partner ORDER BY i.OrderDetailImageID",
                new { id = Common.Base64Decode(obj.OrderDetailID), partner = Common.Base64Decode(obj.EnterprisePartnerID) });
            return Listed(rows, "No images of the order detail");
        }

        /// <summary>Uploads the watermarked identity documents (data URLs) by SFTP to ftpIdentityFolder; their file names, comma-separated.</summary>
        public string UploadtoSftpIdentity(string document, List<string> pics, List<string> pdfs)
        {
            // Pictures come first and PDFs after, in one comma-joined list of the generated names.
            return string.Join(",", pics.Select(p => UploadDataUrl(p, ".jpg")).Concat(pdfs.Select(p => UploadDataUrl(p, ".pdf"))));
        }

        /// <summary>Uploads condition pictures ("name,base64" entries joined by '#') by SFTP to ftpIdentityFolder; their file names, comma-separated.</summary>
        public string UploadCapturingconditionImagestoSftp(string images)
        {
            // The trailing '#' is trimmed so the split yields no empty last entry. Each entry's
            // text after its first comma is decoded.
            return string.Join(",", images.TrimEnd('#').Split('#').Select(p => UploadDataUrl(p, ".jpg")));
        }

        private static string UploadDataUrl(string data, string extension)
        {
            // A new GUID per upload keeps names from colliding in the shared ftpIdentityFolder.
            string name = "Identity_" + Guid.NewGuid().ToString("N") + extension;
            Sftp.Upload(ConfigurationManager.AppSettings["ftpIdentityFolder"] + name, Convert.FromBase64String(data.Substring(data.IndexOf(',') + 1)));
            return name;
        }
    }
}
