/*
 * Wraps the domain dependencies that refer to a form as QueryCommandItem objects, each bound to
 * the caller's session.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.EntityWrapper;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers
{

    #region Form extensions

    [EntityWrapperExtension(typeof(Form))]
    public static class QueryEntityWrappersFormExt
    {
        [ExtensionMethodWrapperType(typeof(QueryCommandItem))]
        public static IList<QueryCommandItem> GetReferencingQueryCommandItems(
            this Form form,
            RiaSession session)
        {
            IList<QueryCommandItem> queryCommandItems = new List<QueryCommandItem>();
            // The full QueryCommandItem type name and the session are handed to
            // GetReferencingDomainDependencies. Every dependency it returns is wrapped here
            // without any further check.
            var referencingDomainDependencies = form.GetReferencingDomainDependencies(typeof(QueryCommandItem).FullName, session);
            foreach (var referencingDomainDependency in referencingDomainDependencies)
            {
                queryCommandItems.Add(new QueryCommandItem(session, referencingDomainDependency));
            }
            // An empty result gives an empty list, never null.
            return queryCommandItems;
        }
    }
    #endregion

}
