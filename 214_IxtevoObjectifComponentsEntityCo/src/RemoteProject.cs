/*
 * Represents a persisted remote-project record and keeps its links to a Project, an endpoint
 * authentication and a list of Activity items consistent on both sides. Property setters report
 * changes through a static UpdatedMethod hook, and navigation getters unwrap lazy-loading proxies
 * before returning. NHibernate lifecycle callbacks store the current session, fill in identifiers
 * on save, and mark the instance deleted while delete processing runs. Static validation, save,
 * update and delete hooks are shared by every instance, and Validate runs each validator in turn,
 * joining their messages into one ValidationFailure.
 */
using System.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Proxy;
using NHibernate.Classic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("RemoteProject")]
	public	class RemoteProject:ILifecycle,IValidatable
	{
		
		/// <summary>
		/// Starts at 0 and has no setter in this class; Equals and GetHashCode both read it.
		/// </summary>
		private long _id = 0;
		/// <summary>Gets the unique identifier for this object. </summary>
		public virtual long Id
		{
			get { return _id; }
		}
		
		/// <summary>
		/// The sign of the version encodes state: 0 means transient, above 0 persistent, and below
		/// 0 deleted (OnDelete writes -1).
		/// </summary>
		private long _version = 0;
		/// <summary>Gets the version of the object.</summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get { return _version; }
		}

		private int _semanticVersion = 0;
		/// <summary>
		/// Increments only _semanticVersion and leaves Version untouched, so the transient,
		/// persistent and deleted checks are not affected.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get
			{
				return _semanticVersion;
			}
		}

		/// <summary> Indicates whether this object is in database or not. If not un saved new objects are present in the session.</summary>
		/// <remarks> This property is useful to avoid unnecessary querying of the database.</remarks>
		public virtual bool IsEntityTransient
		{
			get { return this.Version == 0; }
		}

		/// <summary> True if the object is already persisted. </summary>
		public virtual bool IsEntityPersistent
		{
			get { return this.Version > 0; }
		}

		/// <summary> True if the object is deleted/or actually it was marked as deleted as a part of the delete operation.</summary>
		/// <remarks> If the object is deleted it is not transient anymore being in the database and it is not persistent being deleted at the same time.</remarks>
		public virtual bool IsEntityDeleted
		{
			get { return this.Version < 0; }
		}
		
		private bool _stub = false;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
		{
			get { return _stub; }
			set { _stub = value; }
		}
		
		/// <summary>
		/// If this is still Guid.Empty when the entity is saved, OnSave generates a new Guid for
		/// it.
		/// </summary>
		private Guid _uuid = Guid.Empty;
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Uuid
		{
			get { return _uuid; }
			set { _uuid = value; }
		}
		private Guid _cuid = Guid.Empty;
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Guid Cuid
		{
			get { return _cuid; }
			set
			{
				// Assigning the current value does nothing; OnSave copies Uuid into this field
				// when it is still empty.
				if (_cuid == value) return;
				_cuid = value;
				
			}
		}
        private string _name = null;
		public virtual string Name
		{
			get { return _name; }
			set
			{
				_name = value;
				// UpdatedMethod fires on every assignment, including one that repeats the current
				// value, and receives "Name" as the property name.
				InvokeUpdatedMethods("Name");
				
			}
		}
		private Guid _ouid = Guid.Empty;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual Guid Ouid
		{
			get { return _ouid; }
			set { _ouid = value; }
		}
        private Guid _remoteProjectUuid = Guid.Empty;
		public virtual Guid RemoteProjectUuid
		{
			get { return _remoteProjectUuid; }
			set
			{
				_remoteProjectUuid = value;
				// Like Name, this notifies UpdatedMethod on every assignment, while Uuid, Cuid,
				// Ouid and Stub do not.
				InvokeUpdatedMethods("RemoteProjectUuid");
				
			}
		}
		private IList<Activity> _activities = new List<Activity>();
		public virtual ReadOnlyCollection<Activity> Activities
		{
			get
			{
				// Each read builds a new snapshot list, so later changes to _activities do not
				// show up in a collection already returned.
				IList<Activity> tempActivities = new List<Activity>();
				for(int i = 0; i < _activities.Count; i++)
				{
					Activity item = _activities[i];
					// Any NHibernate proxy in the list is loaded if needed and replaced by its
					// real implementation, so every call can load every uninitialized Activity.
					INHibernateProxy proxy = item as INHibernateProxy;
					if (proxy != null)
					{
						ILazyInitializer initializer = proxy.HibernateLazyInitializer;
						if (initializer.IsUninitialized)
						{
							initializer.Initialize();
						}
						item = (Activity)initializer.GetImplementation();
					}
					tempActivities.Add(item);
				}
				return new ReadOnlyCollection<Activity>(tempActivities);
			}
		}
		private RemoteServiceEndpointAuthentication _serviceAuthentication = null;
		public virtual RemoteServiceEndpointAuthentication ServiceAuthentication
		{
			get
			{
				// Unwraps a lazy proxy the same way Activities does, so callers receive the loaded
				// implementation object rather than the proxy.
				INHibernateProxy proxy = _serviceAuthentication as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (RemoteServiceEndpointAuthentication) initializer.GetImplementation();
				}
				return _serviceAuthentication;
			}
			set
			{
				// Keeps both sides in step: the old authentication drops this project from its
				// references and the new one adds it. Assigning null only detaches.
				if ( _serviceAuthentication != value )
				{
					if ( _serviceAuthentication != null )
					{
						_serviceAuthentication.InternalRemoveItemFromExtProjectReferences(this);
					}
					_serviceAuthentication = value;
					if ( _serviceAuthentication != null )
					{
						_serviceAuthentication.InternalAddItemToExtProjectReferences(this);
					}
				}
			}
		}
		private Project _project = null;
		public virtual Project Project
		{
			get
			{
				INHibernateProxy proxy = _project as INHibernateProxy;
				if (proxy != null)
				{
					ILazyInitializer initializer = proxy.HibernateLazyInitializer;
					if (initializer.IsUninitialized)
					{
						initializer.Initialize();
					}
					return (Project) initializer.GetImplementation();
				}
				return _project;
			}
			set
			{
				// Same two-sided update as ServiceAuthentication: the previous Project loses this
				// item from its references before the new Project gains it.
				if ( _project != value )
				{
					if ( _project != null )
					{
						_project.InternalRemoveItemFromRemoteProjectReferences(this);
					}
					_project = value;
					if ( _project != null )
					{
						_project.InternalAddItemToRemoteProjectReferences(this);
					}
				}
			}
		}
		#region Object equality
		public override bool Equals(object obj)
		{
			RemoteProject p = obj as RemoteProject;
			if (p == null)
			{
				return false;
			}
			// Two unsaved instances are equal only if they are the same object; otherwise equality
			// rests on Id alone.
			if (IsEntityTransient && p.IsEntityTransient)
			{
				return ReferenceEquals(this, p);
			}
			return this.Id == p.Id;

		}

		public static bool operator ==(RemoteProject item1, RemoteProject item2)
		{
			// A null left side is equal only to a null right side; otherwise Equals decides, so a
			// null right side gives false.
			if (!ReferenceEquals(item1, null)) return item1.Equals(item2);
			return ReferenceEquals(item2, null);
		}
		public static bool operator !=(RemoteProject item1, RemoteProject item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The hash is built from the type name and Id, so all instances with Id 0 hash alike
			// and Equals then separates them by reference.
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.RemoteProject|" + Id.ToString()).GetHashCode();
		}
		#endregion
		/// <summary>
		/// Set by each ILifecycle callback and passed to validators and hooks; Remove needs it to
		/// be non-null.
		/// </summary>
		protected ISession _session = null;
		
		private static Func<RemoteProject, ISession, string> _validationMethod;
		public static Func<RemoteProject, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The setter swaps the shared delegate reference atomically; Add and Remove each
				// build a new combined delegate from the current value.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		public static void AddValidationMethod(Func<RemoteProject, ISession, string> validationMethod)
		{
			// Delegate.Combine with a null current value simply returns the added delegate, so the
			// first registration needs no special case.
			ValidationMethod = (Func<RemoteProject, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		public static void RemoveValidationMethod(Func<RemoteProject, ISession, string> validationMethod)
		{
			// Removing the last registered delegate leaves ValidationMethod null, which Validate
			// treats as having nothing to check.
			ValidationMethod = (Func<RemoteProject, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
				
		private static Action<ISession, RemoteProject> _deletedMethod;
		public static Action<ISession, RemoteProject> DeletedMethod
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
		public static void AddDeletedMethod(Action<ISession, RemoteProject> deletedMethod)
		{
			DeletedMethod = (Action<ISession, RemoteProject>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		public static void RemoveDeletedMethod(Action<ISession, RemoteProject> deletedMethod)
		{
			DeletedMethod = (Action<ISession, RemoteProject>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
				
		private static Action<ISession, RemoteProject, string> _updatedMethod;
		public static Action<ISession, RemoteProject, string> UpdatedMethod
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
		public static void AddUpdatedMethod(Action<ISession, RemoteProject, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, RemoteProject, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		public static void RemoveUpdatedMethod(Action<ISession, RemoteProject, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, RemoteProject, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
				
		private static Action<ISession, RemoteProject> _savedMethod;
		public static Action<ISession, RemoteProject> SavedMethod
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
		public static void AddSavedMethod(Action<ISession, RemoteProject> savedMethod)
		{
			SavedMethod = (Action<ISession, RemoteProject>)Delegate.Combine(SavedMethod, savedMethod);
		}
		public static void RemoveSavedMethod(Action<ISession, RemoteProject> savedMethod)
		{
			SavedMethod = (Action<ISession, RemoteProject>)Delegate.Remove(SavedMethod, savedMethod);
		}
				
		void ILifecycle.OnLoad(ISession s, object id)
		{
			// store the session
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			// Each callback records the session first, so the hooks invoked by OnLoad, OnSave,
			// OnUpdate and OnDelete see the session that triggered them.
			OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			// store the session
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnSave();
			// Always returns NoVeto; a hook that wants to stop the save has to throw.
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			// store the session
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			OnUpdate();
			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			// store the session
			if (!ReferenceEquals(_session, s))
			{
				_session = s;
			}
			// if _version < 0 then mark this entity instance in memory deleted.
			long previousVersion = _version;
			// Marks the instance deleted before OnDelete runs, so collection maintenance during
			// cleanup sees IsEntityDeleted; if OnDelete throws, the old version is restored and
			// the exception rethrown.
			_version = -1;
			try
			{
				OnDelete();
			}
			catch
			{
				_version = previousVersion;
				throw;
			}
			return LifecycleVeto.NoVeto;
		}

		void IValidatable.Validate()
		{
			Validate();
		}

		protected virtual void OnLoad()
		{
		}
		protected virtual void OnSave()
		{
			// Fills in identifiers only when they are empty: a new entity with both Guids empty
			// gets a fresh Uuid, and Cuid then takes that same value.
			if (_uuid == Guid.Empty) _uuid = Guid.NewGuid();
			if (_cuid == Guid.Empty) _cuid = _uuid;

			if ( SavedMethod != null )
			{
				SavedMethod(_session, this);
			}
		}

		protected virtual void OnUpdate()
		{
		}
		protected virtual void OnDelete()
		{
			// Validation runs before the delete hook and before links are cleared, so a
			// ValidationFailure aborts the delete with both relationships intact.
			this.Validate();
			if ( DeletedMethod != null )
			{
				DeletedMethod(_session, this);
			}
			// Clearing both references goes through the setters, which remove this item from the
			// related objects' reference collections.
			this.Project = null;
			this.ServiceAuthentication = null;
		}
		public virtual void Validate()
		{
			if (ValidationMethod != null)
			{
				String validationResult = String.Empty;
				// Each validator in the invocation list runs separately and their messages are
				// joined with newlines; for example, validators returning "A" and "B" produce "A"
				// + NewLine + "B" and a ValidationFailure.
				foreach (Func<RemoteProject, ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<RemoteProject, ISession, string>>())
				{
					validationResult += (String.IsNullOrEmpty(validationResult)?"":Environment.NewLine) +method(this,_session);
				}
				if (!String.IsNullOrEmpty(validationResult))
				{
					throw new ValidationFailure(validationResult);
				}
			}
		}
		
		public virtual void Remove()
		{
			// Only persistent entities are deleted through the session; calling this on a
			// transient or already deleted instance does nothing.
			if (this.IsEntityPersistent)
			{
				if (this._session == null)
				{
					throw new Exception("_session is null.");
				}
				_session.Delete(this);
			}
		}
		public virtual void AddItemToActivities(Activity item)
		{
			// Only reassigns the item's RemoteProject; the _activities list itself changes only
			// through InternalAddItemToActivities.
			if (item.RemoteProject != this)
			{
				item.RemoteProject = this;
			}
		}
		protected internal virtual void InternalAddItemToActivities(Activity item)
		{
			_activities.Add(item);			
		}
		
		public virtual void RemoveItemFromActivities(Activity item)
		{
			// Does nothing once this entity is marked deleted. A deleted item is dropped from the
			// list directly, while a live item still pointing here has its RemoteProject set to
			// null.
			if (this.IsEntityDeleted)
				return;
			if (item.IsEntityDeleted)
			{
				InternalRemoveItemFromActivities(item);
				return;
			}
			if (item.RemoteProject == this)
			{
				item.RemoteProject = null;
			}
		}
		protected internal virtual void InternalRemoveItemFromActivities(Activity item)
		{
			// The list is left unchanged while this entity is marked deleted.
			if (!this.IsEntityDeleted)
			{
				_activities.Remove(item);
			}
			
		}

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			// Null-conditional invoke, so nothing happens when no update hook is registered.
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}
	}  
}
