using System.Collections.Generic;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The catalogue the retail store lists name their devices from.</summary>
    public partial class blSelsaNor_Common
    {
        /// <summary>Every model of the catalogue that has a SKU id, the inactive ones too, kept in the partner's cache until DropPartnerDB.</summary>
        public List<PhoneModel> GetAllPhoneModelList_AllCategory()
        {
            return PartnerCache.Get(EnterprisePartnerID, CacheManagerID, "SelsaNor.PhoneModelList_AllCategory",
                () => Db.Query<PhoneModel>(blCellDe_Common.PhoneModelRows + " WHERE IFNULL(m.SKUID, 0) <> 0 ORDER BY v.DeviceVendor, m.DeviceModel, m.DeviceModelID"));
        }

        /// <summary>The catalogue with the IT-asset (ITAD) devices: the catalogue holds one category, so all its models.</summary>
        public List<PhoneModel> GetAllPhoneModelListWithITAD(object obj)
        {
            return GetAllPhoneModelList_AllCategory();
        }
    }
}
