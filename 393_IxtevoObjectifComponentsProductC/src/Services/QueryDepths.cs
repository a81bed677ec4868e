namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Services
{
    /// <summary>
    /// Query depths under the names the product services pass them to QueryViewModel and
    /// InitViewModel: each asks for the view model alone, without its children (depth 0); the
    /// product child collections are lazy and load when read.
    /// </summary>
    public static class OperationControlFlags
    {
        public const int None = 0;
        public const int NoOperation = 0;
    }

    /// <summary>See <see cref="OperationControlFlags"/>.</summary>
    public static class QueryMode
    {
        public const int Default = 0;
        public const int LockingOff = 0;
    }

    /// <summary>See <see cref="OperationControlFlags"/>.</summary>
    public static class SubscriptionMode
    {
        public const int Manual = 0;
        public const int ManualSubscriptionWithoutUpdate = 0;
    }
}
