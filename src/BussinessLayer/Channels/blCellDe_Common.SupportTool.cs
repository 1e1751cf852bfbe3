namespace BussinessLayer.Channels
{
    public partial class blCellDe_Common
    {
        /// <summary>The active models of the catalogue with their makers, as JSON text of a list of PhoneModel.</summary>
        public string getPhoneModelList()
        {
            return Db.QueryJson(PhoneModelRows + " WHERE m.IsActive = 1 ORDER BY v.DeviceVendor, m.DeviceModel");
        }
    }
}
