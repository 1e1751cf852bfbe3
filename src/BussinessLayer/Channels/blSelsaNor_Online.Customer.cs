using Newtonsoft.Json;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The SelsaNor online channel's business methods; the customer ones answer JSON text.</summary>
    public partial class blSelsaNor_Online
    {
        public string GetCustomerDetails(OrderDetails obj)
        {
            return JsonConvert.SerializeObject(new blSelsaNor_Common().GetCustomerDetails(obj));
        }

        public string UpdateCustomerDetails(OnlineCustomerRequestModal obj)
        {
            return JsonConvert.SerializeObject(new blSelsaNor_Common().UpdateCustomerDetails(obj));
        }
    }
}
