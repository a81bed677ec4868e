/*
 * Wraps a diagram lane-node reference entity for one session and exposes its identity, lifecycle
 * state and related lane and node. Lifecycle events are passed on to handler delegates kept in
 * static fields, so handlers registered through the Add and Remove methods apply to every wrapper
 * instance. The overrides of the base wrapper (Validate, EntityUpdated, EntitySaved,
 * EntityDeleted, EntityLifecycleUpdated and InvokeUpdatedMethods) call those handlers with the
 * wrapper's session and the wrapper itself. The relation properties read the wrapped entity's lane
 * or node and build a typed wrapper only when that entity's SubtypeName names that wrapper class;
 * otherwise they return null.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
	/// <summary>
	/// A wrapper holds its session and one underlying entity. A wrapper built from a session alone
	/// creates a new entity tagged with this class's name. A wrapper built from an existing entity
	/// takes the entity as EntityService.UnproxyEntity returns it.
	/// </summary>
	[DomainEntityWrapper(typeof(IAbstractDiagramLaneNodeReference))]
	public class BlockDiagramLaneNodeReference : AbstractDomainEntityWrapper
	{
        /// <summary>
        /// Multicast list of validators shared by all instances of this class. Null means none is
        /// registered; Validate then returns an empty string.
        /// </summary>
        private static Func<RiaSession, BlockDiagramLaneNodeReference, String> _validationMethod;
        /// <summary>
        /// Handlers for property changes. Each one receives the name of the changed property along
        /// with the session and the wrapper.
        /// </summary>
        private static Action<RiaSession, BlockDiagramLaneNodeReference, String> _updatedMethod;
        private static Action<RiaSession, BlockDiagramLaneNodeReference> _savedMethod;
        private static Action<RiaSession, BlockDiagramLaneNodeReference> _deletedMethod;
        /// <summary>
        /// Handlers run by EntityLifecycleUpdated. They are kept apart from the saved and deleted
        /// lists, so registering in one list does not register in the others.
        /// </summary>
        private static Action<RiaSession, BlockDiagramLaneNodeReference> _entityLifecycleUpdatedMethod;

		/// <summary>
		/// Set once by either constructor. It is passed to every handler and to the EntityService
		/// lookups made by the relation getters.
		/// </summary>
		protected RiaSession RiaSession
        {
            get;
            private set;
        }

        /// <summary>
        /// The entity this wrapper fronts. Every state flag and relation property reads or writes
        /// through it.
        /// </summary>
        public IAbstractDiagramLaneNodeReference Instance
        {
            get;
            private set;
        }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Reads Instance without a null check, unlike Id and Version. It relies on a constructor
        /// having assigned Instance.
        /// </summary>
        public override Boolean IsEntityTransient
        {
            get
            {
                return Instance.IsEntityTransient;
            }
        }

        public override Boolean IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }

        public override Boolean IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        /// <summary>
        /// Returns 0 instead of throwing when no entity is attached.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                return (Instance == null ? 0 : Instance.Id);
            }
        }

        /// <summary>
        /// Like Id, yields 0 when Instance is null.
        /// </summary>
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                return (Instance == null ? 0 : Instance.Version);
            }
        }

#region Validation

        /// <summary>
        /// Runs every registered validator in registration order and joins their messages with
        /// newlines. With no validators it returns an empty string, which callers can read as "no
        /// errors".
        /// </summary>
        public override String Validate()
        {
            if (ValidationMethod != null)
            {
                String vs = String.Empty;

                // Each delegate is invoked separately. Calling a multicast Func directly would
                // return only the last validator's result and drop the others.
                var methods = ValidationMethod.GetInvocationList().Cast<Func<RiaSession, BlockDiagramLaneNodeReference, String>>();
                foreach (var method in methods)
                {
                    // A newline is added only when something has already been collected.
                    // Validators returning "A" then "B" give "A", newline, "B". Returning "" then
                    // "B" gives just "B". Returning "A" then "" gives "A" plus a trailing newline.
                    // A null result concatenates as empty.
                    vs = vs + ((String.IsNullOrEmpty(vs) ? "" : System.Environment.NewLine) + method(RiaSession, this));
                }

                return vs;
            }

            return String.Empty;
        }

        /// <summary>
        /// The setter is private and swaps the delegate with Interlocked.Exchange, so the field is
        /// replaced atomically. Changes go through AddValidationMethod and RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, BlockDiagramLaneNodeReference, String> ValidationMethod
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
        /// Delegate.Combine with a null list returns the added delegate, so the first registration
        /// simply becomes the list. Adding the same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, BlockDiagramLaneNodeReference, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, BlockDiagramLaneNodeReference, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove takes out the last matching registration. Removing the only one leaves
        /// null, and removing a delegate that was never added leaves the list as it was.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, BlockDiagramLaneNodeReference, String> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, BlockDiagramLaneNodeReference, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }
#endregion

#region Property change notification

        /// <summary>
        /// Calls every update handler in registration order with the property name. If a handler
        /// throws, the handlers after it are not reached and the exception reaches the caller.
        /// </summary>
        public override void EntityUpdated(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Same pattern as ValidationMethod: a public getter, and a private atomic setter used only
        /// by the Add and Remove methods below.
        /// </summary>
        public static Action<RiaSession, BlockDiagramLaneNodeReference, String> UpdatedMethod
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
        /// Chains a property-change handler onto the shared list. It affects every
        /// BlockDiagramLaneNodeReference, not just one instance.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, BlockDiagramLaneNodeReference, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, BlockDiagramLaneNodeReference, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Detaches the last matching registration. The list becomes null once empty, and
        /// EntityUpdated then does nothing.
        /// </summary>
        public static void RemoveUpdatedMethod(Action<RiaSession, BlockDiagramLaneNodeReference, String> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, BlockDiagramLaneNodeReference, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
#endregion

#region Entity saved notification

        /// <summary>
        /// Notifies saved handlers with the session and this wrapper. It does nothing when no
        /// handler is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, BlockDiagramLaneNodeReference> SavedMethod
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
        /// Combines into the shared static saved list.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, BlockDiagramLaneNodeReference> savedMethod)
        {
            SavedMethod = (Action<RiaSession, BlockDiagramLaneNodeReference>)Delegate.Combine(SavedMethod, savedMethod);
        }

        /// <summary>
        /// Removal follows Delegate.Remove rules, so removing the last handler makes SavedMethod
        /// null.
        /// </summary>
        public static void RemoveSavedMethod(Action<RiaSession, BlockDiagramLaneNodeReference> savedMethod)
        {
            SavedMethod = (Action<RiaSession, BlockDiagramLaneNodeReference>)Delegate.Remove(SavedMethod, savedMethod);
        }
#endregion

#region Entity deleted notification

        /// <summary>
        /// Notifies deleted handlers. Like EntitySaved, the null check makes an empty list a no-op.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, BlockDiagramLaneNodeReference> DeletedMethod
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
        /// Chains a deletion handler shared across all instances.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, BlockDiagramLaneNodeReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, BlockDiagramLaneNodeReference>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Removes the last matching deletion handler, if any.
        /// </summary>
        public static void RemoveDeletedMethod(Action<RiaSession, BlockDiagramLaneNodeReference> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, BlockDiagramLaneNodeReference>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
#endregion

#region Entity lifecycle updated notification

        /// <summary>
        /// Static list for lifecycle-change handlers. Its setter is atomic, like the other handler
        /// properties.
        /// </summary>
        public static Action<RiaSession, BlockDiagramLaneNodeReference> EntityLifecycleUpdatedMethod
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
        /// Registers a lifecycle handler for every instance of this wrapper type.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagramLaneNodeReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagramLaneNodeReference>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Removes the last matching lifecycle handler, if any.
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockDiagramLaneNodeReference> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockDiagramLaneNodeReference>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Invokes lifecycle handlers in registration order. It returns quietly when none is
        /// registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
#endregion
#region Constructors and Properties

#region

        /// <summary>
        /// Builds a wrapper around a fresh entity. A null session is rejected before anything else
        /// is set.
        /// </summary>
        public BlockDiagramLaneNodeReference(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            RiaSession = session;

            Instance = new IAbstractDiagramLaneNodeReference();

            // Tags the new entity with this wrapper's full type name. Relation getters compare
            // against this kind of string to decide which wrapper type to build for an entity.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference";
        }

#endregion

#region

        /// <summary>
        /// Wraps an existing entity. Both arguments must be non-null, and the SubtypeName already
        /// on the entity is left unchanged.
        /// </summary>
        public BlockDiagramLaneNodeReference(RiaSession session, IAbstractDiagramLaneNodeReference instance)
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

            // Keeps the object returned by EntityService.UnproxyEntity for this session rather
            // than the argument itself.
            Instance = EntityService.UnproxyEntity<IAbstractDiagramLaneNodeReference>(session, instance);
        }
#endregion
#region BlockDiagramLane

	    /// <summary>
	    /// Returns a BlockDiagramLane wrapper for the referenced lane. It returns null when there
	    /// is no entity, no lane, or a lane whose SubtypeName names another wrapper class.
	    /// </summary>
	    public virtual Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane BlockDiagramLane
		{
			get
			{
                var abstractDiagramLane = Instance?.AbstractDiagramLane;

                if (abstractDiagramLane == null)
                    return null;

                IAbstractDiagramLane result = abstractDiagramLane;

                if (result == null)
                {
                    result = EntityService.QueryEntity<IAbstractDiagramLane>(RiaSession, abstractDiagramLane.Id);
                }

                // Exact string match on the full type name. A lane tagged with any other name, or
                // with none, yields null.
                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane")
                {
                    // A new wrapper is built on each read. Two reads give distinct objects around
                    // the same lane entity.
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLane(RiaSession, result);
                }

				return null;
			}

			// Does nothing if no entity is attached. Null clears the lane; otherwise the lane is
			// assigned only when it differs from the current one.
			set
			{
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.AbstractDiagramLane = null;
                    return;
                }

			    // Skips the write when the current lane already Equals the incoming wrapper's
			    // entity, so an unchanged value is not written again.
			    if (Instance.AbstractDiagramLane == null || !Instance.AbstractDiagramLane.Equals(value.Instance))
			    {
			        Instance.AbstractDiagramLane = value.Instance;
			    }
			}
		}
	
#endregion
#region BlockNode

	    /// <summary>
	    /// One of seven node views over the same AbstractDiagramNode reference. Because each view
	    /// checks a different SubtypeName, at most one of them returns non-null for a given node.
	    /// </summary>
	    public virtual BlockNode BlockNode
		{
			get
			{
                var abstractDiagramNode = Instance?.AbstractDiagramNode;

                if (abstractDiagramNode == null)
                    return null;

                IAbstractDiagramNode result = abstractDiagramNode;

                if (result == null)
                {
                    result = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, abstractDiagramNode.Id);
                }

                // The node is wrapped as BlockNode only when its SubtypeName is exactly that
                // class's full name.
                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode(RiaSession, result);
                }

				return null;
			}

			// Writes the shared AbstractDiagramNode. Setting any node-typed property replaces the
			// node seen by all the others.
			set
			{
                if (Instance == null)
                {
                    return;
                }

                if (value == null)
                {
                    Instance.AbstractDiagramNode = null;
                    return;
                }

			    if (Instance.AbstractDiagramNode == null || !Instance.AbstractDiagramNode.Equals(value.Instance))
			    {
			        Instance.AbstractDiagramNode = value.Instance;
			    }
			}
		}
	
#endregion
#region BlockInterfaceNode

	    /// <summary>
	    /// Same read and write path as BlockNode, but it matches nodes tagged as
	    /// BlockInterfaceNode.
	    /// </summary>
	    public virtual BlockInterfaceNode BlockInterfaceNode
		{
			get
			{
                var abstractDiagramNode = Instance?.AbstractDiagramNode;

                if (abstractDiagramNode == null)
                    return null;

                IAbstractDiagramNode result = abstractDiagramNode;

                if (result == null)
                {
                    result = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, abstractDiagramNode.Id);
                }

                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode(RiaSession, result);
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
                    Instance.AbstractDiagramNode = null;
                    return;
                }

			    if (Instance.AbstractDiagramNode == null || !Instance.AbstractDiagramNode.Equals(value.Instance))
			    {
			        Instance.AbstractDiagramNode = value.Instance;
			    }
			}
		}
	
#endregion
#region UnitNode

	    /// <summary>
	    /// Returns a UnitNode wrapper only for nodes whose SubtypeName names UnitNode. Its setter
	    /// writes the same shared node reference.
	    /// </summary>
	    public virtual UnitNode UnitNode
		{
			get
			{
                var abstractDiagramNode = Instance?.AbstractDiagramNode;

                if (abstractDiagramNode == null)
                    return null;

                IAbstractDiagramNode result = abstractDiagramNode;

                if (result == null)
                {
                    result = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, abstractDiagramNode.Id);
                }

                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.UnitNode(RiaSession, result);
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
                    Instance.AbstractDiagramNode = null;
                    return;
                }

			    if (Instance.AbstractDiagramNode == null || !Instance.AbstractDiagramNode.Equals(value.Instance))
			    {
			        Instance.AbstractDiagramNode = value.Instance;
			    }
			}
		}
	
#endregion
#region QuantityKindNode

	    /// <summary>
	    /// View for QuantityKindNode-tagged nodes. Assigning null here clears the node for every
	    /// node-typed property.
	    /// </summary>
	    public virtual QuantityKindNode QuantityKindNode
		{
			get
			{
                var abstractDiagramNode = Instance?.AbstractDiagramNode;

                if (abstractDiagramNode == null)
                    return null;

                IAbstractDiagramNode result = abstractDiagramNode;

                if (result == null)
                {
                    result = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, abstractDiagramNode.Id);
                }

                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.QuantityKindNode(RiaSession, result);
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
                    Instance.AbstractDiagramNode = null;
                    return;
                }

			    if (Instance.AbstractDiagramNode == null || !Instance.AbstractDiagramNode.Equals(value.Instance))
			    {
			        Instance.AbstractDiagramNode = value.Instance;
			    }
			}
		}
	
#endregion
#region BlockValueTypeNode

	    /// <summary>
	    /// View for BlockValueTypeNode-tagged nodes, built anew on each read.
	    /// </summary>
	    public virtual BlockValueTypeNode BlockValueTypeNode
		{
			get
			{
                var abstractDiagramNode = Instance?.AbstractDiagramNode;

                if (abstractDiagramNode == null)
                    return null;

                IAbstractDiagramNode result = abstractDiagramNode;

                if (result == null)
                {
                    result = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, abstractDiagramNode.Id);
                }

                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockValueTypeNode(RiaSession, result);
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
                    Instance.AbstractDiagramNode = null;
                    return;
                }

			    if (Instance.AbstractDiagramNode == null || !Instance.AbstractDiagramNode.Equals(value.Instance))
			    {
			        Instance.AbstractDiagramNode = value.Instance;
			    }
			}
		}
	
#endregion
#region FlowSpecificationNode

	    /// <summary>
	    /// View for FlowSpecificationNode-tagged nodes. The setter leaves an equal node reference
	    /// untouched.
	    /// </summary>
	    public virtual FlowSpecificationNode FlowSpecificationNode
		{
			get
			{
                var abstractDiagramNode = Instance?.AbstractDiagramNode;

                if (abstractDiagramNode == null)
                    return null;

                IAbstractDiagramNode result = abstractDiagramNode;

                if (result == null)
                {
                    result = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, abstractDiagramNode.Id);
                }

                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowSpecificationNode(RiaSession, result);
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
                    Instance.AbstractDiagramNode = null;
                    return;
                }

			    if (Instance.AbstractDiagramNode == null || !Instance.AbstractDiagramNode.Equals(value.Instance))
			    {
			        Instance.AbstractDiagramNode = value.Instance;
			    }
			}
		}
	
#endregion
#region SignalNode

	    /// <summary>
	    /// View for SignalNode-tagged nodes. It returns null when the node carries any other
	    /// subtype name.
	    /// </summary>
	    public virtual SignalNode SignalNode
		{
			get
			{
                var abstractDiagramNode = Instance?.AbstractDiagramNode;

                if (abstractDiagramNode == null)
                    return null;

                IAbstractDiagramNode result = abstractDiagramNode;

                if (result == null)
                {
                    result = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, abstractDiagramNode.Id);
                }

                if (result != null && result.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode")
                {
                    return new Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.SignalNode(RiaSession, result);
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
                    Instance.AbstractDiagramNode = null;
                    return;
                }

			    if (Instance.AbstractDiagramNode == null || !Instance.AbstractDiagramNode.Equals(value.Instance))
			    {
			        Instance.AbstractDiagramNode = value.Instance;
			    }
			}
		}
	
#endregion
#region

        /// <summary>
        /// Runs the same update handlers as EntityUpdated, with the same arguments and order.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

#endregion
#endregion

    }
}
