using System;
using System.Collections.Concurrent;

namespace BussinessLayer
{
    /// <summary>The in-process cache of each partner's data (its price list), kept per EnterprisePartnerID and CacheManagerID until dropped.</summary>
    public static class PartnerCache
    {
        private static readonly ConcurrentDictionary<string, object> items = new ConcurrentDictionary<string, object>();

        public static T Get<T>(int EnterprisePartnerID, int CacheManagerID, string name, Func<T> load)
        {
            return (T)items.GetOrAdd(EnterprisePartnerID + "/" + CacheManagerID + "/" + name, key => load());
        }

        /// <summary>Drops everything cached for the partner.</summary>
        public static void Drop(int EnterprisePartnerID, int CacheManagerID)
        {
            foreach (var key in items.Keys)
                if (key.StartsWith(EnterprisePartnerID + "/" + CacheManagerID + "/")) items.TryRemove(key, out _);
        }
    }
}
