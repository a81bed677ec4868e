/*
 * Wraps an IAbstractDiagramLane domain entity for one RiaSession and forwards state flags,
 * identity, name, stereotype and properties to it. It also exposes a Description kept as a named
 * diagram element property, a Package taken from the semantic element, an owning
 * RequirementsDiagramRegion, and child lane node references, the last two filtered by SubtypeName.
 * Static delegate chains let other code register validation, update, save, delete and lifecycle
 * handlers that are shared by every instance; the overridden callbacks call these with the session
 * and this wrapper. The one-argument constructor creates a new entity stamped with this wrapper's
 * subtype name, while the two-argument constructor unproxies an existing entity.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers
{
	/// <summary>
	/// The attribute ties this wrapper to IAbstractDiagramLane; which wrapper an entity belongs to
	/// is recorded in its SubtypeName, which the one-argument constructor sets.
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramLane))]
	public class RequirementsDiagramLane : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Session the wrapped entity belongs to.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Domain entity that does all the work here in the wrapper.
		/// </summary>
		public IAbstractDiagramLane Instance { get; private set; }

		/// <summary>
		/// Hands back the wrapped entity itself, not the wrapper, typed as object.
		/// </summary>
		public override object GetInstance()
		{
			return this.Instance;
		}
		
		// -----------------------------------------------------------------------
		// ------------------------- properties ----------------------------------
		// -----------------------------------------------------------------------
		public override bool IsEntityTransient
		{
			// These three flags read Instance with no null guard, unlike Id and Version, so
			// Instance must be set before they are read.
			get { return Instance.IsEntityTransient; }
		}

		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}

		[DomainElementInstanceProperty]
		public long Id
		{
			// Yields 0 when no entity is wrapped.
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		// -----------------------------------------------------------------------
		// ------------------------- validation ----------------------------------
		// -----------------------------------------------------------------------
		public override string Validate()
		{
			// With no handlers registered the method returns the empty string.
			if (ValidationMethod != null)
			{
				string result = string.Empty;

				// Each handler is called on its own through GetInvocationList, so every message is
				// collected; calling the multicast delegate directly would return only the last
				// handler's result.
				foreach (Func<RiaSession, RequirementsDiagramLane, string> myInvocation in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, RequirementsDiagramLane, string>>())
				{
					// The messages are joined with a line break between them; a handler that
					// returns null or "" before any text adds nothing.
					result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + myInvocation(this.RiaSession, this);
				}
				// Example: handlers returning "A" then "" give "A" followed by a trailing line
				// break, because result is already non-empty when the second one is appended.
				return result;
			}
			return string.Empty;
		}

		/// <summary>
		/// Call chain for validating Model RequirementsDiagramLane.
		/// </summary>
		public static Func<RiaSession, RequirementsDiagramLane, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter swaps the reference with Interlocked.Exchange; the chain is static, so a
			// handler applies to every lane wrapper in every session.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// Adds validation method to the list of method that needs to be invoked in the process of validating model RequirementsDiagramLane
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void AddValidationMethod(Func<RiaSession, RequirementsDiagramLane, string> validationMethod)
		{
			// Delegate.Combine treats a null chain as empty, so the first handler is stored as is;
			// adding the same handler twice makes it run twice.
			ValidationMethod = (Func<RiaSession, RequirementsDiagramLane, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Removes validation method from the methods that needs to be invoked in the process of validating model RequirementsDiagramLane.
		/// </summary>
		/// <param name="validationMethod"></param>
		public static void RemoveValidationMethod(Func<RiaSession, RequirementsDiagramLane, string> validationMethod)
		{
			// Delegate.Remove drops the last matching occurrence and yields null once the chain is
			// empty, after which Validate returns the empty string.
			ValidationMethod = (Func<RiaSession, RequirementsDiagramLane, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		/// <summary>
		/// Backing field for ValidationMethod; the other chains' fields are declared further down.
		/// </summary>
		private static Func<RiaSession, RequirementsDiagramLane, string> _validationMethod;

		// -----------------------------------------------------------------------
		// ------------------------- entity update callback methods --------------
		// -----------------------------------------------------------------------

		/// <summary>
		/// Function is called when the lane is updated locally.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			// pass the RequirementsDiagramLane to the entity update method(s) defined
			if (UpdatedMethod != null)
				UpdatedMethod(this.RiaSession, this, propertyName);
		}

		/// <summary>
		/// Handlers in this chain also receive the name of the changed property, for example
		/// "Description" from the setter below.
		/// </summary>
		public static Action<RiaSession, RequirementsDiagramLane, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// Runs the same chain as EntityUpdated, using a null-conditional call instead of an
		/// explicit check.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
		}

		public static void AddUpdatedMethod(Action<RiaSession, RequirementsDiagramLane, string> updatedMethod)
		{
			// Combine and Remove here, and in the save, delete and lifecycle pairs below, behave
			// as described for the validation chain.
			UpdatedMethod = (Action<RiaSession, RequirementsDiagramLane, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, RequirementsDiagramLane, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementsDiagramLane, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Function is called when the lane is saved.
		/// </summary>
		public override void EntitySaved()
		{
			// pass the RequirementsDiagramLane to the entity saved method(s) defined
			if (SavedMethod != null)
				SavedMethod(this.RiaSession, this);
		}

		/// <summary>
		/// Chain run by EntitySaved with the session and this wrapper.
		/// </summary>
		public static Action<RiaSession, RequirementsDiagramLane> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static void AddSavedMethod(Action<RiaSession, RequirementsDiagramLane> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementsDiagramLane>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, RequirementsDiagramLane> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementsDiagramLane>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Function is called when the lane is deleted.
		/// </summary>
		public override void EntityDeleted()
		{
			// pass the RequirementsDiagramLane to the entity deleted method(s) defined
			if (DeletedMethod != null)
				DeletedMethod(this.RiaSession, this);
		}

		/// <summary>
		/// Chain run by EntityDeleted with the session and this wrapper.
		/// </summary>
		public static Action<RiaSession, RequirementsDiagramLane> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static void AddDeletedMethod(Action<RiaSession, RequirementsDiagramLane> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementsDiagramLane>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, RequirementsDiagramLane> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementsDiagramLane>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Chain run by EntityLifecycleUpdated; like the other chains it does nothing while null.
		/// </summary>
		public static Action<RiaSession, RequirementsDiagramLane> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagramLane> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagramLane>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementsDiagramLane> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementsDiagramLane>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
				EntityLifecycleUpdatedMethod(this.RiaSession, this);
		}
		/// <summary>
		/// Static backing fields, so registrations outlive any single wrapper; the session reaches
		/// the handlers as an argument instead.
		/// </summary>
		private static Action<RiaSession, RequirementsDiagramLane, string> _updatedMethod;
		private static Action<RiaSession, RequirementsDiagramLane> _savedMethod;
		private static Action<RiaSession, RequirementsDiagramLane> _deletedMethod;
		private static Action<RiaSession, RequirementsDiagramLane> _entityLifecycleUpdatedMethod;

		[DomainElementInstanceProperty]
		public string Name
		{
			// Forwarded to the entity without a null guard.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}


		// Association: StereoType.Element == "IElement"

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get
			{
				// Read and written straight through to the entity.
				return Instance.StereoType;
			}
			set
			{
				Instance.StereoType = value;
			}
		}


		// Association: Property.Element == "IElement"

		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get
			{
				// Returned read-only; changes go through AddItemToAllProperties and
				// RemoveItemFromAllProperties, which forward to the entity.
				return Instance.AllProperties;
			}
		}

		public void AddItemToAllProperties(IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
		public void RemoveItemFromAllProperties(IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}

		// -----------------------------------------------------------------------
		// ------------------------- constructors ---------------------------------
		// -----------------------------------------------------------------------
		/// <summary>
		/// Constructor used when creating from nothing.
		/// </summary>
		public RequirementsDiagramLane(RiaSession session)
			: base()
		{
			// A session is required because every callback and every child wrapper is given this
			// session.
			if (session == null)
				throw new ArgumentNullException("session");

			this.RiaSession = session;
			// A new entity is created here; only this path stamps the subtype name.
			this.Instance = new IAbstractDiagramLane();

			// This string is what the region and node reference filters compare against, so
			// changing it would hide this lane from code that filters by subtype.
			this.Instance.SubtypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane";
		}

		public RequirementsDiagramLane(RiaSession session, IAbstractDiagramLane instance)
			: base()
		{
			if (session == null)
				throw new ArgumentNullException("session");

			if (instance == null)
				throw new ArgumentNullException("instance");

			this.RiaSession = session;
			// The entity's existing SubtypeName is left unchanged on this path.
			this.Instance = EntityService.UnproxyEntity<IAbstractDiagramLane>(session, instance);
		}

		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				var result = "";
				// The value is looked up by the property name "Description"; a missing property or
				// a null value both read as "".
				var property = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property != null && property.ValueAsString != null)
					result = property.ValueAsString;
				return result;
			}
			set
			{
				var diagramElementProperty = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (diagramElementProperty == null)
				{
					// On first write a property record is made and linked to the entity via
					// DiagramElement, with its value set before handlers are notified, so they see
					// the new text.
					diagramElementProperty = new IDiagramElementProperty();
					diagramElementProperty.PropertyName = "Description";
					diagramElementProperty.DiagramElement = Instance;
					diagramElementProperty.ValueAsString = value;
					EntityUpdated("Description");
					Instance.Touch();
				}
				else if (diagramElementProperty.ValueAsString != value)
				{
					diagramElementProperty.ValueAsString = value;
					EntityUpdated("Description");
					Instance.Touch();
				}
			}
		}

		// Association: Parent.SemanticElement => IDiagramElement

		[Subsets(typeof(IDiagramElement), "SemanticElement")]
		public virtual IPackage Package
		{
			get
			{
				// A null Instance yields no package instead of throwing.
				if (Instance == null)
					return null;
				// The semantic element is returned typed as IPackage through the entity's helper.
				return Instance.GetSemanticElementAs<IPackage>();
			}
			set
			{
				if (this.Instance == null)
					return;

				if (value == null)
				{
					// Assigning null clears the semantic element.
					Instance.SemanticElement = null;
					return;
				}

				// Reassignment is skipped when the same element is already set.
				if (this.Instance.SemanticElement == null || !this.Instance.SemanticElement.Equals(value))
				{
					Instance.SemanticElement = value;
				}
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion")]
		public virtual RequirementsDiagramRegion RequirementsDiagramRegion
		{
			get
			{
				if (Instance == null)
					return null;

				// Only an owner stamped with the RequirementsDiagramRegion subtype name counts;
				// any other parent reads as null.
				var owner = Instance.GetParentAs<IAbstractDiagramRegion>();
				if (owner != null && owner.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion")
					return new RequirementsDiagramRegion(this.RiaSession, owner);
				return null;
			}
			set
			{
				if (this.Instance == null)
					return;

				if (value == null)
				{
					Instance.Parent = null;
					return;
				}

				// The comparison and assignment use the region's wrapped entity, not the wrapper.
				if (this.Instance.Parent == null || !this.Instance.Parent.Equals(value.Instance))
				{
					this.Instance.Parent = value.Instance;
				}
			}
		}

		public virtual IList<RequirementsDiagramLaneNodeReference> LaneNodeReferences
		{
			get
			{
				// A fresh list is built on every read; adding to or removing from it does not
				// change the entity.
				IList<RequirementsDiagramLaneNodeReference> result = new List<RequirementsDiagramLaneNodeReference>();
				if (Instance == null)
					return result;

				// Children must be IAbstractDiagramLaneNodeReference and carry the
				// RequirementsDiagramLaneNodeReference subtype name; others are skipped.
				foreach (var child in Instance.NodeReferences.OfType<IAbstractDiagramLaneNodeReference>().
					Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference"))
				{
					result.Add(new RequirementsDiagramLaneNodeReference(this.RiaSession, child));
				}
				return result;
			}
		}

	}
}
