namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Revision wrapper of TestCaseVerifyUseCaseLink
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IAbstractDiagramEdgeRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink))]
    public class TestCaseVerifyUseCaseLinkRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        ///        /// Gets the Ria session.
        /// </summary>
        /// <value>
        /// The Ria session.
        /// </value>
        protected Ixtevo.RiaFramework.RiaServices.RiaSession RiaSession { get; private set; }

        /// <summary>
        ///        /// Gets the instance.
        /// </summary>
        /// <value>
        /// The instance.
        /// </value>
        public IAbstractDiagramEdgeRevision Instance { get; private set; }

        /// <summary>
        ///        /// Gets the identifier.
        /// </summary>
        /// <value>
        /// The identifier.
        /// </value>
        [DomainElementInstanceProperty]
        public long Id { get { return Instance != null ? Instance.Id : 0; } }

        /// <summary>
        ///        /// Gets the revision version.
        /// </summary>
        /// <value>
        /// The revision version.
        /// </value>
        [DomainElementInstanceProperty]
        public long Version { get { return Instance != null ? Instance.Version : 0; } }

        /// <summary>
        ///        /// Gets the instance.
        /// </summary>
        /// <returns></returns>
        public override object GetInstance() { return this.Instance; }

        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <value>
        /// The name.
        /// </value>
        [DomainElementInstanceProperty]
        public string Name { get { return this.Instance.Name; } }

        /// <summary>
        /// Gets the stereo type.
        /// </summary>
        /// <value>
        /// The stereo type.
        /// </value>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return this.Instance.StereoType; } }

        /// <summary>
        /// Gets all properties.
        /// </summary>
        /// <value>
        /// All properties.
        /// </value>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get { return this.Instance.AllProperties; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="TestCaseVerifyUseCaseLinkRevision" /> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="instance">The instance.</param>
        public TestCaseVerifyUseCaseLinkRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, IAbstractDiagramEdgeRevision instance)
        {
            if (session == null) { throw new System.ArgumentNullException("session"); }
            if (instance == null) { throw new System.ArgumentNullException("instance"); }

            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Gets the test case verify use case rshp.
        /// </summary>
        /// <value>
        /// The test case verify use case rshp.
        /// </value>
         [Subsets(typeof(IDiagramElementRevision), "SemanticElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseRshpRevision")]
        public virtual TestCaseVerifyUseCaseRshpRevision TestCaseVerifyUseCaseRshp
        {
            get
            {
                // The semantic element is accepted only if it resolves to a dependency revision
                // whose subtype is TestCaseVerifyUseCaseRshp. Anything else gives null.
                IElementRevision instance = this.Instance?.SemanticElement;
                if (instance == null) { return null; }

                IDomainDependencyRevision res = instance as IDomainDependencyRevision;
                // If the element is not already a dependency revision, it is fetched again by id
                // at its own revision point, so the result stays in the same snapshot.
                if (res == null) { res = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IDomainDependencyRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId); }

                if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp")
                {
                    return new TestCaseVerifyUseCaseRshpRevision(RiaSession, res);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the use case diagram.
        /// </summary>
        /// <value>
        /// The use case diagram.
        /// </value>
         [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision")]
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper UseCaseDiagram
        {
            // The use case diagram wrapper type lives in another component. It is built by type
            // name through GetWrapperInstance rather than with new, and is returned through the
            // IDomainEntityWrapper interface.
            get
            {
                IElementRevision instance = this.Instance?.Parent;
                if (instance == null) { return null; }

                IDiagramElementRevision res = null;

                // When the parent is not a diagram element it is re-queried as one. The
                // null-conditional check that follows covers the case where that query returns
                // null.
                if (instance is IDiagramElementRevision)
                {
                    res = (IDiagramElementRevision)instance;
                }
                else { res = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId); }

                if (res?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseDiagram")
                {
                    // The type name must match the revision wrapper registered for UseCaseDiagram.
                    // A mismatch is handled by GetWrapperInstance, not here.
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseDiagramRevision", res);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the test case node.
        /// </summary>
        /// <value>
        /// The test case node.
        /// </value>
        public virtual TestCaseNodeRevision TestCaseNode
        {
            // Source is the end of the edge at the test case. Only a node whose subtype is
            // TestCaseNode is wrapped; any other source gives null.
            get
            {
                IDiagramElementRevision instance = this.Instance?.Source;
                if (instance == null) { return null; }

                IAbstractDiagramNodeRevision res = instance as IAbstractDiagramNodeRevision;
                if (res == null) { res = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IAbstractDiagramNodeRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId); }

                if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseNode")
                {
                    return new TestCaseNodeRevision(RiaSession, res);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the use case node.
        /// </summary>
        /// <value>
        /// The use case node.
        /// </value>
        public virtual Ixtevo.RiaFramework.RiaServices.IDomainEntityWrapper UseCaseNode
        {
            get
            {
                // Target is the end of the edge at the use case node.
                IDiagramElementRevision instance = this.Instance?.Target;
                if (instance == null) { return null; }

                IDiagramElementRevision res = null;

                // The declared type of Target is already IDiagramElementRevision, so a non-null
                // target always takes the first branch and the query is never reached.
                if (instance is IDiagramElementRevision)
                {
                    res = instance;
                }
                else { res = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IDiagramElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId); }

                if (res?.SubtypeName == "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseNode")
                {
                    // The wrapper is built by type name because UseCaseNodeRevision belongs to the
                    // use case component.
                    return Ixtevo.RiaFramework.RiaServices.EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseNodeRevision", res);
                }

                return null;
            }
        }

    }
}
