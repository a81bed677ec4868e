// -------------------------------------------------
// This is generated code (version=2.20.2.0). All changes will be lost.
// -------------------------------------------------
using System;
using NHibernate;
using NHibernate.Classic;
using log4net;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Revision type recorded for the ProjectGroupFunctionalScopeAssignment entity. Each instance
	/// holds the ids of one functional scope and one parent project group, and its navigation
	/// members resolve them to revisions.
	/// </summary>
	[RevisionedEntityType(typeof(ProjectGroupFunctionalScopeAssignment))]
	public class ProjectGroupFunctionalScopeAssignmentRevision : ILifecycle, IRevision
	{
		/// <summary>
		/// Surrogate key of this revision row. Equals, the == operator and GetHashCode depend on it
		/// alone.
		/// </summary>
		private long _id;
		/// <summary>
		/// Id of the assignment entity this revision is a state of; OriginalId returns the same
		/// value.
		/// </summary>
		private long _projectGroupFunctionalScopeAssignmentId;
		private long _version;
		private long _entityVersion;
		private EntityRevisionKind _revisionKind;
		private bool _deletedRevisionStub;
		private Guid _uuid;
		private Guid _cuid;
		private bool _stub;
		/// <summary>
		/// Revision point of this revision. OnLoad copies it into ContextRevisionPointId, and
		/// RevisionPointId returns it.
		/// </summary>
		private long _projectGroupFunctionalScopeAssignmentRevisionPointId;
		private Guid _ouid;
		/// <summary>
		/// Entity ids of the assigned functional scope and the parent project group, not revision
		/// ids.
		/// </summary>
		protected long _functionalScope;
		protected long _parentProjectGroup;
		/// <summary>
		/// Session captured in OnLoad and used by every navigation lookup.
		/// </summary>
		protected ISession _session;

		public virtual long Id { get { return _id; } }
		public virtual long ProjectGroupFunctionalScopeAssignmentId { get { return _projectGroupFunctionalScopeAssignmentId; } }
		public virtual long Version { get { return _version; } }

		public ProjectGroupFunctionalScopeAssignmentRevision()
		{
		}

		public virtual long EntityVersion { get { return _entityVersion; } }
		public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }
		/// <summary>
		/// Revision point used by the parameterless navigation properties and the cache overloads.
		/// OnLoad sets it to this revision's own point, and the public setter lets callers change
		/// it.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }
		public virtual long OriginalId { get { return ProjectGroupFunctionalScopeAssignmentId; } }
		public virtual Guid Cuid { get { return _cuid; } }
		public virtual bool DeletedRevisionStub
		{
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}
		public virtual Guid Uuid { get { return _uuid; } }
		public virtual bool Stub { get { return _stub; } }
		public virtual long ProjectGroupFunctionalScopeAssignmentRevisionPointId { get { return _projectGroupFunctionalScopeAssignmentRevisionPointId; } }
		public virtual Guid Ouid { get { return _ouid; } }
		public virtual long RevisionPointId { get { return ProjectGroupFunctionalScopeAssignmentRevisionPointId; } }

		public virtual FunctionalScopeRevision FunctionalScope
		{
			get
			{
				// Finds the FunctionalScopeRevision whose FunctionalScopeId equals
				// _functionalScope, as of ContextRevisionPointId.
				return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(_session,  "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", _functionalScope, ContextRevisionPointId);
			}
		}

		public virtual FunctionalScopeRevision GetFunctionalScope(long contextRevisionPointId)
		{
			// Performs the same lookup at an explicit revision point, without touching
			// ContextRevisionPointId.
			return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(_session,  "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", _functionalScope, contextRevisionPointId);
		}

		public virtual ProjectGroupRevision ParentProjectGroup
		{
			get
			{
				// Finds the ProjectGroupRevision whose ProjectGroupId equals _parentProjectGroup,
				// using the project group's own revision-point property name.
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(_session,  "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _parentProjectGroup, ContextRevisionPointId);
			}
		}

		public virtual ProjectGroupRevision GetParentProjectGroup(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(_session,  "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _parentProjectGroup, contextRevisionPointId);
		}

		#region Implementation of ILifecycle

		public override bool Equals(object obj)
		{
			ProjectGroupFunctionalScopeAssignmentRevision otherItem = obj as ProjectGroupFunctionalScopeAssignmentRevision;
			if (otherItem == null)
			{
				return false;
			}
			else
			{
				// Compares by Id only; any two instances with Id 7 are equal regardless of their
				// other fields.
				return
				Id == otherItem.Id;
			}
		}
		
		public static bool operator ==(ProjectGroupFunctionalScopeAssignmentRevision item1, ProjectGroupFunctionalScopeAssignmentRevision item2)
		{
			// The object casts stop recursion into this operator. null == null is true; null == x
			// with x not null is false.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			return ((object)item2 == null);
		}

		public static bool operator !=(ProjectGroupFunctionalScopeAssignmentRevision item1, ProjectGroupFunctionalScopeAssignmentRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Combines the type name, "|" and Id, for example "...AssignmentRevision|7", so the
			// hash agrees with the Id-only Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectGroupFunctionalScopeAssignmentRevision|" +
				Id.ToString()).GetHashCode();
		}

		void ILifecycle.OnLoad(ISession s, object id)
		{
			// Stores the loading session for the later lookups.
			if (_session != s) _session = s;
			// Starts navigation at this revision's own point, so related revisions are read as
			// they stood when this one was recorded.
			ContextRevisionPointId = _projectGroupFunctionalScopeAssignmentRevisionPointId;
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession currentSession;
			// Vetoes the save unless a RiaSession is obtainable from s and its Mode includes
			// AllowRevisionAdd. The && skips the Mode check when no RiaSession is found.
			if ((s.TryGetRiaSession(out currentSession)) && (currentSession.Mode.HasFlag(RiaSessionMode.AllowRevisionAdd)))
			{
				return LifecycleVeto.NoVeto;
			}
			else
			{
				return LifecycleVeto.Veto;
			}
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession currentSession;
			// Applies the same gate to updates, using AllowRevisionUpdate.
			if ((s.TryGetRiaSession(out currentSession)) && (currentSession.Mode.HasFlag(RiaSessionMode.AllowRevisionUpdate)))
			{
				return LifecycleVeto.NoVeto;
			}
			else
			{
				return LifecycleVeto.Veto;
			}
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession currentSession;
			// Applies the same gate to deletes, using AllowRevisionDelete.
			if ((s.TryGetRiaSession(out currentSession)) && (currentSession.Mode.HasFlag(RiaSessionMode.AllowRevisionDelete)))
			{
				return LifecycleVeto.NoVeto;
			}
			else
			{
				return LifecycleVeto.Veto;
			}
		}
		#endregion

		/// <summary>
		/// Returns the stored id directly with no query; since the field is a long, the nullable
		/// result always has a value.
		/// </summary>
		public virtual long? GetFunctionalScopeId()
		{
			return _functionalScope;
		}

		public virtual long? GetParentProjectGroupId()
		{
			return _parentProjectGroup;
		}

		public virtual FunctionalScopeRevision GetFunctionalScope(IEntityRevisionCache entityRevisionCache)
		{
			// Uses ContextRevisionPointId and passes entityRevisionCache through to the lookup.
			return RevisionQueryService.GetInverseRelationshipRevision<FunctionalScopeRevision>(_session, "IElementRevision", "FunctionalScopeRevision", "FunctionalScopeId", "FunctionalScopeRevisionPointId", _functionalScope, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ProjectGroupRevision GetParentProjectGroup(IEntityRevisionCache entityRevisionCache)
		{
			// Performs the same cached lookup for the parent project group.
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _parentProjectGroup, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
