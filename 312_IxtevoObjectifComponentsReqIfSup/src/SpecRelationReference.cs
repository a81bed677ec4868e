/*
 * Wraps one IDomainDependency and exposes its name, stereotype, properties, owning RelationGroup,
 * source RelationGroup and target dependency as properties that read and write straight through to
 * the wrapped instance. The base wrapper's hooks for validation, update, save, delete and
 * lifecycle change are forwarded to static delegate chains, which any code can extend through the
 * Add and Remove methods, so every registered handler runs for every instance. Relation-group
 * links are only returned when the linked element carries the RelationGroup subtype tag, the same
 * kind of tag the creating constructor writes into its own instance.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers
{
    using System;
	using System.Linq;
    using System.Threading;
    using System.Collections.ObjectModel;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;

	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class SpecRelationReference : AbstractDomainEntityWrapper
	{
		#region methods
		#region Validators
		/// <summary>
		/// Static backing store for the validation chain, so handlers registered here apply to
		/// every SpecRelationReference, not to one instance or session.
		/// </summary>
		private static Func<RiaSession, SpecRelationReference, String> _validationMethod;

		protected RiaSession RiaSession { get; private set; }

		public IDomainDependency Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        public override bool IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

		#region Id

		[DomainElementInstanceProperty]
		public Int64 Id
		{
			// A wrapper without an instance reports 0 for Id and Version.
			get { return (Instance != null ? Instance.Id : 0); }
		}

		#endregion

		#region Version

		[DomainElementInstanceProperty]
		public Int64 Version
		{
			get { return (Instance != null ? Instance.Version : 0); }
		}
		#endregion

		public override String Validate()
		{
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Each handler is invoked separately, so every message is kept rather than only
                // the last return value a direct call would give. Example: handlers returning "A"
                // and "B" give "A", newline, "B"; if the first returns an empty string, the result
                // is still empty when the second runs, so its message has no leading newline.
                foreach (Func<RiaSession, SpecRelationReference, string> @delegate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SpecRelationReference, string>>())
                {
                    // The messages are joined with a line break between them.
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + @delegate(this.RiaSession, this);
                }
                return result;
            }
            return string.Empty;
		}

		public static Func<RiaSession, SpecRelationReference, String> ValidationMethod
		{
			get { return _validationMethod; }
			private set
			{
				// Every setter stores the new delegate with Interlocked.Exchange; Add and Remove
				// first build the extended or reduced chain from the current value, then store it
				// through this setter.
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<RiaSession, SpecRelationReference, String> validationMethod)
        {
			// Combining appends the handler, so a handler added twice runs twice per event.
			ValidationMethod += validationMethod;
        }

        public static void RemoveValidationMethod(Func<RiaSession, SpecRelationReference, String> validationMethod)
        {
			// Removal drops the last occurrence of the handler, does nothing if it is absent, and
			// leaves the property null once the chain is empty, which is why each invoker checks
			// for null.
			ValidationMethod -= validationMethod;
        }
		#endregion

		#region Updated
		private static Action<RiaSession, SpecRelationReference, string> _updatedMethod;

        public override void EntityUpdated(string propertyName)
        {
            // Handlers receive this wrapper's session, the wrapper itself and the name of the
            // changed property.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

		public static Action<RiaSession, SpecRelationReference, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<RiaSession, SpecRelationReference, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, SpecRelationReference, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}
		#endregion

		#region Saved
		private static Action<RiaSession, SpecRelationReference> _savedMethod;

        public override void EntitySaved()
        {
            // Saved and deleted handlers take no property name and run with whatever chain is
            // registered at the moment of the call.
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

		public static Action<RiaSession, SpecRelationReference> SavedMethod
		{
			get { return _savedMethod; }
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<RiaSession, SpecRelationReference> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		public static void RemoveSavedMethod(Action<RiaSession, SpecRelationReference> savedMethod)
		{
			SavedMethod -= savedMethod;
		}
		#endregion

		#region Deleted
		private static Action<RiaSession, SpecRelationReference> _deletedMethod;

        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

		public static Action<RiaSession, SpecRelationReference> DeletedMethod
		{
			get { return _deletedMethod; }
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<RiaSession, SpecRelationReference> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		public static void RemoveDeletedMethod(Action<RiaSession, SpecRelationReference> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}
		#endregion

		#region Name

		[DomainElementInstanceProperty]
		public String Name 
		{
			// Name, StereoType and the property collection pass straight through, so changes land
			// on the wrapped domain element itself.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}
		#endregion

        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType 
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        [Subsets(typeof(IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties 
        {
            get { return Instance.AllProperties; }
        }

        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

		/// <summary>
		/// Creates a fresh domain dependency and tags it with this wrapper's full type name as
		/// SubtypeName; subtype filters such as the package queries compare against exactly this
		/// tag.
		/// </summary>
		public SpecRelationReference(RiaSession session)
		{
		    if (session == null)
		    {
		        throw new ArgumentNullException("session");
		    }

		    // Create a new domain dependency element
		    this.RiaSession = session;
			Instance = new IDomainDependency();
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecRelationReference";
		}

		public SpecRelationReference(RiaSession session, IDomainDependency instance)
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
			// The stored instance is whatever EntityService.UnproxyEntity returns for this
			// session, not necessarily the object passed in, and its SubtypeName is not checked.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
		public virtual RelationGroup RelationGroup 
		{
			// Wraps the parent only if its SubtypeName exactly equals RelationGroup's full name;
			// no parent or a parent of another subtype yields null. Each read builds a new
			// RelationGroup wrapper.
			get
			{
				// Check existence
                if (Instance == null)
                {
					return null;
                }

				// Retrieve
                IDomainElement result = Instance.GetParentAs<IDomainElement>();

				// Return wrapper
				return ((result != null) && (result.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup") ? new RelationGroup(RiaSession, result) : null);
			}
			// Null clears the owner; otherwise the parent is compared by Equals with the group's
			// wrapped instance and written only when it differs, so assigning the current group
			// again leaves Parent untouched.
			set
			{
				// Stop if no instance
                if (Instance == null)
                {
					return;
                }
				
				// Update
                if (value == null)
                {
                    Instance.Parent = null;
                }
                else if ((Instance.Parent == null) || (! Instance.Parent.Equals(value.Instance)))
                {
                    Instance.Parent = value.Instance;
                }
			}
		}

        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup")]
		public virtual RelationGroup SourceRelationGroup 
		{
			// Same pattern as RelationGroup, applied to the dependency's client element, which
			// forms the source end.
			get
			{
				// Check existence
                if (Instance == null)
                {
					return null;
                }

				// Retrieve
                IDomainElement result = Instance.GetClientElementAs<IDomainElement>();

				// Return wrapper
				return ((result != null) && (result.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.RelationGroup") ? new RelationGroup(RiaSession, result) : null);
			}
			set
			{
				// Stop if no instance
                if (Instance == null)
                {
					return;
                }
				
				// Update
                if (value == null)
                {
                    Instance.ClientElement = null;
                }
                else if ((Instance.ClientElement == null) || (! Instance.ClientElement.Equals(value.Instance)))
                {
                    Instance.ClientElement = value.Instance;
                }
			}
		}

        [Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual IDomainDependency TargetDomainDependency 
		{
			// The target end comes back as a raw IDomainDependency with no SubtypeName check and
			// no wrapper.
			get
			{
				// Check existence
                if (Instance == null)
                {
					return null;
                }

				// Retrieve
                return Instance.GetServerElementAs<IDomainDependency>();
			}
			// The value is a plain dependency, so it is compared and stored directly instead of
			// through a wrapper's Instance.
			set
			{
				// Stop if no instance
                if (Instance == null)
                {
					return;
                }
				
				// Update
                if (value == null)
                {
                    Instance.ServerElement = null;
                }
                else if ((Instance.ServerElement == null) || (! Instance.ServerElement.Equals(value)))
                {
                    Instance.ServerElement = value;
                }
			}
		}
		#endregion

		#region EntityLifecycle
		private static Action<RiaSession, SpecRelationReference> _entityLifecycleUpdatedMethod;

		public static Action<RiaSession, SpecRelationReference> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SpecRelationReference> entityLifecycleUpdatedMethod)
        {
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SpecRelationReference> entityLifecycleUpdatedMethod)
        {
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Lifecycle handlers form a separate chain from update handlers and get no property name.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

		public override void InvokeUpdatedMethods(string propertyName)
		{
		    // Runs the same update chain as EntityUpdated, using a null-conditional call in place
		    // of the explicit check.
		    UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
		#endregion
	}
}
