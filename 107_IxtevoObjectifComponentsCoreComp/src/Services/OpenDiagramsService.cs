/*
 * Finds the diagrams related to an entity, lets the user choose among them and opens the chosen
 * ones. QueryDialog runs a model-service operation whose input comes from GetInputViewModels: one
 * type-information item per known diagram view model type, plus a find-diagrams item when an
 * entity id is given. The operation returns a SelectDiagramsDialogModel. SetupDialog can remove
 * diagrams to exclude before the dialog is shown. ProcessSelection then requests a view model for
 * each selected diagram, opens the workspace of any diagram outside the current session context,
 * and opens each diagram in a document host. The legacy OpenDiagram overloads chain these steps
 * around a modal dialog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Services {

    public static class OpenDiagramsService {
        public const string MODEL_SERVICE_ID = "Ixtevo.Objectif.Components.CoreComponent.CoreServices.GotoDiagramsService";
        public const string OPERATION_ID = "FindDiagrams";

        /// <summary>
        /// Uses the default FindDiagrams operation of the diagrams model service.
        /// </summary>
        public static SelectDiagramsDialogModel QueryDialog(ViewModel contextViewModel, EntityId entityIdToFindDiagramsFor) {
            return QueryDialog(contextViewModel, entityIdToFindDiagramsFor, MODEL_SERVICE_ID, OPERATION_ID);
        }

        public static SelectDiagramsDialogModel QueryDialog(ViewModel contextViewModel, EntityId entityIdToFindDiagramsFor, String serviceId, String operationId) {
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel, entityIdToFindDiagramsFor);

            // Discard progress events for this service, if progress is available, the calling context should be responsible for showing progress
            SelectDiagramsDialogModel queryResult = ViewModelService.ExecuteOperation(serviceId, operationId, contextViewModel, inputViewModels, Enumerable.Empty<Filter>(), Enumerable.Empty<ViewModel>()) as SelectDiagramsDialogModel;
            // The result is cast with as, so a result of any other type is treated like no result
            // and null is returned.
            if (queryResult == null) {
                return null;
            }

            // When the context is a graph node placed on a diagram, that parent diagram is removed
            // from the result. The match uses EqualsIgnoreVersion, so any version of the parent
            // diagram is dropped.
            GraphNodeViewModel contextAsNode = contextViewModel as GraphNodeViewModel;
            if ((contextAsNode != null) && (contextAsNode.ParentDiagram != null)) {
                // The matches are copied with ToList first, so removing items does not change the
                // Diagrams sequence while it is still being enumerated.
                var queryResultDiagrams = queryResult.Diagrams.
                    Where(diagram => diagram.EntityId.EqualsIgnoreVersion(contextAsNode.ParentDiagram.EntityId)).ToList();
                foreach (var diagram in queryResultDiagrams) {
                    queryResult.RemoveItemFromDiagrams(diagram);
                }
            }
            return queryResult;
        }

        public static IEnumerable<ViewModel> GetInputViewModels(ViewModel contextViewModel, EntityId entityIdToFindDiagramsFor) {
            List<ViewModel> inputViewModels = GetDiagramViewDataTypeInformation();
            // With a null entity id, the input holds only the diagram type entries. Otherwise the
            // info item takes its identity from contextViewModel.EntityId, so contextViewModel
            // must not be null in that case.
            if (entityIdToFindDiagramsFor != null) {
                FindDiagramsInfoViewModel infoViewModel = new FindDiagramsInfoViewModel();
                infoViewModel.InitNew(contextViewModel.EntityId);
                infoViewModel.FindDiagramsForEntityId = entityIdToFindDiagramsFor;
                inputViewModels.Add(infoViewModel);
            }
            return inputViewModels;
        }

        /// <summary>
        /// A null exclusion list leaves the dialog unchanged.
        /// </summary>
        public static void SetupDialog(SelectDiagramsDialogModel dialogModel, List<DiagramViewModel> excludeDiagrams) {
            if (excludeDiagrams == null) {
                return;
            }
            // Diagrams is copied with ToList so that RemoveItemFromDiagrams can run inside the
            // loop without disturbing it.
            foreach (var view in dialogModel.Diagrams.ToList()) {
                foreach (var item in excludeDiagrams.Where(item => item.EntityId == view.EntityId).ToList()) {
                    dialogModel.RemoveItemFromDiagrams(view);
                }
            }
        }

        /// <summary>
        /// Builds one entry per known view model type assignable to DiagramViewModel, carrying the
        /// full name of that type's view data type. If an exception occurs, it is reported through
        /// ErrorProvider and the entries gathered so far are returned, so the list can be partial
        /// or empty.
        /// </summary>
        private static List<ViewModel> GetDiagramViewDataTypeInformation() {
           List<ViewModel> items = new List<ViewModel>();
            try {
                IEnumerable<string> diagramViewDataIds = ViewModelFactory.GetKnownViewModelTypes(vmType
                    => typeof(DiagramViewModel).IsAssignableFrom(vmType)).Select(t => ViewModelAttribute.GetFromType(t).ViewDataType.FullName);

                foreach (string id in diagramViewDataIds) {
                    DiagramTypeInformationViewModel item = new DiagramTypeInformationViewModel();
                    // These entries carry no entity id and only describe a diagram type.
                    item.InitNew(null);
                    item.DiagramViewDataId = id;
                    items.Add(item);
                }
            } catch (Exception exc) {
                String errorMessage = LocalizationService.BuildMessage("CoreComponent_Exceptions_OpenDiagramServiceException");
                ErrorProvider.Instance.AddError(new GeneralError(exc, errorMessage));
            }
            return items;
        }

        /// <summary>
        /// Always returns the queried view models, including when opening stops early. The first
        /// failure to open a workspace ends the loop, so the diagrams after it are not opened.
        /// </summary>
        public static IEnumerable<ViewModel> ProcessSelection(SelectDiagramsDialogModel dialogModel, bool openDiagramAfterSelection) {
            IEnumerable<ViewModel> queriedViewModels = QueryDiagrams(dialogModel);

            foreach (ViewModel queriedViewModel in queriedViewModels) {
                // A diagram outside the current session context needs its context workspace opened
                // before it can be shown. The error message is reported only when it is not blank.
                if (!CommandsAndHandlersAndExtensionsService.IsEntityInCurrentSessionContext(queriedViewModel.EntityId)) {
                    String errorMessage;
                    ViewModel workspaceContextViewModel;
                    if (!WorkspaceService.TryOpenContextWorkspace(queriedViewModel.EntityId.ContextKind, queriedViewModel.EntityId.ContextId, out workspaceContextViewModel, out errorMessage)) {
                        if (!String.IsNullOrWhiteSpace(errorMessage)) {
                            ErrorProvider.Instance.AddError(new Exception(errorMessage));
                        }
                        return queriedViewModels;
                    }
                }

                // openDiagramAfterSelection is passed through unchanged to the pane service for
                // each diagram.
                WpfViewService.PaneService.OpenInDocumentContentHost(queriedViewModel, openDiagramAfterSelection);
            }
            return queriedViewModels;
        }

        private static IEnumerable<ViewModel> QueryDiagrams(SelectDiagramsDialogModel dialogModel) {
            return ViewModelService.QueryViewModels(CreateDiagramQueryRequestViewModel(dialogModel));
        }

        /// <summary>
        /// This is an iterator, so the requests are produced only when QueryViewModels enumerates
        /// them: one per diagram whose IsSelected is true. The view model type is resolved from the
        /// diagram's view data type id.
        /// </summary>
        private static IEnumerable<ViewModelRequest> CreateDiagramQueryRequestViewModel(SelectDiagramsDialogModel resultView) {
            foreach (ResultDiagramViewModel selectedDiagram in resultView.Diagrams.Where(r => r.IsSelected)) {
                Type viewModelType = ViewModelFactory.GetViewModelTypeByViewDataId(selectedDiagram.ViewDataTypeId);
                yield return new ViewModelRequest(viewModelType, selectedDiagram.EntityId, 1);
            }
        }

        #region Legacy

        /// <summary>
        /// This overload passes no entity id and an empty exclusion list, and it opens the diagrams
        /// after selection.
        /// </summary>
        [Obsolete("Re-model command to SelectFromDialogAndProcessCmd")]
        public static void OpenDiagram(ViewModel contextViewModel, object contextView, String modelServiceId, String operationId, bool executeAsync) {
            OpenDiagram(contextViewModel, contextView, modelServiceId, operationId, executeAsync, new List<DiagramViewModel>());
        }

        /// <summary>
        /// This overload passes a null entity id, so GetInputViewModels sends only the diagram type
        /// entries.
        /// </summary>
        [Obsolete("Re-model command to SelectFromDialogAndProcessCmd")]
        public static void OpenDiagram(ViewModel contextViewModel, object contextView, String modelServiceId, String operationId, bool executeAsync, List<DiagramViewModel> excludeDiagrams) {
            OpenDiagram(contextViewModel, null, contextView, modelServiceId, operationId, executeAsync, excludeDiagrams, true);
        }

        [Obsolete("Re-model command to SelectFromDialogAndProcessCmd")]
        public static void OpenDiagram(ViewModel contextViewModel, EntityId entityIdToFindDiagramsFor, object contextView, String modelServiceId, String operationId, bool executeAsync, List<DiagramViewModel> excludeDiagrams) {
            OpenDiagram(contextViewModel, entityIdToFindDiagramsFor, contextView, modelServiceId, operationId, executeAsync, excludeDiagrams, true);
        }

        /// <summary>
        /// This overload passes a null exclusion list, which makes SetupDialog skip exclusion, and
        /// returns the opened view models.
        /// </summary>
        [Obsolete("Re-model command to SelectFromDialogAndProcessCmd")]
        public static IEnumerable<ViewModel> OpenDiagram(ViewModel contextViewModel, EntityId entityIdToFindDiagramsFor, object contextView, String modelServiceId, String operationId, bool executeAsync, bool openDiagramAfterSelection) {
            return OpenDiagram(contextViewModel, entityIdToFindDiagramsFor, contextView, modelServiceId, operationId, executeAsync, null, openDiagramAfterSelection);
        }

        /// <summary>
        /// The steps run in this order: query the dialog, apply the exclusions, then show it
        /// modally. The selection is processed only when ShowDialog returns true; otherwise null is
        /// returned.
        /// </summary>
        [Obsolete("Re-model command to SelectFromDialogAndProcessCmd")]
        private static IEnumerable<ViewModel> OpenDiagram(ViewModel contextViewModel, EntityId entityIdToFindDiagramsFor, object contextView, String modelServiceId, String operationId, bool executeAsync, List<DiagramViewModel> excludeDiagrams, bool openDiagramAfterSelection) {
            SelectDiagramsDialogModel resultView = QueryDialog(modelServiceId, operationId, contextViewModel, entityIdToFindDiagramsFor, executeAsync);

            SetupDialog(resultView, excludeDiagrams);
            if (ViewModelService.ViewService.ShowDialog(resultView, contextView)) {
                return ProcessSelection(resultView, openDiagramAfterSelection);
            }
            return null;
        }

        /// <summary>
        /// Unlike the other QueryDialog, this one casts directly instead of using as, forwards
        /// executeAsync, and does not remove the context node's parent diagram.
        /// </summary>
        [Obsolete("Re-model command to SelectFromDialogAndProcessCmd")]
        public static SelectDiagramsDialogModel QueryDialog(string modelServiceId, string operationId, ViewModel contextViewModel, EntityId entityIdToFindDiagramsFor, bool executeAsync) {
            IEnumerable<ViewModel> inputViewModels = GetInputViewModels(contextViewModel, entityIdToFindDiagramsFor);

            // Discard progress events for this service, if progress is available, the calling context should be responsible for showing progress
            return (SelectDiagramsDialogModel)ViewModelService.ExecuteOperation(modelServiceId, operationId, contextViewModel, inputViewModels, Enumerable.Empty<Filter>(), new List<ViewModel>(), executeAsync);
        }
        #endregion
    }
}
