using System;
using System.Linq;
using NHibernate;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using NHibernate.Proxy;
using System.Xml.Serialization;

using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

using NHibernate.Classic;
using Ixtevo.RiaFramework.RiaAccessScopes;



using Ixtevo.RiaFramework.RiaDiagramEnums;

namespace Ixtevo.Objectif.Components.EntityComponent.Entities {
	#region Mailbox Class
	
	  	/// <summary>
	  	/// Mailbox element that can own nested mailboxes and mails. Its owner is either a parent
	  	/// Mailbox or a Project, and both share the single Owner slot. The Exclude restriction
	  	/// applies to queries over this entity.
	  	/// </summary>
	  	[RiaDiagram(PositionX=620, PositionY=100, ColorAlpha=33, ColorB=166, ColorG=123, ColorR=197, ShowProperties=PropertyShowOptions.Yes)]
	[SemanticEntityName("Mailbox")]
	[QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]

  	public  class Mailbox: IElement  
	{  

		#region Mailbox Constructor
		#endregion

		#region Implementation of business events

		/// <summary>
		/// Contains association method with ValidationMethod event
		/// </summary> 
		private static Func<Mailbox, ISession, String> _validationMethod;

		/// <summary>
		/// Contains association method with DeletedMethod event
		/// </summary> 
		private static  Action<ISession, Mailbox> _deletedMethod;

		/// <summary>
		/// Contains association method with UpdatedMethod event
		/// </summary> 
		private static Action<ISession, Mailbox, String> _updatedMethod;

		/// <summary>
		/// Contains association method with SavedMethod event
		/// </summary> 
		private static Action<ISession, Mailbox> _savedMethod;		 
				   	 		

		/// <summary>
		/// Property for event ValidationMethod
		/// </summary>
		public static Func<Mailbox, ISession, String> ValidationMethod
		{
			get { return _validationMethod; }
			private set {
			     // The exchange is atomic, but the read followed by the write in Add and Remove is
			     // not, so two registrations at the same moment can lose one.
			     System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="ValidationMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddValidationMethod(Func<Mailbox, ISession, String> validationMethod)
		{
			// Static hooks apply to every Mailbox. A hook added twice runs twice.
			ValidationMethod = (Func<Mailbox, ISession, String>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Deconstructs <see cref="ValidationMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveValidationMethod(Func<Mailbox, ISession, String> validationMethod)
		{
			// Only the last matching occurrence is removed. An empty chain becomes null.
			ValidationMethod = (Func<Mailbox, ISession, String>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Property for event DeletedMethod
		/// </summary>
		public static Action<ISession, Mailbox> DeletedMethod
		{
			get { return _deletedMethod; }
			private set {
			     System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="DeletedMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddDeletedMethod(Action<ISession, Mailbox> deletedMethod)
		{
			DeletedMethod = (Action<ISession, Mailbox>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// Deconstructs <see cref="DeletedMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveDeletedMethod(Action<ISession, Mailbox> deletedMethod)
		{
			DeletedMethod = (Action<ISession, Mailbox>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Property for event UpdatedMethod
		/// </summary>
		public static Action<ISession, Mailbox, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set {
			     System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="UpdatedMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddUpdatedMethod(Action<ISession, Mailbox, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, Mailbox, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Deconstructs <see cref="UpdatedMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveUpdatedMethod(Action<ISession, Mailbox, string> updatedMethod)
		{
			UpdatedMethod = (Action<ISession, Mailbox, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Property for event SavedMethod
		/// </summary>
		public static Action<ISession, Mailbox> SavedMethod
		{
			get { return _savedMethod; }
			private set {
			     System.Threading.Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Constructs <see cref="SavedMethod"/> event by adding the given method to its method chain.
		/// </summary>
		public static void  AddSavedMethod(Action<ISession, Mailbox> savedMethod)
		{
			SavedMethod = (Action<ISession, Mailbox>)Delegate.Combine(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Deconstructs <see cref="SavedMethod"/> event by removing the given method to its method chain.
		/// </summary>
		public static void  RemoveSavedMethod(Action<ISession, Mailbox> savedMethod)
		{
			SavedMethod = (Action<ISession, Mailbox>)Delegate.Remove(SavedMethod, savedMethod);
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
		        // Saved hooks run after the base save logic.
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
				// Delete hooks run before the base delete, while the owned elements can still be
				// reached.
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
                    message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + ((Func<Mailbox, ISession, String>)method)(this, _session);
                }
                if (!string.IsNullOrEmpty(message))
                {
                    throw new ValidationFailure(message);
                }
            }
		}


		/// <summary>
		/// Specialization of base class <see cref="IElement.InvokeUpdatedMethods(string)"/>, extended with
		/// event entry point defined in the business model for entity <see cref="Mailbox"/>.
		/// </summary>
		/// <param name="propertyName"> the name of the changed property.</param>
		public override void InvokeUpdatedMethods(string propertyName)
        {
			//Update event entry point when model is using update events
			UpdatedMethod?.Invoke(_session, this, propertyName);

			base.InvokeUpdatedMethods(propertyName);
		}

		#endregion

		#region Mailboxes Aggregate
		/// <summary>
		/// The owned mailboxes.
		/// </summary>
					[Subsets(typeof(IElement), "OwnedElements")]		
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Mailbox> Mailboxes
		{
			get
			{
				// A new read-only snapshot is built on every read. Later changes to OwnedElements
				// do not show in a list already returned. If there are no owned elements, the list
				// is empty, not null.
				IList<Mailbox> theList = new List<Mailbox>();
				if(OwnedElements != null)
				{
					foreach(IElement element in OwnedElements)
					{
						// OwnedElements can hold both mailboxes and mails, so this keeps only the
						// Mailbox items. Null entries are skipped.
						var item = element as Mailbox;
						bool passedNullReferenceTest = true;
						if(passedNullReferenceTest && item != null)
						{
							theList.Add(item);
						}
					}
				}		
                    return new System.Collections.ObjectModel.ReadOnlyCollection<Mailbox>(theList);

			}
		}

		#endregion

		#region Mails Aggregate
		/// <summary>
		/// The owned mails.
		/// </summary>
					[Subsets(typeof(IElement), "OwnedElements")]		
		public virtual System.Collections.ObjectModel.ReadOnlyCollection<Mail> Mails
		{
			get
			{
				IList<Mail> theList = new List<Mail>();
				if(OwnedElements != null)
				{
					foreach(IElement element in OwnedElements)
					{
						// Only Mail items are kept. Nested mailboxes and null entries are left
						// out.
						var item = element as Mail;
						bool passedNullReferenceTest = true;
						if(passedNullReferenceTest && item != null)
						{
							theList.Add(item);
						}
					}
				}		
                    return new System.Collections.ObjectModel.ReadOnlyCollection<Mail>(theList);

			}
		}

		#endregion

		#region ParentMailbox Aggregate
		/// <summary>
		/// The parent of this mailbox.
		/// </summary>
			[Subsets(typeof(IElement), "Owner")]
		public virtual Mailbox ParentMailbox
		{
			get
			{
				// ParentMailbox and Project both read the same Owner. Only the one matching the
				// owner's actual type is non-null.
				var entity = InternalGetOwner();
				if(entity is INHibernateProxy && _session != null)
				{
					entity = _session.Get<Mailbox>(entity.Id);
		            if (entity != null)
		            {
    					entity = (Mailbox)_session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
                    }
				}
				return entity as Mailbox;
			}

			set
			{
				// Setting a parent mailbox replaces any Project owner, since both share the one
				// Owner slot.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		#endregion

		#region Project Aggregate
		/// <summary>
		/// The project in which this Mailbox is contained.
		/// </summary>
			[Subsets(typeof(IElement), "Owner")]
		public virtual Project Project
		{
			get
			{
				var entity = InternalGetOwner();
				if(entity is INHibernateProxy && _session != null)
				{
					entity = _session.Get<Project>(entity.Id);
		            if (entity != null)
		            {
    					entity = (Project)_session.GetSessionImplementation().PersistenceContext.Unproxy(entity);
                    }
				}
				return entity as Project;
			}

			set
			{
				// Assigning a Project replaces any parent mailbox, since the two share the one
				// Owner slot.
				if (Owner == null || !Owner.Equals(value))
				{
					Owner = value;
				}
			}
		}

		#endregion
    }
	#endregion
  }
