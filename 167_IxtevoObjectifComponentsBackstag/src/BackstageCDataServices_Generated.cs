/* WARNING: generated file - any changes will be lost! */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices {
	using System.Collections;
	using System.Collections.Generic;
	using System.Linq;
	using Ixtevo.RiaFramework.RiaFilter;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDatas;
	using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;

	/// <summary>
	/// Maps between ProjectGroup entities and ProjectGroupDialogData. CopyFromEntity fills the
	/// dialog from a stored group. CopyToEntity validates member availabilities and writes the
	/// group's fields and owned lists back. AfterCopyToEntity then saves hourly rates. CreateEntity
	/// builds a new group attached to whatever parent it is given.
	/// </summary>
	public class ProjectGroupDialogDataService : EntityViewDataServiceBase<ProjectGroupDialogData, ProjectGroup> {
		/// <summary>
		/// The hourly-rate list starts empty and is only loaded when a stored group exists.
		/// Administrative mode is set in both cases, so a dialog for a new group also gets it.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ProjectGroupDialogData resultViewData, object parentEntity, ProjectGroup sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter) {
			// Begin Beforecopy5
			IEnumerable<KeyValuePair<object, System.Type>> hourlyRatesEntities = new List<KeyValuePair<object, System.Type>>();
			if(sourceEntity != null) {
				// Hourly rates are fetched as extending entities under the name "HourlyRates".
				// They arrive as entity/type pairs rather than as a typed collection, which is why
				// they are later queried as plain ViewData.
				hourlyRatesEntities = ViewDataServiceFactory.LoadExtendingEntities<ProjectGroupDialogData>(session, "HourlyRates", sourceEntity, filter);
			}
			var parentProject = parentEntity as Project;
			// For an existing group the permission is checked against the group's own project. For
			// a new group it uses the parent, and parentProject is null when the parent is not a
			// Project.
			resultViewData.IsAdministrativeMode = session.GetDatabaseUser().CanEditProjectUsers(sourceEntity != null ? sourceEntity.Project : parentProject);
			// End Beforecopy5

			// Begin Part_02
			if (sourceEntity != null) {
			// End Part_02

				// Begin Part_03
				GrandChildCounts grandChildCounts = null;
				// End Part_03

				// Begin virtualize
				if (depth == 1) {
					// Grand-child counts are fetched only for the top level (depth 1). At deeper
					// levels grandChildCounts stays null when handed to QueryViewDataCollection.
					var sourceEntityId = EntityService.GetEntityId(session, sourceEntity);
					grandChildCounts = GetGrandChildCounts(session, sourceEntityId);
				}
				// End virtualize

				// Begin M2OpParent
				resultViewData.Name = sourceEntity.Name;
				// End M2OpParent

				// Begin M2OpParent
				resultViewData.EMail = sourceEntity.EMail;
				// End M2OpParent

				// Begin M2OpParent
				resultViewData.LDAPPath = sourceEntity.LDAPPath;
				// End M2OpParent

				// Begin ExpandM2ORelationship
				if(sourceEntity.Project != null) {
					// Begin M2OpParent
					resultViewData.ProjectCurrencyUnit = sourceEntity.Project.CurrencyUnit;
					// End M2OpParent

					// Begin M2OpParent
					resultViewData.ProjectId = EntityService.GetEntityId(session, sourceEntity.Project);
					// End M2OpParent

				}
				// End ExpandM2ORelationship

				// Begin Part_04
				var queryResult8F6462E7 = GetItems<ProjectGroupMember>(session, sourceEntity.ChildProjectGroupMembers, "ChildProjectGroupMembers", filter); 
				// Each child collection is queried through GetItems with its property name and the
				// same filter. The three results feed the three QueryViewDataCollection calls
				// below.
				var queryResultC3CBF0DA = GetItems<ProjectGroupFunctionalScopeAssignment>(session, sourceEntity.FunctionalScopeAssignments, "FunctionalScopeAssignments", filter); 
				var queryResultA5FD7464 = GetItems<ProjectGroupProfileRshp>(session, sourceEntity.ChildProjectGroupProfileRshps, "ChildProjectGroupProfileRshps", filter); 
				// End Part_04

				// Begin M2OqAssociation
				resultViewData.ProjectGroupMembers = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupDialogProjectGroupMemberViewData>(session, queryResult8F6462E7, depth, filter, grandChildCounts);
				// End M2OqAssociation

				// Begin M2OqAssociation
				resultViewData.FunctionalScopeAssignments = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupDialogFunctionalScopeViewData>(session, queryResultC3CBF0DA, depth, filter, grandChildCounts);
				// End M2OqAssociation

				// Begin M2OqAssociation
				resultViewData.ProfileRshps = ViewDataServiceFactory.QueryViewDataCollection<ProjectGroupDialogProfileViewData>(session, queryResultA5FD7464, depth, filter, grandChildCounts);
				// End M2OqAssociation

				// Begin M2OqAssociation
				resultViewData.HourlyRates = ViewDataServiceFactory.QueryViewDataCollection<ViewData>(session, hourlyRatesEntities, depth, filter, grandChildCounts);
				// End M2OqAssociation

				// Begin M2OReference
				if (sourceEntity.Owner != null) {
					// When the group has no Owner, OwnerEntityId keeps its default value.
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.Owner);
				}
				// End M2OReference

			// Begin Part_06
			} else if (parentEntity != null) {
				// With no source entity (a new group), only the owner id is filled, taken from the
				// parent. Name, EMail, LDAPPath and the child collections stay at their defaults.
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// End Part_06
		}
	
		/// <summary>
		/// Steps run in this order: assign the stereotype if the group is new, validate members,
		/// Touch, copy the scalar fields, SaveOrUpdate the group, then save the owned member, scope
		/// and profile lists. A failed validation throws before Name, EMail and LDAPPath are
		/// written.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ProjectGroup targetEntity, ProjectGroupDialogData sourceViewData) {
			// Begin StereoType
			if(!targetEntity.IsEntityPersistent) {
				// Only entities that are not yet persistent get the global ProjectGroup stereotype
				// here. Already stored groups keep the stereotype they have.
				targetEntity.StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectGroup));
			}
			// End StereoType

			// Begin ValidateProjectGroupMembers
			ValidateProjectGroupMembers(session, targetEntity, sourceViewData);
			// End ValidateProjectGroupMembers

			// Begin Touch
			targetEntity.Touch();
			// End Touch

			targetEntity.Name = sourceViewData.Name;

			targetEntity.EMail = sourceViewData.EMail;

			targetEntity.LDAPPath = sourceViewData.LDAPPath;

			// The group itself goes through SaveOrUpdate before its three owned lists are saved
			// against it.
			session.SaveOrUpdate(targetEntity);

			// Begin SaveM1QualifiedViewDataList
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildProjectGroupMembers, sourceViewData.ProjectGroupMembers);
			// End SaveM1QualifiedViewDataList
			// Begin SaveM1QualifiedViewDataList
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.FunctionalScopeAssignments, sourceViewData.FunctionalScopeAssignments);
			// End SaveM1QualifiedViewDataList
			// Begin SaveM1QualifiedViewDataList
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.ChildProjectGroupProfileRshps, sourceViewData.ProfileRshps);
			// End SaveM1QualifiedViewDataList
		}

		/// <summary>
		/// Hourly rates are saved after the main copy. Because HourlyRates was loaded as generic
		/// ViewData, only the items that are HourlyRateViewData are kept. Other items are dropped
		/// before the list goes to SaveOrUpdate via SaveOwnedEntityList.
		/// </summary>
		protected override void AfterCopyToEntity(RiaSession session, ProjectGroup targetEntity, ProjectGroupDialogData sourceViewData) {
			// Begin Aftercopy8
			ViewDataCollection<HourlyRateViewData> hourlyRateViewDataCollection;
			hourlyRateViewDataCollection = new ViewDataCollection<HourlyRateViewData>(sourceViewData.HourlyRates.Items.OfType<HourlyRateViewData>().ToList());
			ViewDataServiceFactory.SaveOwnedEntityList(session, targetEntity, targetEntity.HourlyRates, hourlyRateViewDataCollection);
			// End Aftercopy8


		}
		/// <summary>
		/// Builds the group through the parent-based overload, then gives it the global stereotype
		/// and a freshly generated GroupId.
		/// </summary>
		protected override ProjectGroup CreateEntity(RiaSession session, object parentEntity, ProjectGroupDialogData sourceViewData) {
			var entity = CreateEntity(session, parentEntity);

			// Begin AssignStereoType
			entity.StereoType = session.GetGlobalStereoTypeByType(typeof(ProjectGroup));
			// End AssignStereoType
			// Begin AssignModelGUIDNew
							entity.GroupId = System.Guid.NewGuid();
			// End AssignModelGUIDNew
			return entity;
		}
		
		/// <summary>
		/// Parent checks run in order: Project, Pattern, any other IElement, then an entity
		/// wrapper; the first match wins. A Project or Pattern parent is set as the group's
		/// reference. An IElement adds the group to its owned elements. When nothing matches, null
		/// is returned.
		/// </summary>
		protected override ProjectGroup CreateEntity(RiaSession session, object parentEntity) {
			ProjectGroup newProjectGroup = null;
			// Begin CreateM1Assoc
			if (parentEntity is Project) {
				var project = (Project) parentEntity;

				newProjectGroup = new ProjectGroup();
				
				newProjectGroup.Project = project;
			}
			// End CreateM1Assoc
			// Begin CreateM1Assoc
			else if (parentEntity is Pattern) {
				var parentAsPattern = (Pattern) parentEntity;

				newProjectGroup = new ProjectGroup();
				
				newProjectGroup.ParentAsPattern = parentAsPattern;
			}
			// End CreateM1Assoc
			// Begin AssocPart03
			else if (parentEntity is IElement) {
				var parentAsElement = (IElement) parentEntity;
				newProjectGroup = new ProjectGroup();
				parentAsElement.AddItemToOwnedElements(newProjectGroup);
			} 
			// End AssocPart03
			// Begin UnwrapParent
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// The wrapper is unwrapped through GetInstance, and the same checks are retried on
				// the inner object by recursion.
				newProjectGroup = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			// End UnwrapParent
			return newProjectGroup;
		}
		// Begin CustomOperationExtensions
		private void ValidateProjectGroupMembers(RiaSession session, ProjectGroup targetEntity, ProjectGroupDialogData sourceViewData) {
			// Rows with MemberProjectGroup set and rows with MemberProjectUser set are checked
			// separately, so a row with both set is checked twice. For each member, the
			// availability it already has in other groups plus the value entered here may not
			// exceed 1.
			IEnumerable<ProjectGroupDialogProjectGroupMemberViewData> projectGroupMemberRows = sourceViewData.ProjectGroupMembers.Items.Where(m => m.MemberProjectGroup != null);
			IEnumerable<ProjectGroupDialogProjectGroupMemberViewData> projectUserMemberRows = sourceViewData.ProjectGroupMembers.Items.Where(m => m.MemberProjectUser != null);

			foreach (var projectGroupMember in projectGroupMemberRows) {
				// The member group is loaded from the session by its EntityId, so its
				// MemberOfGroup reflects the stored memberships.
				var memberProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, projectGroupMember.MemberProjectGroup.EntityId);

				// Memberships in targetEntity are left out, because the entered value replaces
				// them rather than adding to them. Example: stored shares of 0.3 and 0.5 in other
				// groups give a sum of 0.8.
				var memberProjectGroupAvailabilitySum = memberProjectGroup.MemberOfGroup.Where(m => m.ProjectGroup != targetEntity).Sum(m => m.RelativeAvailability);

				// A total of exactly 1 passes; only values above 1 fail. Continuing the example,
				// entering 0.3 gives 1.1 and throws. The message then reports (1 - 0.8) * 100,
				// about 20, as the share still free.
				if (memberProjectGroupAvailabilitySum + projectGroupMember.RelativeAvailability > 1) {
					// The message is pipe-separated: a marker, a message key, the member group's
					// name, and the remaining percentage.
					throw new System.Exception(string.Format("_MESSAGE_|ProjectGroupMember_Exceptions_RelativeAvailabilitySumOutOfBounds_ProjectGroup|{0}|{1}", memberProjectGroup.Name, (1 - memberProjectGroupAvailabilitySum) * 100));
				}
			}

			foreach (var projectUserMember in projectUserMemberRows) {
				// Project users are loaded the same way as groups and summed with the same rule.
				var memberProjectUser = EntityService.QueryEntity<ProjectUser>(session, projectUserMember.MemberProjectUser.EntityId);

				var projectUserAvailabilitySum = memberProjectUser.MemberOfGroup.Where(m => m.ProjectGroup != targetEntity).Sum(m => m.RelativeAvailability);

				if (projectUserAvailabilitySum + projectUserMember.RelativeAvailability > 1) {
					// Unlike groups, a user member is named in the message by its database user's
					// login.
					throw new System.Exception(string.Format("_MESSAGE_|ProjectGroupMember_Exceptions_RelativeAvailabilitySumOutOfBounds_ProjectUser|{0}|{1}", memberProjectUser.User.DatabaseUser.Login, (1 - projectUserAvailabilitySum) * 100));
				}

			}
		}
		// End CustomOperationExtensions
	}

	/// <summary>
	/// Maps ProjectGroupMember rows to ProjectUserDialogProjectGroupMemberViewData, which shows one
	/// group membership with its availability share.
	/// </summary>
	public class ProjectUserDialogProjectGroupMemberViewDataService : EntityViewDataServiceBase<ProjectUserDialogProjectGroupMemberViewData, ProjectGroupMember> {
		/// <summary>
		/// The owner id and ProjectGroupId both come from the same ProjectGroup. With no source
		/// entity, only the owner id is filled, from the parent.
		/// </summary>
		protected override void CopyFromEntity(RiaSession session, ProjectUserDialogProjectGroupMemberViewData resultViewData, object parentEntity, ProjectGroupMember sourceEntity, System.Type entityType, int depth, IEnumerable<Filter> filter) {
			// Begin Part_02
			if (sourceEntity != null) {
			// End Part_02

				// Begin M2OpParent
				resultViewData.RelativeAvailability = sourceEntity.RelativeAvailability;
				// End M2OpParent

				// Begin ExpandM2ORelationship
				if(sourceEntity.ProjectGroup != null) {
					// Begin M2OpParent
					resultViewData.ProjectGroupId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
					// End M2OpParent

					// Begin M2OpParent
					resultViewData.ProjectGroupName = sourceEntity.ProjectGroup.Name;
					// End M2OpParent

				}
				// End ExpandM2ORelationship

				// Begin M2OReference
				if (sourceEntity.ProjectGroup != null) {
					resultViewData.OwnerEntityId = EntityService.GetEntityId(session, sourceEntity.ProjectGroup);
				}
				// End M2OReference

			// Begin Part_06
			} else if (parentEntity != null) {
				resultViewData.OwnerEntityId = EntityService.GetEntityId(session, parentEntity);
			}
			// End Part_06
		}
	
		/// <summary>
		/// The ProjectGroup is looked up again from ProjectGroupId on every save. Changing that id
		/// in the view data therefore moves the membership to another group.
		/// </summary>
		protected override void CopyToEntity(RiaSession session, ProjectGroupMember targetEntity, ProjectUserDialogProjectGroupMemberViewData sourceViewData) {
			targetEntity.RelativeAvailability = sourceViewData.RelativeAvailability;

			targetEntity.ProjectGroup = EntityService.QueryEntity<ProjectGroup>(session, sourceViewData.ProjectGroupId);

			session.SaveOrUpdate(targetEntity);

		}

		/// <summary>
		/// The member user comes from the parent view-data context, not from parentEntity. If that
		/// context is not a ProjectUser, the `as` cast yields null and MemberProjectUser is set to
		/// null.
		/// </summary>
		protected override ProjectGroupMember CreateEntity(RiaSession session, object parentEntity, ProjectUserDialogProjectGroupMemberViewData sourceViewData, object parentViewDataContextEntity) {
			// Begin CastParentViewData
			var parentProjectUser = parentViewDataContextEntity as ProjectUser;
			// End CastParentViewData

			var entity = CreateEntity(session, parentEntity);

			// Begin AssignParentViewData
			entity.MemberProjectUser = parentProjectUser;
			// End AssignParentViewData

			return entity;
		}
		
		/// <summary>
		/// Only a ProjectGroup parent, or a wrapper around one, creates a membership. The new row
		/// is added to the group's ChildProjectGroupMembers. Any other parent gives null.
		/// </summary>
		protected override ProjectGroupMember CreateEntity(RiaSession session, object parentEntity) {
			ProjectGroupMember newProjectGroupMember = null;
			// Begin AssignM2OCollection
			if (parentEntity is ProjectGroup) {
				var parentProjectGroup = (ProjectGroup) parentEntity;

				newProjectGroupMember = new ProjectGroupMember();

				parentProjectGroup.AddItemToChildProjectGroupMembers(newProjectGroupMember);
			} 
			// End AssignM2OCollection
			// Begin UnwrapParent
			else if (typeof(IDomainEntityWrapper).IsAssignableFrom(parentEntity.GetType())) {
				// The wrapper is unwrapped through GetInstance, and the check is repeated on the
				// inner object by recursion.
				newProjectGroupMember = CreateEntity(session, ((IDomainEntityWrapper) parentEntity).GetInstance());
			}
			// End UnwrapParent
			return newProjectGroupMember;
		}
	}
	// Begin CustomCode
	// End CustomCode
} // Ixtevo.Objectif.Components.BackstageComponent.BackstageViewDataServices
