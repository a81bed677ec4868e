/*
 * Lets the user pick the context element of a dashboard item view dialog. Execute asks the browser
 * service for a selection dialog model through QueryDialogModel, which builds the filters and
 * input models, chooses the projects variant when the context is in an organization or portfolio,
 * and expands the browser tree. ProceedSelection then shows the dialog modally, and on
 * confirmation ProcessSelection writes the chosen entity id and name into the context view model.
 * Once shown, the dialog model is always removed from the view model factory, and it is also
 * removed if setup throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewData.RiaConversation;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Services;

namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Commands
{
	/// <summary>
	/// Needs no access right to run; only the plain selection dialog is later given a read
	/// requirement.
	/// </summary>
	[CommandPosition(1300)]
	[CommandRequiredAccessRight(AccessKind.None)]
	public class DashBoardItemViewDialogViewSelectContextElementCommand : ViewModelCommand<DashBoardItemViewDialogModel>
	{
		/// <summary>
		/// Service id and the two operation ids passed to ViewModelService.ExecuteOperation;
		/// QueryDialogModel picks one of the operation ids per call.
		/// </summary>
		private const string BrowserServiceId = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		private const string OperationIdForSelectElementOrActivity = "QueryBrowserForSelectElementOrActivity";
		private const string OperationIdForSelectElementOrActivityFromProjects = "QueryBrowserForSelectElementOrActivityFromProjects";

		/// <summary>
		/// The two type checks are independent; a returned model of neither type leads to no dialog
		/// being shown.
		/// </summary>
		public override void Execute(DashBoardItemViewDialogModel contextViewModel, object contextView)
		{		
				var dialogModel = QueryDialogModel(contextViewModel);

				if (dialogModel is SelectElementOrActivityDialogModel)
				{
					ProceedSelection(dialogModel as SelectElementOrActivityDialogModel, contextViewModel, contextView);
				}
				if (dialogModel is SelectElementOrActivityFromProjectsDialogModel)
				{
					ProceedSelection(dialogModel as SelectElementOrActivityFromProjectsDialogModel, contextViewModel, contextView);
				}
		}

		private void ProceedSelection(SelectElementOrActivityDialogModel dialogViewModel, DashBoardItemViewDialogModel contextViewModel, object contextView)
		{
			// Only this overload sets a read requirement on the dialog; the projects overload
			// below shows its dialog without setting one.
			dialogViewModel.RequiredAccessKind = AccessKind.Read;
			try
			{
				// A true result means the dialog was confirmed; the finally block disposes the
				// dialog model on confirm, cancel or exception alike.
				if (ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView))
				{
					ProcessSelection(contextViewModel, dialogViewModel);
					return;
				}

				OnCancelDialog(contextViewModel, dialogViewModel);
			}
			finally
			{
				OnDisposeDialog(dialogViewModel);
			}
		}

		private void ProceedSelection(SelectElementOrActivityFromProjectsDialogModel dialogViewModel, DashBoardItemViewDialogModel contextViewModel, object contextView)
		{
			try
			{
				if (ViewModelService.ViewService.ShowDialog(dialogViewModel, contextView))
				{
					ProcessSelection(contextViewModel, dialogViewModel);
					return;
				}

				OnCancelDialog(contextViewModel, dialogViewModel);
			}
			finally
			{
				OnDisposeDialog(dialogViewModel);
			}
		}


		/// <summary>
		/// A null selection clears the context element (null id, empty name). Otherwise the entity
		/// type is checked, and an id equal to the current one is left alone. Any other id is
		/// stored with its name. The result is always an empty sequence.
		/// </summary>
		public IEnumerable<ViewModel> ProcessSelection(DashBoardItemViewDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
		{
			if (dialogModel.SelectedElement != null)
			{
				var selectedElement = dialogModel.SelectedElement;

				DashboardTypeService.CheckEntityTypeIdForViewItem(selectedElement.EntityId);

				// Versions are ignored, so selecting the same entity in another version counts as
				// no change and returns early.
				if (contextViewModel.ContextElementId != null && contextViewModel.ContextElementId.EqualsIgnoreVersion(selectedElement.EntityId))	// check for current selected context element
				{
					// no changes needed
					return Enumerable.Empty<ViewModel>();
				}
				contextViewModel.SetContextElement(selectedElement.EntityId, GetSelectedElementName(selectedElement));
			}
			else
			{
				contextViewModel.SetContextElement(null, string.Empty);
			}

			return Enumerable.Empty<ViewModel>();
		}


		/// <summary>
		/// Same steps as the overload above, for the dialog opened when the context is in an
		/// organization or portfolio.
		/// </summary>
		public IEnumerable<ViewModel> ProcessSelection(DashBoardItemViewDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
		{
			if (dialogModel.SelectedElement != null)
			{
				var selectedElement = dialogModel.SelectedElement;

				DashboardTypeService.CheckEntityTypeIdForViewItem(selectedElement.EntityId);

				if (contextViewModel.ContextElementId != null && contextViewModel.ContextElementId.EqualsIgnoreVersion(selectedElement.EntityId))	// check for current selected context element
				{
					// no changes needed
					return Enumerable.Empty<ViewModel>();
				}
				contextViewModel.SetContextElement(selectedElement.EntityId, GetSelectedElementName(selectedElement));
			}
			else
			{
				contextViewModel.SetContextElement(null, string.Empty);
			}

			return Enumerable.Empty<ViewModel>();
		}

		/// <summary>
		/// Unlike the other two overloads, this one checks the type against DashBoardItemTypeName
		/// and stores the selection even when it equals the current context element.
		/// </summary>
		public IEnumerable<ViewModel> ProcessSelection(DashBoardItemViewDialogModel contextViewModel, SelectElementDialogModel dialogModel)
		{
			if (dialogModel.SelectedElement != null)
			{
				var selectedElement = dialogModel.SelectedElement;
				DashboardTypeService.CheckEntityTypeId(selectedElement.EntityId, contextViewModel.DashBoardItemTypeName);
				contextViewModel.SetContextElement(selectedElement.EntityId, GetSelectedElementName(selectedElement));
			}
			else
			{
				contextViewModel.SetContextElement(null, string.Empty);
			}

			return Enumerable.Empty<ViewModel>();
		}

		/// <summary>
		/// Example: with IsInPortfolio true, the projects operation is executed. The inputs are a
		/// browser info model plus the context view model, and the requested return types are
		/// empty.
		/// </summary>
		public ViewModel QueryDialogModel(DashBoardItemViewDialogModel contextViewModel)
		{
			var inputViewModels = GetInputViewModels(contextViewModel);
			var filters = GetFilters(contextViewModel);
			var returnTypes = Enumerable.Empty<ViewModel>();
			var operationToExecute = "";
			if (contextViewModel.IsInOrganization || contextViewModel.IsInPortfolio)
			{
				operationToExecute = OperationIdForSelectElementOrActivityFromProjects;
			}
			else
			{
				operationToExecute = OperationIdForSelectElementOrActivity;
			}
			var dialogModel = ViewModelService.ExecuteOperation(BrowserServiceId, operationToExecute,
				contextViewModel,
				inputViewModels,
				filters,
				returnTypes);

			// If setup throws, the caller never receives the model, so it is disposed here before
			// the exception is rethrown.
			try
			{
				if (dialogModel is SelectElementOrActivityDialogModel)
					SetupDialog(contextViewModel, dialogModel as SelectElementOrActivityDialogModel);
				if (dialogModel is SelectElementOrActivityFromProjectsDialogModel)
					SetupDialog(contextViewModel, dialogModel as SelectElementOrActivityFromProjectsDialogModel);
				return dialogModel;
			}
			catch
			{
				OnDisposeDialog(dialogModel);
				throw;
			}
		}

		/// <summary>
		/// method called when selection dialog has been cancelled.
		/// </summary>
		public void OnCancelDialog(ViewModel contextViewModel, ViewModel dialogModel)
		{
		}

		/// <summary>
		/// Walks the ParentViewModel chain upward, starting at the context's parent, to the first
		/// project view model of the projects dialog. Returns an empty string when no such parent
		/// exists or its name is null.
		/// </summary>
		private string GetProjectName(ViewModel contextViewModel)
		{
			SelectElementOrActivityFromProjectsProjectViewModel parentProject = null;
			for (ViewModel parent = contextViewModel.ParentViewModel; parent != null; parent = parent.ParentViewModel)
			{
				parentProject = parent as SelectElementOrActivityFromProjectsProjectViewModel;
				if (parentProject != null)
					break;
			}

			if (parentProject == null)
				return string.Empty;

			return parentProject.Name ?? string.Empty;
		}

		private string GetSelectedElementName(ViewModel selectedElement)
		{
			// Falls back to the view model Id when no name can be read.
			return selectedElement.TryGetName() ?? selectedElement.Id;
		}

		public  void OnDisposeDialog(ViewModel dialogModel)
		{
			// Shared cleanup called from both ProceedSelection finally blocks and from the failure
			// path of QueryDialogModel.
			ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
		}

		/// <summary>
		/// The first match wins: a preloaded entity is expanded by itself; otherwise the active
		/// project, else the active organization, is expanded with its children. With none of
		/// these, the browser is left unexpanded.
		/// </summary>
		private void SetupDialog(DashBoardItemViewDialogModel contextViewModel, SelectElementOrActivityFromProjectsDialogModel dialogModel)
		{
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
			}
			else if (WorkspaceService.GetActiveProject() != null)
			{
				BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, WorkspaceService.GetActiveProject().EntityId);
			}
			else if (WorkspaceService.GetActiveOrganization() != null)
			{
				BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, WorkspaceService.GetActiveOrganization().EntityId);
			}
		}

		/// <summary>
		/// The plain variant only expands a preloaded entity; there is no fallback to the active
		/// project or organization.
		/// </summary>
		private void SetupDialog(DashBoardItemViewDialogModel contextViewModel, SelectElementOrActivityDialogModel dialogModel)
		{
			if (dialogModel.PreloadedEntityId != null)
			{
				BrowserService.ExpandSelectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
			}
		}

		/// <summary>
		/// An iterator, so the browser info model is created and initialised only when the sequence
		/// is enumerated, and again on each enumeration. Preloading the current context element
		/// lets the browser open at it.
		/// </summary>
		private IEnumerable<ViewModel> GetInputViewModels(DashBoardItemViewDialogModel contextViewModel)
		{
			var browserInfo = new QueryBrowserInfoModel()
			{
				PreLoadedEntityId = contextViewModel.ContextElementId,
				LoadPreloadedEntityChildren = true
			};
			browserInfo.InitNew(null);
			yield return browserInfo;
			yield return contextViewModel;
		}

		private IEnumerable<Filter> GetFilters(DashBoardItemViewDialogModel contextViewModel)
		{
			var filters = GetFiltersForView(contextViewModel);
			// Turns a null result into an exception so the browser operation is never called
			// without filters.
			if (filters == null)
			{
				throw new Exception("Could not resolve filter");
			}
			return filters;
		}

		/// <summary>
		/// The base include requires the QueryInstance and HierarchicalQuery stereotype predicates.
		/// Outside an organization it adds an AND group for CustomizedViewType, which in a
		/// portfolio is ORed with membership in the active context. Activities are excluded,
		/// template filters are added, and a portfolio context adds project and package filters.
		/// Only when there is an owning pattern are the pattern predicate and a pattern-hierarchy
		/// filter added.
		/// </summary>
		private IEnumerable<Filter> GetFiltersForView(DashBoardItemViewDialogModel contextViewModel)
		{
			var include = new CombinedCondition();
			include.AddSubCondition(new PredicateCondition
			{
				PredicateType = "AnyElementInHierarchyHasStereotype",
				Param = "QueryInstance"
			});
			// Each sub-condition's operator combines it with the one before it; the first
			// sub-condition carries none.
			include.AddSubCondition(new PredicateCondition
			{
				PredicateType = "AnyElementInHierarchyHasStereotype",
				Param = "HierarchicalQuery",
				CombinationOperatorToPreviousCondition = Operator.AND
			});

			if (!contextViewModel.IsInOrganization)
			{
				var orgInclude = new CombinedCondition
				{
					CombinationOperatorToPreviousCondition = Operator.AND
				};
				orgInclude.AddSubCondition(new PredicateCondition
				{
					PredicateType = "AnyElementInHierarchyHasStereotype",
					Param = "CustomizedViewType"
				});
				if (contextViewModel.IsInPortfolio)
				{
					orgInclude.AddSubCondition(new PredicateCondition
					{
						PredicateType = "ElementIsInProject",
						Param = WorkspaceService.GetActiveContextId().ToString(),
						CombinationOperatorToPreviousCondition = Operator.OR,
					});
				}
				include.AddSubCondition(orgInclude);
			}

			var elementsFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = include
			};

			var filters = new List<Filter>{elementsFilter, NoActivityFilter};
			// The list is handed to the shared service so it can add template filters; the
			// portfolio filters are appended after those.
			DashBoardCommandContextElementService.AddTemplateFilters(filters, true, true);
			if (contextViewModel.IsInPortfolio)
			{
				filters.Add(ProjectIsInCurrentPortfolioFilter);
				filters.Add(NoOrgPackagesFilter);
			}

			// Without an owning pattern, the four pattern-related steps below are skipped
			// entirely.
			if (contextViewModel.OwningPatternId == null)
			{
				return filters;
			}

			// Added to include, the same condition object elementsFilter was built with, not to a
			// new filter.
			include.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
				CombinationOperatorToPreviousCondition = Operator.AND
			});

			// Limits matches to the owning pattern's hierarchy: in the parent hierarchy of its
			// hierarchical id and the child hierarchy of its id. The stereotype groups below then
			// apply only to elements that are patterns, since each is ORed with "not a Pattern".
			var patternCondition = new CombinedCondition
			{
				CombinationOperatorToPreviousCondition = Operator.OR
			};
			patternCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsInParentHierarchyOf",
				Param = contextViewModel.OwningPatternHierarchicalId
			});
			patternCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsInChildHierarchyOf",
				Param = contextViewModel.OwningPatternId.Id,
				CombinationOperatorToPreviousCondition = Operator.AND
			});

			var queryInstanceCondition = new CombinedCondition
			{
				CombinationOperatorToPreviousCondition = Operator.AND
			};
			queryInstanceCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "AnyElementInHierarchyHasStereotype",
				Param = "QueryInstance"
			});
			queryInstanceCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
				Negate = true,
				CombinationOperatorToPreviousCondition = Operator.OR
			});
			patternCondition.AddSubCondition(queryInstanceCondition);

			var hierarchicalQueryCondition = new CombinedCondition
			{
				CombinationOperatorToPreviousCondition = Operator.AND
			};
			hierarchicalQueryCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "AnyElementInHierarchyHasStereotype",
				Param = "HierarchicalQuery",
			});
			hierarchicalQueryCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "IsOfType",
				Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
				Negate = true,
				CombinationOperatorToPreviousCondition = Operator.OR
			});
			patternCondition.AddSubCondition(hierarchicalQueryCondition);

			if (!contextViewModel.IsInOrganization)
			{
				// This mirrors the organization-dependent group in include, so pattern elements
				// face the same CustomizedViewType rule outside an organization.
				var customizedViewCondition = new CombinedCondition
				{
					CombinationOperatorToPreviousCondition = Operator.AND
				};
				customizedViewCondition.AddSubCondition(new PredicateCondition
				{
					PredicateType = "AnyElementInHierarchyHasStereotype",
					Param = "CustomizedViewType",
				});
				customizedViewCondition.AddSubCondition(new PredicateCondition
				{
					PredicateType = "IsOfType",
					Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern",
					Negate = true,
					CombinationOperatorToPreviousCondition = Operator.OR
				});
				if (contextViewModel.IsInPortfolio)
				{
					customizedViewCondition.AddSubCondition(new PredicateCondition
					{
						PredicateType = "ElementIsInProject",
						Param = WorkspaceService.GetActiveContextId().ToString(),
						CombinationOperatorToPreviousCondition = Operator.OR
					});
				}
				patternCondition.AddSubCondition(customizedViewCondition);
			}

			var patternInclude = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*",
				Condition = patternCondition
			};

			filters.Add(patternInclude);

			return filters;
		}

		/// <summary>
		/// Each get builds a new filter that excludes elements of type Activity.
		/// </summary>
		private Filter NoActivityFilter
		{
			get
			{
				return new Filter
				{
					ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
					CollectionName = "*",
					Condition = new PredicateCondition
					{
						PredicateType = "IsOfType",
						Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity",
						Negate = true
					}
				};
			}
		}

		/// <summary>
		/// Reads the active context id on every get, so it reflects the workspace at the time the
		/// filters are built.
		/// </summary>
		private Filter ProjectIsInCurrentPortfolioFilter
		{
			get
			{
				return new Filter
				{
					ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project",
					CollectionName = "*",
					Condition = new PredicateCondition
					{
						PredicateType = "ProjectIsInPortfolio",
						Param = WorkspaceService.GetActiveContextId().ToString()
					}
				};
			}
		}
		/// <summary>
		/// Applies an ElementIsInProject predicate with no parameter to packages.
		/// </summary>
		private Filter NoOrgPackagesFilter
		{
			get
			{
				return new Filter
				{
					ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage",
					CollectionName = "*",
					Condition = new PredicateCondition { PredicateType = "ElementIsInProject" }
				};
			}
		}
	}
}
