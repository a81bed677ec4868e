/*
 * Lets the user pick a file in a browser dialog and store it as the block operation dialog's
 * request. GetInputViewModels seeds the dialog with any current RequestId. SetupDialog registers
 * FileProductViewModel as the valid type and expands the browser to a preloaded entity. GetFilters
 * narrows the browsed elements, and ProcessSelection writes the chosen id and name back to the
 * dialog model.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	/// <summary>
	/// Command to select a request.
	/// </summary>
	[CommandPosition(700)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class BlockOperationDialogSelectRequestCommand : SelectFromDialogAndProcessCmd<BlockOperationDialogModel, SelectElementDialogModel>
	{
		#region Implement SelectFromDialogAndProcessCmd

		/// <summary>
		/// The model service id.
		/// </summary>
		protected override string ModelServiceId
		{
			// Paired with OperationId to name the query behind the browser dialog; both are plain
			// strings.
			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		/// <summary>
		/// The operation id.
		/// </summary>
		protected override string OperationId
		{
			get { return "QueryBrowser"; }
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(BlockOperationDialogModel contextViewModel)
		{
			// With a request already chosen, the dialog gets one QueryBrowserInfoModel carrying
			// that id, initialised with InitNew(null) before it is returned; otherwise the base
			// inputs are used.
			if (contextViewModel.RequestId != null)
			{
				var input = new List<ViewModel> { new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.RequestId } };
				input.First().InitNew(null);
				return input;
			}

			return base.GetInputViewModels(contextViewModel);
		}

		/// <summary>
		/// Processes the selection.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="dialogModel">The dialog model.</param>
		public override IEnumerable<ViewModel> ProcessSelection(BlockOperationDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			var selectedElement = dialogModel.SelectedElement;

			if (selectedElement != null)
			{
				// A selection the dialog marks invalid is reported as a localized error and leaves
				// RequestId and RequestName unchanged.
				if (!dialogModel.SelectionIsValid)
				{
					ErrorProvider.Instance.AddError(new GeneralError(LocalizationService.BuildMessage("BlockComponent_Exceptions_FileTypeMismatch"), string.Empty));
					return null;
				}

				contextViewModel.RequestId = selectedElement.EntityId;

				// The name is copied only for a FileProductViewModel; for any other element,
				// RequestName keeps its earlier value while RequestId changes.
				if (selectedElement is FileProductViewModel fileElementVm)
				{
					contextViewModel.RequestName = fileElementVm.Name;
				}
			}
			else
			{
				// A null selection clears the id and the name together.
				contextViewModel.RequestId = null;
				contextViewModel.RequestName = null;
			}

			// Every path returns null, so no view models are handed back.
			return null;
		}

		/// <summary>
		/// Sets up the dialog.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		/// <param name="dialogModel">The dialog model.</param>
		protected override void SetupDialog(BlockOperationDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			// FileProductViewModel is the only type registered as valid here; ProcessSelection
			// rejects what the dialog then marks invalid.
			dialogModel.AddValidViewModelType(typeof(FileProductViewModel));

			// Expands the browser to the preloaded entity, such as the RequestId passed in by
			// GetInputViewModels.
			if (dialogModel.PreloadedEntityId != null)
				BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
		}

		/// <summary>
		/// Gets the filters.
		/// </summary>
		/// <param name="contextViewModel">The context view model.</param>
		protected override IEnumerable<Filter> GetFilters(BlockOperationDialogModel contextViewModel)
		{
			// 1. First filter - allow to see packeges/directories/etc
			var packageFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				CollectionName = "Packages",
				Condition = new PredicateCondition
				{
					PredicateType = "AnyElementInHierarchyHasStereotypeIn",
					Param = "Fileproduct"
				}
			};

			// 2. Second filter - allow only Directories and Files in the selected Directory.
			var combinedCondition = new CombinedCondition();
			// The first sub-condition has no combination operator, and each later one joins the
			// one before it. This reads IPackage OR DirectoryProduct OR FileProduct OR Pattern,
			// followed by AND the owner's pattern-hierarchy test.
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
			});
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
				CombinationOperatorToPreviousCondition = Operator.OR
			});
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.FileProduct",
				CombinationOperatorToPreviousCondition = Operator.OR
			});
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
				CombinationOperatorToPreviousCondition = Operator.OR
			});
			// Reads OwnerEntityId.Id, so OwnerEntityId must be non-null when the filters are
			// built, or a NullReferenceException is thrown.
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsElementInPatternHierarchy",
				Param = contextViewModel.OwnerEntityId.Id,
				CombinationOperatorToPreviousCondition = Operator.AND,
				Negate = false
			});

			// Applies the combined condition under IElement with collection name "*", whereas
			// packageFilter targets only the Packages collection.
			var secondFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = combinedCondition
			};

			// The element filter comes ahead of the package filter.
			return new[] { secondFilter, packageFilter };
		}

		/// <summary>
		/// Only calls the base, adding no behaviour of its own.
		/// </summary>
		public override void Execute(BlockOperationDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}

		#endregion Implement SelectFromDialogAndProcessCmd
	}
}
