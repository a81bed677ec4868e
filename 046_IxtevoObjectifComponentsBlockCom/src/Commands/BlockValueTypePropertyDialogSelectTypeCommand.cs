/*
 * Lets the user pick the value type of a value type property from a browser dialog, served by the
 * QueryBrowser operation of the core BrowserService. GetFilters limits the browser to packages
 * whose hierarchy carries the BlockValueType stereotype, and to elements that are packages or
 * block value types. GetInputViewModels passes the currently chosen type so SetupDialog can expand
 * the browser to it. ProcessSelection writes the selected type's id and name back into the dialog
 * model, clears them when nothing was selected, and refuses the property's own owner value type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary> Query view of ValueTypes in owner package </summary>
    [CommandRequiredAccessRight(AccessKind.Read), CommandPosition(400)]
    public class BlockValueTypePropertyDialogSelectTypeCommand : SelectFromDialogAndProcessCmd<BlockValueTypePropertyDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// These two ids together name the server operation that fills the selection browser.
        /// </summary>
        protected override string OperationId => "QueryBrowser";
        protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

        /// <summary>
        /// The two filters are returned together; the framework applies them to the browser query.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(BlockValueTypePropertyDialogModel contextViewModel)
        {
            #region Filter: Only packages with valuetype stereotype

            // A package passes only when some element in its hierarchy has the BlockValueType
            // stereotype, so packages without value types are left out.
            Filter packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = nameof(Resource.Packages),
                Condition = new PredicateCondition
                {
                    Param = BlockStereotype.BlockValueType.ToString(),
                    PredicateType = "AnyElementInHierarchyHasStereotype",
                }
            };

            #endregion

            #region Filter: Show value types

            // The two type tests are joined with OR: an element passes if it is a package or a
            // block value type. Packages must pass so that value types inside them can still be
            // reached.
            CombinedCondition combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                PredicateType = "IsOfType"
            });
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType",
                PredicateType = "IsOfType",
                CombinationOperatorToPreviousCondition = Operator.OR
            });

            // The "*" collection name applies the type condition to every element collection, not
            // only Packages.
            Filter elementFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = combinedCondition
            };

            #endregion

            return new[] { elementFilter, packageFilter };
        }

        protected override void SetupDialog(BlockValueTypePropertyDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // Only BlockValueTypeViewModel entries are accepted as a valid selection in the
            // dialog.
            dialogModel.AddValidViewModelType(typeof(BlockValueTypeViewModel));
            // PreloadedEntityId is set when an input model carried a current type id, and the
            // browser is expanded down to that node.
            if (dialogModel.PreloadedEntityId != null)
            {
                BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        protected override IEnumerable<ViewModel> GetInputViewModels(BlockValueTypePropertyDialogModel contextViewModel)
        {
            // With no current type, the base input models are used and nothing is preselected.
            if (contextViewModel.BlockValueTypeId != null)
            {
                var viewModels = new List<ViewModel>
                {
                    // Used to find and select actual node in browser
                    new QueryBrowserInfoModel {PreLoadedEntityId = contextViewModel.BlockValueTypeId}
                };
                // The single info model is initialised as new before it is handed to the dialog.
                viewModels.FirstOrDefault().InitNew();
                return viewModels;
            }
            return base.GetInputViewModels(contextViewModel);
        }

        public override IEnumerable<ViewModel> ProcessSelection(BlockValueTypePropertyDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // An empty selection clears both the id and the displayed name, which removes the type
            // from the property.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.BlockValueTypeId = null;
                contextViewModel.SetBlockValueTypeName(null);
            }
            else if (dialogModel.SelectedElement is BlockValueTypeViewModel selectedView)
            {
                // Prevent selection of current value type
                if (contextViewModel.OwnerEntityId.EqualsIgnoreVersion(selectedView.EntityId))
                {
                    // Handle Error
                    string errorMessage = LocalizationService.BuildMessage("BlockComponent_Exceptions_BlockValueTypePropertyEqualsParent");
                    // The error is only recorded; the dialog model keeps its previous type.
                    ErrorProvider.Instance.AddError(new GeneralError(errorMessage, ""));
                }
                else
                {
                    contextViewModel.BlockValueTypeId = selectedView.EntityId;
                    contextViewModel.SetBlockValueTypeName(selectedView.Name);
                }
            }

            // Selections of any other view model type leave the dialog model unchanged, and no
            // further view models are returned.
            return null;
        }
    }
}
