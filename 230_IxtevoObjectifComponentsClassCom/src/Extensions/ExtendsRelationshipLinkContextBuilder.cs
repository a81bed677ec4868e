/*
 * Adds extends-relationship links between class nodes on a class diagram when related elements are
 * shown in context. FindContextNodes selects the class nodes for the related element that are not
 * already joined to the context node by the same relationship. BuildEdgeForSemanticElementId then
 * creates the link, with source and target chosen from the direction name. The orientation is the
 * reverse of the dependency builder: here "Servers" makes the other node the source.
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
   public class ExtendsRelationshipLinkContextBuilder : DiagramEdgeContextBuilder<ClassDiagramClassExtendsRelationshipLinkSemanticViewModel>
   {
      public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
      {
         // Under "Servers", context node A with other node B gives B → A. Under "Clients" it gives
         // A → B. Other names throw ContextBuilderException.
         switch (directionName)
         {
            case "Servers":
               return BuildExtendsLink(diagram, otherNode, contextNode, semanticElementId);
            case "Clients":
               return BuildExtendsLink(diagram, contextNode, otherNode, semanticElementId);
            default:
               throw new ContextBuilderException(string.Format(
                     "Unknown direction name '{0}'.", directionName));
         }
      }

      private GraphEdgeViewModel BuildExtendsLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
      {
         // The cast requires a ClassDiagramWindowModel. The new link's semantic view model is
         // bound to the relationship id and marked query-only before its ends are set.
         ClassDiagramClassExtendsRelationshipLinkViewModel contextEdge = ((ClassDiagramWindowModel)diagram).CreateItemInClassExtendsRelationshipLinks(true);
         contextEdge.ClassExtendsRelationship = new ClassDiagramClassExtendsRelationshipLinkSemanticViewModel();
         contextEdge.ClassExtendsRelationship.Init(semanticElementId, null);
         contextEdge.ClassExtendsRelationship.IsQueryOnly = true;


         // Each end uses EntityId when present and falls back to IntermediaryId when EntityId is
         // null. The other id field of that end is left untouched.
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
         // Results are produced lazily by Where, so the existing-link test runs during enumeration
         // against the links present at that time.
         switch (directionName)
         {
            case "Servers":
               // Under "Servers" each candidate plays the source and the context node the target,
               // matching how BuildEdgeForSemanticElementId orients the same name. Matching on
               // SemanticElementId ignores version.
               return classDiagram.ClassNodes.Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && !DoesClassExtendingRelationshipLinkExist(classDiagram, relationshipId, sourceNode, contextNode)).OfType<GraphNodeViewModel>();
            case "Clients":
               return classDiagram.ClassNodes.Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) && !DoesClassExtendingRelationshipLinkExist(classDiagram, relationshipId, contextNode, targetNode)).OfType<GraphNodeViewModel>();
            default:
               throw new ContextBuilderException(string.Format(
                     "Unknown direction name '{0}'.", directionName));
         }
      }

      private bool DoesClassExtendingRelationshipLinkExist(DiagramViewModel diagram, EntityId relationshipEntityId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
      {
         // True only when some link has the same relationship id, ignoring version, and non-null
         // SourceNodeId and TargetNodeId equal to the two nodes' entity ids. Links whose ends are
         // held only by intermediary id never match.
         return ((ClassDiagramWindowModel)diagram).ClassExtendsRelationshipLinks.Any(link => link.ClassExtendsRelationship.EntityId.EqualsIgnoreVersion(relationshipEntityId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
      }
   }
}
