/*
 * Adds composition links from the current pattern to other patterns picked in an element browser.
 * GetFilters shapes the browser query, and SetupDialog limits what may be selected.
 * ProcessSelection turns each selected pattern into a new PatternCompositionViewModel, with the
 * current pattern as client and the selected one as server. It inserts all of these in one batch.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(1300)]
    [CommandRequiredAccessRight(AccessKind.List)]
    public class PatternViewCreatePatternCompositionsCommand : SelectFromDialogAndProcessCmd<PatternViewModel, SelectElementsDialogModel>
    {
        /// <inheritdoc />
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <inheritdoc />
        protected override string OperationId => "QueryBrowserForSelectElements";

        /// <inheritdoc />
        protected override IEnumerable<Filter> GetFilters(PatternViewModel contextViewModel)
        {
            // A negated ElementHasIdIn on the current pattern's Id hides that pattern from the
            // browser, so it cannot be composed with itself.
            var filterDelete = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                CollectionName = "*",
                Condition = new PredicateCondition
                {
                    PredicateType = "ElementHasIdIn",
                    Param = contextViewModel.Id,
                    Negate = true,
                }
            };

            // Restricts the Packages collection to packages whose hierarchy contains at least one
            // element with the Pattern stereotype.
            var filterPatternPackages = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                    Param = "Pattern"
                }
            };

            // IsOfType IPackage OR IsOfType Pattern: among elements, only packages and patterns
            // are shown.
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition
                                                  {
                                                      PredicateType = "IsOfType",
                                                      Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
                                                  });
            combinedCondition.AddSubCondition(new PredicateCondition
                                                  {
                                                      PredicateType = "IsOfType",
                                                      Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
                                                      CombinationOperatorToPreviousCondition = Operator.OR
                                                  });

            var filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = combinedCondition
            };

            // All three filters are passed to the browser query together.
            return new[] { filterDelete, filter, filterPatternPackages };
        }

        /// <inheritdoc />
        protected override void SetupDialog(PatternViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            // Only pattern view models count as valid picks, and the user needs Read access on
            // them.
            dialogModel.AddValidViewModelType(typeof(PatternViewModel));
            dialogModel.RequiredAccessKind = AccessKind.Read;
        }

        /// <inheritdoc />
        public override IEnumerable<ViewModel> ProcessSelection(PatternViewModel contextViewModel, SelectElementsDialogModel dialogModel)
        {
            var requests = new Collection<ViewModelInsertRequest>();

            // OfType skips any selected element that is not a PatternViewModel instead of failing
            // on it.
            foreach (var element in dialogModel.SelectedElements.OfType<PatternViewModel>())
            {
                var newPatternComposition = new PatternCompositionViewModel();
                newPatternComposition.InitNew(contextViewModel.EntityId, contextViewModel);
                // These two assignments come after InitNew, so the link always runs from the
                // current pattern (client) to the selected pattern (server).
                newPatternComposition.ClientElementId = contextViewModel.EntityId;
                newPatternComposition.ServerElementId = element.EntityId;
                // Each request targets the ChildPatternCompositions collection of the current
                // pattern.
                requests.Add(new ViewModelInsertRequest(contextViewModel, newPatternComposition, typeof(PatternCompositionViewModel), "ChildPatternCompositions", 1));
            }

            // The service is called once for the whole batch, and not at all when no pattern was
            // picked.
            if (requests.Count > 0)
            {
                ViewModelService.InsertViewModelsAndQueryResult(requests);
            }

            // Returns null; the insert call above is the only effect of the selection.
            return null;
        }
    }
}
