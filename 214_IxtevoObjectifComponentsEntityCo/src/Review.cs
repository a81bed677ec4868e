/*
 * Extends the IElement entity into a review of another element. It holds RTF reviewer text with a
 * plain-text copy derived from it, a due date, a review kind, a necessity flag and cumulative
 * comments. Review keeps its own static validation, saved, deleted and updated handler lists, and
 * each lifecycle override and InvokeUpdatedMethods also calls the IElement version in a fixed
 * order. The ElementToReview link keeps the reviewed element's review collection in step.
 * Read-only views filter the inherited owned-element, server and owner relations by type and
 * resolve NHibernate proxies through the current session.
 */
using System;
using System.Linq;
using System.Xml.Serialization;

using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
    /// <summary>Review of a project element</summary>
    [SemanticEntityName("Review")]
    public class Review : IElement
    {
        private string _content;
        private DateTime? _dueDate;
        private ReviewKind _reviewKind;
        private bool _isNecessary;
        private string _cumulativeReviewComments;
        /// <summary>
        /// This is derived data. Within this class only the Content setter writes it, by converting
        /// the RTF content.
        /// </summary>
        private string _contentAsPlainText;
        /// <summary>
        /// These lists are static and belong to Review alone. The IElement lists are separate, and
        /// the overrides below run both.
        /// </summary>
        private static Func<Review, NHibernate.ISession, string> _validationMethod;
        private static Action<NHibernate.ISession, Review> _deletedMethod;
        private static Action<NHibernate.ISession, Review, string> _updatedMethod;
        private static Action<NHibernate.ISession, Review> _savedMethod;
        private IElement _elementToReview;

        /// <summary>Reviewer comment</summary>
        [LargeTextFormat("RTF")]
        public virtual string Content
        {
            get
            {
                return _content;
            }
            set
            {
                _content = value;
                InvokeUpdatedMethods("Content");
				// The updated handlers for "Content" run before this conversion, so at that moment
				// ContentAsPlainText still holds the text of the previous content.
				ContentAsPlainText=Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
            }
        }

        /// <summary>Review comment deadline for the reviewed element</summary>
        [DateTimeFormat("Date")]
        public virtual DateTime? DueDate
        {
            get
            {
                return _dueDate;
            }
            set
            {
                _dueDate = value;
                InvokeUpdatedMethods("DueDate");
            }
        }

        /// <summary>Review kind of the reviewed element</summary>
        public virtual ReviewKind ReviewKind
        {
            get
            {
                return _reviewKind;
            }
            set
            {
                _reviewKind = value;
                InvokeUpdatedMethods("ReviewKind");
            }
        }

        /// <summary>Does reviewer decide that the element is necessary or not</summary>
        public virtual bool IsNecessary
        {
            get
            {
                return _isNecessary;
            }
            set
            {
                _isNecessary = value;
                InvokeUpdatedMethods("IsNecessary");
            }
        }

        /// <summary>Team effort (cumulative review comments, rejection reasons) about the reviewed element (summary after discussion)</summary>
        [LargeTextFormat("Undefined")]
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public virtual string CumulativeReviewComments
        {
            get
            {
                return _cumulativeReviewComments;
            }
            set
            {
                _cumulativeReviewComments = value;
                InvokeUpdatedMethods("CumulativeReviewComments");
            }
        }

        /// <summary>The Content field's value as plain text</summary>
        [QueryAccessRestriction(QueryAccessRestrictionKind.ReadOnly)]
        public virtual string ContentAsPlainText
        {
            get
            {
                return _contentAsPlainText;
            }
            // Setting the plain text does not call InvokeUpdatedMethods, so a content change
            // produces a single "Content" notification.
            protected set
            {
                _contentAsPlainText = value;
            }
        }

        #region Validation
        /// <summary>Validation method invoctation list.</summary>
        public static Func<Review, NHibernate.ISession, string> ValidationMethod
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

        /// <summary>Add a validation method.</summary>
        public static void AddValidationMethod (Func<Review, NHibernate.ISession, string> validationMethod)
        {
            // Combine treats a null list as empty, so the first handler added becomes the whole
            // list. These are separate from the IElement lists of the same name.
            ValidationMethod = (Func<Review, NHibernate.ISession, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>Remove a validation method.</summary>
        public static void RemoveValidationMethod (Func<Review, NHibernate.ISession, string> validationMethod)
        {
            ValidationMethod = (Func<Review, NHibernate.ISession, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        #endregion
        #region Deleted methods
        /// <summary>Deleted method invoctation list.</summary>
        public static Action<NHibernate.ISession, Review> DeletedMethod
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

        /// <summary>Add a deleted method.</summary>
        public static void AddDeletedMethod (Action<NHibernate.ISession, Review> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, Review>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>Remove a deleted method.</summary>
        public static void RemoveDeletedMethod (Action<NHibernate.ISession, Review> deletedMethod)
        {
            DeletedMethod = (Action<NHibernate.ISession, Review>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion
        #region Updated methods
        /// <summary>Updated method invoctation list.</summary>
        public static Action<NHibernate.ISession, Review, string> UpdatedMethod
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

        /// <summary>Add a updated method.</summary>
        public static void AddUpdatedMethod (Action<NHibernate.ISession, Review, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, Review, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>Remove a updated method.</summary>
        public static void RemoveUpdatedMethod (Action<NHibernate.ISession, Review, string> updatedMethod)
        {
            UpdatedMethod = (Action<NHibernate.ISession, Review, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion
        #region Saved methods
        /// <summary>Saved method invoctation list.</summary>
        public static Action<NHibernate.ISession, Review> SavedMethod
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

        /// <summary>Add a saved method.</summary>
        public static void AddSavedMethod (Action<NHibernate.ISession, Review> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, Review>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>Remove a saved method.</summary>
        public static void RemoveSavedMethod (Action<NHibernate.ISession, Review> savedMethod)
        {
            SavedMethod = (Action<NHibernate.ISession, Review>)Delegate.Remove(SavedMethod, savedMethod);
        }
        #endregion
        #region NHibernate
        /// <summary>Called when this instance is loaded.</summary>
        protected override void OnLoad()
        {
            base.OnLoad();
        }

        /// <summary>Called when this instance is saved.</summary>
        protected override void OnSave()
        {
            // The base save logic runs first, then the handlers registered for Review.
            base.OnSave();
            if (SavedMethod is not null)
            {
                SavedMethod(_session, this);
            }
        }

        /// <summary>Called when this instance is updated.</summary>
        protected override void OnUpdate()
        {
            base.OnUpdate();
        }

        /// <summary>Called when this instance is deleted.</summary>
        protected override void OnDelete()
        {
            // The Review deleted handlers run while ElementToReview is still set. The base
            // OnDelete then runs last.
            if (DeletedMethod is not null)
            {
                DeletedMethod(_session, this);
            }
            // Setting null removes this review from the reviewed element's collection of reviews
            // before the base class continues the deletion.
            ElementToReview = null;
            base.OnDelete();
        }

        /// <summary>Triggers the assigned validation methods.</summary>
        public override void Validate()
        {
            // Base validators run first. If one fails, the base Validate throws before any Review
            // validator runs, so the messages from both levels are never combined.
            base.Validate();
            if (ValidationMethod is not null)
            {
                string message = string.Empty;
                // Each Review validator is called on its own, because invoking the multicast Func
                // would return only the last result. Non-empty results are joined by line breaks.
                foreach (Func<Review, NHibernate.ISession, string> method in ValidationMethod.GetInvocationList().Cast<Func<Review, NHibernate.ISession, string>>())
                {
                    // The messages are joined with a line break between them.
                    message = message + (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + method(this, _session);
                }
                if (!string.IsNullOrEmpty(message))
                {
                    throw new NHibernate.Classic.ValidationFailure(message);
                }
            }
        }

        #endregion

        #region Services
		/// <summary>Gets the complete collection of review attachments that are in the owned elements relation with this review.</summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ReviewAttachment> ChildReviewAttachments
		{
			get
			{
				// Each read builds a new read-only snapshot of the owned elements that are
				// ReviewAttachment instances. If OwnedElements is null, the result is an empty
				// collection and not null.
				System.Collections.Generic.IList<ReviewAttachment> resultList = new System.Collections.Generic.List<ReviewAttachment>();
				if (OwnedElements is not null)
				{
					foreach (IElement item in OwnedElements)
					{
						ReviewAttachment result = item as ReviewAttachment;
						if ((result is not null))
						{
							resultList.Add(result);
						}
					}
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<ReviewAttachment>(resultList);
			}
		}

		/// <summary>Gets the complete collection of review comments that are in the owned elements relation with this review.</summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		[Subsets(typeof(IElement), "OwnedElements")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ReviewCommentRship> ChildReviewComments
		{
			get
			{
				System.Collections.Generic.IList<ReviewCommentRship> resultList = new System.Collections.Generic.List<ReviewCommentRship>();
				if (OwnedElements is not null)
				{
					foreach (IElement item in OwnedElements)
					{
						ReviewCommentRship result = item as ReviewCommentRship;
						if ((result is not null))
						{
							resultList.Add(result);
						}
					}
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<ReviewCommentRship>(resultList);
			}
		}

		/// <summary>Parent element to review that is in the owner relation with this Review.</summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IElement ParentElementToReview
		{
		    get
		    {
				IElement item = InternalGetOwner();
				object result = item;
				// An owner held as a proxy is fetched again by Id through the session and
				// unwrapped. Without a session the proxy itself is returned.
				if(item is NHibernate.Proxy.INHibernateProxy && _session is not null)
				{
				    result = _session.Get<IElement>(item.Id);
				    if(result is not null) 
					{
				        result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
				    }
				}
				// If the session finds no row, the result is null. If there is no owner, the
				// result is also null.
				return (IElement)result;
			}
		    set
			{
				//Avoid cyclic invocation problems.
				if((Owner is null) || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		/// <summary>Gets the complete collection of review attachments that are in the servers relation with this review.</summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		[Subsets(typeof(IElement), "Servers")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ReviewAttachment> ReviewAttachments
		{
			get
			{
				System.Collections.Generic.IList<ReviewAttachment> resultList = new System.Collections.Generic.List<ReviewAttachment>();
				if (Servers is not null)
				{
					// Only the ReviewAttachment entries of Servers are kept, in their original
					// order, and other relationship kinds are skipped.
					foreach (IDependsRelationship item in Servers)
					{
						ReviewAttachment result = item as ReviewAttachment;
						if ((result is not null))
						{
							resultList.Add(result);
						}
					}
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<ReviewAttachment>(resultList);
			}
		}

		/// <summary>Gets the complete collection of review comments that are in the servers relation with this review.</summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures")]
		[Subsets(typeof(IElement), "Servers")]
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<ReviewCommentRship> ReviewComments
		{
			get
			{
				System.Collections.Generic.IList<ReviewCommentRship> resultList = new System.Collections.Generic.List<ReviewCommentRship>();
				if (Servers is not null)
				{
					foreach (IDependsRelationship item in Servers)
					{
						ReviewCommentRship result = item as ReviewCommentRship;
						if ((result is not null))
						{
							resultList.Add(result);
						}
					}
				}
				return new System.Collections.ObjectModel.ReadOnlyCollection<ReviewCommentRship>(resultList);
			}
		}

		/// <summary>GetParentElementToReview method</summary>
        public virtual T GetParentElementToReviewAs<T>()
        {
			// This works like GetElementToReviewAs, but starts from the owner returned by
			// InternalGetOwner.
			IElement item = InternalGetOwner();
			object result = item;
			
			if(item is NHibernate.Proxy.INHibernateProxy && _session is not null)
			{
			    result = _session.Get<T>(item.Id);
			    if(result is not null) 
				{
			        result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
			    }
			}
			
			// An owner that is not a T, or a failed lookup, gives default(T), which is null for
			// reference types.
			if(result is T) 
			{
			return ((T)result);
			}
			return default(T);
        }

        /// <summary>
        /// Review's own handlers are notified first, then the IElement handlers through the base
        /// call, so one property change reaches both lists.
        /// </summary>
        public override void InvokeUpdatedMethods(System.String propertyName)
        {
            UpdatedMethod?.Invoke(_session, this, propertyName);
            base.InvokeUpdatedMethods(propertyName);
        }

        /// <summary>The element that this review is associated for</summary>
        public virtual IElement ElementToReview
        {
            get
            {
                NHibernate.Proxy.INHibernateProxy proxy = _elementToReview as NHibernate.Proxy.INHibernateProxy;
                if (proxy != null)
                {
                    NHibernate.Proxy.ILazyInitializer _nhInitializer = proxy.HibernateLazyInitializer;
                    if (_nhInitializer.IsUninitialized)
                    {
                        _nhInitializer.Initialize();
                    }
                    return (IElement)_nhInitializer.GetImplementation();

                }
                return _elementToReview;
            }
            set
            {
                // Retargeting a review detaches it from the old element's review collection and
                // attaches it to the new one. Setting null only detaches.
                if (_elementToReview != value)
                {
                    if (_elementToReview is not null)
                    {
                        _elementToReview.InternalRemoveItemFromElementReviews(this);
                    }
                    _elementToReview = value;
                    if (_elementToReview is not null)
                    {
                        _elementToReview.InternalAddItemToElementReviews(this);
                    }
                }
            }
        }

		/// <summary>Parent MultiReview that is in the owner relation with this Review.</summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual MultiReview ParentMultiReview
		{
		    get
		    {
				IElement item = InternalGetOwner();
				object result = item;
				if(item is NHibernate.Proxy.INHibernateProxy && _session is not null)
				{
				    result = _session.Get<MultiReview>(item.Id);
				    if(result is not null) 
					{
				        result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
				    }
				}
				// This shares the same owner relation as ParentElementToReview. If the owner is
				// not a MultiReview, the result is null.
				return result as MultiReview;
			}
		    set
			{
				//Avoid cyclic invocation problems.
				if((Owner is null) || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		/// <summary>GetElementToReview method</summary>
        public virtual T GetElementToReviewAs<T>()
        {
			// Reads the field directly, so no proxy initializer is triggered. If there is a proxy
			// and a session, the element is loaded as type T by Id and unwrapped.
			IElement item = _elementToReview;
			object result = item;
			
			if(item is NHibernate.Proxy.INHibernateProxy && _session is not null)
			{
			    result = _session.Get<T>(item.Id);
			    if(result is not null) 
				{
			        result = _session.GetSessionImplementation().PersistenceContext.Unproxy(result);
			    }
			}
			
			// Anything that is not a T, including null or a proxy when there is no session, gives
			// default(T).
			if(result is T) 
			{
			return ((T)result);
			}
			return default(T);
        }

        #endregion
    }
}
