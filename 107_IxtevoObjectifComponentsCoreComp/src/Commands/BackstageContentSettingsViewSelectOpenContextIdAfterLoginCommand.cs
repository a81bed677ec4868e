/*
 * Lets the user choose, from a browser dialog, the organization or project that opens after login,
 * and writes that choice back onto the settings view model. The overrides supply the hooks of
 * SelectFromDialogAndProcessCmd. GetInputViewModel seeds the browser query with the currently
 * stored id and asks for that entity's children. GetFilters limits which elements can be browsed,
 * and SetupDialog expands the tree down to the preloaded entity. ProcessSelection stores the id,
 * name and kind of the selection through SetContextToLoad; it also does this with nulls when
 * nothing usable was picked.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Commands
{
	/// <summary>
	/// Selects a OpenContextId when starting objectif
	/// </summary>
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandPositionAttribute(800)]
	[Ixtevo.RiaFramework.RiaViewModel.Commands.CommandRequiredAccessRightAttribute(0)]
	public class BackstageContentSettingsViewSelectOpenContextIdAfterLoginCommand : Ixtevo.RiaFramework.RiaViewModel.Commands.SelectFromDialogAndProcessCmd<BackstageContentSettingsViewModel, SelectOrganizationOrProjectDialogModel>
	{
		/// <inheritdoc/>
		protected override string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";

		/// <inheritdoc/>
		protected override string OperationId => "QueryBrowserForSelectOrganizationOrProject";

		/// <inheritdoc/>
		public override SelectOrganizationOrProjectDialogModel QueryDialog(BackstageContentSettingsViewModel contextViewModel)
		{
			// The base builds the dialog model from ModelServiceId and OperationId declared above.
			var dialogModel = base.QueryDialog(contextViewModel);

			// The dialog model is registered in ViewModelCache before it is returned, so the
			// caller gets the cached instance.
			Ixtevo.RiaFramework.RiaViewModel.ViewModelCache.CacheViewModel(dialogModel);

			return dialogModel;
		}

		/// <inheritdoc/>
		protected override void SetupDialog(BackstageContentSettingsViewModel contextViewModel, SelectOrganizationOrProjectDialogModel dialogModel)
		{
			// Without a preloaded id there is nothing to expand, so the browser is left in its
			// initial state.
			if (dialogModel.PreloadedEntityId == null)
				return;

			// Opens the browser tree down to the preloaded entity so the current choice is visible
			// when the dialog appears.
			BrowserService.ExpandSelectProjectElementBrowser(dialogModel, dialogModel.PreloadedEntityId);
		}


		/// <inheritdoc/>
		protected override Ixtevo.RiaFramework.RiaViewModel.ViewModel GetInputViewModel(BackstageContentSettingsViewModel contextViewModel)
		{
			// Input for the QueryBrowserForSelectOrganizationOrProject operation; InitNew is
			// called before any property is set.
			var inputViewModel = new QueryBrowserInfoModel();
			inputViewModel.InitNew();
			// Preloads the id already stored in the settings, which may be null when no context
			// has been chosen yet.
			inputViewModel.PreLoadedEntityId = contextViewModel.OpenContextIdAfterLogin;
			// Also asks for the preloaded entity's children, so its subtree is available for
			// SetupDialog to expand.
			inputViewModel.LoadPreloadedEntityChildren = true;
			return inputViewModel;
		}

		/// <inheritdoc cref="SelectFromDialogAndProcessCmd{T1,T2}.ProcessSelection(T1,T2)"/>
		public override System.Collections.Generic.IEnumerable<Ixtevo.RiaFramework.RiaViewModel.ViewModel> ProcessSelection(BackstageContentSettingsViewModel contextViewModel, SelectOrganizationOrProjectDialogModel dialogModel)
		{
			// The null-conditional makes a null dialog model fall to the default branch, the same
			// as a null or unrecognised selection.
			switch (dialogModel?.SelectedElement)
			{
				case SelectOrganizationOrProjectProjectViewModel selectedProject:
					this.SetContextToLoad(contextViewModel, selectedProject.EntityId, selectedProject.Name);
					break;

				case SelectOrganizationOrProjectOrganizationViewModel selectedOrganization:
					this.SetContextToLoad(contextViewModel, selectedOrganization.EntityId, selectedOrganization.Name);
					break;

				default:
					// Any other selection, such as none, stores null id and null name but still
					// sets the kind to ShowSelectedContext.
					this.SetContextToLoad(contextViewModel, null, null);
					break;
			}

			// Returns null, so this method hands no view models back to the caller.
			return null;
		}

		private void SetContextToLoad(BackstageContentSettingsViewModel contextViewModel, Ixtevo.RiaFramework.RiaViewData.EntityId entityId, string name)
		{
			// All three properties are written together, which keeps the id, the display name and
			// the kind consistent with each other.
			contextViewModel.OpenContextIdAfterLogin = entityId;
			contextViewModel.OpenContextIdAfterLoginName = name;
			contextViewModel.OpenContextKind = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.OpenContextKind.ShowSelectedContext;
		}

		/// <inheritdoc/>
		public override void Execute(BackstageContentSettingsViewModel contextViewModel, object contextView)
		{
			// Adds no behaviour beyond the base Execute.
			base.Execute(contextViewModel, contextView);
		}

		/// <inheritdoc/>
		protected override System.Collections.Generic.IEnumerable<Filter> GetFilters(BackstageContentSettingsViewModel contextViewModel)
		{
			var resultFilters = new System.Collections.Generic.List<Filter>();

			// Add project filter      
			Filter projectFilter = new Filter
			{
				ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement",
				CollectionName = "*"
			};

			// One predicate condition, CanAccessProject, is joined with AND; being the only
			// sub-condition, it alone decides what matches.
			var combinedCondition = new CombinedCondition();
			combinedCondition.AddSubCondition(new PredicateCondition
			{
				PredicateType = "CanAccessProject",
				CombinationOperatorToPreviousCondition = Operator.AND
			});
			// With ContextType IElement and CollectionName "*", this filter applies the access
			// predicate to every collection of elements.
			projectFilter.Condition = combinedCondition;

			resultFilters.Add(projectFilter);

			// These extension calls append further filters that exclude templates from
			// organizations and projects.
			resultFilters.AddOrganizationsWithoutTemplatesFilter();
			resultFilters.AddProjectsWithoutTemplatesFilter();

			// The list holds the access filter first, followed by whatever the two extension calls
			// added.
			return resultFilters;
		}
	}
}
