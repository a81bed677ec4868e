/*
 * Wraps a domain element whose subtype name marks it as a standard port, and exposes its name,
 * stereotype, properties, RTF description and related elements as typed members. Each relationship
 * collection is rebuilt on every read: the getter filters the element's diagram elements,
 * dependencies, servers or clients by an exact subtype-name string and wraps each match with this
 * wrapper's session. The owning Block is read through the element's parent and written back
 * through Instance.Parent. Static delegate chains for validation, update, delete, save and
 * lifecycle callbacks are shared by every instance. They are extended and shrunk through the
 * Add/Remove methods, and the override hooks invoke them with the session and this wrapper.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    /// <summary>
    /// Wrapper for the domain element StandardPort
    /// </summary>
    [DomainEntityWrapper(typeof(IDomainElement))]
    public class StandardPort: AbstractDomainEntityWrapper
    {
        #region members
        /// <summary>
        /// The RiaSession used for operations on the instance.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// The objectif wich this class represents.
        /// </summary>
        public IDomainElement Instance { get; private set; }

        /// <summary>
        /// Gets the wrapped instance.
        /// </summary>
        public override object GetInstance()
        {
            // Returns the element stored by whichever constructor ran: the unproxied element
            // passed in, or the new element the session-only constructor created.
            return Instance;
        }

		/// <summary>
        /// Gets a value indicating whether this instance is transient.
        /// </summary>
        public override bool IsEntityTransient 
        {
            get 
            { 
                // Reads the flag straight from the wrapped element, without the null guard that Id
                // and Version use.
                return Instance.IsEntityTransient;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance is persistent.
        /// </summary>
        public override bool IsEntityPersistent 
        {
            get 
            { 
                return Instance.IsEntityPersistent;
            }
        }
        
        /// <summary>
        /// Gets a value indicating whether this instance is deleted.
        /// </summary>
        public override bool IsEntityDeleted 
        {
            get
            { 
                return Instance.IsEntityDeleted;
            }
        }
        
        [DomainElementInstanceProperty]
        public long Id
        {
            // Falls back to 0 when no element is wrapped, so callers get 0 rather than a
            // NullReferenceException.
            get { return Instance != null? Instance.Id: 0; }
        }
        
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null? Instance.Version: 0; }
        }
        
        [DomainElementInstanceProperty]
        public string Name
        {
			get
			{
                // Read and written directly on the element; unlike Description, no EntityUpdated
                // notification or Touch follows a change.
                return Instance.Name;
            }
			set
			{
                Instance.Name = value;
			}
        }
        
        /// <summary>
        /// The stereo type for a domain element is stored as concept IStereoType.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
			get
			{
                // Passes straight through to the element; assigning null or the same value is
                // handled entirely by the element.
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
            // Returns the element's read-only view; additions and removals go through
            // AddItemToAllProperties and RemoveItemFromAllProperties.
            get { return Instance.AllProperties; }
        }
        
        #region AllPropertiesModification

        /// <summary>
        /// Executed to add a new item to AllProperties
        /// </summary>
        public void AddItemToAllProperties(IProperty item)
        {
            // Forwards unchanged to the element, so any handling of null or duplicate items
            // happens there.
            Instance.AddItemToAllProperties(item);
        }

        /// <summary>
        /// Executed to remove an item from AllProperties
        /// </summary>
        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        #endregion // AllPropertiesModification
        
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode")]
        public virtual IList<StandardPortNode> StandardPortNodes
        {
            get
            {
                // A new list is built on each read, so adding to or removing from the returned
                // list leaves the element's diagram elements untouched.
                IList<StandardPortNode> returnList = new List<StandardPortNode>();
                if(Instance == null)
                    return returnList;

                // OfType drops diagram elements that are not IAbstractDiagramNode, and the string
                // comparison is exact and case-sensitive, so a node with any other subtype name is
                // skipped.
                foreach (IAbstractDiagramNode diagramElement in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortNode"))
                {
                    // Each node wrapper receives this wrapper's session, so operations on it run
                    // in the same session.
                    returnList.Add(new StandardPortNode(RiaSession, diagramElement));
                }
                return returnList;
            }
        }
        
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship")]
        public virtual IList<StandardPortRealizesRelationship> ChildStandardPortRealizesRelationships
        {
            get
            {
                IList<StandardPortRealizesRelationship> returnList = new List<StandardPortRealizesRelationship>();
                if(Instance == null)
                    return returnList;

                // Child relationships come from Dependencies, whereas
                // StandardPortRealizesRelationships below reads Servers with the same subtype
                // filter.
                foreach (IDomainDependency domainDependency in Instance.Dependencies.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship"))
                {
                    returnList.Add(new StandardPortRealizesRelationship(RiaSession, domainDependency));
                }
                return returnList;
            }
        }
        
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship")]
        public virtual IList<StandardPortUsesRelationship> ChildStandardPortUsesRelationships
        {
            get
            {
                IList<StandardPortUsesRelationship> returnList = new List<StandardPortUsesRelationship>();
                if(Instance == null)
                    return returnList;

                // Same filtering as above but for the uses subtype; an element holding both kinds
                // of dependency splits them between the two lists.
                foreach (IDomainDependency domainDependency in Instance.Dependencies.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship"))
                {
                    returnList.Add(new StandardPortUsesRelationship(RiaSession, domainDependency));
                }
                return returnList;
            }
        }
        
        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")]
        public virtual Block Block
        {
			get
			{
                if (Instance == null)
                    return null;

                // Only a parent that is an IDomainElement with the Block subtype name counts; any
                // other parent makes the getter return null.
                var parentElement = Instance.GetParentAs<IDomainElement>();
                if (parentElement != null && parentElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.Block")
                {
                    // A fresh Block wrapper is created per read, so two reads give distinct
                    // wrapper objects over the same parent.
                    return new Block(RiaSession, parentElement);
                }

   				return null;
            }
            set
            {
                if (Instance == null)
                    return;

                // Null detaches the element from its parent; otherwise Parent is only assigned
                // when it differs from the target block's element, so setting the current block
                // again causes no write.
                if (value == null)
                    Instance.Parent = null;
                else if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    Instance.Parent = value.Instance;
            }
        }
        
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship")]
        public virtual IList<StandardPortRealizesRelationship> StandardPortRealizesRelationships
        {
            get
            {
                IList<StandardPortRealizesRelationship> returnList = new List<StandardPortRealizesRelationship>();
                if(Instance == null)
                    return returnList;

                // Reads Servers rather than Dependencies; compare
                // ChildStandardPortRealizesRelationships, which uses the same subtype on
                // Dependencies.
                foreach (IDomainDependency domainDependency in Instance.Servers.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortRealizesRelationship"))
                {
                    returnList.Add(new StandardPortRealizesRelationship(RiaSession, domainDependency));
                }
                return returnList;
            }
        }
        
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship")]
        public virtual IList<StandardPortUsesRelationship> StandardPortUsesRelationships
        {
            get
            {
                IList<StandardPortUsesRelationship> returnList = new List<StandardPortUsesRelationship>();
                if(Instance == null)
                    return returnList;

                // Servers filtered to the uses subtype; each match gets a new wrapper sharing this
                // session.
                foreach (IDomainDependency domainDependency in Instance.Servers.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortUsesRelationship"))
                {
                    returnList.Add(new StandardPortUsesRelationship(RiaSession, domainDependency));
                }
                return returnList;
            }
        }

        #endregion members

        #region constructors
        public StandardPort(RiaSession session, IDomainElement instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
			if (instance == null)
                throw new ArgumentNullException("instance");
                
            this.RiaSession = session;
            // Both arguments are checked first, so UnproxyEntity is only reached with a session
            // and an element, and Instance holds whatever it returns.
            this.Instance = EntityService.UnproxyEntity<IDomainElement>(session, instance);
        }

        public StandardPort(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            this.RiaSession = session;
            // The new element is not yet persisted; tagging it with this class's subtype name lets
            // SubtypeName filters like the ones in this class recognise it as a standard port.
            this.Instance = new IDomainElement();
            this.Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPort";
        }
        #endregion // constructors

        public virtual IList<StandardPortPart> StandardPortParts
        {
            get
            {
                IList<StandardPortPart> returnList = new List<StandardPortPart>();
                if(Instance == null)
                    return returnList;

                // Unlike the other collections, these are found by asking the session for elements
                // of the given subtype that reference this element, not by reading a collection on
                // the element.
                foreach (var domainElement in Instance.GetReferencingDomainElements("Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.StandardPortPart", RiaSession))
                {
                    returnList.Add(new StandardPortPart(RiaSession, domainElement));
                }
                return returnList;
            }
        }
        
        #region Validate
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string ret = string.Empty;
                // Each handler in the chain is called in the order it was added, with the same
                // session and wrapper, and the results are concatenated.
                foreach (var validate in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, StandardPort, string>>())
                {
                    // A newline is only inserted once ret is non-empty: handlers returning "" then
                    // "B" give "B", while "A" then "" give "A" followed by a newline.
                    ret += (string.IsNullOrEmpty(ret) ? "" : Environment.NewLine) + validate(this.RiaSession, this);
                }
                return ret;
            }
            // With no registered handlers validation reports an empty string, which reads as no
            // errors.
            return string.Empty;
        }
        #region ValidationMethodModification
        /// <summary>
        /// Static, so one chain serves every StandardPort instance in every session.
        /// </summary>
        private static Func<RiaSession, StandardPort, string> _validationMethod;

        public static Func<RiaSession, StandardPort, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange swaps the whole delegate reference atomically; the setter is
            // private, so the chain changes only through AddValidationMethod and
            // RemoveValidationMethod.
            private set { System.Threading.Interlocked.Exchange(ref _validationMethod, value); }
        }
        #endregion // ValidationMethodModification

        #endregion // Validate
        
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual IList<ConnectorRelationship> OutgoingConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationship> returnList = new List<ConnectorRelationship>();
                if(Instance == null)
                    return returnList;

                // Outgoing reads Servers, Incoming reads Clients and Child reads Dependencies,
                // each filtered to the connector subtype.
                foreach (IDomainDependency domainDependency in Instance.Servers.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    returnList.Add(new ConnectorRelationship(RiaSession, domainDependency));
                }
                return returnList;
            }
        }
        
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual IList<ConnectorRelationship> IncomingConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationship> returnList = new List<ConnectorRelationship>();
                if(Instance == null)
                    return returnList;

                // Clients filtered to the connector subtype; an element with no such clients
                // yields an empty list, never null.
                foreach (IDomainDependency domainDependency in Instance.Clients.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    returnList.Add(new ConnectorRelationship(RiaSession, domainDependency));
                }
                return returnList;
            }
        }
        
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship")]
        public virtual IList<ConnectorRelationship> ChildConnectorRelationships
        {
            get
            {
                IList<ConnectorRelationship> returnList = new List<ConnectorRelationship>();
                if(Instance == null)
                    return returnList;

                foreach (IDomainDependency domainDependency in Instance.Dependencies.OfType<IDomainDependency>().Where(p=>p.SubtypeName=="Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.ConnectorRelationship"))
                {
                    returnList.Add(new ConnectorRelationship(RiaSession, domainDependency));
                }
                return returnList;
            }
        }
        
        #region Domain Properties
        /// <summary>
        /// Use this property for online-documentation (DomainProperty Description, type Block Documentation)
        /// </summary>
        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                string retValue = "";
                // The first property named exactly "Description" is used; any later duplicates are
                // ignored.
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                // A missing property and a property with a null RTF value both give an empty
                // string, so the getter never returns null for a non-null element.
                if (prop != null && prop.ValueAsRtf != null)
                {
                    retValue = prop.ValueAsRtf;
                }
			    return retValue;
            }
            set
            {
                var prop = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "Description");
                if (prop == null)
                {
                    // The new property row is tied to the element only by setting its
                    // DomainElement reference here.
                    prop = new IDomainElementProperty();
                    prop.PropertyName = "Description";
                    prop.DomainElement = this.Instance;
                    prop.ValueAsRtf = value;
                    // Handlers are notified before the element is touched; both steps also run
                    // when the new value is null.
                    EntityUpdated("Description");
                    Instance.Touch();
                }
                else if (prop.ValueAsRtf != value)
                {
                    // Only a different value triggers the write: assigning the current text fires
                    // no EntityUpdated and no Touch.
                    prop.ValueAsRtf = value;
                    EntityUpdated("Description");
                    Instance.Touch();
                }
            }
        }

        #endregion // Domain Property Description
        #region EntityUpdated

        public override void EntityUpdated(string propertyName)
        {
            // With no registered handlers this does nothing; otherwise every handler receives the
            // changed property name, e.g. "Description".
            if (UpdatedMethod != null)
                UpdatedMethod(this.RiaSession, this, propertyName);
        }
        
        
        /// <summary>
        /// One static chain shared by every instance, modified only through AddUpdatedMethod and
        /// RemoveUpdatedMethod.
        /// </summary>
        private static Action<RiaSession, StandardPort, string> _updatedMethod;

        public static Action<RiaSession, StandardPort, string> UpdatedMethod 
        {
            get { return _updatedMethod;}
            private set { System.Threading.Interlocked.Exchange(ref StandardPort._updatedMethod, value); }
        }
        #endregion // EntityUpdated
        #region EntityDeleted

        public override void EntityDeleted()
        {
            // Runs the shared delete chain with this wrapper; nothing is removed from the element
            // here.
            if (DeletedMethod != null)
                DeletedMethod(this.RiaSession, this);
        }
        
        
        private static Action<RiaSession, StandardPort> _deletedMethod;

        public static Action<RiaSession, StandardPort> DeletedMethod 
        {
            get { return _deletedMethod;}
            private set { System.Threading.Interlocked.Exchange(ref StandardPort._deletedMethod, value); }
        }

        /// <summary>
        /// Delegate.Combine treats a null chain as empty, so the first registration simply becomes
        /// the chain, and later ones are appended and run after it.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, StandardPort, string> validationMethod)
        {
            StandardPort.ValidationMethod = (Func<RiaSession, StandardPort, string>)System.Delegate.Combine(ValidationMethod, validationMethod);
        }

        public static void RemoveValidationMethod(Func<RiaSession, StandardPort, string> validationMethod)
        {
            // Delegate.Remove takes out the last matching registration; removing the only handler
            // leaves null, and removing one never added leaves the chain as it was.
            StandardPort.ValidationMethod = (Func<RiaSession, StandardPort, string>)System.Delegate.Remove(ValidationMethod, validationMethod);
        }

        public static void AddUpdatedMethod(Action<RiaSession, StandardPort, string> updatedMethod)
        {
            // Appends to the update chain used by both EntityUpdated and InvokeUpdatedMethods.
            StandardPort.UpdatedMethod = (Action<RiaSession, StandardPort, string>)System.Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, StandardPort, string> updatedMethod)
        {
            StandardPort.UpdatedMethod = (Action<RiaSession, StandardPort, string>)System.Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        #endregion // EntityDeleted
        #region EntitySaved

        public override void EntitySaved()
        {
            // Runs the shared save chain; with no handlers registered the call does nothing.
            if (SavedMethod != null)
                SavedMethod(this.RiaSession, this);
        }
        /// <summary>
        /// Static field behind SavedMethod; replaced atomically by its private setter.
        /// </summary>
        private static Action<RiaSession, StandardPort> _savedMethod;

        public static Action<RiaSession, StandardPort> SavedMethod
        {
            get { return _savedMethod;}
            private set { System.Threading.Interlocked.Exchange(ref StandardPort._savedMethod, value); }
        }

        public static void AddSavedMethod(Action<RiaSession, StandardPort> savedMethod)
        {
            // Adding the same delegate twice registers it twice, so it runs twice per save.
            StandardPort.SavedMethod = (Action<RiaSession, StandardPort>)System.Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, StandardPort> savedMethod)
        {
            StandardPort.SavedMethod = (Action<RiaSession, StandardPort>)System.Delegate.Remove(SavedMethod, savedMethod);
        }
        public static void AddDeletedMethod(Action<RiaSession, StandardPort> deletedMethod)
        {
            // Same Combine pattern as the other Add methods: null chain becomes the new handler,
            // otherwise appended.
            StandardPort.DeletedMethod = (Action<RiaSession, StandardPort>)System.Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, StandardPort> deletedMethod)
        {
            StandardPort.DeletedMethod = (Action<RiaSession, StandardPort>)System.Delegate.Remove(DeletedMethod, deletedMethod);
        }
        /// <summary>
        /// Static chain for lifecycle-change callbacks, shared by all instances like the other
        /// chains.
        /// </summary>
        private static Action<RiaSession, StandardPort> _entityLifecycleUpdatedMethod;

        public static Action<RiaSession, StandardPort> EntityLifecycleUpdatedMethod 
        {
            get { return _entityLifecycleUpdatedMethod;}
            private set { System.Threading.Interlocked.Exchange(ref StandardPort._entityLifecycleUpdatedMethod, value); }
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPort> entityLifecycleUpdatedMethod)
        {
            // Appends the handler to the lifecycle chain that EntityLifecycleUpdated invokes.
            StandardPort.EntityLifecycleUpdatedMethod = (Action<RiaSession, StandardPort>)System.Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, StandardPort> entityLifecycleUpdatedMethod)
        {
            StandardPort.EntityLifecycleUpdatedMethod = (Action<RiaSession, StandardPort>)System.Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }


        #endregion // EntitySaved	
        #region EntityLifecycleUpdatedMethodModification

        public override void EntityLifecycleUpdated()
        {
            // Does nothing when no lifecycle handler is registered; otherwise every registered
            // handler runs with the session and this wrapper.
            if (EntityLifecycleUpdatedMethod != null)
                EntityLifecycleUpdatedMethod(this.RiaSession, this);
        }
        #endregion // EntityLifecycleUpdatedMethodModification
        public override void InvokeUpdatedMethods(string propertyName)
        {
            // Runs the same update chain as EntityUpdated; the null-conditional call makes an
            // empty chain a no-op.
            UpdatedMethod?.Invoke(this.RiaSession, this, propertyName);
        }
        
        [QueryAccessRestriction(QueryAccessRestrictionKind.NoAccess)]
        public string DescriptionAsPlainText
        {
            get 
            {  
                // Null when no element is wrapped; otherwise the element's own conversion turns
                // the Description property into plain text.
                return Instance?.GetDomainPropertyValueAsPlainText("Description");
            }
        }
    }
}
