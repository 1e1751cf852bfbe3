using System.Collections.Generic;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    public partial class blSelsaNor_Common
    {
        /// <summary>The models of the catalogue.</summary>
        public List<PhoneModel> GetDeviceModel(object obj = null)
        {
            return Db.Query<PhoneModel>(blCellDe_Common.PhoneModelRows + " ORDER BY m.DeviceModelID");
        }

        /// <summary>The name a customer reads for a model: maker and full name.</summary>
        public string ReturnDeviceInfo(PhoneModel model)
        {
            return (model.DeviceModelFullName ?? "").StartsWith(model.DeviceVendor ?? "") ? model.DeviceModelFullName : model.DeviceVendor + " " + model.DeviceModelFullName;
        }
    }
}
