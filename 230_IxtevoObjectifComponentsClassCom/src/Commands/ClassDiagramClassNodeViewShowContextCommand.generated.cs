/*
 * Builds context around a class node in a class diagram, turning the user's selections into new
 * nodes and the links that attach them to that class node. GetAvailableBuilderInformation lists
 * every node context builder and edge builder the diagram context service offers for the diagram.
 * GetNodeSemanticElementInformation wraps the node's semantic element id. BuildContext later reads
 * the selected entries from the dialog model and fills the two output lists that the caller
 * inserts. The service and operation identifiers at the end are plain strings handed to the base
 * command.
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
    /// Command for building a diagram view model's context of type "ClassDiagramClassNode".
    /// </summary>
    [CommandPosition(400)]
    public class ClassDiagramClassNodeViewShowContextCommand : ShowNodeContextCommand<ClassDiagramClassNodeViewModel>
    {
        #region ShowNodeContextCommand Overrides

        /// <summary>
        /// Builds the context for this given view model's semantic element and the user settings.
        /// </summary>
        /// <param name="diagramViewModel">The diagram view model of the current context view model.</param>
        /// <param name="nodeContextViewModel">The view model used for handling user settings.</param>
        /// <param name="contextViewModel">The context view model, whose potential context will be built.</param>
        /// <param name="nodesToInsert">The nodes that will be inserted in the current view model's diagram.</param>
        /// <param name="linksToInsert">The links that will be inserted in the current view model's diagram.</param>
        protected override void BuildContext(DiagramViewModel diagramViewModel, ViewModel nodeContextViewModel, ClassDiagramClassNodeViewModel contextViewModel, List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert, List<GraphEdgeViewModel> linksToInsert)
        {
            Direction insertDirection;
            // nodeContextViewModel must be a ShowNodeContextDialogModel, otherwise the cast
            // throws; unselected entries are skipped, so with three entries of which two are
            // selected, two nodes and two links are added.
            foreach (var entryInformation in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // insertDirection is declared once outside the loop but is overwritten by this out
                // argument on every pass, so each node is paired with its own direction.
                GraphNodeViewModel newNode = BuildNodeByExtension(diagramViewModel, entryInformation.OtherElementViewDataFullName, entryInformation.OtherElementId, entryInformation.DirectionName, out insertDirection);
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(newNode, insertDirection));
                // The link is built after the node because it needs newNode as its far end,
                // joining it to the context class node.
                GraphEdgeViewModel newLink = BuildEdgeByExtension(diagramViewModel, contextViewModel, newNode, entryInformation.RelationshipViewDataFullName, entryInformation.DirectionName, entryInformation.RelationshipId);
                // One node and one link are appended per selected entry, so nodesToInsert[i] and
                // linksToInsert[i] come from the same entry when both lists start out empty.
                linksToInsert.Add(newLink);
            }
        }

        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // Iterator method: the service is only queried when the caller enumerates, and
            // enumerating twice queries it twice.
            IEnumerable<IDiagramNodeContextBuilder> nodeBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder nodeBuilder in nodeBuilders)
            {
                var contextEntry = new NodeContextElementInformationViewModel();
                contextEntry.InitNew();
                contextEntry.ViewDataFullName = nodeBuilder.GetNodeContextViewDataFullName();
                yield return contextEntry;
            }

            // Relationship entries are yielded after all element entries, so with two node
            // builders and three edge builders the sequence holds five items and the first two are
            // element entries.
            IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder edgeBuilder in edgeBuilders)
            {
                var contextEntry = new NodeContextRelationshipInformationViewModel();
                contextEntry.InitNew();
                contextEntry.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();
                yield return contextEntry;
            }
        }

        /// <summary>
        /// Returns <code>NodeContextInformationViewModel</code>.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(ClassDiagramClassNodeViewModel contextViewModel)
        {
            var nodeSemanticElementInformation = new NodeContextInformationViewModel();
            nodeSemanticElementInformation.InitNew();
            // Only the semantic element id is carried; InitNew runs before the id is assigned.
            nodeSemanticElementInformation.SemanticElementId = contextViewModel.SemanticElementId;
            return nodeSemanticElementInformation;
        }

        #endregion

        #region Overridable Service and Operation Identifier

        protected override string DiagramContextCommandsServiceId
        {
            // Service and operation identifiers are plain strings, so renaming the target service
            // or operation is not caught at compile time.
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
