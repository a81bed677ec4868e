using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions
{
    /// <summary>
    /// Domain entity wrapper for an earned value analysis revision.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(EarnedValueAnalysis))]
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    public class EarnedValueAnalysisRevision : AbstractDomainEntityWrapperRevision 
    {
        /// <summary>
        /// Gets the RiaSession.
        /// </summary>
        protected RiaSession RiaSession { get; private set; } 

        /// <summary>
        /// Gets the wrapper entity instance for revisions.
        /// </summary>
        public IDomainElementRevision Instance { get; private set; } 

        /// <summary>
        /// Gets the Id of the wrapped entity instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id
        {
            get
            {
                // The constructor rejects a null instance, so this zero branch is reached only if
                // Instance is left unset some other way; zero then stands for an element with no
                // stored identity.
                if (this.Instance == null) return 0; // New instance
                return this.Instance.Id;
            }
        }

        /// <summary>
        /// Gets the version of the wrapped entity instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Version
        {
            get
            {
                // Same rule as Id: zero is returned instead of throwing when there is no wrapped
                // instance.
                if (this.Instance == null) return 0; // New instance
                return this.Instance.Version;
            }
        }

        /// <summary>
        /// Gets the entity of the wrapped entity instance.
        /// </summary>
        public override object GetInstance()
        {
            return this.Instance;
        }

        /// <summary>
        /// Gets the name of the wrapped entity instance.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name
        {
            get
            {
                // Unlike Id and Version, this getter does not guard against a null Instance and
                // relies on the constructor having rejected null.
                return this.Instance.Name;
            }
        }

        /// <summary>
        /// Gets the stereo type of the wrapped entity instance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "StereoType")]
        public IStereoTypeRevision StereoType
        {
            get
            {
                return this.Instance.StereoType;
            }
        }

        /// <summary>
        /// Gets all properties of the wrapped entity instance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "AllProperties")]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get
            {
                return this.Instance.AllProperties;
            }
        }

        /// <summary>
        /// The Activity is linked to the referenced element revision.
        /// Gets the referenced wrapper ActivityRevision of the wrapped entity instance.
        /// </summary>
        [Subsets(typeof(IElementRevision), "ReferencedElement")]
        public virtual ActivityRevision Activity
        {
            get
            {
                // The activity comes from the referenced element, not from the parent, so an
                // analysis can point to an activity outside its owning package.
                var parent = this.Instance?.ReferencedElement;
                if (parent == null) return null;
                // When the referenced element already is an ActivityRevision it is returned as is,
                // which avoids a query through the session.
                if (parent is ActivityRevision )
                    return parent as ActivityRevision ;
                // Otherwise the activity is looked up by id at the referenced element's own
                // context revision point, so the result matches that element's point in history
                // rather than the latest state.
                return EntityService.QueryEntity<ActivityRevision >(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Initializes a new instance of the EarnedValueAnalysisRevision class.
        /// </summary>
        /// <param name="session"> The context session. </param>
        /// <param name="instance"> The IDomainElementRevision instance, which this EarnedValueAnalysisRevision holds. </param>
        public EarnedValueAnalysisRevision(RiaSession session, IDomainElementRevision instance)
        {
            // Both arguments are required; every non-null-safe getter below depends on Instance
            // being set here.
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
        }
        /// <summary>
        /// Gets the SprintDuration.
        /// </summary>
        [DomainElementProperty]
        public long SprintDuration
        {
            get
            {
                long retVal = 0;
                // Only the first property named SprintDuration counts; later duplicates with the
                // same name are ignored.
                IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "SprintDuration");
                if (prop != null)
                {
                    // A missing property and a property with no long value both yield zero, so
                    // callers cannot tell an unset duration from a duration of zero.
                    if (prop.ValueAsLong != null)
                        retVal = prop.ValueAsLong.Value;
                }
                return retVal;
            }
        }


        /// <summary>
        /// The Package is linked to the parent element revision.
        /// Gets the parent wrapper IPackageRevision of the EarnedValueAnalysisRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
                // The owning package is the parent element; a parent that is not already an
                // IPackageRevision is queried at its own context revision point.
                var parent = this.Instance?.Parent;
                if (parent == null) return null;
                if (parent is IPackageRevision )
                    return parent as IPackageRevision ;
                return EntityService.QueryEntity<IPackageRevision >(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }

        /// <summary>
        /// Gets the list of ViewGroupReferenceItem revisions in which the wrapper instance participates as a client.
        /// </summary>
        [Subsets( typeof(IElementRevision), "Clients","Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItem
        {
            get
            {
                IList<IDomainEntityWrapper> retVal = new List<IDomainEntityWrapper>();
                // A missing client list gives an empty list, never null.
                if (this.Instance?.Clients == null) return retVal;
                // Only dependencies whose subtype is the live ViewGroupReferenceItem type are
                // kept, and each is wrapped by the matching revision type name, so the two strings
                // must stay paired.
                foreach (IDomainDependencyRevision el in this.Instance?.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                    retVal.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", el));
                return retVal;
            }
        }

        /// <summary>
        /// Gets the EarnedValueKind.
        /// </summary>
        [DomainElementProperty]
        public long EarnedValueKind
        {
            get
            {
                long retVal = 0;
                // Read the same way as SprintDuration: first matching property wins, and absent or
                // non-long values give zero.
                IDomainElementPropertyRevision prop = this.Instance.DomainElementProperties.FirstOrDefault(p => p.PropertyName == "EarnedValueKind");
                if (prop != null)
                {
                    if (prop.ValueAsLong != null)
                        retVal = prop.ValueAsLong.Value;
                }
                return retVal;
            }
        }

    }

    /// <summary>
    /// Domain entity wrapper extensions for revisions of an earned value analysis.
    /// </summary>
    public static class EarnedValueAnalysisRevisionExtension 
    {
        /// <summary>
        /// Gets a new instance of the EarnedValueAnalysisRevision with the given revisionPointId by using RiaSession.
        /// </summary>
        public static EarnedValueAnalysisRevision GetRevisionByRevisionPointId(this EarnedValueAnalysis wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Zero is treated as an unset revision point and rejected; any other value, including
            // negative ones, is passed on.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // This dereferences wrapper.Instance without a null check, unlike
            // GetRevisionsByRevisionTime, which returns an empty list when Instance is null.
            IDomainElementRevision rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype check ensures a revision point that resolves to some other element kind
            // yields null rather than a mistyped wrapper.
            if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis")
                return new EarnedValueAnalysisRevision(session, rev);
            return null;
        }

        /// <summary>
        /// Gets a list of EarnedValueAnalysisRevisions matching the given time span.
        /// </summary>
        public static IList<EarnedValueAnalysisRevision> GetRevisionsByRevisionTime(
            this EarnedValueAnalysis wrapper, 
            RiaSession session, 
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Equal start and end times are allowed; only a start later than the end is rejected.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<EarnedValueAnalysisRevision> retVal = new List<EarnedValueAnalysisRevision>();
            if (wrapper.Instance == null) return retVal;
            // Revisions of other subtypes in the span are dropped silently, so the result can be
            // shorter than what the instance returns, and is empty rather than null when nothing
            // matches.
            foreach (IDomainElementRevision rev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.EarnedValueAnalysis"))
                retVal.Add(new EarnedValueAnalysisRevision(session, rev));
            return retVal;
        }
    }
}
