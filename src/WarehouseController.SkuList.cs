/*
 * Fetches the warehouse SKU list through a GET call to InvokeController.VasInvokeApi and always
 * answers with a dictionary: the call's own dictionary when it returns one, otherwise a failure
 * entry with IsSuccess false.
 */
using SelsaNor_ModelLayer;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Web.Http;
using static ValviZa.Model.IpmaxModel;
using static SelsaNor_ModelLayer.CommonModel;

namespace ValviZa.Controllers
{
    public partial class WarehouseController : ApiController
    {
        public async static Task<object> getWarehouseSKUList()
        {
            dynamic locationDetails = null;
            Dictionary<string, object> jsonResponceMsg = new Dictionary<string, object>();
            try
            {
                locationDetails = await InvokeController.VasInvokeApi(ApiClass.getWarehouseSKUList, "GET");


                // An Exception returned as a value is rethrown so that the catch block reports its
                // message with code 203.
                if (locationDetails is Exception)
                {
                    throw (Exception)locationDetails;
                }
                else if (locationDetails is Dictionary<string, object>)
                {
                    return locationDetails;
                }
                else
                {
                    // Any other result, including null, gets code 201 and the generic failure
                    // message.
                    jsonResponceMsg["IsSuccess"] = false;
                    jsonResponceMsg["Code"] = "201";
                    jsonResponceMsg["Message"] = ApiClass.Message_Failed;
                    return jsonResponceMsg;
                }



            }
            catch (Exception Obj)
            {
                jsonResponceMsg["IsSuccess"] = false;
                jsonResponceMsg["Code"] = "203";
                jsonResponceMsg["Message"] = Obj.Message;
                return jsonResponceMsg;
            }
        }

     }
   }
