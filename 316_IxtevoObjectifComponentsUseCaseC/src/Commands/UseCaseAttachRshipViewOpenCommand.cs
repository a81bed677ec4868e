/*
 * Opens the file product that a use case attachment entry points to as a read-only modal dialog.
 * Init resolves the file product dialog model type from its assembly-qualified name at run time,
 * queries it for ServerFileProductId and sets IsReadOnly by reflection when that property exists.
 * Execute shows a localized warning and stops if a window for that model is already open,
 * otherwise it shows the dialog and removes the model from the view model factory on close.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using System;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
	/// <summary>
	/// This is the command class of the UseCaseAttachRshipViewOpen mouse command
	/// </summary>
	[CommandPosition(1200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class UseCaseAttachRshipViewOpenCommand : ViewModelCommand<UseCaseAttachRshipViewModel>
	{
		public override void Execute(UseCaseAttachRshipViewModel contextViewModel, Object contextView)
		{
		    // This command uses the strong cursor override rather than the weak one; either way
		    // the finally block resets it.
		    ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
		    try
		    {
                ViewModel dialogModel = Init(contextViewModel,contextView);

		        //check open windows
                if (ViewModelService.ViewService.IsWindowOpen(dialogModel))
                {
                    string message = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningMessage");
                    string caption = LocalizationService.Localize("_MESSAGE_|VerifyingTestCaseViewOpenCommand_DialogAlreadyOpen_WarningCaption");
                    ViewModelService.ViewService.ShowMessageBox(message, caption, contextViewModel);
                    return;
                }

                // The callback runs on close with any DialogResult, so the instance leaves the
                // factory after both outcomes.
                ViewModelService.ViewService.ShowDialog(dialogModel, null, null, delegate (DialogResult result)
                {
			        ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
                });
            }
            finally
		    {
		        ViewModelService.CursorService.ResetOverrideCursor();
            }
		}

        public ViewModel Init(UseCaseAttachRshipViewModel contextViewModel, Object contextView)
        {
            ViewModel dialogModel = ViewModelService.QueryViewModel(Type.GetType("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.FileProductDialogViewModel,ProductViewModels"), contextViewModel.ServerFileProductId);

            // A model type without a public IsReadOnly property is returned as is.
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
        public override bool CanExecute(UseCaseAttachRshipViewModel contextViewModel)
		{
			if (!base.CanExecute(contextViewModel))
			{
				return false;
			}
            // Only a ServerFileProductId that is a RevisionEntityId marked as a deleted revision
            // stub disables the command.
            return !(contextViewModel.ServerFileProductId is RevisionEntityId viewDataId) || !viewDataId.IsDeletedRevisionStub;
		}
	}
}
