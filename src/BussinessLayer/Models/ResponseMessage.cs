namespace SelsaNor_ModelLayer
{
    /// <summary>The answer envelope of the business methods.</summary>
    public class ResponseMessage
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public dynamic Data { get; set; }
        public string Error { get; set; }
    }
}
