/*
 * Lets a user with write access pick the type of a flow property from a browser dialog. The
 * command first supplies the BrowserService query filters and the current type as the preloaded
 * entity. It then registers the selectable view model types and, once the dialog closes, writes
 * the chosen element's id and name back onto the flow property dialog. An invalid selection is
 * reported through ErrorProvider and leaves the current type untouched.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	[CommandPosition(700)]
	[CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
	public class FlowPropertyDialogSelectTypeCommand :
		SelectFromDialogAndProcessCmd<FlowPropertyDialogModel, SelectElementDialogModel>
	{
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		protected override string OperationId => "QueryBrowser";

		protected override IEnumerable<Filter> GetFilters(FlowPropertyDialogModel contextViewModel)
		{
			// Six IsOfType predicates joined by OR. The first one carries no operator because it
			// starts the chain, and each later one ORs onto the result so far.
			var elementsCondition = new CombinedCondition();
			elementsCondition.AddSubCondition(
				new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
				});
			elementsCondition.AddSubCondition(
				new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType",
					CombinationOperatorToPreviousCondition = Operator.OR
				});
			elementsCondition.AddSubCondition(
				new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block",
					CombinationOperatorToPreviousCondition = Operator.OR
				});
			elementsCondition.AddSubCondition(
				new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Signal",
					CombinationOperatorToPreviousCondition = Operator.OR
				});
			elementsCondition.AddSubCondition(
				new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
					CombinationOperatorToPreviousCondition = Operator.OR
				});
			elementsCondition.AddSubCondition(
				new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
					CombinationOperatorToPreviousCondition = Operator.OR
				});

			// Searches every collection ("*") of IElement contexts for packages, value types,
			// blocks, signals, directory products and file products.
			var elementsFilter = new Filter
			                     {
				                     ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				                     CollectionName = "*",
				                     Condition = elementsCondition,
			                     };
			// Restricts the Packages collection to packages that have an element with one of the
			// listed stereotypes somewhere in their hierarchy.
			var packagesFilter = new Filter
			                     {
				                     ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				                     CollectionName = "Packages",
				                     Condition =
					                     new PredicateCondition
					                     {
						                     PredicateType = "AnyElementInHierarchyHasStereotypeIn",
						                     Param = "BlockValueType,Block,Signal,Fileproduct"
					                     },
			                     };
			return new[] {elementsFilter, packagesFilter};
		}

		protected override void SetupDialog(FlowPropertyDialogModel contextViewModel,
		                                    SelectElementDialogModel dialogModel)
		{
			// Only these four view model types are registered as valid. Packages and directory
			// products can appear in the browser but are not among them.
			dialogModel.AddValidViewModelType(typeof(BlockViewModel));
			dialogModel.AddValidViewModelType(typeof(BlockValueTypeViewModel));
			dialogModel.AddValidViewModelType(typeof(SignalViewModel));
			dialogModel.AddValidViewModelType(typeof(FileProductViewModel));

			// Expand the parent node and preselect our type 
			if (dialogModel.PreloadedEntityId != null)
				BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(FlowPropertyDialogModel contextViewModel)
		{
			// With a type already set, the dialog receives a QueryBrowserInfoModel preloaded with
			// that id. Otherwise the base input is used.
			if (contextViewModel.TypeId != null)
			{
				var result = new List<ViewModel>
				             {
					             new QueryBrowserInfoModel {PreLoadedEntityId = contextViewModel.TypeId},
				             };
				// The list always holds exactly one model, so this initialises it.
				result.FirstOrDefault()
				      ?.InitNew();
				return result;
			}

			return base.GetInputViewModels(contextViewModel);
		}

		public override IEnumerable<ViewModel> ProcessSelection(FlowPropertyDialogModel contextViewModel,
		                                                        SelectElementDialogModel dialogModel)
		{
			var selectedElement = dialogModel.SelectedElement;
			// Clearing the selection resets both the id and the displayed name to null.
			if (selectedElement == null)
			{
				contextViewModel.TypeId = null;
				contextViewModel.SetTypeName(null);
			}
			else
			{
				// Check selection is valid
				if (!dialogModel.SelectionIsValid)
				{
					// Not valid leave, show error
					var message =
						LocalizationService.BuildMessage("BlockComponent_Exceptions_FlowPropertyTypeMismatch");
					// The error is queued and the method returns without changing TypeId or the
					// name.
					ErrorProvider.Instance.AddError(new GeneralError(message, ""));
					return null;
				}

				// The id is set for any valid selection. The name is updated only for the four
				// handled view model types, so for any other type the previous name stays.
				contextViewModel.TypeId = selectedElement.EntityId;
				if (selectedElement is BlockViewModel)
					contextViewModel.SetTypeName(((BlockViewModel) selectedElement).Name);
				else if (selectedElement is BlockValueTypeViewModel)
					contextViewModel.SetTypeName(((BlockValueTypeViewModel) selectedElement).Name);
				else if (selectedElement is SignalViewModel)
					contextViewModel.SetTypeName(((SignalViewModel) selectedElement).Name);
				else if (selectedElement is FileProductViewModel)
					contextViewModel.SetTypeName(((FileProductViewModel) selectedElement).Name);
			}

			// Every path returns null, so no view models are handed on for further processing.
			return null;
		}
	}
}
