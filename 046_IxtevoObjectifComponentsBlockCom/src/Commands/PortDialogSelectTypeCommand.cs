/*
 * Lets a port dialog pick its type in an element browser and applies the choice. The browser is
 * reached through BrowserService "QueryBrowser" with two filters. Its selectable types are limited
 * to block, value type, flow specification and signal view models. When a type is already set, the
 * browser is pre-expanded to it and receives a preloaded entity id. ProcessSelection clears the
 * type when nothing is selected, reports an error for any other kind, or stores the selected id,
 * name and atomic flag. When the type really changed, port-operation relationships tied to a
 * different block are dropped.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using static Ixtevo.RiaFramework.RiaViewModel.IViewServiceDelegates;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    [CommandPosition(1900)]
    [CommandRequiredAccessRight(AccessKind.Write)]
    public class PortDialogSelectTypeCommand : SelectFromDialogAndProcessCmd<PortDialogModel, SelectElementDialogModel>
    {
        protected override string ModelServiceId
        {
            get
            {
                return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
            }
        }

        protected override string OperationId
        {
            get
            {
                return "QueryBrowser";
            }
        }

        protected override IEnumerable<Filter> GetFilters(PortDialogModel contextViewModel)
        {
            // Keeps IPackage contexts in their "Packages" collection only where some element in
            // the hierarchy carries one of the four comma-separated stereotypes in Param.
            Filter packageFilter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
                CollectionName = "Packages",
                Condition = new PredicateCondition
                {
                    PredicateType = "AnyElementInHierarchyHasStereotypeIn",
                    Param = "BlockValueType,Block,FlowSpecification,Signal"
                }
            };
            // Matches elements that are either an IPackage or a Block, joined by OR.
            CombinedCondition typeCondition = new CombinedCondition();
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
            });
            typeCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsOfType",
                Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block",
                CombinationOperatorToPreviousCondition = Operator.OR
            });
            // Applies the package-or-block condition to IElement contexts under the collection
            // name "*".
            Filter filter = new Filter
            {
                ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
                CollectionName = "*",
                Condition = typeCondition
            };
            // The element filter comes first, then the package filter.
            return new Filter[] { filter, packageFilter };
        }   

        public override IEnumerable<ViewModel> ProcessSelection(PortDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // The previous type id is kept to detect a real change after the selection is applied.
            EntityId oldTypeId = contextViewModel.TypeId;
            if (dialogModel.SelectedElement == null)
            {
                // An empty selection clears both the type id and the shown type name.
                contextViewModel.TypeId = null;
                contextViewModel.SetTypeName(null);                
            }           
            else if (!(dialogModel.SelectedElement is BlockViewModel ||
                       dialogModel.SelectedElement is BlockValueTypeViewModel ||
                       dialogModel.SelectedElement is FlowSpecificationViewModel ||
                       dialogModel.SelectedElement is SignalViewModel))
            {
                // Any other kind is rejected with a localized error, and TypeId stays as it was.
                // The change check below then normally finds no change.
                string messageLocalized = LocalizationService.BuildMessage("BlockComponent_Exceptions_PortTypeMismatch");
                ErrorProvider.Instance.AddError(new GeneralError(messageLocalized));
            }
            else
            {
                contextViewModel.TypeId = dialogModel.SelectedElement.EntityId;
                // Only a flow specification gives a non-atomic port. A Block, value type or Signal
                // sets IsAtomic to true.
                contextViewModel.IsAtomic = !(dialogModel.SelectedElement is FlowSpecificationViewModel);
                // Each accepted kind is cast to its own view model type to read its Name.
                if (dialogModel.SelectedElement is BlockViewModel)
                {
                    contextViewModel.SetTypeName((dialogModel.SelectedElement as BlockViewModel).Name);
                }
                else if (dialogModel.SelectedElement is BlockValueTypeViewModel)
                {
                    contextViewModel.SetTypeName((dialogModel.SelectedElement as BlockValueTypeViewModel).Name);
                } 
                else if (dialogModel.SelectedElement is SignalViewModel)
                {
                    contextViewModel.SetTypeName((dialogModel.SelectedElement as SignalViewModel).Name); 
                } 
                else if (dialogModel.SelectedElement is FlowSpecificationViewModel)
                {
                    contextViewModel.SetTypeName((dialogModel.SelectedElement as FlowSpecificationViewModel).Name); 
                }
            }
            // Compared ignoring version, so the same entity at a newer version does not count as a
            // change. A port that had no type before skips the cleanup.
            if (oldTypeId != null && !oldTypeId.EqualsIgnoreVersion(contextViewModel.TypeId))
            {
                // ToList takes a snapshot because relationships are removed from the collection
                // inside the loop.
                foreach (PortBlockOperationRshipViewModel rship in contextViewModel.ChildPortBlockOperationRships.ToList())
                {
                    // Only relationships with a BlockId different from the port's BlockId are
                    // dropped. A null on either side keeps the relationship.
                    if (rship.BlockId != null && contextViewModel.BlockId != null && !rship.BlockId.EqualsIgnoreVersion(contextViewModel.BlockId))
                    {
                        // Each dropped relationship leaves the view-model factory as well as the
                        // port's child collection.
                        ViewModelFactory.RemoveViewModelInstanceFromFactory(rship);
                        contextViewModel.RemoveItemFromChildPortBlockOperationRships(rship);
                    }
                }
            }

            // Every branch ends here with null, including the rejected-type branch.
            return null;
        }

        protected override void SetupDialog(PortDialogModel contextViewModel, SelectElementDialogModel dialogModel)
        {
            // These four valid types match the four kinds ProcessSelection accepts.
            dialogModel.AddValidViewModelType(typeof(BlockViewModel));
            dialogModel.AddValidViewModelType(typeof(BlockValueTypeViewModel));
            dialogModel.AddValidViewModelType(typeof(FlowSpecificationViewModel));
            dialogModel.AddValidViewModelType(typeof(SignalViewModel));

			if (contextViewModel.TypeId != null)
			{
				// Opens the browser expanded to the port's current type.
				CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.TypeId);
			}
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(PortDialogModel contextViewModel)
        {
            if (contextViewModel.TypeId != null)
            {          
                // With a current type, the browser query receives a QueryBrowserInfoModel whose
                // PreLoadedEntityId is that type. InitNew is called on it before it is returned.
                List<ViewModel> list = new List<ViewModel>() { new QueryBrowserInfoModel() { PreLoadedEntityId = contextViewModel.TypeId}};
				list.FirstOrDefault().InitNew();
				return list;
            }
            // Without a type, the base class supplies the input models.
            return base.GetInputViewModels(contextViewModel);
        }

        public override void Execute(PortDialogModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }
    }
}
