/*
 * Lets the user pick a target in an element-or-activity browser and records the choice in the
 * select-target dialog model. Execute first builds the browser dialog with QueryDialog. It then
 * shows the dialog modally. It calls ProcessSelection only when the dialog is confirmed and an
 * element was chosen. ProcessSelection adds a matching entry to SettingElementViews if none
 * exists, then points SelectedTargetId at that entry.
 */
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using static Ixtevo.RiaFramework.RiaViewModel.ViewModelService;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
    [CommandRequiredAccessRight(AccessKind.Write)]
    [IsSessionContextIndependent]
    [CommandPosition(0)]
    public class SelectTargetDialogSelectTargetCommand : ViewModelCommand<SelectTargetDialogModel>
    {
        private const string BrowserServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private const string QueryBrowserOperationId = "QueryBrowserForSelectElementOrActivity";

        public override void Execute(SelectTargetDialogModel contextViewModel, object contextView)
        {
            // The browser dialog gets the reset flag and the required access kind before it is
            // shown, so these settings are in place while the user browses.
            var selectTargetDialogModel = QueryDialog(contextViewModel);
            selectTargetDialogModel.IsResetDisabled = true;
            selectTargetDialogModel.RequiredAccessKind = contextViewModel.RequiredAccessKind;
            if (ViewModelService.ViewService.ShowDialog(selectTargetDialogModel, contextView)
                && selectTargetDialogModel.SelectedElement != null)
            {
                ProcessSelection(contextViewModel, selectTargetDialogModel);
            }
        }

        public SelectElementOrActivityDialogModel QueryDialog(SelectTargetDialogModel contextViewModel)
        {
            QueryBrowserInfoModel inputViewModel;
            // The current target is preloaded only when it meets the required access kind, checked
            // in the mode set by RequiredAccessKindCheckEqual. Otherwise the query starts with an
            // empty input model.
            if (contextViewModel.SelectedTargetId != null
                && contextViewModel.SelectedTargetId.HasAccessKind(contextViewModel.RequiredAccessKind,
                    contextViewModel.RequiredAccessKindCheckEqual))
            {
                inputViewModel = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.SelectedTargetId };
            }
            else
            {
                inputViewModel = new QueryBrowserInfoModel();
            }
            // InitNew runs on both branches, after any PreLoadedEntityId has been set. The browser
            // query uses the dialog's SelectTargetFilter as its only filter.
            inputViewModel.InitNew(null);
            var selectElementDialogModel = (SelectElementOrActivityDialogModel)ViewModelService.ExecuteOperation(
                BrowserServiceId,
                QueryBrowserOperationId,
                contextViewModel,
                inputViewModel,
                new[] { contextViewModel.SelectTargetFilter },
                Enumerable.Empty<ViewModel>());

            //expand the Targets node based on the last used ElementId
            if (contextViewModel.SelectedTargetId != null
                && contextViewModel.SelectedTargetId.HasAccessKind(contextViewModel.RequiredAccessKind,
                    contextViewModel.RequiredAccessKindCheckEqual))
            {
                // Uses the same access-kind check as the preload, so the tree is expanded only to
                // a target that was also preloaded.
                BrowserService.ExpandSelectElementBrowser(selectElementDialogModel, contextViewModel.SelectedTargetId);
            }
            return selectElementDialogModel;
        }

        public void ProcessSelection(SelectTargetDialogModel contextViewModel,
            SelectElementOrActivityDialogModel selectElementDialogModel)
        {
            var selectedTarget = selectElementDialogModel.SelectedElement;
            if (selectedTarget == null)
            {
                return;
            }
            // Matching ignores versions, so picking another version of a target that is already
            // listed adds no duplicate entry.
            if (contextViewModel.SettingElementViews.Any(
                    setting => setting.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId)) == false)
            {
                var setting = contextViewModel.CreateItemInSettingElementViews(true);
                setting.TargetId = selectedTarget.EntityId;
                setting.TargetName = selectedTarget.TryGetName();
                setting.TargetContextName = selectedTarget.TryGetElementContextName();
            }
            // Takes the TargetId of the stored entry, not the picked EntityId. For example, if the
            // list already holds the same entity with an older version, SelectedTargetId gets that
            // older version.
            var settingsModel = contextViewModel.SettingElementViews
                .FirstOrDefault(historyEntry => historyEntry.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId));
            if (settingsModel != null)
            {
                contextViewModel.SelectedTargetId = settingsModel.TargetId;
            }
        }
    }
}
