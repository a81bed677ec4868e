/*
 * Wraps a domain element revision as a test case step. Some values come straight from the wrapped
 * revision, and others are looked up by name among its domain element properties. A missing
 * property falls back to a default: false for the deleted flag and an empty string for the
 * description. The owning test case is resolved by a subtype name check, after a lookup through
 * the session when the parent is not already a domain element revision. The session and instance
 * are fixed in the constructor and shared by every getter.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Collections.ObjectModel;
    using System.Linq;


    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(TestCaseStep))]
    public class TestCaseStepRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// The session is used for the owner lookup and is passed on to the test case wrapper built
        /// from it.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IDomainElementRevision Instance { get; private set; }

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

        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty()]
        public string Name
        {
            get
            {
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
        /// A null for either argument throws ArgumentNullException before any state is set, so the
        /// getters can read the instance without checking it.
        /// </summary>
        public TestCaseStepRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null)
                throw new ArgumentNullException("session");
            if (instance == null)
                throw new ArgumentNullException("instance");

            RiaSession = session;
            Instance = instance;
        }


        /// <summary>
        /// Reads the flag from the stored properties, not from the element itself. A missing
        /// property and a property with no boolean value both read as not deleted.
        /// </summary>
        [DomainElementProperty()]
        public bool IsDeleted
        {
            get
            {
                var isDeleted = false;
                // If several properties share the name, the first one in the collection decides
                // the result.
                var isDeletedPropertyRevision = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "IsDeleted");           
                if (isDeletedPropertyRevision != null)
                {
                    if (isDeletedPropertyRevision.ValueAsBool.HasValue)
                    {
                        isDeleted = isDeletedPropertyRevision.ValueAsBool.Value;
                    }
                }
                return isDeleted;
            }
        }

        /// <summary>
        /// Resolves the owner of the step. It returns null when there is no parent, when the lookup
        /// finds nothing, or when the owner is not a test case.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions.TestCaseRevision")]
        public virtual TestCaseRevision ParentTestCase
        {
            get
            {
                var elem = Instance?.Parent;
                if (elem == null) return null;
                var result = elem as IDomainElementRevision;
                if (result == null)
                {
                    result = EntityService.QueryEntity<IDomainElementRevision>(RiaSession, elem.Id, elem.ContextRevisionPointId);
                }
                // The subtype comparison is exact. An owner of any other subtype, such as another
                // step, yields null, and each read builds a new wrapper.
                return result != null && result.SubtypeName == "Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCase" ? new TestCaseRevision(RiaSession, result) : null;
            }
        }

        [DomainElementProperty()]
        [LargeTextFormat("RTF")]
        public string StepDescription
        {
            get
            {
                // Starting from an empty string means callers get an empty string, not null, when
                // the property is missing or has no RTF value.
                var propValue = "";
                var foundProp = Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "StepDescription");
                if (foundProp != null && foundProp.ValueAsRtf != null)
                {
                    propValue = foundProp.ValueAsRtf;
                }
                return propValue;
            }
        }
    }
}
