using System;

namespace SelsaNor_ModelLayer
{
    /// <summary>A phone model of the catalogue (table PhoneModel, with its maker from DeviceVendor).</summary>
    public class PhoneModel
    {
        public int EnterprisePartnerID { get; set; }
        public int CacheManagerID { get; set; }
        public int DeviceModelID { get; set; }
        public int DeviceVendorID { get; set; }
        public string DeviceVendor { get; set; }
        public string DeviceModel { get; set; }
        public string DeviceModelFullName { get; set; }
        public string StandardisedFullName { get; set; }
        public string StorageCapacity { get; set; }
        public int SKUID { get; set; }
        public string MeasurementUnitType { get; set; }
        public bool IsMcheckDeviceAvailable { get; set; }
        public bool IsValid { get; set; }
        public string ErrorMessage { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
    }
}

namespace CellDe_ModelLayer
{
    public class PhoneModel : SelsaNor_ModelLayer.PhoneModel { }
}
