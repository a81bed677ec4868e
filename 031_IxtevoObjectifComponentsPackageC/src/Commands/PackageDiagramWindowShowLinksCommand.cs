/*
 * Supplies the package-diagram parts of a base command that shows context links around diagram
 * nodes. Two of these parts list what can be offered: one information entry per node and edge
 * context builder, and one per node on the diagram. BuildLinks turns each chosen entry of a
 * node-context dialog model into edges. It picks an edge builder for the entry and applies it to
 * every diagram node whose semantic element matches. The service and operation ids at the end name
 * the operations the base class invokes.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageViewModels.Commands
{
    /// <summary>
    /// Command to add context information to a package diagram.
    /// </summary>
    [CommandPosition(CommandPositionValues.Primary_00100)]
    public class PackageDiagramWindowShowLinksCommand : ShowDiagramNodesContextLinksCommand<PackageDiagramWindowModel>
    {
        /// <inheritdoc />
        protected override IEnumerable<GraphEdgeViewModel> BuildLinks(ViewModel nodeContextViewModel, PackageDiagramWindowModel contextViewModel)
        {
            // Because the method uses yield, this cast and every builder lookup happen only when
            // the caller enumerates. A view model of any other type throws InvalidCastException at
            // that point.
            var dialogModel = (ShowNodeContextDialogModel)nodeContextViewModel;

            foreach (var entry in dialogModel.Entries)
            {
                IDiagramEdgeContextBuilder contextBuilder;

                IEnumerable<IDiagramEdgeContextBuilder> diagramEdgeBuilders;

                // Entries with direction ParentAsPackage or Packages always use the containment
                // builder, whatever relationship they name. All other entries use the first
                // builder that reports it can build the entry's relationship view data.
                if (entry.DirectionName == "ParentAsPackage"
                    || entry.DirectionName == "Packages")
                {
                    diagramEdgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
                    // First throws InvalidOperationException when no builder matches, which ends
                    // the enumeration at this entry. The builder list is fetched again for every
                    // entry.
                    contextBuilder = diagramEdgeBuilders.First(c => c is ContainmentLinkContextBuilder);
                }
                else
                {
                    diagramEdgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
                    contextBuilder = diagramEdgeBuilders.First(c => c.CanBuildContextEdge(entry.RelationshipViewDataFullName));
                }

                // One element can appear as several nodes on the same diagram, and each of them
                // gets its own edges. An entry whose context element has no node on the diagram
                // yields nothing.
                var nodeViewModels = contextViewModel.Nodes.Where(n => n.SemanticElementId == entry.ContextElementId);
                foreach (var nodeViewModel in nodeViewModels)
                {
                    var edgeContexts = BuildLinksByExtension(contextBuilder, contextViewModel,
                        entry.DirectionName, entry.RelationshipId, entry.OtherElementId, nodeViewModel);

                    foreach (var edgeContext in edgeContexts)
                    {
                        yield return edgeContext;
                    }
                }
            }
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(PackageDiagramWindowModel contextViewModel)
        {
            // Node builders are reported first, then edge builders. Each is reported as a freshly
            // initialized information view model that carries only its view data full name.
            var nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(contextViewModel);
            foreach (var nodeBuilder in nodeBuilders)
            {
                var info = new NodeContextElementInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return info;
            }

            var edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(contextViewModel);
            foreach (var edgeBuilder in edgeBuilders)
            {
                // The ChildPackagesRelationship builder is skipped, so it never appears among the
                // listed relationships.
                if (edgeBuilder.GetRelationshipViewDataFullName() == "ChildPackagesRelationship")
                {
                    continue;
                }

                var info = new NodeContextRelationshipInformationViewModel();
                info.InitNew();
                info.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
                yield return info;
            }
        }

        /// <inheritdoc />
        protected override IEnumerable<ViewModel> GetNodesSemanticElementInformation(
            PackageDiagramWindowModel contextViewModel)
        {
            // Each node returned by GetNodes yields one entry carrying only its semantic element
            // id. Duplicates are not merged, so an element shown twice yields two entries.
            var nodes = contextViewModel.GetNodes();

            foreach (var element in nodes)
            {
                var nodeInformation = new NodeContextInformationViewModel();
                nodeInformation.InitNew();
                nodeInformation.SemanticElementId = element.SemanticElementId;

                yield return nodeInformation;
            }
        }

        /// <inheritdoc />
        protected override string InsertOperationId => "InsertIntermediaryNodesAndEdges";

        /// <inheritdoc />
        protected override string DiagramServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService";

        /// <inheritdoc />
        protected override string GetContextRelationshipsOperationId => "GetDiagramContextRelationships";

        /// <inheritdoc />
        protected override string DiagramContextCommandsServiceId => "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService";
    }
}
