/*
 * Maps a requirements-diagram node to its view data. The data is read from either the current node
 * or a stored revision, and client edits are written back to the current node. Both read paths
 * copy the layout values and the stereotype. They then ask the factory for two views of the
 * diagram the node shows, one depth level lower, passing on grandchild counts fetched only at
 * depth 1. CopyToEntity forces the global stereotype for the node type before saving. CreateEntity
 * attaches a new node to a diagram or an element.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    /// <summary>
    /// A node on a requirements diagram that shows another requirements diagram (its semantic
    /// element), current or historical, and writes client edits back to the current node.
    /// </summary>
    public class RequirementDiagramNodeViewDataService : EntityAndRevisionViewDataServiceBase<RequirementDiagramNodeViewData, RequirementDiagramNode, RequirementDiagramNodeRevision>
    {
        protected override void CopyFromEntity(RiaSession session, RequirementDiagramNodeViewData resultViewData, object parentEntity, RequirementDiagramNode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // Nested views get one level less depth, never below zero: depth 2 gives 1, and depth
            // 1 or 0 gives 0.
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                // Counts are fetched only at depth 1 and are handed to both nested queries; at
                // other depths they stay null.
                if (depth == 1)
                {
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                // The compartment heights travel as a single string and are copied unchanged.
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                if (sourceEntity.Instance.StereoType != null)
                {
                    // The stereotype id and name are set together; without a stereotype both keep
                    // their defaults.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The shown diagram gives the custom colour and both diagram views; without one
                // they stay unset.
                RequirementsDiagram shownDiagram = sourceEntity.SemanticRequirementsDiagram;
                if (shownDiagram != null)
                {
                    resultViewData.StereoTypeCustomColor = StereoTypeCustomColorHelper.GetStereoTypeCustomColor(shownDiagram.Instance, session);
                    // Both views come from the same shown diagram, depth, filter and counts; only
                    // the view-data type differs.
                    resultViewData.RequirementsDiagram = ViewDataServiceFactory.QueryViewData<RequirementDiagramNodeRequirementDiagramViewData>(session, shownDiagram, childDepth, filter, grandChildCounts);
                    resultViewData.RequirementsDiagramSimpleView = ViewDataServiceFactory.QueryViewData<RequirementsDiagramSimpleViewData>(session, shownDiagram, childDepth, filter, grandChildCounts);
                }
                // The owner is the requirements diagram the node lies on.
                if (sourceEntity.RequirementsDiagram != null)
                {
                    // Without a diagram the node keeps OwnerEntityId unset.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.RequirementsDiagram);
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
                // A new node shows no diagram yet, so both views are initialised from the parent
                // entity, which may be null.
                resultViewData.RequirementsDiagram = ViewDataServiceFactory.InitViewData<RequirementDiagramNodeRequirementDiagramViewData>(session, parentEntity, childDepth, filter);
                resultViewData.RequirementsDiagramSimpleView = ViewDataServiceFactory.InitViewData<RequirementsDiagramSimpleViewData>(session, parentEntity, childDepth, filter);
            }
        }

        /// <summary>
        /// Revisions fill the layout, stereotype and diagram views; they set no owner and no
        /// custom colour.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, RequirementDiagramNodeViewData resultViewData, object parentEntity, RequirementDiagramNodeRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // Same depth rule as for the current node: depth minus one, floored at zero.
            int childDepth = Math.Max(0, depth - 1);

            if (sourceEntity != null)
            {
                GrandChildCounts grandChildCounts = null;
                if (depth == 1)
                {
                    // The id for the counts is taken from the revision object itself.
                    var entityId = EntityService.GetEntityId(session, sourceEntity);
                    grandChildCounts = GetGrandChildCounts(session, entityId);
                }
                resultViewData.ZIndex = sourceEntity.Instance.ZIndex;
                resultViewData.IsExpanded = sourceEntity.Instance.IsExpanded;
                resultViewData.RelativeCompartmentHeightsAsString = sourceEntity.Instance.RelativeCompartmentHeightsAsString;
                resultViewData.Width = sourceEntity.Instance.Width;
                resultViewData.X = sourceEntity.Instance.X;
                resultViewData.Y = sourceEntity.Instance.Y;
                resultViewData.Height = sourceEntity.Instance.Height;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // The shown diagram is a revision too, so both views are built from the historical
                // diagram.
                RequirementsDiagramRevision shownDiagram = sourceEntity.SemanticRequirementsDiagram;
                if (shownDiagram != null)
                {
                    resultViewData.RequirementsDiagram = ViewDataServiceFactory.QueryViewData<RequirementDiagramNodeRequirementDiagramViewData>(session, shownDiagram, childDepth, filter, grandChildCounts);
                    resultViewData.RequirementsDiagramSimpleView = ViewDataServiceFactory.QueryViewData<RequirementsDiagramSimpleViewData>(session, shownDiagram, childDepth, filter, grandChildCounts);
                }
            }
        }

        /// <summary>
        /// Every saved node gets an empty name and the global stereotype of its type, whatever the
        /// client sent. The shown diagram is set only when a creation element id comes along.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, RequirementDiagramNode targetEntity, RequirementDiagramNodeViewData sourceViewData)
        {
            // The id is overwritten in the incoming view data itself, so after saving the caller's
            // object also carries the global stereotype id.
            sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByType(typeof(RequirementDiagramNode)));
            targetEntity.Instance.Name = string.Empty;
            // Without a creation element id, the shown diagram is left as it is, so an update
            // cannot change it.
            if (sourceViewData.CreationSemanticElementId != null)
            {
                targetEntity.SemanticRequirementsDiagram = EntityService.QueryEntity<RequirementsDiagram>(session, sourceViewData.CreationSemanticElementId);
            }
            // The layout fields are written back one for one, mirroring the read in
            // CopyFromEntity.
            targetEntity.Instance.ZIndex = sourceViewData.ZIndex;
            targetEntity.Instance.IsExpanded = sourceViewData.IsExpanded;
            targetEntity.Instance.RelativeCompartmentHeightsAsString = sourceViewData.RelativeCompartmentHeightsAsString;
            targetEntity.Instance.Width = sourceViewData.Width;
            targetEntity.Instance.X = sourceViewData.X;
            targetEntity.Instance.Y = sourceViewData.Y;
            targetEntity.Instance.Height = sourceViewData.Height;
            // The lookup uses the id set at the top, so this is always the global stereotype for
            // the node type.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// A requirements diagram becomes the owner, a model element the instance parent, and a
        /// wrapper is unwrapped and tried again. Returns null when nothing matches.
        /// </summary>
        protected override RequirementDiagramNode CreateEntity(RiaSession session, object parentEntity)
        {
            RequirementDiagramNode result = null;
            if (parentEntity is RequirementsDiagram)
            {
                result = new RequirementDiagramNode(session);
                result.RequirementsDiagram = (RequirementsDiagram)parentEntity;
            }
            else if (parentEntity is IElement)
            {
                result = new RequirementDiagramNode(session);
                result.Instance.Parent = (IElement)parentEntity;
            }
            else if (parentEntity != null && typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return result;
        }
    }
}
