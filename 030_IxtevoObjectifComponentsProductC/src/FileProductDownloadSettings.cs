/*
 * Wraps a generic domain element so it can be handled as a typed entity with a name, a stereotype,
 * a property list, a parent user and one boolean setting, all read and written through the wrapped
 * element. One constructor creates a fresh element tagged with this type's name; the other adopts
 * an existing element after passing it through the session. The hooks for validation, update,
 * save, delete and lifecycle changes are static delegate chains shared by every instance of the
 * class. The overridden methods invoke these chains with the stored session and the wrapper. The
 * boolean setting is kept as a named key-value property on the element, so a read falls back to
 * false when that property is missing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System.Collections.ObjectModel;

#region Auto Generated Code
namespace Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers
{
	[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof( Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement))]
	[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestriction(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
	[global::Ixtevo.RiaFramework.RiaEntityAttributes.RemovableEntity(global::Ixtevo.RiaFramework.RiaEntityAttributes.RemovableEntityKind.RemovableEntity)]
	public class FileProductDownloadSettings : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session handed to every hook delegate; each constructor sets it once and rejects null.
		/// </summary>
		protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }

	    /// <summary>
	    /// Gets the instance that is represented by this domain entity wrapper.
	    /// </summary>
	    public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement Instance { get; private set; }

	    /// <summary>
	    /// Gets the instance that is represented by this domain entity wrapper.
	    /// </summary>
	    /// <returns>The instance that is represented by this domain entity wrapper.</returns>
	    public override object GetInstance() { return Instance; }

	    /// <summary>
	    /// Checks whether this domain entity wrapper instance is transient. Transient means, that the relevant
	    /// domain object was never persisted before.
	    /// </summary>
	    /// <value>True if the domain entity wrapper instance is transient.</value>
	    public override bool IsEntityTransient
	    {
	    	// Answered by the wrapped element; the wrapper keeps no persistence state of its own.
	    	get { return Instance.IsEntityTransient; }
	    }

	    /// <summary>
	    /// Checks whether this domain entity wrapper instance is persistent. Persistent means that is was
	    /// persisted and is acquired within the current domain service scope.
	    /// </summary>
	    /// <value>True if the domain entity wrapper instance is persistent.</value>
	    public override bool IsEntityPersistent
	    {
	    	get { return Instance.IsEntityPersistent; }
	    }

	    /// <summary>
	    /// Checks whether the relevant entity was deleted. If this is true, any modification on that entity instance
	    /// will result in an exception during save.
	    /// </summary>
	    /// <value>True if the domain entity wrapper instance is mark as deleted / a we skip it during save so it will not actually removed.</value>
	    public override bool IsEntityDeleted
	    {
	    	get { return Instance.IsEntityDeleted; }
	    }


        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public long Id
        {
            // Falls back to 0 when Instance is null instead of dereferencing it.
            get { return Instance != null ? Instance.Id : 0; }
        }
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0; }
        }

        /// <summary>
        /// Runs each registered validator in order and joins their non-empty messages with
        /// newlines; an empty result means no validator reported a problem.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                StringBuilder builder = new StringBuilder();
                // Each delegate is called separately because invoking a multicast Func directly
                // would return only the last validator's message.
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string>>())
                {
                    var message = item(RiaSession, this);
                    // A newline is added only when text is already collected and the new message
                    // is non-empty. For messages "A", "" and "B", the builder goes "A", then stays
                    // "A", then becomes "A" + newline + "B"; a leading empty message adds nothing.
                    builder.Append((string.IsNullOrEmpty(builder.ToString()) || string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + message);
                }

                return builder.ToString();
            }
            // With no validator registered the result is the same as when every validator passes.
            return string.Empty;
        }

        /// <summary>
        /// Static, so a validator registered once applies to all wrappers of this type in every
        /// session; the session arrives as the first argument instead.
        /// </summary>
        private static Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string> _validationMethod;
        public static Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Delegates are immutable, so Add and Remove build a new chain and this setter swaps
            // the stored reference in one atomic step.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod , value);}
        }
        /// <summary>
        /// Delegate.Combine appends to the chain, treating a null chain as empty; registering the
        /// same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string> validationMethod)
        {
            ValidationMethod = (Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Delegate.Remove drops the last matching occurrence and leaves the chain unchanged if the
        /// delegate is not in it; removing the only entry yields null, which Validate treats as no
        /// validators.
        /// </summary>
        public static void RemoveValidationMethod(Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string> validationMethod)
        {
            ValidationMethod = (Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Called by the UseWorkingFolders setter with the changed property's name. If a handler
        /// throws, the later handlers in the chain do not run and the exception reaches the caller.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);

        }
        private static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string> _updatedMethod;
        public static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _updatedMethod , value);}
        }
        public static void AddUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        public static void RemoveUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string> updatedMethod)
        {
            UpdatedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the save chain with the session and this wrapper; nothing happens when no handler
        /// is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null) SavedMethod(RiaSession, this);

        }
        private static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> _savedMethod;
        public static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> SavedMethod
        {
            get { return _savedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _savedMethod , value);}
        }
        public static void AddSavedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> savedMethod)
        {
            SavedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings>)Delegate.Combine(SavedMethod, savedMethod);
        }
        public static void RemoveSavedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> savedMethod)
        {
            SavedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings>)Delegate.Remove(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Same pattern as EntitySaved, using the delete chain.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null) DeletedMethod(RiaSession, this);

        }
        private static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> _deletedMethod;
        public static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _deletedMethod , value);}
        }
        public static void AddDeletedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> deletedMethod)
        {
            DeletedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> deletedMethod)
        {
            DeletedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstancePropertyAttribute]
        public string Name
        {
            // Plain pass-through: unlike UseWorkingFolders, setting the name neither fires the
            // update chain nor calls Touch.
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),nameof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.StereoType))]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }
	    [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),nameof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.AllProperties))]
	    public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties { get { return Instance.AllProperties; }}
	    public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) { Instance.AddItemToAllProperties(item); }
	    public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item) { Instance.RemoveItemFromAllProperties(item); }

		/// <summary>
		/// Constructs a new FileProductDownloadSettings for the Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers domain object.
		/// </summary>
		/// <param name="session">The current runtime session from domain service.</param>
		public FileProductDownloadSettings(Ixtevo.RiaFramework.RiaServices.RiaSession session) : base()
		{
			// Checked before anything is assigned, so a failed construction leaves no half-built
			// wrapper.
			if (session == null)
			    throw new ArgumentNullException("session");
			RiaSession = session;

			// The new element is tagged with this wrapper's full type name. The second constructor
			// does not set SubtypeName and keeps whatever the existing element carries.
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement();
		    Instance.SubtypeName = "Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.FileProductDownloadSettings";
		}

		/// <summary>
		/// Constructs a new FileProductDownloadSettings for the Ixtevo.Objectif.Components.ProductComponent.ProductEntityWrappers.FileProductDownloadSettings domain object
		/// based on the Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement.
		/// </summary>
		public FileProductDownloadSettings(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement instance) : base()
		{
			if (session == null)
			    throw new ArgumentNullException("session");
			if (instance == null)
			    throw new ArgumentNullException("instance");
			RiaSession = session;
			// Instance holds what the session's unproxy call returns, not necessarily the object
			// passed in.
			Instance = global::Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>(session, instance);

        }

		/// <summary>
		/// UseWorkingFolders
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementProperty()]
		public bool UseWorkingFolders
		{
			get
			{
			    // Default returned when the named property does not exist or holds no value.
			    var val = false;
			    // The property is found by name; if several share the name, FirstOrDefault takes
			    // the first.
			    var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UseWorkingFolders");
			    if (domainElementProperty != null)
			        if (domainElementProperty.ValueAsBool.HasValue)
			            val = domainElementProperty.ValueAsBool.Value;
			    // Examples: no property gives false; a property with a null value gives false; a
			    // property holding true gives true.
			    return val;
			}
			set
			{
		        // Uses the same name lookup as the getter, so reads and writes hit the same entry.
		        var domainElementProperty = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "UseWorkingFolders");
				if (domainElementProperty == null) 
				{
						// The creation path always fires the update chain and calls Touch, even
						// for false. Setting false on an element without the property creates an
						// entry holding false; reads still return false, but handlers are
						// notified.
						domainElementProperty = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElementProperty();
						domainElementProperty.PropertyName = "UseWorkingFolders";
					    domainElementProperty.DomainElement = Instance;
						domainElementProperty.ValueAsBool = value;
						// The value is stored before handlers run, so a handler reading
						// UseWorkingFolders sees the new value.
						EntityUpdated("UseWorkingFolders");
						Instance.Touch();
					    return;
				}
				// ValueAsBool is nullable, so a stored null never equals the incoming value.
				// Stored null with false assigned writes false and notifies; stored true with true
				// assigned does nothing.
				if(!domainElementProperty.ValueAsBool.Equals(value))
				{
					domainElementProperty.ValueAsBool = value;
					EntityUpdated("UseWorkingFolders");
					// Touch runs only after a real change, so repeating an assignment with an
					// unchanged value neither notifies handlers nor touches the element.
					Instance.Touch();
				}
			}
		}

        [global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement),nameof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement.Owner))]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser ProjectUser
        {
            get
            {
                // Returns null instead of throwing when no element is wrapped; the setter likewise
                // ignores assignments in that case.
                if (Instance == null) return null;
                // The parent user is not stored by the wrapper; it is read from the element's
                // Parent through the typed accessor.
                return Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser>();
            }
            set
            {
                if (Instance == null) return;
                // Null clears the parent. A non-null user is assigned only when it differs from
                // the current parent, so setting the same user leaves Parent untouched.
                if (value == null) Instance.Parent = null;
                else if (Instance.Parent == null || !Instance.Parent.Equals(value)) Instance.Parent = value;
            }
        }

        /// <summary>
        /// Static lifecycle hook chain, shared across all instances and updated with the same
        /// atomic swap as the other hooks.
        /// </summary>
        private static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> _entityLifecycleUpdatedMethod;
        public static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod , value);}
        }
        public static void AddEntityLifecycleUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, FileProductDownloadSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        /// <summary>
        /// Runs the lifecycle chain with the session and this wrapper; nothing happens when no
        /// handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this);
        }

        /// <summary>
        /// Runs the same update chain as EntityUpdated with the given property name, and also does
        /// not call Touch.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
        }    

        }    
}
#endregion
