namespace SelsaNor_ModelLayer
{
    /// <summary>A customer's details as an online request sends them (CustomerID 0 is a new customer), and for a trade-in at
    /// a store also the device (its SKU id and IMEI) and the quoted price.</summary>
    public class OnlineCustomerRequestModal : CustomerModel
    {
        public int StoreID { get; set; }
        public string TransactionId { get; set; }
        public string IDnumber { get; set; }
        public string PlaceNumber { get; set; }
        public int DeviceID { get; set; }
        public string DeviceFUllName { get; set; }
        public string IMEI { get; set; }
        public string CurrencySymbol { get; set; }
        public decimal QuotedPrice { get; set; }
    }
}
