namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System.Collections.Generic;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;

    /// <summary>
    /// The ContextElementRelationship class encapsulates the domain dependency.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    public class ContextElementRelationship : AbstractDomainEntityWrapper
    {
        private static Func<RiaSession, ContextElementRelationship, string> _validationMethod;
        private static Action<RiaSession, ContextElementRelationship, string> _updatedMethod;
        private static Action<RiaSession, ContextElementRelationship> _deletedMethod;
        private static Action<RiaSession, ContextElementRelationship> _savedMethod;
        private static Action<RiaSession, ContextElementRelationship> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets the RIA session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the entity.
        /// </summary>
        public IDomainDependency Instance { get; private set; }

        /// <summary>
        /// Gets the instance of the wrapper.
        /// </summary>
        /// <returns>returns the instance.</returns>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Gets a value indicating whether the entity has been transient.
        /// </summary>
        /// <returns>Returns “true” if the entity has been transient, otherwise “false”.</returns>
        public override bool IsEntityTransient
        {
            // Unlike Id and Version, this reads through to the instance without a null check.
            get { return Instance.IsEntityTransient; }
        }

        /// <summary>
        /// Gets a value indicating whether the entity has been persistent.
        /// </summary>
        /// <returns>Returns “true” if the entity has been persistent, otherwise “false”.</returns>
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        /// <summary>
        /// Gets a value indicating whether the entity has been deleted.
        /// </summary>
        /// <returns>Returns “true” if the entity has been deleted, otherwise “false”.</returns>
        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// Gets the id of the entity.
        /// </summary>
        /// <value>The id of the entity. Has the value 0 for entities not existing in the model repository.</value>
        [DomainElementInstanceProperty]
        public long Id
        {
            // A missing instance reads as id 0, the same value used for entities not yet in the
            // repository.
            get { return Instance != null ? Instance.Id : 0; }
        }

        /// <summary>
        /// Gets the version of the entity.
        /// </summary>
        /// <value>The version of the entity. Has the value 0 for entities not existing in the model repository.</value>
        [DomainElementInstanceProperty]
        public long Version
        {
            // A missing instance reads as version 0.
            get { return Instance != null ? Instance.Version : 0; }
        }

        /// <summary>
        /// Validate the instance of this class for errors.
        /// </summary>
        /// <returns>Return all messages.</returns>
        public override string Validate()
        {
            // With no validator registered the result is the empty string, the same value as when
            // every validator returns an empty string.
            if (ValidationMethod != null)
            {
                var messages = string.Empty;
                // Every delegate in the multicast list is called one by one. Invoking the combined
                // delegate directly would return only the last validator's result.
                foreach (Func<RiaSession, ContextElementRelationship, string> validationMethodItem in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ContextElementRelationship, string>>())
                {
                    // The messages are joined with a line break between them.
                    messages += (string.IsNullOrEmpty(messages) ? "" : Environment.NewLine) + validationMethodItem(RiaSession, this);
                }

                return messages;
            }

            return string.Empty;
        }


        /// <summary>
        /// The ValidationMethod property contain a method that is called when the Validate method of an entity is called.
        /// </summary>
        /// <remarks>
        /// Should not be used in a transaction (ERView) in which the domain model is to be used.
        /// </remarks>
        public static Func<RiaSession, ContextElementRelationship, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The static field is replaced by swapping a single reference, so a caller reading the
            // property sees either the old or the new delegate list, never a partial one.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Gets or sets the name of this element.
        /// </summary>
        /// <value>The name of this element.</value>
        [DomainElementInstanceProperty]
        public string Name
        {
            // Reads and writes pass straight through to the wrapped entity. No update hooks fire
            // and the entity is not touched here.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        /// <summary>
        /// Gets or sets the stereo type of this element within its Design Resource.
        /// </summary>
        /// <value>The design item type of this element.</value>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// Gets Element properties.
        /// </summary>
        /// <value>Element properties of the element.</value>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Adds a value to the collection.
        /// </summary>
        /// <param name="item">The item to be added</param>
        public void AddItemToAllProperties(IProperty item)
        {
            // Changes the underlying collection directly. The wrapper fires no update hook for it.
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Removes a value from the collection.
        /// </summary>
        /// <param name="item">The item to be removed</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Gets or sets the Description value.
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                // get property instance
                string returnValue = "";
                // The property is stored as a named row among the dependency properties. When it
                // is missing, or when its RTF value is null, the getter returns an empty string
                // instead of null.
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");

                // transform property value to needed return type if present
                if ((property != null) && (property.ValueAsRtf != null))
                {
                    returnValue = property.ValueAsRtf;
                }

                return returnValue;
            }

            set
            {
                // get property instance or create new one
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (property == null)
                {
                    // Creating the row is itself counted as a change, so the update hooks fire and
                    // the entity is touched even when the value assigned is null or empty.
                    property = new IDomainDependencyProperty();
                    property.PropertyName = "Description";
                    property.DomainDependency = this.Instance;
                    property.ValueAsRtf = value;
                    // The update hooks run before Touch, so a handler sees the new value but not
                    // the effect of Touch.
                    this.EntityUpdated("Description");
                    this.Instance.Touch();
                }
                else
                {
                    // modify property value
                    if (property.ValueAsRtf != value)
                    {
                        property.ValueAsRtf = value;
                        this.EntityUpdated("Description");
                        this.Instance.Touch();
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the Input value.
        /// </summary>
        [DomainElementProperty]
        public bool Input
        {
            get
            {
                // get property instance
                bool returnValue = false;
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Input");

                // transform property value to needed return type if present
                if ((property != null) && (property.ValueAsBool != null))
                {
                    // An absent row and a null stored flag both read as false, so the getter
                    // cannot tell "never set" from "set to false".
                    returnValue = property.ValueAsBool.Value;
                }

                return returnValue;
            }

            set
            {
                // get property instance or create new one
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Input");
                if (property == null)
                {
                    property = new IDomainDependencyProperty();
                    property.PropertyName = "Input";
                    property.DomainDependency = this.Instance;
                    // A newly created row fires the update hooks and touches the entity even when
                    // the value assigned is false, which reads the same as having no row at all.
                    property.ValueAsBool = value;
                    this.EntityUpdated("Input");
                    this.Instance.Touch();
                }
                else
                {
                    // modify property value
                    if (property.ValueAsBool != value)
                    {
                        property.ValueAsBool = value;
                        this.EntityUpdated("Input");
                        this.Instance.Touch();
                    }
                }
            }
        }


        /// <summary>
        /// Gets or sets the Output value.
        /// </summary>
        [DomainElementProperty]
        public bool Output
        {
            get
            {
                // get property instance
                bool returnValue = false;
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Output");

                // transform property value to needed return type if present
                if ((property != null) && (property.ValueAsBool != null))
                {
                    returnValue = property.ValueAsBool.Value;
                }

                return returnValue;
            }

            set
            {
                // get property instance or create new one
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Output");
                if (property == null)
                {
                    property = new IDomainDependencyProperty();
                    property.PropertyName = "Output";
                    property.DomainDependency = this.Instance;
                    // As with Input, creating the row counts as a change whatever the value
                    // assigned.
                    property.ValueAsBool = value;
                    this.EntityUpdated("Output");
                    this.Instance.Touch();
                }
                else
                {
                    // modify property value
                    if (property.ValueAsBool != value)
                    {
                        property.ValueAsBool = value;
                        this.EntityUpdated("Output");
                        this.Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the context element links for the ContextElementRelationship.
        /// </summary>
        /// <returns>A list of context element links.</returns>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink")]
        public virtual IList<ContextElementLink> ContextElementLinks
        {
            get
            {
                IList<ContextElementLink> returnList = new List<ContextElementLink>();
                if (Instance == null)
                {
                    // With no instance the result is an empty list rather than null.
                    return returnList;
                }

                // Only diagram edges whose subtype name matches the link wrapper are returned, and
                // each one is wrapped again on every read. Callers therefore get a new list of new
                // wrappers each time, and changes to the list are not stored.
                foreach (var element in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink"))
                {
                    returnList.Add(new ContextElementLink(RiaSession, element));
                }

                return returnList;
            }
        }

        /// <summary>
        /// Gets or sets the system context element for the ContextElementRelationship.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement")]
        public virtual SystemContextElement SystemContextElement
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var relatedElement = Instance.GetClientElementAs<IDomainElement>();

                // A client element of any other subtype reads as null, the same as having no
                // client element at all.
                if ((relatedElement != null) && (relatedElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement"))
                {
                    return new SystemContextElement(RiaSession, relatedElement);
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
                    // Assigning null clears the client link. When the wrapper has no instance, any
                    // assignment is silently ignored.
                    Instance.ClientElement = null;
                }
                else if ((Instance.ClientElement == null) || (!Instance.ClientElement.Equals(value.Instance)))
                {
                    Instance.ClientElement = value.Instance;
                }
            }
        }

        /// <summary>
        /// Gets or sets the planned system for the ContextElementRelationship.
        /// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem")]
        public virtual PlannedSystem PlannedSystem
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var relatedElement = Instance.GetServerElementAs<IDomainElement>();

                // A server element of any other subtype reads as null.
                if ((relatedElement != null) && (relatedElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystem"))
                {
                    return new PlannedSystem(RiaSession, relatedElement);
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
                    Instance.ServerElement = null;
                }
                else if ((Instance.ServerElement == null) || (!Instance.ServerElement.Equals(value.Instance)))
                {
                    Instance.ServerElement = value.Instance;
                }
            }
        }

        /// <summary>
        /// Gets or sets the parent of the ContextElementRelationship.
        /// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement")]
        public virtual SystemContextElement Parent
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }

                var relatedElement = Instance.GetParentAs<IDomainElement>();

                // An owner of any other subtype reads as null, even though the entity may still
                // have a parent.
                if ((relatedElement != null) && (relatedElement.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement"))
                {
                    return new SystemContextElement(RiaSession, relatedElement);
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
                }
                else if ((Instance.Parent == null) || (!Instance.Parent.Equals(value.Instance)))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }


        /// <summary>
        /// Gets or sets the Caption value.
        /// </summary>
        [DomainElementProperty]
        public string Caption
        {
            get
            {
                // get property instance
                string returnValue = "";
                // A missing row or a null stored string reads as an empty string.
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Caption");

                // transform property value to needed return type if present
                if ((property != null) && (property.ValueAsString != null))
                {
                    returnValue = property.ValueAsString;
                }

                return returnValue;
            }

            set
            {
                // get property instance or create new one
                IDomainDependencyProperty property = this.Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Caption");
                if (property == null)
                {
                    property = new IDomainDependencyProperty();
                    property.PropertyName = "Caption";
                    property.DomainDependency = this.Instance;
                    // Creating the row fires the update hooks and touches the entity even when the
                    // value assigned is null or empty.
                    property.ValueAsString = value;
                    this.EntityUpdated("Caption");
                    this.Instance.Touch();
                }
                else
                {
                    // modify property value
                    if (property.ValueAsString != value)
                    {
                        property.ValueAsString = value;
                        this.EntityUpdated("Caption");
                        this.Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Constructor. Encapsulates a ContextElementRelationship domain dependency.
        /// </summary>
        /// <param name="session">Session to which the wrapper is bound.</param>
        /// <param name="instance">The ContextElementRelationship domain dependency instance.</param>
        public ContextElementRelationship(RiaSession session, IDomainDependency instance) : base()
        {
            // Both arguments are required; the wrapper never holds a null session.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            // The stored instance is the entity returned by the unproxy service for this session,
            // not necessarily the object passed in, so reference comparisons against the original
            // argument may not hold.
            Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        /// <summary>
        /// Gets executed when an entity has been updated.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // The whole multicast list runs in one call, so an exception thrown by one handler
                // stops the handlers registered after it.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Constructor. Encapsulates a ContextElementRelationship domain dependency.
        /// </summary>
        /// <param name="session">Session to which the wrapper is bound.</param>
        public ContextElementRelationship(RiaSession session) : base()
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RiaSession = session;
            // A wrapper built with this constructor always starts with a new, empty dependency
            // rather than one loaded from the repository.
            Instance = new IDomainDependency();
            // The subtype name is what the typed getters of related wrappers compare against. An
            // element created without it would not be recognised as a ContextElementRelationship
            // when it is read back.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRelationship";
        }

        /// <summary>
        /// The UpdatedMethod property contains a method that is called when an entity has been updated.
        /// </summary>
        /// <remarks>
        /// Should not be used in a transaction (ERView) in which the domain model is to be used.
        /// </remarks>
        public static Action<RiaSession, ContextElementRelationship, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        /// <summary>
        /// Gets executed when an entity has been deleted.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                // Runs every registered delete handler; with none registered this does nothing.
                DeletedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// The DeletedMethod property contains a method that is called when an entity has been deleted.
        /// </summary>
        /// <remarks>
        /// Should not be used in a transaction (ERView) in which the domain model is to be used.
        /// </remarks>
        public static Action<RiaSession, ContextElementRelationship> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }

        /// <summary>
        /// Adds the specified method to the ValidationMethod property.
        /// </summary>
        /// <param name="validationMethod">The method to be added to the ValidationMethod property.</param>
        public static void AddValidationMethod(Func<RiaSession, ContextElementRelationship, string> validationMethod)
        {
            // Delegate.Combine returns the other operand when either side is null, so the first
            // registration stores the given method itself. Adding the same method twice registers
            // it twice, and it then runs twice.
            ValidationMethod = (Func<RiaSession, ContextElementRelationship, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }


        /// <summary>
        /// Removes the specified method from the ValidationMethod property.
        /// </summary>
        /// <param name="validationMethod">The method to be removed from the ValidationMethod property.</param>
        public static void RemoveValidationMethod(Func<RiaSession, ContextElementRelationship, string> validationMethod)
        {
            // Delegate.Remove takes out only the last occurrence of the method, so a method added
            // twice needs two removals. Removing the only registered method leaves the property
            // null, and the invoking methods then skip the call.
            ValidationMethod = (Func<RiaSession, ContextElementRelationship, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }


        /// <summary>
        /// Adds the specified method to the UpdatedMethod property.
        /// </summary>
        /// <param name="updatedMethod">The method to be added to the UpdatedMethod property.</param>
        public static void AddUpdatedMethod(Action<RiaSession, ContextElementRelationship, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ContextElementRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }


        /// <summary>
        /// Removes the specified method from the UpdatedMethod property.
        /// </summary>
        /// <param name="updatedMethod">The method to be removed from the UpdatedMethod property.</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, ContextElementRelationship, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ContextElementRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }


        /// <summary>
        /// Gets executed when an entity has been saved.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                // Runs every registered save handler; with none registered this does nothing.
                SavedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// The SavedMethod property contains a method that is called when an entity has been saved.
        /// </summary>
        /// <remarks>
        /// Should not be used in a transaction (ERView) in which the domain model is to be used.
        /// </remarks>
        public static Action<RiaSession, ContextElementRelationship> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        /// <summary>
        /// Adds the specified method to the SavedMethod property.
        /// </summary>
        /// <param name="savedMethod">The method to be added to the SavedMethod property.</param>
        public static void AddSavedMethod(Action<RiaSession, ContextElementRelationship> savedMethod)
        {
            // Handlers are static and therefore shared by every wrapper of this type in the
            // process, whatever session each wrapper belongs to.
            SavedMethod = (Action<RiaSession, ContextElementRelationship>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes the specified method from the SavedMethod property.
        /// </summary>
        /// <param name="savedMethod">The method to be removed from the SavedMethod property.</param>
        public static void RemoveSavedMethod(Action<RiaSession, ContextElementRelationship> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ContextElementRelationship>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Adds the specified method to the DeletedMethod property.
        /// </summary>
        /// <param name="deletedMethod">The method to be added to the DeletedMethod property.</param>
        public static void AddDeletedMethod(Action<RiaSession, ContextElementRelationship> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ContextElementRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the specified method from the DeletedMethod property.
        /// </summary>
        /// <param name="deletedMethod">The method to be removed from the DeletedMethod property.</param>
        public static void RemoveDeletedMethod(Action<RiaSession, ContextElementRelationship> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ContextElementRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
        }



        /// <summary>
        /// Gets executed when the entity lifecycle has been updated.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                // Runs every registered lifecycle handler; with none registered this does nothing.
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gets executed when an entity has been updated.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Calls the same handlers as EntityUpdated and passes the same arguments.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        /// <summary>
        /// The EntityLifecycleUpdatedMethod property contains a method that is called when the entity lifecycle has been updates.
        /// </summary>
        /// <remarks>
        /// Should not be used in a transaction (ERView) in which the domain model is to be used.
        /// </remarks>
        public static Action<RiaSession, ContextElementRelationship> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        /// <summary>
        /// Adds the specified method to the EntityLifecycleUpdatedMethod property.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to be added to the EntityLifecycleUpdatedMethod property.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ContextElementRelationship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ContextElementRelationship>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes the specified method from the EntityLifecycleUpdatedMethod property.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to be removed from the EntityLifecycleUpdatedMethod property.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ContextElementRelationship> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ContextElementRelationship>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Gets the description without any formatting.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public string DescriptionAsPlainText
        {
            // Returns null when there is no instance, while Description returns an empty string
            // for a missing value.
            get { return this.Instance?.GetDomainPropertyValueAsPlainText("Description"); }
        }
    }
}
