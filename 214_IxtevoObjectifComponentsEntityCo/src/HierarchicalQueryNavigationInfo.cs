using System;
using System.Linq;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    // This is generated code. DO NOT EDIT!
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityName("HierarchicalQueryNavigationInfo")]
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
    public class HierarchicalQueryNavigationInfo : global::NHibernate.Classic.ILifecycle, global::NHibernate.Classic.IValidatable 
    {
        private long _id;
        private long _version;
        private int _semanticVersion;
        private System.Guid _uuid;
        private bool _stub;
        private System.Guid _cuid;
        private System.Guid _ouid;
        private string _navigationPath;
        private string _sourceArtifactPropertyName;

        private global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery _targetQuery;
        
        private global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery _hierarchicalQuery;
        
        public HierarchicalQueryNavigationInfo()
        {
        }
    
        public virtual long Id
        {
            get { return _id; }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long Version
        {
            get { return _version; }
        }
        
        public virtual void Touch()
        {
            _semanticVersion++;
        }
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        protected internal virtual int SemanticVersion
        {
            get { return _semanticVersion; }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Cuid
        {
            get { return _cuid; }
            set 
            {
                if (_cuid == value) return;
                _cuid = value;
            }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
            set { _uuid = value; }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual string NavigationPath
        {
            get { return _navigationPath; }
            set 
            {
                _navigationPath = value;
                InvokeUpdatedMethods("NavigationPath");
            }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual string SourceArtifactPropertyName
        {
            get { return _sourceArtifactPropertyName; }
            set 
            {
                _sourceArtifactPropertyName = value;
                InvokeUpdatedMethods("SourceArtifactPropertyName");
            }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
            set { _ouid = value; }
        }
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery TargetQuery
        {
            get
            {
                var proxy = _targetQuery as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
					if(initializer.IsUninitialized) initializer.Initialize();
                    return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery)initializer.GetImplementation();
                }
                return _targetQuery;
            }
            set
            {
                if (!ReferenceEquals(_targetQuery, value))
                {
                    _targetQuery = value;
                }
            }
        }
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery HierarchicalQuery
        {
            get
            {
                var proxy = _hierarchicalQuery as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
					if(initializer.IsUninitialized) initializer.Initialize();
                    return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQuery)initializer.GetImplementation();
                }
                return _hierarchicalQuery;
            }
            set
            {
                if (!ReferenceEquals(_hierarchicalQuery, value))
                {
					if (_hierarchicalQuery != null)
						_hierarchicalQuery.InternalRemoveItemFromQueryNavigationInfos(this);
                    _hierarchicalQuery = value;
					if (_hierarchicalQuery != null)
						_hierarchicalQuery.InternalAddItemToQueryNavigationInfos(this);
                }
            }
        }
        
        public override bool Equals(object obj)
        {
            var other = obj as HierarchicalQueryNavigationInfo;
            if (other == null)
                return false;
            // Cope with entities not being persistent or deleted.
            if (IsEntityTransient && other.IsEntityTransient)
                return ReferenceEquals(this, other);
            else
                return this.Id == other.Id;
        }
        
        public static bool operator ==(HierarchicalQueryNavigationInfo item1, HierarchicalQueryNavigationInfo item2)
        {
            if ((object)item1 != null)
                return item1.Equals(item2);
            return ((object)item2 == null);
        }

        public static bool operator !=(HierarchicalQueryNavigationInfo item1, HierarchicalQueryNavigationInfo item2)
        {
                return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo|" + Id).GetHashCode();
        }

        public virtual bool IsEntityTransient
        {
            get { return Version == 0; }
        }
        public virtual bool IsEntityPersistent
        {
            get { return Version > 0; }
        }
        public virtual bool IsEntityDeleted
        {
            get { return Version < 0; }
        }

        void NHibernate.Classic.ILifecycle.OnLoad(global::NHibernate.ISession s, object id)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            this.OnLoad();
        }

        global::NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(global::NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            this.OnSave();
            return global::NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        global::NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(global::NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            this.OnUpdate();
            return global::NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        global::NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(global::NHibernate.ISession s)
        {
            if (!ReferenceEquals(_session, s))
            {
                _session = s;
            }
            long previousVersion = _version;
            _version = -1;
            try
            {
                this.OnDelete();
            }
            catch
            {
                _version = previousVersion;
                throw;
            }
            return global::NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        protected NHibernate.ISession _session;
        
        private static System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo, NHibernate.ISession, string> _validationMethod;

        public static System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }
        
        private static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo> _deletedMethod;
        
        public static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
        
        private static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo, string> _updatedMethod;
        
        public static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
        
        private static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo> _savedMethod;
        
        public static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo> savedMethod)
        {
            SavedMethod -= savedMethod;
        }

        void NHibernate.Classic.IValidatable.Validate()
        {
            this.Validate();
        }

        protected virtual void OnLoad()
        {
        }

        protected virtual void OnSave()
        {
                if (_uuid == Guid.Empty)
                    _uuid = Guid.NewGuid();
                if (_cuid == Guid.Empty)
                    _cuid = _uuid;
            if (SavedMethod != null)
                SavedMethod(_session, this);
        }

        protected virtual void OnUpdate()
        {
        }

        protected virtual void OnDelete()
        {
            Validate();
            if (DeletedMethod != null)
                DeletedMethod(_session, this);
				this.HierarchicalQuery = null;
				TargetQuery = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var sb = string.Empty;
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.HierarchicalQueryNavigationInfo, NHibernate.ISession, string>>())
                    sb = sb + method(this, _session) + (string.IsNullOrEmpty(sb) ? "" : global::System.Environment.NewLine);
                if (!string.IsNullOrEmpty(sb))
                    throw new NHibernate.Classic.ValidationFailure(sb);
            }
        }

        public virtual void Remove()
        {
            if (!IsEntityPersistent)
                return;
            if (_session == null)
                throw new System.Exception("_session is null.");
            _session.Delete(this);
        }
        private long? _color;
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long? Color
        {
            get { return _color; }
            set
            {
                _color = value;
                InvokeUpdatedMethods("Color");
            }
        }
        
        private string _whereConditions;
        
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormat("Undefined")]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual string WhereConditions
        {
            get { return _whereConditions; }
            set
            {
                _whereConditions = value;
                InvokeUpdatedMethods("WhereConditions");
            }
        }
        

        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
    }
}
