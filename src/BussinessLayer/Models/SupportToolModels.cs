namespace BussinessLayer.Channels
{
    /// <summary>The answer envelope of the support-tool and dashboard business methods.</summary>
    public class ResponseMessage1
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
        public string Error { get; set; }
    }
}

namespace ValviZa.Models
{
    public class EnterpriseWarehouseSubscriberModel
    {
        public int EnterprisePartnerID { get; set; }
        public int WarehouseID { get; set; }
        public int SubscriberProductID { get; set; }
    }

    /// <summary>The test groups of a partner or warehouse (CelldeTestGroup) and the product's diagnostic tests as JSON text (mCheckTestGroup).</summary>
    public class DiagnosticTestGroupsModel
    {
        public object CelldeTestGroup { get; set; }
        public string mCheckTestGroup { get; set; }
    }
}
