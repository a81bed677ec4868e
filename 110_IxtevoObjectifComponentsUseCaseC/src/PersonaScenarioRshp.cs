using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers
{
	/// <summary>
	/// Auto-generated wrapper type for the IDomainDependency entity subtype PersonaScenarioRshp.
	/// </summary>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class PersonaScenarioRshp : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Gets the RiaServices session this wrapper instance belongs to.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Gets the domain entity instance this wrapper instance refers to.
		/// </summary>
		public IDomainDependency Instance { get; private set; }

		/// <summary>
		/// Returns the domain entity instance this wrapper instance refers to.
		/// </summary>
		/// <returns>Domain entity instance referred to.</returns>
		public override object GetInstance()
		{
			return Instance;
		}

		/// <inheritdoc/>
		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }

		/// <inheritdoc/>
		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }

		/// <inheritdoc/>
		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
		/// <summary>
		/// The Id of the domain element instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public System.Int64 Id 
		{
			get
			{
				// Instance is set by both constructors and never cleared here, so this zero
				// fallback should not occur for a constructed wrapper.
				if (Instance != null) 
				{
					return Instance.Id;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <summary>
		/// The version number of the domain element instance.
		/// </summary>
		[DomainElementInstanceProperty]
		public System.Int64 Version 
		{
			get
			{
				if (Instance != null) 
				{
					return Instance.Version;
				}
				else
				{
					return 0;
				}
			}
		}

		/// <inheritdoc/>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				string message = string.Empty;
				// The invocation list is walked by hand so that every validator's message is kept;
				// invoking the combined delegate directly would return only the last validator's
				// string. The list is in the order the methods were added.
				foreach (var instance in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PersonaScenarioRshp, string>>())
				{
					// Messages are joined with a newline, placed only once something has already
					// been gathered. A validator returning an empty string or null adds nothing on
					// its own, but a later message is still prefixed with a newline if earlier
					// text exists. Two validators returning "A" and "B" give "A" + NewLine + "B".
					message += (string.IsNullOrEmpty(message) ? "" : System.Environment.NewLine) + instance(this.RiaSession, this);
				}

				return message;
			}
			else
			{
				return string.Empty;
			}
		}

		/// <summary>
		/// The handler fields are static, so each registered method applies to every wrapper of
		/// this subtype across all sessions. The session is passed in to each call so the handler
		/// can tell which one it runs in.
		/// </summary>
		private static Func<RiaSession, PersonaScenarioRshp, string> _validationMethod;

		/// <summary>
		/// Method to be performed when instance is validated.
		/// </summary>
		public static Func<RiaSession, PersonaScenarioRshp, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// Each setter is private so that handlers change only through the Add and Remove
				// methods, which always build a fresh delegate rather than mutating the current
				// one.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// The name of the domain element.
		/// </summary>
		[DomainElementInstanceProperty]
		public System.String Name 
		{
			get
			{
				// Unlike Id, Version and Note, Name and StereoType do not guard against a null
				// Instance.
				return Instance.Name;
			}
			set
			{
				Instance.Name = value;	
			}
		}

		/// <summary>
		/// Associates a stereotype with the domain element.
		/// </summary>
        [Subsets(typeof(IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType 
		{
			get
			{
				return Instance.StereoType;
			}
			set
			{
				Instance.StereoType = value;	
			}
		}

        /// <summary>
		/// The access to all the properties.
		/// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties 
		{ 
			get 
			{
				return Instance.AllProperties;
			} 
		}
			              
		/// <summary>
		/// Used to add item to 'AllProperties' collection.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Used to remove item from the 'AllProperties' collection.
		/// </summary>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
        /// <summary>
		/// Initializes a new instance of <see cref="PersonaScenarioRshp"/> that refers to a particular instance of <see cref="IDomainDependency"/>.
		/// </summary>
		/// <param name="session">The RiaServices session.</param>
		/// <param name="instance">The instance of the <see cref="IDomainDependency"/>.</param>
		/// <exception cref="System.ArgumentNullException">If 'session' parameter is null</exception>
		/// <exception cref="System.ArgumentNullException">If 'instance' parameter is null</exception>
		public PersonaScenarioRshp(RiaSession session, IDomainDependency instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			this.RiaSession = session;

			// The stored entity is the unproxied one, so comparisons against other wrappers'
			// Instance values in the reference setters work on the underlying entity rather than
			// on a proxy.
			this.Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Initializes a new instance of <see cref="PersonaScenarioRshp"/> by creating a new and transient instance of <see cref="IDomainDependency"/>.
		/// </summary>
		/// <param name="session">The RiaServices session.</param>
		/// <exception cref="System.ArgumentNullException">If 'session' parameter is null</exception>
		public PersonaScenarioRshp(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			this.RiaSession = session;

			this.Instance = new IDomainDependency();			
			// The subtype name is what the typed getters in related wrappers filter on, for
			// example the Persona check in ParentPersona. A new entity left without it would not
			// be recognised as this relationship type.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioRshp";
		}

        /// <summary>
		/// This collection holds all 'DiagramElements' that are of type 'PersonaScenarioLink' and holding a reference to this 'PersonaScenarioRshp'.
		/// </summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink")]
		public virtual IList<PersonaScenarioLink> PersonaScenarioLinks 
		{ 
			get
			{
				IList<PersonaScenarioLink> list = new List<PersonaScenarioLink>();
				
				if (Instance == null)
				{
					return list;
				}

				// DiagramElements can hold edges of several kinds, so only edges whose subtype
				// name matches PersonaScenarioLink are wrapped. A new list and new wrapper objects
				// are built on every read, so changes to the returned list do not reach the
				// entity.
				foreach (var instance in Instance.DiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenarioLink"))
				{
					list.Add(new PersonaScenarioLink(RiaSession, instance));
				}

				return list;
			}
		}
        /// <summary>
		/// This reference points to the parent 'Persona' of type 'Persona'.
		/// </summary>
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
		public virtual Persona ParentPersona
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				
				var entity = Instance.GetParentAs<IDomainElement>();
				
				// An owner of any other subtype is reported as null instead of raising an error,
				// so a null result does not prove the link has no parent.
				if ((entity != null) && entity.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")
				{
					return new Persona(RiaSession, entity);
				}

				return null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}

				if (value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					// The assignment is skipped when the parent already refers to the same entity,
					// so setting an unchanged value does not write the reference again.
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}
			}
		}
        /// <summary>
		/// This reference points to the source 'Persona' of type 'Persona'.
		/// </summary>
        [Subsets(typeof(IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")]
		public virtual Persona SourcePersona
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				
				var entity = Instance.GetClientElementAs<IDomainElement>();
				
				// The client element must carry the Persona subtype name; anything else reads as
				// null.
				if ((entity != null) && entity.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.Persona")
				{
					return new Persona(RiaSession, entity);
				}

				return null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}

				if (value == null)
				{
					Instance.ClientElement = null;
				}
				else
				{
					// As with the parent, the client element is reassigned only when it really
					// changes.
					if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
					{
						Instance.ClientElement = value.Instance;
					}
				}
			}
		}
        /// <summary>
		/// This reference points to the target 'PersonaScenario' of type 'PersonaScenario'.
		/// </summary>
        [Subsets(typeof(IDependsRelationship), "ServerElement", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")]
		public virtual PersonaScenario TargetPersonaScenario
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
				
				var entity = Instance.GetServerElementAs<IDomainElement>();
				
				// The server element must carry the PersonaScenario subtype name; anything else
				// reads as null.
				if ((entity != null) && entity.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.PersonaScenario")
				{
					return new PersonaScenario(RiaSession, entity);
				}

				return null;
			}
			set
			{
				if (Instance == null)
				{
					return;
				}

				if (value == null)
				{
					Instance.ServerElement = null;
				}
				else
				{
					// As with the parent, the server element is reassigned only when it really
					// changes.
					if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
					{
						Instance.ServerElement = value.Instance;
					}
				}
			}
		}
		/// <summary>
		/// Rich text property.
		/// </summary>
		[DomainElementInstanceProperty]
		[LargeTextFormat("RTF")]
		public System.String Note 
		{
			get
			{
				if (Instance != null) 
				{
					return Instance.Note;
				}
				else
				{
					return null;
				}					
			}
			set
			{
				if (Instance != null) 
				{
					// Assigning while Instance is null is silently ignored rather than thrown.
					Instance.Note = value;	
				}
			}
		}

		/// <inheritdoc/>
		public override void EntityUpdated(string propertyName)
		{
			// Only the single property name is passed on; handlers decide for themselves which
			// properties they react to.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}

		private static Action<RiaSession, PersonaScenarioRshp, string> _updatedMethod;

		/// <summary>
		/// Method to be performed when an instance is updated.
		/// </summary>
		public static Action<RiaSession, PersonaScenarioRshp, string> UpdatedMethod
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

		/// <inheritdoc/>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(this.RiaSession, this);
			}
		}

		private static Action<RiaSession, PersonaScenarioRshp> _deletedMethod;

		/// <summary>
		/// Method to be performed when instance is deleted.
		/// </summary>
		public static Action<RiaSession, PersonaScenarioRshp> DeletedMethod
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
		/// Add Validation method to static validation delegate.
		/// </summary>
		/// <param name="validationMethod">Validation Method to add.</param> 
		public static void AddValidationMethod(Func<RiaSession, PersonaScenarioRshp, string> validationMethod)
		{
			// Delegate.Combine returns a new delegate and tolerates a null current value, so the
			// first registration simply becomes the whole list. Registering the same method twice
			// adds it twice, and it then runs twice. The read and the exchange are separate steps,
			// so two registrations racing on different threads can lose one of them.
			PersonaScenarioRshp.ValidationMethod = (Func<RiaSession, PersonaScenarioRshp, string>)Delegate.Combine(PersonaScenarioRshp.ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Remove Validation method from static validation delegate.
		/// </summary>
		/// <param name="validationMethod">Validation Method to remove.</param>
		public static void RemoveValidationMethod(Func<RiaSession, PersonaScenarioRshp, string> validationMethod)
		{
			// Delegate.Remove drops only the last matching occurrence and leaves the list
			// unchanged if the method was never added. Removing the last remaining method yields
			// null, which is why every invoker checks for null first.
			PersonaScenarioRshp.ValidationMethod = (Func<RiaSession, PersonaScenarioRshp, string>)Delegate.Remove(PersonaScenarioRshp.ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Add Update method to static update delegate.
		/// </summary>
		/// <param name="updatedMethod">Update Method to add.</param> 
		public static void AddUpdatedMethod(Action<RiaSession, PersonaScenarioRshp, string> updatedMethod)
		{
			PersonaScenarioRshp.UpdatedMethod = (Action<RiaSession, PersonaScenarioRshp, string>)Delegate.Combine(PersonaScenarioRshp.UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Remove Update method from static update delegate.
		/// </summary>
		/// <param name="updatedMethod">Update Method to remove.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, PersonaScenarioRshp, string> updatedMethod)
		{
			PersonaScenarioRshp.UpdatedMethod = (Action<RiaSession, PersonaScenarioRshp, string>)Delegate.Remove(PersonaScenarioRshp.UpdatedMethod, updatedMethod);
		}

		/// <inheritdoc/>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(this.RiaSession, this);
			}
		}

		private static Action<RiaSession, PersonaScenarioRshp> _savedMethod;

		/// <summary>
		/// Method to be performed when instance is saved.
		/// </summary>
		public static Action<RiaSession, PersonaScenarioRshp> SavedMethod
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
		/// Add method to static 'SavedMethod' delegate.
		/// </summary>
		/// <param name="savedMethod">Method to add.</param> 
		public static void AddSavedMethod(Action<RiaSession, PersonaScenarioRshp> savedMethod)
		{
			PersonaScenarioRshp.SavedMethod = (Action<RiaSession, PersonaScenarioRshp>)Delegate.Combine(PersonaScenarioRshp.SavedMethod, savedMethod);
		}

		/// <summary>
		/// Remove method from static 'SavedMethod' delegate.
		/// </summary>
		/// <param name="savedMethod">Method to remove.</param>
		public static void RemoveSavedMethod(Action<RiaSession, PersonaScenarioRshp> savedMethod)
		{
			PersonaScenarioRshp.SavedMethod = (Action<RiaSession, PersonaScenarioRshp>)Delegate.Remove(PersonaScenarioRshp.SavedMethod, savedMethod);
		}

		/// <summary>
		/// Add method to static 'DeletedMethod' delegate.
		/// </summary>
		/// <param name="deletedMethod">Method to add.</param> 
		public static void AddDeletedMethod(Action<RiaSession, PersonaScenarioRshp> deletedMethod)
		{
			PersonaScenarioRshp.DeletedMethod = (Action<RiaSession, PersonaScenarioRshp>)Delegate.Combine(PersonaScenarioRshp.DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Remove method from static 'DeletedMethod' delegate.
		/// </summary>
		/// <param name="deletedMethod">Method to remove.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, PersonaScenarioRshp> deletedMethod)
		{
			PersonaScenarioRshp.DeletedMethod = (Action<RiaSession, PersonaScenarioRshp>)Delegate.Remove(PersonaScenarioRshp.DeletedMethod, deletedMethod);
		}

		private static Action<RiaSession, PersonaScenarioRshp> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Method to be performed when an instance is created new or been deserialized.
		/// </summary>
		public static Action<RiaSession, PersonaScenarioRshp> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		/// <summary>
		/// Add method to static 'EntityLifecycleUpdatedMethod' delegate.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Method to add.</param> 
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenarioRshp> entityLifecycleUpdatedMethod)
		{
			PersonaScenarioRshp.EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenarioRshp>)Delegate.Combine(PersonaScenarioRshp.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Remove method from static 'EntityLifecycleUpdatedMethod' delegate.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">Method to remove.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PersonaScenarioRshp> entityLifecycleUpdatedMethod)
		{
			PersonaScenarioRshp.EntityLifecycleUpdatedMethod = (Action<RiaSession, PersonaScenarioRshp>)Delegate.Remove(PersonaScenarioRshp.EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <inheritdoc/>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
			}
		}
		/// <inheritdoc/>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// This does the same as EntityUpdated and runs the same static update handlers.
			if(UpdatedMethod != null)
			{
				UpdatedMethod(this.RiaSession, this, propertyName);
			}
		}
        /// <summary>
		/// Accessor for the FormattedLargeText property named 'Note' as plain text.
		/// </summary>
		[QueryAccessRestriction(QueryAccessRestrictionKind.ReadWrite)]
		public string NoteAsPlainText
		{
			get
			{
				if (Instance != null) 
				{
					// This is the plain-text form of the RTF Note, and it can only be read.
					return Instance.NoteAsPlainText;
				}
				else 
				{
					return null;
				}		
			}
		}
    }
}
