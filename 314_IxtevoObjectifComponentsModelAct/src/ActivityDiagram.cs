/*
 * Wraps an abstract diagram entity so it can be handled as an activity diagram. Scalar properties
 * and lifecycle flags pass straight through to the wrapped Instance. Each collection property
 * scans one of the entity's element collections, keeps the items whose SubtypeName equals a fixed
 * type name, and wraps each match. Wrappers for types in this namespace are built directly, while
 * those from other components are looked up by name through EntityService.GetWrapperInstance.
 * Static delegate chains for validation, update, delete, save and lifecycle events are shared by
 * every instance: callers register handlers with the Add/Remove methods, and the overridden hooks
 * run them with this wrapper's session.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Threading;
using System.Collections.ObjectModel;

namespace Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers
{
    /// <summary>
    /// Binds this wrapper to IAbstractDiagram entities. Several wrapper classes can share that
    /// entity type, and the SubtypeName stamped in the creating constructor is what marks an entity
    /// as this kind of diagram.
    /// </summary>
    [DomainEntityWrapper(typeof(IAbstractDiagram))]
    public class ActivityDiagram : AbstractDomainEntityWrapper  
    {
        /// <summary>
        /// These static delegate fields are shared by all ActivityDiagram instances in every
        /// session, so a handler added once runs for each diagram. Each field holds a multicast
        /// chain, or null when no handler is registered.
        /// </summary>
        private static Func<RiaSession, ActivityDiagram, string> _validationMethod;
        private static Action<RiaSession, ActivityDiagram, string> _updatedMethod;
        private static Action<RiaSession, ActivityDiagram> _deletedMethod;
        private static Action<RiaSession, ActivityDiagram> _savedMethod;
        private static Action<RiaSession, ActivityDiagram> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// The session is captured at construction and passed to every handler and to every child
        /// wrapper built by the collection getters.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
         /// <summary>
         /// The underlying entity that every property reads from and writes to. Both constructors
         /// set it and nothing in this class replaces it afterwards.
         /// </summary>
         public IAbstractDiagram Instance { get; private set; }

        /// <summary>
        /// Exposes the raw wrapped entity to code that works with wrappers only through the base
        /// type.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// The transient, persistent and deleted flags are read live from the entity rather than
        /// cached, so they reflect its current state on every call.
        /// </summary>
        public override bool IsEntityTransient 
        {
            get { return Instance.IsEntityTransient; }
        }

        public override bool IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override bool IsEntityDeleted 
        {
            get { return Instance.IsEntityDeleted; }
        }
#line hidden

        [DomainElementInstanceProperty]
        public long Id
        {
            // Returns 0 instead of throwing when no entity is wrapped.
            get { return Instance != null ? Instance.Id : 0; }
        }
#line hidden

        [DomainElementInstanceProperty]
        public long Version
        {
            // Returns 0 when no entity is wrapped, which mirrors the Id getter.
            get { return Instance != null ? Instance.Version : 0; }
        }
#line hidden

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
            set
            {
                Instance.Name = value;
            }
        }
#line hidden

        /// <summary>
        /// The Subsets attribute maps this property onto the StereoType member of IElement. Reads
        /// and writes go directly to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set
            {
                Instance.StereoType = value;
            }
        }

        /// <summary>
        /// Returns the entity's read-only collection itself. Properties change only through the
        /// Add/Remove methods below, which forward to the entity.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties
        {
            get { return Instance.AllProperties;    }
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
        /// Wraps an existing entity. Both arguments are checked first, so a null argument throws
        /// before any state is set.
        /// </summary>
        public ActivityDiagram(RiaSession session, IAbstractDiagram instance)
        {
			if (session == null)
				throw new ArgumentNullException("session");
			if (instance == null)
				throw new ArgumentNullException("instance");
            RiaSession = session;
            // The entity is stored in its unproxied form, so later property access works on the
            // entity returned by EntityService rather than on the argument passed in.
            Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance);
        }

        /// <summary>
        /// Creates a brand-new entity for this wrapper instead of wrapping an existing one.
        /// </summary>
        public ActivityDiagram(RiaSession session)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            RiaSession = session;
            Instance = new IAbstractDiagram();
			// Tags the new entity with this class's full name. The collection getters below match
			// SubtypeName against full names like this one by exact string comparison, so a
			// different value would make the entity fail such matches.
			Instance.SubtypeName = "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagram";
        }

        /// <summary>
        /// The Subsets attribute's third argument names the subtype that this property selects from
        /// ChildDiagramElements.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode")]
        public virtual IList<ActivityActionNode> ActivityActionNodes
        {
            get
            {
                // Each call builds a fresh list with new wrapper objects. Adding to or removing
                // from the returned list does not change the diagram, and wrapper identity is not
                // preserved between calls.
                IList<ActivityActionNode> list = new List<ActivityActionNode>();
                if (Instance == null)
                    return list;
                // OfType drops elements that are not nodes, and then the exact SubtypeName match
                // keeps only action nodes. Results keep the order of ChildDiagramElements, and an
                // empty source gives an empty list.
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityActionNode"))
                {
                    list.Add(new ActivityActionNode(this.RiaSession, elem));
                }
                return list;
            }
        }        

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion")]
        public virtual IList<ActivityRegion> ActivityRegions
        {
            get
            {
                IList<ActivityRegion> list = new List<ActivityRegion>();
                if (Instance == null)
                    return list;
                // Regions are selected from the same ChildDiagramElements collection as the nodes,
                // but through the IAbstractDiagramRegion type instead of IAbstractDiagramNode.
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramRegion>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityRegion"))
                {
                    list.Add(new ActivityRegion(this.RiaSession, elem));
                }
                return list;
            }
        }        

        /// <summary>
        /// The owning activity is stored in the entity's Parent.
        /// </summary>
        [Subsets(typeof(IElement), "Owner")]
        public virtual ModelActivity Activity
        {
            get
            {
                if (Instance == null)
                    return null;
                // Returns the parent through a typed accessor on the entity.
                return Instance.GetParentAs<ModelActivity>();
            }
            set
            {
                if (Instance == null)
                    return;
                // A null value clears the parent. Otherwise Parent is assigned only when it is
                // unset or not equal to the value, so setting the current owner again writes
                // nothing.
                if (value == null)
                    Instance.Parent = null;
                else if (Instance.Parent == null || Instance.Parent.Equals(value)==false)
                    Instance.Parent = value;
            }
        }        

        /// <summary>
        /// This getter and the node getters below differ only in the subtype string and the wrapper
        /// class. Each one scans ChildDiagramElements as IAbstractDiagramNode, and each one returns
        /// a new list on every call.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode")]
        public virtual IList<ActivityObjectNode> ActivityObjectNodes
        {
            get
            {
                IList<ActivityObjectNode> list = new List<ActivityObjectNode>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectNode"))
                {
                    list.Add(new ActivityObjectNode(this.RiaSession, elem));
                }
                return list;
            }
        }        

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode")]
        public virtual IList<ActivityForkJoinNode> ActivityForkJoinNodes
        {
            get
            {
                IList<ActivityForkJoinNode> list = new List<ActivityForkJoinNode>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityForkJoinNode"))
                {
                    list.Add(new ActivityForkJoinNode(this.RiaSession, elem));
                }
                return list;
            }
        }        

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode")]
        public virtual IList<ActivityDecisionNode> ActivityDecisionNodes
        {
            get
            {
                IList<ActivityDecisionNode> list = new List<ActivityDecisionNode>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDecisionNode"))
                {
                    list.Add(new ActivityDecisionNode(this.RiaSession, elem));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode")]
        public virtual IList<ActivityInitialNode> ActivityInitialNodes
        {
            get
            {
                IList<ActivityInitialNode> list = new List<ActivityInitialNode>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityInitialNode"))
                {
                    list.Add(new ActivityInitialNode(this.RiaSession, elem));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode")]
        public virtual IList<ActivityFinalNode> ActivityFinalNodes
        {
            get
            {
                IList<ActivityFinalNode> list = new List<ActivityFinalNode>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFinalNode"))
                {
                    list.Add(new ActivityFinalNode(this.RiaSession, elem));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode")]
        public virtual IList<ActivityFlowFinalNode> ActivityFlowFinalNodes
        {
            get
            {
                IList<ActivityFlowFinalNode> list = new List<ActivityFlowFinalNode>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityFlowFinalNode"))
                {
                    list.Add(new ActivityFlowFinalNode(this.RiaSession, elem));
                }
                return list;
            }
        }

        /// <summary>
        /// The link getters filter ChildDiagramElements by IAbstractDiagramEdge instead of by node
        /// type, so edges and nodes stored in the same collection are kept apart.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink")]
        public virtual IList<ActivityControlLink> ActivityControlLinks
        {
            get
            {
                IList<ActivityControlLink> list = new List<ActivityControlLink>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityControlLink"))
                {
                    list.Add(new ActivityControlLink(this.RiaSession, elem));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink")]
        public virtual IList<ActivityObjectLink> ActivityObjectLinks
        {
            get
            {
                IList<ActivityObjectLink> list = new List<ActivityObjectLink>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityObjectLink"))
                {
                    list.Add(new ActivityObjectLink(this.RiaSession, elem));
                }
                return list;
            }
        }

        /// <summary>
        /// This property and DiagramContext both read and write the entity's single
        /// SemanticElement. Setting one replaces what the other returns.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual ModelActivityElement RefinedModelActivityElement
        {
            get
            {
                if (Instance == null)
                    return null;
                // Gives a ModelActivityElement view of the semantic element through the entity's
                // typed accessor.
                return Instance.GetSemanticElementAs<ModelActivityElement>();
            }
            set
            {
                if (Instance == null)
                    return;
				// A null value clears the semantic element. A value equal to the current one is
				// not written again.
				if (value == null)
                    Instance.SemanticElement = null;
				else if (Instance.SemanticElement == null || Instance.SemanticElement.Equals(value)==false)
                    Instance.SemanticElement = value;
            }
        }

        /// <summary>
        /// Selected from the entity's Servers collection. The property named
        /// ChildActDiagramRefinesUseCaseRshps selects the same subtype from Dependencies instead.
        /// </summary>
        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp")]
        public virtual IList<ActDiagramRefinesUseCaseRshp> ActDiagramRefinesUseCaseRshp
        {
            get
            {
                IList<ActDiagramRefinesUseCaseRshp> list = new List<ActDiagramRefinesUseCaseRshp>();
                if (Instance == null)
                    return list;
                // Servers is narrowed to IDomainDependency items before the exact subtype match.
                foreach (var elem in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp"))
                {
                    list.Add(new ActDiagramRefinesUseCaseRshp(this.RiaSession, elem));
                }
                return list;
            }
        }        

        [Subsets(typeof(IElement), "Servers", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp")]
        public virtual IList<ActDiagramRefinesTestCaseRshp> ActDiagramRefinesTestCaseRshps
        {
            get
            {
                IList<ActDiagramRefinesTestCaseRshp> list = new List<ActDiagramRefinesTestCaseRshp>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.Servers.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp"))
                {
                    list.Add(new ActDiagramRefinesTestCaseRshp(this.RiaSession, elem));
                }
                return list;
            }
        }        

        /// <summary>
        /// Uses the same subtype filter as ActDiagramRefinesUseCaseRshp but reads Dependencies
        /// rather than Servers, so the two properties can return different relationships.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp")]
        public virtual IList<ActDiagramRefinesUseCaseRshp> ChildActDiagramRefinesUseCaseRshps
        {
            get
            {
                IList<ActDiagramRefinesUseCaseRshp> list = new List<ActDiagramRefinesUseCaseRshp>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesUseCaseRshp"))
                {
                    list.Add(new ActDiagramRefinesUseCaseRshp(this.RiaSession, elem));
                }
                return list;
            }
        }        

        /// <summary>
        /// Selects the test-case refinement subtype from Dependencies, which parallels the
        /// Servers-based property above.
        /// </summary>
        [Subsets(typeof(IElement), "Dependencies", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp")]
        public virtual IList<ActDiagramRefinesTestCaseRshp> ChildActDiagramRefinesTestCaseRshps
        {
            get
            {
                IList<ActDiagramRefinesTestCaseRshp> list = new List<ActDiagramRefinesTestCaseRshp>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.Dependencies.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActDiagramRefinesTestCaseRshp"))
                {
                    list.Add(new ActDiagramRefinesTestCaseRshp(this.RiaSession, elem));
                }
                return list;
            }
        }

        /// <summary>
        /// References are found in the Clients collection and filtered by the reference subtype.
        /// </summary>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramReference")]
        public virtual IList<ActivityDiagramReference> ActivityDiagramReferences
        {
            get
            {
                IList<ActivityDiagramReference> list = new List<ActivityDiagramReference>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramReference"))
                {
                    list.Add(new ActivityDiagramReference(this.RiaSession, elem));
                }
                return list;
            }
        }        

        /// <summary>
        /// Runs every registered validator in registration order and joins their messages. Returns
        /// an empty string when no validator is registered.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string errorMessages=string.Empty;
                // GetInvocationList splits the multicast delegate so that each validator's return
                // value is collected. Invoking the chain directly would return only the last
                // value.
                foreach (var validationMethod in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, ActivityDiagram, string>>())
                {
                    // A newline goes in only once the accumulated text is non-empty. For example,
                    // validators returning "A" and "B" give "A", newline, "B". If the first
                    // returns "" and the second returns "B", the result is just "B".
                    errorMessages += (string.IsNullOrEmpty(errorMessages) ? "" : Environment.NewLine) + validationMethod(RiaSession, this);
                }
                return errorMessages;
            }
            return string.Empty;
        }

        /// <summary>
        /// The setter is private, so the chain changes only through AddValidationMethod and
        /// RemoveValidationMethod.
        /// </summary>
        public static Func<RiaSession, ActivityDiagram, string> ValidationMethod
        {
            get { return _validationMethod; }
            // Interlocked.Exchange writes the new chain reference atomically.
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
#line hidden

        /// <summary>
        /// Called with the name of the changed property, which is passed unchanged to every update
        /// handler.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Holds the update handlers shared by all instances. The setter is private, so the chain
        /// is changed only through AddUpdatedMethod and RemoveUpdatedMethod.
        /// </summary>
        public static Action<RiaSession, ActivityDiagram, string> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set{ Interlocked.Exchange(ref _updatedMethod, value); } 
        }   
#line hidden

        /// <summary>
        /// Notifies all delete handlers with this wrapper and its session. Nothing happens when no
        /// handler is registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        public static Action<RiaSession, ActivityDiagram> DeletedMethod
        {
            get { return _deletedMethod; }
            private set{Interlocked.Exchange(ref _deletedMethod, value);}
        }

        /// <summary>
        /// Delegate.Combine appends to the chain, so validators run in the order they were added.
        /// Adding the same delegate twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func < RiaSession, ActivityDiagram, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ActivityDiagram, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove takes out the last matching occurrence. When the chain becomes empty the
        /// result is null, so Validate returns an empty string again. Removing a delegate that is
        /// not registered leaves the chain unchanged.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ActivityDiagram, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, ActivityDiagram, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Appends to the update chain with the same Combine semantics as AddValidationMethod.
        /// RemoveUpdatedMethod reverses this in the same way.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ActivityDiagram, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ActivityDiagram, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, ActivityDiagram, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, ActivityDiagram, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
#line hidden

        /// <summary>
        /// Notifies all save handlers with this wrapper and its session. Nothing happens when no
        /// handler is registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }
      
        public static Action<RiaSession, ActivityDiagram> SavedMethod
        {
            get { return _savedMethod; }
            private set{Interlocked.Exchange(ref _savedMethod, value);}
        }

        /// <summary>
        /// Save and delete handlers are registered and removed with the same Combine/Remove pattern
        /// as validators. When the last handler is removed the chain becomes null, and the matching
        /// hook does nothing.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ActivityDiagram> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ActivityDiagram>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, ActivityDiagram> savedMethod)
        {
            SavedMethod = (Action<RiaSession, ActivityDiagram>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, ActivityDiagram> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ActivityDiagram>)Delegate.Combine(DeletedMethod, deletedMethod);
        }

        public static void RemoveDeletedMethod(Action<RiaSession, ActivityDiagram> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, ActivityDiagram>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
#line hidden

        /// <summary>
        /// Belongs to another component, so each match is built by EntityService from the wrapper's
        /// full type name and typed only as IDomainEntityWrapper.
        /// </summary>
        [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                // The null-conditional yields null both when Instance is null and when Clients is
                // null, and either case returns the empty list.
                var instances = this.Instance?.Clients;
                if (instances == null)
                    return list;
                // Clients is narrowed to IDomainDependency items before the exact subtype match.
                foreach (var instance in instances.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                {
                    // The same type-name string is used both to filter and to ask EntityService
                    // for the wrapper, so the two must stay identical.
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", instance));
                }
                return list;
            }
        }
#line hidden

        /// <summary>
        /// Explanation links are edges from the diagram component and are wrapped by name through
        /// EntityService.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")]
        public virtual IList<IDomainEntityWrapper> ExplainsLinks
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", instance));
                }
                return list;
            }
        }
#line hidden

        /// <summary>
        /// Note nodes come from ChildDiagramElements as nodes and are wrapped by name through
        /// EntityService.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")]
        public virtual IList<IDomainEntityWrapper> NoteNodes
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", instance));
                }
                return list;
            }
        }

        /// <summary>
        /// Lifecycle handlers use the same shared, privately set chain pattern as the other events.
        /// </summary>
        public static Action<RiaSession, ActivityDiagram> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set{Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);}
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityDiagram> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityDiagram>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ActivityDiagram> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ActivityDiagram>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        /// <summary>
        /// Invokes the lifecycle chain once with this wrapper's session. Nothing happens when no
        /// handler is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
#line hidden

        /// <summary>
        /// Runs the same update chain as EntityUpdated. The null-conditional reads the delegate
        /// once and skips the call when no handler is registered.
        /// </summary>
        public override void InvokeUpdatedMethods(string propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }


        /// <summary>
        /// Shares the entity's SemanticElement with RefinedModelActivityElement, but exposes it as
        /// a plain IElement.
        /// </summary>
        [Subsets(typeof(IDiagramElement), "SemanticElement")]
        public virtual IElement DiagramContext
        {
            get
            {
                if (Instance == null)
                    return null;
                return Instance.GetSemanticElementAs<IElement>();
            }
            set
            {
                if (Instance == null)
                    return;
                // Clears the value on null, and writes only when the new value is not equal to the
                // stored one.
                if (value == null)
                    Instance.SemanticElement = null;
                else if (Instance.SemanticElement == null || Instance.SemanticElement.Equals(value) == false)
                    Instance.SemanticElement = value;
            }
        }

        /// <summary>
        /// The requirement-related getters from here down each filter ChildDiagramElements as nodes
        /// and wrap the matches through EntityService by full type name. They differ only in the
        /// subtype string.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode", instance));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode", instance));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", instance));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", instance));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", instance));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode", instance));
                }
                return list;
            }
        }

        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildGoalDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode", instance));
                }
                return list;
            }
        }

        /// <summary>
        /// Reads DiagramElements, while ChildActivityDiagramNodes applies the same subtype filter
        /// to ChildDiagramElements, so the two can return different sets.
        /// </summary>
        [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")]
        public virtual IList<ActivityDiagramNode> ActivityDiagramNodes
        {
            get
            {
                IList<ActivityDiagramNode> list = new List<ActivityDiagramNode>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                {
                    list.Add(new ActivityDiagramNode(this.RiaSession, elem));
                }
                return list;
            }
        }        

        /// <summary>
        /// Uses the same subtype and wrapper class as ActivityDiagramNodes but scans
        /// ChildDiagramElements.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")]
        public virtual IList<ActivityDiagramNode> ChildActivityDiagramNodes
        {
            get
            {
                IList<ActivityDiagramNode> list = new List<ActivityDiagramNode>();
                if (Instance == null)
                    return list;
                foreach (var elem in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
                {
                    list.Add(new ActivityDiagramNode(this.RiaSession, elem));
                }
                return list;
            }
        }        

        /// <summary>
        /// System context nodes are found in ChildDiagramElements and wrapped by name through
        /// EntityService. An empty list is returned when there is no instance or no child
        /// collection.
        /// </summary>
        [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")]
        public virtual IList<IDomainEntityWrapper> ChildSystemContextDiagramNodes
        {
            get
            {
                IList<IDomainEntityWrapper> list = new List<IDomainEntityWrapper>();
                var instances = this.Instance?.ChildDiagramElements;
                if (instances == null)
                    return list;
                foreach (var instance in instances.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
                {
                    list.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode", instance));
                }
                return list;
            }
        }

    }
}
