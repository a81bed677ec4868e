/*
 * Holds one stored revision of a HierarchicalQueryNavigationInfo as read-only values and resolves
 * its links to HierarchicalQueryRevision on demand. NHibernate's ILifecycle hooks connect it to a
 * session: OnLoad keeps the loading session and sets ContextRevisionPointId to the row's own
 * revision point. Every link accessor later passes that session, the stored Id and a revision
 * point to RevisionQueryService. Save, update and delete proceed only when the session's
 * RiaSession mode grants the matching permission. Equality and hashing depend on Id alone.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	using NHibernate;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
	using Ixtevo.RiaFramework.RiaServicesNHibernate;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;

	/// <summary>
	/// Implements IRevision; OriginalId and RevisionPointId map that contract onto this type's own
	/// columns.
	/// </summary>
	[RevisionedEntityType(typeof(HierarchicalQueryNavigationInfo))]
	public class HierarchicalQueryNavigationInfoRevision : NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
	{
		
		private long _id;
		public virtual long Id => _id;
		
		private long _hierarchicalQueryNavigationInfoId;
		public virtual long HierarchicalQueryNavigationInfoId => _hierarchicalQueryNavigationInfoId;

		#region Constructors

		public HierarchicalQueryNavigationInfoRevision()
		{
		}
		#endregion
		private long _version;
		public virtual long Version => _version;

		private long _entityVersion;
		public virtual long EntityVersion => _entityVersion;
		
		private EntityRevisionKind _revisionKind;
		public virtual EntityRevisionKind RevisionKind => _revisionKind;
		
		/// <summary>
		///  Represents the revision qery context. In other words, it stores the last revision point id that was used to query the current revision. This is stored only in the revision object. It is not stored in the database.
		/// </summary>
		public virtual long ContextRevisionPointId { get; set; }
		
		public virtual long OriginalId => HierarchicalQueryNavigationInfoId;
		
		private System.Guid _cuid;
		public virtual System.Guid Cuid => _cuid;

		/// <summary>
		/// Unlike the other stored values, this flag has a public setter, so callers can change it
		/// after load.
		/// </summary>
		private bool _deletedRevisionStub;
		public virtual bool DeletedRevisionStub { get { return _deletedRevisionStub; } set { _deletedRevisionStub = value; } }

		private System.Guid _uuid;
		public virtual System.Guid Uuid => _uuid;
		
		private bool _stub;
		public virtual bool Stub => _stub;
		
		private long _hierarchicalQueryNavigationInfoRevisionPointId;
		public virtual long HierarchicalQueryNavigationInfoRevisionPointId => _hierarchicalQueryNavigationInfoRevisionPointId;

		private System.Guid _ouid;
		public virtual System.Guid Ouid => _ouid;
		
		public virtual long RevisionPointId => HierarchicalQueryNavigationInfoRevisionPointId;
		
		private string _navigationPath;
		public virtual string NavigationPath => _navigationPath;
		
		private string _sourceArtifactPropertyName;
		public virtual string SourceArtifactPropertyName => _sourceArtifactPropertyName;
		
		/// <summary>
		/// Raw Id of the target HierarchicalQuery; only TargetQuery and the GetTargetQuery members
		/// read it.
		/// </summary>
		protected long _targetQuery;
		
		/// <summary>
		/// Resolves the target as seen from ContextRevisionPointId, which OnLoad sets to this row's
		/// own point, so by default the link is read as of this revision; each access calls the
		/// service again.
		/// </summary>
		public virtual HierarchicalQueryRevision TargetQuery =>
			RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryRevision>(
				_session,
				"IElementRevision",
				"HierarchicalQueryRevision",
				"HierarchicalQueryId",
				"HierarchicalQueryRevisionPointId",
				_targetQuery,
				ContextRevisionPointId);


		/// <summary>
		/// The same lookup at a caller-chosen revision point, for reading the link at another point
		/// without changing ContextRevisionPointId.
		/// </summary>
		public virtual HierarchicalQueryRevision GetTargetQuery(long contextRevisionPointId) =>
			RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryRevision>(
				_session,
				"IElementRevision",
				"HierarchicalQueryRevision",
				"HierarchicalQueryId",
				"HierarchicalQueryRevisionPointId",
				_targetQuery,
				contextRevisionPointId);
		
		protected long _hierarchicalQuery;
		
		/// <summary>
		/// Passes the same names as TargetQuery; only the stored Id differs.
		/// </summary>
		public virtual HierarchicalQueryRevision HierarchicalQuery =>
			RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryRevision>(
				_session,
				"IElementRevision",
				"HierarchicalQueryRevision",
				"HierarchicalQueryId",
				"HierarchicalQueryRevisionPointId",
				_hierarchicalQuery,
				ContextRevisionPointId);


		public virtual HierarchicalQueryRevision GetHierarchicalQuery(long contextRevisionPointId) =>
			RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryRevision>(
				_session,
				"IElementRevision",
				"HierarchicalQueryRevision",
				"HierarchicalQueryId",
				"HierarchicalQueryRevisionPointId",
				_hierarchicalQuery,
				contextRevisionPointId);
		
		public override bool Equals(object obj)
		{
			var compareToObject = obj as HierarchicalQueryNavigationInfoRevision;
			if (compareToObject == null)
			{
				return false;
			}
			// Id is a non-nullable long, so both arrays always hold exactly one element and the
			// result is plain Id equality: two instances with Id 7 are equal whatever their other
			// fields hold.
			return System.Linq.Enumerable.SequenceEqual(Id != null ? new object[] { Id } : new object[] { }, compareToObject.Id != null ? new object[] { compareToObject.Id } : new object[] { });
		}

		public static bool operator ==(HierarchicalQueryNavigationInfoRevision item1, HierarchicalQueryNavigationInfoRevision item2)
		{
			// The casts to object stop this check from calling the overloaded operator again; when
			// item1 is null the result is true only if item2 is also null.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			return (object)item2 == null;
		}

		public static bool operator !=(HierarchicalQueryNavigationInfoRevision item1, HierarchicalQueryNavigationInfoRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Built only from the type name and Id, so it agrees with Equals; Id 42 hashes the
			// string ending in "HierarchicalQueryNavigationInfoRevision|42".
			var stringID = $"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryNavigationInfoRevision|{ Id.ToString() }";
			return stringID.GetHashCode();
		}

		#region ILifecycle implementation
		void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id)
		{
			// The loading session is kept because every relationship accessor queries through
			// _session.
			if (_session != s)
			{
				_session = s;
			}
			// Starts the context at this revision's own point; because the property is settable,
			// callers can change it afterwards to view links at another point.
			ContextRevisionPointId = _hierarchicalQueryNavigationInfoRevisionPointId;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s)
		{
			// Vetoes the insert unless the NHibernate session yields a RiaSession whose Mode
			// includes AllowRevisionAdd; a session without a RiaSession is always vetoed.
			if (s.TryGetRiaSession(out var riaSession) &&
			(riaSession.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
				return NHibernate.Classic.LifecycleVeto.NoVeto;
			return NHibernate.Classic.LifecycleVeto.Veto;
		}
	
		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(ISession s)
		{
			// Same rule as OnSave, checked against AllowRevisionUpdate.
			if (s.TryGetRiaSession(out var riaSession) &&
			(riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
				return NHibernate.Classic.LifecycleVeto.NoVeto;
			return NHibernate.Classic.LifecycleVeto.Veto;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(ISession s)
		{
			// Same rule as OnSave, checked against AllowRevisionDelete.
			if (s.TryGetRiaSession(out var riaSession) &&
			(riaSession.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
				return NHibernate.Classic.LifecycleVeto.NoVeto;
			return NHibernate.Classic.LifecycleVeto.Veto;
		}

		#endregion
		/// <summary>
		/// Assigned only in OnLoad, so an instance made with the public constructor passes a null
		/// session to every lookup.
		/// </summary>
		protected ISession _session;

		private long? _color;
		
		public virtual long? Color => _color;

		private string _whereConditions;
		
		[LargeTextFormat("Undefined")]
		public virtual string WhereConditions => _whereConditions;

		#region Relationship ID methods
		/// <summary>
		/// Returns the raw stored Id without a query; the return type is nullable, but the field is
		/// a non-nullable long, so this never returns null.
		/// </summary>
		public virtual long? GetTargetQueryId() => _targetQuery;
		
		public virtual long? GetHierarchicalQueryId() => _hierarchicalQuery;
		/// <summary>
		/// Uses ContextRevisionPointId like TargetQuery, and also passes an IEntityRevisionCache to
		/// the service.
		/// </summary>
		public virtual HierarchicalQueryRevision GetTargetQuery(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryRevision>(
				_session,
				"IElementRevision",
				"HierarchicalQueryRevision",
				"HierarchicalQueryId",
				"HierarchicalQueryRevisionPointId",
				_targetQuery,
				ContextRevisionPointId,
				entityRevisionCache);
		}

		public virtual HierarchicalQueryRevision GetHierarchicalQuery(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryRevision>(
				_session,
				"IElementRevision",
				"HierarchicalQueryRevision",
				"HierarchicalQueryId",
				"HierarchicalQueryRevisionPointId",
				_hierarchicalQuery,
				ContextRevisionPointId,
				entityRevisionCache);
		}
		#endregion
	}
}
