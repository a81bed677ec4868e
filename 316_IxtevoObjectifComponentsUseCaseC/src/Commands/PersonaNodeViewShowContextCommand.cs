/*
 * Adds the context of a persona node to a diagram, meaning the related elements the user picks in
 * a dialog, each shown as a new node with an edge back to the persona. BuildContext reads the
 * dialog's selected entries and fills the two caller-owned lists. GetAvailableBuilderInformation
 * and GetNodeSemanticElementInformation supply what the base command sends to the context service:
 * the builder names this diagram offers and the persona's semantic element id.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

public class PersonaNodeViewShowContextCommand : ShowNodeContextCommand<PersonaNodeViewModel>
{
    /// <inheritdoc/>
    protected override void BuildContext(
        DiagramViewModel diagramViewModel,
        ViewModel nodeContextViewModel,
        PersonaNodeViewModel contextViewModel,
        List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
        List<GraphEdgeViewModel> linksToInsert)
    {
        // The cast throws InvalidCastException if the dialog model is of any other type. Only
        // ticked entries count: with three entries of which two are ticked, two nodes and two
        // edges are added.
        var selectedEntries = ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected);
        foreach (var entry in selectedEntries)
        {
            // The node is built first because the edge below needs it as its other end. The
            // direction it is placed in is returned through extensionDirection.
            var node = this.BuildNodeByExtension(
                diagramViewModel,
                entry.OtherElementViewDataFullName,
                entry.OtherElementId,
                entry.DirectionName,
                out var extensionDirection);

            nodesToInsert.Add(new(node, extensionDirection));

            // The edge joins the persona node to the node just built, typed by the entry's
            // relationship name and direction.
            var edge = this.BuildEdgeByExtension(
                diagramViewModel,
                contextViewModel,
                node,
                entry.RelationshipViewDataFullName,
                entry.DirectionName,
                entry.RelationshipId);

            // Each selected entry adds exactly one node and one edge, so the two lists grow in
            // step.
            linksToInsert.Add(edge);
        }
    }

    /// <inheritdoc/>
    protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(
        DiagramViewModel diagramViewModel)
    {
        // This is an iterator, so the builders are only queried once the caller enumerates the
        // result.
        var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);

        foreach (var builder in nodeContextBuilders)
        {
            var result = new NodeContextElementInformationViewModel();
            result.InitNew();
            result.ViewDataFullName = builder.GetNodeContextViewDataFullName();
            yield return result;
        }

        // Edge builder entries always come after all node-context builder entries.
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
    protected override ViewModel GetNodeSemanticElementInformation(PersonaNodeViewModel contextViewModel)
    {
        // InitNew is called before the id is set, in the same order used for every info view model
        // in this file.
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
