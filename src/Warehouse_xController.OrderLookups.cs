/*
 * Serves three HMAC-authenticated POST endpoints on a partial API controller. Each one creates a
 * blCellDe_Warehouse_x business object, passes it the request body and returns the result. The
 * IMEI order lookup parses the JSON text it gets back. It then makes a second business call to
 * check the order's creator against the EnterpriseID header and records the outcome on the
 * returned model. The quote endpoint copies partner and cache-manager IDs from headers into the
 * body before its call. Any exception caught in an endpoint becomes an empty 500 response.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Linq;
using System.Net;
using CellDe_ModelLayer;
using BussinessLayer.Channels;
using FileLogger;
using System.Threading.Tasks;
using System.Web.Http;
using Newtonsoft.Json;


namespace ValviZa.Controllers
{
    public partial class Warehouse_xController : ApiController
    {
        #region Logger

        // To Logs
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;

        #endregion

        [HmacAuthentication]
        [HttpPost]
        [Route("api/getOrderDetailFromIMEI")]
        public async Task<object> getOrderDetailFromIMEI(dynamic obj)
        {
            try
            {
                logger.LogMessage("*********** Start ******** : Gateway : Warehouse_xController , Method : getOrderDetailFromIMEI", MessageType.Information);

                HttpRequestHeaders headers = this.Request.Headers;
                // Stays 0 when the header is absent, so the creator check then runs with
                // EnterpriseID 0. A non-numeric header value throws and ends in the 500 response.
                int CurrentEnterpriseID = 0;
                if (headers.Contains("EnterpriseID"))
                {
                    CurrentEnterpriseID = Convert.ToInt32(headers.GetValues("EnterpriseID").FirstOrDefault());
                }

                blCellDe_Warehouse_x objWarehouse_x = new blCellDe_Warehouse_x();
                logger.LogMessage("Gateway : Warehouse_xController , Method : getOrderDetailFromIMEI , Call To getOrderDetailFromIMEI", MessageType.Information);
                // The business result is treated as JSON text and deserialized on the next line.
                dynamic OrderDetailObject = objWarehouse_x.getOrderDetailFromIMEI(obj);
                OrderDetailModel OrderDetailData = JsonConvert.DeserializeObject<OrderDetailModel>(OrderDetailObject);

                // The creator check runs only when both CreatedBy and OrderDetailID are nonzero.
                // When both are 0, the first else-if wins and the message is "CreatedBy is Not
                // Available". A null model matches no branch and is returned as null.
                if (OrderDetailData != null && OrderDetailData.CreatedBy != 0 && OrderDetailData.OrderDetailID != 0)
                {
                    logger.LogMessage("Gateway : Warehouse_xController , Method : getOrderDetailFromIMEI , Success From getOrderDetailFromIMEI", MessageType.Success);

                    // The order's creator and the header's enterprise ID are sent together, so
                    // validity means that user belongs to that enterprise.
                    dynamic objCheckUserIDModel = new
                    {
                        UserID = OrderDetailData.CreatedBy,
                        EnterpriseID = CurrentEnterpriseID
                    };

                    dynamic CheckUseridObject = objWarehouse_x.CheckUserFromWhichEnterprise(objCheckUserIDModel);
                    WarehouseStatusModel1 WarehouseStatusModel = JsonConvert.DeserializeObject<WarehouseStatusModel1>(CheckUseridObject);

                    if (WarehouseStatusModel != null)
                    {
                        // Both conditions are required. For example, IsSuccess true with Valid 0
                        // still yields "Invalid User".
                        if (WarehouseStatusModel.IsSuccess && WarehouseStatusModel.Valid != 0)
                        {
                            OrderDetailData.IsValidUser = true;
                            OrderDetailData.Message2 = "Valid User";
                        }
                        else
                        {
                            OrderDetailData.IsValidUser = false;
                            OrderDetailData.Message2 = "Invalid User";
                        }
                    }
                    else
                    {
                        // Reached when the check call's JSON deserialized to null.
                        OrderDetailData.IsValidUser = false;
                        OrderDetailData.Message2 = "Not Getting Response From Check Userid API";
                    }
                }
                else if (OrderDetailData != null && OrderDetailData.CreatedBy == 0)
                {
                    OrderDetailData.IsValidUser = false;
                    OrderDetailData.Message2 = "CreatedBy is Not Available";
                }

                else if (OrderDetailData != null && OrderDetailData.OrderDetailID == 0)
                {
                    OrderDetailData.IsValidUser = false;
                    OrderDetailData.Message2 = "OrderDetailID Not Available";
                }
                return OrderDetailData;
            }

            catch (Exception ex)
            {
                // Failures from headers, the business calls or malformed JSON all end here with a
                // bare 500 and no body.
                return this.Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        // Quote price for an inspected phone that failed QC
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetQuote_Inspect_Price")]
        public async Task<object> GetQuote_Inspect_Price(dynamic obj)
        {
            logger.LogMessage("Warehouse_xController, Method : GetQuote_Inspect_Price :=============== Start===========", MessageType.Information);

            try
            {
                HttpRequestHeaders headers = this.Request.Headers;
                // HTTP header names are case-insensitive, so this test matches the header read on
                // the next line despite the different casing.
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    // Header values are written onto the request body so the business call sees
                    // them alongside the client's own fields.
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterprisePartnerID").First());
                    // Read only when the partner header exists. If CacheManagerID is missing,
                    // GetValues throws and the request ends in the 500 response below.
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }
                blCellDe_Warehouse_x objWarehouse_x = new blCellDe_Warehouse_x();
                logger.LogMessage("Warehouse_xController, Method : GetQuote_Inspect_Price :=============== Call To GetQuote_Inspect_Price ===========", MessageType.Information);
                // Unlike the other endpoints, this call returns a typed response, so no JSON
                // deserialization happens here.
                Warehouse_xPhonemodelQuotedPriceResponse QuotedPriceResponse = objWarehouse_x.GetQuoteInspectPrice(obj);
                return QuotedPriceResponse;
            }

            catch (Exception ex)
            {
                logger.LogMessage("Warehouse_xController, Method : GetQuote_Inspect_Price : ," + ex.ToString(), MessageType.Error);
                return this.Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
        
        // Vendor details of a phone
        [HmacAuthentication]
        [HttpPost]
        [Route("api/GetVendorDetail")]
        public async Task<object> GetVendorDetail(dynamic obj)
        {
            try
            {
                HttpRequestHeaders headers = this.Request.Headers;
                blCellDe_Warehouse_x objWarehouse_x = new blCellDe_Warehouse_x();
                dynamic VendorObject = objWarehouse_x.getPhoneVendorDetail(obj);
                // The vendor lookup also returns JSON text; a null result is returned to the
                // caller as is.
                DeviceVendorModel VendorData = JsonConvert.DeserializeObject<DeviceVendorModel>(VendorObject);
                return VendorData;
            }

            catch (Exception ex)
            {
                return this.Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
