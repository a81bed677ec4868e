/*
 * Lets the user choose the quantity kind for a unit dialog from a browser served by the core
 * BrowserService QueryBrowser operation. The filters keep only packages whose hierarchy has the
 * QuantityKind stereotype, together with elements that are packages or quantity kinds. A current
 * QuantityKindId is passed as an input model so that SetupDialog can expand the browser to it.
 * ProcessSelection copies the chosen id and name back into the dialog model, or clears both when
 * nothing is selected.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary> Query view of QuantityKinds </summary>
    [CommandRequiredAccessRight(AccessKind.Read), CommandPosition(400)]
    public class UnitDialogSelectQuantityKindCommand : SelectFromDialogAndProcessCmd<UnitDialogModel, SelectElementDialogModel>
    {
        protected override IEnumerable<Filter> GetFilters(UnitDialogModel contextViewModel)
        {
            #region Filter: Only packages with QuantityKind stereotype

            // Packages pass only if some element in their hierarchy carries the QuantityKind
            // stereotype.
            Filter packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = nameof(Resource.Packages),
                Condition = new PredicateCondition
                {
                    Param = BlockStereotype.QuantityKind.ToString(),
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                }
            };

            #endregion

            #region Filter: Show QuantityKinds

            // Package OR QuantityKind: packages must stay visible so that quantity kinds nested
            // inside them can be reached.
            CombinedCondition combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                PredicateType = "IsOfType"
            });
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind",
                PredicateType = "IsOfType",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            // The "*" collection name applies this type test to all element collections.
            Filter elementFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = combinedCondition
            };

            #endregion

            return new[] { elementFilter, packageFilter };
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(UnitDialogModel contextViewModel)
        {
            // Without a current quantity kind, the base input models are returned and nothing is
            // preselected.
            if (contextViewModel.QuantityKindId != null)
            {
                List<ViewModel> viewModels = new List<ViewModel>
                {
                    // Used to find and select actual node in browser
                    new QueryBrowserInfoModel {PreLoadedEntityId = contextViewModel.QuantityKindId}
                };
                // The lone info model is initialised as new before the dialog receives it.
                viewModels.FirstOrDefault().InitNew();
                return viewModels;
            }
            return base.GetInputViewModels(contextViewModel);
        }

        protected override void SetupDialog(UnitDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Only QuantityKindViewModel entries count as a valid choice.
            dialogModel.AddValidViewModelType(typeof(QuantityKindViewModel));
            // When the input model supplied an id, the browser opens expanded down to that
            // quantity kind.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(UnitDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // An empty selection removes the quantity kind: both the id and the displayed name are
            // set to null.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.QuantityKindId = null;
                contextViewModel.SetQuantityKindName(null);
            }
            else if (dialogModel.SelectedElement is QuantityKindViewModel selectedQuantityKindViewModel)
            {
                // Unlike the value type selection, there is no check against the owner here; any
                // quantity kind is accepted.
                contextViewModel.QuantityKindId = selectedQuantityKindViewModel.EntityId;
                contextViewModel.SetQuantityKindName(selectedQuantityKindViewModel.Name);
            }

            // Selections of other view model types change nothing, and no view models are
            // returned.
            return null;
        }

        protected override string OperationId => "QueryBrowser";
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
    }
}
