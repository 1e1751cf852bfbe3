namespace CellDe_ModelLayer
{
    /// <summary>A grading test of a partner (table Grading) with its deduction; McheckTestID names the mCheck test behind it.</summary>
    public class Grading
    {
        public int EnterprisePartnerID { get; set; }
        public string EnterprisePartner { get; set; }
        public int TestTypeID { get; set; }
        public string TestType { get; set; }
        public int TestID { get; set; }
        public string Test { get; set; }
        public string TestDetail { get; set; }
        public int? TestImageID { get; set; }
        public int? TestProfileID { get; set; }
        public string TestProfile { get; set; }
        public bool VisibleInFrontEnd { get; set; }
        public string TestSummaryDetail { get; set; }
        public int? TestSequenceID { get; set; }
        public decimal PercentageDeduction { get; set; }
        public string TestToolTipDetail { get; set; }
        public int LanguageID { get; set; }
        public int? McheckTestID { get; set; }
    }

    /// <summary>The result of one mCheck test of a device (table MCheckResult).</summary>
    public class MCheckResult
    {
        public int? McheckTestID { get; set; }
        public bool TestResult { get; set; }
    }
}

namespace SelsaNor_ModelLayer
{
    /// <summary>Asks for the mCheck details of a device.</summary>
    public class McheckRequest
    {
        public string UDI { get; set; }
    }
}
