/*
 * Wraps an abstract diagram edge revision so it can be read as an actor generalization link, with
 * its typed neighbours resolved on demand. The constructor stores a non-null session and edge
 * revision, and the simple properties read straight through to that edge. The relation getters
 * each take a related element from the edge, cast it to the needed interface, and otherwise
 * re-query the session by the element's id and revision point. Diagram and node relations also
 * check the stored subtype name, so only a matching element gets a wrapper and anything else
 * yields null.
 */
namespace Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions
{
#region Using Directives
using System;
using System.Collections.ObjectModel;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions;
using Ixtevo.RiaFramework.RiaServices;
#endregion

#region Class Definition
/// <summary>
/// EntityRevision wrapper class for ActorGeneralizationLink.
/// </summary>
[RevisionOfDomainEntityWrapper(typeof(ActorGeneralizationLink))]
[DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
public class ActorGeneralizationLinkRevision : AbstractDomainEntityWrapperRevision
{
    #region Properties
    /// <summary>
    /// Kept only so the relation getters can re-query related elements lazily; never null after
    /// construction.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Never null once constructed, because the constructor rejects null and the setter is private,
    /// so the getters below that dereference it directly stay valid.
    /// </summary>
    public IAbstractDiagramEdgeRevision Instance { get; private set; }

    [DomainElementInstanceProperty]
    public long Id
    {
        get { return Instance != null ? Instance.Id : 0; }
    }

    [DomainElementInstanceProperty]
    public long Version
    {
        get { return Instance != null ? Instance.Version : 0; }
    }

    /// <summary>
    /// Returns the wrapped revision itself, the same object exposed by Instance.
    /// </summary>
    public override Object GetInstance()
    {
        return Instance;
    }

    [DomainElementInstanceProperty]
    public string Name
    {
        get { return this.Instance.Name; }
    }

    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType
    {
        get { return this.Instance.StereoType; }
    }

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties
    {
        get { return this.Instance.AllProperties; }
    }

    #endregion

    #region Constructors
    /// <summary>
    /// Both arguments are required: a null session or instance throws ArgumentNullException before
    /// either is stored.
    /// </summary>
    public ActorGeneralizationLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
    {
        if (session == null)
            throw new ArgumentNullException("session");

        if (instance == null)
            throw new ArgumentNullException("instance");

        this.RiaSession = session;
        this.Instance = instance;
    }
    #endregion

    #region Relations
    [Subsets(typeof(IDiagramElementRevision), "SemanticElement")]
    public virtual IActorGeneralizationRevision ActorGeneralization
    {
        get
        {
            // Reads the edge's semantic element, which should be the actor generalization the link
            // draws.
            var entity = this.Instance?.SemanticElement;
            if (entity == null) { return null; }
            var actorGeneralizationRevision = entity as IActorGeneralizationRevision;
            if (actorGeneralizationRevision != null) { return actorGeneralizationRevision; }
            // The query passes the element's ContextRevisionPointId, so the lookup resolves the
            // same revision point rather than some other state.
            return this.RiaSession.QueryEntity<IActorGeneralizationRevision>(entity.Id, entity.ContextRevisionPointId);
        }
    }

    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
    public virtual UseCaseDiagramRevision UseCaseDiagram
    {
        get
        {
            var entity = this.Instance?.Parent;
            if (entity == null) { return null; }
            // The parent is the diagram that owns this edge.
            var abstractDiagramRevision = entity as IAbstractDiagramRevision;
            if (abstractDiagramRevision is null) { abstractDiagramRevision = this.RiaSession.QueryEntity<IAbstractDiagramRevision>(entity.Id, entity.ContextRevisionPointId); }
            // A parent diagram of another subtype returns null instead of a wrongly typed wrapper;
            // each call builds a new UseCaseDiagramRevision.
            if (abstractDiagramRevision != null && abstractDiagramRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram") return new UseCaseDiagramRevision(this.RiaSession, abstractDiagramRevision);
            return null;
        }
    }

    public virtual ActorNodeRevision SourceNode
    {
        get
        {
            // Same pattern as TargetNode: cast, else query, then require the ActorNode subtype.
            IDiagramElementRevision entity = this.Instance?.Source;
            if (entity == null) { return null; }
            var abstractDiagramNodeRevision = entity as IAbstractDiagramNodeRevision;
            if (abstractDiagramNodeRevision is null) { abstractDiagramNodeRevision = this.RiaSession.QueryEntity<IAbstractDiagramNodeRevision>(entity.Id, entity.ContextRevisionPointId); }
            // A source node of any other subtype gives null, and a fresh wrapper is created on
            // each access.
            if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode") return new ActorNodeRevision(this.RiaSession, abstractDiagramNodeRevision);
            return null;
        }
    }

    public virtual ActorNodeRevision TargetNode
    {
        get
        {
            IDiagramElementRevision entity = this.Instance?.Target;
            if (entity == null) { return null; }
            var abstractDiagramNodeRevision = entity as IAbstractDiagramNodeRevision;
            if (abstractDiagramNodeRevision is null) { abstractDiagramNodeRevision = this.RiaSession.QueryEntity<IAbstractDiagramNodeRevision>(entity.Id, entity.ContextRevisionPointId); }
            // An edge whose target is not an actor node yields null here, even though the edge
            // itself exists.
            if (abstractDiagramNodeRevision != null && abstractDiagramNodeRevision.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.ActorNode") return new ActorNodeRevision(this.RiaSession, abstractDiagramNodeRevision);
            return null;
        }
    }

    #endregion
}
#endregion
}
