/*
 * Closes the extension import dialog by removing its view model from the factory and closing its
 * panes. A wait cursor is shown while this runs. The static CanClose check lets the dialog close
 * only while the import command is not working.
 */
using System;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandPosition(1100)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class ExtensionImportDialogCloseCommand : ViewModelCommand<ExtensionImportDialogModel>
    {
        /// <summary>
        /// Exposes CanClose as a delegate so that the dialog can use it as its closing guard.
        /// </summary>
        public static Predicate<ViewModel> CanClosePredicate
        {
            get { return CanClose; }
        }

        public static Action<ViewModel> CloseAction
        {
            get { return Close; }
        }

        /// <summary>
        /// Returns false while the import command's IsWorking flag is set. It also returns false if
        /// the model is not an ExtensionImportDialogModel or the command lookup fails, and in those
        /// cases it records the error.
        /// </summary>
        public static bool CanClose(ViewModel dialogModel)
        {
            try
            {
                return !((ExtensionImportDialogModel)dialogModel).Commands[typeof(ExtensionImportDialogImportCommand).FullName].IsWorking;
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
                return false;
            }
        }

        public static void Close(ViewModel dialogModel)
        {
        }

        public override void Execute(ExtensionImportDialogModel contextViewModel, object contextView)
        {
            // The cursor override is reset in the finally block, so the wait cursor never stays on
            // after a failure.
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ViewModel));

            try
            {
                // The instance is removed from the factory before its panes close. An error in
                // either step is recorded and not rethrown.
                ViewModelFactory.RemoveViewModelInstanceFromFactory(contextViewModel);
                WpfViewService.PaneService.ClosePanesInDocumentContentHost(contextViewModel);
            }
            catch (Exception ex)
            {
                ErrorProvider.Instance.AddError(ex);
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
