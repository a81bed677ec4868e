/*
 * Converts aggregation links between domain entities (and their saved revisions) and a flat
 * view-data object that holds ids instead of object references. CopyFromEntity and
 * CopyFromEntityRevision read names, cardinalities, the composition flag and each linked element,
 * and store the linked elements' ids. CopyToEntity goes the other way: it resolves each id back to
 * an entity through EntityService.QueryEntity and saves the result through the session.
 * CreateEntity builds a new aggregation and attaches it to the parent it is given. All four
 * methods are overrides of the generic base service, which decides when each one runs.
 */
#region Using directives

using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using System.Collections.Generic;
using System;
using Ixtevo.RiaFramework.RiaFilter;

#endregion

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    #region using Ixtevo.RiaFramework.RiaServices;  Ixtevo.RiaFramework.RiaServices
    using Ixtevo.RiaFramework.RiaServices;
    #endregion using Ixtevo.RiaFramework.RiaServices;  Ixtevo.RiaFramework.RiaServices
    #region using Ixtevo.RiaFramework.RiaViewData;  Ixtevo.RiaFramework.RiaViewData
    using Ixtevo.RiaFramework.RiaViewData;
    #endregion using Ixtevo.RiaFramework.RiaViewData;  Ixtevo.RiaFramework.RiaViewData

    /// <summary>
    /// View-data service that binds ClassAggregationLinkSemanticViewData to IAggregation for the
    /// current state and to IAggregationRevision for history.
    /// </summary>
    public class ClassAggregationLinkSemanticViewDataService :
        EntityAndRevisionViewDataServiceBase<ClassAggregationLinkSemanticViewData, IAggregation, IAggregationRevision>
    {
        #region ViewDataService with IEntity and IEntityRevision Implementation

        /// <summary>
        /// A null sourceEntity means the view data describes an aggregation that does not exist
        /// yet. In that case only two fields are filled: the default stereotype and, if a parent
        /// was given, the owner id. The depth, entityType and filter arguments are not used here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ClassAggregationLinkSemanticViewData resultViewData, object parentEntity, IAggregation sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity == null)
            {
                // The default stereotype is looked up by the name "Aggregation" in the session's
                // project. CopyToEntity uses the global stereotype lookup for the same name
                // instead.
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetProject().GetStereoTypeByName(session, "Aggregation"));
            }

            if (sourceEntity != null)
            {
                resultViewData.AggregationName = sourceEntity.Name;
                resultViewData.ContainerRoleName = sourceEntity.ContainerRoleName;
                resultViewData.ContainerCardinality = sourceEntity.ContainerCardinality;
                resultViewData.PartRoleName = sourceEntity.PartRoleName;
                resultViewData.PartCardinality = sourceEntity.PartCardinality;
                resultViewData.Composition = sourceEntity.Composition;

                // Each reference is copied only when it is non-null. A missing link leaves its id
                // field with whatever value resultViewData already held instead of clearing it.
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Container != null)
                {
                    resultViewData.ContainerId = EntityService.GetEntityId(session, sourceEntity.Container);
                }
                if (sourceEntity.PartProperty != null)
                {
                    resultViewData.PartPropertyId = EntityService.GetEntityId(session, sourceEntity.PartProperty);
                }
                if (sourceEntity.ContainerProperty != null)
                {
                    resultViewData.ContainerPropertyId = EntityService.GetEntityId(session, sourceEntity.ContainerProperty);
                }
                if (sourceEntity.Part != null)
                {
                    resultViewData.PartId = EntityService.GetEntityId(session, sourceEntity.Part);
                }
                if (sourceEntity.ContainerAttribute != null)
                {
                    resultViewData.ContainerAttributeId = EntityService.GetEntityId(session, sourceEntity.ContainerAttribute);
                }
                if (sourceEntity.Parent != null)
                {
                    resultViewData.ParentId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
                if (sourceEntity.PartAttribute != null)
                {
                    resultViewData.PartAttributeId = EntityService.GetEntityId(session, sourceEntity.PartAttribute);
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                // For a new aggregation, the owner is the parent the caller is creating it under,
                // so the client sees the same owner id that CreateEntity will use.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Writes every field of the view data onto the entity and saves it. The Owner reference is
        /// never assigned here, so ownership is set only when CreateEntity runs.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, IAggregation targetEntity, ClassAggregationLinkSemanticViewData sourceViewData)
        {
            // Query-only view data leaves the entity unchanged and is not saved.
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            // The default stereotype id is written into the view data itself, so the caller sees
            // the filled-in value. The value is then resolved to an entity together with the other
            // references below.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, session.GetGlobalStereoTypeByName("Aggregation"));
            }

            targetEntity.Name = sourceViewData.AggregationName;

            // Every reference is reassigned from its id, including ids the client never set. An
            // unset id is passed to QueryEntity as it is; the entity's current link is not kept.
            targetEntity.Parent = EntityService.QueryEntity<IClass>(session, sourceViewData.ParentId);
            targetEntity.PartProperty = EntityService.QueryEntity<IClassProperty>(session, sourceViewData.PartPropertyId);
            targetEntity.ContainerProperty = EntityService.QueryEntity<IClassProperty>(session, sourceViewData.ContainerPropertyId);
            targetEntity.ContainerAttribute = EntityService.QueryEntity<IAttribute>(session, sourceViewData.ContainerAttributeId);
            targetEntity.PartAttribute = EntityService.QueryEntity<IAttribute>(session, sourceViewData.PartAttributeId);
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Container = EntityService.QueryEntity<IClass>(session, sourceViewData.ContainerId);
            targetEntity.Part = EntityService.QueryEntity<IClass>(session, sourceViewData.PartId);

            targetEntity.ContainerRoleName = sourceViewData.ContainerRoleName;
            targetEntity.ContainerCardinality = sourceViewData.ContainerCardinality;
            targetEntity.PartRoleName = sourceViewData.PartRoleName;
            targetEntity.PartCardinality = sourceViewData.PartCardinality;
            targetEntity.Composition = sourceViewData.Composition;

            // The save runs only after all scalar fields and references are assigned, so one save
            // call persists the whole update.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// The type of parentEntity decides how the new aggregation is attached. If the parent
        /// matches none of the three checks, the method returns null.
        /// </summary>
        protected override IAggregation CreateEntity(RiaSession session, object parentEntity)
        {
            IAggregation aggregation = null;

            // IClass is checked before IElement. A parent that is a class becomes the
            // aggregation's Parent; it does not receive the aggregation through its owned
            // elements.
            if (parentEntity is IClass)
            {
                var associationClass = (IClass)parentEntity;

                aggregation = new IAggregation();
                aggregation.Parent = associationClass;
            }
            else if (parentEntity is IElement)
            {
                var owner = (IElement)parentEntity;
                aggregation = new IAggregation();
                // Here the aggregation is attached only as an owned element of the parent, and its
                // Parent property stays unset.
                owner.AddItemToOwnedElements(aggregation);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and the same checks run again on the inner instance. For
                // example, a wrapper around an IClass ends up in the first branch.
                aggregation = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return aggregation;
        }

        /// <summary>
        /// Works like CopyFromEntity but reads a revision, and it has fewer cases. A null revision
        /// leaves the view data untouched, so no default stereotype is set. parentEntity is
        /// ignored, and no owner id is copied.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, ClassAggregationLinkSemanticViewData resultViewData, object parentEntity, IAggregationRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            // The reference ids come from the revision's own links, so the view shows which
            // elements the aggregation pointed to when that revision was stored.
            if (sourceEntity != null)
            {
                resultViewData.AggregationName = sourceEntity.Name;
                resultViewData.ContainerRoleName = sourceEntity.ContainerRoleName;
                resultViewData.ContainerCardinality = sourceEntity.ContainerCardinality;
                resultViewData.PartRoleName = sourceEntity.PartRoleName;
                resultViewData.PartCardinality = sourceEntity.PartCardinality;
                resultViewData.Composition = sourceEntity.Composition;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                if (sourceEntity.Container != null)
                {
                    resultViewData.ContainerId = EntityService.GetEntityId(session, sourceEntity.Container);
                }
                if (sourceEntity.PartProperty != null)
                {
                    resultViewData.PartPropertyId = EntityService.GetEntityId(session, sourceEntity.PartProperty);
                }
                if (sourceEntity.ContainerProperty != null)
                {
                    resultViewData.ContainerPropertyId = EntityService.GetEntityId(session, sourceEntity.ContainerProperty);
                }
                if (sourceEntity.Part != null)
                {
                    resultViewData.PartId = EntityService.GetEntityId(session, sourceEntity.Part);
                }
                if (sourceEntity.ContainerAttribute != null)
                {
                    resultViewData.ContainerAttributeId = EntityService.GetEntityId(session, sourceEntity.ContainerAttribute);
                }
                if (sourceEntity.Parent != null)
                {
                    resultViewData.ParentId = EntityService.GetEntityId(session, sourceEntity.Parent);
                }
                if (sourceEntity.PartAttribute != null)
                {
                    resultViewData.PartAttributeId = EntityService.GetEntityId(session, sourceEntity.PartAttribute);
                }
            }
        }
        #endregion
    }
}
