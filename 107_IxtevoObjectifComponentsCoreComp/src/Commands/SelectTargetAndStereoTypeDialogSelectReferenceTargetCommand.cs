/*
 * Lets the user pick a reference target for the dialog's currently selected target, through the
 * hooks of SelectFromDialogAndProcessCmd. QueryDialog opens BrowserService's
 * QueryBrowserForSelectElementOrActivity in the context of the selected target. It preloads and
 * expands the current reference target when that target meets the required access kind.
 * SetupDialog disables reset and copies the access kind into the browser dialog. ProcessSelection
 * adds the chosen element to ReferenceTargetViews if it is not already there, ignoring versions,
 * and makes it the selected reference target.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Collections.Generic;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    
    /// <summary>
    /// Obtains an reference target for target with BrowserService.QueryBrowserForSelectElementOrActivity
    /// </summary>
    [CommandPositionAttribute(200)]
    [CommandRequiredAccessRightAttribute()]
    [IsSessionContextIndependentAttribute()]
    public class SelectTargetAndStereoTypeDialogSelectReferenceTargetCommand : SelectFromDialogAndProcessCmd<SelectTargetAndStereoTypeDialogModel, Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.SelectElementOrActivityDialogModel>
    {
        /// <inheritdoc />
        public override bool CanExecute(SelectTargetAndStereoTypeDialogModel contextViewModel)
        {
            // A selected target is required because QueryDialog uses it as the browser's context.
            return base.CanExecute(contextViewModel) && contextViewModel.SelectedTargetId != null;
        }
    
        /// <summary>
        /// ModelServiceId
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
    
        /// <summary>
        ///  OperationId
        /// </summary>
        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";
    
        /// <summary>
        /// QueryDialog
        /// </summary>
        /// <param name="contextViewModel"></param>
        public override SelectElementOrActivityDialogModel QueryDialog(SelectTargetAndStereoTypeDialogModel contextViewModel)
        {
            // Repeats the CanExecute rule; without a target no dialog model is produced.
            if (contextViewModel.SelectedTargetId == null)
            {
                return null;
            }
    
            QueryBrowserInfoModel queryBrowserInfoModel;
            // The current reference target is preloaded only if it meets RequiredAccessKind, with
            // RequiredAccessKindCheckEqual choosing the comparison. If it fails, the browser opens
            // with nothing preloaded and nothing expanded.
            if (contextViewModel.SelectedReferenceTargetId != null &&
                   contextViewModel.SelectedReferenceTargetId.HasAccessKind(contextViewModel.RequiredAccessKind, contextViewModel.RequiredAccessKindCheckEqual))
            {
                queryBrowserInfoModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.SelectedReferenceTargetId };
            }
            else
            {
                queryBrowserInfoModel = new QueryBrowserInfoModel();
            }
            // InitNew runs in both branches, after PreLoadedEntityId may already have been set by
            // the initializer.
            queryBrowserInfoModel.InitNew();
            
            // The browser is scoped to the selected target, not the dialog model.
            var workspaceViewModel = new EntityContextViewModel();
            workspaceViewModel.Init(contextViewModel.SelectedTargetId);
    
            // A direct cast, so a model of another type from the operation throws instead of
            // becoming null.
            var selectElementDialogModel = (SelectElementOrActivityDialogModel) ViewModelService
                .ExecuteOperation(ModelServiceId, OperationId, workspaceViewModel, queryBrowserInfoModel, contextViewModel.SelectTargetFilters, Enumerable.Empty<ViewModel>());

            // Same condition as the preload above, so expansion always matches what was preloaded.
            if (contextViewModel.SelectedReferenceTargetId != null &&
                    contextViewModel.SelectedReferenceTargetId.HasAccessKind(contextViewModel.RequiredAccessKind, contextViewModel.RequiredAccessKindCheckEqual))
            {
                Services.BrowserService.ExpandSelectElementBrowser(selectElementDialogModel, contextViewModel.SelectedReferenceTargetId);
            }
            
            return selectElementDialogModel;
        }
        
        ///<inheritdoc />
        protected override void SetupDialog(SelectTargetAndStereoTypeDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            base.SetupDialog(contextViewModel, dialogModel);
            // Reset is disabled and the dialog's own access check uses the same RequiredAccessKind
            // as the preload test.
            dialogModel.IsResetDisabled = true;
            dialogModel.RequiredAccessKind = contextViewModel.RequiredAccessKind;
        }
    
        /// <summary>
        /// Processes the selection
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="dialogModel"></param>
        public override IEnumerable<ViewModel> ProcessSelection(SelectTargetAndStereoTypeDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
        {
            // Closing without a selection leaves the reference targets and the selected id
            // unchanged.
            var selectedTarget = dialogModel.SelectedElement;
            if (selectedTarget == null)
            {
                return null;
            }

            // Matching ignores versions. Example: if version 2 of an element is already listed and
            // version 3 is picked, no row is added and the existing version-2 entry is selected
            // below.
            if (!contextViewModel.ReferenceTargetViews.Any(rt => rt.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId)))
            {
                var referenceTargetView = contextViewModel.CreateItemInReferenceTargetViews(true);
                referenceTargetView.TargetId = selectedTarget.EntityId;
                referenceTargetView.TargetName = selectedTarget.TryGetName();
                // Re-initialised only when a new row was added.
                contextViewModel.InitReferenceTargetViewsForContext();
            }

            // Looked up again after a possible insertion, so SelectedReferenceTargetId takes the
            // stored entry's TargetId, which may differ in version from the picked element.
            var selectedReferenceTargetView = contextViewModel.ReferenceTargetViews.FirstOrDefault(historyEntry => historyEntry.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId));
            if (selectedReferenceTargetView != null)
            {
                contextViewModel.SelectedReferenceTargetId = selectedReferenceTargetView.TargetId;
            }
            // Returns null on every path; the outcome is the change made to the dialog model.
            return null;
        }    
    }
}
