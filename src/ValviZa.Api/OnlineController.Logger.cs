namespace ValviZa.Controllers
{
    /// <summary>The back-end Online service's pieces (OnlineController.CompleteTransaction.cs, .CustomersAndPayments.cs, .PrepaidActivation.cs, .TemporaryOrders.cs) log through this.</summary>
    public partial class OnlineController
    {
        FileLogger.FileLogger loger = FileLogger.FileLogger.SingleInstance;
    }
}
