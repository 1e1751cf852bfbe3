namespace SelsaNor_ModelLayer
{
    /// <summary>The envelope of the gateway's answers: IsSuccess, Message, Data and Error.</summary>
    public class Warehouse_xResponseMessage
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }
        public object Data { get; set; }
        public string Error { get; set; }
    }
}
