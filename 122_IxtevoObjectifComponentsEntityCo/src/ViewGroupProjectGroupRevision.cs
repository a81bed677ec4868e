/*
 * Holds one stored revision of a ViewGroupProjectGroup link. It exposes read-only snapshot values
 * and fetches the linked ProjectGroup and ViewGroup revisions on demand through
 * RevisionQueryService. NHibernate's classic ILifecycle hooks connect it to its session: OnLoad
 * keeps the loading session in _session and sets ContextRevisionPointId to the row's own revision
 * point. The navigation properties then use that point as the moment for their lookups. OnSave,
 * OnUpdate and OnDelete veto the write unless the session yields a RiaSession whose Mode contains
 * the matching revision flag. Equality and hashing use only Id.
 */
using NHibernate;
using NHibernate.Classic;
using System;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Members are virtual and a public parameterless constructor exists, as NHibernate requires
	/// for proxying and materialising. No code in this class assigns the private fields behind the
	/// getter-only properties, so their values come from loading.
	/// </summary>
	[RevisionedEntityType(typeof(ViewGroupProjectGroup))]
	public class ViewGroupProjectGroupRevision : ILifecycle, IRevision
	{
		private long _id;
		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		private long _viewGroupProjectGroupId;
		public virtual long ViewGroupProjectGroupId
		{
			get
			{
				return _viewGroupProjectGroupId;
			}
		}

		private long _version;
		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		public ViewGroupProjectGroupRevision()
		{
		}

		private long _entityVersion;
		public virtual long EntityVersion
		{
			get
			{
				return _entityVersion;
			}
		}

		private EntityRevisionKind _revisionKind;
		public virtual EntityRevisionKind RevisionKind
		{
			get
			{
				return _revisionKind;
			}
		}

		/// <summary>
		/// This is the moment used by the ProjectGroup and ViewGroup properties and by the cache
		/// overloads. OnLoad sets it to this revision's own point, and a caller may change it to
		/// read the related rows as of another point.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }

		/// <summary>
		/// Returns ViewGroupProjectGroupId under a type-neutral name. RevisionPointId below does
		/// the same for the revision point.
		/// </summary>
		public virtual long OriginalId
		{
			get
			{
				return ViewGroupProjectGroupId;
			}
		}

		private System.Guid _cuid;
		public virtual System.Guid Cuid
		{
			get
			{
				return _cuid;
			}
		}

		private bool _deletedRevisionStub;
		public virtual bool DeletedRevisionStub
		{
			get
			{
				return _deletedRevisionStub;
			}
			set
			{
				_deletedRevisionStub = value;
			}
		}

		private System.Guid _uuid;
		public virtual System.Guid Uuid
		{
			get
			{
				return _uuid;
			}
		}

		private bool _stub;
		public virtual bool Stub
		{
			get
			{
				return _stub;
			}
		}

		private long _viewGroupProjectGroupRevisionPointId;
		public virtual long ViewGroupProjectGroupRevisionPointId
		{
			get
			{
				return _viewGroupProjectGroupRevisionPointId;
			}
		}

		private System.Guid _ouid;
		public virtual System.Guid Ouid
		{
			get
			{
				return _ouid;
			}
		}

		public virtual long RevisionPointId
		{
			get
			{
				return ViewGroupProjectGroupRevisionPointId;
			}
		}

		/// <summary>
		/// Fetches the ProjectGroup revision whose ProjectGroupId equals _projectGroup, as of
		/// ContextRevisionPointId, through _session. The service is called on every read, so the
		/// result follows any later change to ContextRevisionPointId.
		/// </summary>
		public virtual ProjectGroupRevision ProjectGroup
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _projectGroup, ContextRevisionPointId);
			}
		}
		
		/// <summary>
		/// Performs the same lookup at an explicit revision point and leaves ContextRevisionPointId
		/// unchanged.
		/// </summary>
		public virtual ProjectGroupRevision GetProjectGroup(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _projectGroup, contextRevisionPointId);
		}
		
		/// <summary>
		/// Mirrors ProjectGroup for the ViewGroup side, matching _viewGroup against ViewGroupId.
		/// </summary>
		public virtual ViewGroupRevision ViewGroup
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<ViewGroupRevision>(_session, "IElementRevision", "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", _viewGroup, ContextRevisionPointId);
			}
		}
		
		public virtual ViewGroupRevision GetViewGroup(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ViewGroupRevision>(_session, "IElementRevision", "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", _viewGroup, contextRevisionPointId);
		}
		
		/// <summary>
		/// Two revisions are equal when their Ids match. Null, or an object of any other type,
		/// gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			ViewGroupProjectGroupRevision item2 = obj as ViewGroupProjectGroupRevision;

			if ((object)item2 == null)
			{
				return false;
			}
			
			return Id == item2.Id;
		}
		
		/// <summary>
		/// The object casts compare references against null without calling this operator again.
		/// Two nulls are equal, and a null paired with an instance is not.
		/// </summary>
		public static bool operator ==(ViewGroupProjectGroupRevision item1, ViewGroupProjectGroupRevision item2)
		{
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}

			return (object)item2 == null;
		}
		
		public static bool operator !=(ViewGroupProjectGroupRevision item1, ViewGroupProjectGroupRevision item2)
		{
			return !(item1 == item2);
		}
		
		/// <summary>
		/// Hashes the type name joined to the Id; for Id 42 the hashed text ends in
		/// "ViewGroupProjectGroupRevision|42". Since Equals also depends only on Id, equal
		/// revisions always share a hash.
		/// </summary>
		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ViewGroupProjectGroupRevision|" + Id.ToString()).GetHashCode();
		}
		
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// When an item is loaded from the session use that session.
			if (_session != s)
			{
				_session = s;
			}
			// Runs on every load, so any context point a caller set earlier is replaced by this
			// revision's own point.
			ContextRevisionPointId = _viewGroupProjectGroupRevisionPointId;
		}

		/// <summary>
		/// Vetoes the save when no RiaSession can be obtained. Otherwise it allows the save only if
		/// Mode contains every bit of AllowRevisionAdd, because the masked value must equal the
		/// whole flag.
		/// </summary>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession session;
			if (!s.TryGetRiaSession(out session))
			{
				return LifecycleVeto.Veto;
			}
			if ((((int)session.Mode & (int)RiaSessionMode.AllowRevisionAdd) ==  (int)RiaSessionMode.AllowRevisionAdd))
			{
				return LifecycleVeto.NoVeto;
			}
			return LifecycleVeto.Veto;
		}
		
		/// <summary>
		/// Applies the same gate to updates, keyed on RevisionUpdate.
		/// </summary>
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession session;
			if (!s.TryGetRiaSession(out session))
			{
				return LifecycleVeto.Veto;
			}
			if ((((int)session.Mode & (int)RiaSessionMode.RevisionUpdate) ==  (int)RiaSessionMode.RevisionUpdate))
			{
				return LifecycleVeto.NoVeto;
			}
			return LifecycleVeto.Veto;
		}
		
		/// <summary>
		/// Applies the same gate to deletes, keyed on RevisionDelete.
		/// </summary>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession session;
			if (!s.TryGetRiaSession(out session))
			{
				return LifecycleVeto.Veto;
			}
			if ((((int)session.Mode & (int)RiaSessionMode.RevisionDelete) ==  (int)RiaSessionMode.RevisionDelete))
			{
				return LifecycleVeto.NoVeto;
			}
			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Id of the related ProjectGroup, used as the value matched against ProjectGroupId in the
		/// lookups.
		/// </summary>
		protected long _projectGroup;
		
		protected long _viewGroup;

		/// <summary>
		/// Session captured in OnLoad. Every navigation lookup runs through it.
		/// </summary>
		protected ISession _session;

		/// <summary>
		/// The field is a non-nullable long, so the result always has a value, 0 when nothing was
		/// loaded into it.
		/// </summary>
		public virtual long? GetProjectGroupId()
		{
			return _projectGroup;
		}
		
		public virtual long? GetViewGroupId()
		{
			return _viewGroup;
		}
		
		/// <summary>
		/// Passes entityRevisionCache to the query service together with ContextRevisionPointId, in
		/// the same lookup as the ProjectGroup property.
		/// </summary>
		public virtual ProjectGroupRevision GetProjectGroup(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProjectGroupRevision>(_session, "IElementRevision", "ProjectGroupRevision", "ProjectGroupId", "ProjectGroupRevisionPointId", _projectGroup, ContextRevisionPointId, entityRevisionCache);
		}
		
		public virtual ViewGroupRevision GetViewGroup(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ViewGroupRevision>(_session, "IElementRevision", "ViewGroupRevision", "ViewGroupId", "ViewGroupRevisionPointId", _viewGroup, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
