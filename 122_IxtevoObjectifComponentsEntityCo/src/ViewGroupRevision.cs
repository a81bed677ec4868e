/*
 * Read-only snapshot of a ViewGroup at one revision point, with getters over private fields and
 * members that look up related revisions. Each relationship lookup goes through
 * RevisionQueryService and passes the session, string names of the target revision entity and its
 * properties, a key from this snapshot (_owner, _viewGroupId or _userOrganization), and a revision
 * point. Properties use this instance's ContextRevisionPointId, while the Get methods take the
 * point as an argument; some overloads take an IEntityRevisionCache instead and fall back to
 * ContextRevisionPointId. Several Owner subset properties read the same _owner key as different
 * target types: pattern, user, project, organization, project user or parent view group.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// This class was auto-generated.<br />
	/// Any changes to this file may cause incorrect behavior and will be lost if the code is regenerated.<br />
	/// </summary>
		[RevisionedEntityType(typeof(ViewGroup))]
	public class ViewGroupRevision : IElementRevision
	{
		#region Fields

		/// <summary>
		/// Revision point at which this snapshot was recorded; no code in this class assigns this
		/// field or the other private fields, and the getters below only return them.
		/// </summary>
		private long _viewGroupRevisionPointId;
		/// <summary>
		/// Id of the live ViewGroup; it is the owner key for looking up child view groups and the
		/// relationship revisions owned by this group.
		/// </summary>
		private long _viewGroupId;
		private long _backColor;
		private long _foreColor;
		private long _position;
		private long _iconSize;
		private bool _isTemplate;
		private long _createForNewProjectUsers;

		protected long? _project;
		/// <summary>
		/// Key for the UserOrganization lookups via GetInverseRelationshipRevision; nullable, so a
		/// snapshot may have no user organization.
		/// </summary>
		protected long? _userOrganization;
		protected long? _projectUser;

		#endregion Fields

		#region Public Properties [Model Properties]

		public virtual long ViewGroupRevisionPointId
		{
			get
			{
				return _viewGroupRevisionPointId;
			}
		}

		/// <summary>
		/// Sets nothing, so all fields keep their defaults (0, false and null) until filled from
		/// outside this constructor.
		/// </summary>
		public ViewGroupRevision()
		{

		}

		public virtual long ViewGroupId
		{
			get
			{
				return _viewGroupId;
			}
		}

		public virtual long BackColor
		{
			get
			{
				return _backColor;
			}
		}

		public virtual long ForeColor
		{
			get
			{
				return _foreColor;
			}
		}

		public virtual long Position
		{
			get
			{
				return _position;
			}
		}

		public virtual long IconSize
		{
			get
			{
				return _iconSize;
			}
		}

		public virtual bool IsTemplate
		{
			get
			{
				return _isTemplate;
			}
		}

		public virtual long CreateForNewProjectUsers
		{
			get
			{
				return _createForNewProjectUsers;
			}
		}

		#region Resolving inverse mapping relationships
		/// <summary>
		/// Marks this property as one subset of the IElementRevision Owner relationship; it
		/// resolves _owner as a PatternRevision at ContextRevisionPointId.
		/// </summary>
		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual PatternRevision ParentAsPattern
		{
			get
			{
				return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same lookup as ParentAsPattern, but at a revision point chosen by the caller.
		/// </summary>
		public virtual PatternRevision GetParentAsPattern(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<PatternRevision>(_session, "PatternRevision", "PatternId", "PatternRevisionPointId", _owner, contextRevisionPointId);
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual UserRevision User
		{
			get
			{
				// Resolves the same _owner key as a UserRevision instead of a pattern.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<UserRevision>(_session, "UserRevision", "UserId", "UserRevisionPointId", _owner, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Returns the stored id without querying; null when no user organization is set.
		/// </summary>
		public virtual long? GetUserOrganizationId()
		{
			return _userOrganization;
		}

		public virtual UserRevision GetUser(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<UserRevision>(_session, "UserRevision", "UserId", "UserRevisionPointId", _owner, contextRevisionPointId);
		}
		#endregion

		#region Resolving ownership relationships
		
		[Subsets(typeof(IElementRevision), "OwnedElements")]
		public virtual ReadOnlyCollection<ViewGroupRevision> ChildViewGroups
		{
			get
			{
				// Loads every ViewGroup revision whose Owner is this group's _viewGroupId as of
				// ContextRevisionPointId.
				IList<ViewGroupRevision> allRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", _viewGroupId, ContextRevisionPointId);

				IList<ViewGroupRevision> filteredRevisions = new List<ViewGroupRevision>();
				// Skips revisions of kind Delete, so child groups deleted by that point do not
				// appear.
				foreach (var rev in allRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
				{
					// Each child gets the parent's context point, so its own relationship
					// properties resolve at the same revision point; this changes the returned
					// objects themselves.
					rev.ContextRevisionPointId = ContextRevisionPointId;
					filteredRevisions.Add(rev);
				}

				return new ReadOnlyCollection<ViewGroupRevision>(filteredRevisions);
			}
		}
		#endregion


		#region Resolving subset mapping relationships

		public virtual OrganizationRevision UserOrganization
		{
			get
			{
				// Unlike the owner lookups, this passes "IElementRevision" as an extra name to
				// GetInverseRelationshipRevision and uses _userOrganization as the key instead of
				// _owner.
				return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _userOrganization, ContextRevisionPointId);
			}
		}
		#endregion

		#region Methods for resolving ownership relationships [Methods]		

		/// <summary>
		/// Same Delete filtering as ChildViewGroups, but the caller's point is used for the query
		/// and also stamped onto each returned child.
		/// </summary>
		public virtual ReadOnlyCollection<ViewGroupRevision> GetChildViewGroups(long contextRevisionPointId)
		{
			IList<ViewGroupRevision> allRevisions = RevisionQueryService.GetOwnerMappingRelationshipRevisions<ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", "Owner", _viewGroupId, contextRevisionPointId);

			IList<ViewGroupRevision> filteredRevisions = new List<ViewGroupRevision>();
			foreach (var rev in allRevisions.Where(q => q.RevisionKind != global::Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind.Delete))
			{
				rev.ContextRevisionPointId = contextRevisionPointId;
				filteredRevisions.Add(rev);
			}

			return new ReadOnlyCollection<ViewGroupRevision>(filteredRevisions);
		}
		#endregion

		#region Resolving subset mapping relationships

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ProjectRevision Project
		{
			get
			{
				// Owner subset: _owner resolved as a ProjectRevision at ContextRevisionPointId.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, ContextRevisionPointId);
			}
		}

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual OrganizationRevision Organization
		{
			get
			{
				// Owner subset: _owner resolved as an OrganizationRevision at
				// ContextRevisionPointId.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _owner, ContextRevisionPointId);
			}
		}
		#endregion

		#region Persisten relationships resolving [Properties]

		public virtual ReadOnlyCollection<ViewGroupUserRelationshipRevision> ViewGroupUserRelationships
		{
			get
			{
				// ViewGroupUserRelationship revisions whose ViewGroup property equals _viewGroupId
				// at ContextRevisionPointId, returned as RevisionQueryService gives them, without
				// the Delete filter used for child view groups.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupUserRelationshipRevision>(_session, "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipId", "ViewGroup", "ViewGroupUserRelationshipRevisionPointId", _viewGroupId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<ViewGroupUserRelationshipRevision> GetViewGroupUserRelationships(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupUserRelationshipRevision>(_session, "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipId", "ViewGroup", "ViewGroupUserRelationshipRevisionPointId", _viewGroupId, contextRevisionPointId);
		}
		#endregion
		#region Non-persisten to non-persisten (same type) relationships resolving [Properties]

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ViewGroupRevision ParentViewGroup
		{
			get
			{
				// Reads _owner as another ViewGroup, giving the parent of a nested group at
				// ContextRevisionPointId.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", _owner, ContextRevisionPointId);
			}
		}
		#endregion


		#region Methods for resolving subset mapping relationships [Method]

		/// <summary>
		/// Caller-chosen point versions of the Organization, Project and UserOrganization
		/// properties follow.
		/// </summary>
		public virtual OrganizationRevision GetOrganization(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<OrganizationRevision>(_session, "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _owner, contextRevisionPointId);
		}

		public virtual ProjectRevision GetProject(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectRevision>(_session, "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _owner, contextRevisionPointId);
		}

		public virtual OrganizationRevision GetUserOrganization(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _userOrganization, contextRevisionPointId);
		}
		#endregion

		#region Methods for resolving non-persisten to non-persisten (same type) relationships [Method]

		/// <summary>
		/// Parent view group lookup at a revision point chosen by the caller.
		/// </summary>
		public virtual ViewGroupRevision GetParentViewGroup(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ViewGroupRevision>(_session, "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", _owner, contextRevisionPointId);
		}
		#endregion

			#region Supporting methods for resolving persistent relationships resolving
		public virtual ReadOnlyCollection<ViewGroupUserRelationshipRevision> GetViewGroupUserRelationships(IEntityRevisionCache entityRevisionCache)
		{
			// Cache overload: same query as ViewGroupUserRelationships at ContextRevisionPointId,
			// with entityRevisionCache passed through; the revision point cannot be chosen here.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupUserRelationshipRevision>(_session, "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipRevision", "ViewGroupUserRelationshipId", "ViewGroup", "ViewGroupUserRelationshipRevisionPointId", _viewGroupId, ContextRevisionPointId, entityRevisionCache);
		}


		#endregion
			#region Own entity as a child revision property

		public virtual ReadOnlyCollection<ViewGroupProjectGroupRevision> ViewGroupProjectGroups
		{
			get
			{
				// ViewGroupProjectGroup revisions whose ViewGroup property equals this group's
				// _viewGroupId, at ContextRevisionPointId.
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupProjectGroupRevision>(_session, "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupId", "ViewGroup", "ViewGroupProjectGroupRevisionPointId", _viewGroupId, ContextRevisionPointId);
			}
		}

		#endregion
	
		#region Methods for resolving subset mapping relationships [Method]

		[Subsets(typeof(IElementRevision), "Owner")]
		public virtual ProjectUserRevision ProjectUser
		{
			get
			{
				// Owner subset: _owner resolved as a ProjectUserRevision.
				return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectUserRevision>(_session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _owner, ContextRevisionPointId);
			}
		}
		#endregion
		#region Supporting methods for resolving subset relationships resolving
		public virtual OrganizationRevision GetUserOrganization(IEntityRevisionCache entityRevisionCache)
		{
			// Cache overload of GetUserOrganization; only the cache is passed in, so it always
			// uses ContextRevisionPointId.
			return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _userOrganization, ContextRevisionPointId, entityRevisionCache);
		}
		#endregion

		#region Own entity as a child revision method

		public virtual ReadOnlyCollection<ViewGroupProjectGroupRevision> GetViewGroupProjectGroups(long contextRevisionPointId)
		{
			// Same query as ViewGroupProjectGroups at a revision point chosen by the caller.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupProjectGroupRevision>(_session, "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupId", "ViewGroup", "ViewGroupProjectGroupRevisionPointId", _viewGroupId, contextRevisionPointId);
		}
		#endregion
		#region Supporting methods for single entity resolving
		public virtual ProjectUserRevision GetProjectUser(long contextRevisionPointId)
		{
			// ProjectUser lookup at a revision point chosen by the caller.
			return RevisionQueryService.GetInverseMappingRelationshipRevision<ProjectUserRevision>(_session, "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _owner, contextRevisionPointId);
		}
		#endregion
			#region Supporting methods for own entity as a child revision property resolving

		public virtual ReadOnlyCollection<ViewGroupProjectGroupRevision> GetViewGroupProjectGroups(IEntityRevisionCache entityRevisionCache)
		{
			// Cache overload of ViewGroupProjectGroups at ContextRevisionPointId, with
			// entityRevisionCache passed through to RevisionQueryService.
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<ViewGroupProjectGroupRevision>(_session, "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupRevision", "ViewGroupProjectGroupId", "ViewGroup", "ViewGroupProjectGroupRevisionPointId", _viewGroupId, ContextRevisionPointId, entityRevisionCache);
		}
		#endregion
		#endregion
	}
}
