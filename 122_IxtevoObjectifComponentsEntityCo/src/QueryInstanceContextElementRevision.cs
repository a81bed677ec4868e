/*
 * Holds one stored revision of a query instance context element and lets it reach two related
 * revisions, an element and a query instance, as of a chosen revision point. NHibernate fills the
 * private fields and calls OnLoad, which keeps the session and sets ContextRevisionPointId to this
 * row's own point. Each relationship then has a property that uses that point, an overload taking
 * an explicit point, and an overload taking a revision cache, all passing the stored id to
 * RevisionQueryService. The lifecycle callbacks veto writes unless the session's RiaSession mode
 * grants the matching permission.
 */
using System;

using NHibernate;
using NHibernate.Type;
using NHibernate.Classic;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
/// <summary>
/// Ties this revision type to the QueryInstanceContextElement entity it records.
/// </summary>
[RevisionedEntityType(typeof(QueryInstanceContextElement))]
public class QueryInstanceContextElementRevision : ILifecycle, IRevision
{
	#region NHibernate Mapped Properties

	private long _id;
	public virtual long Id
	{
		get { return _id; }
	}
	private long _queryInstanceContextElementId;
	public virtual long QueryInstanceContextElementId
	{
		get { return _queryInstanceContextElementId; }
	}
	private long _version;
	public virtual long Version
	{
		get { return _version; }
	}

	public QueryInstanceContextElementRevision()
	{
	}
	private long _entityVersion;
	public virtual long EntityVersion
	{
		get { return _entityVersion; }
	}
	private EntityRevisionKind _revisionKind;
	public virtual EntityRevisionKind RevisionKind
	{
		get { return _revisionKind; }
	}
	/// <summary>
	/// Point at which Element and QueryInstance are resolved; both read it on every call, so
	/// changing it moves later lookups to another point.
	/// </summary>
	public virtual long ContextRevisionPointId
	{
		get;
		set;
	}
	/// <summary>
	/// Generic IRevision name for the id of the entity this revision belongs to.
	/// </summary>
	public virtual long OriginalId
	{
		get { return this.QueryInstanceContextElementId; }
	}
	/// <summary>
	/// The only mapped value with a public setter here.
	/// </summary>
	private bool _deletedRevisionStub;
	public virtual bool DeletedRevisionStub
	{
		get { return _deletedRevisionStub; }
		set { _deletedRevisionStub = value; }
	}
	private Guid _uuid;
	public virtual Guid Uuid
	{
		get { return _uuid; }
	}
	private Guid _cuid;
	public virtual Guid Cuid
	{
		get { return _cuid; }
	}
	private bool _stub;
	public virtual bool Stub
	{
		get { return _stub; }
	}
	private long _queryInstanceContextElementRevisionPointId;
	public virtual long QueryInstanceContextElementRevisionPointId
	{
		get { return _queryInstanceContextElementRevisionPointId; }
	}
	private Guid _ouid;
	public virtual Guid Ouid
	{
		get { return _ouid; }
	}

	/// <summary>
	/// Nullable id of the related element, so this link may be absent; GetElementId returns it as
	/// stored.
	/// </summary>
	protected long? _element;
	public virtual long RevisionPointId
	{
		get {
					return this.QueryInstanceContextElementRevisionPointId;
				}
	}
	/// <summary>
	/// Resolves the element revision on each read through the IElementRevision type, with the
	/// session from OnLoad and the current ContextRevisionPointId.
	/// </summary>
	public virtual IElementRevision Element
	{
		get {
			return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session,
					"IElementRevision",
					"IElementRevision",
					"IElementId",
					"IElementRevisionPointId",
					_element,
					ContextRevisionPointId);
		}
	}

	/// <summary>
	/// Same element lookup at a caller-given point, without touching ContextRevisionPointId.
	/// </summary>
	public virtual IElementRevision GetElement(long contextRevisionPointId)
	{
		return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session,
				"IElementRevision",
				"IElementRevision",
				"IElementId",
				"IElementRevisionPointId",
				_element,
				contextRevisionPointId);
	}

	/// <summary>
	/// Stored id of the related query instance; a plain long, so GetQueryInstanceId never returns
	/// null.
	/// </summary>
	protected long _queryInstance;
	/// <summary>
	/// Resolves the query instance revision on each read at the current ContextRevisionPointId.
	/// </summary>
	public virtual QueryInstanceRevision QueryInstance
	{
		get {
			return RevisionQueryService.GetInverseRelationshipRevision<QueryInstanceRevision>(_session,
					"IElementRevision",
					"QueryInstanceRevision",
					"QueryInstanceId",
					"QueryInstanceRevisionPointId",
					_queryInstance,
					ContextRevisionPointId);
		}
	}

	/// <summary>
	/// Same query instance lookup at a caller-given point.
	/// </summary>
	public virtual QueryInstanceRevision GetQueryInstance(long contextRevisionPointId)
	{
		return RevisionQueryService.GetInverseRelationshipRevision<QueryInstanceRevision>(_session,
				"IElementRevision",
				"QueryInstanceRevision",
				"QueryInstanceId",
				"QueryInstanceRevisionPointId",
				_queryInstance,
				contextRevisionPointId);
	}


	#endregion

	#region NHibernate SYSTEMUUID extensions

	/// <summary>
	/// Revisions are equal only when their Id values match; no other field is compared.
	/// </summary>
	public override bool Equals(object obj)
	{
		QueryInstanceContextElementRevision item = obj as QueryInstanceContextElementRevision;
		if ((object)item == null)
		{
			return false;
		}
		return this.Id == item.Id;
	}
	public static bool operator ==(QueryInstanceContextElementRevision item1, QueryInstanceContextElementRevision item2)
	{
		// Casting to object keeps this from calling itself; two nulls are equal, and a null never
		// equals a non-null.
		return (object)item1 != null ? item1.Equals(item2) : (object)item2 == null;
	}
	public static bool operator !=(QueryInstanceContextElementRevision item1, QueryInstanceContextElementRevision item2)
	{
		return !(item1 == item2);
	}
	public override int GetHashCode()
	{
		// Hashes the type name plus Id, e.g. Id 7 gives a string ending in
		// "QueryInstanceContextElementRevision|7", so equal revisions hash alike.
		return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.QueryInstanceContextElementRevision|" + this.Id.ToString()).GetHashCode();
	}

	#endregion

		#region ILifecycle Members

	/// <summary>
	/// Stays null until OnLoad runs; every relationship lookup passes it on.
	/// </summary>
	protected NHibernate.ISession _session;
	void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
	{
		if (_session != s)
		{
			_session = s;
		}
		// Makes navigation from a freshly loaded revision start at its own revision point.
		ContextRevisionPointId = this._queryInstanceContextElementRevisionPointId;
	}

	NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
	{
		// A session with no RiaSession behind it is always vetoed; otherwise the save passes only
		// when Mode contains AllowRevisionOnSave.
		if (!s.TryGetRiaSession(out RiaSession session))
			return LifecycleVeto.Veto;
		return (session.Mode & RiaSessionMode.AllowRevisionOnSave) == RiaSessionMode.AllowRevisionOnSave ? LifecycleVeto.NoVeto : LifecycleVeto.Veto;
	}

	NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
	{
		// Same rule as OnSave, checked against AllowRevisionOnUpdate.
		if (!s.TryGetRiaSession(out RiaSession session))
			return LifecycleVeto.Veto;
		return (session.Mode & RiaSessionMode.AllowRevisionOnUpdate) == RiaSessionMode.AllowRevisionOnUpdate ? LifecycleVeto.NoVeto : LifecycleVeto.Veto;
	}

	NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
	{
		// Same rule, checked against AllowRevisionOnDelete.
		if (!s.TryGetRiaSession(out RiaSession session))
			return LifecycleVeto.Veto;
		return (session.Mode & RiaSessionMode.AllowRevisionOnDelete) == RiaSessionMode.AllowRevisionOnDelete ? LifecycleVeto.NoVeto : LifecycleVeto.Veto;
	}

	#endregion

	public virtual long? GetElementId()
	{
		return this._element;
	}

	public virtual long? GetQueryInstanceId()
	{
		return this._queryInstance;
	}

	/// <summary>
	/// Cache-aware element lookup at ContextRevisionPointId; it hands entityRevisionCache to the
	/// query service.
	/// </summary>
	public virtual IElementRevision GetElement(IEntityRevisionCache entityRevisionCache)
	{
		return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session,
				"IElementRevision",
				"IElementRevision",
				"IElementId",
				"IElementRevisionPointId",
				_element,
				ContextRevisionPointId,
				entityRevisionCache);
	}

	/// <summary>
	/// Cache-aware query instance lookup at ContextRevisionPointId.
	/// </summary>
	public virtual QueryInstanceRevision GetQueryInstance(IEntityRevisionCache entityRevisionCache)
	{
		return RevisionQueryService.GetInverseRelationshipRevision<QueryInstanceRevision>(_session,
				"IElementRevision",
				"QueryInstanceRevision",
				"QueryInstanceId",
				"QueryInstanceRevisionPointId",
				_queryInstance,
				ContextRevisionPointId,
				entityRevisionCache);
	}

}
}
