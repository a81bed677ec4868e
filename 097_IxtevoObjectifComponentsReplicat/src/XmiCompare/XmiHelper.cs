/*
 * Resolves a reference attribute, whose value is an xmi id, against one document's entity map. It
 * returns the target's uuid or the target itself, or null when the attribute is missing or its
 * target is not in the map.
 */
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.ReplicationComponent.ReplicationServices.XmiCompare
{
    internal class XmiHelper
    {
        internal static string GetReferenceUuid(XmiEntityMap xmiEntityMap, IDictionary<string, string> referencesOfRevision, string refName)
        {
            string referenceXmiId;
            if (!referencesOfRevision.TryGetValue(refName, out referenceXmiId))
            {
                // no reference found with that refName, return null
                return null;
            }

            // Could not find referenced entity, return null
            XmiEntityInformation refEnity;
            return !xmiEntityMap.TryGetEntityByXmiId(referenceXmiId, out refEnity) ? null : refEnity.Uuid;
        }

        internal static XmiEntityInformation GetReference(XmiEntityMap xmiEntityMap, IDictionary<string, string> referencesOfRevision, string refName)
        {
            if (!referencesOfRevision.TryGetValue(refName, out string referenceXmiId))
            {
                // no reference found with that refName, return null
                return null;
            }

            // Unlike GetReferenceUuid, this returns the entity itself so callers can walk it
            // further; TryGetEntityByXmiId leaves it null when the id is not found.
            xmiEntityMap.TryGetEntityByXmiId(referenceXmiId, out XmiEntityInformation refEnity);
            return refEnity;
        }
    }
}
