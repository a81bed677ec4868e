/*
 * Builds a query-only action node for a given semantic element so it can be added as context to an
 * activity diagram, and places such nodes below their source.
 */
using System;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.Extensions
{
    /// <summary>
    /// Registers the builder for the activity diagram window model, which is named here by its full
    /// type name.
    /// </summary>
    [AddNodeDiagramContextAttribute("Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels.ActivityDiagramWindowModel")]
    public class ActionNodeContextBuilder : DiagramNodeContextBuilder<ActivityActionNodeSemanticViewModel>
    {
        public override Direction GetNodePlacementDirection(DiagramViewModel diagram, string directionName)
        {
            // Context nodes go below, as the flow runs down the diagram.
            return Direction.Bottom;
        }

        public override GraphNodeViewModel BuildNodeForContextEntityId(DiagramViewModel diagram, EntityId semanticElementId)
        {
            // The diagram is cast to ActivityDiagramWindowModel, so passing any other diagram type
            // throws InvalidCastException.
            var activity = ((ActivityDiagramWindowModel) diagram).CreateItemInActivityActionNodes(true);

            activity.ActivityElement = new ActivityActionNodeSemanticViewModel();
            activity.ActivityElement.Init(semanticElementId, null);
            activity.ActivityElement.IsQueryOnly = true;

            // The coordinates are set to NaN rather than 0, so this builder gives the node no
            // concrete position.
            activity.X = Double.NaN;
            activity.Y = Double.NaN;

            return activity;
        }
    }
}
