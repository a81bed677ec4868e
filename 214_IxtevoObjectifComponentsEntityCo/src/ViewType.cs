using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Dette er en Main Entity. 
	/// </summary>
	[SemanticEntityName("ViewType")]
	public class ViewType : NHibernate.Classic.IValidatable, NHibernate.Classic.ILifecycle
	{
		#region EntityProperties

		public ViewType()
		{
		}

	    /// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] [Surrogat. Genereret id der er unilateral.]
		/// </summary>
		virtual public Int64 Id
		{
			get { return _id; }
		}
		
		/// <summary>
		/// [QUERY INFO: OPTIMISTIC LOCK COLUMN FOR DELETION COUNTS AS WELL] [SCROLL TO FIND MORE INFO ABOUT] [Used for optimistic locking]
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)] 
		virtual public Int64 Version
		{
			get { return _version; }
		}
		
		/// <summary>
		/// [INTERNAL ONLY. CALLED WHEN ANY DIRECT PROPERTY ON THIS INSTANCE IS SET] 
		/// </summary>
		virtual public void Touch()
		{
		    // This counts data changes separately from Version, which is what optimistic locking
		    // uses.
		    ++_semanticVersion;
		}

		/// <summary>
		///  [Denne version tæller kun sammen, når objektets data er ændret. Den kan godt være større parent objektets version.]
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)] 
		virtual protected internal Int32 SemanticVersion
		{
			get { return _semanticVersion; }
		}
		
		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public String Name
		{
			get { return _name; }
			set
			{
				_name = value;
			}
		}
		
		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public String Type
		{
			get { return _type; }
			set
			{
				_type = value;
			}
		}
		
		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// [Gør at profileringen af viewet/fanebladet vises i toolstrip/feltet. Profileringen skal så hentes og vises iht. FullyQualifiedName(som er viewimplementeringen).]
		/// </summary>
		virtual public Boolean IsProfileRelevant
		{
			get { return _isProfileRelevant; }
			set
			{
				_isProfileRelevant = value;
			}
		}
		
		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		[LargeTextFormat("Undefined")]
		virtual public String FullyQualifiedName
		{
			get { return _fullyQualifiedName; }
			set
			{
				_fullyQualifiedName = value;
			}
		}
		
		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] [Uuid. Bruges til load on demand.]
		/// </summary>
		virtual public System.Guid ViewUuid
		{
			get { return _viewUuid; }
			set
			{
				_viewUuid = value;
			}
		}
		
		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] [Null for an ordinary view type; CollectionView for a collection view, whose rows are shown with CollectionViewLevelViewType.]
		/// </summary>
		virtual public ViewTypeExtensionType? ExtensionType
		{
			get { return _extensionType; }
			set
			{
				_extensionType = value;
			}
		}
		
		#endregion EntityProperties

		#region Relations

		#region ViewTypeCompositions

		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public ReadOnlyCollection<ViewTypeComposition> ParentViewTypeCompositions
		{
			get 
			{
				IList<ViewTypeComposition> _parentViewTypeCompositionsOut = new List<ViewTypeComposition>();
				for (int i = 0; i < _parentViewTypeCompositions.Count; i++) 
				{
					ViewTypeComposition _iter = _parentViewTypeCompositions[i];
					// Elements may be lazy proxies; each one is initialised and replaced by its
					// real object, so the copy holds concrete instances and may query the
					// database. The result is a fresh snapshot, so later adds and removes do not
					// show up in a collection returned earlier.
					NHibernate.Proxy.INHibernateProxy _proxy = _iter as NHibernate.Proxy.INHibernateProxy;
					if(_proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
						if (_initializer.IsUninitialized)
						{
							_initializer.Initialize();
						}
						_iter = (ViewTypeComposition) _initializer.GetImplementation();
					}
					_parentViewTypeCompositionsOut.Add(_iter);
				}
				return new ReadOnlyCollection<ViewTypeComposition>(_parentViewTypeCompositionsOut); 
			}
		}

		#endregion ViewTypeCompositions

		#region ViewTypeExtensions

		/// <summary>
		/// [INVERSE ROLENAME OF ExtendedViewType RELATION] [SCROLL TO ALTERNATE CONSECUTIVE RELATIONS WITH SAME ROLENAME ] 
		/// </summary>
		virtual public ReadOnlyCollection<ViewTypeExtension> ExtendingViewTypes
		{
			get 
			{
				IList<ViewTypeExtension> _extendingViewTypesOut = new List<ViewTypeExtension>();
				for (int i = 0; i < _extendingViewTypes.Count; i++) 
				{
					ViewTypeExtension _iter = _extendingViewTypes[i];
					NHibernate.Proxy.INHibernateProxy _proxy = _iter as NHibernate.Proxy.INHibernateProxy;
					if(_proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
						if (_initializer.IsUninitialized)
						{
							_initializer.Initialize();
						}
						_iter = (ViewTypeExtension) _initializer.GetImplementation();
					}
					_extendingViewTypesOut.Add(_iter);
				}
				return new ReadOnlyCollection<ViewTypeExtension>(_extendingViewTypesOut); 
			}
		}
		
		#endregion ViewTypeExtensions

		#region CommandExtensionViewTypes

		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public ReadOnlyCollection<CommandExtensionViewType> CommandExtensionViewTypes
		{
			get 
			{
				IList<CommandExtensionViewType> _commandExtensionViewTypesOut = new List<CommandExtensionViewType>();
				for (int i = 0; i < _commandExtensionViewTypes.Count; i++) 
				{
					CommandExtensionViewType _iter = _commandExtensionViewTypes[i];
					NHibernate.Proxy.INHibernateProxy _proxy = _iter as NHibernate.Proxy.INHibernateProxy;
					if(_proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
						if (_initializer.IsUninitialized)
						{
							_initializer.Initialize();
						}
						_iter = (CommandExtensionViewType) _initializer.GetImplementation();
					}
					_commandExtensionViewTypesOut.Add(_iter);
				}
				return new ReadOnlyCollection<CommandExtensionViewType>(_commandExtensionViewTypesOut); 
			}
		}
		
		#endregion CommandExtensionViewTypes
		
		#region ViewAttributes

		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public ReadOnlyCollection<ViewAttribute> ViewAttributes
		{
			get 
			{
				IList<ViewAttribute> _viewAttributesOut = new List<ViewAttribute>();
				for (int i = 0; i < _viewAttributes.Count; i++) 
				{
					ViewAttribute _iter = _viewAttributes[i];
					NHibernate.Proxy.INHibernateProxy _proxy = _iter as NHibernate.Proxy.INHibernateProxy;
					if(_proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
						if (_initializer.IsUninitialized)
						{
							_initializer.Initialize();
						}
						_iter = (ViewAttribute) _initializer.GetImplementation();
					}
					_viewAttributesOut.Add(_iter);
				}
				return new ReadOnlyCollection<ViewAttribute>(_viewAttributesOut); 
			}
		}

		#endregion ViewAttributes

		#region CommandTypes

		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public ReadOnlyCollection<ViewCommandType> CommandTypes
		{
			get 
			{
				IList<ViewCommandType> _commandTypesOut = new List<ViewCommandType>();
				for (int i = 0; i < _commandTypes.Count; i++) 
				{
					ViewCommandType _iter = _commandTypes[i];
					NHibernate.Proxy.INHibernateProxy _proxy = _iter as NHibernate.Proxy.INHibernateProxy;
					if(_proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
						if (_initializer.IsUninitialized)
						{
							_initializer.Initialize();
						}
						_iter = (ViewCommandType) _initializer.GetImplementation();
					}
					_commandTypesOut.Add(_iter);
				}
				return new ReadOnlyCollection<ViewCommandType>(_commandTypesOut); 
			}
		}

		#endregion CommandTypes



		#region ExtendedViewTypes

		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public ReadOnlyCollection<ViewTypeExtension> ExtendedViewTypes
		{
			get 
			{
				IList<ViewTypeExtension> _extendedViewTypesOut = new List<ViewTypeExtension>();
				for (int i = 0; i < _extendedViewTypes.Count; i++) 
				{
					ViewTypeExtension _iter = _extendedViewTypes[i];
					NHibernate.Proxy.INHibernateProxy _proxy = _iter as NHibernate.Proxy.INHibernateProxy;
					if(_proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
						if (_initializer.IsUninitialized)
						{
							_initializer.Initialize();
						}
						_iter = (ViewTypeExtension) _initializer.GetImplementation();
					}
					_extendedViewTypesOut.Add(_iter);
				}
				return new ReadOnlyCollection<ViewTypeExtension>(_extendedViewTypesOut); 
			}
		}


		#endregion ExtendedViewTypes

		#region ViewTypeCompositions

		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public ReadOnlyCollection<ViewTypeComposition> ChildViewTypeCompositions
		{
			get 
			{
				IList<ViewTypeComposition> _childViewTypeCompositionsOut = new List<ViewTypeComposition>();
				for (int i = 0; i < _childViewTypeCompositions.Count; i++) 
				{
					ViewTypeComposition _iter = _childViewTypeCompositions[i];
					NHibernate.Proxy.INHibernateProxy _proxy = _iter as NHibernate.Proxy.INHibernateProxy;
					if(_proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
						if (_initializer.IsUninitialized)
						{
							_initializer.Initialize();
						}
						_iter = (ViewTypeComposition) _initializer.GetImplementation();
					}
					_childViewTypeCompositionsOut.Add(_iter);
				}
				return new ReadOnlyCollection<ViewTypeComposition>(_childViewTypeCompositionsOut); 
			}
		}


		#endregion ViewTypeCompositions

		#region Component

		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public Component Component
		{
			get 
			{ 
				// A lazy proxy is initialised here and its implementation is returned, so callers
				// get the real Component rather than the proxy. Only the returned value is
				// unwrapped; the field itself keeps the proxy.
				NHibernate.Proxy.INHibernateProxy _proxy = _component as NHibernate.Proxy.INHibernateProxy;
				if(_proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
					if (_initializer.IsUninitialized)
					{
						_initializer.Initialize();
					}
					return (Component) _initializer.GetImplementation();
				}
				return _component; 
			}
			set 
			{
				// The old owner is notified before the field changes and the new owner after, so
				// both sides of the relation stay consistent. The != comparison uses Component's
				// own equality, and assigning an equal Component leaves the relation untouched.
				if(_component != value)
				{
					if(_component != null)
					{
						_component.InternalRemoveItemFromViewTypes(this);
					}
					_component = value; 
					if(_component != null)
					{
						_component.InternalAddItemToViewTypes(this);
					}		
				}
			}
		}

		#endregion Component

		#region CollectionViewLevelViewType

		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] [The view type of the rows of a collection view (ExtensionType CollectionView).]
		/// </summary>
		virtual public ViewType CollectionViewLevelViewType
		{
			get 
			{ 
				NHibernate.Proxy.INHibernateProxy _proxy = _collectionViewLevelViewType as NHibernate.Proxy.INHibernateProxy;
				if(_proxy != null)
				{
					NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
					if (_initializer.IsUninitialized)
					{
						_initializer.Initialize();
					}
					return (ViewType) _initializer.GetImplementation();
				}
				return _collectionViewLevelViewType; 
			}
			set 
			{
				_collectionViewLevelViewType = value; 
			}
		}

		#endregion CollectionViewLevelViewType

		#region ViewTypePaths

		/// <summary>
		/// [SCROLL TO FIND MORE INFO ABOUT] 
		/// </summary>
		virtual public ReadOnlyCollection<ViewTypePath> ViewTypePaths
		{
			get 
			{
				IList<ViewTypePath> _viewTypePathsOut = new List<ViewTypePath>();
				for (int i = 0; i < _viewTypePaths.Count; i++) 
				{
					ViewTypePath _iter = _viewTypePaths[i];
					NHibernate.Proxy.INHibernateProxy _proxy = _iter as NHibernate.Proxy.INHibernateProxy;
					if(_proxy != null)
					{
						NHibernate.Proxy.ILazyInitializer _initializer = _proxy.HibernateLazyInitializer;
						if (_initializer.IsUninitialized)
						{
							_initializer.Initialize();
						}
						_iter = (ViewTypePath) _initializer.GetImplementation();
					}
					_viewTypePathsOut.Add(_iter);
				}
				return new ReadOnlyCollection<ViewTypePath>(_viewTypePathsOut); 
			}
		}

		#endregion ViewTypePaths
		#endregion Relations

		#region Equality methods

		public override bool Equals(object obj)
		{
			ViewType other = obj as ViewType;
			if ((object)other == null)
				return false;

			// Two unsaved instances both carry Id 0, so they must be compared by reference;
			// otherwise every new ViewType would equal every other new one. A transient instance
			// compared with a persistent one falls through to the Id comparison.
			if (IsEntityTransient && other.IsEntityTransient)
				return ReferenceEquals(this, other);
			else
				return this.Id.Equals(other.Id);
		}

		public static bool operator ==(ViewType item1, ViewType item2)
		{
			return (object)item1 == null ? (object)item2 == null : item1.Equals(item2);
		}

		public static bool operator !=(ViewType item1, ViewType item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The hash is built from Id alone, so it changes when an unsaved instance gets its Id
			// on save. An instance placed in a hash set or dictionary before saving can no longer
			// be found there afterwards. All unsaved instances share one hash, which is valid but
			// puts them in the same bucket.
			return string.Concat(typeof(ViewType).FullName, "|", Id.ToString()).GetHashCode();
		}

		#endregion Equality methods

		#region ILifecycle members

	    /// <summary>
	    /// [INTENDED FOR INTERNAL USE ONLY] 
	    /// </summary>
		public virtual bool IsEntityTransient
		{
			get
			{
				// The persisted Version is 0 before the first save, positive after it, and set to
				// -1 by OnDelete. So transient, persistent and deleted states exclude one another.
				return Version == 0;
			}
		}

	    /// <summary>
	    /// [INTENDED FOR INTERNAL USE ONLY] 
	    /// </summary>
		public virtual bool IsEntityPersistent
		{
			get
			{
				return Version > 0;
			}
		}

	    /// <summary>
	    /// [INTENDED FOR INTERNAL USE ONLY] 
	    /// </summary>
		public virtual bool IsEntityDeleted
		{
			get
			{
				return Version < 0;
			}
		}

		void NHibernate.Classic.ILifecycle.OnLoad(NHibernate.ISession s, object id)
		{
			// Each lifecycle callback records the session that triggered it, so that Validate, the
			// event callbacks and Remove use the current session.
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnLoad();
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnSave(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnSave();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnUpdate(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnUpdate();
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		NHibernate.Classic.LifecycleVeto NHibernate.Classic.ILifecycle.OnDelete(NHibernate.ISession s)
		{
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			// The version is set to -1 before the callbacks run, so IsEntityDeleted is already
			// true inside OnDelete and DeletedMethod. From here on the guarded
			// Internal/RemoveItemFrom* methods on this instance do nothing. If the delete is
			// rejected by an exception, the previous version is restored.
			Int64 _previousVersion = _version;
			_version = -1;
			try
			{
				OnDelete();
			}
			catch
			{
				_version = _previousVersion;
				throw;
			}
			return NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		#endregion ILifecycle members

		#region IValidatable members
		[System.NonSerialized]
		private static Func<ViewType, NHibernate.ISession, string> _validationMethod = null;

		/// <summary>
		/// Elements of this delegate are called upon validation of this instance, see Validate()-method.
		/// </summary>
		public static Func<ViewType, NHibernate.ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The delegate is swapped atomically, but += and -= still read and write in two
				// steps. Two registrations running at the same moment can therefore lose one of
				// them.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		void NHibernate.Classic.IValidatable.Validate()
		{
			Validate();
		}

		#endregion IValidatable members

		#region Methods
		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			// SavedMethod is invoked through the property, so a callback removed between the null
			// check and the call can still cause an error, because the delegate is read twice.
			if (null != SavedMethod)
				SavedMethod(_session, this);
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnDelete()
		{
			// Validate runs on delete too, so a registered validation callback can block deletion
			// by throwing ValidationFailure. In that case DeletedMethod is not called and
			// Component is not detached, and the previous version is restored by the caller.
			Validate();

			if (null != DeletedMethod)
				DeletedMethod(_session, this);

			// Remove from inverse collections upon deletion of entity:

				this.Component = null; // Removes this from inverse collection owned by opposite role

			// End of - Remove from inverse collections upon deletion of entity
		}

		/// <summary>
		/// This method is initially called by the NHibernate infrastructure. It uses ValidationMethod to perform validation.
		/// </summary>
		public virtual void Validate()
		{
			if (null != ValidationMethod)
			{
				// Validation fails only if the combined text is non-empty, so a callback reports
				// success by returning null or an empty string.
				string _errorMessages = string.Empty;
				// GetInvocationList is taken from the snapshot read through ValidationMethod, so
				// every registered callback runs and its message is kept. Invoking the multicast
				// delegate directly would return only the last callback's string.
				foreach (Func<ViewType, NHibernate.ISession, string> _iter in ValidationMethod.GetInvocationList().Cast<Func<ViewType, NHibernate.ISession, string>>())
				{
					// The messages are joined with a line break between them.
					_errorMessages += (string.IsNullOrEmpty(_errorMessages) ? "" : System.Environment.NewLine) + _iter(this, _session);
				}

				if (!string.IsNullOrEmpty(_errorMessages))
					throw new NHibernate.Classic.ValidationFailure(_errorMessages);
			}
		}

		/// <summary>
		/// Removes this entity from its relations and marks it for deletion.
		/// </summary>
		public virtual void Remove()
		{
			// Removing a transient or already-deleted instance does nothing. A persistent instance
			// needs a session, which a lifecycle callback must have set first.
			if (IsEntityPersistent) 
			{
				if(_session == null)
				{
					throw new System.Exception("_session is null.");
				}
				_session.Delete(this);
			}
		}


		/// <summary>
		/// Add a viewAttribute to viewAttributes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void AddItemToViewAttributes(ViewAttribute item)
		{
			// Only the item's reference is set here; its setter is expected to call
			// InternalAddItemToViewAttributes. So the list is never changed here directly, which
			// avoids double entries.
			if(item.ViewType != this)
			{
				item.ViewType = this; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Remove a viewAttribute from viewAttributes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void RemoveItemFromViewAttributes(ViewAttribute item)
		{
			// Once this entity is deleted, relation changes coming from its side are ignored. A
			// deleted item is only unlinked on this side, without touching its own reference.
			if(IsEntityDeleted) { return; }
			if(item.IsEntityDeleted)
			{
				InternalRemoveItemFromViewAttributes(item);
				return;
			}
			if(item.ViewType == this)
			{
				item.ViewType = null; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Add a viewCommandType to commandTypes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void AddItemToCommandTypes(ViewCommandType item)
		{
			if(item.ViewType != this)
			{
				item.ViewType = this; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Remove a viewCommandType from commandTypes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void RemoveItemFromCommandTypes(ViewCommandType item)
		{
			if(IsEntityDeleted) { return; }
			if(item.IsEntityDeleted)
			{
				InternalRemoveItemFromCommandTypes(item);
				return;
			}
			if(item.ViewType == this)
			{
				item.ViewType = null; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Add a viewTypeExtension to extendedViewTypes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// [De views (fanebladene) som viewTypeExtension kan udvide med indhold.]
		/// </summary>
		public virtual void AddItemToExtendedViewTypes(ViewTypeExtension item)
		{
			if(item.ExtendingViewType != this)
			{
				item.ExtendingViewType = this; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Remove a viewTypeExtension from extendedViewTypes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// [De views (fanebladene) som viewTypeExtension kan udvide med indhold.]
		/// </summary>
		public virtual void RemoveItemFromExtendedViewTypes(ViewTypeExtension item)
		{
			if(IsEntityDeleted) { return; }
			if(item.IsEntityDeleted)
			{
				InternalRemoveItemFromExtendedViewTypes(item);
				return;
			}
			if(item.ExtendingViewType == this)
			{
				item.ExtendingViewType = null; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Add a viewTypeComposition to childViewTypeCompositions. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void AddItemToChildViewTypeCompositions(ViewTypeComposition item)
		{
			if(item.ParentViewType != this)
			{
				item.ParentViewType = this; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Remove a viewTypeComposition from childViewTypeCompositions. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void RemoveItemFromChildViewTypeCompositions(ViewTypeComposition item)
		{
			if(IsEntityDeleted) { return; }
			if(item.IsEntityDeleted)
			{
				InternalRemoveItemFromChildViewTypeCompositions(item);
				return;
			}
			if(item.ParentViewType == this)
			{
				item.ParentViewType = null; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Add a viewTypeComposition to parentViewTypeCompositions. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void AddItemToParentViewTypeCompositions(ViewTypeComposition item)
		{
			if(item.ChildViewType != this)
			{
				item.ChildViewType = this; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Remove a viewTypeComposition from parentViewTypeCompositions. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void RemoveItemFromParentViewTypeCompositions(ViewTypeComposition item)
		{
			if(IsEntityDeleted) { return; }
			if(item.IsEntityDeleted)
			{
				InternalRemoveItemFromParentViewTypeCompositions(item);
				return;
			}
			if(item.ChildViewType == this)
			{
				item.ChildViewType = null; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Add a viewTypeExtension to extendingViewTypes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// [De viewTypeExtensions som skal udvide dette view.]
		/// </summary>
		public virtual void AddItemToExtendingViewTypes(ViewTypeExtension item)
		{
			if(item.ExtendedViewType != this)
			{
				item.ExtendedViewType = this; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Remove a viewTypeExtension from extendingViewTypes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// [De viewTypeExtensions som skal udvide dette view.]
		/// </summary>
		public virtual void RemoveItemFromExtendingViewTypes(ViewTypeExtension item)
		{
			if(IsEntityDeleted) { return; }
			if(item.IsEntityDeleted)
			{
				InternalRemoveItemFromExtendingViewTypes(item);
				return;
			}
			if(item.ExtendedViewType == this)
			{
				item.ExtendedViewType = null; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Add a commandExtensionViewType to commandExtensionViewTypes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void AddItemToCommandExtensionViewTypes(CommandExtensionViewType item)
		{
			if(item.ViewType != this)
			{
				item.ViewType = this; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Remove a commandExtensionViewType from commandExtensionViewTypes. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void RemoveItemFromCommandExtensionViewTypes(CommandExtensionViewType item)
		{
			if(IsEntityDeleted) { return; }
			if(item.IsEntityDeleted)
			{
				InternalRemoveItemFromCommandExtensionViewTypes(item);
				return;
			}
			if(item.ViewType == this)
			{
				item.ViewType = null; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Add a delegate method that is called upon validation of an instance of this type.
		/// </summary>
		public static void AddValidationMethod(Func<ViewType, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod += validationMethod;
		}

		/// <summary>
		/// Cancels the addition of a validation method.
		/// </summary>
		public static void RemoveValidationMethod(Func<ViewType, NHibernate.ISession, string> validationMethod)
		{
		    ValidationMethod -= validationMethod;
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way add)
		/// </summary>
		protected internal virtual void InternalAddItemToViewAttributes(ViewAttribute item)
		{
			// No duplicate check is made, so callers must add only on an actual change of the
			// reference.
			_viewAttributes.Add(item);
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way remove)
		/// </summary>
		protected internal virtual void InternalRemoveItemFromViewAttributes(ViewAttribute item)
		{
			// The list is left alone after deletion, so collections that NHibernate is cascading
			// over are not changed during the delete.
			if(!IsEntityDeleted) { _viewAttributes.Remove(item); }
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way add)
		/// </summary>
		protected internal virtual void InternalAddItemToCommandTypes(ViewCommandType item)
		{
			_commandTypes.Add(item);
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way remove)
		/// </summary>
		protected internal virtual void InternalRemoveItemFromCommandTypes(ViewCommandType item)
		{
			if(!IsEntityDeleted) { _commandTypes.Remove(item); }
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way add)
		/// </summary>
		protected internal virtual void InternalAddItemToExtendedViewTypes(ViewTypeExtension item)
		{
			_extendedViewTypes.Add(item);
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way remove)
		/// </summary>
		protected internal virtual void InternalRemoveItemFromExtendedViewTypes(ViewTypeExtension item)
		{
			if(!IsEntityDeleted) { _extendedViewTypes.Remove(item); }
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way add)
		/// </summary>
		protected internal virtual void InternalAddItemToChildViewTypeCompositions(ViewTypeComposition item)
		{
			_childViewTypeCompositions.Add(item);
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way remove)
		/// </summary>
		protected internal virtual void InternalRemoveItemFromChildViewTypeCompositions(ViewTypeComposition item)
		{
			if(!IsEntityDeleted) { _childViewTypeCompositions.Remove(item); }
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way add)
		/// </summary>
		protected internal virtual void InternalAddItemToParentViewTypeCompositions(ViewTypeComposition item)
		{
			_parentViewTypeCompositions.Add(item);
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way remove)
		/// </summary>
		protected internal virtual void InternalRemoveItemFromParentViewTypeCompositions(ViewTypeComposition item)
		{
			if(!IsEntityDeleted) { _parentViewTypeCompositions.Remove(item); }
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way add)
		/// </summary>
		protected internal virtual void InternalAddItemToExtendingViewTypes(ViewTypeExtension item)
		{
			_extendingViewTypes.Add(item);
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way remove)
		/// </summary>
		protected internal virtual void InternalRemoveItemFromExtendingViewTypes(ViewTypeExtension item)
		{
			if(!IsEntityDeleted) { _extendingViewTypes.Remove(item); }
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way add)
		/// </summary>
		protected internal virtual void InternalAddItemToCommandExtensionViewTypes(CommandExtensionViewType item)
		{
			_commandExtensionViewTypes.Add(item);
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way remove)
		/// </summary>
		protected internal virtual void InternalRemoveItemFromCommandExtensionViewTypes(CommandExtensionViewType item)
		{
			if(!IsEntityDeleted) { _commandExtensionViewTypes.Remove(item); }
		}

		/// <summary>
		/// Add a viewTypePath to viewTypePaths. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void AddItemToViewTypePaths(ViewTypePath item)
		{
			if(item.ViewType != this)
			{
				item.ViewType = this; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way add)
		/// </summary>
		protected internal virtual void InternalAddItemToViewTypePaths(ViewTypePath item)
		{
			_viewTypePaths.Add(item);
		}

		/// <summary>
		/// Remove a viewTypePath from viewTypePaths. [SCROLL TO PROPERTY NAME TO FIND MORE INFO ABOUT]
		/// </summary>
		public virtual void RemoveItemFromViewTypePaths(ViewTypePath item)
		{
			if(IsEntityDeleted) { return; }
			if(item.IsEntityDeleted)
			{
				InternalRemoveItemFromViewTypePaths(item);
				return;
			}
			if(item.ViewType == this)
			{
				item.ViewType = null; // The opposite will catch the change
			}
		}

		/// <summary>
		/// Has internal access on purpose (to be used for one-way remove)
		/// </summary>
		protected internal virtual void InternalRemoveItemFromViewTypePaths(ViewTypePath item)
		{
			if(!IsEntityDeleted) { _viewTypePaths.Remove(item); }
		}
		#endregion Methods

		#region Events

		[System.NonSerialized]
		private static Action<NHibernate.ISession, ViewType> _deletedMethod = null;

		/// <summary>
		/// Elements of this delegate are called when an existing instance of this type is deleted.
		/// </summary>
		public static Action<NHibernate.ISession, ViewType> DeletedMethod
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
		/// Add a delegate method that is called when an instance of this type is deleted.
		/// </summary>
		public static void AddDeletedMethod(Action<NHibernate.ISession, ViewType> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}

		/// <summary>
		/// Remove a delegate method that is called when an instance of this type is deleted.
		/// </summary>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, ViewType> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		[System.NonSerialized]
		private static Action<NHibernate.ISession, ViewType, string> _updatedMethod = null;

		/// <summary>
		/// Elements of this delegate are called when an existing instance of this type is updated (property changed).
		/// </summary>
		public static Action<NHibernate.ISession, ViewType, string> UpdatedMethod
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
		/// Add a delegate method that is called when an instance of this type is updated (property changed).
		/// </summary>
		public static void AddUpdatedMethod(Action<NHibernate.ISession, ViewType, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}

		/// <summary>
		/// Remove a delegate method that is called when an instance of this type is updated (property changed).
		/// </summary>
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ViewType, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

		[System.NonSerialized]
		private static Action<NHibernate.ISession, ViewType> _savedMethod = null;

		/// <summary>
		/// Elements of this delegate are called when a new instance of this type is saved.
		/// </summary>
		public static Action<NHibernate.ISession, ViewType> SavedMethod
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
		/// Add a delegate method that is called when an instance of this type is saved.
		/// </summary>
		public static void AddSavedMethod(Action<NHibernate.ISession, ViewType> savedMethod)
		{
			SavedMethod += savedMethod;
		}

		/// <summary>
		/// Remove a delegate method that is called when an instance of this type is saved.
		/// </summary>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, ViewType> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		/// <summary>
		/// Called when updated methods are invoked
		/// </summary>
		virtual public void InvokeUpdatedMethods(string propertyName)
		{
			if (null != UpdatedMethod)
			{
				// The session passed here is null until a lifecycle callback has run for this
				// instance.
				UpdatedMethod(_session, this, propertyName);
			}
		}
		#endregion Events		

		#region Fields
		private Int64 _id;
		private Int64 _version;
		private Int32 _semanticVersion;
		private String _name;
		private String _type;
		private Boolean _isProfileRelevant;
		private String _fullyQualifiedName;
		private System.Guid _viewUuid;
		private ViewTypeExtensionType? _extensionType;

		private Component _component = null;
		private ViewType _collectionViewLevelViewType = null;
		protected NHibernate.ISession _session;
		private IList<ViewTypeComposition> _parentViewTypeCompositions = new List<ViewTypeComposition>();
		private IList<ViewTypeExtension> _extendingViewTypes = new List<ViewTypeExtension>();
		private IList<CommandExtensionViewType> _commandExtensionViewTypes = new List<CommandExtensionViewType>();
		private IList<ViewAttribute> _viewAttributes = new List<ViewAttribute>();
		private IList<ViewCommandType> _commandTypes = new List<ViewCommandType>();
		private IList<ViewTypeExtension> _extendedViewTypes = new List<ViewTypeExtension>();
		private IList<ViewTypeComposition> _childViewTypeCompositions = new List<ViewTypeComposition>();
		private IList<ViewTypePath> _viewTypePaths = new List<ViewTypePath>();
		#endregion Fields
	}
}
