/*
 * Wraps a diagram-edge entity as a class-diagram generalisation link and exposes it through typed
 * properties and static handler lists. A wrapper is built either around an existing edge, which is
 * first unproxied through the session, or around a new edge stamped with this wrapper's subtype
 * name. That subtype string is what the navigation getters and the extension methods match on to
 * decide which wrapper type an entity belongs to. Navigation getters create fresh wrappers on the
 * same session, and setters write through to the entity only when the value changes. Validation,
 * update, delete, save and lifecycle callbacks are static multicast delegates shared by every
 * instance, which the lifecycle overrides invoke with the instance's session.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers
{
    using System;
    using System.Diagnostics.CodeAnalysis;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Threading;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    
    #region Wrapper entity class
    /// <summary>
    /// Wrapper for CommonElement,TopmostSharedPart,Target,Source,MultiEdge
    /// </summary>
    [DomainEntityWrapper(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge))]
    public class ClassGeneralisationLink : AbstractDomainEntityWrapper
    {
        #region Methods and constructors
        /// <summary>
        /// Each handler field is static, so a delegate registered through the Add methods runs for
        /// every ClassGeneralisationLink in every session. Each field stays null until a handler is
        /// added and goes back to null once the last one is removed.
        /// </summary>
        private static Func<RiaSession, ClassGeneralisationLink, String> _validationMethod;
        private static Action<RiaSession, ClassGeneralisationLink, String> _updatedMethod;
        private static Action<RiaSession, ClassGeneralisationLink> _deletedMethod;
        private static Action<RiaSession, ClassGeneralisationLink> _savedMethod;
        private static Action<RiaSession, ClassGeneralisationLink> _entityLifecycleUpdatedMethod;

        /// <summary>
        /// Session given to the constructor. It is passed to every registered handler and to each
        /// wrapper the navigation properties create, and it is used to look entities up by Id.
        /// </summary>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }
        
        /// <summary>
        /// The wrapped edge; every property below reads and writes through it.
        /// </summary>
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge Instance { get; private set; }

        /// <summary>
        /// Returns the wrapped edge rather than the wrapper, so code working with the base type
        /// reaches the entity itself.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }
        
        /// <summary>
        /// The three state flags are forwarded from the entity with no null check, unlike Id and
        /// Version.
        /// </summary>
        public override Boolean IsEntityTransient
        {
            get { return Instance.IsEntityTransient; }
        }

        public override Boolean IsEntityPersistent
        {
            get { return Instance.IsEntityPersistent; }
        }

        public override Boolean IsEntityDeleted
        {
            get { return Instance.IsEntityDeleted; }
        }

        [DomainElementInstanceProperty]
        public Int64 Id
        {
            get
            {
                // Falls back to 0 when there is no instance instead of throwing; Version below
                // follows the same rule.
                if (Instance != null)
                    return Instance.Id;
                else
                    return 0;
            }
        }
        
        [DomainElementInstanceProperty]
        public Int64 Version
        {
            get
            {
                if (Instance != null)
                    return Instance.Version;
                else
                    return 0;
            }
        }
        
        /// <summary>
        /// Name, StereoType and the property collection pass straight through to the entity and
        /// throw a NullReferenceException if Instance is null.
        /// </summary>
        [DomainElementInstanceProperty]
        public String Name
        {
            get { return Instance.Name; }
            set { Instance.Name = value; }
        }
        
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType StereoType
        {
            get { return Instance.StereoType; }
            set { Instance.StereoType = value; }
        }
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty> AllProperties
        {
            // Returns the entity's read-only view; changes go through the Add and Remove methods
            // below rather than through this collection.
            get { return Instance.AllProperties; }
        }
        public void AddItemToAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.AddItemToAllProperties(item);
        }
        public void RemoveItemFromAllProperties(Ixtevo.Objectif.Components.EntityComponent.Entities.IProperty item)
        {
            Instance.RemoveItemFromAllProperties(item);
        }
        
        /// <summary>
        /// Wraps an existing edge, and both arguments are required. The edge is unproxied through
        /// the session before it is stored, so Instance holds what EntityService returns.
        /// </summary>
        public ClassGeneralisationLink(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge @instance)
        {
            if (session == null)
              throw new System.ArgumentNullException("session");

            if (@instance == null)
              throw new System.ArgumentNullException("instance");

            RiaSession = session;
            Instance = Ixtevo.RiaFramework.RiaServices.EntityService.UnproxyEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>(session, @instance);
        }

        /// <summary>
        /// Creates a new edge for a new link on the given session.
        /// </summary>
        public ClassGeneralisationLink(Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            if (session == null)
              throw new System.ArgumentNullException("session");

            RiaSession = session;
            Instance = new Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge();
            // Stamps the subtype name that the checks in this file match on; without it the new
            // edge would not be returned by GetClassGeneralisationLinks.
            Instance.SubtypeName = "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink";
        }
        
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement), "SemanticElement")]
        public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation Generalisation
        {
            get
            {
                if(Instance == null)
                    return null;
                
                // Reads the semantic element typed as a generalisation; what comes back for an
                // element of another type is decided by GetSemanticElementAs.
                return Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation>();
            }
            set
            {
                if (Instance == null)
                    return;
                
                // Null clears the link. Any other value is written only when it differs from the
                // current semantic element, so setting the same generalisation again causes no
                // write.
                if(value == null)
                    Instance.SemanticElement = null;
                else if(Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
                    Instance.SemanticElement = value;
            }
        }
        
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "Owner", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")]
        public virtual ClassDiagram ClassDiagram
        {
            get
            {
                if(Instance == null)
                    return null;
                
                // The parent must be a diagram whose subtype name is ClassDiagram's. A parent of
                // any other diagram subtype yields null even though a parent is set.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram parent = Instance.GetParentAs<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagram>();
                if (parent != null && parent.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                    return new ClassDiagram(RiaSession, parent);
    
                return null;
            }
            set
            {
                if (Instance == null)
                    return;
                
                // The setter stores the diagram's entity as the parent and skips the write when
                // that entity is already the parent.
                if(value == null)
                    Instance.Parent = null;
                else if(Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
                    Instance.Parent = value.Instance;
            }
        }
        
        public virtual ClassNode SourceNode
        {
            get
            {
                // The null-conditional makes a missing instance and an unset source both return
                // null.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement parent = Instance?.Source;
                if(parent == null)
                    return null;
                
                // If the source is not already a diagram node, it is loaded by Id through the
                // session so its subtype can be checked. For example, a source with Id 42 held
                // only as a diagram element is queried as node 42.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode unproxyParent = parent as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
                if(unproxyParent == null)
                    unproxyParent = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(RiaSession, parent.Id);
                
                // Only nodes stamped as ClassNode are wrapped. A source of another node subtype
                // gives null, so null here does not prove the edge has no source.
                if (unproxyParent != null && unproxyParent.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                    return new ClassNode(RiaSession, unproxyParent);
    
                return null;
            }
            set
            {
                if (Instance == null)
                    return;
                
                // Null detaches the source; otherwise the node's entity is written only when it is
                // not already the source.
                if(value == null)
                    Instance.Source = null;
                else if(Instance.Source == null || !Instance.Source.Equals(value.Instance))
                    Instance.Source = value.Instance;
            }
        }
        
        public virtual ClassNode TargetNode
        {
            get
            {
                // Same lookup and subtype check as SourceNode, applied to the target end.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement parent = Instance?.Target;
                if(parent == null)
                    return null;
                
                Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode unproxyParent = parent as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
                if(unproxyParent == null)
                    unproxyParent = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(RiaSession, parent.Id);
                
                if (unproxyParent != null && unproxyParent.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                    return new ClassNode(RiaSession, unproxyParent);
    
                return null;
            }
            set
            {
                if (Instance == null)
                    return;
                
                if(value == null)
                    Instance.Target = null;
                else if(Instance.Target == null || !Instance.Target.Equals(value.Instance))
                    Instance.Target = value.Instance;
            }
        }
        
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge), "TopmostSharedPart", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart")]
        public virtual ClassGeneralisationSharedPart TopmostClassGenSharedPart
        {
            get
            {
                // Reads the edge's topmost shared part and wraps it only when its subtype name is
                // ClassGeneralisationSharedPart's.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractSharedEdgePart child = Instance?.TopmostSharedPart;
                if(child == null)
                    return null;
                
                Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractSharedEdgePart unproxyChild = child;
                if(unproxyChild == null)
                    unproxyChild = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractSharedEdgePart>(RiaSession, child.Id);
                
                if (unproxyChild != null && unproxyChild.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationSharedPart")
                    return new ClassGeneralisationSharedPart(RiaSession, unproxyChild);
    
                return null;
            }
            set
            {
                if (Instance == null)
                    return;
                
                // The relation is written from the shared part's side. Clearing sets the current
                // part's MultiEdge to null, and assigning sets the new part's MultiEdge to this
                // edge; TopmostSharedPart is never assigned on the edge itself.
                if(value == null)
                {
                    // With no current part, setting null does nothing.
                    if(Instance.TopmostSharedPart != null)
                        Instance.TopmostSharedPart.MultiEdge = null;
                }
                else if(Instance.TopmostSharedPart == null || !Instance.TopmostSharedPart.Equals(value.Instance))
                    value.Instance.MultiEdge = Instance;
            }
        }
        
        public virtual ClassNode CommonClassNode
        {
            get
            {
                // Resolves the common element with the same node lookup and ClassNode subtype
                // check as SourceNode.
                Ixtevo.Objectif.Components.EntityComponent.Entities.IDiagramElement parent = Instance?.CommonElement;
                if(parent == null)
                    return null;
                
                Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode unproxyParent = parent as Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode;
                if(unproxyParent == null)
                    unproxyParent = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramNode>(RiaSession, parent.Id);
                
                if (unproxyParent != null && unproxyParent.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                    return new ClassNode(RiaSession, unproxyParent);
    
                return null;
            }
            set
            {
                if (Instance == null)
                    return;
                
                // Null clears the common element; another node is written only when it differs
                // from the current one.
                if(value == null)
                    Instance.CommonElement = null;
                else if(Instance.CommonElement == null || !Instance.CommonElement.Equals(value.Instance))
                    Instance.CommonElement = value.Instance;
            }
        }
        #endregion
        
        #region Validation methods (singlecast and multicast)
        /// <summary>
        /// Calls each registered validator in registration order and joins their messages. A
        /// newline goes before a message only when the text gathered so far is not empty. For
        /// validators returning "A" then "B" the result is A, newline, B; for "" then "B" it is
        /// just B; for "A" then "" it is A followed by a trailing newline. With no validators the
        /// result is empty.
        /// </summary>
        public override string Validate()
        {
            if (ValidationMethod != null)
            {
                string result = string.Empty;
                // Walks the invocation list rather than invoking the delegate once, because
                // invoking a multicast Func returns only the last handler's value.
                foreach(Func<RiaSession, ClassGeneralisationLink, String> OneValidationMethod in ValidationMethod.GetInvocationList())
                {
                    result += (string.IsNullOrEmpty(result) ? "" : System.Environment.NewLine) + OneValidationMethod(RiaSession, this);
                }
                return result;
            }
            else
                return string.Empty;
        }
        
        /// <summary>
        /// The setter is private, so the list changes only through AddValidationMethod and
        /// RemoveValidationMethod; the stored value is swapped with Interlocked.Exchange.
        /// </summary>
        public static Func<RiaSession, ClassGeneralisationLink, String> ValidationMethod
        {
            get { return _validationMethod; }
            private set { Interlocked.Exchange(ref _validationMethod, value); }
        }
        #endregion
        
        #region Updated methods (singlecast and multicast)
        /// <summary>
        /// Forwards the changed property's name to every registered update handler. A handler that
        /// throws stops the ones after it from running.
        /// </summary>
        public override void EntityUpdated(string propertyName)
        {
            if (UpdatedMethod != null)
                UpdatedMethod(RiaSession, this, propertyName);
        }
        
        public static Action<RiaSession, ClassGeneralisationLink, String> UpdatedMethod
        {
            get { return _updatedMethod; }
            private set { Interlocked.Exchange(ref _updatedMethod, value); }
        }
        #endregion
        
        #region Deleted methods (singlecast and multicast)
        /// <summary>
        /// Runs the delete handlers with this wrapper and its session; nothing happens when none
        /// are registered.
        /// </summary>
        public override void EntityDeleted()
        {
            if (DeletedMethod != null)
                DeletedMethod(RiaSession, this);
        }

        public static Action<RiaSession, ClassGeneralisationLink> DeletedMethod
        {
            get { return _deletedMethod; }
            private set { Interlocked.Exchange(ref _deletedMethod, value); }
        }
        #endregion
        
        #region Method used to register methods in the metadata of auto-generated entity wrappers
        /// <summary>
        /// Appends a handler to the shared list. Delegate.Combine with a null current list returns
        /// the handler alone, and adding the same handler twice makes it run twice.
        /// </summary>
        public static void AddValidationMethod(Func<RiaSession, ClassGeneralisationLink, String> validationMethod)
        {
              ValidationMethod = (Func<RiaSession, ClassGeneralisationLink, String>)Delegate.Combine(ValidationMethod, validationMethod);
        }
        
        /// <summary>
        /// Removes the last matching registration. When it was the only one the list becomes null,
        /// which is why the invoking methods check for null before calling.
        /// </summary>
        public static void RemoveValidationMethod(Func<RiaSession, ClassGeneralisationLink, String> validationMethod)
        {
              ValidationMethod = (Func<RiaSession, ClassGeneralisationLink, String>)Delegate.Remove(ValidationMethod, validationMethod);
        }

        /// <summary>
        /// Update handlers follow the same add and remove rules as validators.
        /// </summary>
        public static void AddUpdatedMethod(Action<RiaSession, ClassGeneralisationLink, String> updatedMethod)
        {
              UpdatedMethod = (Action<RiaSession, ClassGeneralisationLink, String>)Delegate.Combine(UpdatedMethod, updatedMethod);
        }
        
        public static void RemoveUpdatedMethod(Action<RiaSession, ClassGeneralisationLink, String> updatedMethod)
        {
              UpdatedMethod = (Action<RiaSession, ClassGeneralisationLink, String>)Delegate.Remove(UpdatedMethod, updatedMethod);
        }
        #endregion
        
        #region Saved methods (singlecast and multicast)
        /// <summary>
        /// Runs the save handlers once per call with this wrapper's session; nothing runs when none
        /// are registered.
        /// </summary>
        public override void EntitySaved()
        {
            if (SavedMethod != null)
                SavedMethod(RiaSession, this);
        }

        public static Action<RiaSession, ClassGeneralisationLink> SavedMethod
        {
            get { return _savedMethod; }
            private set { Interlocked.Exchange(ref _savedMethod, value); }
        }
        #endregion
        
        #region Method used to register methods in the metadata of auto-generated entity wrappers
        /// <summary>
        /// Save and delete handlers are added and removed the same way as validators, through
        /// Delegate.Combine and Delegate.Remove.
        /// </summary>
        public static void AddSavedMethod(Action<RiaSession, ClassGeneralisationLink> savedMethod)
        {
              SavedMethod = (Action<RiaSession, ClassGeneralisationLink>)Delegate.Combine(SavedMethod, savedMethod);
        }
        
        public static void RemoveSavedMethod(Action<RiaSession, ClassGeneralisationLink> savedMethod)
        {
              SavedMethod = (Action<RiaSession, ClassGeneralisationLink>)Delegate.Remove(SavedMethod, savedMethod);
        }

        public static void AddDeletedMethod(Action<RiaSession, ClassGeneralisationLink> deletedMethod)
        {
              DeletedMethod = (Action<RiaSession, ClassGeneralisationLink>)Delegate.Combine(DeletedMethod, deletedMethod);
        }
        
        public static void RemoveDeletedMethod(Action<RiaSession, ClassGeneralisationLink> deletedMethod)
        {
              DeletedMethod = (Action<RiaSession, ClassGeneralisationLink>)Delegate.Remove(DeletedMethod, deletedMethod);
        }
        #endregion
        #region EntityLifecycleUpdated methods (singlecast and multicast)

        /// <summary>
        /// Lifecycle handlers are stored and swapped like the other handler lists, with a private
        /// setter.
        /// </summary>
        public static Action<RiaSession, ClassGeneralisationLink> EntityLifecycleUpdatedMethod
        {
            get { return _entityLifecycleUpdatedMethod; }
            private set { Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
        }
        
        #endregion

        #region Method used to register methods in the metadata of auto-generated entity wrappers

        public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, ClassGeneralisationLink> entityLifecycleUpdatedMethod)
        {
            EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassGeneralisationLink>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }

        public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, ClassGeneralisationLink> entityLifecycleUpdatedMethod)
        {
              EntityLifecycleUpdatedMethod = (Action<RiaSession, ClassGeneralisationLink>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
        }
        #endregion
        #region EntityLifecycle methods
        /// <summary>
        /// Invokes the lifecycle handlers only when at least one is registered.
        /// </summary>
        public override void EntityLifecycleUpdated()
        {
            if (EntityLifecycleUpdatedMethod != null)
            {
                EntityLifecycleUpdatedMethod(RiaSession, this);
            }
        }
        #endregion
        #region InvokeUpdatedMethods method
        /// <summary>
        /// Calls the same update handlers as EntityUpdated, using a null-conditional call in place
        /// of the explicit check.
        /// </summary>
        public override void InvokeUpdatedMethods(String propertyName)
        {
            UpdatedMethod?.Invoke(RiaSession, this, propertyName);
        }
        #endregion
    }
    #endregion
    
    #region Entity extension methods
    /// <summary>
    /// Adds lookups from a generalisation to the diagram elements that show it, wrapped by subtype.
    /// </summary>
    [EntityWrapperExtension(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation))]
    public static class ClassEntityWrappersGeneralizationExt
    {
        [ExtensionMethodWrapperType(typeof(ClassGeneralisationLink))]
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements")]
        public static IList<ClassGeneralisationLink> GetClassGeneralisationLinks(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation iGeneralisation, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Builds a new list on every call; with no matching elements it is empty, never null.
            IList<ClassGeneralisationLink> result = new List<ClassGeneralisationLink>();
            // Keeps only diagram elements that are edges stamped with ClassGeneralisationLink's
            // subtype name, so edges of other subtypes showing the same generalisation are left
            // out. Each match gets a fresh wrapper on the given session.
            foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge element in iGeneralisation.DiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))
                result.Add(new ClassGeneralisationLink(session, element));
            return result;
        }
        
        [ExtensionMethodWrapperType(typeof(ClassGeneralisationUniquePart))]
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.Entities.IElement), "DiagramElements")]
        public static IList<ClassGeneralisationUniquePart> GetClassGenUniqueParts(this Ixtevo.Objectif.Components.EntityComponent.Entities.IGeneralisation iGeneralisation, Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // Same filter for unique edge parts stamped as ClassGeneralisationUniquePart; the
            // result is a new list, empty when none match.
            IList<ClassGeneralisationUniquePart> result = new List<ClassGeneralisationUniquePart>();
            foreach (Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractUniqueEdgePart element in iGeneralisation.DiagramElements.OfType<Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractUniqueEdgePart>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationUniquePart"))
                result.Add(new ClassGeneralisationUniquePart(session, element));
            return result;
        }
    }
    #endregion
}
