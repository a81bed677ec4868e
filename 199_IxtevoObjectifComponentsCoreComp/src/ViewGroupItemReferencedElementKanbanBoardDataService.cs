/*
 * Supplies kanban boards as extra children of a workspace view-group reference item and maps each
 * board into a view row. LoadExtendingEntities is matched by parent view type, extension point
 * name and parent entity type given as full type-name strings, and yields each board paired with
 * the view data type used to map it. CopyFromEntity then fills the stereotype hierarchy, name,
 * stereotype id and name, and owner id, with the board's package as owner.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using NHibernate.Transform;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Extensions;
using Ixtevo.Objectif.Components.EntityComponent;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices
{
    public class ViewGroupItemReferencedElementKanbanBoardDataService : EntityViewDataServiceBase<ViewGroupItemReferencedElementKanbanBoardData, ElementKanbanBoard>
    {
		#region LoadExtendingEntities

		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter)
		{
			// Matching by full-name strings needs no reference to the workspace types; any other
			// combination of the three yields an empty sequence.
			if ((parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData") && (extensionPointName == "ReferencedElements") && (parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
			{
				Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper viewGroupReferenceItemViewGroupReferenceItem = (Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper) parentEntity;
				// Boards come from the item's DomainDependencyServer relation, passed through
				// GetItems with the filters, and are yielded lazily as the caller enumerates.
				foreach (var elementKanbanBoard in GetItems(session, viewGroupReferenceItemViewGroupReferenceItem.GetDomainDependencyServer<ElementKanbanBoard>(session), "DomainDependencyServer", filter))
				{
					yield return new KeyValuePair<object, Type>(elementKanbanBoard, typeof(ViewGroupItemReferencedElementKanbanBoardData));
				}
			}
		}

		#endregion

		#region CopyFrom/CopyTo

		protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedElementKanbanBoardData resultViewData, object parentEntity, ElementKanbanBoard sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The hierarchy is read from the board's StereoType, while the id and name below come
			// from Instance.StereoType.
			IStereoType stereoType = sourceEntity?.StereoType;
			if (stereoType != null)
			{
				resultViewData.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				resultViewData.Name = sourceEntity.Instance.Name;
                if (sourceEntity.Instance.StereoType != null)
                {
                    resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
                    resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
                }
                if (sourceEntity.Package != null)
                {
                    // The owner is the board's package, not an Owner property; a board without a
                    // package gets no owner id.
                    resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
                }
            }
            else if (parentEntity != null)
            {
                resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
            }
		}

		#endregion
	}
}
