namespace ValviZa.Controllers
{
    /// <summary>The back-end Warehouse service's pieces (the WarehouseController.*.cs files that ValviZa.Api.csproj compiles) log through this.</summary>
    public partial class WarehouseController
    {
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;
    }
}
