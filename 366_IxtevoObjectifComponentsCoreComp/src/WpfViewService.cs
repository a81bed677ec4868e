using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices
{
  /// <summary>
  /// This class represents the global viewservice.
  /// The real viewservice is realized in the client (CoreUI).
  /// </summary>
  public static class WpfViewService
  {
    public static IWpfApplicationService ApplicationService { get; set; }

    public static IWpfPaneService PaneService { get; set; }

    /// <summary>
    /// Opens the view model in the document content host unless open is false; active activates
    /// it after opening, and saveInLayout keeps it in the saved layout.
    /// </summary>
    public static void OpenInDocumentContentHost(this IWpfPaneService paneService, Ixtevo.RiaFramework.RiaViewModel.ViewModel viewModel, bool open, bool saveInLayout, bool active, System.DateTime revisionDate)
    {
      if (!open)
        return;
      paneService.OpenInDocumentContentHost(viewModel, active, saveInLayout, false, revisionDate);
    }
  }
}
