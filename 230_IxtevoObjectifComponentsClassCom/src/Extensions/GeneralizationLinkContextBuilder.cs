/*
 * Adds generalisation links between class nodes on a class diagram when supertypes or subtypes are
 * shown in context. FindContextNodes filters candidate class nodes by semantic element and drops
 * those already connected to the context node by the same generalisation.
 * BuildEdgeForSemanticElementId creates the link, oriented by the direction name. The existence
 * check handles two link shapes: a plain source-to-target link, and a link that starts at a common
 * class node and fans out through a tree of shared parts to unique parts, each naming a target
 * node.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data;


using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityViewModels;
using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
using Ixtevo.Objectif.Components.PackageComponent.PackageViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewModels;
using Ixtevo.RiaFramework.RiaDiagram;
using Ixtevo.RiaFramework.RiaOrthogonalRouting;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.Extensions
{
   [AddEdgeDiagramContext("Ixtevo.Objectif.Components.ClassComponent.ClassViewModels.ClassDiagramWindowModel")]
   public class GeneralizationLinkContextBuilder : DiagramEdgeContextBuilder<ClassGeneralisationLinkSemanticViewModel>
   {
      public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, EntityId semanticElementId)
      {
         // "SuperTypes" makes the other node the source and the context node the target, and
         // "SubTypes" reverses this. Any other name throws ContextBuilderException.
         switch (directionName)
         {
            case "SuperTypes":
               return BuildGeneralizationLink(diagram, otherNode, contextNode, semanticElementId);
            case "SubTypes":
               return BuildGeneralizationLink(diagram, contextNode, otherNode, semanticElementId);
            default:
               throw new ContextBuilderException(string.Format(
                     "Unknown direction name '{0}'.", directionName));
         }
      }

      private GraphEdgeViewModel BuildGeneralizationLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
      {
         // The cast requires a ClassDiagramWindowModel. The link's Generalisation is bound to the
         // relationship id and marked query-only, then each end is set by EntityId or, when that
         // is null, by IntermediaryId.
         ClassGeneralisationLinkViewModel contextEdge = ((ClassDiagramWindowModel)diagram).CreateItemInClassGeneralisationLinks(true);
         contextEdge.Generalisation = new ClassGeneralisationLinkSemanticViewModel();
         contextEdge.Generalisation.Init(semanticElementId, null);
         contextEdge.Generalisation.IsQueryOnly = true;

         if (sourceNode.EntityId != null)
         {
            contextEdge.SourceNodeId = sourceNode.EntityId;
         }
         else
         {
            contextEdge.SourceNodeIntermediaryId = sourceNode.IntermediaryId;
         }

         if (targetNode.EntityId != null)
         {
            contextEdge.TargetNodeId = targetNode.EntityId;
         }
         else
         {
            contextEdge.TargetNodeIntermediaryId = targetNode.IntermediaryId;
         }

         contextEdge.IsEdgeLabelVisible = true;
         contextEdge.IsSourceLabelVisible = true;
         contextEdge.IsTargetLabelVisible = true;

         return contextEdge;
      }

      public override IEnumerable<GraphNodeViewModel> FindContextNodes(DiagramViewModel diagram, string directionName, EntityId relationshipId, EntityId contextElementEntityId,
          GraphNodeViewModel contextNode)
      {
         ClassDiagramWindowModel classDiagram = (ClassDiagramWindowModel)diagram;

         // Where is lazy, so the existence check runs during enumeration. The candidate is the
         // source under "SuperTypes" and the target under "SubTypes", as in
         // BuildEdgeForSemanticElementId.
         switch (directionName)
         {
            case "SuperTypes":
               return classDiagram.ClassNodes.Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && !DoesGeneralizationRelationshipLinkExist(classDiagram, relationshipId, sourceNode, contextNode)).OfType<GraphNodeViewModel>();
            case "SubTypes":
               return classDiagram.ClassNodes.Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) && !DoesGeneralizationRelationshipLinkExist(classDiagram, relationshipId, contextNode, targetNode)).OfType<GraphNodeViewModel>();
            default:
               throw new ContextBuilderException(string.Format(
                     "Unknown direction name '{0}'.", directionName));
         }
      }

      private bool DoesGeneralizationRelationshipLinkExist(DiagramViewModel diagram, EntityId semanticElementId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
      {
         // Any stops at the first link that connects the pair, whether that link is plain or fans
         // out through shared parts.
         return ((ClassDiagramWindowModel)diagram).ClassGeneralisationLinks.Any(link => ConnectsSourceNodeWithTargetNode(link, semanticElementId, sourceNode, targetNode));
      }

      private bool ConnectsSourceNodeWithTargetNode(ClassGeneralisationLinkViewModel link, EntityId relationshipId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
      {
         // Without shared parts, the link must carry the relationship id, ignoring version, and
         // non-null node ids equal to both nodes' entity ids.
         if (link.TopmostClassGenSharedPart == null)
         {
            return link.Generalisation.EntityId.EqualsIgnoreVersion(relationshipId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId);
         }
         else if (!link.CommonClassNodeId.EqualsIgnoreVersion(sourceNode.EntityId))
         {
            return false;
         }
         // With shared parts, the link's CommonClassNodeId must equal the source's entity id, or
         // false is returned. The relationship id is then checked only on the unique parts, not on
         // the link's own Generalisation.
         return ConnectsToTargetNode(link.TopmostClassGenSharedPart, targetNode, relationshipId);
      }

      /// <summary>
      /// Searches depth-first: a unique part of this shared part must match both the relationship
      /// id and the target's entity id, otherwise each following shared part is searched in turn,
      /// and recursion ends at parts with no followers. Example: common node A has shared part S1
      /// holding unique part (G1, B) and follower S2 holding unique part (G2, C). Asking for G2
      /// from A to C fails at S1 and succeeds at S2.
      /// </summary>
      private bool ConnectsToTargetNode(ClassGeneralisationSharedPartViewModel sharedPart, GraphNodeViewModel targetNode, EntityId relationshipId)
      {
         if (sharedPart.UniqueClassGenParts.Any(u => u.Generalisation.EntityId.EqualsIgnoreVersion(relationshipId) && u.UniqueNodeId.EqualsIgnoreVersion(targetNode.EntityId)))
         {
            return true;
         }
         else
         {
            return sharedPart.FollowingClassGenSharedParts.Any(s => ConnectsToTargetNode(s, targetNode, relationshipId));
         }
      }
   }
}
