namespace ValviZa.Controllers
{
    /// <summary>The back-end Online service's pieces (OnlineController.3.cs, .4.cs) log through this.</summary>
    public partial class OnlineController
    {
        FileLogger.FileLogger loger = FileLogger.FileLogger.SingleInstance;
    }
}
