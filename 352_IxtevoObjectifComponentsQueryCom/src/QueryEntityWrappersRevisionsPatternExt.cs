/*
 * Finds the query pattern items that refer to a pattern revision: the revision's referencing
 * elements, fetched through the session, are narrowed to dependency revisions whose SubtypeName is
 * exactly the QueryPatternItem type name, and each match is wrapped with the same session.
 */
using System.Collections.Generic;
using System.Linq;

using Ixtevo.RiaFramework.RiaEntityAttributes;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;


using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;


namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappersRevisions
{
    #region PatternRevision Extensions

    /// <summary>
    /// Extension entity wrapper methods for domain model entity type: 'Pattern'.
    /// </summary>
    [EntityWrapperExtensionAttribute(typeof(PatternRevision))] 
    public static class QueryEntityWrappersRevisionsPatternExt
    {
        /// <summary>
        /// Gets referencing QueryPatternItems from dependencies.
        /// 
        /// </summary>
        [ExtensionMethodWrapperTypeAttribute(typeof(QueryPatternItemRevision))]
        public static IList<QueryPatternItemRevision> GetReferencingQueryPatternItems(this PatternRevision patternRevision, RiaSession session)
        {
            var result = new List<QueryPatternItemRevision>();

            // OfType discards referencing elements that are not IDomainDependencyRevision before
            // the subtype test, so other kinds of references never reach the wrapper constructor.
            var domainDependencies = patternRevision.GetReferencingElements(session).OfType<IDomainDependencyRevision>().Where(p
                => p.SubtypeName == "Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers.QueryPatternItem");


            foreach (var domainDependency in domainDependencies)
            {
                result.Add(new QueryPatternItemRevision(session, domainDependency));
            }
            // The result is a new list that keeps the lookup's order, and it is empty, not null,
            // when nothing matches.
            return result;
        }
    }
    #endregion PatternRevision Extensions
}
