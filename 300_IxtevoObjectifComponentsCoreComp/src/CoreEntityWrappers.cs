namespace Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers
{
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Xml.Linq;
    

    #region CLASS FILEPRODUCTSETTING
    [DomainEntityWrapper(typeof(IDomainElement))]
    [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
    [RemovableEntity(RemovableEntityKind.RemovableEntity)]
    public class FileProductSetting : AbstractDomainEntityWrapper
    {
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Basic entity instanse used by domain schema
		/// </summary>
		public IDomainElement Instance { get; private set; }

		/// <summary>
		/// Gets instance
		/// </summary>
		/// <returns>Basic entity instanse</returns>
		public override Object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// Is entity transient flag
		/// </summary>
		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
		
		/// <summary>
		/// Is entity persistent flag
		/// </summary>
		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
		
		/// <summary>
		/// Is entity deleted flag
		/// </summary>
		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
        
        #region PROPERTY (STANDARD): ID
        /// <summary>
        /// (Standard property)
        /// </summary>
		[DomainElementInstanceProperty]
        public long Id 
        { 
            get
            {
                // Id is 0 only while Instance is null. Both constructors always set Instance, so
                // this is 0 only if that step is skipped.
                return Instance != null ? Instance.Id : 0;
            }
        }
        #endregion
        
        #region PROPERTY (STANDARD): VERSION
        /// <summary>
        /// (Standard property)
        /// </summary>
		[DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                // This follows the same rule as Id. Members without this guard access Instance
                // directly.
                return Instance != null ? Instance.Version : 0;
            }
        }
        #endregion
        

		/// <summary>
		/// Validates entity based on validation methods.
		/// </summary>
		/// <returns>Validation failure message if validation did not succeed. Empty string otherwise.</returns>
		public override string Validate()
		{
			// A null list means no hook is registered, so the entity counts as valid.
			if (ValidationMethod != null)
			{
				var message = String.Empty;
				// The messages are joined with a line break between them.
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, FileProductSetting, string>>())
				{
					message += (String.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + method(RiaSession, this);
				}
				return message;
			}
			return string.Empty;
		}

		/// <summary>
		/// Validation method invocation list
		/// </summary>  
		public static Func<RiaSession, FileProductSetting, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The exchange publishes the new list as a whole. Delegates are immutable, so a
				// caller that already read the old list keeps running that old list.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Adds validation method to the end of the invocation list. Validation methods are invoked while calling the entity's "Validate" method.
		/// </summary>
		/// <param name="validationMethod">Validation method that is called to check entity validity.</param>
		public static void AddValidationMethod(Func<RiaSession, FileProductSetting, string> validationMethod)
		{
			// The list is static, so a hook added here runs for every FileProductSetting in every
			// session. Hooks run in the order they were added.
			ValidationMethod = (Func<RiaSession, FileProductSetting, string>) Delegate.Combine(
				ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes validation method from the invocation list. Validation methods are invoked while calling the entity's "Validate" method.
		/// </summary>
		/// <param name="validationMethod">Validation method that is called to check entity validity.</param>
		public static void RemoveValidationMethod(Func<RiaSession, FileProductSetting, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence. It does nothing if the hook is
			// absent, and it yields null once the last hook is gone, which is why callers check
			// for null.
			ValidationMethod = (Func<RiaSession, FileProductSetting, string>) Delegate.Remove(
				ValidationMethod, validationMethod);
		}

		private static Func<RiaSession, FileProductSetting, string> _validationMethod;

		/// <summary>
		/// Method that is invoked when entity is updated
		/// </summary>
		/// <param name="propertyName">The name of the updated property in <code>Entity</code></param>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// All registered handlers run in order on the caller's thread. If one throws, the
				// handlers after it do not run.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		/// <summary>
		/// EntityUpdated method invocation list
		/// </summary>  
		public static Action<RiaSession, FileProductSetting, string> UpdatedMethod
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

		/// <summary>
		/// Adds updated method to the end of the invocation list. Updated methods are invoked while calling the entity's "EntityUpdated" method.
		/// </summary>
		/// <param name="updatedMethod">Updated method that is called to do additional action on entity updated.</param>
		public static void AddUpdatedMethod(Action<RiaSession, FileProductSetting, string> updatedMethod)
		{
			// The list is shared by all instances. Handlers get the property name so they can tell
			// SettingKey changes from SettingAsXml changes.
			UpdatedMethod = (Action<RiaSession, FileProductSetting, string>) Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Removes updated method from the invocation list. Updated methods are invoked while calling the entity's "EntityUpdated" method.
		/// </summary>
		/// <param name="updatedMethod">Updated method that is called to do additional action on entity updated.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, FileProductSetting, string> updatedMethod)
		{
			// After the last handler is removed the list becomes null, and EntityUpdated does
			// nothing.
			UpdatedMethod = (Action<RiaSession, FileProductSetting, string>) Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		private static Action<RiaSession, FileProductSetting, string> _updatedMethod;

		/// <summary>
		/// Method that is invoked when entity is saved
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				// The handlers receive this wrapper together with the session it was built with.
				SavedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// EntitySaved method invocation list
		/// </summary>  
		public static Action<RiaSession, FileProductSetting> SavedMethod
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
		/// Adds saved method to the end of the invocation list. Saved methods are invoked while calling the entity's "EntitySaved" method.
		/// </summary>
		/// <param name="savedMethod">Saved method that is called to do additional action after entity is saved.</param>
		public static void AddSavedMethod(Action<RiaSession, FileProductSetting> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FileProductSetting>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Removes saved method from the invocation list. Saved methods are invoked while calling the entity's "EntitySaved" method.
		/// </summary>
		/// <param name="savedMethod">Saved method that is called to do additional action after entity is saved.</param>
		public static void RemoveSavedMethod(Action<RiaSession, FileProductSetting> savedMethod)
		{
			SavedMethod = (Action<RiaSession, FileProductSetting>)Delegate.Remove(SavedMethod, savedMethod);
		}

		private static Action<RiaSession, FileProductSetting> _savedMethod;

		/// <summary>
		/// Method that is invoked when entity is deleted
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				// This runs only the static handlers. The wrapper's own state is not changed here.
				DeletedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// EntityDeleted method invocation list
		/// </summary>  
		public static Action<RiaSession, FileProductSetting> DeletedMethod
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

		/// <summary>
		/// Adds deleted method to the end of the invocation list. Deleted methods are invoked while calling the entity's "EntityDeleted" method.
		/// </summary>
		/// <param name="deletedMethod">Deleted method that is called to do additional action after entity is deleted.</param>
		public static void AddDeletedMethod(Action<RiaSession, FileProductSetting> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FileProductSetting>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Removes deleted method from the invocation list. Deleted methods are invoked while calling the entity's "EntityDeleted" method.
		/// </summary>
		/// <param name="deletedMethod">Deleted method that is called to do additional action after entity is deleted.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, FileProductSetting> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, FileProductSetting>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		private static Action<RiaSession, FileProductSetting> _deletedMethod;
        
        #region PROPERTY (STANDARD): NAME
        /// <summary>
        /// (Standard property)
        /// </summary>
		[DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
            set
            {
				Instance.Name = value;
            }
        }
        #endregion
        
        #region PROPERTY (STANDARD): STEREOTYPE
        /// <summary>
        /// (Standard property)
        /// </summary>
		[Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get
            {
                return Instance.StereoType;
            }
            set
            {
				Instance.StereoType = value;
            }
        }
        #endregion
        
        #region PROPERTY (STANDARD): ALLPROPERTIES
        /// <summary>
        /// (Standard property)
        /// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }
		
		/// <summary>
        /// Adds item to the (Standard property)
        /// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
        /// Removes item from the (Standard property)
        /// </summary>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
        #endregion
        

        /// <summary>
        /// CTOR
        /// </summary>
		public FileProductSetting(RiaSession session)
        {
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			// A new element starts transient. The Is* flags above only report the state of this
			// element.
			Instance = new IDomainElement();
			// This subtype name must match the filter in GetSettings exactly. Otherwise a setting
			// created here is never listed for its file product.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.FileProductSetting";
			
        }

        /// <summary>
        /// CTOR
        /// </summary>		
		public FileProductSetting(RiaSession session, IDomainElement instance)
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
			// The session resolves the instance it is given, so Instance is the real element and
			// not a lazy-loading proxy.
			Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
			
        }

        #region PROPERTY: SETTINGKEY
		[DomainElementProperty]
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string SettingKey
        {
            get
            {
                var result = "";
                // The value is stored as a named property row on the element, not as a column.
                // Lookup is by exact name and takes the first match.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingKey");
                // A missing row and a null value both read as an empty string, so callers never
                // get null from here.
                if (prop != null && prop.ValueAsString != null)
                {
                    result = prop.ValueAsString;
                }
                return result;
            }
			set
            {
                var prop1 = 
                    this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingKey");
                // The first write creates the row and links it to the element through
                // DomainElement. The update hook and Touch always run in this case, even when the
                // value is null.
                if (prop1 == null)
                {
                    prop1 = new IDomainElementProperty();
                    prop1.PropertyName = "SettingKey";
                    prop1.DomainElement = this.Instance;
                    prop1.ValueAsString = value;
					// The hook runs before Touch, so handlers see the new value while the element
					// is not yet marked changed.
					EntityUpdated("SettingKey");
                    this.Instance.Touch();
                }
                else
                {
                    // An unchanged value is skipped, so hooks and Touch fire only on a real
                    // change.
                    if (prop1.ValueAsString != value)
                    {
                        prop1.ValueAsString = value;
						EntityUpdated("SettingKey");
                        this.Instance.Touch();
                    }
                }
            }
        }
        #endregion
        
        #region PROPERTY: SETTINGASXML
		[DomainElementProperty]
        public string SettingAsXml
        {
            get
            {
                var result = "";
                // This uses the same storage rule as SettingKey, with "SettingAsXml" as the row
                // name. The text is not parsed or checked as XML here.
                var prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingAsXml");
                if (prop != null && prop.ValueAsString != null)
                {
                    result = prop.ValueAsString;
                }
                return result;
            }
			set
            {
                var prop1 = 
                    this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SettingAsXml");
                if (prop1 == null)
                {
                    prop1 = new IDomainElementProperty();
                    prop1.PropertyName = "SettingAsXml";
                    prop1.DomainElement = this.Instance;
                    prop1.ValueAsString = value;
					EntityUpdated("SettingAsXml");
                    this.Instance.Touch();
                }
                else
                {
                    // Equality is ordinal string equality. Two XML texts that differ only in
                    // whitespace count as different and trigger the hooks.
                    if (prop1.ValueAsString != value)
                    {
                        prop1.ValueAsString = value;
						EntityUpdated("SettingAsXml");
                        this.Instance.Touch();
                    }
                }
            }
        }
        #endregion
        
        #region PROPERTY: FILEPRODUCT
		[Subsets(typeof(IElement), "Owner")]
		public virtual FileProduct FileProduct
        {
            get
            {
                if (this.Instance == null) return null;
                
				// The owning file product is the element's parent, read as a FileProduct.
				return this.Instance.GetParentAs<FileProduct>();
            }
			
			set
			{
    		    if (this.Instance == null) return;
				
				// Null detaches the setting from its product.
				if (value == null)
				{
					this.Instance.Parent = null;
					return;
				}
				// Parent is assigned only when it differs, which avoids a redundant change on an
				// equal product.
				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value))
				{
					this.Instance.Parent = value;
				}
			}
		}
        #endregion
        
		/// <summary>
		/// Method that is invoked when entity lifecycle is updated
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// As with the other hooks, a null list means no handler is registered and the call
				// does nothing.
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// EntityLifecycleUpdated method invocation list
		/// </summary>  
		public static Action<RiaSession, FileProductSetting> EntityLifecycleUpdatedMethod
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
		/// Adds entity lifecycle updated method to the end of the invocation list. Entity lifecycle updated methods are invoked while calling the entity's "EntityLifecycleUpdated" method.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Entity lifecycle updated method that is called to do additional action on entity lifecycle updated.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FileProductSetting> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FileProductSetting>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Removes entity lifecycle updated method from the invocation list. Entity lifecycle updated methods are invoked while calling the entity's "EntityLifecycleUpdated" method.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Entity lifecycle updated method that is called to do additional action on entity lifecycle updated.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FileProductSetting> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, FileProductSetting>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		private static Action<RiaSession, FileProductSetting> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Invokes the updated methods for the given property.
		/// </summary>
		/// <param name="propertyName">The name of the updated property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This does the same as EntityUpdated, and with no handlers the call does nothing.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
    }
    #endregion
    
	/// <summary>
    /// Extension methods for wrappers
    /// </summary>
    [EntityWrapperExtension(typeof(FileProduct))]
	public static class CoreEntityWrappersFileProductExt
	{

		#region METHOD (STEREOTYPE-BASED): SETTINGS
		/// <summary>
        /// (Stereotype based method)
        /// </summary>
		[ExtensionMethodWrapperType(typeof(FileProductSetting))]
		[Subsets(typeof(IElement), "DomainElements")]
		public static IList<FileProductSetting> GetSettings(
			this FileProduct fileProduct, RiaSession session)
		{
			// A new wrapper is built for each matching element on every call, so wrappers are not
			// shared between calls. A product with no settings gives an empty list, never null.
			IList<FileProductSetting> result = new List<FileProductSetting>();
			// Child elements are told apart only by subtype name, so other element kinds under the
			// same product are skipped.
			var allSettings = fileProduct.DomainElements.Where(
				p => p.SubtypeName == "Ixtevo.Objectif.Components.CoreComponent.CoreEntityWrappers.FileProductSetting");
			foreach (var domainElement in allSettings)
			{
				result.Add(new FileProductSetting(session, domainElement));
			}
			return result;
		}

		#endregion
    }
}
