/*
 * Records one revision of the link between a stereotype and a profile. It holds only identity data
 * (ids, version numbers, revision kind, guids and the stub flags) plus the raw ids of the two
 * linked entities. NHibernate drives it through ILifecycle: OnLoad keeps the session and pins
 * ContextRevisionPointId to this row's revision point. The StereoType and Profile properties then
 * resolve their ids through RevisionQueryService at that point. Writes pass only when the session
 * is a RiaSession whose mode carries the flag for that operation, and two instances are equal when
 * their Id values match.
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
	/// RevisionStub fuer Entitaet "ProfileStereoType" der Content Domain 
	/// </summary>
	[RevisionedEntityTypeAttribute(typeof (ProfileStereoType))]
	public class ProfileStereoTypeRevision : NHibernate.Classic.ILifecycle, IRevision
	{
		/// <summary>
		/// Identity compared by Equals and both operators and folded into GetHashCode; no other
		/// field takes part in equality.
		/// </summary>
		private long _id;

		private long _version;

		private long _entityVersion;

		private EntityRevisionKind _revisionKind;

		private long _profileStereoTypeId;

		private bool _deletedRevisionStub;

		private System.Guid _uuid;

		private System.Guid _cuid;

		private System.Guid _ouid;

		private long _profileStereoTypeRevisionPointId;

		private bool _stub;

		public virtual long Id {
			get { return _id; }
		}
		
		public ProfileStereoTypeRevision()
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
		
		public virtual long ProfileStereoTypeId {
			get { return _profileStereoTypeId; }
		}
		
		/// <summary>
		/// Not a stored column of this class: OnLoad copies the revision point in, and setting it
		/// later moves the point at which StereoType and Profile resolve their targets.
		/// </summary>
		public virtual long ContextRevisionPointId {
			get;
			set;
		}
		
		/// <summary>
		/// Forwards ProfileStereoTypeId; RevisionPointId below likewise forwards
		/// ProfileStereoTypeRevisionPointId, exposing both values under the generic names.
		/// </summary>
		public virtual long OriginalId {
			get { return ProfileStereoTypeId; }
		}
		
		public virtual System.Guid Uuid {
			get { return _uuid; }
		}
		
		/// <summary>
		/// Besides ContextRevisionPointId, the only settable property; all other state has getters
		/// only.
		/// </summary>
		public virtual bool DeletedRevisionStub {
			get { return _deletedRevisionStub; }
			set { _deletedRevisionStub = value; }
		}
		
		public virtual System.Guid Cuid {
			get { return _cuid; }
		}
		
		public virtual System.Guid Ouid {
			get { return _ouid; }
		}
		
		public virtual long ProfileStereoTypeRevisionPointId {
			get { return _profileStereoTypeRevisionPointId; }
		}

		public virtual bool Stub {
			get { return _stub; }
		}
		public virtual long RevisionPointId {
			get { return ProfileStereoTypeRevisionPointId; }
		}

		/// <summary>
		/// Raw stereotype id, resolved into a stereotype revision by StereoType and the
		/// GetStereoType overloads, or returned as is by GetStereoTypeId.
		/// </summary>
		protected long _stereoType;

		public virtual IStereoTypeRevision StereoType {
			get { return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId); }
		}

		/// <summary>
		/// Raw profile id; its lookup passes "IElementRevision" as the first type name, while the
		/// stereotype lookup passes "IStereoTypeRevision" twice, so each call keeps its own
		/// strings.
		/// </summary>
		protected long _profile;

		public virtual ProfileRevision Profile {
			get { return RevisionQueryService.GetInverseRelationshipRevision<ProfileRevision>(_session, "IElementRevision", "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _profile, ContextRevisionPointId); }
		}

		/// <summary>
		/// Holds the session captured by OnLoad; every lookup below passes it to
		/// RevisionQueryService.
		/// </summary>
		protected NHibernate.ISession _session;
		public override bool Equals(object obj)
		{
			ProfileStereoTypeRevision revisionStub = obj as ProfileStereoTypeRevision;
			// A null obj or one of another type gives false; the object cast avoids calling the
			// overloaded == operator.
			if (((object)revisionStub) == null)
				return false;
			return Id == revisionStub.Id;
		}

		public static bool operator ==(ProfileStereoTypeRevision item1, ProfileStereoTypeRevision item2)
		{
			// Guards the null left side before Equals is called on it; null == null is true, and
			// null against an instance is false.
			if (((object)item1) == null)
				return ((object)item2) == null;
			return item1.Equals(item2);
		}

		public static bool operator !=(ProfileStereoTypeRevision item1, ProfileStereoTypeRevision item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Hashes the type-qualified text with Id, so instances equal by Id hash alike; e.g.
			// two stubs with Id 5 both hash the same text ending in "|5".
			return ("Ixtevo.Objectif.Components.EntityComponent.EntitiesRevisions.ProfileStereoTypeRevision|" + Id).GetHashCode();
		}

		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			if (_session != s)
				_session = s;
			// Every load overwrites the context with this record's own revision point.
			ContextRevisionPointId = _profileStereoTypeRevisionPointId;

		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			RiaSession riaSession;
			// With no RiaSession, or one whose mode lacks the create flag, the insert is vetoed;
			// update and delete below follow the same pattern with their own flags.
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
		/// Queries at the given revision point without changing ContextRevisionPointId.
		/// </summary>
		public virtual IStereoTypeRevision GetStereoType(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, contextRevisionPointId);
        }
		public virtual ProfileRevision GetProfile(long contextRevisionPointId) {
            return RevisionQueryService.GetInverseRelationshipRevision<ProfileRevision>(_session, "IElementRevision", "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _profile, contextRevisionPointId);
        }
		/// <summary>
		/// Both id getters return the stored ids without a query; the long fields convert to long?,
		/// so the results are never null.
		/// </summary>
		public virtual long? GetStereoTypeId()
		{ return _stereoType; }

		public virtual long? GetProfileId()
		{ return _profile; }

		/// <summary>
		/// The cache overloads still use ContextRevisionPointId; the cache only changes where the
		/// lookup may be answered from.
		/// </summary>
		public virtual IStereoTypeRevision GetStereoType(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<IStereoTypeRevision>(_session, "IStereoTypeRevision", "IStereoTypeRevision", "IStereoTypeId", "IStereoTypeRevisionPointId", _stereoType, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ProfileRevision GetProfile(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<ProfileRevision>(_session, "IElementRevision", "ProfileRevision", "ProfileId", "ProfileRevisionPointId", _profile, ContextRevisionPointId, entityRevisionCache);
		}
	}
}
