/*
 * Wraps an IAbstractDiagramNode entity as a typed port-part node, forwarding identity, lifecycle
 * flags, name, stereotype and properties straight to the wrapped instance. Relationship properties
 * read the node's semantic element, parent and simple edges. They keep only the related entities
 * whose SubtypeName equals a given wrapper's full type name, and wrap each match in a new wrapper
 * built with this node's RiaSession. The setters for the semantic element and the parent write to
 * the entity only when the value actually changes. Static delegate chains, shared by every
 * instance of the class, hold validation, update, delete, save and lifecycle callbacks, and the
 * override hooks run them with this node and its session.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    [DomainEntityWrapper(typeof(IAbstractDiagramNode))] 
    public class StandardPortPartNode : AbstractDomainEntityWrapper
    {
        #region Properties
        /// <summary>
        /// Session handed to every wrapper this node creates and to every registered callback; it
        /// is set only in the constructors, both of which reject null.
        /// </summary>
        protected RiaSession RiaSession{get;private set;}
        
        /// <summary>
        /// Underlying entity that all properties read and write; it is assigned once in a
        /// constructor and never replaced afterwards.
        /// </summary>
        public IAbstractDiagramNode Instance{get; private set;}
                
        public override object GetInstance()
        {
            // Returns the raw entity rather than this wrapper, so callers get the object whose
            // state the properties below change.
            return Instance;
        }
        
        /// <summary>
        /// Indicates whether the entity is transient.
        /// </summary>
        public override bool IsEntityTransient
        {
            get
            {
                // Reads straight from the entity, with no null guard, so the wrapper reports
                // whatever lifecycle state the entity currently holds.
                return Instance.IsEntityTransient;
            }
        }
        
        /// <summary>
        /// Indicates whether the entity is persistent.
        /// </summary>
        public override bool IsEntityPersistent
        {
            get
            {
                return Instance.IsEntityPersistent;
            }
        }
        
        /// <summary>
        /// Indicates whether the entity is deleted.
        /// </summary>
        public override bool IsEntityDeleted
        {
            get
            {
                return Instance.IsEntityDeleted;
            }
        }

        [DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                // Falls back to 0 when no entity is held, so a caller cannot tell this case apart
                // from an entity whose Id really is 0.
                if(Instance != null)
                    return Instance.Id;
                return 0;
            }
        }

        [DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                // Same fallback as Id: 0 without an entity.
                if(Instance != null)
                    return Instance.Version;
                return 0;
            }
        }

        [DomainElementInstanceProperty()]
        public string Name
        {
            get
            {
                return Instance.Name;
            }
            set
            {
                // Writes through to the entity; the wrapper keeps no copy, so any other wrapper
                // around the same Instance object sees the new name at once.
                Instance.Name = value;
            }
        }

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

        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get
            {	
                // This is the entity's read-only collection; change its members only through the
                // two methods below, which forward to the entity.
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


        #endregion Properties
   
        #region Constructor
        public StandardPortPartNode(RiaSession session, IAbstractDiagramNode instance)
        {
            // Both arguments are checked before anything is stored, so a failed call leaves no
            // partly built wrapper.
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }
            
            this.RiaSession = session;
            // The stored Instance is whatever UnproxyEntity returns for this session, which need
            // not be the same object that was passed in.
            this.Instance = EntityService.UnproxyEntity<IAbstractDiagramNode>(session, instance);
        }
        
        public StandardPortPartNode(RiaSession session)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            this.RiaSession = session;
            // Builds a fresh entity for a node that does not exist yet; the session is stored
            // first so the new wrapper can be used at once.
            Instance = new IAbstractDiagramNode();
            // Tags the new entity with this class's full type name; association getters compare
            // SubtypeName against such full names to choose a wrapper, so this string must stay
            // identical to the class's namespace and name.
            Instance.SubtypeName = @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPartNode";
        }
        #endregion Constructor
            
        #region AssociationProperties
        
        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")]
        public virtual StandardPortPart StandardPortPart
        {
            get
			{
				if (Instance == null)
				{
					return null;
				}
				
				// Fetches the semantic element typed as IDomainElement; a null result falls
				// through to return null below.
				var instance = Instance.GetSemanticElementAs<IDomainElement>();
				
				// Only an element tagged with the StandardPortPart type name is wrapped; for
				// example, an element whose SubtypeName names PartNode yields null here instead of
				// a wrapper of the wrong kind.
				if (instance != null && instance.SubtypeName == @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart")
				{
					// A new wrapper is built on every read, so two reads return different objects
					// even for the same element.
					return new StandardPortPart(this.RiaSession, instance);
				}
				return null;
            }
            set
            {	
                if(Instance == null)
                {
                    return;
                }
                
                // Assigning null clears the semantic element link on the entity.
                if(value == null)
                {
                    Instance.SemanticElement = null;
                    return;
                }
                
                // Comparing the entities, not the wrappers, skips a write when the element is
                // already linked, because fresh wrappers never compare equal by reference.
                if(!object.Equals(Instance.SemanticElement, value.Instance))
                {
                    Instance.SemanticElement = value.Instance;
                }
            }
        }
        
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")]
        public virtual PartNode PartNode
        {
            get
			{
                if (Instance == null)
                {
                    return null;
                }
                
                // The parent slot is shared with ReferenceNode below; whichever subtype the parent
                // carries decides which of the two getters returns a value.
                var instance = Instance.GetParentAs<IAbstractDiagramNode>();
                
                // For example, a parent whose SubtypeName names ReferenceNode makes this getter
                // return null while ReferenceNode returns a wrapper.
                if (instance != null && instance.SubtypeName == @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.PartNode")
                {
                    return new PartNode(this.RiaSession, instance);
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
                    // Clearing the parent here also clears it for ReferenceNode, since both use
                    // the same slot.
                    Instance.Parent = null;
                    return;
                }
                
                // Setting a PartNode replaces any ReferenceNode parent, because both write
                // Instance.Parent.
                if(!object.Equals(Instance.Parent, value.Instance))
                {
                    Instance.Parent = value.Instance;
                }
            }
        }

         public virtual IList<ConnectorRelationshipLink> OutgoingConnectorRelationshipLinks
        {
            get
            {
                // A new list is built on every read, so adding to or removing from it does not
                // change the entity's edges.
                IList<ConnectorRelationshipLink> Result = new List<ConnectorRelationshipLink>();
                
                if(Instance == null)
                {
                    return Result;
                }
                                                // Keeps only outgoing edges tagged as
                                                // ConnectorRelationshipLink; edges of any other
                                                // subtype are skipped.
                                                foreach(var element in Instance.OutgoingSimpleEdges.Where(p=>p.SubtypeName ==  @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                {
                    Result.Add(new ConnectorRelationshipLink(this.RiaSession, element));
                }
                return Result;
            }
        }
        
         public virtual IList<ConnectorRelationshipLink> IncomingConnectorRelationshipLink
        {
            get
            {
                // Same pattern as the outgoing list, but it walks the edges that end at this node.
                IList<ConnectorRelationshipLink> Result = new List<ConnectorRelationshipLink>();
                
                if(Instance == null)
                {
                    return Result;
                }
                                                // Incoming edges are filtered by the same
                                                // ConnectorRelationshipLink subtype name as the
                                                // outgoing list.
                                                foreach(var element in Instance.IncomingSimpleEdges.Where(p=>p.SubtypeName ==  @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationshipLink"))
                {
                    Result.Add(new ConnectorRelationshipLink(this.RiaSession, element));
                }
                return Result;
            }
        }
        
         public virtual IList<StandardPortRealizesLink> StandardPortRealizesLinks
        {
            get
            {
                IList<StandardPortRealizesLink> Result = new List<StandardPortRealizesLink>();
                
                if(Instance == null)
                {
                    return Result;
                }
                                                // Also walks the outgoing edges; since each edge has
                                                // a single SubtypeName, it appears in at most one of
                                                // the three outgoing lists.
                                                foreach(var element in Instance.OutgoingSimpleEdges.Where(p=>p.SubtypeName ==  @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesLink"))
                {
                    Result.Add(new StandardPortRealizesLink(this.RiaSession, element));
                }
                return Result;
            }
        }
        
         public virtual IList<StandardPortUsesLink> StandardPortUsesLinks
        {
            get
            {
                IList<StandardPortUsesLink> Result = new List<StandardPortUsesLink>();
                
                if(Instance == null)
                {
                    return Result;
                }
                                                // Outgoing edges tagged StandardPortUsesLink; an
                                                // empty list comes back when none match or no entity
                                                // is held.
                                                foreach(var element in Instance.OutgoingSimpleEdges.Where(p=>p.SubtypeName ==  @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesLink"))
                {
                    Result.Add(new StandardPortUsesLink(this.RiaSession, element));
                }
                return Result;
            }
        }
        

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")]
        public virtual ReferenceNode ReferenceNode
        {
            get
			{
                if (Instance == null)
                {
                    return null;
                }
                
                var instance = Instance.GetParentAs<IAbstractDiagramNode>();
                
                // Matches only a parent tagged as ReferenceNode; a PartNode parent makes this
                // return null.
                if (instance != null && instance.SubtypeName == @"Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ReferenceNode")
                {
                    return new ReferenceNode(this.RiaSession, instance);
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
                    return;
                }
                
                if(!object.Equals(Instance.Parent, value.Instance))
                {
                    // Overwrites any PartNode parent as well, since the slot is shared.
                    Instance.Parent = value.Instance;
                }
            }
        }

        #endregion AssociationProperties
        
        #region Delegates
        /// <summary>
        /// Validation methods registered for this entity wrapper.
        /// </summary>
        public static Func<RiaSession, StandardPortPartNode, string> ValidationMethod 
        { 
            get
            {
                return _validationMethod;
            }
            // Only the Add and Remove methods below change the chain; Interlocked.Exchange
            // publishes the new delegate to other threads with a full fence.
            private set
            {
                System.Threading.Interlocked.Exchange(ref _validationMethod, value);
            }
        }
        
        /// <summary>
        /// Static, so one chain serves every StandardPortPartNode in the process rather than each
        /// instance.
        /// </summary>
        private static Func<RiaSession, StandardPortPartNode, string> _validationMethod;
        

        /// <summary>
        /// Runs all registered validation methods and joins their messages.
        /// </summary>
        public override string Validate()
        {
            if(ValidationMethod != null)
            {
            
                string NotificationMessage = String.Empty;
            
                // Each handler is called on its own because invoking a multicast Func directly
                // returns only the last handler's result.
                foreach (Func<RiaSession, StandardPortPartNode, string> handler in ValidationMethod.GetInvocationList())
                {
                    // A newline is put in front of a message only when text has already been
                    // gathered; handlers returning "A" and then "B" give "A", then "A" +
                    // Environment.NewLine + "B".
                    NotificationMessage += ((String.IsNullOrEmpty(NotificationMessage)) ? "" : System.Environment.NewLine) + handler(this.RiaSession, this);
                }
                return NotificationMessage;
            }
            else
            {
                // With no handlers registered, validation always yields an empty message.
                return String.Empty;
            }
        }


        /// <summary>
        /// Methods called after a property of this entity has been updated.
        /// </summary>
        public static Action<RiaSession, StandardPortPartNode, string> UpdatedMethod 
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
        
        private static Action<RiaSession, StandardPortPartNode, string> _updatedMethod;
        

        /// <summary>
        /// Calls the registered updated methods with the name of the changed property.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if(UpdatedMethod != null)
            {
                // Runs every handler in registration order; if one throws, the handlers after it
                // do not run and the exception reaches the caller.
                UpdatedMethod(this.RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Methods called after this entity has been deleted.
        /// </summary>
        public static Action<RiaSession, StandardPortPartNode> DeletedMethod 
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

        private static Action<RiaSession, StandardPortPartNode> _deletedMethod;

        /// <summary>
        /// Calls the registered deleted methods.
        /// </summary>
        public override void EntityDeleted()
        {
            if(DeletedMethod != null)
            {
                // Receives this wrapper, whose Instance is still the deleted entity, so handlers
                // can read its fields.
                DeletedMethod(this.RiaSession, this);
            }
        }

        public static void AddValidationMethod(Func<RiaSession, StandardPortPartNode, string> validationMethod)
        {
            // Combining onto a null chain yields just the new delegate, so the first registration
            // needs no special case.
            ValidationMethod += validationMethod;
        }
        public static void RemoveValidationMethod(Func<RiaSession, StandardPortPartNode, string> validationMethod)
        {
            // Removing a delegate that is not in the chain leaves it unchanged; removing the last
            // one leaves null, which the invoking methods check for.
            ValidationMethod -= validationMethod;
        }

        public static void AddUpdatedMethod(Action<RiaSession, StandardPortPartNode, string> updatedMethod)
        {
            UpdatedMethod += updatedMethod;
        }
        public static void RemoveUpdatedMethod(Action<RiaSession, StandardPortPartNode, string> updatedMethod)
        {
            UpdatedMethod -= updatedMethod;
        }

        /// <summary>
        /// Methods called after this entity has been saved.
        /// </summary>
        public static Action<RiaSession, StandardPortPartNode> SavedMethod 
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
        
        private static Action<RiaSession, StandardPortPartNode> _savedMethod;
        

        /// <summary>
        /// Calls the registered saved methods.
        /// </summary>
        public override void EntitySaved()
        {
            if(SavedMethod != null)
            {
                // Called with the session so handlers can reach other entities of the same session
                // after the save.
                SavedMethod(this.RiaSession, this);
            }
        }

        public static void AddSavedMethod(Action<RiaSession, StandardPortPartNode> savedMethod)
        {
            // Adding the same delegate twice registers it twice, so it then runs twice per save.
            SavedMethod += savedMethod;
        }
        public static void RemoveSavedMethod(Action<RiaSession, StandardPortPartNode> savedMethod)
        {
            SavedMethod -= savedMethod;
        }
        public static void AddDeletedMethod(Action<RiaSession, StandardPortPartNode> deletedMethod)
        {
            DeletedMethod += deletedMethod;
        }
        public static void RemoveDeletedMethod(Action<RiaSession, StandardPortPartNode> deletedMethod)
        {
            DeletedMethod -= deletedMethod;
        }
        
        
        /// <summary>
        /// Methods called after the lifecycle of this entity has been updated.
        /// </summary>
        public static Action<RiaSession, StandardPortPartNode> EntityLifecycleUpdatedMethod 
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
        
        private static Action<RiaSession, StandardPortPartNode> _entityLifecycleUpdatedMethod;

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortPartNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
        }
        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPortPartNode> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
        }

        /// <summary>
        /// Calls the registered lifecycle updated methods.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if(EntityLifecycleUpdatedMethod != null)
            {
                // Same multicast rules as EntityUpdated: registration order, and a throwing
                // handler stops the rest.
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
            }
        }

        /// <summary>
        /// Invokes the registered updated methods with the name of the changed property.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Does the same as EntityUpdated; the null-conditional call replaces the explicit null
            // check.
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }

        #endregion Delegates
    }
}
