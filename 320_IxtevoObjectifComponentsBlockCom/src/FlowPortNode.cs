/*
 * Wraps an IAbstractDiagramNode so it can be used as a typed flow-port node. Plain properties
 * forward to the wrapped instance. Relationship properties read the generic links (semantic
 * element, parent, simple edges) and return a typed wrapper only when the linked entity's
 * SubtypeName matches the expected wrapper's full type name. Lifecycle overrides call static
 * delegate chains that callers fill through the Add/Remove methods. Those chains are shared by
 * every FlowPortNode, so a handler registered once runs for all nodes.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// Each wrapper created by this class's getters is given the same RiaSession this node holds.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))]
    public class FlowPortNode: AbstractDomainEntityWrapper
    {
       /// <summary>
       /// Set only by the constructors and passed into every related wrapper built by the getters
       /// below.
       /// </summary>
       protected RiaSession RiaSession { get; private set; }
       /// <summary>
       /// The wrapped entity that all reads and writes go to.
       /// </summary>
       public IAbstractDiagramNode Instance { get; private set; }

       public override object GetInstance()
       {
           return Instance;
       }

       public override bool IsEntityTransient 
       {
           get {
                      return Instance.IsEntityTransient;
                  }
       }       
      public override bool IsEntityPersistent 
       {
           get {
                      return Instance.IsEntityPersistent;
                  }
       }
       public override bool IsEntityDeleted
       {
           get {
                      return Instance.IsEntityDeleted;
                  }
       }

       /// <summary>
       /// Id and Version return 0 when there is no wrapped instance, instead of dereferencing it.
       /// </summary>
       [DomainElementInstanceProperty]
       public Int64 Id
       {
           get {
                   return Instance == null ? 0L : Instance.Id;
               }
       }
       
       [DomainElementInstanceProperty]
       public Int64 Version
       {
           get {
                   return Instance == null ? 0L : Instance.Version;
               }
       }
       
       
       [DomainElementInstanceProperty]
       public System.String Name
       {
           get {
                   return Instance.Name;
               }
           set {
                   Instance.Name = value;
               }
       }
       
       [Subsets(typeof(IElement),"StereoType")]
       public IStereoType StereoType
       {
          get {
                    return Instance.StereoType;
                }
          set {
                    Instance.StereoType = value;
              }
       }
       
       /// <summary>
       /// The returned collection is read-only, so changes must go through AddItemToAllProperties
       /// and RemoveItemFromAllProperties, which forward to the instance.
       /// </summary>
       [Subsets(typeof(IElement),"AllProperties")]
       public ReadOnlyCollection<IProperty> AllProperties 
       { 
           get { return Instance.AllProperties;} 
       }
       public void AddItemToAllProperties (IProperty item)
       {
           Instance.AddItemToAllProperties(item);
       }
       public void RemoveItemFromAllProperties (IProperty item)
       {
           Instance.RemoveItemFromAllProperties(item);
       }


        /// <summary>
        /// Wraps an existing node and rejects a null session or instance with
        /// ArgumentNullException.
        /// </summary>
        public FlowPortNode(RiaSession session, IAbstractDiagramNode instance)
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
            // The stored instance is the result of EntityService.UnproxyEntity, not necessarily
            // the object that was passed in.
            Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }

        /// <summary>
        /// Creates a new underlying node for this wrapper instead of wrapping an existing one.
        /// </summary>
        public FlowPortNode(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            
            RiaSession = session;
            Instance = new IAbstractDiagramNode();
            // Stamps the node with this wrapper's full type name. That is the same kind of check
            // the getters in this class apply to related entities, so code filtering by
            // SubtypeName can recognise the node as a FlowPortNode.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPortNode";
        }
        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")]
        public virtual FlowPort FlowPort
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                
                // A non-null semantic element whose SubtypeName is not the FlowPort type name also
                // yields null. Each call builds a new FlowPort wrapper, so two reads return
                // different wrapper objects around the same entity.
                var instance = Instance.GetSemanticElementAs<IDomainElement>();
                if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.FlowPort")
                {
                    return new FlowPort(RiaSession, instance);
                }

                return null;
            }
            set
            {
                if (Instance == null)
                {
                    return;
                }

                // Assigning null clears the semantic element whatever kind of element it held.
                if (value == null)
                {
                    Instance.SemanticElement = null;
                    return;
                }

                // The element is only assigned when it differs by Equals from value.Instance, so
                // setting the current FlowPort again leaves SemanticElement untouched.
                if (Instance.SemanticElement == null ||
                   !Instance.SemanticElement.Equals(value.Instance))
                {
                    Instance.SemanticElement = value.Instance;                    
                }
            }            
        }
        
        /// <summary>
        /// BlockNode and InternalBlockDiagram both read and write the single Parent link. For
        /// example, if the parent is an InternalBlockDiagram, this getter returns null, and setting
        /// a BlockNode replaces that diagram as parent.
        /// </summary>
        [Subsets(typeof(IElement),"Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")]
        public virtual BlockNode BlockNode
        {
          get {    
               if (Instance == null)
               {
                   return null;
               }
               
               // The parent must both be obtainable as IAbstractDiagramNode and carry the
               // BlockNode subtype name; otherwise null is returned.
               IAbstractDiagramNode instance = Instance.GetParentAs<IAbstractDiagramNode>(); 
               if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
               {
                       return new BlockNode(RiaSession, instance);
               }
     
               return null;
          }
          set {
               if (Instance == null)
               {
                   return;
               }
               
               // Setting null clears Parent even when it currently holds an InternalBlockDiagram
               // rather than a BlockNode.
               if(value == null)
               {
                   Instance.Parent = null;
                   return;
               }
               
               if (Instance.Parent == null ||
                  !(Instance.Parent.Equals(value.Instance)))
               {
                   Instance.Parent = value.Instance;
              }
          }
        }
        
        [Subsets(typeof(IElement),"Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")]
        public virtual InternalBlockDiagram InternalBlockDiagram
        {
          get {    
               if (Instance == null)
               {
                   return null;
               }
               
               // Same pattern as BlockNode but asks for the parent as IAbstractDiagram and matches
               // the InternalBlockDiagram subtype name.
               IAbstractDiagram instance = Instance.GetParentAs<IAbstractDiagram>(); 
               if (instance != null && instance.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.InternalBlockDiagram")
               {
                       return new InternalBlockDiagram(RiaSession, instance);
               }
     
               return null;
          }
          set {
               if (Instance == null)
               {
                   return;
               }
               
               // Clearing here also removes a BlockNode parent, since both properties share
               // Parent.
               if(value == null)
               {
                   Instance.Parent = null;
                   return;
               }
               
               if (Instance.Parent == null ||
                  !(Instance.Parent.Equals(value.Instance)))
               {
                   Instance.Parent = value.Instance;
              }
          }
        }        
        
            /// <summary>
            /// Returns a fresh list on each read, so adding to or removing from it does not change
            /// the node's edges.
            /// </summary>
            public virtual IList<ConnectorRelationshipLink> OutgoingConnectorRelationshipLinks
            {
                get
                {
                    IList<ConnectorRelationshipLink> repeatedWrapperValues = new List<ConnectorRelationshipLink>();

                    if (Instance == null)
                    {
                        // With no wrapped instance the result is an empty list, never null.
                        return repeatedWrapperValues;
                    }
                    
                    // Outgoing edges of any other subtype are skipped. For example, three outgoing
                    // edges of which one is a ConnectorRelationshipLink give a list of one.
                    var relatedInstances = Instance.OutgoingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink");
                    foreach (var relatedInstance in relatedInstances)
                    {
                        repeatedWrapperValues.Add(new ConnectorRelationshipLink(RiaSession, relatedInstance));
                    }

                    return repeatedWrapperValues;
                }                
            }
            
            /// <summary>
            /// Mirror of the outgoing property over IncomingSimpleEdges, with the same fresh-list
            /// and subtype filtering behaviour.
            /// </summary>
            public virtual IList<ConnectorRelationshipLink> IncomingConnectorRelationshipLinks
            {
                get
                {
                    IList<ConnectorRelationshipLink> repeatedWrapperValues = new List<ConnectorRelationshipLink>();

                    if (Instance == null)
                    {
                        return repeatedWrapperValues;
                    }
                    
                    var relatedInstances = Instance.IncomingSimpleEdges.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink");
                    foreach (var relatedInstance in relatedInstances)
                    {
                        repeatedWrapperValues.Add(new ConnectorRelationshipLink(RiaSession, relatedInstance));
                    }

                    return repeatedWrapperValues;
                }                
            }


        /// <summary>
        /// Returns an empty string when no validation handler is registered.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                var result = string.Empty;
                // Each registered handler is invoked separately through GetInvocationList.
                // Invoking the multicast delegate directly would return only the last handler's
                // string.
                foreach (var item in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, FlowPortNode, string>>())
                {
                    // A newline is added only once the accumulated text is non-empty. For example,
                    // handlers returning "", "B" give "B", while "A", "", "B" give "A", a newline,
                    // another newline, then "B".
                    result += (string.IsNullOrEmpty(result) ? "" : Environment.NewLine) + item.Invoke(RiaSession, this);
                }

                return result;
            }
            return string.Empty;
        }
        
        /// <summary>
        /// Static, so one chain serves all FlowPortNode instances. The setter is private and only
        /// the Add/Remove methods replace the chain.
        /// </summary>
        public static Func<RiaSession, FlowPortNode, string> ValidationMethod
        {
            get
            {
                return _validationMethod;
            }
            private set
            {
                // The new delegate reference is written with Interlocked.Exchange, so readers see
                // either the old chain or the new one.
                Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        private static Func<RiaSession, FlowPortNode, string> _validationMethod;
        
        /// <summary>
        /// Forwards the changed property name to the static UpdatedMethod chain, which
        /// InvokeUpdatedMethods also calls.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod.Invoke(RiaSession, this, propertyName);
            }
        }
        
        public static Action<RiaSession, FlowPortNode, string> UpdatedMethod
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
        private static Action<RiaSession, FlowPortNode, string> _updatedMethod;
        
        /// <summary>
        /// Calls every registered deleted handler with this node and its session; nothing happens
        /// when none are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod.Invoke(RiaSession, this);
            }
        }
        
        public static Action<RiaSession, FlowPortNode> DeletedMethod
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
        private static Action<RiaSession, FlowPortNode> _deletedMethod;
        
        /// <summary>
        /// Delegate.Combine appends the handler to the current chain. A null current chain simply
        /// becomes the new handler, so the first registration needs no special case.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, FlowPortNode, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, FlowPortNode, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, FlowPortNode, string> validationMethod)
        {
            // Delegate.Remove drops the last matching occurrence; an unregistered handler leaves
            // the chain unchanged. Removing the only handler leaves null, which the hook methods
            // treat as no handlers.
            ValidationMethod = (Func<RiaSession, FlowPortNode, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }
        
        public static void AddUpdatedMethod(Action<RiaSession, FlowPortNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, FlowPortNode, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, FlowPortNode, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, FlowPortNode, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        
        /// <summary>
        /// Calls the saved chain, registered through AddSavedMethod, with this node and its
        /// session.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod.Invoke(RiaSession, this);
            }
        }
        
        public static Action<RiaSession, FlowPortNode> SavedMethod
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
        private static Action<RiaSession, FlowPortNode> _savedMethod;

        public static void AddSavedMethod(Action<RiaSession, FlowPortNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, FlowPortNode>)Delegate.Combine(SavedMethod, savedMethod);
        }
        
        public static void RemoveSavedMethod(Action<RiaSession, FlowPortNode> savedMethod)
        {
            SavedMethod = (Action<RiaSession, FlowPortNode>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, FlowPortNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, FlowPortNode>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        public static void RemoveDeletedMethod(Action<RiaSession, FlowPortNode> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, FlowPortNode>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Separate static chain for lifecycle updates, managed the same way as the other handler
        /// chains.
        /// </summary>
        public static Action<RiaSession, FlowPortNode> EntityLifecycleUpdatedMethod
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
        private static Action<RiaSession, FlowPortNode> _entityLifecycleUpdatedMethod;
        
        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, FlowPortNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowPortNode>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, FlowPortNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, FlowPortNode>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Runs the lifecycle chain only when at least one handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod.Invoke(RiaSession, this);
            }
        }

        /// <summary>
        /// Same effect as EntityUpdated: every UpdatedMethod handler receives the property name,
        /// and a null chain is skipped by the null-conditional call.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
    }
}
