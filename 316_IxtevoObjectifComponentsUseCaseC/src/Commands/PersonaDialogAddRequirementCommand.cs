/*
 * A write-access command on a persona dialog that opens an element-selection browser, lets the
 * user pick system requirements and adds each one to the persona's needs relationships. Its
 * overrides supply the parts of a select-from-dialog flow: the browser service and operation to
 * query, the input model, the filters, the dialog setup and the handling of the chosen elements.
 * The ids of requirements already linked to the persona are used both to hide those requirements
 * and in the conditions on packages and patterns. The last added requirement is saved under
 * SETTING_KEY, and the same key goes into the browser query so it can preload from that setting.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
    using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.Attributes;
    using Ixtevo.RiaFramework.RiaAccessScopes;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewModel.Commands;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaFilter;

    /// <summary>
    /// Provides a command to add a requirement
    /// </summary>
    [CommandRequiredAccessRight(AccessKind.Write)]
    [CommandPosition(3200)]
    public class PersonaDialogAddRequirementCommand
        : SelectFromDialogAndProcessCmd<PersonaDialogModel, SelectElementsDialogModel>
    {
        /// <summary>
        /// Setting key for saving the last selected category name.
        /// </summary>
        public const string SETTING_KEY = "PersonaDialogAddRequirementSetting";

        /// <summary>
        /// Gets the model service Id
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        /// <summary>
        /// Gets the model service Operation Id.
        /// </summary>
        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElements"; }
        }

        /// <summary>
        /// Gets the input view model.
        /// </summary>
        protected override ViewModel GetInputViewModel(PersonaDialogModel contextViewModel)
        {
            // Builds a fresh query model in which preloading starts at the dialog's owner entity,
            // SETTING_KEY points the browser at the element stored by SaveSettings, and children
            // of the preloaded entity are loaded too so that SetupDialog can expand them.
            QueryBrowserInfoModel inputViewModel = new QueryBrowserInfoModel();
            inputViewModel.InitNew(null);
            inputViewModel.PreLoadedEntityId = contextViewModel.OwnerEntityId;
            inputViewModel.EntityToPreloadSettingKey = SETTING_KEY;
            inputViewModel.LoadPreloadedEntityChildren = true;

            return inputViewModel;
        }

        /// <summary>
        /// Gets the filters
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(PersonaDialogModel contextViewModel)
        {
            // Joins the ids of the requirements already linked with "|", so for ids A and B the
            // joined text is "A|B" and param becomes "Requirement?A|B".
            var existingPersonaNeeds = contextViewModel.NeedsRships.Select(view => view.RequirementId.Id).ToList();
            var existingPersonaNeedsParam = string.Join("|", existingPersonaNeeds);
            var param = string.Format("{0}?{1}", "Requirement", existingPersonaNeedsParam);

            // Package condition: some element in the hierarchy has the Requirement stereotype AND
            // NOT (the children contain all ids in param).
            var packageExcludeCondition = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "*",
                Condition = new CombinedCondition
                {
                    new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Requirement" },
                    new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = param, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true }
                }
            };

            // exclude patterns without requirements
            var patternExcludeCondition = GetPatternRequirementFilter(param);

            // Each predicate carries its own operator relative to the one before it, so the order
            // of the entries matters: package OR pattern, AND inside the owner's pattern
            // hierarchy, OR requirement, AND NOT already linked.
            var combinedFilter = new Filter()
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = new CombinedCondition()
                {
                    // include packages and patterns
                    new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" },
                    new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern", CombinationOperatorToPreviousCondition = Operator.OR },

                    //filter out patterns, which are not in the context hierarchy
                    new PredicateCondition
                    {
                        PredicateType = "IsElementInPatternHierarchy",
                        Negate = false,
                        Param = contextViewModel.OwnerEntityId.Id,
                        CombinationOperatorToPreviousCondition = Operator.AND
                    },

                    // include requirements
                    new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement", CombinationOperatorToPreviousCondition = Operator.OR },

                    // filter out alreadly added
                    new PredicateCondition { PredicateType = "ElementHasIdIn", Param = existingPersonaNeedsParam, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true }
                }
            };
            // All three filters are returned together: combinedFilter has IElement as its context
            // type, and the other two are scoped to IPackage and Pattern.
            return new Filter[] { combinedFilter, packageExcludeCondition, patternExcludeCondition };
        }

        /// <summary>
        /// Sets up the dialog
        /// </summary>
        protected override void SetupDialog(PersonaDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Expansion is attempted only when the dialog has a preloaded entity; otherwise the
            // browser is left as it was loaded.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, dialogModel.PreloadedEntityId);
            }

            // Accepts only system requirement view models, which is the same full type name that
            // ProcessSelection filters on.
            dialogModel.AddValidViewModelTypeFullName("Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");
        }

        /// <summary>
        /// Processes the selection.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="dialogModel">The dialog model.</param>
        public override IEnumerable<ViewModel> ProcessSelection(PersonaDialogModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // With nothing selected there is nothing to add and no setting to save; null is
            // returned on both paths.
            if (!dialogModel.SelectedElements.Any())
            {
                return null;
            }

            // The selection may contain packages or patterns, so only exact system requirement
            // types become needs. The deferred Where is enumerated twice, once by the loop and
            // once by FirstOrDefault.
            IEnumerable<ViewModel> viewModels = dialogModel.SelectedElements.Where(vm =>
                vm.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.SystemRequirementViewModel");

            foreach (var it in viewModels)
            {
                // Each requirement gets a new needs item created through the persona dialog,
                // linking the requirement's entity id to the persona's entity id.
                var itemViewModel = contextViewModel.CreateItemInNeedsRships(true);
                itemViewModel.RequirementId = it.EntityId;
                itemViewModel.PersonaId = contextViewModel.EntityId;
                // The items are typed only as ViewModel here, so Name, StereoTypeName and
                // StereoTypeHierarchy are read by reflection and cast to string.
                itemViewModel.RequirementName = (string)it.GetType().GetProperty("Name").GetValue(it, null);
                itemViewModel.SetRequirementStereoTypeName((string)it.GetType().GetProperty("StereoTypeName").GetValue(it, null));
                itemViewModel.RequirementStereoTypeHierarchy = (string)it.GetType().GetProperty("StereoTypeHierarchy").GetValue(it, null);
            }

            // Only the first added requirement is remembered; FirstOrDefault gives null when none
            // matched, and SaveSettings ignores null.
            SaveSettings(viewModels.FirstOrDefault());

            return null;
        }

        /// <summary>
        /// The pattern counterpart of the package condition, using the same param: it has the
        /// Requirement stereotype in its hierarchy AND NOT all ids in param among its children.
        /// </summary>
        private static Filter GetPatternRequirementFilter(string parameterElementChildrenContainsAllIdsIn)
        {
            var patternExcludeCondition = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CollectionName = "*",
                Condition = new CombinedCondition
                {
                    new PredicateCondition { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "Requirement", CombinationOperatorToPreviousCondition = Operator.OR},
                    new PredicateCondition { PredicateType = "ElementChildrenContainsAllIdsIn", Param = parameterElementChildrenContainsAllIdsIn, CombinationOperatorToPreviousCondition = Operator.AND, Negate = true }
                }
            };

            return patternExcludeCondition;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // A selection without a parent view model is not saved, so the previously stored
            // setting stays in place.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }
    }
}
