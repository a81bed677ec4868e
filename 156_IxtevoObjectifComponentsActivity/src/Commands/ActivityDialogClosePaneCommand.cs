using System;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Commands
{
    /// <summary>
    /// The ActivityDialogClosePaneCommand class.
    /// </summary>
    public class ActivityDialogClosePaneCommand
    {
        /// <summary>
        /// Gets the <see cref="System.Predicate{ViewModel}"/> to check whether the command can be executed
        /// which is the CanClose method.
        /// </summary>
        public static Predicate<ViewModel> CanClosePredicate
        {
            get
            {
                return CanClose;
            }
        }

        /// <summary>
        /// Gets the <see cref="System.Action{ViewModel}"/> to execute the command
        /// which is the Close method.
        /// </summary>
        public static Action<ViewModel> CloseAction
        {
            get
            {
                return Close;
            }
        }

        private static string LOCK_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices."
            + "LockingService";

        private static string UNLOCK_OPERATION_ID = "UnlockElementRecursively";

        /// <summary>
        /// Gets true, if the command can be executed.
        /// Returns always true.
        /// </summary>
        /// <param name="dialogModel">The dialog model.</param>
        /// <returns>True, if the command can be executed otherwise false.</returns>
        public static bool CanClose(ViewModel dialogModel)
        {
            return true;
        }

        /// <summary>
        /// Close the passed viewModel.
        /// </summary>
        /// <param name="viewModel">The viewModel that should be closed.</param>
        public static void Close(ViewModel viewModel)
        {
            // Only ActivityDialogModel instances are accepted, because the unlock operation and
            // the factory removal below both assume an activity dialog.
            if (!(viewModel is ActivityDialogModel))
            {
                throw new ArgumentException("viewModel is not a ActivityDialogModel.");
            }

            // The element is unlocked before the view model leaves the factory, so the unlock
            // operation still receives a live dialog model.
            UnlockAndCloseActivityDialog((ActivityDialogModel)viewModel);
            ViewModelFactory.RemoveViewModelInstanceFromFactory(viewModel, true);
        }

        private static void UnlockAndCloseActivityDialog(ActivityDialogModel activityDialogModel)
        {
            // Any failure while unlocking is swallowed so that closing the dialog never fails; the
            // cursor is reset in every case.
            try
            {
                ViewModelService.ExecuteOperation(LOCK_SERVICE_ID, UNLOCK_OPERATION_ID, activityDialogModel, (ViewModel)null, null, true);
            }
            catch
            {
                // ignore
            }
            finally
            {
                ViewModelService.CursorService.ResetOverrideCursor();
            }
        }
    }
}
