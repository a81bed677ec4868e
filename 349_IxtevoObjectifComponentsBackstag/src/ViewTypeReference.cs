/*
 * Wraps a generic IDomainElement as a ViewTypeReference entity: Id, Version, Name, StereoType and
 * AllProperties are read and written straight through to the wrapped element, while ViewTypeUuid
 * is kept as a named string entry in its DomainElementProperties. Callbacks for validation,
 * update, save, delete and lifecycle change are static delegates shared by every instance. Code
 * registers them through the Add and Remove methods, and Validate and the overridden Entity
 * methods call them with the wrapper's own session. One constructor creates a fresh element tagged
 * with this type's subtype name; the other adopts an existing element.
 */
namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Reflection.Emit;
    using System.Threading;
    using System.Xml.Linq;
    using Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    // wrapper for "ViewTypeReference"
    [DomainEntityWrapper(typeof(IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
    public class ViewTypeReference : AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Set once by a constructor and passed as the first argument to every registered callback.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Every property and list operation below goes through this element, so the wrapper holds
        /// no entity state of its own.
        /// </summary>
        public IDomainElement Instance { get; private set; }
		
        public override object GetInstance()
        {
            return this.Instance;
        }

        public override Boolean IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        public override Boolean IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override Boolean IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        [DomainElementInstanceProperty()]
        public Int64 Id
        {
            get
            {
                // Yields 0 rather than throwing when no element is held; Version below follows the
                // same rule.
                return this.Instance != null ? this.Instance.Id : 0;
            }
        }
		
        [DomainElementInstanceProperty()]
        public Int64 Version
        {
            get
            {
                return this.Instance != null ? this.Instance.Version : 0;
            }
        }

        // validation
        public override String Validate()
        {
            // With no validators registered, the result is an empty string.
            if (ValidationMethod != null)
            {
                String messages = string.Empty;
                // GetInvocationList is needed because invoking a combined Func directly would
                // return only the last handler's string. Each validator runs in registration
                // order, and its text is appended after a line break whenever earlier text exists.
                // For example, validators returning "", "B" and "C" give "B", a line break, then
                // "C". Validators returning "A" then "" give "A" followed by a trailing line
                // break.
                foreach (Func<RiaSession, ViewTypeReference, string> dynMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ViewTypeReference, string>>())
                {
                    messages += (string.IsNullOrEmpty(messages) ? "" : Environment.NewLine) + dynMethod(RiaSession, this);
                }
                return messages;
            }
            return string.Empty;
        }

        public static Func<RiaSession, ViewTypeReference, String> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The exchange swaps the stored reference atomically. The Add and Remove methods
                // build the new combined delegate from the value read just before this call.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        /// <summary>
        /// Static, so one validator chain serves all ViewTypeReference instances across all
        /// sessions.
        /// </summary>
        private static Func<RiaSession, ViewTypeReference,string>_validationMethod;

        // properties of "Element"
		
        [DomainElementInstanceProperty()]		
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
		
		
		/// <summary>
        /// Stereo type of element.
        /// </summary>		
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
		/// List with all properties.
		/// </summary>		
        [Subsets(typeof(IElement), "AllProperties")]
        public global::System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }
		
		
		/// <summary>
		/// Adds an element to "AllProperties".
		/// </summary>
		/// <param name="item">Element to add.</param>
        public void AddItemToAllProperties(IProperty item)
        {
            this.Instance.AddItemToAllProperties(item);
        }
		
		
		/// <summary>
		/// Removes an element from "AllProperties".
		/// </summary>
		/// <param name="item">Element to remove.</param>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            this.Instance.RemoveItemFromAllProperties(item);
        }

	// constructor
        public ViewTypeReference(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
			
            RiaSession = session;
            // The new element starts with no properties. Id and Version come from whatever
            // IDomainElement initialises them to.
            Instance = new IDomainElement();
            // Tags the element with this wrapper's full type name, the same kind of string the
            // element extension passes when looking up UserBoardTile references.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BackstageComponent.BackstageEntityWrappers.ViewTypeReference";
        }
		
		[DomainElementProperty()]		
        public String ViewTypeUuid
        {
            get
            {
                string value = "";
                // Matches on PropertyName and takes the first hit. A missing entry or a null
                // ValueAsString both read as an empty string.
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewTypeUuid");
                if (domainElementProperty != null && (null != domainElementProperty.ValueAsString))
                {
                    value = domainElementProperty.ValueAsString;
                }
                return value;
            }
            set
            {
                IDomainElementProperty domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "ViewTypeUuid");
                // With no stored entry, a new property pointing back to Instance is created.
                // Creating it always raises EntityUpdated and touches the element, even when the
                // value is empty.
                if (domainElementProperty == null)
                {
                    domainElementProperty = new IDomainElementProperty();
                    domainElementProperty.PropertyName = "ViewTypeUuid";
                    domainElementProperty.DomainElement = this.Instance;
					domainElementProperty.ValueAsString = value;
					this.EntityUpdated("ViewTypeUuid");
					this.Instance.Touch();
                }
                else
                {
                    // Writing the value already stored is a no-op. For example, setting "abc" when
                    // "abc" is stored fires no update callback and no Touch.
                    if (domainElementProperty.ValueAsString != value)
                    {
                        domainElementProperty.ValueAsString = value;
                        this.EntityUpdated("ViewTypeUuid");
						this.Instance.Touch();
                    }
                }
            }
        }
		
		
        /// <summary>
        /// Calls every registered update handler with the changed property name; does nothing when
        /// none are registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        // constructor
        public ViewTypeReference(RiaSession session, IDomainElement instance)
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
            // Instance holds whatever EntityService.UnproxyEntity returns for this session, not
            // necessarily the object passed in.
            Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        public static Action<RiaSession, ViewTypeReference, String> UpdatedMethod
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
        /// Shared by all instances. The static setter replaces the whole chain, and the setter
        /// stays private so that changes go through the Add and Remove methods.
        /// </summary>
        private static Action<RiaSession, ViewTypeReference,String>_updatedMethod;

        /// <summary>
        /// Runs every registered delete handler with this wrapper; nothing happens when none are
        /// registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ViewTypeReference> DeletedMethod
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
        private static Action<RiaSession, ViewTypeReference>_deletedMethod;

        /// <summary>
        /// Delegate.Combine appends to the chain, so adding the same handler twice makes it run
        /// twice. Combining with a null chain just yields the handler.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ViewTypeReference, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ViewTypeReference, String>) Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove drops the last matching occurrence and leaves the chain unchanged when
        /// the handler is absent. Removing the last handler sets the chain to null, which the
        /// callers check for.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ViewTypeReference, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ViewTypeReference, String>) Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, ViewTypeReference, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ViewTypeReference, String>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ViewTypeReference, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ViewTypeReference, String>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs every registered save handler with this wrapper and its session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ViewTypeReference> SavedMethod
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
        private static Action<RiaSession, ViewTypeReference>_savedMethod;

        public static void AddSavedMethod(Action<RiaSession, ViewTypeReference> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ViewTypeReference>) Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ViewTypeReference> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ViewTypeReference>) Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, ViewTypeReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ViewTypeReference>) Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ViewTypeReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ViewTypeReference>) Delegate.Remove(DeletedMethod, deletedMethod);
        }

        public static Action<RiaSession, ViewTypeReference> EntityLifecycleUpdatedMethod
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
        private static Action<RiaSession, ViewTypeReference>_entityLifecycleUpdatedMethod;

        /// <summary>
        /// Add and Remove for each callback type follow the same Combine and Remove rules as the
        /// validation chain.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ViewTypeReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ViewTypeReference>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ViewTypeReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ViewTypeReference>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs every registered lifecycle-change handler; this chain is independent of the update
        /// chain.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Same effect as EntityUpdated, using a null-conditional call to skip an empty chain.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
    }
    
}
