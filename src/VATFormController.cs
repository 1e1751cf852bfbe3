/*
 * Exposes a POST endpoint that copies an online customer request into a VAT form model, has the
 * business layer render it as PDF bytes, and returns those bytes as a Base64 string. Any exception
 * inside is logged and answered with an HTTP 500 response instead.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using BussinessLayer.Channels;
using SelsaNor_ModelLayer;
using FileLogger;

namespace ValviZa.Controllers
{
    public class VATFormController : ApiController
    {
        private FileLogger.FileLogger loger = FileLogger.FileLogger.SingleInstance;

        [Route("gateway/GetVATFormPDF")]
        [HttpPost]
        public async Task<object> GetVATFormPDF(OnlineCustomerRequestModal obj)
        {
            try
            {
                try
                {

                    loger.LogMessage("Controller : VATFormController, Method : GetVatFormPDF ", MessageType.Info);
                    blSelsaNor_VATForm objblSelsaNor_VATForm = new blSelsaNor_VATForm();

                    // CreatedDate is today's UTC date as yyyyMMdd, and request PostCode and
                    // CurrencySymbol map to PostalCode and Currency.
                    VATFormModel vat = new VATFormModel() { Address1 = obj.Address1, Address2 = obj.Address2, City = obj.City, DeviceFUllName = obj.DeviceFUllName, FirstName = obj.FirstName, LastName = obj.LastName, IDnumber = obj.IDnumber, PlaceNumber = obj.PlaceNumber, PostalCode = obj.PostCode, StateCode = obj.StateCode, Currency = obj.CurrencySymbol, QuotedPrice = obj.QuotedPrice,CreatedDate = DateTime.UtcNow.ToString("yyyyMMdd"),TransactionId = obj.TransactionId };
                    byte[] PdfData = objblSelsaNor_VATForm.GetVATFormPDF(vat);

                    // Base64 lets the binary PDF travel as a plain string in the response body.
                    var res = Convert.ToBase64String(PdfData);
                    return res;

                }
                catch (Exception ex)
                {
                    loger.LogMessage("Controller : VATFormController, Method : GetVatFormPDF, Exception :  " + ex.Message.ToString(), MessageType.Error);

                    // The object return type allows either the string or this error response to be
                    // returned.
                    return Request.CreateResponse(HttpStatusCode.InternalServerError);
                }

            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
