using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Command class representing all command logic for RequirementDialogUndoCheckOutCommand
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(4500)]
    [IsSessionContextIndependent]
    public class RequirementDialogUndoCheckOutCommand : ExecuteCmd<RequirementDialogModel>
    {

        /// <summary>
        /// ModelServiceId
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService";
            }
        }
        /// <summary>
        /// OperationId
        /// </summary>
        protected override string OperationId
        {
            get
            {
                return "Unlock";
            }
        }

        /// <summary>
        /// Represents the GetViewModelsToRefresh method
        /// </summary>
        /// <param name="contextViewModel">SystemRequirementViewModel</param>
        /// <returns>List<ViewModel></ViewModel></returns>
        protected override List<ViewModel> GetViewModelsToRefresh(RequirementDialogModel contextViewModel)
        {
            // This list is filled but not returned; the method returns an empty list.
            var viewModelToRefresh = new List<ViewModel>();
            viewModelToRefresh.Add(contextViewModel);

            return new List<ViewModel>();
        }

        /// <summary>
        /// Represents the GetExecuteAsync method
        /// </summary>
        /// <param name="contextViewModel">SystemRequirementViewModel</param>
        /// <returns>Boolean</returns>
        protected override Boolean GetExecuteAsync(RequirementDialogModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Represents the Execute
        /// </summary>
        /// <param name="viewModel">RequirementDialogModel</param>
        /// <param name="executeAsync">executeAsync</param>
        public override void Execute(RequirementDialogModel contextViewModel, Object contextView)
        {
            // most last because of possible strange refreshing to this view model from the services
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Busy, typeof(ViewModel));
          
            try
            {
                // Releases the lock without saving; the edits in the dialog are dropped by the
                // reload below.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, (ViewModel)null, null, false, null);

                contextViewModel.IsReadOnly = true;
                // Setting read-only before the reload keeps the reloaded dialog from being
                // editable, and the full-depth reload replaces the unsaved edits with the stored
                // state.
                ViewModelService.RefreshViewModel(contextViewModel, Int32.MaxValue, false);
                return;
            }
            catch (Exception)
            {
                // Any failure is passed on to the caller, which reports it; the finally block
                // still runs.
                throw;
            }
            finally
            {
                // Runs on success and failure: closes panes outside the document host and resets
                // the running cursor.
                WpfViewService.PaneService.ClosePanesExceptInDocumentContentHost(contextViewModel);               

                ViewModelService.CursorService.ResetOverrideCursor();


            }
        }
    }
}
