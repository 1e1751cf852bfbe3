namespace SelsaNor_ModelLayer
{
    /// <summary>A customer of a partner (table Customer).</summary>
    public class CustomerModel
    {
        public int CustomerID { get; set; }
        public int EnterprisePartnerID { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string EmailAddress { get; set; }
        public string MobileNumber { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string PostCode { get; set; }
        public string StateCode { get; set; }
    }

    /// <summary>The answer of a business method: whether it worked, what happened, and the id of the row it concerns.</summary>
    public class SuccessStatus
    {
        public bool Status { get; set; }
        public string Message { get; set; }
        public int refint { get; set; }
    }
}
