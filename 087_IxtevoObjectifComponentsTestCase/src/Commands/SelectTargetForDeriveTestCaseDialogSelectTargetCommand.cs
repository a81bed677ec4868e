/*
 * Lets the user pick a target element for the derive-test-case settings dialog through an element
 * browser. Execute gets a browser dialog from the browser service through QueryDialog, preloaded
 * and expanded at the current target and limited by the settings dialog's own filter. Only a
 * confirmed dialog with a selected element reaches ProcessSelection. That method adds a setting
 * entry for the chosen element unless an entry for the same target already exists, then makes that
 * entry's target the selected one.
 */
using System.Linq;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using Ixtevo.RiaFramework.RiaViewModel.Extensions;

    /// <summary>
    /// Update test case for derive settings command
    /// </summary>
    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class SelectTargetForDeriveTestCaseDialogSelectTargetCommand : ExecuteCmd<SelectTargetForDeriveTestCaseDialogModel>
    {
        /// <summary>
        /// Defines what service the operation is run on.
        /// </summary>
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// Defines the dialogservice operation id for the execute method.
        /// </summary>
        protected override string OperationId => "QueryBrowserForSelectElementOrActivity";

        /// <summary>
        /// Executes the specified context view model.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="contextView">The context view.</param>
        public override void Execute(SelectTargetForDeriveTestCaseDialogModel contextViewModel, object contextView)
        {
            SelectElementOrActivityDialogModel selectDialogModel = this.QueryDialog(contextViewModel);
            selectDialogModel.IsResetDisabled = true;
            // A cancelled browser, or one confirmed without a selected element, leaves the
            // settings dialog unchanged.
            if (ViewModelService.ViewService.ShowDialog(selectDialogModel, contextView))
            {
                if (selectDialogModel.SelectedElement != null)
                {
                    this.ProcessSelection(contextViewModel, selectDialogModel);
                }
            }
        }

        /// <summary>
        /// Queries the dialog from service
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <returns>dialog</returns>
        public SelectElementOrActivityDialogModel QueryDialog(SelectTargetForDeriveTestCaseDialogModel contextViewModel)
        {
            // PreLoadedEntityId is the current target, which is null when nothing has been chosen
            // yet.
            var queryTargetModel = new QueryBrowserInfoModel()
            {
                PreLoadedEntityId = contextViewModel.SelectedTargetId
            };
            queryTargetModel.InitNew();
            // The settings dialog's SelectTargetFilter is the only filter passed and no extra view
            // models are given; the as cast gives null for a result of any other type.
            var dialogModel = ViewModelService.ExecuteOperation(
                    this.ModelServiceId,
                    this.OperationId,
                    contextViewModel,
                    queryTargetModel,
                    new[] { contextViewModel.SelectTargetFilter },
                    Enumerable.Empty<ViewModel>()) as SelectElementOrActivityDialogModel;
            // The browser is expanded only when a target already exists, so it opens at the
            // earlier choice.
            if (contextViewModel.SelectedTargetId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.SelectedTargetId);
            }

            return dialogModel;
        }

        /// <summary>
        /// Evaluates selected element and saves it in the settings
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="selectElementDialogModel">The selected dialog</param>
        public void ProcessSelection(SelectTargetForDeriveTestCaseDialogModel contextViewModel, SelectElementOrActivityDialogModel selectElementDialogModel)
        {
            var selectedTarget = selectElementDialogModel.SelectedElement;
            // Repeats the null check from Execute so that direct callers are covered as well.
            if (selectedTarget == null)
            {
                return;
            }

            // An entry is added only when no existing TargetId matches the element by
            // EqualsIgnoreVersion, so picking an element that is already listed adds no duplicate.
            if (!contextViewModel.SelectTargetDialogSettingElementView.Any(setting =>
                setting.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId)))
            {
                // The new entry stores the element's EntityId and the name from TryGetName.
                var settingElement = contextViewModel.CreateItemInSelectTargetDialogSettingElementView(true);
                settingElement.TargetId = selectedTarget.EntityId;
                settingElement.TargetName = selectedTarget.TryGetName();
            }

            // The lookup runs after the possible add, so it finds either the new entry or the one
            // that already existed; SelectedTargetId then takes that entry's stored TargetId
            // rather than selectedTarget.EntityId.
            var item = contextViewModel.SelectTargetDialogSettingElementView.FirstOrDefault(
                historyEntry => historyEntry.TargetId.EqualsIgnoreVersion(selectedTarget.EntityId));

            if (item != null)
            {
                contextViewModel.SelectedTargetId = item.TargetId;
            }
        }
    }
}
