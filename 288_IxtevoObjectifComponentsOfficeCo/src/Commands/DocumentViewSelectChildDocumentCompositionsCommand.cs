/*
 * Adds child document compositions to a document, using the same dialog-then-insert flow as the
 * template composition command but with pattern-aware filtering. GetFilters uses IsInPattern to
 * check whether the context view model sits below a pattern that is under a project-owned package.
 * Outside a pattern the browser shows packages with a Document stereotype and documents. Inside
 * one, a single combined filter restricts the browser to the topmost package and the pattern's
 * hierarchy. Confirmed selections become compositions placed after the highest existing child
 * document or composition, and all are inserted in one call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewModels.Commands
{
	[CommandPosition(0x2bc)]
	[CommandRequiredAccessRight(AccessKind.Write)]
	public class DocumentViewSelectChildDocumentCompositionsCommand : ViewModelCommand<DocumentViewModel>
	{
		public override void Execute(DocumentViewModel contextViewModel, object contextView)
		{
			SelectElementsDialogModel selectElementsDialogModel = BuildSelectElementsDialog(contextViewModel);
			// A cancelled dialog inserts nothing.
			if (ViewModelService.ViewService.ShowDialog(selectElementsDialogModel, contextView, null))
			{
				Collection<ViewModelInsertRequest> collection = new Collection<ViewModelInsertRequest>();
				int num = 1;
				foreach (DocumentViewModel item in selectElementsDialogModel.SelectedElements.OfType<DocumentViewModel>())
				{
					DocumentCompositionViewModel documentCompositionViewModel = new DocumentCompositionViewModel();
					documentCompositionViewModel.InitNew(contextViewModel.EntityId, contextViewModel);
					documentCompositionViewModel.ClientElementId = contextViewModel.EntityId;
					documentCompositionViewModel.ServerElementId = item.EntityId;
					// The position is the larger of the highest child document position and the
					// highest composition position, with 0 for an empty list, plus num. Example:
					// child documents up to 4, compositions up to 2, and three documents selected
					// give positions 5, 6 and 7.
					long position = Math.Max((contextViewModel.ChildDocuments.Count > 0) ? contextViewModel.ChildDocuments.Max((DocumentViewModel c) => c.Position) : 0, (contextViewModel.ChildDocumentCompositions.Count > 0) ? contextViewModel.ChildDocumentCompositions.Max((DocumentCompositionViewModel c) => c.Position) : 0) + num;
					documentCompositionViewModel.Position = position;
					collection.Add(new ViewModelInsertRequest(contextViewModel, documentCompositionViewModel, typeof(DocumentCompositionViewModel), "ChildDocumentCompositions"));
					num++;
				}
				// Only DocumentViewModel items pass OfType, so a selection made up only of
				// packages sends no insert.
				if (collection.Count > 0)
				{
					ViewModelService.InsertViewModelsAndQueryResult(collection, refreshAllViewModels: true);
				}
			}
		}

		private SelectElementsDialogModel BuildSelectElementsDialog(ViewModel contextViewModel)
		{
			List<ViewModel> toRefresh = new List<ViewModel>();
			Filter[] filters = GetFilters(contextViewModel);
			SelectElementsDialogModel selectElementsDialogModel = (SelectElementsDialogModel)ViewModelService.ExecuteOperation("Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService", "QueryBrowserForSelectElements", contextViewModel, contextViewModel, filters, toRefresh, refreshContextSet: false);
			// Registers DocumentViewModel as a valid type on the dialog, which matches the items
			// Execute keeps from SelectedElements.
			selectElementsDialogModel.AddValidViewModelType(typeof(DocumentViewModel));
			return selectElementsDialogModel;
		}

		private static Filter[] GetFilters(ViewModel contextViewModel)
		{
			// The general two-filter set is used whenever IsInPattern returns false, whether there
			// is no pattern ancestor or no project-owned ancestor above it.
			if (!IsInPattern(contextViewModel, out var patternEntityId, out var topMostPackageEntityId))
			{
				Filter filter = new Filter
				{
					ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
					CollectionName = "Packages",
					Condition = new PredicateCondition
					{
						PredicateType = "AnyElementInHierarchyHasStereotype",
						Param = "Document"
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
						Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Document",
						CombinationOperatorToPreviousCondition = Operator.OR
					})
				};
				return new Filter[2] { filter2, filter };
			}
			// Inside a pattern, one filter replaces both general ones. It needs both ids, and
			// IsInPattern sets them only when it returns true.
			Filter filter3 = BuildFilterForPatternHierarchy(patternEntityId, topMostPackageEntityId);
			return new Filter[1] { filter3 };
		}

		/// <summary>
		/// Follows ParentViewModel links in two passes. The first pass stops at the nearest view
		/// model, itself included, whose entity type is Pattern. The second pass continues from
		/// that pattern, also included, up to the first view model owned by a Project, and takes
		/// its id as the topmost package. If no pattern is found, the first pass ends at null, the
		/// second is skipped and false is returned. Any out value not found stays null.
		/// </summary>
		internal static bool IsInPattern(ViewModel viewModel, out EntityId patternEntityId, out EntityId topMostPackageEntityId)
		{
			patternEntityId = null;
			topMostPackageEntityId = null;
			ViewModel parentViewModel = viewModel;
			while (parentViewModel != null)
			{
				if (parentViewModel.EntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern")
				{
					patternEntityId = parentViewModel.EntityId;
					break;
				}
				parentViewModel = parentViewModel.ParentViewModel;
			}
			while (parentViewModel != null)
			{
				if (parentViewModel.OwnerEntityId.EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project")
				{
					topMostPackageEntityId = parentViewModel.EntityId;
					return true;
				}
				parentViewModel = parentViewModel.ParentViewModel;
			}
			return false;
		}

		/// <summary>
		/// Each of the seven sub-conditions is joined to its predecessor by the operator it
		/// carries. They form three runs, each starting with an IsOfType test and narrowed with
		/// AND. The first run is packages with a Document stereotype in their hierarchy that lie
		/// under the topmost package. The second is documents under the pattern. The third is
		/// patterns that match IsElementInPatternHierarchy for that pattern. The three runs are
		/// joined by OR.
		/// </summary>
		private static Filter BuildFilterForPatternHierarchy(EntityId patternEntityId, EntityId topMostPackageEntityId)
		{
			return new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = new CombinedCondition().AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"
				}).AddSubCondition(new PredicateCondition
				{
					PredicateType = "AnyElementInHierarchyHasStereotype",
					Param = "Document",
					CombinationOperatorToPreviousCondition = Operator.AND
				})
					.AddSubCondition(new PredicateCondition
					{
						PredicateType = "IsInChildHierarchyOf",
						Param = topMostPackageEntityId.Id,
						CombinationOperatorToPreviousCondition = Operator.AND
					})
					.AddSubCondition(new PredicateCondition
					{
						PredicateType = "IsOfType",
						Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Document",
						CombinationOperatorToPreviousCondition = Operator.OR
					})
					.AddSubCondition(new PredicateCondition
					{
						PredicateType = "IsInChildHierarchyOf",
						Param = patternEntityId.Id,
						CombinationOperatorToPreviousCondition = Operator.AND
					})
					.AddSubCondition(new PredicateCondition
					{
						PredicateType = "IsOfType",
						Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
						CombinationOperatorToPreviousCondition = Operator.OR
					})
					.AddSubCondition(new PredicateCondition
					{
						PredicateType = "IsElementInPatternHierarchy",
						Param = patternEntityId.Id,
						CombinationOperatorToPreviousCondition = Operator.AND
					})
			};
		}
	}
}
