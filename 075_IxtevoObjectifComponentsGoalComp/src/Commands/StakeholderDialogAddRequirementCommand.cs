/*
 * Lets the user pick system requirements in a browser dialog and records each one as an interest
 * relationship of the stakeholder. GetInputViewModel starts the browser at the stakeholder's owner
 * and reads a saved preload setting. GetFilters hides requirements the stakeholder already
 * references, and hides packages that hold only those. SetupDialog expands the preloaded entry and
 * accepts only system requirement view models. ProcessSelection creates one relationship per
 * chosen requirement and saves the first one under the same setting key that GetInputViewModel
 * reads.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    /// <summary>
    /// This command opens a dialog to select one or more Requirement to add them
    /// to the stakeholder's referenced Requirements.
    /// </summary>
    [CommandPosition(900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class StakeholderDialogAddRequirementCommand : SelectFromDialogAndProcessCmd<StakeholderDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// The same key is written by SaveSettings and read through the browser info, which links a
        /// saved selection to the next dialog's preload.
        /// </summary>
        public const string SETTING_KEY = "StakeholderDialogAddRequirementSetting";

        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        protected override string OperationId => "QueryBrowserForSelectElements";

        protected override ViewModel GetInputViewModel(StakeholderDialogModel contextViewModel)
        {
            QueryBrowserInfoModel browserInfo = new();
            browserInfo.InitNew();
            // The browser starts at the stakeholder's owner entity and also loads that entity's
            // children.
            browserInfo.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            browserInfo.EntityToPreloadSettingKey = SETTING_KEY;
            browserInfo.LoadPreloadedEntityChildren = true;
            return browserInfo;
        }

        protected override IEnumerable<Filter> GetFilters(StakeholderDialogModel contextViewModel)
        {
            // These are the ids of requirements the stakeholder already references, taken from the
            // target of each existing relationship.
            List<string> showedIds = contextViewModel.ChildStakeholderReqInterestRelationships
                                         .Select(static view => view.TargetElementId.Id).ToList();
            // Ids "a" and "b" give "a|b". With no relationships the string is empty.
            string stakeholderIdFilters = string.Join("|", showedIds);

            // For the ids above this gives "Requirement?a|b".
            string childrenFilterParam = string.Format("{0}?{1}", "Requirement", stakeholderIdFilters);

            CombinedCondition contextCondition = new();
            // A package matches only if some element in its hierarchy has the Requirement
            // stereotype.
            contextCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "AnyElementInHierarchyHasStereotype",
                Param = "Requirement"
            });
            // Negated and combined with AND, this drops packages whose children contain all the
            // already referenced ids, so nothing new could be picked from them.
            contextCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementChildrenContainsAllIdsIn",
                Param = childrenFilterParam,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            Filter contextFilter = new()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = contextCondition
            };

            CombinedCondition typeCondition = new();
            // Packages pass the type condition so the browser can still show them.
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            // The context view model contributes its own type filter pattern conditions between
            // the package and requirement type checks.
            typeCondition.AddTypeFilterPatternSubConditions(contextViewModel);
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // Negated and combined with AND, this hides any element whose id is already
            // referenced, so a requirement cannot be added twice.
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "ElementHasIdIn",
                Param = stakeholderIdFilters,
                CombinationOperatorToPreviousCondition = Operator.AND,
                Negate = true
            });

            Filter typeFilter = new()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = typeCondition
            };

            // The type filter comes before the context filter in the returned sequence.
            return new[] { typeFilter, contextFilter };
        }

        protected override void SetupDialog(StakeholderDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // The preloaded entry is expanded only when the dialog actually received one.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            // Only this view model type counts as a valid selection in the dialog.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
        }

        public override IEnumerable<ViewModel> ProcessSelection(StakeholderDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // An empty selection returns at once, with no relationship created and no setting
            // saved.
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // The match is on the exact runtime type name, so subclasses of this view model are
            // left out. The sequence is lazy and is evaluated again by FirstOrDefault further
            // down.
            IEnumerable<ViewModel> requirements = dialogModel.SelectedElements.Where(static vm => vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");

            foreach (ViewModel requirement in requirements)
            {
                // Each requirement gets a new relationship from the stakeholder to that
                // requirement.
                InterestingRequirementViewModel relationship = contextViewModel.CreateItemInChildStakeholderReqInterestRelationships(true);
                relationship.TargetElementId = requirement.EntityId;
                relationship.ClientElementId = contextViewModel.EntityId;
                // Name, StereoTypeName and StereoTypeHierarchy are read through reflection, so
                // every selected requirement type must expose these properties. A missing property
                // makes GetProperty return null and GetValue then throws.
                relationship.SetRequirementName((string)requirement.GetType().GetProperty("Name").GetValue(requirement, null));
                relationship.SetStereotypeName((string)requirement.GetType().GetProperty("StereoTypeName").GetValue(requirement, null));
                relationship.TargetElementStereoTypeHierarchy = (string)requirement.GetType().GetProperty("StereoTypeHierarchy").GetValue(requirement, null);
            }

            // The first matching requirement is saved. If no selected element matched the type,
            // the value is null and nothing is saved.
            SaveSettings(requirements.FirstOrDefault());

            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // The element is saved only when it has a parent view model, because an element
            // without one cannot serve as a preload location.
            if (selectedViewModel is not null && selectedViewModel.ParentViewModel is not null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }
    }
}
