/*
 * Exposes HTTP POST endpoints for payment file generation. Each endpoint hands its posted model to
 * the shared BL_GenerateFile instance and returns that result as an untyped object for Web API to
 * serialize. The two read endpoints for payment rows also load phone model details from BL_Order
 * and join them on model ID to add the model name. No method awaits anything, so each async action
 * runs synchronously.
 */
using BussinessLayer;
using SelsaNor_ModelLayer;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace ValviZa.Controllers
{
    public class PaymentFileGenerationController : ApiController
    {
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;
        [HttpPost]
        [Route("api/payment-generation/get-customer-type")]
        public async Task<object> GetCustomerPaymentType(CustomerPaymentTypeModel obj)
        {
            // Only PaymentType from the posted model is passed on; all other fields of the request
            // are ignored.
            var resDataTable = BL_GenerateFile.SingleInstance.AddPaymentDetail(obj.PaymentType);
            var modelnDetails = BL_Order.SingleInstance.GetPhoneDetails();
            // This is an inner join. A payment row whose ModelID has no matching DeviceModelID is
            // dropped, and a model ID listed twice in the phone details yields that payment row
            // twice. For example, a row with ModelID 7 and two device entries with DeviceModelID 7
            // produce two results. ModelID is set from the device side, which equals the payment
            // row's value because it is the join key.
            var finalres = resDataTable.Join(modelnDetails, f => f.ModelID, s => s.DeviceModelID, (f, s) => new CustomerPaymentTypeModel
            {
                PaymentTypeID = f.PaymentTypeID,
                OrderDetailID=f.OrderDetailID,
                PaymentType=f.PaymentType,
                CustomerPaymentID=f.CustomerPaymentID,
                IMEI=f.IMEI,
                EmailAddress=f.EmailAddress,
                CurencyType=f.CurencyType,
                TransactionAmount=f.TransactionAmount,
                QuotedDate= f.QuotedDate,
                InspectedDate=f.InspectedDate,
                SerialNumber=f.SerialNumber,
                Age=f.Age,
                ModelID = s.DeviceModelID,
                ModelName = s.DeviceModelFullName,
                FirstName=f.FirstName,
                LastName=f.LastName,
                Address1=f.Address1,
                Address2=f.Address2,
                Address3=f.Address3,
                City=f.City,
                StateCode=f.StateCode,
                PostCode=f.PostCode,
                AccountName=f.AccountName,
                AccountNumber=f.AccountNumber,
                BSB=f.BSB,
                CustomerAccountType=f.CustomerAccountType,
                BranchCode=f.BranchCode,
                CustomerMobileNumber=f.CustomerMobileNumber,
                CustomerID=f.CustomerID
            });
            // The joined sequence is returned unevaluated, so the join runs when the serializer
            // enumerates it.
            return finalres;
        }

        [HttpPost]
        [Route("api/payment-file-generation/add-payment-details")]
        public async Task<object> AddPAymentFileDetails(CustomerPaymentTypeModel obj)
        {
            // The whole posted model goes to the business layer, which builds the result.
            var res = BL_GenerateFile.SingleInstance.AddPaymentFileDetails(obj);
            return res;
        }

        [HttpPost]
        [Route("api/payment-file-generation/get-payment-details")]
        public async Task<object> GetPaymentDetails(DownlaodExcelFileModel obj)
        {
            // Unlike the customer-type endpoint, this passes the entire request model as the
            // filter.
            var res = BL_GenerateFile.SingleInstance.GetPrePaymentDetails(obj);
            var modelnDetails = BL_Order.SingleInstance.GetPhoneDetails();
            // This uses the same inner join as above, with the same dropping and duplication of
            // rows. It also carries the bank name, sort code and combined address fields through
            // unchanged.
            var finalres = res.Join(modelnDetails, f => f.ModelID, s => s.DeviceModelID, (f, s) => new DownlaodExcelFileModel
            {
                OrderDetailId = f.OrderDetailId,
                IMEI = f.IMEI,
                SerialNumber = f.SerialNumber,
                Age = f.Age,
                QuotedDate = f.QuotedDate,
                InspectedDate = f.InspectedDate,
                EmailAddress = f.EmailAddress,
                CustomerName = f.CustomerName,
                CusomerAddress = f.CusomerAddress,
                CustomerBankName = f.CustomerBankName,
                CustomerAccountNumber = f.CustomerAccountNumber,
                CustomerSortCode = f.CustomerSortCode,
                Amount = f.Amount,
                CurencyType=f.CurencyType,
                ModelID = s.DeviceModelID,
                ModelName = s.DeviceModelFullName,
                FirstName = f.FirstName,
                LastName = f.LastName,
                Address1 = f.Address1,
                Address2 = f.Address2,
                Address3 = f.Address3,
                City = f.City,
                StateCode = f.StateCode,
                PostCode = f.PostCode,
                AccountNumber = f.AccountNumber,
                AccountName = f.AccountName,
                BSB = f.BSB,
                CustomerMobileNumber = f.CustomerMobileNumber,
                CustomerAccountType =f.CustomerAccountType
            });
            return finalres;
        }

        [HttpPost]
        [Route("api/payment-file-generation/get-payment-file-details")]
        public async Task<object> GetPaymentFileDetails(GetpaymentFileDetailsModel obj)
        {
            // This passes the request straight through with no model-name join.
            var res = BL_GenerateFile.SingleInstance.GetPaymentFileDetails(obj);
            return res;
        }

        [HttpPost]
        [Route("api/payment-file-generation/get-payment-status")]
        public async Task<object> GetPaymentStatus(GetpaymentFileDetailsModel obj)
        {
            // Payment status uses the same request model as the file-details endpoint.
            var res = BL_GenerateFile.SingleInstance.GetPaymentStatus(obj);
            return res;
        }

        [HttpPost]
        [Route("api/payment-file-generation/update-payment-status")]
        public async Task<object> UpdateFilePaymentStatus(GetpaymentFileDetailsModel obj)
        {
            // The update is done entirely in the business layer, and its return value is passed
            // back unchanged.
            var res = BL_GenerateFile.SingleInstance.UpdateFilePaymentStatus(obj);
            return res;
        }

        [HttpPost]
        [Route("api/payment-file-generation/get-payment-types")]
        public async Task<object> GetPaymentTypes(CustomerPaymentTypeModel obj)
        {
            // This is a direct pass-through of the posted model to the business layer.
            var res = BL_GenerateFile.SingleInstance.GetPaymentTypes(obj);
            return res;
        }
    }
}
