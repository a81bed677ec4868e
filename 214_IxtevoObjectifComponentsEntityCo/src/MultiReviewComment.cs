/*
 * Represents a dependency link whose owner and client element are MultiReview entities and whose
 * server element is a ProjectUser exposed as Reviewer. It also carries a necessity flag, the
 * comment text, a cumulative comment text and a list of ReviewCommentRship children. Each setter
 * stores the value and then calls InvokeUpdatedMethods with the property name, which runs the
 * static UpdatedMethod handlers before the base handling, and static validation, save and delete
 * chains shared by all instances run from Validate, OnSave and OnDelete. The children list changes
 * only through the Internal add and remove methods, while the public ones set or clear each
 * child's MultiReviewComment reference.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    using System;
    using System.Collections.ObjectModel;
    using System.Collections.Generic;
    using System.Linq;

    using NHibernate.Proxy;

    using Ixtevo.RiaFramework.RiaEntityAttributes;

    [SemanticEntityName("MultiReviewComment")]
    #region Interface members


    public class MultiReviewComment : IDependsRelationship
    {

        private bool _isNecessary;
        public virtual bool IsNecessary
        {
            get 
            {
                return _isNecessary;
            }
            set
            {
                // Stored before the hooks run; because no comparison is made, assigning the same
                // value still fires them.
                _isNecessary = value;
                InvokeUpdatedMethods("IsNecessary");
            }
        }

        private string _comment;
        [LargeTextFormatAttribute("Undefined")]
        public virtual string Comment
        {
            get 
            {
                return _comment;
            }
            set
            {
                // The text is stored as given, null included, and "Comment" is then passed to the
                // update hooks.
                _comment = value;
                InvokeUpdatedMethods("Comment");
            }
        }

        private string _cumulativeReviewComments;
        [LargeTextFormatAttribute("Undefined")]
        [QueryAccessRestrictionAttribute(QueryAccessRestrictionKind.ReadWrite)]
        public virtual string CumulativeReviewComments
        {
            get 
            {
                return _cumulativeReviewComments;
            }
            set
            {
                // Same store-then-notify order, with "CumulativeReviewComments" as the property
                // name.
                _cumulativeReviewComments = value;
                InvokeUpdatedMethods("CumulativeReviewComments");
            }
        }

        /// <summary>
        /// Starts as an empty list, so ReviewComments yields an empty collection rather than null
        /// before any child is added.
        /// </summary>
        private IList<ReviewCommentRship> _reviewComments = new List<ReviewCommentRship>();
        public virtual ReadOnlyCollection<ReviewCommentRship> ReviewComments
        {
            get
            {
                // A new list is filled on every read, so the returned read-only collection is a
                // snapshot that later list changes do not affect.
                IList<ReviewCommentRship> targets = new List<ReviewCommentRship>();
                for (int i = 0; i < _reviewComments.Count; i++)
                {
                    ReviewCommentRship item = _reviewComments[i];
                    // Lazy proxies are replaced by their real ReviewCommentRship objects, so
                    // callers never receive a proxy from this property.
                    INHibernateProxy proxy = item as INHibernateProxy;
                    if (proxy != null)
                    {
                        ILazyInitializer initializer = proxy.HibernateLazyInitializer;
                        // Only an uninitialized proxy is loaded; a loaded one is unwrapped
                        // directly.
                        if (initializer.IsUninitialized)
                        {
                            initializer.Initialize();
                        }
                        item = (ReviewCommentRship)initializer.GetImplementation();
                    }
                    targets.Add(item);
                }
                return new ReadOnlyCollection<ReviewCommentRship>(targets);
            }
        }

        /// <summary>
        /// One validator chain shared by every MultiReviewComment; Validate treats a null or empty
        /// return as a pass and any other string as an error message.
        /// </summary>
        private static Func<MultiReviewComment, NHibernate.ISession, string> _validationMethod;
        public static Func<MultiReviewComment, NHibernate.ISession, string> ValidationMethod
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
        public static void AddValidationMethod(Func<MultiReviewComment,NHibernate.ISession,string> validationMethod)
        {
            // Combining onto a null chain yields the handler alone; adding a handler twice makes
            // it run twice.
            ValidationMethod = (Func<MultiReviewComment,NHibernate.ISession,string>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        #pragma warning restore
        #pragma warning disable
        public static void RemoveValidationMethod(Func<MultiReviewComment,NHibernate.ISession,string> validationMethod)
        {
            // Removes the last matching occurrence; removing the only handler leaves null, and
            // removing an unknown handler changes nothing.
            ValidationMethod = (Func<MultiReviewComment,NHibernate.ISession,string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #pragma warning restore
        /// <summary>
        /// Called from OnDelete with the session and entity, before the base deletion step.
        /// </summary>
        private static Action<NHibernate.ISession, MultiReviewComment> _deletedMethod;
        public static Action<NHibernate.ISession, MultiReviewComment> DeletedMethod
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
        public static void AddDeletedMethod(Action<NHibernate.ISession, MultiReviewComment> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, MultiReviewComment>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        #pragma warning restore

        #pragma warning disable
        public static void RemoveDeletedMethod(Action<NHibernate.ISession, MultiReviewComment> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, MultiReviewComment>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #pragma warning restore
        /// <summary>
        /// Called from OnSave, after base.OnSave.
        /// </summary>
        private static Action<NHibernate.ISession, MultiReviewComment> _savedMethod;
        public static Action<NHibernate.ISession, MultiReviewComment> SavedMethod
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
        public static void AddSavedMethod(Action<NHibernate.ISession, MultiReviewComment> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, MultiReviewComment>)Delegate.Combine(SavedMethod, savedMethod);
        }
        #pragma warning restore

        #pragma warning disable
        public static void RemoveSavedMethod(Action<NHibernate.ISession, MultiReviewComment> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, MultiReviewComment>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #pragma warning restore
        /// <summary>
        /// Receives the session, the entity and the changed property's name, for example
        /// "IsNecessary" when IsNecessary is assigned.
        /// </summary>
        private static Action<NHibernate.ISession, MultiReviewComment, string> _updatedMethod;
        public static Action<NHibernate.ISession, MultiReviewComment, string> UpdatedMethod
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
        public static void AddUpdatedMethod(Action<NHibernate.ISession, MultiReviewComment, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, MultiReviewComment, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        #pragma warning restore

        #pragma warning disable
        public static void RemoveUpdatedMethod(Action<NHibernate.ISession, MultiReviewComment, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, MultiReviewComment, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #pragma warning restore
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Static handlers run before the base handling; an empty chain is skipped.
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
            // SavedMethod runs after base.OnSave, so it sees the result of the base save step.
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
            // DeletedMethod runs before base.OnDelete.
            if (DeletedMethod != null)
            {
                DeletedMethod(this._session,this);
            }
            base.OnDelete();
        }

        public override void Validate()
        {
            // Base validation runs first; an exception there stops the custom validators.
            base.Validate();
            if (ValidationMethod != null)
            {
                string violations = string.Empty;
                // Every handler is called separately so that each one's message is collected, not
                // just the last handler's.
                foreach (Func<MultiReviewComment, NHibernate.ISession, string> invocationItem in ValidationMethod.GetInvocationList().Cast<Func<MultiReviewComment, NHibernate.ISession, string>>())
                {
                    string violation = invocationItem(this, this._session);
                    if (!string.IsNullOrEmpty(violation))
                    {
                        // Non-empty messages are joined by Environment.NewLine; for the results
                        // null, "X" and "Y" the text becomes "X", a newline, then "Y", with no
                        // leading newline.
                        violations = violations + (string.IsNullOrEmpty(violations) ? "" : Environment.NewLine) + violation;
                    }
                }
                if (!string.IsNullOrEmpty(violations))
                {
                    // Thrown only when some validator returned text, and it carries all the
                    // collected messages.
                    throw new NHibernate.Classic.ValidationFailure(violations);
                }
            }
        }
        [SubsetsAttribute(typeof(IElement), "Owner")]
        public virtual MultiReview ParentMultiReview
        {
            get 
            {
                // Reads the base owner; a proxy with a session present is reloaded by Id as a
                // MultiReview and unwrapped through the persistence context.
                IElement entity = this.InternalGetOwner();
                if (entity is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    // Get returns null when no MultiReview has that Id, and the getter then
                    // returns null.
                    entity = _session.Get<MultiReview>(entity.Id);
                    if (entity != null)
                    {
                        entity = (MultiReview)_session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
                    }
                }
                // Returns null when the owner is not a MultiReview; without a session, a proxy
                // goes to the cast as it is.
                return entity as MultiReview;
            }
            set
            {
                // The Owner setter is skipped when Owner already equals the value; a null value is
                // still assigned when Owner is null.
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
                // Same reload-and-unproxy steps as ParentMultiReview, applied to the client
                // element.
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
                // Assigns only when ClientElement is null or differs by Equals.
                if ((ClientElement == null) || !ClientElement.Equals(value))
                {
                    ClientElement = value;
                }
            }
        }
        
        [SubsetsAttribute(typeof(IDependsRelationship), "ServerElement")]
        public virtual ProjectUser Reviewer
        {
            get 
            {
                // Same pattern for the server element, typed as ProjectUser; the getter returns
                // null when the server element is of another type.
                IElement entity = this.InternalGetServerElement();
                if (entity is NHibernate.Proxy.INHibernateProxy && this._session != null)
                {
                    entity = _session.Get<ProjectUser>(entity.Id);
                    if (entity != null)
                    {
                        entity = (ProjectUser)_session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
                    }
                }
                return entity as ProjectUser;
            }
            set
            {
                // Assigns only when ServerElement is null or differs by Equals.
                if ((ServerElement == null) || !ServerElement.Equals(value))
                {
                    ServerElement = value;
                }
            }
        }
        /// <summary>
        /// Links the child by setting its MultiReviewComment to this; this method never touches
        /// _reviewComments, which changes only through InternalAddItemToReviewComments. A null item
        /// throws NullReferenceException.
        /// </summary>
        public virtual void AddItemToReviewComments(ReviewCommentRship item)
        {
                    if (item.MultiReviewComment != this)
                    {
                        item.MultiReviewComment = this;
                    }
            }
        /// <summary>
        /// Appends without a duplicate check, so the same child can appear twice.
        /// </summary>
        protected internal virtual void InternalAddItemToReviewComments(ReviewCommentRship item)
        {
            _reviewComments.Add(item);
        }
        public virtual void RemoveItemFromReviewComments(ReviewCommentRship item)
        {
            // Does nothing once this comment is deleted.
            if (base.IsEntityDeleted)
            {
                return;
            }
            // A deleted child is removed from the list directly rather than unlinked.
            if (item.IsEntityDeleted)
            {
                InternalRemoveItemFromReviewComments(item);
                return;
            }
                    // A live child is unlinked only if it points to this comment; a child linked
                    // elsewhere is untouched.
                    if (item.MultiReviewComment == this)
                    {
                        item.MultiReviewComment = null;
                    }
            }
        protected internal virtual void InternalRemoveItemFromReviewComments(ReviewCommentRship item)
        {
            // Removes the first matching entry, does nothing if the child is absent, and leaves
            // the list unchanged while this comment is deleted.
            if (!base.IsEntityDeleted)
            {
                _reviewComments.Remove(item);
            }
        }
        #endregion
    }
}
