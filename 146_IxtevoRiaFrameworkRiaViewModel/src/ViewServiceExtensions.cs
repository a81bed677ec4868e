namespace Ixtevo.RiaFramework.RiaViewModel
{
    /// <summary>
    /// The modal dialog with a close callback, called with the parameter names the commands use.
    /// </summary>
    public static class ViewServiceExtensions
    {
        public static void ShowDialog(this IViewService viewService, ViewModel viewModel, object contextView = null, ViewModel ownerViewModel = null, IViewServiceDelegates.DialogCallback callback = null)
        {
            viewService.ShowDialog(viewModel, contextView, ownerViewModel, callback);
        }

        public static void ShowDialog(this IViewService viewService, ViewModel viewModel, ViewModel contextViewModel, object relativeTo, IViewServiceDelegates.DialogCallback callback)
        {
            viewService.ShowDialog(viewModel, relativeTo, contextViewModel, callback);
        }
    }
}
