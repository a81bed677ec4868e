/*
 * Adds dependency links between class nodes on a class diagram when related elements are shown in
 * context. FindContextNodes picks the existing class nodes that may receive a link, skipping pairs
 * already joined by the same relationship. BuildEdgeForSemanticElementId then creates the edge,
 * with its ends oriented by the direction name. Both methods read "Clients" and "Servers" the same
 * way, so the duplicate check and the built edge agree on which end is the source.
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
   public class DependsRelationshipLinkContextBuilder : DiagramEdgeContextBuilder<ClassDependsRelationshipLinkSemanticViewModel>
   {
      public override GraphEdgeViewModel BuildEdgeForSemanticElementId(DiagramViewModel diagram, GraphNodeViewModel contextNode, GraphNodeViewModel otherNode, string directionName, Ixtevo.RiaFramework.RiaViewData.EntityId semanticElementId)
      {
         // For "Clients" the other node is the source and the context node the target, and for
         // "Servers" it is the reverse. For example, context node A with other node B gives B → A
         // under "Clients" and A → B under "Servers". Any other name throws
         // ContextBuilderException.
         switch (directionName)
         {
            case "Clients":
               return BuildDependsRshipLink(diagram, otherNode, contextNode, semanticElementId);
            case "Servers":
               return BuildDependsRshipLink(diagram, contextNode, otherNode, semanticElementId);
            default:
               throw new ContextBuilderException(string.Format(
                     "Unknown direction name '{0}'.", directionName));
         }
      }

      private GraphEdgeViewModel BuildDependsRshipLink(DiagramViewModel diagram, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode, EntityId semanticElementId)
      {
         // The link is created through the diagram, and its semantic view model is bound to the
         // relationship id and marked query-only. The cast throws unless the diagram is a
         // ClassDiagramWindowModel.
         ClassDependsRelationshipLinkViewModel contextEdge = ((ClassDiagramWindowModel)diagram).CreateItemInClassDependsLinks(true);
         contextEdge.DependsRelationship = new ClassDependsRelationshipLinkSemanticViewModel();
         contextEdge.DependsRelationship.Init(semanticElementId, null);
         contextEdge.DependsRelationship.IsQueryOnly = true;


         // Each end refers to its node by EntityId when that is not null and otherwise by
         // IntermediaryId, so only one of the two ids is set here for each end.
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

         // Where is deferred, so candidates and the existing-link test are evaluated only when the
         // caller enumerates the result, against the diagram's links at that moment.
         switch (directionName) {
            case "Clients":
               // A candidate is any class node whose SemanticElementId matches
               // contextElementEntityId ignoring version. The source and target order passed to
               // the existence check mirrors BuildEdgeForSemanticElementId for the same name.
               return classDiagram.ClassNodes.Where(sourceNode => contextElementEntityId.EqualsIgnoreVersion(sourceNode.SemanticElementId) && !DoesDependsRelationshipLinkExist(classDiagram, relationshipId, sourceNode, contextNode)).OfType<GraphNodeViewModel>();
            case "Servers":
               return classDiagram.ClassNodes.Where(targetNode => contextElementEntityId.EqualsIgnoreVersion(targetNode.SemanticElementId) && !DoesDependsRelationshipLinkExist(classDiagram, relationshipId, contextNode, targetNode)).OfType<GraphNodeViewModel>();
            default:
               throw new ContextBuilderException(string.Format(
                     "Unknown direction name '{0}'.", directionName));
         }
      }

      private bool DoesDependsRelationshipLinkExist(DiagramViewModel diagram, EntityId relationshipId, GraphNodeViewModel sourceNode, GraphNodeViewModel targetNode)
      {
         // A link counts only if its relationship id matches ignoring version and both
         // SourceNodeId and TargetNodeId are non-null and equal the two nodes' entity ids. A link
         // whose end is held only by intermediary id is never counted as existing.
         return ((ClassDiagramWindowModel)diagram).ClassDependsLinks.Any(link => link.DependsRelationship.EntityId.EqualsIgnoreVersion(relationshipId) && link.SourceNodeId != null && link.SourceNodeId.EqualsIgnoreVersion(sourceNode.EntityId) && link.TargetNodeId != null && link.TargetNodeId.EqualsIgnoreVersion(targetNode.EntityId));
      }
   }

}
