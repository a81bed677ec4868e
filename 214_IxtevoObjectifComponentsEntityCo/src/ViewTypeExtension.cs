using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Persistent link that lets one view type extend another at a named extension point. It keeps
	/// the collections on both view types in step, and the static hook lists run on validation,
	/// save, update and deletion.
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("ViewTypeExtension")]
	public class ViewTypeExtension : IValidatable, ILifecycle
	{
		#region Private Fields

		/// <summary>
		/// Only assigned by the persistence layer. Equality and the hash code use it once either
		/// instance is saved.
		/// </summary>
		private long _id; 
		/// <summary>
		/// Holds 0 while transient, a positive number once persisted, and -1 after OnDelete. The
		/// IsEntity* properties read it.
		/// </summary>
		private long _version; 
		private int _semanticVersion;

		/// <summary>
		/// Contains the unique identification for the
		/// extension point. The UUID may come from the staging database
		/// if the extension has been created there. The overall
		/// design is that the UUIDs are stored as Guids,
		/// while the formatted strings are used as sorting keys.
		/// </summary>		
		private Guid _extensionUuid; 

		/// <summary>
		/// Indicates the dependency points that depends on
		/// the entity referred by the extended viewtype.
		/// </summary>		
		private string _extensionPointName; 
		private ViewType _extendedViewType; 
		private ViewType _extendingViewType; 

		#endregion		
		/// <summary>
		/// Set by the lifecycle callbacks and null until the first one runs. Remove throws without
		/// it.
		/// </summary>
		protected ISession _session;	
		
		public ViewTypeExtension()
		{
			
		}                				

		#region Property id
		
		public virtual long Id
		{
			get { return _id; }		
		}                					
		
		#endregion

		#region Property version
		
		/// <summary>
		/// The Version property has two purposes.
		/// Firstly, it is used as the versioning key in NHibernate to be able
		/// to detect concurrent modifications for an instance.
		/// Secondly, it is used to determine if an entity object is transient, 
		/// persistent or deleted and can be different from 0 only if the entity is
		/// persisted to the database.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get { return _version; }	
		}                					

		#endregion
		/// <summary>
		/// The Touch method is used in the client to signal the need for updating bindings.
		/// The implementation is specific for each entity, and has to do with changes in relations.
		/// It will also update a change counter within the object used for knowing if an update
		/// has occurred in the object or any child to the object.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}		

		/// <summary>
		/// Contains the unique identification for the
		/// extension point. The UUID may come from the staging database
		/// if the extension has been created there. The overall
		/// design is that the UUIDs are stored as Guids,
		/// while the formatted strings are used as sorting keys.
		/// </summary>
		public virtual Guid ExtensionUuid
		{
			get { return _extensionUuid; }
			set	{ _extensionUuid = value; }
		}			

		/// <summary>
		/// Indicates the dependency points that depends on
		/// the entity referred by the extended viewtype.
		/// </summary>
		public virtual string ExtensionPointName
		{
			get { return _extensionPointName; }
			set	{ _extensionPointName = value; }
		}			

		
		public virtual ViewType ExtendedViewType 
		{
			get 
			{
				// An uninitialized proxy is loaded first, so callers get the concrete ViewType.
				// Reading this property can query the database.
				NHibernate.Proxy.INHibernateProxy hibernateProxy = _extendedViewType as NHibernate.Proxy.INHibernateProxy;
				if(hibernateProxy != null)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = hibernateProxy.HibernateLazyInitializer;
					if(lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (ViewType) lazyInitializer.GetImplementation();
				}
				else 
				{
					return _extendedViewType;
				}
			} 
			set 
			{
				// Skips equal values. Otherwise the old view type drops this extension from its
				// ExtendingViewTypes, and the new one adds it.
				if(_extendedViewType != value)
				{
					if(_extendedViewType != null)
					{
						_extendedViewType.InternalRemoveItemFromExtendingViewTypes(this);
					}
					_extendedViewType = value;
					if(_extendedViewType != null)
					{
						_extendedViewType.InternalAddItemToExtendingViewTypes(this);
					}
				}
				return;
			}
		}

		
		public virtual ViewType ExtendingViewType 
		{
			get 
			{
				// Resolves the proxy the same way as ExtendedViewType.
				NHibernate.Proxy.INHibernateProxy hibernateProxy = _extendingViewType as NHibernate.Proxy.INHibernateProxy;
				if(hibernateProxy != null)
				{
					NHibernate.Proxy.ILazyInitializer lazyInitializer = hibernateProxy.HibernateLazyInitializer;
					if(lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (ViewType) lazyInitializer.GetImplementation();
				}
				else 
				{
					return _extendingViewType;
				}
			} 
			set 
			{
				// Keeps the ExtendedViewTypes collection on both the old and the new extending
				// view type consistent.
				if(_extendingViewType != value)
				{
					if(_extendingViewType != null)
					{
						_extendingViewType.InternalRemoveItemFromExtendedViewTypes(this);
					}
					_extendingViewType = value;
					if(_extendingViewType != null)
					{
						_extendingViewType.InternalAddItemToExtendedViewTypes(this);
					}
				}
				return;
			}
		}

		public override bool Equals(object obj)
		{
			ViewTypeExtension other = obj as ViewTypeExtension;
			if((object) other == null)
			{
				return false;
			}

			// Unsaved instances all share Id 0, so reference identity decides until one of them
			// has been saved.
			if(IsEntityTransient && other.IsEntityTransient)
			{
				return ReferenceEquals(this, other);
			}

			return this.Id == other.Id;
		}

		public static bool operator == (ViewTypeExtension item1, ViewTypeExtension item2)
		{
			return (object) item1 != null ? item1.Equals(item2) : (object) item2 == null;
		}

		public static bool operator != (ViewTypeExtension item1, ViewTypeExtension item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Depends only on Id, so the hash changes when a transient instance is saved.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeExtension|" + Id).GetHashCode();
		}

		/// <summary>
		/// This property is true if the entity is transient.
		/// A transitent entity has not yet been persisted to a database.
		/// </summary>
		public virtual bool IsEntityTransient
		{
			get
			{
				return this.Version == 0;
			}
		}

		/// <summary>
		/// This property is true for entities already persisted to a database.
		/// The entity class must override the Version property for the statement above to work.
		/// To be able to detect if the entity is deleted via Hibernate (not via this Remove
		/// method), the internals must be fixed to set this Version property to a negative number.
		/// Sadly, no callback exists in Hibernate to check for this situation.
		/// 
		/// The current solution is the best we can do at this moment!
		/// </summary>
		public virtual bool IsEntityPersistent
		{
			get
			{
				return this.Version > 0;
			}
		}

		public virtual bool IsEntityDeleted
		{
			get
			{
				return this.Version < 0;
			}
		}

		void ILifecycle.OnLoad(ISession s, object id)
		{
			if(!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			this.OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if(!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			this.OnSave();
			return LifecycleVeto.NoVeto;
		}

		
		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if(!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			this.OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		/// <summary>
		/// Version becomes -1 before OnDelete, so the deletion hooks already see IsEntityDeleted as
		/// true.
		/// </summary>
		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if(!ReferenceEquals(_session, s))
			{
				_session = s;
			}

			// When OnDelete is invoked by the NHibernate, this Id is
			// reset to 0. The Version must also be changed in order
			// to be able to reset the entity.
			long previousVersion = _version;
			_version = -1;

			try
			{
				this.OnDelete();
			}
			catch
			{
				_version = previousVersion;
				throw;
			}
			return LifecycleVeto.NoVeto;
		}		

		#region Property validationMethod
		private static System.Func<ViewTypeExtension, ISession, string> _validationMethod; 
		
		public static System.Func<ViewTypeExtension, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}				
		#endregion

		#region IValidatable implementation
		void IValidatable.Validate()
		{
			this.Validate();
		}

		#endregion

		/// <summary>
		/// Built up like ILifeCycle methods. These methods are run within the hibernate assembly.
		/// An idea is to run them within a pooled NHibernate session.
		/// </summary>
		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			if(SavedMethod != null)
			{

				SavedMethod(_session, this);
			} 
		}

		protected virtual void OnUpdate()
		{
			
		}

		/// <summary>
		/// A validation failure throws before the deletion hooks run and before the links are
		/// detached. Both view types stay set while the hooks run.
		/// </summary>
		protected virtual void OnDelete()
		{
			Validate();
			if(DeletedMethod != null)
			{

				DeletedMethod(_session, this);
			} 
			// Clearing both ends also removes this extension from both view types' collections.
			this.ExtendingViewType=null;
this.ExtendedViewType=null;
		}

		#region IValidatable implementation

		public virtual void Validate()
		{
			if(ValidationMethod != null)
			{
				var errors = string.Empty;
				var methodList = ValidationMethod.GetInvocationList();
				// Every hook runs, and their messages are concatenated. Any message that is not
				// empty aborts with ValidationFailure.
				foreach(System.Func<ViewTypeExtension, ISession, string> method in methodList)
				{
					// The messages are joined with a line break between them.
					errors += (string.IsNullOrEmpty(errors) ? "" : Environment.NewLine) + method(this, _session);
				}
				if(!string.IsNullOrEmpty(errors))
				{
					throw new NHibernate.Classic.ValidationFailure(errors);
				}
			}
		}

		#endregion

		/// <summary>
		/// Utility method to delete the instance from persistent storage.
		/// This has the same effect as if the _session.Delete(instance); 
		/// method is called.	
		/// </summary>
		public virtual void Remove()
		{
			// Does nothing for transient or deleted instances.
			if(this.IsEntityPersistent)
			{
				if(_session == null)
				{
					throw new System.Exception("_session is null.");
				}
				_session.Delete(this);	
			}
		}

		public static void AddValidationMethod(System.Func<ViewTypeExtension, ISession, string> validationMethod)
		{
			// Registering the same hook twice makes it run twice. Remove takes out one occurrence
			// at a time.
			ValidationMethod = (System.Func<ViewTypeExtension, ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(System.Func<ViewTypeExtension, ISession, string> validationMethod)
		{
			ValidationMethod = (System.Func<ViewTypeExtension, ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}

		#region Property isProfileRelevant
		private bool _isProfileRelevant; 
		public virtual bool IsProfileRelevant
		{
			get { return _isProfileRelevant; }
			set { _isProfileRelevant = value; }
		}				
		#endregion
		#region Property deletedMethod
		private static System.Action<ISession, ViewTypeExtension> _deletedMethod; 
		
		public static System.Action<ISession, ViewTypeExtension> DeletedMethod
		{
			get { return _deletedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}				
		#endregion
		public static void AddDeletedMethod(System.Action<ISession, ViewTypeExtension> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession, ViewTypeExtension>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(System.Action<ISession, ViewTypeExtension> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession, ViewTypeExtension>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#region Property updatedMethod
		private static System.Action<ISession, ViewTypeExtension, string> _updatedMethod; 
		
		public static System.Action<ISession, ViewTypeExtension, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}				
		#endregion
		public static void AddUpdatedMethod(System.Action<ISession, ViewTypeExtension, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession, ViewTypeExtension, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(System.Action<ISession, ViewTypeExtension, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession, ViewTypeExtension, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#region Property savedMethod
		private static System.Action<ISession, ViewTypeExtension> _savedMethod; 
		
		public static System.Action<ISession, ViewTypeExtension> SavedMethod
		{
			get { return _savedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}				
		#endregion
		public static void AddSavedMethod(System.Action<ISession, ViewTypeExtension> savedMethod)
		{
			SavedMethod = (System.Action<ISession, ViewTypeExtension>)System.Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(System.Action<ISession, ViewTypeExtension> savedMethod)
		{
			SavedMethod = (System.Action<ISession, ViewTypeExtension> )System.Delegate.Remove(SavedMethod, savedMethod);
		}

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Nothing in this class calls it. Callers pass the property name, and the session may
			// still be null.
			UpdatedMethod?.Invoke(_session, this, propertyName);

		}
	}
	// End Class
}
