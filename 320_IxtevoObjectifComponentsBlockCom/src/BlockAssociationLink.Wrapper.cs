/*
 * Wraps an IAbstractDiagramEdge entity as a block association link. Identity, name, stereotype and
 * the property collection are forwarded to that entity. Typed navigation to its semantic
 * association, owning diagram and source and target nodes is exposed only when the related
 * entity's SubtypeName matches the expected wrapper's full name. One constructor unproxies an
 * existing edge through EntityService; the other creates a new edge tagged with this class's full
 * name. The lifecycle overrides dispatch to static multicast delegates that are shared by every
 * instance, and the static Add and Remove methods edit those delegates.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;

namespace Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers
{
    [DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
    public partial class BlockAssociationLink : AbstractDomainEntityWrapper
    {
        #region Record Members and Constructors
        /// <summary>
        /// Kept so that the navigation getters can build related wrappers and query entities within
        /// the same session that owns this edge.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Hides the base Instance with a typed one, and GetInstance returns this value; both
        /// constructors assign it and it is never reassigned afterwards.
        /// </summary>
        public new IAbstractDiagramEdge Instance { get; private set; }

        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// The three state flags read the wrapped edge directly with no null check, unlike Id and
        /// Version below.
        /// </summary>
        public override bool IsEntityTransient => Instance.IsEntityTransient;

        public override bool IsEntityPersistent => Instance.IsEntityPersistent;

        public override bool IsEntityDeleted => Instance.IsEntityDeleted;

        /// <summary>
        /// Id falls back to 0 when no instance is present, so a missing edge and an edge with Id 0
        /// read the same.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => ((Instance != null) ? Instance.Id : 0L);

        [DomainElementInstanceProperty]
        public long Version => ((Instance != null) ? Instance.Version : 0L);

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }

        /// <summary>
        /// The attribute arguments name IElement and "StereoType"; the value itself is simply read
        /// from and written to the wrapped edge.
        /// </summary>
        [Subsets(typeof(IElement), "StereoType")]
        public IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }

        /// <summary>
        /// The collection is read-only here, so changes must go through AddItemToAllProperties and
        /// RemoveItemFromAllProperties, which forward to the wrapped edge.
        /// </summary>
        [Subsets(typeof(IElement), "AllProperties")]
        public ReadOnlyCollection<IProperty> AllProperties => Instance.AllProperties;
        public void AddItemToAllProperties(IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }

        public void RemoveItemFromAllProperties(IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }

        /// <summary>
        /// Both arguments are required and a null one throws ArgumentNullException before any state
        /// is set. The given edge is passed through EntityService.UnproxyEntity before being
        /// stored.
        /// </summary>
        public BlockAssociationLink(RiaSession session, IAbstractDiagramEdge instance)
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
            Instance = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
        }

        /// <summary>
        /// Creates a fresh edge rather than wrapping an existing one; only the session is checked
        /// for null.
        /// </summary>
        public BlockAssociationLink(RiaSession session)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            RiaSession = session;
            Instance = new IAbstractDiagramEdge();
            // Tags the new edge with this wrapper's full name, the same kind of SubtypeName tag
            // the getters below compare related entities against.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociationLink";
        }
        #endregion

        [Subsets(typeof(IDiagramElement), "SemanticElement", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation")]
        public virtual BlockAssociation BlockAssociation
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // The semantic element is read as IDomainDependency and accepted only if its
                // SubtypeName equals the BlockAssociation full name; any other dependency yields
                // null.
                IDomainDependency associationAssociation = Instance.GetSemanticElementAs<IDomainDependency>();
                if (associationAssociation != null && associationAssociation.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockAssociation")
                {
                    // A new wrapper is built on every read, so two reads return distinct
                    // BlockAssociation objects over the same entity.
                    return new BlockAssociation(RiaSession, associationAssociation);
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
                    Instance.SemanticElement = null;
                }
                else
                {
                    // Assigns only when there is no current element or it differs from the value's
                    // instance, so setting the same association again leaves SemanticElement
                    // untouched.
                    if (Instance.SemanticElement == null || !(Instance.SemanticElement).Equals(value.Instance))
                    {
                        Instance.SemanticElement = value.Instance;
                    }
                }
            }
        }

        [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")]
        public virtual BlockDiagram BlockDiagram
        {
            get
            {
                if (Instance == null)
                {
                    return null;
                }
                // The parent is read as IAbstractDiagram and wrapped only when its SubtypeName
                // equals the BlockDiagram full name.
                IAbstractDiagram structureDiagram = Instance.GetParentAs<IAbstractDiagram>();
                if (structureDiagram != null && structureDiagram.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockDiagram")
                {
                    return new BlockDiagram(RiaSession, structureDiagram);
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
                else
                {
                    // Same guard as the association setter: Parent is replaced only when it is
                    // null or a different entity.
                    if (Instance.Parent == null || !(Instance.Parent).Equals(value.Instance))
                    {
                        Instance.Parent = value.Instance;
                    }
                }
            }
        }

        public virtual BlockNode SourceNode
        {
            get
            {
                // The null-conditional lets this getter return null when there is no instance,
                // where the setters instead return early.
                IDiagramElement node = Instance?.Source;
                if (node == null)
                {
                    return null;
                }
                // The source may be held as a plain IDiagramElement, so a failed cast falls back
                // to loading the node by its Id through EntityService.
                IAbstractDiagramNode structureElement = node as IAbstractDiagramNode;
                if (structureElement == null)
                {
                    structureElement = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, node.Id);
                }
                // Only nodes tagged with the BlockNode full name are wrapped; a node found with
                // any other subtype yields null.
                if (structureElement != null && structureElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
                {
                    return new BlockNode(RiaSession, structureElement);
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
                else
                {
                    // The source is reassigned only when it is null or differs from the value's
                    // instance.
                    if (Instance.Source == null || ! (Instance.Source).Equals(value.Instance))
                    {
                        Instance.Source = value.Instance;
                    }
                }
            }
        }

        public virtual BlockNode TargetNode
        {
            get
            {
                // Mirrors SourceNode: cast first, then query by Id, then check the BlockNode
                // subtype.
                IDiagramElement node = Instance?.Target;
                if (node == null)
                {
                    return null;
                }
                IAbstractDiagramNode structureElement = node as IAbstractDiagramNode;
                if (structureElement == null)
                {
                    structureElement = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, node.Id);
                }
                if (structureElement != null && structureElement.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.BlockNode")
                {
                    return new BlockNode(RiaSession, structureElement);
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
                else
                {
                    // The target is reassigned only when it is null or a different node.
                    if (Instance.Target == null || !(Instance.Target).Equals(value.Instance))
                    {
                        Instance.Target = value.Instance;
                    }
                }
            }
        }
	
        #region Methods
        /// <summary>
        /// Returns an empty string when no validator is registered; otherwise it joins each
        /// validator's message in registration order.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                String message = String.Empty;
                // Each handler is invoked separately through GetInvocationList because invoking a
                // multicast Func directly returns only the last handler's result.
                foreach (Func<RiaSession, BlockAssociationLink, string> singleCast in ValidationMethod.GetInvocationList().Cast<Func<RiaSession, BlockAssociationLink, string>>())
                {
                    // A newline is inserted only once the accumulated text is non-empty. For
                    // example, handlers returning "A" and "B" give "A" + newline + "B", while ""
                    // then "B" gives just "B".
                    message += (String.IsNullOrEmpty(message) ? "" : Environment.NewLine) + singleCast.Invoke(RiaSession, this);
                }
                return message;
            }
            return String.Empty;

        }

        /// <summary>
        /// Static backing field, so one validator chain applies to every BlockAssociationLink in
        /// the process; the private setter stores each new chain with Interlocked.Exchange.
        /// </summary>
        private static Func<RiaSession, BlockAssociationLink, string> _validationMethod;
        public static Func<RiaSession, BlockAssociationLink, string> ValidationMethod { get => _validationMethod; 
            private set => System.Threading.Interlocked.Exchange(ref _validationMethod, value);
        }

        /// <summary>
        /// Forwards the changed property's name to every registered update handler; this does
        /// nothing when none is registered.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }

        /// <summary>
        /// Update handler chain shared by all instances and invoked both by EntityUpdated and by
        /// InvokeUpdatedMethods.
        /// </summary>
        private static Action<RiaSession, BlockAssociationLink, string> _updatedMethod;
        public static Action<RiaSession, BlockAssociationLink, string> UpdatedMethod { get => _updatedMethod; 
            private set => System.Threading.Interlocked.Exchange(ref _updatedMethod, value);
        }

        /// <summary>
        /// Runs the shared delete handlers with this wrapper and its session.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
            {
                DeletedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, BlockAssociationLink> _deletedMethod;
        public static Action<RiaSession, BlockAssociationLink> DeletedMethod { get => _deletedMethod; 
            private set => System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }
        
        /// <summary>
        /// Delegate.Combine with a null chain returns the new handler alone, so the first
        /// registration needs no special case.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, BlockAssociationLink, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, BlockAssociationLink, string>)Delegate.Combine(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Delegate.Remove returns null once the last handler is removed, which the null checks in
        /// the dispatch methods rely on; removing a handler that is not registered leaves the chain
        /// unchanged.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, BlockAssociationLink, string> validationMethod)
        {
            ValidationMethod = (Func<RiaSession, BlockAssociationLink, string>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Appends to the shared update chain; adding the same handler twice makes it run twice per
        /// update.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, BlockAssociationLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, BlockAssociationLink, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }

        public static void RemoveUpdatedMethod(Action<RiaSession, BlockAssociationLink, string> updatedMethod)
        {
            UpdatedMethod = (Action<RiaSession, BlockAssociationLink, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }

        /// <summary>
        /// Runs the shared save handlers, if any, after being called by the framework.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
            {
                SavedMethod(RiaSession, this);
            }
        }

        private static Action<RiaSession, BlockAssociationLink> _savedMethod;
        public static Action<RiaSession, BlockAssociationLink> SavedMethod { get => _savedMethod; 
            private set => System.Threading.Interlocked.Exchange(ref _savedMethod, value);
        }

        /// <summary>
        /// Appends to the shared save chain; each handler receives the session and this wrapper.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, BlockAssociationLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, BlockAssociationLink>)Delegate.Combine(SavedMethod, savedMethod);
        }

        public static void RemoveSavedMethod(Action<RiaSession, BlockAssociationLink> savedMethod)
        {
            SavedMethod = (Action<RiaSession, BlockAssociationLink>)Delegate.Remove(SavedMethod, savedMethod);
        }
        
        /// <summary>
        /// Appends to the shared delete chain used by EntityDeleted.
        /// </summary>
        public static void AddDeletedMethod(Action<RiaSession, BlockAssociationLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, BlockAssociationLink>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        public static void RemoveDeletedMethod(Action<RiaSession, BlockAssociationLink> deletedMethod)
        {
            DeletedMethod = (Action<RiaSession, BlockAssociationLink>)Delegate.Remove(DeletedMethod, deletedMethod);
        }

        /// <summary>
        /// Handler chain for lifecycle changes, stored and edited the same way as the other static
        /// chains.
        /// </summary>
        private static Action<RiaSession, BlockAssociationLink> _entityLifecycleUpdatedMethod;
        public static Action<RiaSession, BlockAssociationLink> EntityLifecycleUpdatedMethod { get => _entityLifecycleUpdatedMethod; 
            private set => System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
        }

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, BlockAssociationLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockAssociationLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, BlockAssociationLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, BlockAssociationLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }


        /// <summary>
        /// Invokes the lifecycle chain with this wrapper; this does nothing when the chain is
        /// empty.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }

        /// <summary>
        /// Performs the same dispatch as EntityUpdated, running the shared update chain with the
        /// given property name.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            if (UpdatedMethod != null)
            {
                UpdatedMethod(RiaSession, this, propertyName);
            }
        }
		#endregion
    }
}
