namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using NHibernate;
    using RiaFramework.RiaServices;
    using System;
    using RiaFramework.RiaEntityAttributes;
    using NHibernate.Classic;
    using EntityRevisions.Services;
    using Entities;
    using EntityRevisions.Contracts;
    using RiaFramework.RiaServicesNHibernate;
    using log4net;
    using Objectif.Components.EntityComponent.EntityEnums;

    //-:cnd:noEmit
#if !NH1
	[RevisionedEntityType(typeof(RecentlySetting))]
	#endif
    //+:cnd:noEmit
    public class RecentlySettingRevision : ILifecycle, IRevision
    {
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private long _id;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private long _recentlySettingId;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private long _version;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private long _entityVersion;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private EntityRevisionKind _revisionKind;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private Guid _uuid;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private Guid _cuid;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private bool _deletedRevisionStub;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private bool _stub;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private Guid _ouid;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private long _recentlySettingRevisionPointId;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private DateTime _settingTime;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private bool _isDefaultSetting;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected long? _settingContextElement;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected long? _recentlySettingElement;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected long _settingGroup;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected ISession _session;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private PatternKind _patternExecutionKind;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long Id
        {
            get { return _id; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long RecentlySettingId
        {
            get { return _recentlySettingId; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long Version
        {
            get { return _version; }
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long EntityVersion
        {
            get { return _entityVersion; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual EntityRevisionKind RevisionKind
        {
            get { return _revisionKind; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long ContextRevisionPointId
        {
            get;
            set;
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long OriginalId
        {
            get { return RecentlySettingId; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual Guid Cuid
        {
            get { return _cuid; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual bool DeletedRevisionStub
        {
            get { return _deletedRevisionStub; }
            set { _deletedRevisionStub = value; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual Guid Uuid
        {
            get { return _uuid; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual bool Stub
        {
            get { return _stub; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long RecentlySettingRevisionPointId
        {
            get { return _recentlySettingRevisionPointId; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual Guid Ouid
        {
            get { return _ouid; }
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Implementation of IRevision

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long RevisionPointId
        {
            get { return RecentlySettingRevisionPointId; }
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // Implementation of IRevision
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Overrides of Object

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public override bool Equals(object obj)
        {
            var other = obj as RecentlySettingRevision;
            if (other == null)
            {
                return false;
            }

            return (Id == other.Id);
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public static bool operator ==(RecentlySettingRevision item1, RecentlySettingRevision item2)
        {
            if (ReferenceEquals(item1, null))
            {
                return ReferenceEquals(item2, null);
            }

            return item1.Equals(item2);
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public static bool operator !=(RecentlySettingRevision item1, RecentlySettingRevision item2)
        {
            return !(item1 == item2);
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.RecentlySettingRevision" + "|" + this.Id).GetHashCode();
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // Overrides of Object
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region ILifecycle

        void ILifecycle.OnLoad(ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }

            // default the 'query' timestamp to our timestamp (i.e. when we are used in a relationship,
            // we can use the timestamp of the owner to default its' timestamp)
            ContextRevisionPointId = _recentlySettingRevisionPointId;
        }

        LifecycleVeto ILifecycle.OnSave(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession))
            {
                return LifecycleVeto.NoVeto;
            }

            if ((riaSession.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionAdd) == 0)
            {
                return LifecycleVeto.NoVeto;
            }

            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession))
            {
                return LifecycleVeto.NoVeto;
            }

            if ((riaSession.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionUpdate) == 0)
            {
                return LifecycleVeto.NoVeto;
            }

            return LifecycleVeto.Veto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s)
        {
            RiaSession riaSession;
            if (!s.TryGetRiaSession(out riaSession))
            {
                return LifecycleVeto.NoVeto;
            }

            if ((riaSession.Mode & global::Ixtevo.RiaFramework.RiaServices.RiaSessionMode.AllowRevisionDelete) == 0)
            {
                return LifecycleVeto.NoVeto;
            }

            return LifecycleVeto.Veto;
        }

        #endregion // ILifecycle
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Implementation of PatternExecutionKind

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual PatternKind PatternExecutionKind
        {
            get { return _patternExecutionKind; }
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // Implementation of PatternExecutionKind
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: SettingContextElement

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual IElementRevision SettingContextElement
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _settingContextElement, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual IElementRevision GetSettingContextElement(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _settingContextElement, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // SettingContextElement
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: RecentlySettingElement

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual IElementRevision RecentlySettingElement
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _recentlySettingElement, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual IElementRevision GetRecentlySettingElement(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _recentlySettingElement, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // RecentlySettingElement
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: SettingGroup

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual SettingGroupRevision SettingGroup
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "SettingGroupRevisionPointId", _settingGroup, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual SettingGroupRevision GetSettingGroup(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "SettingGroupRevisionPointId", _settingGroup, contextRevisionPointId);
        }

		//+:cnd:noEmit
        #endregion // SettingGroup
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region TMF Services

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long? GetSettingContextElementId()
        {
            return this._settingContextElement;
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long? GetRecentlySettingElementId()
        {
            return this._recentlySettingElement;
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long? GetSettingGroupId()
        {
            return this._settingGroup;
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual IElementRevision GetSettingContextElement(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _settingContextElement, ContextRevisionPointId, entityRevisionCache);
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual IElementRevision GetRecentlySettingElement(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _recentlySettingElement, ContextRevisionPointId, entityRevisionCache);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual SettingGroupRevision GetSettingGroup(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<SettingGroupRevision>(_session, "SettingGroupRevision", "SettingGroupRevision", "SettingGroupId", "SettingGroupRevisionPointId", _settingGroup, ContextRevisionPointId, entityRevisionCache);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // TMF Services
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual System.DateTime SettingTime
        {
            get { return _settingTime; }
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual bool IsDefaultSetting
        {
            get { return _isDefaultSetting; }
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public RecentlySettingRevision() { /* NHibernate as Ctor */ }
    }
    //-:cnd:noEmit
#if !NH1
	#endif
    //+:cnd:noEmit
}
