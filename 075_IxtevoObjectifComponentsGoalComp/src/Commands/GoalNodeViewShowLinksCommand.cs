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
    /// <summary>
    /// The class is responsible to show links of goal node. This class inherits from the another class ShowNodeContextLinksCommand.
    /// </summary>
    [CommandPosition(400)]
    public class GoalNodeViewShowLinksCommand : ShowNodeContextLinksCommand<GoalNodeViewModel>
    {
        /// <summary>
        /// The purpose of the method is to build context links by the current selected extensions in the context node.
        /// </summary>
        /// <param name="nodeContextViewModel">To get the options from the node context</param>
        /// <param name="diagramViewModel">To get the diagram</param>
        /// <param name="contextViewModel">To build edge context for that node</param>
        /// <param name="linksToInsert">To get the links to be inserted</param>
        protected override void BuildContextLinks(ViewModel nodeContextViewModel, DiagramViewModel diagramViewModel, GoalNodeViewModel contextViewModel, List<GraphEdgeViewModel> linksToInsert)
        {
            // The cast throws InvalidCastException unless the dialog model is a
            // ShowNodeContextDialogModel. Only entries the user ticked are processed, in the
            // dialog's order.
            foreach (ShowNodeContextEntryViewModel entry in ((ShowNodeContextDialogModel)nodeContextViewModel).Entries.Where(c => c.IsSelected))
            {
                // The builder is chosen by the relationship view-data name of the entry, so each
                // selected relationship type may use a different edge builder.
                IDiagramEdgeContextBuilder builder = GetEdgeContextBuilder(diagramViewModel, entry.RelationshipViewDataFullName);

                // Candidates are built for the given direction, relationship id and other element,
                // relative to the goal node that opened the dialog.
                IEnumerable<GraphEdgeViewModel> candidates =
                    BuildLinksByExtension(builder, diagramViewModel, entry.DirectionName, entry.RelationshipId, entry.OtherElementId, contextViewModel);

                // Links from all entries are gathered first, so two entries can contribute the
                // same link; the pass below removes those repeats.
                linksToInsert.AddRange(candidates);
            }
            // This runs after every entry is added, so it also removes repeats across entries and
            // any repeats already in the list passed in.
            RemoveDuplicantViewModels(linksToInsert);
        }

        protected override void ClearTempLinksAndParts(DiagramViewModel diagramViewModel)
        {
            // Only goal diagrams hold the AND and OR link collections below; any other diagram
            // type is left unchanged.
            if (diagramViewModel is GoalDiagramWindowModel)
            {
                GoalDiagramWindowModel goalDiagram = (GoalDiagramWindowModel)diagramViewModel;

                // AND links are cleared before OR links; the two passes touch separate
                // collections, so their order does not affect the result.
                RemoveTemporaryAndLinkEdgeParts(goalDiagram);
                RemoveTemporaryOrLinkEdgeParts(goalDiagram);
            }
        }

        /// <summary>
        /// Removes temporary AND links from the diagram. For links that are kept, removes temporary
        /// unique parts under their topmost shared part.
        /// </summary>
        private void RemoveTemporaryAndLinkEdgeParts(GoalDiagramWindowModel goalDiagram)
        {
            // Items are collected first and removed afterwards, so no collection is changed while
            // its own foreach is reading it.
            List<GoalAndLinkViewModel> goalAndLinkToRemove = new List<GoalAndLinkViewModel>();
            foreach (GoalAndLinkViewModel goalAndLink in goalDiagram.GoalAndLinks)
            {
                // A temporary link is removed whole, so its parts are not checked one by one.
                if (goalAndLink.IsTemporary)
                {
                    goalAndLinkToRemove.Add(goalAndLink);
                }
                else if (goalAndLink.TopmostGoalAndSharedPart != null)
                {
                    //find unique part candidates to remove
                    List<GoalAndUniquePartViewModel> uniquePartsToRemove = new List<GoalAndUniquePartViewModel>();
                    // Temporary unique parts are gathered first and removed in a second loop,
                    // because removing them inside this foreach would change the collection it is
                    // reading.
                    foreach (GoalAndUniquePartViewModel goalAndUnique in goalAndLink.TopmostGoalAndSharedPart.UniqueGoalAndParts)
                    {
                        if (goalAndUnique.IsTemporary)
                        {
                            uniquePartsToRemove.Add(goalAndUnique);
                        }
                    }
                    //remove unique part candidates from goal and link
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

        /// <summary>
        /// Same steps as the AND pass, applied to OR links, their topmost OR shared part and its
        /// unique OR parts.
        /// </summary>
        private void RemoveTemporaryOrLinkEdgeParts(GoalDiagramWindowModel goalDiagram)
        {
            List<GoalOrLinkViewModel> goalOrLinkToRemove = new List<GoalOrLinkViewModel>();
            foreach (GoalOrLinkViewModel goalOrLink in goalDiagram.GoalOrLinks)
            {
                // A temporary OR link is removed whole; only a link that is kept has its unique
                // parts checked.
                if (goalOrLink.IsTemporary)
                {
                    goalOrLinkToRemove.Add(goalOrLink);
                }
                else if (goalOrLink.TopmostGoalOrSharedPart != null)
                {
                    //find unique part candidates to remove
                    List<GoalOrUniquePartViewModel> uniquePartsToRemove = new List<GoalOrUniquePartViewModel>();
                    // Candidates are gathered before any removal, so this enumeration is not
                    // disturbed.
                    foreach (GoalOrUniquePartViewModel goalOrUnique in goalOrLink.TopmostGoalOrSharedPart.UniqueGoalOrParts)
                    {
                        if (goalOrUnique.IsTemporary)
                        {
                            uniquePartsToRemove.Add(goalOrUnique);
                        }
                    }
                    //remove unique part candidates from goal based link
                    foreach (GoalOrUniquePartViewModel goalOrUnique in uniquePartsToRemove)
                    {
                        goalOrLink.TopmostGoalOrSharedPart.RemoveItemFromUniqueGoalOrParts(goalOrUnique);
                    }
                }
            }

            foreach (GoalOrLinkViewModel link in goalOrLinkToRemove)
            {
                goalDiagram.RemoveItemFromGoalOrLinks(link);
            }
        }
        /// <summary>
        /// Keeps the first occurrence of each link and drops later ones, keeping the order.
        /// Example: [A, B, A, A] becomes [A, B]. The cost is quadratic in the list length.
        /// </summary>
        private static void RemoveDuplicantViewModels(List<GraphEdgeViewModel> linksToInsert)
        {
            // The limit is Count - 1 so the last item, which has nothing after it, is skipped. An
            // empty list gives -1, so the loop does not run.
            for (int listIndex = 0; listIndex < linksToInsert.Count - 1; listIndex++)
            {
                for (int currentListIndex = listIndex + 1; currentListIndex < linksToInsert.Count; currentListIndex++)
                {
                    // Uses the == operator on GraphEdgeViewModel to decide whether two links are
                    // the same.
                    if (linksToInsert[listIndex] == linksToInsert[currentListIndex])
                    {
                        linksToInsert.RemoveAt(currentListIndex);
                        // After RemoveAt, the next item moves into this index, so the index steps
                        // back to check it. Example: in [A, A, A], removing index 1 moves the old
                        // index 2 into index 1.
                        --currentListIndex;
                    }
                }
            }
        }
        /// <summary>
        /// Collects the information of the node context builders and of the edge context builders of the diagram.
        /// For node's context builders, we set the view data name into the node context information.
        /// For the link's context builders we set the relationship view data name in a separated relationship information.
        /// </summary>
        /// <param name="diagramViewModel">To get the diagram view model</param>
        /// <returns>To get the available builder information in a collection.</returns>
        protected override IEnumerable<ViewModel> GetAvailableBuilderInformation(DiagramViewModel diagramViewModel)
        {
            // This is an iterator, so the service calls run only when the result is enumerated,
            // and each enumeration makes new view models. Node builder entries are yielded before
            // edge builder entries.
            IEnumerable<IDiagramNodeContextBuilder> nodeContextBuilders = DiagramContextService.GetDiagramNodeContextBuilders(diagramViewModel);
            foreach (IDiagramNodeContextBuilder nodeContextBuilder in nodeContextBuilders)
            {
                NodeContextElementInformationViewModel view_key_view_id_view_model = new NodeContextElementInformationViewModel();
                // A null id gives a fresh information object that is not tied to any stored
                // entity.
                view_key_view_id_view_model.InitNew(null);

                view_key_view_id_view_model.ViewDataFullName = nodeContextBuilder.GetNodeContextViewDataFullName();

                yield return view_key_view_id_view_model;
            }

            // Edge builders give relationship information, which is kept apart from the element
            // information yielded above.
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
        /// Gets the semantic information of the goal node to build its context.
        /// </summary>
        /// <param name="contextViewModel"> To get id of the context information</param>
        /// <returns>To get node semantic element's information.</returns>
        protected override ViewModel GetNodeSemanticElementInformation(GoalNodeViewModel contextViewModel)
        {
            // Only the semantic element id is carried, so the context query is keyed on the goal's
            // semantic element.
            NodeContextInformationViewModel view_key_view_id_view_model = new NodeContextInformationViewModel();
            view_key_view_id_view_model.InitNew(null);

            view_key_view_id_view_model.SemanticElementId = contextViewModel.SemanticElementId;
            return view_key_view_id_view_model;
        }

        /// <summary>
        /// This is the service identifier of the diagram context
        /// </summary>
        protected override string DiagramContextCommandsServiceId
        {
            // These identifier strings must match the names the service layer registers. A change
            // here breaks the call without any compile-time error.
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramContextCommandsService"; }
        }

              /// <summary>
        /// This is the operation identifier of the diagram context
        /// </summary>
        protected override string GetContextRelationshipsOperationId
        {
            // The operation name is sent to the context commands service when the goal's
            // relationships are fetched for the dialog.
            get { return "GetContextRelationships"; }
        }

        /// <summary>
        /// This is the service identifier of the diagram
        /// </summary>
        protected override string DiagramServiceId
        {
            get { return "Ixtevo.Objectif.Components.DiagramComponent.DiagramServices.DiagramService"; }
        }

        /// <summary>
        /// This is the operation identifier to insert the nodes and edges
        /// </summary>
        protected override string InsertOperationId
        {
            // Both the nodes and the edges that are built are sent to this one insert operation.
            get { return "InsertIntermediaryNodesAndEdges"; }
        }
    }
}
