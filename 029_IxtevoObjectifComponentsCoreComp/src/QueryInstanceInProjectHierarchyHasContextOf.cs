/*
 * Global predicate that counts query instances under the element's hierarchy whose query type has
 * the context element full name given in param. It keeps only instances that lie inside some
 * Project hierarchy and outside every Pattern hierarchy. The SQL text is built once in the static
 * constructor with {0} and {1} placeholders; Invoke fills them on each call and runs the query
 * through NHibernate.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServices.RiaFilter;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using System.Text;

namespace Ixtevo.Objectif.Components.CoreComponent.CorePredicates
{
    [PredicateConfiguration(isGlobal: true)]
    public class QueryInstanceInProjectHierarchyHasContextOf : PredicateBase<IElement>
    {
        /// <summary>
        /// Template with {0} for the owner id prefix and {1} for the context element name; set only
        /// by the static constructor.
        /// </summary>
        private static readonly string SQLQuery;

        static QueryInstanceInProjectHierarchyHasContextOf()
        {
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine("SELECT Count(1) FROM QueryInstance qi");
            queryBuilder.AppendLine("INNER JOIN IElement qie ON qie.IElementID = qi.QueryInstanceID");
            queryBuilder.AppendLine("INNER JOIN QueryType qt ON qt.QueryTypeID = qi.QueryTypeID");
            // {0} is used as a LIKE prefix, so instances anywhere beneath the element match; for
            // example, owner id "A.B" matches "A.B.C".
            queryBuilder.AppendLine("WHERE qie.HierarchicalOwnerId like '{0}%' AND qt.ContextElementFullName = '{1}'");
            queryBuilder.AppendLine("AND qi.QueryInstanceID IN (");
            // Keeps instances that lie under some Project.
            AddParentFilterQuery(queryBuilder, "Project");
            queryBuilder.AppendLine(")");
            queryBuilder.AppendLine("AND qi.QueryInstanceID NOT IN (");
            // Drops instances that lie under any Pattern.
            AddParentFilterQuery(queryBuilder, "Pattern");
            queryBuilder.AppendLine(")");

            SQLQuery = queryBuilder.ToString();
        }

        /// <summary>
        /// Appends a subquery that selects query instances whose HierarchicalOwnerId begins with
        /// that of some element of the given entity type.
        /// </summary>
        private static void AddParentFilterQuery(StringBuilder queryBuilder, string parentEntityType)
        {
            queryBuilder.AppendLine("SELECT cqi.QueryInstanceID FROM QueryInstance cqi");
            queryBuilder.AppendLine("JOIN IElement cqie ON cqie.IElementID = cqi.QueryInstanceID");
            // The prefix join matches every element below the parent, and the parent itself as
            // well.
            queryBuilder.AppendLine("JOIN IElement cqip ON cqie.HierarchicalOwnerId LIKE cqip.HierarchicalOwnerId + '%'");
            queryBuilder.AppendLine("WHERE cqip.EntityTypeName = '" + parentEntityType + "'");
        }

        public override bool Invoke(RiaSession session, IElement element, string propertyName, string? param)
        {
            // Without a context element name, nothing can match.
            if (string.IsNullOrEmpty(param))
            {
                return false;
            }

            // Single quotes in param are doubled so that param stays inside the {1} string
            // literal.
            var executableQuery = string.Format(SQLQuery, element.HierarchicalOwnerId, param.Replace("'", "''"));

            ISQLQuery sqlQuery = session.GetNHibernateSession().CreateSQLQuery(executableQuery);

            var queryResult = sqlQuery.List<object>();

            // COUNT(1) returns a single row; the cast to int needs that scalar to come back as a
            // boxed Int32.
            return queryResult.Count == 1 && (int)queryResult[0] > 0;
        }
    }
}
