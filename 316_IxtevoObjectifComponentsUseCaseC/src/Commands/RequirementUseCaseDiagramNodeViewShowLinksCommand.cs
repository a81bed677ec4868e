/*
 * Draws extra links from a requirement node on a use case diagram to elements already present,
 * based on the relationship entries the user selects in a show-context dialog. Unlike the
 * show-context command it inserts no new nodes. Each selected entry is resolved to an edge
 * builder, which produces the edges to add. The builder list and semantic element information are
 * built the same way as in that command, and the service and operation names are again fixed
 * string literals.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands
{
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaDiagram.Commands;
    using Ixtevo.RiaFramework.RiaViewModel;
    using Ixtevo.RiaFramework.RiaViewData;

    /// <summary>
    /// Contains implementation details for <see cref="RequirementUseCaseDiagramNodeViewShowLinksCommand"/>.
    /// </summary>
    public class RequirementUseCaseDiagramNodeViewShowLinksCommand : ShowNodeContextLinksCommand<RequirementUseCaseDiagramNodeViewModel>
    {
        /// <summary>
        /// Defines the name of the DiagramContextCommandsService.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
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
        /// Builds the contextual links.
        /// </summary>
        /// <param name="nodeContextViewModel">The node context view model.</param>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <param name="contextViewModel">The context view model.</param>
        /// <param name="linksToInsert">The links to be inserted.</param>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel, RequirementUseCaseDiagramNodeViewModel contextViewModel, System.Collections.Generic.List<Ixtevo.RiaFramework.RiaDiagram.GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException if the dialog model is of any other type. Only
            // entries with IsSelected set are used, and if none are selected linksToInsert is left
            // unchanged.
            foreach (var showNodeContextEntryViewModel in ((Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where((c) => c.IsSelected))
            {
                // The edge builder is looked up for this diagram by the entry's relationship view
                // data name.
                var edgeContextBuilder = this.GetEdgeContextBuilder(diagramViewModel, showNodeContextEntryViewModel.RelationshipViewDataFullName);

                var graphEdgeViewModels = this.BuildLinksByExtension(edgeContextBuilder, diagramViewModel, showNodeContextEntryViewModel.DirectionName, showNodeContextEntryViewModel.RelationshipId, showNodeContextEntryViewModel.OtherElementId, contextViewModel);

                // BuildLinksByExtension returns a collection, so one entry can add however many
                // edges it returns, appended in the order returned. Example: two selected entries
                // returning one and two edges add three edges.
                linksToInsert.AddRange(graphEdgeViewModels);
            }
        }

        /// <summary>
        /// Gets the available builder information.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model.</param>
        /// <returns>The <see cref="IEnumerable<ViewModel>" />.</returns>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(Ixtevo.RiaFramework.RiaDiagram.DiagramViewModel diagramViewModel)
        {
            // This is an iterator, so nothing runs until the result is enumerated, and each
            // enumeration asks the context service for the builders again. Node builder entries
            // come before relationship builder entries.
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
                // Relationship builders named exactly "ChildPackagesRelationship" are skipped.
                // Example: three edge builders, one with that name, add only two relationship
                // entries.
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
            // A new information model is built on every call; only the clicked node's semantic
            // element id is copied into it, after InitNew.
            var nodeContextInformationViewModel = new Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.NodeContextInformationViewModel();
           

            nodeContextInformationViewModel.InitNew(null);
			
            nodeContextInformationViewModel.SemanticElementId = contextViewModel.SemanticElementId;



            return nodeContextInformationViewModel;
        }
    }
}
