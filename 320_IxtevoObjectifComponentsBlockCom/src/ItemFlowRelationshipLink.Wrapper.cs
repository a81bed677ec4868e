/*
 * Wraps one IAbstractDiagramEdge entity as a typed item-flow link between diagram nodes. A
 * constructor either creates a new edge entity tagged with this wrapper's subtype name or attaches
 * to an existing edge after passing it through EntityService.UnproxyEntity. Plain properties
 * forward to the entity. Typed navigation properties read a related entity, compare its
 * SubtypeName with one expected full wrapper name, and build a new wrapper only on a match. Static
 * delegate hooks for validation, update, save, delete and lifecycle changes are shared by every
 * instance, registered through the Add and Remove methods, and invoked with the instance's
 * RiaSession.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	#region Wrapper class
	[DomainEntityWrapperAttribute(typeof(IAbstractDiagramEdge))]
	public partial class ItemFlowRelationshipLink : AbstractDomainEntityWrapper
	{
		/// <summary>
		/// Static, so every ItemFlowRelationshipLink shares these hooks. Each field holds a
		/// multicast delegate that is built up by the Add methods and reduced by the Remove
		/// methods, and it is null while no handler is registered.
		/// </summary>
		private static Func<RiaSession, ItemFlowRelationshipLink, string> _validationMethod;
		private static Action<RiaSession, ItemFlowRelationshipLink, string> _updatedMethod;
		private static Action<RiaSession, ItemFlowRelationshipLink> _savedMethod;
		private static Action<RiaSession, ItemFlowRelationshipLink> _deletedMethod;
		private static Action<RiaSession, ItemFlowRelationshipLink> _entityLifecycleUpdatedMethod;

		#region Instance data and related methods
		/// <summary>
		/// RiaSession associated to this Wrapper.
		/// </summary>
		protected RiaSession RiaSession { get; private set; }

		/// <summary>
		/// Underlying Entity wrapped by this Wrapper.
		/// </summary>
		public IAbstractDiagramEdge Instance { get; private set; }

		/// <summary>
		/// Retrieves the underlying Entity wrapped by this Wrapper.
		/// </summary>
		public override object GetInstance()
		{
			// Hands back the wrapped entity typed as object, so base-class code can reach it
			// without knowing IAbstractDiagramEdge.
			return Instance;
		}

		/// <summary>
		/// Indicates if the Entity instance wrapped by this Wrapper is Transient.
		/// </summary>
		public override bool IsEntityTransient
		{
		  // Forwards to the entity with no null guard, unlike Id and Version below.
		  get { return Instance.IsEntityTransient; }
		}

		/// <summary>
		/// Indicates if the Entity instance wrapped by this Wrapper is Persistent.
		/// </summary>
		public override bool IsEntityPersistent
		{
		  get { return Instance.IsEntityPersistent; }
		}

		/// <summary>
		/// Indicates if the Entity instance wrapped by this Wrapper has been deleted.
		/// </summary>
		public override bool IsEntityDeleted
		{
		  get { return Instance.IsEntityDeleted; }
		}

		/// <summary>
		/// Wraps instance.Id.
		/// </summary>
		[DomainElementInstanceProperty()]
		public long Id
		{
			get 
			{
				// Returns 0 instead of throwing when no entity is attached.
				return Instance != null ? Instance.Id : 0;
			}
		    }

		/// <summary>
		/// Wraps instance.Version.
		/// </summary>
		[DomainElementInstanceProperty()]
		public long Version
		{
			get 
			{
				return Instance != null ? Instance.Version : 0;
			}
		    }
		#endregion

		#region Validation
		/// <summary>
		/// Method to validate this Wrapper.
		/// </summary>
		public override string Validate()
		{
			// With no validator registered the wrapper counts as valid, which is reported as an
			// empty string.
			if (ValidationMethod == null)
			{
				return string.Empty;
			}
			string result = string.Empty;
			// Each delegate in the invocation list is called separately. Invoking a multicast Func
			// directly would return only the last validator's result and discard the others.
			foreach (Func<RiaSession, ItemFlowRelationshipLink, string> validator in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ItemFlowRelationshipLink, string>>())
			{
				// Results are joined with Environment.NewLine, and no separator is added while the
				// running result is still empty. For validators returning "A", "" and "C", the
				// trace is "A", then "A"+NewLine, then "A"+NewLine+NewLine+"C". For "" followed by
				// "B", the result is just "B".
				result = result + (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + validator(RiaSession, this);
			}
			return result;
		}

		/// <summary>
		/// Function to be invoked when this Wrapper is validated. 
		/// It indicates whether this Wrapper is consistent or not.
		/// </summary>
		public static Func<RiaSession, ItemFlowRelationshipLink, string> ValidationMethod
		{
			get { return _validationMethod; }
			// The private setter means only the Add and Remove methods change the hook, and
			// Interlocked.Exchange stores the combined delegate with an atomic write.
			private set { Interlocked.Exchange(ref _validationMethod, value); }
		}
		public static void AddValidationMethod(Func<RiaSession, ItemFlowRelationshipLink, string> validationMethod)
		{
			// += combines delegates. Registering the same validator twice makes it run twice and
			// adds its message twice to Validate's output.
			ValidationMethod += validationMethod;
		}
		public static void RemoveValidationMethod(Func<RiaSession, ItemFlowRelationshipLink, string> validationMethod)
		{
			// -= removes the last matching registration. Removing a delegate that was never added
			// leaves the hook unchanged, and removing the only one sets it back to null.
			ValidationMethod -= validationMethod;
		}
		#endregion

		#region Entity lifecycle events
		/// <summary>
		/// Action to be invoked when the Entity wrapped by this Wrapper is updated.
		/// </summary>
		public override void EntityUpdated(string propertyName)
		{
			// Does nothing when no handler is registered. Otherwise every registered handler runs
			// in registration order and receives the changed property name.
			if (UpdatedMethod != null)
			{
				// A handler that throws stops the handlers registered after it, and the exception
				// reaches the caller of EntityUpdated.
				UpdatedMethod(RiaSession, this, propertyName);
			}
		}


	    /// <summary>
		/// Action to be invoked when the Entity wrapped by this Wrapper is updated.
		/// </summary>
		public static Action<RiaSession, ItemFlowRelationshipLink, string> UpdatedMethod
		{
			get { return _updatedMethod; }
			private set { Interlocked.Exchange(ref _updatedMethod, value); }
		}
		public static void AddUpdatedMethod(Action<RiaSession, ItemFlowRelationshipLink, string> updatedMethod)
		{
			// Adds to the same shared delegate that both EntityUpdated and InvokeUpdatedMethods
			// call.
			UpdatedMethod += updatedMethod;
		}
		public static void RemoveUpdatedMethod(Action<RiaSession, ItemFlowRelationshipLink, string> updatedMethod)
		{
			UpdatedMethod -= updatedMethod;
		}

	   /// <summary>
		/// Action to be invoked when the Entity wrapped by this Wrapper has been saved.
		/// </summary>
		public override void EntitySaved()
		{
			// Runs the save handlers only when at least one is registered, passing this wrapper's
			// session and the wrapper itself.
			if (SavedMethod != null)
			{
				SavedMethod(RiaSession, this);
			}
		}

	    /// <summary>
		/// Action to be invoked when the Entity wrapped by this Wrapper has been saved.
		/// </summary>
		public static Action<RiaSession, ItemFlowRelationshipLink> SavedMethod
		{
			get { return _savedMethod; }
			private set { Interlocked.Exchange(ref _savedMethod, value); }
		}
		public static void AddSavedMethod(Action<RiaSession, ItemFlowRelationshipLink> savedMethod)
		{
			// Save handlers run in the order they were added, and a handler added twice runs
			// twice.
			SavedMethod += savedMethod;
		}
		public static void RemoveSavedMethod(Action<RiaSession, ItemFlowRelationshipLink> savedMethod)
		{
			SavedMethod -= savedMethod;
		}

	    /// <summary>
		/// Action to be invoked when the Entity wrapped by this Wrapper has been deleted.
		/// </summary>
		public override void EntityDeleted()
		{
			// Same pattern as EntitySaved, but driven by the delete hook.
			if (DeletedMethod != null)
			{
				DeletedMethod(RiaSession, this);
			}
		}

	    /// <summary>
		/// Action to be invoked when the Entity wrapped by this Wrapper has been deleted.
		/// </summary>
		public static Action<RiaSession, ItemFlowRelationshipLink> DeletedMethod
		{
			get { return _deletedMethod; }
			private set { Interlocked.Exchange(ref _deletedMethod, value); }
		}
		public static void AddDeletedMethod(Action<RiaSession, ItemFlowRelationshipLink> deletedMethod)
		{
			// Delete handlers stay registered for the type, so they fire for every later wrapper
			// whose entity is deleted.
			DeletedMethod += deletedMethod;
		}
		public static void RemoveDeletedMethod(Action<RiaSession, ItemFlowRelationshipLink> deletedMethod)
		{
			DeletedMethod -= deletedMethod;
		}

		/// <summary>
		/// Action to be invoked when the state of the Entity in the client has been updated according to DataChangedEvent raised from the server.
		/// </summary>
		public static Action<RiaSession, ItemFlowRelationshipLink> EntityLifecycleUpdatedMethod
		{
			// This hook is read by EntityLifecycleUpdated, which the base wrapper type exposes as
			// an override.
			get { return _entityLifecycleUpdatedMethod; }
			private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
		}
		public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ItemFlowRelationshipLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
		}
		public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ItemFlowRelationshipLink> entityLifecycleUpdatedMethod)
		{
			EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
		}
		
		/// <summary>
		/// Action to be invoked when the state of the Entity in the client has been updated according to DataChangedEvent raised from the server.
		/// </summary>
		public override void EntityLifecycleUpdated()
		{
			// No-op when nothing is registered. Otherwise all lifecycle handlers run with this
			// wrapper's session.
			if (EntityLifecycleUpdatedMethod != null)
			{
				EntityLifecycleUpdatedMethod(RiaSession, this);
			}
		}
		#endregion

		#region Wrapper-wrapped Class or Primitive properties
		/// <summary>
		/// Wraps instance.Name.
		/// </summary>
		[DomainElementInstanceProperty()]
		public String Name
		{
			get 
			{
				// Reads and writes go straight to the entity with no null guard, unlike Id and
				// Version.
				return Instance.Name;
			}
			set 
			{
				Instance.Name = value;
			}
		    }

		/// <summary>
		/// Wraps instance.StereoType.
		/// </summary>
		[Subsets(typeof(IElement), "StereoType")]
		public IStereoType StereoType
		{
			get 
			{
				// The wrapper only forwards this value and applies no check of its own on
				// assignment.
				return Instance.StereoType;
			}
			set 
			{
				Instance.StereoType = value;
			}
		    }

		/// <summary>
		/// Wraps instance.AllProperties.
		/// </summary>
		[Subsets(typeof(IElement), "AllProperties")]
		public ReadOnlyCollection<IProperty> AllProperties
		{
			get 
			{
				// The collection is read-only. Changes go through AddItemToAllProperties and
				// RemoveItemFromAllProperties, which delegate to the entity.
				return Instance.AllProperties;
			}
		}

		public void AddItemToAllProperties(IProperty item)
		{
			// The wrapper adds no duplicate or null check of its own. Any such rule lives in the
			// entity's method.
			Instance.AddItemToAllProperties(item);
		}

		/// <summary>
		/// RemoveItem method.
		/// </summary>
		public void RemoveItemFromAllProperties(IProperty item)
		{
			// Forwards removal to the entity, and handling of items not in the collection is left
			// to the entity.
			Instance.RemoveItemFromAllProperties(item);
		}

		#endregion

		#region Wrapper-wrapped Domain Entity Instance Constructors
		/// <summary>
		/// Constructor of wrapper of domain entity <see cref="ItemFlowRelationshipLink"/>, creating instance.
		/// </summary>
		public ItemFlowRelationshipLink(RiaFramework.RiaServices.RiaSession session)
		{
		    // A session is required because every hook invocation and every navigation getter
		    // passes RiaSession on.
		    if (session == null)
			{
				throw new System.ArgumentNullException("session");
			}
			RiaSession = session;
			// Builds a brand-new edge entity, so a wrapper made this way starts out attached to
			// fresh data rather than to an existing entity.
			Instance = new IAbstractDiagramEdge();
			// The navigation getters below recognize a related entity only when its SubtypeName
			// equals the expected wrapper's full name. This tag must stay equal to that kind of
			// check for the new edge to be recognized as this type.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationshipLink";
		}

		/// <summary>
		/// Constructor of wrapper of domain entity <see cref="ItemFlowRelationshipLink"/>, linking with instance.
		/// </summary>
		public ItemFlowRelationshipLink(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, IAbstractDiagramEdge instance)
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
			// Stores the result of EntityService.UnproxyEntity rather than the argument itself, so
			// Instance may be a different object from the instance passed in.
			Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
		}
		#endregion

		#region Wrapper-wrapped Domain Entity Instance properties
		/// <summary>
		/// Wraps instance.SemanticElement.
		/// </summary>
		[Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")]
		public virtual ItemFlowRelationship ItemFlowRelationship
		{
			get 
			{
				// Returns null when no entity is attached instead of throwing.
				if (Instance == null)
				{
					return null;
				}
	 	 		var value = Instance.GetSemanticElementAs<IDomainDependency>();
				// A semantic element of another subtype yields null, not an exception. Each
				// successful read builds a new ItemFlowRelationship wrapper, so two reads are
				// never the same object reference.
				if (value != null && value.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ItemFlowRelationship")
				{
					return new ItemFlowRelationship(RiaSession, value);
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
					// Assigning null always clears the semantic element, whatever subtype it
					// currently has.
					Instance.SemanticElement = null;
				}
	 	 		else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
				{
					// The entity is written only when the new element differs by Equals, so
					// assigning the element already set leaves the entity untouched.
					Instance.SemanticElement = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Parent.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
		public virtual BlockDiagram BlockDiagram
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
	 	 		// BlockDiagram and InternalBlockDiagram both read Instance.Parent. Because their
	 	 		// expected subtype names differ, at most one of the two getters returns non-null
	 	 		// for a given parent.
	 	 		var value = Instance.GetParentAs<IAbstractDiagram>();
				if (value != null && value.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
				{
					return new BlockDiagram(RiaSession, value);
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
					// Setting BlockDiagram to null clears the parent even when that parent is an
					// InternalBlockDiagram, and assigning either property replaces whatever the
					// other one pointed at.
					Instance.Parent = null;
				}
	 	 		else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Parent.
		/// </summary>
		[Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
		public virtual InternalBlockDiagram InternalBlockDiagram
		{
			get 
			{
				if (Instance == null)
				{
					return null;
				}
	 	 		var value = Instance.GetParentAs<IAbstractDiagram>();
				if (value != null && value.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
				{
					// Returns a new InternalBlockDiagram wrapper on each read when the parent's
					// SubtypeName matches.
					return new InternalBlockDiagram(RiaSession, value);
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
					Instance.Parent = null;
				}
	 	 		else if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
				{
					Instance.Parent = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Source.
		/// </summary>
		public virtual PortNode SourcePortNode
		{
			get 
			{
				// The null-conditional read makes a missing entity and a missing source both come
				// out as null.
				var value = Instance?.Source;
				if (value == null)
				{
					return null;
				}
	 	 		// A source that is already an IAbstractDiagramNode is used as is. Otherwise the
	 	 		// node is looked up through EntityService by the source's Id in this session, and
	 	 		// a failed lookup falls through to null.
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                // The five Source* properties share Instance.Source and differ only in the subtype
                // they accept. If the source's SubtypeName is the BlockNode name, SourceBlockNode
                // returns a wrapper and SourcePortNode, SourceReferenceNode, SourcePortPartNode
                // and SourcePartNode all return null.
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode")
				{
					return new PortNode(RiaSession, target);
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
					// Assigning null through any Source* setter clears the shared source,
					// whichever node type it held.
					Instance.Source = null;
				}
	 	 		else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
				{
					// Assigning through one Source* setter replaces the source seen by all five
					// getters.
					Instance.Source = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Source.
		/// </summary>
		public virtual BlockNode SourceBlockNode
		{
			get 
			{
				var value = Instance?.Source;
				if (value == null)
				{
					return null;
				}
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                // Matches only nodes tagged with the BlockNode name, and each match builds a new
                // BlockNode wrapper.
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
				{
					return new BlockNode(RiaSession, target);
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
					Instance.Source = null;
				}
	 	 		else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
				{
					Instance.Source = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Source.
		/// </summary>
		public virtual ReferenceNode SourceReferenceNode
		{
			get 
			{
				var value = Instance?.Source;
				if (value == null)
				{
					return null;
				}
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                // Matches only nodes tagged with the ReferenceNode name.
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
				{
					return new ReferenceNode(RiaSession, target);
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
					Instance.Source = null;
				}
	 	 		else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
				{
					Instance.Source = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Source.
		/// </summary>
		public virtual PortPartNode SourcePortPartNode
		{
			get 
			{
				var value = Instance?.Source;
				if (value == null)
				{
					return null;
				}
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                // Matches only nodes tagged with the PortPartNode name. PortNode nodes are not
                // accepted here, because the comparison is exact string equality.
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode")
				{
					return new PortPartNode(RiaSession, target);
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
					Instance.Source = null;
				}
	 	 		else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
				{
					Instance.Source = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Source.
		/// </summary>
		public virtual PartNode SourcePartNode
		{
			get 
			{
				var value = Instance?.Source;
				if (value == null)
				{
					return null;
				}
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                // Matches only nodes tagged with the PartNode name.
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
				{
					return new PartNode(RiaSession, target);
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
					Instance.Source = null;
				}
	 	 		else if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
				{
					Instance.Source = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Target.
		/// </summary>
		public virtual PortNode TargetPortNode
		{
			get 
			{
				// The Target* properties mirror the Source* ones, reading and writing
				// Instance.Target instead of Instance.Source.
				var value = Instance?.Target;
				if (value == null)
				{
					return null;
				}
	 	 		// Same resolution as the Source* getters: a target that is already a node is used
	 	 		// as is, otherwise the node is queried by Id in this session.
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortNode")
				{
					return new PortNode(RiaSession, target);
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
					// Clearing through any Target* setter removes the shared target for all five
					// Target* getters.
					Instance.Target = null;
				}
	 	 		else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
				{
					Instance.Target = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Target.
		/// </summary>
		public virtual BlockNode TargetBlockNode
		{
			get 
			{
				var value = Instance?.Target;
				if (value == null)
				{
					return null;
				}
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                // When the target and the source point at the same BlockNode, both TargetBlockNode
                // and SourceBlockNode return wrappers. They are separate objects that wrap the
                // same node.
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
				{
					return new BlockNode(RiaSession, target);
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
					Instance.Target = null;
				}
	 	 		else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
				{
					Instance.Target = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Target.
		/// </summary>
		public virtual ReferenceNode TargetReferenceNode
		{
			get 
			{
				var value = Instance?.Target;
				if (value == null)
				{
					return null;
				}
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                // Matches only nodes tagged with the ReferenceNode name.
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
				{
					return new ReferenceNode(RiaSession, target);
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
					Instance.Target = null;
				}
	 	 		else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
				{
					Instance.Target = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Target.
		/// </summary>
		public virtual PortPartNode TargetPortPartNode
		{
			get 
			{
				var value = Instance?.Target;
				if (value == null)
				{
					return null;
				}
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                // Matches only nodes tagged with the PortPartNode name.
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PortPartNode")
				{
					return new PortPartNode(RiaSession, target);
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
					Instance.Target = null;
				}
	 	 		else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
				{
					Instance.Target = value.Instance;
				}
			}
		}

		/// <summary>
		/// Wraps instance.Target.
		/// </summary>
		public virtual PartNode TargetPartNode
		{
			get 
			{
				var value = Instance?.Target;
				if (value == null)
				{
					return null;
				}
	 	 		var target = value as IAbstractDiagramNode ?? EntityService.QueryEntity<IAbstractDiagramNode>( RiaSession, value.Id);
                // Matches only nodes tagged with the PartNode name.
                if (target != null && target.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
				{
					return new PartNode(RiaSession, target);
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
					Instance.Target = null;
				}
	 	 		else if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
				{
					// Writes only when the new node differs by Equals from the current target.
					Instance.Target = value.Instance;
				}
			}
		}
		#endregion

		/// <summary>
		/// Has the same effect as EntityUpdated, but reads the shared delegate once through
		/// ?.Invoke. With no handler registered, the call does nothing.
		/// </summary>
		public override void InvokeUpdatedMethods(string propertyName)
		{
			 UpdatedMethod?.Invoke(RiaSession, this, propertyName);
		}
	}
	#endregion
}
