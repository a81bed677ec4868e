/*
 * Lets the user pick the accepted stereotype of an element-reference property type from a browser
 * dialog and copies the choice back into the property type view model. The base command calls the
 * browser service operation named by ModelServiceId and OperationId with the input from
 * GetInputViewModels, then calls SetupDialog before showing the dialog and ProcessSelection after
 * it. The currently accepted stereotype id flows through all three steps: it is preloaded,
 * expanded and preselected, then overwritten by whatever the user picked.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewModels.Commands
{
    /// <summary>
    /// Invokes operation "QueryStereotypeBrowserAndPreloadFirstInput" with the accepted stereotype preloaded.
    /// Afterwards shows the result "SelectStereoTypeDialogModel" and takes over the selected stereotype.
    /// </summary>
    [CommandPosition(1000)]
    [CommandRequiredAccessRightAttribute(AccessKind.Create)]
    public class StereoTypePropertyTypeViewSelectAcceptedStereoTypeCommand :
        SelectFromDialogAndProcessCmd<StereoTypePropertyTypeViewModel, SelectStereoTypeDialogModel>
    {
        /// <summary>
        /// Together with OperationId, names the service operation that the base command invokes to
        /// build the dialog model.
        /// </summary>
        protected override string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }
        
        protected override string OperationId
        {
            get { return "QueryStereotypeBrowserAndPreloadFirstInput"; }
        }
        
        protected override IEnumerable<ViewModel> GetInputViewModels(StereoTypePropertyTypeViewModel contextViewModel)
        {          
            // The current accepted stereotype id rides along as the preloaded entity, so the
            // browser can load that entry with its first query.
            var qbim = new QueryBrowserInfoModel { PreLoadedEntityId = contextViewModel.AcceptedStereoTypeId };
            qbim.InitNew(null);
            return new List<ViewModel> { qbim };
        }

        protected override void SetupDialog(StereoTypePropertyTypeViewModel contextViewModel,
            SelectStereoTypeDialogModel dialogModel)
        {
            // With no stereotype accepted yet, the dialog opens without any expansion or
            // preselection.
            if (contextViewModel.AcceptedStereoTypeId == null)
            {
                return;
            }

            // Expansion runs before the lookup below, and the lookup searches the dialog's child
            // view models for the accepted id; if it is not found, SelectedElement is left
            // untouched.
            BrowserService.ExpandSelectElementBrowser(dialogModel, contextViewModel.AcceptedStereoTypeId);
            ViewModel selectedElement = null;
            if (dialogModel.TryGetChildViewModel(contextViewModel.AcceptedStereoTypeId, out selectedElement, true))
            {
                dialogModel.SelectedElement = selectedElement;
            }
        }

        public override IEnumerable<ViewModel> ProcessSelection(StereoTypePropertyTypeViewModel contextViewModel, SelectStereoTypeDialogModel dialogModel)
        {
            // The dialog model is taken out of the factory first, but its SelectedElement is still
            // read afterwards from the local reference.
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);

            SystemStereoTypeSimpleViewModel viewModel = dialogModel.SelectedElement as SystemStereoTypeSimpleViewModel;
            // No selection, or a selection of another type, clears the id and name;
            // IsAcceptedStereoTypeGlobal keeps its previous value in that case.
            if (viewModel == null)
            {
                contextViewModel.AcceptedStereoTypeId = null;
                contextViewModel.AcceptedStereoTypeName = "";
                return null;
            }

            contextViewModel.AcceptedStereoTypeId = viewModel.EntityId;
            contextViewModel.AcceptedStereoTypeName = viewModel.Name;
            // A stereotype counts as global only when it belongs neither to an organization nor to
            // a project.
            contextViewModel.IsAcceptedStereoTypeGlobal = viewModel.ParentAsOrganizationId == null &&
                                                        viewModel.ParentAsProjectId == null;
            return null;
        }

        public override void Execute(StereoTypePropertyTypeViewModel contextViewModel, object contextView)
        {
            base.Execute(contextViewModel, contextView);
        }

        public override bool CanExecute(StereoTypePropertyTypeViewModel contextViewModel)
        {
            // Offered only for element-reference property types whose EntityId is still null.
            return contextViewModel != null
                && contextViewModel.Type == PropertyTypeType.PTT_ELEMENTREFERENCEPROPERTY
                && contextViewModel.EntityId == null;
        }
    }
}
