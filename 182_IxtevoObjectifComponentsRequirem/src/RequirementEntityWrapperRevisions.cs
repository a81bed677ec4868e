/*
 * Builds typed, read-only revision views for the requirement component on top of generic revision
 * elements. Each method or property fetches generic revisions from a user revision, a requirement
 * or diagram instance, or a diagram element's parent or children. It keeps only those whose
 * SubtypeName exactly equals a fully qualified requirement wrapper name and wraps each match
 * together with the RiaSession it was given. Lane and region wrappers navigate to each other: a
 * region lists its lane children and a lane resolves its parent region, so one session carries
 * through every wrapper reached this way. When a parent does not already implement the expected
 * revision interface, the session is queried by the parent's id and context revision point.
 */
#region using

using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

#endregion using

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions
{
    /// <summary>
    /// Extends UserRevision with typed views over its DomainElements; each call builds a new list,
    /// which is empty when nothing matches, and nothing is cached between calls.
    /// </summary>
    [EntityWrapperExtension(typeof(UserRevision))]
    public static class RequirementEntityWrapperRevisionsUserExt
    {
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.DomainElements))]
        [ExtensionMethodWrapperType(typeof(ActivityBacklogItemSettingsRevision))]
        public static IList<ActivityBacklogItemSettingsRevision> GetActivityBacklogItemSettings(this UserRevision userRevision, RiaSession session)
        {
            // A fresh List is returned on every call, so callers may modify it without affecting
            // the user revision.
            IList<ActivityBacklogItemSettingsRevision> result = new List<ActivityBacklogItemSettingsRevision>();
            // The match is an exact, case-sensitive string comparison against the full wrapper
            // type name, so an element whose SubtypeName differs in any character is skipped.
            foreach (var p in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogItemSettings"))
            {
                // The caller's session is handed to each wrapper together with the matching
                // element.
                result.Add(new ActivityBacklogItemSettingsRevision(session, p));
            }
            return result;
        }

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.DomainElements))]
        [ExtensionMethodWrapperType(typeof(ActivityBacklogSettingsRevision))]
        public static IList<ActivityBacklogSettingsRevision> GetActivityBacklogSettings(this UserRevision userRevision, RiaSession session)
        {
            IList<ActivityBacklogSettingsRevision> result = new List<ActivityBacklogSettingsRevision>();
            // This subtype string differs from the item-settings one above, so a given element can
            // appear in at most one of the two lists.
            foreach (var p in userRevision.DomainElements.Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityBacklogSettings"))
            {
                result.Add(new ActivityBacklogSettingsRevision(session, p));
            }
            return result;
        }
    }

    /// <summary>
    /// Revision-history helpers for requirements that delegate to the wrapped instance and keep
    /// only results of the Requirement subtype.
    /// </summary>
    public static class RequirementRevisionHistoryExtension
    {
        /// <summary>
        /// Returns the element's revisions between two revision time points.
        /// </summary>
        /// <param name="wrapper">The entity wrapper for which the revisions are returned.</param>
        /// <param name="session">Session.</param>
        /// <param name="startRevisionTime">Revision timestamp for revision validity period start date.</param>
        /// <param name="endRevisionTime">Revision timestamp for revision validity period end date.</param>
        /// <returns>An ordered list of element's revisions between revision start and end time revision points.</returns>
        /// <exception cref="ArgumentException">Thrown when <paramref name="wrapper"/> or <paramref name="session"/> is <c>null</c> or <paramref name="startRevisionTime"/> is bigger than <paramref name="endRevisionTime"/>.</exception>
        public static IList<RequirementRevision> GetRevisionsByRevisionTime(this RequirementRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            // Null arguments raise ArgumentException rather than ArgumentNullException, matching
            // the documented exception.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            // Equal start and end times pass this check; only a start strictly later than the end
            // is rejected.
            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<RequirementRevision> result = new List<RequirementRevision> ();

            // Validation runs before this check, so bad arguments still throw even when there is
            // no instance; a missing instance yields an empty list instead of an exception.
            if (wrapper.Instance == null)
            {
                return result;
            }
            // The time-range query is done by the instance itself; Where keeps the order that call
            // returns and drops revisions of any other subtype.
            foreach (IDomainElementRevision dom in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
            {
                result.Add(new RequirementRevision(session, dom));
            }
            return result;
        }

        /// <summary>
        /// Returns revisions of an element that have a version control commit
        /// </summary>
        /// <param name="wrapper">The entity wrapper for which the revisions are returned.</param>
        /// <param name="session">Session.</param>
        /// <returns>An ordered list of the element's revisions, sorted by the order of creation in the model repository.</returns>
        public static IList<RequirementRevision> GetRevisionsWithVersionControlCommit(this Requirement wrapper, RiaSession session)
        {
            // This overload extends the live Requirement wrapper, not a revision, and has no time
            // range, so only the two null checks apply.
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            IList<RequirementRevision> result = new List<RequirementRevision>();

            if (wrapper.Instance == null)
            {
                return result;
            }
            // Same subtype filter as the time-based query, applied to revisions that have a
            // version control commit.
            foreach (IDomainElementRevision dom in wrapper.Instance.GetRevisionsWithVersionControlCommit(session).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
            {
                result.Add(new RequirementRevision(session, dom));
            }
            return result;
        }
    }

    /// <summary>
    /// Diagram counterpart of the requirement history helper, with the same validation and
    /// empty-result rules.
    /// </summary>
    public static class RequirementsDiagramRevisionHistoryExtension
    {
        /// <summary>
        /// Returns the element's revisions between two revision time points.
        /// </summary>
        /// <param name="wrapper">The entity wrapper for which the revisions are returned.</param>
        /// <param name="session">Session.</param>
        /// <param name="startRevisionTime">Revision timestamp for revision validity period start date.</param>
        /// <param name="endRevisionTime">Revision timestamp for revision validity period end date.</param>
        /// <returns>An ordered list of element's revisions between revision start and end time revision points.</returns>
        /// <exception cref="ArgumentException">Thrown when <paramref name="wrapper"/> or <paramref name="session"/> is <c>null</c> or <paramref name="startRevisionTime"/> is bigger than <paramref name="endRevisionTime"/>.</exception>
        public static IList<RequirementsDiagramRevision> GetRevisionsByRevisionTime(this RequirementsDiagramRevision wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
            {
                throw new ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            }

            if (session == null)
            {
                throw new ArgumentException("RiaSession cannot be null.", nameof(session));
            }

            if (startRevisionTime > endRevisionTime)
            {
                throw new ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            }

            IList<RequirementsDiagramRevision> result = new List<RequirementsDiagramRevision> ();

            if (wrapper.Instance == null)
            {
                return result;
            }
            // The foreach variable's declared type casts each returned item to
            // IAbstractDiagramRevision before the RequirementsDiagram subtype filter runs.
            foreach (IAbstractDiagramRevision dom in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram"))
            {
                result.Add(new RequirementsDiagramRevision(session, dom));
            }
            return result;
        }
    }

    /// <summary>
    /// Wraps a lane revision, exposing its description, owning package, parent region and node
    /// references as typed requirement revision objects.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramLaneRevision))]
    [RevisionOfDomainEntityWrapper(typeof(RequirementsDiagramLane))]
    public class RequirementsDiagramLaneRevision : AbstractDomainEntityWrapperRevision
    {
        /// <summary>
        /// Kept so that the navigation properties below can query further revisions and pass the
        /// same session into the wrappers they create.
        /// </summary>
        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramLaneRevision Instance { get; private set; }

        /// <summary>
        /// Returns 0 when there is no instance, as Version does below.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;

        [DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;

        /// <summary>
        /// Hands the raw lane revision to callers that work with the base wrapper type.
        /// </summary>
        public override object GetInstance()
        {
            return Instance;
        }

        /// <summary>
        /// Reads the instance directly; the constructor guarantees it is not null.
        /// </summary>
        [DomainElementInstanceProperty]
        public string Name => Instance.Name;

        #region Element

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
        #endregion

        #region contained element properties

        /// <summary>
        /// Both arguments are required, so every wrapper built here has a session and an instance.
        /// </summary>
        public RequirementsDiagramLaneRevision(RiaSession session, IAbstractDiagramLaneRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            RiaSession = session;
            Instance = instance;
        }

        [DomainElementProperty]
        [LargeTextFormat("RTF")]
        public string Description
        {
            get
            {
                // Starts empty so that a missing property and a property with a null value both
                // come back as an empty string.
                string result = "";
                // Only the first diagram element property named "Description" is used; for
                // example, with two such entries the second is ignored.
                IDiagramElementPropertyRevision p = Instance.DiagramElementProperties.FirstOrDefault(prop => prop.PropertyName == "Description");
                if (p != null)
                {
                    if (p.ValueAsString != null)
                    {
                        result = p.ValueAsString;
                    }
                }
                return result;
            }
        }

        [Subsets(typeof(IDiagramElementRevision), nameof(IDiagramElementRevision.SemanticElement))]
        public virtual IPackageRevision Package
        {
            get
            {
                // Null when the lane is not an IDiagramElementRevision or has no semantic element.
                var source = (Instance as IDiagramElementRevision)?.SemanticElement;

                if (source == null) return null;

                // When the semantic element already implements IPackageRevision it is returned as
                // is, with no query.
                var result = source as IPackageRevision;
                if (result != null)
                {
                    return result;
                }

                // Otherwise the package is looked up by the source's id and context revision
                // point.
                return RiaSession.QueryEntity<IPackageRevision>(source.Id, source.ContextRevisionPointId);
            }
        }

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.Owner), "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRegionRevision")]
        public virtual RequirementsDiagramRegionRevision RequirementsDiagramRegion
        {
            get
            {
                // The lane's parent is the candidate region; without a diagram element parent
                // there is no region.
                IElementRevision source = (Instance as IDiagramElementRevision)?.Parent;
                if (source == null)
                {
                    return null;
                }

                // An as-cast to the region interface; a parent of another type gives null here.
                IAbstractDiagramRegionRevision DomObject = source as IAbstractDiagramRegionRevision;

                // The session is queried only when the parent's entity type id names the abstract
                // diagram region type, so other parents skip the query and end up null.
                if (DomObject == null && (EntityService.GetEntityId(source).EntityTypeId == "Ixtevo.Objectif.Components.EntityComponent.Entities.IAbstractDiagramRegion"))
                {
                    DomObject = RiaSession.QueryEntity<IAbstractDiagramRegionRevision>(source.Id, source.ContextRevisionPointId);
                }

                // Even a resolved region is wrapped only if its subtype is the requirements
                // diagram region; any other region subtype gives null.
                if (DomObject != null && DomObject.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramRegion")
                {
                    return new RequirementsDiagramRegionRevision(RiaSession, DomObject);
                }

                return null;
            }
        }

        #endregion

        /// <summary>
        /// A new list is built on every read: OfType drops node references that are not lane node
        /// references, then the subtype filter keeps only the requirements variant.
        /// </summary>
        public virtual IList<RequirementsDiagramLaneNodeReferenceRevision> LaneNodeReferences
        {
            get
            {
                IList<RequirementsDiagramLaneNodeReferenceRevision> result = new List<RequirementsDiagramLaneNodeReferenceRevision>();
                // Defensive early return; with the constructor checks, Instance is set on any
                // wrapper built here.
                if (this.Instance == null)
                {
                    return result;
                }
                foreach (IAbstractDiagramLaneNodeReferenceRevision dom in this.Instance.NodeReferences.OfType<IAbstractDiagramLaneNodeReferenceRevision>().
                    Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLaneNodeReference"))
                {
                    result.Add(new RequirementsDiagramLaneNodeReferenceRevision(RiaSession, dom));
                }
                return result;
            }
        }
    }

    /// <summary>
    /// Wraps a region revision, exposing its lanes (children) and its requirements diagram (parent)
    /// as typed revisions.
    /// </summary>
    [DomainEntityWrapperRevision(typeof(IAbstractDiagramRegionRevision))]
    [RevisionOfDomainEntityWrapper(typeof(RequirementsDiagramRegion))]
    public class RequirementsDiagramRegionRevision : AbstractDomainEntityWrapperRevision
    {

        protected RiaSession RiaSession { get; private set; }

        public IAbstractDiagramRegionRevision Instance { get; private set; }

        /// <summary>
        /// Like the lane wrapper, Id and Version fall back to 0 without an instance while Name
        /// reads it directly.
        /// </summary>
        [DomainElementInstanceProperty]
        public long Id => Instance != null ? Instance.Id : 0;

        [DomainElementInstanceProperty]
        public long Version => Instance != null ? Instance.Version : 0;

        public override object GetInstance()
        {
            return Instance;
        }

        [DomainElementInstanceProperty]
        public string Name => Instance.Name;

        #region Element

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.StereoType))]
        public IStereoTypeRevision StereoType
        {
            get { return Instance.StereoType; }
        }

        [Subsets(typeof(IElementRevision), nameof(IElementRevision.AllProperties))]
        public ReadOnlyCollection<IPropertyRevision> AllProperties
        {
            get { return Instance.AllProperties; }
        }
        #endregion

        #region contained element properties

        /// <summary>
        /// Same null checks as the lane constructor; the session is reused by the navigation
        /// properties below.
        /// </summary>
        public RequirementsDiagramRegionRevision(RiaSession session, IAbstractDiagramRegionRevision instance)
        {
            if (session == null)
            {
                throw new ArgumentNullException(nameof(session));
            }

            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }

            RiaSession = session;
            Instance = instance;
        }

        /// <summary>
        /// Inverse of the lane's RequirementsDiagramRegion property: from the region down to its
        /// requirements lanes.
        /// </summary>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.ChildDiagramElements), "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramLaneRevision")]
        public virtual IList<RequirementsDiagramLaneRevision> RequirementsDiagramLanes
        {
            get
            {
                IList<RequirementsDiagramLaneRevision> result = new List<RequirementsDiagramLaneRevision>();

                if (Instance == null)
                {
                    return result;
                }

                // Only children that are lane revisions with the requirements lane subtype are
                // wrapped; other child diagram elements are skipped.
                foreach (IAbstractDiagramLaneRevision dom in Instance.ChildDiagramElements.OfType<IAbstractDiagramLaneRevision>().Where(p => p.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagramLane"))
                {
                    result.Add(new RequirementsDiagramLaneRevision(RiaSession, dom));
                }

                return result;
            }
        }

        /// <summary>
        /// Resolves the owning diagram from the region's parent.
        /// </summary>
        [Subsets(typeof(IElementRevision), nameof(IElementRevision.Owner), "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementsDiagramRevision")]
        public virtual RequirementsDiagramRevision RequirementsDiagram
        {
            get
            {
                IElementRevision source = (Instance as IDiagramElementRevision)?.Parent;
                if (source == null)
                {
                    return null;
                }

                IAbstractDiagramRevision DomObject = source as IAbstractDiagramRevision;

                // Unlike the lane's region lookup, this query runs for any parent that is not
                // already a diagram revision, with no entity type id check first.
                if (DomObject == null)
                {
                    DomObject = RiaSession.QueryEntity<IAbstractDiagramRevision>(source.Id, source.ContextRevisionPointId);
                }

                // The subtype check limits the result to requirements diagrams, so a region under
                // another diagram kind reports null.
                if (DomObject != null && DomObject.SubtypeName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementsDiagram")
                {
                    return new RequirementsDiagramRevision(RiaSession, DomObject);
                }

                return null;
            }
        }

        #endregion

    }
}
