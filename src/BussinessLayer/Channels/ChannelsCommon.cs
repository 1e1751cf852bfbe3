using System.Threading.Tasks;
using CellDe_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The gateway's order channel: completes an online order in process.</summary>
    public class ChannelsCommon
    {
        /// <summary>Saves the order unless an order holds its IMEI; refstr and Message are the OrderDetailID, refint the CustomerID.</summary>
        public async Task<SuccessStatus> Ch_OrderCompleteTransaction(OnlineCustomerRequestModal obj)
        {
            if (!string.IsNullOrEmpty(obj.IMEI))
            {
                var check = new blCellDe_Common().IMEIDuplicateValidate(obj);
                if (!check.IsValid) return new SuccessStatus { Message = check.ErrorMessage };
            }
            var map = new blCellDe_Common().GetEnterpriseChannelMappingDetails(new EnterpriseChannelMappingDetails { EnterprisePartnerID = obj.EnterprisePartnerID });
            obj.CurrencyID = map.CurrencyID;
            obj.CurrencySymbol = map.CurrencySymbol;
            var row = new blCellDe_Online().OnlineOrderCompleteTransaction(obj)[0];
            if ((string)row.OrderStatus != "Confirm") return new SuccessStatus { Message = (string)row.ErrorMessage };
            return new SuccessStatus { Status = true, Message = (string)row.OrderDetailID, refstr = (string)row.OrderDetailID, refint = (int)row.CustomerID };
        }
    }
}
