/*
 * Carries one flat row for the store administration, combining enterprise, partner, store and user
 * fields. EnterpriseID and EnterprisePartnerID are nullable so a row can leave those levels out,
 * while StoreID is a plain int that reads 0 when unset.
 */
using System;

namespace ModelLayer
{
    /// <summary>An enterprise, partner, store or user row of the PriviNix store administration.</summary>
    public class EnterPriseModel
    {
        public int? EnterpriseID { get; set; }
        public string Enterprise { get; set; }
        public int? EnterprisePartnerID { get; set; }
        public string EnterprisePartner { get; set; }
        public int StoreID { get; set; }
        public string Store { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public string EmailAddress { get; set; }
        public bool IsActive { get; set; }
        public DateTime CreatedDateUTC { get; set; }
    }

    public class UserRequest { }
}
