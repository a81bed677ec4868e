/*
 * Adds child template compositions to a document template through a multi-select browser dialog.
 * BuildSelectElementsDialog asks the browser service for a select-elements dialog limited to
 * packages and document templates, and registers DocumentTemplateViewModel as its valid type.
 * Execute shows the dialog. On confirmation it creates one composition per selected template, with
 * the context template as client and the selected one as server, and places them after the
 * existing children. All new compositions are sent in a single insert call that refreshes all view
 * models.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
	[CommandPosition(500)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class DocumentTemplateViewSelectChildTemplateCompositionsCommand : ViewModelCommand<DocumentTemplateViewModel>
	{
		public override void Execute(DocumentTemplateViewModel contextViewModel, object contextView)
		{
			SelectElementsDialogModel selectElementsDialogModel = BuildSelectElementsDialog(contextViewModel);
			// Nothing happens when the dialog is cancelled.
			if (ViewModelService.ViewService.ShowDialog(selectElementsDialogModel, contextView, null))
			{
				Collection<ViewModelInsertRequest> collection = new Collection<ViewModelInsertRequest>();
				// num is the 1-based offset of each new composition behind the current highest
				// position.
				int num = 1;
				foreach (DocumentTemplateViewModel item in selectElementsDialogModel.SelectedElements.OfType<DocumentTemplateViewModel>())
				{
					DocumentTemplateCompositionViewModel documentTemplateCompositionViewModel = new DocumentTemplateCompositionViewModel();
					documentTemplateCompositionViewModel.InitNew(contextViewModel.EntityId, contextViewModel);
					documentTemplateCompositionViewModel.ClientElementId = contextViewModel.EntityId;
					documentTemplateCompositionViewModel.ServerElementId = item.EntityId;
					// The maximum covers both existing compositions and child templates, so new
					// entries come after either kind, and an empty list counts as 0. Inserts are
					// sent only after the loop, so these maxima stay the same on every pass.
					// Example: compositions up to 3, child templates up to 5, and two templates
					// selected give positions 6 and 7.
					long num2 = ((contextViewModel.ChildTemplateCompositions.Count > 0) ? contextViewModel.ChildTemplateCompositions.Max((DocumentTemplateCompositionViewModel c) => c.Position) : 0);
					long num3 = ((contextViewModel.ChildTemplates.Count > 0) ? contextViewModel.ChildTemplates.Max((DocumentTemplateViewModel c) => c.Position) : 0);
					long position = System.Math.Max(num2, num3) + num;
					documentTemplateCompositionViewModel.Position = position;
					collection.Add(new ViewModelInsertRequest(contextViewModel, documentTemplateCompositionViewModel, typeof(DocumentTemplateCompositionViewModel), "ChildTemplateCompositions"));
					num++;
				}
				// Selected packages are dropped by OfType, so a selection can yield no templates;
				// in that case the service is not called.
				if (collection.Count > 0)
				{
					ViewModelService.InsertViewModelsAndQueryResult(collection, refreshAllViewModels: true);
				}
			}
		}

		private SelectElementsDialogModel BuildSelectElementsDialog(ViewModel contextViewModel)
		{
			List<ViewModel> toRefresh = new List<ViewModel>();
			Filter filter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
				CollectionName = "Packages",
				Condition = new PredicateCondition
				{
					PredicateType = "AnyElementInHierarchyHasStereotype",
					Param = "DocumentTemplate"
				}
			};
			Filter filter2 = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = new CombinedCondition().AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
				}).AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.DocumentTemplate",
					CombinationOperatorToPreviousCondition = Operator.OR
				})
			};
			// The element filter admits packages or document templates. The package filter also
			// limits the Packages collection to packages whose hierarchy holds a DocumentTemplate
			// stereotype.
			Filter[] filters = new Filter[2] { filter2, filter };
			SelectElementsDialogModel selectElementsDialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowserForSelectElements", contextViewModel, contextViewModel, filters, toRefresh, refreshContextSet: false);
			selectElementsDialogModel.AddValidViewModelType(typeof(DocumentTemplateViewModel));
			return selectElementsDialogModel;
		}
	}
}
