/*
 * Maps a test-case-verifies-requirement link edge between its stored entity wrapper (or a revision
 * of it) and the view data sent to the client, in both directions. CopyFromEntity and
 * CopyFromEntityRevision read the edge's layout values from the wrapped instance and turn node,
 * stereotype and owner references into entity ids. They also build the nested relationship and
 * label view data. CopyToEntity writes those values back, looks the referenced entities up again
 * by id, inserts or updates the nested relationship and then saves the link. CreateEntity chooses
 * the link's owner from the parent's runtime type, and LoadExtendingEntities lists the links drawn
 * on requirements or use case diagrams, or their revisions, as additional edges.
 */
using System.Collections.Generic;
using System;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseViewDataServices
{
    /// <summary>
    /// Service class for viewData 'TestCaseVerifyReqLinkViewData'
    /// </summary>
    public  class TestCaseVerifyReqLinkViewDataService
                                :   EntityAndRevisionViewDataServiceBase<TestCaseVerifyReqLinkViewData,
                                                                             TestCaseVerifyReqLink,
                                                                             TestCaseVerifyReqLinkRevision>

    {

        /// <summary>
        /// Fills resultViewData from an existing link, or, when sourceEntity is null, initialises
        /// an empty view data for a new link under parentEntity. The depth value controls how far
        /// nested view data is expanded. For example, depth 3 queries the relationship with
        /// childDepth 2, and depth 0 keeps childDepth at 0 rather than -1.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, 
                                               TestCaseVerifyReqLinkViewData resultViewData,
                                               object parentEntity,
                                               TestCaseVerifyReqLink sourceEntity,
                                               Type entityType,
                                               int depth,
                                               IEnumerable<Filter> filter)
        {
            // Calculate the recursion depth of the possible child view data
            int childDepth = Math.Max(0, depth-1);
            // A null sourceEntity means there is no stored link yet, so the else branch builds
            // blank nested view data instead of reading values.
            if(sourceEntity!=null)
            {
                // counts stays null except when depth is exactly 1. In that case the child query
                // runs at childDepth 0, so the link's grand child counts are looked up once here
                // and handed to it in place of a deeper load.
                GrandChildCounts counts = null;
                if(depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }
                                // These fourteen layout properties come from the wrapped Instance,
                                // not from the wrapper itself. CopyToEntity writes the same
                                // fourteen back, so a property added to one list must also be
                                // added to the other.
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
                // The source node is read from the wrapper's TestCaseNode, but the target is read
                // from Instance.Target. When either reference is null, the matching id property
                // keeps whatever value resultViewData already held.
                if (sourceEntity.TestCaseNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session,sourceEntity.TestCaseNode);
                }
                if (sourceEntity.Instance.Target != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session,sourceEntity.Instance.Target);
                }
                // The stereotype id and name are only set together, and only when the instance has
                // a stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session,sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The nested relationship view data is queried one level shallower (childDepth)
                // and receives the counts computed above. A link without a relationship leaves
                // this property untouched.
                if (sourceEntity.TestCaseVerifyReqRshp != null)
                {
                    resultViewData.TestCaseVerifyReqRshp = ViewDataServiceFactory.QueryViewData<TestCaseVerifyReqLinkSemanticViewData>(session,
                                                                                                                                          sourceEntity.TestCaseVerifyReqRshp,
                                                                                                                                          childDepth,
                                                                                                                                          filter,
                                                                                                                                          counts);
                }
                // Unlike the relationship, the label view is always queried, from the Instance, at
                // the full depth and with entityType passed through.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session,
                                                                                                               sourceEntity.Instance,
                                                                                                               entityType,
                                                                                                               depth,
                                                                                                               filter);
                // The owner id comes from the requirements diagram when there is one, and from the
                // use case diagram only when there is not. When neither is set, OwnerEntityId is
                // left as it was.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
                else if (sourceEntity.UseCaseDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.UseCaseDiagram);
                }
            }
            else
            {
                // For a new link the owner is the parent entity itself, if one is given. Both
                // nested view datas are initialised against that parent rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session,parentEntity);
                }
                resultViewData.TestCaseVerifyReqRshp = ViewDataServiceFactory.InitViewData<TestCaseVerifyReqLinkSemanticViewData>(session,
                                                                                                                             parentEntity,
                                                                                                                             childDepth,
                                                                                                                             filter);
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session,
                                                                                                parentEntity,
                                                                                                              entityType,
                                                                                                              depth,
                                                                                                              filter);
            }
        }

        /// <summary>
        /// Writes the client's view data onto targetEntity. The source and target node references
        /// are replaced by lookups on the ids carried in the view data on every call, rather than
        /// compared with the current references first.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, 
                                             TestCaseVerifyReqLink targetEntity,
                                             TestCaseVerifyReqLinkViewData sourceViewData)
        {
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
            // The source id goes to the wrapper's TestCaseNode, while the target id goes to
            // Instance.Target, mirroring how CopyFromEntity read them.
            targetEntity.TestCaseNode = EntityService.QueryEntity<TestCaseNode>(session, sourceViewData.SourceNodeId);
            targetEntity.Instance.Target = EntityService.QueryEntity <IDiagramElement>(session, sourceViewData.TargetNodeId);
            // The nested relationship has three cases. A null view data clears the reference. A
            // transient one is inserted first, and the new entity is loaded by the returned id. An
            // existing one is re-pointed when needed and then updated.
            if (sourceViewData.TestCaseVerifyReqRshp == null)
            {
                targetEntity.TestCaseVerifyReqRshp = null;
            }
            else if (sourceViewData.TestCaseVerifyReqRshp.IsTransient)
            {
                // The insert must run before the lookup, because the entity id only exists once
                // the nested view data has been stored.
                EntityId entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.TestCaseVerifyReqRshp);
                targetEntity.TestCaseVerifyReqRshp = EntityService.QueryEntity<TestCaseVerifyReqRshp>(session, entityId);
            }
            else
            {
                // The reference is only re-queried when it is missing or differs. For example, if
                // the view data carries relationship id A and the link already points at A, no
                // lookup happens; if the link points at B or at nothing, it is switched to A.
                if(targetEntity.TestCaseVerifyReqRshp == null ||
                    sourceViewData.TestCaseVerifyReqRshp.EntityId != EntityService.GetEntityId(session,targetEntity.TestCaseVerifyReqRshp))
                {
                    targetEntity.TestCaseVerifyReqRshp = EntityService.QueryEntity<TestCaseVerifyReqRshp>(session, sourceViewData.TestCaseVerifyReqRshp.EntityId);
                }
                // The update runs whether or not the reference changed, so edits made inside the
                // nested view data are stored as well.
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.TestCaseVerifyReqRshp);
            }
            // Saving comes last, so the link is persisted with all scalar values and references
            // already assigned.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Builds the link through the parent-based overload, then sets an empty name and the
        /// global stereotype found under the name "TestCaseVerifyReqLink".
        /// </summary>
        protected override TestCaseVerifyReqLink CreateEntity(RiaSession session,
                                                              object parentEntity,
                                                              TestCaseVerifyReqLinkViewData sourceViewData)
        {
            TestCaseVerifyReqLink entity = CreateEntity(session, parentEntity);
            entity.Name = String.Empty;
            entity.StereoType = session.GetGlobalStereoTypeByName("TestCaseVerifyReqLink");
            return entity;
        }

        /// <summary>
        /// Chooses how the new link is attached by testing parentEntity in a fixed order:
        /// requirements diagram, use case diagram, any IElement, then any domain entity wrapper.
        /// The result is null when none of these tests match.
        /// </summary>
        protected override TestCaseVerifyReqLink CreateEntity(RiaSession session, object parentEntity)
        {
            TestCaseVerifyReqLink entity = null;
            // The diagram match compares exact full type name strings, so a subclass or a type
            // with another name or namespace falls through to the later branches.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                // The matched diagram wrapper is attached as the owner of the new link through
                // SetOwnerWrapper, not through Instance.Parent.
                AbstractDomainEntityWrapper tempWrapper = parentEntity as AbstractDomainEntityWrapper;
                entity = new TestCaseVerifyReqLink(session);
            entity.SetOwnerWrapper(tempWrapper);
            }
            else if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                // Same as the requirements diagram case: the use case diagram wrapper becomes the
                // owner wrapper of the new link.
                AbstractDomainEntityWrapper tempWrapper = parentEntity as AbstractDomainEntityWrapper;
                entity = new TestCaseVerifyReqLink(session);
            entity.SetOwnerWrapper(tempWrapper);
            }
            else if (parentEntity is IElement)
            {
                IElement instance = (IElement)parentEntity;
                entity = new TestCaseVerifyReqLink(session);
                // For a plain model element, the new link's instance is parented to that element
                // directly, with no owner wrapper set.
                entity.Instance.Parent = instance;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Any other wrapper is unwrapped and the method recurses on its instance. For
                // example, a wrapper whose instance is an IElement ends in the branch above, with
                // that instance as Parent.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }

        /// <summary>
        /// Loads all entities that extend the specified entity with specified extension point.
        /// </summary>
        /// <param name="session">The current session object.</param>
        /// <param name="parentViewDataType">View data type of the extended entity; supported are 'RequirementsDiagramWindowData' and 'UseCaseDiagramWindowData'.</param>
        /// <param name="extensionPointName">name of extension point / the role of the entities; only 'AdditionalEdges' is supported.</param>
        /// <param name="parentEntity">Entity or revision that is extended by the extending entities: 'RequirementsDiagram' or 'UseCaseDiagram'
        /// with ModelElement(s) &lt;TestCaseVerifyReqLink&gt; that extend the entity.</param>
        /// <param name="filter">Filter options for searching the extending entities.</param>
        /// <returns>The entity and view data type pairs for the extending entities.</returns>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session,
                                                                                    Type parentViewDataType,
                                                                                    string extensionPointName,
                                                                                    object parentEntity,
                                                                                    IEnumerable<Filter> filter)
        {
            // Four independent checks pair a parent view data type, the "AdditionalEdges"
            // extension point and the exact runtime type of parentEntity, covering live and
            // revision diagrams of both kinds. Each check needs a different parent type name, so
            // at most one block yields. Because this is an iterator, nothing runs until the result
            // is enumerated, and an unmatched call yields an empty sequence.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && 
                extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                // The diagram's child wrappers of the link type are passed through GetItems with
                // the role name "DiagramChildWrappers" and the caller's filter. Every result is
                // paired with the view data type used to display it.
                AbstractDomainEntityWrapper entity = parentEntity as AbstractDomainEntityWrapper;
                foreach (TestCaseVerifyReqLink result in GetItems(session, entity.GetDiagramChildWrappers<TestCaseVerifyReqLink>(session), "DiagramChildWrappers", filter))
                {
                   yield return new KeyValuePair<object, Type>(result, typeof(TestCaseVerifyReqLinkViewData));
                }
            }
            // The revision form of the requirements diagram yields link revisions, still paired
            // with the same TestCaseVerifyReqLinkViewData type.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData" && 
                extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision entity = parentEntity as AbstractDomainEntityWrapperRevision;
                foreach (TestCaseVerifyReqLinkRevision result in GetItems(session, entity.GetDiagramChildWrappers<TestCaseVerifyReqLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                   yield return new KeyValuePair<object, Type>(result, typeof(TestCaseVerifyReqLinkViewData));
                }
            }
            // The live use case diagram case mirrors the live requirements diagram case, with the
            // use case view data and wrapper type names.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && 
                extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
            {
                AbstractDomainEntityWrapper entity = parentEntity as AbstractDomainEntityWrapper;
                foreach (TestCaseVerifyReqLink result in GetItems(session, entity.GetDiagramChildWrappers<TestCaseVerifyReqLink>(session), "DiagramChildWrappers", filter))
                {
                   yield return new KeyValuePair<object, Type>(result, typeof(TestCaseVerifyReqLinkViewData));
                }
            }
            // The use case diagram revision case matches the revision wrapper's full type name and
            // yields link revisions.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseDiagramWindowData" && 
                extensionPointName == "AdditionalEdges" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")
            {
                AbstractDomainEntityWrapperRevision entity = parentEntity as AbstractDomainEntityWrapperRevision;
                foreach (TestCaseVerifyReqLinkRevision result in GetItems(session, entity.GetDiagramChildWrappers<TestCaseVerifyReqLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                   yield return new KeyValuePair<object, Type>(result, typeof(TestCaseVerifyReqLinkViewData));
                }
            }
        }

        /// <summary>
        /// Read-only counterpart of CopyFromEntity for a revision. It copies the same layout
        /// values, references, stereotype and nested view data. There is no branch for a null
        /// source, so a null sourceEntity leaves resultViewData unchanged, and OwnerEntityId is
        /// never set here.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                                       TestCaseVerifyReqLinkViewData resultViewData,
                                                       object parentEntity,
                                                       TestCaseVerifyReqLinkRevision sourceEntity,
                                                       int depth,
                                                       IEnumerable<Filter> filter)
        {
            // Calculate the recursion depth of the possible child view data
            int childDepth = Math.Max(0, depth-1);
            // A null revision skips all copying, and no blank nested view data is built, unlike
            // the entity version.
            if(sourceEntity!=null)
            {
                // As in CopyFromEntity, grand child counts are only fetched at depth 1, here using
                // the revision's entity id.
                GrandChildCounts counts = null;
                if(depth == 1)
                {
                    EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
                    counts = GetGrandChildCounts(session, entityId);
                }
                                // The same fourteen layout properties are read from the revision's
                                // Instance, in the same order as the entity version.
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
                // The null checks for source node, target and stereotype work as in
                // CopyFromEntity: missing references leave the existing ids and name in place.
                if (sourceEntity.TestCaseNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session,sourceEntity.TestCaseNode);
                }
                if (sourceEntity.Instance.Target != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session,sourceEntity.Instance.Target);
                }
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session,sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The relationship revision is queried at childDepth with the counts from above,
                // and only when it is present.
                if (sourceEntity.TestCaseVerifyReqRshp != null)
                {
                    resultViewData.TestCaseVerifyReqRshp = ViewDataServiceFactory.QueryViewData<TestCaseVerifyReqLinkSemanticViewData>(session,
                                                                                                                                          sourceEntity.TestCaseVerifyReqRshp,
                                                                                                                                          childDepth,
                                                                                                                                          filter,
                                                                                                                                          counts);
                }
                // The label view is queried from the revision's Instance at full depth. Unlike the
                // entity version, no entityType argument is passed.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session,
                                                                                                               sourceEntity.Instance,
                                                                                                               depth,
                                                                                                               filter);
            }
        }

    }
}
