/*
 * Presents one revision of a diagram node as a goal node and resolves the goal it draws and the
 * diagram it sits in. Each navigation property takes a related element from the node, through the
 * diagram element revision interface. If that element does not already have the wanted type, it is
 * looked up through EntityService at the element's own revision point. The result is wrapped only
 * when its SubtypeName names the expected wrapper, and null is returned otherwise. Goal and
 * GoalDiagram build their wrapper directly. RequirementsDiagram asks EntityService to create one
 * by type name, which is why it returns the general wrapper interface.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    /// <summary>
    /// Read-only view of one revision of a goal diagram node: the goal it draws and the diagram
    /// that holds it, each at the node's revision.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalNode))]
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
    public class GoalNodeRevision : Ixtevo.RiaFramework.RiaServices.AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed to EntityService for every lookup and to each wrapper created here.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Assigned only in the constructor after a null check, so it is non-null once construction
        /// succeeds.
        /// </summary>
        public IAbstractDiagramNodeRevision Instance { get; private set; }
        [DomainElementInstanceProperty]
        public long Id => Instance == null ? 0 : Instance.Id;

        [DomainElementInstanceProperty]
        public long Version => Instance == null ? 0 : Instance.Version;

        /// <summary>
        /// Returns the wrapped node revision, not this wrapper.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }
        /// <summary>
        /// Name, StereoType and AllProperties read Instance with no null check and rely on the
        /// constructor's guard.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name => Instance.Name;
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "StereoType")]
        public Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision StereoType => Instance.StereoType;
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "AllProperties")]
        public ReadOnlyCollection<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPropertyRevision> AllProperties => Instance.AllProperties;
        /// <summary>
        /// Each null argument is rejected before anything is stored.
        /// </summary>
        public GoalNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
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
            Instance = instance;
        }
        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision")]
        public virtual Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalRevision Goal
        {
            get {
                // If the node revision does not implement the diagram element interface, the cast
                // gives null and so does Goal.
                var node = (Instance as IDiagramElementRevision)?.SemanticElement;
                if (node == null)
                {
                    return null;
                }
                // An element already typed as a domain element revision is used without a query.
                var entity = node as IDomainElementRevision;
                if (entity == null)
                {
                    // Queried at the element's own revision point, so the goal is read at the same
                    // revision as the node.
                    entity = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, node.Id, node.ContextRevisionPointId);
                }
                // Only an element whose subtype is the goal wrapper is wrapped; any other element
                // type, or a null query result, gives null.
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.Goal")
                {
                    // Each read builds a fresh wrapper around the same revision.
                    return new GoalRevision(RiaSession, entity);
                }
                return null;
            }
        }

        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.GoalDiagramRevision")]
        public virtual GoalDiagramRevision GoalDiagram
        {
            get {
                // Parent here is the diagram that holds the node. It is resolved the same way as
                // Goal and limited to goal diagrams.
                var node = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision)?.Parent;
                if (node == null)
                {
                    return null;
                }
                // A parent that is already a diagram revision skips the query.
                var entity = node as IAbstractDiagramRevision;
                if (entity == null)
                {
                    entity = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, node.Id, node.ContextRevisionPointId);
                }
                // Any other diagram subtype, such as a requirements diagram, falls through to null
                // here and is handled by RequirementsDiagram.
                if (entity != null && entity.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.GoalDiagram")
                {
                    return new GoalDiagramRevision(RiaSession, entity);
                }
                return null;
            }
        }

        [Subsets(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
        public virtual IDomainEntityWrapper RequirementsDiagram
        {
            get {
                // Reads the same Parent as GoalDiagram; the two properties differ only in which
                // subtype they accept.
                var node = (Instance as Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision)?.Parent;
                if (node == null)
                {
                    return null;
                }
                // Unlike GoalDiagram, the parent is resolved as a diagram element revision, not as
                // a diagram revision.
                IDiagramElementRevision entity = null;
                var elemRev = node as IDiagramElementRevision;
                if (elemRev != null)
                {
                    entity = elemRev;
                }
                else
                {
                    // The lookup runs only when the parent is not already a diagram element
                    // revision.
                    entity = EntityService.QueryEntity<IDiagramElementRevision>(this.RiaSession, node.Id, node.ContextRevisionPointId);
                }
                // The null-conditional makes a failed lookup fail the comparison, so null is
                // returned without an exception.
                if (entity?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    // The wrapper is created by EntityService from a type name rather than with
                    // new, so this class does not reference the requirements wrapper type
                    // directly.
                    return EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", entity);
                }
                return null;
            }
        }
    }
}
