namespace BussinessLayer.Channels
{
    public partial class blCellDe_Common
    {
        /// <summary>The active models of the catalogue with their makers, as JSON text of a list of PhoneModel.</summary>
        public string getPhoneModelList()
        {
            return Db.QueryJson(@"SELECT m.DeviceModelID, m.DeviceVendorID, v.DeviceVendor, m.DeviceModel, m.DeviceModelFullName, m.StandardisedFullName, m.StorageCapacity,
                IFNULL(m.SKUID, 0) AS SKUID, m.MeasurementUnitType, m.IsMcheckDeviceAvailable, m.StartDate, m.EndDate
                FROM PhoneModel m JOIN DeviceVendor v ON v.DeviceVendorID = m.DeviceVendorID WHERE m.IsActive = 1 ORDER BY v.DeviceVendor, m.DeviceModel");
        }
    }
}
