namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using NHibernate;
    using NHibernate.Classic;
    using NHibernate.Proxy;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;

    #region FunctionalScope

    [SemanticEntityName("FunctionalScope")]
    [AllowedCopyMoveAction(CopyMoveAction.CopyAndMove, false)]
    public class FunctionalScope : IElement
    {
        private string _description;
        private string _descriptionAsPlainText;

        private IList<FunctionalScopeComposition> _includingFunctionalScopes = new List<FunctionalScopeComposition>();
        private IList<ProjectGroupFunctionalScopeAssignment> _projectGroupAssignments = new List<ProjectGroupFunctionalScopeAssignment>();
        private IList<FunctionalScopeComposition> _includedFunctionalScopes = new List<FunctionalScopeComposition>();
        private IList<FunctionalScopeStereotypeConfiguration> _functionalScopeStereotypeConfigurations = new List<FunctionalScopeStereotypeConfiguration>();

        #region Localized
        [LargeTextFormatAttribute("RTF")]
        public virtual string Description
        {
            get
            {
                return _description;
            }
            set
            {
                // The field is assigned before the update handlers run, so handlers that read
                // Description see the new value. DescriptionAsPlainText is still stale while they
                // run.
                _description = value;
                InvokeUpdatedMethods("Description");
                // The plain-text copy is only ever set here, from the RTF value. Changing it does
                // not fire update handlers; only the Description change reports.
                DescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        /// <summary>
        /// The setter is protected so the plain-text copy can only follow Description and is never
        /// edited on its own.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string DescriptionAsPlainText
        {
            get
            {
                return _descriptionAsPlainText;
            }
            protected set
            {
                _descriptionAsPlainText = value;
            }
        }
        #endregion

        /// <summary>
        /// Wraps the loaded <see cref="IncludingFunctionalScopes"/>, so that no external change is possible.
        /// Please refer to the property <see cref="IncludingFunctionalScopes"/> for description and usage.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<FunctionalScopeComposition> IncludingFunctionalScopes
        {
            get
            {
                // Builds a new list on every call. The returned collection is a snapshot, and
                // later adds or removes do not show up in it. Enumerating it can load every
                // uninitialized element from the database.
                IList<FunctionalScopeComposition> isnewlist = new List<FunctionalScopeComposition>();
                for(int index = 0; index < this._includingFunctionalScopes.Count;index++){
                    FunctionalScopeComposition item = this._includingFunctionalScopes[index];
                    // Elements may be NHibernate proxies. Each one is initialized and swapped for
                    // its real instance, so callers get the concrete object rather than the proxy.
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if(proxy != null) {
                        ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (FunctionalScopeComposition)lazyInitializer.GetImplementation();
                    }
                    isnewlist.Add(item);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<FunctionalScopeComposition>(isnewlist);
            }
        }

        /// <summary>
        /// Wraps the loaded <see cref="ProjectGroupAssignments"/>, so that no external change is possible.
        /// Please refer to the property <see cref="ProjectGroupAssignments"/> for description and usage.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<ProjectGroupFunctionalScopeAssignment> ProjectGroupAssignments
        {
            get
            {
                // Same snapshot-and-unproxy pattern as IncludingFunctionalScopes. Change items
                // through AddItemToProjectGroupAssignments and
                // RemoveItemFromProjectGroupAssignments, never through this copy.
                IList<ProjectGroupFunctionalScopeAssignment> isnewlist = new List<ProjectGroupFunctionalScopeAssignment>();
                for(int index = 0; index < this._projectGroupAssignments.Count;index++){
                    ProjectGroupFunctionalScopeAssignment item = this._projectGroupAssignments[index];
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if(proxy != null) {
                        ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (ProjectGroupFunctionalScopeAssignment)lazyInitializer.GetImplementation();
                    }
                    isnewlist.Add(item);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<ProjectGroupFunctionalScopeAssignment>(isnewlist);
            }
        }

        /// <summary>
        /// Wraps the loaded <see cref="IncludedFunctionalScopes"/>, so that no external change is possible.
        /// Please refer to the property <see cref="IncludedFunctionalScopes"/> for description and usage.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<FunctionalScopeComposition> IncludedFunctionalScopes
        {
            get
            {
                // Same snapshot-and-unproxy pattern. Each item here has this scope as its
                // IncludingFunctionalScope.
                IList<FunctionalScopeComposition> isnewlist = new List<FunctionalScopeComposition>();
                for(int index = 0; index < this._includedFunctionalScopes.Count;index++){
                    FunctionalScopeComposition item = this._includedFunctionalScopes[index];
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if(proxy != null) {
                        ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (FunctionalScopeComposition)lazyInitializer.GetImplementation();
                    }
                    isnewlist.Add(item);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<FunctionalScopeComposition>(isnewlist);
            }
        }

        /// <summary>
        /// Wraps the loaded <see cref="FunctionalScopeStereotypeConfigurations"/>, so that no external change is possible.
        /// Please refer to the property <see cref="FunctionalScopeStereotypeConfigurations"/> for description and usage.
        /// </summary>
        public virtual System.Collections.ObjectModel.ReadOnlyCollection<FunctionalScopeStereotypeConfiguration> FunctionalScopeStereotypeConfigurations
        {
            get
            {
                // Same snapshot-and-unproxy pattern. Each item here has this scope as its
                // FunctionalScope.
                IList<FunctionalScopeStereotypeConfiguration> isnewlist = new List<FunctionalScopeStereotypeConfiguration>();
                for(int index = 0; index < this._functionalScopeStereotypeConfigurations.Count;index++){
                    FunctionalScopeStereotypeConfiguration item = this._functionalScopeStereotypeConfigurations[index];
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if(proxy != null) {
                        ILazyInitializer lazyInitializer = proxy.HibernateLazyInitializer;
                        if (lazyInitializer.IsUninitialized) {
                            lazyInitializer.Initialize();
                        }
                        item = (FunctionalScopeStereotypeConfiguration)lazyInitializer.GetImplementation();
                    }
                    isnewlist.Add(item);
                }
                return new System.Collections.ObjectModel.ReadOnlyCollection<FunctionalScopeStereotypeConfiguration>(isnewlist);
            }
        }

        #region Validation

        /// <summary>
        /// Static, so one chain of checks applies to every FunctionalScope in the process. Checks
        /// registered by any code run for all instances.
        /// </summary>
        private static Func<FunctionalScope, ISession, string> _validationMethod;
        public static Func<FunctionalScope, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The swap publishes the new combined delegate atomically.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        public static void AddValidationMethod(Func<FunctionalScope, ISession, string> validationMethod)
        {
            // Delegate.Combine with a null current value yields just the new delegate. Adding the
            // same delegate twice makes it run twice.
            ValidationMethod = (Func<FunctionalScope, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<FunctionalScope, ISession, string> validationMethod)
        {
            // Removes the last matching registration. If the delegate was never added, the chain
            // is left unchanged. Removing the only one leaves null, which turns the check off.
            ValidationMethod = (Func<FunctionalScope, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        #endregion Validation

        #region Deleted

        /// <summary>
        /// Static handler chain run for every FunctionalScope delete, before the base delete logic.
        /// </summary>
        private static Action<ISession, FunctionalScope> _deletedMethod;
        public static Action<ISession, FunctionalScope> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<ISession, FunctionalScope> deletedMethod)
        {
            DeletedMethod = (Action<ISession, FunctionalScope>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<ISession, FunctionalScope> deletedMethod)
        {
            DeletedMethod = (Action<ISession, FunctionalScope>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion Deleted

        #region Updated

        /// <summary>
        /// Static handler chain called from InvokeUpdatedMethods with the name of the changed
        /// property.
        /// </summary>
        private static Action<ISession, FunctionalScope, string> _updatedMethod;
        public static Action<ISession, FunctionalScope, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        public static void AddUpdatedMethod(Action<ISession, FunctionalScope, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, FunctionalScope, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<ISession, FunctionalScope, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, FunctionalScope, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion Updated

        #region Saved

        /// <summary>
        /// Static handler chain run for every FunctionalScope save, after the base save logic.
        /// </summary>
        private static Action<ISession, FunctionalScope> _savedMethod;
        public static Action<ISession, FunctionalScope> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<ISession, FunctionalScope> savedMethod)
        {
            SavedMethod = (Action<ISession, FunctionalScope>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<ISession, FunctionalScope> savedMethod)
        {
            SavedMethod = (Action<ISession, FunctionalScope>)Delegate.Remove(SavedMethod, savedMethod);
        }

        #endregion Saved

        protected override void OnLoad()
        {
            base.OnLoad();
        }
        /// <summary>
        /// The base save runs first, so handlers see whatever state it sets up.
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();
            // The null check covers the case where no handler was ever registered or all were
            // removed.
            if (SavedMethod != null){
                SavedMethod(_session, this);
            }
        }

        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Handlers run before base.OnDelete, so they see the entity and its links before the base
        /// delete logic runs.
        /// </summary>
        protected override void OnDelete()
        {
            if (DeletedMethod != null){
                DeletedMethod(_session, this);
            }
            base.OnDelete();
        }

        /// <summary>
        /// The base checks run first. If they throw, the registered checks are never reached.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            if (ValidationMethod != null)
            {
                string error = string.Empty;
                // Every registered check runs, even after one has reported an error, so all
                // messages are gathered into a single failure.
                foreach (Func<FunctionalScope, ISession, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<FunctionalScope, ISession, string>>())
                {
                    // Results are joined with a newline once some text has been gathered. For
                    // example, "A" then "B" gives "A" + newline + "B". A check that returns null
                    // or empty adds no text.
                    error += (string.IsNullOrEmpty(error) ? "" : Environment.NewLine) + validationMethod(this, _session);
                }
                // The entity counts as valid only when the joined text is empty. Otherwise one
                // ValidationFailure carries every message.
                if (!string.IsNullOrEmpty(error))
                {
                    throw new ValidationFailure(error);
                }
            }
        }

        /// <summary>
        /// Typed view of Owner that narrows it to IPackage. It yields null when the owner is not a
        /// package.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage ParentPackage
        {
            get
            {
                IElement owner = InternalGetOwner();
                // A proxied owner would fail the IPackage cast even when the underlying entity is
                // a package. It is therefore reloaded through the session and unproxied first.
                // Without a session the proxy is passed to the cast unchanged.
                if (owner is INHibernateProxy && _session != null)
                {
                    owner = _session.Get<IPackage>(owner.Id);
                    // Get returns null when no row exists for the id. In that case the getter
                    // returns null.
                    if (owner != null)
                    {
                        owner = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
                    }
                }
                return owner as IPackage;
            }
            set
            {
                // Owner is assigned only when it actually changes, which avoids rerunning its
                // setter logic for the same package.
                if (Owner == null || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }

        #region ItemsOf IncludedFunctionalScopes

        /// <summary>
        /// Adds the given item to the Collection <see cref="IncludedFunctionalScopes"/>.<br />
        /// Depending on the cardinality of the 1:n-association the reverse 1:1-association will be set as well.
        /// We need to ensure that all items of the collection <see cref="IncludedFunctionalScopes"/> also 
        /// contain a 1:1-reference to their parent. So we need to set the 1:1-reference accordingly in the
        /// given item instance.
        /// </summary>
        /// <param name="item">(FunctionalScopeComposition)</param>
        public virtual void AddItemToIncludedFunctionalScopes(FunctionalScopeComposition item)
        {
            // Only sets the back-reference. The IncludingFunctionalScope setter then calls
            // InternalAddItemToIncludedFunctionalScopes, so the list is filled exactly once. The
            // guard keeps a repeat call from adding a duplicate.
            if (item.IncludingFunctionalScope != this) 
            {
                item.IncludingFunctionalScope = this;
            }
        }

        /// <summary>
        /// Adds the given item to the Collection <see cref="IncludedFunctionalScopes"/>.<br />
        /// This is the 'real' Add-Method, because it does the job by adding the item into the list.
        /// Please do not call this Add-Method unless you know what you are doing. Use the 
        /// <see cref="AddItemToIncludedFunctionalScopes"/> in any other case to add items.
        /// </summary>
        /// <param name="item">(FunctionalScopeComposition)</param>
        protected internal virtual void InternalAddItemToIncludedFunctionalScopes(FunctionalScopeComposition item)
        {
            // Adds without checking for duplicates or the back-reference. It is meant to be called
            // only from the composition's IncludingFunctionalScope setter.
            _includedFunctionalScopes.Add(item);
        }

        /// <summary>
        /// Removes an item from the Collection <see cref="IncludedFunctionalScopes"/>.<br />
        /// Depending on the cardinality of the n:m-association the reverse n-association will be tried to
        /// removed as well.
        /// We need to ensure that the reverse 1:1-referece is also removed and all associated items of the
        /// collection <see cref="IncludedFunctionalScopes"/> are no longer parented by this instance. Depending
        /// on the direction of the 1:1-reference we need to remove the item in the reverse direction and set
        /// the reference to null.<br />
        /// Please be aware that you cannot call this method directly on the collection
        /// because it is read-only and you will get an 'Cannot modify a readonly Collection' exception. So
        /// use this method to remove items from the collection.
        /// </summary>
        /// <param name="item">(FunctionalScopeComposition)</param>
        public virtual void RemoveItemFromIncludedFunctionalScopes(FunctionalScopeComposition item)
        {
            // A deleted scope leaves its collection alone.
            if (IsEntityDeleted){
                return ;
            } else if (item.IsEntityDeleted) {
                InternalRemoveItemFromIncludedFunctionalScopes(item);
                return ;
            } else if (item.IncludingFunctionalScope == this) 
            {
                // Clearing the reference makes the setter call
                // InternalRemoveItemFromIncludedFunctionalScopes, which removes it here. An item
                // that points elsewhere is left untouched.
                item.IncludingFunctionalScope = null;
            }
        }

        /// <summary>
        /// Removes an item from the Collection <see cref="IncludedFunctionalScopes"/>.<br />
        /// This is the 'real' Remove-Method, because it does the job by removing the item from the list.
        /// Please do not call this Remove-Method unless you know what you are doing. Use the 
        /// <see cref="FunctionalScope.RemoveItemFromIncludedFunctionalScopes"/> in any other case to remove items.
        /// </summary>
        /// <param name="item">(FunctionalScopeComposition)</param>
        protected internal virtual void InternalRemoveItemFromIncludedFunctionalScopes(FunctionalScopeComposition item)
        {
            // Once this scope is deleted, its list is never changed.
            if (!IsEntityDeleted){
                _includedFunctionalScopes.Remove(item);
            }
        }
        #endregion ItemsOf IncludedFunctionalScopes
        #region ItemsOf FunctionalScopeStereotypeConfigurations

        /// <summary>
        /// Adds the given item to the Collection <see cref="FunctionalScopeStereotypeConfigurations"/>.<br />
        /// Depending on the cardinality of the 1:n-association the reverse 1:1-association will be set as well.
        /// We need to ensure that all items of the collection <see cref="FunctionalScopeStereotypeConfigurations"/> also 
        /// contain a 1:1-reference to their parent. So we need to set the 1:1-reference accordingly in the
        /// given item instance.
        /// </summary>
        /// <param name="item">(FunctionalScopeStereotypeConfiguration)</param>
        public virtual void AddItemToFunctionalScopeStereotypeConfigurations(FunctionalScopeStereotypeConfiguration item)
        {
            // Only sets the back-reference. The item's FunctionalScope setter is relied on to call
            // InternalAddItemToFunctionalScopeStereotypeConfigurations.
            if (item.FunctionalScope != this) 
            {
                item.FunctionalScope = this;
            }
        }

        /// <summary>
        /// Adds the given item to the Collection <see cref="FunctionalScopeStereotypeConfigurations"/>.<br />
        /// This is the 'real' Add-Method, because it does the job by adding the item into the list.
        /// Please do not call this Add-Method unless you know what you are doing. Use the 
        /// <see cref="AddItemToFunctionalScopeStereotypeConfigurations"/> in any other case to add items.
        /// </summary>
        /// <param name="item">(FunctionalScopeStereotypeConfiguration)</param>
        protected internal virtual void InternalAddItemToFunctionalScopeStereotypeConfigurations(FunctionalScopeStereotypeConfiguration item)
        {
            // Adds without a duplicate check. It is meant to be called only from the item's
            // FunctionalScope setter.
            _functionalScopeStereotypeConfigurations.Add(item);
        }

        /// <summary>
        /// Removes an item from the Collection <see cref="FunctionalScopeStereotypeConfigurations"/>.<br />
        /// Depending on the cardinality of the n:m-association the reverse n-association will be tried to
        /// removed as well.
        /// We need to ensure that the reverse 1:1-referece is also removed and all associated items of the
        /// collection <see cref="FunctionalScopeStereotypeConfigurations"/> are no longer parented by this instance. Depending
        /// on the direction of the 1:1-reference we need to remove the item in the reverse direction and set
        /// the reference to null.<br />
        /// Please be aware that you cannot call this method directly on the collection
        /// because it is read-only and you will get an 'Cannot modify a readonly Collection' exception. So
        /// use this method to remove items from the collection.
        /// </summary>
        /// <param name="item">(FunctionalScopeStereotypeConfiguration)</param>
        public virtual void RemoveItemFromFunctionalScopeStereotypeConfigurations(FunctionalScopeStereotypeConfiguration item)
        {
            // Same order of cases as RemoveItemFromIncludedFunctionalScopes: a deleted owner does
            // nothing, a deleted item is dropped directly, and otherwise the reference is cleared.
            if (IsEntityDeleted){
                return ;
            } else if (item.IsEntityDeleted) {
                InternalRemoveItemFromFunctionalScopeStereotypeConfigurations(item);
                return ;
            } else if (item.FunctionalScope == this) 
            {
                item.FunctionalScope = null;
            }
        }

        /// <summary>
        /// Removes an item from the Collection <see cref="FunctionalScopeStereotypeConfigurations"/>.<br />
        /// This is the 'real' Remove-Method, because it does the job by removing the item from the list.
        /// Please do not call this Remove-Method unless you know what you are doing. Use the 
        /// <see cref="FunctionalScope.RemoveItemFromFunctionalScopeStereotypeConfigurations"/> in any other case to remove items.
        /// </summary>
        /// <param name="item">(FunctionalScopeStereotypeConfiguration)</param>
        protected internal virtual void InternalRemoveItemFromFunctionalScopeStereotypeConfigurations(FunctionalScopeStereotypeConfiguration item)
        {
            // Once this scope is deleted, its list is never changed.
            if (!IsEntityDeleted){
                _functionalScopeStereotypeConfigurations.Remove(item);
            }
        }
        #endregion ItemsOf FunctionalScopeStereotypeConfigurations
        #region ItemsOf IncludingFunctionalScopes

        /// <summary>
        /// Adds the given item to the Collection <see cref="IncludingFunctionalScopes"/>.<br />
        /// Depending on the cardinality of the 1:n-association the reverse 1:1-association will be set as well.
        /// We need to ensure that all items of the collection <see cref="IncludingFunctionalScopes"/> also 
        /// contain a 1:1-reference to their parent. So we need to set the 1:1-reference accordingly in the
        /// given item instance.
        /// </summary>
        /// <param name="item">(FunctionalScopeComposition)</param>
        public virtual void AddItemToIncludingFunctionalScopes(FunctionalScopeComposition item)
        {
            // Sets IncludedFunctionalScope on the composition. That setter adds the item to this
            // list through InternalAddItemToIncludingFunctionalScopes.
            if (item.IncludedFunctionalScope != this) 
            {
                item.IncludedFunctionalScope = this;
            }
        }

        /// <summary>
        /// Adds the given item to the Collection <see cref="IncludingFunctionalScopes"/>.<br />
        /// This is the 'real' Add-Method, because it does the job by adding the item into the list.
        /// Please do not call this Add-Method unless you know what you are doing. Use the 
        /// <see cref="AddItemToIncludingFunctionalScopes"/> in any other case to add items.
        /// </summary>
        /// <param name="item">(FunctionalScopeComposition)</param>
        protected internal virtual void InternalAddItemToIncludingFunctionalScopes(FunctionalScopeComposition item)
        {
            // Adds without a duplicate check. It is meant to be called only from the composition's
            // IncludedFunctionalScope setter.
            _includingFunctionalScopes.Add(item);
        }

        /// <summary>
        /// Removes an item from the Collection <see cref="IncludingFunctionalScopes"/>.<br />
        /// Depending on the cardinality of the n:m-association the reverse n-association will be tried to
        /// removed as well.
        /// We need to ensure that the reverse 1:1-referece is also removed and all associated items of the
        /// collection <see cref="IncludingFunctionalScopes"/> are no longer parented by this instance. Depending
        /// on the direction of the 1:1-reference we need to remove the item in the reverse direction and set
        /// the reference to null.<br />
        /// Please be aware that you cannot call this method directly on the collection
        /// because it is read-only and you will get an 'Cannot modify a readonly Collection' exception. So
        /// use this method to remove items from the collection.
        /// </summary>
        /// <param name="item">(FunctionalScopeComposition)</param>
        public virtual void RemoveItemFromIncludingFunctionalScopes(FunctionalScopeComposition item)
        {
            // Mirrors RemoveItemFromIncludedFunctionalScopes for the other end of the composition.
            if (IsEntityDeleted){
                return ;
            } else if (item.IsEntityDeleted) {
                InternalRemoveItemFromIncludingFunctionalScopes(item);
                return ;
            } else if (item.IncludedFunctionalScope == this) 
            {
                // Clearing IncludedFunctionalScope makes the setter call
                // InternalRemoveItemFromIncludingFunctionalScopes on this scope.
                item.IncludedFunctionalScope = null;
            }
        }

        /// <summary>
        /// Removes an item from the Collection <see cref="IncludingFunctionalScopes"/>.<br />
        /// This is the 'real' Remove-Method, because it does the job by removing the item from the list.
        /// Please do not call this Remove-Method unless you know what you are doing. Use the 
        /// <see cref="FunctionalScope.RemoveItemFromIncludingFunctionalScopes"/> in any other case to remove items.
        /// </summary>
        /// <param name="item">(FunctionalScopeComposition)</param>
        protected internal virtual void InternalRemoveItemFromIncludingFunctionalScopes(FunctionalScopeComposition item)
        {
            // Once this scope is deleted, its list is never changed.
            if (!IsEntityDeleted){
                _includingFunctionalScopes.Remove(item);
            }
        }
        #endregion ItemsOf IncludingFunctionalScopes
        #region ItemsOf ProjectGroupAssignments

        /// <summary>
        /// Adds the given item to the Collection <see cref="ProjectGroupAssignments"/>.<br />
        /// Depending on the cardinality of the 1:n-association the reverse 1:1-association will be set as well.
        /// We need to ensure that all items of the collection <see cref="ProjectGroupAssignments"/> also 
        /// contain a 1:1-reference to their parent. So we need to set the 1:1-reference accordingly in the
        /// given item instance.
        /// </summary>
        /// <param name="item">(ProjectGroupFunctionalScopeAssignment)</param>
        public virtual void AddItemToProjectGroupAssignments(ProjectGroupFunctionalScopeAssignment item)
        {
            // Only sets the back-reference. The item's FunctionalScope setter is relied on to call
            // InternalAddItemToProjectGroupAssignments.
            if (item.FunctionalScope != this) 
            {
                item.FunctionalScope = this;
            }
        }

        /// <summary>
        /// Adds the given item to the Collection <see cref="ProjectGroupAssignments"/>.<br />
        /// This is the 'real' Add-Method, because it does the job by adding the item into the list.
        /// Please do not call this Add-Method unless you know what you are doing. Use the 
        /// <see cref="AddItemToProjectGroupAssignments"/> in any other case to add items.
        /// </summary>
        /// <param name="item">(ProjectGroupFunctionalScopeAssignment)</param>
        protected internal virtual void InternalAddItemToProjectGroupAssignments(ProjectGroupFunctionalScopeAssignment item)
        {
            // Adds without a duplicate check. It is meant to be called only from the item's
            // FunctionalScope setter.
            _projectGroupAssignments.Add(item);
        }

        /// <summary>
        /// Removes an item from the Collection <see cref="ProjectGroupAssignments"/>.<br />
        /// Depending on the cardinality of the n:m-association the reverse n-association will be tried to
        /// removed as well.
        /// We need to ensure that the reverse 1:1-referece is also removed and all associated items of the
        /// collection <see cref="ProjectGroupAssignments"/> are no longer parented by this instance. Depending
        /// on the direction of the 1:1-reference we need to remove the item in the reverse direction and set
        /// the reference to null.<br />
        /// Please be aware that you cannot call this method directly on the collection
        /// because it is read-only and you will get an 'Cannot modify a readonly Collection' exception. So
        /// use this method to remove items from the collection.
        /// </summary>
        /// <param name="item">(ProjectGroupFunctionalScopeAssignment)</param>
        public virtual void RemoveItemFromProjectGroupAssignments(ProjectGroupFunctionalScopeAssignment item)
        {
            // Same order of cases as the other Remove methods: a deleted owner does nothing, a
            // deleted item is dropped directly, and otherwise the reference is cleared.
            if (IsEntityDeleted){
                return ;
            } else if (item.IsEntityDeleted) {
                InternalRemoveItemFromProjectGroupAssignments(item);
                return ;
            } else if (item.FunctionalScope == this) 
            {
                item.FunctionalScope = null;
            }
        }

        /// <summary>
        /// Removes an item from the Collection <see cref="ProjectGroupAssignments"/>.<br />
        /// This is the 'real' Remove-Method, because it does the job by removing the item from the list.
        /// Please do not call this Remove-Method unless you know what you are doing. Use the 
        /// <see cref="FunctionalScope.RemoveItemFromProjectGroupAssignments"/> in any other case to remove items.
        /// </summary>
        /// <param name="item">(ProjectGroupFunctionalScopeAssignment)</param>
        protected internal virtual void InternalRemoveItemFromProjectGroupAssignments(ProjectGroupFunctionalScopeAssignment item)
        {
            // Once this scope is deleted, its list is never changed.
            if (!IsEntityDeleted){
                _projectGroupAssignments.Remove(item);
            }
        }
        #endregion ItemsOf ProjectGroupAssignments

        /// <summary>
        /// This type's static handlers run before the base ones, and both receive the same property
        /// name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }
    }
    #endregion FunctionalScope
}
