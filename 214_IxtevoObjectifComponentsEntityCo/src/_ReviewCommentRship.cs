using System;
using System.Linq;
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Proxy;
using System.Xml.Serialization;

using System.Collections.Generic;

using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaAccessScopes;



using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	#region ReviewCommentRship Class
	
	  	/// <summary>
	  	/// Relationship entity linking a Review (client role) to a reviewing ProjectUser (server
	  	/// role). It carries the comment text, the necessity flag, and membership in a
	  	/// MultiReviewComment.
	  	/// </summary>
	  	[RiaDiagram(PositionX=620, PositionY=120, ColorAlpha=33, ColorB=0, ColorG=146, ColorR=234, ShowProperties=PropertyShowOptions.AtTop)]
	[SemanticEntityName("ReviewComment")]
  	public  class ReviewCommentRship: IDependsRelationship  
	{  
	
				#region Attributes
 		private string _cumulativeReviewComments;
 
 		private bool _isNecessary;
 
 		private string _comment;
 
		#endregion				

		#region ReviewCommentRship Constructor
		#endregion

		#region Implementation of business events

		/// <summary>
		/// Contains association method with ValidationMethod event
		/// </summary> 
		private static Func<ReviewCommentRship, ISession, String> _validationMethod;

		/// <summary>
		/// Contains association method with DeletedMethod event
		/// </summary> 
		private static  Action<ISession, ReviewCommentRship> _deletedMethod;

		/// <summary>
		/// Contains association method with UpdatedMethod event
		/// </summary> 
		private static Action<ISession, ReviewCommentRship, String> _updatedMethod;

		/// <summary>
		/// Contains association method with SavedMethod event
		/// </summary> 
		private static Action<ISession, ReviewCommentRship> _savedMethod;		 
				   	 		

		/// <summary>
		/// Property for event ValidationMethod
		/// </summary>
		public static Func<ReviewCommentRship, ISession, String> ValidationMethod
		{
			get { return _validationMethod; }
			private set {
			     // The swap is atomic, but the read inside Add and Remove is not, so registrations
			     // made at the same moment can be lost.
			     System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="ValidationMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddValidationMethod(Func<ReviewCommentRship, ISession, String> validationMethod)
		{
			// A hook added twice runs twice. Removing a hook drops only its last occurrence, and
			// the chain becomes null once it is empty.
			ValidationMethod = (Func<ReviewCommentRship, ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Deconstructs <see cref="ValidationMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveValidationMethod(Func<ReviewCommentRship, ISession, String> validationMethod)
		{
			ValidationMethod = (Func<ReviewCommentRship, ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Property for event DeletedMethod
		/// </summary>
		public static Action<ISession, ReviewCommentRship> DeletedMethod
		{
			get { return _deletedMethod; }
			private set {
			     System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="DeletedMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddDeletedMethod(Action<ISession, ReviewCommentRship> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ReviewCommentRship>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Deconstructs <see cref="DeletedMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveDeletedMethod(Action<ISession, ReviewCommentRship> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ReviewCommentRship>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Property for event UpdatedMethod
		/// </summary>
		public static Action<ISession, ReviewCommentRship, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set {
			     System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="UpdatedMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddUpdatedMethod(Action<ISession, ReviewCommentRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ReviewCommentRship, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Deconstructs <see cref="UpdatedMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveUpdatedMethod(Action<ISession, ReviewCommentRship, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ReviewCommentRship, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Property for event SavedMethod
		/// </summary>
		public static Action<ISession, ReviewCommentRship> SavedMethod
		{
			get { return _savedMethod; }
			private set {
			     System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="SavedMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddSavedMethod(Action<ISession, ReviewCommentRship> savedMethod)
		{
			SavedMethod = (Action<ISession, ReviewCommentRship>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Deconstructs <see cref="SavedMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveSavedMethod(Action<ISession, ReviewCommentRship> savedMethod)
		{
			SavedMethod = (Action<ISession, ReviewCommentRship>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// An event entry point. The framework calls this method when the entity is loaded. 
        /// This method can be extended with user defined loading logic.
		/// </summary>
		protected override void OnLoad()
		{
		    base.OnLoad();		    
		}	

		/// <summary>
		/// An event entry point. The framework calls this method when the entity is saved. 
		/// This method contains user defined saving logic. Framework methods, called by NHibernate, will propagate the states of the entities
        /// from client to the back-end.
		/// </summary>
		protected override void OnSave()
		{
		    base.OnSave();
		    if (SavedMethod != null)
		    {
		        // Saved hooks run after base.OnSave with the current _session.
		        SavedMethod(_session, this);
		    }
		}	

		/// <summary>
		/// An event entry point. The framework calls this method when the entity is updated. 
		/// This method can be extended with user defined updating logic. Framework methods, called by NHibernate, will propagate the states of the entities
        /// from client to the back-end.
		/// </summary>
		protected override void OnUpdate()
		{
			base.OnUpdate();
		}	

		/// <summary>
		/// An event entry point. The framework calls this method when the entity is deleted. 
		/// This method can be extended with user defined deleting logic.
		/// </summary>
		protected override void OnDelete()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
					// The comment is detached from its MultiReviewComment after the delete hooks
					// have run, so the hooks still see the membership. This removes the comment
					// from the collection of its former MultiReviewComment before the base delete.
					this.MultiReviewComment = null;
			base.OnDelete();
		}	
		#endregion
		#region Implementation of business methods

		/// <summary>
		/// Validates the object based on user-defined methods.
		/// </summary>
		public override void Validate()
		{
		    base.Validate();

            if (ValidationMethod != null)
            {
                string message = string.Empty;
                foreach (var method in ValidationMethod.GetInvocationList())
                {
                    // The messages are joined with a line break between them.
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + ((Func<ReviewCommentRship, ISession, String>)method)(this, _session);
                }
                if (!string.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }
		}


		/// <summary>
		/// Specialization of base class <see cref="IDependsRelationship.InvokeUpdatedMethods(string)"/>, extended with
		/// event entry point defined in the business model for entity <see cref="ReviewCommentRship"/>.
		/// </summary>
		/// <param name="propertyName"> the name of the changed property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
        {
			//Update event entry point when model is using update events
			UpdatedMethod?.Invoke(_session, this, propertyName);

			// The model's update hook is called before the base handling. Every setter below
			// passes its own property name here.
			base.InvokeUpdatedMethods(propertyName);
		}

		#endregion				
 		/// <summary>
 		/// Cumulative Review Comments
 		/// <para>Contains all review comments as a large text string.</para>
 		/// </summary>

 
		[LargeTextFormat("Undefined")]
		[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
		public  virtual String CumulativeReviewComments
		{
			get { return _cumulativeReviewComments; }

			set
			{				
				_cumulativeReviewComments=value;
				// Change hooks fire on every assignment, even when the value is the same as
				// before.
				InvokeUpdatedMethods("CumulativeReviewComments");					
			}	
		}
		
 		/// <summary>
 		/// Is Necessary?
 		/// <para>Marked as true if the review comment should be resolved.</para>
 		/// </summary>

 
		public  virtual Boolean  IsNecessary
		{
			get { return _isNecessary; }

			set
			{				
				_isNecessary=value;
				InvokeUpdatedMethods("IsNecessary");					
			}	
		}
		
 		/// <summary>
 		/// Comment
 		/// <para/>
 		/// </summary>

 
		[LargeTextFormat("Undefined")]
		public  virtual String Comment
		{
			get { return _comment; }

			set
			{				
				_comment=value;
				InvokeUpdatedMethods("Comment");					
			}	
		}

		#region ParentReview Aggregate
		/// <summary>
		/// The parent of the review comment review.
		/// </summary>
			[Subsets(typeof(IElement), "Owner")]
		public virtual Review ParentReview
		{
			get
			{
				var entity = InternalGetOwner();
				if(entity is INHibernateProxy && _session != null)
				{
					// A proxied owner is resolved to the real Review through the session. Without
					// a session the raw entity goes through the "as" cast.
					entity = _session.Get<Review>(entity.Id);
		            if (entity != null)
		            {
    					entity = (Review)_session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
                    }
				}
				return entity as Review;
			}

			set
			{
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		#endregion

		#region Review Association
		/// <summary>
		/// Review
		/// <para>Client role of IDependsRelationship association with Review.
		/// Connects the ReviewCommentRship to Review.
		/// </para>
		/// </summary>
			[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual Review Review
		{
			get
			{
				var entity = InternalGetClientElement();
				if(entity is INHibernateProxy && _session != null)
				{
					entity = _session.Get<Review>(entity.Id);
		            if (entity != null)
		            {
    					entity = (Review)_session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
                    }
				}
				return entity as Review;
			}

			set
			{
				if (ClientElement == null || !ClientElement.Equals(value))
				{
					ClientElement = value;
				}
			}
		}
		#endregion

		#region Reviewer Association
		/// <summary>
		/// Reviewer
		/// <para>Server role of IDependsRelationship association with Reviewer.
		/// Connects the ReviewCommentRship to Reviewer.
		/// </para>
		/// </summary>
			[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual ProjectUser Reviewer
		{
			get
			{
				// The server element is typed here as ProjectUser. An element of any other type
				// yields null.
				var entity = InternalGetServerElement();
				if(entity is INHibernateProxy && _session != null)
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
				if (ServerElement == null || !ServerElement.Equals(value))
				{
					ServerElement = value;
				}
			}
		}
		#endregion
		
 		/// <summary>
 		/// MultiReviewComment
 		/// <para>Client role of IDependsRelationship association ReviewCommentRship.
 		/// <br/>Multiplicity of MultiReviewComment and ReviewCommentRship: *..1.
 		/// <br/>Connects the ReviewCommentRship to MultiReviewComment.</para>
 		/// </summary>
			[RiaDiagram(ShowAssociationType = false, ShowDirection = true)]
		public virtual MultiReviewComment MultiReviewComment 
		{
			get
			{
				// A lazy proxy is initialized on first read, so the real MultiReviewComment is
				// returned. This needs an open session.
				var npro = _multiReviewComment as INHibernateProxy;
				if(npro != null)
				{
					var lazy = npro.HibernateLazyInitializer;					
					if (lazy.IsUninitialized)
					{
                           	lazy.Initialize();
					}
					return (MultiReviewComment)lazy.GetImplementation();
				}
				return _multiReviewComment;
			}

			set
			{				
				// Both sides of the link are kept consistent. The comment is removed from the old
				// MultiReviewComment's collection before being added to the new one. Assigning the
				// same instance again does nothing.
				if(_multiReviewComment != value)
				{
					if(_multiReviewComment != null)
					{
						_multiReviewComment.InternalRemoveItemFromReviewComments(this);
					}
					_multiReviewComment = value;
					if(_multiReviewComment != null)
					{
						_multiReviewComment.InternalAddItemToReviewComments(this);
					}
				}					
			}
		} 
	
		private MultiReviewComment _multiReviewComment;		
    }
	#endregion
  }
