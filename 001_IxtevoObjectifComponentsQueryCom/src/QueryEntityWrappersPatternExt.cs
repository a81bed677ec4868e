using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;
namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{
    /// <summary>
    /// Contains extension methods for the entity Ixtevo.Objectif.Components.EntityComponent.Entities.Pattern.
    /// </summary>
    [EntityWrapperExtension(typeof(Pattern))]
    public static class QueryEntityWrappersPatternExt
    {
    
        /// <summary>
        /// A list containing all QueryPatternItem instances which are referencing the provided Pattern instance.
        /// </summary>
        /// <param name="pattern">The instance for which all referencing dependencies are to be fetched.</param>
        /// <param name="session">The RiaSession for which this extension method is accessed.</param>
        /// <returns>A list containing all found references.</returns>
        [ExtensionMethodWrapperType(typeof(QueryPatternItem))]
        public static IList<QueryPatternItem> GetReferencingQueryPatternItems(this Pattern pattern, RiaSession session)
        {
            // The subtype string must match the one set in the QueryPatternItem constructor.
            // Dependencies with other subtypes are excluded.
            var domainDependencies = pattern.GetReferencingDomainDependencies("Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem", session);
            var list = new List<QueryPatternItem>();
            // Each result is wrapped in a fresh QueryPatternItem using the caller's session. If
            // nothing references the pattern, an empty list is returned, not null.
            foreach(var item in domainDependencies) { list.Add(new QueryPatternItem(session, item)); }
            return list;
        }
    }
}
