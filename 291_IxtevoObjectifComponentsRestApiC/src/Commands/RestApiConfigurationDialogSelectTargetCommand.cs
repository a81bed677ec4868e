/*
 * Lets the user pick the target package of a REST API configuration through an element browser
 * dialog. QueryDialog asks the browser service for a dialog filtered to packages and pre-loaded at
 * the current or previous target package. It expands the browser there and, when a project name
 * can be determined, selects the matching child package. Execute shows the dialog and writes the
 * chosen package's id and name back to the configuration model.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.RestApiComponent.RestApiViewModels.Commands
{
	[CommandPosition(1200)]
	[CommandRequiredAccessRight(AccessKind.Read)]
	public class RestApiConfigurationDialogSelectTargetCommand : ViewModelCommand<RestApiConfigurationDialogModel>
	{
		private const string BrowserServiceId = @"Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
		private const string QueryBrowserOperationId = @"QueryBrowserForSelectElementOrActivity";

		public override void Execute(RestApiConfigurationDialogModel contextViewModel, object contextView)
		{
			var browserModel = QueryDialog(contextViewModel);
			browserModel.IsResetDisabled = true;
			var result = ViewModelService.ViewService.ShowDialog(browserModel, contextView);

			// The target is changed only when the dialog returns true and the selection is a
			// SystemPackageViewModel. Any other selection leaves TargetPackageId and
			// TargetPackageName unchanged.
			if (result)
			{
				var packageViewModel = browserModel.SelectedElement as SystemPackageViewModel;
				if (packageViewModel != null)
				{
					contextViewModel.TargetPackageId = packageViewModel.EntityId;
					contextViewModel.TargetPackageName = packageViewModel.Name;
				}
			}
		}

		public SelectElementOrActivityDialogModel QueryDialog(RestApiConfigurationDialogModel contextViewModel)
		{
			// Falls back to the previous Jira configuration's target package when no target is set
			// yet.
			var targetPackageId = contextViewModel.TargetPackageId ?? contextViewModel.OldJiraConfigurationTargetPackageId;
			var queryBrowser = new QueryBrowserInfoModel { PreLoadedEntityId = targetPackageId};
			queryBrowser.InitNew(null);

			var model = (SelectElementOrActivityDialogModel)ViewModelService.ExecuteOperation(BrowserServiceId, QueryBrowserOperationId, contextViewModel, queryBrowser, new[] { GetTypeFilter() }, null);
			// The expansion runs only if the pre-loaded package is found among the browser's child
			// view models.
			if (model.TryGetChildViewModel(targetPackageId, out var preloadedPackage))
			{
				BrowserService.ExpandSelectElementBrowser(model, preloadedPackage, true);
			}

			if (GetIsExpandJiraConfigPackage(contextViewModel))
			{
				SelectOldJiraConfigPackage(contextViewModel, preloadedPackage);
			}

			return model;
		}

		/// <summary>
		/// Within the pre-loaded package, finds the child whose name is the project name and whose
		/// parent has the old target package's Id, then moves the selection to it.
		/// </summary>
		private static void SelectOldJiraConfigPackage(RestApiConfigurationDialogModel contextViewModel, ViewModel preloadedPackage)
		{
			if (preloadedPackage == null)
			{
				return;
			}
			
			// Lazy children are loaded first; otherwise the search below would not see them.
			if (!preloadedPackage.AreLazyChildrenLoaded)
			{
				ViewModelService.LoadChildViewModels(preloadedPackage);
			}

			if (preloadedPackage != null && preloadedPackage.TryGetChildViewModel((ViewModel childViewModel) =>
			{
				if (childViewModel == null)
				{
					return false;
				}

				var childName = childViewModel.TryGetName();
				if (string.IsNullOrEmpty(childName))
				{
					return false;
				}

				var parentViewModel = childViewModel.ParentViewModel;
				if (parentViewModel == null)
				{
					return false;
				}

				// Reading index 0 relies on GetIsExpandJiraConfigPackage. That check lets an empty
				// JiraProjectName through only when exactly one old project name exists. Example:
				// JiraProjectName empty, old names ["ABC"] makes "ABC" the name searched for.
				var projectName = string.IsNullOrEmpty(contextViewModel.JiraProjectName) ? contextViewModel.OldJiraConfigurationProjectNames[0] : contextViewModel.JiraProjectName;
				return childName == projectName && parentViewModel.Id == contextViewModel.OldJiraConfigurationTargetPackageId?.Id;
			}, out var selectedPackage))
			{
				// we have to simulate that only the old package is selected to trigger expanding of the packages outline 
				preloadedPackage.IsSelected = false;
				selectedPackage.IsSelected = true;
			}
		}

		private static bool GetIsExpandJiraConfigPackage(RestApiConfigurationDialogModel contextViewModel)
		{
			// && binds tighter than ||, so this means (no current name and exactly one old name)
			// or a current name is set. Example: current name empty with two old names gives
			// false.
			return string.IsNullOrEmpty(contextViewModel.JiraProjectName) &&
			       contextViewModel.OldJiraConfigurationProjectNames != null &&
			       contextViewModel.OldJiraConfigurationProjectNames.Length == 1 ||
			       !string.IsNullOrEmpty(contextViewModel.JiraProjectName);
		}

		private static Filter GetTypeFilter()
		{
			// "*" applies the filter across all collections of IElement entities.
			var filter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*"
			};
			
			var combinedCondition = new CombinedCondition();
			// The single sub-condition keeps only entries of IPackage type.
			combinedCondition.AddSubCondition(new PredicateCondition { PredicateType = "IsOfType", Param = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage" });
			
			filter.Condition = combinedCondition;

			return filter;
		}
	}
}
