/*
 * Lets the user pick the type of a flow port in the browser dialog and writes the choice back into
 * the FlowPortDialogModel. The command names the browser query, and builds two filters that narrow
 * which elements and packages the browser lists. It can pass an input view model carrying the
 * port's current type, and registers the view model kinds the dialog accepts. ProcessSelection
 * then clears, rejects or applies the chosen element, and returns null whichever branch ran.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Launches the browser to select the specification of the portproperty
    /// </summary>
    [CommandPosition(700)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class FlowPortDialogSelectTypeCommand : SelectFromDialogAndProcessCmd<FlowPortDialogModel, SelectElementDialogModel>
    {
        /// <summary>
        /// Names the browser service; OperationId picks its QueryBrowser operation.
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
        /// Returns the element-type filter first and the package-hierarchy filter second.
        /// </summary>
        protected override IEnumerable<Filter> GetFilters(FlowPortDialogModel contextViewModel)
        {
            return new[]
            {
                GetTypeFilter(), GetHierarchyElementFilter()
            };
        }

        /// <summary>
        /// Builds a filter over every collection ("*") of IElement contexts whose condition accepts
        /// an element of any of seven types.
        /// </summary>
        private Filter GetTypeFilter()
        {
            Filter typeFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*"
            };

            // The first sub-condition has no combining operator and each later one is ORed to
            // those before it. An element therefore passes if it is a package, block value type,
            // block, flow specification, signal, directory product or file product.
            CombinedCondition typeCondition = new CombinedCondition();
            typeCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
            typeCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType", CombinationOperatorToPreviousCondition = Operator.OR });
            typeCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block", CombinationOperatorToPreviousCondition = Operator.OR });
            typeCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecification", CombinationOperatorToPreviousCondition = Operator.OR });
            typeCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal", CombinationOperatorToPreviousCondition = Operator.OR });
            typeCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct", CombinationOperatorToPreviousCondition = Operator.OR });
            typeCondition.AddSubCondition(new PredicateCondition() { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct", CombinationOperatorToPreviousCondition = Operator.OR });

            typeFilter.Condition = typeCondition;
            return typeFilter;
        }

        /// <summary>
        /// Limits the Packages collection to packages for which the hierarchy predicate holds
        /// against the stereotype list from GetValidElementsInHierarchy.
        /// </summary>
        private Filter GetHierarchyElementFilter()
        {
            Filter packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition() { PredicateType = "AnyElementInHierarchyHasStereotypeIn", Param = GetValidElementsInHierarchy() }
            };

            return packageFilter;
        }

        /// <summary>
        /// Comma-separated stereotype names with no spaces, read by the
        /// AnyElementInHierarchyHasStereotypeIn predicate.
        /// </summary>
        private string GetValidElementsInHierarchy()
        {
            return "BlockValueType,Block,FlowSpecification,Signal,FileProduct";
        }

        /// <summary>
        /// Registers five view model kinds as valid selections. Then, if the dialog has a preloaded
        /// entity id, it expands the browser down to that entity.
        /// </summary>
        protected override void SetupDialog(FlowPortDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            dialogModel.AddValidViewModelType(typeof(BlockViewModel));
            dialogModel.AddValidViewModelType(typeof(BlockValueTypeViewModel));
            dialogModel.AddValidViewModelType(typeof(FlowSpecificationViewModel));
            dialogModel.AddValidViewModelType(typeof(SignalViewModel));
            dialogModel.AddValidViewModelType(typeof(FileProductViewModel));

            if (dialogModel.PreloadedEntityId != null)
            {
                Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
            }
        }

        /// <summary>
        /// When the port already has a type, returns a single QueryBrowserInfoModel whose
        /// PreLoadedEntityId is that type id, initialised with InitNew(null). With no type, the
        /// base command's inputs are used unchanged.
        /// </summary>
        protected override IEnumerable<ViewModel> GetInputViewModels(FlowPortDialogModel contextViewModel)
        {

            if (contextViewModel.TypeId != null)
            {
                var list = new List<ViewModel>
                {
                    new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.TypeId }
                };
                list.FirstOrDefault().InitNew(null);
                return list;
            }
            return base.GetInputViewModels(contextViewModel);
        }

        /// <summary>
        /// No selection clears the port's type id and name. A selection the dialog marks invalid
        /// adds a localized type-mismatch error and leaves the port untouched. A valid selection
        /// stores its entity id, sets IsAtomic and copies the name.
        /// </summary>
        public override IEnumerable<ViewModel> ProcessSelection(FlowPortDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            ViewModel selectedViewModel = dialogModel.SelectedElement;
            if (selectedViewModel == null)
            {
                contextViewModel.TypeId = null;
                contextViewModel.SetTypeName(null);
            }
            else if (!dialogModel.SelectionIsValid)
            {
                string parameterRefused = LocalizationService.BuildMessage("BlockComponent_Exceptions_FlowPortTypeMismatch");
                ErrorProvider.Instance.AddError(new GeneralError(parameterRefused, String.Empty));
            }
            else
            {
                contextViewModel.TypeId = selectedViewModel.EntityId;
                // Only flow specifications make a port non-atomic: picking a Signal sets IsAtomic
                // true, picking a FlowSpecification sets it false.
                contextViewModel.IsAtomic = !(selectedViewModel is FlowSpecificationViewModel);
                // The name is read through the concrete view model type. A valid selection of any
                // other kind keeps the new TypeId and IsAtomic but leaves the type name as it was.
                if (selectedViewModel is BlockViewModel)
                {
                    contextViewModel.SetTypeName((selectedViewModel as BlockViewModel).Name);
                }
                else if (selectedViewModel is BlockValueTypeViewModel)
                {
                    contextViewModel.SetTypeName((selectedViewModel as BlockValueTypeViewModel).Name);
                }
                else if (selectedViewModel is SignalViewModel)
                {
                    contextViewModel.SetTypeName((selectedViewModel as SignalViewModel).Name);
                }
                else if (selectedViewModel is FlowSpecificationViewModel)
                {
                    contextViewModel.SetTypeName((selectedViewModel as FlowSpecificationViewModel).Name);
                }
                else if (selectedViewModel is FileProductViewModel)
                {
                    contextViewModel.SetTypeName((selectedViewModel as FileProductViewModel).Name);
                }
            }

            return null;
        }
    }
}
