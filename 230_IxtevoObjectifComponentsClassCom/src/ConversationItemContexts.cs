namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels
{
    /// <summary>
    /// Query depths of the handlers: Default loads the element alone, as a query without a depth
    /// does.
    /// </summary>
    public static class ConversationItemContexts
    {
        public const int Default = 0;
    }
}
