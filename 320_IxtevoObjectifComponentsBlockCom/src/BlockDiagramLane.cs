/*
 * Typed wrapper for a block diagram lane entity: it holds the session and the underlying
 * IAbstractDiagramLane, and its properties read and write that instance directly. Related entities
 * are filtered by their SubtypeName strings and wrapped again on every access. Static delegate
 * chains, shared by every lane, receive the validation, update, save, delete and lifecycle
 * callbacks; Add and Remove methods rebuild each chain with Delegate.Combine or Delegate.Remove.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// Wraps a domain entity of type 'BlockDiagramLane' (the live counterpart of BlockDiagramLaneRevision, with the same members).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramLane))]
	public class BlockDiagramLane : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Passed to every callback and to the wrappers created for related entities.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		public IAbstractDiagramLane Instance { get; private set; }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version read 0 when there is no instance.
			get { return Instance == null ? 0 : Instance.Id; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance == null ? 0 : Instance.Version; }
		}

		public BlockDiagramLane(RiaSession session, IAbstractDiagramLane instance)
		{
			if (session == null) throw new ArgumentNullException("session");
			if (instance == null) throw new ArgumentNullException("instance");
			RiaSession = session;
			Instance = EntityService.UnproxyEntity<IAbstractDiagramLane>(session, instance);
		}

		/// <summary>
		/// Use this constructor for a new entity, i.e. if no data has been loaded from the server before.
		/// </summary>
		public BlockDiagramLane(RiaSession session)
		{
			if (session == null) throw new ArgumentNullException("session");
			RiaSession = session;
			Instance = new IAbstractDiagramLane();
			// The SubtypeName marks the new entity as a block diagram lane; getters like the ones
			// below select related entities by exactly such strings, so a different value hides
			// the entity from them.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane";
		}

		public override object GetInstance()
		{
			return Instance;
		}

		public override bool IsEntityTransient
		{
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

		/// <summary>
		/// Static, so a registered callback runs for every lane in every session; it gets the
		/// session and the lane as arguments.
		/// </summary>
		private static Func<RiaSession, BlockDiagramLane, string> _validationMethod;
		private static Action<RiaSession, BlockDiagramLane, string> _updatedMethod;
		private static Action<RiaSession, BlockDiagramLane> _savedMethod;
		private static Action<RiaSession, BlockDiagramLane> _deletedMethod;
		private static Action<RiaSession, BlockDiagramLane> _entityLifecycleUpdatedMethod;

		public static Func<RiaSession, BlockDiagramLane, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The setter is private, so the chain changes only through the Add and Remove methods;
			// Interlocked.Exchange makes each write of the field atomic.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		public static Action<RiaSession, BlockDiagramLane, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		public static Action<RiaSession, BlockDiagramLane> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		public static Action<RiaSession, BlockDiagramLane> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		public static Action<RiaSession, BlockDiagramLane> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddValidationMethod(Func<RiaSession, BlockDiagramLane, string> validationMethod)
		{
			// Combining with a null chain just yields the new delegate, and removing the last one
			// yields null, which the invoking methods check for.
			ValidationMethod = (Func<RiaSession, BlockDiagramLane, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		public static void RemoveValidationMethod(Func<RiaSession, BlockDiagramLane, string> validationMethod)
		{
			// Delegate.Remove drops the last occurrence of the delegate; removing one that is not
			// registered leaves the chain unchanged.
			ValidationMethod = (Func<RiaSession, BlockDiagramLane, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		public static void AddUpdatedMethod(Action<RiaSession, BlockDiagramLane, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, BlockDiagramLane, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, BlockDiagramLane, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, BlockDiagramLane, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		public static void AddSavedMethod(Action<RiaSession, BlockDiagramLane> savedMethod)
		{
			SavedMethod = (Action<RiaSession, BlockDiagramLane>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, BlockDiagramLane> savedMethod)
		{
			SavedMethod = (Action<RiaSession, BlockDiagramLane>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, BlockDiagramLane> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, BlockDiagramLane>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, BlockDiagramLane> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, BlockDiagramLane>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagramLane> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagramLane>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagramLane> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagramLane>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Runs every registered validator; their messages are joined with a line break between them.
		/// </summary>
		public override string Validate()
		{
			var result = string.Empty;
			if (ValidationMethod == null) return result;
			// Each validator is called separately, because invoking a multicast Func directly
			// returns only the last result. Example: "A" then "B" gives "A", a line break, "B"; an
			// empty first message adds no separator, so "" then "B" gives "B".
			foreach (Func<RiaSession, BlockDiagramLane, string> validationMethod in ValidationMethod.GetInvocationList())
			{
				result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
			}
			return result;
		}

		public override void EntityUpdated(string propertyName)
		{
			// Every registered handler runs in registration order; an exception in one stops the
			// ones after it.
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null) UpdatedMethod(RiaSession, this, propertyName);
		}

		public override void EntitySaved()
		{
			if (SavedMethod != null) SavedMethod(RiaSession, this);
		}

		public override void EntityDeleted()
		{
			if (DeletedMethod != null) DeletedMethod(RiaSession, this);
		}

		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null) EntityLifecycleUpdatedMethod(RiaSession, this);
		}

		[DomainElementProperty]
        [LargeTextFormatAttribute("RTF")]
		public String Description
		{
			get
			{
                string returnValue = "";
                
                // Description is stored as a diagram element property named "Description"; a
                // missing property or null value yields an empty string, never null.
                IDiagramElementProperty property = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (property != null && property.ValueAsString != null)
                {
                    returnValue = property.ValueAsString;
                }

                return returnValue;
            }
			set
			{
				// The setter finds the same named property; for an existing property an unchanged
				// value returns before any notification. A missing property is created with its
				// name and owning element, so setting it always notifies, even with an equal
				// value.
				IDiagramElementProperty property = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property == null)
				{
					property = new IDiagramElementProperty();
					property.PropertyName = "Description";
					property.DiagramElement = Instance;
				}
				else if (property.ValueAsString == value) return;
				property.ValueAsString = value;
				// Update listeners run after the value is stored, then Instance.Touch is called.
				EntityUpdated("Description");
				Instance.Touch();
			}
		}

		[Subsets(typeof(IDiagramElement), nameof(IDiagramElement.SemanticElement))]
		public virtual IPackage Package
		{
			get { return Instance == null ? null : Instance.GetSemanticElementAs<IPackage>(); }
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.SemanticElement = null; return; }
				// The semantic element is assigned only when it differs, so setting the same
				// package again changes nothing.
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value)) Instance.SemanticElement = value;
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion")]
		public virtual BlockDiagramRegion BlockDiagramRegion
		{
			get
			{
				// Only a parent region with the block region subtype is wrapped; other parents
				// give null. A new wrapper is created on every read, so compare results by their
				// instances, not by reference.
				IAbstractDiagramRegion e = Instance == null ? null : Instance.GetParentAs<IAbstractDiagramRegion>();
				return e != null && e.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion" ? new BlockDiagramRegion(RiaSession, e) : null;
			}
			set
			{
				if (Instance == null) return;
				if (value == null) { Instance.Parent = null; return; }
				// The parent is assigned only when it differs from the region's instance.
				if (Instance.Parent == null || !Instance.Parent.Equals(value.GetInstance())) Instance.Parent = value.Instance;
			}
		}

		public virtual IList<BlockDiagramLaneNodeReference> LaneNodeReferences
		{
			get
			{
				// A fresh list is built on every read, so adding to it does not change the
				// entity's node references; without an instance it stays empty.
				IList<BlockDiagramLaneNodeReference> result = new List<BlockDiagramLaneNodeReference>();
				if (Instance == null) return result;
				foreach (IAbstractDiagramLaneNodeReference item in Instance.NodeReferences.OfType<IAbstractDiagramLaneNodeReference>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference"))
				{
					result.Add(new BlockDiagramLaneNodeReference(RiaSession, item));
				}
				return result;
			}
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			// Name and StereoType go straight to the instance, with no change check and no update
			// callbacks, unlike Description.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}
	}
}
