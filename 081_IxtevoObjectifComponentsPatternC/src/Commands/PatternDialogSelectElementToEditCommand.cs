/*
 * Lets the user pick, in a browser selection dialog, the element to open for editing after a
 * pattern is applied. Execute asks QueryDialog for a dialog model built by the BrowserService
 * query operation. The operation is chosen by whether the context is a project or an organization,
 * and it receives the filters from GetFilters and the currently chosen element from
 * GetInputViewModels. SetupDialog excludes the listed stereotype hierarchies and expands the
 * browser around a preloaded entity. On confirmation, ProcessSelection writes the chosen element's
 * id, name and stereotype hierarchy into the dialog model and clears the chosen form if it no
 * longer fits. Once a dialog model has been created, it is removed from the view model factory on
 * every path.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Extensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services;
using Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Services;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Ixtevo.Objectif.Components.PatternComponent.PatternViewModels.Commands
{
    [CommandPosition(2200)]
    [CommandRequiredAccessRight(Ixtevo.RiaFramework.RiaAccessScopes.AccessKind.Write)]
    public class PatternDialogSelectElementToEditCommand : ViewModelCommand<PatternDialogModel>
    {
        /// <summary>
        /// These are the service and operation identifiers passed to
        /// ViewModelService.ExecuteOperation. OperationId serves project contexts and
        /// OrganizationContextOperationId serves organization contexts.
        /// </summary>
        private string ModelServiceId => "Ixtevo.Objectif.Components.CoreComponent.CoreServices.BrowserService";
        private string OperationId => "QueryBrowser";
        private string OrganizationContextOperationId => "QueryOrganizationBrowserForSelectElement";

        private void SetupDialog(PatternDialogModel contextViewModel, ViewModel dialogModel)
        {
            EntityId preloadedEntityId = null;
            // Elements with these stereotype hierarchies cannot be accepted as the element to
            // edit.
            var stereotypes = new List<string> { "Pattern", "PatternComposition|DependsRelationship" };
            // Only the two known dialog model types are configured. Any other type gets no
            // exclusions and no expansion.
            if (dialogModel is SelectElementDialogModel dialog1)
            {
                dialog1.NotAcceptedStereotypeHierarchies = stereotypes;
                preloadedEntityId = dialog1.PreloadedEntityId;
            }
            else if (dialogModel is SelectOrganizationElementDialogModel dialog2)
            {
                dialog2.NotAcceptedStereotypeHierarchies = stereotypes;
                preloadedEntityId = dialog2.PreloadedEntityId;
            }
            else
            {
                return;
            }
            // Without a preloaded entity there is nothing to expand, so the browser keeps its
            // default state.
            if (preloadedEntityId is null)
            {
                return;
            }
            BrowserService.ExpandSelectElementBrowserWithChildren(dialogModel, preloadedEntityId);
        }

        private IEnumerable<ViewModel> GetInputViewModels(PatternDialogModel contextViewModel)
        {
            // If no element has been chosen yet, the query runs without context entities.
            if (contextViewModel.ElementToEditAfterApplyPatternId is null)
            {
                return Enumerable.Empty<ViewModel>();
            }
            var qbInfoModel = contextViewModel?.ElementToEditAfterApplyPatternId.InitQueryBrowserInfoModel();
            // The query is told to load the children of the currently chosen element, which
            // matches the expansion done afterwards in SetupDialog.
            qbInfoModel.LoadPreloadedEntityChildren = true;
            return new List<ViewModel> { qbInfoModel };
        }

        private IEnumerable<ViewModel> ProcessSelection(PatternDialogModel contextViewModel, ViewModel dialogModel)
        {
            ViewModel selectedViewModel = null;
            if (dialogModel is SelectElementDialogModel dialog1)
            {
                selectedViewModel = dialog1.SelectedElement;
            }
            else if (dialogModel is SelectOrganizationElementDialogModel dialog2)
            {
                selectedViewModel = dialog2.SelectedElement;
            }
            // A dialog of another type or an empty selection clears all three fields. Name and
            // StereoTypeHierarchy are read by reflection, so the selected view model must expose
            // both as string properties; otherwise GetProperty yields null or the cast fails, and
            // the call throws.
            var noSelection = selectedViewModel is null;
            contextViewModel.ElementToEditAfterApplyPatternId = noSelection ? null : selectedViewModel.EntityId;
            contextViewModel.ElementToEditAfterApplyPatternName = noSelection ? null : (string)selectedViewModel.GetType().GetProperty("Name").GetValue(selectedViewModel, null);
            contextViewModel.ElementToEditAfterApplyPatternStereotypeHierarchy = noSelection ? null : (string)selectedViewModel.GetType().GetProperty("StereoTypeHierarchy").GetValue(selectedViewModel, null);

            // With no form context chosen, there is nothing to check against the new element.
            // Every path here returns null, and Execute discards the result.
            if (contextViewModel.FormToEditAfterApplyPatternContextStereoTypeId is null)
            {
                return null;
            }
            // The form is kept when PatternService accepts its context stereotype name for the
            // element's stereotype hierarchy, which is null after an empty selection. Otherwise
            // all four form fields are cleared.
            var isFormValidForSelectedElement = PatternService.IsFormValidForElement(contextViewModel.ElementToEditAfterApplyPatternStereotypeHierarchy, contextViewModel.FormToEditAfterApplyPatternContextStereoTypeName);
            if (isFormValidForSelectedElement)
            {
                return null;
            }
            contextViewModel.FormToEditAfterApplyPatternId = null;
            contextViewModel.FormToEditAfterApplyPatternName = null;
            contextViewModel.FormToEditAfterApplyPatternContextStereoTypeId = null;
            contextViewModel.FormToEditAfterApplyPatternContextStereoTypeName = null;
            return null;
        }

        public override void Execute(PatternDialogModel contextViewModel, object contextView)
        {
            var dialogModel = QueryDialog(contextViewModel);
            if (dialogModel is null)
            {
                return;
            }

            try
            {
                // ShowDialog returning true means the user confirmed, and only then is the
                // selection written back.
                if (ViewModelService.ViewService.ShowDialog(dialogModel, contextView))
                {
                    _ = ProcessSelection(contextViewModel, dialogModel);
                }
                else
                {
                    OnCancelDialog(contextViewModel, dialogModel);
                }
            }
            finally
            {
                // Runs whether the user confirmed, cancelled, or an exception was thrown.
                OnDisposeDialog(dialogModel);
            }
        }

        private ViewModel QueryDialog(PatternDialogModel contextViewModel)
        {
            string operationId;
            // The context kind picks the browser operation. A null context or any other kind
            // yields no dialog, which matches CanExecute.
            switch (contextViewModel.ContextProjectOrOrganizationId?.ContextKind)
            {
                case ContextKind.Project:
                    operationId = OperationId;
                    break;
                case ContextKind.Organization:
                    operationId = OrganizationContextOperationId;
                    break;
                default:
                    return null;
            }
            var contextEntities = GetInputViewModels(contextViewModel);
            var filters = GetFilters(contextViewModel);
            var outputViewModels = new List<ViewModel>();
            // The operation's context view model is a fresh SimpleElementViewModel initialized
            // with the project or organization id.
            var vm = new SimpleElementViewModel();
            vm.Init(contextViewModel.ContextProjectOrOrganizationId, null);
            var dialogModel = ViewModelService.ExecuteOperation(
                ModelServiceId,
                operationId,
                vm,
                contextEntities,
                filters,
                outputViewModels);
            // If setup throws, Execute's finally block is never reached for this dialog model, so
            // it is removed from the factory here before the exception propagates.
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

        private IEnumerable<Filter> GetFilters(PatternDialogModel contextViewModel)
        {
            // Builds one filter over IElement entities with collection name "*". It accepts
            // elements in the parent hierarchy of HierarchicalOwnerId OR in the child hierarchy of
            // the dialog's own entity id, which may be null.
            var filter1 = new Filter();
            filter1.ContextType = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            filter1.CollectionName = "*";
            var combinedCondition = new CombinedCondition();
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsInParentHierarchyOf",
                Param = contextViewModel.HierarchicalOwnerId,
            });
            combinedCondition.AddSubCondition(new PredicateCondition
            {
                PredicateType = "IsInChildHierarchyOf",
                Param = contextViewModel.EntityId?.Id,
                CombinationOperatorToPreviousCondition = Operator.OR,
            });
            filter1.Condition = combinedCondition;

            // Because this is an iterator, the filter is only built when the caller enumerates the
            // sequence.
            yield return filter1;
        }

        /// <summary>
        /// Cancelling leaves the element and form fields of the dialog model unchanged.
        /// </summary>
        private void OnCancelDialog(PatternDialogModel contextViewModel, ViewModel dialogModel)
        {
        }

        private void OnDisposeDialog(ViewModel dialogModel)
        {
            ViewModelFactory.RemoveViewModelInstanceFromFactory(dialogModel, true);
        }

        public override bool CanExecute(PatternDialogModel contextViewModel)
        {
            // Enabled only for project or organization contexts, the same two kinds QueryDialog
            // handles. A null view model or a null context gives false.
            return contextViewModel?.ContextProjectOrOrganizationId?.ContextKind switch
            {
                ContextKind.Project => true,
                ContextKind.Organization => true,
                _ => false,
            };
        }
    }    
}
