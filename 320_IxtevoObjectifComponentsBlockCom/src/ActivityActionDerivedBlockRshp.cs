namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// The ActivityActionDerivedBlockRshp entity wrapper class.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class ActivityActionDerivedBlockRshp : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Gets the RiaSession that owns this ActivityActionDerivedBlockRshp instance.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }


        /// <summary>
        /// Gets the ActivityActionDerivedBlockRshp instance referenced by this ActivityActionDerivedBlockRshp instance.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        /// <summary>
        /// Gets the entity instance referenced by this domain entity wrapper instance.
        /// </summary>
        /// <returns>ActivityActionDerivedBlockRshp instance referenced by this ActivityActionDerivedBlockRshp instance.</returns>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Gets a value indicating whether the domain object has not yet been saved to the model.
        /// </summary>
        public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

        /// <summary>
        /// Gets a value indicating whether the domain object has been saved to the model.
        /// </summary>
        public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

        /// <summary>
        /// Gets a value indicating whether the domain object is flagged for deletion.
        /// </summary>
        public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }


        /// <summary>
        /// Gets the Id of this ActivityActionDerivedBlockRshp instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Id and Version fall back to 0 when there is no instance, while Name, StereoType
                // and the lifecycle flags read Instance without a check.
                return Instance != null ? Instance.Id : 0;
            }
        }

        /// <summary>
        /// Gets the Version of this ActivityActionDerivedBlockRshp instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return Instance != null ? Instance.Version : 0;
            }
        }

        /// <summary>
        /// The Validate method is called after the object has been created or
        /// it has been modified. The purpose of the method is to allow
        /// additional validation which is not specified in metadata.
        /// Validate should return null or empty string
        /// if the validation succeeds. If the returned string is not empty,
        /// it should contain a description of the validation error(s).
        /// </summary>
        /// <returns>
        /// Empty string if validation succeeds, otherwise error description.
        /// </returns>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;

                // Each registered handler is called in turn and the messages are joined with a
                // newline, but an empty result adds no separator before the next one. With three
                // handlers returning "", "A" and "B", the output is "A\r\nB". A handler that
                // throws stops the loop and passes the exception to the caller.
                foreach (System.Func<RiaSession, ActivityActionDerivedBlockRshp, string> _method in ValidationMethod.GetInvocationList())
                {
                    // The separator test looks at the text gathered so far, not at the new part.
                    // So a handler returning an empty string after "A" still adds a trailing
                    // newline, giving "A\r\n".
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + _method(RiaSession, this);
                }

                return result;
            }

            return string.Empty;
        }
        static System.Func<RiaSession, ActivityActionDerivedBlockRshp, string> _validationMethod;
        /// <summary>
        /// Delegate for the Validate method.
        /// </summary>
        public static System.Func<RiaSession, ActivityActionDerivedBlockRshp, string> ValidationMethod
        {
            get { return _validationMethod; }

            // Interlocked.Exchange makes the store atomic, but the read in Combine and the later
            // write are two separate steps. Two threads adding at the same time can still lose one
            // of the handlers.
            private set { System.Threading.Interlocked.Exchange<System.Func<RiaSession, ActivityActionDerivedBlockRshp, string>>(ref _validationMethod, value); }
        }

        /// <summary>
        /// Adds a delegate for the Validate method.
        /// </summary>
        /// <param name="validationMethod">
        /// The Validate implementation.
        /// </param>
        public static void AddValidationMethod(System.Func<RiaSession, ActivityActionDerivedBlockRshp, string> validationMethod)
        {
            // Delegate.Combine treats a null on either side as absent. So the first registration
            // simply becomes the list, and adding null leaves the list as it was.
            ValidationMethod = (System.Func<RiaSession, ActivityActionDerivedBlockRshp, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a delegate for the Validate method.
        /// </summary>
        /// <param name="validationMethod">
        /// The Validate implementation.
        /// </param>
        public static void RemoveValidationMethod(System.Func<RiaSession, ActivityActionDerivedBlockRshp, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching occurrence only, and returns null once
            // the list is empty. That null is what the null checks in the hook methods rely on.
            ValidationMethod = (System.Func<RiaSession, ActivityActionDerivedBlockRshp, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Gets called by the system when this domain entity wrapper instance has a property updated.
        /// </summary>
        /// <param name="propertyName">Name of updated property.</param>
        public override void EntityUpdated(string propertyName)
        {
            // The static property is read twice, once for the check and once for the call. If
            // another thread removes the last handler in between, the call can meet a null
            // delegate.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
        static System.Action<RiaSession, ActivityActionDerivedBlockRshp, string> _updatedMethod;
        /// <summary>
        /// Delegate for the Updated method.
        /// </summary>
        public static System.Action<RiaSession, ActivityActionDerivedBlockRshp, string> UpdatedMethod
        {
            get { return _updatedMethod; }

            private set { System.Threading.Interlocked.Exchange<System.Action<RiaSession, ActivityActionDerivedBlockRshp, string>>(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Adds a delegate for the Updated method.
        /// </summary>
        /// <param name="updatedMethod">
        /// The Updated implementation.
        /// </param>
        public static void AddUpdatedMethod(System.Action<RiaSession, ActivityActionDerivedBlockRshp, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<RiaSession, ActivityActionDerivedBlockRshp, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes a delegate for the Updated method.
        /// </summary>
        /// <param name="updatedMethod">
        /// The Updated implementation.
        /// </param>
        public static void RemoveUpdatedMethod(System.Action<RiaSession, ActivityActionDerivedBlockRshp, string> updatedMethod)
        {
            UpdatedMethod = (System.Action<RiaSession, ActivityActionDerivedBlockRshp, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Gets called by the system when this domain entity wrapper has been saved.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }
        static System.Action<RiaSession, ActivityActionDerivedBlockRshp> _savedMethod;
        /// <summary>
        /// Delegate for the Saved method.
        /// </summary>
        public static System.Action<RiaSession, ActivityActionDerivedBlockRshp> SavedMethod
        {
            get { return _savedMethod; }

            private set { System.Threading.Interlocked.Exchange<System.Action<RiaSession, ActivityActionDerivedBlockRshp>>(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds a delegate for the Saved method.
        /// </summary>
        /// <param name="savedMethod">
        /// The Saved implementation.
        /// </param>
        public static void AddSavedMethod(System.Action<RiaSession, ActivityActionDerivedBlockRshp> savedMethod)
        {
            SavedMethod = (System.Action<RiaSession, ActivityActionDerivedBlockRshp>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes a delegate for the Saved method.
        /// </summary>
        /// <param name="savedMethod">
        /// The Saved implementation.
        /// </param>
        public static void RemoveSavedMethod(System.Action<RiaSession, ActivityActionDerivedBlockRshp> savedMethod)
        {
            SavedMethod = (System.Action<RiaSession, ActivityActionDerivedBlockRshp>)System.Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Gets called by the system when this domain entity wrapper has been deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }
        static System.Action<RiaSession, ActivityActionDerivedBlockRshp> _deletedMethod;
        /// <summary>
        /// Delegate for the Deleted method.
        /// </summary>
        public static System.Action<RiaSession, ActivityActionDerivedBlockRshp> DeletedMethod
        {
            get { return _deletedMethod; }

            private set { System.Threading.Interlocked.Exchange<System.Action<RiaSession, ActivityActionDerivedBlockRshp>>(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds a delegate for the Deleted method.
        /// </summary>
        /// <param name="deletedMethod">
        /// The Deleted implementation.
        /// </param>
        public static void AddDeletedMethod(System.Action<RiaSession, ActivityActionDerivedBlockRshp> deletedMethod)
        {
            DeletedMethod = (System.Action<RiaSession, ActivityActionDerivedBlockRshp>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes a delegate for the Deleted method.
        /// </summary>
        /// <param name="deletedMethod">
        /// The Deleted implementation.
        /// </param>
        public static void RemoveDeletedMethod(System.Action<RiaSession, ActivityActionDerivedBlockRshp> deletedMethod)
        {
            DeletedMethod = (System.Action<RiaSession, ActivityActionDerivedBlockRshp>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }

        static System.Action<RiaSession, ActivityActionDerivedBlockRshp> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// Delegate for the EntityLifecycleUpdated method.
        /// </summary>
        public static System.Action<RiaSession, ActivityActionDerivedBlockRshp> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }

            private set { System.Threading.Interlocked.Exchange<System.Action<RiaSession, ActivityActionDerivedBlockRshp>>(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds a delegate for the EntityLifecycleUpdated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">
        /// The EntityLifecycleUpdated implementation.
        /// </param>
        public static void AddEntityLifecycleUpdatedMethod(System.Action<RiaSession, ActivityActionDerivedBlockRshp> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (System.Action<RiaSession, ActivityActionDerivedBlockRshp>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes a delegate for the EntityLifecycleUpdated method.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">
        /// The EntityLifecycleUpdated implementation.
        /// </param>
        public static void RemoveEntityLifecycleUpdatedMethod(System.Action<RiaSession, ActivityActionDerivedBlockRshp> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (System.Action<RiaSession, ActivityActionDerivedBlockRshp>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Gets called by the system when the lifecycle state of a sub-entity (or this entity)  has been changed, e.g. deleted from composition or released from ownership.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets or sets the value of the Name property on the Instance property.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return Instance.Name;
            }

            set
            {
                Instance.Name = value;
            }
        }

        /// <summary>
        /// Gets or sets the value of the StereoType property on the Instance property.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                return Instance.StereoType;
            }

            set
            {
                Instance.StereoType = value;
            }
        }

        /// <summary>
        /// An accessor to an internal/not shown collection.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties { get { return Instance.AllProperties; } }

        /// <summary>
        /// Adds a new item to the AllProperties collection.
        /// </summary>
        /// <param name="item">The instance to be added to the collection.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes an item to the AllProperties collection.
        /// </summary>
        /// <param name="item">The instance to be removed to the collection.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// The constructor for the ActivityActionDerivedBlockRshp wrapper class.
        /// The constructor is used when creating a new instance of the
        /// ActivityActionDerivedBlockRshp wrapper class.
        /// </summary>
        /// <param name="session">The RiaSession that should own this ActivityActionDerivedBlockRshp instance.</param>
        public ActivityActionDerivedBlockRshp(RiaSession session)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            RiaSession = session;
            // A new entity is tagged with this wrapper's full type name. The lookups that filter
            // on SubtypeName depend on this tag, and renaming the class or its namespace would
            // stop them finding existing links.
            Instance = new IDomainDependency();
            Instance.SubtypeName = typeof(ActivityActionDerivedBlockRshp).FullName;
        }

        /// <summary>
        /// The constructor for the ActivityActionDerivedBlockRshp wrapper class.
        /// The constructor is used when creating a wrapper instance
        /// for a ActivityActionDerivedBlockRshp instance that already has been created.
        /// </summary>
        /// <param name="session">The RiaSession that should own this ActivityActionDerivedBlockRshp instance.</param>
        /// <param name="instance">The ActivityActionDerivedBlockRshp instance that will be referenced by this ActivityActionDerivedBlockRshp instance.</param>
        public ActivityActionDerivedBlockRshp(RiaSession session, IDomainDependency instance)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }

            if(instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }

            RiaSession = session;
            // An existing entity is unwrapped from its proxy before it is stored, so that Instance
            // always refers to the underlying entity. Unlike the first constructor, this one
            // leaves SubtypeName unchanged.
            Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }


        /// <summary>
        /// Gets or sets the target Block wrapper instance referenced by this ActivityActionDerivedBlockRshp instance.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Block ParentBlock { get { if(Instance == null) return null; IDomainElement temp = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(); if(temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") return new Block(RiaSession, temp); return null; } set { if(Instance == null) return; if(value == null) Instance.Parent = null; else if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance)) Instance.Parent = value.Instance; } }

        /// <summary>
        /// Gets or sets the target Block on the ClientElement property on the Instance property.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Block Block { get { if(Instance == null) return null; IDomainElement temp = Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(); if(temp != null && temp.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") return new Block(RiaSession, temp); return null; } set { if(Instance == null) return; if(value == null) Instance.ClientElement = null; else if(Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance)) Instance.ClientElement = value.Instance; } }

        /// <summary>
        /// Gets or sets the target ModelActivityElement on the ServerElement property on the Instance property.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement")]
        public virtual ModelActivityElement ModelActivityAction { get { if(Instance == null) return null; return Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ModelActivityElement>(); } set { if(Instance == null) return; if(value == null) Instance.ServerElement = null; else if(Instance.ServerElement == null || !Instance.ServerElement.Equals(value)) Instance.ServerElement = value; } }
        /// <summary>
        /// This calls the same Updated handlers as EntityUpdated, using the null-conditional form,
        /// which reads the delegate only once.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
