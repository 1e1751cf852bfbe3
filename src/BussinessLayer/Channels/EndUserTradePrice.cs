using Newtonsoft.Json;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>Trade prices for the end user's device.</summary>
    public class EndUserTradePrice
    {
        /// <summary>Whether the partner trades the device {DeviceModelID, Grade, FailedTestIDs}, as a Warehouse_xResponseMessage with the price.</summary>
        public string CheckTradeabiltyForWarehouse_x(PriceRequest obj)
        {
            var quote = new blSelsaNor_Warehouse_x().Warehouse_xCheckTradeability(obj);
            return JsonConvert.SerializeObject(blSelsaNor_Warehouse_x.Answer(quote.IsSuccess, quote.Message, quote));
        }
    }
}
