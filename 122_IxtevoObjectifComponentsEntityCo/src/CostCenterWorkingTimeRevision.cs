namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions{
using System;
using System.Collections;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

#region Extension class 'CostCenterWorkingTimeRevisionExtension'
/// <summary>
/// Extension methods that read the revision history of a CostCenterWorkingTime entity. Each
/// overload taking a RiaSession only unwraps it to the NHibernate session and delegates, so
/// argument checks and the query call live in the ISession overloads.
/// </summary>
public static class CostCenterWorkingTimeRevisionExtension
{
	#region Query methods
	
	/// <summary>
	/// Returns a representation of the specified Entities.CostCenterWorkingTime entity at the specified RevisionPointId.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterWorkingTime entity to query a revision for.</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="revisionPointId">The ID of the RevisionPoint to query a revision for.</param>
	/// <returns>A revision of the Entities.CostCenterWorkingTime entity valid at the specified RevisionPointId.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterWorkingTimeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime entity, RiaSession session, long revisionPointId)
	{
		// This overload does not check the RiaSession for null before unwrapping it. The entity
		// check happens only in the ISession overload it calls.
		ISession sess = session.GetNHibernateSession();
		
		return GetRevisionByRevisionPointId(entity, sess, revisionPointId);

	}

	/// <summary>
	/// Returns a representation of the specified Entities.CostCenterWorkingTime entity at the specified RevisionPointId.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterWorkingTime entity to query a revision for.</param>
	/// <param name="session">The NHibernate session used do query the database for revision.</param>
	/// <param name="revisionPointId">The ID of the RevisionPoint to query a revision for.</param>
	/// <returns>A revision of the Entities.CostCenterWorkingTime entity valid at the specified RevisionPointId.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterWorkingTimeRevision GetRevisionByRevisionPointId(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime entity, ISession session, long revisionPointId)
	{
		// ArgumentException is thrown rather than ArgumentNullException, as the documented
		// contract states. Callers catching the narrower type will not see it.
		if (entity == null) throw new System.ArgumentException("Entity cannot be null.", "entity");

		// The lookup is keyed by the entity's database Id, not its Uuid. The last three strings
		// name the revision type and its id and revision point columns, and must match the mapping
		// of CostCenterWorkingTimeRevision or the query finds nothing.
		return RevisionQueryService.GetRevisionByRevisionPointId<CostCenterWorkingTimeRevision>(session, "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeId", "CostCenterWorkingTimeRevisionPointId", entity.Id, revisionPointId);
	}

	/// <summary>
	/// Returns a list of all revisions for the Entities.CostCenterWorkingTime entity, that are alive between the specified RevisionPoint.Time's The list may be empty but not null.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterWorkingTime entity to query revisions for.</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="startRevisionTime">The start time used for querying revisions.</param>
	/// <param name="endRevisionTime">The end time used for querying revisions.</param>
	/// <returns>A list of all revisions for the Entities.CostCenterWorkingTime entity, that are alive between the specified RevisionPoint.Time's The list may be empty but not null.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> or <paramref name="session"/> parameter is null.</exception>
	public static System.Collections.ObjectModel.ReadOnlyCollection<CostCenterWorkingTimeRevision> GetRevisionsByRevisionTime(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime entity, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
	{
		// Both checks run before anything touches the session, so a null argument never reaches
		// the query service.
		if (entity == null) throw new System.ArgumentException("Entity cannot be null.", "entity");
		if (session == null) throw new System.ArgumentException("RiaSession cannot be null.", "session");

		// Unlike the point and last-revision lookups, this query is keyed by the entity's Uuid
		// rather than its Id. It therefore needs no entity id column name, only the revision point
		// column used to filter by time.
		return RevisionQueryService.GetRevisionsByRevisionTime<CostCenterWorkingTimeRevision>(session.GetNHibernateSession(), "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeRevisionPointId", entity.Uuid, startRevisionTime, endRevisionTime);
	}
	
	/// <summary>
	/// Returns the last revision of the specified Entities.CostCenterWorkingTime entity.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterWorkingTime entity to query a revision for.</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <returns>The last revision of the Entities.CostCenterWorkingTime entity.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterWorkingTimeRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime entity, RiaSession session)
	{
		// Same unwrap-and-delegate pattern as the point lookup. A null RiaSession is not checked
		// here.
		ISession sess = session.GetNHibernateSession();
		
		return GetLastRevision(entity, sess);

	}

	/// <summary>
	/// Returns the last revision of the specified Entities.CostCenterWorkingTime entity.
	/// </summary>
	/// <param name="entity">The Entities.CostCenterWorkingTime entity to query a revision for.</param>
	/// <param name="session">The session hibernate session to use for querying the last revision.</param>
	/// <returns>The last revision of the Entities.CostCenterWorkingTime entity.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="entity"/> parameter is null.</exception>
	/// <exception cref="System.InvalidOperationException">Occurs when multiple revisions are found.</exception>
	public static CostCenterWorkingTimeRevision GetLastRevision(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime entity, ISession session)
	{
		if (entity == null) throw new System.ArgumentException("Entity cannot be null.", "entity");

		// Keyed by entity.Id, like the point lookup. The documented InvalidOperationException on
		// several matches comes from the query service.
		return RevisionQueryService.GetLastRevision<CostCenterWorkingTimeRevision>(session, "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeId", "CostCenterWorkingTimeRevisionPointId", entity.Id);
	}

	/// <summary>
	/// Returns a list of Entities.CostCenterWorkingTime entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenterWorkingTime entity specifying the Entities.CostCenterWorkingTime entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenterWorkingTime entities which have been deleted between the given RevisionPoint ids.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="session"/> is null.</exception>
	public static System.Collections.Generic.IEnumerable<CostCenterWorkingTimeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime entity, RiaSession session, Guid systemUuid)
	{
		// The default start revision point is 0, so every deleted entity of this type for the
		// given system is returned.
		if (session == null) throw new System.ArgumentException("RiaSession cannot be null.", "session");
		// This calls the RiaSession overload with a start point, which checks the session again
		// before unwrapping it.
		return GetDeletedEntities(entity, session, 0, systemUuid);
	}

	/// <summary>
	/// Returns a list of Entities.CostCenterWorkingTime entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenterWorkingTime entity specifying the Entities.CostCenterWorkingTime entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenterWorkingTime entities which have been deleted between the given RevisionPoint ids.</returns>
	public static System.Collections.Generic.IEnumerable<CostCenterWorkingTimeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime entity, ISession session, Guid systemUuid)
	{
		// The start point defaults to 0, as in the RiaSession variant. There is no null check on
		// the session here.
		return GetDeletedEntities(entity, session, 0, systemUuid);
	}
	
	/// <summary>
	/// Returns a list of Entities.CostCenterWorkingTime entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenterWorkingTime entity specifying the Entities.CostCenterWorkingTime entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="startRevisionPointId">The first RevisionPoint id.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenterWorkingTime entities which have been deleted between the given RevisionPoint ids.</returns>
	/// <exception cref="System.ArgumentException">Occurs when the <paramref name="session"/> is null.</exception>
	public static System.Collections.Generic.IEnumerable<CostCenterWorkingTimeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime entity, RiaSession session, long startRevisionPointId, Guid systemUuid)
	{
		// The check must come before GetNHibernateSession is called, which dereferences the
		// session.
		if (session == null) throw new System.ArgumentException("RiaSession cannot be null.", "session");
		return GetDeletedEntities(entity, session.GetNHibernateSession(), startRevisionPointId, systemUuid);
	}
	
	/// <summary>
	/// Returns a list of Entities.CostCenterWorkingTime entities which have been deleted between the given RevisionPoint ids.
	/// </summary>
	/// <param name="entity">An Entities.CostCenterWorkingTime entity specifying the Entities.CostCenterWorkingTime entity type of which to delete entities</param>
	/// <param name="session">The session used do query the database for revision.</param>
	/// <param name="startRevisionPointId">The first RevisionPoint id.</param>
	/// <param name="systemUuid">The System Uuid.</param>
	/// <returns>A list of Entities.CostCenterWorkingTime entities which have been deleted between the given RevisionPoint ids.</returns>
	public static System.Collections.Generic.IEnumerable<CostCenterWorkingTimeRevision> GetDeletedEntities(this Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime entity, ISession session, long startRevisionPointId, Guid systemUuid)
	{
		// The entity argument is not passed on. It only selects this overload through extension
		// dispatch, so any instance of the type, even a transient one, gives the same result.
		return RevisionQueryService.GetDeletedEntities<CostCenterWorkingTimeRevision>(session, "CostCenterWorkingTimeRevision", "CostCenterWorkingTimeRevisionPointId", startRevisionPointId, systemUuid);
	}
	
	#endregion
}
#endregion


#region Revision class 'CostCenterWorkingTimeRevision'
/// <summary>
/// Represents an revision of the Entities.CostCenterWorkingTime Entity in the Database.
/// </summary>
[RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterWorkingTime))]
public class CostCenterWorkingTimeRevision : ILifecycle, IRevision{

	/// <summary>
	/// NHibernate fills the fields of this class directly, and every public property is read-only
	/// apart from ContextRevisionPointId and DeletedRevisionStub. Renaming a field without changing
	/// the mapping leaves it at its default value.
	/// </summary>
	private long _id;
	/// <summary>
	/// The ID of the Entities.CostCenterWorkingTime Entity that this revision refers to.
	/// All revisions of the same Entities.CostCenterWorkingTime entity share this ID.
	/// </summary>
	public virtual long Id { get { return _id; } }


	private long _costCenterWorkingTimeId;
	/// <summary>
	/// The ID of the Entities.CostCenterWorkingTime Entity that this revision refers to.
	/// </summary>
	public virtual long CostCenterWorkingTimeId 
	{ 
		// This value is the id that OriginalId exposes to IRevision consumers.
		get { return _costCenterWorkingTimeId; }
	}


	private long _version;
	/// <summary>
	/// The Version of the Entities.CostCenterWorkingTime Entity that this revision refers to.
	/// </summary>
	public virtual long Version { get { return _version; } }

	private long _entityVersion;
	/// <summary>
	/// The version of the entity represented by this revision.
	/// </summary>
	public virtual long EntityVersion { get { return _entityVersion; } }

	private EntityRevisionKind _revisionKind;
	/// <summary>
	/// The revision kind (Added, Updated, Deleted) of the entity represented by this revision.
	/// </summary>
	public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }

	/// <summary>
	/// The id of revision point to use when accessing relationships.
	/// </summary>
	public virtual long ContextRevisionPointId { get; set; }

	/// <summary>
	/// The id of the entity represented by this revision.
	/// </summary>
	public virtual long OriginalId
	{
		// IRevision consumers read the entity id through OriginalId. It must stay in step with the
		// CostCenterWorkingTimeId column named in the extension queries.
		get { return CostCenterWorkingTimeId; }
	}

	private bool _deletedRevisionStub;
	/// <summary>
	/// For internal use only
	/// </summary>
	public virtual bool DeletedRevisionStub
	{
		// This is the only mutable flag besides the context point. Its setter lets callers mark a
		// revision produced for a deletion without a database write.
		get { return _deletedRevisionStub; }
		set { _deletedRevisionStub = value; }
	}

	private long _costCenterWorkingTimeRevisionPointId;
	/// <summary>
	/// The ID of the RevisionPoint in which this revision was created.
	/// </summary>
	public virtual long CostCenterWorkingTimeRevisionPointId 
	{ 
		// OnLoad copies this value into ContextRevisionPointId. Relationship getters therefore
		// resolve to the same point in time unless a caller changes the context.
		get { return _costCenterWorkingTimeRevisionPointId; }
	}

	private bool _stub;
	/// <summary>
	/// Indicates whether this revision is null in the context of RevisionPoint Id. This may happen in
	/// multiple scenarios, please see the Developers Guide for an explanation.
	/// </summary>
	public virtual bool Stub { get { return _stub; } }


	private System.Guid _uuid;
	/// <summary>
	/// The UUID of the Entities.CostCenterWorkingTime Entity that this revision refers to.
	/// </summary>
	public virtual System.Guid Uuid { get { return _uuid; } }

	/// <summary>
	/// The ID of the RevisionPoint that defines the revision context.
	/// </summary>
	public virtual long RevisionPointId { get { return CostCenterWorkingTimeRevisionPointId; } }


	private System.Guid _ouid;
	/// <summary>
	/// Unique ID of owning &lt;see cref=&quot;Company&quot;/&gt;.
	/// </summary>
	public virtual System.Guid Ouid { get { return _ouid; } }

	private System.Guid _cuid;
	/// <summary>
	/// Unique ID generated by the creator.
	/// </summary>
	public virtual System.Guid Cuid { get { return _cuid; } }


	private System.DateTime _date;
	/// <summary>
	/// Date from revision point creator.
	/// </summary>
	public virtual System.DateTime Date { get { return _date; } }


	/// <summary>
	/// The value is stored as a long with no unit conversion. Any unit comes from the mapped
	/// column.
	/// </summary>
	private long _workingTime;
	/// <summary>
	/// Working time.
	/// </summary>
	public virtual long WorkingTime { get { return _workingTime; } }


	private double _internalCosts;
	/// <summary>
	/// Internal cost.
	/// </summary>
	public virtual double InternalCosts { get { return _internalCosts; } }


	private double _externalCosts;
	/// <summary>
	/// External cost.
	/// </summary>
	public virtual double ExternalCosts { get { return _externalCosts; } }

	/// <summary>
	/// Default constructor. For internal use only.
	/// </summary>
	public CostCenterWorkingTimeRevision() {}


	#region Relations

	/// <summary>
	/// Only the referenced User's id is held. The User revision itself is fetched on every access,
	/// with no caching in this class.
	/// </summary>
	protected long              _user;

	/// <summary>
	/// Gets the User.Security.UserRevision revision referenced in the context of the same RevisionPoint as this revision.
	/// </summary>
	/// <returns>Revision of User.Security.User referenced by this Entities.CostCenterWorkingTimeRevision revision.</returns>
	public virtual UserRevision User
	{
		// Each read of this property runs a query. _session is set only in OnLoad, so an instance
		// built with the public constructor has no session to query with. The
		// ContextRevisionPointId setter changes which User revision is returned.
		get { return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision>(this._session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, ContextRevisionPointId); }
	}

	/// <summary>
	/// Gets the User.Security.UserRevision revision referenced in the context of the RevisionPoint specified by the parameter contextRevisionPointId.
	/// </summary>
	/// <param name="contextRevisionPointId">Database id of RevisionPoint that will serve as the context for performing the query.</param>
	/// <returns>Revision of User.Security.User referenced by this Entities.CostCenterWorkingTimeRevision revision.</returns>
	public virtual UserRevision GetUser( long contextRevisionPointId)
	{
		// This overload ignores ContextRevisionPointId and resolves the User as of the given
		// point. For example, passing 40 gives the User revision valid at point 40, even if this
		// revision belongs to point 25.
		return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision>(this._session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, contextRevisionPointId);
	}

	/// <summary>
	/// Gets the User.Security.UserRevision revision referenced in the context of the same RevisionPoint as this revision.
	/// </summary>
	/// <param name="entityRevisionCache">A cache for fetched revisions. Pass along the same instance for each call.</param>
	/// <returns>Revision of User.Security.User referenced by this Entities.CostCenterWorkingTimeRevision revision.</returns>
	public virtual UserRevision GetUser(IEntityRevisionCache entityRevisionCache)
	{
		// This uses the current context point, as the property does, but routes through the cache.
		// Reusing one cache across many revisions avoids repeated lookups of the same User.
		return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision>(this._session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _user, ContextRevisionPointId, entityRevisionCache);
	}



	/// <summary>
	/// This holds the referenced CostCenter id. It is resolved lazily, like _user.
	/// </summary>
	protected long              _costCenter;

	/// <summary>
	/// Gets the Entities.CostCenterRevision revision referenced in the context of the same RevisionPoint as this revision.
	/// </summary>
	/// <returns>Revision of Entities.CostCenter referenced by this Entities.CostCenterWorkingTimeRevision revision.</returns>
	public virtual CostCenterRevision CostCenter
	{
		// Each read queries the database, using ContextRevisionPointId as the point in time.
		get { return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCenterRevision>(this._session, "IElementRevision", "CostCenterRevision", "CostCenterId", "CostCenterRevisionPointId", _costCenter, ContextRevisionPointId); }
	}

	/// <summary>
	/// Gets the Entities.CostCenterRevision revision referenced in the context of the RevisionPoint specified by the parameter contextRevisionPointId.
	/// </summary>
	/// <param name="contextRevisionPointId">Database id of RevisionPoint that will serve as the context for performing the query.</param>
	/// <returns>Revision of Entities.CostCenter referenced by this Entities.CostCenterWorkingTimeRevision revision.</returns>
	public virtual CostCenterRevision GetCostCenter( long contextRevisionPointId)
	{
		// The explicit point takes precedence over ContextRevisionPointId for this call only. The
		// stored context is not changed.
		return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCenterRevision>(this._session, "IElementRevision", "CostCenterRevision", "CostCenterId", "CostCenterRevisionPointId", _costCenter, contextRevisionPointId);
	}

	/// <summary>
	/// Gets the Entities.CostCenterRevision revision referenced in the context of the same RevisionPoint as this revision.
	/// </summary>
	/// <param name="entityRevisionCache">A cache for fetched revisions. Pass along the same instance for each call.</param>
	/// <returns>Revision of Entities.CostCenter referenced by this Entities.CostCenterWorkingTimeRevision revision.</returns>
	public virtual CostCenterRevision GetCostCenter(IEntityRevisionCache entityRevisionCache)
	{
		// Pass one cache instance across calls, as the parameter doc asks, so the same CostCenter
		// revision is not fetched twice.
		return RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCenterRevision>(this._session, "IElementRevision", "CostCenterRevision", "CostCenterId", "CostCenterRevisionPointId", _costCenter, ContextRevisionPointId, entityRevisionCache);
	}



	#endregion

	#region Data Access methods

	/// <summary>
	/// Overloaded. Compares this CostCenterWorkingTimeRevision entity with the other entity. 
	/// </summary>
	/// <param name="obj">The object to compare this entity to.</param>
	/// <returns>True if the objects are equal else false.</returns>
	public override bool Equals(object obj)
	{
		// Equality is by Id alone. A subclass or proxy still matches through the as cast. Any
		// other type, and null, is unequal.
		CostCenterWorkingTimeRevision item = obj as CostCenterWorkingTimeRevision;
		
		if (item == null)
		{
			return false;
		}
		
		// Values such as Version, RevisionKind or the payload fields are not compared, so two
		// instances with the same Id are equal even if their loaded state differs.
		return  (this.Id == item.Id);
	}
	
	/// <summary>
	/// Compares the CostCenterWorkingTimeRevision1 with the CostCenterWorkingTimeRevision2 entity. 
	/// </summary>
	/// <param name="item1">The first entity.</param>
	/// <param name="item2">The second entity.</param>
	/// <returns>True if the CostCenterWorkingTimeRevision entities are equal else false.</returns>
	public static bool operator ==(CostCenterWorkingTimeRevision item1, CostCenterWorkingTimeRevision item2)
	{
		// The cast to object avoids calling this operator recursively. Two nulls are equal, and
		// null against an instance is not.
		if ((object)item1 == null)
		{
			return (object)item2 == null;
		}			

		return item1.Equals(item2);
	}


	/// <summary>
	/// Compares the CostCenterWorkingTimeRevision1 with the CostCenterWorkingTimeRevision2 entity. 
	/// </summary>
	/// <param name="item1">The first entity.</param>
	/// <param name="item2">The second entity.</param>
	/// <returns>True if the CostCenterWorkingTimeRevision entities are <b>not</b> equal else false.</returns>
	public static bool operator !=(CostCenterWorkingTimeRevision item1, CostCenterWorkingTimeRevision item2)
	{
		// This is defined through == so the two operators can never disagree.
		return !(item1 == item2);
	}

	/// <summary>
	/// The hash is built from the same Id that Equals uses, so equal revisions always hash alike.
	/// The prefix only separates this type's strings from other types'.
	/// </summary>
	public override int GetHashCode()
	{
		return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCenterWorkingTimeRevision|" + this.Id.ToString()).GetHashCode();
	}

	/// <summary>
	/// The session that loaded this revision, kept for the relationship getters. It stays null
	/// until OnLoad runs.
	/// </summary>
	protected ISession          _session;
	/// <summary>
	/// Called when NHibernate has loaded data into the entity model - the body is executed.
	/// </summary>
	/// <param name="s">The NHibernate session.</param>
	/// <param name="id">The ID of the entity</param>
	void ILifecycle.OnLoad(ISession s, object id)
	{
		// The session is stored only when it differs from the one already held.
		if (this._session != s) this._session = s;
		// This resets the relationship context to the revision's own point on every load. Any
		// context a caller set on an earlier load is overwritten.
		ContextRevisionPointId = this._costCenterWorkingTimeRevisionPointId;
	}

	/// <summary>
	/// Called when NHibernate is about to save the revision.
	/// </summary>
	/// <param name="s">The NHibernate session.</param>
	LifecycleVeto ILifecycle.OnSave(ISession s)
	{
		// Creation is vetoed when the NHibernate session has no RiaSession attached or its mode
		// lacks AllowRevisionCreate. History rows are never written through an ordinary session.
		RiaSession riaSession;
		// Mode is a flag set, and a zero result from the AND means the create flag is missing.
		// With both AllowRevisionCreate and AllowRevisionUpdate set, this test passes.
		if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionCreate) == 0)
			return LifecycleVeto.Veto;
		return LifecycleVeto.NoVeto;
	}

	/// <summary>
	/// Called when NHibernate is about to update the revision.
	/// </summary>
	/// <param name="s">The NHibernate session.</param>
	LifecycleVeto ILifecycle.OnUpdate(ISession s)
	{
		RiaSession riaSession;
		// Same gate as OnSave, but for the AllowRevisionUpdate flag. Having the create flag alone
		// does not allow updates.
		if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
			return LifecycleVeto.Veto;
		return LifecycleVeto.NoVeto;
	}

	/// <summary>
	/// Returns the ID of the &lt;see cref=&quot;UserRevision&quot;/&gt;, revisioned version of the &lt;see cref=&quot;Ixtevo.Objectif.Components.EntityComponent.Entities.User&quot;/&gt; entity referenced by this revision.
	/// </summary>
	/// <remarks>Calling this method does not result in additional queries to the database.</remarks>
	public virtual long? GetUserId()
	{
		// The backing field is a non-nullable long, so this return is never null here. The id is
		// read without a database query.
		return _user;
	}


	/// <summary>
	/// Called when NHibernate is about to delete the revision.
	/// </summary>
	/// <param name="s">The NHibernate session.</param>
	LifecycleVeto ILifecycle.OnDelete(ISession s)
	{
		RiaSession riaSession;
		// Deletion needs its own flag, AllowRevisionDelete. The same rule applies: no attached
		// RiaSession means a veto.
		if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
			return LifecycleVeto.Veto;
		return LifecycleVeto.NoVeto;
	}


	/// <summary>
	/// Returns the ID of the &lt;see cref=&quot;CostCenterRevision&quot;/&gt;, revisioned version of the &lt;see cref=&quot;Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter&quot;/&gt; entity referenced by this revision.
	/// </summary>
	/// <remarks>Calling this method does not result in additional queries to the database.</remarks>
	public virtual long? GetCostCenterId()
	{
		// Returns the stored CostCenter id with no query. It is never null, for the same reason as
		// GetUserId.
		return _costCenter;
	}


	#endregion
}
#endregion
}
