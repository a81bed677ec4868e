/*
 * Wraps a diagram entity so it can be handled as a block diagram: reading and writing its
 * properties, listing its typed children, and running hooks when it is validated, updated, saved
 * or deleted. A wrapper either adopts an existing diagram or creates a new one tagged with this
 * class's full name as its subtype. Each collection property scans one of the diagram's child,
 * client or server lists, keeps entries whose SubtypeName matches one exact type-name string, and
 * wraps each match, sharing this wrapper's session. Hooks are static multicast delegates, so a
 * handler registered once applies to every BlockDiagram, and the lifecycle overrides pass this
 * wrapper and its session to them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	[Ixtevo.RiaFramework.RiaEntityAttributes.AllowedCopyMoveActionAttribute(Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.Copy | Ixtevo.RiaFramework.RiaEntityAttributes.CopyMoveAction.Move, false)]
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapperAttribute(typeof(IAbstractDiagram))]
	public class BlockDiagram : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// These static fields are shared by every BlockDiagram instance. Each holds the multicast
		/// chain built by the matching Add and Remove methods. It is null while no handler is
		/// registered, which is why every caller checks for null before invoking.
		/// </summary>
		private static Func<RiaSession, BlockDiagram, string> _validationMethod;
		private static Action<RiaSession, BlockDiagram, string> _updatedMethod;
		private static Action<RiaSession, BlockDiagram> _deletedMethod;
		private static Action<RiaSession, BlockDiagram> _savedMethod;
		private static Action<RiaSession, BlockDiagram> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// This is the session given to the constructor. It is passed on to every child wrapper
		/// built by the collection getters and to every registered hook.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// This is set only in the constructors, and both constructors either assign it or throw,
		/// so it is not null after construction.
		/// </summary>
		public IAbstractDiagram Instance { get; private set; }

		public override object GetInstance()
		{
			return Instance;
		}

		/// <summary>
		/// These state flags read Instance directly, without the null check that Id and Version
		/// use.
		/// </summary>
		public override bool IsEntityTransient { get { return Instance.IsEntityTransient; } }
		public override bool IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
		public override bool IsEntityDeleted { get { return Instance.IsEntityDeleted; } }

		[DomainElementInstanceProperty]
		public long Id
		{
			// Id and Version fall back to 0 when there is no instance instead of throwing.
			get { return Instance != null ? Instance.Id : 0; }
		}

		[DomainElementInstanceProperty]
		public long Version
		{
			get { return Instance != null ? Instance.Version : 0; }
		}

		[DomainElementInstanceProperty]
		public string Name
		{
			// Name reads and writes straight through to the entity. Unlike Description, setting it
			// does not call EntityUpdated or Touch here.
			get { return Instance.Name; }
			set { Instance.Name = value; }
		}

		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get { return Instance.StereoType; }
			set { Instance.StereoType = value; }
		}

		/// <summary>
		/// The returned collection is read-only. Changes go through AddItemToAllProperties and
		/// RemoveItemFromAllProperties, which forward to the entity.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get { return Instance.AllProperties; }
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
		/// Wraps an existing entity. A null session or instance throws before any state is set. The
		/// stored Instance is whatever EntityService.UnproxyEntity returns for the argument.
		/// </summary>
		public BlockDiagram(RiaSession session, IAbstractDiagram instance)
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
			Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance);
		}

		/// <summary>
		/// Creates a new diagram entity and stamps its SubtypeName with this class's full name, the
		/// same kind of string the getters in this file filter children by. Without the stamp,
		/// SubtypeName filters of this kind would not match the new diagram.
		/// </summary>
		public BlockDiagram(RiaSession session)
		{
			if (session == null)
			{
				throw new ArgumentNullException("session");
			}
			RiaSession = session;

			Instance = new IAbstractDiagram();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram";
		}

		/// <summary>
		/// Every call builds a new list with new wrapper objects. Adding to or removing from the
		/// returned list does not change the diagram. Only nodes whose SubtypeName equals the
		/// string exactly are included, so a node with any other subtype, or with a null one, is
		/// skipped.
		/// </summary>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")]
		public virtual IList<BlockNode> BlockNodes
		{
			get
			{
				IList<BlockNode> result = new List<BlockNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode"))
				{
					result.Add(new BlockNode(RiaSession, node));
				}
				return result;
			}
		}

		/// <summary>
		/// Package and ParentAsPattern both read and write the same Instance.Parent. Setting one
		/// replaces whatever the other had set.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual IPackage Package
		{
			get
			{
				if (Instance == null) return null;
				return Instance.GetParentAs<IPackage>();
			}
			set
			{
				if (Instance == null) return;
				// Assigning null detaches the diagram from its parent.
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}
				// The parent is written only when it actually changes, so assigning the current
				// parent again leaves the entity untouched.
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		/// <summary>
		/// Link collections like this one filter child edges (IAbstractDiagramEdge), while node
		/// collections filter IAbstractDiagramNode. A child of the wrong kind is skipped even if
		/// its subtype string matches.
		/// </summary>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink")]
		public virtual IList<BlockAggregationLink> BlockAggregationLinks
		{
			get
			{
				IList<BlockAggregationLink> result = new List<BlockAggregationLink>();
				if (Instance == null) return result;
				foreach (var edge in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink"))
				{
					result.Add(new BlockAggregationLink(RiaSession, edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode")]
		public virtual IList<BlockInterfaceNode> BlockInterfaceNodes
		{
			get
			{
				IList<BlockInterfaceNode> result = new List<BlockInterfaceNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode"))
				{
					result.Add(new BlockInterfaceNode(RiaSession, node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink")]
		public virtual IList<StandardPortRealizesLink> StandardPortRealizesLinks
		{
			get
			{
				IList<StandardPortRealizesLink> result = new List<StandardPortRealizesLink>();
				if (Instance == null) return result;
				foreach (var edge in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
				{
					result.Add(new StandardPortRealizesLink(RiaSession, edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink")]
		public virtual IList<StandardPortUsesLink> StandardPortUsesLinks
		{
			get
			{
				IList<StandardPortUsesLink> result = new List<StandardPortUsesLink>();
				if (Instance == null) return result;
				foreach (var edge in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
				{
					result.Add(new StandardPortUsesLink(RiaSession, edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode")]
		public virtual IList<UnitNode> UnitNodes
		{
			get
			{
				IList<UnitNode> result = new List<UnitNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode"))
				{
					result.Add(new UnitNode(RiaSession, node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode")]
		public virtual IList<QuantityKindNode> QuantityKindNodes
		{
			get
			{
				IList<QuantityKindNode> result = new List<QuantityKindNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode"))
				{
					result.Add(new QuantityKindNode(RiaSession, node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode")]
		public virtual IList<BlockValueTypeNode> ValueTypeNodes
		{
			get
			{
				IList<BlockValueTypeNode> result = new List<BlockValueTypeNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode"))
				{
					result.Add(new BlockValueTypeNode(RiaSession, node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode")]
		public virtual IList<FlowSpecificationNode> FlowSpecificationNodes
		{
			get
			{
				IList<FlowSpecificationNode> result = new List<FlowSpecificationNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode"))
				{
					result.Add(new FlowSpecificationNode(RiaSession, node));
				}
				return result;
			}
		}

		/// <summary>
		/// Description is not a field on the entity. It lives in the diagram's
		/// DiagramElementProperties as an entry whose PropertyName is "Description", and the first
		/// such entry is used.
		/// </summary>
		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				// A missing entry or a null stored value both read as an empty string, so callers
				// never get null.
				string result = "";
				var property = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property != null && property.ValueAsString != null)
				{
					result = property.ValueAsString;
				}
				return result;
			}
			set
			{
				// The setter has two paths. If no entry exists, it creates one and always raises
				// the update. If an entry exists, it raises the update only when the text differs.
				var property = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
				if (property == null)
				{
					// The new entry is tied to the diagram through its DiagramElement. The update
					// hook runs and the entity is touched even when the new value is empty or
					// null.
					property = new IDiagramElementProperty();
					property.PropertyName = "Description";
					property.DiagramElement = Instance;
					property.ValueAsString = value;
					EntityUpdated("Description");
					Instance.Touch();
					return;
				}
				// String != compares by value. For example, setting "abc" over a stored "abc"
				// skips the update hook and Touch.
				if (property.ValueAsString != value)
				{
					property.ValueAsString = value;
					// EntityUpdated runs the registered update hooks with the property name, and
					// then Touch is called on the diagram entity.
					EntityUpdated("Description");
					Instance.Touch();
				}
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode")]
		public virtual IList<SignalNode> SignalNodes
		{
			get
			{
				IList<SignalNode> result = new List<SignalNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode"))
				{
					result.Add(new SignalNode(RiaSession, node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink")]
		public virtual IList<GeneralisationRelationshipLink> GeneralisationRelationshipLinks
		{
			get
			{
				IList<GeneralisationRelationshipLink> result = new List<GeneralisationRelationshipLink>();
				if (Instance == null) return result;
				foreach (var edge in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
				{
					result.Add(new GeneralisationRelationshipLink(RiaSession, edge));
				}
				return result;
			}
		}

		/// <summary>
		/// This getter scans Instance.DiagramElements. ChildReqBlockDiagramNodes below uses the
		/// same subtype but scans ChildDiagramElements, so the two may return different sets.
		/// </summary>
		[Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")]
		public virtual IList<RequirementBlockDiagramNode> ReqBlockDiagramNodes
		{
			get
			{
				IList<RequirementBlockDiagramNode> result = new List<RequirementBlockDiagramNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.DiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
				{
					result.Add(new RequirementBlockDiagramNode(RiaSession, node));
				}
				return result;
			}
		}

		/// <summary>
		/// BlockDiagramReferences comes from the diagram's Clients list, filtered to
		/// IDomainDependency entries of one subtype. RefinesReqRship reads Servers instead.
		/// </summary>
		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference")]
		public virtual IList<BlockDiagramReference> BlockDiagramReferences
		{
			get
			{
				IList<BlockDiagramReference> result = new List<BlockDiagramReference>();
				if (Instance == null) return result;
				foreach (var dependency in Instance.Clients.OfType<IDomainDependency>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramReference"))
				{
					result.Add(new BlockDiagramReference(RiaSession, dependency));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink")]
		public virtual IList<BlockAssociationLink> BlockAssociationLinks
		{
			get
			{
				IList<BlockAssociationLink> result = new List<BlockAssociationLink>();
				if (Instance == null) return result;
				foreach (var edge in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink"))
				{
					result.Add(new BlockAssociationLink(RiaSession, edge));
				}
				return result;
			}
		}

		/// <summary>
		/// This subtype belongs to another component, so the wrapper is built by name through
		/// EntityService.GetWrapperInstance and returned as IDomainEntityWrapper rather than as a
		/// concrete type. The null-conditional read returns an empty list when there is no instance
		/// or no child list.
		/// </summary>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")]
		public virtual IList<IDomainEntityWrapper> RequirementNodes
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var node in children.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode", node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink")]
		public virtual IList<IDomainEntityWrapper> SatisfiesReqLinks
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var edge in children.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink", edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")]
		public virtual IList<IDomainEntityWrapper> RefinesReqRship
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var servers = Instance?.Servers;
				if (servers == null) return result;
				foreach (var dependency in servers.OfType<IDomainDependency>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship", dependency));
				}
				return result;
			}
		}

		/// <summary>
		/// With no validators this returns an empty string. Otherwise it calls each validator in
		/// registration order and joins the results with newlines.
		/// </summary>
		public override string Validate()
		{
			if (ValidationMethod == null)
			{
				return string.Empty;
			}
			string result = string.Empty;
			// GetInvocationList splits the multicast chain so that every validator's string is
			// kept. Invoking the combined delegate directly would return only the last validator's
			// result.
			foreach (var method in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, BlockDiagram, string>>())
			{
				// A newline goes in only once result is non-empty. With validators returning "A"
				// and "B" the result is "A", newline, "B". With "" then "B" it is just "B". With
				// "A" then "" it is "A" followed by a trailing newline.
				result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + method(RiaSession, this);
			}
			return result;
		}

		/// <summary>
		/// The private setter swaps the field with Interlocked.Exchange. Outside code changes the
		/// chain only through AddValidationMethod and RemoveValidationMethod.
		/// </summary>
		public static Func<RiaSession, BlockDiagram, string> ValidationMethod
		{
			get { return _validationMethod; }
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}

		/// <summary>
		/// The handlers get the session, this wrapper and the name of the changed property, such as
		/// "Description" from the setter above.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, BlockDiagram, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}

		/// <summary>
		/// The handlers get the session and this wrapper. Nothing happens when no handler is
		/// registered.
		/// </summary>
		public override void EntityDeleted()
		{
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, BlockDiagram> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}

		[Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var clients = Instance?.Clients;
				if (clients == null) return result;
				foreach (var dependency in clients.OfType<IDomainDependency>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", dependency));
				}
				return result;
			}
		}

		/// <summary>
		/// Delegate.Combine appends the handler to the chain and returns the handler itself when
		/// the chain is empty. Adding the same handler twice makes it run twice.
		/// </summary>
		public static void AddValidationMethod(Func<RiaSession, BlockDiagram, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, BlockDiagram, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Delegate.Remove drops the last occurrence of the handler and leaves the chain unchanged
		/// if the handler is not in it. Removing the only handler leaves the chain null, and
		/// Validate then returns an empty string.
		/// </summary>
		public static void RemoveValidationMethod(Func<RiaSession, BlockDiagram, string> validationMethod)
		{
			ValidationMethod = (Func<RiaSession, BlockDiagram, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}

		/// <summary>
		/// Update handlers are combined and removed the same way as validators. Every handler in
		/// the chain runs when EntityUpdated or InvokeUpdatedMethods fires.
		/// </summary>
		public static void AddUpdatedMethod(Action<RiaSession, BlockDiagram, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, BlockDiagram, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}

		public static void RemoveUpdatedMethod(Action<RiaSession, BlockDiagram, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, BlockDiagram, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}

		/// <summary>
		/// The saved handlers run with the session and this wrapper. A null chain means nothing
		/// happens.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

		public static Action<RiaSession, BlockDiagram> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		/// <summary>
		/// Saved and deleted handlers are kept in separate static chains, so adding a handler to
		/// one does not make it run for the other event.
		/// </summary>
		public static void AddSavedMethod(Action<RiaSession, BlockDiagram> savedMethod)
		{
			SavedMethod = (Action<RiaSession, BlockDiagram>)Delegate.Combine(SavedMethod, savedMethod);
		}

		public static void RemoveSavedMethod(Action<RiaSession, BlockDiagram> savedMethod)
		{
			SavedMethod = (Action<RiaSession, BlockDiagram>)Delegate.Remove(SavedMethod, savedMethod);
		}

		public static void AddDeletedMethod(Action<RiaSession, BlockDiagram> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, BlockDiagram>)Delegate.Combine(DeletedMethod, deletedMethod);
		}

		public static void RemoveDeletedMethod(Action<RiaSession, BlockDiagram> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, BlockDiagram>)Delegate.Remove(DeletedMethod, deletedMethod);
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")]
		public virtual IList<IDomainEntityWrapper> ExplainsLinks
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var edge in children.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")]
		public virtual IList<IDomainEntityWrapper> NoteNodes
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var node in children.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", node));
				}
				return result;
			}
		}

		/// <summary>
		/// This chain is kept separately from the update chain, and it runs only from
		/// EntityLifecycleUpdated.
		/// </summary>
		public static Action<RiaSession, BlockDiagram> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagram> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagram>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagram> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagram>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}

		/// <summary>
		/// The chain is read through the property on each call, so handlers added or removed before
		/// this runs take effect here.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink")]
		public virtual IList<ItemFlowRelationshipLink> ItemFlowRelationshipLinks
		{
			get
			{
				IList<ItemFlowRelationshipLink> result = new List<ItemFlowRelationshipLink>();
				if (Instance == null) return result;
				foreach (var edge in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
				{
					result.Add(new ItemFlowRelationshipLink(RiaSession, edge));
				}
				return result;
			}
		}

		/// <summary>
		/// Regions are filtered as IAbstractDiagramRegion, so child nodes and edges never appear
		/// here, even with a matching subtype.
		/// </summary>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion")]
		public virtual IList<BlockDiagramRegion> BlockDiagramRegions
		{
			get
			{
				IList<BlockDiagramRegion> result = new List<BlockDiagramRegion>();
				if (Instance == null) return result;
				foreach (var region in Instance.ChildDiagramElements.OfType<IAbstractDiagramRegion>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramRegion"))
				{
					result.Add(new BlockDiagramRegion(RiaSession, region));
				}
				return result;
			}
		}

		/// <summary>
		/// This invokes the same UpdatedMethod chain that EntityUpdated uses, through a
		/// null-conditional call, with the same effect.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}

		/// <summary>
		/// This writes Instance.Parent just as Package does. Setting a Pattern here replaces any
		/// package parent, and setting null clears it for both.
		/// </summary>
		[Subsets(typeof(IElement), "Owner")]
		public virtual Pattern ParentAsPattern
		{
			get
			{
				if (Instance == null) return null;
				return Instance.GetParentAs<Pattern>();
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					Instance.Parent = null;
					return;
				}
				if (Instance.Parent == null || !Instance.Parent.Equals(value))
				{
					Instance.Parent = value;
				}
			}
		}

		/// <summary>
		/// DiagramContext reads and writes the diagram's SemanticElement, not its Parent. Null
		/// clears it, and an equal value is not written again.
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement")]
		public virtual IElement DiagramContext
		{
			get
			{
				if (Instance == null) return null;
				return Instance.GetSemanticElementAs<IElement>();
			}
			set
			{
				if (Instance == null) return;
				if (value == null)
				{
					Instance.SemanticElement = null;
					return;
				}
				if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
				{
					Instance.SemanticElement = value;
				}
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink")]
		public virtual IList<IDomainEntityWrapper> RequirementContainsLinks
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var edge in children.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementContainsLink", edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink")]
		public virtual IList<IDomainEntityWrapper> RequirementDependsLinks
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var edge in children.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDependsLink", edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink")]
		public virtual IList<IDomainEntityWrapper> RequirementDerivedLinks
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var edge in children.OfType<IAbstractDiagramEdge>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDerivedLink", edge));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var node in children.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode", node));
				}
				return result;
			}
		}

		/// <summary>
		/// Unlike ReqBlockDiagramNodes, this scans ChildDiagramElements.
		/// </summary>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")]
		public virtual IList<RequirementBlockDiagramNode> ChildReqBlockDiagramNodes
		{
			get
			{
				IList<RequirementBlockDiagramNode> result = new List<RequirementBlockDiagramNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
				{
					result.Add(new RequirementBlockDiagramNode(RiaSession, node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var node in children.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var node in children.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var node in children.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")]
		public virtual IList<RequirementInternalBlockDiagramNode> ChildReqInternalBlockDiagramNodes
		{
			get
			{
				IList<RequirementInternalBlockDiagramNode> result = new List<RequirementInternalBlockDiagramNode>();
				if (Instance == null) return result;
				foreach (var node in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
				{
					result.Add(new RequirementInternalBlockDiagramNode(RiaSession, node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var node in children.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode", node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var node in children.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode", node));
				}
				return result;
			}
		}

		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> result = new List<IDomainEntityWrapper>();
				var children = Instance?.ChildDiagramElements;
				if (children == null) return result;
				foreach (var node in children.OfType<IAbstractDiagramNode>()
					.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
				{
					result.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode", node));
				}
				return result;
			}
		}
	}
}
