/*
 * Edit commands for dependency and derived links between requirements, plus an undo-checkout
 * command for requirement references. The two edit commands decide redirection by the link's
 * semantic element. After the base dialog setup they make that element read-only when write access
 * is missing. The undo-checkout command calls the LockService "Unlock" operation for the
 * referenced requirement and clears the reference's local lock state. It then reloads any open
 * dialog of that requirement and sets that dialog read-only. A MultiUserException is reported
 * through ErrorProvider instead of being propagated.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(1800)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementDependsLinkViewEditCommand : UpdateViewWithDialogCmd<RequirementDependsLinkViewModel, RequirementDependsLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(RequirementDependsLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection is decided from the semantic element's entity id, not the link's own id,
            // so SemanticElement must be non-null here.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }
        #region Protected Methods (Execute)

        protected override bool GetExecuteAsync(RequirementDependsLinkViewModel contextViewModel, RequirementDependsLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(RequirementDependsLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        #endregion

        protected override void SetupDialog(RequirementDependsLinkViewModel contextViewModel, RequirementDependsLinkDialogModel dialogModel)
        {
            // The base setup runs first, and the read-only rule is then applied on top of the
            // dialog it prepared.
            base.SetupDialog(contextViewModel, dialogModel);
            // When the element exists, it becomes read-only if the user lacks write access.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }

    [CommandPosition(1000)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RequirementReferenceViewUndoCheckoutCommand : ExecuteCmd<RequirementReferenceViewModel>
    {
        /// <summary>
        /// Together with OperationId, this names the lock service operation that Execute calls.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.LockService"; }
        }

        protected override string OperationId
        {
            get { return "Unlock"; }
        }
        #region Protected Methods (GetViewModelsToRefresh)

        protected override System.Collections.Generic.List<RiaFramework.RiaViewModel.ViewModel> GetViewModelsToRefresh(RequirementReferenceViewModel contextViewModel)
        {
            // After the unlock, only the reference itself is refreshed.
            return new System.Collections.Generic.List<RiaFramework.RiaViewModel.ViewModel> { contextViewModel };
        }

        #endregion

        #region Protected Methods (GetExecuteAsync)

        protected override bool GetExecuteAsync(RequirementReferenceViewModel contextViewModel)
        {
            return base.GetExecuteAsync(contextViewModel);
        }

        #endregion

        public override RiaFramework.RiaViewModel.ViewModel Execute(RequirementReferenceViewModel contextViewModel, bool executeAsync)
        {
            try
            {
                // Unlock is called with the referenced requirement's id. If it throws, ResetLock
                // is not reached and the local lock state stays as it was.
                RiaFramework.RiaViewModel.ViewModelService.ExecuteOperation(ModelServiceId, OperationId, contextViewModel, contextViewModel.RequirementId);
                contextViewModel.ResetLock();

                RequirementViewModels.RequirementDialogModel requirementDialogModel;
                // Looks up an existing dialog model for the requirement, keyed by
                // RequirementDialogData and the requirement's id. The requirement dialog may never
                // have been created, in which case the lookup yields null.
                RiaFramework.RiaViewModel.ViewModelFactory.TryGetViewModel(
                    null,
                    new RiaFramework.RiaViewData.ViewDataId(typeof(Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementDialogData),
                        contextViewModel.RequirementId),
                    out requirementDialogModel);
                // The dialog is refreshed and set read-only only when it exists and its pane is
                // open.
                if (requirementDialogModel != null &&
                    Objectif.Components.CoreComponent.CoreViewServices.WpfViewService.PaneService.IsPaneOpened(requirementDialogModel, true))
                {
                    RiaFramework.RiaViewModel.ViewModelService.RefreshViewModel(requirementDialogModel);
                    requirementDialogModel.IsReadOnly = true;
                }

                // Returns null after a successful unlock, whether or not a dialog was refreshed.
                return null;
            }
            catch (RiaFramework.RiaServiceInterface.MultiUserException ex)
            {
                // The multi-user failure is recorded as an error and null is returned. Exceptions
                // of any other type propagate to the caller.
                RiaFramework.RiaViewModel.ErrorProvider.Instance.AddError(new RiaFramework.RiaViewModel.MultiUserError(ex));
                return null;
            }
        }
        
        public override bool CanExecute(RequirementReferenceViewModel contextViewModel)
        {
            // The command is unavailable for a null reference, an unlocked reference, a lock
            // without a user id, or a missing session.
            if (contextViewModel == null || !contextViewModel.IsLocked || contextViewModel.LockedByUserId == null || RiaFramework.RiaViewModel.ViewModelService.Instance.SessionInfo == null)
            {
                return false;
            }
            // The lock owner's id and the current database user's id are compared with the version
            // ignored, so only the user who holds the lock can undo the checkout.
            return contextViewModel.LockedByUserId.EqualsIgnoreVersion(((Objectif.Components.CoreComponent.CoreViewDatas.ObjectifSessionInfo)RiaFramework.RiaViewModel.ViewModelService.Instance.SessionInfo).DatabaseUserEntityId);
        }
    }

    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.Read)]
    public class RequirementDerivedLinkViewEditCommand : UpdateViewWithDialogCmd<RequirementDerivedLinkViewModel, RequirementDerivedLinkDialogModel>
    {
        public override bool IsViewModelCommandRedirected(RequirementDerivedLinkViewModel contextViewModel, bool areModifierKeysPressed, out IViewModelCommand redirectionCommand)
        {
            // Redirection for the derived link works the same way as for the dependency link,
            // keyed by its semantic element's entity id.
            return contextViewModel.IsViewModelCommandRedirected(contextViewModel.SemanticElement.EntityId, areModifierKeysPressed, out redirectionCommand);
        }
        #region Protected Methods (Execute)

        protected override bool GetExecuteAsync(RequirementDerivedLinkViewModel contextViewModel, RequirementDerivedLinkDialogModel inputViewModel)
        {
            return base.GetExecuteAsync(contextViewModel, inputViewModel);
        }

        public override void Execute(RequirementDerivedLinkViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
        #endregion

        protected override void SetupDialog(RequirementDerivedLinkViewModel contextViewModel, RequirementDerivedLinkDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // The derived link dialog uses the same rule as the dependency link dialog: without
            // write access, the semantic element becomes read-only.
            if (dialogModel.SemanticElement != null)
                dialogModel.SemanticElement.IsReadOnly = !dialogModel.SemanticElement.HasWriteAccessKind;
        }
    }
}
