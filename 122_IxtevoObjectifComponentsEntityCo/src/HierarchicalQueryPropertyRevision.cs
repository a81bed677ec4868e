/*
 * Holds one stored revision of a HierarchicalQueryProperty (display, sort, format and layout
 * values) as read-only data. It resolves links to a HierarchicalQueryRevision and an optional
 * HierarchicalQueryJoinRevision on demand. When NHibernate loads it, OnLoad keeps the session and
 * sets ContextRevisionPointId to the row's own revision point. The link accessors later pass that
 * session, the stored Id and a revision point to RevisionQueryService. The lifecycle hooks let
 * writes through only when the session's RiaSession mode permits them, and equality and hashing
 * use Id alone.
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
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

	[RevisionedEntityType(typeof(HierarchicalQueryProperty))]
	public class HierarchicalQueryPropertyRevision : NHibernate.Classic.ILifecycle, Ixtevo.RiaFramework.RiaServices.IRevision
	{
		
		private long _id;
		public virtual long Id => _id;
		
		private long _hierarchicalQueryPropertyId;
		public virtual long HierarchicalQueryPropertyId => _hierarchicalQueryPropertyId;

		#region Constructors

		public HierarchicalQueryPropertyRevision()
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
		
		/// <summary>
		/// Maps the IRevision contract onto this type's entity Id column; RevisionPointId below
		/// does the same for the revision point.
		/// </summary>
		public virtual long OriginalId => HierarchicalQueryPropertyId;
		
		private System.Guid _cuid;
		public virtual System.Guid Cuid => _cuid;
		
		private bool _deletedRevisionStub;
		/// <summary>
		/// Unlike the other stored values, callers can set this flag after load.
		/// </summary>
		public virtual bool DeletedRevisionStub { get { return _deletedRevisionStub; } set { _deletedRevisionStub = value; } }

		private System.Guid _uuid;
		public virtual System.Guid Uuid => _uuid;
		
		private bool _stub;
		public virtual bool Stub => _stub;
		
		private long _hierarchicalQueryPropertyRevisionPointId;
		public virtual long HierarchicalQueryPropertyRevisionPointId => _hierarchicalQueryPropertyRevisionPointId;

		private System.Guid _ouid;
		public virtual System.Guid Ouid => _ouid;
		
		public virtual long RevisionPointId => HierarchicalQueryPropertyRevisionPointId;
		
		private string _displayName;
		public virtual string DisplayName => _displayName;
		
		private string _propertyName;
		public virtual string PropertyName => _propertyName;
		
		private QueryPropertyKind _propertyKind;
		public virtual QueryPropertyKind PropertyKind => _propertyKind;
		
		private long? _sortIndex;
		public virtual long? SortIndex => _sortIndex;
		
		private SortOrderKind _sortOrder;
		public virtual SortOrderKind SortOrder => _sortOrder;
		
		private DateTimeFormat _dateTimeFormat;
		public virtual DateTimeFormat DateTimeFormat => _dateTimeFormat;
		
		private long _position;
		public virtual long Position => _position;
		
		private string _calculatedPropertyFullTypeName;
		public virtual string CalculatedPropertyFullTypeName => _calculatedPropertyFullTypeName;
		
		/// <summary>
		/// Nullable, unlike _hierarchicalQuery, so a property revision can have no join; QueryJoin
		/// and its overloads pass the null to the service unchanged.
		/// </summary>
		protected long? _queryJoin;
		
		/// <summary>
		/// Resolves the join as seen from ContextRevisionPointId; unlike the HierarchicalQuery
		/// links, its first name argument is "HierarchicalQueryJoinRevision" rather than
		/// "IElementRevision".
		/// </summary>
		public virtual HierarchicalQueryJoinRevision QueryJoin =>
			RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryJoinRevision>(
				_session,
				"HierarchicalQueryJoinRevision",
				"HierarchicalQueryJoinRevision",
				"HierarchicalQueryJoinId",
				"HierarchicalQueryJoinRevisionPointId",
				_queryJoin,
				ContextRevisionPointId);


		/// <summary>
		/// The same lookup at a caller-chosen point, leaving ContextRevisionPointId untouched.
		/// </summary>
		public virtual HierarchicalQueryJoinRevision GetQueryJoin(long contextRevisionPointId) =>
			RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryJoinRevision>(
				_session,
				"HierarchicalQueryJoinRevision",
				"HierarchicalQueryJoinRevision",
				"HierarchicalQueryJoinId",
				"HierarchicalQueryJoinRevisionPointId",
				_queryJoin,
				contextRevisionPointId);
		
		/// <summary>
		/// Non-nullable Id of the HierarchicalQuery, resolved by HierarchicalQuery and the
		/// GetHierarchicalQuery overloads.
		/// </summary>
		protected long _hierarchicalQuery;
		
		/// <summary>
		/// Each access calls the service again, so a new ContextRevisionPointId takes effect on the
		/// next read.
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
			var compareToObject = obj as HierarchicalQueryPropertyRevision;
			if (compareToObject == null)
			{
				return false;
			}
			// Id is a non-nullable long, so both arrays hold one element and the test is plain Id
			// equality; for example, two instances loaded with Id 15 compare equal whatever their
			// other values are.
			return System.Linq.Enumerable.SequenceEqual(Id != null ? new object[] { Id } : new object[] { }, compareToObject.Id != null ? new object[] { compareToObject.Id } : new object[] { });
		}

		public static bool operator ==(HierarchicalQueryPropertyRevision item1, HierarchicalQueryPropertyRevision item2)
		{
			// The object casts avoid calling this operator again; null == null is true, and null
			// == instance is false.
			if ((object)item1 != null)
			{
				return item1.Equals(item2);
			}
			return (object)item2 == null;
		}

		public static bool operator !=(HierarchicalQueryPropertyRevision item1, HierarchicalQueryPropertyRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Depends only on the type name and Id, matching Equals; Id 15 hashes the string
			// ending in "HierarchicalQueryPropertyRevision|15".
			var stringID = $"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.HierarchicalQueryPropertyRevision|{ Id.ToString() }";
			return stringID.GetHashCode();
		}

		#region ILifecycle implementation
		void NHibernate.Classic.ILifecycle.OnLoad(ISession s, object id)
		{
			// Stores the loading session so that later link lookups can query through it.
			if (_session != s)
			{
				_session = s;
			}
			// By default, links are viewed at this revision's own point.
			ContextRevisionPointId = _hierarchicalQueryPropertyRevisionPointId;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(ISession s)
		{
			// The insert is vetoed when there is no RiaSession, or when its Mode lacks
			// AllowRevisionAdd.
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
		/// Set only in OnLoad, so an instance built with the constructor passes a null session to
		/// every lookup.
		/// </summary>
		protected ISession _session;

		private string _layoutSettings;
		
		[LargeTextFormat("XML")]
		public virtual string LayoutSettings => _layoutSettings;


		private bool _isReadOnly;

		public virtual bool IsReadOnly => _isReadOnly;

		#region Relationship ID methods
		
		/// <summary>
		/// Returns the raw join Id without a query; it is null when the property has no join.
		/// </summary>
		public virtual long? GetQueryJoinId() => _queryJoin;
		
		/// <summary>
		/// Returns the raw Id as long?, but it is never null because the field is non-nullable.
		/// </summary>
		public virtual long? GetHierarchicalQueryId() => _hierarchicalQuery;
		/// <summary>
		/// Same as QueryJoin at ContextRevisionPointId, but also passes an IEntityRevisionCache to
		/// the service.
		/// </summary>
		public virtual HierarchicalQueryJoinRevision GetQueryJoin(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<HierarchicalQueryJoinRevision>(
				_session,
				"HierarchicalQueryJoinRevision",
				"HierarchicalQueryJoinRevision",
				"HierarchicalQueryJoinId",
				"HierarchicalQueryJoinRevisionPointId",
				_queryJoin,
				ContextRevisionPointId,
				entityRevisionCache);
		}

		/// <summary>
		/// The counterpart of HierarchicalQuery that takes a cache.
		/// </summary>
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
		
		private bool _isHidden;
		public virtual bool IsHidden => _isHidden;
		
	}
}
