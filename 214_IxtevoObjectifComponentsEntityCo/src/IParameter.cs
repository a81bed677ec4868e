/*
 * Models a parameter entity on top of IElement. It has three scalar settings that call
 * SetTimeStamp when they change, a Type link, and three typed views that all read and write the
 * single inherited Owner link. The lifecycle and validation overrides run this type's static
 * handlers around IElement's own logic: saved handlers after it, deleted and updated handlers
 * before it, and validators after IElement's. All handlers registered here are static and apply to
 * every IParameter.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	using System;
	using System.Linq;
	using System.Threading;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using NHibernate;
	using NHibernate.Classic;
	using NHibernate.Proxy;

	/// <summary>
	/// Entity for a parameter of a method, a delegate or a class property; the owner is exposed as
	/// typed views of the single Owner link.
	/// </summary>
	[SemanticEntityName("Parameter")]
	public class IParameter : IElement
	{
		private long _constant;
		private string _technicalName;
		private long _specifiers;
		private IType _type;

		private static Func<IParameter, ISession, string> _validationMethod;
		private static Action<ISession, IParameter> _deletedMethod;
		private static Action<ISession, IParameter, string> _updatedMethod;
		private static Action<ISession, IParameter> _savedMethod;

		public IParameter()
		{
		}

		public virtual long Constant
		{
			get { return _constant; }
			set
			{
				// SetTimeStamp is called only on a real change; writing the current value again
				// leaves the timestamp as it is.
				if (_constant != value)
				{
					_constant = value;
					SetTimeStamp();
				}
			}
		}

		public virtual string TechnicalName
		{
			get { return _technicalName; }
			set
			{
				if (_technicalName != value)
				{
					_technicalName = value;
					SetTimeStamp();
				}
			}
		}

		public virtual long Specifiers
		{
			get { return _specifiers; }
			set
			{
				if (_specifiers != value)
				{
					_specifiers = value;
					SetTimeStamp();
				}
			}
		}

		/// <summary>
		/// The type of the parameter.
		/// </summary>
		public virtual IType Type
		{
			get
			{
				// A lazy proxy is initialized and unwrapped, so callers get the concrete IType
				// rather than its proxy.
				var proxy = _type as INHibernateProxy;
				if (proxy != null)
				{
					var lazyInitializer = proxy.HibernateLazyInitializer;
					if (lazyInitializer.IsUninitialized)
					{
						lazyInitializer.Initialize();
					}
					return (IType)lazyInitializer.GetImplementation();
				}
				return _type;
			}
			set
			{
				if (_type != value)
				{
					_type = value;
				}
			}
		}

		[Subsets(typeof(IElement), "Owner")]
		public virtual IMethod Method
		{
			// Returns the owner only when it is an IMethod, and null otherwise. Method, Delegate
			// and ClassProperty share Owner, so setting one replaces whatever owner the other two
			// showed.
			get { return GetOwnerAs<IMethod>(); }
			set
			{
				// Owner is assigned only when it is empty or different, so setting the current
				// owner again never reaches the Owner setter.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		[Subsets(typeof(IElement), "Owner")]
		public virtual IDelegate Delegate
		{
			// Same shared Owner, seen as an IDelegate; an owner of another kind reads as null
			// here.
			get { return GetOwnerAs<IDelegate>(); }
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		[Subsets(typeof(IElement), "Owner")]
		public virtual IClassProperty ClassProperty
		{
			// Same shared Owner, seen as an IClassProperty; assigning it moves the parameter away
			// from any method or delegate owner.
			get { return GetOwnerAs<IClassProperty>(); }
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		/// <summary>
		/// A proxy owner is reloaded as T and unproxied, so the type test sees the real class.
		/// </summary>
		private T GetOwnerAs<T>() where T : IElement
		{
			// Without a session, or when the owner is not a proxy, the object is type-tested as it
			// stands.
			var currentObject = InternalGetOwner();
			if (currentObject is INHibernateProxy && _session != null)
			{
				// The owner is fetched again by its Id as T. Any proxy that comes back is then
				// unwrapped through the persistence context, so the final cast tests the
				// implementation class.
				currentObject = _session.Get<T>(currentObject.Id);
				if (currentObject != null)
					currentObject = _session.GetSessionImplementation().PersistenceContext.Unproxy(currentObject) as T;
			}
			return currentObject as T;
		}

		protected override void OnSave()
		{
			// IElement's save logic runs first, and this type's saved handlers follow.
			base.OnSave();
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected override void OnDelete()
		{
			// Deleted handlers see the parameter with its owner still set. The owner is then
			// touched through SetTimeStamp before IElement's delete logic runs.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			var owner = InternalGetOwner();
			if (owner != null)
			{
				owner.SetTimeStamp();
			}
			base.OnDelete();
		}

		public override void Validate()
		{
			// IElement's validation comes first and may throw before this type's validators run.
			// These validators are then called one by one, and their non-empty messages are joined
			// by newlines into one ValidationFailure.
			base.Validate();
			if (ValidationMethod != null)
			{
				string text = string.Empty;
				foreach (Func<IParameter, ISession, string> func in ValidationMethod.GetInvocationList().Cast<Func<IParameter, ISession, string>>())
				{
					var message = func(this, _session);
					if (string.IsNullOrEmpty(message)) { continue; }
					text += (string.IsNullOrEmpty(text) ? "" : Environment.NewLine) + message;
				}
				if (!string.IsNullOrEmpty(text))
				{
					throw new ValidationFailure(text);
				}
			}
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This type's update handlers run before IElement's, each receiving the same property
			// name.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}

		public static Func<IParameter, ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The new delegate is published in one atomic write.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static void AddValidationMethod(Func<IParameter, ISession, string> validationMethod)
		{
			// The type name is written out as System.Delegate because this class's Delegate
			// property hides the short name inside the class.
			ValidationMethod = (Func<IParameter, ISession, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<IParameter, ISession, string> validationMethod)
		{
			ValidationMethod = (Func<IParameter, ISession, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static Action<ISession, IParameter> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<ISession, IParameter> deletedMethod)
		{
			DeletedMethod = (Action<ISession, IParameter>)System.Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<ISession, IParameter> deletedMethod)
		{
			DeletedMethod = (Action<ISession, IParameter>)System.Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static Action<ISession, IParameter, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<ISession, IParameter, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, IParameter, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<ISession, IParameter, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, IParameter, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static Action<ISession, IParameter> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<ISession, IParameter> savedMethod)
		{
			SavedMethod = (Action<ISession, IParameter>)System.Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<ISession, IParameter> savedMethod)
		{
			SavedMethod = (Action<ISession, IParameter>)System.Delegate.Remove(SavedMethod, savedMethod);
		}
	}
}
