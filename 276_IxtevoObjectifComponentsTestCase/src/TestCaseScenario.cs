namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    
    
    /// <summary>
    /// Domain Entity Wrapper for subtype <b>TestCaseScenario</b>. Child of <b>TestCase</b>.
    /// </summary>
    /// <remarks>
    /// The domain supertype is: <b>IDomainElement</b>.
    /// </remarks>
    [DomainEntityWrapper(typeof(IDomainElement))]
    public class TestCaseScenario : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Store the validation method that should be executed when the <see cref="Validate()" /> method is invoked.
        /// </summary>
        private static Func<RiaSession, TestCaseScenario, string> _validationMethod;

        /// <summary>
        /// Stores the updated method that should be executed when the <see cref="EntityUpdated(string)" /> method is invoked.
        /// </summary>
        private static Action<RiaSession, TestCaseScenario, string> _updatedMethod;

        /// <summary>
        /// Store the deleted method that should be executed when the <see cref="EntityDeleted" /> method is invoked.
        /// </summary>
        private static Action<RiaSession, TestCaseScenario> _deletedMethod;

        /// <summary>
        /// Stores the saved method that should be executed when the <see cref="EntitySaved" /> method is invoked.
        /// </summary>
        private static Action<RiaSession, TestCaseScenario> _savedMethod;

        /// <summary>
        /// Stores the entity lifecycle updated method that should be executed 
        /// when the <see cref="EntityLifecycleUpdated" /> method is invoked.
        /// </summary>
        private static Action<RiaSession, TestCaseScenario> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets or sets the <b>RiaSession</b> within which this <b>IDomainElement</b> is wrapped.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// Gets the instance of this entity represented as <b>IDomainElement</b>.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Gets the instance of this entity.
        /// </summary>
        /// <returns>
        /// The Instance.
        /// </returns>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Gets a value indicating whether the entity instance is new.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the entity instance is in <b>TransientState</b>; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Gets a value indicating whether the entity instance is persistent.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the entity instance is in <b>PersistentState</b>; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Gets a value indicating whether the entity instance is deleted.
        /// </summary>
        /// <value>
        ///     <c>true</c> if the entity instance is in <b>RemovedState</b>; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// Gets the Id of this entity.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                // A missing instance reports Id 0 rather than throwing.
                if (Instance != null)
                {
                    return Instance.Id;
                }
                return 0L;
            }
        }
       
        /// <summary>
        /// Gets the Version of this entity instance.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                if (Instance != null)
                {
                    return Instance.Version;
                }
                // A missing instance reports version 0.
                return 0L;
            }
        }
        
        /// <summary>
        /// Validate the instance of this entity represented as <b>IDomainElement</b>.
        /// </summary>
        /// <returns>The feedback message from the validation.</returns>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string feedbackMessage = string.Empty;
                // Each registered validator runs in registration order, and each non-empty result
                // is joined to the next with a newline. Walking the invocation list matters
                // because invoking a multicast Func directly would return only the last
                // validator's message.
                foreach (Func<RiaSession, TestCaseScenario, string> func in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, TestCaseScenario, string>>())
                {
                    // The newline goes in only once the accumulated text is non-empty. If the
                    // first validator returns an empty string, the next message therefore starts
                    // without a leading break. Example: validators returning "", "A" and "B" give
                    // "A" + newline + "B".
                    feedbackMessage += (((string.IsNullOrEmpty(feedbackMessage)) ? "" : Environment.NewLine) + func(RiaSession, this));
                }
                return feedbackMessage;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets or sets the generic validation method for this wrapper.
        /// </summary>
        public static Func<RiaSession, TestCaseScenario, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The Interlocked.Exchange swaps the reference atomically. The combine-then-assign in
            // the Add and Remove methods is still a read-then-write, so concurrent registrations
            // can overwrite each other.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Gets or sets the <b>String</b> with name <b>Name</b>.
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name
        {
             get { return Instance.Name; }
             set { Instance.Name = value; }
        }

        /// <summary>
        /// Gets or sets the <b>StereoTypes</b> with name <b>StereoType</b>.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// Gets or sets the <b>Properties</b> with name <b>AllProperties</b>.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Adds an item to the <b>AllProperties</b> collection.
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes an item from the <b>AllProperties</b> collection.
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestCaseScenario"/> class.
        /// </summary>
        /// <param name="session">The <b>RiaSession</b> within which the specified <b>IDomainElement</b> is wrapped.</param>
        /// <param name="instance">The instance of this entity represented as <b>IDomainElement</b>.</param>
        public TestCaseScenario(RiaSession session, IDomainElement instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            // The null check casts to IElement first, in line with the other null checks in this
            // wrapper.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            // The instance is unproxied before it is stored, so Instance always holds the object
            // returned by EntityService.UnproxyEntity.
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="TestCaseScenario"/> class.
        /// </summary>
        public TestCaseScenario(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

             this.RiaSession = session;
             this.Instance = new IDomainElement();
             // This subtype name is how other code tells a scenario apart from other IDomainElement
             // rows. It must stay identical to the full type name used in similar subtype checks.
             this.Instance.SubtypeName = "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenario";
        }

        /// <summary>
        /// Gets the <b>TestCaseScenarioStep</b> children of this scenario.
        /// </summary>
        [Subsets(typeof(IElement), "DomainElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenarioStep")]
        public virtual IList<TestCaseScenarioStep> TestCaseScenarioSteps
        {
             get
             {
                 IList<TestCaseScenarioStep> result = new List<TestCaseScenarioStep>();
                 if (Instance == null)
                 {
                     return result;
                 }
                 foreach (IDomainElement step in Instance.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseScenarioStep"))
                 {
                     result.Add(new TestCaseScenarioStep(RiaSession, step));
                 }
                 return result;
             }
        }

        /// <summary>
        /// Gets or sets the <b>TestCase</b> with name <b>ParentTestCase</b>.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
        public virtual TestCase ParentTestCase
        {
             get 
             {
                 if (Instance == null)
                 {
                     return null;
                 }
                 IDomainElement typedInstance = Instance.GetParentAs<IDomainElement>();
                 if (typedInstance != null && typedInstance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                 {
                     return new TestCase(RiaSession, typedInstance);
                 }
                 return null;
             }
             set
             {
                 if (Instance == null)
                 {
                     return;
                 }
                 if (value == null)
                 {
                     Instance.Parent = null;
                     return;
                 }
                 if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                 {
                    Instance.Parent = value.Instance;
                 }
             }
        }

        /// <summary>
        /// Update an entity property with the specified <paramref name="propertyName"/>.
        /// </summary>
        /// <param name="propertyName">The entity property that needs to be updated.</param>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // All registered update handlers run in registration order. If one throws, the
                // later handlers do not run.
                UpdatedMethod(RiaSession, this, propertyName);
            }            
        }

        /// <summary>
        /// Gets or sets the generic update method for this wrapper.
        /// </summary>
        public static Action<RiaSession, TestCaseScenario, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Delete the instance of this entity.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }            
        }
        
        /// <summary>
        /// Gets or sets the generic delete method for this wrapper.
        /// </summary>
        public static Action<RiaSession, TestCaseScenario> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }
        
        /// <summary>
        /// Add a validation method for validating the <b>TestCaseScenario</b>.
        /// If no validation method is added the default <b>Validate</b> 
        /// method will be executed which will return an empty string.
        /// </summary>
        /// <param name="validationMethod"> The validation method to be executed.</param>
        public static void AddValidationMethod(Func<RiaSession, TestCaseScenario, string> validationMethod)
        {
             // The static hooks are shared by every TestCaseScenario wrapper in the process,
             // so a handler added here fires for all instances in all sessions. Adding the same
             // delegate twice makes it run twice.
             ValidationMethod = (Func<RiaSession, TestCaseScenario, string>) Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes a validation method for validating the <b>TestCaseScenario</b>.
        /// </summary>
        /// <param name="validationMethod"> The validation method to be removed.</param>
        public static void RemoveValidationMethod(Func<RiaSession, TestCaseScenario, string> validationMethod)
        {
             // Delegate.Remove takes out only the last matching occurrence. Removing a delegate
             // that was never added leaves the list unchanged, and removing the only one sets the
             // hook back to null.
             ValidationMethod = (Func<RiaSession, TestCaseScenario, string>) Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Adds an entity updated method that will be executed 
        /// when an entity property is updated.
        /// </summary>
        /// <param name="updatedMethod"> The updated method to be added.</param>
        public static void AddUpdatedMethod(Action<RiaSession, TestCaseScenario, string> updatedMethod)
        {
             UpdatedMethod = (Action<RiaSession, TestCaseScenario, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes an entity updated method that will be executed 
        /// when an entity property is updated.
        /// </summary>
        /// <param name="updatedMethod"> The updated method to be removed.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, TestCaseScenario, string> updatedMethod)
        {
             UpdatedMethod = (Action<RiaSession, TestCaseScenario, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Save the instance of this entity.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }            
        }
        
        /// <summary>
        /// Gets or sets the generic saved method for this wrapper.
        /// </summary>
        public static Action<RiaSession, TestCaseScenario> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }
        
        /// <summary>
        /// Adds an entity saved method that will be executed when the <see cref="EntitySaved" /> method is invoked.
        /// </summary>
        /// <param name="savedMethod">The saved method to be added.</param>
        public static void AddSavedMethod(Action<RiaSession, TestCaseScenario> savedMethod)
        {
             SavedMethod = (Action<RiaSession, TestCaseScenario>) Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes an entity saved method that will be executed when the <see cref="EntitySaved" /> method is invoked.
        /// </summary>
        /// <param name="savedMethod">The saved method to be removed.</param>
        public static void RemoveSavedMethod(Action<RiaSession, TestCaseScenario> savedMethod)
        {
             SavedMethod = (Action<RiaSession, TestCaseScenario>) Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Adds an entity deleted method that will be executed when the 
        /// <see cref="TestCaseScenario.EntityDeleted" /> method is invoked.
        /// </summary>
        /// <param name="deletedMethod"> The deleted method to be added.</param>
        public static void AddDeletedMethod(Action<RiaSession, TestCaseScenario> deletedMethod)
        {
             DeletedMethod = (Action<RiaSession, TestCaseScenario>) Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes an entity deleted method that will be executed when the 
        /// <see cref="TestCaseScenario.EntityDeleted" /> method is invoked.
        /// </summary>
        /// <param name="deletedMethod"> The deleted method to be removed.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, TestCaseScenario> deletedMethod)
        {
             DeletedMethod = (Action<RiaSession, TestCaseScenario>) Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Gets or sets the generic entity lifecycle updated method for this wrapper.
        /// </summary>
        public static Action<RiaSession, TestCaseScenario> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds an entity lifecycle updated method that will be executed when the 
        /// <see cref="EntityLifecycleUpdated" /> method is invoked.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The lifecycle updated method to be added.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseScenario> entityLifecycleUpdatedMethod)
        {
             EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseScenario>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes an entity lifecycle updated method that will be executed when the 
        /// <see cref="EntityLifecycleUpdated" /> method is invoked.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The lifecycle updated method to be removed.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseScenario> entityLifecycleUpdatedMethod)
        {
             EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseScenario>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Invoke the entity lifecycle updated method.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the updated methods for the property with the specified <paramref name="propertyName"/>.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This fires the same update hooks as EntityUpdated, using the null-conditional form
            // instead.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
