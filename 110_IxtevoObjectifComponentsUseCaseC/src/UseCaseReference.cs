/*
 * Wraps a domain dependency entity as a use-case reference, linking an owning package and a client
 * package to a use case held as the server element. Entity state and most properties delegate to
 * the wrapped Instance. The session given to a constructor is passed to every callback.
 * Validation, update, save, delete and lifecycle hooks are static multicast delegates shared by
 * all instances. Other code registers them through the Add and Remove methods, and the overridden
 * entity events invoke them. A newly created instance is stamped with this wrapper's subtype name
 * so it can later be recognised by SubtypeName.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers

{
	[DomainEntityWrapper(typeof(IDomainDependency))]
	[IsReferenceOfElement(typeof(IUseCase))]
	[AllowedCopyMoveAction(CopyMoveAction.Copy | CopyMoveAction.CrossModel, false)]

	public class UseCaseReference : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Set once by a constructor and handed unchanged to every callback; both constructors
		/// reject a null session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		/// <summary>
		/// Set by each constructor; the entity-state properties read it directly, while Id, Version
		/// and the relationship properties fall back to 0 or null when it is missing.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency Instance { get; private set; }

		public override Object GetInstance()
		{
			return Instance;
		}



		public override bool IsEntityTransient
		{
			get
			{
				return Instance.IsEntityTransient;
			}
		}

		public override bool IsEntityPersistent
		{
			get
			{
				return Instance.IsEntityPersistent;
			}
		}

		public override bool IsEntityDeleted
		{
			get
			{
				return Instance.IsEntityDeleted;
			}
		}
		/// <summary>
		/// Returns 0 rather than throwing when no instance is wrapped.
		/// </summary>
		[DomainElementInstanceProperty()]
		public Int64 Id
		{
			get
			{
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
		[DomainElementInstanceProperty()]
		public Int64 Version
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





		/// <summary>
		/// Collects one message per registered validator, in registration order, adding a newline
		/// before each message once the text so far is non-empty. For example, "A" then "B" gives
		/// "A", a newline, then "B", while "" then "B" gives just "B". With no validators the
		/// result is an empty string.
		/// </summary>
		public override String Validate()
		{
			if (ValidationMethod != null)
			{
				String result = String.Empty;
				// GetInvocationList splits the chain so every validator's message is kept;
				// invoking the combined delegate directly would return only the last one.
				foreach (Func<RiaSession, UseCaseReference, String> item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, UseCaseReference, String>>())
				{
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + item(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}

		/// <summary>
		/// Static, so one validator chain is shared by every UseCaseReference, whatever its
		/// session.
		/// </summary>
		static Func<RiaSession, UseCaseReference, String> _validationMethod = null;
		public static Func<RiaSession, UseCaseReference, String> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}

			private set
			{
				// Delegates are immutable, so Add and Remove build a new chain and this setter
				// swaps it in.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		public static void AddValidationMethod(Func<RiaSession, UseCaseReference, String> validationMethod)
		{
			// Combine accepts a null chain, so the first registration simply becomes the chain;
			// registering the same delegate twice makes it run twice.
			ValidationMethod = (Func<RiaSession, UseCaseReference, String>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, UseCaseReference, String> validationMethod)
		{
			// Remove drops the last matching occurrence and yields null once the chain is empty,
			// after which Validate returns an empty string again.
			ValidationMethod = (Func<RiaSession, UseCaseReference, String>)Delegate.Remove(ValidationMethod, validationMethod);
		}



		/// <summary>
		/// Forwards the changed property name to every registered update handler; with none
		/// registered nothing happens.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		static Action<RiaSession, UseCaseReference, string> _updatedMethod = null;
		public static Action<RiaSession, UseCaseReference, string> UpdatedMethod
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

		public static void AddUpdatedMethod(Action<RiaSession, UseCaseReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UseCaseReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, UseCaseReference, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, UseCaseReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}


		/// <summary>
		/// Notifies save handlers; skipped when none are registered.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		static Action<RiaSession, UseCaseReference> _savedMethod = null;
		public static Action<RiaSession, UseCaseReference> SavedMethod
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

		public static void AddSavedMethod(Action<RiaSession, UseCaseReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UseCaseReference>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, UseCaseReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, UseCaseReference>)Delegate.Remove(SavedMethod, savedMethod);
		}


		/// <summary>
		/// Notifies delete handlers; skipped when none are registered.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		static Action<RiaSession, UseCaseReference> _deletedMethod = null;
		public static Action<RiaSession, UseCaseReference> DeletedMethod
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

		public static void AddDeletedMethod(Action<RiaSession, UseCaseReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UseCaseReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, UseCaseReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, UseCaseReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}



		/// <summary>
		/// Name, StereoType and AllProperties read and write the wrapped entity directly, with no
		/// null fallback.
		/// </summary>
		[DomainElementInstanceProperty()]
		public string Name
		{
			get
				{
					return Instance.Name;
				}
			set
				{
					Instance.Name = value;
				}
		}
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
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
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
				{
					return Instance.AllProperties;
				}
		}

		/// <summary>
		/// Changes go through the entity's own methods because AllProperties is exposed only as a
		/// read-only collection.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}


		/// <summary>
		/// Creates a new dependency entity and stamps it with this wrapper's subtype name.
		/// </summary>
		public UseCaseReference(RiaSession session)
		{

			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new IDomainDependency();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseC" +
            "aseReference";
		}


        /// <summary>
        /// Wraps an existing dependency after passing it through EntityService.UnproxyEntity with
        /// the session; its stored subtype name is not changed.
        /// </summary>
        public UseCaseReference(RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency instance)
		{

			if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			if (instance == null)
			{
				throw new System.ArgumentNullException("instance");
			}
			RiaSession = session;
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(session, instance);
		}


		/// <summary>
		/// Parent-Element - The package that owns the dependency.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage ParentPackage {
			// Returns the parent only as an IPackage, via GetParentAs.
			get
				{
					if (Instance == null)
					{
						return null;
					}
					return Instance.GetParentAs<IPackage>();
				}
			// Null clears the parent; any other value is assigned only when it differs, so setting
			// the same package again leaves the entity untouched.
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

						if (Instance.Parent == null||
						!Instance.Parent.Equals(value))
						{
							Instance.Parent = value;
						}
					}
				}
		}

		/// <summary>
		/// Client-Element - The element of a dependency that depends on another element.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ClientElement")]
		public virtual IPackage ClientPackage {
			get
				{
					if (Instance == null)
					{
						return null;
					}
					return Instance.GetClientElementAs<IPackage>();
				}
			// Same rule as the parent setter: null clears, and an equal client element is not
			// reassigned.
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

						if (Instance.ClientElement == null||
						!Instance.ClientElement.Equals(value))
						{
							Instance.ClientElement = value;
						}
					}
				}
		}

		/// <summary>
		/// Server-Element - The element of a dependency on which another element depends.
		/// </summary>
		[Subsets(typeof(IDependsRelationship), "ServerElement")]
		public virtual IUseCase UseCase {
			get
				{
					if (Instance == null)
					{
						return null;
					}
					return Instance.GetServerElementAs<IUseCase>();
				}
			// The use case is stored as the dependency's server element; an equal value is not
			// reassigned, and null clears it.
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

						if (Instance.ServerElement == null||
						!Instance.ServerElement.Equals(value))
						{
							Instance.ServerElement = value;
						}
					}
				}
		}

		/// <summary>
		/// Notifies lifecycle handlers with the session and this wrapper; skipped when none are
		/// registered.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		static Action<RiaSession, UseCaseReference> _entityLifecycleUpdatedMethod = null;
		public static Action<RiaSession, UseCaseReference> EntityLifecycleUpdatedMethod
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

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, UseCaseReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, UseCaseReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}


    


		/// <summary>
		/// Runs the same update handlers as EntityUpdated, using a null-conditional call that reads
		/// UpdatedMethod only once.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
