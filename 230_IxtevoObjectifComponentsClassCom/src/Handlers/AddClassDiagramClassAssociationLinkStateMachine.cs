/*
 * Lets the user draw association edges between class nodes on a class diagram. CreateEdge builds a
 * new association on the temporary edge, with the source class first and the target class second.
 * It then saves with a wait cursor and, in a finally block, clears the temporary view models and
 * resets the cursor. Source and target checks accept only the exact class-node view model type,
 * and creation is gated by access to the association entity type.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Handlers;

/// <summary>
/// StateMachine for creating association link for class.
/// </summary>
[AddEdgeHandlerDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel", "ClassAssociationLinks")]
public class AddClassDiagramClassAssociationLinkStateMachine : AddEdgeStateMachine<ClassDiagramClassAssociationLinkViewModel>
{
    /// <summary>
    /// The casts to ClassDiagramClassNodeViewModel for the role names rely on the node checks
    /// admitting only that exact type.
    /// </summary>
    protected override void CreateEdge(GraphNodeViewModel targetNode)
    {
        TmpEdgeViewModel.Association = new ClassAssociationLinkSingleSemanticViewModel();
        // The association is initialized with the source's semantic element id, which also becomes
        // its ParentId.
        TmpEdgeViewModel.Association.InitNew(SourceNode.SemanticElementId);
        TmpEdgeViewModel.Association.FirstClassId = SourceNode.SemanticElementId;
        TmpEdgeViewModel.Association.SecondClassId = targetNode.SemanticElementId;
        TmpEdgeViewModel.Association.ParentId = SourceNode.SemanticElementId;
        TmpEdgeViewModel.Association.AssociationName = "";
        // The defaults give one instance of the first class to many of the second, for example 1
        // on the source end and * on the target end.
        TmpEdgeViewModel.Association.FirstCardinality = "1";
        TmpEdgeViewModel.Association.SecondCardinality = "*";
        TmpEdgeViewModel.Association.FirstRoleName = ((ClassDiagramClassNodeViewModel)SourceNode).Class.Name;
        TmpEdgeViewModel.Association.SecondRoleName = ((ClassDiagramClassNodeViewModel)targetNode).Class.Name;
        TmpEdgeViewModel.IsSourceLabelVisible = true;
        TmpEdgeViewModel.IsTargetLabelVisible = true;
        // Only the end labels are shown; the middle label stays hidden, unlike aggregation edges,
        // which show all three.
        TmpEdgeViewModel.IsEdgeLabelVisible = false;

        //Initialize labels for edge
        ParentDiagram.RoutingStrategy.InitAllLabels(TmpEdgeViewModel);

        try
        {
            ViewModelService.CursorService.StronglyOverrideCursor(CursorState.Wait, typeof(ClassDiagramClassAssociationLinkViewModel));
            Save();
        }
        finally
        {
            ClearTempViewModels();
            ViewModelService.CursorService.ResetOverrideCursor();
        }
    }

    protected override bool CanHaveAsSourceNode(GraphNodeViewModel sourceNode)
    {
        var sourceConcreteType = sourceNode.GetType().FullName;

        var result = false;
        // An exact full-name comparison, so subclasses of the class node view model are rejected.
        if (sourceConcreteType == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel")
            result = true;
        return result;
    }

    protected override bool CanHaveAsTargetNodeForSourceNode(GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
    {
        var targetConcreteType = targetNode.GetType().FullName;
        var sourceConcreteType = sourceNode.GetType().FullName;

        var result = false;
        if (targetConcreteType == "Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramClassNodeViewModel") 
            result = true;

        return result;
    }

    /// <summary>
    /// Tells the base state machine that association rules apply when edges are joined.
    /// </summary>
    protected override EdgeJoinConstraintKind EdgeJoinConstraint => EdgeJoinConstraintKind.Association;

    public override bool HasRightToCreateSemanticElement()
    {
        return ApplicationService.WorkspaceMenu.HasAccessToCreateElementOfTypeOrSubStereoType("Ixtevo.Objectif.Components.EntityComponent.Entities.IAssociation");
    }
}
