/*
 * Builds the context of a goal node from the entries selected in a show-context dialog. Each
 * selected entry becomes a new neighbouring node, paired with its direction, and an edge joining
 * it to the goal node. Repeated edges are then dropped. The class also lists the node and edge
 * builders available for the diagram, packs the goal node's semantic element id, and clears
 * temporary goal-and links and temporary unique parts from a goal diagram.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram.Commands;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Commands;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewModels.Commands
{
    [CommandPosition(500)]
    public class GoalNodeViewShowContextCommand : ShowNodeContextCommand<GoalNodeViewModel>
    {
        /// <summary>
        /// Fills nodesToInsert and linksToInsert in place, in the order of the selected entries.
        /// Anything the lists already held stays and also goes through the duplicate-edge pass at
        /// the end.
        /// </summary>
        protected override void BuildContext(DiagramViewModel diagramViewModel,
                                             ViewModel nodeContextViewModel,
                                             GoalNodeViewModel contextViewModel,
                                             List<KeyValuePair<GraphNodeViewModel, Direction>> nodesToInsert,
                                             List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException if nodeContextViewModel is not a
            // ShowNodeContextDialogModel. Unselected entries are skipped, so with none selected no
            // node or edge is added.
            foreach (ShowNodeContextEntryViewModel entry in ((ShowNodeContextDialogModel)nodeContextViewModel)
                .Entries.Where(c => c.IsSelected))
            {
                Direction direction;
                // The node's direction comes back through the out parameter, and the node is
                // paired with that same value below.
                GraphNodeViewModel nodeViewModel = BuildNodeByExtension(diagramViewModel, entry.OtherElementViewDataFullName, entry.OtherElementId, entry.DirectionName, out direction);
                nodesToInsert.Add(new KeyValuePair<GraphNodeViewModel, Direction>(nodeViewModel, direction));

                // The edge runs from the goal node to the node just built, so it must come after
                // it, and uses the entry's relationship view data name, direction name and
                // relationship id.
                GraphEdgeViewModel linkViewModel = BuildEdgeByExtension(diagramViewModel, contextViewModel, nodeViewModel, entry.RelationshipViewDataFullName, entry.DirectionName, entry.RelationshipId);
                linksToInsert.Add(linkViewModel);
            }
            // Runs once after all entries, so repeats across different entries and earlier list
            // contents are removed too.
            RemoveDuplicantViewModels(linksToInsert);
        }

        /// <summary>
        /// Keeps the first occurrence of each edge and removes later ones equal under ==,
        /// preserving order. Example: [A, B, A, A] loses index 2 twice and becomes [A, B]. Lists
        /// with zero or one item are untouched, because the outer loop stops at Count - 1.
        /// </summary>
        private static void RemoveDuplicantViewModels(List<GraphEdgeViewModel> linksToInsert)
        {
            for (int listIndex = 0; listIndex < linksToInsert.Count - 1; listIndex++)
            {
                for (int currentListIndex = listIndex + 1; currentListIndex < linksToInsert.Count; currentListIndex++)
                {
                    if (linksToInsert[listIndex] == linksToInsert[currentListIndex])
                    {
                        linksToInsert.RemoveAt(currentListIndex);
                        // Stepping back after RemoveAt makes the next pass check the item that
                        // shifted into the freed slot, so adjacent repeats are not skipped.
                        --currentListIndex;
                    }
                }
            }
        }
        /// <summary>
        /// Lazy iterator: all node-builder items are yielded before the edge builders are
        /// requested.
        /// </summary>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            IEnumerable<IDiagramNodeContextBuilder> nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder nodeContextBuilder in nodeContextBuilders)
            {
                NodeContextElementInformationViewModel view_key_view_id_view_model = new NodeContextElementInformationViewModel();
                // Each item is a new view model, initialised with InitNew(null) before its name is
                // set.
                view_key_view_id_view_model.InitNew(null);

                view_key_view_id_view_model.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();

                yield return view_key_view_id_view_model;
            }

            IEnumerable<IDiagramEdgeContextBuilder> edgeBuilders = DiagramContextService.GetDiagramEdgeBuilders(diagramViewModel);
            foreach (IDiagramEdgeContextBuilder edgeBuilder in edgeBuilders)
            {
                NodeContextRelationshipInformationViewModel view_key_view_id_view_model = new NodeContextRelationshipInformationViewModel();
                view_key_view_id_view_model.InitNew(null);

                view_key_view_id_view_model.ViewDataFullName = edgeBuilder.GetRelationshipViewDataFullName();

                yield return view_key_view_id_view_model;
            }
        }
        /// <summary>
        /// Acts only on a GoalDiagramWindowModel. Temporary links are removed whole; in the others,
        /// only temporary unique parts under the topmost shared part go.
        /// </summary>
        protected override void ClearTempLinksAndParts(DiagramViewModel diagramViewModel)
        {
            if (diagramViewModel is GoalDiagramWindowModel )
            {
                GoalDiagramWindowModel goalDiagram = (GoalDiagramWindowModel)diagramViewModel;
                // Removals are gathered first and applied after the loop, so GoalAndLinks is not
                // changed while foreach enumerates it.
                List<GoalAndLinkViewModel> goalAndLinkToRemove = new List<GoalAndLinkViewModel>();
                foreach (GoalAndLinkViewModel goalAndLink in goalDiagram.GoalAndLinks)
                {
                    if (goalAndLink.IsTemporary)
                    {
                        goalAndLinkToRemove.Add(goalAndLink);
                    }
                    else if (goalAndLink.TopmostGoalAndSharedPart != null)
                    {
                        //find unique part candidates to remove
                        List<GoalAndUniquePartViewModel> uniquePartsToRemove = new List<GoalAndUniquePartViewModel>();
                        foreach (GoalAndUniquePartViewModel goalAndUnique in goalAndLink.TopmostGoalAndSharedPart.UniqueGoalAndParts)
                        {
                            if (goalAndUnique.IsTemporary)
                            {
                                uniquePartsToRemove.Add(goalAndUnique);
                            }
                        }
                        //remove unique part candidates from goal based link
                        foreach (GoalAndUniquePartViewModel goalAndUnique in uniquePartsToRemove)
                        {
                            goalAndLink.TopmostGoalAndSharedPart.RemoveItemFromUniqueGoalAndParts(goalAndUnique);
                        }
                    }
                }

                foreach (GoalAndLinkViewModel link in goalAndLinkToRemove)
                {
                    goalDiagram.RemoveItemFromGoalAndLinks(link);
                }
            }
        }
        /// <summary>
        /// Returns a fresh information object holding only the node's semantic element id.
        /// </summary>
        protected override ViewModel GetNodeSemanticElementInformation(GoalNodeViewModel contextViewModel)
        {
            NodeContextInformationViewModel view_key_view_id_view_model = new NodeContextInformationViewModel();
            view_key_view_id_view_model.InitNew(null);

            view_key_view_id_view_model.SemanticElementId = contextViewModel.SemanticElementId;
            return view_key_view_id_view_model;
        }
        /// <summary>
        /// Fixed identifier strings for the base command; the stakeholder commands return the same
        /// four values.
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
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
    }
}
