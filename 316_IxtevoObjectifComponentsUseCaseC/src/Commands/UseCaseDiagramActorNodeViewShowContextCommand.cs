/*
 * Adds the context of a use case diagram actor node, meaning the related elements picked in a
 * dialog, each added as a new node linked to the actor by a new edge. BuildContext walks the
 * dialog's selected entries and appends to the node and edge lists the caller passes in.
 * GetAvailableBuilderInformation lists the node-context and edge builders this diagram offers, and
 * GetNodeSemanticElementInformation reports the actor's semantic element id. The service and
 * operation names at the end are the same as those of the persona command.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

public class UseCaseDiagramActorNodeViewShowContextCommand :
    ShowNodeContextCommand<UseCaseDiagramActorNodeViewModel>
{
    /// <inheritdoc/>
    protected override void BuildContext(
        DiagramViewModel diagramViewModel,
        ViewModel nodeContextViewModel,
        UseCaseDiagramActorNodeViewModel contextViewModel,
        List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
        List<GraphEdgeViewModel> linksToInsert)
    {
        // The dialog model must be a ShowNodeContextDialogModel, or the cast throws. Unticked
        // entries are skipped, so an empty selection leaves both lists unchanged.
        var selectedEntries = ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected);
        foreach (var entry in selectedEntries)
        {
            // The node must exist before its edge can be built, so this call comes first. It also
            // reports through extensionDirection which way the node extends from the actor.
            var node = this.BuildNodeByExtension(
                diagramViewModel,
                entry.OtherElementViewDataFullName,
                entry.OtherElementId,
                entry.DirectionName,
                out var extensionDirection);

            // The node is stored with its direction so the insert step knows where to place it.
            nodesToInsert.Add(new(node, extensionDirection));

            // The edge runs between the actor node and the new node, using the relationship name,
            // direction and id from the same entry.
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
        // Nothing here runs until the returned sequence is enumerated, because the method yields
        // its results.
        var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

        foreach (var builder in nodeContextBuilders)
        {
            var result = new NodeContextElementInformationViewModel();
            result.InitNew();
            result.ViewDataFullName = builder.GetNodeContextViewDataFullName();
            yield return result;
        }

        // The relationship entries are yielded only after every node-context entry.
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
        UseCaseDiagramActorNodeViewModel contextViewModel)
    {
        // The result carries only the semantic element id of the actor's element.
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
