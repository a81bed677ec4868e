using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Extensions;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewModels.Commands
{
    /// <summary>
    /// Command for showing node views in the diagram.
    /// </summary>
    [CommandPosition(400)]
    public class SignalNodeViewShowContextCommand : ShowNodeContextCommand<SignalNodeViewModel>
    {
        #region protected methods

        /// <summary>
        /// Build the context.
        /// The nodes created will be inserted on the other side of the link.
        /// If the context model contained 1 parent node link or 2 nodes are opposite then they will be connected
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model where the node was selected.</param>
        /// <param name="nodeContextViewModel">The node context view model.</param>
        /// <param name="contextViewModel">The context view model that causes this node context.</param>
        /// <param name="nodesToInsert">The nodes to insert entities collection.</param>
        /// <param name="linksToInsert">The links to insert entities collection.</param>
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, SignalNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // Unselected entries are skipped, and an empty selection adds nothing. A dialog model
            // of any type other than ShowNodeContextDialogModel makes the cast throw
            // InvalidCastException.
            foreach (ShowNodeContextEntryViewModel i in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c=>c.IsSelected))
            {
                Direction direction;
                // No owner id is passed, so the signal's related elements are placed as standalone
                // nodes.
                GraphNodeViewModel node = BuildNodeByExtension(diagramViewModel, i.OtherElementViewDataFullName,
                    i.OtherElementId, i.DirectionName, out direction);
                // Node n and link n always come from the same entry because both are appended in
                // the same iteration.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(node, direction));
                
                // Each link runs from the signal node to the new node, with its kind and direction
                // set by the entry.
                GraphEdgeViewModel link = BuildEdgeByExtension(diagramViewModel, contextViewModel, node, i.RelationshipViewDataFullName
                    , i.DirectionName, i.RelationshipId);
                
                linksToInsert.Add(link);
            }
        }
        
        #endregion

        #region node viewmodel information context entry

        /// <summary>
        /// Get available builder information of this diagram.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model where the node was selected.</param>
        /// <returns>the available builder information.</returns>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // The method is lazy, so each enumeration re-queries the service. Node kinds are all
            // yielded before any relationship kinds.
            IEnumerable<IDiagramNodeContextBuilder> diagramNodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder contextBuilder in diagramNodeContextBuilders)
            {
                var viewModel = new NodeContextElementInformationViewModel();
                viewModel.InitNew(null);
                viewModel.ViewDataFullName = contextBuilder.GetNodeContextViewDataFullName();
                yield return viewModel;
            }

            // Relationship kinds get their own view model type so consumers can tell them from
            // element kinds.
            IEnumerable<IDiagramEdgeContextBuilder> diagramEdgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel); 
            foreach (IDiagramEdgeContextBuilder contextBuilder in diagramEdgeBuilders)
            {
                var viewModel = new NodeContextRelationshipInformationViewModel();
                viewModel.InitNew(null);
                viewModel.ViewDataFullName = contextBuilder.GetRelationshipViewDataFullName();
                yield return viewModel;
            }
        }
        
        /// <summary>
        /// Only the semantic id is forwarded. Related elements are resolved from the model element.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(SignalNodeViewModel contextViewModel)
        {
            var viewModel = new NodeContextInformationViewModel();
            viewModel.InitNew(null);
            viewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return viewModel;
        }
        #endregion

        #region overriden string constants

        /// <summary>
        /// The generic diagram service answers the relationship query, and the block diagram
        /// service handles insertion.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }
        }

        protected override string GetContextRelationshipsOperationId
        {
            get { return "GetContextRelationships"; }
        }

        protected override string DiagramServiceId
        {
            get { return "Ixtevo.Objectif.Components.BlockComponent.BlockServices.BlockDiagramService"; }
        }

        protected override string InsertOperationId
        {
            get { return "InsertIntermediaryNodesAndSubNodesAndEdges"; }
        }

        #endregion overriden string constants
    }
}
