/*
 * Fills view data for organization performance chart instances that a view group reference item
 * lists among its referenced elements. CopyFromEntity copies the name, stereotype data and owner
 * id from an existing chart instance, or takes the owner from the parent entity when there is
 * none. LoadExtendingEntities returns the chart instances reachable from such a reference item.
 * Each one is paired with this service's view data type.
 */
using System;
using System.Collections.Generic;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices
{
    public class ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewDataService
        : EntityViewDataServiceBase<ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewData, OrganizationPerformanceChartInstance>
    {
        protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewData resultViewData,
            object parentEntity, OrganizationPerformanceChartInstance sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
        {
            // The stereotype hierarchy here comes from the wrapper's own StereoType, while the id
            // and name below come from Instance.StereoType.
            if (sourceEntity != null)
            {
                resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
            }
            // A null source entity stands for a new, unsaved item. In that case only the owner can
            // be filled, and it comes from the parent.
            if (sourceEntity != null)
            {
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                // With no package, OwnerEntityId is left unset; nothing here falls back to
                // parentEntity.
                if (sourceEntity.Package != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
        }
        /// <summary>
        /// Because this is an iterator, nothing runs until the result is enumerated. It then yields
        /// nothing unless all three name checks match.
        /// </summary>
        public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, Object parentEntity, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            // The types are matched by full name string, so renaming or moving either workspace
            // type silently makes this yield no items.
            if (parentViewDataType.FullName ==
                "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" &&
                extensionPointName == "ReferencedElements" &&
                parentEntity.GetType().FullName ==
                "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                // The cast throws InvalidCastException if the runtime type does not derive from
                // AbstractDomainEntityWrapper.
                AbstractDomainEntityWrapper parent = (AbstractDomainEntityWrapper)parentEntity;
                foreach (OrganizationPerformanceChartInstance element in
                    GetItems(
                        session,
                        parent.GetDomainDependencyServer<OrganizationPerformanceChartInstance>(session),
                        "DomainDependencyServer",
                        filter))
                {
                    // Each key is the chart instance itself, and its value is the view data type
                    // used to display it.
                    yield return new KeyValuePair<Object, Type>(
                        element,
                        typeof(ViewGroupItemReferencedOrganizationPerformanceChartInstanceViewData));
                }
            }
        }
    }
}
