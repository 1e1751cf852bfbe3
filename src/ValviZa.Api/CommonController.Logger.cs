namespace ValviZa.Controllers
{
    /// <summary>The back-end Common service's pieces (the CommonController.*.cs files that ValviZa.Api.csproj compiles) log through this.</summary>
    public partial class CommonController
    {
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;
    }
}
