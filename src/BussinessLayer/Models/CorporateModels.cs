namespace CellDe_ModelLayer
{
    /// <summary>One answer row of AddCustomer; the controller puts the plain password on an added customer's row.</summary>
    public class ResponseModel
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string Password { get; set; }
        public long? CorporateCustomerID { get; set; }
    }
}
