/*
 * Maps stakeholder correlation links, the edges drawn between stakeholder nodes on goal and
 * requirements diagrams, between their entities or revisions and view data. Reading copies the
 * edge layout from the entity's Instance and turns referenced entities into ids. It also asks
 * ViewDataServiceFactory for the nested relationship and edge label view data. Writing goes the
 * other way: it resolves ids back to entities, inserts or updates the nested relationship and
 * saves the link. CreateEntity attaches a new link to the diagram, element or wrapper given as
 * parent, and LoadExtendingEntities supplies the links as extra edges of a requirements diagram
 * window.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices
{
    public class StakeholderCorrelationLinkViewDataService : EntityAndRevisionViewDataServiceBase<StakeholderCorrelationLinkViewData, StakeholderCorrelationLink, StakeholderCorrelationLinkRevision>
    {
        /// <summary>
        /// Fills resultViewData from a live link. When sourceEntity is null, it only sets the owner
        /// from parentEntity and creates empty nested view data.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, StakeholderCorrelationLinkViewData resultViewData, object parentEntity, StakeholderCorrelationLink sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested relationship view data is loaded one level shallower and clamped at zero:
            // depth 2 gives 1, and depth 0 or 1 both give 0.
            var nextDepth = Math.Max(0, depth - 1);
            // effectiveParentEntity is the same reference as parentEntity; only the InitViewData
            // call for the relationship uses it.
            var effectiveParentEntity = parentEntity;
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Grandchild counts are fetched only at depth 1, keyed by the link's own id, and
                // handed to the relationship query below, which then runs at depth 0; at any other
                // depth null is passed.
                if (depth == 1)
                {
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentEntityId);
                }

                // Layout fields live on the wrapped Instance, not on the link itself. CopyToEntity
                // writes the same fourteen fields back, so a field added here must also be added
                // there and in CopyFromEntityRevision.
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
                // Stereotype id and name are left as they are when the instance has none; a null
                // StereoTypeId makes CopyToEntity fall back to the global default stereotype.
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Endpoints travel as ids only; CopyToEntity resolves them back to StakeholderNode
                // entities.
                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }

                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }

                // A missing relationship leaves the view data's property as it was; unlike the
                // null-entity branch, nothing is initialised here.
                if (sourceEntity.StakeholderCorrelationRship != null)
                {
                    resultViewData.StakeholderCorrelationRship = ViewDataServiceFactory.QueryViewData<StakeholderCorrelationRshipViewData>(session, sourceEntity.StakeholderCorrelationRship, nextDepth, filter, grandChildCounts);
                }

                // Unlike the relationship, the edge label view data is queried from the Instance
                // at the full depth, with entityType passed through.
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, entityType, depth, filter);
                // The owner is the goal diagram if set, otherwise the requirements diagram; with
                // neither, OwnerEntityId is not set.
                if (sourceEntity.GoalDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.GoalDiagram);
                }
                else if (sourceEntity.RequirementsDiagram != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
            }
            else
            {
                // No entity exists yet, so the parent becomes the owner and both nested view datas
                // are created by InitViewData rather than queried.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }

                resultViewData.StakeholderCorrelationRship = ViewDataServiceFactory.InitViewData<StakeholderCorrelationRshipViewData>(session, effectiveParentEntity, nextDepth, filter);
                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.InitViewData<LinkEdgeLabelViewData>(session, parentEntity, entityType, depth, filter);
            }
        }

        /// <summary>
        /// Same mapping as CopyFromEntity for a stored revision, with three differences: no owner
        /// id is set, the edge label query gets no entity type, and a null revision leaves
        /// resultViewData untouched.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, StakeholderCorrelationLinkViewData resultViewData, object parentEntity, StakeholderCorrelationLinkRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            var nextDepth = Math.Max(0, depth - 1);
            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    var parentEntityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, parentEntityId);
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
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.SourceNode != null)
                {
                    resultViewData.SourceNodeId = EntityService.GetEntityId(session, sourceEntity.SourceNode);
                }

                if (sourceEntity.TargetNode != null)
                {
                    resultViewData.TargetNodeId = EntityService.GetEntityId(session, sourceEntity.TargetNode);
                }

                if (sourceEntity.StakeholderCorrelationRship != null)
                {
                    resultViewData.StakeholderCorrelationRship = ViewDataServiceFactory.QueryViewData<StakeholderCorrelationRshipViewData>(session, sourceEntity.StakeholderCorrelationRship, nextDepth, filter, grandChildCounts);
                }

                resultViewData.LinkEdgeLabelView = ViewDataServiceFactory.QueryViewData<LinkEdgeLabelViewData>(session, sourceEntity.Instance, depth, filter);
            }
        }

        /// <summary>
        /// Writes the view data into the link and saves it. The nested relationship is inserted,
        /// re-pointed or updated through ViewDataServiceFactory before the final SaveOrUpdate.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, StakeholderCorrelationLink targetEntity, StakeholderCorrelationLinkViewData sourceViewData)
        {
            // Defaulting happens first so the stereotype lookup further down gets an id. The
            // chosen id is also written back into sourceViewData, so the caller's object changes.
            if (sourceViewData.StereoTypeId == null)
            {
                var stereotype = session.GetGlobalStereoTypeByName("StakeholderCorrelationLink");
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, stereotype);
            }

            // The link's name is always cleared, whatever the view data holds.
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
            // Node ids are resolved as StakeholderNode entities, so the ids produced by
            // CopyFromEntity must refer to stakeholder nodes.
            targetEntity.TargetNode = EntityService.QueryEntity<StakeholderNode>(session, sourceViewData.TargetNodeId);
            targetEntity.SourceNode = EntityService.QueryEntity<StakeholderNode>(session, sourceViewData.SourceNodeId);
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            // There are three cases. No relationship clears the reference. A transient one is
            // first inserted, and the link then points at the entity loaded by the returned id. An
            // existing one is re-pointed only when its id differs from the current reference, and
            // is then updated in place.
            if (sourceViewData.StakeholderCorrelationRship == null)
            {
                targetEntity.StakeholderCorrelationRship = null;
            }
            else if (sourceViewData.StakeholderCorrelationRship.IsTransient)
            {
                var stakeholderCorrelationRshipId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.StakeholderCorrelationRship);
                targetEntity.StakeholderCorrelationRship = EntityService.QueryEntity<StakeholderCorrelationRship>(session, stakeholderCorrelationRshipId);
            }
            else
            {
                // The null check comes first, so GetEntityId is not reached with a null
                // relationship.
                if (targetEntity.StakeholderCorrelationRship == null || sourceViewData.StakeholderCorrelationRship.EntityId != EntityService.GetEntityId(session, targetEntity.StakeholderCorrelationRship))
                {
                    targetEntity.StakeholderCorrelationRship = EntityService.QueryEntity<StakeholderCorrelationRship>(session, sourceViewData.StakeholderCorrelationRship.EntityId);
                }

                ViewDataServiceFactory.UpdateViewData(session, sourceViewData.StakeholderCorrelationRship);
            }

            // Saved last, once every reference and the nested relationship are in place.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Chooses the owner from the parent's runtime type, checked in order: goal diagram,
        /// requirements diagram, element, then any other domain wrapper, which is unwrapped and
        /// retried. A parent matching none of these yields null.
        /// </summary>
        protected override StakeholderCorrelationLink CreateEntity(RiaSession session, object parentEntity)
        {
            StakeholderCorrelationLink result = null;
            if (parentEntity is GoalDiagram goalDiagram)
            {
                result = new StakeholderCorrelationLink(session)
                {
                    GoalDiagram = goalDiagram
                };
            }
            else if (parentEntity?.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                // The requirements diagram is recognised by its full type name rather than a type
                // test. It is attached through SetOwnerWrapper as an AbstractDomainEntityWrapper
                // instead of through a typed property.
                var requirementsDiagram = (AbstractDomainEntityWrapper) parentEntity;
                result = new StakeholderCorrelationLink(session);
                result.SetOwnerWrapper(requirementsDiagram);
            }
            else if (parentEntity is IElement element)
            {
                result = new StakeholderCorrelationLink(session)
                {
                    Instance =
                    {
                        Parent = element
                    }
                };
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // The wrapped instance goes through the same checks again; if it matches none of
                // them, the result is null.
                result = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Lazily yields the links to show as extra edges. It does so only for the AdditionalEdges
        /// extension point of a requirements diagram window, and only when the parent is a
        /// requirements diagram or its revision, all matched by full type name. Every pair carries
        /// StakeholderCorrelationLinkViewData as the view data type; any other combination gives an
        /// empty sequence. As an iterator, nothing runs, including the type checks, until the
        /// result is enumerated.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData"
                && extensionPointName == "AdditionalEdges"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
            {
                var abstractDomainEntityWrapper = (AbstractDomainEntityWrapper) parentEntity;
                // Diagram children of type StakeholderCorrelationLink pass through GetItems with
                // the filter, under the name DiagramChildWrappers, before being yielded.
                foreach (var instance in GetItems(session, abstractDomainEntityWrapper.GetDiagramChildWrappers<StakeholderCorrelationLink>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(StakeholderCorrelationLinkViewData));
                }
            }

            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsDiagramWindowData"
                && extensionPointName == "AdditionalEdges"
                && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")
            {
                // Mirrors the block above with revision types; the two parent type names differ,
                // so at most one block yields.
                var abstractDomainEntityWrapperRevision = (AbstractDomainEntityWrapperRevision) parentEntity;
                foreach (var instance in GetItems(session, abstractDomainEntityWrapperRevision.GetDiagramChildWrappers<StakeholderCorrelationLinkRevision>(session), "DiagramChildWrappers", filter))
                {
                    yield return new KeyValuePair<object, Type>(instance, typeof(StakeholderCorrelationLinkViewData));
                }
            }
        }
    }
}
