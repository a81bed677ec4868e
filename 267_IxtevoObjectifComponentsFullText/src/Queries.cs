/*
 * Builds SQL text for full-text search subqueries. Each Build method returns a SELECT DISTINCT of
 * entity primary keys joined to IElement and IStereoType under the aliases entity, element and
 * stereo; most of them also join a table-valued search function whose KEY column is matched to a
 * row key. GetFilterWhereClause returns an optional WHERE clause that uses those same aliases, so
 * callers append it after a Build result. The string constants are composite-format templates with
 * numbered placeholders. Search text and hierarchy ids are quoted by doubling single quotes, while
 * table and column names are inserted as given.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    public static class Queries
    {
        /// <summary>
        /// {0} takes the function name and {1} the search text; the template itself does no quoting
        /// of {1}.
        /// </summary>
        public const string PropertyFulltextQuery = @"{0}(property.*, '{1}')";

        public const string EntityFulltextQuery = @"{0}([entity].*, '{1}')";

        public const string ElementFulltextQuery = @"{0}([element].*, '{1}')";

        public const string EntityExplicitFulltextQuery = @"{0}({1}, '{2}')";

        public const string EntitySelectClause = @"SELECT DISTINCT [entity].[{0}] FROM [{1}] [entity]";

        public const string EntityElementJoin = @"INNER JOIN [IElement] [element] ON [element].[IElementID] = [entity].[{0}]";

        public const string EntityBaseJoin = @"INNER JOIN [{0}] base ON base.[{1}] = [entity].[{2}]";

        public const string EntityStereoTypeJoin = @"INNER JOIN [IStereoType] [stereo] ON [stereo].[IStereoTypeID] = [element].[StereoTypeID]";

        /// <summary>
        /// The "_%" pattern needs at least one more character after the parent's id, so a parent
        /// "12" matches children "123" or "12.4" but not itself.
        /// </summary>
        public const string EntityChildHierarchyJoin = @"INNER JOIN [IElement] entityChild ON entityChild.HierarchicalOwnerId LIKE [element].HierarchicalOwnerId + '_%'";

        public const string EntityPropertyJoin = @"INNER JOIN [{0}] property ON property.[{1}] = [entity].[{2}]";

        public const string EntityChildPropertyJoin = @"INNER JOIN [{0}] childProperty ON childProperty.[{1}] = entityChild.[{2}]";

        /// <summary>
        /// Builds a query for full-text search entities property table of given entity type.
        /// </summary>
        /// <returns>Query for full-text search entities property table of given entity type.</returns>
        internal static string BuildEntityPropertyTableQueryFilter(
            string primaryKeyColumnName, string entityTableName,
            string propertyTableName, string propertyTablePrimaryKey, string propertyTableForeignKey,
            string tableSearchFunctionName, string searchQuery)
        {
            var queryBuilder = new StringBuilder();
            // Every Build method starts with this SELECT and the element and stereotype joins, so
            // GetFilterWhereClause can rely on the element and stereo aliases.
            queryBuilder.AppendLine($@"SELECT DISTINCT [entity].[{primaryKeyColumnName}]");
            queryBuilder.AppendLine($@"FROM [{entityTableName}] [entity]");
            queryBuilder.AppendLine($@"INNER JOIN [IElement] [element] ON [element].[IElementID] = [entity].[{primaryKeyColumnName}]");
            queryBuilder.AppendLine(EntityStereoTypeJoin);
            queryBuilder.AppendLine($@"INNER JOIN [{propertyTableName}] property ON property.[{propertyTableForeignKey}] = [entity].[{primaryKeyColumnName}]");
            // The search runs over the property table, and its KEY is matched to the property's
            // primary key, so an entity is returned when any of its property rows matches; with
            // searchQuery "o'brien" the literal becomes 'o''brien'.
            queryBuilder.AppendLine($@"INNER JOIN {tableSearchFunctionName}([{propertyTableName}], *, '{EscapeSqlLiteral(searchQuery)}') KeyTbl ON property.[{propertyTablePrimaryKey}]" +
                $" = KeyTbl.[KEY]");
            return queryBuilder.ToString();
        }

        /// <summary>
        /// Builds a query for full-text search IElement table of given entity type.
        /// </summary>
        /// <returns>Query for full-text search IElement table of given entity type.</returns>
        internal static string BuildEntityElementTableQueryFilter(string primaryKeyColumnName,
            string entityTableName, string tableSearchFunctionName, string searchQuery)
        {
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine($@"SELECT DISTINCT [entity].[{primaryKeyColumnName}]");
            queryBuilder.AppendLine($@"FROM [{entityTableName}] [entity]");
            queryBuilder.AppendLine($@"INNER JOIN [IElement] [element] ON [element].[IElementID] = [entity].[{primaryKeyColumnName}]");
            queryBuilder.AppendLine(EntityStereoTypeJoin);
            // Here the search runs over IElement itself, so matches in the element's own columns
            // select the entity.
            queryBuilder.AppendLine($@"INNER JOIN {tableSearchFunctionName}([IElement], *, '{EscapeSqlLiteral(searchQuery)}') KeyTbl ON [element].[IElementID] = KeyTbl.[KEY]");
            return queryBuilder.ToString();
        }

        /// <summary>
        /// Builds a query for full-text search entity table of given entity type.
        /// </summary>
        /// <returns>Query for full-text search entity table of given entity type.</returns>
        internal static string BuildEntityTableQueryFilter(string primaryKeyColumnName,
            string entityTableName, string tableSearchFunctionName, string searchQuery)
        {
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine($@"SELECT DISTINCT [entity].[{primaryKeyColumnName}]");
            queryBuilder.AppendLine($@"FROM [{entityTableName}] [entity]");
            queryBuilder.AppendLine($@"INNER JOIN [IElement] [element] ON [element].[IElementID] = [entity].[{primaryKeyColumnName}]");
            queryBuilder.AppendLine(EntityStereoTypeJoin);
            // The search runs over the entity's own table and its KEY is matched directly to the
            // entity key.
            queryBuilder.AppendLine($@"INNER JOIN {tableSearchFunctionName}([{entityTableName}], *, '{EscapeSqlLiteral(searchQuery)}') KeyTbl ON" +
                $" [entity].[{primaryKeyColumnName}] = KeyTbl.[KEY]");
            return queryBuilder.ToString();
        }

        /// <summary>
        /// Builds a query for full-text search Element table for given entity type.
        /// </summary>
        /// <returns>Query for full-text search Element table for given entity type.</returns>
        internal static string BuildEntityElementFilter(string primaryKeyColumnName, string entityTableName)
        {
            // No search function is joined; the result lists every entity of the type, for use
            // with filters only.
            var queryBuilder = new StringBuilder();
            queryBuilder.AppendLine($@"SELECT DISTINCT [entity].[{primaryKeyColumnName}]");
            queryBuilder.AppendLine($@"FROM [{entityTableName}] [entity]");
            queryBuilder.AppendLine($@"INNER JOIN [IElement] [element] ON [element].[IElementID] = [entity].[{primaryKeyColumnName}]");
            queryBuilder.AppendLine(EntityStereoTypeJoin);
            return queryBuilder.ToString();
        }

        /// <summary>
        /// Builds WHERE clause from element and stereo-type filters.
        /// </summary>
        internal static string GetFilterWhereClause(FulltextSearchQuery filterSearchQuery,
            string elementAlias = "element", string stereoAlias = "stereo")
        {
            // Groups added to this list are joined with AND; inside a group the alternatives are
            // joined with OR.
            IList<string> filterClauses = new List<string>();

            if (filterSearchQuery.QueryInStatementBlocks != null && filterSearchQuery.QueryInStatementBlocks.Any())
            {
                IList<string> elementIdFilters = new List<string>();
                foreach (var inStatementQuery in filterSearchQuery.QueryInStatementBlocks)
                {
                    // Each block is inserted as raw SQL inside IN (...), so it must already be a
                    // valid list or subquery.
                    elementIdFilters.Add($@"[{elementAlias}].[IElementID] IN ({inStatementQuery})");
                }

                string orClauses = string.Join(" OR ", elementIdFilters);
                filterClauses.Add($"({orClauses})");
            }

            if (!string.IsNullOrEmpty(filterSearchQuery.ElementHierarchyId))
            {
                // Prefix match that includes the element itself: id "12" gives LIKE '12%',
                // matching "12" and "123".
                string elementFilter = $@"[{elementAlias}].[HierarchicalOwnerId] LIKE '{EscapeSqlLiteral(filterSearchQuery.ElementHierarchyId)}%'";
                filterClauses.Add(elementFilter);
            }

            if (filterSearchQuery.StereoTypeHierarchyIds != null && filterSearchQuery.StereoTypeHierarchyIds.Count > 0)
            {
                var orClaues = string.Join(" OR ", filterSearchQuery.StereoTypeHierarchyIds.Select(hid =>
                {
                    // A null id becomes an empty string, giving LIKE '%', which matches every
                    // non-null stereotype id.
                    return $@"[{stereoAlias}].[HierarchicalSuperStereotypeId] LIKE '{EscapeSqlLiteral(hid?.ToString())}%'";
                }));
                filterClauses.Add($"({orClaues})");
            }

            // For example, two id blocks and a hierarchy id give "WHERE (... OR ...) AND
            // [element].[HierarchicalOwnerId] LIKE '12%'"; with no filters the result is null and
            // callers must check for it.
            if (filterClauses.Count > 0)
            {
                return "WHERE " + string.Join(" AND ", filterClauses);
            }

            return null;
        }

        private static string EscapeSqlLiteral(string value)
        {
            // Doubles single quotes so the value stays inside one SQL string literal; null stays
            // null, and interpolating null inserts nothing.
            return value?.Replace("'", "''");
        }
    }
}
