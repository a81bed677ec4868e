/*
 * Lets the user pick the block value type of a value property in the browser dialog and writes the
 * choice into the ValuePropertyDialogModel. The command names the browser query, filters the tree
 * down to packages and block value types, and optionally preloads the current type. It registers
 * only block value type view models as valid. A selection of another kind is ignored without
 * reporting an error.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Launches the browser to select the type of the valueproperty
    /// </summary>
    [CommandPosition(800)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class ValuePropertyDialogSelectTypeCommand : SelectFromDialogAndProcessCmd<ValuePropertyDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// Browser service name; OperationId picks its QueryBrowser operation.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }

        protected override string OperationId
        {
            get { return "QueryBrowser"; }
        }

        /// <summary>
        /// Only block value type view models are registered as valid. A preloaded entity id, when
        /// present, is expanded in the browser.
        /// </summary>
        protected override void SetupDialog(ValuePropertyDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelType(typeof(BlockValueTypeViewModel));
            if (dialogModel.PreloadedEntityId != null)
            {
                Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        /// <summary>
        /// Keyed on BlockValueTypeId: when it is set, a single QueryBrowserInfoModel preloaded with
        /// it and initialised by InitNew(null) is returned. Otherwise the base inputs are used.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(ValuePropertyDialogModel contextViewModel)
        {
            if (contextViewModel.BlockValueTypeId != null)
            {
                var list = new List<ViewModel>
                {
                    new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.BlockValueTypeId }
                };
                list.FirstOrDefault().InitNew(null);
                return list;
            }
            return base.GetInputViewModels(contextViewModel);
        }

        /// <summary>
        /// Uses the single-stereotype predicate AnyElementInHierarchyHasStereotype with
        /// BlockValueType for packages. Elements pass if they are a package or, ORed, a block value
        /// type.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(ValuePropertyDialogModel contextViewModel)
        {
            var packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotype", Param = "BlockValueType" }
            };

            var elementCondition = new CombinedCondition();
            elementCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            elementCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType", CombinationOperatorToPreviousCondition = Operator.OR });

            var elementFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = elementCondition
            };

            // The element filter comes first in the returned array and the package filter second.
            return new[] { elementFilter, packageFilter };
        }

        public override IEnumerable<ViewModel> ProcessSelection(ValuePropertyDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // A null selection clears both the id and the name of the value property's type.
            if (dialogModel.SelectedElement == null)
            {
                contextViewModel.BlockValueTypeId = null;
                contextViewModel.SetBlockValueTypeName(null);
            }
            else
            {
                // The as-cast yields null for any other kind, in which case the current id and
                // name stay as they were and no error is added. A block value type named Length
                // sets the id to its entity id and the name to Length.
                var blockValueType = dialogModel.SelectedElement as BlockValueTypeViewModel;
                if (blockValueType != null)
                {
                    contextViewModel.BlockValueTypeId = blockValueType.EntityId;
                    contextViewModel.SetBlockValueTypeName(blockValueType.Name);
                }
            }
            // Nothing is returned for further processing, whichever branch ran.
            return null;
        }
    }
}
