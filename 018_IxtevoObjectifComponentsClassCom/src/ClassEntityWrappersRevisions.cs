/*
 * Adds two extension methods to each of eight class-diagram wrapper types, and each pair reads the
 * revision history of the wrapped instance as typed revision objects. Every method follows the
 * same path. It checks its arguments, then asks wrapper.Instance for revisions, either at one
 * revision point id or within a time range. It keeps only revisions whose SubtypeName equals the
 * full name of the wrapper type, then builds the matching revision type with the caller's session.
 * The classes share no state. Single lookups answer null when nothing matches, and range lookups
 * answer an empty list.
 */
namespace Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappersRevisions
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers;
    using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;

    /// <summary>
    /// Revision lookups for ClassDiagram wrappers. The type-name literal in both methods must equal
    /// the SubtypeName recorded on ClassDiagram revisions, so moving or renaming the wrapper type
    /// stops every match unless the literal changes with it.
    /// </summary>
    public static class ClassDiagramRevisionExtension
    {
        /// <summary>
        /// Returns the ClassDiagram revision at one revision point. It returns null when the
        /// instance has nothing at that point or when the revision found carries another subtype.
        /// </summary>
        public static ClassDiagramRevision GetRevisionByRevisionPointId(this ClassDiagram wrapper, RiaSession session, long revisionPointId)
        {
            // Null arguments are reported as ArgumentException carrying the parameter name, and
            // these checks run before any lookup.
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Zero counts as an unset id and is the only value rejected, so a negative id goes on
            // to the lookup unchanged.
            if (revisionPointId == 0L)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            // The same session serves this lookup and is handed on to the revision object built
            // below.
            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The subtype test is an ordinal, case-sensitive string comparison with the full type
            // name. For example, a revision found at the id but tagged with the ClassNode name
            // gives null here.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram")
                return new ClassDiagramRevision(session, revision);
            return null;
        }

        /// <summary>
        /// Returns the ClassDiagram revisions that the instance lookup reports between the two
        /// times, in the order that lookup yields them.
        /// </summary>
        public static IList<ClassDiagramRevision> GetRevisionsByRevisionTime(this ClassDiagram wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Equal times pass and only a start later than the end throws. For example, 10:00 to
            // 09:00 is rejected, while 10:00 to 10:00 asks for one instant.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            // The list is created before the Instance check, so a wrapper without an instance
            // still gets an empty list rather than null.
            IList<ClassDiagramRevision> revisions = new List<ClassDiagramRevision>();
            // A wrapper whose Instance is null has no history to read, so the instance lookup is
            // skipped.
            if (wrapper.Instance == null)
                return revisions;

            // The filter keeps only revisions tagged with this subtype. For example, if the range
            // holds three revisions and one carries the ClassDiagram name, the result has one
            // element.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassDiagram"))
            {
                // Each kept revision is wrapped with the caller's session, so the returned objects
                // use that session.
                revisions.Add(new ClassDiagramRevision(session, revision));
            }
            // With no matching revision this is the empty list, never null.
            return revisions;
        }
    }

    /// <summary>
    /// The same two lookups, typed for ClassNode wrappers and filtered on the ClassNode subtype
    /// name.
    /// </summary>
    public static class ClassNodeRevisionExtension
    {
        /// <summary>
        /// A revision point holding a revision of another subtype gives null, the same as a point
        /// with no revision.
        /// </summary>
        public static ClassNodeRevision GetRevisionByRevisionPointId(this ClassNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // Checks run in parameter order, so with a null session and a zero id the session
            // error is the one thrown.
            if (revisionPointId == 0L)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Only a SubtypeName equal to the ClassNode literal builds a ClassNodeRevision.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode")
                return new ClassNodeRevision(session, revision);
            return null;
        }

        /// <summary>
        /// Range form for ClassNode: it validates, returns empty for a missing instance, then
        /// filters and wraps.
        /// </summary>
        public static IList<ClassNodeRevision> GetRevisionsByRevisionTime(this ClassNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            // The exception names startRevisionTime even though either bound may be the one out of
            // place.
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<ClassNodeRevision> revisions = new List<ClassNodeRevision>();
            if (wrapper.Instance == null)
                return revisions;

            // Revisions of other subtypes inside the range are dropped silently rather than
            // raising an error.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassNode"))
            {
                revisions.Add(new ClassNodeRevision(session, revision));
            }
            return revisions;
        }
    }

    /// <summary>
    /// Lookups for ClassAssociationLink wrappers, with the same validation order and null or empty
    /// results as the classes above.
    /// </summary>
    public static class ClassAssociationLinkRevisionExtension
    {
        public static ClassAssociationLinkRevision GetRevisionByRevisionPointId(this ClassAssociationLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (revisionPointId == 0L)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A null revision short-circuits the && so SubtypeName is not read, and the method
            // falls through to return null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink")
                return new ClassAssociationLinkRevision(session, revision);
            return null;
        }

        /// <summary>
        /// Returns the ClassAssociationLink revisions in the range. A caller may add to or remove
        /// from the returned list without touching the history.
        /// </summary>
        public static IList<ClassAssociationLinkRevision> GetRevisionsByRevisionTime(this ClassAssociationLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<ClassAssociationLinkRevision> revisions = new List<ClassAssociationLinkRevision>();
            if (wrapper.Instance == null)
                return revisions;

            // The literal must match character for character, so a subtype name differing only in
            // case is filtered out.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAssociationLink"))
            {
                revisions.Add(new ClassAssociationLinkRevision(session, revision));
            }
            return revisions;
        }
    }

    /// <summary>
    /// Lookups for ClassAggregationLink wrappers, filtered on that wrapper's full type name.
    /// </summary>
    public static class ClassAggregationLinkRevisionExtension
    {
        /// <summary>
        /// Gives the single ClassAggregationLink revision at the point, wrapped with the caller's
        /// session, or null.
        /// </summary>
        public static ClassAggregationLinkRevision GetRevisionByRevisionPointId(this ClassAggregationLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (revisionPointId == 0L)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // Only a matching subtype name produces a ClassAggregationLinkRevision. Any other
            // revision found is discarded.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink")
                return new ClassAggregationLinkRevision(session, revision);
            return null;
        }

        /// <summary>
        /// Range form for ClassAggregationLink. Both bounds are passed through unchanged to the
        /// instance lookup.
        /// </summary>
        public static IList<ClassAggregationLinkRevision> GetRevisionsByRevisionTime(this ClassAggregationLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<ClassAggregationLinkRevision> revisions = new List<ClassAggregationLinkRevision>();
            if (wrapper.Instance == null)
                return revisions;

            // Where is applied lazily while the foreach walks the lookup result, so the filter
            // runs once per revision as it is added.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationLink"))
            {
                revisions.Add(new ClassAggregationLinkRevision(session, revision));
            }
            return revisions;
        }
    }

    /// <summary>
    /// Lookups for RequirementClassDiagramNode wrappers, with the same checks, filter and wrapping
    /// as the other classes.
    /// </summary>
    public static class RequirementClassDiagramNodeRevisionExtension
    {
        /// <summary>
        /// Yields a RequirementClassDiagramNodeRevision only when the revision at the point carries
        /// this wrapper's subtype name.
        /// </summary>
        public static RequirementClassDiagramNodeRevision GetRevisionByRevisionPointId(this RequirementClassDiagramNode wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (revisionPointId == 0L)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision of any other subtype at this id returns null instead of a mistyped
            // revision.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode")
                return new RequirementClassDiagramNodeRevision(session, revision);
            return null;
        }

        /// <summary>
        /// Range form for RequirementClassDiagramNode. An empty list means no instance or no
        /// matching revision in the range.
        /// </summary>
        public static IList<RequirementClassDiagramNodeRevision> GetRevisionsByRevisionTime(this RequirementClassDiagramNode wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<RequirementClassDiagramNodeRevision> revisions = new List<RequirementClassDiagramNodeRevision>();
            if (wrapper.Instance == null)
                return revisions;

            // For example, two revisions in range, both tagged RequirementClassDiagramNode, give a
            // list of two in lookup order.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.RequirementClassDiagramNode"))
            {
                revisions.Add(new RequirementClassDiagramNodeRevision(session, revision));
            }
            return revisions;
        }
    }

    /// <summary>
    /// Lookups for ClassGeneralisationLink wrappers, keyed on that type's full name.
    /// </summary>
    public static class ClassGeneralisationLinkRevisionExtension
    {
        /// <summary>
        /// Returns the ClassGeneralisationLink revision at the point, or null when it is absent or
        /// of another subtype.
        /// </summary>
        public static ClassGeneralisationLinkRevision GetRevisionByRevisionPointId(this ClassGeneralisationLink wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (revisionPointId == 0L)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The literal here must track the ClassGeneralisationLink type name, or every lookup
            // returns null.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink")
                return new ClassGeneralisationLinkRevision(session, revision);
            return null;
        }

        /// <summary>
        /// Range form for ClassGeneralisationLink. A start equal to the end is allowed and asks for
        /// a single instant.
        /// </summary>
        public static IList<ClassGeneralisationLinkRevision> GetRevisionsByRevisionTime(this ClassGeneralisationLink wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<ClassGeneralisationLinkRevision> revisions = new List<ClassGeneralisationLinkRevision>();
            if (wrapper.Instance == null)
                return revisions;

            // Only revisions carrying the ClassGeneralisationLink name are kept. Others in the
            // range never reach the list.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassGeneralisationLink"))
            {
                revisions.Add(new ClassGeneralisationLinkRevision(session, revision));
            }
            return revisions;
        }
    }

    /// <summary>
    /// Lookups for ClassAggregationSharedPart wrappers, following the same validation and filtering
    /// path.
    /// </summary>
    public static class ClassAggregationSharedPartRevisionExtension
    {
        /// <summary>
        /// Returns the matching ClassAggregationSharedPart revision at the point, built with the
        /// caller's session, or null.
        /// </summary>
        public static ClassAggregationSharedPartRevision GetRevisionByRevisionPointId(this ClassAggregationSharedPart wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (revisionPointId == 0L)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // A revision tagged with the unique-part name fails this test even though the two
            // types are closely named.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart")
                return new ClassAggregationSharedPartRevision(session, revision);
            return null;
        }

        /// <summary>
        /// Range form for ClassAggregationSharedPart. It returns the empty list for a missing
        /// instance or no match.
        /// </summary>
        public static IList<ClassAggregationSharedPartRevision> GetRevisionsByRevisionTime(this ClassAggregationSharedPart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<ClassAggregationSharedPartRevision> revisions = new List<ClassAggregationSharedPartRevision>();
            if (wrapper.Instance == null)
                return revisions;

            // Keeps revisions whose SubtypeName equals the shared-part literal and drops the rest.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationSharedPart"))
            {
                revisions.Add(new ClassAggregationSharedPartRevision(session, revision));
            }
            return revisions;
        }
    }

    /// <summary>
    /// Lookups for ClassAggregationUniquePart wrappers, the last of the eight pairs, with identical
    /// checks.
    /// </summary>
    public static class ClassAggregationUniquePartRevisionExtension
    {
        /// <summary>
        /// Returns the ClassAggregationUniquePart revision at the point, or null when none with
        /// this subtype exists there.
        /// </summary>
        public static ClassAggregationUniquePartRevision GetRevisionByRevisionPointId(this ClassAggregationUniquePart wrapper, RiaSession session, long revisionPointId)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (revisionPointId == 0L)
                throw new ArgumentException("RevisionPointId is not set.", "revisionPointId");

            var revision = wrapper.Instance.GetRevisionByRevisionPointId(session, revisionPointId);
            // The unique-part literal differs from the shared-part one only in its final word, and
            // the ordinal comparison keeps them apart.
            if (revision != null && revision.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart")
                return new ClassAggregationUniquePartRevision(session, revision);
            return null;
        }

        /// <summary>
        /// Range form for ClassAggregationUniquePart. A start later than the end throws before any
        /// lookup runs.
        /// </summary>
        public static IList<ClassAggregationUniquePartRevision> GetRevisionsByRevisionTime(this ClassAggregationUniquePart wrapper, RiaSession session, DateTime startRevisionTime, DateTime endRevisionTime)
        {
            if (wrapper == null)
                throw new ArgumentException("DomainEntityWrapper cannot be null.", "wrapper");
            if (session == null)
                throw new ArgumentException("RiaSession cannot be null.", "session");
            if (startRevisionTime > endRevisionTime)
                throw new ArgumentException("Start revision time can't be bigger than end date.", "startRevisionTime");

            IList<ClassAggregationUniquePartRevision> revisions = new List<ClassAggregationUniquePartRevision>();
            if (wrapper.Instance == null)
                return revisions;

            // Each revision in range tagged with the unique-part name becomes one
            // ClassAggregationUniquePartRevision.
            foreach (var revision in wrapper.Instance.GetRevisionsByRevisionTime(session, startRevisionTime, endRevisionTime).Where(el => el.SubtypeName == "Ixtevo.Objectif.Components.ClassComponent.ClassEntityWrappers.ClassAggregationUniquePart"))
            {
                revisions.Add(new ClassAggregationUniquePartRevision(session, revision));
            }
            // The list holds only unique-part revisions and may be empty, but it is never null.
            return revisions;
        }
    }
}
