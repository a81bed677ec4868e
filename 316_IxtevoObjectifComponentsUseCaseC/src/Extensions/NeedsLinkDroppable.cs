/*
 * Lets a dragged needs link be dropped onto the diagram context named in the attribute, by
 * building a new edge view model that points at the same needs relationship. IsDroppable accepts
 * only a NeedsLinkViewModel. BuildEdge hands such a view model to BuildNeedsLink and returns null
 * for anything else.
 */
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaDiagram;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.Extensions
{
    [global::Ixtevo.RiaFramework.RiaDiagram.AddEdgeDiagramContext(@"Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.RequirementsDiagramWindowModel", @"AdditionalEdges")]
    public class NeedsLinkDroppable : global::Ixtevo.RiaFramework.RiaDiagram.DiagramEdgeDroppable<NeedsLinkViewModel>
    {
        public override bool IsDroppable(ViewModel dragViewModel, DiagramViewModel targetDiagramViewModel)
        {
            var droppable = false;
            if (dragViewModel is NeedsLinkViewModel)
            {
                droppable = true;
            }
            return droppable;
        }

        public override GraphEdgeViewModel BuildEdge(ViewModel dragViewModel, DiagramViewModel targetDiagramViewModel)
        {
            if (dragViewModel is NeedsLinkViewModel)
            {
                var dragNeedsLinkViewModel = (NeedsLinkViewModel)dragViewModel;
                return BuildNeedsLink(dragNeedsLinkViewModel, targetDiagramViewModel);
            }
            return null;
        }

        private GraphEdgeViewModel BuildNeedsLink(NeedsLinkViewModel dragNeedsLinkViewModel, DiagramViewModel targetDiagramViewModel)
        {
            // The new link is initialised against the target diagram's entity and added to the
            // diagram before its relationship child is attached.
            var dropNeedsLinkViewModel = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.NeedsLinkViewModel();
            dropNeedsLinkViewModel.InitNew(targetDiagramViewModel.EntityId);
            this.AddEdgeToDiagram(targetDiagramViewModel, dropNeedsLinkViewModel);
            dropNeedsLinkViewModel.NeedsRship = new global::Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels.NeedsLinkNeedsRshipViewModel();
            // The relationship child reuses the dragged link's relationship id, so no new
            // relationship is built here, and IsQueryOnly is set on it.
            dropNeedsLinkViewModel.NeedsRship.Init(dragNeedsLinkViewModel.NeedsRship.EntityId, null);
            dropNeedsLinkViewModel.NeedsRship.IsQueryOnly = true;
            return dropNeedsLinkViewModel;
        }

    }
}
