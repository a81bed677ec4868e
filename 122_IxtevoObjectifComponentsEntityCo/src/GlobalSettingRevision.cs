/*
 * Represents one stored revision of a global setting as a name and a string value, with an
 * optional link to a setting group. OnLoad keeps the loading session and sets
 * ContextRevisionPointId to the row's own revision point. The group is then resolved through
 * RevisionQueryService as of that point, or as of a point or cache the caller passes in. Equality
 * and hashing rely only on Id, and the lifecycle hooks veto writes that the current RiaSession
 * mode does not allow.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using System;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using NHibernate;
    using NHibernate.Classic;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Contracts;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.Services;
    using System.Xml.Serialization;
    using Ixtevo.RiaFramework.RiaDiagramEnums;
    
    
    /// <summary>
    /// Only DeletedRevisionStub and ContextRevisionPointId can be set from outside; the other
    /// values of a loaded revision are read-only here.
    /// </summary>
    [RevisionedEntityType(typeof(GlobalSetting))]
    [SerializableAttribute()]
    public class GlobalSettingRevision : ILifecycle, IRevision
    {
        
        #region Constructor

        /// <summary>
        /// All fields start at their defaults, and the session is null until OnLoad runs.
        /// </summary>
        public GlobalSettingRevision()
        {
        }

        #endregion //Constructor
        
        #region Property
        
        #region Revision Meta
        
        private long _id;
        public virtual long Id { get { return _id; } }

        private long _version;
        public virtual long Version { get { return _version; } }

        private long _entityVersion;
        public virtual long EntityVersion { get { return _entityVersion; } }

        private EntityRevisionKind _revisionKind;
        public virtual EntityRevisionKind RevisionKind { get { return _revisionKind; } }

        /// <summary>
        /// The RevisionPoint id that was used to load this object.
        /// </summary>
        public virtual long ContextRevisionPointId
        {
            get;
            // OnLoad resets this to the row's own revision point on every load; callers may change
            // it to resolve GlobalSettingGroup at another point.
            set;
        }

        /// <summary>
        /// The corresponding GlobalSettingId of our "direct ancestor" Element.
        /// Can be used to identify the revision belonging to the same history, but not the same change level.
        /// </summary>
        public virtual long OriginalId { get { return GlobalSettingId; } }

        private System.Guid _cuid;
        public virtual System.Guid Cuid { get { return _cuid; } }

        private bool _deletedRevisionStub;
        /// <summary>
        /// The only revision meta field with a public setter.
        /// </summary>
        public virtual bool DeletedRevisionStub { get { return _deletedRevisionStub; } set { _deletedRevisionStub = value; } }
        
        private System.Guid _uuid;
        public virtual System.Guid Uuid { get { return _uuid; } }
        
        private long _globalSettingId;
        
        public virtual long GlobalSettingId { get { return _globalSettingId; } }
        
        private bool _stub;
        public virtual bool Stub { get { return _stub; } }


        private System.Guid _ouid;
        public virtual System.Guid Ouid { get { return _ouid; } }

        private long _globalSettingRevisionPointId;
        public virtual long GlobalSettingRevisionPointId { get { return _globalSettingRevisionPointId; } }

        /// <summary>
        /// The same value that OnLoad copies into ContextRevisionPointId.
        /// </summary>
        public virtual long RevisionPointId { get { return GlobalSettingRevisionPointId; } }

        #endregion // Revision Meta
        private string _name;
        
        public virtual string Name { get { return _name; } }
        
        private string _value;
        
        /// <summary>
        /// The value is kept as a string; nothing in this class converts or checks it.
        /// </summary>
        public virtual string Value { get { return _value; } }

        /// <summary>
        /// Nullable id of the owning group; it is null when the setting belongs to no group, and
        /// GetGlobalSettingGroupId returns that null as it is.
        /// </summary>
        protected System.Nullable<Int64> _globalSettingGroup;

        /// <summary>
        /// Returns the
        ///  revision.
        /// </summary>
        public virtual GlobalSettingGroupRevision GlobalSettingGroup
        {
            get
            {
                // Passes the group revision type name, its id and revision point column names, the
                // stored group id and the current context point. The point is read on each access,
                // so a change to ContextRevisionPointId changes the result.
                return RevisionQueryService.GetInverseRelationshipRevision<GlobalSettingGroupRevision>(_session, "GlobalSettingGroupRevision", "GlobalSettingGroupRevision", "GlobalSettingGroupId", "GlobalSettingGroupRevisionPointId", this._globalSettingGroup, this.ContextRevisionPointId);
            }
        }

        public virtual GlobalSettingGroupRevision GetGlobalSettingGroup(long contextRevisionPointId)
        {
            // Same group lookup at a caller-supplied point, leaving ContextRevisionPointId
            // unchanged.
            return RevisionQueryService.GetInverseRelationshipRevision<GlobalSettingGroupRevision>(_session, "GlobalSettingGroupRevision", "GlobalSettingGroupRevision", "GlobalSettingGroupId", "GlobalSettingGroupRevisionPointId", this._globalSettingGroup, contextRevisionPointId);
        }
        
        #endregion //Property
        
        #region Methods

		public override bool Equals(object obj)
		{
			// The as cast yields null for null input or another type, and both cases return false.
			GlobalSettingRevision item = obj as GlobalSettingRevision;
			
			// This uses the overloaded == below. With a null left operand, that operator returns
			// before calling Equals, so there is no recursion.
			if (item == null) 
			{
				return false;
			}
			
			// Only Id is compared, so the same row loaded at two context points counts as equal.
			return (this.Id == item.Id);
		}

        /// <summary>
        /// Equals
        /// </summary>
        public static bool operator ==(GlobalSettingRevision item1, GlobalSettingRevision item2)
        {
            // Two nulls are equal, and a null left operand is unequal to any instance. Otherwise
            // Equals decides.
            if (object.ReferenceEquals(item1, null))
            {
                return object.ReferenceEquals(item2, null);
            }
            return item1.Equals(item2);
        }

        /// <summary>
        /// Not equals
        /// </summary>
        public static bool operator != (GlobalSettingRevision item1, GlobalSettingRevision item2)
        {
            return !(item1 == item2);
        }

        public override int GetHashCode()
		{
			// Hashes a fixed prefix plus the Id text, for example the prefix followed by "|3" for
			// Id 3. Equal Ids therefore give equal hashes, matching Equals.
			return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.GlobalSettingRevision|" + this.Id.ToString()).GetHashCode();
		}

        #region NHibernate ILifeCycle

        void ILifecycle.OnLoad(ISession s, object id)
        {
            // The session is stored for the group lookups, and it is only reassigned when a
            // different session loads the object.
            if (!object.ReferenceEquals(_session, s))
            {
                _session = s;
            }

            // Assign the revision point that was used to load this object
            this.ContextRevisionPointId = _globalSettingRevisionPointId;
        }
		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			RiaSession riaSession;
            // Vetoes the insert unless a RiaSession is attached and its Mode has the
            // AllowRevisionAdd flag. If there is no RiaSession, Mode is never read.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionAdd) == 0)
            {
                return LifecycleVeto.Veto;
            }
			return LifecycleVeto.NoVeto;
		}
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
            RiaSession riaSession;
            // Updates need the AllowRevisionUpdate flag, checked the same way.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.Veto;
            }
			return LifecycleVeto.NoVeto;
		}
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
            RiaSession riaSession;
            // Deletes need the AllowRevisionDelete flag, checked the same way.
            if (!s.TryGetRiaSession(out riaSession) || (riaSession.Mode & RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.Veto;
            }
            return LifecycleVeto.NoVeto;
		}
        #endregion

        #endregion //Methods

        /// <summary>
        /// Set in OnLoad and used by every group lookup in this class.
        /// </summary>
        protected NHibernate.ISession _session;

        public virtual System.Nullable<Int64> GetGlobalSettingGroupId()
        {
            return this._globalSettingGroup;
        }

        public virtual GlobalSettingGroupRevision GetGlobalSettingGroup(IEntityRevisionCache entityRevisionCache)
        {
            // Cache-backed group lookup at the current ContextRevisionPointId; a null
            // _globalSettingGroup is passed on unchanged.
            return RevisionQueryService.GetInverseRelationshipRevision<GlobalSettingGroupRevision>(_session, "GlobalSettingGroupRevision", "GlobalSettingGroupRevision", "GlobalSettingGroupId", "GlobalSettingGroupRevisionPointId", this._globalSettingGroup, this.ContextRevisionPointId, entityRevisionCache);
        }
    }
}
