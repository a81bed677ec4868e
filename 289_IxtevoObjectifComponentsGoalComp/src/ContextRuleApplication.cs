namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    using System;
    using System.Threading;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.Collections.Generic;
    using System.Linq;
    using System.ComponentModel;
    using System.Collections.ObjectModel;
    
    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class ContextRuleApplication : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Handler delegates are held per class, not per instance, so they are shared by all
        /// wrappers of this type.
        /// </summary>
        private static Func<RiaSession, ContextRuleApplication, string> _validationMethod;
        private static Action<RiaSession, ContextRuleApplication, string> _updatedMethod;
        private static Action<RiaSession, ContextRuleApplication> _deletedMethod;
        private static Action<RiaSession, ContextRuleApplication> _savedMethod;
        private static Action<RiaSession, ContextRuleApplication> _entityLifecycleUpdatedMethod;
    
        #region Entity Instance
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Returns the object for binding.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        /// <summary>
        /// Returns the object for binding.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is entity transient.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is entity transient; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is entity persistent.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is entity persistent; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is entity deleted.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is entity deleted; otherwise, <c>false</c>.
        /// </value>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }
        #endregion // Entity Instance

        #region Property Id
        /// <summary>
        /// Gets Id.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                // A missing instance reports an Id of zero instead of throwing.
                return (Instance != null) ? Instance.Id : 0;
            }
        }
        #endregion // Property Id

        #region Property Version
        /// <summary>
        /// Gets Version.
        /// </summary>
        [DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                // A missing instance reports a Version of zero, the same as Id.
                return (Instance != null) ? Instance.Version : 0;
            }
        }
        #endregion // Property Version

        #region Validation
        /// <summary>
        /// Validates the entity by invoking the user provided validation methods.
        /// </summary>
        /// <returns>The validation message or empty string or null.</returns>
        public override string Validate()
        {
            // When no validation handlers are registered the entity counts as valid, and an empty
            // string is returned rather than null.
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // The multicast delegate is split into its invocation list so that every handler's
                // message is kept. Invoking the combined delegate directly would return only the
                // last handler's string.
                foreach (Func<RiaSession, ContextRuleApplication, string>  del in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ContextRuleApplication, string>>())
                {
                    // Each handler's message joins the running result, with a line break only once
                    // the result is non-empty. For example, handlers returning "", "A" and "B"
                    // give "A" + NewLine + "B", while null results add nothing. Every handler
                    // runs, even after an earlier one has reported a problem.
                    result += (string.IsNullOrEmpty(result) ? string.Empty : Environment.NewLine) + del(this.RiaSession, this);
                }
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Gets the validation method.
        /// </summary>
        public static Func<RiaSession, ContextRuleApplication, string> ValidationMethod
        {
            get { return ContextRuleApplication._validationMethod; }
            // Swapping the static handler field with Interlocked.Exchange makes each replacement
            // of the delegate atomic. The handlers are static, so they apply to every
            // ContextRuleApplication in the process, whatever the session.
            private set { Interlocked.Exchange(ref ContextRuleApplication._validationMethod, value); }
        }
        #endregion // Validation

        #region Property Name
        /// <summary>
        /// Gets or sets a name of this element.
        /// </summary>
        [DomainElementInstanceProperty()]
        public string Name
        {
            get
            {
                // Name and the other members that read Instance directly assume the instance is
                // set. The constructors guarantee this.
                return Instance.Name;
            }
            set
            {
                Instance.Name = value;
            }
        }
        #endregion // Property Name

        #region Property StereoType
        /// <summary>
        /// Gets or sets the StereoType.
        /// </summary>
        /// <value>The StereoType.</value>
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
        #endregion // Property StereoType

        #region Property AllProperties
        /// <summary>
        /// Returns read-only collection of all properties defined for the element including all inherited properties and updated properties. The returned collection contains updated inherited property instances instead of their parents.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
        /// <summary>
        /// Add an item to the collection AllProperties.
        /// </summary>
        /// <param name="item">The item to be added to the collection AllProperties.</param>
        public void AddItemToAllProperties(IProperty item) { Instance.AddItemToAllProperties(item); }

        /// <summary>
        /// Remove an item from the collection AllProperties.
        /// </summary>
        /// <param name="item">The item to be removed from the collection AllProperties.</param>
        public void RemoveItemFromAllProperties(IProperty item) { Instance.RemoveItemFromAllProperties(item); }
        #endregion // Property AllProperties

        #region Child Property ContextRuleApplicationLinks
        /// <summary>
        /// Gets ContextRuleApplicationLinks.
        /// </summary>
        /// <remarks>You can not assign new values to this property since it has no setter!</remarks>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink")]
        public virtual IList<ContextRuleApplicationLink> ContextRuleApplicationLinks
        {
            get
            {
                // A new list is returned each time, and it is empty rather than null when there is
                // no instance.
                IList<ContextRuleApplicationLink> result = new List<ContextRuleApplicationLink>();
                if (this.Instance == null)
                    return result;
                // Only diagram edges whose subtype name matches the link wrapper are included. A
                // fresh wrapper is built for each edge on every read, so callers should cache the
                // list rather than re-read it in loops. Adding to or removing from the returned
                // list does not change the model.
                foreach (IAbstractDiagramEdge es in this.Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => (p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink")))
                {
                    ContextRuleApplicationLink item = new ContextRuleApplicationLink (RiaSession, es);
                    result.Add(item);
                }
                return result;
            }
        }
        #endregion // Child Property ContextRuleApplicationLinks


        #region Property ParentSystemContextRule
        /// <summary>
        /// Returns or sets the parent element of this relationship.
        /// </summary>
        /// <remarks>Note Of special interest might be the opportunity to breakup unwanted relationship by assigning a null value.</remarks>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
        public virtual SystemContextRule ParentSystemContextRule
        {
            get
            {
                if (this.Instance == null)
                    return null;
                IDomainElement newValue = Instance.GetParentAs<IDomainElement>();
                // A parent is wrapped only when its subtype name matches the SystemContextRule
                // wrapper. Any other kind of owner reads as null, even though a parent exists.
                if ((newValue != null) && (newValue.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule"))
                {
                    SystemContextRule result = new SystemContextRule(RiaSession, newValue);
                    return result;
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Assigning null detaches this relationship from its owner, which is how an
                // unwanted link to a rule is broken.
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                // The parent is reassigned only when it actually differs from the new value's
                // underlying instance. This keeps assigning the same rule from touching the
                // relationship again.
                if ((Instance.Parent == null) || (!Instance.Parent.Equals(value.Instance)))
                    Instance.Parent = value.Instance;
            }
        }
        #endregion // Property ParentSystemContextRule


        #region Property AppliedSystemContextRule
        /// <summary>
        /// Gets the ClientElement element of this relationship.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
        public virtual SystemContextRule AppliedSystemContextRule
        {
            get
            {
                if (this.Instance == null)
                    return null;
                IDomainElement newValue = Instance.GetClientElementAs<IDomainElement>();
                // The client element is exposed only when its subtype marks it as a
                // SystemContextRule. Otherwise the getter returns null rather than a wrapper of
                // the wrong type.
                if ((newValue != null) && (newValue.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule"))
                {
                    SystemContextRule result = new SystemContextRule(RiaSession, newValue);
                    return result;
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    Instance.ClientElement = null;
                    return;
                }
                // The client element is written only when it changes, so re-assigning the same
                // rule leaves the stored dependency untouched.
                if ((Instance.ClientElement == null) || (!Instance.ClientElement.Equals(value.Instance)))
                    Instance.ClientElement = value.Instance;
            }
        }
        #endregion // Property AppliedSystemContextRule


        #region Property ApplyingPlannedSystem
        /// <summary>
        /// Gets the ServerElement element of this relationship.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")]
        public virtual PlannedSystem ApplyingPlannedSystem
        {
            get
            {
                if (this.Instance == null)
                    return null;
                IDomainElement newValue = Instance.GetServerElementAs<IDomainElement>();
                // The server element is exposed only when its subtype marks it as a PlannedSystem.
                // A target of any other kind reads as null.
                if ((newValue != null) && (newValue.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem"))
                {
                    PlannedSystem result = new PlannedSystem(RiaSession, newValue);
                    return result;
                }
                return null;
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    Instance.ServerElement = null;
                    return;
                }
                // The server element is written only when it differs from the current one, so
                // repeated assignment of the same planned system is a no-op.
                if ((Instance.ServerElement == null) || (!Instance.ServerElement.Equals(value.Instance)))
                    Instance.ServerElement = value.Instance;
            }
        }
        #endregion // Property ApplyingPlannedSystem


        #region Property Description
        /// <summary>
        /// Gets or sets Description.
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                string domainPropertyValue = string.Empty;
                IDomainDependencyProperty domainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => (p.PropertyName == "Description"));
                // A missing property record or a null RTF value both read as an empty string, so
                // the getter never returns null.
                if (domainDependencyProperty != null && domainDependencyProperty.ValueAsRtf != null)
                {
                    domainPropertyValue = domainDependencyProperty.ValueAsRtf;
                }
                return domainPropertyValue;
    	    }
            set
            {          
                IDomainDependencyProperty domainDependencyProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => (p.PropertyName == "Description"));
                // The first write creates the Description property record. Later writes reuse that
                // record, found by its property name.
                if (domainDependencyProperty == null)
                {
                    domainDependencyProperty = new IDomainDependencyProperty() { PropertyName = "Description", DomainDependency = Instance, ValueAsRtf = value};
                    // Update handlers are notified before Touch marks the dependency as modified,
                    // so handlers see the new value already in place.
                    this.EntityUpdated("Description");
                    Instance.Touch();
                }
                else if (domainDependencyProperty.ValueAsRtf != value)
                {
                    domainDependencyProperty.ValueAsRtf = value;
                    this.EntityUpdated("Description");
                    Instance.Touch();
                }
            }
        }
        #endregion // Property Description
   
        /// <summary>
        /// Handle updated event.
        /// </summary>
        /// <param name="propertyName">Name of the property that has been updated.</param>
        public override void EntityUpdated(string propertyName)
        {
            // Update handlers run only when at least one is registered. Otherwise the update
            // raises no notification at all.
            if (UpdatedMethod != null)
            {
                // The delegate is read twice, once for the null check and once for the call. A
                // handler removed between the two reads can therefore still leave null in the
                // field when the call is made.
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        #region Constructors
        /// <summary>
        /// Default constructor for the entity.
        /// </summary>
        /// <param name="session">RiaSession to use as entity reference.</param>
        /// <param name="instance">Reference to domain class.</param>
        public ContextRuleApplication(RiaSession session, IDomainDependency instance)
        {
            // Both arguments are required, because every member of the wrapper reads through the
            // session and the instance.
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");
            this.RiaSession = session;
            // The stored instance is unproxied through the session. Identity comparisons in the
            // relationship setters are then made against the real entity rather than a proxy.
            this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        /// <summary>
        /// Default constructor for the new transient entity.
        /// </summary>
        /// <param name="session">RiaSession to use as entity reference.</param>
        public ContextRuleApplication(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            this.RiaSession = session;
            // A new transient dependency is created. Its subtype name is what the typed getters on
            // other wrappers compare against, so it must be set before the entity is stored.
            Instance = new IDomainDependency();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplication";
        }
        #endregion // Constructors

        #region Public Static Methods
        /// <summary>
        /// Gets the updated method.
        /// </summary>
        public static Action<RiaSession, ContextRuleApplication, string> UpdatedMethod
        {
            get { return ContextRuleApplication._updatedMethod; }
            private set { Interlocked.Exchange(ref ContextRuleApplication._updatedMethod, value); }
        }

        /// <summary>
        /// Handle deleted event.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Gets the deleted method.
        /// </summary>
        public static Action<RiaSession, ContextRuleApplication> DeletedMethod
        {
            get { return ContextRuleApplication._deletedMethod; }
            private set { Interlocked.Exchange(ref ContextRuleApplication._deletedMethod, value); }
        }

        /// <summary>
        /// Adds an method to the list of validation methods. Sample: ContextRuleApplication.ValidationMethod += myValidationMethod;
        /// </summary>
        /// <param name="validationMethod">Validation method delegate instance to add.</param>
        public static void AddValidationMethod(Func<RiaSession, ContextRuleApplication, string> validationMethod)
        {
            // Adding a handler combines it into the shared multicast delegate. Adding the same
            // handler twice makes it run twice.
            ContextRuleApplication.ValidationMethod += validationMethod;
        }

        /// <summary>
        /// Removes an method from the list of validation methods. Sample: ContextRuleApplication.ValidationMethod -= myValidationMethod;
        /// </summary>
        /// <param name="validationMethod">Validation method delegate instance that needs to be removed.</param>
        public static void RemoveValidationMethod(Func<RiaSession, ContextRuleApplication, string> validationMethod)
        {
            // Removing a handler that is not registered leaves the list unchanged. Removing the
            // last handler sets the delegate to null.
            ContextRuleApplication.ValidationMethod -= validationMethod;
        }

        /// <summary>
        /// Adds an method to the list of updated methods. Sample: ContextRuleApplication.UpdatedMethod += myUpdatedMethod;
        /// </summary>
        /// <param name="updatedMethod">Updated method delegate instance to add.</param>
        public static void AddUpdatedMethod(Action<RiaSession, ContextRuleApplication, string> updatedMethod)
        {
            ContextRuleApplication.UpdatedMethod += updatedMethod;
        }

        /// <summary>
        /// Removes an method from the list of updated methods. Sample: ContextRuleApplication.UpdatedMethod -= myUpdatedMethod;
        /// </summary>
        /// <param name="updatedMethod">Updated method delegate instance that needs to be removed.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, ContextRuleApplication, string> updatedMethod)
        {
            ContextRuleApplication.UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Handle saved event.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Gets the saved method.
        /// </summary>
        public static Action<RiaSession, ContextRuleApplication> SavedMethod
        {
            get { return ContextRuleApplication._savedMethod; }
            private set { Interlocked.Exchange(ref ContextRuleApplication._savedMethod, value); }
        }

        /// <summary>
        /// Adds an method to the list of saved methods. Sample: ContextRuleApplication.SavedMethod += mySavedMethod;
        /// </summary>
        /// <param name="savedMethod">Saved method delegate instance to add.</param>
        public static void AddSavedMethod(Action<RiaSession, ContextRuleApplication> savedMethod)
        {
            ContextRuleApplication.SavedMethod += savedMethod;
        }

        /// <summary>
        /// Removes an method from the list of saved methods. Sample: ContextRuleApplication.SavedMethod -= mySavedMethod;
        /// </summary>
        /// <param name="savedMethod">Saved method delegate instance that needs to be removed.</param>
        public static void RemoveSavedMethod(Action<RiaSession, ContextRuleApplication> savedMethod)
        {
            ContextRuleApplication.SavedMethod -= savedMethod;
        }

        /// <summary>
        /// Adds an method to the list of deleted methods. Sample: ContextRuleApplication.DeletedMethod += myDeletedMethod;
        /// </summary>
        /// <param name="deletedMethod">Deleted method delegate instance to add.</param>
        public static void AddDeletedMethod(Action<RiaSession, ContextRuleApplication> deletedMethod)
        {
            ContextRuleApplication.DeletedMethod += deletedMethod;
        }

        /// <summary>
        /// Removes an method from the list of deleted methods. Sample: ContextRuleApplication.DeletedMethod -= myDeletedMethod;
        /// </summary>
        /// <param name="deletedMethod">Deleted method delegate instance that needs to be removed.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, ContextRuleApplication> deletedMethod)
        {
            ContextRuleApplication.DeletedMethod -= deletedMethod;
        }

        /// <summary>
        /// Gets the entity lifecycle updated method.
        /// </summary>
        public static Action<RiaSession, ContextRuleApplication> EntityLifecycleUpdatedMethod
        {
            get { return ContextRuleApplication._entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref ContextRuleApplication._entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds an method to the list of entity lifecycle updated methods. Sample: ContextRuleApplication.EntityLifecycleUpdatedMethod += myEntityLifecycleUpdatedMethod;
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Entity lifecycle updated method delegate instance to add.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ContextRuleApplication> entityLifecycleUpdatedMethod)
        {
            ContextRuleApplication.EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Removes an method from the list of entity lifecycle updated methods. Sample: ContextRuleApplication.EntityLifecycleUpdatedMethod -= myEntityLifecycleUpdatedMethod;
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">Entity lifecycle updated method delegate instance that needs to be removed.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ContextRuleApplication> entityLifecycleUpdatedMethod)
        {
            ContextRuleApplication.EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Handle Lifecycle Updated event.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the updated methods.
        /// </summary>
        /// <remarks>This method is called from the Touch() method and can be used by users to enforce calls when interactive property updates are detected.</remarks>
        /// <param name="propertyName">The name of the updated entity property.</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The null-conditional reads the delegate once, so the call is made on the same
            // delegate that was checked.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        #endregion // Public Static Methods

        #region Queries
        /// <summary>
        /// Gets DescriptionAsPlainText.
        /// </summary>
        [QueryAccessRestriction]
        public string DescriptionAsPlainText
        {
            get
            {
                // The null-conditional returns null when there is no instance. The Description
                // getter returns an empty string in the same case.
                return Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }
        #endregion // Queries
    }
}
