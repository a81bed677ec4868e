namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels
{
    /// <summary>
    /// The second InitViewModel argument under the name the product view models pass it: the
    /// child view model is initialised outside any conversation, without placeholder levels below it.
    /// </summary>
    public static class ConversationId
    {
        public const int None = 0;
    }
}
