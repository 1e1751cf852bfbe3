namespace BussinessLayer.Channels
{
    /// <summary>The CellDe business methods of a partner; its members stand in the files beside this one.</summary>
    public partial class blCellDe_Common
    {
        public int EnterprisePartnerID { get; set; }
        public int CacheManagerID { get; set; }

        public blCellDe_Common() { }

        public blCellDe_Common(int EnterprisePartnerID, int CacheManagerID)
        {
            this.EnterprisePartnerID = EnterprisePartnerID;
            this.CacheManagerID = CacheManagerID;
        }
    }
}
