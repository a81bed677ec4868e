namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    /// <summary>
    /// This wraps the domain entity IAbstractUniqueEdgePart
    /// </summary>
	[DomainEntityWrapper(typeof(IAbstractUniqueEdgePart))]
	public class GoalOrUniquePart : AbstractDomainEntityWrapper
	{
		#region private members

		private static Func<RiaSession, GoalOrUniquePart, string> _validationMethod;
		private static Action<RiaSession, GoalOrUniquePart, string> _updatedMethod;
		private static Action<RiaSession, GoalOrUniquePart> _deletedMethod;
		private static Action<RiaSession, GoalOrUniquePart> _savedMethod;
		private static Action<RiaSession, GoalOrUniquePart> _entityLifecycleUpdatedMethod;

		#endregion

		#region constructor

		/// <summary>
		/// Gets the RiaSession property.
		/// </summary>
		/// <value>The RiaSession property.</value>
		protected RiaSession RiaSession
		{
			// The session is fixed at construction. Wrappers created by the navigation getters
			// reuse this session.
			get;
			private set;
		}

		/// <summary>
		/// Gets the Instance property.
		/// </summary>
		/// <value>The Instance property.</value>
		public IAbstractUniqueEdgePart Instance
		{
			// Instance is set only by the constructors, which never leave it null.
			get;
			private set;
		}

		/// <summary>
		/// Returns the domain entity instance for this wrapper class
		/// </summary>
		/// <returns>IAbstractUniqueEdgePart</returns>
        public override object GetInstance()
        {
            return Instance;
        }

		/// <summary>
		/// Gets the IsEntityTransient property.
		/// </summary>
		/// <value>The IsEntityTransient property.</value>
		public override bool IsEntityTransient => Instance.IsEntityTransient;

		/// <summary>
		/// Gets the IsEntityPersistent property.
		/// </summary>
		/// <value>The IsEntityPersistent property.</value>
		public override bool IsEntityPersistent => Instance.IsEntityPersistent;

		/// <summary>
		/// Gets the IsEntityDeleted property.
		/// </summary>
		/// <value>The IsEntityDeleted property.</value>
		public override bool IsEntityDeleted => Instance.IsEntityDeleted;

		#endregion

		#region properties

		/// <summary>
		/// Gets the Property Id.
		/// The value will be updated via Core.Entities.IElement.Id
		/// </summary>
		/// <value>long</value>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// When there is no instance, Id and Version read as 0 and do not throw. Name and
				// StereoType below have no such guard.
				return (this.Instance != null) ? this.Instance.Id : 0;
			}
		}

		/// <summary>
		/// Gets\Sets the Property Version.
		/// The value will be updated via Core.Entities.IElement.Version
		/// </summary>
		/// <value>long</value>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				return (this.Instance != null) ? this.Instance.Version : 0;
			}
		}

		/// <summary>
		/// Gets\Sets the Property Name.
		/// The value will be updated via Core.Entities.IElement.Name
		/// </summary>
		/// <value>string</value>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				// This reads straight through to the entity, so it fails if no instance is set.
				return this.Instance.Name;
			}
			set
			{
				this.Instance.Name = value;
			}
		}

		/// <summary>
		/// Gets\Sets the Property StereoType.
		/// The value will be updated via Core.Entities.IElement.StereoType
		/// </summary>
		/// <value>IStereoType</value>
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
		/// Gets the Property AllProperties.
		/// The value will be updated via Core.Entities.IElement.AllProperties
		/// </summary>
		/// <value>ReadOnlyCollection<IProperty></value>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				return this.Instance.AllProperties;
			}
		}

		/// <summary>
		/// Since AllProperties is a ReadOnlyCollection it can only be changed by the following methods:
		/// AddItemToAllProperties().
		/// RemoveItemFromAllProperties().
		/// This method provides a way to add new "items" to the Instance.AllProperties collection 
		/// </summary>
		/// <param name="item">the item to be added to the AllProperties collection</param>
		public void AddItemToAllProperties(IProperty item)
		{
			// Changes go through the entity's own methods, because AllProperties is exposed
			// read-only.
			this.Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Since AllProperties is a ReadOnlyCollection it can only be changed by the following methods:
		/// AddItemToAllProperties().
		/// RemoveItemFromAllProperties().
		/// This method provides a way to remove an "items" from the Instance.AllProperties collection 
		/// </summary>
		/// <param name="item">the item to be removed to the AllProperties collection</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}

  
 #endregion

		#region constructor

		/// <summary>
		/// Initializes a new instance of the <see cref="GoalOrUniquePart" /> class.
		/// </summary>
		/// <param name="session">The rialtio session object</param>
		/// <param name="instance">The domain entity instance to be wrapped</param>
		public GoalOrUniquePart(RiaSession session, IAbstractUniqueEdgePart instance)
		{
            // Both arguments are required, because every property and handler dereferences them.
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

			if (instance == null)
			{
				throw new ArgumentNullException(nameof(instance));
			}

			RiaSession = session;
			// The stored instance is the unproxied entity. Equality checks in the setters below
			// compare against this object, not a session proxy.
			Instance = EntityService.UnproxyEntity<IAbstractUniqueEdgePart>(session, instance);
		}
	  
		/// <summary>
		/// initialize a new instance of the <see cref="GoalOrUniquePart"> class
		/// </summary>
		/// <param name="session">The rialtio session object</param>
		public GoalOrUniquePart(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException(nameof(session));
			}

			this.RiaSession = session;
			// A wrapper built this way starts with a fresh entity, not one loaded through the
			// session.
			Instance = new IAbstractUniqueEdgePart();
			// This subtype string is the marker the typed getters compare against. It must equal
			// this class's full name, or navigation from other wrappers will return null for this
			// part.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrUniquePart";
		}
  
 
		/// <summary>
		/// Gets\Sets the Semantic Element of the wrapped diagram element.
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship")]
		public virtual GoalOrRelationship GoalOrRelationship
		{
			get
			{
				if (this.Instance == null) 
				{	
					return null;
				}

				var subsetInstance = this.Instance.GetSemanticElementAs<IDomainDependency>();

				// A semantic element of any other subtype is reported as null, not as a
				// wrong-typed wrapper. Every call builds a new wrapper, so two reads are not the
				// same object.
				if(subsetInstance != null && subsetInstance.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrRelationship")
				{
					return new GoalOrRelationship(this.RiaSession, subsetInstance);
				}

				return null;
			}
			set
			{
                if (Instance == null)
                {
                    return;
                }

                // Assigning null clears the link on the entity.
                if (value == null)
                {
                    this.Instance.SemanticElement = null;
                }
                else if (this.Instance.SemanticElement == null || (!this.Instance.SemanticElement.Equals(value.Instance)))
 				{				
 					this.Instance.SemanticElement = value.Instance;
 				}
			}
		}
	  
		/// <summary>
		/// Gets\Sets the Previous Shared Part of the wrapped diagram element.
		/// </summary>
		[Subsets(typeof(IAbstractUniqueEdgePart), "PreviousSharedPart", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart")]
		public virtual GoalOrSharedPart PreviousGoalOrSharedPart
		{
			get
			{
				var subsetInstance = this.Instance?.PreviousSharedPart;
				if(subsetInstance == null) 
				{
					return null;
				}

				var entity = subsetInstance;
				if (entity == null)
				{
					entity = EntityService.QueryEntity<IAbstractSharedEdgePart>(this.RiaSession, subsetInstance.Id);
				}

				// The previous shared part is wrapped only when its subtype string marks it as an
				// "or" shared part. Otherwise the getter returns null.
				if(entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalOrSharedPart")
				{
					return new GoalOrSharedPart(this.RiaSession, entity);
				}

				return null;
			}
			set
			{
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.PreviousSharedPart = null;
                }
                else if (this.Instance.PreviousSharedPart == null || (!this.Instance.PreviousSharedPart.Equals(value.Instance)))
 				{				
 					this.Instance.PreviousSharedPart = value.Instance;
 				}
			}
		}
	  
		/// <summary>
		/// Gets\Sets the Unique Element of the wrapped diagram element.
		/// </summary>
		public virtual GoalNode UniqueGoalNode
		{
			get
			{
				var subsetInstance = this.Instance?.UniqueElement;
				if(subsetInstance == null) 
				{
					return null;
				}

				// When the unique element is not a diagram node, it is looked up again by Id as
				// one. The subtype test below still decides whether a GoalNode is returned.
				var entity = subsetInstance as IAbstractDiagramNode;
				if (entity == null)
				{
					// This is a session query, so reading the property can cost a lookup. It can
					// also yield null if the Id has no diagram node.
					entity = EntityService.QueryEntity<IAbstractDiagramNode>(this.RiaSession, subsetInstance.Id);
				}

				// A node of another subtype gives null, not an exception.
				if(entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode")
				{
					return new GoalNode(this.RiaSession, entity);
				}

				return null;
			}
			set
			{
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    this.Instance.UniqueElement = null;
                }
                else if (this.Instance.UniqueElement == null || (!this.Instance.UniqueElement.Equals(value.Instance)))
 				{				
 					this.Instance.UniqueElement = value.Instance;
 				}
			}
		}


		#endregion

		#region Validate
		/// <summary>
		/// This method will invoke all Validate-methods related to GoalOrUniquePart
		/// and MUST be called within the OnValidate() event handler for the GoalOrUniquePart
		/// @see GoalOrUniquePartValidation.cs for available Validate-methods
		/// </summary>
		/// <returns>The concatenated error message that is returned from the Validate-methods</returns>
		public override string Validate()
		{
            // With no handler registered, validation yields an empty string, which callers read as
            // no error.
            if (ValidationMethod != null)
			{
				string result = string.Empty;
				// Each handler is called on its own through GetInvocationList. Invoking the
				// combined delegate directly would return only the last handler's string and drop
				// the other messages.
				foreach (Func<RiaSession, GoalOrUniquePart, string> handler in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, GoalOrUniquePart, string>>())
				{
					// The messages are joined with a line break between them.
					result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + handler(this.RiaSession, this);
				}

				return result;
			}

			return string.Empty;
		}

		/// <summary>
		/// Gets\Sets the func method which governs validations that are performed within the OnValidate() event handler for the wrapped GoalOrUniquePart.
		/// Dynamically composed from implementations of static AddValidationMethod methods. 
		/// @see GoalOrUniquePartValidation.cs for available Validate-methods
		/// </summary>
		public static Func<RiaSession, GoalOrUniquePart, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}

			private set
			{
				// The delegate fields hold immutable multicast delegates. Add and Remove build a
				// new delegate and swap the reference in. A caller that has already read the old
				// reference keeps invoking the old handler list.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		#endregion

		#region Update

		/// <summary>
		/// This is the entity update event handler.
		/// This method will invoke all dynamically attached Update-methods
		/// and MUST be called within the OnComponentPropertyChanged(PropertyChangedEventArgs args) event handler for the GoalOrUniquePart
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// All update handlers run in registration order with the changed property's name.
				// An exception in one stops the rest.
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// Gets\Sets the func method which governs updates to the wrapped GoalOrUniquePart.
		/// Dynamically composed from implementations of static AddUpdateMethod methods. 
		/// </summary>
		public static Action<RiaSession, GoalOrUniquePart, string> UpdatedMethod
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
 
		#endregion

		#region Deleted
		/// <summary>
		/// This is the entity deleted event handler.
		/// This method will invoke all dynamically attached deleted-methods
		/// and MUST be called within the OnDeletingEntity() event handler for the GoalOrUniquePart
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				// Deleted handlers receive the wrapper while the entity is being deleted.
				DeletedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// Gets\Sets the func method which governs deleted-acttions that are performed on the wrapped GoalOrUniquePart.
		/// Dynamically composed from implementations of static AddDeletedMethod methods. 
		/// </summary>
		public static Action<RiaSession, GoalOrUniquePart> DeletedMethod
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

		#endregion

		#region STATIC MEMBERS


 		/// <summary>
		/// Adds a static method that governs validations to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="validationMethod">The static method that governs validations</param>
        public static void AddValidationMethod(Func<RiaSession, GoalOrUniquePart, string> validationMethod)
		{
            // Delegate.Combine with a null first argument returns just the new handler. So the
            // first registration needs no special case, and adding the same method twice runs it
            // twice.
            ValidationMethod = (Func<RiaSession, GoalOrUniquePart, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes a static method that governs validations to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="validationMethod">The static method that governs validations</param>
        public static void RemoveValidationMethod(Func<RiaSession, GoalOrUniquePart, string> validationMethod)
		{
            // Delegate.Remove drops the last matching registration only. It returns null once
            // nothing is left, which is why every invoker checks for null first. Removing a method
            // that was never added leaves the list unchanged.
            ValidationMethod = (Func<RiaSession, GoalOrUniquePart, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Adds a static method that governs updates to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="UpdatedMethod">The static method that governs updates</param>
        public static void AddUpdatedMethod(Action<RiaSession, GoalOrUniquePart, string> updatedMethod)
		{
            UpdatedMethod = (Action<RiaSession, GoalOrUniquePart, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes a static method that governs updates to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="UpdatedMethod">The static method that governs updates</param>
        public static void RemoveUpdatedMethod(Action<RiaSession, GoalOrUniquePart, string> updatedMethod)
		{
            UpdatedMethod = (Action<RiaSession, GoalOrUniquePart, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#endregion

		#region Save 

		/// <summary>
		/// This is the entity saved event handler.
		/// This method will invoke all dynamically attached Save-methods
		/// and MUST be called within the OnSavedEntity() event handler for the GoalOrUniquePart
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				// Saved handlers run in registration order. An exception in one stops the ones
				// after it.
				SavedMethod(this.RiaSession, this);
			}
		}

		/// <summary>
		/// Gets\Sets the func method which governs Save-acttions that are performed on the wrapped GoalOrUniquePart.
		/// Dynamically composed from implementations of static AddSavedMethod methods. 
		/// </summary>
		public static Action<RiaSession, GoalOrUniquePart> SavedMethod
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
		
		/// <summary>
		/// Adds a static method that governs saved events to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="savedMethod">The static method that governs saved events</param>
        public static void AddSavedMethod(Action<RiaSession, GoalOrUniquePart> savedMethod)
		{
            SavedMethod = (Action<RiaSession, GoalOrUniquePart>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes a static method that governs saved events to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="savedMethod">The static method that governs saved events</param>
        public static void RemoveSavedMethod(Action<RiaSession, GoalOrUniquePart> savedMethod)
		{
            SavedMethod = (Action<RiaSession, GoalOrUniquePart>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Adds a static method that governs deleted-acttions to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="DeletedMethod">The static method that governs deleted-acttions</param>
        public static void AddDeletedMethod(Action<RiaSession, GoalOrUniquePart> deletedMethod)
		{
            DeletedMethod = (Action<RiaSession, GoalOrUniquePart>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes a static method that governs deleted-acttions to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="DeletedMethod">The static method that governs deleted-acttions</param>
        public static void RemoveDeletedMethod(Action<RiaSession, GoalOrUniquePart> deletedMethod)
		{
            DeletedMethod = (Action<RiaSession, GoalOrUniquePart>)Delegate.Remove(DeletedMethod, deletedMethod);
		}


		#endregion


		#region EntityLifecycleUpdated


		/// <summary>
		/// Gets\Sets the func method which governs EntityLifecycleUpdated-acttions that are performed when the wrapped GoalOrUniquePart's Lifecycle has been changed.
		/// Dynamically composed from implementations of static AddEntityLifecycleUpdatedMethod methods. 
		/// </summary>
		public static Action<RiaSession, GoalOrUniquePart> EntityLifecycleUpdatedMethod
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

		/// <summary>
		/// Adds a static method that governs EntityLifecycleUpdated-acttions to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="EntityLifecycleUpdatedMethod">The static method that governs EntityLifecycleUpdated-acttions</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, GoalOrUniquePart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalOrUniquePart>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes a static method that governs EntityLifecycleUpdated-acttions to the wrapped GoalOrUniquePart.
		/// </summary>
		/// <param name="EntityLifecycleUpdatedMethod">The static method that governs EntityLifecycleUpdated-acttions</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, GoalOrUniquePart> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, GoalOrUniquePart>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// This is the entity lifecycle updated event handler. 
		/// This method will invoke all dynamically attached lifecycle updated-methods
		/// and MUST be called within the OnLifecycleUpdated() event handler for the GoalOrUniquePart
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// Lifecycle handlers get only the session and the wrapper, with no detail of what
				// changed.
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}

		#endregion
		public override void InvokeUpdatedMethods(string propertyName)
		{
            // This invokes the same update handlers as EntityUpdated, so callers of either method
            // see identical effects.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        }

}
