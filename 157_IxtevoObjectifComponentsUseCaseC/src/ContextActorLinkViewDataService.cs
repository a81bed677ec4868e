using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;


namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDataServices
{
    /// <summary>
    ///     <para>
    ///         This class has been generated to provide view data handling support. It takes care of mapping mechanisms required to handle an entity <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink">ContextActorLink</see>.
    ///         It serves as a transport object between the instance and the visualization.
    ///     </para>
    /// </summary>
    public class ContextActorLinkViewDataService : EntityAndRevisionViewDataServiceBase<ContextActorLinkViewData, ContextActorLink, ContextActorLinkRevision>
    {
        
        
        /// <summary>
        ///     <para>
        ///         This method implements <see cref="EntityViewDataServiceBase{R, E}.CopyFromEntity(RiaSession, R, object, E, Type, int, IEnumerable{Filter})">CopyFromEntity()</see> in order to provide an entity to view data transformation for the entity type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink">ContextActorLink</see> and the view data type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.ContextActorLinkViewData">ContextActorLinkViewData</see>.
        ///     </para>
        /// </summary>
        /// <param name="session">The session to work with.</param>
        /// <param name="resultViewData">The target view data to receive any data entries.</param>
        /// <param name="parentEntity">The parent entity that is the owner of the requested entity.</param>
        /// <param name="sourceEntity">The (maybe null) source entity to transfer data from.</param>
        /// <param name="entityType">Type of the related entity. Concrete type of the view data can differ from the entity type, so it needs to be explicitly specified,</param>
        /// <param name="depth">The number of levels for child elements to load along with the parent, where 0 corresponds to the parent element only,
        /// 1 loads the parent element with its directly related children and so on (more than one level).
        /// Defaults to infinity value (Int32.MaxValue).</param>
        /// <param name="filter">Some filter criteria to load only matching entities.</param>
        protected override void CopyFromEntity(RiaSession session, ContextActorLinkViewData resultViewData, object parentEntity, ContextActorLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Children are loaded one level shallower than this link, and the depth never goes
            // below zero, so a depth of 0 gives the relationship a depth of 0 as well, while
            // Int32.MaxValue - 1 stays effectively unlimited.
            int childDepth = Math.Max(0, depth - 1);
            object pEntity = parentEntity;

            // A null source entity means a new link is being prepared, so the else branch only
            // sets the owner and empty child view data.
            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are only gathered when exactly one level is requested, because
                // at that depth the relationship is loaded with depth 0 and these counts stand in
                // for the children that are not loaded.
                if (depth == 1) {
                    EntityId childId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, childId);
                }

                // The layout fields are copied one to one from the instance so that CopyToEntity
                // can write them back without any conversion.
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
                resultViewData.Name = sourceEntity.Instance.Name;
                // The source and target node ids are set only when the nodes exist, so an
                // unconnected end keeps whatever id the view data already holds.
                if (sourceEntity.ActorNode != null) {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.ActorNode);
                }
                if (sourceEntity.Instance.Target != null) {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
                }
                // The stereotype id and name are set together, and both stay untouched when the
                // instance has no stereotype.
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // When the relationship is set, it is loaded with the reduced child depth and the
                // grandchild counts, which are only non-null when depth equals 1.
                if (sourceEntity.ContextActorRelationship != null) {
                    resultViewData.ContextActorRelationship = ViewDataServiceFactory.QueryViewData<ContextActorRelationshipViewData>(session, sourceEntity.ContextActorRelationship, childDepth, filter, grandChildCounts: grandChildCounts);
                }
                // The edge label view is built from the same instance with the full depth, not
                // childDepth, because it describes this edge rather than a child of it.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // The owner id comes from the system context diagram when there is one, and
                // otherwise stays unset.
                if (sourceEntity.SystemContextDiagram != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.SystemContextDiagram);
                }
            }
            else {
                // The owner id is only taken from the parent when a parent was given, so a new
                // link with no parent has no owner id.
                if (parentEntity != null) {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // InitViewData prepares an empty relationship and label view, so a client can fill
                // in a new link without checking for nulls.
                resultViewData.ContextActorRelationship = ViewDataServiceFactory.InitViewData<ContextActorRelationshipViewData>(session, pEntity, childDepth, filter);
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        ///     <para>
        ///         This method implements <see cref="EntityViewDataServiceBase{R, E}.CopyToEntity(RiaSession, E, R)">CopyToEntity()</see> in order to provide a view data to entity transformation for the entity type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink">ContextActorLink</see> and the view data type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.ContextActorLinkViewData">ContextActorLinkViewData</see>.
        ///     </para>
        /// </summary>
        /// <param name="session">The session to work with.</param>
        /// <param name="targetEntity">The target entity to receive any data changes.</param>
        /// <param name="sourceViewData">The source view data as input to the modification.</param>
        protected override void CopyToEntity(RiaSession session, ContextActorLink targetEntity, ContextActorLinkViewData sourceViewData)
        {
            // A link without a stereotype gets the global "ContextActorLink" stereotype, so every
            // saved link has one.
            if (sourceViewData.StereoTypeId == null)
            {
                // This step writes into the incoming view data, so the caller sees the stereotype
                // id that was assigned.
                IStereoType stereoType = session.GetGlobalStereoTypeByName("ContextActorLink");
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, stereoType);
            }

            // A null name is normalised to an empty string before it is stored on the instance.
            sourceViewData.Name = string.IsNullOrEmpty(sourceViewData.Name) ? String.Empty : sourceViewData.Name;
            // The wrapper name is always cleared, and the visible name is kept only on the
            // instance.
            targetEntity.Name = string.Empty;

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
            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype, source and target are looked up from the ids, so the stereotype
            // default above has to run before these lookups.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.ActorNode = EntityService.QueryEntity<ActorNode>(session, sourceViewData.SourceNodeId);
            targetEntity.Instance.Target = EntityService.QueryEntity<IDiagramElement>(session, sourceViewData.TargetNodeId);

            // A null relationship in the view data unlinks the relationship from this link.
            if (sourceViewData.ContextActorRelationship == null) {
                targetEntity.ContextActorRelationship = null;
            }
            else if (sourceViewData.ContextActorRelationship.IsTransient) {
                EntityId newEntityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.ContextActorRelationship);
                targetEntity.ContextActorRelationship = EntityService.QueryEntity<ContextActorRelationship>(session, newEntityId);
            }
            else {
                // The relationship is only re-queried when the link has no relationship yet or
                // points to a different one, which avoids a lookup when nothing changed. The view
                // data is then still written to it.
                if (targetEntity.ContextActorRelationship == null || sourceViewData.ContextActorRelationship.EntityId != EntityService.GetEntityId(session, targetEntity.ContextActorRelationship)) {
                    targetEntity.ContextActorRelationship = EntityService.QueryEntity<ContextActorRelationship>(session, sourceViewData.ContextActorRelationship.EntityId);
                }
                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.ContextActorRelationship);
            }

            // The link is saved last, after the relationship it references has been inserted or
            // updated.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        ///     <para>
        ///         This method should be implemented in order to create a valid entity instance in a <see cref="RiaSession" /> context.
        ///         Due to ambiguous types it could not be handled in base class.
        ///         This entity instance will be filled with data later by calling <see cref="EntityViewDataServiceBase{R, E}.CopyToEntity(RiaSession, E, R)">CopyToEntity()</see>.
        ///     </para>
        ///     <para>Note that this doesn't support to create a <see cref = "System.Data.Linq.EntitySet`1">entity set</see> instances with multiple elements,
        ///         which are created using <see cref = "System.Data.Linq.DataContext.CreateQuery`1">CreateQuery</see> in LINQ to SQL or <see cref = "Ixtevo.RiaFramework.RiaSession.CreateEntitySet">CreateEntitySet</see> in RiA.
        ///         Depending on the data access layer, children needs to be loaded manually using <see cref="M:Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntities">QueryEntities</see>.
        ///     </para>
        /// </summary>
        /// <param name="session">The session to use to create the new entity.</param>
        /// <param name="parentEntity">The parent entity to set to the new entity.</param>
        /// <returns>The newly created entity or null if nothing can/should be created.</returns>
        protected override ContextActorLink CreateEntity(RiaSession session, object parentEntity)
        {
            ContextActorLink result = null;

            // The parent type is compared by full name instead of by type, presumably to avoid a
            // direct reference to the Goal component types. A wrapper of this type becomes the
            // owner.
            if (parentEntity != null && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram") {
                AbstractDomainEntityWrapper wrapper = (AbstractDomainEntityWrapper)parentEntity;
                result = new ContextActorLink(session); result.SetOwnerWrapper(wrapper);
            }
            else if (parentEntity is IElement) {
                IElement owner = (IElement)parentEntity;
                result = new ContextActorLink(session); result.Instance.Parent = owner;
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) { 
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            // Null is returned when no branch matches.
            return result;
        }

        /// <summary>
        ///     <para>
        ///         This method should be implemented in order to load an extending entity instance in a <see cref="RiaSession" /> context.<br />
        ///         Extension point is an identifying name of extension point targeted on parent entity as owner.
        ///     </para>
        ///     <para>
        ///         To be used in future in case of <code>EntityId</code> requests (now used just as VD replacement for back forwards compatibility).       
        ///     </para>
        /// </summary>
        /// <param name="session">The session to use to create the new view data/entity instances.</param>
        /// <param name="parentViewDataType">Type of the view data for owner.</param>
        /// <param name="extensionPointName">Name of the extension point.</param>
        /// <param name="parentEntity">The parent entity which is the owner of these loaded entities.</param>
        /// <param name="filter">Some filter criteria (entity wrapper based with <see cref="P:Ixtevo.RiaFramework.RiaFilter.PropertyValueFilter.EntityPropertyPath">EntityPropertyPath</see>) to load only matching entities.</param>
        /// <returns>The newly loaded entities with their view data type.</returns>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, 
            object parentEntity, IEnumerable<Filter> filter)
        {
            // Additional edges are only supplied for a system context diagram window, through the
            // "AdditionalEdges" extension point, for both live diagrams and saved revisions. All
            // other combinations yield nothing.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData"
                && extensionPointName == "AdditionalEdges"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram") {
                // The diagram's child wrappers are filtered through GetItems, so the filter
                // applies to the links as well. Each link is reported with
                // ContextActorLinkViewData as its view data type.
                IEnumerable<ContextActorLink> contextActorLinkEntities = EntityViewDataServiceBase<ContextActorLinkViewData, ContextActorLink>.GetItems<ContextActorLink>(session, ((AbstractDomainEntityWrapper)parentEntity).GetDiagramChildWrappers<ContextActorLink>(session), "DiagramChildWrappers", filter);
                foreach (ContextActorLink oE in contextActorLinkEntities) {
                    yield return new KeyValuePair<object, Type>(oE, typeof(ContextActorLinkViewData));
                }
            }
            else if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas.SystemContextDiagramWindowData"
                && extensionPointName == "AdditionalEdges"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision") {
                // This is the revision branch, which returns link revisions that are mapped to the
                // same view data type.
                IEnumerable<ContextActorLinkRevision> contextActorLinkEntityRevisions = EntityViewDataServiceBase<ContextActorLinkViewData, ContextActorLink>.GetItems<ContextActorLinkRevision>(session, ((AbstractDomainEntityWrapperRevision)parentEntity).GetDiagramChildWrappers<ContextActorLinkRevision>(session), "DiagramChildWrappers", filter);
                foreach (ContextActorLinkRevision oER in contextActorLinkEntityRevisions) {
                    yield return new KeyValuePair<object, Type>(oER, typeof(ContextActorLinkViewData));
                }
            }
        }

          /// <summary>
        ///     <para>
        ///         This method implements <see cref="EntityAndRevisionViewDataServiceBase{R, E}.CopyFromEntityRevision(RiaSession, R, object, E, int, IEnumerable{Filter})">CopyFromEntityRevision()</see> in order to provide a entity revision to view data transformation for the entity type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.ContextActorLinkRevision">ContextActorLinkRevision</see> and the view data type
        ///         <see cref = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.ContextActorLinkViewData">ContextActorLinkViewData</see>.
        ///     </para>
        /// </summary>
        /// <param name="session">The session to work with.</param>
        /// <param name="resultViewData">The target view data to receive any data entries.</param>
        /// <param name="parentEntity">The parent entity revision that is the owner of the requested entity revision.</param>
        /// <param name="sourceEntity">The (maybe null) source entity revision to transfer data from.</param>
        /// <param name="depth">The number of levels for child elements to load along with the parent, where 0 corresponds to the parent element only,
        /// 1 loads the parent element with its directly related children and so on (more than one level).
        /// Defaults to infinity value (Int32.MaxValue).</param>
        /// <param name="filter">Some filter criteria to load only matching entities.</param>
        protected override void CopyFromEntityRevision(RiaSession session, ContextActorLinkViewData resultViewData, object parentEntity, ContextActorLinkRevision sourceEntity
            , int depth, IEnumerable<Filter> filter)
        {
            // This is the same depth rule as for live entities, with the child depth never going
            // below zero.
            int childDepth = Math.Max(0, (depth - 1));

            // No branch exists for a null revision, so a null revision leaves the view data
            // unchanged and no owner id is set.
            if (sourceEntity != null) {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1) {
                    EntityId childId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, childId);
                }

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
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.ActorNode != null) {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.ActorNode);
                }
                if (sourceEntity.Instance.Target != null) {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.Instance.Target);
                }
                if (sourceEntity.Instance.StereoType != null) {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.ContextActorRelationship != null) {
                    resultViewData.ContextActorRelationship = ViewDataServiceFactory.QueryViewData<ContextActorRelationshipViewData>(session, sourceEntity.ContextActorRelationship, childDepth, filter, grandChildCounts: grandChildCounts);
                }
                // Unlike the entity path, no entity type is passed and no owner id is set from the
                // diagram.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }

    }
}
