/*
 * Defines a persisted NHibernate entity that holds a few scalar settings, an RTF description with
 * a derived plain-text copy, and bidirectional links to scripts, schemas, stereotypes, commands,
 * state machine actions and parameters. Scalar setters store the value first and then call
 * InvokeUpdatedMethods, which runs the static UpdatedMethod hooks before the base handling.
 * Relationship getters swap NHibernate proxies for their initialized implementations, and
 * collection getters return read-only snapshots. The private lists change only through the
 * Internal add and remove methods and the MainScript and SetMainScript members. The static hook
 * delegates are shared by every instance and are run from OnSave, OnDelete, Validate and
 * InvokeUpdatedMethods.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion;
using System.Windows;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	#region Class Extension 

	/// <summary>
	/// Each relationship is kept on both sides: single references call Internal add and remove
	/// methods on the other entity, and collection sides are changed by setting the other entity's
	/// Extension property.
	/// </summary>
	[SemanticEntityName("Extension")]
	[AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
	public	 class Extension : IElement
	{
		private string _entityOrWrapperType;
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)] 
		public virtual string EntityOrWrapperType
		{
			get { return _entityOrWrapperType; }
			set 
			{				
				_entityOrWrapperType = value;
				// The hooks run after the field is assigned, so handlers that read the property
				// see the new value.
				InvokeUpdatedMethods("EntityOrWrapperType");
			}
		}

		private string _contextFilter;
		[LargeTextFormat("Undefined")] 
		public virtual string ContextFilter
		{
			get { return _contextFilter; }
			set 
			{				
				_contextFilter = value;
				InvokeUpdatedMethods("ContextFilter");
			}
		}

		#region Relationships
		/// <summary>
		/// MainScript is stored as a list that holds at most one item once a set completes; the
		/// getter returns the first entry, or null when the list is empty.
		/// </summary>
		public virtual FileProduct MainScript
		{
			get 
			{
				FileProduct mainScript=null;
				// iterator does not require type casting and unboxing, so getting the first element manually
				if (_mainScript.Count>0)
				{
					mainScript=_mainScript[0];
					// A lazy proxy is initialized if needed and replaced by its implementation, so
					// callers get a real FileProduct and not the proxy.
					if (mainScript is global::NHibernate.Proxy.INHibernateProxy p)
					{
						global::NHibernate.Proxy.ILazyInitializer mainScriptInitializer = p.HibernateLazyInitializer;
						if (mainScriptInitializer.IsUninitialized) 
						{
							mainScriptInitializer.Initialize();
						}
						mainScript=(FileProduct)mainScriptInitializer.GetImplementation();
					}
				}
				return mainScript; 
			}
			set 
			{                 
                // Assignments on a deleted entity are ignored entirely, including null.
                if (!IsEntityDeleted)
                {
                    // decouple from via relationship
                    if (value != null)
                    {
                        // The new script is told about this entity through SetExtension, so both
                        // sides point at each other.
                        if (!_mainScript.Contains(value))
                        { 
                            _mainScript.Add(value);
                            value.SetExtension(this);
                        }
                    }
                    // decouple all from an existing relationship in case of null
                    if (value==null || _mainScript.Count>1)
                    {
                        // The loop iterates a copy because removing from the list it walks over
                        // would invalidate the enumeration.
                        foreach ( FileProduct item in new List<FileProduct>(_mainScript))
                        {
                            if (value==null || item != value)
                            {
	                            _mainScript.Remove(item);
	                            item.SetExtension(null);
	                        }
                        }
                    }
                    
                }
			}
		}
		#endregion
		#region Relationships
		/// <summary>
		/// Backing store for the single-valued MainScript relationship. It is a list so that more
		/// than one loaded item can be held until SetMainScript or the setter reduces it.
		/// </summary>
		private IList<FileProduct> _mainScript= new List<FileProduct>(); 
		#endregion				
		#region Relationships
		/// <summary>
		/// Filled only by InternalAddItemToCallingStateMachineActions and emptied only by
		/// InternalRemoveItemFromCallingStateMachineActions.
		/// </summary>
		private IList<IStateMachineAction> _callingStateMachineActions= new List<IStateMachineAction>(); 
		public virtual ReadOnlyCollection<IStateMachineAction> CallingStateMachineActions
		{
			get
			{
				// A new list is built on every call, so later changes to the relationship are not
				// reflected in a collection that was returned earlier.
				IList<IStateMachineAction> copiedCallingStateMachineActions=new List<IStateMachineAction>();
				for (int i = 0; i < _callingStateMachineActions.Count; i++)
				{
					IStateMachineAction callingStateMachineAction = _callingStateMachineActions[i];

					// Initialize the relationship on demand.
					if (callingStateMachineAction is global::NHibernate.Proxy.INHibernateProxy p)
					{ 
						global::NHibernate.Proxy.ILazyInitializer callingStateMachineActionInitializer = p.HibernateLazyInitializer;
						if (callingStateMachineActionInitializer.IsUninitialized) 
						{
							callingStateMachineActionInitializer.Initialize();
						}

						// Only the copy gets the unwrapped implementation; the private list keeps
						// holding the proxy.
						callingStateMachineAction = (IStateMachineAction) callingStateMachineActionInitializer.GetImplementation();
					}

					copiedCallingStateMachineActions.Add(callingStateMachineAction);
				}

				return new ReadOnlyCollection<IStateMachineAction>(copiedCallingStateMachineActions);
			}
		}
		#endregion		
		#region Relationships
		private IList<ExtensionCommand> _callingExtensionCommands= new List<ExtensionCommand>(); 
		public virtual ReadOnlyCollection<ExtensionCommand> CallingExtensionCommands
		{
			get
			{
				IList<ExtensionCommand> copiedCallingExtensionCommands=new List<ExtensionCommand>();
				for (int i = 0; i < _callingExtensionCommands.Count; i++)
				{
					ExtensionCommand callingExtensionCommand = _callingExtensionCommands[i];

					// Initialize the relationship on demand.
					if (callingExtensionCommand is global::NHibernate.Proxy.INHibernateProxy p)
					{ 
						global::NHibernate.Proxy.ILazyInitializer callingExtensionCommandInitializer = p.HibernateLazyInitializer;
						if (callingExtensionCommandInitializer.IsUninitialized) 
						{
							callingExtensionCommandInitializer.Initialize();
						}

						callingExtensionCommand = (ExtensionCommand) callingExtensionCommandInitializer.GetImplementation();
					}

					copiedCallingExtensionCommands.Add(callingExtensionCommand);
				}

				return new ReadOnlyCollection<ExtensionCommand>(copiedCallingExtensionCommands);
			}
		}
		#endregion
		#region Relationships
		/// <summary>
		/// The ResponseSchema side keeps this entity in its own collection through its Internal add
		/// and remove methods.
		/// </summary>
		private ExtensionSchema _responseSchema; 
		public virtual ExtensionSchema ResponseSchema
		{
			get 
			{
				// Initialize the relationship on demand.
				if (_responseSchema is global::NHibernate.Proxy.INHibernateProxy p)
				{ 
					global::NHibernate.Proxy.ILazyInitializer responseSchemaInitializer = p.HibernateLazyInitializer;
					if (responseSchemaInitializer.IsUninitialized) 
					{
						responseSchemaInitializer.Initialize();
					}

					return (ExtensionSchema) responseSchemaInitializer.GetImplementation();
				}

				return _responseSchema; 
			}
			set 
			{
				// The equality check stops assigning the same schema from removing this entity and
				// adding it again.
				if (_responseSchema != value)
				{
					if (_responseSchema != null)
					{
                        // The old schema is updated before the field changes. After that the field
                        // points at the new schema, which then adds this entity, so this entity
                        // never sits in two schemas' collections at once.
                        _responseSchema.InternalRemoveItemFromResponseSchemaExtensions(this);
					}
					
					_responseSchema = value;

					if (_responseSchema != null)
					{
                        _responseSchema.InternalAddItemToResponseSchemaExtensions(this);
					}
				}
			}
		}
		#endregion		
		#region Relationships
		private ExtensionSchema _requestSchema; 
		public virtual ExtensionSchema RequestSchema
		{
			get 
			{
				// Initialize the relationship on demand.
				if (_requestSchema is global::NHibernate.Proxy.INHibernateProxy p)
				{ 
					global::NHibernate.Proxy.ILazyInitializer requestSchemaInitializer = p.HibernateLazyInitializer;
					if (requestSchemaInitializer.IsUninitialized) 
					{
						requestSchemaInitializer.Initialize();
					}

					return (ExtensionSchema) requestSchemaInitializer.GetImplementation();
				}

				return _requestSchema; 
			}
			set 
			{
				// The same three steps as ResponseSchema: detach from the old schema, assign the
				// field, then attach to the new one.
				if (_requestSchema != value)
				{
					if (_requestSchema != null)
					{
                        _requestSchema.InternalRemoveItemFromRequestSchemaExtensions(this);
					}
					
					_requestSchema = value;

					if (_requestSchema != null)
					{
                        _requestSchema.InternalAddItemToRequestSchemaExtensions(this);
					}
				}
			}
		}
		#endregion		
		#region Relationships
		private IStereoType _contextStereoType; 
		public virtual IStereoType ContextStereoType
		{
			get 
			{
				// Initialize the relationship on demand.
				if (_contextStereoType is global::NHibernate.Proxy.INHibernateProxy p)
				{ 
					global::NHibernate.Proxy.ILazyInitializer contextStereoTypeInitializer = p.HibernateLazyInitializer;
					if (contextStereoTypeInitializer.IsUninitialized) 
					{
						contextStereoTypeInitializer.Initialize();
					}

					return (IStereoType) contextStereoTypeInitializer.GetImplementation();
				}

				return _contextStereoType; 
			}
			set 
			{
				// Setting null detaches this entity from the current stereotype's Extensions
				// collection; OnDelete relies on this.
				if (_contextStereoType != value)
				{
					if (_contextStereoType != null)
					{
                        _contextStereoType.InternalRemoveItemFromExtensions(this);
					}
					
					_contextStereoType = value;

					if (_contextStereoType != null)
					{
                        _contextStereoType.InternalAddItemToExtensions(this);
					}
				}
			}
		}
		#endregion	
		#region Relationships
		/// <summary>
		/// Changed only through InternalAddItemToStereoTypeExtensionRships and
		/// InternalRemoveItemFromStereoTypeExtensionRships.
		/// </summary>
		private IList<StereotypeExtensionRship> _stereoTypeExtensionRships= new List<StereotypeExtensionRship>(); 
		public virtual ReadOnlyCollection<StereotypeExtensionRship> StereoTypeExtensionRships
		{
			get
			{
				IList<StereotypeExtensionRship> copiedStereoTypeExtensionRships=new List<StereotypeExtensionRship>();
				for (int i = 0; i < _stereoTypeExtensionRships.Count; i++)
				{
					StereotypeExtensionRship stereoTypeExtensionRship = _stereoTypeExtensionRships[i];

					// Initialize the relationship on demand.
					if (stereoTypeExtensionRship is global::NHibernate.Proxy.INHibernateProxy p)
					{ 
						global::NHibernate.Proxy.ILazyInitializer stereoTypeExtensionRshipInitializer = p.HibernateLazyInitializer;
						if (stereoTypeExtensionRshipInitializer.IsUninitialized) 
						{
							stereoTypeExtensionRshipInitializer.Initialize();
						}

						stereoTypeExtensionRship = (StereotypeExtensionRship) stereoTypeExtensionRshipInitializer.GetImplementation();
					}

					copiedStereoTypeExtensionRships.Add(stereoTypeExtensionRship);
				}

				return new ReadOnlyCollection<StereotypeExtensionRship>(copiedStereoTypeExtensionRships);
			}
		}
		#endregion
		#region Methods		
		/// <summary>
		/// One multicast delegate is shared by all Extension instances. Each attached function
		/// returns a message, and Validate treats any non-empty combined result as a failure.
		/// </summary>
		private static Func<Extension,global::NHibernate.ISession,string> _validationMethod;
		public static Func<Extension,global::NHibernate.ISession,string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		public static void AddValidationMethod(Func<Extension,global::NHibernate.ISession,string> validationMethod)
		{
			// Delegate.Combine treats a null current value as empty, so the first handler added
			// becomes the whole delegate.
			ValidationMethod = (Func<Extension,global::NHibernate.ISession,string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		public static void RemoveValidationMethod(Func<Extension,global::NHibernate.ISession,string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence. It leaves the delegate unchanged
			// when there is no match and yields null when the last handler is removed.
			ValidationMethod = (Func<Extension,global::NHibernate.ISession,string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		private static Action<global::NHibernate.ISession, Extension> _deletedMethod;
		public static Action<global::NHibernate.ISession, Extension> DeletedMethod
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
		
		public static void AddDeletedMethod(Action<global::NHibernate.ISession, Extension> deletedMethod)
		{
			DeletedMethod = (Action<global::NHibernate.ISession, Extension>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		public static void RemoveDeletedMethod(Action<global::NHibernate.ISession, Extension> deletedMethod)
		{
			DeletedMethod = (Action<global::NHibernate.ISession, Extension>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		private static Action<global::NHibernate.ISession, Extension, string> _updatedMethod;
		public static Action<global::NHibernate.ISession, Extension, string> UpdatedMethod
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
		
		public static void AddUpdatedMethod(Action<global::NHibernate.ISession, Extension, string> updatedMethod)
		{
			UpdatedMethod = (Action<global::NHibernate.ISession, Extension, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		public static void RemoveUpdatedMethod(Action<global::NHibernate.ISession, Extension, string> updatedMethod)
		{
			UpdatedMethod = (Action<global::NHibernate.ISession, Extension, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		private static Action<global::NHibernate.ISession, Extension> _savedMethod;
		public static Action<global::NHibernate.ISession, Extension> SavedMethod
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
		
		public static void AddSavedMethod(Action<global::NHibernate.ISession, Extension> savedMethod)
		{
			SavedMethod = (Action<global::NHibernate.ISession, Extension>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		public static void RemoveSavedMethod(Action<global::NHibernate.ISession, Extension> savedMethod)
		{
			SavedMethod = (Action<global::NHibernate.ISession, Extension>)Delegate.Remove(SavedMethod, savedMethod);
		}
		protected override void OnLoad()
		{
			base.OnLoad();
		}

		/// <summary>
		/// The saved hooks run after the base save handling has finished.
		/// </summary>
		protected override void OnSave()
		{
			base.OnSave();
			if(SavedMethod != null)
				SavedMethod(_session, this);		}

		protected override void OnUpdate()
		{
			base.OnUpdate();		}

		/// <summary>
		/// The deleted hooks run first, while the schema and stereotype references are still set.
		/// The three setters then detach this entity from those entities' collections before the
		/// base delete runs.
		/// </summary>
		protected override void OnDelete()
		{
			if(DeletedMethod != null)
				DeletedMethod(_session, this);
			ContextStereoType = null;
			ResponseSchema = null;
			RequestSchema = null;
			base.OnDelete();		}

		/// <summary>
		/// Runs the base validation and then every registered validation function, and throws if
		/// any of them reports a message.
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			
			if(ValidationMethod != null)
			{
				string resultMessage = string.Empty;
				
				// Each delegate in the invocation list is called on its own; invoking the
				// multicast delegate directly would return only the last result.
				foreach(var validationMethodInvoker in ValidationMethod.GetInvocationList().Cast<Func<Extension,global::NHibernate.ISession,string>>())
				{
					// A newline is added only once the collected text is non-empty. For example,
					// the results "", "X" and "Y" produce "X\nY", while "X" followed by ""
					// produces "X" plus a trailing newline.
					resultMessage += (string.IsNullOrEmpty(resultMessage) ? "" : Environment.NewLine) + validationMethodInvoker(this, _session);
				}
				
				if (!string.IsNullOrEmpty(resultMessage))
				{
					throw new NHibernate.Classic.ValidationFailure(resultMessage);
				}
			}
		}

		#endregion

		#region OtherProperties		
		/// <summary>
		/// This value is computed from OwnedElements on every read: it is the first
		/// DirectoryProduct found, or null when there is none.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "OwnedElements")]
		public virtual DirectoryProduct ExtensionDeploymentPackage
		{
			get
			{
				IList<DirectoryProduct> extensionDeploymentPackage = new List<DirectoryProduct>();
				
				if (OwnedElements != null)
				{
					foreach (IElement singleOwnedElement in OwnedElements)
					{
						DirectoryProduct singleExtensionDeploymentPackage = singleOwnedElement as DirectoryProduct;
						if ((singleExtensionDeploymentPackage != null) && (singleExtensionDeploymentPackage is DirectoryProduct))
						{
							extensionDeploymentPackage.Add(singleExtensionDeploymentPackage);
						}
					}
				}
				if (extensionDeploymentPackage.Count > 0)
					return extensionDeploymentPackage[0];
				return null;
			}
			set
			{
				// The setter reads the getter up to three times, and each read walks OwnedElements
				// again.
				if (value != ExtensionDeploymentPackage)
				{
					// Remove possible previous value
					if (ExtensionDeploymentPackage != null)
					{
						// The previous package is removed through its own Remove method before the
						// new one takes this entity as its Owner.
						ExtensionDeploymentPackage.Remove();
					}
					// Set new value
					if (value != null)
					{
						value.Owner = this;
					}
				}
			}
		}

		/// <summary>
		/// The owner is returned only when it is an IPackage; any other owner type gives null.
		/// </summary>
		[Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get
			{
				IElement owner = InternalGetOwner();

				// A proxied owner is loaded again as IPackage through the session and unproxied.
				// Without a session, the raw owner goes straight to the type test.
				if ((owner is global::NHibernate.Proxy.INHibernateProxy) && (_session != null))
				{
					owner = _session.Get<IPackage>(owner.Id);
					if (owner != null)
					{
						owner =  (IPackage) _session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}
				return owner as IPackage;
			}
			set
			{
				// Owner is assigned only when it differs from value, so setting the same package
				// again does not trigger the Owner setter.
				if ((Owner==null) || (!Owner.Equals(value)))
				{
					Owner = value;
				}
			}
		}

		/// <SUMMARY>
		///  Multiple relationships can be added via this method.
		/// </SUMMARY>
		public virtual void AddItemToStereoTypeExtensionRships(StereotypeExtensionRship item)
		{
			// add in case another item is not contexted yet in one direction
			if(item.Extension != this)
			{
				// This only sets the item's Extension; this entity's list changes only when
				// InternalAddItemToStereoTypeExtensionRships is called.
				item.Extension = this;
			}
		}
		
		/// <SUMMARY>
		///  Internal method to synchronize items between both directions.
		/// </SUMMARY>
		protected internal virtual void InternalAddItemToStereoTypeExtensionRships(StereotypeExtensionRship item)
		{
			// No duplicate check is made here; adding the same item twice stores it twice.
			_stereoTypeExtensionRships.Add(item);
		}

		/// <SUMMARY>
		///  Only list at this side will be updated.
		/// </SUMMARY>
		public virtual void RemoveItemFromStereoTypeExtensionRships(StereotypeExtensionRship item)
		{
			//No need to remove, it will be automatically removed during persisting
			if (IsEntityDeleted)
			{
				// A deleted entity leaves its collections untouched.
				return;
			}

			// A deleted item is dropped from the list directly. A live item only has its Extension
			// cleared, and only when it still points at this entity.
			if (item.IsEntityDeleted)
			{
				// Remove from internal collection
				InternalRemoveItemFromStereoTypeExtensionRships(item);
			}
			else
			{
				// if possible then prevent decoupling from the other side yet
				if(item.Extension == this)
				{
					item.Extension = null;
				}
			}			
		}

		/// <SUMMARY>
		///  Internal method to synchronize items between both directions.
		/// </SUMMARY>
		protected internal virtual void InternalRemoveItemFromStereoTypeExtensionRships(StereotypeExtensionRship item)
		{
			// avoid modifying collection during removing from DB
			if (!IsEntityDeleted)
			{
				// The list is not changed while this entity is itself deleted.
				_stereoTypeExtensionRships.Remove(item);
			}
		}
		             
		/// <summary>
		/// Unlike the MainScript setter, this changes only the list and never calls SetExtension on
		/// any FileProduct.
		/// </summary>
		protected internal virtual void SetMainScript(FileProduct item)
		{
            // A null item empties the list completely.
            if (item == null)
            {
                foreach ( FileProduct mainScriptItem in new List<FileProduct>(_mainScript))
                {
                    _mainScript.Remove(mainScriptItem);
                    
                }
            }
            else
            {
	            if (!_mainScript.Contains(item))
	            { 
	                _mainScript.Add(item);
	            }
                // With more than one item, only items that are still live and still point at this
                // entity are dropped. For example, with [A,B] and item B, A is removed only if A
                // is not deleted and A.Extension equals this.
                if (_mainScript.Count > 1)
                {
                    // decouple items after loading multiple items
                    foreach ( FileProduct mainScriptItem in new List<FileProduct>(_mainScript))
                    {
                        if (mainScriptItem != item && !mainScriptItem.IsEntityDeleted && this.Equals(mainScriptItem.Extension))
                        {
                            _mainScript.Remove(mainScriptItem);
                        }
                    }
                }
            }
		}


		/// <SUMMARY>
		///  Multiple relationships can be added via this method.
		/// </SUMMARY>
		public virtual void AddItemToCallingStateMachineActions(IStateMachineAction item)
		{
			// add in case another item is not contexted yet in one direction
			if(item.Extension != this)
			{
				// As with the other collections, the list is changed only when
				// InternalAddItemToCallingStateMachineActions is called.
				item.Extension = this;
			}
		}
		
		/// <SUMMARY>
		///  Internal method to synchronize items between both directions.
		/// </SUMMARY>
		protected internal virtual void InternalAddItemToCallingStateMachineActions(IStateMachineAction item)
		{
			// No duplicate check is made here.
			_callingStateMachineActions.Add(item);
		}

		/// <SUMMARY>
		///  Only list at this side will be updated.
		/// </SUMMARY>
		public virtual void RemoveItemFromCallingStateMachineActions(IStateMachineAction item)
		{
			//No need to remove, it will be automatically removed during persisting
			if (IsEntityDeleted)
			{
				return;
			}

			// Deleted actions are removed from the list directly; live actions are detached by
			// clearing their Extension, and only when it points here.
			if (item.IsEntityDeleted)
			{
				// Remove from internal collection
				InternalRemoveItemFromCallingStateMachineActions(item);
			}
			else
			{
				// if possible then prevent decoupling from the other side yet
				if(item.Extension == this)
				{
					item.Extension = null;
				}
			}			
		}

		/// <SUMMARY>
		///  Internal method to synchronize items between both directions.
		/// </SUMMARY>
		protected internal virtual void InternalRemoveItemFromCallingStateMachineActions(IStateMachineAction item)
		{
			// avoid modifying collection during removing from DB
			if (!IsEntityDeleted)
			{
				// The list is not changed while this entity is deleted.
				_callingStateMachineActions.Remove(item);
			}
		}
		

		/// <SUMMARY>
		///  Multiple relationships can be added via this method.
		/// </SUMMARY>
		public virtual void AddItemToCallingExtensionCommands(ExtensionCommand item)
		{
			// add in case another item is not contexted yet in one direction
			if(item.Extension != this)
			{
				// The list is changed only when InternalAddItemToCallingExtensionCommands is
				// called.
				item.Extension = this;
			}
		}
		
		/// <SUMMARY>
		///  Internal method to synchronize items between both directions.
		/// </SUMMARY>
		protected internal virtual void InternalAddItemToCallingExtensionCommands(ExtensionCommand item)
		{
			// No duplicate check is made here.
			_callingExtensionCommands.Add(item);
		}

		/// <SUMMARY>
		///  Only list at this side will be updated.
		/// </SUMMARY>
		public virtual void RemoveItemFromCallingExtensionCommands(ExtensionCommand item)
		{
			//No need to remove, it will be automatically removed during persisting
			if (IsEntityDeleted)
			{
				return;
			}

			// Deleted commands are removed directly; live commands are detached through their
			// Extension property, and only when it points here.
			if (item.IsEntityDeleted)
			{
				// Remove from internal collection
				InternalRemoveItemFromCallingExtensionCommands(item);
			}
			else
			{
				// if possible then prevent decoupling from the other side yet
				if(item.Extension == this)
				{
					item.Extension = null;
				}
			}			
		}

		/// <SUMMARY>
		///  Internal method to synchronize items between both directions.
		/// </SUMMARY>
		protected internal virtual void InternalRemoveItemFromCallingExtensionCommands(ExtensionCommand item)
		{
			// avoid modifying collection during removing from DB
			if (!IsEntityDeleted)
			{
				// The list is not changed while this entity is deleted.
				_callingExtensionCommands.Remove(item);
			}
		}
		
		/// <summary>
		/// Holds the RTF text; the setter keeps DescriptionAsPlainText derived from it.
		/// </summary>
		private string _description;
		[LargeTextFormat("RTF")] 
		public virtual string Description
		{
			get { return _description; }
			set 
			{				
				_description = value;
				// The hooks fire before DescriptionAsPlainText is recomputed, so a handler reading
				// the plain-text copy at this point still sees the old value.
				InvokeUpdatedMethods("Description");
				DescriptionAsPlainText = RtfConverter.GetRtfAsPlainText(value, false);
			}
		}

		/// <summary>
		/// Derived only from Description; its setter is protected and raises no update hook.
		/// </summary>
		private string _descriptionAsPlainText;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)] 
		public virtual string DescriptionAsPlainText
		{
			get { return _descriptionAsPlainText; }
			protected set 
			{				
				_descriptionAsPlainText = value;
			}
		}
		#endregion

		#region Relationships
		/// <summary>
		/// Changed only by InternalAddItemToExtensionParameters and
		/// InternalRemoveItemFromExtensionParameters.
		/// </summary>
		private IList<ExtensionParameter> _extensionParameters= new List<ExtensionParameter>(); 
		public virtual ReadOnlyCollection<ExtensionParameter> ExtensionParameters
		{
			get
			{
				// A fresh snapshot is built on every read, and any proxy items in it are replaced
				// by their implementations.
				IList<ExtensionParameter> copiedExtensionParameters=new List<ExtensionParameter>();
				for (int i = 0; i < _extensionParameters.Count; i++)
				{
					ExtensionParameter extensionParameter = _extensionParameters[i];

					// Initialize the relationship on demand.
					if (extensionParameter is global::NHibernate.Proxy.INHibernateProxy p)
					{ 
						global::NHibernate.Proxy.ILazyInitializer extensionParameterInitializer = p.HibernateLazyInitializer;
						if (extensionParameterInitializer.IsUninitialized) 
						{
							extensionParameterInitializer.Initialize();
						}

						extensionParameter = (ExtensionParameter) extensionParameterInitializer.GetImplementation();
					}

					copiedExtensionParameters.Add(extensionParameter);
				}

				return new ReadOnlyCollection<ExtensionParameter>(copiedExtensionParameters);
			}
		}

		/// <SUMMARY>
		///  Multiple relationships can be added via this method.
		/// </SUMMARY>
		public virtual void AddItemToExtensionParameters(ExtensionParameter item)
		{
			// add in case another item is not contexted yet in one direction
			if(item.Extension != this)
			{
				// The list is changed only when InternalAddItemToExtensionParameters is called.
				item.Extension = this;
			}
		}
		#endregion
		/// <summary>
		/// Nullable, so the value may be left unset; setting it fires the update hooks like the
		/// other scalar properties.
		/// </summary>
		private Nullable<long> _executionTimeout;
		public virtual Nullable<long> ExecutionTimeout
		{
			get { return _executionTimeout; }
			set 
			{				
				_executionTimeout = value;
				InvokeUpdatedMethods("ExecutionTimeout");
			}
		}

		/// <SUMMARY>
		///  Internal method to synchronize items between both directions.
		/// </SUMMARY>
		protected internal virtual void InternalAddItemToExtensionParameters(ExtensionParameter item)
		{
			// No duplicate check is made here.
			_extensionParameters.Add(item);
		}
		private Nullable<long> _fileProductUploadTimeout;
		public virtual Nullable<long> FileProductUploadTimeout
		{
			get { return _fileProductUploadTimeout; }
			set 
			{				
				_fileProductUploadTimeout = value;
				InvokeUpdatedMethods("FileProductUploadTimeout");
			}
		}

		/// <SUMMARY>
		///  Only list at this side will be updated.
		/// </SUMMARY>
		public virtual void RemoveItemFromExtensionParameters(ExtensionParameter item)
		{
			//No need to remove, it will be automatically removed during persisting
			if (IsEntityDeleted)
			{
				return;
			}

			// Deleted parameters are removed directly; live ones are detached by clearing their
			// Extension, and only when it points here.
			if (item.IsEntityDeleted)
			{
				// Remove from internal collection
				InternalRemoveItemFromExtensionParameters(item);
			}
			else
			{
				// if possible then prevent decoupling from the other side yet
				if(item.Extension == this)
				{
					item.Extension = null;
				}
			}			
		}
		private Nullable<long> _fileProductDownloadTimeout;
		public virtual Nullable<long> FileProductDownloadTimeout
		{
			get { return _fileProductDownloadTimeout; }
			set 
			{				
				_fileProductDownloadTimeout = value;
				InvokeUpdatedMethods("FileProductDownloadTimeout");
			}
		}

		/// <SUMMARY>
		///  Internal method to synchronize items between both directions.
		/// </SUMMARY>
		protected internal virtual void InternalRemoveItemFromExtensionParameters(ExtensionParameter item)
		{
			// avoid modifying collection during removing from DB
			if (!IsEntityDeleted)
			{
				// The list is not changed while this entity is deleted.
				_extensionParameters.Remove(item);
			}
		}
		private Ixtevo.RiaFramework.RiaAccessScopes.AccessKind _requiredAccessRights;
		public virtual Ixtevo.RiaFramework.RiaAccessScopes.AccessKind RequiredAccessRights
		{
			get { return _requiredAccessRights; }
			set 
			{				
				_requiredAccessRights = value;
				// The update hooks run after the new access rights are stored.
				InvokeUpdatedMethods("RequiredAccessRights");
			}
		}

		#region Methods
		
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// The per-class hooks run before the base handling. The null-conditional call does
			// nothing when no hook is registered.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			
			base.InvokeUpdatedMethods(propertyName);
		}
		#endregion
	}

	#endregion
}
