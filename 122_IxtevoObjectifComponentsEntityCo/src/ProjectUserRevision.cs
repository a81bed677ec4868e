using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Represents the revision snapshot of ProjectUser.
	/// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser))]
	public partial class ProjectUserRevision : IElementRevision
	{
	
	
		/// <summary>
		/// Gets  the value of the property ProjectUserRevisionPointId.
		/// Description:
		/// Forward key pointing to the  revision instance of class ProjectUserRevisionPoint
		/// </summary>
		public virtual long ProjectUserRevisionPointId
		{
			get
			{
				return _projectUserRevisionPointId;
			}
		}

		/// <summary>
		/// Identifies this snapshot's revision point. It is not used as the owner key in any
		/// relationship query below; those all use _projectUserId.
		/// </summary>
		private long _projectUserRevisionPointId;
#pragma warning disable 0169
		/// <summary>
		/// Disables the warning for fields that are declared but never read or written in this
		/// file. The snapshot fields below have no setters here, so they are only filled from
		/// outside this file.
		/// </summary>
		private long _projectUserId;
		/// <summary>
		/// Gets  the value of the property ProjectUserId.
		/// Description:
		/// 
		/// </summary>
		public virtual long ProjectUserId
		{
			get
			{
				return _projectUserId;
			}
		}

		private bool _isDisabled;
		/// <summary>
		/// Gets  the value of the property IsDisabled.
		/// Description:
		/// 
		/// </summary>
		public virtual bool IsDisabled
		{
			get
			{
				return _isDisabled;
			}
		}

		private long _rights;
		/// <summary>
		/// Gets  the value of the property Rights.
		/// Description:
		/// 
		/// </summary>
		public virtual long Rights
		{
			get
			{
				return _rights;
			}
		}

		private string _lastLogin;
		/// <summary>
		/// Gets  the value of the property LastLogin.
		/// Description:
		/// 
		/// </summary>
		public virtual string LastLogin
		{
			get
			{
				return _lastLogin;
			}
		}

		/// <summary>
		/// Gets the value of the property ActivityResources.
		/// Description:
		/// Owned collection of element  ActivityResource for  role name: ActivityResource of  inverse relationship ProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision> ActivityResources
		{
			get
			{
				// The owner key is the ProjectUser entity id, not the revision point id, so every
				// revision of this member matches the same related rows. The revision point only
				// picks which version of each row is returned. This property always uses this
				// snapshot's own ContextRevisionPointId.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision>(_session, "IElementRevision", "ActivityResourceRevision", "ActivityResourceId", "ProjectUser", "ActivityResourceRevisionPointId", _projectUserId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property ActivityResources of the specified target revision point.
		/// Description:
		/// Owned collection of element  ActivityResource for  role name: ActivityResource of  inverse relationship ProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision> GetActivityResources(long contextRevisionPointId)
		{
			// This is the same query as the ActivityResources property, but the revision point
			// comes from the caller. Passing a different point than ContextRevisionPointId reads
			// the related rows as they stood at that point, while this object's scalar fields stay
			// at its own revision.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision>(_session, "IElementRevision", "ActivityResourceRevision", "ActivityResourceId", "ProjectUser", "ActivityResourceRevisionPointId", _projectUserId, contextRevisionPointId);
		}

		/// <summary>
		/// Gets the value of the property ActivityCosts.
		/// Description:
		/// Owned collection of element  ActivityCost for  role name: ActivityCosts of  inverse relationship ProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityCostRevision> ActivityCosts
		{
			get
			{
				// Unlike the mapping-based accessors further down, this result is not filtered by
				// RevisionKind or re-stamped here. Any handling of removed rows is left to
				// RevisionQueryService.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityCostRevision>(_session, "ActivityCostRevision", "ActivityCostRevision", "ActivityCostId", "ProjectUser", "ActivityCostRevisionPointId", _projectUserId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property ActivityCosts of the specified target revision point.
		/// Description:
		/// Owned collection of element  ActivityCost for  role name: ActivityCosts of  inverse relationship ProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityCostRevision> GetActivityCosts(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityCostRevision>(_session, "ActivityCostRevision", "ActivityCostRevision", "ActivityCostId", "ProjectUser", "ActivityCostRevisionPointId", _projectUserId, contextRevisionPointId);
		}

		/// <summary>
		/// Gets the value of the property User.
		/// Description:
		/// 
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision User
		{
			get
			{
				// Resolves the user by the stored foreign key _user at this snapshot's revision
				// point. Because _user is a plain long, there is no null key to skip the lookup.
				// What comes back for a key with no revision at that point is decided by the query
				// service.
				return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property User of the specified target revision point.
		/// Description:
		/// 
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision GetUser(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, contextRevisionPointId);
		}

        /// <summary>
        /// Raw user key, read directly by GetUserId. It is protected, so derived parts of this
        /// class can reach it.
        /// </summary>
        protected long _user;
		private bool _isActive;
		/// <summary>
		/// Gets  the value of the property IsActive.
		/// Description:
		/// 
		/// </summary>
		public virtual bool IsActive
		{
			get
			{
				return _isActive;
			}
		}

		private bool _isProjectAdministrator;
		/// <summary>
		/// Gets  the value of the property IsProjectAdministrator.
		/// Description:
		/// 
		/// </summary>
		public virtual bool IsProjectAdministrator
		{
			get
			{
				return _isProjectAdministrator;
			}
		}

		private string _rootPath;
		/// <summary>
		/// Gets  the value of the property RootPath.
		/// Description:
		/// 
		/// </summary>
		public virtual string RootPath
		{
			get
			{
				return _rootPath;
			}
		}

        /// <summary>
        /// Project key field. The Project accessors below read _owner, not this field.
        /// </summary>
        protected long _project;

		/// <summary>
		/// Gets the value of the property InternalActivityWorkingTimes.
		/// Description:
		/// Owned collection of element  ActivityWorkingTime for  role name: InternalActivityWorkingTimes of  inverse relationship ProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityWorkingTimeRevision> InternalActivityWorkingTimes
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityWorkingTimeRevision>(_session, "ActivityWorkingTimeRevision", "ActivityWorkingTimeRevision", "ActivityWorkingTimeId", "ProjectUser", "ActivityWorkingTimeRevisionPointId", _projectUserId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property MemberOfGroup.
		/// Description:
		/// Inverse collection of element  ProjectGroupMember for  role name: ProjectGroupMembers of  inverse relationship MemberProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupMemberRevision> MemberOfGroup
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupMemberRevision>(_session, "ProjectGroupMemberRevision", "ProjectGroupMemberRevision", "ProjectGroupMemberId", "MemberProjectUser", "ProjectGroupMemberRevisionPointId", _projectUserId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property MemberOfGroup of the specified target revision point.
		/// Description:
		/// Inverse collection of element  ProjectGroupMember for  role name: ProjectGroupMembers of  inverse relationship MemberProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupMemberRevision> GetMemberOfGroup(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupMemberRevision>(_session, "ProjectGroupMemberRevision", "ProjectGroupMemberRevision", "ProjectGroupMemberId", "MemberProjectUser", "ProjectGroupMemberRevisionPointId", _projectUserId, contextRevisionPointId);
		}

		/// <summary>
		/// Gets the value of the property Project.
		/// Description:
		/// Non owning name: Project of  non owning composite: ProjectUsers 
		/// </summary>
        [Subsets(typeof(IElementRevision),"Owner")]		
        public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision Project
		{
			get
			{
				// The project is found through the _owner key, which is declared outside this
				// file. The Subsets attribute exposes this property as the Owner role of
				// IElementRevision, so a change here also changes what generic owner navigation
				// returns.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property Project of the specified target revision point.
		/// Description:
		/// Non owning name: Project of  non owning composite: ProjectUsers 
		/// </summary>

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision GetProject(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, contextRevisionPointId);
		}

		/// <summary>
		/// Gets the value of the property ChildProjectUserProfileRshps.
		/// Description:
		/// Owned collection of element  ProjectUserProfileRshp for  role name: ChildProjectUserProfileRshps of  inverse relationship Owner
		/// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserProfileRshpRevision> ChildProjectUserProfileRshps
		{
			// This is the pattern shared by all mapping-based collections. It takes the raw
			// revisions for this owner, drops those marked global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete, and stamps each
			// kept item with the revision point used for the query.
			get
			{
				// The owner key is again the entity id _projectUserId, and "Owner" names the role
				// column being matched.
				var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserProfileRshpRevision>(_session, "ProjectUserProfileRshpRevision", "ProjectUserProfileRshpId", "ProjectUserProfileRshpRevisionPointId", "Owner", _projectUserId, ContextRevisionPointId);
				
				IList<ProjectUserProfileRshpRevision> cachedList = new List<ProjectUserProfileRshpRevision>();
				// Removed revisions are dropped, so an element deleted at or before the revision
				// point does not appear. If every row is removed, or none exist, the result is an
				// empty collection and never null.
				foreach(var item in dbList.Where( p =>(p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
				{
					// Stamping the context point on each item makes later navigation from that
					// item resolve at the same revision as this snapshot. Without it, the item
					// would use whatever point it already held. The assignment changes the objects
					// returned by the query service in place.
					item.ContextRevisionPointId = ContextRevisionPointId;
					cachedList.Add(item);
				}
				// The list is built fresh on every access and then wrapped read-only. Nothing is
				// memoised, so each property read runs the query again.
				return new ReadOnlyCollection<ProjectUserProfileRshpRevision>(cachedList);
				
			}
		}

		/// <summary>
		/// Gets the value of the property ChildProjectUserProfileRshps of the specified target revision point.
		/// Description:
		/// Owned collection of element  ProjectUserProfileRshp for  role name: ChildProjectUserProfileRshps of  inverse relationship Owner
		/// </summary>
		 
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserProfileRshpRevision> GetChildProjectUserProfileRshps(long contextRevisionPointId)
		{
			// The caller's revision point is used both for the query and for stamping the kept
			// items. Items reached from the result therefore follow the caller's point, not this
			// snapshot's.
			var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserProfileRshpRevision>(_session, "ProjectUserProfileRshpRevision", "ProjectUserProfileRshpId", "ProjectUserProfileRshpRevisionPointId", "Owner", _projectUserId, contextRevisionPointId);
			IList<ProjectUserProfileRshpRevision> cachedList = new List<ProjectUserProfileRshpRevision>();
			foreach(var item in dbList.Where( p => (p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
			{
				// Each item is stamped with the parameter, not this snapshot's
				// ContextRevisionPointId. This is the only difference from the property form
				// above.
				item.ContextRevisionPointId = contextRevisionPointId;
				cachedList.Add(item);
			}
			return new ReadOnlyCollection<ProjectUserProfileRshpRevision>(cachedList);
		}

		/// <summary>
		/// Gets the value of the property ReviewComments.
		/// Description:
		/// Inverse collection of element ReviewCommentRshp for  role name: Clients of  inverse relationship ServerElement
		/// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ReviewCommentRshipRevision> ReviewComments
		{
			get
			{
				// Matches on the ServerElement role with this member as the server. The Subsets
				// attribute lists these links among the Clients of IElementRevision.
				var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ReviewCommentRshipRevision>(_session, "ReviewCommentRshipRevision", "ReviewCommentRshipId", "ReviewCommentRshipRevisionPointId", "ServerElement", _projectUserId, ContextRevisionPointId);
				
				IList<ReviewCommentRshipRevision> cachedList = new List<ReviewCommentRshipRevision>();
				foreach(var item in dbList.Where( p =>(p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					cachedList.Add(item);
				}
				return new ReadOnlyCollection<ReviewCommentRshipRevision>(cachedList);
				
			}
		}

		/// <summary>
		/// Gets the value of the property ProjectUserProfileRshps.
		/// Description:
		/// Inverse collection of element ProjectUserProfileRshp for  role name: Servers of  inverse relationship ClientElement
		/// </summary>
        [Subsets(typeof(IElementRevision), "Servers")]
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserProfileRshpRevision> ProjectUserProfileRshps
		{
			get
			{
				// Same profile-link type as ChildProjectUserProfileRshps, but matched on
				// ClientElement instead of Owner. It yields the links where this member is the
				// client, listed among the Servers of IElementRevision.
				var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserProfileRshpRevision>(_session, "ProjectUserProfileRshpRevision", "ProjectUserProfileRshpId", "ProjectUserProfileRshpRevisionPointId", "ClientElement", _projectUserId, ContextRevisionPointId);
				
				IList<ProjectUserProfileRshpRevision> cachedList = new List<ProjectUserProfileRshpRevision>();
				foreach(var item in dbList.Where( p =>(p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					cachedList.Add(item);
				}
				return new ReadOnlyCollection<ProjectUserProfileRshpRevision>(cachedList);
				
			}
		}

		/// <summary>
		/// Gets the value of the property ReviewComments of the specified target revision point.
		/// Description:
		/// Inverse collection of element ReviewCommentRshp for  role name: Clients of  inverse relationship ServerElement
		/// </summary>
		 
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ReviewCommentRshipRevision> GetReviewComments(long contextRevisionPointId)
		{
			// Behaves like the ReviewComments property, but the caller's revision point drives
			// both the query and the stamp on each item.
			var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ReviewCommentRshipRevision>(_session, "ReviewCommentRshipRevision", "ReviewCommentRshipId", "ReviewCommentRshipRevisionPointId", "ServerElement", _projectUserId, contextRevisionPointId);
			IList<ReviewCommentRshipRevision> cachedList = new List<ReviewCommentRshipRevision>();
			foreach(var item in dbList.Where( p => (p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				cachedList.Add(item);
			}
			return new ReadOnlyCollection<ReviewCommentRshipRevision>(cachedList);
		}

		/// <summary>
		/// Gets the value of the property ProjectUserProfileRshps of the specified target revision point.
		/// Description:
		/// Inverse collection of element ProjectUserProfileRshp for  role name: Servers of  inverse relationship ClientElement
		/// </summary>
		 
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserProfileRshpRevision> GetProjectUserProfileRshps(long contextRevisionPointId)
		{
			// The ClientElement counterpart of GetChildProjectUserProfileRshps. Removed links are
			// filtered out in the same way.
			var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserProfileRshpRevision>(_session, "ProjectUserProfileRshpRevision", "ProjectUserProfileRshpId", "ProjectUserProfileRshpRevisionPointId", "ClientElement", _projectUserId, contextRevisionPointId);
			IList<ProjectUserProfileRshpRevision> cachedList = new List<ProjectUserProfileRshpRevision>();
			foreach(var item in dbList.Where( p => (p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				cachedList.Add(item);
			}
			return new ReadOnlyCollection<ProjectUserProfileRshpRevision>(cachedList);
		}

		private string _note;
		/// <summary>
		/// Gets  the value of the property Note.
		/// Description:
		/// 
		/// </summary>
        [LargeTextFormatAttribute("RTF")]
		public virtual System.String Note
		{
			get
			{
				return _note;
			}
		}


		/// <summary>
		/// Gets the value of the property HourlyRates.
		/// Description:
		/// Owned collection of element  HourlyRate for  role name: HourlyRates of  inverse relationship ProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HourlyRateRevision> HourlyRates
		{
			get
			{
				// Hourly rates are owned by the member through the ProjectUser role. This query is
				// keyed by _projectUserId at this snapshot's revision point.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HourlyRateRevision>(_session, "HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "ProjectUser", "HourlyRateRevisionPointId", _projectUserId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property HourlyRates of the specified target revision point.
		/// Description:
		/// Owned collection of element  HourlyRate for  role name: HourlyRates of  inverse relationship ProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HourlyRateRevision> GetHourlyRates(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HourlyRateRevision>(_session, "HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "ProjectUser", "HourlyRateRevisionPointId", _projectUserId, contextRevisionPointId);
		}

		/// <summary>
		/// This is the default kind for internal rates; ExternalHourlyRateDefault holds the
		/// external counterpart. Both are stored as enum values of HourlyRateDefaultKind.
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.HourlyRateDefaultKind _internalHourlyRateDefault;
		/// <summary>
		/// Gets  the value of the property InternalHourlyRateDefault.
		/// Description:
		/// 
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.HourlyRateDefaultKind InternalHourlyRateDefault
		{
			get
			{
				return _internalHourlyRateDefault;
			}
		}

		/// <summary>
		/// Gets the value of the property ViewGroups.
		/// Description:
		/// Owned collection of element  ViewGroup for  role name: ViewGroups of  inverse relationship Owner
		/// </summary>
        [Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupRevision> ViewGroups
		{
			get
			{
				// View groups owned by this member are matched on the Owner role. The Subsets
				// attribute makes them part of OwnedElements alongside
				// ChildProjectUserProfileRshps.
				var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", _projectUserId, ContextRevisionPointId);
				
				IList<ViewGroupRevision> cachedList = new List<ViewGroupRevision>();
				// Removed view groups are excluded, and the kept ones are bound to this snapshot's
				// revision point.
				foreach(var item in dbList.Where( p =>(p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					cachedList.Add(item);
				}
				return new ReadOnlyCollection<ViewGroupRevision>(cachedList);
				
			}
		}
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.HourlyRateDefaultKind _externalHourlyRateDefault;
		/// <summary>
		/// Gets  the value of the property ExternalHourlyRateDefault.
		/// Description:
		/// 
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.HourlyRateDefaultKind ExternalHourlyRateDefault
		{
			get
			{
				return _externalHourlyRateDefault;
			}
		}


		/// <summary>
		/// Gets the value of the property ViewGroups of the specified target revision point.
		/// Description:
		/// Owned collection of element  ViewGroup for  role name: ViewGroups of  inverse relationship Owner
		/// </summary>
		 
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupRevision> GetViewGroups(long contextRevisionPointId)
		{
			// Caller-chosen revision point, used for both the query and the stamp on each item.
			var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", _projectUserId, contextRevisionPointId);
			IList<ViewGroupRevision> cachedList = new List<ViewGroupRevision>();
			foreach(var item in dbList.Where( p => (p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				cachedList.Add(item);
			}
			return new ReadOnlyCollection<ViewGroupRevision>(cachedList);
		}

		/// <summary>
		/// Method to traverse the role User without producing a formally correct revision snapshot
		/// </summary>
		public virtual System.Nullable<long> GetUserId() { return _user; }




		/// <summary>
		/// Gets the value of the property ActivityResources using the specified revision cache.
		/// Description:
		/// Owned collection of element  ActivityResource for  role name: ActivityResource of  inverse relationship ProjectUser
		/// This revision accessor uses a revision cache to optimize access. The cache must be populated with all element revisions of type  IElementRevision and their transitive owned sub graph, otherwise an exception is thrown.
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision> GetActivityResources( IEntityRevisionCache entityRevisionCache)
		{
			// The cache form keeps this snapshot's own revision point and cannot be given another
			// one. The cache only replaces database lookups for the same query.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityResourceRevision>(_session, "IElementRevision", "ActivityResourceRevision", "ActivityResourceId", "ProjectUser", "ActivityResourceRevisionPointId", _projectUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Gets the value of the property ActivityCosts using the specified revision cache.
		/// Description:
		/// Owned collection of element  ActivityCost for  role name: ActivityCosts of  inverse relationship ProjectUser
		/// This revision accessor uses a revision cache to optimize access. The cache must be populated with all element revisions of type  IElementRevision and their transitive owned sub graph, otherwise an exception is thrown.
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityCostRevision> GetActivityCosts( IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityCostRevision>(_session, "ActivityCostRevision", "ActivityCostRevision", "ActivityCostId", "ProjectUser", "ActivityCostRevisionPointId", _projectUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Gets the value of the property Calendars.
		/// Description:

		/// Owned sub collection of type  Calendar accessed via the roles: Calendars (inverse: ProjectUser)

		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CalendarRevision> GetCalendars( long contextRevisionPointId)
		{
			// Calendars are matched through the ProjectUser role. Only this long overload takes a
			// caller's point; the Calendars property and the cache overload use
			// ContextRevisionPointId.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CalendarRevision>(_session, "CalendarRevision", "CalendarRevision", "CalendarId", "ProjectUser", "CalendarRevisionPointId", _projectUserId, contextRevisionPointId);
		}

		/// <summary>
		/// Gets the value of the property InternalActivityWorkingTimes using the specified revision cache.
		/// Description:
		/// Owned collection of element  ActivityWorkingTime for  role name: InternalActivityWorkingTimes of  inverse relationship ProjectUser
		/// This revision accessor uses a revision cache to optimize access. The cache must be populated with all element revisions of type  IElementRevision and their transitive owned sub graph, otherwise an exception is thrown.
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityWorkingTimeRevision> GetInternalActivityWorkingTimes( IEntityRevisionCache entityRevisionCache)
		{
			// Uses this snapshot's revision point plus the supplied cache.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityWorkingTimeRevision>(_session, "ActivityWorkingTimeRevision", "ActivityWorkingTimeRevision", "ActivityWorkingTimeId", "ProjectUser", "ActivityWorkingTimeRevisionPointId", _projectUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Gets the value of the property Calendars.
		/// Description:

		/// Owned sub collection of type  Calendar accessed via the roles: Calendars (inverse: ProjectUser)

		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CalendarRevision> Calendars
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CalendarRevision>(_session, "CalendarRevision", "CalendarRevision", "CalendarId", "ProjectUser", "CalendarRevisionPointId", _projectUserId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property MemberOfGroup using the specified revision cache.
		/// Description:
		/// Inverse collection of element  ProjectGroupMember for  role name: ProjectGroupMembers of  inverse relationship MemberProjectUser
		/// This revision accessor uses a revision cache to optimize access. The cache must be populated with all element revisions of type  IElementRevision and their transitive owned sub graph, otherwise an exception is thrown.
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupMemberRevision> GetMemberOfGroup( IEntityRevisionCache entityRevisionCache)
		{
			// Group memberships are matched on the MemberProjectUser role, not ProjectUser, since
			// this member is the referenced member.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupMemberRevision>(_session, "ProjectGroupMemberRevision", "ProjectGroupMemberRevision", "ProjectGroupMemberId", "MemberProjectUser", "ProjectGroupMemberRevisionPointId", _projectUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Gets the value of the property InternalActivityWorkingTimes of the specified target revision point.
		/// Description:
		/// Owned collection of element  ActivityWorkingTime for  role name: InternalActivityWorkingTimes of  inverse relationship ProjectUser
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityWorkingTimeRevision> GetInternalActivityWorkingTimes(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityWorkingTimeRevision>(_session, "ActivityWorkingTimeRevision", "ActivityWorkingTimeRevision", "ActivityWorkingTimeId", "ProjectUser", "ActivityWorkingTimeRevisionPointId", _projectUserId, contextRevisionPointId);
		}

		/// <summary>
		/// Gets the value of the property SettingGroups.
		/// Description:

		/// Owned sub collection of type  SettingGroup accessed via the roles: SettingGroups (inverse: ParentAsProjectUser)

		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.SettingGroupRevision> SettingGroups
		{
			get
			{
				// Setting groups hang off the ParentAsProjectUser role. Renaming that role would
				// require changing the string here and in GetSettingGroups.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "ParentAsProjectUser", "SettingGroupRevisionPointId", _projectUserId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property User using the specified revision cache.
		/// Description:

		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision GetUser( IEntityRevisionCache entityRevisionCache)
		{
			// Same lookup as the User property, but served through the cache at this snapshot's
			// revision point.
			return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Gets the value of the property Calendars using the specified revision cache.
		/// Description:
		/// Owned sub collection of type  Calendar accessed via the roles: Calendars (inverse: ProjectUser)
		/// This revision accessor uses a revision cache to optimize access. The cache must be populated with all element revisions of type  IElementRevision and their transitive owned sub graph, otherwise an exception is thrown.
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CalendarRevision> GetCalendars( IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CalendarRevision>(_session, "CalendarRevision", "CalendarRevision", "CalendarId", "ProjectUser", "CalendarRevisionPointId", _projectUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Gets the value of the property SettingGroups of the specified target revision point.
		/// Description:
		/// Owned sub collection of type  SettingGroup accessed via the roles: SettingGroups (inverse: ParentAsProjectUser)
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.SettingGroupRevision> GetSettingGroups( long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "ParentAsProjectUser", "SettingGroupRevisionPointId", _projectUserId, contextRevisionPointId);
		}

		/// <summary>
		/// Gets the value of the property SettingGroups using the specified revision cache.
		/// Description:
		/// Owned sub collection of type  SettingGroup accessed via the roles: SettingGroups (inverse: ParentAsProjectUser)
		/// This revision accessor uses a revision cache to optimize access. The cache must be populated with all element revisions of type  IElementRevision and their transitive owned sub graph, otherwise an exception is thrown.
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.SettingGroupRevision> GetSettingGroups( IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "ParentAsProjectUser", "SettingGroupRevisionPointId", _projectUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Gets the value of the property ViewGroupUserRelationships.
		/// Description:

		/// Owned sub collection of type  ViewGroupUserRelationship accessed via the roles: ViewGroupUserRelationships (inverse: ProjectUser)

		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupUserRelationshipRevision> ViewGroupUserRelationships
		{
			get
			{
				// View group links are matched through the ProjectUser role. This is separate from
				// the ViewGroups collection, which uses the Owner mapping.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupUserRelationshipRevision>(_session, "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipId", "ProjectUser", "ViewGroupUserRelationshipRevisionPointId", _projectUserId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Gets the value of the property ViewGroupUserRelationships using the specified revision cache.
		/// Description:

		/// Owned sub collection of type  ViewGroupUserRelationship accessed via the roles: ViewGroupUserRelationships (inverse: ProjectUser)

		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupUserRelationshipRevision> GetViewGroupUserRelationships( IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupUserRelationshipRevision>(_session, "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipId", "ProjectUser", "ViewGroupUserRelationshipRevisionPointId", _projectUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Gets the value of the property ViewGroupUserRelationships of the specified target revision point.
		/// Description:

		/// Owned sub collection of type  ViewGroupUserRelationship accessed via the roles: ViewGroupUserRelationships (inverse: ProjectUser)

		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupUserRelationshipRevision> GetViewGroupUserRelationships( long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupUserRelationshipRevision>(_session, "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipId", "ProjectUser", "ViewGroupUserRelationshipRevisionPointId", _projectUserId, contextRevisionPointId);
		}

		/// <summary>
		/// Gets the value of the property HourlyRates using the specified revision cache.
		/// Description:
		/// Owned collection of element  HourlyRate for  role name: HourlyRates of  inverse relationship ProjectUser
		/// This revision accessor uses a revision cache to optimize access. The cache must be populated with all element revisions of type  IElementRevision and their transitive owned sub graph, otherwise an exception is thrown.
		/// </summary>
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HourlyRateRevision> GetHourlyRates( IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HourlyRateRevision>(_session, "HourlyRateRevision", "HourlyRateRevision", "HourlyRateId", "ProjectUser", "HourlyRateRevisionPointId", _projectUserId, ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Export and import permissions stored for this member. Whether they take effect is paired
		/// with OverrideExportImportRights below; both are plain snapshot values here.
		/// </summary>
		private Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights _exportImportRights;
		/// <summary>
		/// Gets  the value of the property ExportImportRights.
		/// Description:
		/// 
		/// </summary>
		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ExportImportRights ExportImportRights
		{
			get
			{
				return _exportImportRights;
			}
		}

		/// <summary>
		/// Gets the value of the property MultiReviewComments.
		/// Description:
		/// Inverse collection of element MultiReviewComment for  role name: Clients of  inverse relationship ServerElement
		/// </summary>
        [Subsets(typeof(IElementRevision), "Clients")]
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.MultiReviewCommentRevision> MultiReviewComments
		{
			get
			{
				// Multi-review comments are matched on ServerElement like ReviewComments and also
				// listed as Clients. Both collections can contribute to that role.
				var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.MultiReviewCommentRevision>(_session, "MultiReviewCommentRevision", "MultiReviewCommentId", "MultiReviewCommentRevisionPointId", "ServerElement", _projectUserId, ContextRevisionPointId);
				
				IList<MultiReviewCommentRevision> cachedList = new List<MultiReviewCommentRevision>();
				// Removed comments are skipped, and the kept ones are bound to this snapshot's
				// revision point.
				foreach(var item in dbList.Where( p =>(p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
				{
					item.ContextRevisionPointId = ContextRevisionPointId;
					cachedList.Add(item);
				}
				return new ReadOnlyCollection<MultiReviewCommentRevision>(cachedList);
				
			}
		}
		private bool _overrideExportImportRights;
		/// <summary>
		/// Gets  the value of the property OverrideExportImportRights.
		/// Description:
		/// 
		/// </summary>
		public virtual bool OverrideExportImportRights
		{
			get
			{
				return _overrideExportImportRights;
			}
		}


		/// <summary>
		/// Gets the value of the property MultiReviewComments of the specified target revision point.
		/// Description:
		/// Inverse collection of element MultiReviewComment for  role name: Clients of  inverse relationship ServerElement
		/// </summary>
		 
		public virtual ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.MultiReviewCommentRevision> GetMultiReviewComments(long contextRevisionPointId)
		{
			// The caller's revision point drives both the query and the stamp on each returned
			// comment.
			var dbList= RevisionQueryService.GetOwnerMappingRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.MultiReviewCommentRevision>(_session, "MultiReviewCommentRevision", "MultiReviewCommentId", "MultiReviewCommentRevisionPointId", "ServerElement", _projectUserId, contextRevisionPointId);
			IList<MultiReviewCommentRevision> cachedList = new List<MultiReviewCommentRevision>();
			foreach(var item in dbList.Where( p => (p.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete)))
			{
				item.ContextRevisionPointId = contextRevisionPointId;
				cachedList.Add(item);
			}
			return new ReadOnlyCollection<MultiReviewCommentRevision>(cachedList);
		}

	}
}
