namespace SelsaNor_Helper
{
    /// <summary>Holds the namespace that RetailController.cs imports; the controller calls none of its members.</summary>
    public static class SelsaNorHelper
    {
    }
}
