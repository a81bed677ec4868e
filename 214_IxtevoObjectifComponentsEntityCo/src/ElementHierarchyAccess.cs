/*
 * Maps a stored access record that links an element to a project group, project user, user and
 * access token; NHibernate calls the ILifecycle hooks, which attach the session and run the save,
 * update and delete logic. Version encodes state: zero while transient, positive once stored,
 * negative during and after deletion. Validation, save, update and delete callbacks are static
 * multicast delegates shared by every instance and registered through the Add and Remove methods.
 * Relation setters call hooks on the old and new related objects so both sides change together.
 * Deletion validates, runs the delete callbacks, then clears all five references.
 */
using System;
using System.Data;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using NHibernate;
using NHibernate.Classic;
using NHibernate.Proxy;
using NHibernate.Util;
using NHibernate.Cache;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	[SemanticEntityName("ElementHierarchyAccess")]
	[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
	public class ElementHierarchyAccess:
		ILifecycle,
		IValidatable
	{
		/// <summary>
		/// Has no setter here; Equals and GetHashCode rely on it whenever either entity is not
		/// transient.
		/// </summary>
		private long _id;
		/// <summary>
		/// A value of zero, positive or negative selects transient, persistent or deleted in the
		/// IsEntity properties; ILifecycle.OnDelete forces it to -1.
		/// </summary>
		private long _version;
		/// <summary>
		/// Only Touch changes this counter, and it moves independently of _version.
		/// </summary>
		private int _semanticVersion;
		private System.Guid _uuid;
		private bool _stub;
		private System.Guid _cuid;
		private Ixtevo.RiaFramework.RiaAccessScopes.AccessKind _elementHierarchyAccessKind;
		private System.Guid _ouid;
		private ProjectGroup _projectGroup;
		private ProjectUser _projectUser;
		private IElement _element;
		/// <summary>
		/// Holds whichever session last raised a lifecycle hook, and stays null until the first
		/// hook runs; validators, callbacks, Remove and GetElementAs read it.
		/// </summary>
		protected ISession _session;

		/// <summary>
		/// These delegates are static, so there is one chain per entity type, and a handler added
		/// once runs for every instance.
		/// </summary>
		private static Func<ElementHierarchyAccess, ISession, string> _validationMethod;
		private static Action<ISession, ElementHierarchyAccess> _deletedMethod;
		private static Action<ISession, ElementHierarchyAccess, string> _updatedMethod;
		private static Action<ISession, ElementHierarchyAccess> _savedMethod;
		private User _user;
		private AccessToken _accessToken;

		public ElementHierarchyAccess()
		{
		}

		public virtual long Id
		{
			get { return _id; }
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual long Version
		{
			get { return _version; }
		}

		public virtual void Touch()
		{
			_semanticVersion++;
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		protected internal virtual int SemanticVersion
		{
			get { return _semanticVersion; }
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual bool Stub
		{
			get { return _stub; }
			set
			{
				_stub = value;
			}
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual Ixtevo.RiaFramework.RiaAccessScopes.AccessKind ElementHierarchyAccessKind
		{
			get { return _elementHierarchyAccessKind; }
			set
			{
				_elementHierarchyAccessKind = value;
				// Fires on every assignment, even when the value is unchanged, and passes the
				// property name to each UpdatedMethod handler.
				this.InvokeUpdatedMethods("ElementHierarchyAccessKind");
			}
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Uuid
		{
			get { return _uuid; }
			set
			{
				_uuid = value;
			}
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Cuid
		{
			get { return _cuid; }
			set
			{
				if (_cuid == value) {
					return;
				}
				_cuid = value;
			}
		}

		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Ouid
		{
			get { return _ouid; }
			set
			{
				_ouid = value;
			}
		}

#pragma warning disable RCS1158
		public virtual ProjectGroup ProjectGroup
		{
			get {
                // A lazy proxy is initialized on first read and its real ProjectGroup is returned,
                // so callers can type-check the result; initializing needs the proxy's session to
                // still be open.
                if (_projectGroup is INHibernateProxy proxy2)
                {
                    ILazyInitializer li = proxy2.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (ProjectGroup)li.GetImplementation();
                }
                return _projectGroup;
			}
			set
			{
				// The reference check stops the same group from being removed and re-added; the
				// old group's remove hook runs before the field changes and the new group's add
				// hook runs after.
				if (!ReferenceEquals(_projectGroup, value))
				{
					if (_projectGroup != null)
					{
						_projectGroup.InternalRemoveItemFromAssignedElementHierarchyAccess(this);
					}
					_projectGroup = value;
					if (_projectGroup != null)
					{
						_projectGroup.InternalAddItemToAssignedElementHierarchyAccess(this);
					}
				}
			}
		}
#pragma warning restore RCS1158

#pragma warning disable RCS1158
		public virtual ProjectUser ProjectUser
		{
			get {
                if (_projectUser is INHibernateProxy proxy2)
                {
                    ILazyInitializer li = proxy2.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (ProjectUser)li.GetImplementation();
                }
                return _projectUser;
			}
			set
			{
				if (!ReferenceEquals(_projectUser, value))
				{
					if (_projectUser != null)
					{
						_projectUser.InternalRemoveItemFromAssignedElementHierarchyAccess(this);
					}
					_projectUser = value;
					if (_projectUser != null)
					{
						_projectUser.InternalAddItemToAssignedElementHierarchyAccess(this);
					}
				}
			}
		}
#pragma warning restore RCS1158

#pragma warning disable RCS1158
		public virtual IElement Element
		{
			get {
                if (_element is INHibernateProxy proxy2)
                {
                    ILazyInitializer li = proxy2.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (IElement)li.GetImplementation();
                }
                return _element;
			}
			set
			{
				// IElement is an interface, so != here compares references, just as
				// ReferenceEquals does in the other setters.
				if (_element != value)
				{
					if (_element != null)
					{
						_element.InternalRemoveItemFromElementHierarchyAccess(this);
					}
					_element = value;
					if (_element != null)
					{
						_element.InternalAddItemToElementHierarchyAccess(this);
					}
				}
			}
		}
#pragma warning restore RCS1158

		public override bool Equals(object obj)
		{
			if (!(obj is ElementHierarchyAccess other))
			{
				return false;
			}

			// Two transient entities match only by reference; any other pairing compares Ids, so a
			// transient entity equals a stored one only if their Ids agree.
			if(this.IsEntityTransient && other.IsEntityTransient)
				return object.ReferenceEquals(this, other);

			return this.Id == other.Id;
		}

		public static bool operator ==(ElementHierarchyAccess item1, ElementHierarchyAccess item2)
		{
			// If item1 is null, the result is true only when item2 is null too; otherwise Equals
			// decides.
			return item1?.Equals(item2) ?? item2 is null;
		}

		public static bool operator !=(ElementHierarchyAccess item1, ElementHierarchyAccess item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			return ("Ixtevo.Objectif.Components.EntityComponent.Entities.ElementHierarchyAccess|" +
				this.Id.ToString()).GetHashCode();
		}

		public virtual bool IsEntityTransient
		{
			get { return this.Version == 0; }
		}

		public virtual bool IsEntityPersistent
		{
			get { return this.Version > 0; }
		}

		public virtual bool IsEntityDeleted
		{
			get { return this.Version < 0; }
		}
		
		void ILifecycle.OnLoad(ISession s, object id)
		{
			if(!ReferenceEquals(_session, s))
				_session = s;

			this.OnLoad();
		}

		LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if(!ReferenceEquals(_session, s))
				_session = s;

			this.OnSave();

			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if(!ReferenceEquals(_session, s))
				_session = s;

			this.OnUpdate();

			return LifecycleVeto.NoVeto;
		}

		LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if(!ReferenceEquals(_session, s))
				_session = s;

			// The version is set to -1 before OnDelete, so IsEntityDeleted is already true inside
			// it; if OnDelete throws, the old version comes back and the exception propagates.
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

		public static Func<ElementHierarchyAccess, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static void AddValidationMethod(Func<ElementHierarchyAccess, ISession, string> validationMethod)
		{
			// Delegate.Combine treats a null chain as empty, so the first registration just stores
			// the delegate and later ones append to it.
			ElementHierarchyAccess.ValidationMethod = (Func<ElementHierarchyAccess, ISession, string>)Delegate.Combine(ElementHierarchyAccess.ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<ElementHierarchyAccess, ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence; removing the only handler leaves
			// null, which the null checks treat as no callbacks.
			ElementHierarchyAccess.ValidationMethod = (Func<ElementHierarchyAccess, ISession, string>)Delegate.Remove(ElementHierarchyAccess.ValidationMethod, validationMethod);
		}

		public static Action<ISession, ElementHierarchyAccess> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<ISession, ElementHierarchyAccess> deletedMethod)
		{
			ElementHierarchyAccess.DeletedMethod = (Action<ISession, ElementHierarchyAccess>)Delegate.Combine(ElementHierarchyAccess.DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, ElementHierarchyAccess> deletedMethod)
		{
			ElementHierarchyAccess.DeletedMethod = (Action<ISession, ElementHierarchyAccess>)Delegate.Remove(ElementHierarchyAccess.DeletedMethod, deletedMethod);
		}

		public static Action<ISession, ElementHierarchyAccess, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<ISession, ElementHierarchyAccess, string> updatedMethod)
		{
			ElementHierarchyAccess.UpdatedMethod = (Action<ISession, ElementHierarchyAccess, string>)Delegate.Combine(ElementHierarchyAccess.UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, ElementHierarchyAccess, string> updatedMethod)
		{
			ElementHierarchyAccess.UpdatedMethod = (Action<ISession, ElementHierarchyAccess, string>)Delegate.Remove(ElementHierarchyAccess.UpdatedMethod, updatedMethod);
		}

		public static Action<ISession, ElementHierarchyAccess> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<ISession, ElementHierarchyAccess> savedMethod)
		{
			ElementHierarchyAccess.SavedMethod = (Action<ISession, ElementHierarchyAccess>)Delegate.Combine(ElementHierarchyAccess.SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, ElementHierarchyAccess> savedMethod)
		{
			ElementHierarchyAccess.SavedMethod = (Action<ISession, ElementHierarchyAccess>)Delegate.Remove(ElementHierarchyAccess.SavedMethod, savedMethod);
		}

		void IValidatable.Validate()
		{
			this.Validate();
		}

		protected virtual void OnLoad()
		{
		}

		protected virtual void OnSave()
		{
			// Uuid is filled first because an empty Cuid copies it; both are set before
			// SavedMethod handlers run, so handlers never see empty ids.
			if(_uuid == System.Guid.Empty)
			{
				_uuid = System.Guid.NewGuid();
			}

			if(_cuid == System.Guid.Empty)
			{
				_cuid = _uuid;
			}

			if(SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected virtual void OnUpdate()
		{
		}

		protected virtual void OnDelete()
		{
			// A validation failure throws out through ILifecycle.OnDelete, which restores the
			// version before any callback or link is touched.
			this.Validate();

			// Delete handlers run while every relation is still set, so they can still read the
			// links this method clears next.
			if(DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}


			this.Element = null;
			// The AccessToken setter does nothing once the version is negative, which it already
			// is here, so the token is unlinked directly, and only if the token is not itself
			// deleted.
			if(_accessToken != null && !_accessToken.IsEntityDeleted)
			{
				_accessToken.SetElementHierarchyAccess(null);
			}
			_accessToken = null;
			this.ProjectGroup = null;
			this.ProjectUser = null;
			this.User = null;
		}

		public virtual void Validate()
		{
			if(ValidationMethod != null)
			{
				string validationErrorMessage = string.Empty;

				// Each validator's text is appended, with a newline only once the message is
				// non-empty: results "", "A", "B" give "A" then "A\nB", so the entity fails with
				// two lines.
				var methodList = ValidationMethod.GetInvocationList().Cast<Func<ElementHierarchyAccess, ISession, string>>();

				foreach(var method in methodList)
				{
					validationErrorMessage += (string.IsNullOrEmpty(validationErrorMessage) ? "" : Environment.NewLine) + method(this, _session);
				}

				if(!string.IsNullOrEmpty(validationErrorMessage))
				{
					throw new ValidationFailure(validationErrorMessage);
				}
			}
		}

		public virtual void Remove()
		{
			// Transient or deleted entities are skipped without error; only a stored one needs a
			// session, and without one this throws.
			if(this.IsEntityPersistent)
			{
				if(_session == null)
					throw new Exception("_session is null.");

				_session.Delete(this);
			}
		}

		public virtual T GetElementAs<T>()
		{
			// A proxied element is reloaded by Id through the session as T and unproxied; without
			// a session, or if the field is not a proxy, the field is used as is, and default(T)
			// comes back when it is not a T.
			object value = _element;
			if (value is INHibernateProxy && _session != null)
			{
				value = _session.Get<T>(_element.Id);
				if (value != null)
				{
					value = _session.GetSessionImplementation().PersistenceContext.Unproxy(value);
				}
			}
			if (value is T tValue) return tValue;
			return default(T);
		}

#pragma warning disable RCS1158
		public virtual User User
		{
			get {
                if (_user is INHibernateProxy proxy2)
                {
                    ILazyInitializer li = proxy2.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (User)li.GetImplementation();
                }
                return _user;
			}
			set
			{
				if (!ReferenceEquals(_user, value))
				{
					if (_user != null)
					{
						_user.InternalRemoveItemFromAssignedElementHierarchyAccess(this);
					}
					_user = value;
					if (_user != null)
					{
						_user.InternalAddItemToAssignedElementHierarchyAccess(this);
					}
				}
			}
		}
#pragma warning restore RCS1158

		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(_session, this, propertyName);
		}

#pragma warning disable RCS1158
		public virtual AccessToken AccessToken
		{
			get {
                if (_accessToken is INHibernateProxy proxy2)
                {
                    ILazyInitializer li = proxy2.HibernateLazyInitializer;
                    if (li.IsUninitialized)
                    {
                        li.Initialize();
                    }
                    return (AccessToken)li.GetImplementation();
                }
                return _accessToken;
			}
			set
			{
				// Once deleted, the token cannot be changed; otherwise the old token drops its
				// back-link before the new token is told to point at this record.
				if(!IsEntityDeleted && _accessToken != value)
				{
                    if (_accessToken != null)
                    {
                        _accessToken.SetElementHierarchyAccess(null);
                    }
                    _accessToken = value;
					if(value != null)
					{
						value.SetElementHierarchyAccess(this);
					}
				}
			}
		}
#pragma warning restore RCS1158

		
		protected internal virtual void SetAccessToken(AccessToken item)
		{
			// A null item clears the field without notifying the old token.
			if(item == null)
			{
				_accessToken = null;
				return;
			}

			if(item != _accessToken)
			{
				AccessToken old = _accessToken;
				_accessToken = item;
				// The old token is told to drop its link only if it is not deleted and still
				// points at this record, so a link it has already moved elsewhere stays intact.
				if(old != null 
                    && !old.IsEntityDeleted
					&& Equals(old.ElementHierarchyAccess))
				{
					old.SetElementHierarchyAccess(null);
				}
			}
		}
	}
}
#pragma warning restore RCS0057
#pragma warning restore RCS1033
