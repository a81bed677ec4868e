/*
 * Adds edges between an actor node and elements already shown on the diagram, for the
 * relationships the user ticks in a dialog. No nodes are created here: BuildContextLinks only
 * appends edges to the caller's list. For each ticked entry it picks the edge builder that matches
 * the relationship name and lets it build the links. The builder listing and the semantic element
 * id are produced the same way as in the context commands.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;

using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewData;

public class UseCaseDiagramActorNodeViewShowLinksCommand :
    ShowNodeContextLinksCommand<UseCaseDiagramActorNodeViewModel>
{
    /// <inheritdoc/>
    protected override void BuildContextLinks(
        ViewModel nodeContextViewModel,
        DiagramViewModel diagramViewModel,
        UseCaseDiagramActorNodeViewModel contextViewModel,
        List<GraphEdgeViewModel> linksToInsert)
    {
        // Here the dialog model comes first and the diagram second, the reverse of the parameter
        // order in BuildContext. The cast fails for any model other than
        // ShowNodeContextDialogModel.
        var selectedEntries = ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected);
        foreach (var entry in selectedEntries)
        {
            // The edge builder is chosen by the entry's relationship view data name, so each entry
            // can use a different builder.
            var contextBuilder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);

            // Unlike BuildEdgeByExtension, this call takes the id of the other element and not a
            // node, and can return several edges.
            var edges = this.BuildLinksByExtension(
                contextBuilder,
                diagramViewModel,
                entry.DirectionName,
                entry.RelationshipId,
                entry.OtherElementId,
                contextViewModel);

            // AddRange keeps every edge the builder returned, which may be none.
            linksToInsert.AddRange(edges);
        }
    }

    /// <inheritdoc/>
    protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(
        DiagramViewModel diagramViewModel)
    {
        // The result is lazy, so builders are queried only while the caller enumerates.
        var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(
            diagramViewModel);

        foreach (var builder in nodeContextBuilders)
        {
            var result = new NodeContextElementInformationViewModel();
            result.InitNew();
            result.ViewDataFullName = builder.GetNodeContextViewDataFullName();
            yield return result;
        }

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
        // Only the actor's semantic element id is passed on.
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
