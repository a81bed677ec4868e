/*
 * Maps persisted profile-configuration entities to view-data objects and back, with one service
 * per entity type, each deriving from EntityViewDataServiceBase. CopyFromEntity fills view data
 * from an entity and records the owner's id, obtained through EntityService.GetEntityId.
 * CopyToEntity writes view-data fields onto an entity and calls session.SaveOrUpdate; the
 * component service then also syncs its five owned child lists through ViewDataServiceFactory.
 * CreateEntity builds a new child and attaches it to its parent Profile or ProfileComponent,
 * unwrapping IDomainEntityWrapper parents by recursion. The two Application services override only
 * CopyFromEntity.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProfileConfigurationComponent.ProfileConfigurationViewDataServices
{
	/// <summary>
	/// Maps a ProfilePropertyType to view data that carries two ids: the referenced property type
	/// and the owning Profile.
	/// </summary>
	public class ProfileConfigurationPropertyTypeViewDataService : EntityViewDataServiceBase<ProfileConfigurationPropertyTypeViewData, ProfilePropertyType>
	{
		protected override void CopyFromEntity(RiaSession session, ProfileConfigurationPropertyTypeViewData resultViewData, object parentEntity, ProfilePropertyType sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// With a null sourceEntity and a non-null parent, only OwnerEntityId is set, taken
			// from the parent; every other field of resultViewData keeps whatever it already held.
			if (sourceEntity != null) {
				{
					var withBlock = sourceEntity;
					// A missing PropertyType leaves PropertyTypeId untouched rather than clearing
					// it.
					if (withBlock.PropertyType != null) {
						resultViewData.PropertyTypeId = EntityService.GetEntityId(session, withBlock.PropertyType);
					}
					if (withBlock.Profile != null) {
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, withBlock.Profile);
					}
				}
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProfilePropertyType targetEntity, ProfileConfigurationPropertyTypeViewData sourceViewData)
		{
			// The reference is looked up again from PropertyTypeId as an IPropertyType. The
			// Profile link is not written here, because CreateEntity attaches new entities to
			// their profile.
			targetEntity.PropertyType = EntityService.QueryEntity<IPropertyType>(session, sourceViewData.PropertyTypeId);
			// Persists the updated entity in the given session.
			session.SaveOrUpdate(targetEntity);
		}

		protected override ProfilePropertyType CreateEntity(RiaSession session, object parentEntity)
		{
			ProfilePropertyType newEntity = null;
			// parentEntity must not be null: the is-test fails, and GetType() is then called on
			// null. A wrapper around a Profile recurses once with the unwrapped instance and then
			// takes this branch.
			if ((parentEntity is Profile)) {
				Profile profile = (Profile)parentEntity;
				newEntity = new ProfilePropertyType();
				// AddItemToProfilePropertyTypes attaches the new entity to the profile's
				// collection. The entity gets no other fields until CopyToEntity runs.
				profile.AddItemToProfilePropertyTypes(newEntity);
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			// Null when the parent is neither a Profile nor a wrapper, or when a wrapper's
			// instance is neither.
			return newEntity;
		}
	}

	/// <summary>
	/// Maps a ProfileComponent and its five child collections to view data, converting each child
	/// through its own service via ViewDataServiceFactory.
	/// </summary>
	public class ProfileConfigurationComponentViewDataService : EntityViewDataServiceBase<ProfileConfigurationComponentViewData, ProfileComponent>
	{
		protected override void CopyFromEntity(RiaSession session, ProfileConfigurationComponentViewData resultViewData, object parentEntity, ProfileComponent sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null) {
				{
					var withBlock = sourceEntity;
					GrandChildCounts grandChildCounts = null;
					// Grandchild counts are fetched only at depth 1, for this component's id. At
					// any other depth, null is passed on to every collection query.
					if (depth == 1) {
						EntityId currentId = EntityService.GetEntityId(session, sourceEntity);
						grandChildCounts = GetGrandChildCounts(session, currentId);
					}
					resultViewData.IsActive = withBlock.IsActive;
					resultViewData.ComponentUuid = withBlock.ComponentUuid;
					// Each child collection is passed through GetItems with its property name and
					// the filter. Only the returned items are converted to view data.
					IEnumerable<ProfileViewType> sourceProfileViewTypes = GetItems<ProfileViewType>(session, withBlock.ProfileViewTypes, "ProfileViewTypes", filter);
					IEnumerable<ProfileViewAttribute> sourceProfileViewAttributes = GetItems<ProfileViewAttribute>(session, withBlock.ProfileViewAttributes, "ProfileViewAttributes", filter);
					IEnumerable<ProfileCommandType> sourceProfileCommandTypes = GetItems<ProfileCommandType>(session, withBlock.ProfileCommandTypes, "ProfileCommandTypes", filter);
					IEnumerable<ProfileViewTypeExtension> sourceProfileViewTypeExtensions = GetItems<ProfileViewTypeExtension>(session, withBlock.ProfileViewTypeExtensions, "ProfileViewTypeExtensions", filter);
					IEnumerable<ProfileViewTypeComposition> sourceProfileViewTypeCompositions = GetItems<ProfileViewTypeComposition>(session, withBlock.ProfileViewTypeCompositions, "ProfileViewTypeCompositions", filter);
					// All five conversions get the same depth, filter and grandChildCounts. The
					// factory therefore decides how deep the nested view data goes.
					resultViewData.ProfileViewTypes = ViewDataServiceFactory.QueryViewDataCollection<ProfileConfigurationViewTypeViewData>(session, sourceProfileViewTypes, depth, filter, grandChildCounts);
					resultViewData.ProfileViewAttributes = ViewDataServiceFactory.QueryViewDataCollection<ProfileConfigurationViewAttributeViewData>(session, sourceProfileViewAttributes, depth, filter, grandChildCounts);
					resultViewData.ProfileCommandTypes = ViewDataServiceFactory.QueryViewDataCollection<ProfileConfigurationCommandTypeViewData>(session, sourceProfileCommandTypes, depth, filter, grandChildCounts);
					resultViewData.ProfileViewTypeExtensions = ViewDataServiceFactory.QueryViewDataCollection<ProfileConfigurationViewTypeExtensionViewData>(session, sourceProfileViewTypeExtensions, depth, filter, grandChildCounts);
					resultViewData.ProfileViewTypeCompositions = ViewDataServiceFactory.QueryViewDataCollection<ProfileConfigurationViewTypeCompositionViewData>(session, sourceProfileViewTypeCompositions, depth, filter, grandChildCounts);
					// The owner is the component's Profile; the id is left unset when Profile is
					// null.
					if (withBlock.Profile != null) {
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, withBlock.Profile);
					}
				}
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProfileComponent targetEntity, ProfileConfigurationComponentViewData sourceViewData)
		{
			targetEntity.IsActive = sourceViewData.IsActive;
			targetEntity.ComponentUuid = sourceViewData.ComponentUuid;
			// The component is saved before its owned lists are synced, so each list is saved with
			// an owner that the session already holds.
			session.SaveOrUpdate(targetEntity);
			// SaveOwnedEntityList receives the owner, the entity's current collection and the
			// incoming view-data collection, and reconciles one against the other.
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ProfileViewTypes, sourceViewData.ProfileViewTypes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ProfileViewAttributes, sourceViewData.ProfileViewAttributes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ProfileCommandTypes, sourceViewData.ProfileCommandTypes);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ProfileViewTypeExtensions, sourceViewData.ProfileViewTypeExtensions);
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ProfileViewTypeCompositions, sourceViewData.ProfileViewTypeCompositions);
		}

		/// <summary>
		/// Same creation pattern as the property-type service, but the new component is added
		/// through AddItemToProfileComponents.
		/// </summary>
		protected override ProfileComponent CreateEntity(RiaSession session, object parentEntity)
		{
			ProfileComponent newEntity = null;
			if ((parentEntity is Profile)) {
				Profile profile = (Profile)parentEntity;
				newEntity = new ProfileComponent();
				profile.AddItemToProfileComponents(newEntity);
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}
	}

	/// <summary>
	/// Maps a ProfileViewType, whose only copied field is ViewUuid and whose owner is a
	/// ProfileComponent.
	/// </summary>
	public class ProfileConfigurationViewTypeViewDataService : EntityViewDataServiceBase<ProfileConfigurationViewTypeViewData, ProfileViewType>
	{
		protected override void CopyFromEntity(RiaSession session, ProfileConfigurationViewTypeViewData resultViewData, object parentEntity, ProfileViewType sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null) {
				{
					var withBlock = sourceEntity;
					resultViewData.ViewUuid = withBlock.ViewUuid;
					if (withBlock.ProfileComponent != null) {
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, withBlock.ProfileComponent);
					}
				}
			} else if (parentEntity != null) {
				// No source entity: the owner id comes from the supplied parent.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProfileViewType targetEntity, ProfileConfigurationViewTypeViewData sourceViewData)
		{
			// Only ViewUuid is written; the owning component is fixed when the entity is created.
			targetEntity.ViewUuid = sourceViewData.ViewUuid;
			session.SaveOrUpdate(targetEntity);
		}

		protected override ProfileViewType CreateEntity(RiaSession session, object parentEntity)
		{
			ProfileViewType newEntity = null;
			// The parent here must be a ProfileComponent; a Profile parent matches neither branch
			// unless it is wrapped around a ProfileComponent.
			if ((parentEntity is ProfileComponent)) {
				ProfileComponent profileComponent = (ProfileComponent)parentEntity;
				newEntity = new ProfileViewType();
				profileComponent.AddItemToProfileViewTypes(newEntity);
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}
	}

	/// <summary>
	/// Maps a ProfileViewAttribute by its AttributeUuid, owned by a ProfileComponent.
	/// </summary>
	public class ProfileConfigurationViewAttributeViewDataService : EntityViewDataServiceBase<ProfileConfigurationViewAttributeViewData, ProfileViewAttribute>
	{
		protected override void CopyFromEntity(RiaSession session, ProfileConfigurationViewAttributeViewData resultViewData, object parentEntity, ProfileViewAttribute sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null) {
				{
					var withBlock = sourceEntity;
					resultViewData.AttributeUuid = withBlock.AttributeUuid;
					if (withBlock.ProfileComponent != null) {
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, withBlock.ProfileComponent);
					}
				}
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProfileViewAttribute targetEntity, ProfileConfigurationViewAttributeViewData sourceViewData)
		{
			// Only AttributeUuid is written back before the save.
			targetEntity.AttributeUuid = sourceViewData.AttributeUuid;
			session.SaveOrUpdate(targetEntity);
		}

		protected override ProfileViewAttribute CreateEntity(RiaSession session, object parentEntity)
		{
			ProfileViewAttribute newEntity = null;
			// A new attribute is attached through AddItemToProfileViewAttributes. Wrapped parents
			// are unwrapped by recursion, as in the sibling services.
			if ((parentEntity is ProfileComponent)) {
				ProfileComponent profileComponent = (ProfileComponent)parentEntity;
				newEntity = new ProfileViewAttribute();
				profileComponent.AddItemToProfileViewAttributes(newEntity);
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}
	}

	/// <summary>
	/// Maps a ProfileCommandType by its CommandUuid, owned by a ProfileComponent.
	/// </summary>
	public class ProfileConfigurationCommandTypeViewDataService : EntityViewDataServiceBase<ProfileConfigurationCommandTypeViewData, ProfileCommandType>
	{
		protected override void CopyFromEntity(RiaSession session, ProfileConfigurationCommandTypeViewData resultViewData, object parentEntity, ProfileCommandType sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null) {
				{
					var withBlock = sourceEntity;
					resultViewData.CommandUuid = withBlock.CommandUuid;
					if (withBlock.ProfileComponent != null) {
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, withBlock.ProfileComponent);
					}
				}
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		protected override void CopyToEntity(RiaSession session, ProfileCommandType targetEntity, ProfileConfigurationCommandTypeViewData sourceViewData)
		{
			// Only CommandUuid is written back before the save.
			targetEntity.CommandUuid = sourceViewData.CommandUuid;
			session.SaveOrUpdate(targetEntity);
		}

		protected override ProfileCommandType CreateEntity(RiaSession session, object parentEntity)
		{
			ProfileCommandType newEntity = null;
			// A new command type is attached through AddItemToProfileCommandTypes; a null result
			// means the parent was of another type.
			if ((parentEntity is ProfileComponent)) {
				ProfileComponent profileComponent = (ProfileComponent)parentEntity;
				newEntity = new ProfileCommandType();
				profileComponent.AddItemToProfileCommandTypes(newEntity);
			} else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				newEntity = CreateEntity(session, ((IDomainEntityWrapper)parentEntity).GetInstance());
			}
			return newEntity;
		}
	}

	/// <summary>
	/// Read direction only: fills view data for a ViewTypeComposition, giving the child view type
	/// by name and the owner as the parent view type.
	/// </summary>
	public class ApplicationViewTypeCompositionViewDataService : EntityViewDataServiceBase<ApplicationViewTypeCompositionViewData, ViewTypeComposition>
	{
		protected override void CopyFromEntity(RiaSession session, ApplicationViewTypeCompositionViewData resultViewData, object parentEntity, ViewTypeComposition sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// The child view type's Name is copied only when both the entity and its ChildViewType
			// exist, so a composition without a child keeps its previous name value.
			if (sourceEntity != null && sourceEntity.ChildViewType != null) {
				resultViewData.ChildViewTypeName = sourceEntity.ChildViewType.Name;
			}
			if (sourceEntity != null) {
				{
					var withBlock = sourceEntity;
					resultViewData.ChildRoleName = withBlock.ChildRoleName;
					resultViewData.CompositionUuid = withBlock.CompositionUuid;
					// For compositions the owner is ParentViewType, not the child whose name was
					// copied above.
					if (withBlock.ParentViewType != null) {
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, withBlock.ParentViewType);
					}
				}
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}

	/// <summary>
	/// Read direction only: fills view data for a ViewTypeExtension, with the extending view type
	/// giving both the displayed name and the owner.
	/// </summary>
	public class ApplicationViewTypeExtensionViewDataService : EntityViewDataServiceBase<ApplicationViewTypeExtensionViewData, ViewTypeExtension>
	{
		protected override void CopyFromEntity(RiaSession session, ApplicationViewTypeExtensionViewData resultViewData, object parentEntity, ViewTypeExtension sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter)
		{
			// ExtendingViewTypeName is set only when the extending view type exists.
			if (sourceEntity != null && sourceEntity.ExtendingViewType != null) {
				resultViewData.ExtendingViewTypeName = sourceEntity.ExtendingViewType.Name;
			}
			if (sourceEntity != null) {
				{
					var withBlock = sourceEntity;
					resultViewData.ExtensionPointName = withBlock.ExtensionPointName;
					resultViewData.ExtensionUuid = withBlock.ExtensionUuid;
					// The same ExtendingViewType object supplies the owner id. An extension
					// without one gets neither a name nor an owner from the entity.
					if (withBlock.ExtendingViewType != null) {
						resultViewData.OwnerEntityId = EntityService.GetEntityId(session, withBlock.ExtendingViewType);
					}
				}
			} else if (parentEntity != null) {
				// No source entity: the owner id comes from the supplied parent, as in every
				// service here.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}
	}
}
