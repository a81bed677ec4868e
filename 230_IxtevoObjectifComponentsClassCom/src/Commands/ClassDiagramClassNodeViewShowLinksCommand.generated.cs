/*
 * Adds links from a class node to elements chosen by the user, without creating any new nodes.
 * GetAvailableBuilderInformation lists every node context builder and edge builder for the
 * diagram. GetNodeSemanticElementInformation wraps the node's semantic element id.
 * BuildContextLinks later reads the selected dialog entries, looks up the matching edge builder
 * for each, and collects the links it builds. The service and operation identifiers at the end are
 * plain strings handed to the base command.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels.Extensions;
using Ixtevo.RiaFramework.RiaDiagram.Commands;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Commands
{
    /// <summary>
    /// Command for building links in a diagram view model's context of type "ClassDiagramClassNode".
    /// </summary>
    [CommandPosition(500)]
    public class ClassDiagramClassNodeViewShowLinksCommand : ShowNodeContextLinksCommand<ClassDiagramClassNodeViewModel>
    {
        #region ShowNodeContextLinkCommand Overrides

        /// <summary>
        /// Builds the links for this given view model's element.
        /// </summary>
        /// <param name="nodeContextViewModel">The view model used for handling user settings.</param>
        /// <param name="diagramViewModel">The diagram view model owning this context view model.</param>
        /// <param name="contextViewModel">The context view model, whose potential context will be built.</param>
        /// <param name="linksToInsert">The links that will be inserted in the current view model's diagram.</param>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, ClassDiagramClassNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // nodeContextViewModel has to be a ShowNodeContextDialogModel or the cast throws;
            // unselected entries contribute nothing.
            foreach (var entryInformation in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The edge builder is chosen by the relationship's view data full name, so that
                // name must match the one a registered edge builder reports.
                IDiagramEdgeContextBuilder edgeBuilder = GetEdgeContextBuilder(diagramViewModel, entryInformation.RelationshipViewDataFullName);
                // Unlike the context command, one entry can yield any number of links, including
                // none, all tied to the entry's relationship and other element.
                IEnumerable<GraphEdgeViewModel> newLinks = BuildLinksByExtension(edgeBuilder, diagramViewModel, entryInformation.DirectionName, entryInformation.RelationshipId, entryInformation.OtherElementId, contextViewModel);
                // AddRange appends all links from this entry, so an entry producing two links
                // grows linksToInsert by two.
                linksToInsert.AddRange(newLinks);
            }
        }

        /// <summary>
        /// Returns <code>NodeContextInformationViewModel</code>.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(ClassDiagramClassNodeViewModel contextViewModel)
        {
            var nodeSemanticElementInformation = new NodeContextInformationViewModel();
            nodeSemanticElementInformation.InitNew();
            // Only the semantic element id is set, after InitNew.
            nodeSemanticElementInformation.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeSemanticElementInformation;
        }

        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // Iterator method: the service calls happen lazily during enumeration, not when the
            // method is called.
            IEnumerable<IDiagramNodeContextBuilder> nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder nodeBuilder in nodeBuilders)
            {
                var contextEntry = new NodeContextElementInformationViewModel();
                contextEntry.InitNew();
                contextEntry.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return contextEntry;
            }

            // Relationship entries follow all element entries in the yielded sequence.
            IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder edgeBuilder in edgeBuilders)
            {
                var contextEntry = new NodeContextRelationshipInformationViewModel();
                contextEntry.InitNew();
                contextEntry.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
                yield return contextEntry;
            }
        }

        #endregion

        #region Overridable Service and Operation Identifier

        protected override string DiagramContextCommandsServiceId
        {
            // Identifiers are plain strings, so a renamed service or operation goes unnoticed by
            // the compiler.
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }
        }

        protected override string GetContextRelationshipsOperationId
        {
            get { return "GetContextRelationships"; }
        }

        protected override string DiagramServiceId
        {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
        }

        protected override string InsertOperationId
        {
            get { return "InsertIntermediaryNodesAndEdges"; }
        }

        #endregion
    }
}
