using System;

namespace SelsaNor_ModelLayer
{
    /// <summary>What a payment row shows of an order detail, its model, its customer and the customer's bank details.</summary>
    public abstract class PaymentRowModel
    {
        public int SKUID { get; set; }
        public string IMEI { get; set; }
        public string SerialNumber { get; set; }
        public string EmailAddress { get; set; }
        public string CurencyType { get; set; }
        public DateTime? QuotedDate { get; set; }
        public DateTime? InspectedDate { get; set; }
        public int Age { get; set; }
        public int ModelID { get; set; }
        public string ModelName { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string StateCode { get; set; }
        public string PostCode { get; set; }
        public string AccountName { get; set; }
        public string AccountNumber { get; set; }
        public string BSB { get; set; }
        public string CustomerAccountType { get; set; }
        public string CustomerMobileNumber { get; set; }
    }

    /// <summary>A customer due a payment: an inspected and accepted order detail with the customer's address and bank details.</summary>
    public class CustomerPaymentTypeModel : PaymentRowModel
    {
        public int PaymentTypeID { get; set; }
        public string PaymentType { get; set; }
        public int OrderDetailID { get; set; }
        public int CustomerPaymentID { get; set; }
        public int CustomerID { get; set; }
        public decimal TransactionAmount { get; set; }
        public string BranchCode { get; set; }
    }

    /// <summary>A row of a payment file (PaymentFileID), as the payment spreadsheet shows it.</summary>
    public class DownlaodExcelFileModel : PaymentRowModel
    {
        public int PaymentFileID { get; set; }
        public int OrderDetailId { get; set; }
        public string CustomerName { get; set; }
        public string CusomerAddress { get; set; }
        public string CustomerBankName { get; set; }
        public string CustomerAccountNumber { get; set; }
        public string CustomerSortCode { get; set; }
        public decimal Amount { get; set; }
    }

    /// <summary>Names a payment file and, for a status update, its new status (Paid or Failed).</summary>
    public class GetpaymentFileDetailsModel
    {
        public int PaymentFileID { get; set; }
        public string PaymentStatus { get; set; }
    }
}
