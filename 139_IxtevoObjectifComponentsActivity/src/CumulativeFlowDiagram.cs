/*
 * Presents a generic domain element as a cumulative flow diagram by wrapping one element instance
 * and routing every read and write through it. Identity, lifecycle flags, name, stereotype and
 * property list come straight from the wrapped instance. Five diagram settings are kept as records
 * on the instance, each looked up by name. Static delegate chains, shared by every wrapper of this
 * type, let other code attach validation, update, save, delete and lifecycle handlers; the
 * overriding hook methods call them with the wrapper's session. The reference properties map two
 * context kinds onto one referenced-element slot and the parent package onto the instance's
 * parent.
 */
using Ixtevo.RiaFramework.RiaServices;
using System;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers {
    /// <summary>
    /// Binds this wrapper to IDomainElement instances; the copy/move attribute passes a numeric
    /// enum value and a flag that the framework interprets.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [AllowedCopyMoveActionAttribute(((Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction)(5)), false)]
    public class CumulativeFlowDiagram : AbstractDomainEntityWrapper {
        
        /// <summary>
        /// Handler chains are static, so one registration applies to every CumulativeFlowDiagram in
        /// every session; each field is null while no handler is attached.
        /// </summary>
        private static System.Func<Ixtevo.RiaFramework.RiaServices.RiaSession, CumulativeFlowDiagram, string> _validationMethod;
        
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CumulativeFlowDiagram, string> _updatedMethod;
        
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CumulativeFlowDiagram> _savedMethod;
        
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CumulativeFlowDiagram> _deletedMethod;
        
        private static System.Action<Ixtevo.RiaFramework.RiaServices.RiaSession, CumulativeFlowDiagram> _entityLifecycleUpdatedMethod;
        
        /// <summary>
        /// Assigned once by a constructor and passed as the first argument to every registered
        /// handler.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession {
            get;
            private set;
        }
        
        /// <summary>
        /// The wrapped element that all data members below read and write. The first constructor
        /// assigns a newly created element; the second assigns whatever UnproxyEntity returns.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance {
            get;
            private set;
        }

        /// <summary>
        /// Hands the framework the wrapped element itself rather than the wrapper.
        /// </summary>
        public override System.Object GetInstance() {
            return this.Instance;
        }
        
        /// <summary>
        /// These three flags read the instance without a null check, so they throw a
        /// NullReferenceException if Instance is null.
        /// </summary>
        public override bool IsEntityTransient {
            get {
                return this.Instance.IsEntityTransient;
            }
        }
        
        public override bool IsEntityPersistent {
            get {
                return this.Instance.IsEntityPersistent;
            }
        }
        
        public override bool IsEntityDeleted {
            get {
                return this.Instance.IsEntityDeleted;
            }
        }
        
        /// <summary>
        /// Unlike the lifecycle flags, Id and Version fall back to 0 when there is no instance
        /// instead of throwing.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public long Id {
            get {
                return (this.Instance != null ? this.Instance.Id : 0);
            }
        }

        [DomainElementInstancePropertyAttribute()]
        public long Version {
            get {
                return (this.Instance != null ? this.Instance.Version : 0);
            }
        }

        /// <summary>
        /// Walks the invocation list so that each handler's message is collected; invoking the
        /// multicast delegate directly would return only the last handler's string. A newline goes
        /// in front of a message only when text has already been gathered. With handlers returning
        /// "A" then "B" the result is "A", newline, "B"; with "" then "B" it is just "B"; with "A"
        /// then "" it is "A" followed by a trailing newline. No handlers gives an empty string.
        /// </summary>
        public override string Validate() {
            if (CumulativeFlowDiagram.ValidationMethod != null) {
                string errorMessages = string.Empty;
                foreach (Func<RiaSession, CumulativeFlowDiagram, string> method in CumulativeFlowDiagram.ValidationMethod.GetInvocationList().Cast<Func<RiaSession, CumulativeFlowDiagram, string>>()) {
                    errorMessages += (string.IsNullOrEmpty(errorMessages) ? "": Environment.NewLine) + method(this.RiaSession, this);
                }
                return errorMessages;
            }
            return string.Empty;
        }

        /// <summary>
        /// The private setter forces changes through Add and Remove; Interlocked.Exchange publishes
        /// the new chain as one reference swap.
        /// </summary>
        public static Func<RiaSession, CumulativeFlowDiagram, string> ValidationMethod {
            get { return CumulativeFlowDiagram._validationMethod; }
            private set { System.Threading.Interlocked.Exchange(ref CumulativeFlowDiagram._validationMethod, value); }
        }
        
        /// <summary>
        /// Delegate.Combine with a null chain yields the new handler alone. Adding the same handler
        /// twice registers it twice, so it runs and reports twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, CumulativeFlowDiagram, string> validationMethod) {
            CumulativeFlowDiagram.ValidationMethod = (Func<RiaSession, CumulativeFlowDiagram, string>) Delegate.Combine(CumulativeFlowDiagram.ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Delegate.Remove drops the last matching occurrence. Removing the only handler leaves the
        /// chain null, which Validate treats as nothing to check. Removing a handler that was never
        /// added leaves the chain as it was.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, CumulativeFlowDiagram, string> validationMethod) {
            CumulativeFlowDiagram.ValidationMethod = (Func<RiaSession, CumulativeFlowDiagram, string>) Delegate.Remove(CumulativeFlowDiagram.ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Called by the setting setters below with the setting's name, so handlers can tell which
        /// value changed.
        /// </summary>
        public override void EntityUpdated(string propertyName) {
            if (CumulativeFlowDiagram.UpdatedMethod != null) {
                CumulativeFlowDiagram.UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }
        
        /// <summary>
        /// Same registration pattern as ValidationMethod, but handlers return nothing and receive
        /// the changed property's name.
        /// </summary>
        public static Action<RiaSession, CumulativeFlowDiagram, string> UpdatedMethod {
            get { return CumulativeFlowDiagram._updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref CumulativeFlowDiagram._updatedMethod, value); }
        }
        
        public static void AddUpdatedMethod(Action<RiaSession, CumulativeFlowDiagram, string> updatedMethod) {
            CumulativeFlowDiagram.UpdatedMethod = (Action<RiaSession, CumulativeFlowDiagram, string>) Delegate.Combine(CumulativeFlowDiagram.UpdatedMethod, updatedMethod);
        }
        
        public static void RemoveUpdatedMethod(Action<RiaSession, CumulativeFlowDiagram, string> updatedMethod) {
            CumulativeFlowDiagram.UpdatedMethod = (Action<RiaSession, CumulativeFlowDiagram, string>) Delegate.Remove(CumulativeFlowDiagram.UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the save handlers with the session and this wrapper; it does nothing when none are
        /// registered.
        /// </summary>
        public override void EntitySaved() {
            if (CumulativeFlowDiagram.SavedMethod != null) {
                CumulativeFlowDiagram.SavedMethod(this.RiaSession, this);
            }
        }
        
        public static Action<RiaSession, CumulativeFlowDiagram> SavedMethod {
            get { return CumulativeFlowDiagram._savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref CumulativeFlowDiagram._savedMethod, value); }
        }
        
        public static void AddSavedMethod(Action<RiaSession, CumulativeFlowDiagram> savedMethod) {
            CumulativeFlowDiagram.SavedMethod = (Action<RiaSession, CumulativeFlowDiagram>) Delegate.Combine(CumulativeFlowDiagram.SavedMethod, savedMethod);
        }
        
        public static void RemoveSavedMethod(Action<RiaSession, CumulativeFlowDiagram> savedMethod) {
            CumulativeFlowDiagram.SavedMethod = (Action<RiaSession, CumulativeFlowDiagram>) Delegate.Remove(CumulativeFlowDiagram.SavedMethod, savedMethod);
        }

        /// <summary>
        /// Runs the delete handlers in the same way as EntitySaved.
        /// </summary>
        public override void EntityDeleted() {
            if (CumulativeFlowDiagram.DeletedMethod != null) {
                CumulativeFlowDiagram.DeletedMethod(this.RiaSession, this);
            }
        }
        
        public static Action<RiaSession, CumulativeFlowDiagram> DeletedMethod {
            get { return CumulativeFlowDiagram._deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref CumulativeFlowDiagram._deletedMethod, value); }
        }
        
        public static void AddDeletedMethod(Action<RiaSession, CumulativeFlowDiagram> deletedMethod) {
            CumulativeFlowDiagram.DeletedMethod = (Action<RiaSession, CumulativeFlowDiagram>) Delegate.Combine(CumulativeFlowDiagram.DeletedMethod, deletedMethod);
        }
        
        public static void RemoveDeletedMethod(Action<RiaSession, CumulativeFlowDiagram> deletedMethod) {
            CumulativeFlowDiagram.DeletedMethod = (Action<RiaSession, CumulativeFlowDiagram>) Delegate.Remove(CumulativeFlowDiagram.DeletedMethod, deletedMethod);
        }
        
        /// <summary>
        /// Chain for lifecycle changes; it is managed exactly like the other chains above.
        /// </summary>
        public static Action<RiaSession, CumulativeFlowDiagram> EntityLifecycleUpdatedMethod {
            get { return CumulativeFlowDiagram._entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref CumulativeFlowDiagram._entityLifecycleUpdatedMethod, value); }
        }
        
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, CumulativeFlowDiagram> entityLifecycleUpdatedMethod) {
            CumulativeFlowDiagram.EntityLifecycleUpdatedMethod = (Action<RiaSession, CumulativeFlowDiagram>) Delegate.Combine(CumulativeFlowDiagram.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, CumulativeFlowDiagram> entityLifecycleUpdatedMethod) {
            CumulativeFlowDiagram.EntityLifecycleUpdatedMethod = (Action<RiaSession, CumulativeFlowDiagram>) Delegate.Remove(CumulativeFlowDiagram.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        /// <summary>
        /// Forwards a lifecycle change to the registered handlers, if any.
        /// </summary>
        public override void EntityLifecycleUpdated() {
            if (CumulativeFlowDiagram.EntityLifecycleUpdatedMethod != null) {
                CumulativeFlowDiagram.EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }
        
        /// <summary>
        /// Plain pass-through to the instance; like the lifecycle flags, it has no null guard.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public string Name {
            get {
                return this.Instance.Name;
            }
            set {
                this.Instance.Name = value;
            }
        }

        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType {
            get {
                return this.Instance.StereoType;
            }
            set {
                this.Instance.StereoType = value;
            }
        }

        /// <summary>
        /// The collection is read-only, so membership changes must go through the two methods
        /// below, which forward to the instance.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties {
            get {
                return this.Instance.AllProperties;
            }
        }
        
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
            this.Instance.AddItemToAllProperties(item);
        }
        
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) {
            this.Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Creates a new element for this wrapper. A null session is rejected before anything is
        /// built.
        /// </summary>
        public CumulativeFlowDiagram(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            this.RiaSession = session;
            this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            // Tags the element with this wrapper's full type name. ViewGroupReferenceItems filters
            // related dependencies by the same kind of SubtypeName tag.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.CumulativeFlowDiagram";
        }
        
        /// <summary>
        /// Wraps an existing element. Both arguments are checked so that a null never reaches
        /// Instance or the session.
        /// </summary>
        public CumulativeFlowDiagram(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            // The stored instance is the unproxied element returned for this session, which may
            // not be the object passed in.
            this.Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
        }
        
        /// <summary>
        /// Reads false when no record named DisplayRequirementCount exists or its value is null;
        /// otherwise it reads the stored flag.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public bool DisplayRequirementCount {
            get {
                bool result = false;
                // FirstOrDefault takes the first record with the matching name, so if duplicates
                // exist, any later ones are ignored by both getter and setter.
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DisplayRequirementCount");
                if (prop != null) {
                    if (prop.ValueAsBool != null) {
                        result = prop.ValueAsBool.Value;
                    }
                }
                return result;
            }
            set {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DisplayRequirementCount");
                // A missing record is always created and reported, even when the value equals what
                // the getter already returned. For example, setting false with no record still
                // creates one and fires the update handlers.
                if (prop == null) {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "DisplayRequirementCount";
                    // The new record is tied to this instance through its DomainElement reference.
                    prop.DomainElement = this.Instance;
                    prop.ValueAsBool = value;
                    // Handlers run before Touch, and they already see the new value through the
                    // getter.
                    this.EntityUpdated("DisplayRequirementCount");
                    this.Instance.Touch();
                } else if (prop.ValueAsBool != value) {
                    prop.ValueAsBool = value;
                    this.EntityUpdated("DisplayRequirementCount");
                    this.Instance.Touch();
                }
            }
        }
        
        /// <summary>
        /// Reads an empty string when the record is missing or holds null, so callers never receive
        /// null from this getter.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public string BacklogStateNames {
            get {
                string result = "";
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BacklogStateNames");
                if (prop != null && prop.ValueAsString != null) {
                    result = prop.ValueAsString;
                }
                return result;
            }
            set {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "BacklogStateNames");
                // Setting null with no record still creates a record holding null, and the getter
                // keeps returning an empty string.
                if (prop == null) {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "BacklogStateNames";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsString = value;
                    this.EntityUpdated("BacklogStateNames");
                    this.Instance.Touch();
                } else if (prop.ValueAsString != value) {
                    prop.ValueAsString = value;
                    this.EntityUpdated("BacklogStateNames");
                    this.Instance.Touch();
                }
            }
        }
        
        /// <summary>
        /// Same storage and notification pattern as BacklogStateNames, under the record name
        /// DevelopmentStateNames.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public string DevelopmentStateNames {
            get {
                string result = "";
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DevelopmentStateNames");
                if (prop != null && prop.ValueAsString != null) {
                    result = prop.ValueAsString;
                }
                return result;
            }
            set {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "DevelopmentStateNames");
                if (prop == null) {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "DevelopmentStateNames";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsString = value;
                    this.EntityUpdated("DevelopmentStateNames");
                    this.Instance.Touch();
                } else if (prop.ValueAsString != value) {
                    prop.ValueAsString = value;
                    this.EntityUpdated("DevelopmentStateNames");
                    this.Instance.Touch();
                }
            }
        }
        
        /// <summary>
        /// Same pattern again, using the record name TestingStateNames.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public string TestingStateNames {
            get {
                string result = "";
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TestingStateNames");
                if (prop != null && prop.ValueAsString != null) {
                    result = prop.ValueAsString;
                }
                return result;
            }
            set {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TestingStateNames");
                if (prop == null) {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "TestingStateNames";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsString = value;
                    this.EntityUpdated("TestingStateNames");
                    this.Instance.Touch();
                } else if (prop.ValueAsString != value) {
                    prop.ValueAsString = value;
                    this.EntityUpdated("TestingStateNames");
                    this.Instance.Touch();
                }
            }
        }
        
        /// <summary>
        /// Same pattern again, using the record name RealizedStateNames.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public string RealizedStateNames {
            get {
                string result = "";
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RealizedStateNames");
                if (prop != null && prop.ValueAsString != null) {
                    result = prop.ValueAsString;
                }
                return result;
            }
            set {
                IDomainElementProperty prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "RealizedStateNames");
                if (prop == null) {
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "RealizedStateNames";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsString = value;
                    this.EntityUpdated("RealizedStateNames");
                    this.Instance.Touch();
                } else if (prop.ValueAsString != value) {
                    prop.ValueAsString = value;
                    this.EntityUpdated("RealizedStateNames");
                    this.Instance.Touch();
                }
            }
        }
        
        /// <summary>
        /// ContextActivity and ContextPackage read and write the same ReferencedElement slot, so
        /// assigning one replaces whatever the other had set. Each getter asks the instance for the
        /// reference as its own type.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Activity ContextActivity {
            get {
                if (this.Instance == null) {
                    return null;
                }
                return this.Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>();
            }
            set {
                if (this.Instance == null) {
                    return;
                }
                // A null value clears the reference, whichever context kind it held.
                if (value == null) {
                    this.Instance.ReferencedElement = null;
                    return;
                }
                // Writes only when the reference is absent or not equal to the new value, so
                // reassigning the current element is a no-op.
                if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value)) {
                    this.Instance.ReferencedElement = value;
                }
            }
        }
        
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ContextPackage {
            get {
                if (this.Instance == null) {
                    return null;
                }
                return this.Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
            }
            set {
                if (this.Instance == null) {
                    return;
                }
                if (value == null) {
                    this.Instance.ReferencedElement = null;
                    return;
                }
                if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value)) {
                    this.Instance.ReferencedElement = value;
                }
            }
        }
        
        /// <summary>
        /// Maps onto the instance's Parent rather than the referenced element, so it is independent
        /// of the two context properties.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ParentPackage
        {
            get
            {
                if (this.Instance == null)
                {
                    return null;
                }
                return this.Instance.GetParentAs<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>();
            }
            set
            {
                if (this.Instance == null)
                {
                    return;
                }
                // Null detaches the element from its parent; an equal parent is left untouched.
                if (value == null) {
                    this.Instance.Parent = null;
                    return;
                }
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value)) {
                    this.Instance.Parent = value;
                }
            }
        }
        
        /// <summary>
        /// Builds a new list on every read and never writes it back, so adding to or removing from
        /// the returned list has no effect on the element.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
        public virtual global::System.Collections.Generic.IList<global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                global::System.Collections.Generic.IList<global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> realizationList = new global::System.Collections.Generic.List<global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                // With no instance or no clients, the result is an empty list rather than null.
                ReadOnlyCollection<IDependsRelationship> realizations = this.Instance?.Clients;
                if (realizations == null) {
                    return realizationList;
                }
                // Keeps only clients that are domain dependencies tagged as view group reference
                // items, and wraps each one through EntityService for this session.
                foreach (IDomainDependency realization in realizations.OfType<IDomainDependency>().Where((p) => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    realizationList.Add(global::Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", realization));
                }
                return realizationList;
            }
        }

        /// <summary>
        /// Fires the update handlers like EntityUpdated does, using a null-conditional call instead
        /// of an explicit check.
        /// </summary>
        public override void InvokeUpdatedMethods(global::System.String propertyName) {
            CumulativeFlowDiagram.UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
    }
}
