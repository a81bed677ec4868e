using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    /// <summary>
    /// Command class representing all command logic for SystemRequirementViewUndoCheckoutCommand
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Read)]
    [CommandPosition(1600)]
    [IsSessionContextIndependent]
    public class SystemRequirementViewUndoCheckoutCommand : ExecuteCmd<SystemRequirementViewModel>
    {
       
        /// <summary>
        /// ModelServiceId
        /// </summary>
        protected override string ModelServiceId
        {
            get
            {
                // Names the lock service; must match the id the service is registered under, or
                // the operation call cannot find it.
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
                // Releases the current user's lock on the requirement.
                return "Unlock";
            }
        }

        /// <summary>
        /// Represents the GetViewModelsToRefresh method
        /// </summary>
        /// <param name="contextViewModel">SystemRequirementViewModel</param>
        /// <returns>List<ViewModel></ViewModel></returns>
        protected override List<ViewModel> GetViewModelsToRefresh(SystemRequirementViewModel contextViewModel)
        {
            // Only the requirement itself is refreshed after the unlock, so its lock state is
            // shown again.
            return new List<ViewModel>() { contextViewModel };
        }
        
        /// <summary>
        /// Represents the GetExecuteAsync method
        /// </summary>
        /// <param name="contextViewModel">SystemRequirementViewModel</param>
        /// <returns>Boolean</returns>
        protected override Boolean GetExecuteAsync(SystemRequirementViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        /// <summary>
        /// Defines the command to undo the "checkout" for all selected requirements
        /// </summary>
        public override void Execute(SystemRequirementViewModel contextViewModel, object contextView)
        {
            try
            {
                // After the requirement has been unlocked, the lock status must be reloaded on the requirement and its copy.
                ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, (ViewModel)null, null, false, null);

                // Clears the lock state held in the view model itself, so CanExecute and lock
                // indicators stop treating it as locked before any refresh arrives.
                contextViewModel.ResetLock();

                //Check whether requirement is opened in dialog
                RequirementDialogModel dialogModel;
                // A null result here means no dialog exists for this requirement, and the dialog
                // step below is skipped.
                ViewModelFactory.TryGetViewModel(
                    null,
                    new ViewDataId(typeof(RequirementDialogData), contextViewModel.EntityId),
                    out dialogModel);

                //If requirement is opened in dialog disable its editability state
                if ((dialogModel != null) && WpfViewService.PaneService.IsPaneOpened(dialogModel, true))
                {
                    // The open dialog is reloaded first and then set read-only, so it shows the
                    // server state and can no longer be edited now that the lock is gone.
                    ViewModelService.RefreshViewModel(dialogModel, 0, false);
                    dialogModel.IsReadOnly = true;
                }
            }
            catch (MultiUserException e)
            {
                // A multi-user conflict is reported to the user instead of being thrown; any other
                // exception still propagates.
                ErrorProvider.Instance.AddError(new MultiUserError(e));
            }
        }

        /// <summary>
        /// Represents the CanExecute
        /// </summary>
        /// <param name="contextViewModel">SystemRequirementViewModel</param>
        /// <returns></returns>
        public override Boolean CanExecute(SystemRequirementViewModel contextViewModel)
        {
            // Undo is offered only for a requirement that is locked, has a known locking user and
            // a session exists; any null here disables the command.
            if (contextViewModel == null || !contextViewModel.IsLocked 
                        || contextViewModel.LockedByUserId == null
                        || ViewModelService.Instance.SessionInfo == null)
            {
                return false;
            }

            // Only the user who holds the lock may undo it; the ids are compared ignoring version.
            return contextViewModel.LockedByUserId.EqualsIgnoreVersion(((ObjectifSessionInfo)ViewModelService.Instance.SessionInfo).DatabaseUserEntityId);
        }
    }
}
