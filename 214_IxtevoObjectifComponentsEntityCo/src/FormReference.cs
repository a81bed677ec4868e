using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading;
using NHibernate;
using NHibernate.Classic;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagramEnums;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.AccessScope;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;


namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
///<summary>
///Refers to a named form.
///</summary>
	[SemanticEntityNameAttribute("FormReference")]
	[GuaranteedAcceessKindAttribute(AccessKind.Write)]
    public class FormReference : IDependsRelationship
    {
		private string _controlName;

		private static Func<FormReference, ISession, string> _validationMethod;

		private static Action<ISession, FormReference> _deletedMethod;

		private static Action<ISession, FormReference, string> _updatedMethod;

		private static Action<ISession, FormReference> _savedMethod;

		private FormReferenceKind _referenceKind;

		
		/// <summary>
		///Name of UI control this reference is to be bound to.
		/// </summary>
		public virtual string ControlName
		{
			get
			{
				return _controlName;
			}
			set
			{
				_controlName = value; 
				InvokeUpdatedMethods("ControlName"); 
			}
		}
        /// <summary>
        /// Gets or sets the method used to invoke when performing validation.
        /// </summary>
        public static Func<FormReference, ISession, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }

            private set
            {
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }

        /// <summary>
        /// Adds a method to be used when validating.
        /// </summary>
        /// <param name="validationMethod">The method to be used when validating.</param>
        public static void AddValidationMethod(Func<FormReference, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<FormReference, ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Remove a method to be used when validating.
        /// </summary>
        /// <param name="validationMethod">The method to be removed.</param>
        public static void RemoveValidationMethod(Func<FormReference, ISession, string> validationMethod)
        {
            ValidationMethod = (Func<FormReference, ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
		
        /// <summary>
        /// Gets or sets the method used to invoke when an entity is deleted.
        /// </summary>
        public static Action<ISession, FormReference> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }

            private set
            {
                Interlocked.Exchange(ref _deletedMethod, value);
            }
        }

        /// <summary>
        /// Adds a method to be used when an entity is deleted.
        /// </summary>
        /// <param name="deletedMethod">The method to be used when an entity is deleted.</param>
        public static void AddDeletedMethod(Action<ISession, FormReference> deletedMethod)
        {
            DeletedMethod = (Action<ISession, FormReference>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Remove a method to be used when an entity is deleted.
        /// </summary>
        /// <param name="deletedMethod">The method to be removed.</param>
        public static void RemoveDeletedMethod(Action<ISession, FormReference> deletedMethod)
        {
            DeletedMethod = (Action<ISession, FormReference>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
		
        /// <summary>
        /// Gets or sets the method used to invoke when an entity is updated.
        /// </summary>
        public static Action<ISession, FormReference, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }

            private set
            {
                Interlocked.Exchange(ref _updatedMethod, value);
            }
        }

        /// <summary>
        /// Adds a method to be used when an entity is updated.
        /// </summary>
        /// <param name="updatedMethod">The method to be used when an entity is updated.</param>
        public static void AddUpdatedMethod(Action<ISession, FormReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, FormReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Remove a method to be used when an entity is updated.
        /// </summary>
        /// <param name="updatedMethod">The method to be removed.</param>
        public static void RemoveUpdatedMethod(Action<ISession, FormReference, string> updatedMethod)
        {
            UpdatedMethod = (Action<ISession, FormReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
		
        /// <summary>
        /// Gets or sets the method used to invoke when an entity is saved.
        /// </summary>
        public static Action<ISession, FormReference> SavedMethod
        {
            get
            {
                return _savedMethod;
            }

            private set
            {
                Interlocked.Exchange(ref _savedMethod, value);
            }
        }

        /// <summary>
        /// Adds a method to be used when an entity is saved.
        /// </summary>
        /// <param name="savedMethod">The method to be used when an entity is saved.</param>
        public static void AddSavedMethod(Action<ISession, FormReference> savedMethod)
        {
            SavedMethod = (Action<ISession, FormReference>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Remove a method to be used when an entity is saved.
        /// </summary>
        /// <param name="savedMethod">The method to be removed.</param>
        public static void RemoveSavedMethod(Action<ISession, FormReference> savedMethod)
        {
            SavedMethod = (Action<ISession, FormReference>)Delegate.Remove(SavedMethod, savedMethod);
        }        
        #region Custom _OnLoad
		/// <summary>
		/// Called when the object has been loaded.
		/// </summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }
        #endregion
        #region Custom _OnSave
		/// <summary>
		/// Called before the object is saved.
		/// </summary>
        protected override void OnSave()
        {
            // The base save logic runs before the saved hook, matching the order in Form.OnSave.
            base.OnSave();
            if (SavedMethod != null)
            {
                SavedMethod(_session, this);
            }
        }
        #endregion
        #region Custom _OnUpdate
		/// <summary>
		/// Called before the object is updated.
		/// </summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }
        #endregion
        #region Custom _OnDelete
		/// <summary>
		/// Called before the object is deleted..
		/// </summary>
        protected override void OnDelete()
        {
            // The deleted hook runs before the base delete logic, so the relationship is still
            // intact when the hook runs.
            if(DeletedMethod != null)
			{
			    DeletedMethod(_session, this);
			}
			
            base.OnDelete();
        }
        #endregion
        #region Custom _Validate_
        /// <summary>
        /// Validates this instance.
        /// </summary>
        public override void Validate()
        {
            base.Validate();
            
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                
                foreach (Func<FormReference, ISession, string> validationMethodToInvoke in ValidationMethod.GetInvocationList().Cast<Func<FormReference, ISession, string>>())
                {
                    // Results are joined the same way as in Form.Validate. For example, "A" and
                    // "B" become "A" + NewLine + "B".
                    result += (string.IsNullOrEmpty(result) ? string.Empty : Environment.NewLine) + validationMethodToInvoke(this, _session);
                }

                if (!string.IsNullOrEmpty(result))
                {
                    throw new ValidationFailure(result);
                }
            }
        }
        #endregion
		
		/// <summary>
		///Owning form.
		/// </summary>
		[SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual Form ParentForm
		{
			get 
			{
				var owner = InternalGetOwner();
				// A proxied owner is fetched by Id and unproxied, so the "as Form" test sees the
				// concrete type. If the owner is not a Form, the getter returns null.
				if(owner is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					owner = _session.Get<Form>(owner.Id);
					if(owner != null)
					{
						owner = (Form)_session.GetSessionImplementation().PersistenceContext.Unproxy(owner);
					}
				}

				return owner as Form;
			}
			set 
			{
				if(Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		
		/// <summary>
		///form that contains this reference.
		/// </summary>
		[SubsetsAttribute(typeof(IDependsRelationship), "ClientElement")]
		public virtual Form Form
		{
			get 
			{
				var clientElement = InternalGetClientElement();
				// ClientElement is unwrapped the same way, so the Form type test works on the real
				// object.
				if(clientElement is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					clientElement = _session.Get<Form>(clientElement.Id);
					if(clientElement != null)
					{
						clientElement = (Form)_session.GetSessionImplementation().PersistenceContext.Unproxy(clientElement);
					}
				}

				return clientElement as Form;
			}
			set 
			{
				if(ClientElement == null || !ClientElement.Equals(value))
				{
					ClientElement = value;
				}
			}
		}
		
		/// <summary>
		///Query instance used to produce the included data.
		/// </summary>
		[SubsetsAttribute(typeof(IDependsRelationship), "ServerElement")]
		public virtual QueryInstance QueryInstance
		{
			get 
			{
				// QueryInstance and HierarchicalQuery both read ServerElement. This getter returns
				// null when the server element is a different type.
				var serverElement = InternalGetServerElement();
				if(serverElement is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					serverElement = _session.Get<QueryInstance>(serverElement.Id);
					if(serverElement != null)
					{
						serverElement = (QueryInstance)_session.GetSessionImplementation().PersistenceContext.Unproxy(serverElement);
					}
				}

				return serverElement as QueryInstance;
			}
			set 
			{
				// Assigning here replaces ServerElement, which also replaces any HierarchicalQuery
				// set through the other property.
				if(ServerElement == null || !ServerElement.Equals(value))
				{
					ServerElement = value;
				}
			}
		}

		/// <summary>
		///Indicate whether this reference is to be a detail list or a detail form.
		/// </summary>
		[QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
		public virtual FormReferenceKind ReferenceKind
		{
			get
			{
				return _referenceKind;
			}
			set
			{
				_referenceKind = value; 
				InvokeUpdatedMethods("ReferenceKind"); 
			}
		}

		/// <summary>
		///Invokes the UpdatedMethods (if any available).
		/// </summary>
		/// <param name="propertyName">Name of an entity's property to be suppled.</param>
		public override void InvokeUpdatedMethods(string propertyName)
		{
		    if (UpdatedMethod != null)
            {
                UpdatedMethod(_session, this, propertyName);
            }
		
		    base.InvokeUpdatedMethods(propertyName);
		}
		
		/// <summary>
		///Hierarchical Query used to produce the included data (if it exists).
		/// </summary>
		[SubsetsAttribute(typeof(IDependsRelationship), "ServerElement")]
		public virtual HierarchicalQuery HierarchicalQuery
		{
			get 
			{
				// This shares ServerElement with QueryInstance. At most one of the two getters
				// returns a value for a given server element type.
				var serverElement = InternalGetServerElement();
				if(serverElement is NHibernate.Proxy.INHibernateProxy && _session != null)
				{
					serverElement = _session.Get<HierarchicalQuery>(serverElement.Id);
					if(serverElement != null)
					{
						serverElement = (HierarchicalQuery)_session.GetSessionImplementation().PersistenceContext.Unproxy(serverElement);
					}
				}

				return serverElement as HierarchicalQuery;
			}
			set 
			{
				// Setting a hierarchical query overwrites any QueryInstance stored in
				// ServerElement.
				if(ServerElement == null || !ServerElement.Equals(value))
				{
					ServerElement = value;
				}
			}
		}

    }
}
