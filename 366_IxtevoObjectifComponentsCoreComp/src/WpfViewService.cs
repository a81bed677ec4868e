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
  }
}
