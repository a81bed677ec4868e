/*
 * Opens an element referenced from a chat. It builds the id of the element tree of the project or
 * organization that owns the reference and asks the link connector service to open the element
 * there. If that leaves a different nonzero workspace context active, the messenger pane is opened
 * when not already open. A reference with any other context kind does nothing.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Extensions;
using Ixtevo.Objectif.Components.LinkConnectorComponent.LinkConnectorServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewModels.Helpers
{
  public static class OpenReferencedElementOrGotoDefinitionHelper
  {
    public static void Execute(EntityId referencedElementEntityId)
    {
      EntityId? elementTreeEntityId = null;
      if (referencedElementEntityId.ContextKind == ContextKind.Project)
      {
        // The tree id uses the reference's context id as a string and version 0.
        elementTreeEntityId = new EntityId(
          "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
          "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
          referencedElementEntityId.ContextId.ToString(), 0L);
      }
      else if (referencedElementEntityId.ContextKind == ContextKind.Organization)
      {
        elementTreeEntityId = new EntityId(
          "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization",
          "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
          referencedElementEntityId.ContextId.ToString(), 0L);
      }

      if (elementTreeEntityId == null)
        return;

      // The context is read before opening so that a switch can be detected afterwards.
      var activeWorkspaceContext = WorkspaceService.GetActiveContextId();
      if (LinkConnectorReaderService.OpenProductlineLink(elementTreeEntityId, referencedElementEntityId))
      {
        var activeWorkspaceContextAfterLinkOpened = WorkspaceService.GetActiveContextId();
        // A result of 0 is excluded, and so is an unchanged context, so the pane is only reopened
        // after a real switch.
        if (activeWorkspaceContextAfterLinkOpened != 0 && activeWorkspaceContext != activeWorkspaceContextAfterLinkOpened)
        {
          var messenger = ApplicationService.Messenger.ToViewModel();
          // Skipped when the messenger cannot be turned into a view model or its pane is already
          // open.
          if (messenger != null && !WpfViewService.PaneService.IsPaneOpened(messenger, false))
          {
            WpfViewService.PaneService.OpenBrowserPane(messenger, false);
          }
        }
      }
    }
  }
}
