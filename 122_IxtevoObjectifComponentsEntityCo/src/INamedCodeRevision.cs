/*
 * Represents one stored revision of a named code entry (name, string value, index, hidden flag,
 * timestamp and identity guids) and links it to its code's revision. The object takes part in its
 * own NHibernate lifecycle. OnLoad captures the session and sets ContextRevisionPointId to the
 * row's own revision point, which the Code property and the cache overload then query with. Save,
 * update and delete are vetoed unless the session is a RiaSession whose mode has the matching
 * flag. Equality and hashing rest on Id alone.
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
	/// RevisionStub fuer Entitaet "INamedCode" der Content Domain 
	/// </summary>
	[RevisionedEntityTypeAttribute(typeof (INamedCode))]
	public class INamedCodeRevision : NHibernate.Classic.ILifecycle, IRevision
	{
		/// <summary>
		/// Database identity; Equals, == and GetHashCode compare nothing else, so two instances
		/// with the same Id count as the same revision even if other fields differ.
		/// </summary>
		private long _id;

		private long _version;

		private long _entityVersion;

		private EntityRevisionKind _revisionKind;

		private long _iNamedCodeId;

		private bool _deletedRevisionStub;

		private System.Guid _uuid;

		private System.Guid _cuid;

		private string _name;

		private System.Guid _ouid;

		private long _iNamedCodeRevisionPointId;

		private bool _stub;

		private string _string;

		private long _index;

		private bool _isHidden;

		private System.DateTime _timeStamp;
		public virtual long Id {
			get { return _id; }
		}
		
		public INamedCodeRevision()
		{ }
		
		public virtual long Version {
			get { return _version; }
		}
		
		public virtual long EntityVersion {
			get { return _entityVersion; }
		}
		
		public virtual EntityRevisionKind RevisionKind {
			get { return _revisionKind; }
		}
		
		public virtual long INamedCodeId {
			get { return _iNamedCodeId; }
		}
		
		/// <summary>
		/// Revision point used to resolve links; OnLoad sets it and callers may move it. Example:
		/// loaded with revision point 7, Code resolves at 7; after setting this to 9, the same
		/// property resolves at 9.
		/// </summary>
		public virtual long ContextRevisionPointId {
			get;
			set;
		}
		
		/// <summary>
		/// Returns the revisioned entity's id, the same value as INamedCodeId; RevisionPointId
		/// below does the same for INamedCodeRevisionPointId, so code working through the generic
		/// names sees the type-specific values.
		/// </summary>
		public virtual long OriginalId {
			get { return INamedCodeId; }
		}
		
		public virtual System.Guid Cuid {
			get { return _cuid; }
		}
		
		/// <summary>
		/// Apart from ContextRevisionPointId, the only property with a setter; every other value is
		/// read-only from outside.
		/// </summary>
		public virtual bool DeletedRevisionStub {
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}
		
		public virtual System.Guid Uuid {
			get { return _uuid; }
		}
		
		public virtual bool Stub {
			get { return _stub; }
		}
		
		public virtual long INamedCodeRevisionPointId {
			get { return _iNamedCodeRevisionPointId; }
		}
		
		public virtual string Name {
			get { return _name; }
		}
		
		public virtual System.Guid Ouid {
			get { return _ouid; }
		}
		[LargeTextFormatAttribute("Undefined")]
		public virtual string String {
			get { return _string; }
		}
		
		public virtual long Index {
			get { return _index; }
		}
		public virtual long RevisionPointId {
			get { return INamedCodeRevisionPointId; }
		}

		public virtual bool IsHidden {
			get { return _isHidden; }
		}

		public virtual System.DateTime TimeStamp {
			get { return _timeStamp; }
		}

		/// <summary>
		/// Raw id of the linked code entity; the Code property and the GetCode overloads turn it
		/// into a code revision.
		/// </summary>
		protected long _code;

		public virtual ICodeRevision Code {
			get { return RevisionQueryService.GetInverseRelationshipRevision<ICodeRevision>(_session, "ICodeRevision", "ICodeRevision", "ICodeId", "ICodeRevisionPointId", _code, ContextRevisionPointId); }
		}

		/// <summary>
		/// Assigned in OnLoad; until then it is null and every link lookup receives a null session.
		/// </summary>
		protected NHibernate.ISession _session;
		public override bool Equals(object obj)
		{
			INamedCodeRevision revisionStub = obj as INamedCodeRevision;
			// The object cast makes this a plain reference check rather than a call to the
			// overloaded == operator, and a null or differently typed obj gives false.
			if (((object)revisionStub) == null)
				return false;
			return Id == revisionStub.Id;
		}

		public static bool operator ==(INamedCodeRevision item1, INamedCodeRevision item2)
		{
			// The null left side is handled here because calling Equals on it would throw; null
			// equals null, and null never equals an instance.
			if (((object)item1) == null)
				return ((object)item2) == null;
			return item1.Equals(item2);
		}

		public static bool operator !=(INamedCodeRevision item1, INamedCodeRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Prefixing the type name keeps the hash tied to Id just as Equals is, e.g. Id 42
			// hashes the text ending in "|42", so equal instances hash alike.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.INamedCodeRevision|" + Id).GetHashCode();
		}

		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			// Keeps the loading session so later link lookups run against it.
			if (_session != s)
				_session = s;
			// Resets the context to this row's own revision point on every load, discarding any
			// value a caller set before.
			ContextRevisionPointId = _iNamedCodeRevisionPointId;

		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			RiaSession riaSession;
			// A session that is not a RiaSession fails the first test and vetoes; otherwise the
			// mode must include the create flag. For example, a mode with only the create flag
			// allows the save, but update and delete below are vetoed.
			if (!s.TryGetRiaSession(out riaSession) || !riaSession.Mode.HasFlag(RiaSessionMode.CreateRevisionStubEntities))
				return NHibernate.Classic.LifecycleVeto.Veto;
			return NHibernate.Classic.LifecycleVeto.NoVeto;

		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			RiaSession riaSession;
			if (!s.TryGetRiaSession(out riaSession) || !riaSession.Mode.HasFlag(RiaSessionMode.UpdateRevisionStubEntities))
				return NHibernate.Classic.LifecycleVeto.Veto;
			return NHibernate.Classic.LifecycleVeto.NoVeto;

		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			RiaSession riaSession;
			if (!s.TryGetRiaSession(out riaSession) || !riaSession.Mode.HasFlag(RiaSessionMode.DeleteRevisionStubEntities))
				return NHibernate.Classic.LifecycleVeto.Veto;
			return NHibernate.Classic.LifecycleVeto.NoVeto;

		}
		/// <summary>
		/// Same lookup as Code, but at the caller's revision point rather than the stored context.
		/// </summary>
		public virtual ICodeRevision GetCode(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<ICodeRevision>(_session, "ICodeRevision", "ICodeRevision", "ICodeId", "ICodeRevisionPointId", _code, contextRevisionPointId);
        }
		public virtual long? GetCodeId()
		{ return _code; }

		public virtual ICodeRevision GetCode(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ICodeRevision>(_session, "ICodeRevision", "ICodeRevision", "ICodeId", "ICodeRevisionPointId", _code, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
