/*
 * Lets the user choose, from the pattern dialog, a form to open for editing after the pattern is
 * applied. QueryDialog picks the project or organization browser operation by context kind and
 * filters by the stereotypes of the element to edit. SetupDialog then limits the returned select
 * dialog to form view models and expands it. On confirmation, ProcessSelection copies the form's
 * id, name, execution kind and context stereotype onto the PatternDialogModel. That stored
 * stereotype preloads the browser on the next run.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Filters;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(2500)]
    [CommandRequiredAccessRight(AccessKind.None)]
    public class PatternDialogSelectFormToEditCommand : ViewModelCommand<PatternDialogModel>
    {
        private const string FormViewModelTypeFullName = "Ixtevo.Objectif.Components.FormsComponent.FormsViewModels.FormViewModel";
        
        private string ModelServiceId
        {
            get { return "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService"; }
        }
        private string OperationId
        {
            get { return "QueryBrowser"; }
        }
        /// <summary>
        /// Used instead of OperationId when the context is an organization rather than a project.
        /// </summary>
        private string OrganizationContextOperationId
        {
            get { return "QueryOrganizationBrowserForSelectElement"; }
        }
        
        /// <summary>
        /// Only the project SelectElementDialogModel and the organization
        /// SelectOrganizationElementDialogModel are handled. Each gets the form view model type
        /// registered as valid and supplies its PreloadedEntityId for expansion. Any other type
        /// returns before the expand call.
        /// </summary>
        private void SetupDialog(PatternDialogModel contextViewModel, ViewModel dialogModel)
        {
            EntityId entityIdToExpand = null;
            SelectElementDialogModel selectFormOrEdgeElementDialogModel = dialogModel as SelectElementDialogModel;
            if (selectFormOrEdgeElementDialogModel != null)
            {
                selectFormOrEdgeElementDialogModel.AddValidViewModelTypeByFullName(FormViewModelTypeFullName);
                entityIdToExpand = selectFormOrEdgeElementDialogModel.PreloadedEntityId;
            }
            else
            {
                SelectOrganizationElementDialogModel selectOrganizationFormOrEdgeElementDialogModel = dialogModel as SelectOrganizationElementDialogModel;
                if (selectOrganizationFormOrEdgeElementDialogModel != null)
                {
                    selectOrganizationFormOrEdgeElementDialogModel.AddValidViewModelTypeByFullName(FormViewModelTypeFullName);
                    entityIdToExpand = selectOrganizationFormOrEdgeElementDialogModel.PreloadedEntityId;
                }
                else
                {
                    return;
                }
            }
            CoreComponent.CoreViewModels.Services.BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, entityIdToExpand);
        }

        /// <summary>
        /// Without a stored context stereotype there is nothing to preload, so an empty list is
        /// sent. Otherwise one query-browser info model built from that stereotype is sent, flagged
        /// to load the preloaded entity's children.
        /// </summary>
        private IEnumerable<ViewModel> GetInputViewModels(PatternDialogModel contextViewModel)
        {
            if (contextViewModel.FormToEditAfterApplyPatternContextStereoTypeId == null)
            {
                return Enumerable.Empty<ViewModel>();
            }
            var queryBrowserInfoModel = contextViewModel?.FormToEditAfterApplyPatternContextStereoTypeId.InitQueryBrowserInfoModel();
            queryBrowserInfoModel.LoadPreloadedEntityChildren = true;
            return new List<ViewModel> {queryBrowserInfoModel};
        }
        
        /// <summary>
        /// An unrecognised dialog type leaves selectedModel null, which then counts as a reset.
        /// </summary>
        private IEnumerable<ViewModel> ProcessSelection(PatternDialogModel contextViewModel, ViewModel dialogModel)
        {
            ViewModel selectedModel = null;
            var dialog = dialogModel as SelectElementDialogModel;
            if (dialog != null)
            {
                selectedModel = dialog.SelectedElement;
            }
            else
            {
                var orgDialog = dialogModel as SelectOrganizationElementDialogModel;
                if (orgDialog != null) selectedModel = orgDialog.SelectedElement;
            }

            // Any selection that is not a Form entity, including no selection, counts as a reset.
            // For example, confirming with a package selected sets isReset to true, and the id,
            // name and context stereotype fields become null.
            var isReset = selectedModel?.EntityId?.EntityTypeId != "Ixtevo.Objectif.Components.EntityComponent.Entities.Form";

            contextViewModel.FormToEditAfterApplyPatternId = isReset ? null : selectedModel.EntityId;
            // These properties are read by reflection, so the selected model must expose public
            // Name, ContextStereoTypeId and ContextStereoTypeName properties. A missing property
            // makes GetValue throw, and a value of another type becomes null through the as cast.
            contextViewModel.FormToEditAfterApplyPatternName = isReset ? null : selectedModel.GetType().GetProperty("Name").GetValue(selectedModel) as string;
            SetFormExecutionKindForSelectedElement(contextViewModel, isReset, selectedModel);
            contextViewModel.FormToEditAfterApplyPatternContextStereoTypeId = isReset ? null : selectedModel.GetType().GetProperty("ContextStereoTypeId").GetValue(selectedModel) as EntityId;
            contextViewModel.FormToEditAfterApplyPatternContextStereoTypeName = isReset ? null : selectedModel.GetType().GetProperty("ContextStereoTypeName").GetValue(selectedModel) as string;
           
            return null;
        }

        public override void Execute(PatternDialogModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel == null)
            {
                return;
            }

            try
            {
                var resultBool = ViewModelService.ViewService.ShowDialog(dialogModel, contextView);
                if (resultBool)
                {
                    ProcessSelection(contextViewModel, dialogModel); //Do the work here
                }
                else
                {
                    // OnCancelDialog is empty, so cancelling leaves all stored form fields
                    // unchanged.
                    OnCancelDialog(contextViewModel, dialogModel);
                }
            }
            finally
            {
                OnDisposeDialog(dialogModel);
            }
        }
        
        /// <summary>
        /// Returns null without calling the service when the context is neither a project nor an
        /// organization. The operation's parent is a new SimpleElementViewModel initialized with
        /// the context id.
        /// </summary>
        private ViewModel QueryDialog(PatternDialogModel contextViewModel)
        {
            string operationId;
            if (contextViewModel.ContextProjectOrOrganizationId?.ContextKind == ContextKind.Project)
            {
                operationId = OperationId;
            }
            else if (contextViewModel.ContextProjectOrOrganizationId?.ContextKind == ContextKind.Organization)
            {
                operationId = OrganizationContextOperationId;
            }
            else
            {
                return null;
            }
            var inputViewModels = GetInputViewModels(contextViewModel);
            var parentViewModel = new SimpleElementViewModel();
            parentViewModel.Init(contextViewModel.ContextProjectOrOrganizationId);
            IEnumerable<Filter> filters = GetFilters(contextViewModel);
            var outputViewModels = new List<ViewModel>();
            var dialogModel =
                ViewModelService.ExecuteOperation(ModelServiceId, operationId, parentViewModel, inputViewModels, filters,
                    outputViewModels);
            try
            {
                SetupDialog(contextViewModel, dialogModel);
                return dialogModel;
            }
            catch
            {
                OnDisposeDialog(dialogModel);
                throw;
            }
        }

        /// <summary>
        /// Enabled only for the two context kinds QueryDialog can serve, and only when an element
        /// to edit is set, because that element's stereotype drives GetFilters.
        /// </summary>
        public override bool CanExecute(PatternDialogModel contextViewModel)
        {
            if (!(contextViewModel?.ContextProjectOrOrganizationId?.ContextKind == ContextKind.Project) &&
                !(contextViewModel?.ContextProjectOrOrganizationId?.ContextKind == ContextKind.Organization))
            {
                return false;
            }

            return contextViewModel?.ElementToEditAfterApplyPatternId != null;
        }

        /// <summary>
        /// Returns the IElement filter first and the IPackage filter named Packages second. Each is
        /// built from the pipe-joined stereotype names, and the combined condition joins its three
        /// sub-conditions by the operator passed with each one.
        /// </summary>
        private IEnumerable<Filter> GetFilters(PatternDialogModel contextViewModel)
        {
            var validStereoTypeNames = GetValidStereoTypeNames(contextViewModel);
            var packageFilter = FilterExtensions.InitFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", "Packages", ConditionExtensions.InitAnyElementInHierarchyHasFormForEditOfElementsPredicateCondition(validStereoTypeNames, false));
            var combinedCondition = new CombinedCondition();
            var combinedFilter = FilterExtensions.InitFilter("Ixtevo.Objectif.Components.EntityComponent.Entities.IElement", combinedCondition);
            combinedCondition.AddSubCondition(ConditionExtensions.InitIsOfTypePredicateCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage", false, Operator.OR));
            combinedCondition.AddSubCondition(ConditionExtensions.InitIsOfTypePredicateCondition("Ixtevo.Objectif.Components.EntityComponent.Entities.Form", false, Operator.AND));
            combinedCondition.AddSubCondition(ConditionExtensions.InitIsFormForEditOfElementsPredicateCondition(validStereoTypeNames, false));
            return new Filter[] {combinedFilter, packageFilter};
        }
        
        private void OnCancelDialog(PatternDialogModel contextViewModel, ViewModel dialogModel)
        {
        }
        
        /// <summary>
        /// Called from Execute's finally block and from QueryDialog's failure path, so each created
        /// dialog is removed from the view model factory exactly once.
        /// </summary>
        private void OnDisposeDialog(ViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        /// <summary>
        /// On a reset, or when FormExecutionKind holds null or a value of another type, the
        /// previously stored execution kind stays as it is.
        /// </summary>
        private void SetFormExecutionKindForSelectedElement(PatternDialogModel contextViewModel, bool isReset, ViewModel selectedModel)
        {
            if (isReset)
            {
                return;
            }

            var rawProperty = selectedModel.GetType().GetProperty("FormExecutionKind").GetValue(selectedModel);
            FormExecutionKind? formExecutionKind;
            if (rawProperty is FormExecutionKind)
            {
                formExecutionKind = (FormExecutionKind) rawProperty;
            }
            else
            {
                return;
            }
            
            contextViewModel.SetFormToEditAfterApplyFormExecutionKind(formExecutionKind.Value);
        }

        /// <summary>
        /// For a stereotype named Task that extends Activity, the cache returning them in that
        /// order gives "Task|Activity".
        /// </summary>
        private string GetValidStereoTypeNames(PatternDialogModel contextViewModel)
        {
            var stereoTypeExtends = ApplicationService.WorkspaceMenu.GetStereoTypeAndSuperStereoTypesFromCache(contextViewModel.ElementToEditAfterApplyPatternId?.StereoTypeId, true, true, true);
            return string.Join("|", stereoTypeExtends.Select(s=> s.Name));
        }
    }
}
