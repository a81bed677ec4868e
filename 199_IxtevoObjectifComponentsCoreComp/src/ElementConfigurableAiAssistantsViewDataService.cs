/*
 * Maps a ConfigurableAiAssistant to and from a view holding its name, context element stereotype
 * and owner. Reading copies the name, stereotype id and name, and the owner id, falling back to
 * the parent's id when there is no assistant. Writing copies the name and then reconciles the
 * stereotype reference by comparing ids, which may swap, clear, rename or reject it before the
 * assistant is saved. Creation places a new assistant in a package or under an element, unwrapping
 * entity wrappers first.
 */
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ElementConfigurableAiAssistantsViewDataService : EntityViewDataServiceBase<ElementConfigurableAiAssistantsViewData, ConfigurableAiAssistant>
    {
        #region CopyFrom/CopyTo

        protected override void CopyFromEntity(RiaSession session, ElementConfigurableAiAssistantsViewData resultViewData, object parentEntity, ConfigurableAiAssistant sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.ContextElementStereoType != null)
                {
                    resultViewData.ContextElementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextElementStereoType);
                    resultViewData.ContextElementStereoTypeName = sourceEntity.ContextElementStereoType.Name;
                }
                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, ConfigurableAiAssistant targetEntity, ElementConfigurableAiAssistantsViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // Null when the assistant has no stereotype yet, so any non-null id in the view counts
            // as a change below.
            var currentContextElementStereoTypeId = targetEntity.ContextElementStereoType == null ? null : EntityService.GetEntityId(session, targetEntity.ContextElementStereoType);
            // A null id in the view clears the reference; the stereotype itself is left untouched.
            if (sourceViewData.ContextElementStereoTypeId == null)
            {
                targetEntity.ContextElementStereoType = null;
            }
            else if (!sourceViewData.ContextElementStereoTypeId.EqualsIgnoreVersion(currentContextElementStereoTypeId))
            {
                // A different id, version aside, means another stereotype was picked, and it is
                // loaded by that id.
                targetEntity.ContextElementStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextElementStereoTypeId);
            }
            else if (currentContextElementStereoTypeId == sourceViewData.ContextElementStereoTypeId)
            {
                // Same stereotype and same version: the edited name is written through to the
                // stereotype and saved.
                targetEntity.ContextElementStereoType.Name = sourceViewData.ContextElementStereoTypeName;
                session.SaveOrUpdate(targetEntity.ContextElementStereoType);
            }
            else
            {
                // Reached when the ids match apart from their version, so the write is refused
                // with a version-conflict error.
                throw new MultiUserException(MultiUserExceptionKind.EntityVersionConflict);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override ConfigurableAiAssistant CreateEntity(RiaSession session, object parentEntity)
        {
            ConfigurableAiAssistant newEntity = null;
            // Package parents are tried first and own the assistant through its Package property
            // rather than the owned-elements list.
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                newEntity = new ConfigurableAiAssistant();
                newEntity.Package = package;
            }
            else if (parentEntity is IElement)
            {
                var element = (IElement)parentEntity;
                newEntity = new ConfigurableAiAssistant();
                element.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }

        #endregion

        #region Action methods

        #endregion
    }
}
