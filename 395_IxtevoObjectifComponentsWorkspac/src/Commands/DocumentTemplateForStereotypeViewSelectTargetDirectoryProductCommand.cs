/*
 * Lets the user pick a target directory product for a document template: the command opens a
 * select-element browser dialog and writes the chosen element's id and name onto the
 * DocumentTemplateForStereotypeViewModel. It overrides hooks of its dialog-selection base class.
 * The service and operation ids say which browser query to run. GetInputViewModel supplies the
 * query input, and GetFilters limits what the tree shows. SetupDialog marks which element type may
 * be selected and expands the tree to a preloaded entity. ProcessSelection applies the result, or
 * clears the target when nothing is selected.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
	[CommandPosition(1700)]
	[CommandRequiredAccessRight]
	public class DocumentTemplateForStereotypeViewSelectTargetDirectoryProductCommand
		: SelectFromDialogAndProcessCmd<DocumentTemplateForStereotypeViewModel, SelectElementDialogModel>
	{
		/// <summary>
		/// The browser service and operation the base class queries to build the dialog model.
		/// </summary>
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		protected override string OperationId => "QueryBrowser";

		protected override void SetupDialog(DocumentTemplateForStereotypeViewModel contextViewModel,
			SelectElementDialogModel dialogModel)
		{
			// Packages also pass the filters so the tree can be navigated. Only directory product
			// view models are registered as a valid selection.
			dialogModel.AddValidViewModelTypeByFullName("Ixtevo.Objectif.Components.ProductComponent.ProductViewModels.DirectoryProductViewModel");
			// When the dialog opens with a preloaded entity, the browser is expanded down to it so
			// the user starts at that element.
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
			}
		}

		protected override ViewModel GetInputViewModel(DocumentTemplateForStereotypeViewModel contextViewModel)
		{
			var queryBrowserInfoModel = new QueryBrowserInfoModel();
			// Initialised with no parent data. LoadPreloadedEntityChildren makes the query also
			// load the children of the preloaded entity, which the expansion in SetupDialog relies
			// on.
			queryBrowserInfoModel.InitNew(null);
			queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
			return queryBrowserInfoModel;
		}

		protected override IEnumerable<Filter> GetFilters(DocumentTemplateForStereotypeViewModel contextViewModel)
		{
			// Limits the Packages collection of each package to packages whose hierarchy contains
			// some element with the DirectoryProduct stereotype, which prunes branches that lead
			// to no directory product.
			var directoryCollectionFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				CollectionName = "Packages",
				Condition = new PredicateCondition
				{
					PredicateType = "AnyElementInHierarchyHasStereotype",
					Param = "DirectoryProduct"
				}
			};

			// Applies to every collection of any element and keeps only packages or directory
			// products. The second sub-condition is joined to the first with OR.
			var selectableDirectoryCondition = new CombinedCondition();
			selectableDirectoryCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
			});
			selectableDirectoryCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DirectoryProduct",
				CombinationOperatorToPreviousCondition = Operator.OR
			});

			var selectableDirectoryFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = selectableDirectoryCondition
			};

			// Both filters act together: one decides which element types appear at all, the other
			// which packages are worth descending into.
			return new[] { selectableDirectoryFilter, directoryCollectionFilter };
		}

		public override IEnumerable<ViewModel> ProcessSelection(DocumentTemplateForStereotypeViewModel contextViewModel,
			SelectElementDialogModel dialogModel)
		{
			// Three outcomes. A non-null but invalid selection (for example a plain package)
			// leaves the current target unchanged. A valid selection stores its id and name. A
			// null selection clears both.
			if (dialogModel.SelectedElement != null)
			{
				if (!dialogModel.SelectionIsValid)
				{
					return null;
				}

				contextViewModel.TargetDirectoryProductId = dialogModel.SelectedElement.EntityId;
				contextViewModel.TargetDirectoryProductName = dialogModel.SelectedElement.TryGetName();
			}
			else
			{
				contextViewModel.TargetDirectoryProductId = null;
				contextViewModel.TargetDirectoryProductName = null;
			}

			// Every path returns null.
			return null;
		}

		public override void Execute(DocumentTemplateForStereotypeViewModel contextViewModel, object contextView)
		{
			base.Execute(contextViewModel, contextView);
		}
	}
}
