namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Persistent link from a component to its package, development template, release, update and
    /// patch. Version follows a sign convention: 0 means transient, above 0 means persistent, and
    /// below 0 means deleted. Lifecycle hooks keep the current session and run the static
    /// validation, save, update and delete callbacks.
    /// </summary>
    [Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute(@"ComponentReference")]
    public class ComponentReference : NHibernate.Classic.ILifecycle, NHibernate.Classic.IValidatable
    {
        /// <summary>
        /// The callbacks are static, so every instance of the class shares them. Each Add or Remove
        /// call builds a new multicast delegate rather than changing the one already stored.
        /// </summary>
        private static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, NHibernate.ISession, string> _validationMethod;
        
        private long _id;
        private long _version;
        /// <summary>
        /// This counter is separate from Version. Only Touch changes it, so it tracks semantic
        /// edits and ignores structural ones.
        /// </summary>
        private int _semanticVersion;
        private bool _stub;
        private System.Guid _uuid;
        private System.Guid _ouid;
        private System.Guid _cuid;
        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference> _deletedMethod;
        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, string> _updatedMethod;
        private static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference> _savedMethod;
        private Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage _componentPackage;
        protected NHibernate.ISession _session;
        private DevelopmentTemplate _developmentTemplate;
        
        private Ixtevo.Objectif.Components.EntityComponent.Entities.Release _release;
        private Ixtevo.Objectif.Components.EntityComponent.Entities.Update _update;
        private Ixtevo.Objectif.Components.EntityComponent.Entities.Patch _patch;
        
        /// <summary>
        ///     Gets the persistent id of this instance.
        /// </summary>
        public virtual long Id 
        {
            get { return this._id; }
        }
        
        /// <summary>
        ///     Constructs an instance of Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference.
        /// </summary>
        public ComponentReference()
        {
            
        }
        
        /// <summary>
        ///     Gets or sets the validation method.
        /// </summary>
                /// <value>
                ///     The validation method.
                /// </value>
        public static Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange publishes the new delegate atomically, so a reader sees either
            // the old chain or the new one and never a partial one.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        
        /// <summary>
        ///     Called when this instance is loaded.
        /// </summary>
        protected virtual void OnLoad()
        {
        }
        
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual long Version 
        {
            get { return this._version; }
        }
        
        /// <summary>
        ///     Called before save.
        /// </summary>
        protected virtual void OnSave()
        {
            // An id that has already been set is kept. A fresh GUID is generated only when none
            // was assigned before the first save.
            if (this._uuid == System.Guid.Empty)
            {
                this._uuid = System.Guid.NewGuid();
            }
            if (this._cuid == System.Guid.Empty)
            {
                // Cuid falls back to Uuid, so both ids are equal after the first save unless Cuid
                // was set explicitly. This must come after the Uuid step, or Cuid would copy an
                // empty GUID.
                this._cuid = this._uuid;
            }
            if (SavedMethod != null)
            {
                // Save callbacks run after the ids are filled in, so they always see a non-empty
                // Uuid and Cuid.
                SavedMethod(this._session, this);
            }
        }
        
        /// <summary>
        ///     Called before updating.
        /// </summary>
        protected virtual void OnUpdate()
        {
        }
        
        /// <summary>
        ///     This method marks the entity as edited. It will increment semanticversion, which will make configuration management detect a change. This may be
        ///     needed if changing private data using an own constructor, or other modification that change semantics, but Configuration management cannot react on.
        /// </summary>
        public virtual void Touch()
        {
            // Use this when a change cannot be seen through the mapped properties. The counter is
            // an int and has no overflow check.
            this._semanticVersion++;
        }
        
        /// <summary>
        ///     Called before deleting.
        /// </summary>
        protected virtual void OnDelete()
        {
            // Validation runs while the references are still attached. A failing validator throws
            // before the delete callbacks run and before any link is cleared.
            Validate();
            if (DeletedMethod != null)
            {
                // Delete callbacks run before the references are cleared, so they can still read
                // the package, template, release, update and patch.
                DeletedMethod(this._session, this);
            }
            
            // Each assignment goes through its property setter, which removes this instance from
            // the owner's collection. Removing these lines would leave stale entries in those
            // collections.
            this.DevelopmentTemplate = null;
            this.Release = null;
            this.Update = null;
            this.Patch = null;
            this.ComponentPackage = null;
        }

        /// <summary>
        ///     Validates this instance. This will call validation code for direct properties. Other validations may include recursive validation of sub objects, and
        ///     collections.
        /// </summary>
        public virtual void Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Every registered validator runs before anything is thrown, so the caller gets
                // all messages in one ValidationFailure. A validator that returns null or an empty
                // string adds nothing.
                foreach (Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, NHibernate.ISession, string> curValidationMethod in ValidationMethod.GetInvocationList().Cast<Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, NHibernate.ISession, string>>())
                {
                    errors += curValidationMethod(this, this._session) + ((string.IsNullOrEmpty(errors)) ? "" : Environment.NewLine);
                }
                // If no validator reports text, validation passes silently.
                if (!string.IsNullOrEmpty(errors))
                {
                	throw new NHibernate.Classic.ValidationFailure(errors);
                }
            }
        }
        
        /// <summary>
        ///     Gets the version number for this instance, whereas changes to structure does not affect it.
        /// </summary>
        /// <value>
        ///     The version number for this instance, whereas changes to structure does not affect it.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        protected internal virtual int SemanticVersion 
        {
            get { return this._semanticVersion; }
        }
        
        /// <summary>
        ///     Gets or sets a value indicating whether this instance is a stub. A stub means that it can be persisted to the database even if some or all the mandatory information is missing, and that restrictions on valid relationship owner is ignored. Should not be needed if all data is already persisted.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is stub; otherwise, <c>false</c>.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadOnly)]
        public virtual bool Stub 
        {
            get { return this._stub; } 
            set { this._stub = value; }
        }
        
        /// <summary>
        ///     Gets or sets the Uuid.
        /// </summary>
        /// <value>
        ///     The Uuid.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Uuid 
        {
            get { return this._uuid; }
            set 
            {
                if (this._uuid == value) 
                {
                    return;
                }
                this._uuid = value;
            }
        }
        
        /// <summary>
        ///     Gets or sets the Ouid.
        /// </summary>
        /// <value>
        ///     The Ouid.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Ouid 
        {
            get { return this._ouid; } 
            set 
            {
                if (this._ouid == value) 
                {
                    return;
                }
                this._ouid = value;
            }
        }
        
        /// <summary>
        ///     Gets or sets the Cuid.
        /// </summary>
        /// <value>
        ///     The Cuid.
        /// </value>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
        public virtual System.Guid Cuid 
        {
            get { return this._cuid; } 
            set 
            {
                if (this._cuid == value) 
                {
                    return;
                }
                this._cuid = value;
            }
        }
        
        /// <summary>
        ///     Adds a Validation method delegate.
        /// </summary>
        /// <param name="validationMethod">
        ///     The validation method to add;
        /// </param>
        public static void AddValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod,validationMethod);
        }
        
        /// <summary>
        ///     Removes the given Validation method delegate.
        /// </summary>
        /// <param name="validationMethod">
        ///     The validation method to remove.
        /// </param>
        public static void RemoveValidationMethod(Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod,validationMethod);
        }
        
        /// <summary>
        ///     Called when [deleted].
        /// </summary>
        /// <value>
        ///     <see cref="System.Action"/>.
        /// </value>
        public static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod,value); }
        }
        
        /// <summary>
        ///     Adds a 'Called when [deleted]' delegate.
        /// </summary>
        /// <param name="deletedMethod">
        ///     Called when [deleted] delegate to add.
        /// </param>
        public static void AddDeletedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference>)Delegate.Combine(DeletedMethod,deletedMethod);
        }
        
        /// <summary>
        ///     Removes the given 'Called when [deleted]' delegate.
        /// </summary>
        /// <param name="deletedMethod">
        ///     Called when [deleted] delegate to remove.
        /// </param>
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference>)Delegate.Remove(DeletedMethod,deletedMethod);
        }
        
        /// <summary>
        ///     Called when [updated].
        /// </summary>
        /// <value>
        ///     <see cref="System.Action"/>.
        /// </value>
        public static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod,value); }
        }
        
        /// <summary>
        ///     Adds a 'Called when [updated]' delegate.
        /// </summary>
        /// <param name="updatedMethod">
        ///     Called when [updated] delegate to add.
        /// </param>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, string>)Delegate.Combine(UpdatedMethod,updatedMethod);
        }
        
        /// <summary>
        ///     Removes the given 'Called when [updated]' delegate.
        /// </summary>
        /// <param name="updatedMethod">
        ///     Called when [updated] delegate to remove.
        /// </param>
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference, string>)Delegate.Remove(UpdatedMethod,updatedMethod);
        }
        
        /// <summary>
        ///     Called when [saved].
        /// </summary>
        /// <value>
        ///     <see cref="System.Action"/>.
        /// </value>
        public static Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod,value); }
        }
        
        /// <summary>
        ///     Adds a 'Called when [saved]' delegate.
        /// </summary>
        /// <param name="savedMethod">
        ///     Called when [saved] delegate to add.
        /// </param>
        public static void AddSavedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference>)Delegate.Combine(SavedMethod,savedMethod);
        }
        
        /// <summary>
        ///     Removes the given 'Called when [saved]' delegate.
        /// </summary>
        /// <param name="savedMethod">
        ///     Called when [saved] delegate to remove.
        /// </param>
        public static void RemoveSavedMethod(Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference>)Delegate.Remove(SavedMethod,savedMethod);
        }
        
        /// <summary>
        ///     Call the Updated Delegates for this class. (Use session provided by the class - in case it has changed)
        /// </summary>
        /// <param name="propertyName">
        ///     Updated property name.
        /// </param>
        public virtual void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(this._session, this, propertyName);
        }

        /// <summary>
        ///     Determines whether the specified object is equal to the current object.
        /// </summary>
        /// <param name="obj">
        ///     The object to compare with the current object.
        /// </param>
        /// <returns>
        ///     true if the specified object is equal to the current object; otherwise, false.
        /// </returns>
        public override bool Equals(object obj)
        {
            Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference item = obj as Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference;
            if (item == null)
            {
                return false;
            }
            else
            {
                // Two unsaved instances both have Id 0, so they are compared by reference.
                // Comparing them by Id would make every new instance equal to every other one.
                if (this.IsEntityTransient && item.IsEntityTransient)
                {
                    return object.ReferenceEquals(this,item);
                }
                // Once either side is saved, equality depends only on Id, and a proxy and a loaded
                // instance of the same row compare equal.
                return this.Id == item.Id;
            }
        }
        
        /// <summary>
        ///     Implements the operator ==.
        /// </summary>
        /// <param name="item1">
        ///     Instance 1.
        /// </param>
        /// <param name="item2">
        ///     Instance 2.
        /// </param>
        public static bool operator ==(Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference item1, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference item2)
        {
            // A null left operand is handled here rather than in Equals, so comparing two nulls
            // gives true and null against an instance gives false.
            return item1 is null ? item2 is null : item1.Equals(item2);
        }

        /// <summary>
        ///     Implements the operator !=.
        /// </summary>
        /// <param name="item1">
        ///     Instance 1.
        /// </param>
        /// <param name="item2">
        ///     Instance 2.
        /// </param>
        public static bool operator !=(Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference item1, Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference item2)
        {
            return !(item1 == item2);
        }

        /// <summary>
        ///     Calculate a hashcode based on the object type name and the id.
        /// </summary>
        /// <returns>
        ///     A hash code for the current System.Object.
        /// </returns>
        public override int GetHashCode()
        {
            // The type name is prefixed to the Id, so a row of another entity type with the same
            // Id gets a different hash. Instances that Equals treats as equal always get the same
            // hash.
            return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ComponentReference|" + this.Id.ToString()).GetHashCode();
        }
        
        /// <summary>
        ///     Returns true if the entity is transient (not saved before).
        /// </summary>
        /// <value>
        ///     <c>true</c> if this entity is transient; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsEntityTransient
        {
            // Version stays 0 until the first save and is set to -1 on delete, which makes these
            // three flags mutually exclusive.
            get { return (this.Version == 0); }
        }
        
        /// <summary>
        ///     Returns true if the entity is an existing entity (saved).
        /// </summary>
        /// <value>
        ///     <c>true</c> if this entity is an existing entity (saved); otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsEntityPersistent
        {
            get { return (this.Version > 0); }
        }
        
        /// <summary>
        ///     Returns true if the entity has been set as deleted.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this entity has been set as deleted; otherwise, <c>false</c>.
        /// </value>
        public virtual bool IsEntityDeleted
        {
            get { return (this.Version < 0); }
        }
        
        /// <summary>
        ///     Get the instance that is the server element of this instance.
        /// </summary>
        /// <value>
        ///     <see cref="IPackage">ComponentPackage</see>.
        /// </value>
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ComponentPackage
        {
            get
            {
	            // A lazy proxy is initialized and replaced with its real implementation. Callers
	            // then always get the loaded object, and type checks on it behave as they would on
	            // the concrete class.
	            NHibernate.Proxy.INHibernateProxy proxy = this._componentPackage as NHibernate.Proxy.INHibernateProxy;
	            if (proxy != null)
	            {
		            NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
		            if (initializer.IsUninitialized)
		            {
			            initializer.Initialize();
		            }
		            return (Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)initializer.GetImplementation();
	            }
	            else
	            {
		            return this._componentPackage;
	            }
            }
            set
            {
                // Assigning the value it already holds does nothing, so the owner's collection is
                // never updated twice.
                if (!(this._componentPackage == value))
                {
                    if (!(this._componentPackage == null))
	                {
	                    // The old owner is detached before the field changes, and the new owner is
	                    // attached after it. This keeps the instance in exactly one owner
	                    // collection for this role.
	                    this._componentPackage.InternalRemoveItemFromComponentReferences(this);
	                }
                    this._componentPackage = value;
                    if (!(this._componentPackage == null))
	                {
	                    this._componentPackage.InternalAddItemToComponentReferences(this);
	                }
                }
            }
        }
        
        /// <summary>
        ///     Gets or sets the development template.
        /// </summary>
        /// <value>
        ///     The development template.
        /// </value>
        public virtual DevelopmentTemplate DevelopmentTemplate
        {
            get
            {
	            NHibernate.Proxy.INHibernateProxy proxy = this._developmentTemplate as NHibernate.Proxy.INHibernateProxy;
	            if (proxy != null)
	            {
		            NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
		            if (initializer.IsUninitialized)
		            {
			            initializer.Initialize();
		            }
		            return (DevelopmentTemplate)initializer.GetImplementation();
	            }
	            else
	            {
		            return this._developmentTemplate;
	            }
            }
            set
            {
                if (!(this._developmentTemplate == value))
                {
                    if (!(this._developmentTemplate == null))
	                {
	                    this._developmentTemplate.InternalRemoveItemFromComponentReferences(this);
	                }
                    this._developmentTemplate = value;
                    if (!(this._developmentTemplate == null))
	                {
	                    this._developmentTemplate.InternalAddItemToComponentReferences(this);
	                }
                }
            }
        }

        /// <inheritdoc/>
        void NHibernate.Classic.ILifecycle.OnLoad (NHibernate.ISession s, object id)
        {
            // The session is captured at every lifecycle entry point, so callbacks, validation and
            // Remove use the session that currently handles the entity.
            if (!Equals(this._session, s))
            {
                this._session = s;
            }
            OnLoad();
        }

        /// <summary>
        ///     This method will be called before save.
        /// </summary>
        /// <param name="s">
        ///     The <see cref="NHibernate.ISession"/>.
        /// </param>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
        {
            if (!Equals(this._session, s))
            {
                this._session = s;
            }
            OnSave();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        /// <summary>
        ///     Gets or sets the Release.
        /// </summary>
        /// <value>
        ///     The <see cref="Release"/>.
        /// </value>
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Release Release
        {
            get
            {
	            NHibernate.Proxy.INHibernateProxy proxy = this._release as NHibernate.Proxy.INHibernateProxy;
	            if (proxy != null)
	            {
		            NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
		            if (initializer.IsUninitialized)
		            {
			            initializer.Initialize();
		            }
		            return (Ixtevo.Objectif.Components.EntityComponent.Entities.Release)initializer.GetImplementation();
	            }
	            else
	            {
		            return this._release;
	            }
            }
            set
            {
                if (!(this._release == value))
                {
                    if (!(this._release == null))
	                {
	                    this._release.InternalRemoveItemFromComponentReferences(this);
	                }
                    this._release = value;
                    if (!(this._release == null))
	                {
	                    this._release.InternalAddItemToComponentReferences(this);
	                }
                }
            }
        }

        /// <summary>
        ///     This method will be called before update.
        /// </summary>
        /// <param name="s">
        ///     The <see cref="NHibernate.ISession"/>.
        /// </param>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
        {
            if (!Equals(this._session, s))
            {
                this._session = s;
            }
            OnUpdate();
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        /// <summary>
        ///     This method will be called when deleting.
        /// </summary>
        /// <param name="s">
        ///     The <see cref="NHibernate.ISession"/>.
        /// </param>
        NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
        {
            if (!Equals(this._session, s))
            {
                this._session = s;
            }
            // Version is set to -1 before OnDelete runs, so IsEntityDeleted is already true for
            // the validation and callbacks it calls.
            long previousVersion = this._version;
            this._version = -1;
            try
            {
                OnDelete();
            }
            catch
            {
                this._version = previousVersion;
                throw;
            }
            return NHibernate.Classic.LifecycleVeto.NoVeto;
        }

        /// <summary>
        ///     Gets or sets the Update.
        /// </summary>
        /// <value>
        ///     The <see cref="Update"/>.
        /// </value>
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Update Update
        {
            get
            {
	            NHibernate.Proxy.INHibernateProxy proxy = this._update as NHibernate.Proxy.INHibernateProxy;
	            if (proxy != null)
	            {
		            NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
		            if (initializer.IsUninitialized)
		            {
			            initializer.Initialize();
		            }
		            return (Ixtevo.Objectif.Components.EntityComponent.Entities.Update)initializer.GetImplementation();
	            }
	            else
	            {
		            return this._update;
	            }
            }
            set
            {
                if (!(this._update == value))
                {
                    if (!(this._update == null))
	                {
	                    this._update.InternalRemoveItemFromComponentReferences(this);
	                }
                    this._update = value;
                    if (!(this._update == null))
	                {
	                    this._update.InternalAddItemToComponentReferences(this);
	                }
                }
            }
        }

        /// <summary>
        ///     Validates this instance. This will call validation code for direct properties. Other validations may include recursive validation of sub objects, and
        ///     collections.
        /// </summary>
        void NHibernate.Classic.IValidatable.Validate()
        {
            // NHibernate's validation hook forwards to the virtual Validate, so validation added
            // in a subclass also runs.
            Validate();
        }
        
        /// <summary>
        ///     Removes this instance from the persistence storage.
        /// </summary>
        public virtual void Remove()
        {
            // Deleting a transient or already deleted instance does nothing. A persistent instance
            // needs the session captured by a lifecycle hook.
            if (IsEntityPersistent)
            {
                if (this._session == null)
                {
                    throw new System.Exception("_session is null.");
                }
                this._session.Delete(this);
            }
        }

        /// <summary>
        ///     Gets or sets the Patch.
        /// </summary>
        /// <value>
        ///     The <see cref="Patch"/>.
        /// </value>
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Patch Patch
        {
            get
            {
	            NHibernate.Proxy.INHibernateProxy proxy = this._patch as NHibernate.Proxy.INHibernateProxy;
	            if (proxy != null)
	            {
		            NHibernate.Proxy.ILazyInitializer initializer = proxy.HibernateLazyInitializer;
		            if (initializer.IsUninitialized)
		            {
			            initializer.Initialize();
		            }
		            return (Ixtevo.Objectif.Components.EntityComponent.Entities.Patch)initializer.GetImplementation();
	            }
	            else
	            {
		            return this._patch;
	            }
            }
            set
            {
                if (!(this._patch == value))
                {
                    if (!(this._patch == null))
	                {
	                    this._patch.InternalRemoveItemFromComponentReferences(this);
	                }
                    this._patch = value;
                    if (!(this._patch == null))
	                {
	                    this._patch.InternalAddItemToComponentReferences(this);
	                }
                }
            }
        }
    }
}
