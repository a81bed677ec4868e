using System;
using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.RiaFramework.RiaAccessScopes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	/// <summary>
	/// Entity class for ArtifactRelationship
	/// </summary>
	[SemanticEntityName("ArtifactRelationship")]
	public class ArtifactRelationship : IDependsRelationship
	{
		/// <summary>
		/// Event handled by method invoked at entity validation
		/// delegate is of type ArtifactRelationship
		/// should never be used to call ValidationMethod from.
		/// </summary>
		private static Func<ArtifactRelationship, ISession, string>
			_validationMethod;
		
		/// <summary>
        /// ValidationMethod
        /// </summary>
        public static Func<ArtifactRelationship, ISession, string>
			ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
        /// AddValidationMethod
        /// </summary>
        /// <param name="validationMethod">validationMethod</param>
		public static void AddValidationMethod(Func<ArtifactRelationship, ISession, string> validationMethod)
		{
			// Combining with a null current value yields the handler alone. A handler added twice
			// runs twice.
			ValidationMethod = (Func<ArtifactRelationship, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
        /// RemoveValidationMethod
        /// </summary>
        /// <param name="validationMethod">validationMethod</param>
		public static void RemoveValidationMethod(Func<ArtifactRelationship, ISession, string> validationMethod)
		{
			// Only the last matching registration is removed. Removing the only handler leaves
			// null, and callers test for that before invoking.
			ValidationMethod = (Func<ArtifactRelationship, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
        /// <summary>
        /// Event handled by method when deleting entity
        /// delegate is of type ArtifactRelationship
        /// should never be used to call DeletedMethod from.
        /// </summary>
        private static Action<NHibernate.ISession, ArtifactRelationship>
            _deletedMethod;
		
		/// <summary>
        /// DeletedMethod
        /// </summary>
        public static Action<NHibernate.ISession, ArtifactRelationship>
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
		public static void AddDeletedMethod(Action<NHibernate.ISession, ArtifactRelationship> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, ArtifactRelationship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		/// <summary>
        /// RemoveDeletedMethod
        /// </summary>
        /// <param name="deletedMethod">deletedMethod</param>
		public static void RemoveDeletedMethod(Action<NHibernate.ISession, ArtifactRelationship> deletedMethod)
		{
			DeletedMethod = (Action<NHibernate.ISession, ArtifactRelationship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

        /// <summary>
        /// Event handled by method when updating simple property
        /// delegate is of type ArtifactRelationship
        /// should never be used to call UpdatedMethod from.
        /// </summary>
        private static Action<NHibernate.ISession, ArtifactRelationship, string>
            _updatedMethod;
		
		/// <summary>
        /// UpdatedMethod
        /// </summary>
        public static Action<NHibernate.ISession, ArtifactRelationship, string>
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
		public static void AddUpdatedMethod(Action<NHibernate.ISession, ArtifactRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, ArtifactRelationship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
        /// RemoveUpdatedMethod
        /// </summary>
        /// <param name="updatedMethod">updatedMethod</param>
		public static void RemoveUpdatedMethod(Action<NHibernate.ISession, ArtifactRelationship, string> updatedMethod)
		{
			UpdatedMethod = (Action<NHibernate.ISession, ArtifactRelationship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

        /// <summary>
        /// Event handled by method invoked when saving/copying entity
        /// delegate is of type ArtifactRelationship
        /// should never be used to call SavedMethod from.
        /// </summary>
        private static Action<NHibernate.ISession, ArtifactRelationship>
            _savedMethod;
		
		/// <summary>
        /// SavedMethod
        /// </summary>
        public static Action<NHibernate.ISession, ArtifactRelationship>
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
		public static void AddSavedMethod(Action<NHibernate.ISession, ArtifactRelationship> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, ArtifactRelationship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
        /// RemoveSavedMethod
        /// </summary>
        /// <param name="savedMethod">savedMethod</param>
		public static void RemoveSavedMethod(Action<NHibernate.ISession, ArtifactRelationship> savedMethod)
		{
			SavedMethod = (Action<NHibernate.ISession, ArtifactRelationship>)Delegate.Remove(SavedMethod, savedMethod);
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

            // Save hooks run after base.OnSave has completed.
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
            // Delete hooks run before base.OnDelete, while the relationship still holds its state
            // from before the base delete step.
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
            // If base validation throws, the handlers registered here never run.
            base.Validate();
            
			if (ValidationMethod != null)
            {
                string buildValidationMessage = String.Empty;

                // Each handler is invoked separately. Calling the multicast delegate directly
                // would keep only the last returned string.
                foreach (Func<ArtifactRelationship, ISession, string> handler
					in ValidationMethod.GetInvocationList().Cast<Func<ArtifactRelationship, ISession, string>>())
                {
                    buildValidationMessage += (string.IsNullOrEmpty(buildValidationMessage) ? "" : System.Environment.NewLine) + handler(this, _session);
                }
                
				// No text from any handler means the relationship is valid. Otherwise, one failure
				// carries all the messages.
				if (!String.IsNullOrEmpty(buildValidationMessage))
                {
                    throw new ValidationFailure(buildValidationMessage); 
                }
            }          

		}
        #endregion IValidatable implementation

		/// <summary>
		/// Gets and sets the ArtifactRshipParent property as IElement type  
		///  
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IElement ArtifactRshipParent 
		{
			get 
			{
				IElement retValue = InternalGetOwner();
				// The owner is held through an interface, so a proxy is replaced by a fresh Get by
				// Id and then unproxied. Without a session, the stored value is returned
				// unchanged.
				if (retValue is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// If no real implementation is connected we get the proxy itself instead of null.
					// This is scrappy, it shows that this is not suitable with abstract super classes/interfaces.
					retValue = _session.Get<IElement>(retValue.Id);
					if (retValue != null)
					{
						retValue = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(retValue);
					}
				}

				return retValue;
			}
			set 
			{
				// Owner is assigned only on a change, so repeating the same owner does not run its
				// setter again.
				if (Owner == null || ! Owner.Equals(value))
				{
					this.Owner = value;
				}
			}
		}


		/// <summary>
		/// Gets and sets the ArtifactRshipClient property as IElement type  
		///  
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual IElement ArtifactRshipClient 
		{
			get 
			{
				// The client element goes through the same proxy resolution as the owner. A
				// missing row gives null.
				IElement retValue = InternalGetClientElement();
				if (retValue is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// If no real implementation is connected we get the proxy itself instead of null.
					// This is scrappy, it shows that this is not suitable with abstract super classes/interfaces.
					retValue = _session.Get<IElement>(retValue.Id);
					if (retValue != null)
					{
						retValue = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(retValue);
					}
				}

				return retValue;
			}
			set 
			{
				// ClientElement is written only when the value differs from the current one.
				if (ClientElement == null || ! ClientElement.Equals(value))
				{
					this.ClientElement = value;
				}
			}
		}


		/// <summary>
		/// Gets and sets the ArtifactRshipServer property as IElement type  
		///  
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual IElement ArtifactRshipServer 
		{
			get 
			{
				// The server element goes through the same proxy resolution. Get returns null when
				// no entity has the proxied Id.
				IElement retValue = InternalGetServerElement();
				if (retValue is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					// If no real implementation is connected we get the proxy itself instead of null.
					// This is scrappy, it shows that this is not suitable with abstract super classes/interfaces.
					retValue = _session.Get<IElement>(retValue.Id);
					if (retValue != null)
					{
						retValue = (IElement)_session.GetSessionImplementation().PersistenceContext.Unproxy(retValue);
					}
				}

				return retValue;
			}
			set 
			{
				// ServerElement is written only when the value differs from the current one.
				if (ServerElement == null || ! ServerElement.Equals(value))
				{
					this.ServerElement = value;
				}
			}
		}


		/// <summary>
		/// Gets the ArtifactRshipParent property as generic provided type.
		///	Main purpose is to make typed function calls work in RiaRpc
		/// </summary>
		public virtual T GetArtifactRshipParentAs<T>() 
		{
			IElement temp = InternalGetOwner();
			object retValue = temp;
			// Lookup is by T. Anything that is not a T, including null, comes back as default(T)
			// instead of throwing on the cast.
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



		/// <summary>
		/// Gets the ArtifactRshipServer property as generic provided type.
		///	Main purpose is to make typed function calls work in RiaRpc
		/// </summary>
		public virtual T GetArtifactRshipServerAs<T>() 
		{
			// Same as the owner variant, but for the server element. A non-T result gives
			// default(T).
			IElement temp = InternalGetServerElement();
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



		/// <summary>
		/// Gets the ArtifactRshipClient property as generic provided type.
		///	Main purpose is to make typed function calls work in RiaRpc
		/// </summary>
		public virtual T GetArtifactRshipClientAs<T>() 
		{
			// Same as the owner variant, but for the client element. A non-T result gives
			// default(T).
			IElement temp = InternalGetClientElement();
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
				// Hooks fire on every assignment, whether or not the value changed.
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
            // This class's hooks run before the base class's for the same property name.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this._session, this, propertyName);
            }

            base.InvokeUpdatedMethods(propertyName);
        }
	}
}
