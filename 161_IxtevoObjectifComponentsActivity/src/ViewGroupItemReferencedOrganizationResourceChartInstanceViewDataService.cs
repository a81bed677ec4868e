/*
 * Converts an organization resource chart instance into the view data for a view group's
 * referenced item, and lists the chart instances belonging under such an item.
 * LoadExtendingEntities matches the parent by type names and the extension point, then yields each
 * dependency with its view data type. CopyFromEntity, overriding the base service, fills that view
 * data for one entity.
 */
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ViewGroupItemReferencedOrganizationResourceChartInstanceViewDataService : EntityViewDataServiceBase<ActivityViewDatas.ViewGroupItemReferencedOrganizationResourceChartInstanceViewData, ActivityEntityWrappers.OrganizationResourceChartInstance>
    {
        /// <summary>
        /// Populates the view data in three independent steps: the stereotype hierarchy, then the
        /// name and stereotype fields, then the owner id.
        /// </summary>
        protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.ViewGroupItemReferencedOrganizationResourceChartInstanceViewData resultViewData, Object parentEntity, ActivityEntityWrappers.OrganizationResourceChartInstance sourceEntity, Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // The null-conditional check lets this step be skipped for a null source without a
            // separate test.
            if (sourceEntity?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = EntityComponent.EntityExtensions.IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
            }

            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
				// The owner comes from Package; the parent is used only when the source entity
				// itself is null.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
			}
            else
            {
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        /// <summary>
        /// Returns a lazy sequence: the name checks and the dependency lookup run on the first
        /// enumeration, and again on each new one.
        /// </summary>
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" && extensionPointName == "ReferencedElements" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                AbstractDomainEntityWrapper specificParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                foreach (ActivityEntityWrappers.OrganizationResourceChartInstance element in GetItems(session, EntityComponent.EntityExtensions.AbstractDomainEntityWrapperExtension.GetDomainDependencyServer<ActivityEntityWrappers.OrganizationResourceChartInstance>(specificParentEntity, session), "DomainDependencyServer", filter))
                {
                    // Each yielded pair links an organization resource chart instance to the
                    // referenced view data type built for it.
                    yield return new KeyValuePair<object, Type>(element, typeof(ActivityViewDatas.ViewGroupItemReferencedOrganizationResourceChartInstanceViewData));
                }
            }
        }
    }
}
