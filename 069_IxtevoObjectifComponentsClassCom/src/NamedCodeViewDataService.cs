/*
 * Maps a single named code entry, with its name, string, index and hidden flag, between the entity
 * and NamedCodeViewData. Reading copies these four fields and sets the owner id to the parent
 * code, or to parentEntity when no entry exists. Writing checks the version, copies the same four
 * fields back and saves. New entries are created under a code, with domain wrappers unwrapped
 * recursively.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.ClassComponent.ClassViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassViewDataServices
{
    public class NamedCodeViewDataService : EntityViewDataServiceBase<NamedCodeViewData, INamedCode>
    {
        /// <summary>
        /// When the source entry's Code is null, OwnerEntityId is left untouched; parentEntity is
        /// consulted only when the entry itself is null.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, NamedCodeViewData resultViewData, object parentEntity, INamedCode sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.String = sourceEntity.String;
                resultViewData.Index = sourceEntity.Index;
                resultViewData.IsHidden = sourceEntity.IsHidden;
                if (sourceEntity.Code != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Code);
                    return;
                }
            }
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                    return;
                }
            }
        }


        protected override void CopyToEntity(RiaSession session, INamedCode targetEntity, NamedCodeViewData sourceViewData)
        {
            // A version that differs from the one carried by the view data raises an
            // EntityVersionConflict before any field is written, so a stale edit changes nothing.
            if (EntityService.GetEntityVersion(targetEntity) != sourceViewData.Version)
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);

            targetEntity.Name = sourceViewData.Name;
            targetEntity.String = sourceViewData.String;
            targetEntity.Index = sourceViewData.Index;
            targetEntity.IsHidden = sourceViewData.IsHidden;

            session.SaveOrUpdate(targetEntity);
        }
        

        protected override INamedCode CreateEntity(RiaSession session, object parentEntity)
        {
            INamedCode entity = null;
            if (parentEntity is ICode)     
            {
                ICode parentCode = (ICode)parentEntity;
                entity = new INamedCode();
                entity.Code = parentCode;
            }
            else
            {
                // Wrapped parents are unwrapped and retried, and a parent that is neither a code
                // nor a wrapper yields null.
                if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                    entity =
                        CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return entity;
        }
    }
}
