/*
 * Converts between use case slice story relationships and UseCaseSliceStoryRshpViewData, whose
 * content is a nested RequirementSliceViewData built through ViewDataServiceFactory. Reading goes
 * one level deeper per nesting by lowering the depth, writing clears, inserts or updates the
 * nested requirement before saving the relationship, and LoadExtendingEntities supplies these
 * relationships to the UseCaseSlices extension point of a use case slice story view.
 */
using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDataServices {
	/// <summary>
	/// Provides standard generated implementation for view data service when used
	/// with <see cref="UseCaseSliceStoryRshpViewData"/>.
	/// </summary>
	public class UseCaseSliceStoryRshpViewDataService : EntityViewDataServiceBase<UseCaseSliceStoryRshpViewData, UseCaseSliceStoryRshp> {
		#region ServiceMethods
		/// <inheritdoc/>
		protected override void CopyFromEntity(RiaSession session, UseCaseSliceStoryRshpViewData resultViewData, object parentEntity, UseCaseSliceStoryRshp sourceEntity, Type entityType, int depth, IEnumerable<Filter> filter) {
			// The nested requirement is built one level shallower, never below zero: depth 2 gives
			// 1, while 0 and 1 both give 0.
			var newDepth = Math.Max(0, depth - 1);
			var newParentEntity = parentEntity;
			if (sourceEntity != null) {
			    GrandChildCounts grandChildCounts = null;
			    // Grandchild counts are looked up by this relationship's id only when depth is
			    // exactly 1 and are handed to the nested query; at any other depth null is passed.
			    if (depth == 1) {
			        var id = EntityService.GetEntityId(session, sourceEntity);
			        grandChildCounts = GetGrandChildCounts(session, id);
			    }

				if (sourceEntity.Requirement != null) {
				    resultViewData.Requirement =
				        ViewDataServiceFactory.QueryViewData<RequirementSliceViewData>(session, sourceEntity.Requirement, newDepth, filter,
				            grandChildCounts);
				}
				if (sourceEntity.ParentRequirement != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentRequirement);
					return;
				}
			} else {
			    if (parentEntity != null) {
			        resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			    }
			    // With no source, an empty nested requirement is initialised against the same
			    // parent, so the view data still carries a requirement to fill in.
			    resultViewData.Requirement = ViewDataServiceFactory.InitViewData<RequirementSliceViewData>(session, newParentEntity, newDepth, filter);
			}
		}
		/// <inheritdoc/>
		protected override void CopyToEntity(RiaSession session, UseCaseSliceStoryRshp targetEntity, UseCaseSliceStoryRshpViewData sourceViewData) {
			if (sourceViewData.Requirement == null) {
				targetEntity.Requirement = null;
			} else if (sourceViewData.Requirement.IsTransient) {
				// A transient nested requirement is inserted first, and the relationship is then
				// pointed at the entity queried by the returned id.
				var entityId = ViewDataServiceFactory.InsertViewData(session, sourceViewData.Requirement);
				targetEntity.Requirement = EntityService.QueryEntity<RequirementEntityWrappers.Requirement>(session, entityId);
			} else {
				// An existing requirement is re-resolved only when the link is empty or names a
				// different id, and its view data is updated in both cases, so edits to the
				// requirement are saved even when the link stays the same.
				if (targetEntity.Requirement == null || sourceViewData.Requirement.EntityId != EntityService.GetEntityId(session, targetEntity.Requirement)) {
					targetEntity.Requirement = EntityService.QueryEntity<RequirementEntityWrappers.Requirement>(session, sourceViewData.Requirement.EntityId);
				}
				ViewDataServiceFactory.UpdateViewData(session, sourceViewData.Requirement);
			}
			session.SaveOrUpdate(targetEntity);
		}
		/// <inheritdoc/>
		protected override UseCaseSliceStoryRshp CreateEntity(RiaSession session, object parentEntity) {
			UseCaseSliceStoryRshp targetEntity = null;
			// Same parent rules as the other creators: requirement, then element, then an
			// unwrapped domain wrapper, otherwise null.
			if (parentEntity is Requirement) {
				var entity = (Requirement)parentEntity;
				targetEntity = new UseCaseSliceStoryRshp(session);
				targetEntity.ParentRequirement = entity;
			} else if (parentEntity is Objectif.Components.EntityComponent.Entities.IElement) {
				var entity = (Objectif.Components.EntityComponent.Entities.IElement)parentEntity;
				targetEntity = new UseCaseSliceStoryRshp(session);
				targetEntity.Instance.Parent = entity;
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				targetEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return targetEntity;
		}
		/// <inheritdoc/>
		public static IEnumerable<KeyValuePair<object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, string extensionPointName, object parentEntity, IEnumerable<Filter> filter) {
			// Only a UseCaseSliceStoryViewData parent asking for UseCaseSlices with a UseCaseStory
			// entity gets results, each filtered relationship being yielded with
			// UseCaseSliceStoryRshpViewData as its view data type.
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseViewDatas.UseCaseSliceStoryViewData"
				&& extensionPointName == "UseCaseSlices"
				&& parentEntity is Objectif.Components.EntityComponent.Entities.UseCaseStory) {
	                foreach (var child in
	                    GetItems(session,
	                        RequirementEntityWrappersUseCaseStoryExt.GetUseCaseSliceStoryRshps((Objectif.Components.EntityComponent.Entities.UseCaseStory)parentEntity, session),
	                        "UseCaseSliceStoryRshps", filter))
	                {
	                    yield return new KeyValuePair<object, Type>(child, typeof(UseCaseSliceStoryRshpViewData));
	                }
			}
		}
		#endregion

	}
}
