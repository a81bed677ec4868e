/*
 * Maps Port entities and PortRevisions to PortNodePortViewData and writes edited view data back.
 * Reading flattens the port's direction flags, name, stereotype, type and owning block into the
 * view data; the revision path skips the owner. Writing fills in defaults for a missing name or
 * stereotype id, copies the flags and name, then resolves the port's type by comparing entity ids.
 * The type is saved before the port itself. CreateEntity builds a new Port attached to a Block, to
 * an element parent or to the instance inside a wrapper.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappersRevisions;
using Ixtevo.Objectif.Components.BlockComponent.BlockViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockViewDataServices
{
    public class PortNodePortViewDataService : EntityAndRevisionViewDataServiceBase<PortNodePortViewData, Port, PortRevision>
    {

        #region Revision and Entity methods

        /// <summary>
        /// A null port with a non-null parent yields a view data whose only set field is
        /// OwnerEntityId.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, PortNodePortViewData resultViewData, object parentEntity, Port sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                // The four flags and the name are copied unconditionally. Stereotype, type and
                // owner are optional and stay unset when the port has none.
                resultViewData.IsAtomic = sourceEntity.IsAtomic;
                resultViewData.In = sourceEntity.In;
                resultViewData.Out = sourceEntity.Out;
                resultViewData.IsConjugated = sourceEntity.IsConjugated;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

                if (sourceEntity.Block != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Block);
                }

            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }


        }

        /// <summary>
        /// Same field copy as CopyFromEntity for a revision, except that OwnerEntityId is never set
        /// and parentEntity is ignored.
        /// </summary>
        protected override void CopyFromEntityRevision(RiaSession session, PortNodePortViewData resultViewData, object parentEntity, PortRevision sourceEntity, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.IsAtomic = sourceEntity.IsAtomic;
                resultViewData.In = sourceEntity.In;
                resultViewData.Out = sourceEntity.Out;
                resultViewData.IsConjugated = sourceEntity.IsConjugated;
                resultViewData.Name = sourceEntity.Instance.Name;

                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }

                if (sourceEntity.Type != null)
                {
                    resultViewData.TypeId = EntityService.GetEntityId(session, sourceEntity.Type);
                    resultViewData.TypeName = sourceEntity.Type.Name;
                }

            }

 
        }

        /// <summary>
        /// Applies the view data to targetEntity. Query-only rows are left untouched, a null name
        /// or stereotype id is defaulted, the plain fields are copied, and the Type reference is
        /// reconciled by id.
        /// </summary>
        protected override void CopyToEntity(RiaSession session, Port targetEntity, PortNodePortViewData sourceViewData)
        {
            /*this could occur if there are grids with mixed queryonlys and updates*/
            if (sourceViewData.IsQueryOnly)
            {
                return;
            }

            /*complete port view data*/
            if (null == sourceViewData.Name)
            {
                // These defaults are written into sourceViewData itself, so the caller's object
                // changes too. A null StereoTypeId becomes the id of the global stereotype named
                // "Port".
                sourceViewData.Name = "";
            }

            if (null == sourceViewData.StereoTypeId)
            {
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session,SessionExtension.GetGlobalStereoTypeByName(session,"Port"));
            }

            targetEntity.IsAtomic = sourceViewData.IsAtomic;
            targetEntity.In = sourceViewData.In;
            targetEntity.Out = sourceViewData.Out;
            targetEntity.IsConjugated = sourceViewData.IsConjugated;
            targetEntity.Instance.Name = sourceViewData.Name;

            // The current type's id is taken before any change, so the branches below can compare
            // it with the requested TypeId.
            EntityId intialMasterEntityKey = targetEntity.Type == null ? null : EntityService.GetEntityId(session, targetEntity.Type);
            // The branches are tested in this order. A null TypeId clears the type. An id naming a
            // different entity, ignoring version, loads that entity as the new type. A matching id
            // goes on to the == test, which decides between renaming the type and throwing.
            if (null == sourceViewData.TypeId)
            {
                /*set target type to null*/
                targetEntity.Type = null;
            }
            else if (!sourceViewData.TypeId.EqualsIgnoreVersion(intialMasterEntityKey))
            {
                /*target type has been changed*/
                targetEntity.Type = EntityService.QueryEntity<IDomainElement>(session, sourceViewData.TypeId);
            }
            else if (intialMasterEntityKey == sourceViewData.TypeId)
            {
                /*same entity key check version*/
                targetEntity.Type.Name = sourceViewData.TypeName;
                // The type is saved on its own because its Name was changed here, not just the
                // reference to it.
                session.SaveOrUpdate(targetEntity.Type);
            }
            else
            {
                // Reached when the ids name the same entity but fail the == comparison.
                throw new MultiUserException(Ixtevo.RiaFramework.RiaServiceInterface.MultiUserExceptionKind.ElementLockByAnotherUser);
            }

            // The port is saved after any type update, so an exception thrown above leaves it
            // unsaved in this call.
            session.SaveOrUpdate(targetEntity);

        }

        /// <summary>
        /// Returns a new Port linked to parentEntity, or null when the parent matches none of the
        /// cases. parentEntity must not be null, because the last test calls GetType on it.
        /// </summary>
        protected override Port CreateEntity(RiaSession session, object parentEntity)
        {
            Port entity = null;
            // Block is tested before IElement, so a Block parent sets Port.Block rather than
            // Instance.Parent.
            if (parentEntity is Block)
            {
                Block parentProperty = (Block)parentEntity;
                entity = new Port(session);
                entity.Block = parentProperty;
            }
            else if (parentEntity is IElement)
            {
                IElement parent = (IElement)parentEntity;
                entity = new Port(session);
                entity.Instance.Parent = parent;
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // A wrapper is unwrapped and this method runs again on its inner instance, so the
                // result follows the Block and IElement rules above.
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

        #endregion
    }
}
