namespace CellDe_ModelLayer
{
    /// <summary>A corporate customer as AddCustomer takes it; Password is the encrypted password the controller makes.</summary>
    public partial class OnlineCustomerRequestModal
    {
        public int EnterprisePartnerID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string Password { get; set; }
    }

    /// <summary>One answer row of AddCustomer; the controller puts the plain password on an added customer's row.</summary>
    public class ResponseModel
    {
        public bool Success { get; set; }
        public string Message { get; set; }
        public string Password { get; set; }
        public long? CorporateCustomerID { get; set; }
    }
}
