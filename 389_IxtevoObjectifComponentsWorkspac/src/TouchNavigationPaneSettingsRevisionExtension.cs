/*
 * Entry points from a live TouchNavigationPaneSettings wrapper to
 * TouchNavigationPaneSettingsRevision objects. Both methods reject a null wrapper or session and
 * fetch raw revisions of wrapper.Instance through IDomainElementRevisionExtension. They keep those
 * whose SubtypeName is the full TouchNavigationPaneSettings type name and build each revision
 * object with the same session.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    public static class TouchNavigationPaneSettingsRevisionExtension
    {
        /// <summary>
        /// Single-point lookup that returns null when nothing matches.
        /// </summary>
        public static global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision GetRevisionByRevisionPointId(this global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, long revisionPointId)
        {
            if (wrapper is null) throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session is null) throw new global::System.ArgumentException("RiaSession cannot be null.", nameof(session));
            // A value of 0 means no revision point was given, so the call stops here.
            if (revisionPointId == 0L) throw new global::System.ArgumentException("RevisionPointId is not set.", nameof(revisionPointId));
            var g = global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionByRevisionPointId(wrapper.Instance, session, revisionPointId);
            // Checking g before construction matters, because the
            // TouchNavigationPaneSettingsRevision constructor throws ArgumentNullException for a
            // null instance. A missing revision therefore becomes null here instead. A revision of
            // another subtype also returns null.
            if (g is object && g.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings")
            {
                return new global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision(session, g);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Time-window lookup that returns an empty list rather than null when nothing matches.
        /// </summary>
        public static global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision> GetRevisionsByRevisionTime(this global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings wrapper, global::Ixtevo.RiaFramework.RiaServices.RiaSession session, global::System.DateTime startRevisionTime, global::System.DateTime endRevisionTime)
        {
            if (wrapper is null) throw new global::System.ArgumentException("DomainEntityWrapper cannot be null.", nameof(wrapper));
            if (session is null) throw new global::System.ArgumentException("RiaSession cannot be null.", nameof(session));
            // Only an inverted window throws; start == end is valid.
            if (startRevisionTime > endRevisionTime) throw new global::System.ArgumentException("Start revision time can't be bigger than end date.", nameof(startRevisionTime));
            global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision> l = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision>();
            // A wrapper with no Instance gets the empty list back without any query being made.
            if (wrapper.Instance == null)
                return l;
            // Filtering runs lazily while the foreach iterates, and each matching revision is
            // wrapped at once with the caller's session.
            foreach (global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision i in global::System.Linq.Enumerable.Where(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevisionExtension.GetRevisionsByRevisionTime(wrapper.Instance, session, startRevisionTime, endRevisionTime), (global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDomainElementRevision el) => { return el.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings"; }))
                l.Add(new global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision(session, i));
            return l;
        }
    }
}
