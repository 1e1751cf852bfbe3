/*
 * Serves two GET endpoints for phone makes and models. Each one builds a dynamic bag of header
 * values, fetches the full phone model list from the business layer and projects it with LINQ.
 * MakeModelList returns distinct vendor ID/name pairs. PhoneModelListByMake filters by the
 * caller's vendor ID and returns distinct model ID/name pairs. Both log start, end and errors, and
 * turn any exception into a 500 response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;
using FileLogger;
using BussinessLayer.Channels;
using CellDe_ModelLayer;
using System.Dynamic;

namespace ValviZa.Controllers
{
    public partial class CommonController : ApiController
    {
        //This function is used to get Phone Make List
        [HttpGet]
        public async Task<object> MakeModelList()
        {
            logger.LogMessage("Start Controller:CommonController, Method : MakeModelList", MessageType.Information);
            try
            {
                dynamic additionalData = new ExpandoObject();
                // The IDs are set only when the EnterPrisePartnerID header is present; otherwise
                // the business layer receives an empty ExpandoObject. If that header is present
                // but CacheManagerID is absent or non-numeric, the lookup or conversion throws and
                // the caller gets a 500.
                if (Request.Headers.Contains("EnterPrisePartnerID"))
                {
                    additionalData.EnterprisePartnerID = Convert.ToInt32(Request.Headers.GetValues("EnterPrisePartnerID").First());
                    additionalData.CacheManagerID = Convert.ToInt32(Request.Headers.GetValues("CacheManagerID").First());
                }
                List<PhoneModel> objList = new blCellDe_Common(additionalData).GetAllPhoneModelList(additionalData);
                // Rows whose vendor name is the literal "ZeroValue" are dropped before the makes
                // are projected.
                objList = objList.Where(x => x.DeviceVendor != "ZeroValue").ToList();
                // Distinct on anonymous types compares all property values, so rows sharing a
                // vendor collapse; e.g. three models of vendor 5 yield one {5, name} pair.
                var objModelMake = objList.Select(s => new { s.DeviceVendorID, s.DeviceVendor }).Distinct().ToList();
                logger.LogMessage("End Controller:CommonController, Method : MakeModelList", MessageType.Debug);
                return objModelMake;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : MakeModelList,Exception : " + ex.Message, MessageType.Error);
                // Only ex.Message is logged, and the response carries a status code with no body.
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }

        //This function is used to get the Phone Model List of a Make
        [HttpGet]
        public async Task<object> PhoneModelListByMake(PhoneModel objModel)
        {
            logger.LogMessage("Start Controller:CommonController, Method : PhoneModelListByMake", MessageType.Information);
            try
            {
                dynamic additionalData = new ExpandoObject();
                if (Request.Headers.Contains("EnterPrisePartnerID"))
                {
                    additionalData.EnterprisePartnerID = Convert.ToInt32(Request.Headers.GetValues("EnterPrisePartnerID").First());
                    additionalData.CacheManagerID = Convert.ToInt32(Request.Headers.GetValues("CacheManagerID").First());
                }
                List<PhoneModel> objList = new blCellDe_Common(additionalData).GetAllPhoneModelList(additionalData);
                // Unlike MakeModelList, no "ZeroValue" filter applies here; a null objModel throws
                // inside the predicate when the list is non-empty, ending in a 500.
                var objModelList = objList.Where(x => x.DeviceVendorID == objModel.DeviceVendorID).Select(s => new { s.DeviceModelID, s.DeviceModel }).Distinct().ToList();
                logger.LogMessage("End Controller:CommonController, Method : PhoneModelListByMake", MessageType.Debug);
                return objModelList;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : PhoneModelListByMake,Exception : " + ex.Message, MessageType.Error);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);
            }
        }
    }
}
