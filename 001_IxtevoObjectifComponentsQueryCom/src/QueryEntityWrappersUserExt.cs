/*
 * Finds the settings elements of one kind among a user's domain elements and wraps each one, so
 * callers get typed QueryInstanceSettings or HierarchicalQuerySettings objects bound to the
 * supplied session instead of raw elements. Matching is an exact, case-sensitive comparison of
 * each element's SubtypeName with a full type name string. For QueryInstanceSettings, that string
 * is the same one its session-only constructor stamps on new elements.
 */
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{
    /// <summary>
    /// Container for extension methods for User.
    /// </summary>
    [EntityWrapperExtension(typeof(User))]
    public static class QueryEntityWrappersUserExt
    {
        /// <summary>
        /// Gets all instances of type QueryInstanceSettings.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="session">The session.</param>
        /// <returns></returns>
        [ExtensionMethodWrapperType(typeof(QueryInstanceSettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<QueryInstanceSettings> GetQueryInstanceSettings(this User user, RiaSession session)
        {
            // A new list is built on every call, so the result is empty rather than null when the
            // user has no matching elements.
            IList<QueryInstanceSettings> returnValue = new List<QueryInstanceSettings>();

            // Each match is wrapped through the two-argument constructor, which rejects a null
            // session and unproxies the element before storing it.
            foreach (var instance in user.DomainElements.Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryInstanceSettings"))
                returnValue.Add(new QueryInstanceSettings(session, instance));

            return returnValue;
        }

        /// <summary>
        /// Gets all instances of type HierarchicalQuerySettings.
        /// </summary>
        /// <param name="user">The user.</param>
        /// <param name="session">The session.</param>
        /// <returns></returns>
        [ExtensionMethodWrapperType(typeof(HierarchicalQuerySettings))]
        [Subsets(typeof(IElement), "DomainElements")]
        public static IList<HierarchicalQuerySettings> GetHierarchicalQuerySettings(this User user, RiaSession session)
        {
            IList<HierarchicalQuerySettings> returnValue = new List<HierarchicalQuerySettings>();

            // This uses the same filter as above with the hierarchical subtype name, and elements
            // of any other subtype are skipped.
            foreach (var instance in user.DomainElements.Where(p => p.SubtypeName == @"Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.HierarchicalQuerySettings"))
                returnValue.Add(new HierarchicalQuerySettings(session, instance));

            return returnValue;
        }
    }
}
