using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
	/// <summary>
	/// A wrapper for the IDomainElement that represents the settings of the select target and stereo type dialog.
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainElement))]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
	[RemovableEntity(RemovableEntityKind.RemovableEntity, SemanticElementReferenceKind.None)]
	public class SelectTargetAndStereoTypeSettings : AbstractDomainEntityWrapper
	{
	#region members

		/// <summary>
		/// The current RiaSession.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// The current instance of the Domain Element to be wrapped.
		/// </summary>
		public IDomainElement Instance { get; private set; }

	#endregion
	#region methods

		/// <summary>
		/// Returns the instance this entity is wrapping.
		/// </summary>
		/// <returns>The wrapped IDomainElement instance.</returns>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Gets an indicator trasient state of the element.
		/// </summary>
		public override bool IsEntityTransient
		{
			// Reads the wrapped element directly, with no null check, unlike Id and Version.
			get { return Instance.IsEntityTransient; }
		}

		/// <summary>
		/// Gets an indicator persistent state of the element.
		/// </summary>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		/// <summary>
		/// Gets an indicator deleted state of the element.
		/// </summary>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		/// <summary>
		/// Gets the id of Instance. 
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// Reports 0 when no element is wrapped, so 0 also stands for "no element".
				if (this.Instance != null)
					return this.Instance.Id;
				return 0;
			}
		}

		/// <summary>
		/// Gets Version of the element.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				if (this.Instance != null)
					return this.Instance.Version;
				return 0;
			}
		}

		/// <summary>
		/// Validation method of this entity.
		/// </summary>
		/// <returns>Returns an empty string if it validates, otherwhise it describes the validation problem(s) encountered.</returns>
		public override string Validate()
		{
			//return validation method that has been set via static method ValidationMethod in this class (can be null)
			if (ValidationMethod != null)
			{
				string validationErrors = string.Empty;
				//this is done because somebody might have added more then just 1 method as delegates
				foreach (var v in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, SelectTargetAndStereoTypeSettings, String>>())
				{
					var errors = v(RiaSession, this);
					//add a newline on every new validation problem
					validationErrors += (string.IsNullOrEmpty(validationErrors) ? "" : Environment.NewLine) + errors;
				}
				return validationErrors;
			}
			return string.Empty;
		}

		private static Func<RiaSession, SelectTargetAndStereoTypeSettings, String> _validationMethod;

		/// <summary>
		/// Gets the custom defined validation method.
		/// </summary>
		public static Func<RiaSession, SelectTargetAndStereoTypeSettings, String> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter is private, so the handler list changes only through the Add and Remove
			// methods.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Adds a custom defined validation method for element of type SelectTargetAndStereoTypeSettings.
		/// </summary>
		/// <param name="validationMethod">The custom defined validation method.</param>
		public static void AddValidationMethod(Func<RiaSession, SelectTargetAndStereoTypeSettings, String> validationMethod)
		{
			// All instances of this class share the handlers, and they stay registered until
			// removed. Delegate.Combine with a null current value just returns the added delegate.
			// Adding the same delegate twice makes it run twice.
			ValidationMethod = (Func<RiaSession, SelectTargetAndStereoTypeSettings, String>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes a custom defined validation method for element of type SelectTargetAndStereoTypeSettings.
		/// </summary>
		/// <param name="validationMethod">The custom defined validation method.</param>
		public static void RemoveValidationMethod(Func<RiaSession, SelectTargetAndStereoTypeSettings, String> validationMethod)
		{
			// Delegate.Remove takes out the last matching registration. It leaves the list as it
			// is when the delegate was never added, and returns null once the last one is gone.
			// That null is why every invocation site checks first.
			ValidationMethod = (Func<RiaSession, SelectTargetAndStereoTypeSettings, String>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Entity updated method of this entity.
		/// </summary>
		/// <param name="propertyName">The name of the updated property.</param>
		public override void EntityUpdated(string propertyName)
		{
			//call updated method that has been set via static method UpdatedMethod in this class (can be null)
			if (UpdatedMethod != null)
			{
				// Handlers run synchronously on the caller's thread. An exception from one stops
				// the handlers after it and propagates to the setter that triggered it.
				UpdatedMethod.Invoke(RiaSession, this, propertyName);
			}
		}

		private static Action<RiaSession, SelectTargetAndStereoTypeSettings, String> _updatedMethod;

		/// <summary>
		/// Gets the custom defined updated method when one of its properties has been updated.
		/// </summary>
		public static Action<RiaSession, SelectTargetAndStereoTypeSettings, String> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Adds a custom defined updated method for element of type SelectTargetAndStereoTypeSettings
		/// when one of its properties has been updated.
		/// </summary>
		/// <param name="updatedMethod">The custom defined updated method.</param>
		public static void AddUpdatedMethod(Action<RiaSession, SelectTargetAndStereoTypeSettings, String> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, SelectTargetAndStereoTypeSettings, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes a custom defined updated method for element of type SelectTargetAndStereoTypeSettings
		/// when one of its properties has been updated.
		/// </summary>
		/// <param name="updatedMethod">The custom defined updated method.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, SelectTargetAndStereoTypeSettings, String> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, SelectTargetAndStereoTypeSettings, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Entity saved method of this entity.
		/// </summary>
		public override void EntitySaved()
		{
			//call saved method that has been set via static method SavedMethod in this class (can be null)
			if (SavedMethod != null)
			{
				SavedMethod.Invoke(RiaSession, this);
			}
		}

		private static Action<RiaSession, SelectTargetAndStereoTypeSettings> _savedMethod;

		/// <summary>
		/// Gets the custom defined saved method when the entity has been saved in the storage.
		/// </summary>
		public static Action<RiaSession, SelectTargetAndStereoTypeSettings> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Adds a custom defined saved method for element of type SelectTargetAndStereoTypeSettings
		/// when the entity has been saved in the storage.
		/// </summary>
		/// <param name="savedMethod">The custom defined saved method.</param>
		public static void AddSavedMethod(Action<RiaSession, SelectTargetAndStereoTypeSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, SelectTargetAndStereoTypeSettings>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes a custom defined saved method for element of type SelectTargetAndStereoTypeSettings
		/// when the entity has been saved in the storage.
		/// </summary>
		/// <param name="savedMethod">The custom defined saved method.</param>
		public static void RemoveSavedMethod(Action<RiaSession, SelectTargetAndStereoTypeSettings> savedMethod)
		{
			SavedMethod = (Action<RiaSession, SelectTargetAndStereoTypeSettings>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Entity deleted method of this entity.
		/// </summary>
		public override void EntityDeleted()
		{
			//call deleted method that has been set via static method DeletedMethod in this class (can be null)
			if (DeletedMethod != null)
			{
				DeletedMethod.Invoke(RiaSession, this);
			}
		}

		private static Action<RiaSession, SelectTargetAndStereoTypeSettings> _deletedMethod;

		/// <summary>
		/// Gets the custom defined deleted method when the entity has been deleted.
		/// </summary>
		public static Action<RiaSession, SelectTargetAndStereoTypeSettings> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// Adds a custom defined deleted method for element of type SelectTargetAndStereoTypeSettings
		/// when the entity has been deleted.
		/// </summary>
		/// <param name="deletedMethod">The custom defined deleted method.</param>
		public static void AddDeletedMethod(Action<RiaSession, SelectTargetAndStereoTypeSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, SelectTargetAndStereoTypeSettings>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes a custom defined deleted method for element of type SelectTargetAndStereoTypeSettings
		/// when the entity has been deleted.
		/// </summary>
		/// <param name="deletedMethod">The custom defined deleted method.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, SelectTargetAndStereoTypeSettings> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, SelectTargetAndStereoTypeSettings>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		
		private static System.Action<RiaSession, SelectTargetAndStereoTypeSettings> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Gets the custom defined entity lifecycle updated method.
		/// </summary>
		public static System.Action<RiaSession, SelectTargetAndStereoTypeSettings> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Adds a custom defined entity lifecycle updated method for element of type SelectTargetAndStereoTypeSettings.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The custom defined entity lifecycle updated method.</param>
		public static void AddEntityLifecycleUpdatedMethod(System.Action<RiaSession, SelectTargetAndStereoTypeSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (System.Action<RiaSession, SelectTargetAndStereoTypeSettings>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes a custom defined entity lifecycle updated method for element of type SelectTargetAndStereoTypeSettings.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The custom defined entity lifecycle updated method.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(System.Action<RiaSession, SelectTargetAndStereoTypeSettings> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (System.Action<RiaSession, SelectTargetAndStereoTypeSettings>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Entity lifecycle updated method of this entity.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			//call life cycle updated method that has been set via static method EntityLifecycleUpdatedMethod in this class (can be null)
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
			}
		}

	#endregion // methods
	#region properties

	#region normal properties

		/// <summary>
		/// Gets or sets the name of this entity.
		/// </summary>
		[DomainElementInstanceProperty]
		public string Name
		{
			// Name and StereoType pass straight through to the wrapped element. They do not raise
			// EntityUpdated or call Touch.
			get { return this.Instance.Name; }
				
			set { this.Instance.Name = value; }
		}

		/// <summary>
		/// Gets or sets the reference to the stereotype
		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return this.Instance.StereoType; }
			set { this.Instance.StereoType = value; }
		}

		/// <summary>
		/// Gets the list of all the properties.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			// The collection is read-only. Changes go through AddItemToAllProperties and
			// RemoveItemFromAllProperties.
			get { return this.Instance.AllProperties; }
		}

		/// <summary>
		/// Add an item to AllProperties.
		/// </summary>
		/// <param name="item">The item to be added.</param>
		public void AddItemToAllProperties(IProperty item)
		{
			this.Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Remove an item from the list AllProperties.
		/// </summary>
		/// <param name="item">The item to be removed.</param>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectTargetAndStereoTypeSettings"/> class.
		/// </summary>
		/// <param name="session">The current RIA Session.</param>
		public SelectTargetAndStereoTypeSettings(RiaSession session)
		{
			// A session is required because every handler receives it.
			if (session == null)throw new ArgumentNullException("session");

			//save the session for future use
			RiaSession = session;

			//create a new domain element
			Instance = new IDomainElement();

			//for making it easier to instantiate an IDomainElement that was actually a SelectTargetAndStereoTypeSettings,
			//we set the subtype name within this constructor
			Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.SelectTargetAndStereoTypeSettings";
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="SelectTargetAndStereoTypeSettings"/> class.
		/// </summary>
		/// <param name="session">The current RiaSession.</param>
		/// <param name="instance">The element that has to be wrapped.</param>
		public SelectTargetAndStereoTypeSettings(RiaSession session, IDomainElement instance)
		{
			if (session == null)throw new ArgumentNullException("session");
			// The wrapping constructor rejects a null element, while the other constructor always
			// creates one.
			if (instance == null)throw new ArgumentNullException("instance");

			//save the session for future use
			RiaSession = session;

			//save the provided instance for future use
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
		}

		/// <summary>
		/// Gets or sets the key for this setting.
		/// </summary>
		[DomainElementProperty]
		public string SettingKey
		{
			get
			{
				string value = "";
				// A missing property and a stored null value both read as "". An empty value
				// cannot be told apart from one that was never set.
				if (Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingKey") is IDomainElementProperty prop && prop.ValueAsString != null)
				{
					value = prop.ValueAsString;
				}
				return value;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingKey");
				// On the first write the property row is created even when the value equals the
				// default. Update handlers and Touch then run unconditionally. For example,
				// writing "" to an unset key still adds a row and notifies.
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "SettingKey";
					prop.DomainElement = this.Instance;
					prop.ValueAsString = value;
					// Handlers run before Touch, and they already see the new value through this
					// wrapper.
					this.EntityUpdated("SettingKey");
					this.Instance.Touch();
				}
				else if (prop.ValueAsString != value)
				{
					prop.ValueAsString = value;
					this.EntityUpdated("SettingKey");
					this.Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets the list of Uuids of the SelectedElements
		/// This property is part of the Stereotype Settings Dialog.
		/// This property may not be used directly. Use the related Subsets in the Stereotype instead.
		/// </summary>
		[DomainElementProperty]
		public string SettingElementUuids
		{
			get
			{
				string value = "";
				// The stored text is returned as written. No splitting or checking of the list
				// format happens here.
				if (Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingElementUuids") is IDomainElementProperty prop && prop.ValueAsString != null)
				{
					value = prop.ValueAsString;
				}
				return value;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingElementUuids");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "SettingElementUuids";
					prop.DomainElement = this.Instance;
					prop.ValueAsString = value;
					this.EntityUpdated("SettingElementUuids");
					this.Instance.Touch();
				}
				else if (prop.ValueAsString != value)
				{
					prop.ValueAsString = value;
					this.EntityUpdated("SettingElementUuids");
					this.Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets the hierarchy of the stereotype to be selected, seperated by a dot.
		/// </summary>
		[DomainElementProperty]
		public string SelectedStereoTypeHierarchy
		{
			get
			{
				string value = "";
				// The hierarchy is kept as one dot-separated string and is not parsed here.
				if (Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedStereoTypeHierarchy") is IDomainElementProperty prop && prop.ValueAsString != null)
				{
					value = prop.ValueAsString;
				}
				return value;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedStereoTypeHierarchy");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "SelectedStereoTypeHierarchy";
					prop.DomainElement = this.Instance;
					prop.ValueAsString = value;
					this.EntityUpdated("SelectedStereoTypeHierarchy");
					this.Instance.Touch();
				}
				else if (prop.ValueAsString != value)
				{
					prop.ValueAsString = value;
					this.EntityUpdated("SelectedStereoTypeHierarchy");
					this.Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets the project that this element is related to.
		/// </summary>
		[Subsets(typeof(IElement), "ReferencedElement")]
		public virtual Project Project
		{
			get
			{
				if (Instance == null) { return default(Project); }
				return Instance.GetReferencedElementAs<Project>();
			}
			
			set
			{
				// With no wrapped element the assignment is silently ignored rather than thrown.
				if (this.Instance == null) { return; }
				// Setting null always writes, even when the slot is already empty. Setting a
				// non-null value is skipped when it Equals the current one.
				if (value == null)
				{
					this.Instance.ReferencedElement = null;
				}
				else if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value))
				{
					this.Instance.ReferencedElement = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the organization that this element is related to.
		/// </summary>
		[Subsets(typeof(IElement), "ReferencedElement")]
		public virtual Organization Organization
		{
			get
			{
				if (Instance == null) { return default(Organization); }
				return Instance.GetReferencedElementAs<Organization>();
			}
			
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					this.Instance.ReferencedElement = null;
				}
				else if (this.Instance.ReferencedElement == null || !this.Instance.ReferencedElement.Equals(value))
				{
					this.Instance.ReferencedElement = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the owner of this element.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual DatabaseUser DatabaseUser
		{
			get
			{
				if (Instance == null) { return default(DatabaseUser); }
				return Instance.GetParentAs<DatabaseUser>();
			}
			
			set
			{
				if (this.Instance == null) { return; }
				if (value == null)
				{
					this.Instance.Parent = null;
				}
				else if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
				{
					this.Instance.Parent = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the list of Uuids of the SelectedElements of the Stereotype.
		/// This property is part of the Stereotype Settings Dialog.
		/// This property may not be used directly. Use the related Subsets in the Stereotype instead.
		/// </summary>
		[DomainElementProperty]
		public string SelectedReferenceTargetUuids
		{
			get
			{
				string value = "";
				if (Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedReferenceTargetUuids") is IDomainElementProperty prop && prop.ValueAsString != null)
				{
					value = prop.ValueAsString;
				}
				return value;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SelectedReferenceTargetUuids");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "SelectedReferenceTargetUuids";
					prop.DomainElement = this.Instance;
					prop.ValueAsString = value;
					this.EntityUpdated("SelectedReferenceTargetUuids");
					this.Instance.Touch();
				}
				else if (prop.ValueAsString != value)
				{
					prop.ValueAsString = value;
					this.EntityUpdated("SelectedReferenceTargetUuids");
					this.Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether stereotypes should be selected in the dialog.
		/// </summary>
		[DomainElementProperty]
		public bool IsSelectStereoType
		{
			get
			{
				bool value = false;
				// A missing property and a stored null both read as false.
				if (Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsSelectStereoType") is IDomainElementProperty prop)
				{
					if (prop.ValueAsBool.HasValue)
					{
						value = prop.ValueAsBool.Value;
					}
				}
				return value;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsSelectStereoType");
				// As with the string settings, the first write always creates the row and
				// notifies, even for false.
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "IsSelectStereoType";
					prop.DomainElement = this.Instance;
					prop.ValueAsBool = value;
					this.EntityUpdated("IsSelectStereoType");
					this.Instance.Touch();
				}
				else if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					this.EntityUpdated("IsSelectStereoType");
					this.Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether reference targets should be selected in the dialog.
		/// </summary>
		[DomainElementProperty]
		public bool IsSelectReferenceTarget
		{
			get
			{
				bool value = false;
				if (Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsSelectReferenceTarget") is IDomainElementProperty prop)
				{
					if (prop.ValueAsBool.HasValue)
					{
						value = prop.ValueAsBool.Value;
					}
				}
				return value;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsSelectReferenceTarget");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "IsSelectReferenceTarget";
					prop.DomainElement = this.Instance;
					prop.ValueAsBool = value;
					this.EntityUpdated("IsSelectReferenceTarget");
					this.Instance.Touch();
				}
				else if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					this.EntityUpdated("IsSelectReferenceTarget");
					this.Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether elements are filtered in the dialog by their variations.
		/// </summary>
		[DomainElementProperty]
		public bool IsFilterByVariations
		{
			get
			{
				bool value = false;
				if (Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFilterByVariations") is IDomainElementProperty prop)
				{
					if (prop.ValueAsBool.HasValue)
					{
						value = prop.ValueAsBool.Value;
					}
				}
				return value;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsFilterByVariations");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "IsFilterByVariations";
					prop.DomainElement = this.Instance;
					prop.ValueAsBool = value;
					this.EntityUpdated("IsFilterByVariations");
					this.Instance.Touch();
				}
				else if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					this.EntityUpdated("IsFilterByVariations");
					this.Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether doubles should be ignored as targets for reqirements.
		/// </summary>
		[DomainElementProperty]
		public bool IsIgnoreRequirementDoubles
		{
			get
			{
				bool value = false;
				if (Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsIgnoreRequirementDoubles") is IDomainElementProperty prop)
				{
					if (prop.ValueAsBool.HasValue)
					{
						value = prop.ValueAsBool.Value;
					}
				}
				return value;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsIgnoreRequirementDoubles");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "IsIgnoreRequirementDoubles";
					prop.DomainElement = this.Instance;
					prop.ValueAsBool = value;
					this.EntityUpdated("IsIgnoreRequirementDoubles");
					this.Instance.Touch();
				}
				else if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					this.EntityUpdated("IsIgnoreRequirementDoubles");
					this.Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Invokes the static UpdatedMethods(s).
		/// </summary>
		/// <param name="propertyName">The name of the property that has been changed.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This has the same effect as EntityUpdated. Callers can raise the update handlers for
			// a property without writing a value.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// Gets or sets a flag that determines whether the dialog should not be opened.
		/// </summary>
		[DomainElementProperty]
		public bool IsNotOpenDialog
		{
			get
			{
				bool value = false;
				if (Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNotOpenDialog") is IDomainElementProperty prop)
				{
					if (prop.ValueAsBool.HasValue)
					{
						value = prop.ValueAsBool.Value;
					}
				}
				return value;
			}
			set
			{
				var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsNotOpenDialog");
				if (prop == null)
				{
					prop = new IDomainElementProperty();
					prop.PropertyName = "IsNotOpenDialog";
					prop.DomainElement = this.Instance;
					prop.ValueAsBool = value;
					this.EntityUpdated("IsNotOpenDialog");
					this.Instance.Touch();
				}
				else if (prop.ValueAsBool != value)
				{
					prop.ValueAsBool = value;
					this.EntityUpdated("IsNotOpenDialog");
					this.Instance.Touch();
				}
			}
		}
        #endregion // normal properties
	#endregion // properties
	}
}
