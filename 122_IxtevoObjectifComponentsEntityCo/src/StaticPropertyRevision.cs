/*
 * Holds one revision of a static property that belongs to a stereotype. It carries the property's
 * name, value text, guids, version data, and the hidden, built-in and format flags. The parent
 * stereotype is stored as a raw id and resolved through RevisionQueryService on each read. Each
 * lookup uses the NHibernate session and context revision point that OnLoad records. Insert,
 * update and delete pass through lifecycle hooks, which veto each one unless the session is a
 * RiaSession with the matching mode flag; equality and hashing use Id.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Linq;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
	/// <summary>
	/// RevisionStub fuer Entitaet "StaticProperty" der Content Domain 
	/// </summary>
	[RevisionedEntityTypeAttribute(typeof (StaticProperty))]
	public class StaticPropertyRevision : NHibernate.Classic.ILifecycle, IRevision
	{
		/// <summary>
		/// Sole input to Equals, both operators and GetHashCode.
		/// </summary>
		private long _id;

		private long _version;

		private long _entityVersion;

		private EntityRevisionKind _revisionKind;

		private long _staticPropertyId;

		private System.Guid _uuid;

		private bool _deletedRevisionStub;

		private System.Guid _cuid;

		private string _name;

		private System.Guid _ouid;

		private string _valueAsString;

		private long _staticPropertyRevisionPointId;

		private bool _stub;
		public virtual long Id {
			get { return _id; }
		}
		
		public virtual long Version {
			get { return _version; }
		}
		
		public StaticPropertyRevision()
		{ }
		
		public virtual long EntityVersion {
			get { return _entityVersion; }
		}
		
		public virtual EntityRevisionKind RevisionKind {
			get { return _revisionKind; }
		}
		
		/// <summary>
		/// Set by OnLoad to this record's revision point; changing it moves where Parent resolves,
		/// e.g. a record at point 3 read with context 5 asks the query service for point 5 instead
		/// of 3.
		/// </summary>
		public virtual long ContextRevisionPointId {
			get;
			set;
		}
		
		public virtual long StaticPropertyId {
			get { return _staticPropertyId; }
		}
		
		/// <summary>
		/// Generic alias for StaticPropertyId, as RevisionPointId below is for
		/// StaticPropertyRevisionPointId.
		/// </summary>
		public virtual long OriginalId {
			get { return StaticPropertyId; }
		}
		
		public virtual System.Guid Uuid {
			get { return _uuid; }
		}
		
		public virtual System.Guid Cuid {
			get { return _cuid; }
		}
		
		/// <summary>
		/// Settable from outside, unlike the data fields around it.
		/// </summary>
		public virtual bool DeletedRevisionStub {
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}
		
		public virtual bool Stub {
			get { return _stub; }
		}
		
		public virtual long StaticPropertyRevisionPointId {
			get { return _staticPropertyRevisionPointId; }
		}
		
		public virtual string Name {
			get { return _name; }
		}
		
		public virtual System.Guid Ouid {
			get { return _ouid; }
		}
		
		public virtual string ValueAsString {
			get { return _valueAsString; }
		}
		public virtual long RevisionPointId {
			get { return StaticPropertyRevisionPointId; }
		}

		/// <summary>
		/// Raw id of the parent stereotype; GetParentId returns it as is, and it is never null
		/// there.
		/// </summary>
		protected long _parent;

		/// <summary>
		/// A fresh query on every read; this class caches nothing between reads.
		/// </summary>
		public virtual IStereoTypeRevision Parent {
			get { return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _parent, ContextRevisionPointId); }
		}

		/// <summary>
		/// Assigned only in OnLoad; until then the lookups get a null session.
		/// </summary>
		protected NHibernate.ISession _session;
		public override bool Equals(object obj)
		{
			StaticPropertyRevision revisionStub = obj as StaticPropertyRevision;
			if (((object)revisionStub) == null)
				return false;
			// Only Id is compared, so differing names or values do not matter.
			return Id == revisionStub.Id;
		}

		public static bool operator ==(StaticPropertyRevision item1, StaticPropertyRevision item2)
		{
			// A null left side is settled here, since calling Equals on it would throw.
			if (((object)item1) == null)
				return ((object)item2) == null;
			return item1.Equals(item2);
		}

		public static bool operator !=(StaticPropertyRevision item1, StaticPropertyRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Type-qualified text plus Id keeps the hash consistent with the Id-based Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.StaticPropertyRevision|" + Id).GetHashCode();
		}

		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			if (_session != s)
				_session = s;
			// Overwrites any earlier context each time the object is loaded.
			ContextRevisionPointId = _staticPropertyRevisionPointId;

		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			RiaSession riaSession;
			// Both conditions must hold to insert: the session must be a RiaSession, and its mode
			// must carry the create flag; if either is missing, the insert is vetoed.
			if (!s.TryGetRiaSession(out riaSession) || !riaSession.Mode.HasFlag(RiaSessionMode.CreateRevisionStubEntities))
				return NHibernate.Classic.LifecycleVeto.Veto;
			return NHibernate.Classic.LifecycleVeto.NoVeto;

		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			RiaSession riaSession;
			// The update flag is checked on its own, so a mode that allows creating stubs can
			// still veto updating them.
			if (!s.TryGetRiaSession(out riaSession) || !riaSession.Mode.HasFlag(RiaSessionMode.UpdateRevisionStubEntities))
				return NHibernate.Classic.LifecycleVeto.Veto;
			return NHibernate.Classic.LifecycleVeto.NoVeto;

		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			RiaSession riaSession;
			// Deletes need their own flag as well; a RiaSession mode without it vetoes removal.
			if (!s.TryGetRiaSession(out riaSession) || !riaSession.Mode.HasFlag(RiaSessionMode.DeleteRevisionStubEntities))
				return NHibernate.Classic.LifecycleVeto.Veto;
			return NHibernate.Classic.LifecycleVeto.NoVeto;

		}

		/// <summary>
		/// Read-only flags like the fields above, declared after the lifecycle methods; nothing in
		/// this class assigns them.
		/// </summary>
		private bool _isHidden;

		public virtual bool IsHidden {
			get { return _isHidden; }
		}

		private bool _isBuildIn;

		public virtual bool IsBuildIn {
			get { return _isBuildIn; }
		}

		private bool _isFormat;

		public virtual bool IsFormat {
			get { return _isFormat; }
		}
		/// <summary>
		/// Resolves at the caller's revision point instead of the stored context.
		/// </summary>
		public virtual IStereoTypeRevision GetParent(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _parent, contextRevisionPointId);
        }
		public virtual long? GetParentId()
		{ return _parent; }

		/// <summary>
		/// Uses ContextRevisionPointId, with the cache as a possible source of the result.
		/// </summary>
		public virtual IStereoTypeRevision GetParent(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _parent, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
