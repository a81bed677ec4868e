/*
 * Default command for an ElementKanbanBoard, requiring write access, that loads its
 * ElementKanbanBoardPaneModel and shows it in the document content host. QueryViewModelToProceed
 * forces a busy cursor while loading and returns null when the board has no state groups. ShowView
 * then opens nothing for that null.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(200)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.ElementKanbanBoard")]
    [DefaultCommand]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ElementKanbanBoardCommandsOpenCommand : GenericProceedToNextViewCmd<ElementKanbanBoardPaneModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override ElementKanbanBoardPaneModel QueryViewModelToProceed(ViewModel contextViewModel)
        {
            // The busy cursor is strongly overridden only for the load. The finally block resets
            // it on every path, including the early null return and exceptions.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
            try
            {
                var viewModelToShow = ViewModelService.QueryViewModel<ElementKanbanBoardPaneModel>(DevianceContextEntityId);
                // A null StateGroups and an empty one both count as having no groups.
                if (viewModelToShow.StateGroups == null || !viewModelToShow.StateGroups.Any())
                {
                    // The Kanban Board cannot open if there are no state groups
                    return null;
                }
                return viewModelToShow;
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        protected override void ShowView(ElementKanbanBoardPaneModel viewModelToShow)
        {
            // Skips the null returned above, so a board without state groups opens no pane.
            if (viewModelToShow != null)
            {
                WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow, true);
            }
        }
    }
}
