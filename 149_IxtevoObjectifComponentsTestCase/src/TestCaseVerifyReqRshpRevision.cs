/*
 * Read-only view of one historical revision of a TestCaseVerifyReqRshp dependency, wrapping an
 * IDomainDependencyRevision together with the RiaSession it came from. Plain properties forward to
 * that instance, and navigation properties reach the diagram edges that draw the relationship, its
 * owning test case, its client test case and its server requirement. Each related element is used
 * directly when it already has the IDomainElementRevision interface, and is otherwise reloaded
 * through EntityService by Id and ContextRevisionPointId. It is wrapped only when its SubtypeName
 * equals the expected fully qualified name. TestCaseVerifyReqLinkRevision navigates back to this
 * type from its edge, so the two wrappers are used as a pair.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{

    /// <summary>
    /// RevisionWrapper class for TestCaseVerifyReqRshp entity wrapper class.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(TestCaseVerifyReqRshp))]
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainDependencyRevision))]
    public class TestCaseVerifyReqRshpRevision : AbstractDomainEntityWrapperRevision
    {

        /// <summary>
        /// Passed on to each related revision wrapper this object creates, so they all query in one
        /// session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IDomainDependencyRevision Instance { get; private set; }


        [DomainElementInstanceProperty]
        public long Id
        {
            // Returns 0 rather than throwing if Instance is null.
            get { return Instance != null ? Instance.Id : default(long); }
        }

        [DomainElementInstanceProperty]
        public long Version
        {
            get { return Instance != null ? Instance.Version : default(long); }
        }

        public override object GetInstance()
        {
            return Instance;
        }


      /// <summary>
      /// Unlike Id and Version, this reads Instance without a null check; the constructor's null
      /// guard is what keeps it from throwing.
      /// </summary>
      [DomainElementInstanceProperty]
      public string Name
      {
          get
          {                                          return Instance.Name;
                                                  }
      }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }

        /// <summary>
        /// Constructor.
        /// </summary> 
        public TestCaseVerifyReqRshpRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            // Both arguments are required: every property reads Instance, and every navigation
            // needs the session.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }
            RiaSession = session;
            Instance = instance;
        }


        /// <summary>
        /// Collects the diagram edges that show this dependency and have the TestCaseVerifyReqLink
        /// subtype, building a fresh list on each read. For example, three edges of which one has
        /// another subtype give a list of two; elements that are not edges are skipped by OfType.
        /// </summary>
        [Subsets(typeof(IElementRevision), "DiagramElements", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseVerifyReqLinkRevision")]
        public virtual IList<TestCaseVerifyReqLinkRevision> TestCaseVerifyReqLinks
        {
            get 
            {
                IList<TestCaseVerifyReqLinkRevision> result = new List<TestCaseVerifyReqLinkRevision>();

                if (Instance == null)
                {
                    return result;
                }

                foreach (var edge in Instance.DiagramElements.OfType<IAbstractDiagramEdgeRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqLink"))
                {
                    result.Add(new TestCaseVerifyReqLinkRevision(RiaSession, edge));
                }

                return result;            
            }
        }



        /// <summary>
        /// The owner is accepted only when it is a TestCase; a missing parent, a failed reload or
        /// another subtype gives null.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision ParentTestCase
        {
            get 
            {
                var parent = Instance?.Parent;

                if (parent == null)
                {
                    return null;
                }

                var domainElement = parent as IDomainElementRevision;

                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, parent.Id, parent.ContextRevisionPointId);
                }
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                {
                    return new TestCaseRevision(RiaSession, domainElement);
                }
                else
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// Resolves the dependency's ClientElement the same way ParentTestCase resolves Parent,
        /// returning null unless it is a TestCase.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision SourceTestCase
        {
            get 
            {
                var client = Instance?.ClientElement;
                
                if (client == null)
                {
                    return null;
                }
                
                var domainElement = client as IDomainElementRevision;
                
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, client.Id, client.ContextRevisionPointId);
                }
                if (domainElement != null && domainElement.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase")
                {
                    return new TestCaseRevision(RiaSession, domainElement);
                }
                else
                {
                    return null;
                }
            }
        }



        /// <summary>
        /// Resolves the server end to a RequirementRevision wrapper that EntityService creates by
        /// name, matching on the Requirement wrapper subtype; a missing server, a failed query or
        /// another subtype gives null.
        /// </summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual IDomainEntityWrapper TargetRequirement
        {
            get 
            {
                var server = Instance?.ServerElement;

                if (server == null)
                {
                    return null;
                }

                IDomainElementRevision domainElement = null;

                var candidate = server as IDomainElementRevision;
                if (candidate != null)
                {
                    domainElement = candidate;
                }
                else
                {
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, server.Id, server.ContextRevisionPointId);
                }
                if (domainElement?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    return EntityService.GetWrapperInstance(RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision",  domainElement);
                }
                else
                {
                    return null;
                }
            }
        }


        /// <summary>
        /// LargeTextFormat marks the note text for RTF display; the value is null when there is no
        /// instance.
        /// </summary>
        [DomainElementInstanceProperty]
        [LargeTextFormat("RTF")]
        public string Note
        {
            get
            {
                return Instance != null ? Instance.Note : null;
            }
        }
    }
}
