#pragma warning disable CS1591

namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using System;
    using Ixtevo.RiaFramework.RiaEntityAttributes;


    /// <summary>
    /// Revision of a node that shows a class diagram in another diagram (the revision twin of
    /// RequirementClassDiagramNode).
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramNodeRevision))]
    [RevisionOfDomainEntityWrapperAttribute(typeof(RequirementClassDiagramNode))]
    public class RequirementClassDiagramNodeRevision : AbstractDomainEntityWrapperRevision
    {

        /// <summary>
        /// Used only by ClassDiagram, both for the reload query and as the session handed to the
        /// ClassDiagramRevision it builds.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramNodeRevision Instance { get; private set; }

        [DomainElementInstancePropertyAttribute()]
        public long Id
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Id;
                }
                return 0;
            }
        }

        [DomainElementInstancePropertyAttribute()]
        public long Version
        {
            get
            {
                if ((Instance != null))
                {
                    return Instance.Version;
                }
                return 0;
            }
        }

        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Both arguments are required and neither can change afterwards, because the setters are
        /// private.
        /// </summary>
        public RequirementClassDiagramNodeRevision(RiaSession session, IAbstractDiagramNodeRevision instance)
        {
            if ((session == null))
            {
                throw new ArgumentNullException("session");
            }
            if ((instance == null))
            {
                throw new ArgumentNullException("instance");
            }
            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// The class diagram this node stands for, through SemanticElement, looked up again at its
        /// own revision point when needed; null when there is none or it is a diagram of another kind.
        /// </summary>
        [SubsetsAttribute(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions.ClassDiagramRevision")]
        public virtual ClassDiagramRevision ClassDiagram
        {
            get
            {
                // The node must also implement IDiagramElementRevision or this cast throws; the
                // null-conditional only covers a missing instance, and a missing semantic element
                // yields null.
                IElementRevision p = ((IDiagramElementRevision)this.Instance)?.SemanticElement;
                if (p == null)
                {
                    return null;
                }
                // A semantic element that already is a diagram revision is used as is; any other
                // element is queried again by its id at its own ContextRevisionPointId, so the
                // diagram is read at the revision point that element belongs to.
                IAbstractDiagramRevision dR = p as IAbstractDiagramRevision;
                if (dR == null)
                {
                    dR = EntityService.QueryEntity<IAbstractDiagramRevision>(this.RiaSession, p.Id, p.ContextRevisionPointId);
                }
                // The subtype name must match the class diagram's full name exactly; any other
                // diagram kind, or a failed query, gives null. Each read builds a new wrapper, and
                // nothing is cached.
                if (dR != null && dR.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                {
                    return new ClassDiagramRevision(this.RiaSession, dR);
                }
                return null;
            }
        }
    }
}
