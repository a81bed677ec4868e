/*
 * Converts between use case slice story relationships and SliceUseCaseStoryViewData, which shows
 * the linked use case story by id and name along with its stereotype hierarchy. CopyFromEntity
 * fills the view data, CopyToEntity writes edits back and saves through the session, and
 * CreateEntity builds a new relationship attached to whatever parent the caller supplies.
 */
using System;
using System.Collections.Generic;
using RequirementEntityWrappers = Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
	/// <summary>
	/// Provides standard generated implementation for view data service when used
	/// with <see cref="SliceUseCaseStoryViewData"/>.
	/// </summary>
	public class SliceUseCaseStoryViewDataService : EntityViewDataServiceBase<SliceUseCaseStoryViewData, RequirementEntityWrappers.UseCaseSliceStoryRshp> {
		#region ServiceMethods
		/// <inheritdoc/>
		protected override void CopyFromEntity(RiaSession session, SliceUseCaseStoryViewData resultViewData, object parentEntity, RequirementEntityWrappers.UseCaseSliceStoryRshp sourceEntity, Type entityType, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter) {
			// The hierarchy is an empty string whenever there is no source or no linked story, so
			// this field never receives null here.
			resultViewData.StereoTypeHierarchy = sourceEntity == null || sourceEntity.UseCaseStory == null ? string.Empty : sourceEntity.UseCaseStory.StereoType.GetStereoTypeHierarchy(session);
		    if (sourceEntity != null) {
				if (sourceEntity.UseCaseStory != null) {
					resultViewData.UseCaseStoryId = EntityService.GetEntityId(session, sourceEntity.UseCaseStory);
					resultViewData.UseCaseStoryName = sourceEntity.UseCaseStory.Name;
				}
				if (sourceEntity.ParentRequirement != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
					return;
				}
			} else {
			    if (parentEntity != null) {
			        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			    }
			}
		}
		/// <inheritdoc/>
		protected override void CopyToEntity(RiaSession session, RequirementEntityWrappers.UseCaseSliceStoryRshp targetEntity, SliceUseCaseStoryViewData sourceViewData) {
			var targetUseCaseStoryId = targetEntity.UseCaseStory == null ? null : EntityService.GetEntityId(session, targetEntity.UseCaseStory);
			// Three cases: a null id unlinks the story, an id naming a different story relinks to
			// the queried entity, and the same story gets its name overwritten from the view data.
			if (sourceViewData.UseCaseStoryId == null) {
				targetEntity.UseCaseStory = null;
			} else if (!sourceViewData.UseCaseStoryId.EqualsIgnoreVersion(targetUseCaseStoryId)) {
			    targetEntity.UseCaseStory =
			        EntityService.QueryEntity<Objectif.Components.EntityComponent.Entities.UseCaseStory>(session,
			            sourceViewData.UseCaseStoryId);
			} else {
			    // Here the ids match once version is ignored; if they still differ under ==, the
			    // view data was loaded against another version of the story, so the edit is
			    // rejected with a version conflict instead of overwriting it.
			    if (targetUseCaseStoryId == sourceViewData.UseCaseStoryId) {
			        targetEntity.UseCaseStory.Name = sourceViewData.UseCaseStoryName;
			        session.SaveOrUpdate(targetEntity.UseCaseStory);
			    } else {
			        throw new RiaFramework.RiaServiceInterface.MultiUserException(
			            RiaFramework.RiaServiceInterface.MultiUserExceptionKind.EntityVersionConflict);
			    }
			}
			// The relationship is saved in every case that does not throw, including an unlink.
			session.SaveOrUpdate(targetEntity);
		}
		/// <inheritdoc/>
		protected override RequirementEntityWrappers.UseCaseSliceStoryRshp CreateEntity(RiaSession session, object parentEntity) {
			RequirementEntityWrappers.UseCaseSliceStoryRshp targetEntity = null;
			// A requirement parent becomes ParentRequirement, a plain element becomes the
			// instance's parent, and another domain wrapper is unwrapped to its instance and tried
			// again; any other parent yields null.
			if (parentEntity is RequirementEntityWrappers.Requirement) {
				var entity = (RequirementEntityWrappers.Requirement)parentEntity;
				targetEntity = new RequirementEntityWrappers.UseCaseSliceStoryRshp(session);
				targetEntity.ParentRequirement = entity;
			} else if (parentEntity is Objectif.Components.EntityComponent.Entities.IElement) {
				var entity = (Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
				targetEntity = new RequirementEntityWrappers.UseCaseSliceStoryRshp(session);
				targetEntity.Instance.Parent = entity;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return targetEntity;
		}
		#endregion

	}
}
