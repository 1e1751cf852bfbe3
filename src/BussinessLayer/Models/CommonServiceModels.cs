using System;
using System.Collections.Generic;

namespace SelsaNor_ModelLayer
{
    /// <summary>The tooltip of a grading test of a partner in a language (table TestToolTip).</summary>
    public class TestToolTipModel
    {
        public int EnterprisePartnerID { get; set; }
        public int LanguageID { get; set; }
        public int TestID { get; set; }
        public string Test { get; set; }
        public string TestToolTipDetail { get; set; }
    }

    /// <summary>Asks for the devices a partner trades in.</summary>
    public class TradingDevicesModel
    {
        public int EnterprisePartnerID { get; set; }
        public int CacheManagerID { get; set; }
    }

    /// <summary>A model the partner trades in, with its price at a grade.</summary>
    public class TradeInDevicePriceModel
    {
        public int DeviceModelID { get; set; }
        public string DeviceVendor { get; set; }
        public string DeviceModel { get; set; }
        public string StorageCapacity { get; set; }
        public string Grade { get; set; }
        public decimal Price { get; set; }
    }

    /// <summary>Asks for the warehouse inspection result of an order detail.</summary>
    public class InspectionResultModel
    {
        public string OrderDetailID { get; set; }
    }

    /// <summary>Asks for the partner's price of the zero-value model.</summary>
    public class ZeroValuePriceRequest
    {
        public int EnterprisePartnerID { get; set; }
        public int CacheManagerID { get; set; }
    }

    /// <summary>A newsletter subscription (table NewsletterSubscriber).</summary>
    public class NewsletterSubscriberModel
    {
        public int EnterprisePartnerID { get; set; }
        public string EmailAddress { get; set; }
    }

    /// <summary>The partner whose due-diligence questions are asked.</summary>
    public class DueDiligenceModel
    {
        public int EnterprisePartnerID { get; set; }
        public int CacheManagerID { get; set; }
    }

    /// <summary>The due-diligence questions of a partner, with an application's answers when ApplicationID is set.</summary>
    public class Duediligence
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public int EnterprisePartnerID { get; set; }
        public string ApplicationID { get; set; }
        public bool IsComplete { get; set; }
        public List<DuediligenceQuestion> Questions { get; set; }
    }

    /// <summary>A due-diligence question (table DuediligenceQuestion) and its answer (table DuediligenceAnswer).</summary>
    public class DuediligenceQuestion
    {
        public int DuediligenceQuestionID { get; set; }
        public string Question { get; set; }
        public bool IsMandatory { get; set; }
        public string Answer { get; set; }
        public DateTime? AnsweredDateUTC { get; set; }
    }
}

namespace ValviZa.Utility
{
    /// <summary>The result of an operation with its message.</summary>
    public class CommonOperationResponse<TResult, TMessage>
    {
        public TResult Result { get; set; }
        public TMessage Message { get; set; }

        public CommonOperationResponse(TResult Result, TMessage Message)
        {
            this.Result = Result;
            this.Message = Message;
        }
    }
}
