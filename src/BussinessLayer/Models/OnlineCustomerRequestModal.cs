namespace SelsaNor_ModelLayer
{
    /// <summary>A customer's trade-in at a store: the customer, the device (its SKU id and IMEI) and the quoted price.</summary>
    public class OnlineCustomerRequestModal
    {
        public int EnterprisePartnerID { get; set; }
        public int StoreID { get; set; }
        public string TransactionId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string IDnumber { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string PlaceNumber { get; set; }
        public string City { get; set; }
        public string StateCode { get; set; }
        public string PostCode { get; set; }
        public int DeviceID { get; set; }
        public string DeviceFUllName { get; set; }
        public string IMEI { get; set; }
        public string CurrencySymbol { get; set; }
        public decimal QuotedPrice { get; set; }
    }
}
