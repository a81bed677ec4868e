/*
 * Converts domain entities to view-data objects and back, for activities with their ports,
 * cost-center working times, and four kinds of elements referenced from view groups. Each service
 * overrides CopyFromEntity, which fills view data from an entity and sets OwnerEntityId from the
 * entity's owner, or from the supplied parent when no entity is given. The first two services also
 * override CopyToEntity, which writes back and calls SaveOrUpdate, and CreateEntity, which
 * attaches a new entity to a parent chosen by the parent's runtime type. The last four add a
 * static LoadExtendingEntities that yields dependency-server entities, each paired with the
 * view-data type to build for it. The RiaSession passed into every call is the only state these
 * methods share.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDataServices
{
	// <summary>
	/// Represents a service class for creating and updating ActivityWithPortsViewData.
	// </summary>
	public class ActivityWithPortsViewDataService : EntityViewDataServiceBase<ActivityWithPortsViewData, Activity>
	{
		/// <summary>
		/// Fills EntityId, Identifier, Name, ActivityPorts and OwnerEntityId from the activity.
		/// When sourceEntity is null and a parent is given, only OwnerEntityId is set, taken from
		/// the parent.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ActivityWithPortsViewData resultViewData, object parentEntity, Activity sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.EntityId = EntityService.GetEntityId(session, sourceEntity);
			}

			if (sourceEntity != null)
			{
				GrandChildCounts activityPortsCounts = null;

				// Grandchild counts are fetched only at depth 1. At any other depth
				// activityPortsCounts stays null and is passed on that way to
				// QueryViewDataCollection.
				if (depth == 1)
				{
					// This is the same id assigned to resultViewData.EntityId above; it is looked
					// up a second time here.
					var activityEntityId = EntityService.GetEntityId(session, sourceEntity);
					activityPortsCounts = GetGrandChildCounts(session, activityEntityId);
				}
				resultViewData.Identifier = sourceEntity.Identifier;
				resultViewData.Name = sourceEntity.Name;
				// Ports come from TargetActivityPorts, passed to GetItems under the name
				// "TargetActivityPorts" together with the caller's filter.
				var activityPortsCollection = GetItems<Components.EntityComponent.Entities.ActivityPort>(session, sourceEntity.TargetActivityPorts, "TargetActivityPorts", filter);
				// Each port becomes an ActivityWithPortsActivityPortViewData, built with the same
				// depth, the same filter and the counts computed above.
				resultViewData.ActivityPorts = ViewDataServiceFactory.
												QueryViewDataCollection<Components.ActivityComponent.ActivityViewDatas.ActivityWithPortsActivityPortViewData>(session, activityPortsCollection, depth, filter, activityPortsCounts);
				// Without an Owner, OwnerEntityId is left at whatever value resultViewData already
				// holds.
				if (sourceEntity.Owner != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Copies no scalar fields back onto the activity. The activity is passed to SaveOrUpdate
		/// first, and only then does SaveOwnedEntityList reconcile sourceViewData.ActivityPorts
		/// into TargetActivityPorts, so the ports are written after their owning activity.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, Activity targetEntity, ActivityWithPortsViewData sourceViewData)
		{
			session.SaveOrUpdate(targetEntity);
			ViewDataServiceFactory.
				SaveOwnedEntityList<Components.EntityComponent.Entities.ActivityPort, Components.ActivityComponent.ActivityViewDatas.ActivityWithPortsActivityPortViewData>(session, targetEntity, targetEntity.TargetActivityPorts, sourceViewData.ActivityPorts);
		}

		/// <summary>
		/// Chooses how to link the new Activity by testing the parent's runtime type in order, and
		/// the first match wins. For example, a Project parent sets ParentAsProject and a Pattern
		/// parent sets ParentAsPattern. A parent that matches no branch makes the method return
		/// null.
		/// </summary>
		protected override Components.EntityComponent.Entities.Activity CreateEntity(RiaSession session, object parentEntity)
		{
			Components.EntityComponent.Entities.Activity result = null;
			if (parentEntity is Components.EntityComponent.Entities.Activity)
			{
				var packageParent = (Components.EntityComponent.Entities.Activity)parentEntity;
				result = new Components.EntityComponent.Entities.Activity();
				result.Parent = packageParent;
			}
			else if (parentEntity is Components.EntityComponent.Entities.Project)
			{
				var packageParent = (Components.EntityComponent.Entities.Project)parentEntity;
				result = new Components.EntityComponent.Entities.Activity();
				result.ParentAsProject = packageParent;
			}
			else if (parentEntity is Components.EntityComponent.Entities.Pattern)
			{
				var packageParent = (Components.EntityComponent.Entities.Pattern)parentEntity;
				result = new Components.EntityComponent.Entities.Activity();
				result.ParentAsPattern = packageParent;
			}
			else if (parentEntity is Components.EntityComponent.Entities.IElement)
			{
				var iElementParent = (Components.EntityComponent.Entities.IElement)parentEntity;
				result = new Components.EntityComponent.Entities.Activity();
				iElementParent.AddItemToOwnedElements(result);
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				var entityParent = (Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity;
				result = CreateEntity(session, entityParent.GetInstance());
			}
			// Still null here when no branch matched.
			return result;
		}
	}

	// <summary>
	/// Represents a service class for creating and updating CostCenterWorkingTimePerDayViewData.
	// </summary>
	public class CostCenterWorkingTimePerDayViewDataService : EntityViewDataServiceBase<CostCenterWorkingTimePerDayViewData, CostCenterWorkingTime>
	{
		/// <summary>
		/// Copies Date and WorkingTime and takes the owner from CostCenter. With no source entity,
		/// only OwnerEntityId is set, from the parent.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, CostCenterWorkingTimePerDayViewData resultViewData, object parentEntity, CostCenterWorkingTime sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity != null)
			{
				resultViewData.Date = sourceEntity.Date;
				resultViewData.WorkingTime = sourceEntity.WorkingTime;
				if (sourceEntity.CostCenter != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.CostCenter);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Both values are assigned before SaveOrUpdate, so the saved entity carries the edited
		/// Date and WorkingTime.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, CostCenterWorkingTime targetEntity, CostCenterWorkingTimePerDayViewData sourceViewData)
		{
			targetEntity.Date = sourceViewData.Date;
			targetEntity.WorkingTime = sourceViewData.WorkingTime;
			session.SaveOrUpdate(targetEntity);
		}

		/// <summary>
		/// Creates a working time only for a CostCenter parent, given directly or inside a wrapper,
		/// and registers it through AddItemToCostCenterWorkingTimes. Any other parent gives null.
		/// </summary>
		protected override Components.EntityComponent.Entities.CostCenterWorkingTime CreateEntity(RiaSession session, object parentEntity)
		{
			Components.EntityComponent.Entities.CostCenterWorkingTime result = null;
			if (parentEntity is Components.EntityComponent.Entities.CostCenter)
			{
				var packageParent = (Components.EntityComponent.Entities.CostCenter)parentEntity;
				result = new Components.EntityComponent.Entities.CostCenterWorkingTime();
				packageParent.AddItemToCostCenterWorkingTimes(result);
			}
			else if (typeof(Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType()))
			{
				var entityParent = (Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper)parentEntity;
				result = CreateEntity(session, entityParent.GetInstance());
			}
			return result;
		}
	}

	// <summary>
	/// Represents a service class.
	// </summary>
	public class ViewGroupItemReferencedUserStoryBoardViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedUserStoryBoardViewData, UserStoryBoard>
	{
		/// <summary>
		/// StereoTypeHierarchy is read from sourceEntity.StereoType, while StereoTypeId and
		/// StereoTypeName are read from sourceEntity.Instance.StereoType. These are two separate
		/// paths, and each has its own null check.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedUserStoryBoardViewData resultViewData, object parentEntity, UserStoryBoard sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			// The null-conditional operator skips the hierarchy both when the entity is null and
			// when it has no stereotype.
			if (sourceEntity?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
			}

			if (sourceEntity != null)
			{
				// Name is read through Instance, so a non-null sourceEntity must have a non-null
				// Instance to get past this line.
				resultViewData.Name = sourceEntity.Instance.Name;
				if (sourceEntity.Instance.StereoType != null)
				{
					resultViewData.StereoTypeId = EntityService.GetEntityId(session, sourceEntity.Instance.StereoType);
					resultViewData.StereoTypeName = sourceEntity.Instance.StereoType.Name;
				}
				// Package takes precedence over ParentAsPattern for the owner. When both are null,
				// OwnerEntityId is not assigned.
				if (sourceEntity.Package != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
				else if (sourceEntity.ParentAsPattern != null)
				{
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ParentAsPattern);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Iterator method, so none of its body runs until the result is enumerated. All three
		/// checks, two of which compare full type-name strings, must match; otherwise the sequence
		/// is empty. Each yielded pair holds a related UserStoryBoard and the view-data type the
		/// caller should build for it.
		/// </summary>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" &&
						extensionPointName == "ReferencedElements" &&
						parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
			{
				// The name check above has selected the ViewGroupReferenceItem wrapper. The cast
				// gives access to GetDomainDependencyServer, typed here to UserStoryBoard.
				var domainWrapperParent = (AbstractDomainEntityWrapper)parentEntity;
				// The related entities pass through GetItems under the name
				// "DomainDependencyServer" with the caller's filter applied.
				var extendingEntities = GetItems(session, domainWrapperParent.GetDomainDependencyServer<UserStoryBoard>(session), "DomainDependencyServer", filter);
				foreach (var extendingEntity in extendingEntities)
				{
					yield return new KeyValuePair<Object, Type>(extendingEntity, typeof(ViewGroupItemReferencedUserStoryBoardViewData));
				}
			}
		}
	}

	// <summary>
	/// Represents a service class.
	// </summary>
	public class ViewGroupItemReferencedProjectRoadMapChartInstanceViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedProjectRoadMapChartInstanceViewData, ProjectRoadMapChartInstance>
	{
		/// <summary>
		/// Copies the same fields as the user-story-board service, but the owner is taken only from
		/// Package. There is no ParentAsPattern fallback, so without a package OwnerEntityId is not
		/// assigned.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedProjectRoadMapChartInstanceViewData resultViewData, object parentEntity, ProjectRoadMapChartInstance sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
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
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Same three gating checks as the other LoadExtendingEntities methods. The entities come
		/// from the dependency server typed to ProjectRoadMapChartInstance, and each is paired with
		/// ViewGroupItemReferencedProjectRoadMapChartInstanceViewData.
		/// </summary>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" &&
						extensionPointName == "ReferencedElements" &&
						parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
			{
				var domainWrapperParent = (AbstractDomainEntityWrapper)parentEntity;
				var extendingEntities = GetItems(session, domainWrapperParent.GetDomainDependencyServer<ProjectRoadMapChartInstance>(session), "DomainDependencyServer", filter);
				foreach (var extendingEntity in extendingEntities)
				{
					yield return new KeyValuePair<Object, Type>(extendingEntity, typeof(ViewGroupItemReferencedProjectRoadMapChartInstanceViewData));
				}
			}
		}
	}

	// <summary>
	/// Represents a service class.
	// </summary>
	public class ViewGroupItemReferencedProjectResourceWorkloadChartInstanceViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedProjectResourceWorkloadChartInstanceViewData, ProjectResourceWorkloadChartInstance>
	{
		/// <summary>
		/// Stereotype hierarchy comes from sourceEntity.StereoType, while id and name come from
		/// Instance.StereoType. The owner is taken only from Package; with no source entity,
		/// OwnerEntityId comes from the parent.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedProjectResourceWorkloadChartInstanceViewData resultViewData, object parentEntity, ProjectResourceWorkloadChartInstance sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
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
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Yields ProjectResourceWorkloadChartInstance dependencies only for the ReferencedElements
		/// extension point of a ViewGroupReferenceItem parent. Enumeration is lazy, and a
		/// non-matching call yields nothing.
		/// </summary>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" &&
						extensionPointName == "ReferencedElements" &&
						parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
			{
				var domainWrapperParent = (AbstractDomainEntityWrapper)parentEntity;
				var extendingEntities = GetItems(session, domainWrapperParent.GetDomainDependencyServer<ProjectResourceWorkloadChartInstance>(session), "DomainDependencyServer", filter);
				foreach (var extendingEntity in extendingEntities)
				{
					yield return new KeyValuePair<Object, Type>(extendingEntity, typeof(ViewGroupItemReferencedProjectResourceWorkloadChartInstanceViewData));
				}
			}
		}
	}

	// <summary>
	/// Represents a service class.
	// </summary>
	public class ViewGroupItemReferencedOrganizationRoadMapChartInstanceViewDataService : EntityViewDataServiceBase<ViewGroupItemReferencedOrganizationRoadMapChartInstanceViewData, OrganizationRoadMapChartInstance>
	{
		/// <summary>
		/// Same mapping as the other referenced-chart services. Name and stereotype id and name
		/// come through Instance, and OwnerEntityId is set only when Package is non-null.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ViewGroupItemReferencedOrganizationRoadMapChartInstanceViewData resultViewData, object parentEntity, OrganizationRoadMapChartInstance sourceEntity, Type entityType, Int32 depth, IEnumerable<Filter> filter)
		{
			if (sourceEntity?.StereoType != null)
			{
				resultViewData.StereoTypeHierarchy = sourceEntity.StereoType.GetStereoTypeHierarchy(session);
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
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Package);
				}
			}
			else if (parentEntity != null)
			{
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
		}

		/// <summary>
		/// Yields OrganizationRoadMapChartInstance dependencies, each paired with its view-data
		/// type, under the same type-name and extension-point checks. Any mismatch leaves the
		/// sequence empty.
		/// </summary>
		public static IEnumerable<KeyValuePair<Object, Type>> LoadExtendingEntities(RiaSession session, Type parentViewDataType, String extensionPointName, Object parentEntity, IEnumerable<Filter> filter)
		{
			if (parentViewDataType.FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceViewDatas.ViewGroupReferenceItemViewData" &&
						extensionPointName == "ReferencedElements" &&
						parentEntity.GetType().FullName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")
			{
				// Relies on the ViewGroupReferenceItem type matched by name above being an
				// AbstractDomainEntityWrapper.
				var domainWrapperParent = (AbstractDomainEntityWrapper)parentEntity;
				var extendingEntities = GetItems(session, domainWrapperParent.GetDomainDependencyServer<OrganizationRoadMapChartInstance>(session), "DomainDependencyServer", filter);
				foreach (var extendingEntity in extendingEntities)
				{
					yield return new KeyValuePair<Object, Type>(extendingEntity, typeof(ViewGroupItemReferencedOrganizationRoadMapChartInstanceViewData));
				}
			}
		}
	}
}
