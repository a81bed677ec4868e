/*
 * Adds a command item to a pattern view group through a service operation rather than directly on
 * the view model. The virtual InitDialog obtains the dialog model from the view-model service.
 * Execute turns on referenced-element validation, forces validation and shows the dialog. On
 * confirmation it runs the AddViewGroupCommand operation of the view group service with the group
 * and the dialog model. OnDisposeDialog runs in a finally block, so the dialog instance is removed
 * from the factory whether the dialog was confirmed, cancelled or threw.
 */
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.InStepWorkspaceComponent.InStepWorkspaceViewModels.Commands
{
    [CommandPosition(1600)]
    [CommandRequiredAccessRight(AccessKind.Create)]
    public class PatternViewGroupViewAddViewGroupCommandItemCommand : ViewModelCommand<PatternViewGroupViewModel>
    {
        /// <inheritdoc />
        public override void Execute(PatternViewGroupViewModel contextViewModel, object contextView)
        {
            ViewGroupCommandItemViewModel dialogModel = InitDialog(contextViewModel);
            // A derived InitDialog that returns null aborts before any dialog is shown or any
            // cleanup runs.
            if (dialogModel is null)
            {
                return;
            }
            try
            {
                dialogModel.ValidateReferencedElement = true;
                dialogModel.ForceValidation();

                // The service operation runs only when the dialog reports confirmation.
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceServices.ViewGroupService",
                        "AddViewGroupCommand",
                        contextViewModel,
                        dialogModel);
                }

            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }

        /// <summary>
        /// Initializes the dialog model for a new command item.
        /// </summary>
        /// <param name="contextViewModel">The ViewModel of the current context.</param>
        public virtual ViewGroupCommandItemViewModel InitDialog(PatternViewGroupViewModel contextViewModel)
        {
            // fill the dialog with the needed members
            var dialogModel = ViewModelService.InitViewModel<ViewGroupCommandItemViewModel>(contextViewModel);
            return dialogModel;
        }

        /// <summary>
        /// Removes the dialog model from the view-model factory. Execute calls it from its finally
        /// block, so an override replaces that cleanup.
        /// </summary>
        public virtual void OnDisposeDialog(ViewGroupCommandItemViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }
    }
}
