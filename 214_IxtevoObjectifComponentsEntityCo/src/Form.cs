using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Dynamic;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
///<summary>
///Describes a named form.
///</summary>
	[SemanticEntityNameAttribute("Form")]
	[GuaranteedAcceessKindAttribute(AccessKind.Write)]
	[AllowedCopyMoveActionAttribute(CopyMoveAction.Move, false)]
    public class Form : IElement
    {
		/// <summary>
		/// Each property setter below calls InvokeUpdatedMethods with its own property name, even
		/// when the new value equals the old one, so update hooks can fire for no-op assignments.
		/// </summary>
		private string _formLayout;

		private IStereoType _contextStereoType;

		/// <summary>
		/// Static hook fields are shared by every Form instance in the process. Each one holds a
		/// multicast delegate that grows through the Add methods and shrinks through the Remove
		/// methods.
		/// </summary>
		private static Func<Form, ISession, string> _validationMethod;

		private static Action<ISession, Form> _deletedMethod;

		private static Action<ISession, Form, string> _updatedMethod;

		private static Action<ISession, Form> _savedMethod;

		private static Action<ISession, Form> _entityLifecycleUpdatedMethod;

		private bool _isDefault;

		private bool _editCommandIsTopLevelCommandInContextMenu;

		private bool _createCommandIsTopLevelCommandInContextMenu;

		private string _createCommandContextMenuGroupName;

		private string _editCommandContextMenuGroupName;

		private long _createCommandContextMenuWeight;

		private long _editCommandContextMenuWeight;

		private string _createCommandLocalizations;

		private string _editCommandLocalizations;

		private byte[] _createCommandIcon;

		private byte[] _editCommandIcon;

		private FormUsageKind _usageKind;

		private QueryInstance _contextQueryInstance;

		private FormExecutionKind _formExecutionKind;

		
		/// <summary>
		///XML serialization of this form.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		[LargeTextFormatAttribute("XML")]
		public virtual string FormLayout
		{
			get
			{
				return _formLayout;
			}
			set
			{
				_formLayout = value; 
				InvokeUpdatedMethods("FormLayout"); 
			}
		}
		
		
		/// <summary>
		///Associated stereotype, if any.
		/// </summary>
		public virtual IStereoType ContextStereoType
		{
			get
			{
				// If the stored reference is an NHibernate proxy, it is initialized and unwrapped
				// so callers get the real implementation rather than the proxy. Otherwise the
				// field is returned unchanged, which includes null.
				NHibernate.Proxy.INHibernateProxy initializedFormLayout;
				NHibernate.Proxy.ILazyInitializer contextStereoType = null;
				if ((initializedFormLayout = _contextStereoType as NHibernate.Proxy.INHibernateProxy) != null)
				{
					contextStereoType = initializedFormLayout.HibernateLazyInitializer;
					if (contextStereoType.IsUninitialized)
					{
						// Initialize loads the object on demand, so the owning session must still
						// be able to load it at this point.
						contextStereoType.Initialize();
					}
					return (IStereoType)contextStereoType.GetImplementation();
				}
				return _contextStereoType;
			}
			set
			{
				// The equality check skips the remove and add steps when the same stereotype is
				// assigned again, so this form is not added twice to its collection.
				if (_contextStereoType != value)
				{
					if (_contextStereoType != null)
					{
						// The old stereotype's Forms collection drops this form before the field
						// changes, which keeps both sides of the association consistent.
						_contextStereoType.InternalRemoveItemFromForms(this);
					}
					_contextStereoType = value;
					if (_contextStereoType != null)
					{
						_contextStereoType.InternalAddItemToForms(this);
					}
				}
			}
		}

        /// <summary>
        /// Gets or sets the method used to invoke when performing validation.
        /// </summary>
        public static Func<Form, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                // Exchange only makes the store atomic. Add and Remove still read the current
                // value first and then write the combined result.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Adds a method to be used when validating.
        /// </summary>
        /// <param name="validationMethod">The method to be used when validating.</param>
        public static void AddValidationMethod(Func<Form, ISession, string> validationMethod)
        {
            // Delegate.Combine treats a null current value as empty, so the first registration
            // stores the passed delegate itself. Adding the same delegate twice makes it run
            // twice.
            ValidationMethod = (Func<Form, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Remove a method to be used when validating.
        /// </summary>
        /// <param name="validationMethod">The method to be removed.</param>
        public static void RemoveValidationMethod(Func<Form, ISession, string> validationMethod)
        {
            // Delegate.Remove drops only the last matching registration. Removing the only one
            // leaves null, which the hook callers test for.
            ValidationMethod = (Func<Form, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
		
        /// <summary>
        /// Gets or sets the method used to invoke when an entity is deleted.
        /// </summary>
        public static Action<ISession, Form> DeletedMethod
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

        /// <summary>
        /// Adds a method to be used when an entity is deleted.
        /// </summary>
        /// <param name="deletedMethod">The method to be used when an entity is deleted.</param>
        public static void AddDeletedMethod(Action<ISession, Form> deletedMethod)
        {
            DeletedMethod = (Action<ISession, Form>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Remove a method to be used when an entity is deleted.
        /// </summary>
        /// <param name="deletedMethod">The method to be removed.</param>
        public static void RemoveDeletedMethod(Action<ISession, Form> deletedMethod)
        {
            DeletedMethod = (Action<ISession, Form>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
		
        /// <summary>
        /// Gets or sets the method used to invoke when an entity is updated.
        /// </summary>
        public static Action<ISession, Form, string> UpdatedMethod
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
        /// Adds a method to be used when an entity is updated.
        /// </summary>
        /// <param name="updatedMethod">The method to be used when an entity is updated.</param>
        public static void AddUpdatedMethod(Action<ISession, Form, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, Form, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Remove a method to be used when an entity is updated.
        /// </summary>
        /// <param name="updatedMethod">The method to be removed.</param>
        public static void RemoveUpdatedMethod(Action<ISession, Form, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, Form, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
		
        /// <summary>
        /// Gets or sets the method used to invoke when an entity is saved.
        /// </summary>
        public static Action<ISession, Form> SavedMethod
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

        /// <summary>
        /// Adds a method to be used when an entity is saved.
        /// </summary>
        /// <param name="savedMethod">The method to be used when an entity is saved.</param>
        public static void AddSavedMethod(Action<ISession, Form> savedMethod)
        {
            SavedMethod = (Action<ISession, Form>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Remove a method to be used when an entity is saved.
        /// </summary>
        /// <param name="savedMethod">The method to be removed.</param>
        public static void RemoveSavedMethod(Action<ISession, Form> savedMethod)
        {
            SavedMethod = (Action<ISession, Form>)Delegate.Remove(SavedMethod, savedMethod);
        }        
        #region Custom _OnLoad
		/// <summary>
		/// Called when the object has been loaded.
		/// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }
        #endregion
        #region Custom _OnSave
		/// <summary>
		/// Called before the object is saved.
		/// </summary>
        protected override void OnSave()
        {
            // The base save logic runs before the saved hook, so the hook sees the entity after
            // base processing.
            base.OnSave();
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }
        #endregion
        #region Custom _OnUpdate
		/// <summary>
		/// Called before the object is updated.
		/// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
        #endregion
        #region Custom _OnDelete
		/// <summary>
		/// Called before the object is deleted..
		/// </summary>
        protected override void OnDelete()
        {
            // The deleted hook runs before the associations are cleared, so it can still read
            // ContextStereoType and ContextQueryInstance.
            if(DeletedMethod != null)
			{
			    DeletedMethod(_session, this);
			}
			// Setting these to null goes through the setters, which take this form out of the
			// related objects' Forms collections before the base delete runs.
			ContextStereoType = null;
			
			ContextQueryInstance = null;
			
            base.OnDelete();
        }
        #endregion
        #region Custom _Validate_
        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            
            // Each registered validator runs on its own. A non-empty combined message throws
            // ValidationFailure after all validators have run.
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                
                // GetInvocationList is needed because invoking a multicast Func directly would
                // keep only the last return value.
                foreach (Func<Form, ISession, string> validationMethodToInvoke in ValidationMethod.GetInvocationList().Cast<Func<Form, ISession, string>>())
                {
                    // Messages are joined with newlines. For example, validators returning "A" and
                    // "B" give "A" + NewLine + "B". A null or empty first result adds no leading
                    // newline.
                    result += (string.IsNullOrEmpty(result) ? string.Empty : Environment.NewLine) + validationMethodToInvoke(this, _session);
                }

                if (!string.IsNullOrEmpty(result))
                {
                    throw new ValidationFailure(result);
                }
            }
        }
        #endregion
		
		/// <summary>
		///This form's top-level child form references.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "OwnedElements")]
		public virtual ReadOnlyCollection<FormReference> ChildFormReferences
		{
			get
			{
				// The getter builds a new snapshot on every read. It lists only the owned elements
				// that are FormReferences, in their stored order.
				var result = new List<FormReference>();
				
				if (OwnedElements != null)
				{
				    foreach (IElement ownedElement in OwnedElements)
				    {
				        FormReference formReference = ownedElement as FormReference;
						if(formReference != null)
						{
							result.Add(formReference);
						}
				    }
				}
				
				return new ReadOnlyCollection<FormReference>(result);
			}
		}
		
		/// <summary>
		///Owning package.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get 
			{
				// A proxied owner is reloaded through the session and unproxied, so the "as
				// IPackage" test checks the real type. Without a session, the proxy is cast as it
				// stands.
				var owner = InternalGetOwner();
				if(owner is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					owner = _session.Get<IPackage>(owner.Id);
					if(owner != null)
					{
						owner = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}

				return owner as IPackage;
			}
			set 
			{
				// Owner is reassigned only when it changes, which avoids extra work in the base
				// Owner setter.
				if(Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		
		/// <summary>
		///Servers of this client.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "Servers")]
		public virtual ReadOnlyCollection<FormReference> FormReferences
		{
			get
			{
				// The result keeps only the Servers that are FormReferences. It is empty, not
				// null, when Servers is null.
				var result = new List<FormReference>();
				
				if (Servers != null)
				{
				    foreach (IDependsRelationship dependsRelationship in Servers)
				    {
				        FormReference formReference = dependsRelationship as FormReference;
						if(formReference != null)
						{
							result.Add(formReference);
						}
				    }
				}
				
				return new ReadOnlyCollection<FormReference>(result);
			}
		}
		
        /// <summary>
        /// Gets or sets the method used to invoke when an entity is entity lifecycle updated.
        /// </summary>
        public static Action<ISession, Form> EntityLifecycleUpdatedMethod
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

        /// <summary>
        /// Adds a method to be used when an entity is entity lifecycle updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to be used when an entity is entity lifecycle updated.</param>
        public static void AddEntityLifecycleUpdatedMethod(Action<ISession, Form> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<ISession, Form>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Remove a method to be used when an entity is entity lifecycle updated.
        /// </summary>
        /// <param name="entityLifecycleUpdatedMethod">The method to be removed.</param>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<ISession, Form> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<ISession, Form>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
		
        /// <summary>
        /// Called when entity lifecycle has updated.
        /// </summary>
        public override void OnEntityUpdate()
        {
            // The base handling runs first, and then the lifecycle hook runs.
            base.OnEntityUpdate();

            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(_session, this);
            }
        }
		
		/// <summary>
		///Indicates whether this form is the default form for its context.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool IsDefault
		{
			get
			{
				return _isDefault;
			}
			set
			{
				_isDefault = value; 
				InvokeUpdatedMethods("IsDefault"); 
			}
		}

		/// <summary>
		///Indicates whether the edit command is presented as a top-level context menu command, or a child command of the standard create command.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool EditCommandIsTopLevelCommandInContextMenu
		{
			get
			{
				return _editCommandIsTopLevelCommandInContextMenu;
			}
			set
			{
				_editCommandIsTopLevelCommandInContextMenu = value; 
				InvokeUpdatedMethods("EditCommandIsTopLevelCommandInContextMenu"); 
			}
		}

		/// <summary>
		///Indicates whether the create command is presented as a top-level context menu command, or a child command of the standard new command.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		public virtual bool CreateCommandIsTopLevelCommandInContextMenu
		{
			get
			{
				return _createCommandIsTopLevelCommandInContextMenu;
			}
			set
			{
				_createCommandIsTopLevelCommandInContextMenu = value; 
				InvokeUpdatedMethods("CreateCommandIsTopLevelCommandInContextMenu"); 
			}
		}

		/// <summary>
		///Context menu group name of the default create command for this form (only valid if IsDefault = true).
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		public virtual string CreateCommandContextMenuGroupName
		{
			get
			{
				return _createCommandContextMenuGroupName;
			}
			set
			{
				_createCommandContextMenuGroupName = value; 
				InvokeUpdatedMethods("CreateCommandContextMenuGroupName"); 
			}
		}

		/// <summary>
		///Context menu group name of the default edit command for this form (only valid if IsDefault = true).
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		public virtual string EditCommandContextMenuGroupName
		{
			get
			{
				return _editCommandContextMenuGroupName;
			}
			set
			{
				_editCommandContextMenuGroupName = value; 
				InvokeUpdatedMethods("EditCommandContextMenuGroupName"); 
			}
		}

		/// <summary>
		///The weight of the default create command for this form in its new Command Group in context menus(only valid if IsDefault = true).
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		public virtual long CreateCommandContextMenuWeight
		{
			get
			{
				return _createCommandContextMenuWeight;
			}
			set
			{
				_createCommandContextMenuWeight = value; 
				InvokeUpdatedMethods("CreateCommandContextMenuWeight"); 
			}
		}

		/// <summary>
		///The weight of the default edit command for this form in its Edit Command Group in context menus (only valid if IsDefault = true).
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		public virtual long EditCommandContextMenuWeight
		{
			get
			{
				return _editCommandContextMenuWeight;
			}
			set
			{
				_editCommandContextMenuWeight = value; 
				InvokeUpdatedMethods("EditCommandContextMenuWeight"); 
			}
		}

		/// <summary>
		///A dictionary containing localization for the create command (only valid if IsDefault= true).
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		[LargeTextFormatAttribute("XML")]
		public virtual string CreateCommandLocalizations
		{
			get
			{
				return _createCommandLocalizations;
			}
			set
			{
				_createCommandLocalizations = value; 
				InvokeUpdatedMethods("CreateCommandLocalizations"); 
			}
		}

		/// <summary>
		///A dictionary containing localization for the edit command (only valid if IsDefault= true).
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		[LargeTextFormatAttribute("XML")]
		public virtual string EditCommandLocalizations
		{
			get
			{
				return _editCommandLocalizations;
			}
			set
			{
				_editCommandLocalizations = value; 
				InvokeUpdatedMethods("EditCommandLocalizations"); 
			}
		}

		/// <summary>
		///Icon used as default create command icon for this form (only valid if IsDefault = true).
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		[ByteArrayFormatAttribute("Icon")]
		public virtual byte[] CreateCommandIcon
		{
			get
			{
				return _createCommandIcon;
			}
			set
			{
				_createCommandIcon = value; 
				InvokeUpdatedMethods("CreateCommandIcon"); 
			}
		}

		/// <summary>
		///Icon used as default edit command icon for this form (only valid if IsDefault = true).
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		[ByteArrayFormatAttribute("Icon")]
		public virtual byte[] EditCommandIcon
		{
			get
			{
				return _editCommandIcon;
			}
			set
			{
				_editCommandIcon = value; 
				InvokeUpdatedMethods("EditCommandIcon"); 
			}
		}

		/// <summary>
		///What kind of usage pattern is this form intended for
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadOnly)]
		public virtual FormUsageKind UsageKind
		{
			get
			{
				return _usageKind;
			}
			set
			{
				_usageKind = value; 
				InvokeUpdatedMethods("UsageKind"); 
			}
		}

		
		/// <summary>
		///Associates a context to the query.
		/// </summary>
		public virtual QueryInstance ContextQueryInstance
		{
			get
			{
				NHibernate.Proxy.INHibernateProxy initializedFormLayout;
				NHibernate.Proxy.ILazyInitializer contextQueryInstance = null;
				if ((initializedFormLayout = _contextQueryInstance as NHibernate.Proxy.INHibernateProxy) != null)
				{
					contextQueryInstance = initializedFormLayout.HibernateLazyInitializer;
					if (contextQueryInstance.IsUninitialized)
					{
						contextQueryInstance.Initialize();
					}
					return (QueryInstance)contextQueryInstance.GetImplementation();
				}
				return _contextQueryInstance;
			}
			set
			{
				if (_contextQueryInstance != value)
				{
					if (_contextQueryInstance != null)
					{
						_contextQueryInstance.InternalRemoveItemFromForms(this);
					}
					_contextQueryInstance = value;
					if (_contextQueryInstance != null)
					{
						_contextQueryInstance.InternalAddItemToForms(this);
					}
				}
			}
		}
		/// <summary>
		///Invokes the UpdatedMethods (if any available).
		/// </summary>
		/// <param name="propertyName">Name of an entity's property to be suppled.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
		    // The hook receives the property name. Registered update hooks run before the base
		    // notification.
		    if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
		
		    base.InvokeUpdatedMethods(propertyName);
		}

		/// <summary>
		///Specifies the kind of execution we expect should follow as a result of filling out the form and executing the query.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		public virtual FormExecutionKind FormExecutionKind
		{
			get
			{
				return _formExecutionKind;
			}
			set
			{
				_formExecutionKind = value; 
				InvokeUpdatedMethods("FormExecutionKind"); 
			}
		}

    }
}
