/*
 * Represents a dependency link whose owner and client element are MultiReview entities and whose
 * server element is a FileProduct, exposed as typed views over the inherited Owner, ClientElement
 * and ServerElement. Each typed getter reads the base reference; when that reference is an
 * NHibernate proxy and a session is available, the getter reloads the entity through the session
 * and unwraps the proxy before casting. Static validation, save, delete and update hook chains,
 * shared by all instances, are called by Validate, OnSave, OnDelete and InvokeUpdatedMethods
 * around the base class's own steps.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    [SemanticEntityName("MultiReviewAttachmentRship")]
    #region Interface members


    public class MultiReviewAttachmentRship : IDependsRelationship
    {
        /// <summary>
        /// One chain shared by every instance; Validate treats a null or empty return as a pass and
        /// any other string as an error message.
        /// </summary>
        private static Func<MultiReviewAttachmentRship, NHibernate.ISession, string> _validationMethod;
        public static Func<MultiReviewAttachmentRship, NHibernate.ISession, string> ValidationMethod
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
        #pragma warning disable
        public static void AddValidationMethod(Func<MultiReviewAttachmentRship,NHibernate.ISession,string> validationMethod)
        {
            // Combining onto a null chain yields the handler alone; registering a handler twice
            // makes it run twice.
            ValidationMethod = (Func<MultiReviewAttachmentRship,NHibernate.ISession,string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        #pragma warning restore
        #pragma warning disable
        public static void RemoveValidationMethod(Func<MultiReviewAttachmentRship,NHibernate.ISession,string> validationMethod)
        {
            // Removes the last matching occurrence; removing the only handler sets the chain to
            // null, and removing an unknown handler leaves it unchanged.
            ValidationMethod = (Func<MultiReviewAttachmentRship,NHibernate.ISession,string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #pragma warning restore
        /// <summary>
        /// Called from OnDelete with the session and entity, before base.OnDelete.
        /// </summary>
        private static Action<NHibernate.ISession, MultiReviewAttachmentRship> _deletedMethod;
        public static Action<NHibernate.ISession, MultiReviewAttachmentRship> DeletedMethod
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
        #pragma warning disable
        public static void AddDeletedMethod(Action<NHibernate.ISession, MultiReviewAttachmentRship> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, MultiReviewAttachmentRship>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        #pragma warning restore

        #pragma warning disable
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, MultiReviewAttachmentRship> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, MultiReviewAttachmentRship>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #pragma warning restore
        /// <summary>
        /// Called from OnSave, after base.OnSave.
        /// </summary>
        private static Action<NHibernate.ISession, MultiReviewAttachmentRship> _savedMethod;
        public static Action<NHibernate.ISession, MultiReviewAttachmentRship> SavedMethod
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
        #pragma warning disable
        public static void AddSavedMethod(Action<NHibernate.ISession, MultiReviewAttachmentRship> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, MultiReviewAttachmentRship>)Delegate.Combine(SavedMethod, savedMethod);
        }
        #pragma warning restore

        #pragma warning disable
        public static void RemoveSavedMethod(Action<NHibernate.ISession, MultiReviewAttachmentRship> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, MultiReviewAttachmentRship>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #pragma warning restore
        /// <summary>
        /// Called from InvokeUpdatedMethods with the session, the entity and the changed property's
        /// name.
        /// </summary>
        private static Action<NHibernate.ISession, MultiReviewAttachmentRship, string> _updatedMethod;
        public static Action<NHibernate.ISession, MultiReviewAttachmentRship, string> UpdatedMethod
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
        #pragma warning disable
        public static void AddUpdatedMethod(Action<NHibernate.ISession, MultiReviewAttachmentRship, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, MultiReviewAttachmentRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        #pragma warning restore

        #pragma warning disable
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, MultiReviewAttachmentRship, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, MultiReviewAttachmentRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #pragma warning restore
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Static handlers run before the base handling; a null chain is skipped.
            if (UpdatedMethod != null)
            {
                UpdatedMethod(this._session, this, propertyName);
            }
            base.InvokeUpdatedMethods(propertyName);
        }
        protected override void OnLoad()
        {
            base.OnLoad();
        }
        protected override void OnSave()
        {
            base.OnSave();
            // SavedMethod runs only after base.OnSave has finished.
            if (SavedMethod != null)
            {
                SavedMethod(this._session,this);
            }
        }
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        protected override void OnDelete()
        {
            // DeletedMethod runs before base.OnDelete, while the base deletion step has not yet
            // happened.
            if (DeletedMethod != null)
            {
                DeletedMethod(this._session,this);
            }
            base.OnDelete();
        }

        public override void Validate()
        {
            // Base validation runs first; if it throws, the custom validators are skipped.
            base.Validate();
            if (ValidationMethod != null)
            {
                string violations = string.Empty;
                // Each handler is invoked on its own so that every message is kept; calling the
                // multicast Func directly would return only the last one.
                foreach (Func<MultiReviewAttachmentRship, NHibernate.ISession, string> invocationItem in ValidationMethod.GetInvocationList().Cast<Func<MultiReviewAttachmentRship, NHibernate.ISession, string>>())
                {
                    string violation = invocationItem(this, this._session);
                    if (!string.IsNullOrEmpty(violation))
                    {
                        // Messages are joined by Environment.NewLine; for the results "A", "" and
                        // "B" the combined text is "A", a newline, then "B".
                        violations = violations + (string.IsNullOrEmpty(violations) ? "" : Environment.NewLine) + violation;
                    }
                }
                if (!string.IsNullOrEmpty(violations))
                {
                    // Raised only when at least one message was produced.
                    throw new NHibernate.Classic.ValidationFailure(violations);
                }
            }
        }
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual MultiReview ParentMultiReview
        {
            get 
            {
                // The owner comes from the base class; if it is a proxy and a session exists, it
                // is replaced by the MultiReview that Get<MultiReview>(Id) returns, and that
                // result is unwrapped through the persistence context.
                IElement entity = this.InternalGetOwner();
                if (entity is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    entity = _session.Get<MultiReview>(entity.Id);
                    // Get returns null when no MultiReview with that Id exists, and the getter
                    // then returns null.
                    if (entity != null)
                    {
                        entity = (MultiReview)_session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
                    }
                }
                // The `as` cast returns null when the owner is not a MultiReview; when _session is
                // null, a proxy is cast as it is, without reloading.
                return entity as MultiReview;
            }
            set
            {
                // Assigns only when Owner is null or not Equal to the value, so setting the same
                // MultiReview again skips the Owner setter; a null value is still assigned when
                // Owner is null.
                if ((Owner == null) || !Owner.Equals(value))
                {
                    Owner = value;
                }
            }
        }
        
        [SubsetsAttribute(typeof(IDependsRelationship), "ClientElement")]
        public virtual MultiReview MultiReview
        {
            get 
            {
                // Same reload-and-unproxy steps as ParentMultiReview, applied to the inherited
                // client element.
                IElement entity = this.InternalGetClientElement();
                if (entity is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    entity = _session.Get<MultiReview>(entity.Id);
                    if (entity != null)
                    {
                        entity = (MultiReview)_session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
                    }
                }
                return entity as MultiReview;
            }
            set
            {
                // Skips the assignment when ClientElement already equals the value.
                if ((ClientElement == null) || !ClientElement.Equals(value))
                {
                    ClientElement = value;
                }
            }
        }
        
        [SubsetsAttribute(typeof(IDependsRelationship), "ServerElement")]
        public virtual FileProduct FileProduct
        {
            get 
            {
                // Same pattern for the server element, typed as FileProduct; the getter returns
                // null when the server element is of another type.
                IElement entity = this.InternalGetServerElement();
                if (entity is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    entity = _session.Get<FileProduct>(entity.Id);
                    if (entity != null)
                    {
                        entity = (FileProduct)_session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
                    }
                }
                return entity as FileProduct;
            }
            set
            {
                // Skips the assignment when ServerElement already equals the value; otherwise
                // ServerElement is replaced, null included.
                if ((ServerElement == null) || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }
        #endregion
    }
}
