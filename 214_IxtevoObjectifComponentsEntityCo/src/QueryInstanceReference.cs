using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate;
using NHibernate.Classic;
using Environment = System.Environment;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>
    /// Defines properties and methods for the QueryInstanceReference entity ("QueryInstanceReference").
    /// </summary>
    [SemanticEntityName( "QueryInstanceReference" )]
    [IsReferenceOfElement(typeof(QueryInstance))]
    [RemovableEntity(RemovableEntityKind.RemovableEntity)]
    [AllowedCopyMoveAction(CopyMoveAction.Copy,false)]
    public class QueryInstanceReference : IDependsRelationship
    {
        /// <summary>
        /// Static, so one delegate chain is shared by every QueryInstanceReference in the process,
        /// not held per instance.
        /// </summary>
        private static Func<QueryInstanceReference, ISession, string> _validationMethod;

        public static Func<QueryInstanceReference, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange publishes the new chain atomically, so a reader sees either the
            // old or the new chain, never a torn reference.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }

        /// <summary>
        /// Callback method invoked when a persistent instance is retrieved from the database.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>
        /// Callback method invoked when a persistent instance is about to be saved.
        /// </summary>
        protected override void OnSave()
        {
            // Base save logic runs before the saved handlers, so handlers see whatever the base
            // class sets during save.
            base.OnSave();
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>
        /// Callback method invoked when a persistent instance is about to be updated in the database.
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>
        /// Callback method invoked when a persistent instance is about to be deleted from the database.
        /// </summary>
        protected override void OnDelete()
        {
            // Deleted handlers run before the base delete logic, the reverse of the order used in
            // OnSave.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            }
            base.OnDelete();
        }

		/// <summary>
		/// Validates the entity with defined validation rules.
		/// </summary>
		public override void Validate()
		{
			base.Validate();
			if ( null != ValidationMethod )
			{
				string strMessage = string.Empty;
				// Every handler is called, even after one has reported a failure, so the exception
				// lists all messages instead of stopping at the first.
				foreach (Func<QueryInstanceReference, ISession, string> invoke in ValidationMethod.GetInvocationList())
				{
					// Messages are joined with new lines; a handler returning null or empty while
					// still first leaves no leading separator. Example: "A", then "", then "B"
					// gives "A", a new line, then "B", with an empty line in between.
					strMessage += (string.IsNullOrEmpty(strMessage) ? "" : Environment.NewLine) + invoke(this, _session);
				}

				if (!string.IsNullOrEmpty(strMessage))
				{
					// Throws only when at least one handler returned text, so handlers signal
					// success with null or an empty string.
					throw new ValidationFailure(strMessage);
				}
			}
		}

		
        /// <summary>
        /// Method for adding validation method to QueryInstanceReference.
        /// </summary>
        public static void AddValidationMethod(Func<QueryInstanceReference, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the added handler alone; adding the same
            // handler twice makes it run twice.
            ValidationMethod = (Func<QueryInstanceReference, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Method for removing validation method from QueryInstanceReference.
        /// </summary>
        public static void RemoveValidationMethod(Func<QueryInstanceReference, NHibernate.ISession, string> validationMethod)
        {
            // Delegate.Remove drops the last matching entry only; removing the last handler leaves
            // the chain null, which the callers check for.
            ValidationMethod = (Func<QueryInstanceReference, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

		[Subsets( typeof(IDependsRelationship), "ServerElement" )]
		public virtual QueryInstance QueryInstance
		{
			get
			{ 
				// A lazy proxy is swapped for the real entity so that the "as QueryInstance" cast
				// below works on the concrete type.
				IElement result = InternalGetServerElement();
				if ((result is NHibernate.Proxy.INHibernateProxy) && _session != null)
				{
					// Without a session the proxy is returned as is and may fail the cast, giving
					// null.
					result = _session.Get<QueryInstance>(result.Id);
					if (result != null)
					{
						result = (QueryInstance) _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
					}
				}
				
				return result as QueryInstance; 
			}
			set 
			{  
				// The setter writes only on change, so an equal value does not reassign the
				// underlying ServerElement.
				if( ServerElement == null || ! ServerElement.Equals( value ) )
				{
					ServerElement = value;
				}
			}
		}

		[Subsets( typeof(IElement), "Owner" )]
		public virtual IPackage ParentAsPackage
		{
			get
			{ 
				// Same proxy unwrap as QueryInstance, but loaded as IPackage, so an owner of
				// another kind reads as null.
				IElement result = InternalGetOwner();
				if ((result is NHibernate.Proxy.INHibernateProxy) && _session != null)
				{
					result = _session.Get<IPackage>(result.Id);
					if (result != null)
					{
						result = (IPackage) _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
					}
				}
				
				return result as IPackage; 
			}
			set 
			{  
				if( Owner == null || ! Owner.Equals( value ) )
				{
					Owner = value;
				}
			}
		}
        private static Action<ISession, QueryInstanceReference> _deletedMethod;
		private static Action<ISession, QueryInstanceReference, string> _updatedMethod;
		private static Action<ISession, QueryInstanceReference> _savedMethod;

		public static Action<ISession, QueryInstanceReference> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		/// <summary>
		/// Method for adding deleted method to QueryInstanceReference.
		/// </summary>
		public static void AddDeletedMethod(Action<ISession, QueryInstanceReference> deletedMethod)
		{
			DeletedMethod = (Action<ISession, QueryInstanceReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Method for removing deleted method from QueryInstanceReference.
		/// </summary>
		public static void RemoveDeletedMethod(Action<ISession, QueryInstanceReference> deletedMethod)
		{
			DeletedMethod = (Action<ISession, QueryInstanceReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static Action<ISession, QueryInstanceReference, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Method for adding updated method to QueryInstanceReference.
		/// </summary>
		public static void AddUpdatedMethod(Action<ISession, QueryInstanceReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, QueryInstanceReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Method for removing updated method from QueryInstanceReference.
		/// </summary>
		public static void RemoveUpdatedMethod(Action<ISession, QueryInstanceReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, QueryInstanceReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static Action<ISession, QueryInstanceReference> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Method for adding saved method to QueryInstanceReference.
		/// </summary>
		public static void AddSavedMethod(Action<ISession, QueryInstanceReference> savedMethod)
		{
			SavedMethod = (Action<ISession, QueryInstanceReference>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Method for removing saved method from QueryInstanceReference.
		/// </summary>
		public static void RemoveSavedMethod(Action<ISession, QueryInstanceReference> savedMethod)
		{
			SavedMethod = (Action<ISession, QueryInstanceReference>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// The context package is stored as the client element of the dependency; the referenced
		/// query instance is the server element.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual IPackage ContextPackage
		{
			get 
			{
				IElement result = InternalGetClientElement();
				if ((result is NHibernate.Proxy.INHibernateProxy) && _session != null)
				{
					result = _session.Get<IPackage>(result.Id);
					if (result != null)
					{
						result = (IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy(result);
					}
				}

				return result as IPackage;
			}
			set
			{
				if (ClientElement == null || !ClientElement.Equals(value))
				{
					ClientElement = value;
				}
			}
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			// The type's own updated handlers run before the base class handlers for the same
			// property name.
			UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}

	}
}
