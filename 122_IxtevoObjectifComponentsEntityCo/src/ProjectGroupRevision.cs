/*
 * Exposes a read-only snapshot of a project group as it stood at one revision point, along with
 * navigation to its related revisions. Scalar values come straight from private fields. Every
 * relationship member instead calls RevisionQueryService on each access, passing _session, a set
 * of entity and role name strings, a key, and a revision point. Most relationships come in three
 * forms: a property that uses ContextRevisionPointId, a Get method that takes an explicit point,
 * and, for several, a Get overload that also hands an IEntityRevisionCache to the service. The
 * profile relationship members also drop Delete revisions and stamp the query point onto each
 * result, so later navigation from those children stays at the same point.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using ObjectivEntity = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Revision entity for <see cref="ObjectivEntity.ProjectGroup"/>
	/// </summary>
	[RevisionedEntityType(typeof(ObjectivEntity.ProjectGroup))]
	public partial class ProjectGroupRevision : IElementRevision
	{
		/// <summary>
		/// Returned as is by ProjectGroupRevisionPointId. None of the relationship queries below
		/// use it; they query at ContextRevisionPointId or at a point passed by the caller. The
		/// scalar properties of this class expose no setters.
		/// </summary>
		private Int64 _projectGroupRevisionPointId;
		/// <summary>
		/// Entity id of the project group. Every owner-side relationship query below passes it as
		/// the key, so child collections are resolved against this id, not against a revision point
		/// id.
		/// </summary>
		private Int64 _projectGroupId;
		private bool _isDisabled;
		private bool _isProjectAdministrator;
		/// <summary>
		/// Held as a raw 64-bit value and returned unchanged by Rights; nothing in this class
		/// decodes it.
		/// </summary>
		private Int64 _rights;
		protected Int64 _project;
		private System.Guid _groupId;
		private bool _notifyOnIncomingMails;
		/// <summary>
		/// EMail and LDAPPath return these strings exactly as stored, null included, with no
		/// trimming or validation here.
		/// </summary>
		private string _eMail;
		private string _lDAPPath;
		
		/// <summary>
		/// get the revision point id of the <see cref="ProjectGroup"/>
		/// </summary>
		public virtual Int64 ProjectGroupRevisionPointId
		{
			get { return _projectGroupRevisionPointId; }
		}
		
		/// <summary>
		/// get the ID of the <see cref="ProjectGroup"/>
		/// </summary>
		public virtual Int64 ProjectGroupId
		{
			get { return _projectGroupId; }
		}
		
		/// <summary>
		/// is project group disabled?
		/// </summary>
		public virtual bool IsDisabled
		{
			get { return _isDisabled; }
		}
		
		/// <summary>
		/// is project group a project administrator?
		/// </summary>
		public virtual bool IsProjectAdministrator
		{
			get { return _isProjectAdministrator; }
		}
		
		/// <summary>
		/// project group rights
		/// </summary>
		public virtual Int64 Rights
		{
			get { return _rights; }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ActivityResource"/>
		/// </summary>
		public virtual ReadOnlyCollection<ActivityResourceRevision> ActivityResources
		{
			// Runs a new query on every read, using whatever ContextRevisionPointId holds at that
			// moment. A caller that iterates more than once should keep the returned collection
			// rather than read the property again. The "ProjectGroup" string is the role through
			// which the activity resource refers to this group's id.
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityResourceRevision> (_session, "IElementRevision", "ActivityResourceRevision", "ActivityResourceId", "ProjectGroup", "ActivityResourceRevisionPointId", _projectGroupId, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ActivityResource"/>
		/// </summary>
		public virtual ReadOnlyCollection<ActivityResourceRevision> GetActivityResources(long contextRevisionPointId)
		{
			// Same query as ActivityResources but at the given point instead of
			// ContextRevisionPointId. The string arguments must stay identical to the property's,
			// or the two forms would return different relationships.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityResourceRevision> (_session, "IElementRevision", "ActivityResourceRevision", "ActivityResourceId", "ProjectGroup", "ActivityResourceRevisionPointId", _projectGroupId, contextRevisionPointId);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupMember"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupMemberRevision> MemberOfGroup
		{
			// Uses the role "MemberProjectGroup". ChildProjectGroupMembers queries the same
			// revision type with the same key through "ProjectGroup" instead, so swapping the two
			// strings would swap the two collections.
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupMemberRevision> (_session, "ProjectGroupMemberRevision", "ProjectGroupMemberRevision", "ProjectGroupMemberId", "MemberProjectGroup", "ProjectGroupMemberRevisionPointId", _projectGroupId, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupMember"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupMemberRevision> GetMemberOfGroup(long contextRevisionPointId)
		{
			// Explicit-point twin of MemberOfGroup. For example, passing a point earlier than
			// ContextRevisionPointId asks the service for the membership rows as of that point,
			// while this object's own field values stay unchanged.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupMemberRevision> (_session, "ProjectGroupMemberRevision", "ProjectGroupMemberRevision", "ProjectGroupMemberId", "MemberProjectGroup", "ProjectGroupMemberRevisionPointId", _projectGroupId, contextRevisionPointId);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupMember"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupMemberRevision> ChildProjectGroupMembers
		{
			// Differs from MemberOfGroup only in the role string "ProjectGroup"; the type, id
			// column, revision point column and key are the same.
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupMemberRevision> (_session, "ProjectGroupMemberRevision", "ProjectGroupMemberRevision", "ProjectGroupMemberId", "ProjectGroup", "ProjectGroupMemberRevisionPointId", _projectGroupId, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupMember"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupMemberRevision> GetChildProjectGroupMembers(long contextRevisionPointId)
		{
			// Explicit-point form of ChildProjectGroupMembers, with the same role and key.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupMemberRevision> (_session, "ProjectGroupMemberRevision", "ProjectGroupMemberRevision", "ProjectGroupMemberId", "ProjectGroup", "ProjectGroupMemberRevisionPointId", _projectGroupId, contextRevisionPointId);
		}
		
		/// <summary>
		/// get <see cref="EntityRevisions.Project"/> from mapping relationship
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ProjectRevision Project
		{
			// Keyed by _owner, not _projectGroupId: it asks for the ProjectRevision whose
			// ProjectId matches this group's owner at ContextRevisionPointId. ParentAsPattern runs
			// the same kind of lookup on PatternRevision with the same key, and both carry the
			// "Owner" subset mark.
			get { return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// get <see cref="EntityRevisions.Project"/> from mapping relationship
		/// </summary>
		public virtual ProjectRevision GetProject(long contextRevisionPointId)
		{
			// Same owner-keyed project lookup, at the caller's point.
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, contextRevisionPointId);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ViewGroupProjectGroup"/>
		/// </summary>
		public virtual ReadOnlyCollection<ViewGroupProjectGroupRevision> ViewGroupProjectGroups
		{
			// Owner-side query through the "ProjectGroup" role, repeated on each access like the
			// other collection properties.
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupProjectGroupRevision> (_session, "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupId", "ProjectGroup", "ViewGroupProjectGroupRevisionPointId", _projectGroupId, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupProfileRshp"/>
		/// </summary>
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ProjectGroupProfileRshpRevision> ChildProjectGroupProfileRshps
		{
			get {
				// Unlike the persistent-relationship members, this calls
				// GetOwnerMappingRelationshipRevisions with the role "Owner" and then
				// post-processes the result here before returning it.
				IList <ProjectGroupProfileRshpRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupProfileRshpRevision>(_session, "ProjectGroupProfileRshpRevision", "ProjectGroupProfileRshpId", "ProjectGroupProfileRshpRevisionPointId", "Owner", _projectGroupId, ContextRevisionPointId);
				// A fresh list is built so the filtered result does not share storage with the
				// list the service returned.
				IList <ProjectGroupProfileRshpRevision> list = new List<ProjectGroupProfileRshpRevision>();
				// Revisions whose RevisionKind is Delete are skipped. If the service returns three
				// revisions and one is a Delete, two are returned; an empty service result gives
				// an empty collection.
				foreach(ProjectGroupProfileRshpRevision revision in revisions.Where(q=>q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Writes this object's ContextRevisionPointId onto each kept revision, so any
					// navigation from that child queries at the same point as its parent. This
					// changes the object the service handed back, not a copy.
					revision.ContextRevisionPointId = ContextRevisionPointId;
					list.Add(revision);
				}
				// ReadOnlyCollection stops callers from adding or removing items, but the
				// revisions inside can still be modified.
				return new ReadOnlyCollection<ProjectGroupProfileRshpRevision>(list);
			}
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ViewGroupProjectGroup"/>
		/// </summary>
		public virtual ReadOnlyCollection<ViewGroupProjectGroupRevision> GetViewGroupProjectGroups(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupProjectGroupRevision> (_session, "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupId", "ProjectGroup", "ViewGroupProjectGroupRevisionPointId", _projectGroupId, contextRevisionPointId);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupProfileRshp"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupProfileRshpRevision> GetChildProjectGroupProfileRshps(long contextRevisionPointId)
		{
			// Explicit-point form of ChildProjectGroupProfileRshps. The passed point, not
			// ContextRevisionPointId, is used both for the query and for the value stamped onto
			// each kept revision.
			IList<ProjectGroupProfileRshpRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupProfileRshpRevision>(_session, "ProjectGroupProfileRshpRevision", "ProjectGroupProfileRshpId", "ProjectGroupProfileRshpRevisionPointId", "Owner", _projectGroupId, contextRevisionPointId);
			IList <ProjectGroupProfileRshpRevision> list = new List<ProjectGroupProfileRshpRevision>();
			foreach(ProjectGroupProfileRshpRevision revision in revisions.Where(q=>q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				// Stamps the caller's point, so children returned here carry
				// contextRevisionPointId even when it differs from this object's own
				// ContextRevisionPointId.
				revision.ContextRevisionPointId = contextRevisionPointId;
				list.Add(revision);
			}
			return new ReadOnlyCollection<ProjectGroupProfileRshpRevision>(list);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupProfileRshp"/>
		/// </summary>
		[Subsets(typeof(IElementRevision), "Servers")]
		public virtual ReadOnlyCollection<ProjectGroupProfileRshpRevision> ProjectGroupProfileRshps
		{
			get {
				// Same filtering and stamping as ChildProjectGroupProfileRshps. The only
				// difference is that rows are matched through the "ClientElement" role instead of
				// "Owner".
				IList <ProjectGroupProfileRshpRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupProfileRshpRevision>(_session, "ProjectGroupProfileRshpRevision", "ProjectGroupProfileRshpId", "ProjectGroupProfileRshpRevisionPointId", "ClientElement", _projectGroupId, ContextRevisionPointId);
				IList <ProjectGroupProfileRshpRevision> list = new List<ProjectGroupProfileRshpRevision>();
				// As above, Delete revisions are dropped before the results are returned.
				foreach(ProjectGroupProfileRshpRevision revision in revisions.Where(q=>q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Ties each kept child to this object's current context point.
					revision.ContextRevisionPointId = ContextRevisionPointId;
					list.Add(revision);
				}
				return new ReadOnlyCollection<ProjectGroupProfileRshpRevision>(list);
			}
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupProfileRshp"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupProfileRshpRevision> GetProjectGroupProfileRshps(long contextRevisionPointId)
		{
			// Explicit-point form of ProjectGroupProfileRshps. Neither profile relationship has an
			// IEntityRevisionCache overload.
			IList<ProjectGroupProfileRshpRevision> revisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ProjectGroupProfileRshpRevision>(_session, "ProjectGroupProfileRshpRevision", "ProjectGroupProfileRshpId", "ProjectGroupProfileRshpRevisionPointId", "ClientElement", _projectGroupId, contextRevisionPointId);
			IList <ProjectGroupProfileRshpRevision> list = new List<ProjectGroupProfileRshpRevision>();
			foreach(ProjectGroupProfileRshpRevision revision in revisions.Where(q=>q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				// Stamps the caller's point, not ContextRevisionPointId.
				revision.ContextRevisionPointId = contextRevisionPointId;
				list.Add(revision);
			}
			return new ReadOnlyCollection<ProjectGroupProfileRshpRevision>(list);
		}
		
		/// <summary>
		/// get Metadata Attribute GroupId
		/// </summary>
		public virtual Guid GroupId
		{
			get { return _groupId;  }
		}
		
		/// <summary>
		/// get <see cref="EntityRevisions.Pattern"/> from mapping relationship
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
		{
			// Looks up a PatternRevision keyed by _owner at ContextRevisionPointId, in parallel
			// with Project.
			get { return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// get <see cref="EntityRevisions.Pattern"/> from mapping relationship
		/// </summary>
		public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
		{
			// Same pattern lookup, at the caller's point.
			return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
		}
		
		/// <summary>
		/// get Metadata Attribute NotifyOnIncomingMails
		/// </summary>
		public virtual bool NotifyOnIncomingMails
		{
			get { return _notifyOnIncomingMails;  }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.HourlyRate"/>
		/// </summary>
		public virtual ReadOnlyCollection<HourlyRateRevision> HourlyRates
		{
			// Owner-side query through the "ProjectGroup" role, keyed by _projectGroupId.
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision> (_session, "HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "ProjectGroup", "HourlyRateRevisionPointId", _projectGroupId, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.HourlyRate"/>
		/// </summary>
		public virtual ReadOnlyCollection<HourlyRateRevision> GetHourlyRates(long contextRevisionPointId)
		{
			// Explicit-point form of HourlyRates; its arguments must match the property's.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision> (_session, "HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "ProjectGroup", "HourlyRateRevisionPointId", _projectGroupId, contextRevisionPointId);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupFunctionalScopeAssignment"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupFunctionalScopeAssignmentRevision> FunctionalScopeAssignments
		{
			// This relationship refers to the group through the role "ParentProjectGroup" rather
			// than "ProjectGroup", so the string must not be aligned with the others.
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupFunctionalScopeAssignmentRevision> (_session, "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentId", "ParentProjectGroup", "ProjectGroupFunctionalScopeAssignmentRevisionPointId", _projectGroupId, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupFunctionalScopeAssignment"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupFunctionalScopeAssignmentRevision> GetFunctionalScopeAssignments(long contextRevisionPointId)
		{
			// Explicit-point form of FunctionalScopeAssignments, with the same
			// "ParentProjectGroup" role.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupFunctionalScopeAssignmentRevision> (_session, "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentId", "ParentProjectGroup", "ProjectGroupFunctionalScopeAssignmentRevisionPointId", _projectGroupId, contextRevisionPointId);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupTransitionTypeAvailibility"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupTransitionTypeAvailibilityRevision> TransitionTypeAvailabilities
		{
			// Owner-side query through "ProjectGroup"; re-run on every read.
			get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupTransitionTypeAvailibilityRevision> (_session, "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityId", "ProjectGroup", "ProjectGroupTransitionTypeAvailibilityRevisionPointId", _projectGroupId, ContextRevisionPointId); }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupTransitionTypeAvailibility"/>
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupTransitionTypeAvailibilityRevision> GetTransitionTypeAvailabilities(long contextRevisionPointId)
		{
			// Explicit-point form of TransitionTypeAvailabilities.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupTransitionTypeAvailibilityRevision> (_session, "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityId", "ProjectGroup", "ProjectGroupTransitionTypeAvailibilityRevisionPointId", _projectGroupId, contextRevisionPointId);
		}
		
		/// <summary>
		/// get Metadata Attribute EMail
		/// </summary>
		public virtual String EMail
		{
			get { return _eMail;  }
		}
		
		/// <summary>
		/// get Metadata Attribute LDAPPath
		/// </summary>
		public virtual String LDAPPath
		{
			get { return _lDAPPath;  }
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ActivityResource"/> using an entity cache
		/// </summary>
		public virtual ReadOnlyCollection<ActivityResourceRevision> GetActivityResources(IEntityRevisionCache entityRevisionCache)
		{
			// Cache overload: it always queries at ContextRevisionPointId, with no way to pass
			// another point, and hands entityRevisionCache to the service as an extra last
			// argument. All other arguments match ActivityResources.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ActivityResourceRevision> (_session, "IElementRevision", "ActivityResourceRevision", "ActivityResourceId", "ProjectGroup", "ActivityResourceRevisionPointId", _projectGroupId, ContextRevisionPointId, entityRevisionCache);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ViewGroupProjectGroup"/> using an entity cache
		/// </summary>
		public virtual ReadOnlyCollection<ViewGroupProjectGroupRevision> GetViewGroupProjectGroups(IEntityRevisionCache entityRevisionCache)
		{
			// Same arguments as ViewGroupProjectGroups plus the cache; the point comes from
			// ContextRevisionPointId.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupProjectGroupRevision> (_session, "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupId", "ProjectGroup", "ViewGroupProjectGroupRevisionPointId", _projectGroupId, ContextRevisionPointId, entityRevisionCache);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupMember"/> using an entity cache
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupMemberRevision> GetMemberOfGroup(IEntityRevisionCache entityRevisionCache)
		{
			// Cache form of MemberOfGroup, still through the "MemberProjectGroup" role.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupMemberRevision> (_session, "ProjectGroupMemberRevision", "ProjectGroupMemberRevision", "ProjectGroupMemberId", "MemberProjectGroup", "ProjectGroupMemberRevisionPointId", _projectGroupId, ContextRevisionPointId, entityRevisionCache);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupTransitionTypeAvailibility"/> using an entity cache
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupTransitionTypeAvailibilityRevision> GetTransitionTypeAvailabilities(IEntityRevisionCache entityRevisionCache)
		{
			// Cache form of TransitionTypeAvailabilities at ContextRevisionPointId.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupTransitionTypeAvailibilityRevision> (_session, "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityRevision", "ProjectGroupTransitionTypeAvailibilityId", "ProjectGroup", "ProjectGroupTransitionTypeAvailibilityRevisionPointId", _projectGroupId, ContextRevisionPointId, entityRevisionCache);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupMember"/> using an entity cache
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupMemberRevision> GetChildProjectGroupMembers(IEntityRevisionCache entityRevisionCache)
		{
			// Cache form of ChildProjectGroupMembers, through the "ProjectGroup" role, which
			// separates it from GetMemberOfGroup.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupMemberRevision> (_session, "ProjectGroupMemberRevision", "ProjectGroupMemberRevision", "ProjectGroupMemberId", "ProjectGroup", "ProjectGroupMemberRevisionPointId", _projectGroupId, ContextRevisionPointId, entityRevisionCache);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.HourlyRate"/> using an entity cache
		/// </summary>
		public virtual ReadOnlyCollection<HourlyRateRevision> GetHourlyRates(IEntityRevisionCache entityRevisionCache)
		{
			// Cache form of HourlyRates at ContextRevisionPointId.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<HourlyRateRevision> (_session, "HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "ProjectGroup", "HourlyRateRevisionPointId", _projectGroupId, ContextRevisionPointId, entityRevisionCache);
		}
		
		/// <summary>
		/// get collection of <see cref="EntityRevisions.ProjectGroupFunctionalScopeAssignment"/> using an entity cache
		/// </summary>
		public virtual ReadOnlyCollection<ProjectGroupFunctionalScopeAssignmentRevision> GetFunctionalScopeAssignments(IEntityRevisionCache entityRevisionCache)
		{
			// Cache form of FunctionalScopeAssignments, keeping the "ParentProjectGroup" role.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ProjectGroupFunctionalScopeAssignmentRevision> (_session, "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentRevision", "ProjectGroupFunctionalScopeAssignmentId", "ParentProjectGroup", "ProjectGroupFunctionalScopeAssignmentRevisionPointId", _projectGroupId, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
