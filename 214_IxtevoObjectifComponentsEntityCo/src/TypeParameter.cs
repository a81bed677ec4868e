/*
 * Defines a persisted type parameter whose owner may be a method or a type, both read from the
 * inherited owner slot, along with a Specifiers value that refreshes the timestamp when it
 * changes. Static validation, save, update and delete handler chains, shared by every instance,
 * are attached to the inherited lifecycle. Saving runs the base logic, then the saved handlers.
 * Deleting runs the deleted handlers, stamps whichever owner matches, then the base logic.
 * Validate runs base validation before this type's validators.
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

	[SemanticEntityName("TypeParameter")]
	public class TypeParameter : Ixtevo.Objectif.Components.EntityComponent.Entities.IType
	{
		/// <summary>
		/// Shared across all instances and threads. It is written only through the private setter
		/// with Interlocked.Exchange.
		/// </summary>
		private static Func<TypeParameter, ISession, string> _validationMethod;
		public static Func<TypeParameter, ISession, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				Interlocked.Exchange<Func<TypeParameter, ISession, string>>(ref _validationMethod, value);
			}
		}

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		protected override void OnSave()
		{
			base.OnSave();
			if (SavedMethod != null)
			{
				SavedMethod(_session, this);
			}
		}

		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		protected override void OnDelete()
		{
			// Handlers run first. Each parent getter returns the owner only when it has that
			// getter's type, so an owner of neither kind gets no timestamp.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			if (ParentAsMethod != null)
			{
				ParentAsMethod.SetTimeStamp();
			}
			if (ParentAsType != null)
			{
				ParentAsType.SetTimeStamp();
			}
			base.OnDelete();
		}

		public override void Validate()
		{
			base.Validate();
			if (TypeParameter.ValidationMethod != null)
			{
				string text = string.Empty;
				// Each validator is called in turn and the results are joined with newlines. A
				// null or empty first result adds nothing, and the joined text throws only when
				// non-empty.
				foreach (Func<TypeParameter, ISession, string> func in TypeParameter.ValidationMethod.GetInvocationList().Cast<Func<TypeParameter, ISession, string>>())
				{
					// The messages are joined with a line break between them.
					text = text + (string.IsNullOrEmpty(text) ? "" : Environment.NewLine) + func(this, _session);
				}
				if (!string.IsNullOrEmpty(text))
				{
					throw new ValidationFailure(text);
				}
			}
		}

		[Subsets(typeof(IElement), "Owner")]
		public virtual IMethod ParentAsMethod
		{
			get
			{
				// When the owner is a proxy and a session is known, it is reloaded by Id and
				// unproxied. The result is null when the owner is not an IMethod.
				var currentObject = InternalGetOwner();
				if (currentObject is INHibernateProxy && _session != null)
				{
					currentObject = _session.Get<IMethod>(currentObject.Id);
					if (currentObject != null)
						currentObject = _session.GetSessionImplementation().PersistenceContext.Unproxy(currentObject) as IMethod;
				}
				return currentObject as IMethod;
			}
			set
			{
				// Both parent setters write the same Owner, so setting ParentAsMethod replaces any
				// type owner, and the reverse.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		[Subsets(typeof(IElement), "Owner")]
		public virtual IType ParentAsType
		{
			get
			{
				// Same lookup as ParentAsMethod, but the final cast to IType yields null for a
				// method owner.
				var currentObject = InternalGetOwner();
				if (currentObject is INHibernateProxy && _session != null)
				{
					currentObject = _session.Get<IType>(currentObject.Id);
					if (currentObject != null)
						currentObject = _session.GetSessionImplementation().PersistenceContext.Unproxy(currentObject) as IType;
				}
				return currentObject as IType;
			}
			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		private long _specifiers;
		public virtual long Specifiers
		{
			get
			{
				return _specifiers;
			}
			set
			{
				// An unchanged value returns early, so the timestamp is refreshed only on a real
				// change.
				if (_specifiers == value)
				{
					return;
				}
				_specifiers = value;
				SetTimeStamp();
			}
		}

		public static void AddValidationMethod(Func<TypeParameter, ISession, string> validationMethod)
		{
			// Delegate.Combine starts a new chain from null, and adding a delegate twice makes it
			// run twice. Removing the last delegate leaves null, which disables validation.
			ValidationMethod = Delegate.Combine(ValidationMethod, validationMethod) as Func<TypeParameter, ISession, string>;
		}

		public static void RemoveValidationMethod(Func<TypeParameter, ISession, string> validationMethod)
		{
			ValidationMethod = Delegate.Remove(ValidationMethod, validationMethod) as Func<TypeParameter, ISession, string>;
		}

		private static Action<ISession, TypeParameter> _deletedMethod;
		public static Action<ISession, TypeParameter> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange<Action<ISession, TypeParameter>>(ref _deletedMethod, value);
			}
		}

		public static void AddDeletedMethod(Action<ISession, TypeParameter> deletedMethod)
		{
			// Builds the chain that OnDelete fires before the owners are stamped.
			DeletedMethod = Delegate.Combine(DeletedMethod, deletedMethod) as Action<ISession, TypeParameter>;
		}

		public static void RemoveDeletedMethod(Action<ISession, TypeParameter> deletedMethod)
		{
			DeletedMethod = Delegate.Remove(DeletedMethod, deletedMethod) as Action<ISession, TypeParameter>;
		}

		private static Action<ISession, TypeParameter, string> _updatedMethod;
		public static Action<ISession, TypeParameter, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange<Action<ISession, TypeParameter, string>>(ref _updatedMethod, value);
			}
		}

		public static void AddUpdatedMethod(Action<ISession, TypeParameter, string> updatedMethod)
		{
			UpdatedMethod = Delegate.Combine(UpdatedMethod, updatedMethod) as Action<ISession, TypeParameter, string>;
		}

		public static void RemoveUpdatedMethod(Action<ISession, TypeParameter, string> updatedMethod)
		{
			UpdatedMethod = Delegate.Remove(UpdatedMethod, updatedMethod) as Action<ISession, TypeParameter, string>;
		}

		private static Action<ISession, TypeParameter> _savedMethod;
		public static Action<ISession, TypeParameter> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange<Action<ISession, TypeParameter>>(ref _savedMethod, value);
			}
		}

		public static void AddSavedMethod(Action<ISession, TypeParameter> savedMethod)
		{
			SavedMethod = Delegate.Combine(SavedMethod, savedMethod) as Action<ISession, TypeParameter>;
		}

		public static void RemoveSavedMethod(Action<ISession, TypeParameter> savedMethod)
		{
			SavedMethod = Delegate.Remove(SavedMethod, savedMethod) as Action<ISession, TypeParameter>;
		}

		/// <summary>
		/// This type's handlers run before the base ones with the same property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}
			base.InvokeUpdatedMethods(propertyName);
		}
	}
}
