using CellDe_ModelLayer;
using Newtonsoft.Json;
using X = BussinessLayer.Channels.blSelsaNor_Warehouse_x;

namespace BussinessLayer.Channels
{
    /// <summary>The gateway's in-process Warehouse_x lookups that take a request object and answer JSON text or a model.</summary>
    public partial class blCellDe_Warehouse_x
    {
        /// <summary>The latest order detail of the IMEI {IMEI} (JSON null when none).</summary>
        public string getOrderDetailFromIMEI(object obj)
        {
            return JsonConvert.SerializeObject(X.OrderDetail((string)X.Body(obj)["IMEI"] ?? ""));
        }

        public string CheckUserFromWhichEnterprise(object obj)
        {
            return new X().CheckUserFromWhichEnterprise(obj);
        }

        public Warehouse_xPhonemodelQuotedPriceResponse GetQuoteInspectPrice(object obj)
        {
            return X.QuoteInspectedDevice(X.Body(obj));
        }

        public string getPhoneVendorDetail(object obj)
        {
            return JsonConvert.SerializeObject(X.Vendor(X.Body(obj)));
        }
    }
}
