/*
 * Serves two Web API actions that fetch grading test definitions and partner details through
 * blCellDe_Common. Both follow the same steps: when the request carries an EnterPrisePartnerID
 * header, the partner and cache manager IDs from the headers overwrite those in the dynamic
 * request body before the body goes to the business layer. Grading rows are cut down to one per
 * unique combination of their copied fields. Partner data arrives as JSON text and is parsed
 * before it is returned. An exception inside either try block is logged and turned into an empty
 * 500 response.
 */
using System;
using System.Collections.Generic;
using System.Web.Http;
using System.Net.Http;
using FileLogger;
using Newtonsoft.Json;
using BussinessLayer.Channels;
using CellDe_ModelLayer;
using System.Linq;
using System.Web;
using ValviZa.Utility;

namespace ValviZa.Controllers
{
    public partial class CommonController : ApiController
    {

        public async System.Threading.Tasks.Task<object> GradingDetail(dynamic obj)
        {

            logger.LogMessage("Start Controller:CommonController, Method : GradingDetail", MessageType.FORCED);
            
            try
            {

                var headers = Request.Headers;
                // Only EnterPrisePartnerID is checked. If CacheManagerID is then missing,
                // GetValues throws and the request ends in the 500 branch. A non-numeric header
                // value does the same through Convert.ToInt32.
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }

                blCellDe_Common common = new blCellDe_Common(obj);
                List<Grading> GetData = common.getGradingDetail(obj);


                // Only the listed properties are copied, so source rows that differ only in other
                // Grading members become identical here.
                var distinctGrades = (from s in GetData
                                   select new Grading
                                   {
                                       EnterprisePartnerID = s.EnterprisePartnerID, EnterprisePartner = s.EnterprisePartner, TestTypeID = s.TestTypeID,
                                       TestType = s.TestType, TestID = s.TestID, Test = s.Test, TestDetail = s.TestDetail, TestImageID = s.TestImageID,
                                       TestProfileID = s.TestProfileID,TestProfile = s.TestProfile,VisibleInFrontEnd = s.VisibleInFrontEnd,
                                       TestSummaryDetail = s.TestSummaryDetail,TestSequenceID = s.TestSequenceID,PercentageDeduction = s.PercentageDeduction,
                                       TestToolTipDetail = s.TestToolTipDetail, LanguageID = s.LanguageID
                                   }).Distinct();

                // Grouping on an anonymous type compares the fields by value. For example, two
                // rows with equal TestID, LanguageID and other keys form one group, and only its
                // first element is kept. The query is lazy and runs when the result is enumerated,
                // after the End message is logged.
                var uniqueGrades = distinctGrades.
                                GroupBy(o => new { o.EnterprisePartnerID, o.EnterprisePartner, o.TestTypeID, o.TestType, o.TestID, o.Test,o.TestDetail,o.TestImageID,
                                o.TestProfileID,o.TestProfile ,o.VisibleInFrontEnd,o.TestSummaryDetail,o.TestSequenceID,o.PercentageDeduction,o.TestToolTipDetail,
                                    o.LanguageID
                                }).Select(o => o.FirstOrDefault());


                logger.LogMessage("End Controller:CommonController, Method : GradingDetail", MessageType.INFO);

                return uniqueGrades;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GradingDetail,"
                     + "Exception : " + ex.Message, MessageType.EXCEPTION);

                // The status response goes back through the object result in place of data.
                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }

        }





        public async System.Threading.Tasks.Task<object> GetPartnerDetails(dynamic obj)
        {

            logger.LogMessage("Start Controller:CommonController, Method : GetPartnerDetails", MessageType.FORCED);

            try
            {

                var headers = Request.Headers;
                // This is the same header override as in GradingDetail. Both headers are read once
                // EnterPrisePartnerID is present.
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }

                blCellDe_Common common = new blCellDe_Common(obj);
                var GetData = common.GetPartnerDetail(obj);
                // Parsing the JSON text into a Json.NET object lets the result be written out as a
                // JSON structure rather than as one quoted string.
                var output = JsonConvert.DeserializeObject<object>(GetData);

                logger.LogMessage("End Controller:CommonController, Method : GetPartnerDetails", MessageType.INFO);

                return output;

            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetPartnerDetails,"
                     + "Exception : " + ex.Message, MessageType.EXCEPTION);

                return Request.CreateResponse(System.Net.HttpStatusCode.InternalServerError);
            }

        }



    }
}
