using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaViewData;
using System.ComponentModel;
using System.Collections.ObjectModel;


namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// This is the wrapper for entities of type BlockOperation.
	/// </summary>
	[DomainEntityWrapper( typeof(IDomainElement) )]
	public class BlockOperation : AbstractDomainEntityWrapper
	{
		public const string FullName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation";
		#region Fields

		private static Func<RiaSession,BlockOperation,String> _validationMethod;
		private static Action<RiaSession,BlockOperation,String> _updatedMethod;
		private static Action<RiaSession,BlockOperation> _savedMethod;
		private static Action<RiaSession,BlockOperation> _deletedMethod;
		private static Action<RiaSession,BlockOperation> _entityLifecycleUpdatedMethod;
		#endregion


		#region Properties

		/// <summary>
		/// Gets the RiaSession instance.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		///<summary>
		/// Gets the IDomainElement instance.
		/// </summary>
		public IDomainElement Instance { get; private set; }

		#endregion


		/// <summary>
		/// Returns the entity object used by this wrapper
		/// </summary>
		public override object GetInstance()
		{
			return Instance;
		}

		#region CommonBusinessEntity Management

		/// <summary>
		/// Gets an indicator for the transient entity state.
		/// </summary>
		public override bool IsEntityTransient
		{
			get { return Instance.IsEntityTransient; }
		}

		/// <summary>
		/// Gets an indicator for the persistent entity state.
		/// </summary>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		/// <summary>
		/// Gets an indicator for the deleted entity state.
		/// </summary>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		/// <summary>
		/// Gets the id property.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version fall back to 0 when no instance is present. The state flags above
			// dereference Instance directly, so they need it to be set.
			get { return Instance?.Id ?? default; }
		}

		/// <summary>
		/// Gets the version property.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance?.Version ?? default; }
		}

		#endregion

		#region Validation Management

		/// <summary>
		/// Gets the validation method.
		/// </summary>
		public static Func<RiaSession,BlockOperation,String> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange only makes the store atomic. The read in Add and the combine
			// that follows are separate steps, so two registrations running at once can lose one
			// of the handlers.
			private set { Interlocked.Exchange (ref _validationMethod, value); }
		}

		/// <summary>
		/// Adds the validation method.
		/// </summary>
		/// <param name="validationMethod">The method.</param>
		public static void AddValidationMethod(Func<RiaSession,BlockOperation,String> validationMethod)
		{
			// Delegate.Combine accepts a null on either side, so the first registration simply
			// stores the handler, and registering null leaves the list unchanged. The same handler
			// added twice runs twice.
			ValidationMethod = (Func<RiaSession,BlockOperation,String>)Delegate.Combine (ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes the validation method.
		/// </summary>
		/// <param name="validationMethod">The method.</param>
		public static void RemoveValidationMethod(Func<RiaSession,BlockOperation,String> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence only. Removing the last
			// handler leaves the field null, and removing a handler that was never added changes
			// nothing.
			ValidationMethod = (Func<RiaSession,BlockOperation,String>)Delegate.Remove (ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Validates this instance.
		/// </summary>
		/// <returns>A string containing the validation messages, or an empty string when valid.</returns>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var message = String.Empty;
				// Each registered validator is run separately so every message is kept, instead of
				// only the last return value that invoking the combined delegate would give.
				foreach (Func<RiaSession,BlockOperation,String> invocation in ValidationMethod.GetInvocationList().Cast<Func<RiaSession,BlockOperation,String>>())
				{
					// Messages are joined with a newline only after the first non-empty result. A
					// validator that returns an empty string adds nothing before it, but it can
					// still leave a blank line when it comes later. For example, results "A", ""
					// and "B" give "A", a newline, then "B".
					message += (String.IsNullOrEmpty (message) ? "" : Environment.NewLine) + invocation.Invoke (RiaSession, this);
				}

				// The result is empty when every validator returned an empty string, which callers
				// treat as valid.
				return message;
			}

			return String.Empty;
		}
		#endregion

		#region EntityUpdated Management

		/// <summary>
		/// Gets the updated method.
		/// </summary>
		public static Action<RiaSession,BlockOperation,String> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange (ref _updatedMethod, value); }
		}

		/// <summary>
		/// Adds the entity updated method.
		/// </summary>
		/// <param name="updatedMethod">The method.</param>
		public static void AddUpdatedMethod(Action<RiaSession,BlockOperation,String> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession,BlockOperation,String>)Delegate.Combine (UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes the entity updated method.
		/// </summary>
		/// <param name="updatedMethod">The method.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession,BlockOperation,String> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession,BlockOperation,String>)Delegate.Remove (UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Defines the instructions to run when the entity object necessitates to invoke the updated method.
		/// </summary>
		/// <param name="propertyName">The property name.</param>
		public override void EntityUpdated(string propertyName)
		{
			if(UpdatedMethod != null)
			{
				// The updated handlers run in registration order on the calling thread. An
				// exception in one handler stops the ones after it and reaches the setter that
				// made the change.
				UpdatedMethod.Invoke (RiaSession, this, propertyName);
			}
		}

		#endregion
		#region EntitySaved Management

		/// <summary>
		/// Gets the saved method.
		/// </summary>
		public static Action<RiaSession,BlockOperation> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange (ref _savedMethod, value); }
		}

		/// <summary>
		/// Adds the entity saved method.
		/// </summary>
		/// <param name="savedMethod">The method.</param>
		public static void AddSavedMethod(Action<RiaSession,BlockOperation> savedMethod)
		{
			SavedMethod = (Action<RiaSession,BlockOperation>)Delegate.Combine (SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes the entity saved method.
		/// </summary>
		/// <param name="savedMethod">The method.</param>
		public static void RemoveSavedMethod(Action<RiaSession,BlockOperation> savedMethod)
		{
			SavedMethod = (Action<RiaSession,BlockOperation>)Delegate.Remove (SavedMethod, savedMethod);
		}

		/// <summary>
		/// Defines the instructions to run when the entity object necessitates to invoke the saved method.
		/// </summary>
		public override void EntitySaved()
		{
			if(SavedMethod != null)
			{
				SavedMethod.Invoke (RiaSession, this);
			}
		}

		#endregion
		#region EntityDeleted Management

		/// <summary>
		/// Gets the deleted method.
		/// </summary>
		public static Action<RiaSession,BlockOperation> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange (ref _deletedMethod, value); }
		}

		/// <summary>
		/// Adds the entity deleted method.
		/// </summary>
		/// <param name="deletedMethod">The method.</param>
		public static void AddDeletedMethod(Action<RiaSession,BlockOperation> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession,BlockOperation>)Delegate.Combine (DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes the entity deleted method.
		/// </summary>
		/// <param name="deletedMethod">The method.</param>
		public static void RemoveDeletedMethod(Action<RiaSession,BlockOperation> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession,BlockOperation>)Delegate.Remove (DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Defines the instructions to run when the entity object necessitates to invoke the deleted method.
		/// </summary>
		public override void EntityDeleted()
		{
			if(DeletedMethod != null)
			{
				DeletedMethod.Invoke (RiaSession, this);
			}
		}

		#endregion

		#region EntityLifecycleUpdated Management

		/// <summary>
		/// Gets the EntityLifecycleUpdatedMethod method.
		/// </summary>
		public static Action<RiaSession,BlockOperation> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange (ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Adds the entity EntityLifecycleUpdatedMethod method.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The method.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession,BlockOperation> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession,BlockOperation>)Delegate.Combine (EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes the entity EntityLifecycleUpdatedMethod method.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The method.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession,BlockOperation> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession,BlockOperation>)Delegate.Remove (EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Defines the instructions to run when the entity object necessitates to invoke the EntityLifecycleUpdatedMethod method.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if(EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod.Invoke (RiaSession, this);
			}
		}
		#endregion

		/// <summary>
		/// Gets or sets the Name. [Mandatory] [Insertable] [Updatable]
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		/// <summary>
		/// Gets or sets the StereoType. [Insertable] [Updatable] [Subsets]
		/// </summary>
		[Subsets (typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		/// <summary>
		/// Gets or sets the AllProperties. [ReadOnly] [Insertable] [Removable] [Subsets]
		/// </summary>
		[Subsets (typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
		}

		/// <summary>
		/// Add the item to the AllProperties collection..
		/// </summary>
		/// <param name="item">The item to add.</param>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Removes the item to the AllProperties collection..
		/// </summary>
		/// <param name="item">The item to remove.</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Initializes a new instance wrapping a newly created entity.
		/// </summary>
		/// <param name="session">The session.</param>
		public BlockOperation(RiaSession session)
		{
			if(session == null)
			{
				throw new ArgumentNullException("session");
			}

			this.RiaSession = session;
			
			// The entity created here starts out transient, and it is tagged with this wrapper's
			// subtype name so that lookups filtering on SubtypeName, such as Block and
			// PortBlockOperationRships on other wrappers, can find it.
			Instance = new IDomainElement();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockOperation";
		}

		/// <summary>
		/// Initializes a new instance wrapping the given entity.
		/// </summary>
		/// <param name="session">The session.</param>
		/// <param name="instance">The entity instance.</param>
		public BlockOperation(RiaSession session, IDomainElement instance)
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

			// The entity is unproxied before it is stored, so that Instance and the Equals
			// comparisons in the setters work against the underlying entity and not a proxy around
			// it.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}
		
		#region Management of Dynamic Properties


		/// <summary>
		/// Gets or sets the Description.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
                string result = "";
				// Only the first property named "Description" is read, so any duplicates with that
				// name are ignored. A missing property and a null RTF value both read as an empty
				// string.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (prop != null && prop.ValueAsRtf != null)
				{
					result = prop.ValueAsRtf;
				}

				return result;				
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (prop == null)
				{
					// The new property is linked to the element through DomainElement. It is never
					// added to a collection in this code, so that link is what makes it belong to
					// the element.
					prop = new IDomainElementProperty();
					prop.PropertyName = "Description";
					prop.DomainElement = Instance;
					prop.ValueAsRtf = value;

					// Listeners are notified and the entity is touched whenever the property is
					// created, even when the new value is null or empty.
					EntityUpdated("Description");
					Instance.Touch();
				}
				else if (prop.ValueAsRtf != value)
				{
					prop.ValueAsRtf = value;
					EntityUpdated("Description");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets the Declaration.
		/// </summary>
		[DomainElementProperty]
		public string Declaration
		{
			get
			{
                string result = "";
				// This works like Description, but it stores plain text in ValueAsString instead
				// of RTF.
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Declaration");
                if (prop != null && prop.ValueAsString != null)
				{
					result = prop.ValueAsString;
				}

				return result;				
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Declaration");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "Declaration";
					prop.DomainElement = Instance;
					prop.ValueAsString = value;

					EntityUpdated("Declaration");
					Instance.Touch();
				}
				else if (prop.ValueAsString != value)
				{
					prop.ValueAsString = value;
					EntityUpdated("Declaration");
					Instance.Touch();
				}
			}
		}

		#endregion Management of Dynamic Properties


		/// <summary>
		/// Gets or sets the Block. [Mandatory] [Insertable] [Updatable] [Readable] [Subsets]
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
		public virtual Block Block
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var result = Instance.GetParentAs<IDomainElement>();
				// A parent is returned only if its subtype name matches Block, so an element owned
				// by some other kind of parent reads as having no Block.
				if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
				{
					return new Block(RiaSession, result);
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
					Instance.Parent = null;
				}
				else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}

		/// <summary>
		/// Gets or sets the PortBlockOperationRships. [Insertable] [Updatable] [Deletable] [Readable] [Subsets]
		/// </summary>
		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship")]
		public virtual IList<PortBlockOperationRship> PortBlockOperationRships
		{
			get
			{
				IList<PortBlockOperationRship> result = new List<PortBlockOperationRship>();
				if (Instance == null)
				{
					return result;
				}

				// Only client dependencies tagged with the port relationship subtype are included.
				// Each call builds a new list of new wrappers, so adding to or removing from the
				// returned list does not change the model.
				foreach (var element in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortBlockOperationRship"))
				{
					result.Add(new PortBlockOperationRship(RiaSession, element));
				}

				return result;
			}
		}

		/// <summary>
		/// Invoke updated methods.
		/// </summary>
		/// <param name="propertyName">Name of the property calling the updated methods.</param>
		public override void InvokeUpdatedMethods(String propertyName)
		{
			// This call runs the same handlers as EntityUpdated, and it does so without going
			// through that override.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}


		/// <summary>
		/// Gets the DescriptionAsPlainText.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public string DescriptionAsPlainText
		{
			get
			{
				var wrappedEntity = Instance;
				if (wrappedEntity == null)
				{
					return null;
				}
				// Plain text is derived from the stored "Description" RTF. It returns null when
				// there is no instance, while Description returns an empty string in that case.
				return wrappedEntity.GetDomainPropertyValueAsPlainText("Description");
			}
		}
		/// <summary>
		/// Gets or sets the ParentAsPattern. [ReadOnly] [Insertable] [Updatable] [Readable] [Subsets]
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				// Block and ParentAsPattern share the same Parent slot, so setting one of them
				// replaces the other.
				return Instance.GetParentAs<Pattern>();
			}
			set
			{
				if (Instance == null)
				{
					return;
				}

				if (value == null)
				{
					Instance.Parent = null;
				}
				else if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the Request. [Deletable] [DomainElementType(typeof(IDomainElementProperty))]
		/// </summary>
		[DomainElementProperty (typeof(IDomainElementProperty))]
		public virtual FileProduct Request
		{
		    get 
			{
				if (Instance == null)
				{
					return null;
				}

				var result = (Instance.GetDomainProperty("Request")?.ValueAsReference as FileProduct);
				if (result == null)
				{
					return null;
				}

				return result;
			}
		    set 
			{
				if (Instance == null)
				{
					return;
				}
				
				// The file reference is stored as a named domain property. Setting it to null
				// removes that property entirely rather than storing null in it.
				var prop = Instance.GetDomainProperty("Request");
				var newValue = value;
				// Remove value if new value is null
				if (newValue == null)
				{
					if (prop != null)
					{
				        prop.Remove();
						EntityUpdated("Request");
						Instance.Touch();
					}

					// Clearing a reference that was never set does nothing and raises no update.
					return;
				}
				else
				{
				    // New value is not null
					if (prop == null)
					{
						prop = new IDomainElementProperty { PropertyName = "Request", DomainElement = Instance };
					}
					// Setting the same reference again returns early, so no update is raised and
					// the entity is not touched. A property created just above is still attached
					// to the element even in that case.
					if (prop.ValueAsReference != null && prop.ValueAsReference.Equals(newValue))
					{
						return;
					}
					
					prop.ValueAsReference = newValue;
					EntityUpdated("Request");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets the Response. [Deletable] [DomainElementType(typeof(IDomainElementProperty))]
		/// </summary>
		[DomainElementProperty (typeof(IDomainElementProperty))]
		public virtual FileProduct Response
		{
		    get 
			{
				if (Instance == null)
				{
					return null;
				}

				// This works like Request, but it is keyed by "Response".
				var result = (Instance.GetDomainProperty("Response")?.ValueAsReference as FileProduct);
				if (result == null)
				{
					return null;
				}

				return result;
			}
		    set 
			{
				if (Instance == null)
				{
					return;
				}
				
				var prop = Instance.GetDomainProperty("Response");
				var newValue = value;
				// Remove value if new value is null
				if (newValue == null)
				{
					if (prop != null)
					{
				        prop.Remove();
						EntityUpdated("Response");
						Instance.Touch();
					}

					return;
				}
				else
				{
				    // New value is not null
					if (prop == null)
					{
						prop = new IDomainElementProperty { PropertyName = "Response", DomainElement = Instance };
					}
					if (prop.ValueAsReference != null && prop.ValueAsReference.Equals(newValue))
					{
						return;
					}
					
					prop.ValueAsReference = newValue;
					EntityUpdated("Response");
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets the SourceCode. [Deletable] [DomainElementType(typeof(IDomainElementProperty))]
		/// </summary>
		[DomainElementProperty (typeof(IDomainElementProperty))]
		public virtual FileProduct SourceCode
		{
		    get 
			{
				if (Instance == null)
				{
					return null;
				}

				// This works like Request, but it is keyed by "SourceCode".
				var result = (Instance.GetDomainProperty("SourceCode")?.ValueAsReference as FileProduct);
				if (result == null)
				{
					return null;
				}

				return result;
			}
		    set 
			{
				if (Instance == null)
				{
					return;
				}
				
				var prop = Instance.GetDomainProperty("SourceCode");
				var newValue = value;
				// Remove value if new value is null
				if (newValue == null)
				{
					if (prop != null)
					{
				        prop.Remove();
						EntityUpdated("SourceCode");
						Instance.Touch();
					}

					return;
				}
				else
				{
				    // New value is not null
					if (prop == null)
					{
						prop = new IDomainElementProperty { PropertyName = "SourceCode", DomainElement = Instance };
					}
					if (prop.ValueAsReference != null && prop.ValueAsReference.Equals(newValue))
					{
						return;
					}
					
					prop.ValueAsReference = newValue;
					EntityUpdated("SourceCode");
					Instance.Touch();
				}
			}
		}
	}
}
