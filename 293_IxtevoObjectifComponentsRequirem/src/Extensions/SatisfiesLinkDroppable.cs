/*
 * For class diagrams, accepts only a dragged class-diagram satisfies link and rebuilds it as a new
 * edge on the target diagram. BuildEdge creates the edge, adds it to the diagram and attaches a
 * query-only single semantic view model bound to the dragged link's relationship id. Any other
 * dragged view model is refused by IsDroppable and yields null from BuildEdge.
 */
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaViewModel;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.DragAndDrop;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels.Extensions;

[AddEdgeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "AdditionalEdges")]
public class SatisfiesLinkDroppable : DiagramEdgeDroppable<ClassDiagramSatisfiesReqLinkViewModel>
{
    public override bool IsDroppable(ViewModel dragViewModel, DiagramViewModel targetDiagramViewModel)
    {
        if (dragViewModel is ClassDiagramSatisfiesReqLinkViewModel)
        {
            return true;
        }

        return false;
    }

    public override GraphEdgeViewModel BuildEdge(ViewModel dragViewModel, DiagramViewModel targetDiagramViewModel)
    {
        if (dragViewModel is ClassDiagramSatisfiesReqLinkViewModel)
        {
            ClassDiagramSatisfiesReqLinkViewModel dragSatisfiesLinkViewModel = (ClassDiagramSatisfiesReqLinkViewModel)dragViewModel;
            return this.BuildSatisfiesLink(dragSatisfiesLinkViewModel, targetDiagramViewModel);
        }
        return null;
    }

    /// <summary>
    /// The copy takes only the relationship id from the dragged link; this method sets no source or
    /// target node ids and no label flags.
    /// </summary>
    private GraphEdgeViewModel BuildSatisfiesLink(ClassDiagramSatisfiesReqLinkViewModel dragSatisfiesLinkViewModel, DiagramViewModel targetDiagramViewModel)
    {
        var satisfiesLinkViewModel = new ClassDiagramSatisfiesReqLinkViewModel();
        satisfiesLinkViewModel.InitNew(targetDiagramViewModel.EntityId);

        // The edge joins the diagram before its relationship view model is attached.
        this.AddEdgeToDiagram(targetDiagramViewModel, satisfiesLinkViewModel);

        satisfiesLinkViewModel.SatisfiesReqRship = new ClassDiagramSatisfiesReqLinkSingleSemanticViewModel();
        satisfiesLinkViewModel.SatisfiesReqRship.Init(dragSatisfiesLinkViewModel.SatisfiesReqRship.EntityId, null);
        satisfiesLinkViewModel.SatisfiesReqRship.IsQueryOnly = true;

        return satisfiesLinkViewModel;
    }
}
