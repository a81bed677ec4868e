/*
 * Holds one review's content, due date, kind, necessity flag and cumulative comments on top of the
 * base element. Each data setter stores its value and then reports the property name through
 * InvokeUpdatedMethods, which runs this type's static handlers before the base class's. Static
 * delegate slots let other code attach validation, save, delete and update hooks shared by every
 * MultiReview; the lifecycle overrides call them in a fixed order around the base implementations.
 * The remaining properties are read-only filtered views: child lists pick items of one type out of
 * OwnedElements or Servers, and the parent properties cast the owner, first resolving a proxy
 * through the session.
 */
namespace Ixtevo.Objectif.Components.EntityComponent.Entities
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
	using NHibernate;
	using NHibernate.Classic;

	/// <summary>
	/// Generated base implementation of the MultiReview entity.
	/// WARNING: This code will be entirely replaced when the MultiReview entity
	/// is changed; do not make any modifications to this file.
	/// Make any changes to the derived, editable class instead; the 
	/// MultiReview entity can be re-generated with those changes retained.
	/// </summary>
	[global::Ixtevo.RiaFramework.RiaEntityAttributes.SemanticEntityNameAttribute("MultiReview")]
	public class MultiReview : IElement
	{
		#region DML fields
		private string _content;

		private System.Nullable<DateTime> _dueDate;

		private global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ReviewKind _reviewKind;

		private bool _isNecessary;

		private string _cumulativeReviewComments;

		private string _contentAsPlainText;
		#endregion

		[global::System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification="CA1822 warnings are suppressed for all generated methods to allow non-static implementations in derived entity classes.")]
		public MultiReview() : base() { }
		#region Non-DML properties

		#endregion Non-DML properties

		#region DML properties
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("RTF")]
		public virtual string Content
		{
			get
			{
				return _content;
			}
			set
			{
				_content = value;
				// Handlers told that "Content" changed run before ContentAsPlainText is refreshed,
				// so during the callback they still see the plain text of the previous content.
				InvokeUpdatedMethods("Content");
				
				// Update ContentAsPlainText property at the same time.
				ContentAsPlainText = global::Ixtevo.Objectif.Components.EntityComponent.Entities.RtfConversion.RtfConverter.GetRtfAsPlainText(value, false);
			}
		}

		public virtual System.Nullable<DateTime> DueDate
		{
			get
			{
				return _dueDate;
			}
			set
			{
				// No equality check is made: assigning the value already held still notifies the
				// update handlers, and the same holds for every setter in this type.
				_dueDate = value;
				InvokeUpdatedMethods("DueDate");
			}
		}

		public virtual global::Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ReviewKind ReviewKind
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

		/// <summary>
		/// Tagged NoAccess for queries, while ContentAsPlainText below is tagged ReadWrite.
		/// </summary>
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.LargeTextFormatAttribute("Undefined")]
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.NoAccess)]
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

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionAttribute(global::Ixtevo.RiaFramework.RiaEntityAttributes.QueryAccessRestrictionKind.ReadWrite)]
		public virtual string ContentAsPlainText
		{
			get
			{
				return _contentAsPlainText;
			}
			// Unlike the other setters this one raises no update notification; the value changes
			// only as a side effect of setting Content.
			protected set
			{
				_contentAsPlainText = value;
			}
		}
		#endregion

		#region Event functions
		/// <summary>
		/// Static, so one handler chain serves all MultiReview instances; it is kept apart from the
		/// base class's own slots, which run separately.
		/// </summary>
		static private System.Func<MultiReview,ISession,string> _validationMethod;

		static public System.Func<MultiReview,ISession,string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Interlocked.Exchange publishes the new delegate in one atomic store.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Delegate.Combine appends to the invocation list, so adding the same method twice makes
		/// it run twice; Delegate.Remove drops its last occurrence, leaves the list unchanged if it
		/// is absent, and yields null once the list is empty.
		/// </summary>
		static public void AddValidationMethod(System.Func<MultiReview,ISession,string> validationMethod)
		{
			ValidationMethod = (System.Func<MultiReview,ISession,string>)System.Delegate.Combine( ValidationMethod, validationMethod );
		}

		static public void RemoveValidationMethod(System.Func<MultiReview,ISession,string> validationMethod)
		{
			ValidationMethod = (System.Func<MultiReview,ISession,string>)System.Delegate.Remove( ValidationMethod, validationMethod );
		}

		static private System.Action<ISession,MultiReview> _deletedMethod;

		static public System.Action<ISession,MultiReview> DeletedMethod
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

		static public void AddDeletedMethod(System.Action<ISession,MultiReview> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession,MultiReview>)System.Delegate.Combine( DeletedMethod, deletedMethod );
		}

		static public void RemoveDeletedMethod(System.Action<ISession,MultiReview> deletedMethod)
		{
			DeletedMethod = (System.Action<ISession,MultiReview>)System.Delegate.Remove( DeletedMethod, deletedMethod );
		}

		static private System.Action<ISession,MultiReview> _savedMethod;

		static public System.Action<ISession,MultiReview> SavedMethod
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

		static public void AddSavedMethod(System.Action<ISession,MultiReview> savedMethod)
		{
			SavedMethod = (System.Action<ISession,MultiReview>)System.Delegate.Combine( SavedMethod, savedMethod );
		}

		static public void RemoveSavedMethod(System.Action<ISession,MultiReview> savedMethod)
		{
			SavedMethod = (System.Action<ISession,MultiReview>)System.Delegate.Remove( SavedMethod, savedMethod );
		}

		static private System.Action<ISession,MultiReview,string> _updatedMethod;

		static public System.Action<ISession,MultiReview,string> UpdatedMethod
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

		static public void AddUpdatedMethod(System.Action<ISession,MultiReview,string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession,MultiReview,string>)System.Delegate.Combine( UpdatedMethod, updatedMethod );
		}

		static public void RemoveUpdatedMethod(System.Action<ISession,MultiReview,string> updatedMethod)
		{
			UpdatedMethod = (System.Action<ISession,MultiReview,string>)System.Delegate.Remove( UpdatedMethod, updatedMethod );
		}

		/// <summary>
		/// This type's handlers receive the entity typed as MultiReview and run first; the base
		/// call then raises the same property name for handlers registered on the base type.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(_session, this, propertyName);
			}

			base.InvokeUpdatedMethods(propertyName);
		}

		protected override void OnLoad()
		{
			base.OnLoad();
		}

		/// <summary>
		/// The base save work runs before the saved handlers, so they see whatever state the base
		/// has set up.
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
		/// The order is the reverse of saving: deleted handlers run first, while the entity is
		/// still untouched by the base delete logic. An exception from a handler propagates and the
		/// base OnDelete is skipped.
		/// </summary>
		protected override void OnDelete()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
			base.OnDelete();
		}

		/// <summary>
		/// Base validation runs first; if it throws, this type's validators never run.
		/// </summary>
		public override void Validate()
		{
			base.Validate();

			#region User-supplied validation
			if( ValidationMethod != null )
			{
				string validationResult = String.Empty;

				// Each registered function is called separately through GetInvocationList so every
				// message is collected; invoking the multicast delegate directly would keep only
				// the last return value.
				foreach (Func<MultiReview,ISession,string> function in ValidationMethod.GetInvocationList().Cast<Func<MultiReview, ISession, string>>())
				{
					// A newline is inserted only once text has accumulated. Example: results "A"
					// then "B" give "A", newline, "B"; results "" then "B" give just "B"; results
					// "A" then "" give "A" plus a trailing newline, which still throws. Null
					// results add nothing.
					validationResult += (String.IsNullOrEmpty(validationResult) ? "" : Environment.NewLine) + function(this, _session); 
				}
				
				if (!String.IsNullOrEmpty(validationResult))
				{
					throw new ValidationFailure(validationResult);
				}
			}
			#endregion
		}
		#endregion

		#region Element Ownership and Composition properties
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement),"OwnedElements")]
		public virtual ReadOnlyCollection<Review> ChildReviews
		{
			get
			{
				System.Collections.Generic.IList<Review> returnList = new System.Collections.Generic.List<Review>();
				// A null OwnedElements gives an empty list instead of an exception.
				if (OwnedElements != null)
				{
					foreach (IElement item in this.OwnedElements)
					{
						// The "as" cast keeps Review items and their subtypes and silently skips
						// every other element; order follows OwnedElements.
						Review subsettingItem = item as Review;
						if (subsettingItem != null)
						{
							returnList.Add(subsettingItem);
						}
					}
				}
				// The result is a fresh snapshot; later changes to OwnedElements do not show up in
				// a collection already returned.
				return new ReadOnlyCollection<Review>(returnList);
			}
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement),"OwnedElements")]
		public virtual ReadOnlyCollection<MultiReviewComment> ChildMultiReviewComments
		{
			get
			{
				System.Collections.Generic.IList<MultiReviewComment> returnList = new System.Collections.Generic.List<MultiReviewComment>();
				if (OwnedElements != null)
				{
					foreach (IElement item in this.OwnedElements)
					{
						MultiReviewComment subsettingItem = item as MultiReviewComment;
						if (subsettingItem != null)
						{
							returnList.Add(subsettingItem);
						}
					}
				}
				return new ReadOnlyCollection<MultiReviewComment>(returnList);
			}
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement),"OwnedElements")]
		public virtual ReadOnlyCollection<MultiReviewAttachmentRship> ChildMultiReviewAttachments
		{
			get
			{
				System.Collections.Generic.IList<MultiReviewAttachmentRship> returnList = new System.Collections.Generic.List<MultiReviewAttachmentRship>();
				if (OwnedElements != null)
				{
					foreach (IElement item in this.OwnedElements)
					{
						MultiReviewAttachmentRship subsettingItem = item as MultiReviewAttachmentRship;
						if (subsettingItem != null)
						{
							returnList.Add(subsettingItem);
						}
					}
				}
				return new ReadOnlyCollection<MultiReviewAttachmentRship>(returnList);
			}
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			get
			{
				IElement owner = this.InternalGetOwner();
				// A proxied owner is reloaded by id and unproxied so the cast below tests the real
				// object; with no session the owner goes to the cast as it is.
				if ((owner is NHibernate.Proxy.INHibernateProxy) && _session != null )
				{
					owner = _session.Get<Pattern>( owner.Id );
					// If Get finds nothing the getter returns null.
					if ( owner != null )
					{
						owner = (Pattern)_session.GetSessionImplementation().PersistenceContext.Unproxy( owner );
					}
				}
				return owner as Pattern;

			}
			set
			{
				// Owner is assigned only when it differs; passing null while an owner is set
				// clears it.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Owner")]
		public virtual global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage ParentAsPackage
		{
			get
			{
				IElement owner = this.InternalGetOwner();
				// Same resolution as ParentAsPattern, but the reload and cast use IPackage.
				if ((owner is NHibernate.Proxy.INHibernateProxy) && _session != null )
				{
					owner = _session.Get<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage>( owner.Id );
					if ( owner != null )
					{
						owner = (global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage)_session.GetSessionImplementation().PersistenceContext.Unproxy( owner );
					}
				}
				return owner as global::Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage;

			}
			set
			{
				// Same guard as the ParentAsPattern setter, so both properties write the single
				// Owner slot and setting one replaces the other.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}
		#endregion

		#region Dependency Collaboration and Responsibility
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Servers")]
		public virtual ReadOnlyCollection<MultiReviewComment> MultiReviewComments
		{
			get
			{
				System.Collections.Generic.IList<MultiReviewComment> returnList = new System.Collections.Generic.List<MultiReviewComment>();
				// Servers holds IDependsRelationship items; only MultiReviewComment ones are kept,
				// and a null Servers yields an empty snapshot.
				if (Servers != null)
				{
					foreach (IDependsRelationship item in this.Servers)
					{
						MultiReviewComment subsettingItem = item as MultiReviewComment;
						if (subsettingItem != null)
						{
							returnList.Add(subsettingItem);
						}
					}
				}
				return new ReadOnlyCollection<MultiReviewComment>(returnList);
			}
		}

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(IElement), "Servers")]
		public virtual ReadOnlyCollection<MultiReviewAttachmentRship> MultiReviewAttachments
		{
			get
			{
				System.Collections.Generic.IList<MultiReviewAttachmentRship> returnList = new System.Collections.Generic.List<MultiReviewAttachmentRship>();
				if (Servers != null)
				{
					foreach (IDependsRelationship item in this.Servers)
					{
						// Filters the same Servers list as MultiReviewComments, keeping only
						// MultiReviewAttachmentRship items in their original order.
						MultiReviewAttachmentRship subsettingItem = item as MultiReviewAttachmentRship;
						if (subsettingItem != null)
						{
							returnList.Add(subsettingItem);
						}
					}
				}
				return new ReadOnlyCollection<MultiReviewAttachmentRship>(returnList);
			}
		}
		#endregion
	}
}
