/*
 * Represents one stored revision of a hierarchical query context element, linking a context
 * element to a hierarchical query. Nothing in the class assigns its private fields, and the class
 * has no public setters except ContextRevisionPointId and DeletedRevisionStub. When NHibernate
 * loads the object, OnLoad stores the session and sets ContextRevisionPointId to the row's own
 * revision point. ContextElement and HierarchicalQuery then pass the stored foreign keys and that
 * revision point to RevisionQueryService. Save, update and delete are vetoed unless the current
 * RiaSession's mode permits them.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Ties this revision class to the HierarchicalQueryContextElement entity type it records
	/// revisions of.
	/// </summary>
	[Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryContextElement))]
	public class HierarchicalQueryContextElementRevision:NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
	{
		/// <summary>
		/// These values are exposed through read-only properties; none of the shown code writes
		/// them.
		/// </summary>
		private long _id;
		private long _hierarchicalQueryContextElementId;
		private long _version;
		private long _entityVersion;
		private Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind _revisionKind;
		private bool _deletedRevisionStub;
		private System.Guid _uuid;
		private System.Guid _cuid;
		private bool _stub;
		private long _hierarchicalQueryContextElementRevisionPointId;
		private System.Guid _ouid;
		/// <summary>
		/// Raw ids of the related context element and hierarchical query; they are the lookup keys
		/// for the relationship getters and are what GetContextElementId and GetHierarchicalQueryId
		/// return.
		/// </summary>
		protected long _contextElement;
		protected long _hierarchicalQuery;
		/// <summary>
		/// Captured in OnLoad; every relationship lookup hands this session to
		/// RevisionQueryService, so an instance that was never loaded passes a null session.
		/// </summary>
		protected NHibernate.ISession _session;

		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		public virtual long HierarchicalQueryContextElementId
		{
			get
			{
				return _hierarchicalQueryContextElementId;
			}
		}

		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		public HierarchicalQueryContextElementRevision()
		{
		}

		public virtual long EntityVersion
		{
			get
			{
				return _entityVersion;
			}
		}

		public virtual Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind RevisionKind
		{
			get
			{
				return _revisionKind;
			}
		}

		/// <summary>
		/// Revision point used when resolving relationships; OnLoad defaults it to this row's own
		/// revision point, and changing it changes what ContextElement and HierarchicalQuery return
		/// on their next read.
		/// </summary>
		public virtual long ContextRevisionPointId
		{
			get; set;
		}

		/// <summary>
		/// Id of the entity this revision belongs to, as opposed to Id, which identifies the
		/// revision row itself.
		/// </summary>
		public virtual long OriginalId
		{
			get
			{
				return this.HierarchicalQueryContextElementId;
			}
		}

		public virtual System.Guid Cuid
		{
			get
			{
				return _cuid;
			}
		}

		/// <summary>
		/// The only flag with a setter, so callers can mark a revision as a stub for a deletion
		/// after it is loaded.
		/// </summary>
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

		public virtual System.Guid Uuid
		{
			get
			{
				return _uuid;
			}
		}

		public virtual bool Stub
		{
			get
			{
				return _stub;
			}
		}

		public virtual long HierarchicalQueryContextElementRevisionPointId
		{
			get
			{
				return _hierarchicalQueryContextElementRevisionPointId;
			}
		}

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
				return this.HierarchicalQueryContextElementRevisionPointId;
			}
		}

		/// <summary>
		/// Has no backing field, so every read runs a new lookup at the current
		/// ContextRevisionPointId.
		/// </summary>
		public virtual IElementRevision ContextElement
		{
			get
			{
				return GetContextElement(this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Resolves the context element revision for the stored _contextElement key as of the given
		/// revision point, so callers can look at the relationship at a point other than
		/// ContextRevisionPointId.
		/// </summary>
		public virtual IElementRevision GetContextElement(long contextRevisionPointId)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._contextElement, contextRevisionPointId);
		}

		public virtual HierarchicalQueryRevision HierarchicalQuery
		{
			get
			{
				return GetHierarchicalQuery(this.ContextRevisionPointId);
			}
		}

		public virtual HierarchicalQueryRevision GetHierarchicalQuery(long contextRevisionPointId)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision>(this._session, "IElementRevision", "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", this._hierarchicalQuery, contextRevisionPointId);
		}

		/// <summary>
		/// Identity is the revision row Id alone, so two unsaved instances that both still have Id
		/// 0 count as equal; the as-cast also lets a subclass instance match.
		/// </summary>
		public override bool Equals(object obj)
		{
			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision item = obj as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision;

			if ((object)item == null)
			{
				return false;
			}

			return this.Id == item.Id;
		}

		/// <summary>
		/// Casts to object so the null checks do not recurse into this operator: both null gives
		/// true, exactly one null gives false, otherwise Equals decides.
		/// </summary>
		public static bool operator ==(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision item1, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision item2)
		{
			if ((object)item1 != null)
				return item1.Equals(item2);
			if ((object)item2 != null)
				return false;

			return true;
		}

		public static bool operator !=(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision item1, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Hashes only the type name and Id, for example the type name followed by "|42", which
		/// keeps it consistent with Equals.
		/// </summary>
		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryContextElementRevision" + "|" + this.Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// Runs when NHibernate loads the row; the session must be stored first because the
		/// relationship getters depend on it.
		/// </summary>
		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			if (this._session != s)
				this._session = s;

			this.ContextRevisionPointId = this._hierarchicalQueryContextElementRevisionPointId;
		}

		/// <summary>
		/// Returning Veto stops NHibernate from inserting the row; insertion goes ahead only when a
		/// RiaSession is found and its Mode has the AllowRevisionAdd bit.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			Ixtevo.RiaFramework.RiaServices.RiaSession session;
			if (!Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out session) || (session.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionAdd) == 0)
				return NHibernate.Classic.LifecycleVeto.Veto;

			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Same gate as OnSave, but it checks the AllowRevisionUpdate bit, so a mode that allows
		/// adding alone still blocks updates.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			Ixtevo.RiaFramework.RiaServices.RiaSession session;
			if (!Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out session) || (session.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionUpdate) == 0)
				return NHibernate.Classic.LifecycleVeto.Veto;

			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Deletion requires the AllowRevisionDelete bit.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			Ixtevo.RiaFramework.RiaServices.RiaSession session;
			if (!Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out session) || (session.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionDelete) == 0)
				return NHibernate.Classic.LifecycleVeto.Veto;

			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Returns the stored key wrapped as a nullable value; the backing field is a plain long
		/// here, so the result is never null.
		/// </summary>
		public virtual System.Nullable<long> GetContextElementId()
		{
			return this._contextElement;
		}

		public virtual System.Nullable<long> GetHierarchicalQueryId()
		{
			return this._hierarchicalQuery;
		}

		/// <summary>
		/// Same lookup as GetContextElement(long), but fixed to ContextRevisionPointId, with the
		/// given revision cache passed through to the service.
		/// </summary>
		public virtual IElementRevision GetContextElement(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision>(this._session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", this._contextElement, this.ContextRevisionPointId, entityRevisionCache);
		}

		public virtual HierarchicalQueryRevision GetHierarchicalQuery(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision>(this._session, "IElementRevision", "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", this._hierarchicalQuery, this.ContextRevisionPointId, entityRevisionCache);
		}
	}
}
