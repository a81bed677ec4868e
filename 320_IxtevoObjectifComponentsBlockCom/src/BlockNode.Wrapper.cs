using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	///	Wrapper class for the entity type <see cref="IAbstractDiagramNode"/>.
	///	It extends the class <see cref="AbstractDomainEntityWrapper"/> and
	///	offers the following callbacks:
	/// 
	///     * Validation, method <see cref="Validate" /> is called to perform validations / plausibility checks on the wrapped IAbstractDiagramNode instance.
	///     * EntityUpdated, method <see cref="EntityUpdated" /> is called when a wrapped IAbstractDiagramNode instance has been updated.
	///     * EntityDeleted, method <see cref="EntityDeleted" /> is called when a wrapped IAbstractDiagramNode instance has been deleted.
	///     * EntitySaved, method <see cref="EntitySaved" /> is called when a wrapped IAbstractDiagramNode instance has been saved.
	///     * EntityLifecycleUpdated, method <see cref="EntityLifecycleUpdated" /> is called when a wrapped IAbstractDiagramNode instance has been updated via the life cycle handling (saving, deleting, or rejecting changes).
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramNode))]
	public partial class BlockNode: AbstractDomainEntityWrapper
	{	
		/// <summary>
		/// Callback slots are static, so every BlockNode instance in the process shares the same
		/// registered callbacks; each field holds a multicast delegate that grows and shrinks
		/// through the Add and Remove methods below.
		/// </summary>
		private static Func<RiaSession, BlockNode, string> _validationMethod;
		private static Action<RiaSession, BlockNode, string> _updatedMethod;
		private static Action<RiaSession, BlockNode> _deletedMethod;
		private static Action<RiaSession, BlockNode> _savedMethod;
		private static Action<RiaSession, BlockNode> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// RIA session.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }
		
		/// <summary>
		/// Domain entity instance.
		/// </summary>
		public IAbstractDiagramNode Instance { get; private set; }
		#region Get domain entity instance method

		/// <summary>
		/// Returns the wrapped entity instance.
		/// </summary>
		/// <returns>entity instance</returns>
		public override object GetInstance()
		{	
			// Returns the unproxied entity stored by the constructor, not the wrapper itself.
			return Instance;
		}
		#endregion
		
		#region Instance Properties

		/// <summary>
		/// Returns whether the wrapped (serializable) entity instance is transient.
		/// </summary>
		/// <returns>is the wrapped (serializable!) entity instance transient</returns>
		public override bool IsEntityTransient
		{
			// Unlike Id and Version, these lifecycle flags do not guard against a null Instance;
			// both constructors always set it.
			get { return Instance.IsEntityTransient; }
		}

		/// <summary>
		/// Returns whether the wrapped (serializable) entity instance is persistent.
		/// </summary>
		/// <returns>is the wrapped (serializable!) entity instance persistent</returns>
		public override bool IsEntityPersistent
		{
			get { return Instance.IsEntityPersistent; }
		}

		/// <summary>
		/// Returns whether the wrapped (serializable) entity instance is deleted.
		/// </summary>
		/// <returns>is the wrapped (serializable!) entity instance deleted</returns>
		public override bool IsEntityDeleted
		{
			get { return Instance.IsEntityDeleted; }
		}


		/// <summary>
		/// ID to be used at client side
		/// </summary>
		/// <see cref="IElement.Id"/>
		/// <returns><see cref="IElement.Id"/> or 0</returns>
		[DomainElementInstanceProperty]
		public long Id
		{
			// Yields 0 instead of throwing when no entity is wrapped, so client code can read an
			// Id even from an empty wrapper.
			get { return Instance != null ? Instance.Id : 0; } 
		}
		
		/// <summary>
		/// Version used by the client for optimistic locking
		/// </summary>
		/// <see cref="IElement.Version"/>
		/// <returns><see cref="IElement.Version"/> or 0</returns>
		[DomainElementInstanceProperty]
		public long Version
		{
			// Same null fallback as Id; a 0 here means no entity is wrapped, not a real version
			// number.
			get { return Instance != null ? Instance.Version : 0; } 
		}

		#region Casted ECore properties

		/// <summary>
		/// A user visible name for this instance.	
		/// </summary>
		/// <see cref="IElement.Name"/>
		[DomainElementInstanceProperty]
		public string Name
		{
			get
			{
				// Reads and writes go straight through to the wrapped entity; the wrapper keeps no
				// copy of the name.
				return Instance.Name;
			}
			set
			{
				Instance.Name = value;
			}	
		}

		/// <summary>
		/// Single reference
		/// <p/>
		/// Gets or sets the domain object reference for
		/// <see cref="IElement.StereoType"/>
		/// </summary>
		/// <returns>instance for Instance.StereoType</returns>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get
			{
				return Instance.StereoType;
			}
			set
			{
				// Assigns the reference directly on the entity; no equality check is made here,
				// unlike the Block and BlockDiagram setters.
				Instance.StereoType = value; 
			}
		}

		/// <summary>
		/// Sequence reference
		///<p/>
		/// Gets all properties of this element.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<IProperty> AllProperties
		{	
			// The collection is read-only, so changes must go through AddItemToAllProperties and
			// RemoveItemFromAllProperties.
			get { return Instance.AllProperties; }
		}
		
		/// <summary>
		/// Sequence reference
		/// <p/>Adds an item to <see cref="IElement.AllProperties"/>.
		/// </summary>
		/// <see cref="IElement.AllProperties"/>
		public void AddItemToAllProperties(IProperty item)
		{
			 Instance.AddItemToAllProperties(item);
		}
		
		/// <summary>
		/// Sequence reference
		/// <p/>Removes an item from <see cref="IElement.AllProperties"/>.
		/// </summary>
		/// <see cref="IElement.AllProperties"/>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			 Instance.RemoveItemFromAllProperties(item);
		}

		#endregion Casted ECore properties


		#endregion // Instance Properties
		

		#region Implementation of IDomainEntityWrapper
		#region Constructors

		
/// <summary>
/// Initializes a new instance of the <see cref="BlockNode"/> class.
/// </summary>
/// <param name="session">initial RiaSession</param>
/// <param name="instance">initial IAbstractDiagramNode instance</param>
public BlockNode(RiaSession session, IAbstractDiagramNode instance) 
{ 
	if(session == null) 
	{ 
		throw new ArgumentNullException("session"); 
	}
	if(instance == null) 
	{ 
		throw new ArgumentNullException("instance"); 
	}
	RiaSession = session;
	// The entity is passed through EntityService.UnproxyEntity before it is stored, so Instance
	// and GetInstance hold the result of that call rather than the argument as given.
	Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
			
}
		

/// <summary>
/// Initializes a new instance of the <see cref="BlockNode"/> class.
/// </summary>
/// <param name="session">initial RiaSession</param>
public BlockNode(RiaSession session) 
{ 
	if(session == null) 
	{ 
		throw new ArgumentNullException("session"); 
	}
	RiaSession = session;
	// Builds a fresh entity for this wrapper instead of wrapping an existing one; it starts out
	// with no parent, semantic element or edges.
	Instance = new IAbstractDiagramNode();
	// The subtype name marks the new entity as a BlockNode. The navigation getters in this class
	// pick out related entities by exactly this kind of string match, so the literal must stay
	// equal to the full name of this wrapper type.
	Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode";
			
}
		#endregion Constructors
		#endregion	
		
		#region Embedded Entity Wrappers

		#region Methods to get and set embedded IElement entity wrappers (AbstractDiagramNode.SemanticElement)
		
		/// <summary>
		/// Single reference
		/// <p/>
		/// Gets or sets the subset element of
		/// <see cref="IDiagramElement.SemanticElement"/>.
		/// </summary>
		/// <see cref="IDiagramElement.SemanticElement"/>
		/// <returns>subset element</returns>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
		public virtual Block Block
		{ 
			get 
			{ 
				if(Instance == null) 
				{ 
					return null; 
				}
				// The semantic element is read as a generic domain element and only turned into a
				// Block when its subtype name matches; any other linked element makes the getter
				// return null, not throw.
				var instance = Instance.GetSemanticElementAs<IDomainElement>();
				if(instance != null && 
                   instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block") 
				{
					// A new Block wrapper is created on every read, so two reads return different
					// wrapper objects over the same entity.
					return new Block(RiaSession, instance);
				}
				return null;
			} 
			set 
			{
				if(Instance == null) 
		    	{ 
					return; 
				}
				// Passing null clears the link on the entity.
				if(value == null)
				{
					Instance.SemanticElement = null;
				}
				else
				{
					// The entity is written only when the link actually changes, so setting the
					// same Block again leaves the entity untouched.
					if(Instance.SemanticElement == null ||
						!Instance.SemanticElement.Equals(value.Instance)) 
					{
						Instance.SemanticElement = value.Instance;
					}
				}
			}
		}
		#endregion

		#region Methods to get and set embedded IElement entity wrappers (AbstractDiagramNode.Parent)
		
		/// <summary>
		/// Single reference
		/// <p/>
		/// Gets or sets the subset element of
		/// <see cref="IDiagramElement.Parent"/>.
		/// </summary>
		/// <see cref="IDiagramElement.Parent"/>
		/// <returns>subset element</returns>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual BlockDiagram BlockDiagram
		{ 
			get 
			{ 
				if(Instance == null) 
				{ 
					return null; 
				}
				// The parent is only returned as a BlockDiagram when its subtype name matches; a
				// parent of any other kind reads as null.
				var instance = Instance.GetParentAs<IAbstractDiagram>();
				if(instance != null && 
                   instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram") 
				{
					// Each read creates a new BlockDiagram wrapper around the parent entity.
					return new BlockDiagram(RiaSession, instance);
				}
				return null;
			} 
			set 
			{
				if(Instance == null) 
		    	{ 
					return; 
				}
				if(value == null)
				{
					Instance.Parent = null;
				}
				else
				{
					// As with Block, the parent is reassigned only when it differs from the
					// current one, and a null value clears it.
					if(Instance.Parent == null ||
						!Instance.Parent.Equals(value.Instance)) 
					{
						Instance.Parent = value.Instance;
					}
				}
			}
		}
		#endregion

		#region Methods to get and set embedded IElement entity wrappers (Element.ChildDiagramElements)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		///	Gets the instances of
		/// <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode" />
		/// for <see cref="IElement.ChildDiagramElements"/>.
		/// </summary>
		/// <see cref="IElement.ChildDiagramElements"/>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode")]
		public virtual IList<StandardPortNode> StandardPortNodes
		{ 
			get 
			{
				// Each getter in this region builds a new list on every call. Adding to or
				// removing from the returned list does not change the entity's children or edges.
				IList<StandardPortNode> entityWrapperInstances = new List<StandardPortNode>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode"
				foreach(IAbstractDiagramNode instance in 
					Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode")) 
				{
					// Only child nodes whose subtype name matches StandardPortNode are wrapped;
					// other child elements are skipped without error.
					entityWrapperInstances.Add(new StandardPortNode(RiaSession, instance));
				}
				return entityWrapperInstances;
			}
		}
	#endregion

		#region Methods to get and set embedded IEdge entity wrappers (DiagramElement.OutgoingSimpleEdges)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		/// Gets the BlockAggregationLink instances of
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>.
		/// </summary>
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>
		public virtual IList<BlockAggregationLink> OutgoingBlockAggregationLinks
		{ 
			get 
			{
				// Returns an empty list, never null, when no entity is wrapped.
				IList<BlockAggregationLink> entityWrapperInstances = new List<BlockAggregationLink>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink"
				foreach(IAbstractDiagramEdge instance in 
					Instance.OutgoingSimpleEdges.Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink")) 
				{
					// Outgoing edges are filtered by subtype name, so edges of other link kinds on
					// the same node do not show up here.
					entityWrapperInstances.Add(new BlockAggregationLink(RiaSession, instance));
				}
				return entityWrapperInstances;
			} 
		}

		#endregion

		#region Methods to get and set embedded IEdge entity wrappers (DiagramElement.IncomingSimpleEdges)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		/// Gets the BlockAggregationLink instances of
		/// <see cref="IDiagramElement.IncomingSimpleEdges"/>.
		/// </summary>
		/// <see cref="IDiagramElement.IncomingSimpleEdges"/>
		public virtual IList<BlockAggregationLink> IncomingBlockAggregationLinks
		{ 
			get 
			{
				IList<BlockAggregationLink> entityWrapperInstances = new List<BlockAggregationLink>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink"
				foreach(IAbstractDiagramEdge instance in 
					Instance.IncomingSimpleEdges.Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAggregationLink")) 
				{
					entityWrapperInstances.Add(new BlockAggregationLink(RiaSession, instance));
				}
				return entityWrapperInstances;
			} 
		}

		#endregion

		#region Methods to get and set embedded IElement entity wrappers (Element.ChildDiagramElements)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		///	Gets the instances of
		/// <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode" />
		/// for <see cref="IElement.ChildDiagramElements"/>.
		/// </summary>
		/// <see cref="IElement.ChildDiagramElements"/>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode")]
		public virtual IList<FlowPortNode> FlowPortNodes
		{ 
			get 
			{
				IList<FlowPortNode> entityWrapperInstances = new List<FlowPortNode>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode"
				foreach(IAbstractDiagramNode instance in 
					Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode")) 
				{
					// Child nodes are matched by exact subtype string, so a node whose subtype
					// name is FlowPortNode appears only in this list and not in StandardPortNodes
					// or PortNodes.
					entityWrapperInstances.Add(new FlowPortNode(RiaSession, instance));
				}
				return entityWrapperInstances;
			}
		}
	#endregion

		#region Methods to get and set embedded IEdge entity wrappers (DiagramElement.IncomingSimpleEdges)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		/// Gets the GeneralisationRelationshipLink instances of
		/// <see cref="IDiagramElement.IncomingSimpleEdges"/>.
		/// </summary>
		/// <see cref="IDiagramElement.IncomingSimpleEdges"/>
		public virtual IList<GeneralisationRelationshipLink> OutgoingGeneralisationRelationshipLinks
		{ 
			get 
			{
				IList<GeneralisationRelationshipLink> entityWrapperInstances = new List<GeneralisationRelationshipLink>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"
				foreach(IAbstractDiagramEdge instance in 
					Instance.IncomingSimpleEdges.Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink")) 
				{
					// This getter filters IncomingSimpleEdges even though the property name says
					// outgoing.
					entityWrapperInstances.Add(new GeneralisationRelationshipLink(RiaSession, instance));
				}
				return entityWrapperInstances;
			} 
		}

		#endregion

		#region Methods to get and set embedded IEdge entity wrappers (DiagramElement.OutgoingSimpleEdges)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		/// Gets the GeneralisationRelationshipLink instances of
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>.
		/// </summary>
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>
		public virtual IList<GeneralisationRelationshipLink> IncomingGeneralisationRelationshipLinks
		{ 
			get 
			{
				IList<GeneralisationRelationshipLink> entityWrapperInstances = new List<GeneralisationRelationshipLink>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"
				foreach(IAbstractDiagramEdge instance in 
					Instance.OutgoingSimpleEdges.Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink")) 
				{
					// This getter filters OutgoingSimpleEdges even though the property name says
					// incoming.
					entityWrapperInstances.Add(new GeneralisationRelationshipLink(RiaSession, instance));
				}
				return entityWrapperInstances;
			} 
		}

		#endregion

		#region Methods to get and set embedded IElement entity wrappers (Element.ChildDiagramElements)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		///	Gets the instances of
		/// <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode" />
		/// for <see cref="IElement.ChildDiagramElements"/>.
		/// </summary>
		/// <see cref="IElement.ChildDiagramElements"/>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode")]
		public virtual IList<GeneralisationSetNode> GeneralisationSetNodes
		{ 
			get 
			{
				IList<GeneralisationSetNode> entityWrapperInstances = new List<GeneralisationSetNode>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode"
				foreach(IAbstractDiagramNode instance in 
					Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationSetNode")) 
				{
					entityWrapperInstances.Add(new GeneralisationSetNode(RiaSession, instance));
				}
				return entityWrapperInstances;
			}
		}
	#endregion

		#region Methods to get and set embedded IEdge entity wrappers (DiagramElement.OutgoingSimpleEdges)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		/// Gets the BlockAssociationLink instances of
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>.
		/// </summary>
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>
		public virtual IList<BlockAssociationLink> OutgoingBlockAssociationLinks
		{ 
			get 
			{
				IList<BlockAssociationLink> entityWrapperInstances = new List<BlockAssociationLink>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink"
				foreach(IAbstractDiagramEdge instance in 
					Instance.OutgoingSimpleEdges.Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink")) 
				{
					entityWrapperInstances.Add(new BlockAssociationLink(RiaSession, instance));
				}
				return entityWrapperInstances;
			} 
		}

		#endregion

		#region Methods to get and set embedded IEdge entity wrappers (DiagramElement.IncomingSimpleEdges)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		/// Gets the BlockAssociationLink instances of
		/// <see cref="IDiagramElement.IncomingSimpleEdges"/>.
		/// </summary>
		/// <see cref="IDiagramElement.IncomingSimpleEdges"/>
		public virtual IList<BlockAssociationLink> IncomingBlockAssociationLinks
		{ 
			get 
			{
				IList<BlockAssociationLink> entityWrapperInstances = new List<BlockAssociationLink>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink"
				foreach(IAbstractDiagramEdge instance in 
					Instance.IncomingSimpleEdges.Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink")) 
				{
					entityWrapperInstances.Add(new BlockAssociationLink(RiaSession, instance));
				}
				return entityWrapperInstances;
			} 
		}

		#endregion

		#region Methods to get and set embedded IEdge entity wrappers (DiagramElement.OutgoingSimpleEdges)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		/// Gets the BlockDiagramSatisfiesReqLink wrapper instances of
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>.
		/// </summary>
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>
		public virtual IList<IDomainEntityWrapper> BlockDiagramSatisfiesReqLinks
		{ 
			get 
			{
				IList<IDomainEntityWrapper> entityWrapperInstances = new List<IDomainEntityWrapper>();
				// This getter also returns an empty list when the edge collection itself is null,
				// not only when the entity is null.
				if(Instance?.OutgoingSimpleEdges == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink"
				foreach(IAbstractDiagramEdge instance in 
					Instance.OutgoingSimpleEdges.Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink")) 
				{
					// The link type belongs to another component, so its wrapper is created by
					// subtype name through EntityService.GetWrapperInstance instead of a
					// constructor call. The list is therefore typed as IDomainEntityWrapper.
					entityWrapperInstances.Add(EntityService.GetWrapperInstance(RiaSession, 
						"Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.BlockDiagramSatisfiesReqLink", instance));
				}
				return entityWrapperInstances;
			} 
		}

		#endregion


		#endregion
		
		#region Implementation of IObjectifEntityWrapper	#region Validate entity instance	
		/// <summary>
		/// Called before persisting to check if the wrapped entity is valid
		/// </summary>
		/// <returns>empty string if all is valid or the error message</returns>
		public override string Validate()
		{
			// With no validation callbacks registered, the entity counts as valid and an empty
			// string is returned.
			if (ValidationMethod != null)
			{
				var message = string.Empty;
				// Each registered callback is called on its own through the invocation list.
				// Invoking the multicast delegate directly would return only the last callback's
				// result.
				foreach (Func<RiaSession, BlockNode, string> validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, BlockNode, string>>())
				{
					// The messages are joined with a line break between them.
					message += (string.IsNullOrEmpty(message) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
				}
				return message;
			}
			return string.Empty;						
		}

		/// <summary>
		/// Gets or sets the validation method.
		/// </summary>
		/// <value>
		/// The validation method.
		/// </value>
		public static Func<RiaSession, BlockNode, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The new delegate is stored with Interlocked.Exchange. A += or -= on this property
			// still reads the old value first and writes the combined delegate afterwards.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		#endregion
		
		#region EntityUpdated method which is called on notification when an instance of this domain entity wrapper entity has been updated
		
		/// <summary>
		/// Called if the wrapped domain entity instance has 
		/// been updated.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			if(UpdatedMethod != null)
			{
				// All registered update callbacks run in registration order. If one of them
				// throws, the callbacks after it do not run.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}
		/// <summary>
		/// Gets or sets the updated method.
		/// </summary>
		/// <value>
		/// The updated method.
		/// </value>
		public static Action<RiaSession, BlockNode, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		#endregion
		
		#region EntityDeleted method which is called on notification when an instance of this domain entity wrapper entity has been delete
		
		/// <summary>
		/// Called after the wrapped domain entity instance has been deleted.
		/// </summary>
		public override void EntityDeleted()
		{
			if(DeletedMethod != null)
			{
				// Delete callbacks run with this wrapper as their argument, so they can still read
				// the wrapped entity.
				DeletedMethod(RiaSession, this);
			}
		}
		/// <summary>
		/// Gets or sets the deleted method.
		/// </summary>
		/// <value>
		/// The deleted method.
		/// </value>
		public static Action<RiaSession, BlockNode> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		#endregion
		
		#region EntitySaved method which is called on notification when an instance of this domain entity has been saved

		#region Add/(Remove)/Validation/(Updated)/(Deleted)/(Saved)/EntityLifecycleUpdated callback methods for instances

		/// <summary>
		/// Adds the validation callback method for <see cref="BlockNode"/> instances.
		/// Note the callback method must return a string containing the validation errors or
		/// <see cref="String.Empty"/> if validation succeeded.
		/// </summary>
		/// <param name="validationMethod">The validation method which is executed when the entity is validated.</param>
		public static void AddValidationMethod(Func<RiaSession, BlockNode, string> validationMethod)
		{
			// Adding the same delegate twice registers it twice, and it then runs twice per event.
			ValidationMethod += validationMethod;
		}
		
		/// <summary>
		/// Removes the validation callback method for <see cref="BlockNode"/> instances.
		/// </summary>
		/// <param name="validationMethod">The validation  method to be removed.</param>
		public static void RemoveValidationMethod(Func<RiaSession, BlockNode, string> validationMethod)
		{
			// Removes the last matching registration only; removing a delegate that was never
			// added leaves the list unchanged.
			ValidationMethod -= validationMethod;
		}

		/// <summary>
		/// Adds the callback method which will be executed when a
		/// <see cref="BlockNode"/> instance has been updated.
		/// </summary>
		/// <param name="updatedMethod">The update method which is executed when an entity has been updated.</param>
		public static void AddUpdatedMethod(Action<RiaSession, BlockNode, string> updatedMethod)
		{
			UpdatedMethod += updatedMethod;
		}
		
		/// <summary>
		/// Removes the callback method which is called when a
		/// <see cref="BlockNode"/> instance has been updated.
		/// </summary>
		/// <param name="updatedMethod">The update method to be removed.</param>
		public static void RemoveUpdatedMethod(Action<RiaSession, BlockNode, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}
		#endregion
		
		/// <summary>
		/// Called after the wrapped domain entity instance has been saved.
		/// </summary>
		public override void EntitySaved()
		{
			if(SavedMethod != null) 
			{ 
				// Save callbacks receive the same session that was passed to the constructor.
				SavedMethod(RiaSession, this); 
			}
		}
		/// <summary>
		/// Gets or sets the saved method.
		/// </summary>
		/// <value>
		/// The saved method.
		/// </value>
		public static Action<RiaSession, BlockNode> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}

		#region Add/(Remove)/Validation/(Updated)/(Deleted)/(Saved)/EntityLifecycleUpdated callback methods for instances
		/// <summary>
		/// Adds the callback method which will be executed when a
		/// <see cref="BlockNode"/> instance has been saved.
		/// </summary>
		/// <param name="savedMethod">The saved  method which is executed after an entity is saved.</param>
		public static void AddSavedMethod(Action<RiaSession, BlockNode> savedMethod)
		{
			// Duplicate registrations are kept, as with every Add method here.
			SavedMethod += savedMethod;
		}
		
		/// <summary>
		/// Removes the callback method which is called when a
		/// <see cref="BlockNode"/> instance has been saved.
		/// </summary>
		/// <param name="savedMethod">The saved method to be removed.</param>
		public static void RemoveSavedMethod(Action<RiaSession, BlockNode> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

		/// <summary>
		/// Adds the callback method which will be executed when a
		/// <see cref="BlockNode"/> instance has been deleted.
		/// </summary>
		/// <param name="deletedMethod">The deleted  method which is executed after an entity is deleted.</param>
		public static void AddDeletedMethod(Action<RiaSession, BlockNode> deletedMethod)
		{
			DeletedMethod += deletedMethod;
		}
		
		/// <summary>
		/// Removes the callback method which is called when a
		/// <see cref="BlockNode"/> instance has been deleted.
		/// </summary>
		/// <param name="deletedMethod">The deleted method to be removed.</param>
		public static void RemoveDeletedMethod(Action<RiaSession, BlockNode> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}
		/// <summary>
		/// Gets or sets the entity life cycle updated method.
		/// </summary>
		/// <value>
		/// The entity life cycle updated method.
		/// </value>
		public static Action<RiaSession, BlockNode> EntityLifecycleUpdatedMethod
		{
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}

		/// <summary>
		/// Adds the callback method which will be executed when the life cycle
		/// of a <see cref="BlockNode"/> instance has been updated.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The entity life cycle updated method.</param>
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockNode> entityLifecycleUpdatedMethod)
		{
			// Uses the same multicast registration as the other Add methods.
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}
		
		/// <summary>
		/// Removes the callback method  from instances of <see cref="BlockNode"/>.
		/// </summary>
		/// <param name="entityLifecycleUpdatedMethod">The entity life cycle updated method to be removed.</param>
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}

		#endregion Add/(Remove)/Validation/(Updated)/(Deleted)/(Saved)/EntityLifecycleUpdated callback methods for instances
		/// <summary>
		/// Notifies the wrapper that the wrapped entities life cycle has been updated via the base operations save, delete, or reject changes. 
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				// Runs after a save, a delete or a rejection of changes. The same change may
				// therefore also reach the saved or deleted callbacks.
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}

		#endregion

		#region Methods to get and set embedded IElement entity wrappers (Element.ChildDiagramElements)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		///	Gets the instances of
		/// <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode" />
		/// for <see cref="IElement.ChildDiagramElements"/>.
		/// </summary>
		/// <see cref="IElement.ChildDiagramElements"/>
		[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode")]
		public virtual IList<PortNode> PortNodes
		{ 
			get 
			{
				IList<PortNode> entityWrapperInstances = new List<PortNode>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode"
				foreach(IAbstractDiagramNode instance in 
					Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode")) 
				{
					// Only children whose subtype name is exactly PortNode are wrapped here; the
					// more specific port kinds have their own lists.
					entityWrapperInstances.Add(new PortNode(RiaSession, instance));
				}
				return entityWrapperInstances;
			}
		}
	#endregion

		#region Methods to get and set embedded IEdge entity wrappers (DiagramElement.OutgoingSimpleEdges)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		/// Gets the ItemFlowRelationshipLink instances of
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>.
		/// </summary>
		/// <see cref="IDiagramElement.OutgoingSimpleEdges"/>
		public virtual IList<ItemFlowRelationshipLink> OutgoingItemFlowRelationshipLinks
		{ 
			get 
			{
				IList<ItemFlowRelationshipLink> entityWrapperInstances = new List<ItemFlowRelationshipLink>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"
				foreach(IAbstractDiagramEdge instance in 
					Instance.OutgoingSimpleEdges.Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink")) 
				{
					entityWrapperInstances.Add(new ItemFlowRelationshipLink(RiaSession, instance));
				}
				return entityWrapperInstances;
			} 
		}

		#endregion

		#region Methods to get and set embedded IEdge entity wrappers (DiagramElement.IncomingSimpleEdges)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		/// Gets the ItemFlowRelationshipLink instances of
		/// <see cref="IDiagramElement.IncomingSimpleEdges"/>.
		/// </summary>
		/// <see cref="IDiagramElement.IncomingSimpleEdges"/>
		public virtual IList<ItemFlowRelationshipLink> IncomingItemFlowRelationshipLinks
		{ 
			get 
			{
				IList<ItemFlowRelationshipLink> entityWrapperInstances = new List<ItemFlowRelationshipLink>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"
				foreach(IAbstractDiagramEdge instance in 
					Instance.IncomingSimpleEdges.Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink")) 
				{
					entityWrapperInstances.Add(new ItemFlowRelationshipLink(RiaSession, instance));
				}
				return entityWrapperInstances;
			} 
		}

		#endregion

		#region Methods to get and set embedded IAbstractDiagramNodeReference entity wrappers (AbstractDiagramNodeReference.LaneReferences)
		
		/// <summary>
		/// Sequence reference
		/// <p/>
		///	Gets the instances of
		/// <see cref="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference" />
		/// for <see cref="IAbstractDiagramNode.LaneReferences"/>.
		/// </summary>
		/// <see cref="IAbstractDiagramNode.LaneReferences"/>
		public virtual IList<BlockDiagramLaneNodeReference> BlockDiagramLaneNodeReferences
		{ 
			get 
			{
				IList<BlockDiagramLaneNodeReference> entityWrapperInstances = new List<BlockDiagramLaneNodeReference>();
				if(Instance == null) 
				{ 
					return entityWrapperInstances; 
				}
				//filter the returned instances by matching SubtypeName property of entity with 
				//"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference"
				foreach(IAbstractDiagramLaneNodeReference instance in 
					Instance.LaneReferences.OfType<IAbstractDiagramLaneNodeReference>().Where( p => 
						 p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference")) 
				{
					// Lane references are first narrowed by runtime type and then by subtype name;
					// entries failing either check are left out.
					entityWrapperInstances.Add(new BlockDiagramLaneNodeReference(RiaSession, instance));
				}
				return entityWrapperInstances;
			}
		}
	#endregion

		#region UpdatedMethod methods

		/// <summary>
		/// Notifies the wrapper that the wrapped entities processes an updated method using <see cref="UpdatedMethod"/>. 
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			// Same effect as EntityUpdated, written with null-conditional invocation.
			UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
		#endregion
	}
}
