// ReSharper disable RedundantUsingDirective
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
// ReSharper restore RedundantUsingDirective

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Revision wrapper over a diagram edge that draws a goal-conflict relationship between two goal
    /// nodes on a goal diagram.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(GoalConflictLink))]
    public class GoalConflictLinkRevision : AbstractDomainEntityWrapperRevision
   {
        /// <summary>
        /// Session used for every QueryEntity call and passed to each wrapper built from this link.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Assigned only in the constructor, which throws on null, so after construction it is not
        /// null anywhere in this class.
        /// </summary>
        public IAbstractDiagramEdgeRevision Instance {get; private set; }

        /// <summary>
        /// Id and Version report 0 instead of throwing when there is no instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
                get 
                {
                        return Instance == null ? 0 : Instance.Id;
                }
        }

        [DomainElementInstanceProperty]
        public Int64 Version
        {
                get 
                {
                        return Instance == null ? 0 : Instance.Version;
                }
        }

        /// <summary>
        /// Gives the framework the raw edge revision, not this wrapper.
        /// </summary>
        public override object GetInstance()
        {
                return Instance;
        }
        /// <summary>
        /// Name, StereoType and AllProperties read Instance without a null check and return its
        /// values without wrapping them.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
                get
                {
                     return Instance.Name; 
                }
        }

        [Subsets(typeof(IElementRevision),"StereoType")]
        public IStereoTypeRevision StereoType
        {
                get
                {
                     return Instance.StereoType; 
                }
        }

        [Subsets(typeof(IElementRevision),"AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
                get
                {
                     return Instance.AllProperties; 
                }
        }
        /// <summary>
        /// Both arguments are checked before any assignment; a null session or instance throws
        /// ArgumentNullException, so no half-built wrapper exists.
        /// </summary>
        public GoalConflictLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }
            RiaSession = session;
            this.Instance = instance;
        }


        /// <summary>
        /// Resolves the semantic element that this edge draws. There is no caching, so two reads
        /// give two different GoalConflictRelationshipRevision objects for the same relationship.
        /// </summary>
        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalConflictRelationshipRevision")]
        public virtual GoalConflictRelationshipRevision GoalConflictRelationship
        {
                get 
                {
                                        // Used only to build the Debug.Fail message below.
                                        const string semanticElementRelationName = "SemanticElement";
                    if (Instance == null)
                    {
                        return null;
                    }
                    // A link with no semantic element returns null without a debug failure; only
                    // an element that is present but does not match reaches Debug.Fail.
                    var p = Instance.SemanticElement;
                    if (p == null)
                    {
                        return null;
                    }        
                    var data = p as IDomainDependencyRevision;
                    if (data == null)
                    {
                        // An element that is not already a dependency revision is loaded again as
                        // one by its Id and ContextRevisionPointId. If that returns null, the
                        // subtype check fails and the Debug.Fail path runs.
                        data = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
                    }
                    // Only the goal-conflict relationship subtype is accepted; any other semantic
                    // element fails in debug builds and returns null in release builds.
                    if ((data != null) && (data.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalConflictRelationship"))
                    {
                        return new GoalConflictRelationshipRevision(RiaSession, data);
                    }
                    System.Diagnostics.Debug.Fail("Expected that Diagram Element " + Instance + " has the relation " +
                                                      semanticElementRelationName + ", possibly because of not loaded");
                    return null;
                }
        }

        /// <summary>
        /// Resolves the diagram that owns this edge through Instance.Parent and wraps it only when
        /// the owner's subtype is GoalDiagram. A missing parent returns null without a failure. A
        /// parent of any other diagram subtype, or one that cannot be loaded, hits Debug.Fail in
        /// debug builds and returns null in release builds.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
        public virtual GoalDiagramRevision GoalDiagram
        {
                get 
                {
                                        const string ownerRelationName = "Owner";
                    if (Instance == null)
                    {
                        return null;
                    }

                    var p = Instance.Parent;
                    if (p == null)
                    {
                        return null;
                    }
                    var owner = p as IAbstractDiagramRevision;
                    if (owner == null)
                    {
                        // A parent that does not already have the diagram revision type is
                        // reloaded as one by its Id and ContextRevisionPointId.
                        owner = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
                    }
                    if ((owner != null) && (owner.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram"))
                    {
                        return new GoalDiagramRevision(RiaSession, owner);
                    }
                    System.Diagnostics.Debug.Fail("Expected that the model element " + Instance + " has the relation " + ownerRelationName + ", possibly because of not loaded");
                    return null;
                }
        }

       /// <summary>
       /// Get from the relation Source of the revision instance with the stereotype 'Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode'.
       /// </summary>
        public virtual GoalNodeRevision SourceNode
        {
                // Unlike the properties above, SourceNode and TargetNode have no Subsets
                // attribute. The source end is wrapped only when it is a GoalNode. A null source
                // returns null without a failure, while a source of another subtype, or one that
                // cannot be loaded as a diagram node, fails in debug builds and returns null in
                // release builds. Example: a conflict link drawn from a goal node gives a new
                // GoalNodeRevision for that node.
                get 
                {
                     if (Instance == null)
                    {
                        return null;
                    }
                    var p = Instance.Source;
                    if (p == null)
                    {
                        return null;
                    }

                    // A source that is not already a node revision is reloaded as one using its Id
                    // and ContextRevisionPointId.
                    var sourceRole = p as IAbstractDiagramNodeRevision;
                    if (sourceRole == null)
                    {
                        sourceRole = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
                    }
                    if ((sourceRole != null) && (sourceRole.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode"))
                    {
                        return new GoalNodeRevision(RiaSession, sourceRole);
                    }

                     System.Diagnostics.Debug.Fail("Expected that the diagram element " + Instance + " has a source with the stereotype Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode, possibly because of not loaded");
                     return null;
                }
        }

       /// <summary>
       /// Get from the relation Target of the revision instance with the stereotype 'Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode'.
       /// </summary>
        public virtual GoalNodeRevision TargetNode
        {
                // Mirrors SourceNode for Instance.Target with the same three outcomes: null when
                // there is no target, a new GoalNodeRevision for a GoalNode, and otherwise
                // Debug.Fail followed by null.
                get 
                {
                     if (Instance == null)
                    {
                        return null;
                    }
                    var p = Instance.Target;
                    if (p == null)
                    {
                        return null;
                    }

                    var targetRole = p as IAbstractDiagramNodeRevision;
                    if (targetRole == null)
                    {
                        targetRole = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, p.Id, p.ContextRevisionPointId);
                    }
                    if ((targetRole != null) && (targetRole.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode"))
                    {
                        return new GoalNodeRevision(RiaSession, targetRole);
                    }

                     // The message concatenates Instance, so its text is whatever the revision's
                     // ToString returns.
                     System.Diagnostics.Debug.Fail("Expected that the diagram element " + Instance + " has a target with the stereotype Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode, possibly because of not loaded");
                     return null;
                }
        }
    }
}
