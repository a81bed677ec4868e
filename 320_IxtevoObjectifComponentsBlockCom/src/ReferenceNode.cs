/*
 * Wraps one diagram-node entity as a ReferenceNode and gives typed access to its related elements.
 * Each navigation property reads a generic relation of the entity: the semantic element, the
 * parent, the child diagram elements, or the incoming and outgoing simple edges. It keeps only
 * entries whose SubtypeName matches the wanted wrapper type and wraps each match in a new wrapper
 * that shares this RiaSession. The setters unwrap the given wrapper and write its entity back. The
 * lifecycle overrides hand off to static multicast delegates that callers register through the Add
 * and Remove methods, so every ReferenceNode in the process shares the same hooks.
 */
#pragma warning disable 1591

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	using System;
	using System.Linq;
	using System.Collections.Generic;
	using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
	using Ixtevo.RiaFramework.RiaEntityAttributes;
	using Ixtevo.RiaFramework.RiaServices;

	// ReferenceNode
	[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
	public class ReferenceNode : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
	{
		/// <summary>
		/// The session is passed on to every wrapper this node creates and to every registered
		/// hook.
		/// </summary>
		protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
		
		
		/// <summary>
		/// Both constructors set this. Id and Version return 0 when it is null, and the navigation
		/// properties return null or an empty list.
		/// </summary>
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance {get; private set; }
		public override object GetInstance() {	return Instance;	}
		/// <summary>
		/// These lifecycle flags come straight from the wrapped entity, with no caching.
		/// </summary>
		public override System.Boolean IsEntityTransient { get { return Instance.IsEntityTransient; } }
		public override System.Boolean IsEntityPersistent { get { return Instance.IsEntityPersistent; } }
		public override System.Boolean IsEntityDeleted { get { return Instance.IsEntityDeleted; } }
		
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
		public System.Int64 Id
		{ 
			get 
			{
				// Gives 0 rather than throwing when no entity is wrapped.
				if (Instance != null) 	{	return Instance.Id;	} 
				else				{	return 0L;	}
		} 
	}		
	
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
		public System.Int64 Version
		{ 
			get 
			{
				if (Instance != null) 	{	return Instance.Version;	} 
				else				{	return 0L;	}
		} 
	}		
		
		[Ixtevo.RiaFramework.RiaServices.EntityWrapper.DomainElementInstanceProperty()]
		public System.String Name
		{
			// Reads and writes pass straight through to the entity.
			get { return Instance.Name;	}        
			set { Instance.Name = value;	}
		}
		
		/// <summary>
		/// The attribute links this property to IElement's StereoType relation; the value itself is
		/// the entity's own.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
		public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
		{
			get { return Instance.StereoType;	}        
			set { Instance.StereoType = value;	}
		}
		
		/// <summary>
		/// The entity's read-only collection is returned as is, so changes go through the two
		/// methods below.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
		public System.Collections.ObjectModel.ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
		{
			get { return Instance.AllProperties;	}        
		}
		
		/// <summary>
		/// Adding and removing are left to the entity, which owns the collection.
		/// </summary>
		public void AddItemToAllProperties (Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.AddItemToAllProperties(item);
		}
	
		public void RemoveItemFromAllProperties (Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
		{
			Instance.RemoveItemFromAllProperties(item);
		}
		
		/// <summary>
		/// The attribute marks this as the semantic element narrowed to the ReferenceProperty
		/// subtype.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")]
		public virtual ReferenceProperty ReferenceProperty
		{
			get
			{
				if (Instance==null)
				{
					return null;
				}
				
				// The semantic element is fetched as a generic domain element first, and the
				// subtype string decides whether it becomes a ReferenceProperty.
				var		SemanticElement = Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IDomainElement>();
				
				// The match is an exact, case-sensitive string comparison, so a semantic element
				// of any other subtype reads as null here.
				if ( SemanticElement!=null && SemanticElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceProperty")
				{
					// A new wrapper is built on each read, so two reads give two distinct objects
					// around the same entity.
					return new ReferenceProperty(RiaSession, SemanticElement);
				}
				else
					return null;				
			}
			set
			{                  				
				if (Instance==null)
					return;
				
				// Assigning null clears the semantic element whatever its current subtype.
				if (value == null)
				{
					Instance.SemanticElement=null;
				}
				else
				{
					// The entity is written only when it differs by Equals, so assigning the same
					// element again leaves the entity untouched.
					if (Instance.SemanticElement == null  || !Instance.SemanticElement.Equals(value.Instance))
					{
						Instance.SemanticElement = value.Instance;
					}
				}
			}
		}
		/// <summary>
		/// Same pattern as ReferenceProperty, but over the parent (Owner) relation, narrowed to
		/// InternalBlockDiagram.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual InternalBlockDiagram InternalBlockDiagram
		{
			get
			{
				if (Instance==null)
				{
					return null;
				}
				
				// If the parent is not an abstract diagram, or has a different subtype, the getter
				// returns null.
				var		Owner = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
				
				if ( Owner!=null && Owner.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
				{
					return new InternalBlockDiagram(RiaSession, Owner);
				}
				else
					return null;				
			}
			set
			{                  				
				if (Instance==null)
					return;
				
				// Setting null detaches the node from any parent, including one that is not an
				// InternalBlockDiagram.
				if (value == null)
				{
					Instance.Parent=null;
				}
				else
				{
					if (Instance.Parent == null  || !Instance.Parent.Equals(value.Instance))
					{
						Instance.Parent = value.Instance;
					}
				}
			}
		}
		/// <summary>
		/// Wraps an existing entity. A null session or entity throws ArgumentNullException before
		/// any state is set.
		/// </summary>
		public ReferenceNode(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance)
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
			// The entity is unproxied through EntityService before it is stored.
			Instance = EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
		}
  		/// <summary>
  		/// Creates a new entity and stamps its SubtypeName, so that subtype filters like the ones
  		/// in this class pick it up as a ReferenceNode.
  		/// </summary>
  		public ReferenceNode(Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
			if (session == null) 
            {
                throw new ArgumentNullException("session");
			}
			RiaSession = session;
			Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
	        Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode";
		}
		public virtual IList<ConnectorRelationshipLink> OutgoingConnectorRelationshipLinks
		{
			get
			{
				// Each read builds a new list. Adding to or removing from it does not change the
				// entity's edges.
				IList<ConnectorRelationshipLink> result = new List<ConnectorRelationshipLink>();
				if (Instance==null)
				{
					return result; 
				}
				// Outgoing simple edges of other subtypes are skipped. For example, an
				// ItemFlowRelationshipLink edge appears only in OutgoingItemFlowRelationshipLinks.
				foreach(var	p in Instance.OutgoingSimpleEdges.Where (p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
				{
                    result.Add(new ConnectorRelationshipLink(RiaSession, p));
                }
                return result;
			} 
		}
		public virtual IList<ConnectorRelationshipLink> IncomingConnectorRelationshipLinks
		{
			get
			{
				IList<ConnectorRelationshipLink> result = new List<ConnectorRelationshipLink>();
				if (Instance==null)
				{
					return result; 
				}
				// Same filter as the outgoing list, applied to edges that end at this node.
				foreach(var	p in Instance.IncomingSimpleEdges.Where (p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
				{
                    result.Add(new ConnectorRelationshipLink(RiaSession, p));
                }
                return result;
			} 
		}
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode")]
		public virtual IList<StandardPortPartNode> StandardPortPartNodes
		{
			get
			{
				IList<StandardPortPartNode> result = new List<StandardPortPartNode>();
				if (Instance==null)
				{
					return result; 
				}
				// OfType first drops children that are not diagram nodes, and the exact subtype
				// match then keeps only StandardPortPartNode children.
				foreach(var	p in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where (p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode"))
				{
                    result.Add(new StandardPortPartNode(RiaSession, p));
                }
                return result;
			} 
		}
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode")]
		public virtual IList<FlowPortPartNode> FlowPortPartNodes
		{
			get
			{
				IList<FlowPortPartNode> result = new List<FlowPortPartNode>();
				if (Instance==null)
				{
					return result; 
				}
				// Same filtering as StandardPortPartNodes, with the FlowPortPartNode subtype
				// string.
				foreach(var	p in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where (p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortPartNode"))
				{
                    result.Add(new FlowPortPartNode(RiaSession, p));
                }
                return result;
			} 
		}
		/// <summary>
		/// Static, so every registered validator runs for every ReferenceNode instance.
		/// </summary>
		private static Func<RiaSession, ReferenceNode, string> _validationMethod;
		public override string Validate()
		{
			if (ValidationMethod != null)
			{
				var message = String.Empty;
				// Each registered validator is called in registration order, and their messages
				// are joined with newlines.
				foreach(Func<RiaSession, ReferenceNode, string> p in ValidationMethod.GetInvocationList())
				{
					// A newline goes in only once message is non-empty. Validators returning "A"
					// then "B" give "A", NewLine, "B". An empty first result followed by "B" gives
					// just "B".
					message += (String.IsNullOrEmpty(message)?"":Environment.NewLine)+p.Invoke(RiaSession, this);
				}
				return message;
			}
			// With no validators registered, validation reports an empty message.
			return String.Empty;
		}
		
		public static Func<RiaSession, ReferenceNode, string> ValidationMethod
		{
			get
			{
				return _validationMethod;
			}
			private set
			{
				// The setter is private, so the Add and Remove methods are the only way to change
				// the hook. The exchange swaps the field in a single atomic step.
				System.Threading.Interlocked.Exchange(ref _validationMethod, value);
			}
		}
		
		private static Action<RiaSession, ReferenceNode, string> _updatedMethod;
		public override void EntityUpdated(string propertyName)
		{
			// A multicast Action calls every registered handler in order, each with the same
			// session, node and property name.
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this,propertyName);
			}
		}
		
		public static Action<RiaSession, ReferenceNode, string> UpdatedMethod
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
		
		private static Action<RiaSession, ReferenceNode> _deletedMethod;
		public override void EntityDeleted()
		{
			// Delete handlers get the wrapper itself; they can still read Instance.IsEntityDeleted
			// through it.
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}
		
		public static Action<RiaSession, ReferenceNode> DeletedMethod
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
		

		public static void AddValidationMethod(Func<RiaSession, ReferenceNode, string> validationMethod)
		{
			// Delegate.Combine with a null current value returns the new delegate, so the first
			// registration needs no special case.
			ValidationMethod = (Func<RiaSession, ReferenceNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
		}
		
		public static void RemoveValidationMethod(Func<RiaSession, ReferenceNode, string> validationMethod)
		{
			// Delegate.Remove takes out the last matching registration. Removing the only one
			// leaves null, which Validate treats as no validators.
			ValidationMethod = (Func<RiaSession, ReferenceNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
		}
		
		public static void AddUpdatedMethod(Action<RiaSession, ReferenceNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ReferenceNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
		}
		
		public static void RemoveUpdatedMethod(Action<RiaSession, ReferenceNode, string> updatedMethod)
		{
			UpdatedMethod = (Action<RiaSession, ReferenceNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
		}
		private static Action<RiaSession, ReferenceNode> _savedMethod;
		/// <summary>
		/// Runs the registered save handlers, if any, in registration order.
		/// </summary>
		public override void EntitySaved()
		{
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}
		
		public static Action<RiaSession, ReferenceNode> SavedMethod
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
		
		public static void AddSavedMethod(Action<RiaSession, ReferenceNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ReferenceNode>)Delegate.Combine(SavedMethod, savedMethod);
		}
		
		public static void RemoveSavedMethod(Action<RiaSession, ReferenceNode> savedMethod)
		{
			SavedMethod = (Action<RiaSession, ReferenceNode>)Delegate.Remove(SavedMethod, savedMethod);
		}

		
		public static void AddDeletedMethod(Action<RiaSession, ReferenceNode> deletedMethod)
		{
			// Registering the same delegate twice makes it run twice per deletion until both
			// registrations are removed.
			DeletedMethod = (Action<RiaSession, ReferenceNode>)Delegate.Combine(DeletedMethod, deletedMethod);
		}
		
		public static void RemoveDeletedMethod(Action<RiaSession, ReferenceNode> deletedMethod)
		{
			DeletedMethod = (Action<RiaSession, ReferenceNode>)Delegate.Remove(DeletedMethod, deletedMethod);
		}
		
		/// <summary>
		/// A separate hook for lifecycle changes, independent of the updated, saved and deleted
		/// hooks.
		/// </summary>
		private static Action<RiaSession, ReferenceNode> _entityLifecycleUpdatedMethod;
		
		public static Action<RiaSession, ReferenceNode> EntityLifecycleUpdatedMethod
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
		
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ReferenceNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ReferenceNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ReferenceNode> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod = (Action<RiaSession, ReferenceNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
		}
		/// <summary>
		/// Does nothing when no lifecycle handler is registered.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		/// <summary>
		/// The match is exact, so StandardPortPartNode and FlowPortPartNode children are not listed
		/// here, only children whose subtype is PortPartNode itself.
		/// </summary>
		[SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode")]
		public virtual IList<PortPartNode> PortPartNodes
		{
			get
			{
				IList<PortPartNode> result = new List<PortPartNode>();
				if (Instance==null)
				{
					return result; 
				}
				foreach(var	p in Instance.ChildDiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>().Where (p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode"))
				{
                    result.Add(new PortPartNode(RiaSession, p));
                }
                return result;
			} 
		}
		public virtual IList<ItemFlowRelationshipLink> OutgoingItemFlowRelationshipLinks
		{
			get
			{
				IList<ItemFlowRelationshipLink> result = new List<ItemFlowRelationshipLink>();
				if (Instance==null)
				{
					return result; 
				}
				// Same snapshot and exact-subtype pattern as the connector link lists, over
				// outgoing item-flow edges.
				foreach(var	p in Instance.OutgoingSimpleEdges.Where (p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
				{
                    result.Add(new ItemFlowRelationshipLink(RiaSession, p));
                }
                return result;
			} 
		}
		public virtual IList<ItemFlowRelationshipLink> IncomingItemFlowRelationshipLinks
		{
			get
			{
				IList<ItemFlowRelationshipLink> result = new List<ItemFlowRelationshipLink>();
				if (Instance==null)
				{
					return result; 
				}
				foreach(var	p in Instance.IncomingSimpleEdges.Where (p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink"))
				{
                    result.Add(new ItemFlowRelationshipLink(RiaSession, p));
                }
                return result;
			} 
		}
		/// <summary>
		/// Does the same as EntityUpdated: it runs the shared updated handlers with the given
		/// property name.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			if (UpdatedMethod != null)
			{
				UpdatedMethod(RiaSession, this,propertyName);
			}

		}
	}
}
