/*
 * Closes a functional scope configuration window and keeps closing from losing unsaved edits.
 * Execute and the static Close both set DialogResult to false and remove the model from the view
 * model factory under a wait cursor. Execute also closes the panes that host the model. CanClose,
 * exposed as CanClosePredicate beside CloseAction, asks the user to confirm before closing a
 * writable, dirty, valid model. On OK it saves through the save command when the model offers one.
 * Errors are reported through ErrorProvider rather than thrown.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Commands
{
	[CommandPosition(300)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class FunctionalScopeConfigurationWindowCloseCommand : ViewModelCommand<FunctionalScopeConfigurationWindowModel>
	{
        /// <summary>
        /// The save command is looked up in the model's Commands dictionary under this full type
        /// name.
        /// </summary>
        private static readonly string SaveCommand = typeof(FunctionalScopeConfigurationWindowSaveCommand).FullName;

        #region Static Access

        public static Action<ViewModel> CloseAction
        {
            get { return Close; }
        }

        /// <summary>
        /// The cast throws for any other view model type. The catch reports that failure, and the
        /// finally still resets the cursor.
        /// </summary>
        public static void Close(ViewModel viewModel)
        {
            var model = (FunctionalScopeConfigurationWindowModel)viewModel;

            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                model.DialogResult = false;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(model);
            }
            catch (Exception sysEx)
            {
                ErrorProvider.Instance.AddError(sysEx);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }

        public static Predicate<ViewModel> CanClosePredicate
        {
            get { return CanClose; }
        }

        public static bool CanClose(ViewModel dialogModel)
        {
            var model = dialogModel as FunctionalScopeConfigurationWindowModel;
            try
            {
                // A model without write access closes without a prompt.
                if (model != null && ! model.HasWriteAccessKind)
                    return true;
                // No prompt is shown when nothing changed, when the dialog was already accepted
                // (DialogResult true), or when the model is invalid.
                if (!model.IsDirty || model.DialogResult.GetValueOrDefault() || !model.IsValid) 
                    return true;
                if (model.IsOpening || model.IsUpdating) 
                    return true;
                
                DialogResult result = ViewModelService.ViewService.ConfirmOrCancel(LocalizationService.Localize("Dialog_ConfirmQuestion_ConfirmClose"),
                                                                                   LocalizationService.Localize("Dialog_ConfirmCaption_ConfirmClose"));
                // On OK, the model is saved when it has the save command. IsUpdatingWithCancel is
                // true only while UpdateViewModel runs. Without the save command, the dialog is
                // simply marked accepted.
                if (result == DialogResult.OK)
                {
                    if (!string.IsNullOrEmpty(SaveCommand) &&
                        model.Commands.ContainsKey(SaveCommand))
                    {
                        model.IsUpdatingWithCancel = true;
                        ViewModelService.UpdateViewModel(model);
                        model.IsUpdatingWithCancel = false;
                    }
                    else
                    {
                        model.DialogResult = true;
                    }
                    return true;
                }
                // Cancel also allows the close, without saving. Any other answer keeps the window
                // open.
                if (result == DialogResult.Cancel)
                {
                    return true;
                }
                return false;
            }
            catch (Exception sysEx)
            {
                // On an error the close is refused. The finally clears IsUpdatingWithCancel, so a
                // failed save does not leave the flag set.
                ErrorProvider.Instance.AddError(sysEx);
                return false;
            }
            finally
            {
                if (model != null)
                    model.IsUpdatingWithCancel = false;
            }
        }

        #endregion

        public override void Execute( FunctionalScopeConfigurationWindowModel contextViewModel, object contextView )
        {
            ClosePane( contextViewModel );
        }

        /// <summary>
        /// Works like Close but also closes the panes in the document content host that show this
        /// model.
        /// </summary>
        private static void ClosePane(FunctionalScopeConfigurationWindowModel contextViewModel)
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));
            try
            {
                contextViewModel.DialogResult = false;
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            }
            catch (Exception sysEx)
            {
                ErrorProvider.Instance.AddError(sysEx);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
