/*
 * Presents a generic domain element as an earned value analysis object by forwarding identity,
 * state, name, stereotype and property collection to the wrapped instance. SprintDuration and
 * EarnedValueKind are kept as named long-valued property rows on that instance, and their setters
 * raise EntityUpdated and call Touch after a change. Static delegate chains for validation,
 * update, save, delete and lifecycle events are shared by every instance of the class, and the
 * override methods run them with the wrapper's own session. Links to an activity, an owning
 * package and view group reference items are read through the element's referenced element, parent
 * and client dependencies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers
{
    /// <summary>
    /// The first attribute ties the wrapper to the IDomainElement entity it wraps; the second
    /// declares which copy or move actions apply to it.
    /// </summary>
    [DomainEntityWrapperAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
    [AllowedCopyMoveAction((CopyMoveAction.Copy | CopyMoveAction.Move | CopyMoveAction.None), false)]
    public class EarnedValueAnalysis : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These handler chains are static, so one registration applies to every wrapper of this
        /// class in every session; null means no handler is registered.
        /// </summary>
        private static Func<RiaSession, EarnedValueAnalysis, string> _validationMethod;
        private static Action<RiaSession, EarnedValueAnalysis, string> _updatedMethod;
        private static Action<RiaSession, EarnedValueAnalysis> _savedMethod;
        private static Action<RiaSession, EarnedValueAnalysis> _deletedMethod;
        /// <summary>
        /// Set only by the constructors; every handler invocation below passes this session along
        /// with the wrapper.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }
        /// <summary>
        /// Hands the wrapped element to framework code that only sees the base wrapper type.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }
        /// <summary>
        /// Both constructors assign Instance, so the state flags read it without the null checks
        /// that Id and Version use.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                return this.Instance.IsEntityTransient;
            }
        }
        public override bool IsEntityPersistent
        {
            get
            {
                return this.Instance.IsEntityPersistent;
            }
        }
        public override bool IsEntityDeleted
        {
            get
            {
                return this.Instance.IsEntityDeleted;
            }
        }
        /// <summary>
        /// Yields 0 when no instance is held, so callers cannot tell that case apart from an
        /// element whose Id is 0.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public Int64 Id
        {
            get
            {
                if (this.Instance != null)
                    return this.Instance.Id;
                return 0;
            }
        }
        [DomainElementInstancePropertyAttribute()]
        public Int64 Version
        {
            get
            {
                if (this.Instance != null)
                    return this.Instance.Version;
                return 0;
            }
        }
        /// <summary>
        /// Runs each registered validator in registration order and joins their messages with
        /// newlines. A separator is added only once the text so far is non-empty: results "A" and
        /// "B" give "A\nB"; results "" and "B" give just "B"; results "A" and "" give "A\n". With
        /// no validators it returns an empty string.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string errors = string.Empty;
                // Walking GetInvocationList is what collects every validator's result; invoking
                // the combined delegate directly would return only the last validator's string.
                foreach (Func<RiaSession, EarnedValueAnalysis, string> validationMethod in (from Func<RiaSession, EarnedValueAnalysis, string> item
                                                                                            in ValidationMethod.GetInvocationList()
                                                                                            select item))
                    errors += ((string.IsNullOrEmpty(errors) == true) ? "" : Environment.NewLine) + validationMethod(this.RiaSession, this);
                return errors;
            }
            return string.Empty;
        }
        /// <summary>
        /// The private setter is reached only through the Add and Remove methods, and
        /// Interlocked.Exchange stores each new chain as a single reference write.
        /// </summary>
        public static Func<RiaSession, EarnedValueAnalysis, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        /// <summary>
        /// Delegate.Combine on a null chain yields the new handler alone; registering the same
        /// handler twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, EarnedValueAnalysis, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, EarnedValueAnalysis, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Delegate.Remove takes out the last matching occurrence; removing the only handler leaves
        /// null, so Validate falls back to an empty string.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, EarnedValueAnalysis, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, EarnedValueAnalysis, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Called by the typed property setters after they change a stored value, passing the
        /// property name to every registered update handler.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod.Invoke(RiaSession, this, propertyName);
            }
        }
        public static Action<RiaSession, EarnedValueAnalysis, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        public static void AddUpdatedMethod(Action<RiaSession, EarnedValueAnalysis, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, EarnedValueAnalysis, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, EarnedValueAnalysis, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, EarnedValueAnalysis, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        /// <summary>
        /// Runs the saved handlers, if any, with this wrapper's session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod.Invoke(RiaSession, this);
            }
        }
        public static Action<RiaSession, EarnedValueAnalysis> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        public static void AddSavedMethod(Action<RiaSession, EarnedValueAnalysis> savedMethod)
        {
            SavedMethod = (Action<RiaSession, EarnedValueAnalysis>)Delegate.Combine(SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<RiaSession, EarnedValueAnalysis> savedMethod)
        {
            SavedMethod = (Action<RiaSession, EarnedValueAnalysis>)Delegate.Remove(SavedMethod, savedMethod);
        }
        /// <summary>
        /// Runs the deleted handlers, if any, with this wrapper's session.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod.Invoke(RiaSession, this);
            }
        }
        public static Action<RiaSession, EarnedValueAnalysis> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        public static void AddDeletedMethod(Action<RiaSession, EarnedValueAnalysis> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, EarnedValueAnalysis>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<RiaSession, EarnedValueAnalysis> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, EarnedValueAnalysis>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Reads and writes go straight to the wrapped element, with no change check and no update
        /// notification.
        /// </summary>
        [DomainElementInstancePropertyAttribute()]
        public string Name
        {
            get
            {
                return this.Instance.Name; 
            }
            set
            {
                this.Instance.Name = value;
            }
        }
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get
            {
                return this.Instance.StereoType; 
            }
            set
            {
                this.Instance.StereoType = value;
            }
        }
        /// <summary>
        /// The collection is read-only; changes go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which forward to the wrapped element.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties; 
            }
        }
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
        /// <summary>
        /// Creates a wrapper around a fresh element and stamps its SubtypeName with this class's
        /// full name, the same kind of subtype marker that ViewGroupReferenceItem below filters on.
        /// </summary>
        public EarnedValueAnalysis(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis";
        }
        /// <summary>
        /// The activity is the element's referenced element, read back through
        /// GetReferencedElementAs as an Activity.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ReferencedElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Activity Activity
        {
            get
            {
                if (this.Instance == null)
                    return null;
                return this.Instance.GetReferencedElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>(); 
            }
            set
            {
                if (this.Instance == null)
                    return;
                // Passing null clears the reference outright.
                if (value == null)
                {
                    this.Instance.ReferencedElement = null;
                    return;
                }
                // The write is skipped when the current reference already equals the new value, so
                // assigning the same activity again changes nothing.
                if (this.Instance.ReferencedElement == null || this.Instance.ReferencedElement.Equals(value) == false)
                {
                    this.Instance.ReferencedElement = value;
                }
            }
        }
        /// <summary>
        /// The owning package is the element's parent, with the same null and equality handling as
        /// Activity.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage Package
        {
            get
            {
                if (this.Instance == null)
                    return null;
                return this.Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>(); 
            }
            set
            {
                if (this.Instance == null)
                    return;
                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }
                if (this.Instance.Parent == null || this.Instance.Parent.Equals(value) == false)
                {
                    this.Instance.Parent = value;
                }
            }
        }
        /// <summary>
        /// Wraps an existing element, unproxying it through EntityService before storing it; the
        /// SubtypeName is left as the element already has it.
        /// </summary>
        public EarnedValueAnalysis(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance)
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
            this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);
        }
        /// <summary>
        /// Stored not as a field but as a property row named "SprintDuration" in
        /// DomainElementProperties. The getter returns 0 when the row is missing or its ValueAsLong
        /// is null, so an unset duration reads the same as 0.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public Int64 SprintDuration
        {
            get
            {
                Int64 resultValue = 0;
                var foundProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SprintDuration");
                if (foundProperty != null)
                {
                    if (foundProperty.ValueAsLong != null)
                    {
                        resultValue = (Int64)foundProperty.ValueAsLong;
                    }
                }
                return resultValue;
            }
 
            // The setter looks up the row by name each time, so the row's PropertyName must match
            // the literal string exactly.
            set
            {
                var foundProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SprintDuration");
                // With no row yet, a new one is made and linked to the element, and the update is
                // reported even when the value written is 0.
                if (foundProperty == null)
                {
                    foundProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    foundProperty.PropertyName = "SprintDuration";
                    foundProperty.DomainElement = Instance;
                    foundProperty.ValueAsLong = value;
                    EntityUpdated("SprintDuration");
                    Instance.Touch();
                }
                else
                {
                    // The comparison is against a nullable long, so a row holding null counts as
                    // different and gets written. Example: with the row at 14, setting 14 does
                    // nothing, while setting 21 writes the value, raises EntityUpdated and calls
                    // Touch.
                    if (foundProperty.ValueAsLong != value)
                    {
                        foundProperty.ValueAsLong = value;
                        EntityUpdated("SprintDuration");
                        Instance.Touch();
                    }
                }
            }
        }
        /// <summary>
        /// Builds a new list on each read, so adding to or removing from it does not change the
        /// element.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
        public virtual System.Collections.Generic.IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> ViewGroupReferenceItem
        {
            get
            {
                IList<Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper> result = new List<global::Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper>();
                // Returns an empty list when there is no instance or its Clients collection is
                // null.
                var client = this.Instance?.Clients;
                if (client == null)
                {
                    return result;
                }
                // Only client dependencies whose SubtypeName equals the view group reference item
                // type are kept; each is then wrapped through EntityService.GetWrapperInstance
                // using this wrapper's session.
                var qResult = client.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem");
                foreach (var item in qResult)
                {
                    result.Add(Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", item));
                }
                return result;
            }
        }
        /// <summary>
        /// Same static chain pattern as the other handlers, shared by every wrapper of this class
        /// and empty while null.
        /// </summary>
        private static Action<RiaSession, EarnedValueAnalysis> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, EarnedValueAnalysis> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, EarnedValueAnalysis> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, EarnedValueAnalysis>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, EarnedValueAnalysis> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, EarnedValueAnalysis>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Runs the lifecycle handlers, if any, with this wrapper's session.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
            }
        }
        /// <summary>
        /// Kept in the same kind of named property row as SprintDuration, with 0 returned when the
        /// row is missing or empty, and the same create, compare, notify and Touch steps in the
        /// setter.
        /// </summary>
        [DomainElementPropertyAttribute()]
        public Int64 EarnedValueKind
        {
            get
            {
                Int64 resultValue = 0;
                var foundProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueKind");
                if (foundProperty != null)
                {
                    if (foundProperty.ValueAsLong != null)
                    {
                        resultValue = (Int64)foundProperty.ValueAsLong;
                    }
                }
                return resultValue;
            }
 
            set
            {
                var foundProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueKind");
                if (foundProperty == null)
                {
                    foundProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
                    foundProperty.PropertyName = "EarnedValueKind";
                    foundProperty.DomainElement = Instance;
                    foundProperty.ValueAsLong = value;
                    EntityUpdated("EarnedValueKind");
                    Instance.Touch();
                }
                else
                {
                    if (foundProperty.ValueAsLong != value)
                    {
                        foundProperty.ValueAsLong = value;
                        EntityUpdated("EarnedValueKind");
                        Instance.Touch();
                    }
                }
            }
        }

        /// <summary>
        /// Has the same effect as EntityUpdated; the null-conditional call reads the static chain
        /// once before invoking it.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

    }
}
