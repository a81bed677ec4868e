/*
 * Wraps a read-only dependency revision from the entity store as a test case control flow,
 * exposing its own fields and turning its related elements into test case wrappers. Each
 * relationship getter takes the raw element from the wrapped revision and uses it directly when it
 * is already a domain element revision. Otherwise the getter looks it up through the session at
 * that element's context revision point. It then wraps the element only if its subtype name marks
 * it as a test case. The session and instance are set once in the constructor and shared by every
 * getter. Diagram edges are filtered the same way into control link wrappers.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;


    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(TestCaseControlFlow))]
    public class TestCaseControlFlowRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session is used for element lookups and is handed on to every wrapper the
        /// relationship getters build.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IDomainDependencyRevision Instance { get; private set; }

        [DomainElementInstanceProperty()]
        public long Id
        {
            get
            {
                return Instance != null ? Instance.Id : 0;
            }
        }

        [DomainElementInstanceProperty()]
        public long Version
        {
            get
            {
                return Instance != null ? Instance.Version : 0;
            }
        }

        /// <summary>
        /// Returns the same revision object the wrapper was built with, so callers see exactly what
        /// the getters read from.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty()]
        public string Name
        {
            get
            {
                // Unlike Id and Version, this reads the instance without a fallback and relies on
                // the constructor having rejected null.
                return Instance.Name;
            }
        }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return Instance.StereoType;
            }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return Instance.AllProperties;
            }
        }

        /// <summary>
        /// A null for either argument throws ArgumentNullException before any state is set, and the
        /// setters are private, so a constructed wrapper always holds both.
        /// </summary>
        public TestCaseControlFlowRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }


        /// <summary>
        /// Resolves the owner of the dependency. It returns null when there is no parent, when the
        /// session lookup finds nothing, or when the element is not a test case.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision ParentSuccessorTestCase
        {
            get
            {
                var elem = Instance?.Parent;
                if (elem == null) return null;
                var result = elem as IDomainElementRevision;
                // A parent that is not already a domain element revision is fetched by its id at
                // its own context revision point, so the check below runs on a full domain element
                // revision.
                if (result == null)
                {
                    result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId);
                }
                // The subtype comparison is exact and ordinal. For example, a parent whose subtype
                // is test set execution settings fails the test, and the getter yields null rather
                // than a mistyped wrapper. Each read builds a new wrapper.
                return result != null && result.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase" ? new TestCaseRevision(RiaSession, result) : null;
            }
        }

        /// <summary>
        /// Resolves the client end of the dependency, using the same lookup and subtype check as
        /// the owner getter.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision SuccessorTestCase
        {
            get
            {
                var elem = Instance?.ClientElement;
                if (elem == null) return null;
                var result = elem as IDomainElementRevision;
                if (result == null)
                {
                    result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId);
                }
                return result != null && result.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase" ? new TestCaseRevision(RiaSession, result) : null;
            }
        }

        /// <summary>
        /// Resolves the server end of the dependency, using the same lookup and subtype check as
        /// the owner getter.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision PredecessorTestCase
        {
            get
            {
                var elem = Instance?.ServerElement;
                if (elem == null) return null;
                var result = elem as IDomainElementRevision;
                if (result == null)
                {
                    result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId);
                }
                return result != null && result.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase" ? new TestCaseRevision(RiaSession, result) : null;
            }
        }

        [DomainElementInstanceProperty()]
        [LargeTextFormat("RTF")]
        public string Note
        {
            get
            {
                // The note is RTF text, and it comes back as null rather than an empty string when
                // no instance is present.
                return Instance != null ? Instance.Note : null;
            }
        }

        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseControlLinkRevision")]
        public virtual IList<TestCaseControlLinkRevision> TestCaseControlLink
        {
            get
            {
                // Each read builds a new list, so changes a caller makes to it do not reach the
                // revision. The list is empty when there is no instance.
                var result = new List<TestCaseControlLinkRevision>();
                if (Instance == null)
                {
                    return result;
                }
                // Only diagram edges whose subtype is control link are wrapped. Other diagram
                // elements and edges are skipped, and the result keeps the order of
                // DiagramElements.
                foreach (var ie in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseControlLink"))
                {
                    result.Add(new TestCaseControlLinkRevision(RiaSession, ie));
                }
                return result;
            }
        }
    }
}
