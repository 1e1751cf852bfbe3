using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using CellDe_ModelLayer;

namespace BussinessLayer.Channels
{
    // The online lookups, payment, reports, temporary orders, manual IMEI, documents and device images: declared for the
    // routes of OnlineController.cs, made to work by the next Online issue; until then each answers that it is not there.
    public partial class blCellDe_Common
    {
        private static Exception NotYet(string name) { return new NotImplementedException(name + " is not implemented yet"); }
        public SuccessStatus GetIdentityTYpe(int EnterprisePartnerID, int? LanguageID) { throw NotYet("GetIdentityType"); }
        public PaymentIntegrationModel GetPaymentIntegrationType(string DealerCountryCode, int EnterPrisePartnerID) { throw NotYet("GetPaymentIntegrationType"); }
        public SuccessStatus GetReports(Reports obj) { throw NotYet("GetReports"); }
        public PaymentIntegrationModel GetPaymentShipmentType(string DealerCountryCode, int EnterPrisePartnerID) { throw NotYet("GetPaymentShipmentType"); }
        public SuccessStatus AddCustomerPaymentInformation(PaymentInformation obj) { throw NotYet("AddCustomerPaymentInformation"); }
        public SuccessStatus GetLanguage(int EnterprisePartnerID) { throw NotYet("GetLanguage"); }
        public SuccessStatus GetLanguageForTortevio() { throw NotYet("GetLanguageForTortevio"); }
        public SuccessStatus SaveCompleteOrderInfoTemporarily(TemporarilyCompleteOrderModel obj) { throw NotYet("SaveCompleteOrderInfoTemporarily"); }
        public SuccessStatus UploadInspectionImages(UploadInspectionImages obj) { throw NotYet("UploadInspectionImages"); }
        public SuccessStatus GetTempOrder(TempOrderModel obj) { throw NotYet("GetTempOrder"); }
        public SuccessStatus GetTempRetailOrderDetails(TempRetailOrderDetailModel obj) { throw NotYet("GetTempRetailOrderDetails"); }
        public SuccessStatus GetStateCode(StateCodeModel obj) { throw NotYet("GetStateCode"); }
        public SuccessStatus SaveImeiManually(ManuallyProcessData obj) { throw NotYet("SaveImeiManually"); }
        public SuccessStatus GetCurrency(int EnterprisePartnerID, int? LanguageID) { throw NotYet("GetCurrency"); }
        public CustomerModel GetCustomerEncryptedData(string OrderDetailID) { throw NotYet("GetCustomerEncryptedData"); }
        public SuccessStatus CapturingConditionImages(CapturingdeviceconditionModel obj) { throw NotYet("CapturingConditionImages"); }
        public SuccessStatus GetImageCapturedReportByID(DeviceMismatch obj) { throw NotYet("GetImageCapturedReportByID"); }
    }

    public partial class blCellDe_Online
    {
        private static Exception NotYet(string name) { return new NotImplementedException(name + " is not implemented yet"); }
        public List<IdentityTypeModel> GetIndentityType(int EnterprisePartnerID, int? LanguageID) { throw NotYet("GetIndentityType"); }
        public List<PaymentIntegrationData> GetPaymentIntegrationType(PaymentIntegrationModel obj) { throw NotYet("GetPaymentIntegrationType"); }
        public List<Reports> GetReports(Reports obj) { throw NotYet("GetReports"); }
        public PaymentShipmentTypeModel GetPaymentShipmentType(PaymentIntegrationModel obj) { throw NotYet("GetPaymentShipmentType"); }
        public List<PaymentIntegrationData> AddCustomerPaymentInformation(PaymentInformation obj) { throw NotYet("AddCustomerPaymentInformation"); }
        public List<LanguageModel> GetLanguage(int EnterprisePartnerID) { throw NotYet("GetLanguage"); }
    }
}

namespace BussinessLayer
{
    public static partial class Common
    {
        public static Task<object> DelayOrderMail(TemporarilyCompleteOrderModel obj, int EnterprisePartnerID, int SubscriberID) { throw new NotImplementedException("DelayOrderMail is not implemented yet"); }
    }
}
