using System.Collections.Generic;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    public partial class blSelsaNor_Common
    {
        /// <summary>The models of the catalogue that have a SKU (the reports keep devices of SKU 0 apart).</summary>
        public List<PhoneModel> GetDeviceModel(object obj = null)
        {
            return Db.Query<PhoneModel>(blCellDe_Common.PhoneModelRows + " WHERE IFNULL(m.SKUID, 0) <> 0 ORDER BY m.DeviceModelID");
        }

        /// <summary>The active models that have a SKU, as JSON text of a list of PhoneModel.</summary>
        public string getPhoneModelList()
        {
            return Db.QueryJson(blCellDe_Common.PhoneModelRows + " WHERE m.IsActive = 1 AND IFNULL(m.SKUID, 0) <> 0 ORDER BY v.DeviceVendor, m.DeviceModel");
        }

        /// <summary>The name a customer reads for a model: maker and full name.</summary>
        public string ReturnDeviceInfo(PhoneModel model)
        {
            return (model.DeviceModelFullName ?? "").StartsWith(model.DeviceVendor ?? "") ? model.DeviceModelFullName : model.DeviceVendor + " " + model.DeviceModelFullName;
        }
    }
}
