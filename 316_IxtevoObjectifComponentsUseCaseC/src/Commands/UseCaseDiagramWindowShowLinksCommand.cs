/*
 * Adds edges for chosen relationships across a whole use case diagram instead of a single node.
 * BuildLinks goes through the dialog's entries. For each entry it finds the first edge builder
 * that accepts the relationship, then builds links from every diagram node that shows the entry's
 * context element. GetNodesSemanticElementInformation produces one id record per node, and
 * GetAvailableBuilderInformation lists the builders. It names a different context operation from
 * the per-node commands.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Commands;

using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

public class UseCaseDiagramWindowShowLinksCommand :
    ShowDiagramNodesContextLinksCommand<UseCaseDiagramWindowModel>
{
    /// <inheritdoc/>
    protected override IEnumerable<GraphEdgeViewModel> BuildLinks(
        ViewModel nodeContextViewModel,
        UseCaseDiagramWindowModel contextViewModel)
    {
        // The cast throws unless the model is a ShowNodeContextDialogModel. Every entry is
        // processed here, with no check of IsSelected.
        var vm = (ShowNodeContextDialogModel)nodeContextViewModel;
        foreach (var entry in vm.Entries)
        {
            // The edge builders are fetched again for each entry.
            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);

            // First throws InvalidOperationException if no builder accepts the relationship name.
            var contextBuilder = edgeBuilders.First(c => c.CanBuildContextEdge(entry.RelationshipViewDataFullName));

            // An element can appear on more than one node. For example, if the context element is
            // shown twice, the same entry builds its edges twice, once from each node.
            var nodes = contextViewModel.Nodes.Where(
                n => n.SemanticElementId == entry.ContextElementId);

            foreach (var node in nodes)
            {
                var edges = this.BuildLinksByExtension(
                    contextBuilder,
                    contextViewModel,
                    entry.DirectionName,
                    entry.RelationshipId,
                    entry.OtherElementId,
                    node);

                foreach (var edge in edges)
                {
                    // Edges are yielded one at a time, so the building happens while the caller
                    // enumerates.
                    yield return edge;
                }
            }
        }
    }

    /// <inheritdoc/>
    protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(
        UseCaseDiagramWindowModel contextViewModel)
    {
        // This is an iterator: the builders are only queried once its result is enumerated.
        var nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(contextViewModel);

        foreach (var builder in nodeContextBuilders)
        {
            var result = new NodeContextElementInformationViewModel();
            result.InitNew();
            result.ViewDataFullName = builder.GetNodeContextViewDataFullName();
            yield return result;
        }

        var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
        foreach (var builder in edgeBuilders)
        {
            var result = new NodeContextRelationshipInformationViewModel();
            result.InitNew();
            result.ViewDataFullName = builder.GetRelationshipViewDataFullName();
            yield return result;
        }
    }

    /// <inheritdoc/>
    protected override IEnumerable<ViewModel> GetNodesSemanticElementInformation(
        UseCaseDiagramWindowModel contextViewModel)
    {
        // One information record is yielded per node. If two nodes share a semantic element, that
        // id appears twice.
        var nodes = contextViewModel.GetNodes();
        foreach (var node in nodes)
        {
            var nodeContextInfo = new NodeContextInformationViewModel();
            nodeContextInfo.InitNew();
            nodeContextInfo.SemanticElementId = node.SemanticElementId;
            yield return nodeContextInfo;
        }
    }

    /// <inheritdoc/>
    protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";

    /// <inheritdoc/>
    protected override string DiagramServiceId =>
        "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

    /// <inheritdoc/>
    protected override string GetContextRelationshipsOperationId =>
        "GetDiagramContextRelationships";

    /// <inheritdoc/>
    protected override string DiagramContextCommandsServiceId =>
        "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
}
