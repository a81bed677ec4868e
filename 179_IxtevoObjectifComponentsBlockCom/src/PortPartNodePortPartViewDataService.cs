/*
 * Maps PortPart entities and PortPartRevisions to PortPartNodePortPartViewData and writes edits
 * back. Reading copies the part's stereotype and flattens its connected Port into Port-prefixed
 * fields, including that port's stereotype and type. Only the live-entity path sets the owner,
 * taken from the block aggregation or else the reference property. Writing defaults the port name
 * and stereotype, sets the part's stereotype, then reconciles the connected port by id. When the
 * port is unchanged, its fields and its type are updated through the same id comparison. Saves run
 * innermost first: type, then port, then part.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class PortPartNodePortPartViewDataService : EntityAndRevisionViewDataServiceBase<PortPartNodePortPartViewData, PortPart, PortPartRevision>
    {
        #region Revision and Entity methods

        /// <summary>
        /// The part has no name of its own in the view data. PortName is the connected port's name.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PortPartNodePortPartViewData resultViewData, object parentEntity, PortPart sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                // Every Port-prefixed field, and TypeId and TypeName, stays unset when the part
                // has no connected port.
                if (sourceEntity.Port != null)
                {
                    resultViewData.PortId = EntityService.GetEntityId(session, sourceEntity.Port);
                    resultViewData.PortIn = sourceEntity.Port.In;
                    resultViewData.PortIsAtomic = sourceEntity.Port.IsAtomic;
                    resultViewData.PortIsConjugated = sourceEntity.Port.IsConjugated;
                    resultViewData.PortOut = sourceEntity.Port.Out;
                    resultViewData.PortName = sourceEntity.Port.Instance.Name;

                    if (sourceEntity.Port.Instance.StereoType != null)
                    {
                        resultViewData.PortStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Port.Instance.StereoType);
                        resultViewData.PortStereoTypeName = sourceEntity.Port.Instance.StereoType.Name;
                    }

                    if (sourceEntity.Port.Type != null)
                    {
                        resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Port.Type);
                        resultViewData.TypeName = sourceEntity.Port.Type.Name;
                    }
                }

                // BlockAggregation takes precedence. For example, a part with both a block
                // aggregation and a reference property reports the block aggregation's id as
                // owner.
                if (sourceEntity.BlockAggregation != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.BlockAggregation);
                }
                else if (sourceEntity.ReferenceProperty != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ReferenceProperty);
                }
            }
            else if (parentEntity != null)
            {
                // With no part to read, the owner id falls back to parentEntity.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        /// <summary>
        /// Reads the same fields as CopyFromEntity from a revision, but never sets OwnerEntityId
        /// and ignores parentEntity.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PortPartNodePortPartViewData resultViewData, object parentEntity, PortPartRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Port != null)
                {
                    resultViewData.PortId = EntityService.GetEntityId(session, sourceEntity.Port);
                    resultViewData.PortIn = sourceEntity.Port.In;
                    resultViewData.PortIsAtomic = sourceEntity.Port.IsAtomic;
                    resultViewData.PortIsConjugated = sourceEntity.Port.IsConjugated;
                    resultViewData.PortOut = sourceEntity.Port.Out;
                    resultViewData.PortName = sourceEntity.Port.Instance.Name;

                    if (sourceEntity.Port.Instance.StereoType != null)
                    {
                        resultViewData.PortStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Port.Instance.StereoType);
                        resultViewData.PortStereoTypeName = sourceEntity.Port.Instance.StereoType.Name;
                    }

                    if (sourceEntity.Port.Type != null)
                    {
                        resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Port.Type);
                        resultViewData.TypeName = sourceEntity.Port.Type.Name;
                    }
                }
            }
        }

        /// <summary>
        /// Skips query-only rows, fills in defaults, then assigns the part's stereotype and
        /// reconciles the connected port. When the port is unchanged, its own fields and its type
        /// are edited as well.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, PortPart targetEntity, PortPartNodePortPartViewData sourceViewData)
        {
            /*this could occur if there are grids with mixed queryonlys and updates*/
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            /*complete portpart view data*/
            if( null==sourceViewData.PortName )
            {
                // These defaults are written into sourceViewData. For example, a view data with
                // PortName and StereoTypeId both null leaves with PortName "" and the id of the
                // global stereotype named "PortPart".
                sourceViewData.PortName = "";
            }

            if ( null==sourceViewData.StereoTypeId )
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session,SessionExtension.GetGlobalStereoTypeByName(session,"PortPart"));
            }

            // The part's own Name is always blanked, whatever the view data holds.
            targetEntity.Name = "";

            // Runs after the defaulting above, so a view data without a stereotype still gets the
            // global "PortPart" stereotype.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            /*handle connected port wrapper*/
            EntityId intialMasterEntityKey = targetEntity.Port == null ? null : EntityService.GetEntityId(session, targetEntity.Port);
            // A null PortId detaches the port. An id naming a different entity, ignoring version,
            // attaches that port as loaded, and none of the Port-prefixed fields are applied to
            // it. Only an id that also passes the == test leads to editing the existing port.
            if (null == sourceViewData.PortId)
            {
                /*set target port to null*/
                targetEntity.Port = null;
            }
            else if (!sourceViewData.PortId.EqualsIgnoreVersion(intialMasterEntityKey))
            {
                /*target port has been changed*/
                targetEntity.Port = EntityService.QueryEntity<Port>(session, sourceViewData.PortId);
            }
            else if (intialMasterEntityKey == sourceViewData.PortId)
            {
                /*same entity key check version*/
                targetEntity.Port.In = sourceViewData.PortIn;
                // The connected port is edited in place, so these values reach every part that
                // shares this port.
                targetEntity.Port.IsAtomic = sourceViewData.PortIsAtomic;
                targetEntity.Port.IsConjugated = sourceViewData.PortIsConjugated;
                targetEntity.Port.Out = sourceViewData.PortOut;
                targetEntity.Port.Instance.Name = sourceViewData.PortName;
                // The port's stereotype is loaded from PortStereoTypeId as given, with no default
                // like the one applied to the part's own stereotype.
                targetEntity.Port.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.PortStereoTypeId);
                /*handle port type*/
                EntityId portTypeId = targetEntity.Port.Type == null ? null : EntityService.GetEntityId(session, targetEntity.Port.Type);
                // Applies the same null, changed or same-id logic to the port's Type as
                // PortNodePortViewDataService does, but through the connected port.
                if (null == sourceViewData.TypeId)
                {
                    targetEntity.Port.Type = null;
                }
                else if (!sourceViewData.TypeId.EqualsIgnoreVersion(portTypeId))
                {
                    targetEntity.Port.Type = EntityService.QueryEntity<IDomainElement>(session, sourceViewData.TypeId);
                }
                else if (portTypeId == sourceViewData.TypeId)
                {
                    /*same entity key check version*/
                    targetEntity.Port.Type.Name = sourceViewData.TypeName;
                    // The type is saved only when its name was edited. A reference change is
                    // stored with the port below.
                    session.SaveOrUpdate(targetEntity.Port.Type);
                }
                else
                {
                    // Thrown when the type ids name the same entity but fail the == comparison.
                    // The port and the part are then not saved in this call.
                    throw new MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.ElementLockByAnotherUser);
                }
                // Saved after its type, and only in the branch that edited its fields.
                session.SaveOrUpdate(targetEntity.Port);
            }
            else
            {
                // Thrown when the port ids name the same entity but fail the == comparison. The
                // stereotype already assigned to the part is not saved in this call.
                throw new MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.ElementLockByAnotherUser);
            }

            // The part is saved last, after any changes to its port and the port's type.
            session.SaveOrUpdate(targetEntity);
        }


        /// <summary>
        /// Returns a new PortPart attached according to the parent's kind, or null when no case
        /// matches. parentEntity must not be null, because the final test calls GetType on it.
        /// </summary>
        protected override PortPart CreateEntity(RiaSession session, object parentEntity)
        {
            PortPart entity = null;
            // BlockAggregation and ReferenceProperty are tested before IElement, so those parents
            // set their own link rather than Instance.Parent.
            if (parentEntity is BlockAggregation)
            {
                BlockAggregation parentProperty = (BlockAggregation)parentEntity;
                entity = new PortPart(session);
                entity.BlockAggregation =  parentProperty;
            }
            else if (parentEntity is ReferenceProperty)
            {
                ReferenceProperty parentReferenceProperty = (ReferenceProperty)parentEntity;
                entity = new PortPart(session);
                entity.ReferenceProperty = parentReferenceProperty;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new PortPart(session);
                // Das wird gemacht damit die Hierarchie in der Elementhierarchie steht,
                // dazu muss die Hierarchie auch in der Expressetreeview verwendet werden
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and handed back to this method with its inner instance.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            // Null here means the parent was none of the handled kinds, and no PortPart was
            // created.
            return entity;
        }

        #endregion
    }
}
