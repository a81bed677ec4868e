/*
 * Converts between Extension entities and their context-type view data, and creates Extensions
 * under a parent. Reading copies type, name, context stereo type and owner; with no source entity
 * the parent's id becomes the owner. Writing sets type, name and the stereo type looked up by id,
 * then saves. Creation attaches the Extension to a package or owning element, unwrapping domain
 * entity wrappers.
 */
#region imports

using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate.Criterion;

#endregion

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionContextTypeViewDataService : EntityViewDataServiceBase<ExtensionContextTypeViewData, Extension>
    {
        protected override void CopyFromEntity(RiaSession session, ExtensionContextTypeViewData resultViewData, object parentEntity, Extension sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The hierarchy needs both the entity and its stereo type; the other fields are copied
            // below under the same entity check.
            if (sourceEntity != null && sourceEntity.ContextStereoType != null)
                resultViewData.ContextStereoTypeHierarchy = sourceEntity.ContextStereoType.GetStereoTypeHierarchy(session);

            if (sourceEntity != null)
            {
                resultViewData.EntityOrWrapperType = sourceEntity.EntityOrWrapperType;
                resultViewData.Name = sourceEntity.Name;
                
                if (sourceEntity.ContextStereoType != null)
                {
                    resultViewData.ContextStereoTypeId = EntityService.GetEntityId(session, sourceEntity.ContextStereoType);
                    resultViewData.ContextStereoTypeName = sourceEntity.ContextStereoType.Name;
                }
                
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                // With no source entity the parent supplies the owner id; if both are null nothing
                // is set.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, Extension targetEntity,
            ExtensionContextTypeViewData sourceViewData)
        {
            targetEntity.EntityOrWrapperType = sourceViewData.EntityOrWrapperType;
            targetEntity.Name = sourceViewData.Name;
            targetEntity.ContextStereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.ContextStereoTypeId);
            // Saving comes after all three assignments so the session receives the updated entity.
            session.SaveOrUpdate(targetEntity);
        }

        protected override Extension CreateEntity(RiaSession session, object parentEntity)
        {
            Extension result = null;

            // parentEntity must not be null, as the third test calls GetType on it; a parent that
            // is both package and element takes this first branch.
            if (parentEntity is IPackage)
            {
                IPackage parentElement = (IPackage)(parentEntity);

                result = new Extension();

                result.Package = parentElement;
            }
            else if (parentEntity is IElement)
            {
                IElement parentElement = (IElement)(parentEntity);

                result = new Extension();

                parentElement.AddItemToOwnedElements(result);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                // Recursion on the unwrapped instance routes wrapped packages and elements to the
                // branches above; any other parent returns null.
                result = this.CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return result;
        }
    }
}
