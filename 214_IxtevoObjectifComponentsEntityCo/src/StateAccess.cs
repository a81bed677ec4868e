using System;
using System.Linq;
using RiaAccessScopes = Ixtevo.RiaFramework.RiaAccessScopes;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    // This is generated code. DO NOT EDIT!
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityName("StateAccess")]
    [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
    public class StateAccess : global::NHibernate.Classic.ILifecycle, global::NHibernate.Classic.IValidatable 
    {
        private long _id;
        private long _version;
        private int _semanticVersion;
        private System.Guid _uuid;
        private bool _stub;
        private global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind _stateAccessKind;
        private System.Guid _ouid;
        private System.Guid _cuid;

        private global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup _projectGroup;
        
        private global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser _projectUser;
        
        private global::Ixtevo.Objectif.Components.EntityComponent.Entities.IState _state;
        
        public StateAccess()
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
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Uuid
        {
            get { return _uuid; }
            set 
            {
                if (_uuid == value) return;
                _uuid = value;
            }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool Stub
        {
            get { return _stub; }
            set { _stub = value; }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual global::Ixtevo.RiaFramework.RiaAccessScopes.AccessKind StateAccessKind
        {
            get { return _stateAccessKind; }
            set 
            {
                _stateAccessKind = value;
                InvokeUpdatedMethods("StateAccessKind");
            }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Ouid
        {
            get { return _ouid; }
            set 
            {
                if (_ouid == value) return;
                _ouid = value;
            }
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
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup ProjectGroup
        {
            get
            {
                var proxy = _projectGroup as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
					if(initializer.IsUninitialized) initializer.Initialize();
                    return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectGroup)initializer.GetImplementation();
                }
                return _projectGroup;
            }
            set
            {
                if (!ReferenceEquals(_projectGroup, value))
                {
					if (_projectGroup != null)
						_projectGroup.InternalRemoveItemFromAssignedStateAccess(this);
                    _projectGroup = value;
					if (_projectGroup != null)
						_projectGroup.InternalAddItemToAssignedStateAccess(this);
                }
            }
        }
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser ProjectUser
        {
            get
            {
                var proxy = _projectUser as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
					if(initializer.IsUninitialized) initializer.Initialize();
                    return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser)initializer.GetImplementation();
                }
                return _projectUser;
            }
            set
            {
                if (!ReferenceEquals(_projectUser, value))
                {
					if (_projectUser != null)
						_projectUser.InternalRemoveItemFromAssignedStateAccess(this);
                    _projectUser = value;
					if (_projectUser != null)
						_projectUser.InternalAddItemToAssignedStateAccess(this);
                }
            }
        }
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.IState State
        {
            get
            {
                var proxy = _state as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    var initializer = proxy.HibernateLazyInitializer;
					if(initializer.IsUninitialized) initializer.Initialize();
                    return (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IState)initializer.GetImplementation();
                }
                return _state;
            }
            set
            {
                if (_state != value)
                {
					if (_state != null)
						_state.InternalRemoveItemFromStateAccess(this);
                    _state = value;
					if (_state != null)
						_state.InternalAddItemToStateAccess(this);
                }
            }
        }
        
        public override bool Equals(object obj)
        {
            var other = obj as StateAccess;
            if (other == null)
                return false;
            // Cope with entities not being persistent or deleted.
            if (IsEntityTransient && other.IsEntityTransient)
                return ReferenceEquals(this, other);
            else
                return this.Id == other.Id;
        }
        
        public static bool operator ==(StateAccess item1, StateAccess item2)
        {
            if ((object)item1 != null)
                return item1.Equals(item2);
            return ((object)item2 == null);
        }

        public static bool operator !=(StateAccess item1, StateAccess item2)
        {
                return !(item1 == item2);
        }

        public override int GetHashCode()
        {
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess|" + Id).GetHashCode();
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
        
        private static System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess, NHibernate.ISession, string> _validationMethod;

        public static System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        public static void AddValidationMethod(System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(System.Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod -= validationMethod;
        }
        
        private static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess> _deletedMethod;
        
        public static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }

        public static void RemoveDeletedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
        
        private static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess, string> _updatedMethod;
        
        public static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }

        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }
        
        private static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess> _savedMethod;
        
        public static Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess> savedMethod)
        {
            SavedMethod += savedMethod;
        }

        public static void RemoveSavedMethod(Action<NHibernate.ISession, global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess> savedMethod)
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
				State = null;
				ProjectGroup = null;
				ProjectUser = null;
        }

        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                var sb = string.Empty;
                foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<global::Ixtevo.Objectif.Components.EntityComponent.Entities.StateAccess, NHibernate.ISession, string>>())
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
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
    }
}
