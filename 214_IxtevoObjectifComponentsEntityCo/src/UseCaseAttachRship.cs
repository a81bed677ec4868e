/*
 * Adds per-type static hook chains for validation, save, update and delete to an inherited
 * relationship base, and typed views of the inherited owner, client and server elements. Hooks are
 * registered through Add and Remove methods that store a new combined delegate atomically, and the
 * lifecycle overrides run them next to the base logic. Saved hooks run after the base save,
 * deleted hooks before the base delete, and this type's validators after the base ones. The
 * property getters resolve lazy proxies through the session, so callers get an unproxied instance
 * of the expected type.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using System;
using System.Collections.Generic;
using System.Linq.Expressions;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary> 
	/// A UseCaseAttachRship. 
	/// </summary>
	[SemanticEntityName("UseCaseAttachRship")]
	public class UseCaseAttachRship: IDependsRelationship
	{
		
		/// <summary>
		/// Combined validator chain, marked volatile so that a thread reading it sees the delegate
		/// most recently stored by Interlocked.Exchange.
		/// </summary>
		private volatile static Func<UseCaseAttachRship, NHibernate.ISession, string> _validationMethod;
		
		public static Func<UseCaseAttachRship, NHibernate.ISession, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter is private, so the chain changes only through the Add and Remove methods
			// below.
			private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
		}
		
		/// <summary>
		/// When the chain is null, Delegate.Combine returns the added delegate itself. Adding the
		/// same delegate twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<UseCaseAttachRship, NHibernate.ISession, string> validationMethod)
		{
			ValidationMethod = (Func<UseCaseAttachRship, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		public static void RemoveValidationMethod(Func<UseCaseAttachRship, NHibernate.ISession, string> validationMethod)
		{
			// Delegate.Remove drops the last occurrence of the delegate. Removing the only one
			// leaves null, and the null checks below then skip invocation.
			ValidationMethod = (Func<UseCaseAttachRship, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		/// <summary>
		/// Deleted, updated and saved hooks use the same combine-and-exchange pattern as the
		/// validators.
		/// </summary>
		private volatile static Action<NHibernate.ISession, UseCaseAttachRship> _deletedMethod;
		
		public static Action<NHibernate.ISession, UseCaseAttachRship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _deletedMethod, value); }
		}
		
		public static void AddDeletedMethod(Action<NHibernate.ISession, UseCaseAttachRship> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, UseCaseAttachRship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, UseCaseAttachRship> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, UseCaseAttachRship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Updated hooks also receive the name of the changed property, passed in through
		/// InvokeUpdatedMethods.
		/// </summary>
		private volatile static Action<NHibernate.ISession, UseCaseAttachRship, string> _updatedMethod;
		
		public static Action<NHibernate.ISession, UseCaseAttachRship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _updatedMethod, value); }
		}
		
		public static void AddUpdatedMethod(Action<NHibernate.ISession, UseCaseAttachRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, UseCaseAttachRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, UseCaseAttachRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, UseCaseAttachRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		
		private volatile static Action<NHibernate.ISession, UseCaseAttachRship> _savedMethod;
		
		public static Action<NHibernate.ISession, UseCaseAttachRship> SavedMethod
		{
			get { return _savedMethod; }
			private set { System.Threading.Interlocked.Exchange(ref _savedMethod, value); }
		}
		
		public static void AddSavedMethod(Action<NHibernate.ISession, UseCaseAttachRship> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, UseCaseAttachRship>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		public static void RemoveSavedMethod(Action<NHibernate.ISession, UseCaseAttachRship> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, UseCaseAttachRship>)Delegate.Remove(SavedMethod, savedMethod);
		}
		
		protected override void OnLoad()
		{
			base.OnLoad();
		}
		
		/// <summary>
		/// The base save runs first, so the saved hooks see the entity after the base work is done.
		/// </summary>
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
		
		/// <summary>
		/// The deleted hooks run before the base OnDelete, so an exception from a hook stops the
		/// base delete work.
		/// </summary>
		protected override void OnDelete()
		{			
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			base.OnDelete();
		}
		
		public override void Validate()
		{			
			// If the base validation throws, this type's validators do not run.
			base.Validate();
			if (ValidationMethod != null)
			{
				string errorMessage = string.Empty;
				foreach (Func<UseCaseAttachRship, NHibernate.ISession, string> validationMethod in ValidationMethod.GetInvocationList())
				{
					// The first result is added without a separator. For example, results "", "A"
					// and "B" give "A\nB", while "A" followed by "" gives "A\n", which is still
					// non-empty and throws.
					errorMessage +=  (string.IsNullOrEmpty(errorMessage) ? "" : Environment.NewLine) + validationMethod(this, _session);					
				}
				if (!string.IsNullOrEmpty(errorMessage))
				{
					throw new NHibernate.Classic.ValidationFailure(errorMessage);
				}
			}
		}
		
		/// <summary>
		/// Typed view of the inherited Owner.
		/// </summary>
		[Subsets(typeof(IElement),"Owner")]
		public virtual IUseCase ParentUseCase
		{
			get
			{
				IElement temp = InternalGetOwner();
				// A lazy proxy is fetched again by Id and unproxied, so the as cast tests the real
				// type. With no session, the raw value goes to the cast, which yields null when it
				// is not an IUseCase.
				if (temp is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// Get returns null when no row has this Id, and the getter then returns null.
					temp = _session.Get<IUseCase>(temp.Id);
					if (temp != null)
						temp = (IUseCase)_session.GetSessionImplementation().PersistenceContext.Unproxy(temp);
				}
				return temp as IUseCase;
			}
			set
			{
				// The inherited setter is skipped only when Owner already Equals the value.
				if (this.Owner == null || !(this.Owner.Equals(value)))
					this.Owner = value;
			}
		}
		
		[Subsets(typeof(IDependsRelationship),"ClientElement")]
		public virtual IUseCase UseCase
		{
			get
			{
				// Same proxy resolution, applied to the client element.
				IElement temp = InternalGetClientElement();
				if (temp is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					temp = _session.Get<IUseCase>(temp.Id);
					if (temp != null)
						temp = (IUseCase)_session.GetSessionImplementation().PersistenceContext.Unproxy(temp);
				}
				return temp as IUseCase;
			}
			set
			{
				if (this.ClientElement == null || !(this.ClientElement.Equals(value)))
					this.ClientElement = value;
			}
		}
		
		[Subsets(typeof(IDependsRelationship),"ServerElement")]
		public virtual FileProduct FileProduct
		{
			get
			{
				// Same proxy resolution, applied to the server element and typed as FileProduct.
				IElement temp = InternalGetServerElement();
				if (temp is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					temp = _session.Get<FileProduct>(temp.Id);
					if (temp != null)
						temp = (FileProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(temp);
				}
				return temp as FileProduct;
			}
			set
			{
				if (this.ServerElement == null || !(this.ServerElement.Equals(value)))
					this.ServerElement = value;
			}
		}
		
		/// <summary>
		/// This type's updated hooks run before those of the base class.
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
