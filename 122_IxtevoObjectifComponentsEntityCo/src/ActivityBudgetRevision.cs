/*
 * Holds one stored revision of an activity budget as a read-only record and lets it reach the
 * related activity revision as of a chosen revision point. NHibernate fills the private fields and
 * calls OnLoad, which keeps the session and sets ContextRevisionPointId to this row's own revision
 * point. The Activity property and the GetActivity overloads then pass that session, the stored
 * activity id and a point to RevisionQueryService. The lifecycle callbacks veto saves, updates and
 * deletes unless the session's RiaSession mode grants the matching permission.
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
/// Ties this revision type to the ActivityBudget entity it records.
/// </summary>
[RevisionedEntityType(typeof(ActivityBudget))]
public class ActivityBudgetRevision : ILifecycle, IRevision
{
	#region NHibernate Mapped Properties

	private long _id;
	public virtual long Id
	{
		get { return _id; }
	}
	private long _activityBudgetId;
	public virtual long ActivityBudgetId
	{
		get { return _activityBudgetId; }
	}
	private long _version;
	public virtual long Version
	{
		get { return _version; }
	}

	public ActivityBudgetRevision()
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
	/// Point in revision history at which related revisions are resolved; Activity reads it on
	/// every call, so changing it shifts later lookups to another point.
	/// </summary>
	public virtual long ContextRevisionPointId
	{
		get;
		set;
	}
	/// <summary>
	/// Generic IRevision name for the id of the budget entity this revision belongs to.
	/// </summary>
	public virtual long OriginalId
	{
		get { return this.ActivityBudgetId; }
	}
	private Guid _uuid;
	public virtual Guid Uuid
	{
		get { return _uuid; }
	}
	private bool _deletedRevisionStub;
	public virtual bool DeletedRevisionStub
	{
		get { return _deletedRevisionStub; }
		set { _deletedRevisionStub = value; }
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
	private long _activityBudgetRevisionPointId;
	public virtual long ActivityBudgetRevisionPointId
	{
		get { return _activityBudgetRevisionPointId; }
	}
	private Guid _ouid;
	public virtual Guid Ouid
	{
		get { return _ouid; }
	}
	public virtual long RevisionPointId
	{
		get {
					return this.ActivityBudgetRevisionPointId;
				}
	}
	private DateTime? _validFrom;
	public virtual DateTime? ValidFrom
	{
		get { return _validFrom; }
	}
	private DateTime? _validTo;
	public virtual DateTime? ValidTo
	{
		get { return _validTo; }
	}
	private double _budget;
	public virtual double Budget
	{
		get { return _budget; }
	}


	/// <summary>
	/// Stored id of the related activity; it is a plain long, so GetActivityId never returns null.
	/// </summary>
	protected long _activity;
	/// <summary>
	/// Resolves the activity revision anew on each read, using the session captured in OnLoad and
	/// the current ContextRevisionPointId.
	/// </summary>
	public virtual ActivityRevision Activity
	{
		get {
			return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session,
					"IElementRevision",
					"ActivityRevision",
					"ActivityId",
					"ActivityRevisionPointId",
					_activity,
					ContextRevisionPointId);
		}
	}

	/// <summary>
	/// Same lookup as Activity but at a caller-given point, leaving ContextRevisionPointId
	/// untouched.
	/// </summary>
	public virtual ActivityRevision GetActivity(long contextRevisionPointId)
	{
		return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session,
				"IElementRevision",
				"ActivityRevision",
				"ActivityId",
				"ActivityRevisionPointId",
				_activity,
				contextRevisionPointId);
	}


	#endregion

	#region NHibernate SYSTEMUUID extensions

	/// <summary>
	/// Revisions are equal only when their Id values match; no other field is compared.
	/// </summary>
	public override bool Equals(object obj)
	{
		ActivityBudgetRevision item = obj as ActivityBudgetRevision;
		if ((object)item == null)
		{
			return false;
		}
		return this.Id == item.Id;
	}
	public static bool operator ==(ActivityBudgetRevision item1, ActivityBudgetRevision item2)
	{
		// Casting to object keeps this from calling itself; two nulls are equal, and a null never
		// equals a non-null.
		return (object)item1 != null ? item1.Equals(item2) : (object)item2 == null;
	}
	public static bool operator !=(ActivityBudgetRevision item1, ActivityBudgetRevision item2)
	{
		return !(item1 == item2);
	}
	public override int GetHashCode()
	{
		// Builds the hash from the type name plus Id, e.g. Id 42 gives a string ending in
		// "ActivityBudgetRevision|42", so equal revisions hash alike.
		return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityBudgetRevision|" + this.Id.ToString()).GetHashCode();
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
		ContextRevisionPointId = this._activityBudgetRevisionPointId;
	}

	NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
	{
		// A session with no RiaSession behind it is always vetoed; otherwise the save passes only
		// when Mode contains AllowRevisionOnSave, so a mode holding only AllowRevisionOnUpdate
		// still vetoes it.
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

	public virtual long? GetActivityId()
	{
		return this._activity;
	}

	/// <summary>
	/// Cache-aware form of Activity, still at ContextRevisionPointId, that hands
	/// entityRevisionCache to the query service.
	/// </summary>
	public virtual ActivityRevision GetActivity(IEntityRevisionCache entityRevisionCache)
	{
		return RevisionQueryService.GetInverseRelationshipRevision<ActivityRevision>(_session,
				"IElementRevision",
				"ActivityRevision",
				"ActivityId",
				"ActivityRevisionPointId",
				_activity,
				ContextRevisionPointId,
				entityRevisionCache);
	}

}
}
