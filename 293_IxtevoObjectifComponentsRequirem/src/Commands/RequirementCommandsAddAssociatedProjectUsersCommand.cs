/*
 * Adds project users chosen in a dialog to a requirement as associated users, behind write access.
 * Execute asks the requirement service for a SelectProjectUsersWithRelativeWorkloadDialogModel and
 * shows it. On a true result, it sends the selected elements back through a second operation on
 * the same service, and both calls use DevianceContextEntityId. A finally block removes the dialog
 * model from the factory. Visibility and executability both depend on the AssociatedProjectUsers
 * sub view of the requirement dialog not being hidden by the profile.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.ProfileFilter;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(2900)]
    [GenericeCommandForEntityType(typeof(Requirement))]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RequirementCommandsAddAssociatedProjectUsersCommand : GenericViewModelCommand
    {
        /// <summary>
        /// The query operation runs first to build the dialog, and the add operation runs only
        /// after the user confirms with a non-empty selection.
        /// </summary>
        private string ModelServiceId => "Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.RequirementService";
        private string QueryOperationId => "QueryAddAssociatedProjectUsersDialog";
        private string AddOperationId => "AddAssociatedProjectUsers";


        public override void Execute(ViewModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            // The as-cast in QueryDialog yields null when the operation returns nothing or another
            // type; in that case nothing is shown, and no factory instance exists to clean up.
            if (dialogModel == null)
            {
                return;
            }

            try
            {
                var result = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);

                if (result)
                {
                    ProcessSelection(contextViewModel, dialogModel);
                }
            }
            finally
            {
                // Also runs when ShowDialog or ProcessSelection throws, so the dialog model is
                // removed on every path once it was created.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
            }
        }


        public SelectProjectUsersWithRelativeWorkloadDialogModel QueryDialog(ViewModel contextViewModel)
        {
            var dialogModel = ViewModelService.ExecuteOperation(ModelServiceId, QueryOperationId, contextViewModel, DevianceContextEntityId) as SelectProjectUsersWithRelativeWorkloadDialogModel;

            return dialogModel;
        }

        public void ProcessSelection(ViewModel contextViewModel, SelectProjectUsersWithRelativeWorkloadDialogModel dialogModel)
        {
            // ToList takes the selection once, so the Any check and the list sent to the service
            // see the same elements; an empty selection skips the add operation.
            var selection = dialogModel.SelectedElements.ToList();

            if (selection.Any())
            {
                ViewModelService.ExecuteOperation(ModelServiceId, AddOperationId, contextViewModel, DevianceContextEntityId, selection);
            }
        }

        public override bool CanExecute(ViewModel contextViewModel)
        {
            // Ties executability to visibility, so a hidden sub view both hides and disables the
            // command.
            return base.CanExecute(contextViewModel) && IsVisible(contextViewModel);
        }

        public override bool IsVisible(ViewModel contextViewModel)
        {
            return contextViewModel != null && IsAvailableInProductConfiguration();
        }

        public override bool IsAvailableInProductConfiguration()
        {
            // For example, if the profile hides the "AssociatedProjectUsers" sub view of
            // RequirementDialogData, this returns false, and IsVisible and CanExecute then return
            // false too.
            return !ProfileViewCompositionService.IsSubViewHidden(typeof(RequirementDialogData).FullName, "AssociatedProjectUsers");
        }
    }
}
