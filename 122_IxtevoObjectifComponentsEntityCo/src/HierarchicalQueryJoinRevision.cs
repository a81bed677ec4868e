/*
 * Represents one stored revision of a hierarchical query join, a node that can sit under a parent
 * query or a parent join and own further child joins. The class stores only raw foreign keys, and
 * none of its code assigns its private fields. Each relationship (context stereotype, derived
 * context stereotype, parent join, parent query, child joins) is resolved on demand through
 * RevisionQueryService. These lookups use the NHibernate session captured in OnLoad and a revision
 * point that OnLoad sets to the row's own revision point. Each relationship has a getter, an
 * overload taking an explicit revision point, and an overload taking a revision cache. Persistence
 * changes are vetoed unless the current RiaSession mode allows them.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// Links this revision class to the HierarchicalQueryJoin entity type whose revisions it
	/// records.
	/// </summary>
	[Ixtevo.RiaFramework.RiaEntityAttributes.RevisionedEntityTypeAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryJoin))]
	public class HierarchicalQueryJoinRevision:NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
	{
		/// <summary>
		/// These values are read back through getter-only properties; this class contains no
		/// assignment to them.
		/// </summary>
		private long _id;
		private long _hierarchicalQueryJoinId;
		private long _version;
		private long _entityVersion;
		private Ixtevo.RiaFramework.RiaEntityAttributes.EntityRevisionKind _revisionKind;
		private System.Guid _cuid;
		private bool _deletedRevisionStub;
		private System.Guid _uuid;
		private long _hierarchicalQueryJoinRevisionPointId;
		private bool _stub;
		private System.Guid _ouid;
		/// <summary>
		/// Plain text values of the join, returned unchanged by their properties.
		/// </summary>
		private string _navigationProperty;
		private string _entityOrWrapperTypeFullName;
		private string _sourceArtifactPropertyName;
		/// <summary>
		/// Nullable foreign keys of related rows; a null value is passed to the service unchanged,
		/// and these fields are also what the Get...Id methods return.
		/// </summary>
		protected System.Nullable<long> _contextStereoType;
		protected System.Nullable<long> _parentQueryJoin;
		protected System.Nullable<long> _parentQuery;
		/// <summary>
		/// Set in OnLoad and passed on every relationship lookup; an instance built with the
		/// constructor and never loaded passes a null session.
		/// </summary>
		protected NHibernate.ISession _session;
		/// <summary>
		/// The derived type name and derived stereotype key follow the same pattern as their
		/// non-derived counterparts but are stored separately.
		/// </summary>
		private string _derivedEntityOrWrapperTypeFullName;
		protected System.Nullable<long> _derivedContextStereoType;

		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		public virtual long HierarchicalQueryJoinId
		{
			get
			{
				return _hierarchicalQueryJoinId;
			}
		}

		public HierarchicalQueryJoinRevision()
		{
		}

		public virtual long Version
		{
			get
			{
				return _version;
			}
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
		/// Revision point at which every relationship getter resolves; OnLoad defaults it to this
		/// row's own revision point. Setting it, for example to an older point, changes what
		/// ContextStereoType, QueryJoins, ParentQueryJoin, ParentQuery and DerivedContextStereoType
		/// return on their next read.
		/// </summary>
		public virtual long ContextRevisionPointId
		{
			get; set;
		}

		/// <summary>
		/// Id of the entity this revision belongs to; this is also the value that child joins are
		/// matched on in GetQueryJoins.
		/// </summary>
		public virtual long OriginalId
		{
			get
			{
				return this.HierarchicalQueryJoinId;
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
		/// The only flag with a setter, so callers can mark the loaded revision as a stub for a
		/// deletion.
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

		public virtual long HierarchicalQueryJoinRevisionPointId
		{
			get
			{
				return _hierarchicalQueryJoinRevisionPointId;
			}
		}

		public virtual bool Stub
		{
			get
			{
				return _stub;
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
				return this.HierarchicalQueryJoinRevisionPointId;
			}
		}

		public virtual string NavigationProperty
		{
			get
			{
				return _navigationProperty;
			}
		}

		public virtual string EntityOrWrapperTypeFullName
		{
			get
			{
				return _entityOrWrapperTypeFullName;
			}
		}

		public virtual string SourceArtifactPropertyName
		{
			get
			{
				return _sourceArtifactPropertyName;
			}
		}

		/// <summary>
		/// Computed on each read; this class keeps no copy of the result.
		/// </summary>
		public virtual IStereoTypeRevision ContextStereoType
		{
			get
			{
				return GetContextStereoType(this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Looks up the stereotype revision for _contextStereoType as of the given revision point
		/// rather than ContextRevisionPointId.
		/// </summary>
		public virtual IStereoTypeRevision GetContextStereoType(long contextRevisionPointId)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, contextRevisionPointId);
		}

		/// <summary>
		/// QueryJoins defines children of the HierarchicalQueryJoin.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision> QueryJoins
		{
			get
			{
				// Each access runs a new collection lookup at the current ContextRevisionPointId
				// and returns a read-only collection.
				return GetQueryJoins(this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// QueryJoins defines children of the HierarchicalQueryJoin.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision> GetQueryJoins(long contextRevisionPointId)
		{
			// Queries in the other direction from the parent getters: it passes this join's own
			// entity id with the ParentQueryJoin relationship name, so children are found by their
			// reference back to this join.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision>(this._session, "HierarchicalQueryJoinRevision", "HierarchicalQueryJoinRevision", "HierarchicalQueryJoinId", "ParentQueryJoin", "HierarchicalQueryJoinRevisionPointId", this._hierarchicalQueryJoinId, contextRevisionPointId);
		}

		public virtual HierarchicalQueryJoinRevision ParentQueryJoin
		{
			get
			{
				// Together with QueryJoins this lets a caller walk the join tree up or down, with
				// both directions resolved at the same revision point.
				return GetParentQueryJoin(this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Resolves the parent join for _parentQueryJoin at the given revision point; the key may
		/// be null, and it is passed through unchanged.
		/// </summary>
		public virtual HierarchicalQueryJoinRevision GetParentQueryJoin(long contextRevisionPointId)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision>(this._session, "HierarchicalQueryJoinRevision", "HierarchicalQueryJoinRevision", "HierarchicalQueryJoinId", "HierarchicalQueryJoinRevisionPointId", this._parentQueryJoin, contextRevisionPointId);
		}

		public virtual HierarchicalQueryRevision ParentQuery
		{
			get
			{
				return GetParentQuery(this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Resolves the owning hierarchical query for _parentQuery, using the same
		/// HierarchicalQueryRevision lookup arguments as the context element class.
		/// </summary>
		public virtual HierarchicalQueryRevision GetParentQuery(long contextRevisionPointId)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision>(this._session, "IElementRevision", "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", this._parentQuery, contextRevisionPointId);
		}

		/// <summary>
		/// Equality rests on the revision row Id alone, so revisions that are still unsaved and
		/// share Id 0 compare equal.
		/// </summary>
		public override bool Equals(object obj)
		{
			Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision item = obj as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision;

			if ((object)item == null)
			{
				return false;
			}

			return this.Id == item.Id;
		}

		/// <summary>
		/// The object casts bypass this operator in the null checks: two nulls are equal, a null
		/// and a non-null are not, and otherwise Equals decides.
		/// </summary>
		public static bool operator ==(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision item1, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision item2)
		{
			if ((object)item1 != null)
				return item1.Equals(item2);
			if ((object)item2 != null)
				return false;

			return true;
		}

		public static bool operator !=(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision item1, Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision item2)
		{
			return !(item1 == item2);
		}

		/// <summary>
		/// Built from the type name plus "|" and Id, so equal revisions always hash alike.
		/// </summary>
		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision" + "|" + this.Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// Called by NHibernate after loading; it stores the session before the revision point so
		/// that later lookups have both.
		/// </summary>
		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			if (this._session != s)
				this._session = s;

			this.ContextRevisionPointId = this._hierarchicalQueryJoinRevisionPointId;
		}

		/// <summary>
		/// Inserting needs both a RiaSession obtainable from the NHibernate session and the
		/// AllowRevisionAdd bit in its Mode; if either is missing, the save is vetoed.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			Ixtevo.RiaFramework.RiaServices.RiaSession session;
			if (!Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out session) || (session.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionAdd) == 0)
				return NHibernate.Classic.LifecycleVeto.Veto;

			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Updates are gated on the AllowRevisionUpdate bit, independently of the add permission.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			Ixtevo.RiaFramework.RiaServices.RiaSession session;
			if (!Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out session) || (session.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionUpdate) == 0)
				return NHibernate.Classic.LifecycleVeto.Veto;

			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Deletes are gated on the AllowRevisionDelete bit.
		/// </summary>
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			Ixtevo.RiaFramework.RiaServices.RiaSession session;
			if (!Ixtevo.RiaFramework.RiaServicesNHibernate.ISessionExtensions.TryGetRiaSession(s, out session) || (session.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionDelete) == 0)
				return NHibernate.Classic.LifecycleVeto.Veto;

			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Returns the raw key without a lookup, which may be null; useful when only the id is
		/// needed.
		/// </summary>
		public virtual System.Nullable<long> GetContextStereoTypeId()
		{
			return this._contextStereoType;
		}

		public virtual System.Nullable<long> GetParentQueryJoinId()
		{
			return this._parentQueryJoin;
		}

		public virtual System.Nullable<long> GetParentQueryId()
		{
			return this._parentQuery;
		}

		public virtual string DerivedEntityOrWrapperTypeFullName
		{
			get
			{
				return _derivedEntityOrWrapperTypeFullName;
			}
		}

		/// <summary>
		/// Reruns the lookup on each read at ContextRevisionPointId, the same way ContextStereoType
		/// does.
		/// </summary>
		public virtual IStereoTypeRevision DerivedContextStereoType
		{
			get
			{
				return GetDerivedContextStereoType(this.ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Resolves the stereotype revision for _derivedContextStereoType at an explicit revision
		/// point.
		/// </summary>
		public virtual IStereoTypeRevision GetDerivedContextStereoType(long contextRevisionPointId)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._derivedContextStereoType, contextRevisionPointId);
		}

		public virtual System.Nullable<long> GetDerivedContextStereoTypeId()
		{
			return this._derivedContextStereoType;
		}

		/// <summary>
		/// Each cache overload is fixed to ContextRevisionPointId and passes the given cache
		/// through to the service in addition to the usual arguments.
		/// </summary>
		public virtual IStereoTypeRevision GetContextStereoType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._contextStereoType, this.ContextRevisionPointId, entityRevisionCache);
		}

		public virtual IStereoTypeRevision GetDerivedContextStereoType(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(this._session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", this._derivedContextStereoType, this.ContextRevisionPointId, entityRevisionCache);
		}

		/// <summary>
		/// Child-join lookup with a cache; the query arguments match GetQueryJoins(long) except for
		/// the revision point source.
		/// </summary>
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision> GetQueryJoins(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetOwnerPersistenRelationshipRevisions<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision>(this._session, "HierarchicalQueryJoinRevision", "HierarchicalQueryJoinRevision", "HierarchicalQueryJoinId", "ParentQueryJoin", "HierarchicalQueryJoinRevisionPointId", this._hierarchicalQueryJoinId, this.ContextRevisionPointId, entityRevisionCache);
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision GetParentQueryJoin(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryJoinRevision>(this._session, "HierarchicalQueryJoinRevision", "HierarchicalQueryJoinRevision", "HierarchicalQueryJoinId", "HierarchicalQueryJoinRevisionPointId", this._parentQueryJoin, this.ContextRevisionPointId, entityRevisionCache);
		}

		public virtual Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision GetParentQuery(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts.IEntityRevisionCache entityRevisionCache)
		{
			// Same parent-query lookup as GetParentQuery(long), at ContextRevisionPointId, with
			// the cache passed through.
			return Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services.RevisionQueryService.GetInverseRelationshipRevision<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryRevision>(this._session, "IElementRevision", "HierarchicalQueryRevision", "HierarchicalQueryId", "HierarchicalQueryRevisionPointId", this._parentQuery, this.ContextRevisionPointId, entityRevisionCache);
		}
	}
}
