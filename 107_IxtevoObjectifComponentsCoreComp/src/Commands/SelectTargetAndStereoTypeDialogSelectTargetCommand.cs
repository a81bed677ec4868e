/*
 * Lets the user pick the dialog's target element from a browser and records the choice. Execute
 * builds the browser with QueryDialog, shows it, and passes it to ProcessSelection only when the
 * dialog returns true. QueryDialog picks one of three BrowserService operations from the dialog's
 * flags and runs it under the active project, or the dialog model when there is none. It
 * configures whichever of two element-dialog types comes back and expands to the current target
 * when that target meets the access rule. ProcessSelection reads the selected element from any of
 * three dialog types, adds it to SettingElementViews if not already present, ignoring versions,
 * and selects it.
 */
namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    using System.Linq;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

    /// <summary>
    /// Selects the target selection from the dialog
    /// </summary>
    [CommandPositionAttribute(100)]
    [CommandRequiredAccessRightAttribute()]
    [IsSessionContextIndependentAttribute()]
    public class SelectTargetAndStereoTypeDialogSelectTargetCommand : ViewModelCommand<SelectTargetAndStereoTypeDialogModel>
    {
        /// <summary>
        /// All three operations belong to BrowserService; QueryDialog chooses one per call.
        /// </summary>
        const string BrowserServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        const string QueryBrowserOperationId = "QueryBrowserForSelectElementOrActivity";
        const string QueryMultiProjectBrowserOperationId = "QueryBrowserForSelectElementOrActivityFromProjects";
        const string QueryOrganizationElementOperationId = "QueryOrganizationBrowserForSelectElement"; 

        /// <summary>
        /// Execute the command, if the dialog result is ok the selection is processed
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="contextView"></param>
        public override void Execute(SelectTargetAndStereoTypeDialogModel contextViewModel, object contextView)
        {
            var selectElementDialogModel = QueryDialog(contextViewModel);
            var dialogResult = ViewModelService
                .ViewService
                .ShowDialog(selectElementDialogModel, contextView);

            // A cancelled dialog leaves SettingElementViews and SelectedTargetId unchanged.
            if (dialogResult)
            {
                ProcessSelection(contextViewModel, selectElementDialogModel);
            }
        }

        /// <summary>
        /// QueryDialog
        /// </summary>
        /// <param name="contextViewModel"></param>
        public ViewModel QueryDialog(SelectTargetAndStereoTypeDialogModel contextViewModel)
        {
            QueryBrowserInfoModel queryBrowserInfoModel;
            // The current target is preloaded only if it meets RequiredAccessKind, with
            // RequiredAccessKindCheckEqual choosing the comparison; otherwise the browser opens
            // with nothing preloaded.
            if (contextViewModel.SelectedTargetId != null &&
                   contextViewModel.SelectedTargetId.HasAccessKind(contextViewModel.RequiredAccessKind, contextViewModel.RequiredAccessKindCheckEqual))
            {
                queryBrowserInfoModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.SelectedTargetId };
            }
            else
            {
                queryBrowserInfoModel = new QueryBrowserInfoModel();
            }
            // Runs in both branches, after PreLoadedEntityId may have been set.
            queryBrowserInfoModel.InitNew();

            // The active project, when present, takes precedence over the dialog model as the
            // operation's context.
            var activeProject = WorkspaceService.GetActiveProject();
            var ownerViewModel = activeProject ?? contextViewModel;

            // The organization flag wins over the multi-project flag. Example: with both true the
            // organization browser is queried; with only IsMultiProjectTargetSelectable true the
            // multi-project browser is used; with neither, the single browser is used.
            var operationId = contextViewModel.IsSelectOrganizationElement 
                ? QueryOrganizationElementOperationId
                : contextViewModel.IsMultiProjectTargetSelectable
                    ? QueryMultiProjectBrowserOperationId
                    : QueryBrowserOperationId;

            var selectElementDialogModel = ViewModelService
              .ExecuteOperation(BrowserServiceId, operationId, ownerViewModel, queryBrowserInfoModel, contextViewModel.SelectTargetFilters, Enumerable.Empty<ViewModel>());

            // Only these two dialog types get reset disabled, the access kind and the accepted
            // stereotype hierarchies; an organization dialog model receives none of these
            // settings.
            if (selectElementDialogModel is SelectElementOrActivityDialogModel selectElementDialogModelImpl)
            {
                selectElementDialogModelImpl.IsResetDisabled = true;
                selectElementDialogModelImpl.RequiredAccessKind = contextViewModel.RequiredAccessKind;
                selectElementDialogModelImpl.AcceptedStereotypeHierarchies = contextViewModel.AcceptedTargetStereoTypeHierarchies;
            }
            else if (selectElementDialogModel is SelectElementOrActivityFromProjectsDialogModel selectElementFromProjectsDialogModelImpl)
            {
                selectElementFromProjectsDialogModelImpl.IsResetDisabled = true;
                selectElementFromProjectsDialogModelImpl.RequiredAccessKind = contextViewModel.RequiredAccessKind;
                selectElementFromProjectsDialogModelImpl.AcceptedStereotypeHierarchies = contextViewModel.AcceptedTargetStereoTypeHierarchies;
            }

            // Expansion is applied to whatever model type the operation returned, under the same
            // access test as the preload.
            if (contextViewModel.SelectedTargetId != null &&
                    contextViewModel.SelectedTargetId.HasAccessKind(contextViewModel.RequiredAccessKind, contextViewModel.RequiredAccessKindCheckEqual))
            {
                Services.BrowserService.ExpandSelectElementBrowser(selectElementDialogModel, contextViewModel.SelectedTargetId);
            }

            return selectElementDialogModel;
        }

        /// <summary>
        /// Processes the selection
        /// </summary>
        /// <param name="contextViewModel"></param>
        /// <param name="selectElementDialogModel"></param>
        public void ProcessSelection(SelectTargetAndStereoTypeDialogModel contextViewModel, ViewModel selectElementDialogModel)
        {
            // Only three dialog model types are recognised; any other type, or an empty selection,
            // leaves selectedTarget null and returns without changes.
            ViewModel selectedTarget = null;
            if (selectElementDialogModel is SelectElementOrActivityDialogModel selectElementOrActivityDialogModel)
            {
                selectedTarget = selectElementOrActivityDialogModel.SelectedElement;
            }
            else if (selectElementDialogModel is SelectElementOrActivityFromProjectsDialogModel selectElementOrActivityFromProjectsDialogModel)
            {
                selectedTarget = selectElementOrActivityFromProjectsDialogModel.SelectedElement;
            }
            else if (selectElementDialogModel is SelectOrganizationElementDialogModel selectOrganizationElementDialogModel)
            {
                selectedTarget = selectOrganizationElementDialogModel.SelectedElement;
            }

            if (selectedTarget == null)
            {
                return;
            }

            // Version-ignoring duplicate check. A new row records the id, name and element context
            // name of the picked element.
            if (!contextViewModel.SettingElementViews.Any(setting => setting.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId)))
            {
                var settingElementView = contextViewModel.CreateItemInSettingElementViews(true);
                settingElementView.TargetId = selectedTarget.EntityId;
                settingElementView.TargetName = selectedTarget.TryGetName();
                settingElementView.TargetContextName = selectedTarget.TryGetElementContextName();
            }

            // Looked up after a possible insertion, so SelectedTargetId takes the stored entry's
            // TargetId, which may be a different version than the one picked.
            var selectedSettingElementView =
                contextViewModel.SettingElementViews.FirstOrDefault(historyEntry => historyEntry.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId));
            if (selectedSettingElementView != null)
            {
                contextViewModel.SelectedTargetId = selectedSettingElementView.TargetId;
            }
        }
    }
}
