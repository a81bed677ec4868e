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
	#region ReviewAttachment Class
	
	  	/// <summary>
	  	/// Relationship entity linking a Review (client role) to a FileProduct (server role); its
	  	/// owner is also a Review. All hooks are static, so one registration applies to every
	  	/// instance in the process.
	  	/// </summary>
	  	[RiaDiagram(PositionX=150, PositionY=80, ColorAlpha=33, ColorB=166, ColorG=123, ColorR=197, ShowProperties=PropertyShowOptions.RolesAndExplicitlyVisible)]
	[SemanticEntityName("ReviewAttachmentRship")]
  	public  class ReviewAttachment: IDependsRelationship  
	{  

		#region ReviewAttachment Constructor
		#endregion

		#region Implementation of business events

		/// <summary>
		/// Contains association method with ValidationMethod event
		/// </summary> 
		private static Func<ReviewAttachment, ISession, String> _validationMethod;

		/// <summary>
		/// Contains association method with DeletedMethod event
		/// </summary> 
		private static  Action<ISession, ReviewAttachment> _deletedMethod;

		/// <summary>
		/// Contains association method with UpdatedMethod event
		/// </summary> 
		private static Action<ISession, ReviewAttachment, String> _updatedMethod;

		/// <summary>
		/// Contains association method with SavedMethod event
		/// </summary> 
		private static Action<ISession, ReviewAttachment> _savedMethod;		 
				   	 		

		/// <summary>
		/// Property for event ValidationMethod
		/// </summary>
		public static Func<ReviewAttachment, ISession, String> ValidationMethod
		{
			get { return _validationMethod; }
			private set {
			     // Each swap of the whole chain is atomic, but the read inside Add and Remove is a
			     // separate step, so two registrations at the same moment can lose one of them.
			     System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="ValidationMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddValidationMethod(Func<ReviewAttachment, ISession, String> validationMethod)
		{
			// Delegate.Combine with a null chain returns the added method, so the first
			// registration needs no special case. Each hook added is kept in call order, and
			// adding the same method twice makes it run twice.
			ValidationMethod = (Func<ReviewAttachment, ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Deconstructs <see cref="ValidationMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveValidationMethod(Func<ReviewAttachment, ISession, String> validationMethod)
		{
			// Delegate.Remove takes out the last matching occurrence only, and returns null once
			// the chain is empty, which turns the hook off.
			ValidationMethod = (Func<ReviewAttachment, ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Property for event DeletedMethod
		/// </summary>
		public static Action<ISession, ReviewAttachment> DeletedMethod
		{
			get { return _deletedMethod; }
			private set {
			     System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="DeletedMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddDeletedMethod(Action<ISession, ReviewAttachment> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ReviewAttachment>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Deconstructs <see cref="DeletedMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveDeletedMethod(Action<ISession, ReviewAttachment> deletedMethod)
		{
			DeletedMethod = (Action<ISession, ReviewAttachment>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Property for event UpdatedMethod
		/// </summary>
		public static Action<ISession, ReviewAttachment, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set {
			     System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="UpdatedMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddUpdatedMethod(Action<ISession, ReviewAttachment, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ReviewAttachment, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Deconstructs <see cref="UpdatedMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveUpdatedMethod(Action<ISession, ReviewAttachment, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, ReviewAttachment, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Property for event SavedMethod
		/// </summary>
		public static Action<ISession, ReviewAttachment> SavedMethod
		{
			get { return _savedMethod; }
			private set {
			     System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="SavedMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddSavedMethod(Action<ISession, ReviewAttachment> savedMethod)
		{
			SavedMethod = (Action<ISession, ReviewAttachment>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Deconstructs <see cref="SavedMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveSavedMethod(Action<ISession, ReviewAttachment> savedMethod)
		{
			SavedMethod = (Action<ISession, ReviewAttachment>)Delegate.Remove(SavedMethod, savedMethod);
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
		        // Saved hooks run after the base save logic, so they see the entity in its saved
		        // state. The save is invoked with the entity's current _session.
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
			// Deleted hooks run before base.OnDelete, so they can still read the entity's
			// associations.
			if (DeletedMethod != null)
			{
				DeletedMethod(_session, this);
			}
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
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + ((Func<ReviewAttachment, ISession, String>)method)(this, _session);
                }
                if (!string.IsNullOrEmpty(message))
                {
                    // This throws only when at least one validator returned text. Base validation
                    // has already run and throws first if it fails.
                    throw new ValidationFailure(message);
                }
            }
		}


		/// <summary>
		/// Specialization of base class <see cref="IDependsRelationship.InvokeUpdatedMethods(string)"/>, extended with
		/// event entry point defined in the business model for entity <see cref="ReviewAttachment"/>.
		/// </summary>
		/// <param name="propertyName"> the name of the changed property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
        {
			//Update event entry point when model is using update events
			UpdatedMethod?.Invoke(_session, this, propertyName);

			// The model's update hook runs before the base class's update handling, for every
			// property change.
			base.InvokeUpdatedMethods(propertyName);
		}

		#endregion

		#region ParentReview Aggregate
		/// <summary>
		/// The parent of the review attachment review.
		/// </summary>
			[Subsets(typeof(IElement), "Owner")]
		public virtual Review ParentReview
		{
			get
			{
				var entity = InternalGetOwner();
				// A lazy proxy is replaced by the session's real Review instance so that "as
				// Review" can match it. With no session the proxy is cast as it is, and the cast
				// may give null.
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
				// Owner is assigned only when it changes, which avoids redundant change handling.
				// Setting it to null while it is already null is also skipped.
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
		/// Connects the ReviewAttachmentRship to Review.
		/// </para>
		/// </summary>
			[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual Review Review
		{
			get
			{
				// Same proxy resolution as ParentReview, applied to the client element.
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

		#region FileProduct Association
		/// <summary>
		/// FileProduct
		/// <para>Server role of IDependsRelationship association with FileProduct.
		/// Connects the ReviewAttachmentRship to FileProduct.
		/// </para>
		/// </summary>
			[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual FileProduct FileProduct
		{
			get
			{
				// Same proxy resolution, applied to the server element, which is typed as
				// FileProduct.
				var entity = InternalGetServerElement();
				if(entity is INHibernateProxy && _session != null)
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
				if (ServerElement == null || !ServerElement.Equals(value))
				{
					ServerElement = value;
				}
			}
		}
		#endregion
    }
	#endregion
  }
