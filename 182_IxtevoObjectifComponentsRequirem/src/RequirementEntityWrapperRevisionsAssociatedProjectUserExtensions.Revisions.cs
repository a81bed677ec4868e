/*
 * Gives read-only access to stored revisions of an associated project user. This is a dependency
 * whose client end is a requirement, whose server end is a project user, and which carries a
 * working time. AssociatedProjectUserRevision wraps one IDomainDependencyRevision together with a
 * session. Its getters read the dependency's property list and resolve the related elements,
 * querying EntityService at each element's revision point when the element is not already in the
 * form needed. The extension class starts from a live AssociatedProjectUser wrapper, asks its
 * instance for revisions by revision point or by time range, keeps those whose subtype name is
 * AssociatedProjectUser, and wraps each one.
 */
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;

using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    /// <summary>This associated project user extension can be used for revision access.
    /// It provides read only access to a associated project user. Changes to the instance will not be persisted.</summary>
    [DomainEntityWrapperRevision(typeof(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainDependencyRevision))]
    [RevisionOfDomainEntityWrapper(typeof(AssociatedProjectUser))]
    public class AssociatedProjectUserRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Passed to EntityService and to every RequirementRevision built here, so related wrappers
        /// share one session.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }
        public IDomainDependencyRevision Instance { get; private set; }

        [DomainElementInstanceProperty]
        public long Id { get { return Instance?.Id ?? 0; } }

        [DomainElementInstanceProperty]
        public long Version { get { return Instance?.Version ?? 0; } }

        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name { get { return Instance.Name; } }

        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType { get { return Instance.StereoType; } }

        [Subsets(typeof(IElementRevision), "AllProperties")]
        public System.Collections.ObjectModel.ReadOnlyCollection<IPropertyRevision> AllProperties { get { return Instance.AllProperties; } }

        /// <summary>
        /// A null session or instance throws ArgumentNullException before anything is stored.
        /// </summary>
        public AssociatedProjectUserRevision(RiaSession session, IDomainDependencyRevision instance)
        {
            if (session == null) { throw new ArgumentNullException(nameof(session)); }
            if (instance == null) { throw new ArgumentNullException(nameof(instance)); }
            this.RiaSession = session;
            this.Instance = instance;
        }

        [DomainElementProperty(), RelatedUnit(typeof(TimeUnit))]
        public long WorkingTime
        {
            get
            {
                // Zero comes back both for a missing WorkingTime entry and for a null long value,
                // and RelatedUnit declares TimeUnit as its unit.
                long result = 0;
                // Read from the dependency's own property list, DomainDependencyProperties, by
                // exact name; the first match wins.
                IDomainDependencyPropertyRevision workingTimePropertyValue = Instance.DomainDependencyProperties.FirstOrDefault(p => p.PropertyName == "WorkingTime");
                if ((workingTimePropertyValue != null) && (workingTimePropertyValue.ValueAsLong != null))
                {
                    result = workingTimePropertyValue.ValueAsLong.Value;
                }
                return result;
            }
        }

        [Subsets(typeof(IElementRevision), "Owner", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual RequirementRevision Parent {
            get
            {
                IElementRevision element;
                // The instance is viewed as IDependsRelationshipRevision to reach its parent, and
                // no parent gives null.
                element = ((IDependsRelationshipRevision)this.Instance)?.Parent;
                if (element == null) { return null; }

                // A parent that is only an IElementRevision is re-queried as a domain element at
                // its own revision point so that its SubtypeName can be checked.
                IDomainElementRevision domainElement = element as IDomainElementRevision;
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                // Only a subtype name equal to the full Requirement type name is wrapped; any
                // other subtype, or a query that returns null, yields null.
                if (domainElement?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    return new RequirementRevision(this.RiaSession, domainElement);
                }
                return null;
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ClientElement", "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision")]
        public virtual RequirementRevision Requirement {
            get
            {
                IElementRevision element;
                // Resolved the same way as Parent, but from the client end of the dependency.
                element = ((IDependsRelationshipRevision)this.Instance)?.ClientElement;
                if (element == null) { return null; }

                IDomainElementRevision domainElement = element as IDomainElementRevision;
                if (domainElement == null)
                {
                    domainElement = EntityService.QueryEntity<IDomainElementRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
                }
                if (domainElement?.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
                {
                    return new RequirementRevision(this.RiaSession, domainElement);
                }
                return null;
            }
        }

        [Subsets(typeof(IDependsRelationshipRevision), "ServerElement")]
        public virtual ProjectUserRevision ProjectUser {
            get
            {
                IElementRevision element;
                // The server end is the project user: an existing ProjectUserRevision is returned
                // as is, and otherwise it is queried by id at the element's revision point with no
                // subtype check.
                element = ((IDependsRelationshipRevision)this.Instance)?.ServerElement;
                if (element == null) { return null; }

                ProjectUserRevision projectUser = element as ProjectUserRevision;
                if (projectUser != null)
                {
                    return projectUser;
                }
                return EntityService.QueryEntity<ProjectUserRevision>(this.RiaSession, element.Id, element.ContextRevisionPointId);
            }
        }
    }

    public static class AssociatedProjectUserRevisionExtension
    {
        /// <summary>
        /// Returns the wrapper's revision at one revision point, or null when none is found or the
        /// found element has another subtype; bad arguments throw ArgumentException.
        /// </summary>
        public static AssociatedProjectUserRevision GetRevisionByRevisionPointId(this AssociatedProjectUser wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // A revision point id of 0 is treated as not set and rejected.
            if (revisionPointId == 0)
            {
                throw new ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            }
            IDomainDependencyRevision element;
            element = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            if ((element != null) && (element.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser"))
            {
                return new AssociatedProjectUserRevision(session, element);
            }
            return null;
        }

        /// <summary>
        /// Collects the wrapper's revisions within a time range, in the order the instance returns
        /// them, wrapping only those of the AssociatedProjectUser subtype.
        /// </summary>
        public static IList<AssociatedProjectUserRevision> GetRevisionsByRevisionTime(this AssociatedProjectUser wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }
            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }
            // Equal start and end times pass this check; only a start later than the end is
            // rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }            

            IList<AssociatedProjectUserRevision> entityRevisions = new List<AssociatedProjectUserRevision>();
            // A wrapper without an instance yields an empty list rather than a query.
            if (wrapper.Instance == null)
            {
                return entityRevisions;
            }
            // Revisions of other subtypes in the range are dropped; for example, three results
            // with one of another subtype give a list of two.
            foreach (IDomainDependencyRevision element in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.AssociatedProjectUser"))
            {
                entityRevisions.Add(new AssociatedProjectUserRevision(session, element));
            }
            return entityRevisions;
        }
    }
}
