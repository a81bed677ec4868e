/*
 * Wraps an IDomainDependency entity as a RequirementReference: a dependency whose client end is a
 * package and whose server end is an element with the Requirement subtype name. Property accessors
 * read and write straight through to the entity held in Instance. The session given at
 * construction is kept for building Requirement wrappers and for passing to callbacks. Validation,
 * update, delete, save and lifecycle hooks are static multicast delegates shared by every
 * instance. Callers register handlers through the Add and Remove methods, and the overridden
 * Validate and Entity methods invoke whatever chain is registered at that moment.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq.Expressions;
    using System.Threading;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Provides storage for <see cref="IDomainDependency"/>.
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainDependency))]
    [IsReferenceOfElement(typeof(Requirement))]
    [AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
    public class RequirementReference : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// These handler chains are static, so they are shared across all RequirementReference
        /// instances. Each is null until a handler is added, and each is replaced as a whole
        /// through its property's private setter.
        /// </summary>
        private static Func<RiaSession, RequirementReference, string> _validationMethod;
        private static Action<RiaSession, RequirementReference, string> _updatedMethod;
        private static Action<RiaSession, RequirementReference> _deletedMethod;
        private static Action<RiaSession, RequirementReference> _savedMethod;
        private static Action<RiaSession, RequirementReference> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Gets the <see cref="RiaSession"/> to which this wrapper belongs.
        /// </summary>
        protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the accessed instance in its base type.
        /// </summary>
        public IDomainDependency Instance
        {
            get;
            private set;
        }

        /// <inheritdoc cref="AbstractDomainEntityWrapper.GetInstance"/>
        public override object GetInstance()
        {
            // Hands the framework the wrapped entity rather than the wrapper itself.
            return this.Instance;
        }

        /// <inheritdoc cref="AbstractDomainEntityWrapper.IsEntityTransient"/>
        public override bool IsEntityTransient
        {
            // Transient, persistent and deleted state all come from the wrapped entity; the
            // wrapper keeps no state of its own.
            get { return this.Instance.IsEntityTransient; }
        }

        /// <inheritdoc cref="AbstractDomainEntityWrapper.IsEntityPersistent"/>
        public override bool IsEntityPersistent
        {
            get { return this.Instance.IsEntityPersistent; }
        }

        /// <inheritdoc cref="AbstractDomainEntityWrapper.IsEntityDeleted"/>
        public override bool IsEntityDeleted
        {
            get { return this.Instance.IsEntityDeleted; }
        }

        /// <summary>
        /// Gets or sets the ID.
        /// READ ONLY!
        /// </summary>
        /// <value>The ID.</value>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Falls back to 0 when Instance is null instead of throwing; Version does the
                // same.
                return (this.Instance != null) ? this.Instance.Id : 0;
            }
        }
        /// <summary>
        /// Gets or sets the Version.
        /// READ ONLY!
        /// </summary>
        /// <value>The Version.</value>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                return (this.Instance != null) ? this.Instance.Version : 0;
            }
        }

        /// <summary>
        /// Validates this instance.
        /// Use this method to set our ValidationProperties.
        /// Use <see cref="AbstractDomainEntityWrapper.SetValidationProperty"/> and <see cref="AbstractDomainEntityWrapper.UnSetValidationProperty"/> for
        /// simple validation logic.
        /// </summary>
        /// <returns>False if there was an error on validation.</returns>
        public override string Validate()
        {
            // Each registered validator is called separately through GetInvocationList. Invoking
            // the multicast delegate directly would return only the last handler's string.
            if (ValidationMethod != null)
            {
                string returnValue = string.Empty;
                foreach (Func<RiaSession, RequirementReference, string> singleValidationMethod in ValidationMethod.GetInvocationList())
                {
                    // The messages are joined with a line break between them.
                    returnValue += (string.IsNullOrEmpty(returnValue) ? "" : Environment.NewLine) + (singleValidationMethod(this.RiaSession, this) ?? string.Empty);
                }
                // Example: validators returning "A", null and "B" in that order give "A", NewLine,
                // NewLine, "B". A null result still adds a line break once earlier text exists,
                // but a null or empty first result adds nothing.
                return returnValue;
            }
            // With no validator registered, validation reports no message.
            return string.Empty;
        }

        /// <summary>
        /// Gets the validation method.
        /// </summary>
        /// <value>The validation method.</value>
        public static Func<RiaSession, RequirementReference, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The whole chain is swapped as one reference via Interlocked.Exchange. Delegates
                // are immutable, so a caller that already read the old chain keeps invoking it
                // unchanged.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

		/// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>The Name.</value>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // Passes straight through to the wrapped entity. UpdateRequirementReferenceNames
                // compares and assigns this property when renaming references.
                return this.Instance.Name;
            }
            set
            {
                this.Instance.Name = value;
            }
        }
        /// <summary>
        /// Gets or sets the StereoType.
        /// </summary>
        /// <value>The StereoType.</value>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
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
        /// Gets or sets the AllProperties.
        /// READ ONLY!
        /// </summary>
        /// <value>The AllProperties.</value>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                // The collection is returned read-only, so changes go through
                // AddItemToAllProperties and RemoveItemFromAllProperties, which forward to the
                // wrapped entity.
                return this.Instance.AllProperties;
            }
        }
        /// <summary>
        /// Adds the item to AllProperties
        /// </summary>
        /// <param name="item">the additional element</param>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }
        /// <summary>
        /// Removes the item from AllProperties
        /// </summary>
        /// <param name="item">the element</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }
    
        /// <summary>
        /// Initializes a new instance of the <see cref="RequirementReference"/> class.
        /// </summary>
        /// <param name="session">Session.</param>
        /// <param name="instance">Base object.</param>
        public RequirementReference(RiaSession session, IDomainDependency instance)
        {
            // The session is required: it is stored for building Requirement wrappers and is
            // passed to every registered handler.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            // Stores whatever EntityService.UnproxyEntity returns for the given instance, not the
            // argument itself.
            this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RequirementReference"/> class.
        /// </summary>
        /// <param name="session">Session.</param>
        public RequirementReference(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            this.RiaSession = session;
            // Creates a fresh entity for a new reference.
            this.Instance = new IDomainDependency();
            // Stamps the subtype name that marks this entity as a RequirementReference. Code that
            // filters by SubtypeName compares against exact strings like this one, as the
            // Requirement getter does for its server element.
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";
        }
        /// <summary>
        /// Gets or sets the ParentPackage.
        /// </summary>
        /// <value>The ParentPackage.</value>
        [Subsets(typeof(IElement), "Owner")]
        public virtual IPackage ParentPackage
        {
            get {
                if (this.Instance == null)
                {
                    return null;
                }
                
                // The owner is read as an IPackage via GetParentAs; the entity decides what that
                // returns when the parent is not a package.
                return this.Instance.GetParentAs<IPackage>();
			}
			set
			{
                if (this.Instance == null)
                {
                    return;
                }

                // A null value clears the parent link.
                if (value == null)
                {
                    this.Instance.Parent = null;
                    return;
                }
                // Assigns only when the value differs, so setting the same package again leaves
                // the entity untouched. ClientPackage and Requirement follow the same pattern.
                if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
                {
                    this.Instance.Parent = value;
				}
			}
        }
        /// <summary>
        /// Gets or sets the ClientPackage.
        /// </summary>
        /// <value>The ClientPackage.</value>
        [Subsets(typeof(IDependsRelationship), "ClientElement")]
        public virtual IPackage ClientPackage
        {
            get {
                if (this.Instance == null)
                {
                    return null;
                }
                
                // The client end of the dependency is read as an IPackage through the entity's
                // GetClientElementAs.
                return this.Instance.GetClientElementAs<IPackage>();
			}
			set
			{
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.ClientElement = null;
                    return;
                }
                if (this.Instance.ClientElement == null || !this.Instance.ClientElement.Equals(value))
                {
                    this.Instance.ClientElement = value;
				}
			}
        }
        /// <summary>
        /// Gets or sets the Requirement.
        /// </summary>
        /// <value>The Requirement.</value>
        [Subsets(typeof(IDependsRelationship), "ServerElement", ("Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))]
        public virtual Requirement Requirement
        {
            get {
                if (this.Instance == null)
                {
                    return null;
                }
                
                // The server element is fetched as a generic IDomainElement so that its subtype
                // name can be checked before wrapping.
                IDomainElement entity = this.Instance.GetServerElementAs<IDomainElement>();
                // Only an element tagged with the Requirement subtype string is wrapped. Any other
                // element, or a missing one, yields null.
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    // A new wrapper is built on every read, so two reads return different
                    // Requirement objects for the same entity.
                    return new Requirement(this.RiaSession, entity);
                }
                return null;
			}
			set
			{
                if (this.Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.ServerElement = null;
                    return;
                }
                // Compares against value.Instance because the entity stores the wrapped domain
                // element, not the Requirement wrapper.
                if (this.Instance.ServerElement == null || !this.Instance.ServerElement.Equals(value.Instance))
                {
                    this.Instance.ServerElement = value.Instance;
				}
			}
        }
        /// <summary>
        /// Gets or sets the Note.
        /// </summary>
        /// <value>The Note.</value>
        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public string Note
        {
            get
            {
                // Returns null when no instance is wrapped; the setter ignores writes in that
                // case.
                return (this.Instance != null) ? this.Instance.Note : null;
            }
            set
            {
                if (this.Instance != null)
                {
                    this.Instance.Note = value;
                }
            }
        }

        /// <summary>
        /// Handles the entity updated.
        /// </summary>
        /// <param name="propertyName">Property name.</param>
        public override void EntityUpdated(string propertyName)
        {
            // Calls every handler in the update chain in registration order, passing the changed
            // property's name. If a handler throws, the handlers after it are not called.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Public read and private write: the chain can only change through AddUpdatedMethod and
        /// RemoveUpdatedMethod.
        /// </summary>
        public static Action<RiaSession, RequirementReference, string> UpdatedMethod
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
        /// Performs necessary deletion actions for IRiaEntity
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                // Deletion handlers receive the wrapper while it still holds its entity, so they
                // can read its properties.
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, RequirementReference> DeletedMethod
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

        public static void AddValidationMethod(Func<RiaSession, RequirementReference, string> validationMethod)
        {
            // Delegate.Combine appends to the chain and treats a null chain as empty, so the first
            // registration becomes the chain. Adding the same handler twice makes it run twice.
            ValidationMethod = (Func<RiaSession, RequirementReference, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, RequirementReference, string> validationMethod)
        {
            // Delegate.Remove drops the last occurrence of the handler. Removing the only handler
            // sets the chain back to null, and removing one that was never added leaves it
            // unchanged.
            ValidationMethod = (Func<RiaSession, RequirementReference, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, RequirementReference, string>  updatedMethod)
        {
            // Same append behaviour as AddValidationMethod; handlers run in the order they were
            // added.
            UpdatedMethod = (Action<RiaSession, RequirementReference, string> )Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, RequirementReference, string>  updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, RequirementReference, string> )Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Performs necessary saving actions for IRiaEntity
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                // Called through the framework's EntitySaved hook; with no handlers registered,
                // saving triggers nothing here.
                SavedMethod(this.RiaSession, this);
            }
        }

        public static Action<RiaSession, RequirementReference> SavedMethod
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

        public static void AddSavedMethod(Action<RiaSession, RequirementReference>  savedMethod)
        {
            // Combine and Remove follow the same rules for the saved, deleted and lifecycle chains
            // as for validation.
            SavedMethod = (Action<RiaSession, RequirementReference> )Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, RequirementReference>  savedMethod)
        {
            SavedMethod = (Action<RiaSession, RequirementReference> )Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, RequirementReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, RequirementReference>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, RequirementReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, RequirementReference>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<RiaSession, RequirementReference> EntityLifecycleUpdatedMethod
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

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <inheritdoc cref="AbstractDomainEntityWrapper.EntityLifecycleUpdated"/>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                // Lifecycle handlers get the session and the wrapper but no property name, unlike
                // update handlers.
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }
        /// <inheritdoc cref="AbstractDomainEntityWrapper.InvokeUpdatedMethods"/>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Has the same effect as EntityUpdated, but uses a null-conditional call that reads
            // the chain only once.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }

        /// <summary>
        /// Gets the NoteAsPlainText.
        /// READ ONLY!
        /// </summary>
        /// <value>The NoteAsPlainText.</value>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
        public string NoteAsPlainText
        {
            get
            {
                // The plain-text form of Note, as computed by the wrapped entity. It returns null
                // when no instance is wrapped and has no setter.
                return (this.Instance != null) ? this.Instance.NoteAsPlainText : null;
            }
        }
    }
}
