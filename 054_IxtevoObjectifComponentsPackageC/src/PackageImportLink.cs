/*
 * Wraps a diagram edge entity as a typed package-import link, exposing the edge's semantic
 * element, source and target nodes, owning diagram, common node and topmost shared part as typed
 * wrapper objects. Getters read related entities from the wrapped Instance and return a wrapper
 * only when the entity's SubtypeName equals the expected wrapper's name string; otherwise they
 * return null. Setters write the underlying entity back onto Instance. Static delegate slots,
 * shared by every PackageImportLink, hold validation, update, save, delete and lifecycle hooks.
 * These are registered through the Add/Remove methods and called by the overridden lifecycle
 * methods with the session and this wrapper.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;

namespace Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers{
/// <summary>
/// The attribute links this wrapper class to the IAbstractDiagramEdge entity type that Instance
/// holds.
/// </summary>
[DomainEntityWrapper(typeof(IAbstractDiagramEdge))]
public class PackageImportLink : AbstractDomainEntityWrapper{
    /// <summary>
    /// The session is used by the getters to look up related entities by Id, is handed to every
    /// wrapper created here, and is passed as the first argument to every hook.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }
    /// <summary>
    /// The underlying edge entity. It is written only by the constructors, and every property below
    /// reads or writes through it.
    /// </summary>
    public IAbstractDiagramEdge Instance { get; private set; }

    [DomainElementInstanceProperty]
    public long Id
    {
        // Returns 0 when there is no instance; Version below follows the same rule.
        get { return Instance == null ? 0 : Instance.Id; }
    }
    [DomainElementInstanceProperty]
    public long Version
    {
        get { return Instance == null ? 0 : Instance.Version; }
    }

    /// <summary>
    /// Wraps an existing edge. Both arguments are required, and null for either throws
    /// ArgumentNullException before any state is set.
    /// </summary>
    public PackageImportLink(RiaSession session, IAbstractDiagramEdge instance)
    {
        if (session == null) throw new ArgumentNullException("session");
        if (instance == null) throw new ArgumentNullException("instance");
        RiaSession = session;
        // Stores the entity returned by EntityService.UnproxyEntity for this session, not
        // necessarily the object passed in.
        Instance   = EntityService.UnproxyEntity<IAbstractDiagramEdge>(session, instance);
    }

    /// <summary>
    /// Use this constructor for a new entity i.e. if no data has been loaded from the server before.
    /// </summary>
    public PackageImportLink(RiaSession session)
    {
        if (session == null) throw new ArgumentNullException("session");
        RiaSession = session;
        // Creates a fresh, unloaded edge entity for a link that does not yet exist on the server.
        Instance   = new IAbstractDiagramEdge();
        // Tags the new edge with this wrapper's full name, the same kind of SubtypeName string
        // that the getters here compare against for related entities.
        Instance.SubtypeName = "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportLink";
    }

    [Subsets(typeof(IDiagramElement), "SemanticElement")]
    public virtual Ixtevo.Objectif.Components.EntityComponent.Entities.Import PackageImport
    {
        // Reads the edge's semantic element through GetSemanticElementAs, typed as an Import.
        get { return Instance == null ? null : Instance.GetSemanticElementAs<Ixtevo.Objectif.Components.EntityComponent.Entities.Import>(); }
        set
        {
            if (Instance == null) return;
            if (value == null)
            {
                Instance.SemanticElement = null;
                return;
            }
            // Assigns only when the current element is null or not equal to the new one, so
            // setting the same value leaves the property as it is.
            if (Instance.SemanticElement == null || !Instance.SemanticElement.Equals(value))
            {
                Instance.SemanticElement = value;
            }
        }
    }
    /// <summary>
    /// Resolves the edge's Source into a PackageNode wrapper, or null when there is no source or it
    /// is another kind of node.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode SourceNode
    {
        get
        {
            IDiagramElement diagramElement = Instance == null ? null : Instance.Source;
            if (diagramElement == null) return null;
            IAbstractDiagramNode t = diagramElement as IAbstractDiagramNode;
            // If Source is not already an IAbstractDiagramNode, it is fetched by Id through the
            // session. For example, a plain element with Id 42 leads to QueryEntity(RiaSession,
            // 42).
            if (t == null)
            {
                t = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, diagramElement.Id);
            }
            // A node whose SubtypeName differs, or a lookup that finds nothing, yields null rather
            // than an exception.
            if (t != null && t.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
            {
                // Each read builds a new wrapper, so two reads give distinct PackageNode objects
                // around the same node entity.
                return new Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode(RiaSession, t);
            }
            return null;
        }
        set
        {
            if (Instance == null) return;
            if (value == null)
            {
                Instance.Source = null;
                return;
            }
            // Compares against and stores value.Instance, the node entity inside the wrapper, not
            // the wrapper itself.
            if (Instance.Source == null || !Instance.Source.Equals(value.Instance))
            {
                Instance.Source = value.Instance;
            }
        }
    }

    /// <summary>
    /// Mirrors SourceNode exactly, but works on Instance.Target.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode TargetNode
    {
        get
        {
            IDiagramElement diagramElement = Instance == null ? null : Instance.Target;
            if (diagramElement == null) return null;
            IAbstractDiagramNode t = diagramElement as IAbstractDiagramNode;
            if (t == null)
            {
                t = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, diagramElement.Id);
            }
            if (t != null && t.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
            {
                return new Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode(RiaSession, t);
            }
            return null;
        }
        set
        {
            if (Instance == null) return;
            if (value == null)
            {
                Instance.Target = null;
                return;
            }
            if (Instance.Target == null || !Instance.Target.Equals(value.Instance))
            {
                Instance.Target = value.Instance;
            }
        }
    }

    [Subsets(typeof(IElement), "Owner", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")]
    public virtual Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram PackageDiagram
    {
        get
        {
            // The owning diagram comes from GetParentAs. Unlike the node getters, there is no
            // fallback query by Id here.
            IAbstractDiagram t = Instance == null ? null : Instance.GetParentAs<IAbstractDiagram>();
            if (t != null && t.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram")
            {
                return new Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageDiagram(RiaSession, t);
            }
            return null;
        }
        set
        {
            if (Instance == null) return;
            if (value == null)
            {
                Instance.Parent = null;
                return;
            }
            // Writes the diagram entity as the edge's Parent, skipping the write when it is
            // already equal.
            if (Instance.Parent == null || !Instance.Parent.Equals(value.Instance))
            {
                Instance.Parent = value.Instance;
            }
        }
    }

    /// <summary>
    /// Hands out the raw edge entity rather than this wrapper.
    /// </summary>
    public override object GetInstance()
    {
        return Instance;
    }

    /// <summary>
    /// These state flags are read directly from Instance, with no null check.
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

    /// <summary>
    /// Resolves CommonElement into a PackageNode using the same lookup-then-subtype-check steps as
    /// SourceNode.
    /// </summary>
    public virtual Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode CommonPackageNode
    {
        get
        {
            IDiagramElement diagramElement = Instance == null ? null : Instance.CommonElement;
            if (diagramElement == null) return null;
            IAbstractDiagramNode t = diagramElement as IAbstractDiagramNode;
            if (t == null)
            {
                t = EntityService.QueryEntity<IAbstractDiagramNode>(RiaSession, diagramElement.Id);
            }
            if (t != null && t.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode")
            {
                return new Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageNode(RiaSession, t);
            }
            return null;
        }
        set
        {
            if (Instance == null) return;
            if (value == null)
            {
                Instance.CommonElement = null;
                return;
            }
            if (Instance.CommonElement == null || !Instance.CommonElement.Equals(value.Instance))
            {
                Instance.CommonElement = value.Instance;
            }
        }
    }

    /// <summary>
    /// Exposes the edge's topmost shared part as a PackageImportSharedPart wrapper when its
    /// SubtypeName matches.
    /// </summary>
    [Subsets(typeof(IAbstractDiagramEdge), "TopmostSharedPart", "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart")]
    public virtual Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart TopmostImportSharedPart
    {
        get
        {
            IAbstractSharedEdgePart diagramElement = Instance == null ? null : Instance.TopmostSharedPart;
            if (diagramElement == null) return null;
            IAbstractSharedEdgePart t = diagramElement as IAbstractSharedEdgePart;
            if (t == null)
            {
                t = EntityService.QueryEntity<IAbstractSharedEdgePart>(RiaSession, diagramElement.Id);
            }
            if (t != null && t.SubtypeName == "Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart")
            {
                return new Ixtevo.Objectif.Components.PackageComponent.PackageEntityWrappers.PackageImportSharedPart(RiaSession, t);
            }
            return null;
        }
        set
        {
            if (Instance == null) return;
            // Clearing detaches the current top part by setting that part's MultiEdge to null. The
            // edge's own TopmostSharedPart is never written in this setter.
            if (value == null)
            {
                if (Instance.TopmostSharedPart != null) Instance.TopmostSharedPart.MultiEdge = null;
                return;
            }
            if (Instance.TopmostSharedPart == null || !Instance.TopmostSharedPart.Equals(value.Instance))
            {
                // Attaching is done from the part's side: the new part's MultiEdge is pointed at
                // this edge, and nothing is assigned to TopmostSharedPart here.
                value.Instance.MultiEdge = Instance;
            }
        }
    }

    [DomainElementInstanceProperty]
    public string Name
    {
        // Name, StereoType and the property list pass straight through to Instance, with no null
        // guard.
        get { return Instance.Name;  }
        set { Instance.Name = value; }
    }

    [Subsets(typeof(IElement), "StereoType")]
    public IStereoType StereoType
    {
        get { return Instance.StereoType;  }
        set { Instance.StereoType = value; }
    }

    [Subsets(typeof(IElement), "AllProperties")]
    public ReadOnlyCollection<IProperty> AllProperties
    {
        // The collection is read-only; changes go through the add and remove methods below, which
        // delegate to Instance.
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

    /// <summary>
    /// Runs every registered validator and joins their non-empty messages. An empty result means no
    /// validator reported a problem, or none is registered.
    /// </summary>
    public override string Validate()
    {
        if (ValidationMethod != null)
        {
            string errorMessages = string.Empty;

            // GetInvocationList lets each handler be called separately. Invoking the multicast
            // delegate directly would return only the last handler's message.
            foreach (Func<RiaSession, PackageImportLink, string> validationMethod in
                ValidationMethod.GetInvocationList().Cast<Func<RiaSession, PackageImportLink, string>>())
            {
                string message = validationMethod(RiaSession, this);
                if (string.IsNullOrEmpty(message)) continue;
                // Messages are separated by Environment.NewLine with no leading separator. For
                // example, validators returning "A", "" and "B" give "A", a newline, then "B".
                errorMessages += (string.IsNullOrEmpty(errorMessages) ? "" : Environment.NewLine) + message;
            }

            return errorMessages;
        }

        return string.Empty;
    }

    /// <summary>
    /// Static, so one validator chain applies to every PackageImportLink in every session.
    /// </summary>
    private static Func<RiaSession, PackageImportLink, string> _validationMethod;

    public static Func<RiaSession, PackageImportLink, string> ValidationMethod
    {
        get { return _validationMethod; }
        // The setter is private; the only writers are AddValidationMethod and
        // RemoveValidationMethod, which combine or remove delegates and store the result here.
        private set { Interlocked.Exchange(ref _validationMethod, value); }
    }

    /// <summary>
    /// Forwards the name of the changed property to every registered update handler.
    /// </summary>
    public override void EntityUpdated(string propertyName)
    {
        if (UpdatedMethod != null)
        {
            UpdatedMethod(RiaSession, this, propertyName);
        }
    }

    private static Action<RiaSession, PackageImportLink, string> _updatedMethod;

    public static Action<RiaSession, PackageImportLink, string> UpdatedMethod
    {
        get { return _updatedMethod; }
        private set { Interlocked.Exchange(ref _updatedMethod, value); }
    }

    public override void EntityDeleted()
    {
        if (DeletedMethod != null)
        {
            DeletedMethod(RiaSession, this);
        }
    }

    private static Action<RiaSession, PackageImportLink> _deletedMethod;

    public static Action<RiaSession, PackageImportLink> DeletedMethod
    {
        get { return _deletedMethod; }
        private set { Interlocked.Exchange(ref _deletedMethod, value); }
    }

    /// <summary>
    /// Delegates are combined with +=, so adding the same method twice makes it run twice. A single
    /// removal with -= takes out only its last occurrence.
    /// </summary>
    public static void AddValidationMethod(Func<RiaSession, PackageImportLink, string> validationMethod)
    {
        ValidationMethod += validationMethod;
    }

    public static void RemoveValidationMethod(Func<RiaSession, PackageImportLink, string> validationMethod)
    {
        ValidationMethod -= validationMethod;
    }

    public static void AddUpdatedMethod(Action<RiaSession, PackageImportLink, string> updatedMethod)
    {
        UpdatedMethod += updatedMethod;
    }

    public static void RemoveUpdatedMethod(Action<RiaSession, PackageImportLink, string> updatedMethod)
    {
        UpdatedMethod -= updatedMethod;
    }

    /// <summary>
    /// Notifies the save handlers with the session and this wrapper, and does nothing if none are
    /// registered.
    /// </summary>
    public override void EntitySaved()
    {
        if (SavedMethod != null)
        {
            SavedMethod(RiaSession, this);
        }
    }

    private static Action<RiaSession, PackageImportLink> _savedMethod;

    public static Action<RiaSession, PackageImportLink> SavedMethod
    {
        get { return _savedMethod; }
        private set { Interlocked.Exchange(ref _savedMethod, value);  }
    }

    public static void AddSavedMethod(Action<RiaSession, PackageImportLink> savedMethod)
    {
        SavedMethod += savedMethod;
    }

    public static void RemoveSavedMethod(Action<RiaSession, PackageImportLink> savedMethod)
    {
        SavedMethod -= savedMethod;
    }

    public static void AddDeletedMethod(Action<RiaSession, PackageImportLink> deletedMethod)
    {
        DeletedMethod += deletedMethod;
    }

    public static void RemoveDeletedMethod(Action<RiaSession, PackageImportLink> deletedMethod)
    {
        DeletedMethod -= deletedMethod;
    }

    /// <summary>
    /// A separate hook chain for lifecycle changes; its handlers receive no property name.
    /// </summary>
    private static Action<RiaSession, PackageImportLink> _entityLifecycleUpdatedMethod;

    public static Action<RiaSession, PackageImportLink> EntityLifecycleUpdatedMethod
    {
        get { return _entityLifecycleUpdatedMethod; }
        private set
        {
            Interlocked.Exchange(ref _entityLifecycleUpdatedMethod, value);
        }
    }

    public static void AddEntityLifecycleUpdatedMethod(Action<RiaSession, PackageImportLink> entityLifecycleUpdatedMethod)
    {
        EntityLifecycleUpdatedMethod += entityLifecycleUpdatedMethod;
    }

    public static void RemoveEntityLifecycleUpdatedMethod(Action<RiaSession, PackageImportLink> entityLifecycleUpdatedMethod)
    {
        EntityLifecycleUpdatedMethod -= entityLifecycleUpdatedMethod;
    }

    /// <summary>
    /// Calls the lifecycle handlers, if any, after the entity's lifecycle state is reported as
    /// changed.
    /// </summary>
    public override void EntityLifecycleUpdated()
    {
        if (EntityLifecycleUpdatedMethod != null)
        {
            EntityLifecycleUpdatedMethod(RiaSession, this);
        }
    }

    /// <summary>
    /// Calls the same UpdatedMethod chain as EntityUpdated, with the given property name.
    /// </summary>
    public override void InvokeUpdatedMethods(string propertyName)
    {
        if (UpdatedMethod != null)
        {
            UpdatedMethod(RiaSession, this, propertyName);
        }
    }

}

}
