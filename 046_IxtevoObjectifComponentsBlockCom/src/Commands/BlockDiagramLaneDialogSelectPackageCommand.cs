/*
 * Lets the user pick a package for a block diagram lane in an element-browser dialog and writes
 * the choice back into the lane dialog model. GetInputViewModels chooses the entity the browser
 * opens at, and GetFilters limits what it lists. SetupDialog accepts only system packages and
 * expands the tree to the preloaded entity. ProcessSelection copies or clears the package fields
 * once the dialog closes. The base selection command drives this sequence using the service and
 * operation ids given here.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
	#region Comands

	#region ViewModelCommands

	/// <summary>
	/// Select package in a <see cref="BlockDiagramLaneDialogModel"/>
	/// </summary>
	[CommandPosition(1000)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class BlockDiagramLaneDialogSelectPackageCommand : SelectFromDialogAndProcessCmd<BlockDiagramLaneDialogModel, SelectElementDialogModel>
	{
		#region SelectFromDialogCmd<BlockDiagramLaneDialogModel,SelectElementDialogModel> Members

		protected override string ModelServiceId
		{
 			get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
		}

		protected override string OperationId
		{
			get { return "QueryElementBrowserAndPreloadFirstInput"; }
		}

		protected override IEnumerable<ViewModel> GetInputViewModels(BlockDiagramLaneDialogModel contextViewModel)
		{
			// The current package is preferred as the start point. With none, the browser starts
			// at the entity owning the diagram, and with neither the base input is used.
			var entityId = contextViewModel.PackageId;
			if (entityId == null && contextViewModel.Diagram != null)
			{
				entityId = contextViewModel.Diagram.OwnerEntityId;
			}

			if (entityId != null)
			{
				IEnumerable<ViewModel> queryInfoModels = new List<ViewModel>
				{
					new QueryBrowserInfoModel
					{
						PreLoadedEntityId = entityId
					}
				};

				// The info model is initialized as new only after PreLoadedEntityId has been set.
				queryInfoModels.First().InitNew();

				return queryInfoModels;
			}

			return base.GetInputViewModels(contextViewModel);
		}

		public override IEnumerable<ViewModel> ProcessSelection(BlockDiagramLaneDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			var selectedElement = dialogModel.SelectedElement;
			// A null selection clears both PackageId and PackageName, so confirming without a
			// choice removes the lane's package.
			if (selectedElement != null)
			{
				// An invalid selection records an error and leaves the previous package unchanged.
				if (!dialogModel.SelectionIsValid)
				{
					ErrorProvider.Instance.AddError(new GeneralError(
						LocalizationService.BuildMessage("UseCaseComponent_Exceptions_ArchitecturePackageTypeMismatch"), string.Empty));
					return null;
				}
				contextViewModel.PackageId = selectedElement.EntityId;
				contextViewModel.PackageName = selectedElement.TryGetName();
			}
			else
			{
				contextViewModel.PackageId = null;
				contextViewModel.PackageName = null;
			}
			// Every branch returns null; the result is kept only in the lane dialog model.
			return null;
		}

		public override void Execute(BlockDiagramLaneDialogModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
		protected override void SetupDialog(BlockDiagramLaneDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			// SystemPackageViewModel is the only type added as a valid selection here.
			dialogModel.AddValidViewModelType(typeof(SystemPackageViewModel));
			if (dialogModel.PreloadedEntityId != null)
				BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
		}
		protected override IEnumerable<Filter> GetFilters(BlockDiagramLaneDialogModel contextViewModel)
		{
			// The root filter starts by admitting elements of any collection whose type is a
			// package.
			var rootCondition = new CombinedCondition();
			rootCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = typeof(IPackage).FullName,
			});
			var rootFilter = new Filter
			{
				ContextType = typeof(IElement).FullName,
				CollectionName = "*",
				Condition = rootCondition
			};
			// With a diagram set, patterns are added with OR, followed by an
			// IsElementInPatternHierarchy predicate joined with AND and keyed by the diagram's
			// entity id; without a diagram only packages pass.
			if (contextViewModel.Diagram != null)
			{
				(rootFilter.Condition as CombinedCondition).AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = typeof(Pattern).FullName,
					CombinationOperatorToPreviousCondition = Operator.OR
				});
				(rootFilter.Condition as CombinedCondition).AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsElementInPatternHierarchy",
					Param = contextViewModel.Diagram.EntityId.Id,
					CombinationOperatorToPreviousCondition = Operator.AND,
					Negate = false
				});
			}
			return new[] { rootFilter };
		}

		#endregion
	}
	#endregion

	#endregion Comands
}
