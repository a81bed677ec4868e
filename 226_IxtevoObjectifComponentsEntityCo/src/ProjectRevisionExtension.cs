#region Usings Directives

using System;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

#endregion

namespace Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions
{
    /// <summary>
    /// ProjectRevision extension methods class.
    /// </summary>
    public static class ProjectRevisionExtension
    {
        /// <summary>
        /// Returns the stereotype with the specified name.
        /// </summary>
        /// <param name="projectRevision">The project revision.</param>
        /// <param name="session">The rialize session.</param>
        /// <param name="name">The stereotype name.</param>
        /// <param name="contextRevisionPoint">The context revision point</param>
        /// <returns>The stereotype revision or null.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// projectRevision
        /// or
        /// session
        /// or
        /// name
        /// </exception>
        /// <exception cref="System.Exception"></exception>
        public static IStereoTypeRevision GetStereoTypeByName(this ProjectRevision projectRevision, RiaSession session, string name, long contextRevisionPoint)
        {
            // The checks repeat those in TryGetStereoTypeByName so that the ArgumentNullException
            // names this method's arguments before any lookup runs.
            if (projectRevision == null)
            {
                throw new ArgumentNullException("projectRevision");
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

            // A missing stereotype is turned into a plain Exception. Callers that must tolerate
            // absence should use TryGetStereoTypeByName.
            if (!projectRevision.TryGetStereoTypeByName(session, name, contextRevisionPoint, out ctxStereoTypeRevision))
            {
                throw new Exception(string.Format("StereoTypeRevision with '{0}' name does not exist.", name));
            }

            return ctxStereoTypeRevision;
        }
        
        /// <summary>
        /// Tries to get the stereotype with the specified name.
        /// </summary>
        /// <param name="projectRevision">The project revision.</param>
        /// <param name="session">The rialize session.</param>
        /// <param name="name">The stereotype name.</param>
        /// <param name="contextRevisionPoint">The context revision point</param>
        /// <param name="globalOrProjectStereoTypeRevision">The stereo type found.</param>
        /// <returns>True if found, false otherwise.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// projectRevision
        /// or
        /// session
        /// or
        /// name</exception>
        public static bool TryGetStereoTypeByName(this ProjectRevision projectRevision, RiaSession session, string name, long contextRevisionPoint, out IStereoTypeRevision globalOrProjectStereoTypeRevision)
        {
            if (projectRevision == null)
            {
                throw new ArgumentNullException("projectRevision");
            }

            if (session == null)
            {
                throw new ArgumentNullException("session");
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }

            // The project's own stereotypes take precedence over global ones with the same name.
            // The match is exact and case-sensitive, and the first match wins when names are
            // duplicated.
            globalOrProjectStereoTypeRevision = projectRevision.ContextStereoTypes.FirstOrDefault(st => st.Name == name);
            if (globalOrProjectStereoTypeRevision != null)
            {
                return true;
            }

            // Only global stereotypes are searched as a fallback; the owning organization's
            // stereotypes are not consulted here.
            return IStereoTypeRevisionExtension.TryGetGlobalStereoTypeByName(session.GetNHibernateSession(), name, contextRevisionPoint, out globalOrProjectStereoTypeRevision);
        }

    }
}
