/*
 * Converts Extension entities to ExtensionViewData and back, and lists a package's extensions as
 * extra children of the system package view. Reading fills the name, stereotype data and owner. It
 * also asks the factory for the entities other services attach under this view's
 * AdditionalChildren extension point and turns them into a lazily loaded child collection. Writing
 * copies the name and stereotype and then saves, and creation attaches a new extension to a
 * package or an owning element.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ExtensionViewDataService : EntityViewDataServiceBase<ExtensionViewData, Extension>
    {
        /// <summary>
        /// The extending entities are loaded in one of two ways. When depth is above zero, they are
        /// loaded directly. When depth is zero or less, the precomputed child counts are passed to
        /// the factory, and their AdditionalChildren entry is passed on to the lazy collection.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ExtensionViewData resultViewData, object parentEntity, Extension sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter, ChildCounts childCounts)
        {
            // This empty list is the default when no source entity is given.
            IEnumerable<KeyValuePair<object, Type>> targetEntityViews = new List<KeyValuePair<object, Type>>();
            Dictionary<string, long> additionalChildrenCounts = null;
            if (sourceEntity != null && depth > 0)
                targetEntityViews = ViewDataServiceFactory.LoadExtendingEntities<ExtensionViewData>(session, "AdditionalChildren", sourceEntity, filter);
            else if (sourceEntity != null)
            {
                // childCounts is read only on this branch, so it is needed only when depth is zero
                // or less.
                additionalChildrenCounts = childCounts.GetExtensionChildrenCounts("AdditionalChildren");
                targetEntityViews = ViewDataServiceFactory.LoadExtendingEntities<ExtensionViewData>(session, "AdditionalChildren", sourceEntity, filter, childCounts);
            }
            if (sourceEntity != null && resultViewData != null)
                resultViewData.StereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
            if (sourceEntity != null)
            {
                GrandChildCounts elementViewsGrandChildCounts = null;
                // Grand-child counts are fetched only at depth 1; at any other depth, null is
                // passed to the collection.
                if (depth == 1)
                {
                    EntityId id = EntityService.GetEntityId(session, sourceEntity);
                    elementViewsGrandChildCounts = GetGrandChildCounts(session, id);
                }
                resultViewData.Name = sourceEntity.Name;
                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }
                // Builds the children from the pairs gathered above, where each pair gives an
                // entity and the view-data type to use for it.
                resultViewData.AdditionalChildren = ViewDataServiceFactory.QueryLazyViewDataCollection<ViewData>(session, targetEntityViews, depth, filter, elementViewsGrandChildCounts, additionalChildrenCounts);
                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
        }

        protected override void CopyToEntity(RiaSession session, Extension targetEntity, ExtensionViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is read again from the session by the id from the view data, so the
            // entity holds the persisted object.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Attaches to a package first, then to an owning element, then unwraps a domain wrapper
        /// and retries; a non-null parent of any other kind yields null.
        /// </summary>
        protected override Extension CreateEntity(RiaSession session, object parentEntity)
        {
            Extension entity = null;
            if (parentEntity as IPackage != null)
            {
                IPackage package = (IPackage)parentEntity;
                entity = new Extension();
                entity.Package = package;
            }
            else if (parentEntity as IElement != null)
            {
                IElement owner = (IElement)parentEntity;
                entity = new Extension();
                owner.AddItemToOwnedElements(entity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
                entity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            return entity;
        }

        /// <summary>
        /// Yields each of the package's extensions, filtered through GetItems, and pairs it with
        /// ExtensionViewData. This happens only for the system package view type, the
        /// AdditionalChildren point and a package parent; otherwise the sequence is empty.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<object, System.Type>> LoadExtendingEntities(RiaSession session, System.Type parentViewDataType, string extensionPointName, object parentEntity, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity as IPackage != null)
            {
                foreach (Extension entity in GetItems<Extension>(session, ((IPackage)parentEntity).Extensions, "Extensions", filter))
                    yield return new KeyValuePair<object, Type>(entity, typeof(ExtensionViewData));
            }
        }
    }
}
