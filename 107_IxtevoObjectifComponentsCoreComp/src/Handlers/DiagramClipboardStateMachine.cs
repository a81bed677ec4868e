using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;

using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Handler;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Handlers
{
    /// <summary>
    /// Default implementation for diagram clipboard handlers.
    /// </summary>
    public class DiagramClipboardStateMachine
        : ExtendableClipboardStateMachine
    {
        /// <summary>
        /// The drag drop state machine type that will be instantiated.
        /// </summary>
        public Type DragDropStateMachineType { get; set; }

        /// <summary>
        /// Overrides the standard copy to clipboard behaviour for diagrams.
        /// </summary>
        /// <param name="semanticEventParams">Provides parameters associated with the interaction causing state machine execution.</param>
        /// <returns>Decides whether further state machines shall be executed.</returns>
        public override HandlerResponse CopyToClipboard(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // Diagrams copy and cut the same way; the cut flag from the parameters tells them
            // apart.
            return AddToClipboard(semanticEventParams);
        }

        /// <summary>
        /// Overrides the standard cut to clipboard behaviour for diagrams.
        /// </summary>
        /// <param name="semanticEventParams">Provides parameters associated with the interaction causing state machine execution.</param>
        /// <returns>Decides whether further state machines shall be executed.</returns>
        public override HandlerResponse CutToClipboard(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            return AddToClipboard(semanticEventParams);
        }

        private HandlerResponse AddToClipboard(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            // The cast yields null for other parameter types, so this handler expects
            // ClipboardEventParams.
            var clbParams = semanticEventParams as ClipboardEventParams;

            if (clbParams.ViewModel == null || clbParams.ViewModel.IsRevisionViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            var viewModelType = clbParams.ViewModel.GetType();

            // The selection is fetched by reflection, so any view model with a public
            // GetDiagramSelectedNodes method takes part; others are passed on to further state
            // machines.
            var methodInfo = viewModelType.GetMethod("GetDiagramSelectedNodes");

            if (methodInfo == null)
            {
                return HandlerResponse.Unhandled;
            }

            // The invoked method must return graph node view models, otherwise the cast gives
            // null.
            var viewModelsToCopy = methodInfo.Invoke(clbParams.ViewModel, new object[] { }) as IEnumerable<GraphNodeViewModel>;

            // An empty selection leaves the clipboard untouched and lets further state machines
            // handle the event.
            if (!viewModelsToCopy.Any())
            {
                return HandlerResponse.Unhandled;
            }

            // Nodes without a semantic element are skipped; the rest go to the clipboard as
            // element view models.
            ClipboardService.SetClipboardEntries(viewModelsToCopy.Select(n => n.SemanticElementId)
                                                                 .Where(id => id != null)
                                                                 .Select(id => ViewModelService.QueryViewModel<SimpleElementViewModel>(id)),
                                                 clbParams.IsCut);

            return HandlerResponse.Handled;
        }

        /// <summary>
        /// Overrides the standard paste to clipboard behaviour for diagrams.
        /// </summary>
        /// <param name="semanticEventParams">Provides parameters associated with the interaction causing state machine execution.</param>
        /// <returns>Decides whether further state machines shall be executed.</returns>
        public override HandlerResponse PasteFromClipboard(BaseSemanticStateMachine.BaseSemanticEventParams semanticEventParams)
        {
            var clbParams = semanticEventParams as ClipboardEventParams;

            if (clbParams.ViewModel == null || clbParams.ViewModel.IsRevisionViewModel)
            {
                return HandlerResponse.Unhandled;
            }

            var viewModelsFromClipboard = ClipboardService.GetViewModelsfromClipBoard();

            // Pasted items are placed like a drop at a fixed diagram position of 100, 100.
            var ddParams = new DragDropStateMachine.DropEventParams();
            ddParams.DragViewModels = viewModelsFromClipboard;
            ddParams.Position = new SemanticPoint(100, 100);

            // The drag drop type is set from outside, so temporary nodes are built by reflection
            // on its BuildTempNodes method.
            var methodInfo = DragDropStateMachineType.GetMethod("BuildTempNodes");

            if (methodInfo == null)
            {
                return HandlerResponse.Unhandled;
            }

            object ddIns = null;
            IEnumerable<ViewModel> tempVms = null;

            try
            {
                // A fresh drag drop instance is created on each paste; it must have a public
                // parameterless constructor.
                ddIns = Activator.CreateInstance(DragDropStateMachineType);
                tempVms = methodInfo.Invoke(ddIns, new object[] { clbParams.ViewModel, ddParams }) as IEnumerable<ViewModel>;

                // The temporary view models serve both as the input and as the view models
                // refreshed by the insert.
                ViewModelService.ExecuteOperation(DiagramServiceId,
                                                  InsertOperationId,
                                                  clbParams.ViewModel,
                                                  tempVms,
                                                  tempVms);
            }
            catch
            {
                // do not insert the entries if an error occured...
            }
            finally
            {
                // Temporary nodes are removed whether or not the insert succeeded, but only if
                // they were built.
                methodInfo = DragDropStateMachineType.GetMethod("RemoveTemporaryViewModels");

                if (methodInfo != null && ddIns != null && tempVms != null)
                {
                    methodInfo.Invoke(ddIns, new object[] { clbParams.ViewModel, tempVms });
                }
            }

            // Handled is returned even when building or inserting failed, so further state
            // machines do not run.
            return HandlerResponse.Handled;
        }

        private string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        private string InsertOperationId => "InsertIntermediaryNodesAndEdges";

        /// <summary>
        /// Gets a value indicating whether this instance is only available if the users has write access to the viewmodel.
        /// </summary>
        /// <value>
        ///   <c>true</c> if [view requires write access]; otherwise, <c>false</c>.
        /// </value>
        public override bool ViewRequiresWriteAccessKind => true;
    }
}
