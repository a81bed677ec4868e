/*
 * Maps HierarchicalQuery entities to SystemHierarchicalQueryViewData, the form in which queries
 * are listed as children of packages and patterns. Reading copies name, icon, stereotype and owner
 * ids straight from the entity. Writing stores name, stereotype and icon and then saves. Creation
 * links the new query to its parent by type. The static LoadExtendingEntities supplies a package's
 * or pattern's queries to those parents' view data at the AdditionalChildren extension point, each
 * tagged with this view data type.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewDataServices
{
    public class SystemHierarchicalQueryViewDataService : EntityViewDataServiceBase<SystemHierarchicalQueryViewData, HierarchicalQuery>
    {

        /// <summary>
        /// This reads the entity directly and runs no query command. Every stereotype value is
        /// guarded, so a query without a stereotype leaves those fields unset.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, SystemHierarchicalQueryViewData resultViewData, object parentEntity, HierarchicalQuery sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {

            if ((sourceEntity != null) && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Name;
                resultViewData.Icon = sourceEntity.Icon;

                if (sourceEntity.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
                }

                if (sourceEntity.Owner != null)
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, HierarchicalQuery targetEntity, SystemHierarchicalQueryViewData sourceViewData)
        {
            targetEntity.Name = sourceViewData.Name;
            // The stereotype is replaced by looking up the id held in the view data, and
            // StereoTypeName is never written back.
            targetEntity.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);

            targetEntity.Icon = sourceViewData.Icon;
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Parents are matched in the same type order as in the grid service. The first matching
        /// branch decides the link, wrappers are unwrapped and tried again, and any other parent
        /// type gives null.
        /// </summary>
        protected override HierarchicalQuery CreateEntity(RiaSession session, object parentEntity)
        {
            HierarchicalQuery newEntity = null;

            if (parentEntity is IPackage)
            {
                IPackage owner = (IPackage)(parentEntity);
                newEntity = new HierarchicalQuery();
                newEntity.ParentPackage = owner;
            }
            else if (parentEntity is HierarchicalQuery)
            {
                HierarchicalQuery owner = (HierarchicalQuery)(parentEntity);
                newEntity = new HierarchicalQuery();
                newEntity.ParentQuery = owner;
            }
            else if (parentEntity is Pattern)
            {
                Pattern owner = (Pattern)(parentEntity);
                newEntity = new HierarchicalQuery();
                newEntity.ParentPattern = owner;
            }
            else if (parentEntity is IElement)
            {
                IElement owner = (IElement)(parentEntity);
                newEntity = new HierarchicalQuery();
                owner.AddItemToOwnedElements(newEntity);
            }
            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }

            return newEntity;
        }

        /// <summary>
        /// This is an iterator, so nothing runs until the result is enumerated. The parent view
        /// data type is matched by its full name as a string, the extension point must be
        /// AdditionalChildren, and the parent entity must have the expected type. The three names
        /// differ, so at most one block yields per call, and any other combination yields an empty
        /// sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.SystemPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                // Each query that passes GetItems with the filter is paired with
                // SystemHierarchicalQueryViewData so the caller knows which view data to build for
                // it.
                foreach (var item in GetItems(session, ((IPackage)parentEntity).HierarchicalQueries, "HierarchicalQueries", filter))
                    yield return new KeyValuePair<object, Type>(item, typeof(SystemHierarchicalQueryViewData));
            }
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas.PatternViewData" && extensionPointName == "AdditionalChildren" && parentEntity is Pattern)
            {
                foreach (var item in GetItems(session, ((Pattern)parentEntity).HierarchicalQueries, "HierarchicalQueries", filter))
                    yield return new KeyValuePair<object, Type>(item, typeof(SystemHierarchicalQueryViewData));
            }
            // OrgPackageViewData parents get the same IPackage query list as the
            // SystemPackageViewData block above.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData" && extensionPointName == "AdditionalChildren" && parentEntity is IPackage)
            {
                foreach (var item in GetItems(session, ((IPackage)parentEntity).HierarchicalQueries, "HierarchicalQueries", filter))
                    yield return new KeyValuePair<object, Type>(item, typeof(SystemHierarchicalQueryViewData));
            }
        }
    }
}
