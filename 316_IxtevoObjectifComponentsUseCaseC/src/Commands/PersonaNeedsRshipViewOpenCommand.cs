/*
 * Opens a read-only requirement dialog, as a floating pane, for the requirement a persona-needs
 * relationship entry refers to. Init resolves the requirement dialog model type by its
 * assembly-qualified name at run time and sets any IsReadOnly property through reflection, so this
 * file needs no compile-time reference to that type. Execute opens the pane only if one for that
 * model is not already open and otherwise shows a localized warning; the wait cursor is reset in a
 * finally block.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    /// <summary>
    /// This is the command class of the PersonaNeedsRshipViewOpen mouse command
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Read)]
	public class PersonaNeedsRshipViewOpenCommand : ViewModelCommand<PersonaNeedsRshipViewModel>
	{
		public override void Execute(PersonaNeedsRshipViewModel contextViewModel, object contextView)
		{
            ViewModelService.CursorService.WeaklyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
		    {
                var dialogModel = Init(contextViewModel, contextView);

                // Here the check is made against open panes rather than windows, and the warning
                // sits in the else branch instead of behind an early return.
                if (!WpfViewService.PaneService.IsPaneOpened(dialogModel, true))
                {
                    WpfViewService.PaneService.OpenFloatingPane(dialogModel, false);
                }
                else
                {
                    String message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    String caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                }


            }
			finally
			{
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public ViewModel Init(PersonaNeedsRshipViewModel contextViewModel, object contextView)
        {
            ViewModel dialogModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementDialogModel,RequirementViewModels"), contextViewModel.RequirementId);

            // If the resolved model type has no public IsReadOnly property, the model is returned
            // unchanged rather than failing.
            System.Reflection.PropertyInfo property = dialogModel.GetType().GetProperty("IsReadOnly");
            if (property != null)
            {
                property.SetValue(dialogModel, true, null);
            }

            return dialogModel;
        }

        /// <summary>
        /// This determines whether the command can execute.
        /// </summary>
        /// <param name="contextViewModel">The context view model of the command.</param>
        /// <returns><c>true</c> if the command can execute; otherwise, <c>false</c></returns>
        public override bool CanExecute(PersonaNeedsRshipViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
			// Refuses only a RevisionEntityId that is a deleted revision stub; any other
			// RequirementId passes.
			return !(contextViewModel.RequirementId is RevisionEntityId viewDataId) || !viewDataId.IsDeletedRevisionStub;
		}
	}
}
