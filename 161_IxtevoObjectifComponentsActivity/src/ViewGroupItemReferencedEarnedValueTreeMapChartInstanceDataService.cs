/*
 * Fills the view data for an earned value tree map chart instance that a view group item
 * references, and yields the chart instances belonging under such an item. LoadExtendingEntities
 * selects entities through the parent's domain dependencies and pairs each with the view data
 * type. CopyFromEntity copies names, stereotype details and the owner id from one entity into that
 * view data.
 */
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ViewGroupItemReferencedEarnedValueTreeMapChartInstanceDataService : EntityViewDataServiceBase<ActivityViewDatas.ViewGroupItemReferencedEarnedValueTreeMapChartInstanceData, ActivityEntityWrappers.EarnedValueTreeMapChartInstance>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.ViewGroupItemReferencedEarnedValueTreeMapChartInstanceData resultViewData, Object parentEntity, ActivityEntityWrappers.EarnedValueTreeMapChartInstance sourceEntity, Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // A null sourceEntity, or a null StereoType on the wrapper, leaves StereoTypeHierarchy
            // unset.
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
				// OwnerEntityId comes from Package here; a null Package leaves it unset rather
				// than falling back to parentEntity.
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
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // The parent view data type, the extension point "ReferencedElements" and the parent's
            // runtime type must all match by full name; otherwise nothing is yielded.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" && extensionPointName == "ReferencedElements" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                AbstractDomainEntityWrapper specificParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                // The foreach casts each item returned by GetItems to
                // EarnedValueTreeMapChartInstance as it iterates, and the yield passes results out
                // one at a time.
                foreach (ActivityEntityWrappers.EarnedValueTreeMapChartInstance element in GetItems(session, EntityComponent.EntityExtensions.AbstractDomainEntityWrapperExtension.GetDomainDependencyServer<ActivityEntityWrappers.EarnedValueTreeMapChartInstance>(specificParentEntity, session), "DomainDependencyServer", filter))
                {
                    // The view data type here ends in InstanceData, matching the class's generic
                    // argument.
                    yield return new KeyValuePair<object, Type>(element, typeof(ActivityViewDatas.ViewGroupItemReferencedEarnedValueTreeMapChartInstanceData));
                }
            }
        }
    }
}
