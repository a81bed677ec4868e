/*
 * Converts a QueryInstanceReference, which links a query instance to a context package under a
 * stereotype, to and from its view data. CopyFromEntity fills in the ids and stereotype name, or
 * the global stereotype default for a reference that doesn't exist yet. CopyToEntity resolves
 * those ids back to entities and saves. GetOrCreateEntity reuses a package's existing live
 * reference to the same query instance before falling back to CreateEntity, which attaches a new
 * reference by parent type.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class QueryReferenceViewDataService : EntityViewDataServiceBase<QueryReferenceViewData, QueryInstanceReference>
    {
        protected override void CopyFromEntity(
            RiaSession session,
            QueryReferenceViewData resultViewData,
            object parentEntity,
            QueryInstanceReference sourceEntity,
            Type entityType,
            int depth,
            IEnumerable<Filter> filter)
        {
            // A reference that doesn't exist yet is shown with the global stereotype registered
            // for QueryInstanceReference.
            if (sourceEntity == null)
            {
                var stereoType = session.GetGlobalStereoTypeByType(typeof(QueryInstanceReference));
                resultViewData.StereoTypeId = EntityService.GetEntityId(session, stereoType);
                resultViewData.StereoTypeName = stereoType.Name;
            }
            if (sourceEntity != null)
            {
                // Each link is copied only when present, so missing links leave the matching view
                // data ids untouched.
                if (sourceEntity.ContextPackage != null)
                {
                    resultViewData.ContextPackageId =
                        EntityService.GetEntityId(session, sourceEntity.ContextPackage);
                }

                if (sourceEntity.QueryInstance != null)
                {
                    resultViewData.QueryInstanceId =
                        EntityService.GetEntityId(session, sourceEntity.QueryInstance);
                }
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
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

        protected override void CopyToEntity(RiaSession session, QueryInstanceReference targetEntity, QueryReferenceViewData sourceViewData)
        {
            // A missing stereotype id falls back to the global QueryInstanceReference stereotype,
            // so the lookup below has an id to resolve.
            if (sourceViewData.StereoTypeId == null)
            {
                var stereoType = session.GetGlobalStereoTypeByType(typeof(QueryInstanceReference));
                sourceViewData.StereoTypeId = EntityService.GetEntityId(session, stereoType);
            }

            // Only a reference not yet persisted gets an empty name; existing names are kept.
            if(targetEntity.IsEntityTransient)
            {
                targetEntity.Name = string.Empty;
            }

            // All three links are replaced from the view data ids on every save, including the
            // context package and query instance.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session,sourceViewData.StereoTypeId);
            targetEntity.QueryInstance = EntityService.QueryEntity<QueryInstance>(session, sourceViewData.QueryInstanceId);
            targetEntity.ContextPackage = EntityService.QueryEntity<IPackage>(session, sourceViewData.ContextPackageId);
            session.SaveOrUpdate(targetEntity);
        }

        protected override QueryInstanceReference GetOrCreateEntity(RiaSession session, object parentEntity,
            QueryReferenceViewData sourceViewData, object parentViewDataContextEntity)
        {
            // Within a package, a non-deleted reference whose query instance id matches the
            // requested one is returned instead of creating a second reference to the same
            // instance.
            if (parentEntity is IPackage package)
            {
                var queryInstance = EntityService.QueryEntity<QueryInstance>(session, sourceViewData.QueryInstanceId);
                // If the requested query instance id does not resolve, queryInstance is null, no
                // reference matches, and a new one is created.
                var queryInstanceReference = package.QueryInstanceReferences
                    .FirstOrDefault(qRef => !qRef.IsEntityDeleted && queryInstance != null && qRef.QueryInstance != null && qRef.QueryInstance.Id == queryInstance.Id);
                if (queryInstanceReference != null && !queryInstanceReference.IsEntityDeleted)
                {
                    return queryInstanceReference;
                }
            }

            // Used for non-package parents and for packages without a matching live reference.
            return CreateEntity(session, parentEntity, sourceViewData);
        }

        protected override QueryInstanceReference CreateEntity(RiaSession session, object parentEntity)
        {
            QueryInstanceReference entity = null;

            // A package parent becomes ParentAsPackage, and a generic element becomes Parent. A
            // wrapper is unwrapped and dispatched again; an unmatched parent yields null.
            if (parentEntity is IPackage)
            {
                var parentPackage = (IPackage)parentEntity;
                entity = new QueryInstanceReference();
                entity.ParentAsPackage = parentPackage;
            }
            else if (parentEntity is IElement)
            {
                var parentElement = (IElement)parentEntity;
                entity = new QueryInstanceReference();
                entity.Parent = parentElement;
            }
            else if(typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return entity;
        }

    }
}
