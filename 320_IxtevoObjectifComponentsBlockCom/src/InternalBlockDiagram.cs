namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Linq;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
	using Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers;
	using Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

	/// <summary>
	/// Wraps the Entity Block Diagram Entity
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagram))]
	[AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
	public class InternalBlockDiagram : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Stores methods for validating deletions
		/// </summary>
		private static Func<RiaSession, InternalBlockDiagram, string> _validationMethod;

		/// <summary>
		/// Stores methods for User notifaction of updates
		/// </summary>
		private static Action<RiaSession, InternalBlockDiagram, string> _updatedMethod;

		/// <summary>
		/// Stores methods for User notifaction of deletions
		/// </summary>
		private static Action<RiaSession, InternalBlockDiagram> _deletedMethod;

		/// <summary>
		/// Stores methods for User notification of saves
		/// </summary>
		private static Action<RiaSession, InternalBlockDiagram> _savedMethod;
		/// <summary>
		/// The session is passed to every child wrapper and handler this instance creates.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		public IAbstractDiagram Instance { get; private set; }
		/// <summary>
		/// Returns the unproxied entity held by this wrapper.
		/// </summary>
		public override object GetInstance() => Instance;
		public override bool IsEntityTransient => Instance.IsEntityTransient;
		public override bool IsEntityPersistent => Instance.IsEntityPersistent;
		public override bool IsEntityDeleted => Instance.IsEntityDeleted;
		[DomainElementInstanceProperty]
		public long Id => Instance is not null ? Instance.Id : default;
		[DomainElementInstanceProperty]
		public long Version => Instance is not null ? Instance.Version : default;

		/// <summary>
		/// Gets or sets the name.
		/// </summary>
		/// <value>The name.</value>
		[DomainElementInstanceProperty]
		public string Name
		{
			// There is no null check on Instance here, unlike the list getters.
			get => Instance.Name;

			set => Instance.Name = value;
		}
		[Subsets(typeof(IElement), nameof(StereoType))]
		public IStereoType StereoType
		{
			get => Instance.StereoType;
			set => Instance.StereoType = value;
		}
		[Subsets(typeof(IElement), nameof(AllProperties))]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties => Instance.AllProperties;
		public void AddItemToAllProperties(IProperty item) => Instance.AddItemToAllProperties(item);
		public void RemoveItemFromAllProperties(IProperty item) => Instance.RemoveItemFromAllProperties(item);

		public InternalBlockDiagram(RiaSession session, IAbstractDiagram instance)
		{
			// Both constructor arguments are required, and every member dereferences RiaSession or
			// Instance.
			if (session is null)
				throw new ArgumentNullException("session");
			if (instance is null)
				throw new ArgumentNullException("instance");
			RiaSession = session;
			// The stored entity is unproxied first, so the type checks and equality comparisons
			// made later run against the entity rather than a proxy around it.
			Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance);
		}

		/// <summary>
		/// Gets or sets the block.
		/// </summary>
		/// <value>The block.</value>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
		public virtual Block Block
		{
			// The parent is wrapped only when its SubtypeName names a Block exactly. Any other
			// parent, or no parent, yields null. Each read builds a new Block wrapper, so two
			// reads never return the same object.
			get => Instance is null ? null : (Instance.GetParentAs<IDomainElement>() is { } p && p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") ? new Block(RiaSession, p) : null;

			// Setting null detaches the diagram from its owner. Setting the current owner again
			// leaves Parent untouched, so an unchanged value does not mark the entity as modified.
			set
			{
				if (Instance is null)
					return;
				if (value is null)
					Instance.Parent = null;
				else
				if (Instance.Parent is null || !Instance.Parent.Equals(value.Instance))
					Instance.Parent = value.Instance;
			}
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="InternalBlockDiagram" /> class.
		/// </summary>
		/// <param name="session">The RiaSession to be used to find session scoped properties.</param>
		public InternalBlockDiagram(RiaSession session)
		{
			// The session is required because every wrapper this class creates is built with it.
			if (session is null)
				throw new ArgumentNullException(nameof(session));
			RiaSession = session;
			// A new diagram entity is created directly. SubtypeName is set to this wrapper's full
			// type name so that subtype-filtered lookups, like those in this class, recognise the
			// new entity as an internal block diagram.
			Instance = new IAbstractDiagram();
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram";
		}

		/// <summary>
		/// Gets or sets the part nodes.
		/// </summary>
		/// <value>The part nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")]
		public virtual IList<PartNode> PartNodes
		{
			// Each read builds a new list of new wrappers. Adding to or removing from the returned
			// list does not change the diagram.
			get
			{
				IList<PartNode> items = new List<PartNode>();
				if (Instance is null)
					return items;
				// Children are matched on the exact SubtypeName string. A child whose SubtypeName
				// differs in any character is left out of every list here.
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode"))
				{
					items.Add(new PartNode(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the standard port nodes.
		/// </summary>
		/// <value>The standard port nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode")]
		public virtual IList<StandardPortNode> StandardPortNodes
		{
			get
			{
				IList<StandardPortNode> items = new List<StandardPortNode>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode"))
				{
					items.Add(new StandardPortNode(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the flow port nodes.
		/// </summary>
		/// <value>The flow port nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode")]
		public virtual IList<FlowPortNode> FlowPortNodes
		{
			get
			{
				IList<FlowPortNode> items = new List<FlowPortNode>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode"))
				{
					items.Add(new FlowPortNode(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the connector relationship links.
		/// </summary>
		/// <value>The connector relationship links.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink")]
		public virtual IList<ConnectorRelationshipLink> ConnectorRelationshipLinks
		{
			get
			{
				IList<ConnectorRelationshipLink> items = new List<ConnectorRelationshipLink>();
				if (Instance is null)
					return items;
				// Links are edges, not nodes, so this filter selects IAbstractDiagramEdge and
				// never picks up node elements.
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
				{
					items.Add(new ConnectorRelationshipLink(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the description.
		/// </summary>
		/// <value>The description.</value>
		[DomainElementProperty]
		[LargeTextFormat("RTF")]
		public string Description
		{
			get
			{
				var description = "";
				// Description is held as a named diagram element property, not as a field on the
				// entity. Only the first property named "Description" is used.
				var userProperty = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == nameof(Description));
				// A missing property and a null value both read as an empty string, so callers
				// never receive null.
				if (userProperty != null && userProperty.ValueAsString != null)
				{
					description = userProperty.ValueAsString;
				}

				return description;
			}
			set
			{
				var userProperty = Instance.DiagramElementProperties.FirstOrDefault(p => p.PropertyName == nameof(Description));
				// The first write creates the property and links it to this diagram through
				// DiagramElement. Update handlers run and the entity is touched even when the
				// value written is null.
				if (userProperty == null)
				{
					userProperty = new IDiagramElementProperty()
					{
						PropertyName = nameof(Description),
						DiagramElement = Instance,
						ValueAsString = value
					};
					EntityUpdated(nameof(Description));
					Instance.Touch();
				}
				else if (userProperty.ValueAsString != value)
				{
					userProperty.ValueAsString = value;
					// The update handlers run before Touch, so while they run the entity has not
					// yet been touched for this change.
					EntityUpdated(nameof(Description));
					Instance.Touch();
				}
			}
		}

		/// <summary>
		/// Gets or sets the block interface nodes.
		/// </summary>
		/// <value>The block interface nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode")]
		public virtual IList<BlockInterfaceNode> BlockInterfaceNodes
		{
			get
			{
				IList<BlockInterfaceNode> items = new List<BlockInterfaceNode>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode"))
				{
					items.Add(new BlockInterfaceNode(RiaSession, entity));
				}
				return items;
			}
		}
		/// <summary>
		/// Gets or sets the standard port realizes links.
		/// </summary>
		/// <value>The standard port realizes links.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink")]
		public virtual IList<StandardPortRealizesLink> StandardPortRealizesLinks
		{
			get
			{
				IList<StandardPortRealizesLink> items = new List<StandardPortRealizesLink>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
				{
					items.Add(new StandardPortRealizesLink(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the standard port uses links.
		/// </summary>
		/// <value>The standard port uses links.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink")]
		public virtual IList<StandardPortUsesLink> StandardPortUsesLinks
		{
			get
			{
				IList<StandardPortUsesLink> items = new List<StandardPortUsesLink>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
				{
					items.Add(new StandardPortUsesLink(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the req internal block diagram nodes.
		/// </summary>
		/// <value>The req internal block diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.DiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")]
		public virtual IList<RequirementInternalBlockDiagramNode> ReqInternalBlockDiagramNodes
		{
			get
			{
				IList<RequirementInternalBlockDiagramNode> items = new List<RequirementInternalBlockDiagramNode>();
				if (Instance is null)
					return items;
				// This list reads DiagramElements, whereas ChildReqInternalBlockDiagramNodes reads
				// ChildDiagramElements with the same subtype. The two lists can therefore differ.
				foreach (var entity in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
				{
					items.Add(new RequirementInternalBlockDiagramNode(RiaSession, entity));
				}
				return items;
			}
		}
		/// <summary>
		/// Gets or sets the generalisation relationship links.
		/// </summary>
		/// <value>The generalisation relationship links.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink")]
		public virtual IList<GeneralisationRelationshipLink> GeneralisationRelationshipLinks
		{
			get
			{
				IList<GeneralisationRelationshipLink> items = new List<GeneralisationRelationshipLink>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
				{
					items.Add(new GeneralisationRelationshipLink(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the internal block diagram references.
		/// </summary>
		/// <value>The internal block diagram references.</value>
		[Subsets(typeof(IElement), nameof(IElement.Clients), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagramReference")]
		public virtual IList<InternalBlockDiagramReference> InternalBlockDiagramReferences
		{
			get
			{
				IList<InternalBlockDiagramReference> items = new List<InternalBlockDiagramReference>();
				if (Instance is null)
					return items;
				// References are looked up among this diagram's Clients dependencies, not among
				// its diagram children.
				foreach (var entity in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagramReference"))
				{
					items.Add(new InternalBlockDiagramReference(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the reference nodes.
		/// </summary>
		/// <value>The reference nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")]
		public virtual IList<ReferenceNode> ReferenceNodes
		{
			get
			{
				IList<ReferenceNode> items = new List<ReferenceNode>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode"))
				{
					items.Add(new ReferenceNode(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the satisfies req links.
		/// </summary>
		/// <value>The satisfies req links.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink")]
		public virtual IList<IDomainEntityWrapper> SatisfiesReqLinks
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				// When Instance is null, the null-conditional operator leaves list null, and the
				// getter returns an empty list.
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink"))
				{
					// Wrappers from other components are created by type name through
					// EntityService. For that reason the list is typed as IDomainEntityWrapper and
					// not as the concrete wrapper type.
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.InternalBlockDiagramSatisfiesReqLink", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the requirement nodes.
		/// </summary>
		/// <value>The requirement nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode")]
		public virtual IList<IDomainEntityWrapper> RequirementNodes
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementNode", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the refines req rship.
		/// </summary>
		/// <value>The refines req rship.</value>
		[Subsets(typeof(IElement), nameof(IElement.Servers), "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship")]
		public virtual IList<IDomainEntityWrapper> RefinesReqRship
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				// Refinement relationships are taken from Servers, the opposite direction from the
				// Clients lookups used for references.
				var list = Instance?.Servers;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RefinesReqRship", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Tests whether this instance is valid, and returns an error message if the instance is invalid.
		/// </summary>
		/// <returns>The error message if this instance is invalid, otherwise, returns <see cref="String.Empty" />.</returns>
		public override string Validate()
		{
			// Runs every registered validation handler in registration order and joins their
			// messages into one string. Returns an empty string when no handler is registered. A
			// handler that returns an empty string adds nothing of its own to the result.
			if (ValidationMethod is not null)
			{
				var result = string.Empty;
				// GetInvocationList splits the combined delegate so that every handler's return
				// value is collected. Invoking the multicast delegate directly would keep only the
				// last handler's message.
				foreach (var handler in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, InternalBlockDiagram, string>>())
				{
					result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + handler.Invoke(RiaSession, this);
				}
				return result;
			}
			return string.Empty;
		}
		public static Func<RiaSession, InternalBlockDiagram, string> ValidationMethod
		{
			get => _validationMethod;

			// Interlocked.Exchange swaps the stored delegate reference in a single step. The
			// handlers are static, so they are shared by every InternalBlockDiagram in the
			// process.
			private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
		}

		/// <summary>
		/// Notifies the user that the entity has been updated.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			// With no update handler registered, an update notification does nothing.
			if (UpdatedMethod is not null)
			{
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}

		public static Action<RiaSession, InternalBlockDiagram, string> UpdatedMethod
		{
			get => _updatedMethod;

			private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
		}

		/// <summary>
		/// Notifies the user that the entity has been deleted.
		/// </summary>
		public override void EntityDeleted()
		{
			// With no delete handler registered, a delete notification does nothing.
			if (DeletedMethod is not null)
			{
				DeletedMethod(RiaSession, this);
			}
		}
		public static Action<RiaSession, InternalBlockDiagram> DeletedMethod
		{
			get => _deletedMethod;

			private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
		}

		/// <summary>
		/// Adds the validation method.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void AddValidationMethod(Func<RiaSession, InternalBlockDiagram, string> validationMethod) => ValidationMethod += validationMethod;

		/// <summary>
		/// Removes the validation method.
		/// </summary>
		/// <param name="validationMethod">The validation method.</param>
		public static void RemoveValidationMethod(Func<RiaSession, InternalBlockDiagram, string> validationMethod) => ValidationMethod -= validationMethod;

		/// <summary>
		/// Adds the user updated method.
		/// </summary>
		/// <param name="updatedMethod">The user notification method.</param>
		public static void AddUpdatedMethod(Action<RiaSession, InternalBlockDiagram, string> updatedMethod) => UpdatedMethod += updatedMethod;

		/// <summary>
		/// Removes the user updated method.
		/// </summary>
		/// <param name="updatedMethod">The user notification method.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, InternalBlockDiagram, string> updatedMethod) => UpdatedMethod -= updatedMethod;

		/// <summary>
		/// Notifies the user that the entity has been saved.
		/// </summary>
		public override void EntitySaved()
		{
			// With no save handler registered, a save notification does nothing.
			if (SavedMethod is not null)
			{
				SavedMethod(RiaSession, this);
			}
		}
		public static Action<RiaSession, InternalBlockDiagram> SavedMethod
		{
			get => _savedMethod;

			private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
		}

		/// <summary>
		/// Adds the user saved method.
		/// </summary>
		/// <param name="savedMethod">The user notification method.</param>
		public static void AddSavedMethod(Action<RiaSession, InternalBlockDiagram> savedMethod) => SavedMethod += savedMethod;

		/// <summary>
		/// Removes the user saved method.
		/// </summary>
		/// <param name="savedMethod">The user notification method.</param>
		public static void RemoveSavedMethod(Action<RiaSession, InternalBlockDiagram> savedMethod) => SavedMethod -= savedMethod;

		/// <summary>
		/// Adds the user deleted method.
		/// </summary>
		/// <param name="deletedMethod">The user notification method.</param>
		public static void AddDeletedMethod(Action<RiaSession, InternalBlockDiagram> deletedMethod) => DeletedMethod += deletedMethod;

		/// <summary>
		/// Removes the user deleted method.
		/// </summary>
		/// <param name="deletedMethod">The user notification method.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, InternalBlockDiagram> deletedMethod) => DeletedMethod -= deletedMethod;

		/// <summary>
		/// Gets or sets the explains links.
		/// </summary>
		/// <value>The explains links.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")]
		public virtual IList<IDomainEntityWrapper> ExplainsLinks
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the note nodes.
		/// </summary>
		/// <value>The note nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")]
		public virtual IList<IDomainEntityWrapper> NoteNodes
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", entity));
				}
				return items;
			}
		}
		/// <summary>
		/// Stores methods for User notifaction of lifecycle updates
		/// </summary>
		private static Action<RiaSession, InternalBlockDiagram> _entityLifecycleUpdatedMethod;
		public static Action<RiaSession, InternalBlockDiagram> EntityLifecycleUpdatedMethod
		{
			get => _entityLifecycleUpdatedMethod;

			private set => System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
		}

		/// <summary>
		/// Lifecycle handlers are kept separately from the update, save and delete handlers.
		/// Registering a handler in one set does not register it in any other.
		/// </summary>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, InternalBlockDiagram> entityLifecycleUpdatedMethod) => EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;

		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, InternalBlockDiagram> entityLifecycleUpdatedMethod) => EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;

		/// <summary>
		/// Notifies the user that the entity has either been saved, updated or deleted.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			// With no lifecycle handler registered, the lifecycle notification does nothing.
			if (EntityLifecycleUpdatedMethod is not null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		/// <summary>
		/// Gets or sets the view group reference items.
		/// </summary>
		/// <value>The view group reference items.</value>
		[Subsets(typeof(IElement), nameof(IElement.Clients), "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
		public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.Clients;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the item flow relationship links.
		/// </summary>
		/// <value>The item flow relationship links.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink")]
		public virtual IList<ItemFlowRelationshipLink> ItemFlowRelationshipLinks
		{
			get
			{
				IList<ItemFlowRelationshipLink> items = new List<ItemFlowRelationshipLink>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
				{
					items.Add(new ItemFlowRelationshipLink(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the port nodes.
		/// </summary>
		/// <value>The port nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode")]
		public virtual IList<PortNode> PortNodes
		{
			get
			{
				IList<PortNode> items = new List<PortNode>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode"))
				{
					items.Add(new PortNode(RiaSession, entity));
				}
				return items;
			}
		}
		/// <summary>
		/// This runs the update handlers directly with the given property name, matching what
		/// EntityUpdated does.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName) => UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		/// <summary>
		/// Gets or sets the child req diagram nodes.
		/// </summary>
		/// <value>The child req diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the child req block diagram nodes.
		/// </summary>
		/// <value>The child req block diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")]
		public virtual IList<RequirementBlockDiagramNode> ChildReqBlockDiagramNodes
		{
			get
			{
				IList<RequirementBlockDiagramNode> items = new List<RequirementBlockDiagramNode>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
				{
					items.Add(new RequirementBlockDiagramNode(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the child req package diagram nodes.
		/// </summary>
		/// <value>The child req package diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the child req class diagram nodes.
		/// </summary>
		/// <value>The child req class diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the child req use case diagram nodes.
		/// </summary>
		/// <value>The child req use case diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the child req internal block diagram nodes.
		/// </summary>
		/// <value>The child req internal block diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")]
		public virtual IList<RequirementInternalBlockDiagramNode> ChildReqInternalBlockDiagramNodes
		{
			get
			{
				IList<RequirementInternalBlockDiagramNode> items = new List<RequirementInternalBlockDiagramNode>();
				if (Instance is null)
					return items;
				foreach (var entity in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
				{
					items.Add(new RequirementInternalBlockDiagramNode(RiaSession, entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the child goal diagram nodes.
		/// </summary>
		/// <value>The child goal diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the child activity diagram nodes.
		/// </summary>
		/// <value>The child activity diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode", entity));
				}
				return items;
			}
		}

		/// <summary>
		/// Gets or sets the child system context diagram nodes.
		/// </summary>
		/// <value>The child system context diagram nodes.</value>
		[Subsets(typeof(IElement), nameof(IDomainElement.ChildDiagramElements), "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")]
		public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
		{
			get
			{
				IList<IDomainEntityWrapper> items = new List<IDomainEntityWrapper>();
				var list = Instance?.ChildDiagramElements;
				if (list is null)
					return items;
				foreach (var entity in list.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
				{
					items.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode", entity));
				}
				return items;
			}
		}
	}
}
