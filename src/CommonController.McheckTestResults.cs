/*
 * Serves an HTTP GET that reduces per-check results to one pass/fail entry per grading test.
 * Partner and cache-manager IDs from the request headers go into a dynamic argument bag that is
 * passed to blCellDe_Common. That object returns the check results as JSON, plus the grading rows.
 * Grading rows are grouped by TestID, and each row is matched to a check result by McheckTestID.
 * Each group becomes one TestResult, alongside the first row's descriptive fields. Any exception
 * is logged and answered with a 500 response.
 */
using BussinessLayer.Channels;
using CellDe_ModelLayer;
using ValviZa.Utility;
using FileLogger;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Web.Http;

namespace ValviZa.Controllers
{
    [CompressFilter]
    public partial class CommonController : ApiController
    {
        public async Task<object> GetMcheckMapTestResult()
        {
            try
            {
                dynamic obj = new ExpandoObject();
                logger.LogMessage("Start Controller:CommonController, Method : GetMcheckMapTestResult", MessageType.INFO);
                var headers = Request.Headers;

                // Without the partner header the bag stays empty. With it, CacheManagerID must
                // also be sent, since GetValues throws for an absent header and the request ends
                // in the catch block.
                if (headers.Contains("EnterPrisePartnerID"))
                {
                    obj.EnterprisePartnerID = Convert.ToInt32(headers.GetValues("EnterPrisePartnerID").First());
                    obj.CacheManagerID = Convert.ToInt32(headers.GetValues("CacheManagerID").First());
                }


                blCellDe_Common objBLCellCommon = new blCellDe_Common(obj);

                var result = objBLCellCommon.GetMcheckMapTestResult(obj);
                List<MCheckResult> mCheckresult = JsonConvert.DeserializeObject<List<MCheckResult>>(result);
                List<Grading> grading = objBLCellCommon.getGradingDetail(obj);
                List<object> arr = new List<object>();
                // Distinct keeps first-seen order, so entries come out in the order TestIDs first
                // appear among the grading rows.
                foreach (var test in grading.Select(x => x.TestID).Distinct().ToList())
                {
                    dynamic expandoObj = new ExpandoObject();


                    var testresult = grading.Where(x => x.TestID == test).ToList();
                    dynamic testicons = null;
                    int cnt = 0;
                    foreach (var itemTest in testresult)
                    {
                        // Find takes the first result with that McheckTestID. Rows with no result
                        // are skipped and leave cnt unchanged.
                        var res = mCheckresult.Find(x => x.McheckTestID == itemTest.McheckTestID);
                        if (res != null)
                        {
                            if (res.TestResult)
                            {
                                cnt = cnt + 1;
                            }
                            testicons = res.TestResult;
                        }
                    }
                    // The result is true only if every row matched a passing result. It is false
                    // if at least one row matched but not all passed. It stays null if none
                    // matched. For example, with three rows, two passing matches and one
                    // unmatched, cnt is 2, not 3, and testicons is non-null, so it becomes false.
                    if (testresult.Count == cnt)
                    {
                        testicons = true;
                    }
                    else
                    {
                        if (testicons != null)
                        {
                            testicons = false;
                        }
                    }
                    // Every group has at least one row because its TestID came from the grading
                    // list, so index 0 exists.
                    var grad = testresult[0];
                    expandoObj.EnterprisePartnerID = grad.EnterprisePartnerID;
                    expandoObj.EnterprisePartner = grad.EnterprisePartner;
                    expandoObj.TestTypeID = grad.TestTypeID;
                    expandoObj.TestType = grad.TestType;
                    expandoObj.TestID = grad.TestID;
                    expandoObj.Test = grad.Test;
                    expandoObj.TestDetail = grad.TestDetail;
                    expandoObj.TestImageID = grad.TestImageID;
                    expandoObj.TestProfileID = grad.TestProfileID;
                    expandoObj.TestProfile = grad.TestProfile;
                    expandoObj.VisibleInFrontEnd = grad.VisibleInFrontEnd;
                    expandoObj.TestSummaryDetail = grad.TestSummaryDetail;
                    expandoObj.TestSequenceID = grad.TestSequenceID;
                    expandoObj.PercentageDeduction = grad.PercentageDeduction;
                    expandoObj.TestResult = testicons;
                    expandoObj.TestSummaryDetail = grad.TestSummaryDetail;


                    arr.Add(expandoObj);
                }

                logger.LogMessage("End Controller:CommonController, Method : GetMcheckMapTestResult", MessageType.DEBUG);
                return arr;
            }
            catch (Exception ex)
            {
                logger.LogMessage("Controller:CommonController, Method : GetMcheckMapTestResult,Exception : " + ex.Message, MessageType.ERROR);
                return Request.CreateResponse(HttpStatusCode.InternalServerError);

            }


        }
    }
}
