/*
 * Presents one stored domain element revision as a read-only spec hierarchy node, resolving every
 * value from the wrapped revision each time a getter runs. The constructor stores the session and
 * the revision once, and every other member reads them. Scalar values come either straight from
 * the revision or from its named entries in DomainElementProperties, with a fixed default when an
 * entry is absent. Navigation members find the referenced element, the parent or the children.
 * They query EntityService when a reference is not already a full domain element revision, keep
 * only matches with the expected SubtypeName, and wrap each match in a new wrapper object.
 */
namespace Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
    using Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers;
    using Ixtevo.RiaFramework.RiaEntityAttributes;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

    /// <summary>
    /// Nothing is cached, so each read of a navigation property builds new wrapper objects and may
    /// repeat an EntityService query. Two reads of the same property therefore return equal data
    /// but not the same object.
    /// </summary>
    [DomainEntityWrapperRevisionAttribute(typeof(IDomainElementRevision))]
    [RevisionOfDomainEntityWrapper(typeof(SpecHierarchy))]
    public class SpecHierarchyRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Gets the current <see cref="RiaSession"/>.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets the current instance.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; }

        /// <summary>
        /// Falls back to 0 when there is no wrapped revision. The constructor rejects a null
        /// instance, so on a constructed wrapper this always returns the revision's own Id.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                long getterValue;
                if (this.Instance != null)
                {
                    getterValue = this.Instance.Id;
                }
                else
                {
                    getterValue = 0L;
                }

                long id = getterValue;
                return id;
            }
        }

        /// <summary>
        /// Uses the same null fallback as Id. Here it yields 0 instead of the revision's Version
        /// number.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                long getterValue;
                if (this.Instance != null)
                {
                    getterValue = this.Instance.Version;
                }
                else
                {
                    getterValue = 0L;
                }

                long version = getterValue;
                return version;
            }
        }

        /// <summary>
        /// Exposes the wrapped revision as a plain object so base-class code can reach it without
        /// knowing the IDomainElementRevision type.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Has no null guard, unlike Id and Version. It relies on the constructor having refused a
        /// null instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                string name = this.Instance.Name;
                return name;
            }
        }

        /// <summary>
        /// Passes the stereotype revision through unchanged, so it is null whenever the wrapped
        /// revision has none.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                IStereoTypeRevision stereoType = this.Instance.StereoType;
                return stereoType;
            }
        }

        /// <summary>
        /// Returns the revision's own read-only collection rather than a copy. Callers cannot add
        /// or remove entries through it.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                ReadOnlyCollection<IPropertyRevision> allProperties = this.Instance.AllProperties;
                return allProperties;
            }
        }

        /// <summary>
        /// Both arguments are mandatory. The session is checked first, so a call with both null
        /// reports "session". Nothing else about the instance, such as its SubtypeName, is
        /// validated here.
        /// </summary>
        public SpecHierarchyRevision(
            RiaSession session,
            IDomainElementRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (instance == null)
            {
                throw new ArgumentNullException("instance");
            }

            this.RiaSession = session;
            this.Instance = instance;
        }

        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                string getterValue = "";
                // Takes the first entry named exactly "Description", using a case-sensitive match.
                // If several entries share the name, later ones are ignored. A missing entry and a
                // null RTF value both produce an empty string rather than null.
                IDomainElementPropertyRevision elementProperty = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => p.PropertyName == "Description");
                if (elementProperty != null && elementProperty.ValueAsRtf != null)
                {
                    getterValue = elementProperty.ValueAsRtf;
                }

                string description = getterValue;
                return description;
            }
        }

        [DomainElementProperty]
        public bool IsTableInternal
        {
            get
            {
                bool getterValue = false;
                // Reads the value as a nullable bool and falls back to false. A missing entry, an
                // entry without a bool value, and a stored false all give the same result.
                IDomainElementPropertyRevision elementProperty = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => p.PropertyName == "IsTableInternal");
                if (elementProperty != null)
                {
                    if (elementProperty.ValueAsBool.HasValue)
                    {
                        getterValue = elementProperty.ValueAsBool.Value;
                    }
                }

                bool isTableInternal = getterValue;
                return isTableInternal;
            }
        }

        [DomainElementProperty]
        public bool IsEditable
        {
            get
            {
                bool getterValue = false;
                // Uses the same lookup and false default as IsTableInternal, keyed on the entry
                // named "IsEditable".
                IDomainElementPropertyRevision elementProperty = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => p.PropertyName == "IsEditable");
                if (elementProperty != null)
                {
                    if (elementProperty.ValueAsBool.HasValue)
                    {
                        getterValue = elementProperty.ValueAsBool.Value;
                    }
                }

                bool isEditable = getterValue;
                return isEditable;
            }
        }

        [DomainElementProperty]
        public string EditableAtts
        {
            get
            {
                string getterValue = "";
                // Returns the stored string as it is, without parsing or splitting it. The result
                // is empty when the entry or its value is missing.
                IDomainElementPropertyRevision elementProperty = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => p.PropertyName == "EditableAtts");
                if (elementProperty != null && elementProperty.ValueAsString != null)
                {
                    getterValue = elementProperty.ValueAsString;
                }

                string editableAtts = getterValue;
                return editableAtts;
            }
        }

        [Subsets(typeof(IElementRevision), "ReferencedElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual IDomainEntityWrapper Requirement
        {
            get
            {
                IDomainEntityWrapper getterValue;
                // Returns null when there is no wrapped revision or no referenced element.
                // Otherwise the reference is used directly if it is already an
                // IDomainElementRevision. If not, it is loaded by Id and ContextRevisionPointId in
                // the current session.
                IElementRevision referencedElement = this.Instance?.ReferencedElement;
                if (referencedElement == null)
                {
                    getterValue = null;
                }
                else
                {
                    IDomainElementRevision referencedElementInternal = null;
                    if (referencedElement is IDomainElementRevision tempValue)
                    {
                        referencedElementInternal = tempValue;
                    }
                    else
                    {
                        referencedElementInternal = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, referencedElement.Id, referencedElement.ContextRevisionPointId);
                    }

                    // The null-conditional covers a query that finds nothing. A subtype other than
                    // the requirement subtype also gives null, so an element that refers to
                    // something else never yields a wrapper.
                    if (referencedElementInternal?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                    {
                        // The wrapper is obtained by its type name through EntityService, so this
                        // class holds no compile-time reference to the requirement revision type.
                        getterValue = EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision", referencedElementInternal);
                    }
                    else
                    {
                        getterValue = null;
                    }
                }

                IDomainEntityWrapper requirement = getterValue;
                return requirement;
            }
        }

        [Subsets(typeof(IElementRevision), "DomainElements", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecHierarchyRevision")]
        public virtual IList<SpecHierarchyRevision> SpecHierarchies
        {
            get
            {
                // A new list is built on each read, so changes a caller makes to it do not affect
                // the model or later reads.
                List<SpecHierarchyRevision> getterValue = new List<SpecHierarchyRevision>();

                if (this.Instance == null)
                {
                    return getterValue;
                }

                // Keeps only direct children whose SubtypeName equals the spec hierarchy subtype
                // exactly. Children of other kinds are skipped, and the list keeps the order in
                // which DomainElements enumerates them.
                var specHierarchiesQuery = from p in this.Instance.DomainElements
                                          where p.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy"
                                          select p;

                foreach (IDomainElementRevision myEntity in specHierarchiesQuery)
                {
                    getterValue.Add(new SpecHierarchyRevision(this.RiaSession, myEntity));
                }
                return getterValue;
            }
        }

        [DomainElementProperty]
        public string ReqIfIdentifier
        {
            get
            {
                string getterValue = "";
                // Uses the same first-match lookup and empty-string fallback as EditableAtts,
                // keyed on "ReqIfIdentifier".
                IDomainElementPropertyRevision elementProperty = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => p.PropertyName == "ReqIfIdentifier");
                if (elementProperty != null && elementProperty.ValueAsString != null)
                {
                    getterValue = elementProperty.ValueAsString;
                }

                string reqIfIdentifier = getterValue;
                return reqIfIdentifier;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecificationRevision")]
        public virtual SpecificationRevision Specification
        {
            get
            {
                SpecificationRevision getterValue;
                // Specification and ParentSpecHierarchy both resolve the same Parent but require
                // different subtypes, so at most one of them is non-null. For example, a parent
                // with the Specification subtype gives a SpecificationRevision here, while
                // ParentSpecHierarchy returns null for the same revision.
                IElementRevision owner = this.Instance?.Parent;
                if (owner == null)
                {
                    getterValue = null;
                }
                else
                {
                    IDomainElementRevision ownerInternal = null;
                    if (owner is IDomainElementRevision tempValue)
                    {
                        ownerInternal = tempValue;
                    }
                    else
                    {
                        // A parent reference that is not a full revision is loaded in this
                        // session. A failed lookup returns null and leads to a null result through
                        // the check below.
                        ownerInternal = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
                    }

                    if (ownerInternal != null && ownerInternal.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.Specification")
                    {
                        // Built directly with the constructor rather than through
                        // EntityService.GetWrapperInstance, because the type is defined in this
                        // component.
                        getterValue = new SpecificationRevision(this.RiaSession, ownerInternal);
                    }
                    else
                    {
                        getterValue = null;
                    }
                }

                SpecificationRevision specification = getterValue;
                return specification;
            }
        }

        [DomainElementProperty]
        public string ReqIfAlternativeID
        {
            get
            {
                string getterValue = "";
                // Same lookup pattern as ReqIfIdentifier, keyed on "ReqIfAlternativeID". An absent
                // value reads as an empty string.
                IDomainElementPropertyRevision elementProperty = this.Instance.DomainElementProperties.FirstOrDefault((IDomainElementPropertyRevision p) => p.PropertyName == "ReqIfAlternativeID");
                if (elementProperty != null && elementProperty.ValueAsString != null)
                {
                    getterValue = elementProperty.ValueAsString;
                }

                string reqIfAlternativeID = getterValue;
                return reqIfAlternativeID;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappersRevisions.SpecHierarchyRevision")]
        public virtual SpecHierarchyRevision ParentSpecHierarchy
        {
            get
            {
                SpecHierarchyRevision getterValue;
                // Walks one level up only. A node directly under a specification gets null here,
                // so callers climbing the tree must switch to Specification at that point.
                IElementRevision owner = this.Instance?.Parent;
                if (owner == null)
                {
                    getterValue = null;
                }
                else
                {
                    IDomainElementRevision ownerInternal = null;
                    if (owner is IDomainElementRevision tempValue)
                    {
                        ownerInternal = tempValue;
                    }
                    else
                    {
                        ownerInternal = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, owner.Id, owner.ContextRevisionPointId);
                    }

                    // The parent must carry the spec hierarchy subtype. If it does, it is wrapped
                    // in a new instance of this class, sharing the session, so repeated reads of
                    // this property can climb the hierarchy.
                    if (ownerInternal != null && ownerInternal.SubtypeName == "Ixtevo.Objectif.Components.ReqIfSupportComponent.ReqIfSupportEntityWrappers.SpecHierarchy")
                    {
                        getterValue = new SpecHierarchyRevision(this.RiaSession, ownerInternal);
                    }
                    else
                    {
                        getterValue = null;
                    }
                }

                SpecHierarchyRevision parentSpecHierarchy = getterValue;
                return parentSpecHierarchy;
            }
        }
    }
}
