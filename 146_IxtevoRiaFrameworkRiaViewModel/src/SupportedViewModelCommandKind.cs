namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// Kinds of view model commands, as a view model's command settings allow them.
    /// </summary>
    public enum SupportedViewModelCommandKind
    {
        Query
    }
}
