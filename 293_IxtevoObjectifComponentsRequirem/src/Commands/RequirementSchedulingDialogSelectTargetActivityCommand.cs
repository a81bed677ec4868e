/*
 * Lets the user choose an unfinished, non-milestone activity as the scheduling dialog's target.
 * Execute gets a browser dialog from QueryDialog, preloaded and expanded to the current target,
 * and shows it. When the user confirms with a selection, ProcessSelection adds the activity to
 * ActivityViews if it is missing and makes it the SelectedTargetActivityId.
 */
namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    using System.Linq;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;

    [CommandPosition(500)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class RequirementSchedulingDialogSelectTargetActivityCommand : ViewModelCommand<RequirementSchedulingDialogModel>
    {
        private const string BrowserServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private const string QueryBrowserOperationId = "QueryBrowserForSelectElementOrActivity";

        public override void Execute(RequirementSchedulingDialogModel contextViewModel, object contextView)
        {
            var model = QueryDialog(contextViewModel);
            // The dialog's reset action is disabled for this selection.
            model.IsResetDisabled = true;

            // Cancelling the dialog, or confirming it with nothing selected, leaves the target
            // unchanged.
            if (ViewModelService.ViewService.ShowDialog(model, contextView)
                && model.SelectedElement != null)
            {
                ProcessSelection(contextViewModel, model);
            }
        }

        // This function for Mock ViewService in unit test case, so cannot be private function
        public SelectElementOrActivityDialogModel QueryDialog(RequirementSchedulingDialogModel contextViewModel)
        {
            // The current target, which may be null, is preloaded into the browser.
            var browserInfo = new QueryBrowserInfoModel
            {
                PreLoadedEntityId = contextViewModel.SelectedTargetActivityId
            };
            browserInfo.InitNew();

            // The browser query takes the activity filter; the direct cast throws if a different
            // dialog model comes back.
            var model = (SelectElementOrActivityDialogModel)ViewModelService.ExecuteOperation(
                BrowserServiceId, 
                QueryBrowserOperationId, 
                contextViewModel, 
                browserInfo,
                new[]
                { 
                    GetTypeFilter(), 
                });

            if (contextViewModel.SelectedTargetActivityId != null)
            {
                // The browser is expanded to the current target only when one exists.
                BrowserService.ExpandSelectElementBrowser(model, contextViewModel.SelectedTargetActivityId);
            }

            return model;
        }

        // This function is made public for unit tests
        public void ProcessSelection(RequirementSchedulingDialogModel contextViewModel, SelectElementOrActivityDialogModel selectElementDialogModel)
        {
            var selectedTarget = selectElementDialogModel.SelectedElement;
            // Any selection whose entity type is not exactly Activity is ignored and the current
            // target is kept.
            if (selectedTarget == null
                || selectedTarget.EntityId.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                return;
            }

            // Add new item for display purpose
            var isActivityAlreadyAdded = contextViewModel.ActivityViews.Any(activity => activity.EntityId.EqualsIgnoreVersion(selectedTarget.EntityId));
            if (!isActivityAlreadyAdded)
            {
                var activityView = ViewModelService.QueryViewModel<RequirementSchedulingDialogActivityViewModel>(selectedTarget);
                contextViewModel.AddItemToTargetActivityViews(activityView);
            }

            // Select new item
            var selectedActivity = contextViewModel.ActivityViews.FirstOrDefault(historyEntry => historyEntry.EntityId.EqualsIgnoreVersion(selectedTarget.EntityId));
            if (selectedActivity != null)
            {
                contextViewModel.SelectedTargetActivityId = selectedActivity.EntityId;
            }
        }

        private static Filter GetTypeFilter()
        {
            // Three sub-conditions: the element is an Activity, its IsFinished property equals
            // "false", and it does not have the Milestone stereotype or one of its sub-stereotypes
            // (Negate).
            var condition = new CombinedCondition();
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "IsOfType",
                    Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"
                });
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "Equals",
                    PropertyName = "IsFinished",
                    Param = "false"
                });
            condition.AddSubCondition(
                new PredicateCondition
                {
                    PredicateType = "HasStereoTypeOrSubStereoTypeByName",
                    Param = "Milestone",
                    Negate = true
                });

            // The filter applies to IElement items in every collection ("*").
            return new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition
            };
        }
    }
}
