using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Entity class for Artifact
	/// </summary>
	[SemanticEntityName("Artifact")]
	[AllowedCopyMoveAction(CopyMoveAction.CopyAndMove)]
	public class Artifact : IElement
	{
		public const string FullName = "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";
		/// <summary>
		/// Event handled by method invoked at entity validation
		/// delegate is of type Artifact
		/// should never be used to call ValidationMethod from.
		/// </summary>
		private static Func<Artifact, ISession, string>
			_validationMethod;
		
		/// <summary>
        /// ValidationMethod
        /// </summary>
        public static Func<Artifact, ISession, string>
			ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange swaps in the new delegate reference in one step. Add and
				// Remove always build a new combined delegate, so a caller already holding the old
				// one keeps an unchanged handler list.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
        /// AddValidationMethod
        /// </summary>
        /// <param name="validationMethod">validationMethod</param>
		public static void AddValidationMethod(Func<Artifact, ISession, string> validationMethod)
		{
			// Delegate.Combine with a null current value yields the new handler alone, so the
			// first registration needs no special case. Adding the same handler twice registers it
			// twice, and it then runs twice.
			ValidationMethod = (Func<Artifact, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
        /// RemoveValidationMethod
        /// </summary>
        /// <param name="validationMethod">validationMethod</param>
		public static void RemoveValidationMethod(Func<Artifact, ISession, string> validationMethod)
		{
			// Delegate.Remove drops only the last matching registration. Removing the only handler
			// leaves null, which every caller tests for before invoking.
			ValidationMethod = (Func<Artifact, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
        /// <summary>
        /// Event handled by method when deleting entity
        /// delegate is of type Artifact
        /// should never be used to call DeletedMethod from.
        /// </summary>
        private static Action<NHibernate.ISession, Artifact>
            _deletedMethod;
		
		/// <summary>
        /// DeletedMethod
        /// </summary>
        public static Action<NHibernate.ISession, Artifact>
			DeletedMethod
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

		/// <summary>
        /// AddDeletedMethod
        /// </summary>
        /// <param name="deletedMethod">deletedMethod</param>
		public static void AddDeletedMethod(Action<NHibernate.ISession, Artifact> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, Artifact>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
        /// RemoveDeletedMethod
        /// </summary>
        /// <param name="deletedMethod">deletedMethod</param>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, Artifact> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, Artifact>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

        /// <summary>
        /// Event handled by method when updating simple property
        /// delegate is of type Artifact
        /// should never be used to call UpdatedMethod from.
        /// </summary>
        private static Action<NHibernate.ISession, Artifact, string>
            _updatedMethod;
		
		/// <summary>
        /// UpdatedMethod
        /// </summary>
        public static Action<NHibernate.ISession, Artifact, string>
			UpdatedMethod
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

		/// <summary>
        /// AddUpdatedMethod
        /// </summary>
        /// <param name="updatedMethod">updatedMethod</param>
		public static void AddUpdatedMethod(Action<NHibernate.ISession, Artifact, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, Artifact, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
        /// RemoveUpdatedMethod
        /// </summary>
        /// <param name="updatedMethod">updatedMethod</param>
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, Artifact, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, Artifact, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

        /// <summary>
        /// Event handled by method invoked when saving/copying entity
        /// delegate is of type Artifact
        /// should never be used to call SavedMethod from.
        /// </summary>
        private static Action<NHibernate.ISession, Artifact>
            _savedMethod;
		
		/// <summary>
        /// SavedMethod
        /// </summary>
        public static Action<NHibernate.ISession, Artifact>
			SavedMethod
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

		/// <summary>
        /// AddSavedMethod
        /// </summary>
        /// <param name="savedMethod">savedMethod</param>
		public static void AddSavedMethod(Action<NHibernate.ISession, Artifact> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, Artifact>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
        /// RemoveSavedMethod
        /// </summary>
        /// <param name="savedMethod">savedMethod</param>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, Artifact> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, Artifact>)Delegate.Remove(SavedMethod, savedMethod);
		}

        #region ILifecycle implementation
        /// <summary>
        /// Invoked at load of entity from database
        /// Is always only called once - when the entity is first rematerialiesed i.e. loaded from database.
        /// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

		/// <summary>
        /// Invoked save of entity into database
        /// </summary>
        protected override void OnSave()
        {
            base.OnSave();

            // Save hooks run after base.OnSave, so they see the entity with whatever the base save
            // step has set.
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }

		/// <summary>
        /// Invoked at update of entity into database
        /// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

		/// <summary>
        /// Invoked at deletion of entity from database
        /// </summary>
        protected override void OnDelete()
        {
            // Delete hooks run before base.OnDelete, while the entity is still in the state it had
            // before the base delete step.
            if (DeletedMethod != null)
            {
                DeletedMethod(_session, this);
            } 
            base.OnDelete();
        }

		#endregion ILifecycle implementation

		#region IValidatable implementation
        /// <summary>
        /// Validates the object
        /// </summary>
        public override void Validate()
        {
            // Base validation runs first. If it throws, none of the handlers registered here are
            // called.
            base.Validate();
            
			if (ValidationMethod != null)
            {
                string buildValidationMessage = String.Empty;

                // Each handler is called on its own through the invocation list. Invoking the
                // multicast delegate directly would return only the last handler's string.
                foreach (Func<Artifact, ISession, string> handler
					in ValidationMethod.GetInvocationList().Cast<Func<Artifact, ISession, string>>())
                {
                    buildValidationMessage += (string.IsNullOrEmpty(buildValidationMessage) ? "" : System.Environment.NewLine) + handler(this, _session);
                }
                
				// When every handler returns null or empty, the entity passes. Any text makes
				// validation throw, with all collected messages in one failure.
				if (!String.IsNullOrEmpty(buildValidationMessage))
                {
                    throw new ValidationFailure(buildValidationMessage); 
                }
            }          

		}
        #endregion IValidatable implementation

		/// <summary>
		/// Gets and sets the ArtifactParent property as IElement type  
		///  
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IElement ArtifactParent 
		{
			get 
			{
				IElement retValue = InternalGetOwner();
				// The owner is typed as an interface, so a proxy may not stand for a concrete
				// class. It is fetched again by Id and unproxied. Without a session, the stored
				// value is returned as is, proxy or not.
				if (retValue is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// If no real implementation is connected we get the proxy itself instead of null.
					// This is scrappy, it shows that this is not suitable with abstract super classes/interfaces.
					retValue = _session.Get<IElement>(retValue.Id);
					// Get returns null when no row has that Id, so Unproxy is only called on a
					// loaded entity.
					if (retValue != null)
					{
						retValue = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(retValue);
					}
				}

				return retValue;
			}
			set 
			{
				// Owner is assigned only when it differs from the current value, so setting an
				// equal owner does not run the Owner setter again.
				if (Owner == null || ! Owner.Equals(value))
				{
					this.Owner = value;
				}
			}
		}


		/// <summary>
		/// Gets the ArtifactParent property as generic provided type.
		///	Main purpose is to make typed function calls work in RiaRpc
		/// </summary>
		public virtual T GetArtifactParentAs<T>() 
		{
			// This uses the same proxy resolution as ArtifactParent, but the lookup is by T. A
			// result that is not a T, including null, yields default(T) rather than an invalid
			// cast.
			IElement temp = InternalGetOwner();
			object retValue = temp;
			if (temp is NHibernate.Proxy.INHibernateProxy && _session != null)
			{
				// If no real implementation is connected we get the proxy itself instead of null.
				// This is scrappy, it shows that this is not suitable with abstract super classes/interfaces.
				retValue = _session.Get<T>(temp.Id);
				if (retValue != null)
				{
					retValue = _session.GetSessionImplementation().PersistenceContext.Unproxy(retValue);
				}
			}
			if (retValue is T)
			{
				return (T)retValue;
			} 
			return default(T);
		}

		private string _identifier;

		/// <summary>
		/// Gets and sets the Identifier property.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public virtual string Identifier 
		{
			get 
			{
				return _identifier;
			}
			set 
			{
				_identifier = value;
				// Every assignment fires the update hooks with the property name, even when the
				// new value equals the old one.
				this.InvokeUpdatedMethods("Identifier");
			}
		}
		/// <summary>
		/// Helper method that allows selection and invocation of update methods.
		/// Invocation may be done externally to entity. This bypasses default setter
        /// and thus also the authorization check.
		/// Should be overridden in descendant class to invoke updatemethods on all bases.
		/// </summary>
		/// <param name="propertyName">propertyName</param>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // This class's hooks run before the base class's, so handlers for the most derived
            // type see the change first.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this._session, this, propertyName);
            }

            base.InvokeUpdatedMethods(propertyName);
        }
	}
}
