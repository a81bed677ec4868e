/*
 * Lets the user pick the context stereotype of a form edit dialog from a stereotype browser
 * dialog. QueryDialog builds the browser through the BrowserService operation, preloading and
 * expanding the current stereotype, filtering by owner context and blacklisting forbidden base
 * stereotypes. The base command shows the dialog and hands the result to ProcessSelection.
 * ProcessSelection copies the chosen stereotype's id, hierarchy and name onto the form model, or
 * clears the id and name when no SystemStereoTypeSimpleViewModel was chosen.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Constants = Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Constants;

namespace Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.Commands
{
    /// <summary>
    /// Command at a view model with commit.
    /// </summary>
    [CommandRequiredAccessRight( AccessKind.All )]
    [CommandPosition( 800 )]
    public class FormEditDialogSelectContextStereoTypeCommand :
        SelectFromDialogAndProcessCmd<FormEditDialogModel, SelectStereoTypeDialogModel>
    {
    	/// <summary>
    	/// Full type name whose registration in the view model factory decides whether Activity
    	/// stereotypes are offered.
    	/// </summary>
    	private const string FormDataExtensionActivityResourcesViewModelFullTypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.FormDataExtensionActivityResourcesViewModel";

        /// <summary>
        /// gets the id for the model service
        /// </summary>
        protected override string ModelServiceId
        {
            // These ids select the browser service operation that QueryDialog calls.
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }
		protected override string OperationId
        {
            get { return "QueryStereotypeBrowserAndPreloadFirstInput"; }
        }

        ///<summary>
        /// Executes the process method.
        ///</summary>
        ///
        ///<returns>
        /// Returns IEnumerable&lt;TargetViewModelType&gt;.
        ///</returns>
        public override IEnumerable<ViewModel> ProcessSelection( FormEditDialogModel contextViewModel, SelectStereoTypeDialogModel dialogModel )
        {
            // The dialog model is dropped from the factory first, before its selection is read.
            ViewModelFactory.RemoveViewModelInstanceFromFactory( dialogModel );

            var newlySelectedViewModel = dialogModel.SelectedElement as SystemStereoTypeSimpleViewModel;
            if( newlySelectedViewModel != null )
            {
                contextViewModel.ContextStereoTypeId = newlySelectedViewModel.EntityId;
                contextViewModel.ContextStereoTypeHierarchy = newlySelectedViewModel.StereoTypeHierarchy;
                contextViewModel.NewlySelectedContextStereoTypeName = newlySelectedViewModel.Name;
            }
            else
            {
				// Only the id and name are cleared; ContextStereoTypeHierarchy keeps its previous
				// value.
				contextViewModel.ContextStereoTypeId = null;
                contextViewModel.NewlySelectedContextStereoTypeName = "";
            }

            // results are no longer needed
            return null;
        }

        ///<summary>
        /// this is used to query the dialog view model.
        ///</summary>
        ///
        ///<returns>
        /// Returns SelectStereoTypeDialogModel.
        ///</returns>
        public override SelectStereoTypeDialogModel QueryDialog( FormEditDialogModel contextViewModel )
        {
            var viewModelToRefresh = this.GetViewModelsToRefresh( contextViewModel );
			// True only for an owner with a positive context id in an Organization context:
			// ContextId 5 with ContextKind.Organization gives true, while ContextId 0 gives false.
			var isInOrganization = contextViewModel.OwnerEntityId != null && contextViewModel.OwnerEntityId.ContextId > 0
				&& contextViewModel.OwnerEntityId.ContextKind == ContextKind.Organization;

            // The current stereotype id, possibly null, is passed as the preloaded entity before
            // InitNew.
            var infoModel = new QueryBrowserInfoModel
            {
                PreLoadedEntityId = contextViewModel.ContextStereoTypeId
            };
            infoModel.InitNew();

            var dialogModel = (SelectStereoTypeDialogModel)ViewModelService.ExecuteOperation( 
				ModelServiceId, 
				OperationId, 
				contextViewModel, 
				infoModel,
				GetStereoTypeFilters(isInOrganization), 
				viewModelToRefresh);

            // Reset is disabled and forbidden base stereotypes are blacklisted; the tree is
            // expanded to the current selection only when one exists.
            dialogModel.IsResetDisabled = true;
			dialogModel.AddBlacklistStereoTypes( Constants.StereoTypeFilters.FormForbiddenBaseStereoTypes );
            if( contextViewModel.ContextStereoTypeId != null )
                BrowserService.ExpandSelectElementBrowser( dialogModel, contextViewModel.ContextStereoTypeId );

            return dialogModel;
        }

        public override void Execute( FormEditDialogModel contextViewModel, object contextView )
        {
            base.Execute( contextViewModel, contextView );
        }

		private static IList<Filter> GetStereoTypeFilters( bool isInOrganization )
        {
			// Organization owners get white-list filters built from the supported and unsupported
			// organization hierarchies with the GlobalAndOrganization scope.
			if( isInOrganization )
			{
				return StereoTypeFilterHelper.GetWhiteListStereoTypeFilters(
					Constants.FormStereoTypeFilters.SupportedOrganizationStereoTypeHierarchies,
					Constants.FormStereoTypeFilters.UnsupportedOrganizationStereoTypeHierarchies,
					StereoTypeFilterHelper.GlobalAndOrganization );
			}

			// ToList copies the shared constant sequence, so adding Activity below does not alter
			// it.
			IList<string> forbiddenStereoTypes = Constants.FormStereoTypeFilters.ForbiddenStereoTypes.ToList();
			if( !ViewModelFactory.TryGetViewModelTypeByFullName(
				FormDataExtensionActivityResourcesViewModelFullTypeName,
				out _ ) )
			{
				// When that activity view model type is not registered, Activity stereotypes are
				// forbidden as well.
				forbiddenStereoTypes.Add( "Activity" );
			}

			return StereoTypeFilterHelper.GetStereoTypeFiltersWithPredicateCache(
				forbiddenStereoTypes,
				StereoTypeFilterHelper.GlobalAndProject );
        }
    }
}
