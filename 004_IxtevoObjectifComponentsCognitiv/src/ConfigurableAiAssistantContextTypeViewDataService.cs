/*
 * Maps ConfigurableAiAssistant entities to and from the context-type view data, and creates them
 * under a package, an element or a wrapped domain entity. Reading copies the context type name,
 * the name, the context element stereotype and the owner. Writing copies the name and context type
 * back, then reconciles the context element stereotype by comparing entity ids.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices
{
    public class ConfigurableAiAssistantContextTypeViewDataService : EntityViewDataServiceBase<ConfigurableAiAssistantContextTypeViewData, ConfigurableAiAssistant>
    {
        protected override void CopyFromEntity(RiaSession session, ConfigurableAiAssistantContextTypeViewData resultViewData, Object parentEntity, ConfigurableAiAssistant sourceEntity, Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity?.ContextElementStereoType != null)
            {
                resultViewData.ContextElementStereoTypeHierarchy = sourceEntity.ContextElementStereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.ContextEntityOrWrapperTypeFullName = sourceEntity.ContextEntityOrWrapperTypeFullName;
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.ContextElementStereoType != null)
                {
                    resultViewData.ContextElementStereoTypeId = session.GetEntityId(sourceEntity.ContextElementStereoType);
                    resultViewData.ContextElementStereoTypeName = sourceEntity.ContextElementStereoType.Name;
                }

                if (sourceEntity.Owner != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(sourceEntity.Owner);
                }
            }
            else
            {
                // With no source entity only OwnerEntityId is set, taken from the parent when
                // there is one.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = session.GetEntityId(parentEntity);
                }
            }
        }

        protected override void CopyToEntity(RiaSession session, ConfigurableAiAssistant targetEntity, ConfigurableAiAssistantContextTypeViewData sourceViewData)
        {
            targetEntity.ContextEntityOrWrapperTypeFullName = sourceViewData.ContextEntityOrWrapperTypeFullName;
            targetEntity.Name = sourceViewData.Name;

            // The id of the current stereotype, or null when none is set, is captured before any
            // change, so the branches below compare against the stored link.
            EntityId targetEntitySStereoTypeId = null;
            if (targetEntity.ContextElementStereoType != null)
            {
                targetEntitySStereoTypeId = session.GetEntityId(targetEntity.ContextElementStereoType);
            }

            // There are four cases. A null id clears the link. An id that differs from the current
            // one even when versions are ignored re-links to the queried stereotype. An id equal
            // under == keeps the link and writes the view data's stereotype name onto it. Ids that
            // agree apart from version but are not equal under == throw a MultiUserException.
            if (sourceViewData.ContextElementStereoTypeId == null)
            {
                targetEntity.ContextElementStereoType = null;
            }
            else if (!sourceViewData.ContextElementStereoTypeId.EqualsIgnoreVersion(targetEntitySStereoTypeId))
            {
                targetEntity.ContextElementStereoType = session.QueryEntity<IStereoType>(sourceViewData.ContextElementStereoTypeId);
            }
            else if (targetEntitySStereoTypeId == sourceViewData.ContextElementStereoTypeId)
            {
                // The name is written to the stereotype entity itself and saved there, not stored
                // on this assistant.
                targetEntity.ContextElementStereoType.Name = sourceViewData.ContextElementStereoTypeName;
                session.SaveOrUpdate(targetEntity.ContextElementStereoType);
            }
            else
            {
                throw new MultiUserException(MultiUserExceptionKind.EntityDeleted);
            }

            session.SaveOrUpdate(targetEntity);
        }

        protected override ConfigurableAiAssistant CreateEntity(RiaSession session, object parentEntity)
        {
            ConfigurableAiAssistant result = null;

            // A package parent is set as the new assistant's Package. An element parent receives
            // it through AddItemToOwnedElements. A wrapper is unwrapped and the method is retried
            // on the wrapped instance. Any other parent gives null.
            if (parentEntity is IPackage package)
            {
                result = new ConfigurableAiAssistant
                {
                    Package = package
                };
            }
            else if (parentEntity is IElement element)
            {
                result = new ConfigurableAiAssistant();
                element.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                result = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
