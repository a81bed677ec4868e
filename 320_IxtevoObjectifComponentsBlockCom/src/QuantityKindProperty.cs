/*
 * Presents a generic domain element as a typed quantity kind property. Its data members read and
 * write the wrapped element directly. The QuantityKind and BlockValueType members turn the
 * element's referenced element and parent into typed wrappers, but only when the target's
 * SubtypeName matches that wrapper's full type name. Validation, update, delete, save and
 * lifecycle hooks each call a static delegate chain shared by every instance. Other code builds
 * those chains through the matching Add and Remove methods, and each callback receives the
 * wrapper's session and the wrapper itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

using entityElements = Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    [DomainEntityWrapper(typeof(entityElements::IDomainElement))]
    public class QuantityKindProperty : AbstractDomainEntityWrapper
    {

        /// <summary>
        /// These static fields hold multicast chains shared across all instances and sessions. Each
        /// is null until a method is added, and becomes null again once the last one is removed.
        /// </summary>
        private static Func<RiaSession, QuantityKindProperty, string> _validationMethod;
        private static Action<RiaSession, QuantityKindProperty, string> _updatedMethod;
        private static Action<RiaSession, QuantityKindProperty> _deletedMethod;
        private static Action<RiaSession, QuantityKindProperty> _savedMethod;
        private static Action<RiaSession, QuantityKindProperty> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Every hook callback receives this session, and so does each wrapper created by the
        /// navigation getters.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public entityElements::IDomainElement Instance { get; private set; }

        public override Object GetInstance()
        {
            return Instance;
        }

        public override bool IsEntityTransient => Instance.IsEntityTransient;

        public override bool IsEntityPersistent => Instance.IsEntityPersistent;

        public override bool IsEntityDeleted => Instance.IsEntityDeleted;

        /// <summary>
        /// Id and Version fall back to 0 when Instance is null, whereas Name and the other
        /// forwarding members dereference Instance directly.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id { get => Instance != null ? Instance.Id : 0; }

        [DomainElementInstanceProperty]
        public long Version { get => Instance != null ? Instance.Version : 0; }

        [DomainElementInstanceProperty]
        public string Name { get => Instance.Name; set => Instance.Name = value; }

        [Subsets(typeof(entityElements::IElement), "StereoType")]
        public entityElements::IStereoType StereoType { get => Instance.StereoType; set => Instance.StereoType = value; }

        [Subsets(typeof(entityElements::IElement), "AllProperties")]
        public ReadOnlyCollection<entityElements::IProperty> AllProperties { get => Instance.AllProperties; }

        /// <summary>
        /// AllProperties is exposed read-only, so changes to the element's property list go through
        /// these two forwarding methods.
        /// </summary>
        public void AddItemToAllProperties(entityElements::IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(entityElements::IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Both arguments are required. Instance stores the result of EntityService.UnproxyEntity,
        /// not necessarily the object passed in.
        /// </summary>
        public QuantityKindProperty(RiaSession session, entityElements::IDomainElement instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            RiaSession = session;
            Instance = RiaFramework.RiaServices.EntityService.UnproxyEntity<entityElements::IDomainElement>(session, instance);
        }

        /// <summary>
        /// Creates a new element and stamps it with this wrapper's full type name as SubtypeName.
        /// Navigation getters match on that exact string, so the element is recognised as a
        /// quantity kind property.
        /// </summary>
        public QuantityKindProperty(RiaSession session)
        {
            if (session == null) throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new entityElements::IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindProperty";
        }
        
        [Subsets(typeof(entityElements::IElement), "ReferencedElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")]
        public virtual QuantityKind QuantityKind
        {
            get
            {
                if (Instance == null) return null;
                // A new QuantityKind wrapper is built on every read. A referenced element whose
                // SubtypeName is any other string reads as null, even though ReferencedElement is
                // set.
                entityElements::IDomainElement existInstance = Instance.GetReferencedElementAs<entityElements::IDomainElement>();
                if (existInstance != null && existInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKind")
                {
                    return new QuantityKind(RiaSession, existInstance);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Instance == null) return;
                if (value == null)
                {
                    Instance.ReferencedElement = null;
                    return;
                }
                // The write is skipped when the reference already equals the new wrapper's
                // instance, so assigning the same quantity kind again leaves ReferencedElement
                // untouched.
                if (Instance.ReferencedElement == null || !Instance.ReferencedElement.Equals(value.Instance))
                {
                    Instance.ReferencedElement = value.Instance;
                }
            }
        }
        
        [Subsets(typeof(entityElements::IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")]
        public virtual BlockValueType BlockValueType
        {
            get
            {
                if (Instance == null) return null;
                // The owner is the element's Parent, filtered by SubtypeName in the same way as
                // QuantityKind. A parent of another subtype reads as null.
                entityElements::IDomainElement existInstance = Instance.GetParentAs<entityElements::IDomainElement>();
                if (existInstance != null && existInstance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueType")
                {
                    return new BlockValueType(RiaSession, existInstance);
                }
                else
                {
                    return null;
                }
            }
            set
            {
                if (Instance == null) return;
                if (value == null)
                {
                    Instance.Parent = null;
                    return;
                }
                // As with QuantityKind, Parent is rewritten only when it differs from the new
                // value's instance. Assigning null clears it.
                if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }
        
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                String resultMessage = String.Empty;
                // Each validator is called separately because invoking a multicast Func returns
                // only the last result. A separator is added only when the text so far is
                // non-empty. Example: "" then "B" gives "B", while "A" then "B" gives "A" +
                // NewLine + "B". With no validators registered, the result is empty.
                foreach (Func<RiaSession, QuantityKindProperty, string> item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, QuantityKindProperty, string>>())
                {
                    // The messages are joined with a line break between them.
                    resultMessage += (string.IsNullOrEmpty(resultMessage) ? "" : Environment.NewLine) + item(RiaSession, this);
                }
                return resultMessage;
            }
            return String.Empty;
        }

        public static Func<RiaSession, QuantityKindProperty, string> ValidationMethod
        {
            get { return _validationMethod; }
            // The setter is private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod, and the new chain is stored with Interlocked.Exchange.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// EntityUpdated and InvokeUpdatedMethods both run the same UpdatedMethod chain with the
        /// changed property's name.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        public static Action<RiaSession, QuantityKindProperty, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
        }

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, QuantityKindProperty> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
        }

        public static void AddValidationMethod(Func<RiaSession, QuantityKindProperty, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns just the added delegate, so the first
            // registration needs no special case. Adding the same delegate twice makes it run
            // twice.
            ValidationMethod = (Func<RiaSession, QuantityKindProperty, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, QuantityKindProperty, string> validationMethod)
        {
            // Delegate.Remove takes out the last occurrence of the delegate. Removing one that was
            // never added leaves the chain unchanged. Removing the only one yields null, and
            // Validate then returns an empty string.
            ValidationMethod = (Func<RiaSession, QuantityKindProperty, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, QuantityKindProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, QuantityKindProperty, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, QuantityKindProperty, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, QuantityKindProperty, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs every registered save callback in registration order, with this session and
        /// wrapper.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, QuantityKindProperty> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, QuantityKindProperty> savedMethod)
        {
            SavedMethod = (Action<RiaSession, QuantityKindProperty>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, QuantityKindProperty> savedMethod)
        {
            SavedMethod = (Action<RiaSession, QuantityKindProperty>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, QuantityKindProperty> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, QuantityKindProperty>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, QuantityKindProperty> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, QuantityKindProperty>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// This chain is raised by EntityLifecycleUpdated and is built and cleared like the other
        /// hook chains.
        /// </summary>
        public static Action<RiaSession, QuantityKindProperty> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, QuantityKindProperty> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, QuantityKindProperty>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, QuantityKindProperty> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, QuantityKindProperty>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Has the same effect as EntityUpdated; the null-conditional call skips the chain when no
        /// update method is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

    }
}
