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
    /// Domain entity wrapper for a user story board revision.
    /// </summary>
    [RevisionOfDomainEntityWrapper(typeof(UserStoryBoard))]
    [DomainEntityWrapperRevision(typeof(IDomainElementRevision))]
    public class UserStoryBoardRevision : AbstractDomainEntityWrapperRevision 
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
                // The constructor rejects a null instance, so zero here only marks an element with
                // no stored identity if Instance is somehow unset.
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
                // This getter has no null guard and relies on the constructor having rejected a
                // null instance.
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
        /// Initializes a new instance of the UserStoryBoardRevision class.
        /// </summary>
        /// <param name="session"> The context session. </param>
        /// <param name="instance"> The IDomainElementRevision instance, which this UserStoryBoardRevision holds. </param>
        public UserStoryBoardRevision(RiaSession session, IDomainElementRevision instance)
        {
            if (session == null) throw new ArgumentNullException("session");
            if (instance == null) throw new ArgumentNullException("instance");
            this.RiaSession = session;
            this.Instance = instance;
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
                // The activity is taken from the referenced element, which is separate from the
                // owning parent used by Package and ParentAsPattern.
                var parent = this.Instance?.ReferencedElement;
                if (parent == null) return null;
                if (parent is ActivityRevision )
                    return parent as ActivityRevision ;
                // A referenced element that is not already an ActivityRevision is looked up at its
                // own context revision point, keeping the result at the same point in history.
                return EntityService.QueryEntity<ActivityRevision >(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }


        /// <summary>
        /// The Package is linked to the parent element revision.
        /// Gets the parent wrapper IPackageRevision of the UserStoryBoardRevision
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual IPackageRevision Package
        {
            get
            {
                // Package and ParentAsPattern read the same Parent; at most one of them normally
                // matches directly, and the other falls back to a query typed to the type it
                // expects.
                var parent = this.Instance?.Parent;
                if (parent == null) return null;
                if (parent is IPackageRevision )
                    return parent as IPackageRevision ;
                return EntityService.QueryEntity<IPackageRevision >(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
        
        /// <summary>
        /// ElementRevision clients.
        /// Gets the list IList&lt;IDomainEntityWrapper&gt; of wrapper ViewGroupReferenceItemRevision that are 
        /// revisions of the ViewGroupReferenceItem's (client of the revision:ViewGroupReferenceItem relationship maintainer) 
        /// client of the ViewGroupReferenceItemRevision.
        /// The ViewGroupReferenceItemRevision entity the wrapper instance holds with maintains which 
        /// UserStoryBoardRevision relates to. 
        /// The wrapper instance is the client of the revision:ViewGroupReferenceItem relationship.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Clients","Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision")]
        public virtual IList<IDomainEntityWrapper> ViewGroupReferenceItems
        {
            get
            {
                IList<IDomainEntityWrapper> retVal = new List<IDomainEntityWrapper>();
                // A missing client list gives an empty list rather than null.
                if (this.Instance?.Clients == null) return retVal;
                // The filter uses the live ViewGroupReferenceItem subtype name while the wrapper
                // is built from the revision type name; both strings must change together.
                foreach (IDomainDependencyRevision el in this.Instance?.Clients.OfType<IDomainDependencyRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ViewGroupReferenceItem"))
                    retVal.Add(EntityService.GetWrapperInstance(this.RiaSession, "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ViewGroupReferenceItemRevision", el));
                return retVal;
            }
        }
        /// <summary>
        /// The Pattern is linked to the parent element revision.
        /// Gets the parent wrapper PatternRevision of the UserStoryBoardRevision.
        /// </summary>
        [Subsets(typeof(IElementRevision), "Owner")]
        public virtual PatternRevision ParentAsPattern
        {
            get
            {
                // A user story board may be owned by a pattern instead of a package; this reads
                // the same parent as Package but expects a PatternRevision.
                var parent = this.Instance?.Parent;
                if (parent == null) return null;
                if (parent is PatternRevision )
                    return parent as PatternRevision ;
                return EntityService.QueryEntity<PatternRevision >(this.RiaSession, parent.Id, parent.ContextRevisionPointId);
            }
        }
    }

    /// <summary>
    /// Domain entity wrapper extensions for revisions of a user story board.
    /// </summary>
    public static class UserStoryBoardRevisionExtension 
    {
        /// <summary>
        /// Gets a new instance of the UserStoryBoardRevision with the given revisionPointId by using RiaSession.
        /// </summary>
        public static UserStoryBoardRevision GetRevisionByRevisionPointId(this UserStoryBoard wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // Zero means the revision point is unset and is rejected; other values go straight to
            // the instance lookup.
            if (revisionPointId == 0) throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // wrapper.Instance is used here without a null check, whereas the time-span lookup
            // below returns an empty list for a null Instance.
            IDomainElementRevision rev = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype check makes a revision point that resolves to another element kind
            // return null instead of a wrong wrapper.
            if (rev != null && rev.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard")
                return new UserStoryBoardRevision(session, rev);
            return null;
        }

        /// <summary>
        /// Gets a list of UserStoryBoardRevisions matching the given time span.
        /// </summary>
        public static IList<UserStoryBoardRevision> GetRevisionsByRevisionTime(
            this UserStoryBoard wrapper, 
            RiaSession session, 
            DateTime startRevisionTime,
            DateTime endRevisionTime)
        {
            if (wrapper == null) throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null) throw new ArgumentException("RiaSession cannot be null.", "session");
            // A zero-length span with equal start and end times is accepted.
            if (startRevisionTime > endRevisionTime) throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<UserStoryBoardRevision> retVal = new List<UserStoryBoardRevision>();
            if (wrapper.Instance == null) return retVal;
            // Revisions of any other subtype in the span are skipped, so the list is empty rather
            // than null when none match.
            foreach (IDomainElementRevision rev in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard"))
                retVal.Add(new UserStoryBoardRevision(session, rev));
            return retVal;
        }
    }

    /// <summary>
    /// EntityWrapper extension properties and methods for the parent type entity.
    /// </summary>
    [EntityWrapperExtension(typeof(PatternRevision))]
    public static class ActivityEntityWrappersRevisionsPatternExt 
    {
        /// <summary>
        /// Gets the UserStoryBoard elements which are owned by the pattern.
        /// </summary>
        [ExtensionMethodWrapperType(typeof(UserStoryBoardRevision))]
        [Subsets(typeof(IElementRevision), "DomainElements")]
        public static IList<UserStoryBoardRevision> GetPatternUserStoryBoards(this PatternRevision patternRevision, RiaSession session)
        {
            // The pattern revision is not null-checked, and each matching domain element is
            // wrapped directly without a session query.
            IList<UserStoryBoardRevision> retVal = new List<UserStoryBoardRevision>();
            // Only owned elements with the UserStoryBoard subtype are kept; every other kind of
            // element owned by the pattern is skipped.
            foreach (var de in patternRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers.UserStoryBoard"))
                retVal.Add(new UserStoryBoardRevision(session, de));
            return retVal;
        }
    }
}
