using CellDe_ModelLayer;
using Newtonsoft.Json;

namespace BussinessLayer.Channels
{
    /// <summary>The gateway's in-process Warehouse_x lookups that take a request object and answer JSON text or a model.</summary>
    public partial class blCellDe_Warehouse_x
    {
        /// <summary>The latest order detail of the IMEI {IMEI} (JSON null when none).</summary>
        public string getOrderDetailFromIMEI(object obj)
        {
            return JsonConvert.SerializeObject(blSelsaNor_Warehouse_x.OrderDetail((string)blSelsaNor_Warehouse_x.Body(obj)["IMEI"] ?? ""));
        }

        public string CheckUserFromWhichEnterprise(object obj)
        {
            return new blSelsaNor_Warehouse_x().CheckUserFromWhichEnterprise(obj);
        }

        public Warehouse_xPhonemodelQuotedPriceResponse GetQuoteInspectPrice(object obj)
        {
            return blSelsaNor_Warehouse_x.QuoteInspectedDevice(blSelsaNor_Warehouse_x.Body(obj));
        }

        public string getPhoneVendorDetail(object obj)
        {
            return JsonConvert.SerializeObject(blSelsaNor_Warehouse_x.Vendor(blSelsaNor_Warehouse_x.Body(obj)));
        }
    }
}
