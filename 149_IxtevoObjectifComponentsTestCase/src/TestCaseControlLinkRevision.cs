/*
 * Provides TestCaseControlLinkRevision, a read-only view over a diagram edge revision, and
 * extension methods that find such revisions for a TestCaseControlLink by revision point or by
 * time interval. The extensions query the link's underlying edge instance, keep only revisions
 * whose SubtypeName is the TestCaseControlLink type name and wrap each with the session. The
 * wrapper forwards id, version, name, stereotype and properties to the edge revision. Its
 * navigation properties follow the edge's semantic element, parent, source and target. Each
 * resolves the referenced revision, querying the session by id and context revision point when it
 * is not already the needed interface type, and returns null unless its SubtypeName matches.
 */
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;


namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    /// <summary>
    /// Extension class for TestCaseControlLinkRevision.
    /// </summary>
    public static class TestCaseControlLinkRevisionExtension
    {
        /// <summary>
        /// Gets TestCaseControlLink revision for specified revision point.
        /// </summary>
        /// <param name="wrapper">DomainEntityWrapper.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="revisionPointId">RevisionPoint Id.</param>
        /// <returns>TestCaseControlLink revision.</returns>
        public static TestCaseControlLinkRevision GetRevisionByRevisionPointId(this TestCaseControlLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Only 0 counts as an unset revision point id; any other value, including a negative
            // one, goes to the edge lookup.
            if (revisionPointId == 0L) throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");
            IAbstractDiagramEdgeRevision foundRevision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Edge revisions of any other subtype are treated as not found and give null.
            if (foundRevision != null && foundRevision.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink")
            {
                return new TestCaseControlLinkRevision(session, foundRevision);
            }
            return null;
        }

        /// <summary>
        /// Gets List of TestCaseControlLink revisions for specified interval.
        /// </summary>
        /// <param name="wrapper">DomainEntityWrapper.</param>
        /// <param name="session">RiaSession.</param>
        /// <param name="startRevisionTime">Interval start date.</param>
        /// <param name="endRevisionTime">Interval end date.</param>
        /// <returns>TestCaseControlLink revision.</returns>
        public static IList<TestCaseControlLinkRevision> GetRevisionsByRevisionTime(this TestCaseControlLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");
            IList<TestCaseControlLinkRevision> revisionList = new List<TestCaseControlLinkRevision>();
            // A link with no edge instance yields an empty list rather than null.
            if (wrapper.Instance == null)
            {
                return revisionList;
            }
            // Matching revisions are wrapped in query order, using the same subtype filter as the
            // single-revision lookup.
            foreach (IAbstractDiagramEdgeRevision foundRevision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
            {
                revisionList.Add(new TestCaseControlLinkRevision(session, foundRevision));
            }
            return revisionList;
        }
    }

    /// <summary>
    /// TestCaseControlLinkRevision wrapper.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(TestCaseControlLink))]
    public class TestCaseControlLinkRevision: AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Session handed to every revision wrapper and every QueryEntity call made by the
        /// navigation properties, so related revisions are read through the same session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        /// <summary>
        /// Edge revision this wrapper reads from; assigned only by the constructor, which rejects
        /// null.
        /// </summary>
        public IAbstractDiagramEdgeRevision Instance { get; private set; }
        [DomainElementInstanceProperty]
        public long Id  { 
            // Reads through to the edge revision, giving 0 when Instance is null.
            get { return Instance != null ? Instance.Id : 0L; }
        }
        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : 0L; }
        }
        /// <summary>
        /// Exposes the wrapped edge revision object as an untyped value.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name
        {
            get { return Instance.Name; }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
			get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
			get { return Instance.AllProperties; }
        }

        public TestCaseControlLinkRevision(RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            // Both arguments are required because the navigation properties query through the
            // session and read through the instance.
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }

        [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseControlFlowRevision")]
        public virtual TestCaseControlFlowRevision TestCaseControlFlow
        {
            get
            {
                // A semantic element that is already a dependency revision is used as is;
                // otherwise the session loads the dependency revision with the same id at the
                // element's context revision point.
                IElementRevision SemanticElement = Instance?.SemanticElement;
                if (SemanticElement == null)
                {
                    return null;
                }
                IDomainDependencyRevision wrapperInstance = SemanticElement as IDomainDependencyRevision;
                if (wrapperInstance == null)
                {
                    wrapperInstance = RiaSession.QueryEntity<IDomainDependencyRevision>(SemanticElement.Id, SemanticElement.ContextRevisionPointId);
                }
                // A dependency revision of any other subtype, or a query that finds nothing, gives
                // null.
                if (wrapperInstance != null && wrapperInstance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlFlow")
                {
                    return new TestCaseControlFlowRevision(RiaSession, wrapperInstance);
                }
                return null;
            }
        }
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
        public virtual IDomainEntityWrapper RequirementsDiagram
        {
            get
            {
                // The owner is the edge's Parent; it is used directly when it is already a diagram
                // element revision, else reloaded from the session by id and context revision
                // point.
                IElementRevision Owner = Instance?.Parent;
                if (Owner == null)
                {
                    return null;
                }
                IDiagramElementRevision ownerInstance = null;
                if (Owner is IDiagramElementRevision)
                {
                    ownerInstance = Owner as IDiagramElementRevision;
                }
                else
                {
                    ownerInstance = RiaSession.QueryEntity<IDiagramElementRevision>(Owner.Id, Owner.ContextRevisionPointId);
                }
                // The owner subtype is compared with the RequirementsDiagram wrapper type name,
                // and the revision wrapper is then created by EntityService from a type-name
                // string, so the result is typed only as IDomainEntityWrapper.
                if (ownerInstance?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision", ownerInstance);
                }
                return null;
            }
        }
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        public virtual IDomainEntityWrapper UseCaseDiagram
        {
            get
            {
                // Same owner resolution as RequirementsDiagram; for a given owner revision at most
                // one of the two properties is non-null, since each requires a different owner
                // subtype.
                IElementRevision Owner = Instance?.Parent;
                if (Owner == null)
                {
                    return null;
                }
                IDiagramElementRevision ownerInstance = null;
                if (Owner is IDiagramElementRevision)
                {
                    ownerInstance = Owner as IDiagramElementRevision;
                }
                else
                {
                    ownerInstance = RiaSession.QueryEntity<IDiagramElementRevision>(Owner.Id, Owner.ContextRevisionPointId);
                }
                if (ownerInstance?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", ownerInstance);
                }
                return null;
            }
        }
        public virtual TestCaseNodeRevision TestCasePredecessorNode
        {
            get
            {
                // The predecessor is the edge's Source end; it becomes a node revision either by
                // cast or by a session query, and is wrapped only if its subtype is TestCaseNode.
                IDiagramElementRevision Source = Instance?.Source;
                if (Source == null)
                {
                    return null;
                }
                IAbstractDiagramNodeRevision sourceInstance = Source as IAbstractDiagramNodeRevision;
                if (sourceInstance == null)
                {
                    // The query uses the end's ContextRevisionPointId so the node is read at the
                    // same revision context as the end reference.
                    sourceInstance = RiaSession.QueryEntity<IAbstractDiagramNodeRevision>(Source.Id, Source.ContextRevisionPointId);
                }
                // An end of any other node subtype gives null, as does a query that finds nothing.
                if (sourceInstance != null && sourceInstance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")
                {
                    return new TestCaseNodeRevision(RiaSession, sourceInstance);
                }
                return null;
            }
        }
        public virtual TestCaseNodeRevision TestCaseSuccessorNode
        {
            get
            {
                // Mirrors TestCasePredecessorNode on the Target end: a target that is not a
                // TestCaseNode, or a query that finds nothing, gives null.
                IDiagramElementRevision Target = Instance?.Target;
                if (Target == null)
                {
                    return null;
                }
                IAbstractDiagramNodeRevision TargetInstance = Target as IAbstractDiagramNodeRevision;
                if (TargetInstance == null)
                {
                    TargetInstance = RiaSession.QueryEntity<IAbstractDiagramNodeRevision>(Target.Id, Target.ContextRevisionPointId);
                }
                if (TargetInstance != null && TargetInstance.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")
                {
                    return new TestCaseNodeRevision(RiaSession, TargetInstance);
                }
                return null;
            }
        }
    }
}
