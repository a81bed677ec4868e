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
    public class GeneralisationSetNodeViewShowContextCommand : ShowNodeContextCommand<GeneralisationSetNodeViewModel>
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
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, GeneralisationSetNodeViewModel contextViewModel,
            List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            // Only selected entries are built, so no selection means no nodes or links. The cast
            // throws InvalidCastException for any dialog model other than
            // ShowNodeContextDialogModel.
            foreach (ShowNodeContextEntryViewModel i in ((ShowNodeContextDialogModel) nodeContextViewModel).Entries.Where(c=>c.IsSelected))
            {
                Direction direction;
                // The owner id is not used here, so each related element is inserted at top level
                // next to the generalisation set.
                GraphNodeViewModel node = BuildNodeByExtension(diagramViewModel, i.OtherElementViewDataFullName,
                    i.OtherElementId, i.DirectionName, out direction);
                // The node and link lists are filled together, so index n in each comes from the
                // same entry.
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(node, direction));
                
                // Each link joins the generalisation set to the node just built, with its
                // direction taken from the entry.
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
            // This is deferred, so the builders are fetched when the result is enumerated, not
            // when the method is called. Element kinds come first, then relationship kinds.
            IEnumerable<IDiagramNodeContextBuilder> diagramNodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder contextBuilder in diagramNodeContextBuilders)
            {
                var viewModel = new NodeContextElementInformationViewModel();
                viewModel.InitNew(null);
                viewModel.ViewDataFullName = contextBuilder.GetNodeContextViewDataFullName();
                yield return viewModel;
            }

            // A separate view model type marks these entries as relationship kinds rather than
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
        /// The lookup of related elements is keyed on the semantic element id alone.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(GeneralisationSetNodeViewModel contextViewModel)
        {
            var viewModel = new NodeContextInformationViewModel();
            viewModel.InitNew(null);
            viewModel.SemanticElementId = contextViewModel.SemanticElementId;
            return viewModel;
        }
        #endregion

        #region overriden string constants

        /// <summary>
        /// Related elements are queried through the generic diagram context service, but the insert
        /// operation goes to the block diagram service.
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
