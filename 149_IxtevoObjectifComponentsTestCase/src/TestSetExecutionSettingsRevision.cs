/*
 * Wraps one revision of a plain domain element, an IDomainElementRevision, as a typed settings
 * record together with the RiaSession used to read it. Name, stereotype and the property list pass
 * through to the revision. Three string properties are looked up by property name in the
 * revision's DomainElementProperties. The owning project is resolved from the revision's parent,
 * reusing it when it is already typed and querying it otherwise.
 */
namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapperRevisions
{
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
    using System;
    using System.Linq;

    /// <summary>
    /// Class that implements a wrapper revision.
    /// The class that wraps a revision of 'TestSetExecutionSettings'.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(TestCaseEntityWrapper.TestSetExecutionSettings))]
    public class TestSetExecutionSettingsRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>Gets the RiaSession.</summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>Gets the instance.</summary>
        public IDomainElementRevision Instance { get; private set; }
        #region Model_properties
        /// <summary>id property for wrapper.</summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // Gives 0 instead of throwing when no revision is held; Version follows the same
                // rule.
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
        /// <returns>Instance as <see cref="TestSetExecutionSettingsRevision"/>.</returns>
        public override object GetInstance()
        {
            // Returns the underlying domain element revision itself, not this wrapper.
            return this.Instance;
        }

        // <summary>NameOfElement property for wrapper.</summary>
        [DomainElementInstanceProperty]
        public string Name
        {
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
        /// <summary>Initializes a new instance of the <see cref="TestSetExecutionSettingsRevision"/> class.</summary>
        /// <param name="session">The session.</param>
        /// <param name="instance">The DomainElementInstance.</param>
        public TestSetExecutionSettingsRevision(RiaSession session, IDomainElementRevision instance)
        {
            // The session is kept for the Project lookup, and the instance backs every property,
            // so neither may be null.
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }
            else if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            this.Instance = instance;
        }

        /// <summary>Handles TestSetExecutionUuid string typed property.</summary>
        [DomainElementProperty]
        public string TestSetExecutionUuid
        {
            get
            {
                string result = "";
                // Takes the first property record named exactly TestSetExecutionUuid. A missing
                // record and a record with a null value both give an empty string, so callers
                // never receive null.
                var globIdProp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "TestSetExecutionUuid");
                if ((globIdProp != null) && (globIdProp.ValueAsString != null))
                {
                    result = globIdProp.ValueAsString;
                }

                return result;
            }
        }

        /// <summary>Handles SourceElementsUuids string typed property.</summary>
        [DomainElementProperty]
        public string SourceElementsUuids
        {
            get
            {
                string result = "";
                // Uses the same first-match-by-name lookup, and the stored string is returned
                // unchanged.
                var globIdProp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceElementsUuids");
                if ((globIdProp != null) && (globIdProp.ValueAsString != null))
                {
                    result = globIdProp.ValueAsString;
                }

                return result;
            }
        }

        /// <summary>Stored in ddl owner relationship type</summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual ProjectRevision Project
        {
            get
            {
                // Null-conditional access gives null both when no instance is held and when the
                // revision has no parent.
                var parent = this.Instance?.Parent;
                if (parent == null)
                {
                    return null;
                }

                // A parent that is already a ProjectRevision is returned directly. Otherwise it is
                // queried as ProjectRevision by Id at the parent's ContextRevisionPointId, with no
                // SubtypeName check.
                var result = parent as ProjectRevision;
                if (result != null)
                {
                    return result;
                }

                return EntityService.QueryEntity<ProjectRevision>(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        /// <summary>Handles sourceStateNames string typed property.</summary>
        [DomainElementProperty]
        public string SourceStateNames
        {
            get
            {
                string result = "";
                // Uses the same name lookup as the other string properties, with an empty string
                // when the record or its value is absent.
                var globIdProp = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SourceStateNames");
                if ((globIdProp != null) && (globIdProp.ValueAsString != null))
                {
                    result = globIdProp.ValueAsString;
                }

                return result;
            }
        }
    }
}
