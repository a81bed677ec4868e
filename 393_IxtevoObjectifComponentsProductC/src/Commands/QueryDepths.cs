namespace Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.Commands
{
    /// <summary>
    /// Query depth under the name the working-folder command passes it: the directory view model
    /// alone (depth 0).
    /// </summary>
    public static class OperationFlags
    {
        public const int None = 0;
    }

    /// <summary>
    /// Query depth of the get-file dialog, cast to int by its callers: Get loads the dialog with its
    /// recently used paths (one level), as the file product service queries it for a plain get.
    /// </summary>
    public enum GetFileProductMode
    {
        Get = 1,
    }
}
