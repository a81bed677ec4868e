/*
 * Opens the working-days calendar view of a user entity in the document content host.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
    [CommandPosition(100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    [GenericeCommandForEntityType("Ixtevo.Objectif.Components.EntityComponent.Entities.User")]
    [IsSessionContextIndependent]
    public class UserCommandsOpenCalendarCommand : GenericProceedToNextViewCmd<UserWorkingDaysViewModel>
    {
        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        protected override void ShowView(UserWorkingDaysViewModel viewModelToShow)
        {
            // If no calendar view model was produced, nothing is opened.
            if (viewModelToShow == null)
            {
                return;
            }

            // The calendar opens as a document pane instead of a separate window.
            WpfViewService.PaneService.OpenInDocumentContentHost(viewModelToShow);
        }
    }
}
