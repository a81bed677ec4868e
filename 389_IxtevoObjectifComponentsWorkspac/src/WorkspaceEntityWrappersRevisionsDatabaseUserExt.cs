/*
 * Adds navigation from a DatabaseUserRevision down to the workspace settings it owns. Each of the
 * three methods scans the user revision's DomainElements and keeps those whose SubtypeName equals
 * one settings type's full name. It wraps them as ProjectSettingsRevision,
 * OrganizationSettingsRevision or TouchNavigationPaneSettingsRevision with the given session. This
 * is the reverse of TouchNavigationPaneSettingsRevision.DatabaseUser, which goes up from a
 * settings revision to its owning user. Every call builds a new list, and nothing is cached
 * between calls.
 */
namespace Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions
{
    /// <summary>
    /// The attribute names DatabaseUserRevision as the type these extensions attach to.
    /// </summary>
    [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.EntityWrapperExtension(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision))]
    public static class WorkspaceEntityWrappersRevisionsDatabaseUserExt
    {
        /// <summary>
        /// ExtensionMethodWrapperType names the wrapper the method produces, and Subsets links the
        /// result to IElementRevision.DomainElements.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ProjectSettingsRevision))]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), nameof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.DomainElements))]
        public static global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ProjectSettingsRevision> GetProjectSettings(this global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision databaseUserRevision, global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            // A new list is made on each call, and it stays empty when the user owns no
            // ProjectSettings elements.
            global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ProjectSettingsRevision> ret = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ProjectSettingsRevision>();
            // There is no argument check, so a null databaseUserRevision fails when DomainElements
            // is read, and the session is passed on as given. Matching is exact and
            // case-sensitive, and the output keeps the order of DomainElements.
            foreach (var i in global::System.Linq.Enumerable.Where(databaseUserRevision.DomainElements, p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.ProjectSettings"))
                ret.Add(new global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.ProjectSettingsRevision(session, i));
            return ret;
        }

        /// <summary>
        /// Same pattern as GetProjectSettings, but it selects OrganizationSettings elements
        /// instead.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.OrganizationSettingsRevision))]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), nameof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.DomainElements))]
        public static global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.OrganizationSettingsRevision> GetOrganizationSettings(this global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision databaseUserRevision, global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.OrganizationSettingsRevision> ret = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.OrganizationSettingsRevision>();
            // An element whose SubtypeName is, say, the ProjectSettings name is skipped here.
            // Because the three names differ, each element lands in at most one of the three
            // lists.
            foreach (var i in global::System.Linq.Enumerable.Where(databaseUserRevision.DomainElements, p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.OrganizationSettings"))
                ret.Add(new global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.OrganizationSettingsRevision(session, i));
            return ret;
        }

        /// <summary>
        /// Produces TouchNavigationPaneSettingsRevision wrappers, whose constructor throws
        /// ArgumentNullException if session is null.
        /// </summary>
        [global::Ixtevo.RiaFramework.RiaServices.EntityWrapper.ExtensionMethodWrapperType(typeof(global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision))]
        [global::Ixtevo.RiaFramework.RiaEntityAttributes.Subsets(typeof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision), nameof(global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision.DomainElements))]
        public static global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision> GetTouchNavigationPaneSettings(this global::Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision databaseUserRevision, global::Ixtevo.RiaFramework.RiaServices.RiaSession session)
        {
            global::System.Collections.Generic.IList<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision> ret = new global::System.Collections.Generic.List<global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision>();
            // Matching elements are wrapped one by one in source order, so a user with two such
            // elements yields a two-item list.
            foreach (var i in global::System.Linq.Enumerable.Where(databaseUserRevision.DomainElements, p => p.SubtypeName == "Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappers.TouchNavigationPaneSettings"))
                ret.Add(new global::Ixtevo.Objectif.Components.WorkspaceComponent.WorkspaceEntityWrappersRevisions.TouchNavigationPaneSettingsRevision(session, i));
            return ret;
        }
    }
}
