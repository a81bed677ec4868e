namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using System.Linq;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Revision wrapper of TestCaseVerifyUseCaseRshp
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseRshp))]
    public class TestCaseVerifyUseCaseRshpRevision : AbstractDomainEntityWrapperRevision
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
        public IDomainDependencyRevision Instance { get; private set; }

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
        /// Initializes a new instance of the <see cref="TestCaseVerifyUseCaseRshpRevision" /> class.
        /// </summary>
        /// <param name="session">The session.</param>
        /// <param name="instance">The instance.</param>
        public TestCaseVerifyUseCaseRshpRevision(Ixtevo.RiaFramework.RiaServices.RiaSession session, IDomainDependencyRevision instance)
        {
            // Both arguments are required up front. Name, StereoType and AllProperties read
            // Instance without a null check, so a null instance would otherwise fail later, far
            // from where it was passed in.
            if (session == null) { throw new System.ArgumentNullException("session"); }
            if (instance == null) { throw new System.ArgumentNullException("instance"); }

            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>
        /// Gets the note.
        /// </summary>
        /// <value>
        /// The note.
        /// </value>
        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public string Note { get { return Instance != null ? Instance.Note : null; } }

        /// <summary>
        /// Gets the test case verify use case links.
        /// </summary>
        /// <value>
        /// The test case verify use case links.
        /// </value>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyUseCaseLinkRevision")]
        public virtual System.Collections.Generic.IList<TestCaseVerifyUseCaseLinkRevision> TestCaseVerifyUseCaseLinks
        {
            get
            {
                System.Collections.Generic.IList<TestCaseVerifyUseCaseLinkRevision> ret = new System.Collections.Generic.List<TestCaseVerifyUseCaseLinkRevision>();
                // This guard never fires once the constructor has run, because Instance cannot be
                // null there. It only keeps the getter from throwing.
                if (this.Instance == null) {return ret;}
                // Only diagram edges whose subtype is TestCaseVerifyUseCaseLink become link
                // wrappers. Each wrapper shares this object's session, so a new list with new
                // wrappers is built on every read.
                foreach (IAbstractDiagramEdgeRevision item in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyUseCaseLink"))
                {
                    ret.Add(new TestCaseVerifyUseCaseLinkRevision(RiaSession, item));

                }
                return ret;
            }
        }

        /// <summary>
        /// Gets the parent test case.
        /// </summary>
        /// <value>
        /// The parent test case.
        /// </value>
         [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision ParentTestCase
        {
            get
            {
                // The owner may come back as a plain element revision. If so, it is looked up
                // again as a domain element at the same revision point, so that the parent is read
                // from the same point in history as this relationship.
                IElementRevision instance = this.Instance?.Parent;
                if (instance == null) { return null; }

                IDomainElementRevision res = instance as IDomainElementRevision;
                if (res == null) { res = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId); }

                // A parent that is not a TestCase, or that the lookup cannot find, gives null
                // rather than an exception.
                if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                {
                    return new TestCaseRevision(RiaSession, res);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the source test case.
        /// </summary>
        /// <value>
        /// The source test case.
        /// </value>
         [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision SourceTestCase
        {
            get
            {
                // This resolves the same way as ParentTestCase, but starts from the client end of
                // the dependency.
                IElementRevision instance = this.Instance?.ClientElement;
                if (instance == null) { return null; }

                IDomainElementRevision res = instance as IDomainElementRevision;
                if (res == null) { res = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IDomainElementRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId); }

                if (res != null && res.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                {
                    return new TestCaseRevision(RiaSession, res);
                }

                return null;
            }
        }

        /// <summary>
        /// Gets the target use case.
        /// </summary>
        /// <value>
        /// The target use case.
        /// </value>
         [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual IUseCaseRevision TargetUseCase
        {
            get
            {
                // The use case is returned as found, with no subtype check. Any revision that
                // implements IUseCaseRevision is accepted, and the result may be null if the
                // lookup finds nothing.
                IElementRevision instance = this.Instance?.ServerElement;
                if (instance == null) { return null; }

                IUseCaseRevision res = instance as IUseCaseRevision;
                if (res != null) { return res; }

                // The lookup uses the element's own ContextRevisionPointId, so the use case is
                // read at the matching point in history.
                return Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<IUseCaseRevision>(RiaSession, instance.Id, instance.ContextRevisionPointId);
            }
        }

    }
}
