/*
 * Wraps one IAbstractDiagram entity as a system context diagram and exposes its children, owner,
 * semantic element and dependency clients as typed or generic wrapper collections. Each collection
 * getter reads a raw list from Instance (ChildDiagramElements, DiagramElements or Clients), keeps
 * only elements of the expected node, edge or dependency interface whose SubtypeName equals a
 * fixed type-name string, and wraps each match anew with the same RiaSession. Wrappers from this
 * component are built with their own constructors; wrappers from other components are obtained
 * through EntityService.GetWrapperInstance by type name. Static, process-wide delegate chains hold
 * validation, update, save, delete and lifecycle hooks; the override methods run these chains with
 * the session and this wrapper.
 */
namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

/// <summary>
/// Holds only the session and the wrapped entity, and keeps no cached state. Every read and write
/// goes straight to Instance, so two wrappers around the same entity see the same data.
/// </summary>
[DomainEntityWrapper(typeof(IAbstractDiagram))]
[AllowedCopyMoveAction(CopyMoveAction.Copy, false)]
public class SystemContextDiagram : AbstractDomainEntityWrapper
{
    /// <summary>
    /// The same string is written into SubtypeName by the session-only constructor, so a diagram
    /// created here carries this name as its subtype tag.
    /// </summary>
    public const string FullName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram";

    #region Constructors
    /// <summary>
    /// Wraps an existing entity. Both arguments are checked before any field is set, so a null
    /// argument throws and no half-built wrapper is left.
    /// </summary>
    public SystemContextDiagram(RiaSession session, IAbstractDiagram instance)
    {
        if (session == null)
        {
            throw new ArgumentNullException(nameof(session));
        }

        if (instance == null)
        {
            throw new ArgumentNullException(nameof(instance));
        }

        RiaSession = session;

        // The entity stored is the object returned by EntityService.UnproxyEntity, not the
        // argument itself, so Instance and GetInstance may return a different reference from the
        // one the caller passed in.
        Instance = EntityService.UnproxyEntity<IAbstractDiagram>(session, instance);
    }

    /// <summary>
    /// Creates a fresh, unsaved IAbstractDiagram instead of wrapping an existing one, and tags it
    /// with this wrapper's subtype name.
    /// </summary>
    public SystemContextDiagram(RiaSession session)
    {
        if (session == null)
        {
            throw new ArgumentNullException(nameof(session));
        }

        RiaSession = session;

        Instance = new IAbstractDiagram();
        // Subtype filters match children by this exact string, as the collection getters below do
        // for other element types. The literal must stay identical to FullName, or the new diagram
        // will not be recognised as this subtype.
        Instance.SubtypeName = "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram";
    }
    #endregion
    /// <summary>
    /// Hands the wrapped entity to the base class as a plain object; it is the same reference as
    /// Instance.
    /// </summary>
    public override object GetInstance()
    {
        return Instance;
    }

    #region Properties
    /// <summary>
    /// Passed unchanged to every child wrapper created by the collection getters and to every
    /// static hook. This is how code reached through a wrapper stays in the session that created
    /// it.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    public IAbstractDiagram Instance { get; private set; }

    /// <summary>
    /// These three state flags are read straight from the wrapped entity on every access, so they
    /// follow any change made to Instance by other code.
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

    [DomainElementInstanceProperty]
    public long Id
    {
        // Falls back to 0 when Instance is null, as Version does; other members read Instance
        // without that guard.
        get { return Instance != null ? Instance.Id : 0; }
    }

    [DomainElementInstanceProperty]
    public long Version
    {
        get { return Instance != null ? Instance.Version : 0; }
    }

    [DomainElementInstanceProperty]
    public string Name
    {
        get { return Instance.Name; }
        set { Instance.Name = value; }
    }

    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
    {
        get { return Instance.StereoType; }
        set { Instance.StereoType = value; }
    }

    /// <summary>
    /// The collection is read-only to callers. Properties are added or removed only through the two
    /// methods below, which forward straight to the entity.
    /// </summary>
    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
        get { return Instance.AllProperties; }
    }

    public void AddItemToAllProperties(IProperty item)
    {
        Instance.AddItemToAllProperties(item);
    }

    public void RemoveItemFromAllProperties(IProperty item)
    {
        Instance.RemoveItemFromAllProperties(item);
    }
    #endregion

    #region Nodes
    /// <summary>
    /// Each call scans ChildDiagramElements and builds new PlannedSystemNode wrappers, so two reads
    /// give equal content but different wrapper objects. Adding to or clearing the returned list
    /// does not change the diagram.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode")]
    public virtual IList<PlannedSystemNode> PlannedSystemNodes
    {
        get
        {
            // The list is returned empty rather than null when there is no entity, so callers can
            // iterate without a null check.
            IList<PlannedSystemNode> wrappers = new List<PlannedSystemNode>();
            if (Instance == null) return wrappers;

            // OfType drops any child that is not an IAbstractDiagramNode before the name test. An
            // edge that carries a node's subtype name is never wrapped here; matching is exact and
            // case-sensitive.
            foreach (IAbstractDiagramNode instance in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.PlannedSystemNode"))
            {
                wrappers.Add(new PlannedSystemNode(RiaSession, instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Works like PlannedSystemNodes, but keeps only children tagged with the
    /// SystemContextElementNode subtype name.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode")]
    public virtual IList<SystemContextElementNode> SystemContextElementNodes
    {
        get
        {
            IList<SystemContextElementNode> wrappers = new List<SystemContextElementNode>();
            if (Instance == null) return wrappers;

            foreach (IAbstractDiagramNode instance in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode"))
            {
                wrappers.Add(new SystemContextElementNode(RiaSession, instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Works like the getters above, but for children tagged as SystemContextRuleNode.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode")]
    public virtual IList<SystemContextRuleNode> SystemContextRuleNodes
    {
        get
        {
            IList<SystemContextRuleNode> wrappers = new List<SystemContextRuleNode>();
            if (Instance == null) return wrappers;

            foreach (IAbstractDiagramNode instance in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode"))
            {
                wrappers.Add(new SystemContextRuleNode(RiaSession, instance));
            }
            return wrappers;
        }
    }
    #endregion

    #region Edges
    /// <summary>
    /// Edges are selected through IAbstractDiagramEdge instead of the node interface, then matched
    /// on the ContextElementLink subtype name. The property name differs from the wrapped type's
    /// name.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink")]
    public virtual IList<ContextElementLink> SystemContextLinks
    {
        get
        {
            IList<ContextElementLink> wrappers = new List<ContextElementLink>();
            if (Instance == null) return wrappers;

            foreach (IAbstractDiagramEdge instance in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementLink"))
            {
                wrappers.Add(new ContextElementLink(RiaSession, instance));
            }
            return wrappers;
        }
    }
    #endregion

    #region Roles

    /// <summary>
    /// Reads and writes Instance.Parent, the same field ParentAsPattern uses. Assigning a package
    /// replaces a pattern owner, and the reverse is also true.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual IPackage Package
    {
        get
        {
            if (Instance == null) return null;

            return Instance.GetParentAs<IPackage>();
        }
        set
        {
            if (Instance == null) return;

            // Null clears the parent. Otherwise Parent is written only when it is unset or not
            // Equal to the new value, so assigning the current owner again leaves Parent
            // untouched.
            if (value == null)
                Instance.Parent = null;
            else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                Instance.Parent = value;
        }
    }
	
	/// <summary>
	/// Another edge filter over ChildDiagramElements, for ContextRuleApplicationLink-tagged edges.
	/// </summary>
	[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink")]
    public virtual IList<ContextRuleApplicationLink> ContextRuleApplicationLinks
    {
        get
        {
            IList<ContextRuleApplicationLink> wrappers = new List<ContextRuleApplicationLink>();
            if (Instance == null) return wrappers;

            foreach (IAbstractDiagramEdge instance in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextRuleApplicationLink"))
            {
                wrappers.Add(new ContextRuleApplicationLink(RiaSession, instance));
            }
            return wrappers;
        }
    }
	
	/// <summary>
	/// Same edge pattern, for ContextElementRuleApplicationLink-tagged edges.
	/// </summary>
	[Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink")]
    public virtual IList<ContextElementRuleApplicationLink> ContextElementRuleApplicationLinks
    {
        get
        {
            IList<ContextElementRuleApplicationLink> wrappers = new List<ContextElementRuleApplicationLink>();
            if (Instance == null) return wrappers;

            foreach (IAbstractDiagramEdge instance in Instance.ChildDiagramElements.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplicationLink"))
            {
                wrappers.Add(new ContextElementRuleApplicationLink(RiaSession, instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Reads Clients, the dependency relationships, rather than child diagram elements, and keeps
    /// IDomainDependency entries tagged as SystemContextDiagramReference.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference")]
    public virtual IList<SystemContextDiagramReference> SystemContextDiagramReferences
    {
        get
        {
            IList<SystemContextDiagramReference> wrappers = new List<SystemContextDiagramReference>();
            if (Instance == null) return wrappers;

            foreach (IDomainDependency instance in Instance.Clients.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramReference"))
            {
                wrappers.Add(new SystemContextDiagramReference(RiaSession, instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// The ActorNode wrapper type belongs to another component, so it is returned as
    /// IDomainEntityWrapper. EntityService.GetWrapperInstance builds each wrapper from the
    /// type-name string instead of a direct constructor.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode")]
    public virtual IList<IDomainEntityWrapper> ActorNodes
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();

            // The null-conditional read covers both a missing entity and a null child list, and
            // either case yields the empty list.
            IEnumerable<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramNode instance in pIin.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode"))
            {
                // The type name passed here must match the one in the filter above, so each entity
                // is wrapped as the type it was selected by.
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode", instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Cross-component edge lookup, built the same way as ActorNodes, for ContextActorLink-tagged
    /// edges.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink")]
    public virtual IList<IDomainEntityWrapper> ContextActorLinks
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();

            IEnumerable<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramEdge instance in pIin.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ContextActorLink", instance));
            }
            return wrappers;
        }
    }
    #endregion

    #region ApplyMethods
    /// <summary>
    /// ValidationMethods can be added by calling the "AddValidationMethod" method.
    /// </summary>
    public override string Validate()
    {
        // With no hooks registered, the result is an empty string, the same as when every hook
        // returns an empty message.
        if (ValidationMethod != null)
        {
            String lErrorMessage = String.Empty;
            // GetInvocationList returns the chain in registration order. Each hook runs once per
            // registration, so adding the same method twice runs it twice.
            foreach (Func<RiaSession, SystemContextDiagram, String> lValidationMethod in ValidationMethod.GetInvocationList())
            {
                // A newline goes in front only when text has already been collected. For hooks
                // returning "A" then "B" the result is "A", newline, "B". For "" then "B" it is
                // "B". For "A" then "" it is "A" followed by a trailing newline.
                lErrorMessage += (String.IsNullOrEmpty(lErrorMessage) ? "" : System.Environment.NewLine) + lValidationMethod(RiaSession, this);
            }
            return lErrorMessage;
        }
        return string.Empty;
    }

    /// <summary>
    /// Static, so a single chain is shared by every SystemContextDiagram in the process regardless
    /// of session. The session arrives as the first hook argument instead.
    /// </summary>
    private static Func<RiaSession, SystemContextDiagram, string> _validationMethod;

    public static Func<RiaSession, SystemContextDiagram, string> ValidationMethod
    {
        get { return _validationMethod; }
        private set 
        { 
            // The private setter is reached only through the Add and Remove methods. The exchange
            // writes the new chain reference atomically.
            System.Threading.Interlocked.Exchange(ref _validationMethod, value); 
        }
    }

    /// <summary>
    /// UpdatedMethods can be added by calling the "AddUpdatedMethod" method.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
        // Runs every registered update hook in order with the changed property's name. A hook that
        // throws stops the hooks after it.
        if (UpdatedMethod != null)
            UpdatedMethod(RiaSession, this, propertyName);
    }

    private static Action<RiaSession, SystemContextDiagram, string> _updatedMethod;

    public static Action<RiaSession, SystemContextDiagram, string> UpdatedMethod
    {
        get { return _updatedMethod; }
        private set 
        { 
            System.Threading.Interlocked.Exchange(ref _updatedMethod, value); 
        }
    }

    /// <summary>
    /// DeletedMethods can be added by calling the "AddDeletedMethod" method.
    /// </summary>
    public override void EntityDeleted()
    {
        // Runs the shared delete chain with this wrapper, whose Instance is still reachable inside
        // the hooks.
        if (DeletedMethod != null)
            DeletedMethod(RiaSession, this);
    }
	
	private static Action<RiaSession, SystemContextDiagram> _deletedMethod;
    public static Action<RiaSession, SystemContextDiagram> DeletedMethod
    {
        get { return _deletedMethod; }
        private set 
        {
            System.Threading.Interlocked.Exchange(ref _deletedMethod, value);
        }
    }
    #endregion

    #region AddRemoveMethods
    public static void AddValidationMethod(Func<RiaSession, SystemContextDiagram, String> validationMethod)
    {
        // Delegate.Combine returns the new delegate when the chain is null, so the first
        // registration just becomes the chain. A null argument leaves the chain unchanged.
        ValidationMethod = (Func<RiaSession, SystemContextDiagram, String>)Delegate.Combine(ValidationMethod, validationMethod);
    }

    public static void RemoveValidationMethod(Func<RiaSession, SystemContextDiagram, String> validationMethod)
    {
        // Delegate.Remove takes out the last matching registration. Removing the only one makes
        // the chain null, which the invoking methods treat as "no hooks".
        ValidationMethod = (Func<RiaSession, SystemContextDiagram, String>)Delegate.Remove(ValidationMethod, validationMethod);
    }

    public static void AddUpdatedMethod(Action<RiaSession, SystemContextDiagram, string> updatedMethod)
    {
        UpdatedMethod = (Action<RiaSession, SystemContextDiagram, string>)Delegate.Combine(UpdatedMethod, updatedMethod);
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, SystemContextDiagram, string> updatedMethod)
    {
        UpdatedMethod = (Action<RiaSession, SystemContextDiagram, string>)Delegate.Remove(UpdatedMethod, updatedMethod);
    }

    /// <summary>
    /// SavedMethods can be added by calling the "AddSavedMethod" method.
    /// </summary>
    public override void EntitySaved()
    {
        // Runs the shared save chain for this wrapper, with the same single-chain rules as the
        // other hooks.
        if (SavedMethod != null)
            SavedMethod(RiaSession, this);
    }

    private static Action<RiaSession, SystemContextDiagram> _savedMethod;

    public static Action<RiaSession, SystemContextDiagram> SavedMethod
    {
        get { return _savedMethod; }
        private set 
        { 
            System.Threading.Interlocked.Exchange(ref _savedMethod, value); 
        }
    }

    /// <summary>
    /// Registration follows the same Combine/Remove pattern as the validation hooks.
    /// </summary>
    public static void AddSavedMethod(Action<RiaSession, SystemContextDiagram> savedMethod)
    {
        SavedMethod = (Action<RiaSession, SystemContextDiagram>)Delegate.Combine(SavedMethod, savedMethod);
    }

    public static void RemoveSavedMethod(Action<RiaSession, SystemContextDiagram> savedMethod)
    {
        SavedMethod = (Action<RiaSession, SystemContextDiagram>)Delegate.Remove(SavedMethod, savedMethod);
    }

    public static void AddDeletedMethod(Action<RiaSession, SystemContextDiagram> deletedMethod)
    {
        DeletedMethod = (Action<RiaSession, SystemContextDiagram>)Delegate.Combine(DeletedMethod, deletedMethod);
    }

    public static void RemoveDeletedMethod(Action<RiaSession, SystemContextDiagram> deletedMethod)
    {
        DeletedMethod = (Action<RiaSession, SystemContextDiagram>)Delegate.Remove(DeletedMethod, deletedMethod);
    }
    #endregion

    #region NavigationProperties
    /// <summary>
    /// Cross-component edge lookup for ExplainsLink-tagged edges, returned as generic wrappers.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink")]
    public virtual IList<IDomainEntityWrapper> ExplainsLinks
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();

            IEnumerable<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramEdge instance in pIin.OfType<IAbstractDiagramEdge>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.ExplainsLink", instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Cross-component node lookup for NoteNode-tagged children.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode")]
    public virtual IList<IDomainEntityWrapper> NoteNodes
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();

            IEnumerable<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramNode instance in pIin.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.DiagramComponent.DiagramEntityWrappers.NoteNode", instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Looks for the same subtype as SystemContextDiagramNodes but in ChildDiagramElements; that
    /// property reads DiagramElements instead.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")]
    public virtual IList<SystemContextDiagramNode> ChildSystemContextDiagramNodes
    {
        get
        {
            IList<SystemContextDiagramNode> wrappers = new List<SystemContextDiagramNode>();
            if (Instance == null) return wrappers;

            foreach (IAbstractDiagramNode instance in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
            {
                wrappers.Add(new SystemContextDiagramNode(RiaSession, instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Shares Instance.Parent with Package and uses the same write-only-if-different rule, but
    /// reads the owner as a Pattern.
    /// </summary>
    [Subsets(typeof(IElement), "Owner")]
    public virtual Pattern ParentAsPattern
    {
        get
        {
            if (Instance == null) return null;

            return Instance.GetParentAs<Pattern>();
        }
        set
        {
            if (Instance == null) return;

            if (value == null)
                Instance.Parent = null;
            else if (Instance.Parent == null || !Instance.Parent.Equals(value))
                Instance.Parent = value;
        }
    }

    /// <summary>
    /// Scans Clients, as SystemContextDiagramReferences does, keeping dependencies tagged as
    /// ViewGroupReferenceItem and wrapping them through EntityService by name.
    /// </summary>
    [Subsets(typeof(IElement), "Clients", "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem")]
    public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();
            
            ReadOnlyCollection<IDependsRelationship> pIin = Instance?.Clients;
            if (pIin == null) return wrappers;

            foreach (IDomainDependency instance in pIin.OfType<IDomainDependency>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem", instance));
            }
            return wrappers;
        }
    }
    #endregion


    #region EntityLifeCycle

    /// <summary>
    /// Another static chain shared across all instances, fed by the Add and Remove pair below.
    /// </summary>
    private static Action<RiaSession, SystemContextDiagram> _entityLifecycleUpdatedMethod;

    public static Action<RiaSession, SystemContextDiagram> EntityLifecycleUpdatedMethod
    {
        get { return _entityLifecycleUpdatedMethod; }
        private set { System.Threading.Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value); }
    }

    /// <summary>
    /// EntityLifecycleUpdatedMethods can be added by calling the "AddEntityLifecycleUpdatedMethod" method.
    /// </summary>
    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextDiagram> entityLifecycleUpdatedMethod)
    {
        EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextDiagram>)Delegate.Combine(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, SystemContextDiagram> entityLifecycleUpdatedMethod)
    {
        EntityLifecycleUpdatedMethod = (Action<RiaSession, SystemContextDiagram>)Delegate.Remove(EntityLifecycleUpdatedMethod, entityLifecycleUpdatedMethod);
    }

    /// <summary>
    /// Runs the lifecycle chain with this wrapper; with nothing registered it does nothing.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
        if (EntityLifecycleUpdatedMethod != null)
            EntityLifecycleUpdatedMethod(RiaSession, this);
    }

    #endregion

    /// <summary>
    /// Runs the same UpdatedMethod chain as EntityUpdated, reading the chain once through the
    /// null-conditional call.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
        UpdatedMethod?.Invoke(RiaSession, this, propertyName);
    }

    #region DiagramElementProperties

    /// <summary>
    /// Wraps Instance.SemanticElement. The setter follows the same rules as the owner setters: null
    /// clears it, and a value Equal to the current one is not written again.
    /// </summary>
    [Subsets(typeof(IDiagramElement), "SemanticElement")]
    public virtual IElement DiagramContext
    {
        get
        {
            if (Instance == null) return null;

            return Instance.GetSemanticElementAs<IElement>();
        }
        set
        {
            if (Instance == null) return;

            if (value == null)
                Instance.SemanticElement = null;
            else if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
                Instance.SemanticElement = value;
        }
    }

    /// <summary>
    /// Cross-component node lookup for RequirementDiagramNode-tagged children.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode")]
    public virtual IList<IDomainEntityWrapper> ChildRequirementDiagramNodes
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();
            
            ReadOnlyCollection<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramNode instance in pIin.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementDiagramNode", instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Same generic node lookup, for RequirementBlockDiagramNode-tagged children.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode")]
    public virtual IList<IDomainEntityWrapper> ChildReqBlockDiagramNodes
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();
            
            ReadOnlyCollection<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramNode instance in pIin.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementBlockDiagramNode", instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Same generic node lookup, for RequirementPackageDiagramNode-tagged children.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode")]
    public virtual IList<IDomainEntityWrapper> ChildReqPackageDiagramNodes
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();
            
            ReadOnlyCollection<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramNode instance in pIin.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.RequirementPackageDiagramNode", instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Same generic node lookup, for RequirementClassDiagramNode-tagged children.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")]
    public virtual IList<IDomainEntityWrapper> ChildReqClassDiagramNodes
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();
            
            ReadOnlyCollection<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramNode instance in pIin.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode", instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Same generic node lookup, for RequirementUseCaseDiagramNode-tagged children.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode")]
    public virtual IList<IDomainEntityWrapper> ChildReqUseCaseDiagramNodes
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();
            
            ReadOnlyCollection<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramNode instance in pIin.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.RequirementUseCaseDiagramNode", instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Same generic node lookup, for RequirementInternalBlockDiagramNode-tagged children.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode")]
    public virtual IList<IDomainEntityWrapper> ChildReqInternalBlockDiagramNodes
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();
            
            ReadOnlyCollection<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramNode instance in pIin.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.BlockComponent.BlockEntityWrappers.RequirementInternalBlockDiagramNode", instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// GoalDiagramNode belongs to this component, so each match is wrapped directly with its
    /// constructor and a typed list comes back.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode")]
    public virtual IList<GoalDiagramNode> ChildGoalDiagramNodes
    {
        get
        {
            IList<GoalDiagramNode> wrappers = new List<GoalDiagramNode>();
            if (Instance == null) return wrappers;

            foreach (IAbstractDiagramNode instance in Instance.ChildDiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagramNode"))
            {
                wrappers.Add(new GoalDiagramNode(RiaSession, instance));
            }
            return wrappers;
        }
    }

    /// <summary>
    /// Cross-component node lookup for ActivityDiagramNode-tagged children, resolved by name
    /// through EntityService.
    /// </summary>
    [Subsets(typeof(IElement), "ChildDiagramElements", "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode")]
    public virtual IList<IDomainEntityWrapper> ChildActivityDiagramNodes
    {
        get
        {
            IList<IDomainEntityWrapper> wrappers = new List<IDomainEntityWrapper>();

            IEnumerable<IDiagramElement> pIin = Instance?.ChildDiagramElements;
            if (pIin == null) return wrappers;

            foreach (IAbstractDiagramNode instance in pIin.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode"))
            {
                wrappers.Add(EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.ModelActivityComponent.ModelActivityEntityWrappers.ActivityDiagramNode", instance));
            }
            return wrappers;
        }
    }
    #endregion
    
    /// <summary>
    /// Reads Instance.DiagramElements rather than ChildDiagramElements, so its result can differ
    /// from ChildSystemContextDiagramNodes even though both match the same subtype name.
    /// </summary>
    [Subsets(typeof(IElement), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode")]
    public virtual IList<SystemContextDiagramNode> SystemContextDiagramNodes
    {
        get
        {
            IList<SystemContextDiagramNode> wrappers = new List<SystemContextDiagramNode>();
            if (Instance == null) return wrappers;

            foreach (IAbstractDiagramNode instance in Instance.DiagramElements.OfType<IAbstractDiagramNode>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagramNode"))
            {
                wrappers.Add(new SystemContextDiagramNode(RiaSession, instance));
            }
            return wrappers;
        }
    }
}
