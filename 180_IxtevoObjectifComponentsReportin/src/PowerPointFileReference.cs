/*
 * Wraps a generic domain element so it can be handled as a typed PowerPoint file reference. Name,
 * StereoType and the property list pass straight to the wrapped element, while Position is kept as
 * a named long property row on it, FileProduct as its referenced element and
 * PowerPointConfiguration as its parent. Validate, update, save, delete and lifecycle callbacks
 * are static multicast delegates shared by every instance. Handlers are registered with the
 * Add/Remove methods, and each instance calls them with its own session and itself. A newly
 * created element is tagged with the subtype name that the FileProduct extensions later search
 * for.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    [DomainEntityWrapper(typeof(IDomainElement))]
    [QueryAccessRestriction]
    [RemovableEntity(RemovableEntityKind.RemovableEntity)]
    public class PowerPointFileReference : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Set by both constructors; it is passed to every callback and to the configuration
        /// wrapper built from the parent.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The first constructor creates a new element here; the second stores the session's
        /// unproxied form of the element passed in.
        /// </summary>
        public IDomainElement Instance { get; private set; }
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// These three flags read Instance without a null check, unlike Id and Version, which fall
        /// back to 0.
        /// </summary>
        public override bool IsEntityTransient { get { return this.Instance.IsEntityTransient; } }

        public override bool IsEntityPersistent { get { return this.Instance.IsEntityPersistent; } }

        public override bool IsEntityDeleted { get { return this.Instance.IsEntityDeleted; } }

        [DomainElementInstanceProperty]
        public long Id { get { return this.Instance != null ? this.Instance.Id : 0; } }

        [DomainElementInstanceProperty]
        public long Version { get { return this.Instance != null ? this.Instance.Version : 0; } }

        #region Validation
        /// <summary>
        /// Runs the registered validators in registration order and joins their messages, returning
        /// an empty string when none are registered. Validators returning "A" and "B" give "A", a
        /// line break, then "B". An empty first message adds nothing and no line break, so "" then
        /// "B" gives "B".
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                String result = String.Empty;
                // GetInvocationList splits the combined delegate so that every validator's message
                // is collected. Invoking the multicast delegate directly would return only the
                // last validator's result.
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PowerPointFileReference, string>>())
                {
                    // The messages are joined with a line break between them.
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + item(this.RiaSession, this);
                }
                return result;
            }
            return String.Empty;
        }


        /// <summary>
        /// Static, so validators registered once apply to every PowerPointFileReference in the
        /// process.
        /// </summary>
        private static Func<RiaSession, PowerPointFileReference, string> _validationMethod;

        public static Func<RiaSession, PowerPointFileReference, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange writes the new delegate reference to the field atomically.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }


        public static void AddValidationMethod(Func<RiaSession, PowerPointFileReference, string> validationMethod)
        {
            // Delegate.Combine returns a new delegate with the handler appended, and combining
            // with null yields the handler itself, so the first registration needs no special
            // case. Adding the same handler twice makes it run twice.
            ValidationMethod = (Func<RiaSession, PowerPointFileReference, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, PowerPointFileReference, string> validationMethod)
        {
            // Delegate.Remove drops the last occurrence of the handler and leaves the list
            // unchanged if it is absent. Removing the only handler leaves null, which the null
            // checks treat as no handlers.
            ValidationMethod = (Func<RiaSession, PowerPointFileReference, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion

        #region Updated
        /// <summary>
        /// Passes the changed property's name to every update handler. The Position setter calls
        /// this after storing the new value.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod.Invoke(this.RiaSession, this, propertyName);
        }

        private static Action<RiaSession, PowerPointFileReference, string> _updatedMethod;

        public static Action<RiaSession, PowerPointFileReference, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Performs the same invocation as EntityUpdated, as a separate override of the base class.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(this.RiaSession, this, propertyName);
        }


        /// <summary>
        /// Handlers run in registration order, and an exception in one stops the handlers after it.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, PowerPointFileReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PowerPointFileReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, PowerPointFileReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, PowerPointFileReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion

        #region Saved
        /// <summary>
        /// Calls the save handlers with this wrapper's session. Nothing is called when none are
        /// registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod.Invoke(this.RiaSession, this);
        }

        private static Action<RiaSession, PowerPointFileReference> _savedMethod;

        public static Action<RiaSession, PowerPointFileReference> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        public static void AddSavedMethod(Action<RiaSession, PowerPointFileReference> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PowerPointFileReference>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, PowerPointFileReference> savedMethod)
        {
            SavedMethod = (Action<RiaSession, PowerPointFileReference>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion

        #region Deleted
        /// <summary>
        /// Calls the delete handlers the same way the save handlers are called.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod.Invoke(this.RiaSession, this);
        }

        private static Action<RiaSession, PowerPointFileReference> _deletedMethod;

        public static Action<RiaSession, PowerPointFileReference> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        public static void AddDeletedMethod(Action<RiaSession, PowerPointFileReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PowerPointFileReference>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, PowerPointFileReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, PowerPointFileReference>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion

        #region EntityLifecycleUpdate
        /// <summary>
        /// Static and shared by every instance, like the other callback fields.
        /// </summary>
        private static Action<RiaSession, PowerPointFileReference> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, PowerPointFileReference> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PowerPointFileReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PowerPointFileReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PowerPointFileReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, PowerPointFileReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Calls the lifecycle handlers only when at least one is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod.Invoke(this.RiaSession, this);
        }
        #endregion

        /// <summary>
        /// Name, StereoType and the property list forward to Instance without the null check that
        /// Id and Version use.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name { get { return this.Instance.Name; } set { this.Instance.Name = value; } }

        [Subsets(typeof(IElement), nameof(IElement.StereoType))]
        public IStereoType StereoType { get { return this.Instance.StereoType; } set { this.Instance.StereoType = value; } }

        [Subsets(typeof(IElement), nameof(IElement.AllProperties))]
        public ReadOnlyCollection<IProperty> AllProperties { get { return this.Instance.AllProperties; } }
        /// <summary>
        /// The add and remove calls are applied to the wrapped element's own property list.
        /// </summary>
        public void AddItemToAllProperties(IProperty item) { this.Instance.AddItemToAllProperties(item); }
        public void RemoveItemFromAllProperties(IProperty item) { this.Instance.RemoveItemFromAllProperties(item); }
        #region Constructors

        /// <summary>
        /// Creates a fresh element and stamps it with the subtype name. GetPowerPointFileReference
        /// finds references by this exact string, so it must stay in step with that search.
        /// </summary>
        public PowerPointFileReference(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            RiaSession = session;
            this.Instance = new IDomainElement();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointFileReference";
        }

        /// <summary>
        /// Wraps an existing element and does not set SubtypeName, so the element keeps whatever
        /// tag it already has.
        /// </summary>
        public PowerPointFileReference(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException(nameof(session));
            if (instance == null)
                throw new ArgumentNullException(nameof(instance));
            RiaSession = session;
            this.Instance = session.UnproxyEntity<IDomainElement>(instance);
        }
        #endregion

        /// <summary>
        /// Stored not as a column but as a row named Position in the element's
        /// DomainElementProperties.
        /// </summary>
        [DomainElementProperty]
        public long Position
        {
            get
            {
                // Returns 0 when no row exists or its value is null, so an unset position and a
                // position of 0 read the same.
                long res = 0;
                IDomainElementProperty elemProp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(Position));
                if (elemProp != null)
                {
                    if (elemProp.ValueAsLong.HasValue)
                    {
                        res = elemProp.ValueAsLong.Value;
                    }
                }
                return res;
            }
            set
            {
                IDomainElementProperty elemProp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == nameof(Position));
                // The first write creates a row named Position that points back at this element.
                if (elemProp == null)
                {
                    elemProp = new IDomainElementProperty();
                    elemProp.PropertyName = nameof(Position);
                    elemProp.DomainElement = this.Instance;
                    elemProp.ValueAsLong = value;
                    // The handlers run after the value is stored, so they see the new position,
                    // and Touch runs after them.
                    this.EntityUpdated(nameof(Position));
                    this.Instance.Touch();
                }
                else if (elemProp.ValueAsLong != value)
                {
                    // Reached only when the stored value differs, so writing an equal value fires
                    // no update and no Touch.
                    elemProp.ValueAsLong = value;
                    this.EntityUpdated(nameof(Position));
                    this.Instance.Touch();
                }

            }
        }

        [Subsets(typeof(IElement), nameof(IElement.ReferencedElement))]
        public virtual FileProduct FileProduct
        {
            get
            {
                // Reads the element's referenced element back as a FileProduct, or returns null
                // when there is no instance.
                return this.Instance == null ? null : this.Instance.GetReferencedElementAs<FileProduct>();
            }
            set
            {

                // With no wrapped element the setter returns without doing anything.
                if (this.Instance == null) return;
                if (value == null)
                {
                    this.Instance.ReferencedElement = null;
                }
                else
                {
                    // Assigns only on a change, so setting the same file product again leaves
                    // ReferencedElement alone. Unlike Position, this setter does not call
                    // EntityUpdated.
                    if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value))
                    {
                        this.Instance.ReferencedElement = value;
                    }
                }
            }

        }

        [Subsets(typeof(IElement), nameof(IElement.Owner), "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration")]
        public virtual PowerPointConfiguration PowerPointConfiguration
        {
            get
            {
                if (this.Instance == null) return null;
                // Returns null when the parent has a different subtype. Every read builds a new
                // wrapper, so two reads give distinct wrapper objects over the same parent
                // element.
                var parent = this.Instance.GetParentAs<IDomainElement>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ReportingComponent.ReportingEntityWrapper.PowerPointConfiguration")
                {
                    return new PowerPointConfiguration(this.RiaSession, parent);
                }
                else { return null; }
            }
            set
            {

                if (this.Instance == null) return;
                if (value == null)
                {
                    this.Instance.Parent = null;
                }
                else
                {
                    // Compares the current parent with the configuration's wrapped element, not
                    // with the wrapper object.
                    if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
                    {
                        this.Instance.Parent = value.Instance;
                    }
                }
            }

        }

    }

}
