/*
 * Holds one stored revision of a global setting group as a read-only snapshot and looks up its
 * child settings, child groups and parent group as they stood at a chosen revision point. When the
 * session loads an instance, OnLoad keeps that session and sets ContextRevisionPointId to the
 * snapshot's own revision point. The parameterless navigation properties then answer for that
 * point, while the Get overloads take an explicit point or an entity revision cache. Every lookup
 * goes through RevisionQueryService with the kept session. Within this class that session is
 * assigned only in OnLoad. Save, update and delete are vetoed unless the session's mode carries
 * the matching permission flag.
 */
using System;
using System.Collections.ObjectModel;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
#region Class GlobalSettingGroupRevision
    /// <summary>
    /// Ties this revision type to the GlobalSettingGroup entity whose states it records.
    /// </summary>
    [RevisionedEntityType(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.GlobalSettingGroup))]
	public class GlobalSettingGroupRevision :  ILifecycle, IRevision
	{
        #region Type Definition
        private long                 _id;
        private	long                 _version;
        private long                 _entityVersion;
        private EntityRevisionKind   _revisionKind;
        private System.Guid          _cuid;
        private System.Guid          _uuid;
        private bool                 _deletedRevisionStub;
        /// <summary>
        /// The recorded entity's id, returned as OriginalId and used as the owner key for child
        /// lookups; _id is this revision row's own key, which Equals and GetHashCode use.
        /// </summary>
        private long                 _globalSettingGroupId;
        private long                 _globalSettingGroupRevisionPointId;
        private System.Guid          _ouid;
        private bool                 _stub;
        private String               _name;
        private String               _description;
        /// <summary>
        /// Id of the parent group, or null for a group with no parent; it is handed as is to the
        /// inverse lookup in ParentGlobalSettingGroup.
        /// </summary>
        protected Nullable<long>                 _parentGlobalSettingGroup;
        /// <summary>
        /// Assigned in OnLoad; all navigation members query through it.
        /// </summary>
        protected ISession           _session;

        #endregion

        public virtual long Id 
        {
            get
            {
                return  _id; 
            }
        }

        public  GlobalSettingGroupRevision (){}

        public virtual                  long Version 
        {
            get
            {
                return  _version; 
            }
        }

        public virtual                  long EntityVersion 
        {
            get
            {
                return  _entityVersion; 
            }
        }

        public virtual                  EntityRevisionKind RevisionKind 
        {
            get
            {
                return  _revisionKind; 
            }
        }

        /// <summary>
        /// Revision point used by the parameterless navigation members. OnLoad sets it to this
        /// revision's own point, and assigning another value makes those members return related
        /// revisions as of that point instead.
        /// </summary>
        public virtual              long ContextRevisionPointId { get; set; }                

        /// <summary>
        /// Returns the entity id rather than Id, so every revision of the same group reports the
        /// same OriginalId.
        /// </summary>
        public virtual              long OriginalId { get { return GlobalSettingGroupId; } }

        public virtual                  System.Guid Cuid 
        {
            get
            {
                return  _cuid; 
            }
        }

        /// <summary>
        /// Unlike the other snapshot fields, this flag can be set from outside.
        /// </summary>
        public virtual                  bool DeletedRevisionStub 
        {
            get
            {
                return  _deletedRevisionStub; 
            }
            set
            {
                _deletedRevisionStub = value;
            }
        }

        public virtual                  System.Guid Uuid 
        {
            get
            {
                return  _uuid; 
            }
        }

        public virtual                  long GlobalSettingGroupId 
        {
            get
            {
                return  _globalSettingGroupId; 
            }
        }

        public virtual                  System.Guid Ouid 
        {
            get
            {
                return  _ouid; 
            }
        }

        public virtual                  bool Stub 
        {
            get
            {
                return  _stub; 
            }
        }

        public virtual                  long GlobalSettingGroupRevisionPointId 
        {
            get
            {
                return  _globalSettingGroupRevisionPointId; 
            }
        }

        /// <summary>
        /// Same value as GlobalSettingGroupRevisionPointId, under the IRevision-facing name.
        /// </summary>
        public virtual                  long RevisionPointId 
        {
            get
            {
                return  GlobalSettingGroupRevisionPointId; 
            }
        }

        public virtual                  String Name 
        {
            get
            {
                return  _name; 
            }
        }

    [LargeTextFormat("Undefined")]
        public virtual                  String Description 
        {
            get
            {
                return  _description; 
            }
        }

        /// <summary>
        /// Queries the setting revisions owned by this group, keyed by the entity id rather than
        /// the revision row id, so children are found by group even if they were written at other
        /// revision points. Each read runs a new query.
        /// </summary>
        public virtual ReadOnlyCollection<GlobalSettingRevision> GlobalSettings
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<GlobalSettingRevision>(
							_session, "GlobalSettingRevision", "GlobalSettingRevision", "GlobalSettingId", "GlobalSettingGroup", 
							"GlobalSettingRevisionPointId", _globalSettingGroupId, ContextRevisionPointId);
			}
		}

		/// <summary>
		/// Same query as GlobalSettings but at the given revision point, without changing
		/// ContextRevisionPointId.
		/// </summary>
		public virtual ReadOnlyCollection<GlobalSettingRevision> GetGlobalSettings(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<GlobalSettingRevision>(
							_session, "GlobalSettingRevision", "GlobalSettingRevision", "GlobalSettingId", "GlobalSettingGroup", 
							"GlobalSettingRevisionPointId", _globalSettingGroupId, contextRevisionPointId);
		}

		/// <summary>
		/// Child groups are found through their ParentGlobalSettingGroup reference to this group's
		/// entity id, giving a self-referencing tree.
		/// </summary>
		public virtual ReadOnlyCollection<GlobalSettingGroupRevision> GlobalSettingGroups
		{
			get
			{
				return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<GlobalSettingGroupRevision>(
							_session, "GlobalSettingGroupRevision", "GlobalSettingGroupRevision", "GlobalSettingGroupId", "ParentGlobalSettingGroup", 
							"GlobalSettingGroupRevisionPointId", _globalSettingGroupId, ContextRevisionPointId);
			}
		}

		public virtual ReadOnlyCollection<GlobalSettingGroupRevision> GetGlobalSettingGroups(long contextRevisionPointId)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<GlobalSettingGroupRevision>(
							_session, "GlobalSettingGroupRevision", "GlobalSettingGroupRevision", "GlobalSettingGroupId", "ParentGlobalSettingGroup", 
							"GlobalSettingGroupRevisionPointId", _globalSettingGroupId, contextRevisionPointId);
		}

		/// <summary>
		/// Resolves the parent through _parentGlobalSettingGroup at ContextRevisionPointId.
		/// </summary>
		public virtual GlobalSettingGroupRevision ParentGlobalSettingGroup
		{
			get
			{
				return RevisionQueryService.GetInverseRelationshipRevision<GlobalSettingGroupRevision>(_session, 
												"GlobalSettingGroupRevision", "GlobalSettingGroupRevision", "GlobalSettingGroupId", 
												"GlobalSettingGroupRevisionPointId", _parentGlobalSettingGroup, ContextRevisionPointId);
			}
		}

		public virtual GlobalSettingGroupRevision GetParentGlobalSettingGroup(long contextRevisionPointId)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<GlobalSettingGroupRevision>(_session, 
												"GlobalSettingGroupRevision", "GlobalSettingGroupRevision", "GlobalSettingGroupId", 
												"GlobalSettingGroupRevisionPointId", _parentGlobalSettingGroup, contextRevisionPointId);
		}

		/// <summary>
		/// Compares only Id, so two instances loaded separately for the same revision row are
		/// equal; a null or another type gives false.
		/// </summary>
		public override bool Equals(object obj)
		{
			GlobalSettingGroupRevision i = obj as GlobalSettingGroupRevision;
			// ReSharper disable once UseNullPropagation
			if (i == null)
				return false;

			return Id == i.Id;
		}

		/// <summary>
		/// If item1 is null the result is whether item2 is also null (null == null is true, null ==
		/// x is false); otherwise it defers to Equals.
		/// </summary>
		public static bool operator ==(GlobalSettingGroupRevision item1, GlobalSettingGroupRevision item2)
		{
			return item1?.Equals(item2) ?? ReferenceEquals(item2, null);
		}

		public static bool operator !=(GlobalSettingGroupRevision item1, GlobalSettingGroupRevision item2)
		{
			return !(item1 == item2);
		}

		//Computed by object type and ID
		public override int GetHashCode()
		{
			// For Id 42 this hashes the type name followed by "|42", so objects that are equal by
			// Id always share a hash code.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GlobalSettingGroupRevision|" + Id.ToString()).GetHashCode();
		}

		/// <summary>
		/// NHibernate calls this after loading the row, which is why navigation right after a load
		/// sees the revision's own point.
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			if (!ReferenceEquals(_session, s))
				_session = s;

			ContextRevisionPointId = _globalSettingGroupRevisionPointId;
		}

		/// <summary>
		/// Adding a revision is allowed only when the session maps to a RiaSession whose Mode has
		/// the AllowRevisionAdd bit; a failed lookup also ends in Veto. For example, Mode =
		/// AllowRevisionAdd | AllowRevisionUpdate passes this and OnUpdate but is vetoed in
		/// OnDelete.
		/// </summary>
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession session;
			if (s.TryGetRiaSession(out session))
				if ((session.Mode & RiaSessionMode.AllowRevisionAdd) != 0)
					return LifecycleVeto.NoVeto;

			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Same rule as OnSave, tested against the AllowRevisionUpdate bit.
		/// </summary>
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			RiaSession session;
			if (s.TryGetRiaSession(out session))
				if ((session.Mode & RiaSessionMode.AllowRevisionUpdate) != 0)
					return LifecycleVeto.NoVeto;

			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Same rule as OnSave, tested against the AllowRevisionDelete bit.
		/// </summary>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			RiaSession session;
			if (s.TryGetRiaSession(out session))
				if ((session.Mode & RiaSessionMode.AllowRevisionDelete) != 0)
					return LifecycleVeto.NoVeto;

			return LifecycleVeto.Veto;
		}

		/// <summary>
		/// Gives the raw parent id without a query; null means no parent.
		/// </summary>
		public virtual Nullable<long> GetParentGlobalSettingGroupId()
		{
			return _parentGlobalSettingGroup;
		}

		#region Revision Query API

        /// <summary>
        /// Cache-aware overloads: same lookups at ContextRevisionPointId, with the entity revision
        /// cache passed through to RevisionQueryService.
        /// </summary>
        public virtual ReadOnlyCollection<GlobalSettingRevision> GetGlobalSettings(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<GlobalSettingRevision>(
							_session, "GlobalSettingRevision", "GlobalSettingRevision", "GlobalSettingId", "GlobalSettingGroup", 
							"GlobalSettingRevisionPointId", _globalSettingGroupId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual ReadOnlyCollection<GlobalSettingGroupRevision> GetGlobalSettingGroups(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<GlobalSettingGroupRevision>(
							_session, "GlobalSettingGroupRevision", "GlobalSettingGroupRevision", "GlobalSettingGroupId", "ParentGlobalSettingGroup", 
							"GlobalSettingGroupRevisionPointId", _globalSettingGroupId, ContextRevisionPointId, entityRevisionCache);
		}

		public virtual GlobalSettingGroupRevision GetParentGlobalSettingGroup(IEntityRevisionCache entityRevisionCache)
		{
			return RevisionQueryService.GetInverseRelationshipRevision<GlobalSettingGroupRevision>(_session, 
												"GlobalSettingGroupRevision", "GlobalSettingGroupRevision", "GlobalSettingGroupId", 
												"GlobalSettingGroupRevisionPointId", _parentGlobalSettingGroup, ContextRevisionPointId, entityRevisionCache);
		}

		#endregion
	}
	#endregion
}
