/*
 * Maps an organization road map chart instance to the view data used for listing it, and supplies
 * those charts as extra children of organization package views. Reading copies the name, the
 * stereotype hierarchy, the instance stereotype's id and name, and the owner id. Writing sets the
 * name and stereotype from the view data and saves. CreateEntity builds a new chart under a
 * package or element, and the static LoadExtendingEntities yields a package's charts paired with
 * this view data type.
 */
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using System;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServices;
using System.Diagnostics.CodeAnalysis;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class OrganizationRoadMapChartInstanceViewDataService : EntityViewDataServiceBase<OrganizationRoadMapChartInstanceViewData, OrganizationRoadMapChartInstance>
    {
        protected override void CopyFromEntity(RiaSession session, OrganizationRoadMapChartInstanceViewData resultViewData, object parentEntity, OrganizationRoadMapChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The hierarchy comes from the entity's own StereoType, while the id and name below
            // come from Instance.StereoType.
            if (sourceEntity != null && sourceEntity.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // Only a package sets the owner id; a chart parented through an element leaves it
                // unset.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                // With no chart yet, the parent's id stands in as owner.
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }

        protected override void CopyToEntity(RiaSession session, OrganizationRoadMapChartInstance targetEntity, OrganizationRoadMapChartInstanceViewData sourceViewData)
        {
            targetEntity.Instance.Name = sourceViewData.Name;
            // The stereotype is looked up from the submitted id on every save, overwriting
            // whatever was linked before.
            targetEntity.Instance.StereoType = EntityService.QueryEntity<IStereoType>(session, sourceViewData.StereoTypeId);
            session.SaveOrUpdate(targetEntity);
        }

        /// <summary>
        /// Returns null when the parent is neither a package, an element nor a domain entity
        /// wrapper; wrappers recurse on their instance.
        /// </summary>
        protected override OrganizationRoadMapChartInstance CreateEntity(RiaSession session, object parentEntity)
        {
            OrganizationRoadMapChartInstance newEntity = null;
            if (parentEntity is IPackage)
            {
                var package = (IPackage)parentEntity;
                newEntity = new OrganizationRoadMapChartInstance(session);
                newEntity.Package = package;
            }
            else if (parentEntity is IElement element)
            {
                newEntity = new OrganizationRoadMapChartInstance(session);
                newEntity.Instance.Parent = element;
            }

            else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
            {
                newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
            }
            return newEntity;
        }

        /// <summary>
        /// Yields nothing unless the parent view data type's full name matches the organization
        /// package view data and the extension point is AdditionalChildren; every other combination
        /// produces an empty sequence.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.PackageComponent.PackageViewDatas.OrgPackageViewData")
            {
                if (extensionPointName != "AdditionalChildren")
                    yield break;

                if (parentEntity is IPackage package)
                {
                    // Each chart of the package passes through GetItems with the filter and
                    // collection name, then is paired with
                    // OrganizationRoadMapChartInstanceViewData as the view data type to build for
                    // it.
                    foreach (var item in GetItems(session, package.GetOrganizationRoadMapChartInstances(session), "OrganizationRoadMapChartInstances", filter))
                    {
                        yield return new KeyValuePair<object, Type>(item, typeof(OrganizationRoadMapChartInstanceViewData));
                    }
                }

                yield break;
            }
        }
    }
}
