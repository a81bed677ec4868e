using System;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

using NHibernate;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Persistent link that nests a child view type under a parent view type under a role name.
	/// Assigning either end keeps the matching collection on that view type in step, and the static
	/// hook lists run on validation, save, update and deletion.
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("ViewTypeComposition")]
	public class ViewTypeComposition : IValidatable, ILifecycle
	{
		#region Private Fields

		/// <summary>
		/// Only assigned by the persistence layer. Equality and the hash code rely on it, except
		/// while both instances are still transient.
		/// </summary>
		private long _id; 
		/// <summary>
		/// Holds 0 while transient and a positive number once persisted. It is set to -1 when the
		/// instance is deleted, and IsEntityTransient, IsEntityPersistent and IsEntityDeleted read
		/// it.
		/// </summary>
		private long _version; 
		private int _semanticVersion;

		/// <summary>
		/// May contain a role name defined for the child. Defining child role names make it possible
		/// to query for a view type composition matching a child role name and/or a view type. If
		/// the role name is not provided any query for child by role name will never find the
		/// composition.
		/// </summary>		
		private string _childRoleName; 

		/// <summary>
		/// Contains the UUID for the composition of two
		/// view types. The UUID may come from the staging database
		/// if the composition has been created there. The overall
		/// design is that the UUIDs are stored as Guids,
		/// while the formatted strings are used as sorting keys.
		/// </summary>		
		private Guid _compositionUuid; 
		private ViewType _childViewType; 
		private ViewType _parentViewType; 

		#endregion		
		/// <summary>
		/// Captured from whichever session last raised a lifecycle callback. It stays null until
		/// then, so Remove and the hooks see a null session on a fresh instance.
		/// </summary>
		protected ISession _session;	
		
		public ViewTypeComposition()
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
			// Only counts calls. Nothing here reads it apart from SemanticVersion.
			_semanticVersion++;
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}		

		/// <summary>
		/// This property can be updated to the role name
		/// in the composition. It is intended for
		/// specifying how a parent view type has a relation
		/// to the child view type in the composition. It
		/// may be similar for all parent view types and
		/// for all child view types playing the same role
		/// in the composition. Typically this
		/// role name is prefixed with the parent view type
		/// name.
		/// </summary>		
		public virtual string ChildRoleName
		{
			get { return _childRoleName; }
			set	{ _childRoleName = value; }
		}			

		/// <summary>
		/// Contains the UUID for the composition of two
		/// view types. The UUID may come from the staging database
		/// if the composition has been created there. The overall
		/// design is that the UUIDs are stored as Guids,
		/// while the formatted strings are used as sorting keys.
		/// </summary>
		public virtual Guid CompositionUuid
		{
			get { return _compositionUuid; }
			set	{ _compositionUuid = value; }
		}			

		
		public virtual ViewType ChildViewType 
		{
			get 
			{
				// An uninitialized proxy is loaded before it is returned, so callers always get
				// the real ViewType instance and not the proxy. Reading this property can
				// therefore query the database.
				NHibernate.Proxy.INHibernateProxy hibernateProxy = _childViewType as NHibernate.Proxy.INHibernateProxy;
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
					return _childViewType;
				}
			} 
			set 
			{
				// Unchanged assignments return early, so the reverse collections are not touched
				// twice.
				if(_childViewType != value)
				{
					// The old parent side must drop this composition before the field changes.
					// Otherwise the old view type would still list it.
					if(_childViewType != null)
					{
						_childViewType.InternalRemoveItemFromParentViewTypeCompositions(this);
					}
					_childViewType = value;
					if(_childViewType != null)
					{
						_childViewType.InternalAddItemToParentViewTypeCompositions(this);
					}
				}
				return;
			}
		}

		
		public virtual ViewType ParentViewType 
		{
			get 
			{
				// Resolves the proxy the same way as ChildViewType, so the caller gets the loaded
				// ViewType and not its proxy.
				NHibernate.Proxy.INHibernateProxy hibernateProxy = _parentViewType as NHibernate.Proxy.INHibernateProxy;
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
					return _parentViewType;
				}
			} 
			set 
			{
				// Same two-sided bookkeeping as ChildViewType, but on the parent's
				// child-composition collection.
				if(_parentViewType != value)
				{
					if(_parentViewType != null)
					{
						_parentViewType.InternalRemoveItemFromChildViewTypeCompositions(this);
					}
					_parentViewType = value;
					if(_parentViewType != null)
					{
						_parentViewType.InternalAddItemToChildViewTypeCompositions(this);
					}
				}
				return;
			}
		}

		public override bool Equals(object obj)
		{
			ViewTypeComposition other = obj as ViewTypeComposition;
			if((object) other == null)
			{
				return false;
			}

			// Two unsaved instances both have Id 0, so comparing Ids would make every new
			// composition equal. Reference identity is used instead until one of them is saved.
			if(IsEntityTransient && other.IsEntityTransient)
			{
				return ReferenceEquals(this, other);
			}

			return this.Id == other.Id;
		}

		public static bool operator == (ViewTypeComposition item1, ViewTypeComposition item2)
		{
			// Null-safe: two nulls are equal, and null never equals an instance.
			return (object) item1 != null ? item1.Equals(item2) : (object) item2 == null;
		}

		public static bool operator != (ViewTypeComposition item1, ViewTypeComposition item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// Built from Id alone. A transient instance hashes like any other with Id 0, and its
			// hash changes once it is saved, so it must not sit in a hash set or dictionary key
			// across a save.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition|" + Id).GetHashCode();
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

		/// <summary>
		/// Each callback first takes over the session it was given, so later hooks and Remove use
		/// the current session.
		/// </summary>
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
		/// Version is set to -1 before the hooks run, so IsEntityDeleted is already true while
		/// validation and deletion hooks execute.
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
		private static System.Func<ViewTypeComposition, ISession, string> _validationMethod; 
		
		public static System.Func<ViewTypeComposition, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set 
			{ 
				// Swaps the delegate atomically. Several registrations can still race, because
				// Combine reads the old value before the swap.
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
		/// Validation runs first, and a failure throws ValidationFailure before the deletion hooks
		/// run or either link is cleared. The links are cleared last so the hooks still see both
		/// view types.
		/// </summary>
		protected virtual void OnDelete()
		{
			Validate();
			if(DeletedMethod != null)
			{

				DeletedMethod(_session, this);
			} 
			// Clearing both ends also removes this composition from the parent's and the child's
			// collections.
			this.ParentViewType=null;
this.ChildViewType=null;
		}

		#region IValidatable implementation

		public virtual void Validate()
		{
			if(ValidationMethod != null)
			{
				var errors = string.Empty;
				var methodList = ValidationMethod.GetInvocationList();
				// All hooks run even after one of them reports an error. Their messages are joined
				// into a single ValidationFailure, and a hook that returns null or empty adds
				// nothing.
				foreach(System.Func<ViewTypeComposition, ISession, string> method in methodList)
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
			// Transient or already deleted instances are ignored silently. Only a persisted
			// instance is handed to the session.
			if(this.IsEntityPersistent)
			{
				if(_session == null)
				{
					throw new System.Exception("_session is null.");
				}
				_session.Delete(this);	
			}
		}

		public static void AddValidationMethod(System.Func<ViewTypeComposition, ISession, string> validationMethod)
		{
			// Delegate.Combine with a null current value just returns the new hook. Adding the
			// same hook twice makes it run twice.
			ValidationMethod = (System.Func<ViewTypeComposition, ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(System.Func<ViewTypeComposition, ISession, string> validationMethod)
		{
			// Removes only the last matching registration. When the last hook goes, the list
			// becomes null again.
			ValidationMethod = (System.Func<ViewTypeComposition, ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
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
		private static System.Action<ISession, ViewTypeComposition> _deletedMethod; 
		
		public static System.Action<ISession, ViewTypeComposition> DeletedMethod
		{
			get { return _deletedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}				
		#endregion
		public static void AddDeletedMethod(System.Action<ISession, ViewTypeComposition> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession, ViewTypeComposition>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(System.Action<ISession, ViewTypeComposition> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession, ViewTypeComposition>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}

		#region Property updatedMethod
		private static System.Action<ISession, ViewTypeComposition, string> _updatedMethod; 
		
		public static System.Action<ISession, ViewTypeComposition, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}				
		#endregion
		public static void AddUpdatedMethod(System.Action<ISession, ViewTypeComposition, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession, ViewTypeComposition, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(System.Action<ISession, ViewTypeComposition, string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession, ViewTypeComposition, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		#region Property savedMethod
		private static System.Action<ISession, ViewTypeComposition> _savedMethod; 
		
		public static System.Action<ISession, ViewTypeComposition> SavedMethod
		{
			get { return _savedMethod; }
			private set 
			{ 
				System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}				
		#endregion
		public static void AddSavedMethod(System.Action<ISession, ViewTypeComposition> savedMethod)
		{
			SavedMethod = (System.Action<ISession, ViewTypeComposition>)System.Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(System.Action<ISession, ViewTypeComposition> savedMethod)
		{
			SavedMethod = (System.Action<ISession, ViewTypeComposition> )System.Delegate.Remove(SavedMethod, savedMethod);
		}

		#region Property isManualComposition
		private bool _isManualComposition; 
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
		public virtual bool IsManualComposition
		{
			get { return _isManualComposition; }
			set	{
				_isManualComposition = value; 
				// Hooks run on every assignment, even when the value is unchanged, and they
				// receive the property name as a string.
				InvokeUpdatedMethods ("IsManualComposition");
			}
		}				
		#endregion
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Hooks receive a null session if no lifecycle callback has happened yet.
			UpdatedMethod?.Invoke(_session, this, propertyName);

		}
	}
	// End Class
}
