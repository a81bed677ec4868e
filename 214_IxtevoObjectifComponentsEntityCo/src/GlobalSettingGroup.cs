/*
 * Models a named group in a tree of global settings, persisted through NHibernate. Each group
 * holds an optional parent, a list of child groups and a list of GlobalSetting items. Setting
 * ParentGlobalSettingGroup keeps both ends of the parent link in step through the Internal add and
 * remove methods. The ILifecycle callbacks store the current session, fill in identifiers on save,
 * and mark the entity deleted while delete runs. Static delegate lists let other code attach
 * validation, saved, deleted and updated hooks shared by every instance.
 */
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;

using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using Internal = NHibernate;

using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
    [SemanticEntityName("GlobalSettingGroup")]
    public class GlobalSettingGroup : IValidatable, ILifecycle {

        /// <summary>
        /// Backing lists for the two child collections; the public getters never hand these out,
        /// only unwrapped copies.
        /// </summary>
        private IList<GlobalSetting> _globalSettings = new List<GlobalSetting>();
        private IList<GlobalSettingGroup> _globalSettingGroups = new List<GlobalSettingGroup>();

        public GlobalSettingGroup() {
        }

        private long _id;
        public virtual long Id {
            get { return _id; }
        }

        private long _version = 0;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual long Version {
            get { return _version; }
        }

        /// <summary>
        /// Raises only the in-memory semantic counter; Version itself has no setter in this class.
        /// </summary>
        public virtual void Touch() {
            ++_semanticVersion;
        }

        private int _semanticVersion = 0;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        protected internal virtual int SemanticVersion { // Not HQL query accessible.
            get { return _semanticVersion; }
        }

        private bool _stub;
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual bool Stub {
            get { return _stub; }
            set { _stub = value; }
        }

        private Guid _uuid;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Uuid {
            get { return _uuid; }
            set { _uuid = value; }
        }

        private Guid _cuid;
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual Guid Cuid
        {
            get { return _cuid; }
            set 
            {
                if(_cuid == value) 
                    return;

                _cuid = value;
            }
        }
        
        private string _name;
        public virtual string Name {
            get { return _name; }
            set { _name = value; }
        }

        private Guid _ouid;
        public virtual Guid Ouid {
            get { return _ouid; }
            set { _ouid = value; }
        }

        private string _description;
        [LargeTextFormat("Undefined")]
        public virtual string Description {
            get { return _description; }
            set { _description = value; }
        }

        private GlobalSettingGroup _parentGlobalSettingGroup;
        /// <summary>
        /// Builds a new list on each call, so the result is a snapshot that later adds or removes
        /// do not change.
        /// </summary>
        public virtual ReadOnlyCollection<GlobalSetting> GlobalSettings {
            get { 
				IList<GlobalSetting> tempList = new List<GlobalSetting>();
				for (int i = 0; i < _globalSettings.Count; i++) {
					var item = _globalSettings[i];
					// A lazy proxy is initialized if needed and replaced by its real object, so
					// callers get GlobalSetting instances rather than proxy wrappers.
					INHibernateProxy proxyItem = item as INHibernateProxy;
					if (proxyItem != null) {
						ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized)
							lazyInitializer.Initialize();
						item = (GlobalSetting) lazyInitializer.GetImplementation();
					}
					tempList.Add(item);
				}
                return new ReadOnlyCollection<GlobalSetting>(tempList); 
            }
        }

        public virtual ReadOnlyCollection<GlobalSettingGroup> GlobalSettingGroups {
            get { 
				IList<GlobalSettingGroup> tempList = new List<GlobalSettingGroup>();
				for (int i = 0; i < _globalSettingGroups.Count; i++) {
					var item = _globalSettingGroups[i];
					INHibernateProxy proxyItem = item as INHibernateProxy;
					if (proxyItem != null) {
						ILazyInitializer lazyInitializer = proxyItem.HibernateLazyInitializer;
						if (lazyInitializer.IsUninitialized)
							lazyInitializer.Initialize();
						item = (GlobalSettingGroup) lazyInitializer.GetImplementation();
					}
					tempList.Add(item);
				}
                return new ReadOnlyCollection<GlobalSettingGroup>(tempList); 
            }
        }

        /// <summary>
        /// Like the collection getters, returns the unwrapped implementation when the field holds
        /// an uninitialized or initialized proxy.
        /// </summary>
        public virtual GlobalSettingGroup ParentGlobalSettingGroup {
            get { 
				INHibernateProxy proxy = _parentGlobalSettingGroup as INHibernateProxy;
				if (proxy != null) {
					ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
						lazyInitializer.Initialize();
					return (GlobalSettingGroup) lazyInitializer.GetImplementation();
				} else
                	return _parentGlobalSettingGroup; 
			}
            // Moving a group first removes it from the old parent's list and then adds it to the
            // new one, so it never sits in two parents at once; assigning the same parent does
            // nothing, which keeps the list free of duplicates.
            set { 
                if(_parentGlobalSettingGroup != value) {
                    if(_parentGlobalSettingGroup != null)
                        _parentGlobalSettingGroup.InternalRemoveItemFromGlobalSettingGroups(this);
                    _parentGlobalSettingGroup = value;
                    if(_parentGlobalSettingGroup != null)
                        _parentGlobalSettingGroup.InternalAddItemToGlobalSettingGroups(this);
                }
            }
        }

        public override bool Equals(object obj) {
            GlobalSettingGroup item = obj as GlobalSettingGroup;
            if(item == null) {
                return false;
            } else {
                // Two unsaved instances are equal only if they are the same object; as soon as
                // either side has a nonzero Version the Ids are compared instead.
                if(IsEntityTransient && item.IsEntityTransient) {
                    return ReferenceEquals(this, item);
                } else {
                    return (Id == item.Id);
                }
            }
        }

        public static bool operator ==(GlobalSettingGroup item1, GlobalSettingGroup item2) {
            // The casts to object stop the operator from calling itself; null equals only null.
            return (object)item1 != null ? item1.Equals(item2) : (object)item2 == null;
        }

        public static bool operator !=(GlobalSettingGroup item1, GlobalSettingGroup item2) {
            return !(item1 == item2);
        }

        public override int GetHashCode() {
            // The hash is taken from Id, so unsaved instances that still have the default Id of 0
            // share one hash code and are told apart by Equals.
            return ("Ixtevo.Objectif.Components.ISIComponent.IsKernel20.GlobalSettingGroup|" + Id).GetHashCode();
        }

        /// <summary>
        /// Version doubles as state: 0 means unsaved, above 0 saved, and -1 is written by OnDelete.
        /// </summary>
        public virtual bool IsEntityTransient {
            get { return Version == 0; }
        }

        public virtual bool IsEntityPersistent {
            get { return Version > 0; }
        }

        public virtual bool IsEntityDeleted {
            get { return Version < 0; }
        }

        void ILifecycle.OnLoad(ISession s, object id) {
            if(!ReferenceEquals(_session, s))
                _session = s;
            OnLoad();
        }

        LifecycleVeto ILifecycle.OnSave(ISession s) {
            if(!ReferenceEquals(_session, s))
                _session = s;
            OnSave();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnUpdate(ISession s) {
            if(!ReferenceEquals(_session, s))
                _session = s;
            OnUpdate();
            return LifecycleVeto.NoVeto;
        }

        LifecycleVeto ILifecycle.OnDelete(ISession s) {
            if(!ReferenceEquals(_session, s))
                _session = s;
            // The version is set to -1 before the delete hooks run, so IsEntityDeleted is true
            // inside them. If any hook throws, the old version is restored before rethrowing,
            // which cancels the delete.
            long previousVersion = _version;
            _version = -1;
            try {
                OnDelete();
            } catch {
                _version = previousVersion;
                throw;
            }
            return LifecycleVeto.NoVeto;
        }

        private static Func<GlobalSettingGroup, ISession, string> _validationMethod = null;
        public static Func<GlobalSettingGroup, ISession, string> ValidationMethod {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        void IValidatable.Validate() {
            Validate();
        }

        protected Internal.ISession _session;

        protected virtual void OnLoad() {
        }

        /// <summary>
        /// New entities get a fresh Uuid, and Cuid copies it when it is still empty, so both are
        /// set before the saved hooks run.
        /// </summary>
        protected virtual void OnSave() {
            if(_uuid == Guid.Empty)
                _uuid = Guid.NewGuid();
            if(_cuid == Guid.Empty)
                _cuid = _uuid;
            SavedMethod?.Invoke(_session, this);
        }

        protected virtual void OnUpdate() {
        }

        protected virtual void OnDelete() {
            // Validation runs first, so a failing validator throws before the deleted hooks or the
            // parent unlink take place.
            Validate();
            if(DeletedMethod != null)
                DeletedMethod(_session, this);
            // Unlinks this group from its parent's list. The parent is not deleted, so its
            // InternalRemove method still removes the entry.
            ParentGlobalSettingGroup = null;
        }

        /// <summary>
        /// Calls each registered validator in turn and joins the messages, adding a line break only
        /// once the text so far is non-empty. For example, "A" and "B" give "A", a newline, then
        /// "B"; "" and "B" give "B". Any non-empty result throws ValidationFailure.
        /// </summary>
        public virtual void Validate() {
            if(ValidationMethod != null) {
                string reason = string.Empty;
                foreach(Func<GlobalSettingGroup, ISession, string> invokeable in (ValidationMethod.GetInvocationList()).Cast<Func<GlobalSettingGroup, ISession, string>>()) {
                    reason += (string.IsNullOrEmpty(reason) ? "" : Environment.NewLine) +
                        invokeable(this, _session);
                }
                if(!string.IsNullOrEmpty(reason)) {
                    throw new ValidationFailure(reason);
                }
            }
        }

        /// <summary>
        /// Unsaved groups are ignored. A saved one needs a session, which is only stored by the
        /// lifecycle callbacks, so Remove throws if no load, save, update or delete has reached
        /// this instance.
        /// </summary>
        public virtual void Remove() {
            if(IsEntityPersistent) {
                if(_session == null) {
                    throw new Exception("_session is null.");
                }
                _session.Delete(this);
            }
        }

        public virtual long ID {
            get { return Id; }
        }

        /// <summary>
        /// Done by setting the item's parent, which moves it here from any earlier parent.
        /// </summary>
        public virtual void AddItemToGlobalSettingGroups(GlobalSettingGroup item) {
            if(item.ParentGlobalSettingGroup != this) {
                item.ParentGlobalSettingGroup = this;
            }
        }

        public virtual void RemoveItemFromGlobalSettingGroups(GlobalSettingGroup item) {
            // While this group is being deleted its child lists are left as they are.
            if(IsEntityDeleted) {
                return; // Descendant entities are deleted at same time as parent is deleted .
            }
            // A child that is already deleted is only dropped from the list, and its own parent
            // reference is left unchanged.
            if(item.IsEntityDeleted) {
                InternalRemoveItemFromGlobalSettingGroups(item); // Explicit removal not needed.
                return; // Denote that the underlying data has been deleted.
            }
            // Setting the parent to null calls back into InternalRemoveItemFromGlobalSettingGroups
            // on this group.
            if(item.ParentGlobalSettingGroup == this) {
                item.ParentGlobalSettingGroup = null;
            }
        }

        /// <summary>
        /// Works through the item's GlobalSettingGroup property rather than writing to the list
        /// directly.
        /// </summary>
        public virtual void AddItemToGlobalSettings(GlobalSetting item) {
            if(item.GlobalSettingGroup != this) {
                item.GlobalSettingGroup = this;
            }
        }

        public virtual void RemoveItemFromGlobalSettings(GlobalSetting item) {
            if(IsEntityDeleted) {
                return; // Descendant entities are deleted at same time as parent is deleted .
            }
            if(item.IsEntityDeleted) {
                InternalRemoveItemFromGlobalSettings(item); // Explicit removal not needed.
                return; // Denote that the underlying data has been deleted.
            }
            if(item.GlobalSettingGroup == this) {
                item.GlobalSettingGroup = null;
            }
        }

        public static void AddValidationMethod(Func<GlobalSettingGroup, ISession, string> validationMethod) {
            // Delegate.Combine appends to the shared invocation list; combining with a null list
            // simply yields the new delegate.
            ValidationMethod = (Func<GlobalSettingGroup, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<GlobalSettingGroup, ISession, string> validationMethod) {
            // Delegate.Remove removes the last matching entry, and leaves the list unchanged if
            // the delegate is not in it.
            ValidationMethod = (Func<GlobalSettingGroup, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        protected internal virtual void InternalAddItemToGlobalSettingGroups(GlobalSettingGroup item) {
            // Adds without checking for duplicates; the parent setter only reaches this when the
            // parent really changes.
            _globalSettingGroups.Add(item);
        }

        protected internal virtual void InternalRemoveItemFromGlobalSettingGroups(GlobalSettingGroup item) {
            // While this group is being deleted the list is left untouched, so children being
            // unlinked during the delete do not change it.
            if(!IsEntityDeleted) {
                _globalSettingGroups.Remove(item);
            }
        }

        protected internal virtual void InternalAddItemToGlobalSettings(GlobalSetting item) {
            _globalSettings.Add(item);
        }

        protected internal virtual void InternalRemoveItemFromGlobalSettings(GlobalSetting item) {
            // Same rule as for child groups: once this group is deleted, its settings list keeps
            // its entries.
            if(!IsEntityDeleted) {
                _globalSettings.Remove(item);
            }
        }

        /// <summary>
        /// Shared by all instances. OnDelete calls it after validation has passed and before the
        /// parent is unlinked.
        /// </summary>
        private static Action<ISession, GlobalSettingGroup> _deletedMethod = null;
        public static Action<ISession, GlobalSettingGroup> DeletedMethod {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddDeletedMethod(Action<ISession, GlobalSettingGroup> deletedMethod) {
            DeletedMethod = (Action<ISession, GlobalSettingGroup>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, GlobalSettingGroup> deletedMethod) {
            DeletedMethod = (Action<ISession, GlobalSettingGroup>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Receives the session, the entity and a property name. In this class it is only called
        /// from InvokeUpdatedMethods.
        /// </summary>
        private static Action<ISession, GlobalSettingGroup, string> _updatedMethod = null;
        public static Action<ISession, GlobalSettingGroup, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public static void AddUpdatedMethod(Action<ISession, GlobalSettingGroup, string> updatedMethod) {
            UpdatedMethod = (Action<ISession, GlobalSettingGroup, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, GlobalSettingGroup, string> updatedMethod) {
            UpdatedMethod = (Action<ISession, GlobalSettingGroup, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Called at the end of OnSave, once Uuid and Cuid have been filled in.
        /// </summary>
        private static Action<ISession, GlobalSettingGroup> _savedMethod = null;
        public static Action<ISession, GlobalSettingGroup> SavedMethod {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<ISession, GlobalSettingGroup> savedMethod) {
            SavedMethod = (Action<ISession, GlobalSettingGroup>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, GlobalSettingGroup> savedMethod) {
            SavedMethod = (Action<ISession, GlobalSettingGroup>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Passes on the session stored by the last lifecycle callback, which may still be null for
        /// an entity no session has touched.
        /// </summary>
        public virtual void InvokeUpdatedMethods(string propertyName) {
            UpdatedMethod?.Invoke(_session, this, propertyName);
        }
    }
}
