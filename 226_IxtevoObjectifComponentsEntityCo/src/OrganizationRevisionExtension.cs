#region Usings Directives

using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    /// <summary>
    /// OrganizationRevision extension methods class.
    /// </summary>
    public static class OrganizationRevisionExtension
    {
        /// <summary>
        /// Gets the id of the organization and the ids of its children organization and of their children and their own projects...
        /// </summary>
        /// <param name="organization">The organization revision.</param>
        /// <returns>Returns all the ids of the organization and the ids of its children organization and of their children</returns>
        public static IEnumerable<long> GetOrganizationAndProjectIds(this OrganizationRevision organization)
        {
            // Ids come lazily and in preorder: this organization first, then its own projects,
            // then each child organization's subtree in turn. With two projects and one child
            // owning one project, that gives org, p1, p2, child, childProject. Nothing is read
            // until the caller enumerates, and a cycle in ChildOrganizations would recurse without
            // end.
            yield return organization.OrganizationId;

            // Only the projects directly attached to this organization are listed here; projects
            // of sub-organizations come out of the recursive call below.
            foreach (var ox in organization.Projects)
            {
                yield return ox.ProjectId;
            }
            // The recursion goes through the extension method itself, so each child contributes
            // its own id, its projects and its descendants, flattened into one sequence.
            foreach (var childOrganizationId in organization.ChildOrganizations.SelectMany(co => GetOrganizationAndProjectIds(co)))
            {
                yield return childOrganizationId;
            }
        }

        /// <summary>
        /// Returns the stereotype with the specified name.
        /// </summary>
        /// <param name="organizationRevision">The organization revision.</param>
        /// <param name="session">The rialize session.</param>
        /// <param name="name">The stereotype name.</param>
        /// <param name="contextRevisionPoint">The context revision point</param>
        /// <returns>The stereotype revision or null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// organizationRevision
        /// or
        /// session
        /// or
        /// name
        /// </exception>
        /// <exception cref="System.Exception"></exception>
        public static IStereoTypeRevision GetStereoTypeByName(this OrganizationRevision organizationRevision, RiaSession session, string name, long contextRevisionPoint)
        {
            // The checks repeat those in TryGetStereoTypeByName so that the ArgumentNullException
            // names this method's arguments before any lookup runs.
            if (organizationRevision == null)
            {
                throw new ArgumentNullException("organizationRevision");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            IStereoTypeRevision ctxStereoTypeRevision;

            // A missing stereotype is turned into a plain Exception here. Callers that must
            // tolerate absence should use TryGetStereoTypeByName instead.
            if (!organizationRevision.TryGetStereoTypeByName(session, name, contextRevisionPoint, out ctxStereoTypeRevision))
            {
                throw new Exception(string.Format("StereoTypeRevision with '{0}' name does not exist.", name));
            }

            return ctxStereoTypeRevision;
        }
        
        /// <summary>
        /// Tries to get the stereotype with the specified name.
        /// </summary>
        /// <param name="organizationRevision">The organization revision.</param>
        /// <param name="session">The Rialize session.</param>
        /// <param name="name">The stereotype name.</param>
        /// <param name="contextRevisionPoint">The context revision point</param>
        /// <param name="globalOrOrganizationStereoTypeRevision">The stereo type found.</param>
        /// <returns>True if found, false otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// organizationRevision
        /// or
        /// session
        /// or
        /// name
        /// </exception>
        public static bool TryGetStereoTypeByName(this OrganizationRevision organizationRevision, RiaSession session, string name, long contextRevisionPoint, out IStereoTypeRevision globalOrOrganizationStereoTypeRevision)
        {
            if (organizationRevision == null)
            {
                throw new ArgumentNullException("organizationRevision");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // The organization's own stereotypes take precedence over global ones with the same
            // name. The name match is exact and case-sensitive, and the first match wins when
            // names are duplicated.
            globalOrOrganizationStereoTypeRevision = organizationRevision.ContextStereoTypes.FirstOrDefault(st => st.Name == name);
            if (globalOrOrganizationStereoTypeRevision != null)
            {
                return true;
            }

            // The global lookup runs only when the organization has no match, and it is the only
            // step that uses the session and the context revision point.
            return IStereoTypeRevisionExtension.TryGetGlobalStereoTypeByName(session.GetNHibernateSession(), name, contextRevisionPoint, out globalOrOrganizationStereoTypeRevision);
        }
    }
}
