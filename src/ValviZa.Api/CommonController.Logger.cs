namespace ValviZa.Controllers
{
    /// <summary>The back-end Common service's pieces (CommonController.3.cs ... .9.cs) log through this.</summary>
    public partial class CommonController
    {
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;
    }
}
