/*
 * Lets the user pick activities in a browser dialog and adds a realizing-activity relationship to
 * the requirement dialog model for each picked activity that is not linked yet. GetInputViewModel
 * builds the browser query input from the owner entity and SETTING_KEY, and GetFilters narrows the
 * browser to unfinished, non-milestone elements inside an activity hierarchy. SetupDialog expands
 * the preloaded entity and registers the accepted types. ProcessSelection then creates the
 * relationships and saves the first accepted selection under the same key. ValidViewModelTypes is
 * shared by SetupDialog and ProcessSelection, so both accept the same types.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Commands
{
    [CommandPosition(5700)]
    [IsSessionContextIndependent]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class RequirementDialogAddRealizedByActivityCommand : SelectFromDialogAndProcessCmd<RequirementDialogModel, SelectElementsAndActivitiesDialogModel>
    {
        /// <summary>
        /// The same key goes into the query input as EntityToPreloadSettingKey and is used by
        /// SaveSettings, which ties the saved selection to this command's browser query.
        /// </summary>
        private const string SETTING_KEY = "RequirementDialogAddRealizedByActivitySetting";

        protected override string ModelServiceId
            => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        protected override string OperationId
            => "QueryBrowserForSelectElementsAndActivities";

        protected override ViewModel GetInputViewModel(RequirementDialogModel contextViewModel)
        {
            QueryBrowserInfoModel element = new QueryBrowserInfoModel();
            element.InitNew();
            // The browser starts at the entity that owns the requirement, and its children are
            // loaded too.
            element.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            element.EntityToPreloadSettingKey = SETTING_KEY;
            element.LoadPreloadedEntityChildren = true;

            return element;
        }

        /// <summary>
        /// Compared with vm.GetType().FullName in ProcessSelection, so only these exact types
        /// match; a subclass of either type is dropped from the selection.
        /// </summary>
        List<string> ValidViewModelTypes = new List<string>()
        {
            typeof(CoreActivityViewModel).FullName,
            "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.PatternActivityViewModel",
        };

        /// <param name="contextViewModel"> Of Type RequirementDialogModel  </param>
        protected override IEnumerable<Filter> GetFilters(RequirementDialogModel contextViewModel)
        {
            // Ids of the activities already linked are joined with "|"; for example, ids A and B
            // give "Activity?A|B", and no links give "Activity?".
            var ids = contextViewModel.ActivityRealizeReqRships.Select(view => view.ClientElementId.Id).ToList();
            var idList = string.Join("|", ids);
            var activityQuery = $"Activity?{idList}";
            var isInActivityHierarchyCondition = new PredicateCondition()
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Activity",
            };

            // Negated and AND-combined with the previous condition, so elements whose children
            // contain all the already linked ids are left out.
            var isNotInActivityOwnerList = new PredicateCondition()
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = activityQuery,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            };

            var isNotMilestoneCondition = new PredicateCondition()
            {
                PredicateType = "HasStereoTypeOrSubStereoTypeByName",
                Param = "Milestone",
                Negate = true
            };

            var isNotFinishedCondition = new PredicateCondition()
            {
                PredicateType = "Equals",
                PropertyName = "IsFinished",
                Param = "false"
            };

            // The four conditions are added in this order, and only the second sets an explicit
            // combination operator.
            var filter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new CombinedCondition()
                .AddSubCondition(isInActivityHierarchyCondition)
                .AddSubCondition(isNotInActivityOwnerList)
                .AddSubCondition(isNotMilestoneCondition)
                .AddSubCondition(isNotFinishedCondition)
            };

            return new Filter[] { filter };
        }

        protected override void SetupDialog(RequirementDialogModel contextViewModel, SelectElementsAndActivitiesDialogModel dialogModel)
        {
            // Expansion happens only when the dialog came back with a preloaded entity.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            // Registers the same names that ProcessSelection filters on.
            foreach (var viewModel in ValidViewModelTypes)
            {
                dialogModel.AddValidViewModelTypeFullName(viewModel);
            }
        }

        /// <param name="contextViewModel"> Of Type RequirementDialogModel  </param>
        public override IEnumerable<ViewModel> ProcessSelection(RequirementDialogModel contextViewModel, SelectElementsAndActivitiesDialogModel dialogModel)
        {
            // An empty selection returns at once, and no settings are saved.
            if (dialogModel.SelectedElements.Count() < 1)
            {
                return null;
            }

            // This query is lazy, so it runs again when FirstOrDefault is called for SaveSettings.
            var selectedViewModels = dialogModel.SelectedElements.Where(vm =>
                ValidViewModelTypes.Contains(vm.GetType().FullName));

            foreach (var viewModel in selectedViewModels)
            {
                // Matching ignores the version, so an activity already linked in any version is
                // not added a second time.
                var element = contextViewModel.ActivityRealizeReqRships.FirstOrDefault(rship =>
                    rship.ClientElementId.EqualsIgnoreVersion(viewModel.EntityId));

                if (element == null)
                {
                    // The new item gets the activity as owner and client and the requirement as
                    // server.
                    var partView = contextViewModel.CreateItemInActivityRealizeReqRships(true);
                    partView.SetOwnerEntityId(viewModel.EntityId);
                    partView.ClientElementId = viewModel.EntityId;
                    partView.ServerElementId = contextViewModel.EntityId;
                    // Each accepted type must expose public string properties Name, StereoTypeName
                    // and StereoTypeHierarchy; if one is missing, GetProperty returns null and the
                    // GetValue call throws.
                    partView.SetActivityName((string)viewModel.GetType().GetProperty("Name")
                        .GetValue(viewModel, null));
                    partView.SetActivityId(viewModel.EntityId);
                    partView.SetActivityStereoTypeName((string)viewModel.GetType().GetProperty("StereoTypeName")
                        .GetValue(viewModel, null));
                    partView.ActivityStereoTypeHierarchy = (string)viewModel.GetType().GetProperty("StereoTypeHierarchy")
                        .GetValue(viewModel, null);
                }
            }

            // Only the first accepted selection is saved; if no selected element has an accepted
            // type, null is passed and nothing is saved.
            SaveSettings(selectedViewModels.FirstOrDefault());

            // Both paths return null, because the new relationships are added directly to the
            // context model.
            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // A view model without a parent is not saved.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        /// <param name="contextViewModel"> Of Type RequirementDialogModel  </param>
        /// <summary>
        /// Queries the dialog to select the activities which realize the requirement.
        /// </summary>
        /// <returns>A dialog model, the concrete implementation depends on the request sent from client to server.</returns> 
        public override SelectElementsAndActivitiesDialogModel QueryDialog(RequirementDialogModel contextViewModel)
        {
            return base.QueryDialog(contextViewModel, true);
        }
    }
}
