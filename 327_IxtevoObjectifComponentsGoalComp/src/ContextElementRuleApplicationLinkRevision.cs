/*
 * Presents one stored diagram-edge revision as a typed, read-only link revision, exposing its
 * identity and element fields and turning its related elements into typed revision wrappers. The
 * constructor keeps a session and the edge. Each navigation property reads one related element
 * from the edge and uses it as is when it already has the expected interface; otherwise it loads
 * it through EntityService.QueryEntity by the element's Id and ContextRevisionPointId. It wraps
 * the result only when SubtypeName matches the expected subtype name, and returns null for a
 * missing or non-matching element.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;

namespace Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions
{
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(ContextElementRuleApplicationLink))]
    public class ContextElementRuleApplicationLinkRevision : AbstractDomainEntityWrapperRevision
    {
        #region revision specific
        /// <summary>
        /// Kept so the navigation properties can query related entities and hand the same session
        /// to every wrapper they create.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IAbstractDiagramEdgeRevision Instance { get; private set; }
        #endregion

        /// <summary>
        /// Id and Version fall back to 0 when Instance is null; the constructor does not allow a
        /// null instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance?.Id ?? 0;

        [DomainElementInstanceProperty]
        public long Version => Instance?.Version ?? 0;

        public override Object GetInstance()
        {
            // Hands back the raw edge, so callers can reach members this wrapper does not expose.
            return Instance;
        }


        [DomainElementInstanceProperty]
        public string Name => Instance.Name;

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType => Instance.StereoType;

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties => Instance.AllProperties;

        /// <summary>
        /// Both arguments are required; a null session or instance throws ArgumentNullException
        /// before anything is stored.
        /// </summary>
        public ContextElementRuleApplicationLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");

            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }

        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.ContextElementRuleApplicationRevision")]
        public virtual ContextElementRuleApplicationRevision ContextElementRuleApplication
        {
            get
            {
                // SemanticElement exists only when the edge also implements
                // IDiagramElementRevision; otherwise the conditional cast gives null and the
                // property returns null.
                IElementRevision? instance = (Instance as IDiagramElementRevision)?.SemanticElement;
                if (instance == null)
                    return null;

                IDomainDependencyRevision? revision = instance as IDomainDependencyRevision;
                // The related element may arrive only as a plain IElementRevision, so it is
                // reloaded with its own Id and ContextRevisionPointId to get the richer dependency
                // interface.
                if (revision == null) // query instance from database
                    revision = EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);

                // Only dependencies whose SubtypeName is the ContextElementRuleApplication name
                // are wrapped; a dependency of any other subtype loads but still yields null.
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.ContextElementRuleApplication") // subtype has been inherited from
                    return new ContextElementRuleApplicationRevision(RiaSession, revision);

                return null;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapperRevisions.SystemContextDiagramRevision")]
        public virtual SystemContextDiagramRevision SystemContextDiagram
        {
            get
            {
                // The diagram element's Parent serves as the owner; it is wrapped only when it
                // resolves to a diagram of the SystemContextDiagram subtype.
                IElementRevision? instance = (Instance as IDiagramElementRevision)?.Parent;
                if (instance == null)
                    return null;

                IAbstractDiagramRevision? revision = instance as IAbstractDiagramRevision;
                if (revision == null) // query instance from database
                    revision = EntityService.QueryEntity<IAbstractDiagramRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);

                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextDiagram") // subtype has been inherited from
                    return new SystemContextDiagramRevision(RiaSession, revision);

                return null;
            }
        }

        public virtual SystemContextRuleNodeRevision SystemContextRuleNode
        {
            get
            {
                // The Source end of the edge resolves to the rule node, while the Target end,
                // resolved the same way below, gives the element node.
                IDiagramElementRevision? instance = Instance?.Source;
                if (instance == null)
                    return null;

                IAbstractDiagramNodeRevision? revision = instance as IAbstractDiagramNodeRevision;
                if (revision == null) // query instance from database
                    revision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);

                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextRuleNode") // subtype has been inherited from
                    return new SystemContextRuleNodeRevision(RiaSession, revision);

                return null;
            }
        }

        public virtual SystemContextElementNodeRevision SystemContextElementNode
        {
            get
            {
                IDiagramElementRevision? instance = Instance?.Target;
                if (instance == null)
                    return null;

                IAbstractDiagramNodeRevision? revision = instance as IAbstractDiagramNodeRevision;
                if (revision == null) // query instance from database
                    revision = EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);

                // If the target node has a different subtype, the property returns null instead of
                // a wrapper of the wrong type.
                if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.GoalComponent.GoalEntityWrapper.SystemContextElementNode") // subtype has been inherited from
                    return new SystemContextElementNodeRevision(RiaSession, revision);

                return null;
            }
        }

    }
}
