/*
 * Maps a kanban board onto the view data for a referenced item in a view group, and yields the
 * kanban boards that sit under such an item. The static LoadExtendingEntities chooses the boards
 * and names the view data type to build for each. The CopyFromEntity override then fills that view
 * data from one board, or from the parent alone when no board is given.
 */
using Ixtevo.RiaFramework.RiaServices;
using System;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
    public class ViewGroupItemReferencedKanbanBoardViewDataService : EntityViewDataServiceBase<ActivityViewDatas.ViewGroupItemReferencedKanbanBoardViewData, ActivityEntityWrappers.KanbanBoard>
    {
        protected override void CopyFromEntity(RiaSession session, ActivityViewDatas.ViewGroupItemReferencedKanbanBoardViewData resultViewData, Object parentEntity, ActivityEntityWrappers.KanbanBoard sourceEntity, Type entityType, Int32 depth, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            if (sourceEntity?.StereoType != null)
            {
                resultViewData.StereoTypeHierarchy = EntityComponent.EntityExtensions.IStereoTypeExtension.GetStereoTypeHierarchy(sourceEntity.StereoType, session);
            }

            if (sourceEntity != null)
            {
                // Name is copied from the Instance behind the wrapper.
                resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    // The stereotype id is resolved through EntityService for the current session,
                    // while its name is copied directly.
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
			}
            else
            {
                // With no source entity, the parent's id is used as the owner; if there is no
                // parent either, nothing is written.
                if (parentEntity != null)
                {
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
                }
            }
        }
        public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            // Both names are compared as literal strings, so renaming or moving those types would
            // stop this method from yielding anything.
            if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" && extensionPointName == "ReferencedElements" && parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
            {
                AbstractDomainEntityWrapper specificParentEntity = (AbstractDomainEntityWrapper) parentEntity;
                // Only dependencies typed as KanbanBoard are fetched, and the filter is passed to
                // GetItems as it was received.
                foreach (ActivityEntityWrappers.KanbanBoard element in GetItems(session, EntityComponent.EntityExtensions.AbstractDomainEntityWrapperExtension.GetDomainDependencyServer<ActivityEntityWrappers.KanbanBoard>(specificParentEntity, session), "DomainDependencyServer", filter))
                {
                    yield return new KeyValuePair<object, Type>(element, typeof(ActivityViewDatas.ViewGroupItemReferencedKanbanBoardViewData));
                }
            }
        }
    }
}
