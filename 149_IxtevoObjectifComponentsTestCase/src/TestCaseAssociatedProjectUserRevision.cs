/*
 * Wraps one revision of a dependency element, held as an IDomainDependencyRevision, together with
 * the RiaSession it was read through. Simple properties pass straight through to that revision.
 * The navigation properties turn its parent, client and server ends into typed revision wrappers.
 * Each navigation step reuses the linked object when it already has the needed type, and otherwise
 * loads it with EntityService.QueryEntity using the linked element's Id and
 * ContextRevisionPointId. That is why the session stored by the constructor is needed for every
 * lookup.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;

    /// <summary>
    /// Class that implements a wrapper revision.
    /// The class that wraps a revision of 'TestCaseAssociatedProjectUser'.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(TestCaseEntityWrapper.TestCaseAssociatedProjectUser))]
    [DomainEntityWrapperRevision(typeof(IDomainDependencyRevision))]
    public class TestCaseAssociatedProjectUserRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>Gets the RiaSession.</summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>Gets the instance.</summary>
        public IDomainDependencyRevision Instance { get; private set; }
        #region Model_properties
        /// <summary>id property for wrapper.</summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Returns 0 rather than throwing when no revision is held; Version below follows
                // the same rule.
                if (this.Instance != null)
                {
                    return this.Instance.Id;
                }
                return 0;
            }
        }

        /// <summary>Version property for wrapper.</summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                if (this.Instance != null)
                {
                    return this.Instance.Version;
                }
                return 0;
            }
        }

        /// <summary>Returns through instance wrapped domain instance.</summary>
        /// <returns>Instance as <see cref="TestCaseAssociatedProjectUserRevision"/>.</returns>
        public override object GetInstance()
        {
            // Hands back the raw dependency revision rather than this wrapper, so callers reach
            // the underlying framework object.
            return this.Instance;
        }

        // <summary>NameOfElement property for wrapper.</summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            // Unlike Id and Version there is no null check here; this relies on the constructor
            // having rejected a null instance, and Instance has a private setter.
            get { return this.Instance.Name; }
        }

        /// <summary>The StereoType property value.</summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get { return this.Instance.StereoType; }
        }

        /// <summary>All properties list.</summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return this.Instance.AllProperties; }
        }
        #endregion Model_properties

        /// <summary>Initializes a new instance of the <see cref="TestCaseAssociatedProjectUserRevision"/> class.</summary>
        /// <param name="session">The session.</param>
        /// <param name="instance">The DomainElementInstance.</param>
        public TestCaseAssociatedProjectUserRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            // Both arguments are required: the session is used later by the navigation properties
            // to query linked revisions, and the instance backs every property.
            if (session == null)
            {
                throw new System.ArgumentNullException("session");
            }
            else if (instance == null)
            {
                throw new System.ArgumentNullException("instance");
            }

            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>Parent relationship type</summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision Parent
        {
            get
            {
                // The null-conditional access yields null both when no instance is held and when
                // the revision has no parent.
                var parent = this.Instance?.Parent;
                if (parent == null)
                {
                    return null;
                }

                // A parent that is already a domain element revision is used as is, with no query;
                // otherwise it is loaded by its Id at the parent's own ContextRevisionPointId.
                var result = parent as IDomainElementRevision;
                if (result == null)
                {
                    result = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
                }

                // Only a parent whose SubtypeName is the TestCase subtype is wrapped. A parent of
                // any other subtype, or one the query did not return, gives null instead of a
                // wrongly typed wrapper.
                if ((result != null) && (result.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"))
                {
                    return new TestCaseRevision(this.RiaSession, result);
                }

                return null;
            }
        }

        /// <summary>Client relationship type</summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision TestCase
        {
            get
            {
                var client = this.Instance?.ClientElement;
                if (client == null)
                {
                    return null;
                }

                // Resolves the client end of the dependency the same way as Parent: reuse it if it
                // is already a domain element revision, otherwise query it, then require the
                // TestCase subtype.
                var result = client as IDomainElementRevision;
                if (result == null)
                {
                    result = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, client.Id, client.ContextRevisionPointId);
                }

                if ((result != null) && (result.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase"))
                {
                    return new TestCaseRevision(this.RiaSession, result);
                }

                return null;
            }
        }

        /// <summary>Server relationship type</summary>
        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual ProjectUserRevision ProjectUser
        {
            get
            {
                var server = this.Instance?.ServerElement;
                if (server == null)
                {
                    return null;
                }

                // Unlike the other two ends, the server end is returned directly when it is
                // already a ProjectUserRevision. Otherwise it is queried as ProjectUserRevision
                // with no SubtypeName check, so only the type requested from QueryEntity decides
                // the result.
                var result = server as ProjectUserRevision;
                if (result != null)
                {
                    return result;
                }

                return EntityService.QueryEntity<ProjectUserRevision>(this.RiaSession, server.Id, server.ContextRevisionPointId);
            }
        }
    }
}
