/*
 * Builds the view data for a cumulative flow diagram shown as a referenced item of a view group,
 * and finds the diagrams to place under such an item. CopyFromEntity fills one view data object
 * per entity. The static LoadExtendingEntities yields each matching diagram paired with the view
 * data type that CopyFromEntity fills, linking lookup to mapping.
 */
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ViewGroupItemReferencedCumulativeFlowDiagramViewDataService : EntityViewDataServiceBase<ActivityViewDatas.ViewGroupItemReferencedCumulativeFlowDiagramViewData, ActivityEntityWrappers.CumulativeFlowDiagram>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.ViewGroupItemReferencedCumulativeFlowDiagramViewData resultViewData, Object parentEntity, ActivityEntityWrappers.CumulativeFlowDiagram sourceEntity, Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // The null-conditional access lets a null source skip this block; the remaining
            // assignments then fall to the else branch below.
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
				// The owner comes from ParentPackage here; when it is null, OwnerEntityId stays
				// unset, since the parent fallback applies only when there is no source entity.
				if (sourceEntity.ParentPackage != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentPackage);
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
            // The && chain short-circuits, so parentEntity.GetType() runs only once the view data
            // type name and the extension point name both match.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" && extensionPointName == "ReferencedElements" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                AbstractDomainEntityWrapper specificParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                // Gets the parent's domain dependencies typed as cumulative flow diagrams and
                // hands them, with the filter, to the base GetItems under the name
                // "DomainDependencyServer".
                foreach (ActivityEntityWrappers.CumulativeFlowDiagram element in GetItems(session, EntityComponent.EntityExtensions.AbstractDomainEntityWrapperExtension.GetDomainDependencyServer<ActivityEntityWrappers.CumulativeFlowDiagram>(specificParentEntity, session), "DomainDependencyServer", filter))
                {
                    yield return new KeyValuePair<object, Type>(element, typeof(ActivityViewDatas.ViewGroupItemReferencedCumulativeFlowDiagramViewData));
                }
            }
        }
    }
}
