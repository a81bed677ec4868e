/*
 * Describes a document that a view group item references: its lock holder, whether the current
 * user administers it, its stereotype hierarchy, its name and its current element state. The
 * static LoadExtendingEntities hook supplies those documents. It yields the document of a
 * ViewGroupReferenceItem, paired with this service's view-data type, but only for one specific
 * parent view-data type and extension point.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDataServices;
using Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers;
using Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDatas;

namespace Ixtevo.Objectif.Components.OfficeCoreComponent.OfficeCoreViewDataServices {

	public class ViewGroupItemReferencedDocumentViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedDocumentViewData, Document> {

		protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedDocumentViewData resultViewData, object parentEntity, Document sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			int childDepth = Math.Max(0, depth - 1);
			// The lock holder's id is set only when the document is locked.
			DatabaseUser lockedByDatabaseUser = sourceEntity.GetElementLockUser(session);
			if (lockedByDatabaseUser != null) {
				resultViewData.LockedByUser = EntityService.GetEntityId(session, lockedByDatabaseUser);
			}
			DatabaseUser currentUserAsDatabaseUser = session.GetDatabaseUser();
			// The flag is false when the session has no database user; otherwise the admin check
			// is made in the context of this document.
			resultViewData.CurrentUserIsAdminForDocument = currentUserAsDatabaseUser != null && currentUserAsDatabaseUser.IsAdminInContextOfElement(session, sourceEntity);
			IStereoType stereoType = sourceEntity != null ? sourceEntity.StereoType : null;
			if (stereoType != null) {
				resultViewData.StereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
			}
			if (sourceEntity != null) {
				if (depth == 1) {
					EntityId entityId = EntityService.GetEntityId(session, sourceEntity);
					GetGrandChildCounts(session, entityId);
				}
				resultViewData.Name = sourceEntity.Name;
				if (sourceEntity.StereoType != null) {
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.StereoType);
					resultViewData.StereoTypeName = sourceEntity.StereoType.Name;
				}
				// The element-state view is queried from the document with the same entity type,
				// depth and filter.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.QueryViewData<CurrentElementStateViewData>(session, sourceEntity, entityType, depth, filter);
				if (sourceEntity.Owner != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			} else {
				if (parentEntity != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
				}
				// With no document, the element-state view is initialised from the parent instead
				// of being queried.
				resultViewData.CurrentElementStateView = ViewDataServiceFactory.InitViewData<CurrentElementStateViewData>(session, parentEntity, entityType, depth, filter);
			}
		}

		/// <summary>
		/// Returns the entities to show under a parent view, each paired with the view-data type to
		/// build for it. Because it is an iterator, none of its body runs until the result is
		/// enumerated.
		/// </summary>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(
			RiaSession session,
			Type parentViewDataType,
			String extensionPointName,
			object parentEntity,
			IEnumerable<Filter> filter
		) {
			// The parent view-data type is matched by its full name as a string, so moving or
			// renaming that type makes the check fail. Any other combination of inputs yields an
			// empty sequence.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData"
				&& extensionPointName == "ReferencedElements"
				&& parentEntity is ViewGroupReferenceItem
			) {
				// The referenced document goes to GetItems as a one-element array, together with
				// the name Document and the filter, and each document returned is yielded.
				foreach (Document document in GetItems<Document>(session, new[] { ((ViewGroupReferenceItem)parentEntity).Document }, "Document", filter)) {
					yield return new KeyValuePair<object, Type>(document, typeof(ViewGroupItemReferencedDocumentViewData));
				}
			}
		}
	}
}
