using System.Collections.Generic;

namespace CellDe_ModelLayer
{
    // The models of the online lookups, payment, temporary orders and device images (their jobs: the next Online issue).
    public class PaymentIntegrationModel
    {
        public bool Status { get; set; }
        public string DealerCountryCode { get; set; }
        public int EnterPrisePartnerID { get; set; }
    }

    public class PaymentIntegrationData { }
    public class PaymentShipmentTypeModel { }
    public class IdentityTypeModel { }
    public class LanguageModel { }

    public class Reports
    {
        public int LanguageID { get; set; }
    }

    public class PaymentInformation
    {
        public bool IsEncrypted { get; set; }
    }

    public class TemporarilyCompleteOrderModel { }
    public class UploadInspectionImages { }
    public class TempOrderModel { }
    public class TempRetailOrderDetailModel { }
    public class StateCodeModel { }
    public class ManuallyProcessData { }
    public class CreateShipmentOrder { }
    public class DeviceMismatch { }

    public class CapturingdeviceconditionModel
    {
        public string ImagePath { get; set; }
        public string ImageBase64String { get; set; }
    }
}
