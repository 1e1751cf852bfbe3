using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The Tortevio price list and the partner's details.</summary>
    public partial class blCellDe_Common
    {
        /// <summary>The partner's price list as Tortevio takes it: one row a model, with the price of each grade.</summary>
        public object GetAllPhonePriceList_Tortevio(object obj)
        {
            return blSelsaNor_Common.PriceList(EnterprisePartnerID, CacheManagerID).GroupBy(r => (int)r["DeviceModelID"]).Select(g => new
            {
                DeviceModelID = g.Key, DeviceVendor = (string)g.First()["DeviceVendor"], DeviceModel = (string)g.First()["DeviceModel"],
                StorageCapacity = (string)g.First()["StorageCapacity"], Prices = g.Select(r => new { Grade = (string)r["Grade"], Price = (decimal)r["Price"] })
            }).ToList();
        }

        /// <summary>The partner with its enterprise and active stores, as a ResponseMessage in JSON.</summary>
        public string GetPartnerDetail(object obj)
        {
            var partner = Db.QueryArray(@"SELECT p.EnterprisePartnerID, p.EnterprisePartner, e.EnterpriseID, e.Enterprise, p.IsActive FROM EnterprisePartner p
                JOIN Enterprise e ON e.EnterpriseID = p.EnterpriseID WHERE p.EnterprisePartnerID = @EnterprisePartnerID", new { EnterprisePartnerID }).FirstOrDefault();
            if (partner != null)
                partner["Stores"] = Db.QueryArray("SELECT StoreID, Store FROM Store WHERE EnterprisePartnerID = @EnterprisePartnerID AND IsActive = 1 ORDER BY Store", new { EnterprisePartnerID });
            return JsonConvert.SerializeObject(new ResponseMessage { IsSuccess = partner != null, Message = partner != null ? "Partner found" : "Unknown partner", Data = partner });
        }
    }
}
