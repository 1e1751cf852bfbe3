namespace ValviZa.Controllers
{
    /// <summary>The back-end Warehouse service's pieces (WarehouseController.2.cs ... .15.cs) log through this.</summary>
    public partial class WarehouseController
    {
        FileLogger.FileLogger logger = FileLogger.FileLogger.SingleInstance;
    }
}
