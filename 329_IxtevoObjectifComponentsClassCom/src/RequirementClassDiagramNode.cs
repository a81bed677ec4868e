/*
 * Wraps an IAbstractDiagramNode entity so it can be handled as a requirement node on a class
 * diagram, passing Name, StereoType and property-list access straight through to the entity. One
 * constructor adopts an existing entity after EntityService.UnproxyEntity; the other creates a new
 * entity tagged with this wrapper's full type name as SubtypeName. Each relationship property
 * reads the entity's Parent, SemanticElement or outgoing edges, checks the related entity's
 * SubtypeName, and returns a wrapper only when it matches. The lifecycle hooks (validate, updated,
 * deleted, saved, lifecycle updated) call static multicast delegates shared by every instance and
 * registered through the Add/Remove methods.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using System.Threading;

	/// <summary>
	/// Associates this wrapper class with the IAbstractDiagramNode entity interface it wraps.
	/// </summary>
	[DomainEntityWrapperAttribute(typeof(IAbstractDiagramNode))]
	public class RequirementClassDiagramNode : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Static, so one registration applies to every RequirementClassDiagramNode in every
		/// session. A null field means no handler is registered, and each hook method checks for
		/// that before invoking.
		/// </summary>
		private static Func<RiaSession, RequirementClassDiagramNode, string> _validationMethod;
		private static Action<RiaSession, RequirementClassDiagramNode, string> _updatedMethod;
		private static Action<RiaSession, RequirementClassDiagramNode> _deletedMethod;
		private static Action<RiaSession, RequirementClassDiagramNode> _savedMethod;
		private static Action<RiaSession, RequirementClassDiagramNode> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Passed to every registered handler and to EntityService when related wrappers are built,
		/// so those wrappers belong to the same session as this one.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Assigned only in the constructors; every pass-through member below reads or writes this
		/// object.
		/// </summary>
		public IAbstractDiagramNode Instance { get; private set; }

		public override object GetInstance() 
		{
			return Instance;
		}

		/// <summary>
		/// Pass-through with no null guard, unlike Id and Version below.
		/// </summary>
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
		/// Yields 0 instead of throwing when Instance is null; Version below follows the same rule.
		/// </summary>
		[DomainElementInstanceProperty]
		public long Id 
		{ 
			get
			{
				return Instance != null ? Instance.Id : 0;
			}
		}

		[DomainElementInstanceProperty]
		public long Version 
		{ 
			get
			{
				return Instance != null ? Instance.Version : 0;
			}
		}

		[DomainElementInstanceProperty]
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

		/// <summary>
		/// Reads and writes the entity's StereoType directly, with no SubtypeName check.
		/// </summary>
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

		/// <summary>
		/// Returned as the entity exposes it; additions and removals go through the two methods
		/// below, which forward to the entity.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties 
		{ 
			get
			{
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


		/// <summary>
		/// Wraps an existing entity. Both arguments are required, and Instance holds the result of
		/// UnproxyEntity rather than the argument, so later Equals checks in the setters compare
		/// against that object.
		/// </summary>
		public RequirementClassDiagramNode(RiaSession session, IAbstractDiagramNode instance)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			if (instance == null)
			{
				throw new ArgumentNullException("instance");
			}

			RiaSession = session;
			Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
		}

		public RequirementClassDiagramNode(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}

			RiaSession = session;
			Instance = new IAbstractDiagramNode();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode";
		}

		/// <summary>
		/// Unlike the Parent-based properties below, this one reads and writes SemanticElement, so
		/// setting it leaves the node's owner unchanged.
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
		public virtual ClassDiagram ClassDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				// A semantic element that is an IAbstractDiagram but carries a different
				// SubtypeName yields null here, even though an element is present.
				var p = Instance.GetSemanticElementAs<IAbstractDiagram>();
				// A new ClassDiagram wrapper is constructed on every read.
				return p != null && p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"
				       ? new ClassDiagram(RiaSession, p) 
					   : null;
			}

			set
			{
				if (Instance == null)
				{
					return;
				}

				if (value == null)
				{
					Instance.SemanticElement = null;
				}
				else
				{
					// Assigns only when the target differs, so setting the same diagram again
					// leaves SemanticElement untouched.
					if (Instance.SemanticElement == null ||
					    !Instance.SemanticElement.Equals(value.Instance))
					{
						Instance.SemanticElement = value.Instance;
					}
				}
			}
		}

		/// <summary>
		/// Every Parent* property and this one read and write the same Instance.Parent, so
		/// assigning any one of them replaces the owner seen by all the others.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")]
		public virtual IDomainEntityWrapper RequirementsDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				// A null parent falls through p?. to a null SubtypeName and the getter returns
				// null.
				var p = Instance.GetParentAs<IDiagramElement>();
				return p?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"
				       ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram", p) 
					   : null;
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
					// If value wraps something that is not an IDiagramElement, the as-cast yields
					// null, and either branch then assigns null, so the owner is cleared rather
					// than set.
					if (Instance.Parent == null ||
					    !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}

		/// <summary>
		/// Collects the entity's OutgoingSimpleEdges whose SubtypeName is the refines-link type and
		/// wraps each one. A new list is built on every read, and it is empty when Instance or its
		/// edge collection is null.
		/// </summary>
		public virtual IList<IDomainEntityWrapper> IncomingClasDiagRefinesLinks
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var entities = Instance?.OutgoingSimpleEdges;
				if (entities == null)
				{
					return result;
				}

				foreach (var dObject in entities.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementRefinesLink", dObject));
				}
				return result;
			}
		}

		/// <summary>
		/// Runs every registered validator in registration order and joins their messages.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var result = String.Empty;
				// Walking GetInvocationList instead of invoking the multicast delegate keeps every
				// validator's return value; a direct call would return only the last one.
				foreach (Func<RiaSession, RequirementClassDiagramNode, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, RequirementClassDiagramNode, string>>())
				{
					// A newline is added only once result is non-empty. Validators returning "",
					// "B" give "B"; validators returning "A", "" give "A" plus a trailing newline;
					// validators returning "A", "B" give "A", a newline, then "B".
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}

		/// <summary>
		/// Only the static Add/Remove methods change this value, and the setter stores it with
		/// Interlocked.Exchange.
		/// </summary>
		public static Func<RiaSession, RequirementClassDiagramNode, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _validationMethod, value);
			}
		}

		/// <summary>
		/// Passes the changed property's name to every registered update handler;
		/// InvokeUpdatedMethods below does the same.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		}

		public static Action<RiaSession, RequirementClassDiagramNode, string> UpdatedMethod
		{
			get
			{
				return _updatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _updatedMethod, value);
			}
		}

		/// <summary>
		/// Invokes every registered delete handler with this wrapper.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
				DeletedMethod(RiaSession, this);
		}

		public static Action<RiaSession, RequirementClassDiagramNode> DeletedMethod
		{
			get
			{
				return _deletedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _deletedMethod, value);
			}
		}

		/// <summary>
		/// Delegate.Combine with a null current value returns the added delegate alone. Adding the
		/// same delegate twice makes it run twice per validation.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, RequirementClassDiagramNode, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, RequirementClassDiagramNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove drops the last matching occurrence, does nothing if the delegate is not
		/// registered, and leaves null once the last handler is removed.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, RequirementClassDiagramNode, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, RequirementClassDiagramNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Combine/Remove here follow the same rules as the validation methods above.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, RequirementClassDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementClassDiagramNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, RequirementClassDiagramNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, RequirementClassDiagramNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// Invokes every registered save handler with this wrapper.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
				SavedMethod(RiaSession, this);
		}

		public static Action<RiaSession, RequirementClassDiagramNode> SavedMethod
		{
			get
			{
				return _savedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _savedMethod, value);
			}
		}

		/// <summary>
		/// Save handlers are added and removed with the same Combine/Remove rules as validators.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, RequirementClassDiagramNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementClassDiagramNode>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, RequirementClassDiagramNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, RequirementClassDiagramNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		/// <summary>
		/// Delete handlers follow the same Combine/Remove rules.
		/// </summary>
		public static void AddDeletedMethod(Action<RiaSession, RequirementClassDiagramNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementClassDiagramNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, RequirementClassDiagramNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, RequirementClassDiagramNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		/// <summary>
		/// Holds the handlers run by EntityLifecycleUpdated; the same static sharing and
		/// null-means-none rule apply.
		/// </summary>
		public static Action<RiaSession, RequirementClassDiagramNode> EntityLifecycleUpdatedMethod
		{
			get
			{
				return _entityLifecycleUpdatedMethod;
			}
			private set
			{
				Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
			}
		}

		/// <summary>
		/// The handler list is extended with Delegate.Combine, so repeated registration runs a
		/// handler repeatedly.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementClassDiagramNode>
			entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementClassDiagramNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, RequirementClassDiagramNode>
			entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, RequirementClassDiagramNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// Takes no property name, unlike EntityUpdated.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
				EntityLifecycleUpdatedMethod(RiaSession, this);
		}

		/// <summary>
		/// Same effect as EntityUpdated: the shared update handlers receive this wrapper and
		/// propertyName.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
				UpdatedMethod(RiaSession, this, propertyName);
		}

		/// <summary>
		/// Same Parent-based pattern as RequirementsDiagram, matched against the activity-diagram
		/// SubtypeName; the wrapper comes from EntityService rather than a direct constructor.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram")]
		public virtual IDomainEntityWrapper ParentActivityDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var p = Instance.GetParentAs<IDiagramElement>();
				return p?.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram"
				       ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram", p) 
					   : null;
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
					if (Instance.Parent == null ||
					    !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}

		/// <summary>
		/// Parent-based owner matched against the block-diagram SubtypeName; writing it replaces
		/// any other owner.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual IDomainEntityWrapper ParentBlockDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var p = Instance.GetParentAs<IDiagramElement>();
				return p?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram"
				       ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram", p) 
					   : null;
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
					if (Instance.Parent == null ||
					    !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}

		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
		public virtual ClassDiagram ParentClassDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var p = Instance.GetParentAs<IAbstractDiagram>();
				return p != null && p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"
				       ? new ClassDiagram(RiaSession, p) 
					   : null;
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
					if (Instance.Parent == null ||
					    !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}
			}
		}

		/// <summary>
		/// Parent-based owner matched against the goal-diagram SubtypeName, with the same setter
		/// rules as RequirementsDiagram.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")]
		public virtual IDomainEntityWrapper ParentGoalDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var p = Instance.GetParentAs<IDiagramElement>();
				return p?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"
				       ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram", p) 
					   : null;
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
					if (Instance.Parent == null ||
					    !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}

		/// <summary>
		/// Parent-based owner matched against the internal-block-diagram SubtypeName; a parent with
		/// any other SubtypeName reads as null here.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual IDomainEntityWrapper ParentInternalBlockDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var p = Instance.GetParentAs<IDiagramElement>();
				return p?.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram"
				       ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram", p) 
					   : null;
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
					if (Instance.Parent == null ||
					    !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}

		/// <summary>
		/// Parent-based owner matched against the system-context-diagram SubtypeName, sharing
		/// Instance.Parent with the other owner properties.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram")]
		public virtual IDomainEntityWrapper ParentSystemContextDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var p = Instance.GetParentAs<IDiagramElement>();
				return p?.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram"
				       ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram", p) 
					   : null;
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
					if (Instance.Parent == null ||
					    !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}

		/// <summary>
		/// Parent-based owner matched against the use-case-diagram SubtypeName; setting null clears
		/// Parent for every owner property at once.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")]
		public virtual IDomainEntityWrapper ParentUseCaseDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var p = Instance.GetParentAs<IDiagramElement>();
				return p?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram"
				       ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram", p) 
					   : null;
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
					if (Instance.Parent == null ||
					    !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}

		/// <summary>
		/// Parent-based owner matched against the package-diagram SubtypeName; the setter writes
		/// only when the new parent differs from the current one.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
		public virtual IDomainEntityWrapper ParentPackageDiagram
		{
			get
			{
				if (Instance == null)
				{
					return null;
				}

				var p = Instance.GetParentAs<IDiagramElement>();
				return p?.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram"
				       ? EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram", p) 
					   : null;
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
					if (Instance.Parent == null ||
					    !Instance.Parent.Equals(value.GetInstance() as IDiagramElement))
					{
						Instance.Parent = value.GetInstance() as IDiagramElement;
					}
				}
			}
		}
	}
}
