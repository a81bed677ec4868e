namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisions
{
    using NHibernate;
    using System;
    using RiaFramework.RiaServices;
    using EntityRevisions.Services;
    using RiaFramework.RiaEntityAttributes;
    using NHibernate.Classic;
    using Entities;
    using EntityRevisions.Contracts;
    using RiaFramework.RiaServicesNHibernate;
    using log4net;
    using Objectif.Components.EntityComponent.EntityEnums;

    //-:cnd:noEmit
#if !NH1
	[RevisionedEntityType(typeof(SettingGroup))]
	#endif
    //+:cnd:noEmit
    public class SettingGroupRevision : ILifecycle, IRevision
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
        private long _settingGroupId;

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
        private Guid _cuid;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private Guid _uuid;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private bool _deletedRevisionStub;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private Guid _ouid;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private bool _stub;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private long _settingGroupRevisionPointId;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected long? _parentAsOrganization;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected long? _parentAsProject;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected long? _parentAsProjectUser;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected long? _parentAsUser;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected ISession _session;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        protected long? _element;

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        private PatternKind _lastPatternExecutionKind;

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
        public virtual long SettingGroupId
        {
            get { return _settingGroupId; }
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
            get { return SettingGroupId; }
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
        public virtual bool Stub
        {
            get { return _stub; }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long SettingGroupRevisionPointId
        {
            get { return _settingGroupRevisionPointId; }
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
            get { return SettingGroupRevisionPointId; }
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

        #region Methods and properties for relationship: RecentlySettings

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<RecentlySettingRevision> RecentlySettings
        {
            get { return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RecentlySettingRevision>(_session, "RecentlySettingRevision", "RecentlySettingRevision", "RecentlySettingId", "SettingGroup", "RecentlySettingRevisionPointId", _settingGroupId, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<RecentlySettingRevision> GetRecentlySettings(long contextRevisionPointId)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RecentlySettingRevision>(_session, "RecentlySettingRevision", "RecentlySettingRevision", "RecentlySettingId", "SettingGroup", "RecentlySettingRevisionPointId", _settingGroupId, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // RecentlySettings
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: ParentAsOrganization

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual OrganizationRevision ParentAsOrganization
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _parentAsOrganization, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual OrganizationRevision GetParentAsOrganization(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _parentAsOrganization, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // ParentAsOrganization
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: ParentAsProject

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual ProjectRevision ParentAsProject
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _parentAsProject, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual ProjectRevision GetParentAsProject(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _parentAsProject, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // ParentAsProject
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: ParentAsProjectUser

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual ProjectUserRevision ParentAsProjectUser
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _parentAsProjectUser, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual ProjectUserRevision GetParentAsProjectUser(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _parentAsProjectUser, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // ParentAsProjectUser
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Methods and properties for relationship: ParentAsUser

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual UserRevision ParentAsUser
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _parentAsUser, ContextRevisionPointId); }
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual UserRevision GetParentAsUser(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _parentAsUser, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // ParentAsUser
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
            var other = obj as SettingGroupRevision;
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
        public static bool operator ==(SettingGroupRevision item1, SettingGroupRevision item2)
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
        public static bool operator !=(SettingGroupRevision item1, SettingGroupRevision item2)
        {
            return !(item1 == item2);
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.SettingGroupRevision" + "|" + this.Id).GetHashCode();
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
            ContextRevisionPointId = _settingGroupRevisionPointId;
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

        public virtual IElementRevision Element
        {
            get { return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _element, ContextRevisionPointId); }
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

        #region Methods and properties for relationship: Element

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual IElementRevision GetElement(long contextRevisionPointId)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _element, contextRevisionPointId);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // Element
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region Implementation of LastPatternExecutionKind

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual PatternKind LastPatternExecutionKind
        {
            get { return _lastPatternExecutionKind; }
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        #endregion // Implementation of LastPatternExecutionKind

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit

        #region TMF Services

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long? GetElementId()
        {
            return this._element;
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long? GetParentAsOrganizationId()
        {
            return this._parentAsOrganization;
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long? GetParentAsProjectId()
        {
            return this._parentAsProject;
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long? GetParentAsProjectUserId()
        {
            return this._parentAsProjectUser;
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual long? GetParentAsUserId()
        {
            return this._parentAsUser;
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual OrganizationRevision GetParentAsOrganization(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<OrganizationRevision>(_session, "IElementRevision", "OrganizationRevision", "OrganizationId", "OrganizationRevisionPointId", _parentAsOrganization, ContextRevisionPointId, entityRevisionCache);
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual ProjectRevision GetParentAsProject(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectRevision>(_session, "IElementRevision", "ProjectRevision", "ProjectId", "ProjectRevisionPointId", _parentAsProject, ContextRevisionPointId, entityRevisionCache);
        }
        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual ProjectUserRevision GetParentAsProjectUser(Contracts.IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<ProjectUserRevision>(_session, "IElementRevision", "ProjectUserRevision", "ProjectUserId", "ProjectUserRevisionPointId", _parentAsProjectUser, ContextRevisionPointId, entityRevisionCache);
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual UserRevision GetParentAsUser(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<UserRevision>(_session, "IElementRevision", "UserRevision", "UserId", "UserRevisionPointId", _parentAsUser, ContextRevisionPointId, entityRevisionCache);
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual IElementRevision GetElement(Contracts.IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetInverseRelationshipRevision<IElementRevision>(_session, "IElementRevision", "IElementRevision", "IElementId", "IElementRevisionPointId", _element, ContextRevisionPointId, entityRevisionCache);
        }

        //-:cnd:noEmit
#if !NH1
		#endif
        //+:cnd:noEmit
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<RecentlySettingRevision> GetRecentlySettings(IEntityRevisionCache entityRevisionCache)
        {
            return RevisionQueryService.GetOwnerPersistenRelationshipRevisions<RecentlySettingRevision>(_session, "RecentlySettingRevision", "RecentlySettingRevision", "RecentlySettingId", "SettingGroup", "RecentlySettingRevisionPointId", _settingGroupId, ContextRevisionPointId, entityRevisionCache);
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
    }
    //-:cnd:noEmit
#if !NH1
	#endif
    //+:cnd:noEmit
}
