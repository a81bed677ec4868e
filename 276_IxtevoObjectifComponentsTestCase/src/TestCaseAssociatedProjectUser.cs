/*
 * Wraps an IDomainDependency entity that links a TestCase to a ProjectUser, and exposes its
 * identity, its element properties and three links: the owning TestCase, the client TestCase and
 * the server ProjectUser. The lifecycle hooks Validate, EntityUpdated, EntitySaved, EntityDeleted
 * and EntityLifecycleUpdated forward to static delegate chains. Code registers handlers with the
 * Add and Remove methods, so every wrapper instance shares the same handlers. Each hook passes the
 * wrapper's RiaSession and the wrapper itself. One constructor creates a fresh underlying entity,
 * and the other wraps an existing one after unproxying it through EntityService.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper
{
	[DomainEntityWrapper(typeof(IDomainDependency))]
	public class TestCaseAssociatedProjectUser : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Set once at construction. It is passed to every registered handler and used to build the
		/// TestCase wrappers that the Parent and TestCase getters return.
		/// </summary>
		protected RiaSession RiaSession  { get; private set; }
		#region PublicInterface

		public IDomainDependency Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// These three read Instance with no null check, unlike Id and Version below.
		/// </summary>
		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

		[DomainElementInstanceProperty]
		public long Id
		{
			get
			{
				// A wrapper without an instance reports 0 for Id, and Version does the same.
				if (Instance == null)
					return 0;
				return Instance.Id;
			}
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get
			{
				if (Instance == null)
					return 0;
				return Instance.Version;
			}
		}
		#endregion PublicInterface


		#region Static interface

		/// <summary>
		/// Static, so one chain of validators serves every wrapper instance; it stays null until a
		/// validator is added.
		/// </summary>
		static private Func<RiaSession, TestCaseAssociatedProjectUser, string> _validationMethod;

		public override string Validate()
		{
			if (null != ValidationMethod)
			{
				var error = string.Empty;
				// Each validator is called on its own, because invoking a multicast Func directly
				// returns only the last result. Validators returning "A" and then "B" give "A", a
				// line break, then "B". An empty first result adds no separator, so "" then "B"
				// gives "B".
				foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, TestCaseAssociatedProjectUser, string>>())
				{
					// The messages are joined with a line break between them.
					error += (string.IsNullOrEmpty(error) ? "" : System.Environment.NewLine) + method(this.RiaSession, this);
				};
				return error;
			}

			return string.Empty;
		}

		public static Func<RiaSession, TestCaseAssociatedProjectUser, string> ValidationMethod
		{
			get { return TestCaseAssociatedProjectUser._validationMethod; }
			// The setter is private, so the chain changes only through AddValidationMethod and
			// RemoveValidationMethod; the store itself goes through Interlocked.Exchange.
			private set { Interlocked.Exchange(ref TestCaseAssociatedProjectUser._validationMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, TestCaseAssociatedProjectUser, string> validationMethod)
		{
			// Combining with a null chain yields just the new handler. Adding the same handler
			// twice makes it run twice per validation.
			ValidationMethod = (Func<RiaSession, TestCaseAssociatedProjectUser, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, TestCaseAssociatedProjectUser, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence. Removing the only handler leaves
			// null, so Validate then returns an empty string.
			ValidationMethod = (Func<RiaSession, TestCaseAssociatedProjectUser, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}


		/// <summary>
		/// Updated handlers receive the name of the changed property as their third argument.
		/// </summary>
		static private Action<RiaSession, TestCaseAssociatedProjectUser, string> _updatedMethod;

		public override void EntityUpdated(string propertyName)
		{
			if (null != UpdatedMethod)
				UpdatedMethod(this.RiaSession, this, propertyName);
		}

		public static Action<RiaSession, TestCaseAssociatedProjectUser, string> UpdatedMethod
		{
			get { return TestCaseAssociatedProjectUser._updatedMethod; }
			private set { Interlocked.Exchange(ref TestCaseAssociatedProjectUser._updatedMethod, value); }
		}

		public static void AddUpdatedMethod(Action<RiaSession, TestCaseAssociatedProjectUser, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TestCaseAssociatedProjectUser, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, TestCaseAssociatedProjectUser, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, TestCaseAssociatedProjectUser, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}


		static private Action<RiaSession, TestCaseAssociatedProjectUser> _savedMethod;

		public override void EntitySaved()
		{
			if (null != SavedMethod)
				SavedMethod(this.RiaSession, this);
		}

		public static Action<RiaSession, TestCaseAssociatedProjectUser> SavedMethod
		{
			get { return TestCaseAssociatedProjectUser._savedMethod; }
			private set { Interlocked.Exchange(ref TestCaseAssociatedProjectUser._savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, TestCaseAssociatedProjectUser> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TestCaseAssociatedProjectUser>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, TestCaseAssociatedProjectUser> savedMethod)
		{
			SavedMethod = (Action<RiaSession, TestCaseAssociatedProjectUser>)Delegate.Remove(SavedMethod, savedMethod);
		}

		static private Action<RiaSession, TestCaseAssociatedProjectUser> _deletedMethod;

		public override void EntityDeleted()
		{
			if (null != DeletedMethod)
				DeletedMethod(this.RiaSession, this);
		}

		public static Action<RiaSession, TestCaseAssociatedProjectUser> DeletedMethod
		{
			get { return TestCaseAssociatedProjectUser._deletedMethod; }
			private set { Interlocked.Exchange(ref TestCaseAssociatedProjectUser._deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<RiaSession, TestCaseAssociatedProjectUser> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TestCaseAssociatedProjectUser>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, TestCaseAssociatedProjectUser> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, TestCaseAssociatedProjectUser>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// This chain is fired by EntityLifecycleUpdated below and follows the same add and remove
		/// pattern as the chains above.
		/// </summary>
		static private Action<RiaSession, TestCaseAssociatedProjectUser> _entityLifecycleUpdatedMethod;

		public static Action<RiaSession, TestCaseAssociatedProjectUser> EntityLifecycleUpdatedMethod
		{
			get { return TestCaseAssociatedProjectUser._entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref TestCaseAssociatedProjectUser._entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseAssociatedProjectUser> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseAssociatedProjectUser>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, TestCaseAssociatedProjectUser> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, TestCaseAssociatedProjectUser>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			if (null != EntityLifecycleUpdatedMethod)
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
		}
		#endregion Static interface


		#region Properties

		// From: IElement
		[DomainElementInstanceProperty]
		public String Name
		{
			// Name and the members below pass straight through to the underlying entity.
			get { return this.Instance.Name; }
			set { this.Instance.Name = value; }
		}

		// From: IElement
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return this.Instance.StereoType; }
			set { this.Instance.StereoType = value; }
		}

		// From: IElement
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return this.Instance.AllProperties; }
		}

		#region Helper methods

		/// <summary>
		/// Changes go to the underlying entity's collection; AllProperties exposes it only as a
		/// read-only view.
		/// </summary>
		public void AddItemToAllProperties(IProperty item)
		{
			this.Instance.AddItemToAllProperties(item);
		}

		public void RemoveItemFromAllProperties(IProperty item)
		{
			this.Instance.RemoveItemFromAllProperties(item);
		}

		#endregion Helper methods

		#endregion Properties


		#region Constructors

		public TestCaseAssociatedProjectUser(RiaSession session)
		{
			if (session == null)
				throw new ArgumentNullException("session");

			this.RiaSession = session;

			this.Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency();
			// The SubtypeName tag is what lets GetAssociatedTestCases in the ProjectUser extension
			// pick this dependency out again from a ProjectUser's clients.
			this.Instance.SubtypeName = @"Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseAssociatedProjectUser";

		}

		public TestCaseAssociatedProjectUser(RiaSession session, IDomainDependency instance)
		{
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");

			this.RiaSession = session;

			// The existing entity is unproxied against the session before wrapping, and its
			// SubtypeName is left unchanged.
			this.Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency>(session, instance);
		}
		#endregion Constructors

		#region BackReference

		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
		public virtual Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase Parent
		{
			get
			{
				if (Instance == null)
					return null;

				// The parent is read as an IDomainElement and wrapped only if its SubtypeName
				// names TestCase, so any other kind of parent yields null. Each get builds a new
				// TestCase wrapper, so compare the results by their Instance and not by reference.
				var parentProxy = Instance.GetParentAs< Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				if(parentProxy != null && parentProxy.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
				{
					return new Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase(this.RiaSession, parentProxy);
				}

				return null;
			}
			
			set
			{
				if (Instance == null)
					return;

				if (value == null)
					Instance.Parent = null;
				else
				{
					// The assignment is skipped when the current parent already equals the new
					// TestCase's underlying instance.
					if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
						Instance.Parent = value.Instance;
				}
			}
		}
		
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ClientElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")]
		public virtual Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase TestCase
		{
			get
			{
				if (Instance == null)
					return null;

				// Same pattern as Parent, applied to the dependency's client side.
				var clientElement = Instance.GetClientElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();

				if (clientElement != null && clientElement.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
				{
					return new Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase(this.RiaSession, clientElement);
				}

				return null;
			}
			
			set
			{
				if (Instance == null)
					return;

				if (value == null)
					Instance.ClientElement = null;
				else
				{
					if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value.Instance))
						Instance.ClientElement = value.Instance;
				}
			}
		}
		
		[global::Ixtevo.RiaFramework.RiaEntityAttributes.SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship), "ServerElement")]
		public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser ProjectUser
		{
			get
			{
				if (Instance == null)
					return null;

				// The server element is returned as the ProjectUser entity itself, with no wrapper
				// and no SubtypeName check.
				return Instance.GetServerElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser>();
			}
			
			set
			{
				if (Instance == null)
					return;

				if (value == null)
					Instance.ServerElement = null;
				else
				{
					// The value is compared directly, because ProjectUser is already the entity
					// type and has no wrapper instance to unwrap.
					if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value))
						Instance.ServerElement = value;
				}
			}
		}
		#endregion
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Fires the shared updated chain in the same way as EntityUpdated.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
