/*
 * Decides whether the subtree under an element holds nothing except a given set of element ids,
 * optionally limited to one stereotype hierarchy. The param is parsed into a stereotype prefix and
 * an exclusion list. A raw SQL count is then built to match, and the predicate passes only when
 * that count is zero.
 */
using System;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using NHibernate;
using NHibernate.Criterion;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(true)]
    public class ElementChildrenOfStereotypeHierarchyContainsAllIdsIn : PredicateBase<IElement>
    {
        /// <summary>
        /// Returns true if every element below the specified element (of the specified stereotype hierarchy) is one of the given element ids.
        /// </summary>
        /// <param name="session">Current session</param>
        /// <param name="element">element on which to invoke the method</param>
        /// <param name="propertyName"></param>
        /// <param name="param">Child stereotype hierarchy ? element ids separated by '|'</param>
        /// <returns>True if no other child element exists in the hierarchy</returns>
        public override bool Invoke(RiaSession session, IElement element, String propertyName, String param)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            // A missing or empty param passes without querying.
            if (String.IsNullOrEmpty(param))
            {
                return true;
            }

            var stereoTypeHierarchy = param.Split('?')[0];
            // Param must contain '?', because the prefix and its separator are cut off:
            // "Req?12|15|" leaves stereotype "Req" and id text "12|15|". Without a '?', the Remove
            // length exceeds the string and throws.
            param = param.Remove(0, stereoTypeHierarchy.Length + 1);

            // Blank segments, such as the one after a trailing '|', are dropped. When none remain,
            // both the NOT IN clause and its parameter list are left out.
            var elementsToExcludeList = param.Split('|').Where(s => !string.IsNullOrWhiteSpace(s));
            // An empty prefix or "*" skips the stereotype join entirely.
            var anyStereoType = String.IsNullOrEmpty(stereoTypeHierarchy) || stereoTypeHierarchy == "*";

            string query;
            if (anyStereoType)
            {
                query = "SELECT Count(1) FROM IElement ";
                query += "WHERE HierarchicalOwnerId like :hierarchicalOwnerId ";
                if (elementsToExcludeList.Any())
                {
                    query += "AND IElementId not In (:elementsToExclude)";
                }
                query += ";";
            }
            else
            {
                query = "SELECT Count(1) FROM IElement INNER JOIN IStereoType ON IElement.StereoTypeID = IStereoType.IStereoTypeID ";
                query += "WHERE HierarchicalOwnerId like :hierarchicalOwnerId ";
                query += "AND HierarchicalSuperStereotypeId like :stereoTypeHierarchy ";
                if (elementsToExcludeList.Any())
                {
                    query += "AND IElementId not In (:elementsToExclude)";
                }
                query += ";";
            }

            var nhSession = session.GetNHibernateSession();
            var sqlQuery = nhSession.CreateSQLQuery(query);
            // The trailing % makes LIKE a prefix match, so every row whose HierarchicalOwnerId
            // begins with this element's value is counted.
            sqlQuery.SetString("hierarchicalOwnerId", element.HierarchicalOwnerId + "%");
            if (!anyStereoType)
            {
                sqlQuery.SetString("stereoTypeHierarchy", stereoTypeHierarchy + "%");
            }
            if (elementsToExcludeList.Any())
            {
                sqlQuery.SetParameterList("elementsToExclude", elementsToExcludeList.ToList());
            }
            // A count of zero means every matching element was in the exclusion list.
            return sqlQuery.UniqueResult<int>() == 0;
        }
    }
}
