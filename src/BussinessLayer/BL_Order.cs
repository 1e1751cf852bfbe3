using System.Collections.Generic;
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;

namespace BussinessLayer
{
    /// <summary>Order lookups of the payment-file jobs.</summary>
    public class BL_Order
    {
        public static readonly BL_Order SingleInstance = new BL_Order();

        /// <summary>The phone catalogue (every model with its SKUID).</summary>
        public IEnumerable<PhoneModel> GetPhoneDetails()
        {
            return Db.Query<PhoneModel>(blCellDe_Common.PhoneModelRows + " ORDER BY m.DeviceModelID");
        }
    }
}
