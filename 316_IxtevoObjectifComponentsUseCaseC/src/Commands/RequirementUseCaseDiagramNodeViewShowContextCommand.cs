/*
 * Adds context around a requirement node on a use case diagram. For each relationship entry the
 * user selects in a show-context dialog, it builds the other element as a new intermediary node
 * plus an edge from the clicked node to it. The four string properties supply the base command
 * with fixed service and operation names as plain text. GetAvailableBuilderInformation lists the
 * node and relationship builders registered for the diagram, and GetNodeSemanticElementInformation
 * carries the clicked node's semantic element id. BuildContext then turns the selected entries
 * into the nodes and edges to insert.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Contains implementation details for <see cref="RequirementUseCaseDiagramNodeViewShowContextCommand"/>.
    /// </summary>
    public class RequirementUseCaseDiagramNodeViewShowContextCommand : ShowNodeContextCommand<RequirementUseCaseDiagramNodeViewModel>
    {
        /// <summary>
        /// Defines the name of the DiagramContextCommandsService.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            // Fully qualified type name returned as a literal, so renaming or moving that service
            // is not caught by the compiler; the show-links command repeats the same literal.
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }
        }

        /// <summary>
        /// Defines the name of the GetContextRelationships operation.
        /// </summary>
        protected override string GetContextRelationshipsOperationId
        {
            get { return "GetContextRelationships"; }
        }

        /// <summary>
        /// Defines the name of the DiagramService.
        /// </summary>
        protected override string DiagramServiceId
        {
            get { return"Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
        }

        /// <summary>
        /// Defines the name of the InsertIntermediaryNodesAndEdges operation.
        /// </summary>
        protected override string InsertOperationId
        {
            get { return "InsertIntermediaryNodesAndEdges"; }
        }

        /// <summary>
        /// Builds the intermediary contextual nodes and links.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <param name="nodeContextViewModel">The node context view model.</param>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="nodesToInsert">The nodes to insert.</param>
        /// <param name="linksToInsert">The links to insert.</param>
        protected override void BuildContext(
            Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel,
            ViewModel nodeContextViewModel,
            RequirementUseCaseDiagramNodeViewModel contextViewModel,
            System.Collections.Generic.List<System.Collections.Generic.KeyValuePair<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel, Ixtevo.RiaFramework.RiaDiagram.Direction>> nodesToInsert,
            System.Collections.Generic.List<Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException if the dialog model is of any other type. Only
            // entries with IsSelected set are processed, and with none selected both lists are
            // left as they were. Example: five entries with two selected add exactly two node
            // pairs and two edges, one of each per entry, in the same order.
            foreach (var showNodeContextEntryViewModel in ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where((c) => c.IsSelected))
            {
                Ixtevo.RiaFramework.RiaDiagram.Direction direction;
                // Builds the other element as a node from its view data name and id. The direction
                // comes back through the out parameter and is only set after this call, so the
                // node and direction are paired on the next line.
                var intermediaryNodeViewModel = this.BuildNodeByExtension(diagramViewModel, showNodeContextEntryViewModel.OtherElementViewDataFullName, showNodeContextEntryViewModel.OtherElementId, showNodeContextEntryViewModel.DirectionName, out direction);
                nodesToInsert.Add(new System.Collections.Generic.KeyValuePair<Ixtevo.RiaFramework.RiaDiagram.GraphNodeViewModel, Ixtevo.RiaFramework.RiaDiagram.Direction>(intermediaryNodeViewModel, direction));

                // The edge runs from the clicked node to the intermediary node just created, using
                // the entry's relationship type, direction and id, so it has to be built after
                // that node.
                Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel edgeViewModel = this.BuildEdgeByExtension(diagramViewModel, contextViewModel, intermediaryNodeViewModel, showNodeContextEntryViewModel.RelationshipViewDataFullName, showNodeContextEntryViewModel.DirectionName, showNodeContextEntryViewModel.RelationshipId);

                linksToInsert.Add(edgeViewModel);
            }
        }

        /// <summary>
        /// Gets the available builder information.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <returns>The <see cref="IEnumerable<ViewModel>" />.</returns>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel)
        {
            // This is an iterator, so nothing here runs until the caller enumerates the result,
            // and every enumeration queries the context service again. Node builders are yielded
            // first, then relationship builders.
            var nodeBuilders = Ixtevo.RiaFramework.RiaDiagram.DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

            foreach (var nodeContextBuilder in nodeBuilders)
            {
                var nodeContextElementInformationViewModel = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextElementInformationViewModel();
              

                nodeContextElementInformationViewModel.InitNew(null);
			
                nodeContextElementInformationViewModel.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();

                yield return nodeContextElementInformationViewModel;
            }

            var edgeBuilders = Ixtevo.RiaFramework.RiaDiagram.DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);

            foreach (var edgeContextBuilder in edgeBuilders)
            {
                string relationshipViewDataFullName = edgeContextBuilder.GetRelationshipViewDataFullName();
                // Relationship builders whose view data name is exactly
                // "ChildPackagesRelationship" are left out. Example: two node builders and three
                // edge builders, one with that name, yield four entries in all.
                if (relationshipViewDataFullName == "ChildPackagesRelationship")
                {
                    continue;
                }

                var nodeContextRelationshipInformationViewModel = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextRelationshipInformationViewModel();
              

                nodeContextRelationshipInformationViewModel.InitNew(null);
			
                nodeContextRelationshipInformationViewModel.ViewDataFullName = relationshipViewDataFullName;

                yield return nodeContextRelationshipInformationViewModel;
            }
        }

        /// <summary>
        /// Gets the node semantic element information.
        /// </summary>
        /// <param name="contextViewModel">The context view model.</param> 
        /// <returns>The <see cref="ViewModel" />.</returns>
        protected override RiaFramework.RiaViewModel.ViewModel GetNodeSemanticElementInformation(RequirementUseCaseDiagramNodeViewModel contextViewModel)
        {
            // A new information model is created on each call, and only the clicked node's
            // semantic element id is copied into it, after InitNew.
            var nodeContextInformationViewModel = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel();
           

            nodeContextInformationViewModel.InitNew(null);
			
            nodeContextInformationViewModel.SemanticElementId = contextViewModel.SemanticElementId;
             



            return nodeContextInformationViewModel;
        }
    }
}
