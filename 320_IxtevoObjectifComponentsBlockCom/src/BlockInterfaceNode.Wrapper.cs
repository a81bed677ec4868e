/*
 * Wraps an IAbstractDiagramNode entity so it can be handled as a block-interface node within a
 * RiaSession. One constructor unproxies an existing entity through EntityService; the other
 * creates a fresh entity and stamps it with this wrapper's full type name as its SubtypeName.
 * Plain properties forward straight to Instance. Relationship properties read the entity's parent,
 * semantic element, edges and lane references, keep only the objects whose SubtypeName equals a
 * given wrapper type name, and wrap each match in a new wrapper that carries this node's session.
 * Lifecycle hooks (validate, updated, deleted, saved, lifecycle updated) are static multicast
 * delegates shared by every instance; the Add/Remove methods build these chains, and the override
 * methods call them with the instance's session and the instance itself.
 */
#region Imports directives

using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Entities_DiagramEditor = Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers;

#endregion

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// The client entity wrapper hides the instantiation of the server entity. Furthermore it exposes methods and properties defined as client metadata.
    /// </summary>
    [DomainEntityWrapper(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode))]
    public partial class BlockInterfaceNode : global::Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapper
    {
        /// <summary>
        /// Static, so a validator registered once applies to every BlockInterfaceNode in every
        /// session. It holds the multicast chain built by AddValidationMethod and is null while
        /// nothing is registered.
        /// </summary>
        static Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode, string> _validationMethod;
        /// <summary>
        /// Update hooks also receive the name of the changed property. Both EntityUpdated and
        /// InvokeUpdatedMethods call this chain.
        /// </summary>
        static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode, string> _updatedMethod;
        /// <summary>
        /// Chain run by EntityDeleted. It is shared by all instances and is null until
        /// AddDeletedMethod is called.
        /// </summary>
        static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> _deletedMethod;
        /// <summary>
        /// Chain run by EntitySaved. It is shared by all instances and is null until AddSavedMethod
        /// is called.
        /// </summary>
        static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> _savedMethod;
        /// <summary>
        /// Chain run by EntityLifecycleUpdated. It is shared by all instances and is null until
        /// AddEntityLifecycleUpdatedMethod is called.
        /// </summary>
        static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> _entityLifecycleUpdatedMethod;
        /// <summary>
        /// The Session in which context this Instance of Type IAbstractDiagramNode is operating.
        /// </summary>
        protected global::Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
        /// <summary>
        /// The Instance of type IAbstractDiagramNode that is exposed by this wrapper.
        /// </summary>
        public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode Instance { get; private set; }

        /// <summary>
        /// The Instance of type global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode that is exposed by this Wrapper.
        /// </summary>
        public override object GetInstance()
        {
            // Hands the wrapped entity, not the wrapper, to callers that only know the base type.
            // The entity is the unproxied one from the first constructor or the new one from the
            // second.
            return Instance;
        }
        
        public override bool IsEntityTransient
        {
            get
            {
                // Forwards with no null check, so it relies on Instance having been set by a
                // constructor.
                return Instance.IsEntityTransient;
            }
        }
        
        public override bool IsEntityPersistent
        {
            get
            {
                // Same forwarding as IsEntityTransient; the wrapper keeps no persistence state of
                // its own.
                return Instance.IsEntityPersistent;
            }
        }
        
        public override bool IsEntityDeleted
        {
            get
            {
                // The deleted flag also comes from the entity, so it changes as soon as the entity
                // does.
                return Instance.IsEntityDeleted;
            }
        }
        
        /// <summary>
        /// The unique id of the Element in the overall database.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Yields 0 instead of throwing when no entity is wrapped.
                return Instance != null ? Instance.Id : 0;
            }
        }
        
        /// <summary>
        /// The version of this Class in the overall database.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                // As with Id, a missing entity reads as version 0.
                return Instance != null ? Instance.Version : 0;
            }
        }
        
        /// <summary>
        /// The name of an element provided by the modeler.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // The wrapper keeps no copy of the name, so reads always reflect the entity.
                return Instance.Name;
            }
            set
            {
                // Writes go directly onto the entity.
                Instance.Name = value;
            }
        }
        
        /// <summary>
        /// A reference to a Stereotype Entity. The Stereotype is applicable to the elements to which this property is hooked up.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public global::Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get
            {
                // Passes the entity's stereotype through unchanged.
                return Instance.StereoType;
            }
            set
            {
                // Assigning replaces the stereotype on the entity itself.
                Instance.StereoType = value;
            }
        }
        
        /// <summary>
        /// A view on all properties defined for the given element. All local and inherited properties are returned.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            get
            {
                // Returns the entity's read-only collection as is. Changes to it go through
                // AddItemToAllProperties and RemoveItemFromAllProperties.
                return Instance.AllProperties;
            }
        }
        
        /// <summary>
        /// A view on all properties defined for the given element. All local and inherited properties are returned.
        /// </summary>
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            // Forwards to the entity, which owns the collection exposed by AllProperties.
            Instance.AddItemToAllProperties(item);
        }
        
        /// <summary>
        /// A view on all properties defined for the given element. All local and inherited properties are returned.
        /// </summary>
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            // Forwards to the entity; the wrapper does no lookup of its own.
            Instance.RemoveItemFromAllProperties(item);
        }
        
        /// <summary>
        /// Creates a new BlockInterfaceNode wrapping the given IAbstractDiagramNode instance.
        /// </summary>
        public BlockInterfaceNode(global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode instance)
        {
            // Both arguments are required. Without a session, the related wrappers built later
            // would have no context to carry.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            // A null entity is rejected here, so a wrapper built this way always starts with a
            // supplied instance.
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            // The session is stored so that every related wrapper built by the getters below, such
            // as diagrams, edges and lane references, shares it.
            RiaSession = session;
            /*******************unproxy the instance - there should be one session per domain context at all times!*******************/
            Instance = EntityService.UnproxyEntity<global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(session, instance);
        }
        
        /// <summary>
        /// Creates a new BlockInterfaceNode and wraps a new IAbstractDiagramNode instance.
        /// </summary>
        public BlockInterfaceNode(global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Only the session is checked, because this constructor creates its own entity.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            // Creates a transient entity directly, without going through EntityService.
            Instance = new global::Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode();
            // The SubtypeName tag is the full wrapper type name. This is the same convention the
            // getters in this class use to recognise related objects, for example a parent tagged
            // with the BlockDiagram type name.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode";
        }
        /// <summary>
        /// A reference to a BlockDiagram instance.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
        public virtual BlockDiagram BlockDiagram
        {
            get
            {
                // With no entity there is no parent to look up.
                if (Instance == null)
                {
                    return null;
                }
                // Fetches the parent as an IAbstractDiagram. The subtype test on the next line
                // decides which wrapper, if any, applies.
                var parent = Instance.GetParentAs<Entities_DiagramEditor.IAbstractDiagram>();
                // Only a parent tagged BlockDiagram matches. For example, a parent tagged
                // InternalBlockDiagram makes this getter return the default while the
                // InternalBlockDiagram getter returns a wrapper.
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    // A new wrapper is built on each read, using this node's session.
                    return new BlockDiagram(RiaSession, parent);
                }
                // Reached when there is no parent or the parent has a different subtype.
                return default(global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram);
            }
            set
            {
                if (Instance == null)
                {
                    // Setting has no effect when no entity is wrapped.
                    return;
                }
                if (value == null)
                {
                    // Clearing sets Parent to null. InternalBlockDiagram writes the same Parent,
                    // so this also detaches the node from an internal block diagram.
                    Instance.Parent = null;
                }
                else
                {
                    // The parent is assigned only when it differs from the current one by Equals,
                    // so setting the same diagram again writes nothing.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        // Replaces any previous parent, including one set through
                        // InternalBlockDiagram, because both properties share Parent.
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }
        /// <summary>
        /// A reference to the BlockElement/BlockInterface hosted by this Node &lt;BR /&gt;
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")]
        public virtual BlockInterface BlockInterface
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // Fetches the hosted semantic element as an IDomainElement; only the subtype tag
                // decides whether it counts as a BlockInterface.
                var semanticElement = Instance.GetSemanticElementAs<Entities_DiagramEditor.IDomainElement>();
                // An element with a different SubtypeName falls through to the default result,
                // just as a missing one does.
                if (semanticElement != null && semanticElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface")
                {
                    // A new BlockInterface wrapper is created on each read and shares this node's
                    // session.
                    return new BlockInterface(RiaSession, semanticElement);
                }
                return default(global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterface);
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    // Passing null detaches the hosted element from the entity.
                    Instance.SemanticElement = null;
                }
                else
                {
                    // The element is written only when it differs from the current one, using the
                    // same Equals check as the diagram setters.
                    if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value.Instance))
                    {
                        Instance.SemanticElement = value.Instance;
                    }
                }
            }
        }
    
        /// <summary>
        /// The incoming StandardPortRealizesLink edges of this node.
        /// </summary>
        public virtual System.Collections.Generic.IList<StandardPortRealizesLink> StandardPortRealizesLinks
        {
            get
            {
                // A new list is built on each read. Adding to or removing from it does not change
                // the model's edges.
                System.Collections.Generic.IList<StandardPortRealizesLink> temp = new System.Collections.Generic.List<StandardPortRealizesLink>();
                if (Instance == null)
                {
                    // With no entity the result is an empty list, never null.
                    return temp;
                }
				// fetch edges
				foreach (var e in 
					Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
                {
                    // Only incoming edges tagged StandardPortRealizesLink are wrapped. For
                    // example, incoming edges tagged Realizes, Uses and Realizes give two items
                    // here and one in StandardPortUsesLinks.
                    temp.Add(new StandardPortRealizesLink(RiaSession, e));
                    
                }
                return temp;
            }
        }
        /// <summary>
        /// The incoming StandardPortUsesLink edges of this node.
        /// </summary>
        public virtual System.Collections.Generic.IList<StandardPortUsesLink> StandardPortUsesLinks
        {
            get
            {
                // A fresh list on every read, built the same way as StandardPortRealizesLinks.
                System.Collections.Generic.IList<StandardPortUsesLink> temp = new System.Collections.Generic.List<StandardPortUsesLink>();
                if (Instance == null)
                {
                    return temp;
                }
				// fetch edges
				foreach (var e in 
					Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
                {
                    // Each incoming edge tagged StandardPortUsesLink gets its own new wrapper;
                    // edges of other subtypes are skipped.
                    temp.Add(new StandardPortUsesLink(RiaSession, e));
                    
                }
                return temp;
            }
        }
        /// <summary>
        /// A reference to an InternalBlockDiagram instance.
        /// </summary>
        [Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
        public virtual InternalBlockDiagram InternalBlockDiagram
        {
            get
            {
                // A missing entity reads as no internal diagram.
                if (Instance == null)
                {
                    return null;
                }
                // Looks up the same Parent as BlockDiagram, so at most one of the two getters
                // returns a wrapper for a given node.
                var parent = Instance.GetParentAs<Entities_DiagramEditor.IAbstractDiagram>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
                {
                    // Built fresh with this node's session on each read.
                    return new InternalBlockDiagram(RiaSession, parent);
                }
                return default(global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram);
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }
                if (value == null)
                {
                    // Clearing here also clears BlockDiagram, since both use Parent.
                    Instance.Parent = null;
                }
                else
                {
                    // The same change-only-if-different check as the BlockDiagram setter.
                    if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }
        /// <summary>
        /// The GeneralisationRelationshipLink edges taken from the incoming edges of this node.
        /// </summary>
        public virtual System.Collections.Generic.IList<GeneralisationRelationshipLink> OutgoingGeneralisationRelationshipLinks
        {
            get
            {
                // The list is new on every read and empty when no entity is wrapped.
                System.Collections.Generic.IList<GeneralisationRelationshipLink> temp = new System.Collections.Generic.List<GeneralisationRelationshipLink>();
                if (Instance == null)
                {
                    return temp;
                }
				// fetch edges
				foreach (var e in 
					Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
                {
                    // Pairs with IncomingGeneralisationRelationshipLinks, which reads
                    // OutgoingSimpleEdges. Between them the two properties cover both edge
                    // directions for this subtype.
                    temp.Add(new GeneralisationRelationshipLink(RiaSession, e));
                    
                }
                return temp;
            }
        }
        /// <summary>
        /// The GeneralisationRelationshipLink edges taken from the outgoing edges of this node.
        /// </summary>
        public virtual System.Collections.Generic.IList<GeneralisationRelationshipLink> IncomingGeneralisationRelationshipLinks
        {
            get
            {
                // An independent list, so callers cannot change the model's edges through it.
                System.Collections.Generic.IList<GeneralisationRelationshipLink> temp = new System.Collections.Generic.List<GeneralisationRelationshipLink>();
                if (Instance == null)
                {
                    return temp;
                }
				// fetch edges
				foreach (var e in
					Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.GeneralisationRelationshipLink"))
                {
                    // Wraps each outgoing edge tagged GeneralisationRelationshipLink.
                    temp.Add(new GeneralisationRelationshipLink(RiaSession, e));
                    
                }
                return temp;
            }
        }
        /// <summary>
        /// Allows execution of metadata-defined validation on the client side.
        /// </summary>
        public override string Validate()
        {
            // When no validator is registered the result is an empty string.
            if (ValidationMethod != null)
            {
                var message = string.Empty;
                // GetInvocationList runs every validator separately and collects each result.
                // Calling the multicast delegate directly would return only the last validator's
                // string.
                foreach (var d in ValidationMethod.GetInvocationList().Cast<Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode, string>>())
                {
                    var result = d(RiaSession, this);
                    // A newline is added only between two non-empty pieces. For example, results
                    // "A", "" and "B" give "A", then "A", then "A" + NewLine + "B". A leading
                    // empty result adds nothing.
                    message += (string.IsNullOrEmpty(message) || string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + result;
                }
                // An empty string means none of the validators reported a message.
                return message;
            }
            return string.Empty;
        }
        
        public static Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // Interlocked.Exchange publishes the whole new chain as a single reference write.
                // The private setter means only AddValidationMethod and RemoveValidationMethod
                // change it.
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                // Runs every registered update hook in registration order, passing the name of the
                // changed property.
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
        
        public static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode, string> UpdatedMethod
        {
            get
            {
                return _updatedMethod;
            }
            private set
            {
                // Only AddUpdatedMethod and RemoveUpdatedMethod replace this chain.
                System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
            }
        }
        
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                // Calls every deleted hook with this node's session and the node itself.
                DeletedMethod(RiaSession, this);
            }
        }
        
        public static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> DeletedMethod
        {
            get
            {
                return _deletedMethod;
            }
            private set
            {
                // Written only through AddDeletedMethod and RemoveDeletedMethod.
                System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
            }
        }
        
        /// <summary>
        /// Adds a client method to the Wrapper-TYPE. This allows structured customization of the client methods generated by metadata.
        /// </summary>
        public static void AddValidationMethod(Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode, string> validationMethod)
        {
            // Delegate.Combine with a null chain returns the new delegate alone. Adding the same
            // delegate twice makes it run, and add to the message, twice.
            ValidationMethod = (Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode,string>) Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Removes a client-side method from the Wrapper-TYPE that was formerly added by AddValidationMethod().
        /// </summary>
        public static void RemoveValidationMethod(Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching occurrence. Removing the only validator
            // leaves null, so Validate then returns an empty string.
            ValidationMethod = (Func<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode,string>) Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Adds a client method to the Wrapper-TYPE. This allows structured customization of the client methods generated by metadata.
        /// </summary>
        public static void AddUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode, string> updatedMethod)
        {
            // Appends to the shared update chain, which all BlockInterfaceNode instances use.
            UpdatedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode,string>) Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Removes a client-side method from the Wrapper-TYPE that was formerly added by AddUpdatedMethod().
        /// </summary>
        public static void RemoveUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode, string> updatedMethod)
        {
            // Removing a delegate that was never added leaves the chain unchanged.
            UpdatedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode,string>) Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                // Invokes the whole saved chain once per save notification.
                SavedMethod(RiaSession, this);
            }
        }
        
        public static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> SavedMethod
        {
            get
            {
                return _savedMethod;
            }
            private set
            {
                // Replaced only through AddSavedMethod and RemoveSavedMethod.
                System.Threading.Interlocked.Exchange(ref _savedMethod, value);
            }
        }
        
        /// <summary>
        /// Adds a client method to the Wrapper-TYPE. This allows structured customization of the client methods generated by metadata.
        /// </summary>
        public static void AddSavedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> savedMethod)
        {
            // Saved hooks run in the order they were added.
            SavedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode>) Delegate.Combine(SavedMethod, savedMethod);
        }
        
        /// <summary>
        /// Removes a client-side method from the Wrapper-TYPE that was formerly added by AddSavedMethod().
        /// </summary>
        public static void RemoveSavedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> savedMethod)
        {
            // Removes the last occurrence of the given saved hook, if present.
            SavedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode>) Delegate.Remove(SavedMethod, savedMethod);
        }
        
        /// <summary>
        /// Adds a client method to the Wrapper-TYPE. This allows structured customization of the client methods generated by metadata.
        /// </summary>
        public static void AddDeletedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> deletedMethod)
        {
            // Appends to the deleted chain shared by all instances.
            DeletedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode>) Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        /// <summary>
        /// Removes a client-side method from the Wrapper-TYPE that was formerly added by AddDeletedMethod().
        /// </summary>
        public static void RemoveDeletedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> deletedMethod)
        {
            // When the last deleted hook is removed the chain becomes null, and EntityDeleted then
            // does nothing.
            DeletedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode>) Delegate.Remove(DeletedMethod, deletedMethod);
        }
        
        public static Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> EntityLifecycleUpdatedMethod
        {
            get
            {
                return _entityLifecycleUpdatedMethod;
            }
            private set
            {
                // Same atomic publish as the other hook setters.
                System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
            }
        }
        
        /// <summary>
        /// Adds a client method to the Wrapper-TYPE. This allows structured customization of the client methods generated by metadata.
        /// </summary>
        public static void AddEntityLifecycleUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> entityLifecycleUpdatedMethod)
        {
            // Appends to the lifecycle chain run by EntityLifecycleUpdated.
            EntityLifecycleUpdatedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode>) Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        /// <summary>
        /// Removes a client-side method from the Wrapper-TYPE that was formerly added by AddEntityLifecycleUpdatedMethod().
        /// </summary>
        public static void RemoveEntityLifecycleUpdatedMethod(Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession, global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode> entityLifecycleUpdatedMethod)
        {
            // Removing the last lifecycle hook makes EntityLifecycleUpdated a no-op.
            EntityLifecycleUpdatedMethod = (Action<global::Ixtevo.RiaFramework.RiaServices.RiaSession,global::Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockInterfaceNode>) Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                // Runs every lifecycle hook with this node's session and the node itself.
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        /// <summary>
        /// The BlockDiagramLaneNodeReference entries among the lane references of this node.
        /// </summary>
        public virtual System.Collections.Generic.IList<BlockDiagramLaneNodeReference> BlockDiagramLaneNodeReferences
        {
            get
            {
                // A new list each time; an entity-less wrapper yields an empty list.
                System.Collections.Generic.IList<BlockDiagramLaneNodeReference> temp = new System.Collections.Generic.List<BlockDiagramLaneNodeReference>();
                if (Instance == null)
                {
                    return temp;
                }
                // OfType silently drops lane references that are not
                // IAbstractDiagramLaneNodeReference. The subtype filter then keeps only those
                // tagged BlockDiagramLaneNodeReference.
                foreach (var elem in 
					Instance.LaneReferences.OfType<Entities_DiagramEditor.IAbstractDiagramLaneNodeReference>()
						.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagramLaneNodeReference"))
                {
                    // Each match is wrapped anew with this node's session.
                    temp.Add(new BlockDiagramLaneNodeReference(RiaSession, elem));
                }
                return temp;
            }
        }
        
        /// <summary>
        /// Has the same effect as EntityUpdated: it runs the shared update chain for the given
        /// property name.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // The chain is copied to a local, so the null check and the call use the same delegate
            // even if AddUpdatedMethod or RemoveUpdatedMethod replaces the field in between.
            var updatedMethod = UpdatedMethod;
            if (updatedMethod != null)
            {
                updatedMethod(RiaSession, this, propertyName);
            }
        }
    }
}
