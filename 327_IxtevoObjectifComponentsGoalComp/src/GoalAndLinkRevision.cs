/*
 * Wraps one revision of a diagram edge as a goal-and-link view and turns its related elements into
 * typed goal wrappers. The constructor stores a session and the underlying edge revision. Each
 * navigation property reads a related revision from that edge and, if it is not already the right
 * interface, loads it through EntityService by Id and revision point using the stored session. It
 * then returns a new wrapper only when the revision's SubtypeName names the matching goal wrapper
 * type, and null otherwise. No result is cached, so each read repeats the lookup.
 */
using System;
using System.Collections.ObjectModel;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
  /// <summary>
  /// The attributes pair this class with the GoalAndLink wrapper and declare
  /// IAbstractDiagramEdgeRevision as the revision it wraps, which is also the constructor's
  /// parameter type.
  /// </summary>
  [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndLink))]
  [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
  public class GoalAndLinkRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Kept for the EntityService fallback lookups in the navigation properties and handed on to
    /// every wrapper they create.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Set only by the constructor, which rejects null, so it is non-null for any constructed
    /// object; Name, StereoType and AllProperties read it without a check for that reason.
    /// </summary>
    public IAbstractDiagramEdgeRevision Instance { get; private set; }
    [DomainElementInstanceProperty()]
    public long Id { get { return Instance != null ? Instance.Id : 0; } }

    [DomainElementInstanceProperty()]
    public long Version { get { return Instance != null ? Instance.Version : 0; } }

    /// <summary>
    /// Returns the wrapped edge revision itself, not this wrapper.
    /// </summary>
    public override object GetInstance()
    {
      return Instance;
    }
    [DomainElementInstanceProperty()]
    public string Name { get { return Instance.Name; } }


    [Subsets(typeof(IElementRevision), "StereoType")]
    public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

    [Subsets(typeof(IElementRevision), "AllProperties")]
    public ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

    /// <summary>
    /// Both arguments are required; a null session or instance throws ArgumentNullException before
    /// any state is set.
    /// </summary>
    public GoalAndLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
    {
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");
      RiaSession = session;
      Instance = instance;
    }

    [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndRelationshipRevision")]
    public virtual GoalAndRelationshipRevision GoalAndRelationship
    {
      get
      {
        // SemanticElement is read through the IDiagramElementRevision view of the edge; an edge
        // with no semantic element gives null.
        IElementRevision instance = ((IDiagramElementRevision)Instance)?.SemanticElement;
        if (instance == null) return null;
        IDomainDependencyRevision instance1 = instance as IDomainDependencyRevision;
        // When the element is not already typed as a dependency revision, it is loaded by its Id
        // at the same ContextRevisionPointId, so the result stays within the same revision.
        if (instance1 == null)
          instance1 = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        // The subtype name must match exactly; a dependency whose SubtypeName names any other
        // wrapper, or a failed lookup, yields null rather than a mistyped wrapper.
        if (instance1 == null || instance1.SubtypeName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship") return null;
        // A fresh wrapper is built on every read, so two reads return different objects over the
        // same revision.
        return new GoalAndRelationshipRevision(RiaSession, instance1);
      }
    }

    [Subsets(typeof(IAbstractDiagramEdgeRevision), "TopmostSharedPart", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndSharedPartRevision")]
    public virtual GoalAndSharedPartRevision TopmostGoalAndSharedPart
    {
      get
      {
        IAbstractSharedEdgePartRevision instance = Instance?.TopmostSharedPart;
        if (instance == null)
            return null;
        IAbstractSharedEdgePartRevision structure = instance;
        if (structure == null)
          structure = EntityService.QueryEntity<IAbstractSharedEdgePartRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        // Only a shared edge part whose SubtypeName names GoalAndSharedPart is wrapped; any other
        // subtype returns null.
        if (structure == null || structure.SubtypeName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndSharedPart")
          return null;
        return new GoalAndSharedPartRevision(RiaSession, structure);
      }
    }

    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
    public virtual GoalDiagramRevision GoalDiagram
    {
      get
      {
        // Parent is the element that holds this edge; it becomes a GoalDiagramRevision only when
        // it is a diagram revision whose subtype is GoalDiagram.
        IElementRevision instance = ((IDiagramElementRevision)Instance)?.Parent;
        if (instance == null) return null;
        IAbstractDiagramRevision instance1 = instance as IAbstractDiagramRevision;
        if (instance1 == null)
          instance1 = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        if (instance1 == null || instance1.SubtypeName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram") return null;
        return new GoalDiagramRevision(RiaSession, instance1);
      }
    }

    /// <summary>
    /// Resolves the edge's CommonElement to a goal node in the same way: a direct type test, then a
    /// lookup by Id and revision point, then the GoalNode subtype check.
    /// </summary>
    public virtual GoalNodeRevision CommonGoalNode
    {
      get
      {
        IDiagramElementRevision instance = Instance?.CommonElement;
        if (instance == null)
            return null;
        IAbstractDiagramNodeRevision abstractDiagramNodeRevision = instance as IAbstractDiagramNodeRevision;
        if (abstractDiagramNodeRevision == null)
          abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        if (abstractDiagramNodeRevision == null || abstractDiagramNodeRevision.SubtypeName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode") return null;
        return new GoalNodeRevision(RiaSession, abstractDiagramNodeRevision);
      }
    }

    /// <summary>
    /// The edge's Source endpoint is resolved exactly as CommonGoalNode is; for example, a source
    /// node of another subtype gives null, not an exception.
    /// </summary>
    public virtual GoalNodeRevision SourceNode
    {
      get
      {
        IDiagramElementRevision instance = Instance?.Source;
        if (instance == null)
            return null;
        IAbstractDiagramNodeRevision abstractDiagramNodeRevision = instance as IAbstractDiagramNodeRevision;
        if (abstractDiagramNodeRevision == null)
          abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        if (abstractDiagramNodeRevision == null || abstractDiagramNodeRevision.SubtypeName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode") return null;
        return new GoalNodeRevision(RiaSession, abstractDiagramNodeRevision);
      }
    }

    /// <summary>
    /// Same steps as SourceNode, applied to the Target endpoint.
    /// </summary>
    public virtual GoalNodeRevision TargetNode
    {
      get
      {
        IDiagramElementRevision instance = Instance?.Target;
        if (instance == null)
            return null;
        IAbstractDiagramNodeRevision abstractDiagramNodeRevision = instance as IAbstractDiagramNodeRevision;
        if (abstractDiagramNodeRevision == null)
          abstractDiagramNodeRevision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        if (abstractDiagramNodeRevision == null || abstractDiagramNodeRevision.SubtypeName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode") return null;
        return new GoalNodeRevision(RiaSession, abstractDiagramNodeRevision);
      }
    }

  }
}
