/*
 * Lists, as strings, the ids of the stereotypes derived from the global Activity stereotype that
 * are available in a context element. It returns an empty list whenever a precondition fails.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Utils
{
    /// <summary>
    /// Utilityfunctions for Projectplan
    /// </summary>
    internal static class ProjectPlanUtils
    {
        /// <summary>
        /// Each failed precondition returns the empty list, never null: a null session or element,
        /// no global Activity stereotype, an unknown context, or a context other than the session's
        /// current one. The create flag is passed on unchanged.
        /// </summary>
        public static List<string> GetAvailableActivityStereoTypesIds(RiaSession session, IElement contextElement,
            bool queryStereoTypesForCreateOfEntity = true)
        {
            List<string> availableStereotypeIds = new List<string>();

            if (session == null || contextElement == null)
                return availableStereotypeIds;

            // All Stereotypes have to inherit from Base Stereotype (Activity)
            var baseStereoType = session.GetGlobalStereoTypeByName("Activity");
            if (baseStereoType == null)
                return availableStereotypeIds;

            // Current context
            var session_contextElement = session.GetContext(contextElement);
            if (session_contextElement == null)
                return availableStereotypeIds;
            // Only the session's current context is served; an existing context with a different
            // id still yields an empty list.
            if (session_contextElement.Id != session.SessionInfo.GetContextId())
                return availableStereotypeIds;

            foreach (var stereoType in EntityQueryService.GetAvailableStereoTypes(session, baseStereoType, queryStereoTypesForCreateOfEntity, session_contextElement))
            {
                // Ids are stored as their ToString text, in the order the query service returns
                // the stereotypes.
                availableStereotypeIds.Add(stereoType.Id.ToString());
            }

            return availableStereotypeIds;
        }
    }
}
