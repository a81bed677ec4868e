/*
 * Adds the context of a use case node to a diagram, meaning related elements picked in a dialog,
 * each as a new node joined to the use case by an edge. BuildContext fills the caller's node and
 * edge lists from the dialog's ticked entries, and each entry contributes one node and one edge.
 * GetAvailableBuilderInformation and GetNodeSemanticElementInformation give the base command the
 * builder names available in this diagram and the use case's semantic element id. The service and
 * operation names match those of the actor and persona commands.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

public class UseCaseDiagramUseCaseNodeViewShowContextCommand :
    ShowNodeContextCommand<UseCaseDiagramUseCaseNodeViewModel>
{
    /// <inheritdoc/>
    protected override void BuildContext(
        DiagramViewModel diagramViewModel,
        ViewModel nodeContextViewModel,
        UseCaseDiagramUseCaseNodeViewModel contextViewModel,
        List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
        List<GraphEdgeViewModel> linksToInsert)
    {
        // The cast throws for any dialog model other than ShowNodeContextDialogModel. The Where
        // filter is lazy and is evaluated once, by the foreach.
        var selectedEntries = ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected);
        foreach (var entry in selectedEntries)
        {
            // The new node is built before the edge, since the edge needs both of its ends. Its
            // placement direction comes back through extensionDirection.
            var node = this.BuildNodeByExtension(
                diagramViewModel,
                entry.OtherElementViewDataFullName,
                entry.OtherElementId,
                entry.DirectionName,
                out var extensionDirection);

            // This is a KeyValuePair built with a target-typed new: the node is the key and its
            // direction is the value.
            nodesToInsert.Add(new(node, extensionDirection));

            // The edge connects the use case node to the new node. The relationship name,
            // direction and id all come from the same dialog entry.
            var edge = this.BuildEdgeByExtension(
                diagramViewModel,
                contextViewModel,
                node,
                entry.RelationshipViewDataFullName,
                entry.DirectionName,
                entry.RelationshipId);

            linksToInsert.Add(edge);
        }
    }

    /// <inheritdoc/>
    protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(
        DiagramViewModel diagramViewModel)
    {
        // Because this method yields, the service is only called once the caller enumerates the
        // result.
        var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

        foreach (var builder in nodeContextBuilders)
        {
            var result = new NodeContextElementInformationViewModel();
            result.InitNew();
            result.ViewDataFullName = builder.GetNodeContextViewDataFullName();
            yield return result;
        }

        // Edge builder entries follow all node-context entries in the yielded sequence.
        var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
        foreach (var builder in edgeBuilders)
        {
            var result = new NodeContextRelationshipInformationViewModel();
            result.InitNew();
            result.ViewDataFullName = builder.GetRelationshipViewDataFullName();
            yield return result;
        }
    }

    /// <inheritdoc/>
    protected override ViewModel GetNodeSemanticElementInformation(
        UseCaseDiagramUseCaseNodeViewModel contextViewModel)
    {
        // InitNew is called before the semantic element id is assigned.
        var result = new NodeContextInformationViewModel();
        result.InitNew();
        EntityId semanticElementId = contextViewModel.SemanticElementId;
        result.SemanticElementId = semanticElementId;
        return result;
    }

    /// <inheritdoc/>
    protected override string DiagramContextCommandsServiceId =>
        "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";

    /// <inheritdoc/>
    protected override string GetContextRelationshipsOperationId => "GetContextRelationships";

    /// <inheritdoc/>
    protected override string DiagramServiceId =>
        "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

    /// <inheritdoc/>
    protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";
}
