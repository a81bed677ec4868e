/*
 * Presents a generic domain element as a typed block value type property: identity, lifecycle
 * state, name, stereotype and property list are read and written straight through the wrapped
 * element. The owner and referenced element come back as BlockValueType wrappers only when the
 * related element's subtype name marks it as one. Description is kept in a separate named RTF
 * property row. Update, save, delete, lifecycle and validation events go to static multicast
 * delegates that every instance shares, so hooks registered once apply to all wrappers in the
 * process.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers {
    /// <summary>
    /// Copy is the only copy/move action listed, and it is given the flag false; the attribute
    /// decides how that flag is read.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    [AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
    public class BlockValueTypeProperty  : AbstractDomainEntityWrapper {
        /// <summary>
        /// Passed on to every related wrapper built by the relation getters and to every hook call;
        /// only the constructors set it.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The element that all properties act on; both constructors assign it, and the first
        /// rejects a null argument before doing so.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        public override object GetInstance() {
            return Instance;
        }

        /// <summary>
        /// Lifecycle state is read from the wrapped element each time; the wrapper keeps no state
        /// of its own.
        /// </summary>
        public override bool IsEntityTransient {
            get { return Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent {
            get { return Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted {
            get { return Instance.IsEntityDeleted; }
        }

        [DomainElementInstanceProperty]
        public long Id {
            get {
                // Yields 0 when no element is wrapped instead of throwing.
                return (Instance != null) ? Instance.Id : 0;
            }
        }

        [DomainElementInstanceProperty]
        public long Version {
            get {
                return (Instance != null) ? Instance.Version : 0;
            }
        }

        [DomainElementInstanceProperty]
        public string Name {
            get {
                return Instance.Name;
            }
            set {
                Instance.Name = value;
            }
        }

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType {
            get {
                return Instance.StereoType;
            }
            set {
                Instance.StereoType = value;
            }
        }

        /// <summary>
        /// The collection is read-only, so additions and removals go through the two forwarding
        /// methods below.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties {
            get {
                return Instance.AllProperties;
            }
        }

        public void AddItemToAllProperties(IProperty item) {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item) {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Wraps an existing element. Unproxying means Instance holds the plain entity, and the
        /// relation setters compare against that value through value.Instance.
        /// </summary>
        public BlockValueTypeProperty(RiaSession session, IDomainElement instance) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            if (instance == null) {
                throw new ArgumentNullException("instance");
            }
            
            this.RiaSession = session;
            
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        /// <summary>
        /// Creates a new element and stamps it with this type's full name; the relation getters
        /// identify wrapper types by comparing SubtypeName to such strings, so this text must match
        /// them exactly.
        /// </summary>
        public BlockValueTypeProperty(RiaSession session) {
            if (session == null) {
                throw new ArgumentNullException("session");
            }
            
            this.RiaSession = session;
            
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeProperty";
            
        }
        
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
        public virtual BlockValueType ParentBlockValueType {
            get {
                if (Instance == null) {
                    return null;
                }
                // A parent whose subtype name differs gives null even though a parent exists; a
                // match gives a new wrapper on each read, so two reads return distinct objects.
                IDomainElement relatedInstance = Instance.GetParentAs<IDomainElement>();
                if (relatedInstance != null && relatedInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType") {
                    return new BlockValueType(RiaSession, relatedInstance);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                // Null clears the parent; otherwise the assignment runs only when the current
                // parent is absent or not equal to the new one.
                if (value == null) {
                    Instance.Parent = null;
                    return;
                }
                if ((Instance.Parent == null) || (!Instance.Parent.Equals(value.Instance)))	{
                    Instance.Parent = value.Instance;
                }
            }
        }
        
        [Subsets(typeof(IElement), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
        public virtual BlockValueType BlockValueType {
            get {
                if (Instance == null) {
                    return null;
                }
                // Follows the same rule as the parent getter, with the referenced element in place
                // of the parent.
                IDomainElement relatedInstance = Instance.GetReferencedElementAs<IDomainElement>();
                if (relatedInstance != null && relatedInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType") {
                    return new BlockValueType(RiaSession, relatedInstance);
                }
                return null;
            }
            set {
                if (Instance == null) {
                    return;
                }
                // Null clears the reference; an equal reference is left as it is.
                if (value == null) {
                    Instance.ReferencedElement = null;
                    return;
                }
                if ((Instance.ReferencedElement == null) || (!Instance.ReferencedElement.Equals(value.Instance)))	{
                    Instance.ReferencedElement = value.Instance;
                }
            }
        }
        

        /// <summary>
        /// Runs each registered validator in order and joins their messages with newlines. With
        /// validators returning "A" and "B" the result is "A" + newline + "B". A separator is added
        /// only once the text so far is non-empty, so "" then "B" gives "B", while "A" then ""
        /// gives "A" followed by a trailing newline. With no validators the result is empty.
        /// </summary>
        public override string Validate() {
            if (ValidationMethod != null) {
                string result = string.Empty;
                foreach (var singleMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, BlockValueTypeProperty, string>>()) {
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + singleMethod(RiaSession, this);
                }
                return result;
            }
            return string.Empty;
        }

        /// <summary>
        /// Static, so shared by every instance; the private setter leaves the Add and Remove
        /// methods as the only way to change it.
        /// </summary>
        private static Func<RiaSession, BlockValueTypeProperty, string> _validationMethod;
        public static Func<RiaSession, BlockValueTypeProperty, string> ValidationMethod {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description {
            get {
                string value = "";
                // Description lives in a property row named "Description"; a missing row or a null
                // RTF value yields an empty string, never null.
                IDomainElementProperty propValue = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (propValue != null && propValue.ValueAsRtf != null) {
                    value = propValue.ValueAsRtf;
                }
                return value;
            }
            set {
                IDomainElementProperty propValue = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // A missing row is created and linked to this element. The update hook and Touch
                // run on creation, even when the value is null, and afterwards only when the RTF
                // text actually changes. Setting "x" twice therefore fires UpdatedMethod once.
                if (propValue == null) {
                    propValue = new IDomainElementProperty();
                    propValue.PropertyName = "Description";
                    propValue.DomainElement = Instance;
                    propValue.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                } else if (propValue.ValueAsRtf != value) {
                    propValue.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                }
            }
        }

        /// <summary>
        /// Passes the changed property name to the shared update hooks; the Description setter
        /// calls this after each real change.
        /// </summary>
        public override void EntityUpdated(string propertyName) {
            if (UpdatedMethod != null) {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        private static Action<RiaSession, BlockValueTypeProperty, string> _updatedMethod;
        public static Action<RiaSession, BlockValueTypeProperty, string> UpdatedMethod {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
        
        /// <summary>
        /// Runs the shared delete hooks, if any are registered.
        /// </summary>
        public override void EntityDeleted() {
            if (DeletedMethod != null) {
                DeletedMethod(RiaSession, this);
            }
        }
        
        private static Action<RiaSession, BlockValueTypeProperty> _deletedMethod;
        public static Action<RiaSession, BlockValueTypeProperty> DeletedMethod {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        
        /// <summary>
        /// Delegate.Combine with a null list returns the new delegate alone. Adding the same
        /// delegate twice makes it run twice, and each validator's message then appears twice in
        /// Validate.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, BlockValueTypeProperty, string> validationMethod) {
            ValidationMethod = (Func<RiaSession, BlockValueTypeProperty, string>) Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching entry, leaves the list unchanged if nothing
        /// matches, and gives null once the list is empty, which the dispatch methods check for.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, BlockValueTypeProperty, string> validationMethod) {
            ValidationMethod = (Func<RiaSession, BlockValueTypeProperty, string>) Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        public static void AddUpdatedMethod(Action<RiaSession, BlockValueTypeProperty, string> updatedMethod) {
            UpdatedMethod = (Action<RiaSession, BlockValueTypeProperty, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, BlockValueTypeProperty, string> updatedMethod) {
            UpdatedMethod = (Action<RiaSession, BlockValueTypeProperty, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the shared save hooks, if any are registered.
        /// </summary>
        public override void EntitySaved() {
            if (SavedMethod != null) {
                SavedMethod(RiaSession, this);
            }
        }
        
        private static Action<RiaSession, BlockValueTypeProperty> _savedMethod;
        public static Action<RiaSession, BlockValueTypeProperty> SavedMethod {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, BlockValueTypeProperty> savedMethod) {
            SavedMethod = (Action<RiaSession, BlockValueTypeProperty>) Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, BlockValueTypeProperty> savedMethod) {
            SavedMethod = (Action<RiaSession, BlockValueTypeProperty>) Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, BlockValueTypeProperty> deletedMethod) {
            DeletedMethod = (Action<RiaSession, BlockValueTypeProperty>) Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, BlockValueTypeProperty> deletedMethod) {
            DeletedMethod = (Action<RiaSession, BlockValueTypeProperty>) Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Shared hook list for lifecycle changes, managed like the other hooks through its own Add
        /// and Remove methods.
        /// </summary>
        private static Action<RiaSession, BlockValueTypeProperty> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, BlockValueTypeProperty> EntityLifecycleUpdatedMethod {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockValueTypeProperty> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockValueTypeProperty>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockValueTypeProperty> entityLifecycleUpdatedMethod) {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockValueTypeProperty>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs the shared lifecycle hooks; with none registered it does nothing.
        /// </summary>
        public override void EntityLifecycleUpdated() {
            if (EntityLifecycleUpdatedMethod != null) {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Gives the same result as EntityUpdated, using a null-conditional call in place of the
        /// explicit check.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName) {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        
        /// <summary>
        /// Read-only text derived from the same "Description" property that the RTF property
        /// stores.
        /// </summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string DescriptionAsPlainText 
        {
            get 
            {
                var instance_ = Instance;
                // Returns null with no wrapped element, whereas the Description getter returns an
                // empty string when the row is missing.
                if ((instance_==null)) 
                {
                    return null;
                } 
                else 
                {
                    // The element's helper converts the stored "Description" value to plain text,
                    // so the key must stay the same as in the Description property.
                    string result_ = instance_.GetDomainPropertyValueAsPlainText("Description");
                    return result_;
                    
                }
            }
        }
    }
}
