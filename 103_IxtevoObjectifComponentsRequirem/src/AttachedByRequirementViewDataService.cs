/*
 * Maps requirement attachment relationships, both current entities and revisions, into
 * AttachedByRequirementViewData for listing under a file product's attachments. Both copy methods
 * read the client element of the wrapped instance and fill the requirement's id, name, stereotype
 * and current state, checking each nested reference for null so a missing part leaves its fields
 * unset. LoadExtendingEntities answers the extension lookup: for a file product dialog's
 * Attachments point, it fetches the product's attachment relationships and yields each one with
 * the view data type that renders it.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
	/// <summary>
	/// Provides standard generated implementation for view data service when used
	/// with <see cref="AttachedByRequirementViewData"/>.
	/// </summary>
	public class AttachedByRequirementViewDataService : EntityAndRevisionViewDataServiceBase<AttachedByRequirementViewData, RequirementAttachRship, RequirementAttachRshipRevision> {
		#region ServiceMethods
		/// <inheritdoc/>
		protected override void CopyFromEntity(RiaSession session, AttachedByRequirementViewData resultViewData, object parentEntity, RequirementAttachRship sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
		    // A null source stands for a new row, so only the owner id can be filled, and it is
		    // taken from the parentEntity argument.
		    if (sourceEntity != null) {
		        if (sourceEntity.Instance.ClientElement != null) {
		            resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
		            resultViewData.RequirementName = sourceEntity.Instance.ClientElement.Name;
		            // Stereotype and state are optional on the element, so each group of fields is
		            // written only when its reference is non-null and otherwise keeps its current
		            // value.
		            if (sourceEntity.Instance.ClientElement.StereoType != null) {
		                resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement.StereoType);
		                resultViewData.RequirementStereoTypeName = sourceEntity.Instance.ClientElement.StereoType.Name;
		            }
		            if (sourceEntity.Instance.ClientElement.CurrentState != null) {
		                resultViewData.RequirementCurrentStateIcon = sourceEntity.Instance.ClientElement.CurrentState.Icon;
		                resultViewData.RequirementCurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement.CurrentState);
		                resultViewData.RequirementCurrentStateName = sourceEntity.Instance.ClientElement.CurrentState.Name;
		            }
		        }
		        // When the relationship has a parent requirement, that requirement becomes the
		        // owner rather than parentEntity; if it has none, OwnerEntityId is left untouched.
		        if (sourceEntity.ParentRequirement != null) {
		            resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
		            return;
		        }
		    } else if (parentEntity != null) {
		        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
		    }
		}
		/// <inheritdoc/>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter) {
			// Matching uses the parent view data's full type name and the extension point name,
			// then the parent's runtime type, so a FileProduct and a FileProductRevision each
			// reach their own branch.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductDialogViewData"
				&& extensionPointName == "Attachments"
				&& parentEntity is Objectif.Components.EntityComponent.Entities.FileProduct) {
	                // The product's relationships pass through GetItems with the collection name
	                // and the caller's filter, and each result is paired with
	                // AttachedByRequirementViewData so the caller knows which view data to build.
	                foreach (var child in
	                    GetItems(session,
	                        RequirementEntityWrappersFileProductExt.GetRequirementAttachRships((Objectif.Components.EntityComponent.Entities.FileProduct)parentEntity, session),
	                        "RequirementAttachRships", filter))
	                {
	                    yield return new KeyValuePair<object, Type>(child, typeof(AttachedByRequirementViewData));
	                }
			}
			// Same lookup for a revision parent, reading the relationships held by that file
			// product revision.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.FileProductDialogViewData"
				&& extensionPointName == "Attachments"
				&& parentEntity is Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision) {
	                foreach (var child in
	                    GetItems(session,
	                        RequirementEntityWrapperRevisionsFileProductExt.GetRequirementAttachRships((Objectif.Components.EntityComponent.EntityRevisions.FileProductRevision)parentEntity, session),
	                        "RequirementAttachRships", filter))
	                {
	                    yield return new KeyValuePair<object, Type>(child, typeof(AttachedByRequirementViewData));
	                }
			}
		}
		/// <inheritdoc/>
		protected override void CopyFromEntityRevision(RiaSession session, AttachedByRequirementViewData resultViewData, object parentEntity, RequirementAttachRshipRevision sourceEntity, int depth, IEnumerable<Filter> filter) {
		    // Fills the same requirement, stereotype and state fields from a relationship revision
		    // but sets no owner id, and a null source leaves the view data unchanged.
		    if (sourceEntity != null) {
		        if (sourceEntity.Instance.ClientElement != null) {
		            resultViewData.RequirementId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement);
		            resultViewData.RequirementName = sourceEntity.Instance.ClientElement.Name;
		            if (sourceEntity.Instance.ClientElement.StereoType != null) {
		                resultViewData.RequirementStereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement.StereoType);
		                resultViewData.RequirementStereoTypeName = sourceEntity.Instance.ClientElement.StereoType.Name;
		            }
		            if (sourceEntity.Instance.ClientElement.CurrentState != null) {
		                resultViewData.RequirementCurrentStateIcon = sourceEntity.Instance.ClientElement.CurrentState.Icon;
		                resultViewData.RequirementCurrentStateId = EntityService.GetEntityId(session, sourceEntity.Instance.ClientElement.CurrentState);
		                resultViewData.RequirementCurrentStateName = sourceEntity.Instance.ClientElement.CurrentState.Name;
		            }
		        }
		    }
		}
		#endregion

	}
}
