/*
 * These are HTTP POST endpoints of the warehouse API controller. Each one creates a business-layer
 * warehouse object, calls its operation of the same name, turns the JSON string it returns into
 * objects with Newtonsoft.Json, and returns them. The sales report is then filtered in memory on
 * one chosen field, and the quoted-history records have their customer fields decrypted. In every
 * method, any exception is logged through the class's logger and answered with an HTTP 500
 * response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Web.Http;
using SelsaNor_ModelLayer;
using BussinessLayer.Channels;
using ModelsLayer;
using Newtonsoft.Json;
using System.Net.Http.Headers;
using CryptoLib;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        /// <summary>
        /// Returns device sales rows whose chosen field exactly matches the search text. The whole
        /// dynamic body goes to the business layer, and the local filter is used only for the
        /// in-memory match afterwards. For example, SearchFilter "IMEI" with SearchText "12345"
        /// keeps only rows whose IMEI is exactly "12345". An unrecognised SearchFilter returns the
        /// full list.
        /// </summary>
        [HttpPost]
        public async Task<object> GetDeviceSalesReport(dynamic obj)
        {
            try
            {
                SelsaNor_ModelLayer.FilterData filter = new SelsaNor_ModelLayer.FilterData();
                filter.SearchFilter = obj.SearchFilter;
                filter.SearchText = obj.SearchText;

                BussinessLayer.Channels.blSelsaNor_Warehouse blSelsaNor_Warehouse = new BussinessLayer.Channels.blSelsaNor_Warehouse();
                var objResult = blSelsaNor_Warehouse.GetDeviceSalesReport(obj);


                List<DeviceSalesResponse> SalesReportDataResult = JsonConvert.DeserializeObject<List<DeviceSalesResponse>>(objResult);


                // String comparisons here and in the lambdas below are exact and case-sensitive,
                // so "emailaddress" matches no branch and returns everything.
                if (filter.SearchFilter == "EmailAddress")
                {
                    SalesReportDataResult = SalesReportDataResult.Where(x => x.EmailId == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "OrderDetailID")
                {
                    // Convert.ToInt32 runs once per row inside the lambda. Text such as "abc"
                    // throws a FormatException, which the catch turns into a 500. On an empty list
                    // it never runs, so the same bad text returns an empty list instead.
                    SalesReportDataResult = SalesReportDataResult.Where(x => x.OrderDetailID == Convert.ToInt32(filter.SearchText)).ToList();
                }
                else if (filter.SearchFilter == "IMEI")
                {
                    SalesReportDataResult = SalesReportDataResult.Where(x => x.IMEI == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "SerialNumber")
                {
                    SalesReportDataResult = SalesReportDataResult.Where(x => x.SerialNumber == filter.SearchText).ToList();
                }
                else if (filter.SearchFilter == "OrderId")
                {
                    SalesReportDataResult = SalesReportDataResult.Where(x => x.OrderID == Convert.ToInt32(filter.SearchText)).ToList();
                }


                return SalesReportDataResult;

            }
            catch (Exception ex)
            {
                // Only the exception message is logged, and the caller receives a bare 500 with no
                // body.
                logger.LogMessage("API:ValviZa, Method : GetDeviceSalesReport, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }

        }


        /// <summary>
        /// Sets CacheManagerID to 1 before the model reaches the business-layer constructor and
        /// call, so any value the client sent is replaced. The business layer's JSON reply is
        /// returned as a list of untyped objects.
        /// </summary>
        [HttpPost]
        public async Task<object> AddUnexpectedDevice(ModelsLayer.UnexpectedDeviceModel obj)
        {
            try
            {
                var httpheader = Request.Headers;
                obj.CacheManagerID = 1;
                BussinessLayer.Channels.blSelsaNor_Warehouse blSelsaNor_Warehouse = new BussinessLayer.Channels.blSelsaNor_Warehouse(obj);
                var objResult = blSelsaNor_Warehouse.AddUnexpectedDevice(obj);
                List<object> UnexpectedDeviceResponse = JsonConvert.DeserializeObject<List<object>>(objResult);

                return UnexpectedDeviceResponse;

            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : AddUnexpectedDevice, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Uses the same flow and forced CacheManagerID as AddUnexpectedDevice, but calls the
        /// business layer's _Selsanor operation instead.
        /// </summary>
        [HttpPost]
        public async Task<object> AddUnexpectedDevice_Selsanor(ModelsLayer.UnexpectedDeviceModel obj)
        {
            try
            {
                var httpheader = Request.Headers;
                obj.CacheManagerID = 1;
                BussinessLayer.Channels.blSelsaNor_Warehouse blSelsaNor_Warehouse = new BussinessLayer.Channels.blSelsaNor_Warehouse(obj);
                var objResult = blSelsaNor_Warehouse.AddUnexpectedDevice_Selsanor(obj);
                List<object> UnexpectedDeviceResponse = JsonConvert.DeserializeObject<List<object>>(objResult);

                return UnexpectedDeviceResponse;

            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : AddUnexpectedDevice, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Deserialising to object keeps whatever JSON shape the business layer returns, and that
        /// shape is passed through to the caller unchanged.
        /// </summary>
        [HttpPost]
        public async Task<object> GetChannelTypeDetails(SelsaNor_ModelLayer.PartnerChannelInfo obj)
        {
            try
            {
                BussinessLayer.Channels.blSelsaNor_Warehouse blSelsaNor_Warehouse = new BussinessLayer.Channels.blSelsaNor_Warehouse();
                var objResult = blSelsaNor_Warehouse.GetChannelTypeDetails(obj);

                var objFinalResult = JsonConvert.DeserializeObject<object>(objResult);

                return objFinalResult;
            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetChannelTypeDetails, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        /// <summary>
        /// Fetches quoted-history customer records, decrypts their personal fields with CryptoLib,
        /// and returns a single record.
        /// </summary>
        [HttpPost]
        public async Task<object> GetQuotedHistoryReportCustomerData(dynamic obj)
        {
            try
            {
                BussinessLayer.Channels.blSelsaNor_Warehouse blSelsaNor_Warehouse = new BussinessLayer.Channels.blSelsaNor_Warehouse();

                var objResult = blSelsaNor_Warehouse.GetQuotedHistoryReportCustomerData(obj);

                List<SelsaNor_ModelLayer.QuotedReportCustomerResponse> objFinalResult = JsonConvert.DeserializeObject<List<SelsaNor_ModelLayer.QuotedReportCustomerResponse>>(objResult);

                BussinessLayer.Channels.blSelsaNor_Common blSelsaNor_Common = new BussinessLayer.Channels.blSelsaNor_Common();

                if (objFinalResult != null && objFinalResult.Count > 0)
                {

                    // Every record is decrypted, even though only the first one is returned.
                    foreach (var item in objFinalResult)
                    {
                        // SellerFName becomes the full name: the decrypted first name, a space,
                        // then the decrypted last name, so "Ann" and "Lee" become "Ann Lee". This
                        // line must read SellerLName before the next line replaces it with its
                        // decrypted value; in the other order, the already-decrypted last name
                        // would be decrypted again.
                        item.SellerFName = CryptoLib.Crypto.DecryptString(item.SellerFName) + " " + CryptoLib.Crypto.DecryptString(item.SellerLName);
                        item.SellerLName = CryptoLib.Crypto.DecryptString(item.SellerLName);
                        item.EmailId = CryptoLib.Crypto.DecryptString(item.EmailId);
                        item.Address1 = CryptoLib.Crypto.DecryptString(item.Address1);
                        item.Address2 = CryptoLib.Crypto.DecryptString(item.Address2);
                        item.Address3 = CryptoLib.Crypto.DecryptString(item.Address3);
                        item.City = CryptoLib.Crypto.DecryptString(item.City);
                        item.PostCode = CryptoLib.Crypto.DecryptString(item.PostCode);
                        item.ContactNumber = CryptoLib.Crypto.DecryptString(item.ContactNumber);
                        item.StateCode = CryptoLib.Crypto.DecryptString(item.StateCode);
                        item.IDnumber = CryptoLib.Crypto.DecryptString(item.IDnumber);
                        item.PlaceNumber = CryptoLib.Crypto.DecryptString(item.PlaceNumber);
                    }
                    // A non-empty result is answered with one object, not a list.
                    return objFinalResult[0];
                }
                else
                {
                    // A null or empty result is returned as it is, so callers receive null or []
                    // here but a single object otherwise, and must handle both shapes.
                    return objFinalResult;
                }


            }
            catch (Exception ex)
            {
                logger.LogMessage("API:ValviZa, Method : GetQuotedHistoryReportCustomerData, Exception : " + ex.Message, FileLogger.MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

    }
}
