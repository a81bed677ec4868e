/*
 * Presents an IDomainDependency entity as a typed model object that records a context rule being
 * applied by a context element. Simple properties and property collections pass straight through
 * to the entity. The navigation properties map the entity's ClientElement, Parent and
 * ServerElement to SystemContextRule or SystemContextElement wrappers, and only when the linked
 * entity's SubtypeName holds the matching type-name string. Lifecycle hooks (validate, updated,
 * saved, deleted, lifecycle-updated) are static multicast delegates, so they are shared by every
 * instance. They are registered through the Add/Remove methods and invoked by the overrides with
 * this object's session.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml.Linq;
using System.Dynamic;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
        
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    
    /// <summary>
    /// A wrapper class for link between a ContextElement and a ContextRule
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency))]
    public class ContextElementRuleApplication : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Handed to every wrapper that the navigation getters create and to every hook delegate,
        /// so the objects reached from this one share its session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The entity behind this wrapper; the constructors are the only place it is assigned, and
        /// the properties below read from it and write to it.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency Instance
        {
            get; private set;
        }
        
        public override object GetInstance()
        {
            return Instance;
        }
        
        /// <summary>
        /// These three state flags read the entity with no null check, unlike Id and Version.
        /// </summary>
        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }
        
        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent;
            
            }
        }

        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }
        
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public long Id
        {
            // When no entity is held, this yields 0 rather than failing.
            get { return ((Instance == null) ? 0 : Instance.Id); }
        }
        
        
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public long Version
        {
            get { return ((Instance == null) ? 0 : Instance.Version); }
        }

        public override string Validate()
        {
            if (ValidationMethod != null) {
                // Each registered validator runs in registration order, and the results are joined
                // with a newline whenever the text so far is non-empty. With results "A", "" and
                // "B" the text goes "A", then "A"+NL, then "A"+NL+NL+"B". With results "" and "B"
                // it is just "B".
                return ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ContextElementRuleApplication, string>>().Aggregate(string.Empty, (current, singlecast) => current + (string.IsNullOrEmpty(current) ? string.Empty : Environment.NewLine) + singlecast(RiaSession, this));
            }
            // No validators are registered, so there is nothing to report.
            return string.Empty;
        }

        /// <summary>
        /// Static, so one chain serves all instances; only the Add/Remove methods replace it,
        /// through the private setter.
        /// </summary>
        private static Func<RiaSession, ContextElementRuleApplication, string> _validationMethod;
        
        public static Func<RiaSession, ContextElementRuleApplication, string> ValidationMethod {
            get { return _validationMethod; }
            // Interlocked.Exchange swaps in the new delegate chain as one atomic write.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        
        [Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
        public string Name
        {
            // Reads and writes go directly to the entity, with no change notification raised here.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }
        
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }
        
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            // The collection comes from the entity and is read-only; membership changes go through
            // the two methods below.
            get { return Instance.AllProperties; }
        }

        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Wraps an existing entity, rejecting a null session or entity before anything is stored.
        /// </summary>
        public ContextElementRuleApplication(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            RiaSession = session;
            // The entity is first passed through EntityService.UnproxyEntity, and Instance keeps
            // that result rather than the reference passed in.
            Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(session, instance);
        }

        /// <summary>
        /// Builds a brand-new underlying entity instead of wrapping an existing one.
        /// </summary>
        public ContextElementRuleApplication(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RiaSession = session;

            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency();
            // This tag carries the same kind of type-name string that the navigation getters
            // compare against, so other objects can recognise this entity as one of these.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication";
        }
        
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink")]
        public virtual System.Collections.Generic.IList<ContextElementRuleApplicationLink> ContextElementRuleApplicationLinks
        {
            get
            {
                // A new list is built on every read, so adding to or removing from it does not
                // change the entity.
                IList<ContextElementRuleApplicationLink> instanceCollection = new List<ContextElementRuleApplicationLink>();
                if (Instance == null) {
                    return instanceCollection;
                }
                // Only diagram edges tagged with the link type's name are kept; other diagram
                // elements and edges with any other SubtypeName are skipped. Each element kept is
                // wrapped in a new object on every call.
                IEnumerable<IAbstractDiagramEdge> diagramelements = Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink");
                foreach (IAbstractDiagramEdge diagramelement in diagramelements)
                {
                    instanceCollection.Add(new ContextElementRuleApplicationLink(RiaSession, diagramelement));
                }
                return instanceCollection;
            }
        }
        
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
        public virtual SystemContextRule AppliedSystemContextRule
        {
            get
            {
                if (Instance == null) {
                    return null;
                }
                // The client element is read as an IDomainElement. The getter returns null when
                // there is none, or when it is tagged as something else, such as
                // SystemContextElement.
                var instance = Instance.GetClientElementAs<IDomainElement>();
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule") {
                    return new SystemContextRule(RiaSession, instance);
                }
                return null;
            }
            set
            {
                // Assigning to this property does nothing when no entity is held.
                if (Instance == null) {
                    return;
                }
                if (value == null)
                {
                    // Assigning null clears the link.
                    Instance.ClientElement = null;
                    return;
                }
            
                // The entity is written only when the new value differs by Equals, so assigning
                // the rule that is already linked leaves the entity untouched.
                if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
                {
                    Instance.ClientElement = value.Instance;
                }
            }
        }
        
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule")]
        public virtual SystemContextRule ParentSystemContextRule
        {
            get
            {
                if (Instance == null) {
                    return null;
                }
                // The owner takes the same path as the client element, but is read through
                // GetParentAs, and a parent tagged with any other type yields null.
                var instance = Instance.GetParentAs<IDomainElement>();
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRule") {
                    return new SystemContextRule(RiaSession, instance);
                }
                return null;
            }
            set
            {
                if (Instance == null) {
                    return;
                }
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
            
                // As with the client element, Parent is assigned only when it differs from the new
                // rule's entity.
                if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }
        
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement")]
        public virtual SystemContextElement ApplyingContextElement
        {
            get
            {
                if (Instance == null) {
                    return null;
                }
                // The server element must be tagged SystemContextElement to be returned; anything
                // else yields null.
                var instance = Instance.GetServerElementAs<IDomainElement>();
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElement") {
                    return new SystemContextElement(RiaSession, instance);
                }
                return null;
            }
            set
            {
                if (Instance == null) {
                    return;
                }
                if (value == null)
                {
                    Instance.ServerElement = null;
                    return;
                }
            
                // The server element is replaced only when it differs by Equals from the new
                // element's entity.
                if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
                {
                    Instance.ServerElement = value.Instance;
                }
            }
        }
        
        /// <summary>
        /// Description
        /// </summary>
        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                var value = "";
                // The value is kept as a named entry in DomainDependencyProperties, and only the
                // first entry named "Description" is used.
                var domainValue = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // A missing entry and an entry with a null RTF value both read as the empty
                // string.
                if (domainValue != null && domainValue.ValueAsRtf != null) {
                    value = domainValue.ValueAsRtf;
                }
                return value;
            }
            set
            {
                // The setter looks up the same first "Description" entry that the getter reads.
                var domainProperty = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (domainProperty == null)
                {
                    // On the first write a new property entity is created and tied to this
                    // dependency through its DomainDependency reference, and the value is stored
                    // on it.
                    domainProperty = new IDomainDependencyProperty();
                    domainProperty.PropertyName = "Description";
                    domainProperty.DomainDependency = Instance;
                    
                    domainProperty.ValueAsRtf = value;
                    
                    // Registered updated hooks run with "Description" before the entity is
                    // touched.
                    EntityUpdated("Description");
                    Instance.Touch();
                    
                    // Returning here keeps the comparison below from running on a freshly created
                    // entry.
                    return;
                }
                // Writing the value already stored raises no notification and does not touch the
                // entity.
                if (domainProperty.ValueAsRtf != value)
                {

                    domainProperty.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                }
            }
        }


        /// <summary>
        /// Runs the shared updated-hook chain with this object and the changed property name. When
        /// no hook is registered, nothing happens.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null) {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        private static Action<RiaSession, ContextElementRuleApplication, string> _updatedMethod;
        
        public static Action<RiaSession, ContextElementRuleApplication, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public override void EntityDeleted()
        {
            // Deleted hooks run only when at least one is registered.
            if (DeletedMethod != null) {
                DeletedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, ContextElementRuleApplication> _deletedMethod;
        
        public static Action<RiaSession, ContextElementRuleApplication> DeletedMethod {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        
        
        /// <summary>
        /// Delegate.Combine appends to the chain, and a null chain simply becomes the new delegate.
        /// Registering the same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ContextElementRuleApplication, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ContextElementRuleApplication, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, ContextElementRuleApplication, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching registration. Removing one that is not
            // registered leaves the chain as it was, and removing the only one leaves null, after
            // which Validate returns the empty string.
            ValidationMethod = (Func<RiaSession, ContextElementRuleApplication, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, ContextElementRuleApplication, string> updatedMethod)
        {
            // Appends to the chain that EntityUpdated, InvokeUpdatedMethods and the Description
            // setter invoke.
            UpdatedMethod = (Action<RiaSession, ContextElementRuleApplication, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ContextElementRuleApplication, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ContextElementRuleApplication, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        public override void EntitySaved()
        {
            // Saved hooks receive the session and this wrapper, not the raw entity.
            if (SavedMethod != null) {
                SavedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, ContextElementRuleApplication> _savedMethod;
        
        public static Action<RiaSession, ContextElementRuleApplication> SavedMethod {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, ContextElementRuleApplication> savedMethod)
        {
            // Appends a saved hook shared by every instance of this wrapper.
            SavedMethod = (Action<RiaSession, ContextElementRuleApplication>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ContextElementRuleApplication> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ContextElementRuleApplication>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, ContextElementRuleApplication> deletedMethod)
        {
            // Appends a deleted hook, with the same Combine rules as the validators.
            DeletedMethod = (Action<RiaSession, ContextElementRuleApplication>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ContextElementRuleApplication> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ContextElementRuleApplication>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Holds the lifecycle hook chain, shared the same way as the other hook fields.
        /// </summary>
        private static Action<RiaSession, ContextElementRuleApplication> _entityLifecycleUpdatedMethod;
        
        public static Action<RiaSession, ContextElementRuleApplication> EntityLifecycleUpdatedMethod {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ContextElementRuleApplication> entityLifecycleUpdatedMethod)
        {
            // Each registered delegate is added to the chain that EntityLifecycleUpdated invokes.
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ContextElementRuleApplication>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ContextElementRuleApplication> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ContextElementRuleApplication>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Invokes the lifecycle hooks with this object, and does nothing when none are registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null) {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Does the same as EntityUpdated: it invokes the updated-hook chain with the given
        /// property name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null) {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Description
        /// </summary>
        [Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public string DescriptionAsPlainText
        {
            // Returns null when no entity is held. Otherwise the entity's
            // GetDomainPropertyValueAsPlainText produces the plain-text form of the "Description"
            // value.
            get { return Instance?.GetDomainPropertyValueAsPlainText("Description");  }
        }
    }
}
