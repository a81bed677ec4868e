using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
	/// <summary>
	/// The type <c>ClassDiagramReference</c> is the wrapper type for the domain entity <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency"/>.
	/// <para>It wraps the domain instance in a public fashion that is suitable for the presentation logic.</para>
	/// </summary>
	/// <remarks>Do not modify this type directly</remarks>
	[DomainEntityWrapper(typeof(IDomainDependency))]
	[IsReferenceOfElement(typeof(ClassDiagram))]
	[AllowedCopyMoveAction(CopyMoveAction.None, false)]
	public class ClassDiagramReference : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// The <see cref="RiaSession" /> of the wrapper
		/// </summary>
		protected RiaSession RiaSession { get; private set; }


		/// <summary>
		/// The wrapped <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainDependency" /> instance
		/// </summary>
		public IDomainDependency Instance { get; private set; }

		/// <summary>
		/// Gets the instance of the domain entity that is wrapped.
		/// </summary>
		/// <returns>
		/// The <see cref="System.Object" />.
		/// </returns>
		/// <remarks>Do not modify this method directly</remarks>
		public override object GetInstance()
		{
			// Returns the unproxied domain entity held by this wrapper, not a copy, so changes
			// made through it reach the session's entity directly.
			return Instance;
		}


		/// <summary>
		/// Gets a value indicating whether this instance is transient.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is new; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>Do not modify this method directly</remarks>
		public override bool IsEntityTransient
		{
			// Delegates straight to the domain entity; the wrapper keeps no lifecycle state of its
			// own.
			get { return Instance.IsEntityTransient; }
		}


		/// <summary>
		/// Gets a value indicating whether this instance is persistent.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is persistent; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>Do not modify this method directly</remarks>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}


		/// <summary>
		/// Gets a value indicating whether this instance is deleted.
		/// </summary>
		/// <returns>
		/// <c>true</c> if this instance is deleted; otherwise, <c>false</c>.
		/// </returns>
		/// <remarks>Do not modify this method directly</remarks>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}


		/// <summary>
		/// The id of the <see cref="IDomainDependency"/> element.
		/// </summary>
		/// <returns>
		/// A <see cref="long"/> containing the current element id.
		/// </returns>
		/// <remarks>Do not modify this property directly</remarks>
		[DomainElementInstanceProperty]
		public long Id
		{
			// Reports 0 when no entity is wrapped instead of throwing, so an id of 0 means "no
			// entity" as well as any id the domain assigns.
			get { return Instance != null ? Instance.Id : 0; }
		}


		/// <summary>
		/// The version of the <see cref="IDomainDependency"/> element.
		/// </summary>
		/// <returns>
		/// A <see cref="long"/> containing the current element version.
		/// </returns>
		/// <remarks>Do not modify this property directly</remarks>
		[DomainElementInstanceProperty]
		public long Version
		{
			// Uses the same fallback as Id: 0 when no entity is wrapped.
			get { return Instance != null ? Instance.Version : 0; }
		}


		/// <summary>
		/// Runs every registered validation callback in registration order and joins their messages
		/// with Environment.NewLine. With no callbacks the result is an empty string.
		/// </summary>
		public override string Validate()
		{
			// Read the static field once per check, because another thread may swap the delegate
			// between calls.
			if (ValidationMethod != null)
			{
				string result = string.Empty;

				// GetInvocationList splits the multicast delegate so each callback's message is
				// kept; invoking the delegate directly would return only the last callback's
				// result.
				foreach (Func<RiaSession, ClassDiagramReference, string> callback in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ClassDiagramReference, string>>())
				{
					// The separator is added only once result is non-empty. For example, callbacks
					// returning "", "A" and "B" produce "A\nB". If the first message is empty, it
					// also adds no separator before the second.
					result += (String.IsNullOrEmpty(result) ? "" : Environment.NewLine) + callback(RiaSession, this);
				}
				return result;
			}

			return string.Empty;
		}


		/// <summary>
		/// Validation method. Called by <see cref="Validate"/>
		/// </summary>
		public static Func<RiaSession, ClassDiagramReference, string> ValidationMethod
		{
			get { return _validationMethod; }
			// Interlocked.Exchange publishes the new delegate atomically. Add and Remove still
			// read and then write, so two concurrent registrations can each overwrite the other's
			// change.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		private static Func<RiaSession, ClassDiagramReference, string> _validationMethod;


		/// <summary>
		/// The name of the <see cref="IDomainDependency"/> element.
		/// </summary>
		/// <returns>
		/// A <see cref="string"/> containing the current element name.
		/// </returns>
		/// <remarks>Do not modify this property directly</remarks>
		[DomainElementInstanceProperty]
		public string Name
		{
			// Unlike Id and Version, this has no null check, and it relies on the constructors
			// never leaving Instance null.
			get { return Instance.Name; }
			set
			{
				Instance.Name = value;
			}
		}


		/// <summary>
		/// Stereotype of the <see cref="IDomainDependency"/> element.
		/// </summary>
		/// <returns>
		/// A <see cref="IStereoType"/> containing the current Stereotype.
		/// </returns>
		/// <remarks>Do not modify this property directly</remarks>
		[Subsets(typeof(IElement), nameof(IElement.StereoType))]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set
			{
				Instance.StereoType = value;
			}
		}


		/// <summary>
		/// Derived property representing the complete set of IProperty for IDomainDependency.
		/// </summary>
		/// <remarks>
		/// <para>Do not modify this property directly, this "derived union" property is read only.</para>
		/// <para>Behind this ReadOnlyCollection is another IList type collection. You must use the following methods on the entity for adding and removing the collection items.</para>
		/// <para>entity.AddItemToAllProperties(...);</para>
		/// <para>entity.RemoveItemFromAllProperties(...);</para>
		/// </remarks>
		[Subsets(typeof(IElement), nameof(IElement.AllProperties))]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			// The collection is read only. Change its contents only through AddItemToAllProperties
			// and RemoveItemFromAllProperties.
			get { return Instance.AllProperties; }
		}

		/// <summary>
		/// Adds an item to the read only collection <see cref="AllProperties"/>
		/// </summary>
		/// <remarks>This method must be used on the domain entity instance, as the AllProperties collection is readonly</remarks>
		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// Removes an item from the read only collection <see cref="AllProperties"/>
		/// </summary>
		/// <remarks>This method must be used on the domain entity instance, as the AllProperties collection is readonly</remarks>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}


		/// <summary>
		/// Initializes a new instance of the <see cref="ClassDiagramReference" /> class for an instance of <see cref="IDomainDependency"/> .
		/// </summary>
		/// <param name="session">The active <see cref="RiaSession" />.</param>
		/// <param name="instance">An instance of <see cref="IDomainDependency"/>.</param>
		public ClassDiagramReference(RiaSession session, IDomainDependency instance)
		{
			if (session == null)
			{
				// Rejects a null session, because every callback and every ClassDiagram wrapper
				// created here receives this session.
				throw new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			RiaSession = session;
			// Unproxies the entity so that Instance, GetInstance and the Equals comparisons in the
			// setters work on the real domain object rather than a proxy.
			Instance = EntityService.UnproxyEntity<IDomainDependency>(session, instance);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ClassDiagramReference" /> class for a new instance of <see cref="IDomainDependency"/> .
		/// </summary>
		/// <param name="session">The active <see cref="RiaSession" />.</param>
		public ClassDiagramReference(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;
			// Creates a transient entity. It stays transient until a save is issued, and then
			// EntitySaved and EntityLifecycleUpdated fire.
			Instance = new IDomainDependency();
			// SubtypeName marks this dependency as a class diagram reference. The diagram lookups
			// compare against these exact strings, so renaming the type without updating them
			// leaves entities unmatched.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagramReference";
		}


		/// <summary>
		/// The parent ancestor <see cref="IElement"/> of the <see cref="IDomainDependency"/> element.
		/// </summary>
		/// <returns>
		/// A <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"/> containing the current element parent.
		/// </returns>
		[Subsets(typeof(IElement), nameof(IElement.Owner))]
		public virtual IPackage ParentPackage
		{
			// Returns null when the parent is not an IPackage, as well as when no entity is
			// wrapped.
			get { return Instance != null ? Instance.GetParentAs<IPackage>() : null; }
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
					// Assigns the parent only when it actually changes, so setting the same
					// package again does not mark the entity as modified.
					if (Instance.Parent == null || !Instance.Parent.Equals(value))
					{
						Instance.Parent = value;
					}
				}
			}
		}
		/// <summary>
		/// The related client <see cref="IElement"/> of the <see cref="IDomainDependency"/> element.
		/// </summary>
		/// <returns>
		/// A <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"/> containing the current element client.
		/// </returns>
		[Subsets(typeof(IDependsRelationship), nameof(IDependsRelationship.ClientElement))]
		public virtual IPackage ClientPackage
		{
			// Returns null when the client element is not an IPackage.
			get { return Instance != null ? Instance.GetClientElementAs<IPackage>() : null; }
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
					// Assigns the client only when it changes, the same rule as for ParentPackage.
					if (Instance.ClientElement == null || !Instance.ClientElement.Equals(value))
					{
						Instance.ClientElement = value;
					}
				}
			}
		}


		/// <summary>
		/// The associated <see cref="ClassDiagram" /> wrapper object for the <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram" /> domain entity in the diagram server element property
		/// </summary>
		[Subsets(typeof(IDependsRelationship), nameof(IDependsRelationship.ServerElement), "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
		public virtual ClassDiagram ClassDiagram
		{
			// Builds a new ClassDiagram wrapper on every read, so two reads give different wrapper
			// objects over the same entity.
			get
			{
				if (Instance == null)
				{
					return null;
				}

				// get the associated domain entity for the property
				var serverElementInstance = Instance.GetServerElementAs<IAbstractDiagram>();
				// return a new ClassDiagram only if the retrieved domain instance
				// is not null and has the correct type (SubtypeName check)
				if (serverElementInstance != null && serverElementInstance.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
				{
					// Wraps the server element only when its SubtypeName is exactly the
					// ClassDiagram name. Any other diagram kind yields null, even though it is
					// still set as the server element.
					return new ClassDiagram(RiaSession, serverElementInstance);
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
					// A null value clears the server element.
					Instance.ServerElement = null;
				}
				else
				{
					// only set changed value
					if (Instance.ServerElement == null || !Instance.ServerElement.Equals(value.Instance))
					{
						// Stores the wrapped domain entity, not the wrapper, so the domain layer
						// holds no reference to the presentation type.
						Instance.ServerElement = value.Instance;
					}
				}
			}
		}


		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				// Runs the static callback list, which is shared by all ClassDiagramReference
				// instances. This wrapper and its session are passed as arguments.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}


		/// <summary>
		/// Updated method. Called after <see cref="EntityUpdated"/> 
		/// </summary>
		public static Action<RiaSession, ClassDiagramReference, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		private static Action<RiaSession, ClassDiagramReference, string> _updatedMethod;


		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				// Fires after delete. Callbacks may still read this wrapper, since Instance is
				// kept.
				DeletedMethod(RiaSession, this);
			}
		}


		/// <summary>
		/// Deleted method. Called after <see cref="EntityDeleted"/> 
		/// </summary>
		public static Action<RiaSession, ClassDiagramReference> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		private static Action<RiaSession, ClassDiagramReference> _deletedMethod;


		/// <summary>
		/// Adds a callback method that gets invoked when <see cref="Validate"/> is called.
		/// </summary>
		/// <param name="validationMethod">A validation method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity) => <see cref="System.String"/> errorMessage.</param>
		public static void AddValidationMethod(Func<RiaSession, ClassDiagramReference, string> validationMethod)
		{
			// Delegate.Combine treats a null current list as empty. Adding the same callback twice
			// makes it run twice per call.
			ValidationMethod = (Func<RiaSession, ClassDiagramReference, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}


		/// <summary>
		/// Removes a callback method that gets invoked when <see cref="Validate"/> is called.
		/// </summary>
		/// <param name="validationMethod">A validation method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity) => <see cref="System.String"/> errorMessage.</param>
		public static void RemoveValidationMethod(Func<RiaSession, ClassDiagramReference, string> validationMethod)
		{
			// Delegate.Remove removes only the last matching registration, and it returns null
			// when the list becomes empty, which turns Validate back into returning an empty
			// string.
			ValidationMethod = (Func<RiaSession, ClassDiagramReference, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Adds a callback method that gets invoked when <see cref="EntityUpdated"/> is called.
		/// </summary>
		/// <param name="updatedMethod">A callback method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity, <see cref="System.String"/> propertyName) => void.</param>
		public static void AddUpdatedMethod(Action<RiaSession, ClassDiagramReference, string> updatedMethod)
		{
			// Each call appends to the callback list; registering the same method twice means it
			// runs twice.
			UpdatedMethod = (Action<RiaSession, ClassDiagramReference, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		/// <summary>
		/// Removes a callback method that gets invoked when <see cref="EntityUpdated"/> is called.
		/// </summary>
		/// <param name="updatedMethod">A callback method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity, <see cref="System.String"/> propertyName) => void.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, ClassDiagramReference, string> updatedMethod)
		{
			// Removes one matching registration. If the method was never added, the list is
			// unchanged.
			UpdatedMethod = (Action<RiaSession, ClassDiagramReference, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}


		/// <summary>
		/// Entity has been saved after 'Save' has been issued on server side.
		/// </summary>
		/// <remarks>
		/// Do not modify this method directly
		/// <para>If a clientside extension property shoud be updated, subscribe to the <see cref="ClassDiagramReference.SavedMethod"/> callback handler</para>
		/// </remarks>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				// Called on the save path before EntityLifecycleUpdated.
				SavedMethod(RiaSession, this);
			}
		}


		/// <summary>
		/// Saved method. Called after <see cref="EntitySaved"/> 
		/// </summary>
		/// <remarks>
		/// Do not modify this property directly
		/// <para>If a clientside extension property shoud be updated, subscribe to the <see cref="ClassDiagramReference.SavedMethod"/> callback handler</para>
		/// </remarks>
		public static Action<RiaSession, ClassDiagramReference> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		private static Action<RiaSession, ClassDiagramReference> _savedMethod;


		/// <summary>
		/// Adds a callback method that gets invoked when <see cref="EntitySaved"/> is called.
		/// </summary>
		/// <param name="savedMethod">A callback method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity) => void.</param>
		/// <remarks>
		/// Do not modify this property directly</remarks>
		public static void AddSavedMethod(Action<RiaSession, ClassDiagramReference> savedMethod)
		{
			// Registration is static and global across all instances and sessions.
			SavedMethod = (Action<RiaSession, ClassDiagramReference>)Delegate.Combine(SavedMethod, savedMethod);
		}


		/// <summary>
		/// Removes a callback method that gets invoked when <see cref="EntitySaved"/> is called.
		/// </summary>
		/// <param name="savedMethod">A callback method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity) => void.</param>
		/// <remarks>
		/// Do not modify this property directly</remarks>
		public static void RemoveSavedMethod(Action<RiaSession, ClassDiagramReference> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ClassDiagramReference>)Delegate.Remove(SavedMethod, savedMethod);
		}


		/// <summary>
		/// Adds a callback method that gets invoked when <see cref="EntityDeleted"/> is called.
		/// </summary>
		/// <param name="deletedMethod">A callback method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity) => void.</param>
		/// <remarks>
		/// Do not modify this property directly</remarks>
		public static void AddDeletedMethod(Action<RiaSession, ClassDiagramReference> deletedMethod)
		{
			// The callback stays registered until it is removed, which keeps its target object
			// alive.
			DeletedMethod = (Action<RiaSession, ClassDiagramReference>)Delegate.Combine(DeletedMethod, deletedMethod);
		}


		/// <summary>
		/// Removes a callback method that gets invoked when <see cref="EntityDeleted"/> is called.
		/// </summary>
		/// <param name="deletedMethod">A callback method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity) => void.</param>
		/// <remarks>
		/// Do not modify this property directly</remarks>
		public static void RemoveDeletedMethod(Action<RiaSession, ClassDiagramReference> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ClassDiagramReference>)Delegate.Remove(DeletedMethod, deletedMethod);
		}


		/// <summary>
		/// Entity has reached it's created or deleted transient state after 'Save' has been issued on server side.
		/// <para>This method is called after <see cref="EntitySaved"/>.</para>
		/// </summary>
		/// <remarks>Do not modify this method directly
		/// <para>If a clientside extension property shoud be updated, subscribe to the <see cref="ClassDiagramReference.EntityLifecycleUpdatedMethod">EntityLifecycleUpdatedMethod</see> callback handler.</para>
		/// </remarks>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// Fires once the transient entity has been saved or the backend entity deleted,
				// after EntitySaved.
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}


		/// <summary>
		/// EntityLifecycleUpdated method wich gets called after the transient domain entity has been saved or the backend entity has been deleted.
		/// <para>Please do not modify this code fragment</para>
		/// </summary>
		/// <remarks>Do not modify this property directly
		/// <para>If a clientside extension property shoud be updated, subscribe to the <see cref="ClassDiagramReference.EntityLifecycleUpdatedMethod">EntityLifecycleUpdatedMethod</see> callback handler.</para>
		/// </remarks>
		public static Action<RiaSession, ClassDiagramReference> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}
		private static Action<RiaSession, ClassDiagramReference> _entityLifecycleUpdatedMethod;


		/// <summary>
		/// Adds a callback method that gets invoked when <see cref="EntityLifecycleUpdated"/> is called.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">A callback method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity) => void.</param>
		/// <remarks>
		/// Do not modify this method directly
		/// </remarks>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ClassDiagramReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassDiagramReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}


		/// <summary>
		/// Removes a callback method that gets invoked when <see cref="EntityLifecycleUpdated"/> is called.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">A callback method with the form (<see cref="RiaSession"/> session, <see cref="ClassDiagramReference"/> entity) => void.</param>
		/// <remarks>
		/// Do not modify this method directly
		/// </remarks>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ClassDiagramReference> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassDiagramReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Invokes only the update callbacks and does not go through EntityUpdated. The
		/// null-conditional call makes an empty list a no-op.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
}
