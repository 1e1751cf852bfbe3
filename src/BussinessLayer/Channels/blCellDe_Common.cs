using Newtonsoft.Json.Linq;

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

        /// <summary>Takes the partner's ids from a request object that carries EnterprisePartnerID and CacheManagerID.</summary>
        public blCellDe_Common(object obj)
        {
            var ids = JObject.FromObject(obj);
            EnterprisePartnerID = ids.Value<int?>("EnterprisePartnerID") ?? 0;
            CacheManagerID = ids.Value<int?>("CacheManagerID") ?? 0;
        }
    }
}
