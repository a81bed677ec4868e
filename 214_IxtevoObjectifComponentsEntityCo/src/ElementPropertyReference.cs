/*
 * Defines a persisted link between an element and a property, kept consistent at both ends: each
 * association setter removes this object from the old end's list and adds it to the new end's.
 * NHibernate's classic ILifecycle callbacks record the session and then call the virtual hooks.
 * Version encodes the state: 0 means transient, positive means persistent, negative means deleted.
 * Saving fills an empty Uuid and Cuid. Deleting validates, runs deleted handlers and detaches both
 * ends. Equality uses Id unless both objects are transient. Static validator and handler chains
 * are shared by all instances.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	using System;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using System.Linq;
	using System.Threading;
	using NHibernate;
	using global::NHibernate.Classic;
	using global::NHibernate.Proxy;

	[SemanticEntityName("ElementPropertyReference")]
	public class ElementPropertyReference : ILifecycle, IValidatable
	{
		#region Constructor

		public ElementPropertyReference()
		{
		}
		#endregion
		#region Simple Properties

		#region Id

		private long _id;
		public virtual long Id
		{
			get
			{
				return _id;
			}
		}

		#endregion

		#region Version

		/// <summary>
		/// There is no setter. In this class the field is only written by ILifecycle.OnDelete,
		/// which sets it to -1 and restores it if the delete hook throws.
		/// </summary>
		private long _version;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual long Version
		{
			get
			{
				return _version;
			}
		}

		#endregion

		#region SemanticVersion

		/// <summary>
		/// Increments the counter with no bound check. In C#'s default unchecked context it wraps
		/// from int.MaxValue to int.MinValue.
		/// </summary>
		public virtual void Touch()
		{
			_semanticVersion++;
		}

		private int _semanticVersion;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		protected internal virtual int SemanticVersion
		{
			get
			{
				return _semanticVersion;
			}
		}

		#endregion

		#region Position

		private long _position;
		public virtual long Position
		{
			get
			{
				return _position;
			}
			set
			{
				_position = value;
			}
		}
		#endregion

		#region Uuid

		private System.Guid _uuid;
		public virtual System.Guid Uuid
		{
			get
			{
				return _uuid;
			}
			set
			{
				_uuid = value;
			}
		}
		#endregion

		#region Stub

		private bool _stub;
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Stub
		{
			get
			{
				return _stub;
			}
			set
			{
				_stub = value;
			}
		}
		#endregion

		#region Cuid

		private System.Guid _cuid;
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
		public virtual System.Guid Cuid
		{
			get
			{
				return _cuid;
			}
			set
			{
				// Writing an equal value returns early and leaves the field untouched.
				if (_cuid == value)
				{
					return;
				}
				_cuid = value;
			}
		}
		#endregion

		#endregion
		#region Associations

		#region ReferencedElement

		private IElement _referencedElement;
		public virtual IElement ReferencedElement
		{
			get
			{
				// A lazy proxy is initialized on first access and its real object returned, so
				// callers never receive the proxy itself.
				var currentObject = _referencedElement as global::NHibernate.Proxy.INHibernateProxy;
				if (currentObject != null)
				{
					var lazyInitializer = currentObject.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (IElement)lazyInitializer.GetImplementation();
				}
				else
				{
					return _referencedElement;
				}
			}
			set
			{
				// Keeps both ends in step. Moving from A to B calls A's InternalRemove, stores B,
				// then calls B's InternalAdd. Setting null only detaches from A, and assigning the
				// same object does nothing.
				if (_referencedElement != value)
				{
					if (_referencedElement != null)
					{
						_referencedElement.InternalRemoveItemFromElementPropertyReferences(this);
					}
					_referencedElement = value;
					if (_referencedElement != null)
					{
						_referencedElement.InternalAddItemToElementPropertyReferences(this);
					}
				}
			}
		}

		#endregion

		#region Property

		private IProperty _property;
		public virtual IProperty Property
		{
			get
			{
				var currentObject = _property as global::NHibernate.Proxy.INHibernateProxy;
				if (currentObject != null)
				{
					var lazyInitializer = currentObject.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (IProperty)lazyInitializer.GetImplementation();
				}
				else
				{
					return _property;
				}
			}
			set
			{
				// Same two-sided update as ReferencedElement, applied to the property's list of
				// references.
				if (_property != value)
				{
					if (_property != null)
					{
						_property.InternalRemoveItemFromElementPropertyReferences(this);
					}
					_property = value;
					if (_property != null)
					{
						_property.InternalAddItemToElementPropertyReferences(this);
					}
				}
			}
		}

		#endregion

		#endregion

		/// <summary>
		/// Null until a lifecycle callback runs. The handlers, Remove and GetReferencedElementAs
		/// all use it.
		/// </summary>
		protected NHibernate.ISession _session;

		#region Ouid

		private System.Guid _ouid;
		public virtual System.Guid Ouid
		{
			get
			{
				return _ouid;
			}
			set
			{
				_ouid = value;
			}
		}
		#endregion

		#region Equality and HashCode Members

		public override bool Equals(object obj)
		{
			// The as-cast makes any non-ElementPropertyReference argument, including null,
			// unequal.
			var compareTo = obj as ElementPropertyReference;
			if ((object)compareTo == null)
			{
				return false;
			}

			if (IsEntityTransient && compareTo.IsEntityTransient)
			{
				// Casting one side to object picks reference comparison rather than the overloaded
				// operator, so two transient objects are equal only when they are the same
				// instance.
				return this == (object)compareTo;
			}
			else
			{
				// Used when either side is persisted or deleted. A transient object (Id 0)
				// compared with a persisted one with Id 5 is therefore unequal.
				return (Id == compareTo.Id);
			}
		}

		public static bool operator ==(ElementPropertyReference item1, ElementPropertyReference item2)
		{
			// Null-safe: null == null is true, and null equals nothing else.
			if ((object)item1 != null)
				return item1.Equals(item2);
			return ((object)item2 == null);
		}

		public static bool operator !=(ElementPropertyReference item1, ElementPropertyReference item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			// The type name and Id are joined, so all objects with Id 0 share one hash. This
			// agrees with Equals, which compares transient objects by reference.
			var hashcode = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementPropertyReference" + "|" + Id;
			return hashcode.GetHashCode();
		}

		#endregion

		#region Life cycle

		public virtual bool IsEntityTransient
		{
			get
			{
				return Version == 0;
			}
		}

		public virtual bool IsEntityPersistent
		{
			get
			{
				return Version > 0;
			}
		}

		public virtual bool IsEntityDeleted
		{
			get
			{
				return Version < 0;
			}
		}

		/// <summary>
		/// Each callback stores the session it receives before calling the hook, so handlers see
		/// the session that triggered the event.
		/// </summary>
		void ILifecycle.OnLoad(ISession s, object id)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnLoad();
		}

		global::NHibernate.Classic.LifecycleVeto ILifecycle.OnSave(ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnSave();
			return global::NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		global::NHibernate.Classic.LifecycleVeto ILifecycle.OnUpdate(ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			OnUpdate();
			return global::NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		global::NHibernate.Classic.LifecycleVeto ILifecycle.OnDelete(ISession s)
		{
			if (_session != s)
			{
				_session = s;
			}
			// The object is marked deleted before OnDelete, so IsEntityDeleted is true while the
			// hook and its handlers run. If the hook throws, the version is restored and the
			// exception is rethrown, leaving the state as it was before the failed delete.
			long previousVersion = _version;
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
			return global::NHibernate.Classic.LifecycleVeto.NoVeto;
		}

		private static Func<ElementPropertyReference, ISession, string> _validationMethod;
		public static Func<ElementPropertyReference, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				Interlocked.Exchange<Func<ElementPropertyReference, ISession, string>>(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// The explicit interface call is forwarded to the virtual Validate so that subclasses can
		/// override it.
		/// </summary>
		void IValidatable.Validate()
		{
			Validate();
		}

		protected virtual void OnLoad()
		{}

		protected virtual void OnSave()
		{
			// Ensure non-null Uuid
			if (Uuid == System.Guid.Empty)
			{
				Uuid = System.Guid.NewGuid();
			}

			// Ensure non-null Cuid
			if (Cuid == System.Guid.Empty)
			{
				Cuid = Uuid;
			}

			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected virtual void OnUpdate()
		{}

		protected virtual void OnDelete()
		{
			// Validation runs first, so a failing validator aborts the delete before any handler
			// or detach step. The OnDelete callback then restores Version.
			Validate();
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			// Clearing both associations goes through their setters, which remove this object from
			// each end's list.
			Property = null;
			ReferencedElement = null;
		}

		public virtual void Validate()
		{
			// Same joining rule as the other entities: messages are separated by newlines, and
			// only a non-empty result throws ValidationFailure.
			if (ValidationMethod != null)
			{
				var errorMessage = string.Empty;
				foreach (Func<ElementPropertyReference, ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<ElementPropertyReference, ISession, string>>())
				{
					// The messages are joined with a line break between them.
					errorMessage += (string.IsNullOrEmpty(errorMessage) ? "" : System.Environment.NewLine) + method(this, _session);
				}
				if (!string.IsNullOrEmpty(errorMessage))
				{
					throw new NHibernate.Classic.ValidationFailure(errorMessage);
				}
			}
		}

		public virtual void Remove()
		{
			// Only persistent objects are deleted through the session. A transient or already
			// deleted object is ignored silently. A persistent object with no recorded session
			// throws.
			if (IsEntityPersistent)
			{
				if (_session == null)
					throw new Exception("_session is null.");
				_session.Delete(this);
			}
		}

		public static void AddValidationMethod(Func<ElementPropertyReference, ISession, string> validationMethod)
		{
			ValidationMethod = Delegate.Combine(ValidationMethod, validationMethod) as Func<ElementPropertyReference, ISession, string>;
		}

		public static void RemoveValidationMethod(Func<ElementPropertyReference, ISession, string> validationMethod)
		{
			ValidationMethod = Delegate.Remove(ValidationMethod, validationMethod) as Func<ElementPropertyReference, ISession, string>;
		}

		#endregion

		/// <summary>
		/// Retrieves <see cref="ReferencedElement"/>, if it is of type <typeparamref name="T"/>.
		/// </summary>
		/// <returns><c>default(T)</c> if <see cref="ReferencedElement"/> is <c>null</c> or does not inherit from/implement <typeparamref name="T"/></returns>
		public virtual T GetReferencedElementAs<T>()
		{
			// Reads the field directly rather than the ReferencedElement getter. A proxy is
			// reloaded by Id and unproxied only when a session is known. Without one, the type
			// test below runs on the proxy itself.
			var referencedElememt = this._referencedElement;
			var result = (object) referencedElememt;
			if (referencedElememt is INHibernateProxy  && _session != null)
			{
				result = _session.Get<T>(referencedElememt.Id);
				if(result != null)
					result = (T) _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
			}

			// A null field, or an element not of type T, yields default(T) instead of an
			// exception.
			if (result is T)
				return (T)result;
			return default(T);
		}

		#region Delete/Update/Save Method


		public static Action<ISession, ElementPropertyReference> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange<Action<ISession, ElementPropertyReference>>(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, ElementPropertyReference> deletedMethod)
		{
			// Delegate.Combine appends the handler, and a null chain is replaced by the handler
			// alone. OnDelete fires this chain after validation.
			DeletedMethod = Delegate.Combine(DeletedMethod, deletedMethod) as Action<ISession, ElementPropertyReference>;
		}

		public static void RemoveDeletedMethod(Action<ISession, ElementPropertyReference> deletedMethod)
		{
			DeletedMethod = Delegate.Remove(DeletedMethod, deletedMethod) as Action<ISession, ElementPropertyReference>;
		}

		public static Action<ISession, ElementPropertyReference, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange<Action<ISession, ElementPropertyReference, string>>(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, ElementPropertyReference, string> updatedMethod)
		{
			UpdatedMethod = Delegate.Combine(UpdatedMethod, updatedMethod) as Action<ISession, ElementPropertyReference, string>;
		}

		public static void RemoveUpdatedMethod(Action<ISession, ElementPropertyReference, string> updatedMethod)
		{
			UpdatedMethod = Delegate.Remove(UpdatedMethod, updatedMethod) as Action<ISession, ElementPropertyReference, string>;
		}

		public static Action<ISession, ElementPropertyReference> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange<Action<ISession, ElementPropertyReference>>(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<ISession, ElementPropertyReference> savedMethod)
		{
			// Builds the chain that OnSave fires once Uuid and Cuid are filled.
			SavedMethod = Delegate.Combine(SavedMethod, savedMethod) as Action<ISession, ElementPropertyReference>;
		}

		public static void RemoveSavedMethod(Action<ISession, ElementPropertyReference> savedMethod)
		{
			SavedMethod = Delegate.Remove(SavedMethod, savedMethod) as Action<ISession, ElementPropertyReference>;
		}

		private static Action<ISession, ElementPropertyReference> _deletedMethod;
		private static Action<ISession, ElementPropertyReference, string> _updatedMethod;
		private static Action<ISession, ElementPropertyReference> _savedMethod;

		/// <summary>
		/// Runs the updated handlers with the session recorded on this object, which may be null
		/// before any lifecycle callback.
		/// </summary>
		public virtual void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
		}
		#endregion
	}
}
