using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using Newtonsoft.Json.Linq;
using SelsaNor_ModelLayer;

namespace BussinessLayer.Channels
{
    /// <summary>The models of a make or a model's storage variants, test tooltips, trading devices and the zero-value price, warehouse inspection results.</summary>
    public partial class blSelsaNor_Common
    {
        /// <summary>The active models from the partner's cache: those of one make when the request sets DeviceVendorID, the storage variants of one model when it sets DeviceModelID.</summary>
        public List<PhoneModel> GetAllPhoneModelList(object obj)
        {
            JObject o = JObject.FromObject(obj);
            int vendor = o.Value<int?>("DeviceVendorID") ?? 0, model = o.Value<int?>("DeviceModelID") ?? 0;
            List<PhoneModel> models = new blCellDe_Common(EnterprisePartnerID, CacheManagerID).GetAllPhoneModelList(obj).ToList<PhoneModel>();
            PhoneModel chosen = models.FirstOrDefault(m => m.DeviceModelID == model);
            if (model != 0) return models.Where(m => chosen != null && m.DeviceVendorID == chosen.DeviceVendorID && m.DeviceModel == chosen.DeviceModel).ToList();
            return models.Where(m => vendor == 0 || m.DeviceVendorID == vendor).ToList();
        }

        /// <summary>Whether the catalogue has the active model {DeviceModelID}.</summary>
        public SuccessStatus CheckModelExists(PriceRequest obj)
        {
            bool exists = Db.QueryArray("SELECT 1 FROM PhoneModel WHERE DeviceModelID = @DeviceModelID AND IsActive = 1", new { obj.DeviceModelID }).Count > 0;
            return new SuccessStatus { Status = exists, Message = exists ? "Model exists" : "Model not found", refint = obj.DeviceModelID };
        }

        /// <summary>The tooltips of the partner's grading tests {EnterprisePartnerID, LanguageID (1 when 0), TestID (all when 0)}.</summary>
        public List<TestToolTipModel> GetTestToolTip(TestToolTipModel obj)
        {
            return Db.Query<TestToolTipModel>(@"SELECT t.EnterprisePartnerID, t.LanguageID, t.TestID, g.Test, t.TestToolTipDetail FROM TestToolTip t
                JOIN (SELECT DISTINCT EnterprisePartnerID, TestID, Test FROM Grading) g ON g.EnterprisePartnerID = t.EnterprisePartnerID AND g.TestID = t.TestID
                WHERE t.EnterprisePartnerID = @EnterprisePartnerID AND t.LanguageID = @LanguageID AND (@TestID = 0 OR t.TestID = @TestID) ORDER BY t.TestID",
                new { obj.EnterprisePartnerID, LanguageID = obj.LanguageID == 0 ? 1 : obj.LanguageID, obj.TestID });
        }

        /// <summary>The models the partner has priced, a row per grade with its price, from the partner's cached price list.</summary>
        public List<TradeInDevicePriceModel> getTradingDevices(TradingDevicesModel obj)
        {
            return PriceList(EnterprisePartnerID, CacheManagerID).ToObject<List<TradeInDevicePriceModel>>();
        }

        /// <summary>The partner's price of the zero-value model of the ZeroValueDeviceModelID setting (its best grade).</summary>
        public object getZerovaluePrice(ZeroValuePriceRequest obj)
        {
            return GetDefaultPriceForWarehouse_x(new { DeviceModelID = Convert.ToInt32(ConfigurationManager.AppSettings["ZeroValueDeviceModelID"]) });
        }

        /// <summary>The warehouse's inspection of the order detail {OrderDetailID} (gateway/SaveInspection): its grade and the partner's grading tests it failed.</summary>
        public object GetInspectionWarehouseResultDetails(InspectionResultModel obj)
        {
            var result = Db.QueryArray(@"SELECT i.OrderDetailID, o.EnterprisePartnerID, i.Grade, i.Comments, i.InspectedDateUTC, i.FailedTestIDs FROM Inspection i
                JOIN OrderDetail d ON d.OrderDetailID = i.OrderDetailID JOIN Orders o ON o.OrderID = d.OrderID WHERE i.OrderDetailID = @OrderDetailID", new { obj.OrderDetailID }).FirstOrDefault() as JObject;
            if (result == null) return new ResponseMessage { IsSuccess = false, Message = "No inspection result for the order detail" };
            result["FailedTests"] = Db.QueryArray(@"SELECT f.value AS TestID, MAX(g.Test) AS Test, MAX(g.PercentageDeduction) AS PercentageDeduction FROM json_each(@FailedTestIDs) f
                LEFT JOIN Grading g ON g.TestID = f.value AND g.EnterprisePartnerID = @EnterprisePartnerID GROUP BY f.value ORDER BY f.value",
                new { EnterprisePartnerID = (int?)result["EnterprisePartnerID"], FailedTestIDs = (string)result["FailedTestIDs"] });
            result.Remove("FailedTestIDs");
            return new ResponseMessage { IsSuccess = true, Message = "", Data = result };
        }
    }
}
