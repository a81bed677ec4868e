using System;
using System.Linq;
using System.Collections.Generic;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// The CustomizedViewTypeContext entity class.
	/// </summary>
	[SemanticEntityName("CustomizedViewTypeContext")]
	[RemovableEntity(RemovableEntityKind.ViewContextElement)]
	public class CustomizedViewTypeContext : IDependsRelationship
	{

		#region Properties

		#region InvokeMethods
		#region InvokeUpdatedMethods
		/// <summary>
		/// Invokes the update methods.
		/// </summary>
		/// <param name="propertyName">The name of the updated property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
            // This type's update hooks run before the base ones, so for a given property change
            // handlers registered here see it first.
            UpdatedMethod?.Invoke(_session, this, propertyName);
			base.InvokeUpdatedMethods(propertyName);
		}
		#endregion
		#endregion

		#endregion
        #region Event methods

        /// <summary>
        /// Validation method.
        /// </summary>
        public static Func<CustomizedViewTypeContext, NHibernate.ISession, string> ValidationMethod
        {
            get { return _validationMethod; }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Adds validation method to list of validation methods.
        /// </summary>
        /// <param name="validationMethod">The validation method to add.</param>
        public static void AddValidationMethod(Func<CustomizedViewTypeContext, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<CustomizedViewTypeContext, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Removes validation method from list of validation methods.
        /// </summary>
        /// <param name="validationMethod">The validation method to remove.</param>
        public static void RemoveValidationMethod(Func<CustomizedViewTypeContext, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<CustomizedViewTypeContext, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        /// <summary>
        /// Delete method.
        /// </summary>
        public static Action<NHibernate.ISession, CustomizedViewTypeContext> DeletedMethod
        {
            get { return _deletedMethod; }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Adds delete method to list of delete methods.
        /// </summary>
        /// <param name="deletedMethod">The delete method to add.</param>
        public static void AddDeletedMethod(Action<NHibernate.ISession, CustomizedViewTypeContext> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, CustomizedViewTypeContext>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes delete method from list of delete methods.
        /// </summary>
        /// <param name="deletedMethod">The delete method to remove.</param>
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, CustomizedViewTypeContext> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, CustomizedViewTypeContext>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Update method.
        /// </summary>
        public static Action<NHibernate.ISession, CustomizedViewTypeContext, string> UpdatedMethod
        {
            get { return _updatedMethod; }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Adds update method to list of update methods.
        /// </summary>
        /// <param name="updatedMethod">The update method to add.</param>
        public static void AddUpdatedMethod(Action<NHibernate.ISession, CustomizedViewTypeContext, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, CustomizedViewTypeContext, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Removes update method from list of update methods.
        /// </summary>
        /// <param name="updatedMethod">The update method to remove.</param>
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, CustomizedViewTypeContext, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, CustomizedViewTypeContext, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Save method.
        /// </summary>
        public static Action<NHibernate.ISession, CustomizedViewTypeContext> SavedMethod
        {
            get { return _savedMethod; }

            private set
            {
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Adds save method to list of save methods.
        /// </summary>
        /// <param name="savedMethod">The save method to add.</param>
        public static void AddSavedMethod(Action<NHibernate.ISession, CustomizedViewTypeContext> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, CustomizedViewTypeContext>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removes save method from list of save methods.
        /// </summary>
        /// <param name="savedMethod">The save method to remove.</param>
        public static void RemoveSavedMethod(Action<NHibernate.ISession, CustomizedViewTypeContext> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, CustomizedViewTypeContext>)Delegate.Remove(SavedMethod, savedMethod);
        }

        private static System.Func<CustomizedViewTypeContext, NHibernate.ISession, string> _validationMethod;

        private static System.Action<NHibernate.ISession, CustomizedViewTypeContext> _deletedMethod;

        private static System.Action<NHibernate.ISession, CustomizedViewTypeContext, string> _updatedMethod;

        private static System.Action<NHibernate.ISession, CustomizedViewTypeContext> _savedMethod;
		#endregion

		#region Ovveridden OnEvents

		/// <summary>
		/// Called upon object load (from database).
		/// </summary>
		protected override void OnLoad()
		{
			// These overrides keep the base behavior and add this type's own hooks in a fixed
			// order.
			base.OnLoad();
		}

		/// <summary>
		/// Called upon object store (to database).
		/// </summary>
		protected override void OnSave()
		{
			// The base save work runs before this type's save hooks.
			base.OnSave();
			if (SavedMethod != null)
				SavedMethod(_session, this);
		}

		/// <summary>
		/// Called upon object update (to database).
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}

		/// <summary>
		/// Called upon object delete (from database).
		/// </summary>
		protected override void OnDelete()
		{
			// On delete this type's hooks run before the base delete logic, the reverse of the
			// save order.
			if (DeletedMethod != null)
				DeletedMethod(_session, this);
			base.OnDelete();
		}

		/// <summary>
		/// Called upon object validate (this is our own user-method).
		/// </summary>
		public override void Validate()
		{
			// Base validation runs first, so a failure there throws before any validator
			// registered on this type runs.
			base.Validate();
			if (ValidationMethod != null)
			{
				string failedList = string.Empty;

				// Every validator registered here runs, and any non-empty results are combined
				// into one ValidationFailure, one per line.
				foreach (var item in ValidationMethod.GetInvocationList().Cast<System.Func<CustomizedViewTypeContext, NHibernate.ISession, string>>())
				{
					string failed = item(this, _session);
					if (!String.IsNullOrEmpty(failed))
						failedList += (String.IsNullOrEmpty(failedList) ? "" : Environment.NewLine) + failed;
				}

				if (!String.IsNullOrEmpty(failedList))
					throw new NHibernate.Classic.ValidationFailure(failedList);
			}
		}
	
		#endregion

		#region Relationships

		/// <summary>
		/// The ParentCustomizedViewType property.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType ParentCustomizedViewType
		{
			get
			{
				// The owner is read as IElement and exposed as CustomizedViewType. A non-proxy
				// owner of another type makes the getter return null.
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement elem = InternalGetOwner();
				// Without a session the proxy is returned unchanged, possibly uninitialized and
				// bound to another session.
				if (elem is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// Re-get element in this session to avoid lazy inits to proxy:s in other sessions. The session
					// will never try to re-fetch from database if the entity is already loaded within the session.
					elem = _session.Get<Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType>(elem.Id);

					// Unproxy the loaded entity because we might get wrong entity type with InheritenceType=TablePerHierarchy.
					if (elem != null)
						elem = (Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType)_session.GetSessionImplementation().PersistenceContext.Unproxy(elem);
				}
				return elem as Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType;
			}
			set
			{
				// Assigning an equal owner is skipped, so the underlying Owner setter and whatever
				// it triggers run only on a real change.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		/// <summary>
		/// The CustomizedViewType property.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType CustomizedViewType
		{
			get
			{
				// This mirrors ParentCustomizedViewType but reads the ClientElement end of the
				// relationship.
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement elem = InternalGetClientElement();
				if (elem is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// Re-get element in this session to avoid lazy inits to proxy:s in other sessions. The session
					// will never try to re-fetch from database if the entity is already loaded within the session.
					elem = _session.Get<Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType>(elem.Id);

					// Unproxy the loaded entity because we might get wrong entity type with InheritenceType=TablePerHierarchy.
					if (elem != null)
						elem = (Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType)_session.GetSessionImplementation().PersistenceContext.Unproxy(elem);
				}
				return elem as Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType;
			}
			set
			{
				// Only a changed value reaches ClientElement. A null owner always writes through,
				// even when the value is null too.
				if (ClientElement == null || !ClientElement.Equals(value))
				{
					ClientElement = value;
				}
			}
		}

		/// <summary>
		/// The ContextElement property.
		/// </summary>
		[Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IElement ContextElement
		{
			get
			{
				// This reads the ServerElement end, typed as IElement, so any element type may be
				// the context.
				Ixtevo.Objectif.Components.EntityComponent.Entities.IElement elem = InternalGetServerElement();
				if (elem is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// Re-get element in this session to avoid lazy inits to proxy:s in other sessions. The session
					// will never try to re-fetch from database if the entity is already loaded within the session.
					elem = _session.Get<Ixtevo.Objectif.Components.EntityComponent.Entities.IElement>(elem.Id);

					// Unproxy the loaded entity because we might get wrong entity type with InheritenceType=TablePerHierarchy.
					if (elem != null)
						elem = (Ixtevo.Objectif.Components.EntityComponent.Entities.IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(elem);
				}
				return elem;
			}
			set
			{
				if (ServerElement == null || !ServerElement.Equals(value))
				{
					ServerElement = value;
				}
			}
		}

		/// <summary>
		/// This loads the context element as T. If the element is missing or is not a T, the result
		/// is default(T) rather than an exception.
		/// </summary>
		public virtual T GetContextElementAs<T>()
		{
			Ixtevo.Objectif.Components.EntityComponent.Entities.IElement elem = InternalGetServerElement();
			object elementAs = elem;
			if (elem is NHibernate.Proxy.INHibernateProxy && _session != null)
			{
				// Re-get element in this session to avoid lazy inits to proxy:s in other sessions. The session
				// will never try to re-fetch from database if the entity is already loaded within the session.
				elementAs = _session.Get<T>(elem.Id);

				// Unproxy the loaded entity because we might get wrong entity type with InheritenceType=TablePerHierarchy.
				if (elementAs != null)
					elementAs = (T)_session.GetSessionImplementation().PersistenceContext.Unproxy(elementAs);
			}

			// The type test keeps a mismatched element from causing an invalid cast.
			return elementAs is T ? (T)elementAs : default(T);
		}

		#endregion

		#region Basic properties

		#region Hierarchical property
		/// <summary>The Hierarchical property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool Hierarchical
		{
			get { return _hierarchical; }
			// This flag and IsSource report through the same update hooks as the other tracked
			// properties, even though they carry the Forbidden query restriction.
			set { _hierarchical = value; InvokeUpdatedMethods("Hierarchical"); }
		}
		private bool _hierarchical;
		#endregion
		
		#region IsSource property
		/// <summary>The IsSource property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual bool IsSource
		{
			get { return _isSource; }
			set { _isSource = value; InvokeUpdatedMethods("IsSource"); }
		}
		private bool _isSource;
		#endregion
		#endregion // Basic properties
	}// CustomizedViewTypeContext
} // Ixtevo.Objectif.Components.EntityComponent.Entities
