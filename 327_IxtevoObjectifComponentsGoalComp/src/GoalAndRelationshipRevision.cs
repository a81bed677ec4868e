/*
 * Wraps one revision of a domain dependency as a goal relationship, giving typed access to the
 * goals it connects, the diagram edges that show it and its RTF description. The constructor
 * stores a session and the dependency revision. Collection properties filter the dependency's
 * DiagramElements first by interface and then by SubtypeName, and build a new list of wrappers on
 * every read. The single-goal properties resolve Parent, ClientElement and ServerElement through
 * the same steps: a type test, an EntityService lookup by Id and revision point, and a check on
 * the Goal subtype.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
  [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndRelationship))]
  [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
  public class GoalAndRelationshipRevision : AbstractDomainEntityWrapperRevision
  {
    /// <summary>
    /// Used for the fallback EntityService lookups and passed to every wrapper built from this one.
    /// </summary>
    protected RiaSession RiaSession { get; private set; }

    /// <summary>
    /// Assigned only in the constructor, which rejects null, so Name, StereoType, AllProperties and
    /// Description can read it without a null check.
    /// </summary>
    public IDomainDependencyRevision Instance { get; private set; }
    [DomainElementInstanceProperty()]
    public long Id { get { return Instance != null ? Instance.Id : 0; } }

    [DomainElementInstanceProperty()]
    public long Version { get { return Instance != null ? Instance.Version : 0; } }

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

    public GoalAndRelationshipRevision(RiaSession session, IDomainDependencyRevision instance)
    {
      if (session == null) throw new ArgumentNullException("session");
      if (instance == null) throw new ArgumentNullException("instance");
      RiaSession = session;
      Instance = instance;
    }

    /// <summary>
    /// Returns a new list on every read; it is empty when no diagram element matches, never null.
    /// </summary>
    [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndLinkRevision")]
    public virtual IList<GoalAndLinkRevision> GoalAndLinks
    {
      get
      {
        IList<GoalAndLinkRevision> result = new List<GoalAndLinkRevision>();
        if (Instance == null) return result;
        // The filter has two steps: OfType keeps edge revisions, then Where keeps only those whose
        // SubtypeName is GoalAndLink, so edges of other subtypes are left out.
        foreach (IAbstractDiagramEdgeRevision instance in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where<IAbstractDiagramEdgeRevision>((IAbstractDiagramEdgeRevision p) =>
        {
          return p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndLink";
        })
        )
          result.Add(new GoalAndLinkRevision(RiaSession, instance));
        return result;
      }
    }

    /// <summary>
    /// Built like GoalAndLinks, but over unique edge parts whose SubtypeName is GoalAndUniquePart.
    /// </summary>
    [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalAndUniquePartRevision")]
    public virtual IList<GoalAndUniquePartRevision> GoalAndUniqueParts
    {
      get
      {
        IList<GoalAndUniquePartRevision> result = new List<GoalAndUniquePartRevision>();
        if (Instance == null) return result;
        foreach (IAbstractUniqueEdgePartRevision instance in Instance.DiagramElements.OfType<IAbstractUniqueEdgePartRevision>().Where<IAbstractUniqueEdgePartRevision>((IAbstractUniqueEdgePartRevision p) =>
        {
          return p.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalAndUniquePart";
        })
        )
          result.Add(new GoalAndUniquePartRevision(RiaSession, instance));
        return result;
      }
    }

    [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
    public virtual GoalRevision Goal
    {
      get
      {
        // The dependency is read through its IDependsRelationshipRevision view to reach Parent,
        // the owner; it is wrapped only when that owner is a Goal subtype.
        IElementRevision instance = ((IDependsRelationshipRevision)Instance)?.Parent;
        if (instance == null) return null;
        IDomainElementRevision instance1 = instance as IDomainElementRevision;
        if (instance1 == null)
          instance1 = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        if (instance1 == null || instance1.SubtypeName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal") return null;
        return new GoalRevision(RiaSession, instance1);
      }
    }

    /// <summary>
    /// ClientElement is the dependency's source end; a client that is not a Goal subtype, or that
    /// cannot be loaded, gives null.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
    public virtual GoalRevision SourceGoal
    {
      get
      {
        IElementRevision instance = ((IDependsRelationshipRevision)Instance)?.ClientElement;
        if (instance == null) return null;
        IDomainElementRevision instance1 = instance as IDomainElementRevision;
        if (instance1 == null)
          instance1 = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        if (instance1 == null || instance1.SubtypeName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal") return null;
        return new GoalRevision(RiaSession, instance1);
      }
    }

    /// <summary>
    /// ServerElement is the target end, resolved by the same steps as SourceGoal.
    /// </summary>
    [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
    public virtual GoalRevision TargetGoal
    {
      get
      {
        IElementRevision instance = ((IDependsRelationshipRevision)Instance)?.ServerElement;
        if (instance == null) return null;
        IDomainElementRevision instance1 = instance as IDomainElementRevision;
        if (instance1 == null)
          instance1 = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
        if (instance1 == null || instance1.SubtypeName != "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal") return null;
        return new GoalRevision(RiaSession, instance1);
      }
    }

    /// <summary>
    /// Marked as a domain property stored as RTF text; the value comes from a named dependency
    /// property and not from a field on the revision.
    /// </summary>
    [DomainElementProperty()]
    [LargeTextFormat("RTF")]
    public string Description
    {
      get
      {
        string localResult = "";
        // Takes the first property named Description; if several share that name, the later ones
        // are ignored.
        IDomainDependencyPropertyRevision modelProperty = Instance.DomainDependencyProperties.FirstOrDefault<IDomainDependencyPropertyRevision>((IDomainDependencyPropertyRevision p) =>
        {
          return p.PropertyName == "Description";
        }
        );
        // An empty string is the result both when no Description property exists and when its RTF
        // value is null, so callers never receive null.
        if (modelProperty != null && modelProperty.ValueAsRtf != null)
        {
            localResult = modelProperty.ValueAsRtf;
        }
        return localResult;
      }
    }

  }
}
