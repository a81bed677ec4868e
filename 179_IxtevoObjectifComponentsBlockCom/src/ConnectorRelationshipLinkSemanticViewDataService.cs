/*
 * Converts ConnectorRelationship entities and their revisions to and from
 * ConnectorRelationshipLinkSemanticViewData by overriding steps of
 * EntityAndRevisionViewDataServiceBase. Reading an entity copies its name, invalid flag,
 * stereotype, client and server element ids, and the id of whichever typed owner reference is set.
 * Reading a revision copies the same fields except the owner. Writing back resolves the ids to
 * entities through EntityService and saves through the session, filling in a default stereotype
 * first if none was given. CreateEntity builds a new relationship attached to a parent chosen by
 * its runtime type, and unwraps wrapper parents recursively.
 */
namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
    using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
    using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using System;
    using System.Collections.Generic;

    public class ConnectorRelationshipLinkSemanticViewDataService : EntityAndRevisionViewDataServiceBase<ConnectorRelationshipLinkSemanticViewData, ConnectorRelationship, ConnectorRelationshipRevision>
    {
        /// <summary>
        /// When sourceEntity is null, as for a row not yet backed by an entity, only OwnerEntityId
        /// is filled, from parentEntity. The entityType, depth and filter arguments are not read
        /// here.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session,
                                               ConnectorRelationshipLinkSemanticViewData resultViewData,
                                               object parentEntity,
                                               ConnectorRelationship sourceEntity,
                                               Type entityType,
                                               Int32 depth,
                                               IEnumerable<Filter> filter)
        {

            if (null != sourceEntity)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.IsInvalid = sourceEntity.IsInvalid;

                // Each optional reference is copied only when present, so an absent client
                // element, stereotype or server element leaves that view-data field at its
                // existing value.
                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                }

                if (null != sourceEntity.Instance.StereoType)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                }

                // The owner id comes from the first non-null reference in this order: block
                // aggregation, standard port part, standard port, flow port part, flow port,
                // reference property. If none is set, OwnerEntityId is not assigned. This includes
                // a relationship created under a plain IElement parent.
                if (null != sourceEntity.BlockAggregation)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockAggregation);
                }
                else if (null != sourceEntity.StandardPortPart)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StandardPortPart);
                }
                else if (null != sourceEntity.StandardPort)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.StandardPort);
                }
                else if (null != sourceEntity.FlowPortPart)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FlowPortPart);
                }
                else if (null != sourceEntity.FlowPort)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.FlowPort);
                }
                else if (null != sourceEntity.ReferenceProperty)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ReferenceProperty);
                }
            }
            else if (null != parentEntity)
            {
                // With no entity, the parent itself is reported as the owner, so new view data
                // still carries the owner id that CreateEntity will later need.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Query-only view data returns before anything is assigned, so the entity is neither
        /// changed nor saved.
        /// </summary>
        protected override void CopyToEntity(RiaSession session,
                                             ConnectorRelationship targetEntity,
                                             ConnectorRelationshipLinkSemanticViewData sourceViewData)
        {
            if (true == sourceViewData.IsQueryOnly)
            {
                return;
            }

            // A missing stereotype is replaced by the global stereotype named
            // "ConnectorRelationship". The id is written into the incoming view data, so the
            // caller's object also holds it afterwards.
            if (sourceViewData.StereoTypeId == null)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session,
                                              session.GetGlobalStereoTypeByName("ConnectorRelationship"));
            }

            // Owner references are never written here; they are set only when CreateEntity builds
            // the relationship.
            targetEntity.Instance.Name = sourceViewData.Name;

            // The stereotype, client element and server element are reassigned on every save from
            // whatever ids the view data holds, so those ids must be present even when only the
            // name changed.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            targetEntity.Instance.ClientElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ClientElementId);
            targetEntity.Instance.ServerElement = EntityService.QueryEntity<IElement>(session, sourceViewData.ServerElementId);

            // Saving comes after every field is assigned, so the persisted entity reflects the
            // complete view data.
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Typed owners are tested first and stored in their matching reference. A plain IElement
        /// becomes the parent of the instance instead. A parent that matches no case returns null.
        /// </summary>
        protected override ConnectorRelationship CreateEntity(RiaSession session, Object parentEntity)
        {
            ConnectorRelationship result = null;

            if (parentEntity is BlockAggregation)
            {
                BlockAggregation instance = (BlockAggregation)parentEntity;

                result = new ConnectorRelationship(session);
                result.BlockAggregation = instance;
            }
            else if (parentEntity is StandardPortPart)
            {
                StandardPortPart instance = (StandardPortPart)parentEntity;

                result = new ConnectorRelationship(session);
                result.StandardPortPart = instance;
            }
            else if (parentEntity is StandardPort)
            {
                StandardPort instance = (StandardPort)parentEntity;

                result = new ConnectorRelationship(session);
                result.StandardPort = instance;
            }
            else if (parentEntity is FlowPortPart)
            {
                FlowPortPart instance = (FlowPortPart)parentEntity;

                result = new ConnectorRelationship(session);
                result.FlowPortPart = instance;
            }
            else if (parentEntity is FlowPort)
            {
                FlowPort instance = (FlowPort)parentEntity;

                result = new ConnectorRelationship(session);
                result.FlowPort = instance;
            }
            else if (parentEntity is ReferenceProperty)
            {
                ReferenceProperty instance = (ReferenceProperty)parentEntity;

                result = new ConnectorRelationship(session);
                result.ReferenceProperty = instance;
            }
            else if (parentEntity is IElement)
            {
                // This branch links through Instance.Parent instead of a typed reference, so
                // CopyFromEntity reports no OwnerEntityId for such relationships.
                IElement instance = (IElement)parentEntity;

                result = new ConnectorRelationship(session);
                result.Instance.Parent = instance;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Because the typed owners are tested earlier, only other wrappers reach this
                // branch. The wrapper is unwrapped with GetInstance and dispatched again; for
                // example, a wrapper around an IElement ends in the IElement branch.
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }

        /// <summary>
        /// Unlike the entity path, no OwnerEntityId is set here. A null revision leaves the view
        /// data untouched even when a parent is supplied.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session,
                                                       ConnectorRelationshipLinkSemanticViewData resultViewData,
                                                       object parentEntity,
                                                       ConnectorRelationshipRevision sourceEntity,
                                                       Int32 depth,
                                                       IEnumerable<Filter> filter)
        {
            if (null != sourceEntity)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                resultViewData.IsInvalid = sourceEntity.IsInvalid;

                if (sourceEntity.Instance.ClientElement != null)
                {
                    resultViewData.ClientElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
                }
                if (null != sourceEntity.Instance.StereoType)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Instance.ServerElement != null)
                {
                    resultViewData.ServerElementId = EntityService.GetEntityId(session, sourceEntity.Instance.ServerElement);
                }
            }
        }
    }
}
