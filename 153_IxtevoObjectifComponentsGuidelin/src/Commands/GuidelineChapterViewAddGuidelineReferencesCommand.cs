/*
 * Adds references to a guideline chapter from elements the user picks in a selection dialog.
 * GetFilters limits the dialog to elements that are neither dependency relationships nor domain
 * dependencies. ProcessSelection turns each picked view model into a new child reference item of
 * the chapter, reading its name and stereotype hierarchy by reflection. It then saves the first
 * picked element under a fixed settings key.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.GuidelineComponent.GuidelineViewModels.Commands
{
    [CommandPosition(600)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class GuidelineChapterViewAddGuidelineReferencesCommand : SelectFromDialogAndProcessCmd<GuidelineChapterViewModel, SelectElementsAndActivitiesDialogModel>
    {
        /// <summary>
        /// Together with OperationId, identifies the service operation that the base dialog command
        /// is given.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowserForSelectElementsAndActivities"; }
        }

        private const string SETTING_KEY = "GuidelineChapterViewAddGuidelineReferencesSetting";

        protected override IEnumerable<Filter> GetFilters(GuidelineChapterViewModel contextViewModel)
        {
            // Both predicates are negated and joined with AND, so an IElement passes only when it
            // is of neither type; an IDomainDependency, for example, fails the second predicate
            // and is hidden. The first sub-condition needs no combination operator because nothing
            // precedes it.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship", Negate = true });
            condition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency",
                Negate = true,
                CombinationOperatorToPreviousCondition = Operator.AND
            });

            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = condition
            };

            return new[] { filter };
        }

        public override IEnumerable<ViewModel> ProcessSelection(GuidelineChapterViewModel contextViewModel, SelectElementsAndActivitiesDialogModel dialogModel)
        {
            // An empty selection creates nothing and saves no settings; both paths return null.
            if (!dialogModel.SelectedElements.Any()) return null;

            var selectedElements = dialogModel.SelectedElements.ToList();

            foreach (var viewModel in selectedElements)
            {
                // Each selected element gets its own new reference item; the same element selected
                // twice is not deduplicated here.
                var referenceItem = contextViewModel.CreateItemInChildReferenceItems();
                referenceItem.ElementId = viewModel.EntityId;
                referenceItem.ElementName = GetName(viewModel);
                referenceItem.StereoTypeHierarchy = GetStereoTypeHierarchy(viewModel);
            }

            SaveSettings(selectedElements.FirstOrDefault());

            return null;
        }

        /// <summary>
        /// Reads a public Name property from the runtime type. A missing property, a non-string
        /// value, or any exception from the lookup or getter yields the localized empty-name text.
        /// A Name that exists but is null is returned as null.
        /// </summary>
        private string GetName(ViewModel viewModel)
        {
            try
            {
                var property = viewModel.GetType().GetProperty("Name");

                if (property != null)
                {
                    return (string) property.GetValue(viewModel);
                }

                return LocalizationService.Localize("GuidelineChapterViewAddGuidelineReferencesCommand_EmptyName");
            }
            catch
            {
                return LocalizationService.Localize("GuidelineChapterViewAddGuidelineReferencesCommand_EmptyName");
            }
        }

        /// <summary>
        /// Uses the same reflection lookup as GetName but has no fallback text and no catch: a
        /// missing property gives null, and exceptions propagate to ProcessSelection.
        /// </summary>
        private string GetStereoTypeHierarchy(ViewModel viewModel)
        {
            var property = viewModel.GetType().GetProperty("StereoTypeHierarchy");

            if (property != null)
            {
                return (string) property.GetValue(viewModel);
            }

            return null;
        }

        private void SaveSettings(ViewModel selectedViewModel)
        {
            // Only an element that has a parent view model is saved; a missing or parentless
            // selection stores nothing.
            if (selectedViewModel != null && selectedViewModel.ParentViewModel != null)
            {
                SelectElementSettingsService.SaveAsync(selectedViewModel, SETTING_KEY);
            }
        }

        public override void Execute(GuidelineChapterViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
