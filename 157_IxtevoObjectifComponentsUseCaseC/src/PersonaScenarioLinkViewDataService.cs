/*
 * Maps a diagram link that runs from a persona node to a persona scenario node between its domain
 * entity, its revision and the view data the client edits. Besides the node ids and stereotype,
 * the view carries the edge's layout: label visibility, positions, anchors, waypoints and join
 * kind. Two child views travel with it. The first is the semantic persona-scenario relationship,
 * built through the view data factory one depth lower. The second is the edge label view, read at
 * the same depth. On write, the semantic child is inserted, re-pointed or updated before the link
 * itself is saved.
 */
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
	public class PersonaScenarioLinkViewDataService : EntityAndRevisionViewDataServiceBase<PersonaScenarioLinkViewData, PersonaScenarioLink, PersonaScenarioLinkRevision>
    {
        /// <summary>
        /// Depth controls how far child views are expanded; the semantic child gets one level less
        /// than the link.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PersonaScenarioLinkViewData resultViewData, object parentEntity, PersonaScenarioLink sourceEntity, System.Type entityType, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Clamped at zero so a child never receives a negative depth: depth 2 gives 1, while
            // depth 1 and depth 0 both give 0.
            var grandChildDepth = System.Math.Max(0, depth - 1);
            var parent = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1, keyed by this link's entity id,
                // and handed to the factory for the semantic child. At every other depth the
                // factory receives null.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // row master attributes
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                // These layout fields are plain copies from the instance; CopyToEntity writes back
                // the same set.
                resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
                resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
                resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
                resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
                resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;


                // star relations

                if (sourceEntity.PersonaScenarioNode != null)
                {
                    // The target node is the persona scenario node and the source node is the
                    // persona node. Each id is set only when that node exists.
                    resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.PersonaScenarioNode);
                }

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.PersonaNode != null)
                {
                    resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.PersonaNode);
                }
                // element relations

                if (sourceEntity.PersonaScenarioRshp != null)
                {
                    // The semantic relationship is expanded at grandChildDepth with the counts
                    // gathered above. At depth 1 it is therefore built at depth 0 with counts
                    // attached.
                    resultViewData.PersonaScenarioRshp = ViewDataServiceFactory.QueryViewData<PersonaScenarioLinkSemanticViewData>(session, sourceEntity.PersonaScenarioRshp, grandChildDepth, filter, grandChildCounts);
                }
                // The label view is read from the instance rather than the link, keeping the
                // link's own depth and entity type.
                resultViewData.LinkEdgeLabelView = session.QueryViewData<LinkEdgeLabelViewData>(sourceEntity.Instance, entityType, depth, filter);
                // containment relation
                if (sourceEntity.UseCaseDiagram != null)
                {
                    // The owner is the containing use case diagram.
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                // owner of this view contains the view data. Just transfer the id.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
                // With no entity, both child slots are still filled from InitViewData using the
                // parent, at the same depths the read branch uses: grandChildDepth for the
                // semantic child and depth for the label.
                resultViewData.PersonaScenarioRshp = session.InitViewData<PersonaScenarioLinkSemanticViewData>(parent, grandChildDepth, filter);
                resultViewData.LinkEdgeLabelView = session.InitViewData<LinkEdgeLabelViewData>(parentEntity, entityType, depth, filter);
            }


        }

        protected override void CopyToEntity(RiaSession session, PersonaScenarioLink targetEntity, PersonaScenarioLinkViewData sourceViewData)
        {
            // row master attributes
            if (sourceViewData.StereoTypeId == null)
            {
                // A missing stereotype defaults to the global one named after the link type. It is
                // written back into the view data so the stereotype lookup below resolves it.
                sourceViewData.StereoTypeId = session.GetEntityId(session.GetGlobalStereoTypeByName("PersonaScenarioLink"));
            }
            // The link's name is set to an empty string on every save; no name is taken from the
            // view data.
            targetEntity.Name = "";
            targetEntity.Instance.IsEdgeLabelVisible = sourceViewData.IsEdgeLabelVisible;
            targetEntity.Instance.IsSourceLabelVisible = sourceViewData.IsSourceLabelVisible;
            targetEntity.Instance.IsTargetLabelVisible = sourceViewData.IsTargetLabelVisible;
            targetEntity.Instance.WaypointsAsString = sourceViewData.WaypointsAsString;
            targetEntity.Instance.EdgeLabelX = sourceViewData.EdgeLabelX;
            targetEntity.Instance.EdgeLabelY = sourceViewData.EdgeLabelY;
            targetEntity.Instance.SourceLabelX = sourceViewData.SourceLabelX;
            targetEntity.Instance.SourceLabelY = sourceViewData.SourceLabelY;
            targetEntity.Instance.TargetLabelX = sourceViewData.TargetLabelX;
            targetEntity.Instance.TargetLabelY = sourceViewData.TargetLabelY;
            targetEntity.Instance.SourceLabelAnchor = sourceViewData.SourceLabelAnchor;
            targetEntity.Instance.TargetLabelAnchor = sourceViewData.TargetLabelAnchor;
            targetEntity.Instance.EdgeLabelAnchor = sourceViewData.EdgeLabelAnchor;
            targetEntity.Instance.CurrentEdgeJoinKind = sourceViewData.CurrentEdgeJoinKind;
            


            // star relations
            targetEntity.PersonaScenarioNode = session.QueryEntity<PersonaScenarioNode>(sourceViewData.TargetNodeId);

            // Ids are resolved through the session in the same pairing the read side uses: the
            // target id maps to PersonaScenarioNode and the source id to PersonaNode.
            targetEntity.PersonaNode = session.QueryEntity<PersonaNode>(sourceViewData.SourceNodeId);

            targetEntity.Instance.StereoType = session.QueryEntity<IStereoType>(sourceViewData.StereoTypeId);
            // element relations
            
            
            if (sourceViewData.PersonaScenarioRshp == null)
            {
                // A null semantic child detaches the relationship from the link; this method
                // deletes nothing.
                targetEntity.PersonaScenarioRshp = null;
            }
            else if(sourceViewData.PersonaScenarioRshp.IsTransient)
            {
                // create new one
                var newId = session.InsertViewData(sourceViewData.PersonaScenarioRshp);
                // The insert comes first because the transient child has no id until
                // InsertViewData returns one. That id is then resolved to the new entity and
                // attached.
                targetEntity.PersonaScenarioRshp = session.QueryEntity<PersonaScenarioRshp>(newId);
            }
            else
            {
                // update existing
                if (targetEntity.PersonaScenarioRshp == null || sourceViewData.PersonaScenarioRshp.EntityId != session.GetEntityId(targetEntity.PersonaScenarioRshp))
                {
                    targetEntity.PersonaScenarioRshp = session.QueryEntity<PersonaScenarioRshp>(sourceViewData.PersonaScenarioRshp.EntityId);
                }
                // The child's own fields are updated in every non-transient case, whether or not
                // the link was re-pointed.
                session.UpdateViewData(sourceViewData.PersonaScenarioRshp);
            }


            // The link is saved last, after its semantic child has been inserted or updated.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The parent decides how the link is attached: a diagram becomes its container, an element
        /// becomes the instance's parent, and a domain wrapper is unwrapped and passed back to this
        /// method.
        /// </summary>
        protected override PersonaScenarioLink CreateEntity(RiaSession session, object parentEntity)
        {
            // create a new instance in the domain model
            PersonaScenarioLink newEntity = null;
            if (parentEntity is UseCaseDiagram parentId)
            {
                newEntity = new PersonaScenarioLink(session) {UseCaseDiagram = parentId};
            }
            else if (parentEntity is IElement element)
            {
                newEntity = new PersonaScenarioLink(session) {Instance = {Parent = element}};
                
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // we create the entity by running the public API on the parentEntity that represents a Iinstance.
                newEntity = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return newEntity;
        }

        /// <summary>
        /// Reads the same fields as CopyFromEntity, but from a revision. No owner id is set, and a
        /// null revision leaves the view data and both child views untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PersonaScenarioLinkViewData resultViewData, object parentEntity, PersonaScenarioLinkRevision sourceEntity, int depth, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // Uses the same clamped child depth as the entity path: depth 2 gives 1, depth 0 gives
            // 0.
            var grandChildDepth = System.Math.Max(0, depth - 1);


            if (sourceEntity != null)
            {
                
                GrandChildCounts grandChildCounts = null;
                // Counts are keyed by the id the session gives this revision, not by a live
                // entity's id.
                if (depth == 1)
                {
                    var entityId = session.GetEntityId(sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }

                // row master attributes
                resultViewData.IsEdgeLabelVisible = sourceEntity.Instance.IsEdgeLabelVisible;
                resultViewData.IsSourceLabelVisible = sourceEntity.Instance.IsSourceLabelVisible;
                resultViewData.IsTargetLabelVisible = sourceEntity.Instance.IsTargetLabelVisible;
                resultViewData.WaypointsAsString = sourceEntity.Instance.WaypointsAsString;
                resultViewData.EdgeLabelX = sourceEntity.Instance.EdgeLabelX;
                resultViewData.EdgeLabelY = sourceEntity.Instance.EdgeLabelY;
                resultViewData.SourceLabelX = sourceEntity.Instance.SourceLabelX;
                resultViewData.SourceLabelY = sourceEntity.Instance.SourceLabelY;
                resultViewData.TargetLabelX = sourceEntity.Instance.TargetLabelX;
                resultViewData.TargetLabelY = sourceEntity.Instance.TargetLabelY;
                resultViewData.SourceLabelAnchor = sourceEntity.Instance.SourceLabelAnchor;
                resultViewData.TargetLabelAnchor = sourceEntity.Instance.TargetLabelAnchor;
                resultViewData.EdgeLabelAnchor = sourceEntity.Instance.EdgeLabelAnchor;
                resultViewData.CurrentEdgeJoinKind = sourceEntity.Instance.CurrentEdgeJoinKind;


                // star relations

                if (sourceEntity.PersonaScenarioNode != null)
                {
                    resultViewData.TargetNodeId = session.GetEntityId(sourceEntity.PersonaScenarioNode);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = session.GetEntityId(sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.PersonaNode != null)
                {
                    resultViewData.SourceNodeId = session.GetEntityId(sourceEntity.PersonaNode);
                }
                // element relations

                if (sourceEntity.PersonaScenarioRshp != null)
                {
                    resultViewData.PersonaScenarioRshp = ViewDataServiceFactory.QueryViewData<PersonaScenarioLinkSemanticViewData>(session, sourceEntity.PersonaScenarioRshp, grandChildDepth, filter, grandChildCounts);
                }
                // This label query passes the instance without an entity type, unlike the entity
                // path.
                resultViewData.LinkEdgeLabelView = session.QueryViewData<LinkEdgeLabelViewData>(sourceEntity.Instance, depth, filter);

            }




        }

    }
}
