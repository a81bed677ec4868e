/*
 * Finds use cases through full-text matches in any of their descendant elements.
 * _rootChildrenStereoTypes maps child element types to stereotype hierarchy-id prefixes; when it
 * is null or empty, each override does only the base work. AppendHierarchySelect joins IUseCase to
 * its element (uce), its stereotype (ucs), every descendant element (ucc) and that descendant's
 * stereotype (uccs). Name queries search the descendant's IElement row, property queries search
 * IProperty rows owned by the descendant, and content queries join one search per child type with
 * UNION. AppendFilters then adds the context filter and a stereotype restriction on the
 * descendant.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    /// <summary>
    /// Query executor class for use cases.
    /// </summary>
    /// <remarks>
    /// UseCase join with IElement and IStereoType is done to get owner, stereotype and child information of UseCase.
    /// Note : table search function is added with sub query which gets list of use cases.
    /// </remarks>
    internal class UseCaseQueryExecutor : EntityQueryExecutor
    {
        /// <summary>
        /// The key type's Name is used as the table searched in content queries; the value is a
        /// prefix matched against the descendant stereotype's HierarchicalSuperStereotypeId.
        /// </summary>
        private IDictionary<System.Type, string> _rootChildrenStereoTypes;

        public UseCaseQueryExecutor(System.Type entityType, IDictionary<System.Type, string> rootChildrenStereoTypes)
            : base(entityType)
        {
            _rootChildrenStereoTypes = rootChildrenStereoTypes;
        }

        protected override void InitNameQueries(ISession session, IndexableTable elementTable, FulltextSearchQuery query)
        {
            base.InitNameQueries(session, elementTable, query);

            // Without child stereotypes there would be no descendant filter, so only the base
            // queries are kept.
            if (_rootChildrenStereoTypes == null || !_rootChildrenStereoTypes.Any())
            {
                return;
            }

            QueryBuilder.Clear();
            AppendHierarchySelect();

            // Matches the KEY of the IElement search to the descendant element, so a match in a
            // descendant's own columns selects the use case.
            QueryBuilder.AppendLine($"JOIN {query.TableSearchFunctionName}([IElement], *, '{EscapeSqlLiteral(query.SearchQuery)}') TblKey " +
                                    $"ON tblKey.[key] = ucc.IElementID");
            // The use case's own aliases are passed, so element and stereotype filters apply to
            // the use case and not to its descendants.
            string contextFilter = Queries.GetFilterWhereClause(query, "uce", "ucs");
            // Allows a descendant of any configured child stereotype, joined with OR.
            string childStereoTypeFilter = GetUseCaseChildrenStereoTypeFilter();

            AppendFilters(contextFilter, childStereoTypeFilter);

            ICriteria namesCriteria = session.CreateCriteria(EntityType);

            string sqlFilter = QueryBuilder.ToString();
            namesCriteria.Add(
                Expression.Sql($"{PrimaryKeyColumnName} IN {System.Environment.NewLine}({System.Environment.NewLine}{sqlFilter}{System.Environment.NewLine})")
                );

            NameQueries.Add(namesCriteria);
        }

        protected override void InitPropertyQueries(ISession session, IDictionary<System.Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            base.InitPropertyQueries(session, existingIndexes, query);

            if (_rootChildrenStereoTypes == null || !_rootChildrenStereoTypes.Any())
            {
                return;
            }

            System.Type propertyType = typeof(IProperty);
            if (!existingIndexes.TryGetValue(propertyType, out IndexableTable propertyTable))
            {
                return;
            }

            QueryBuilder.Clear();
            AppendHierarchySelect();

            // Joins the descendant's IProperty rows by ParentID so that the search runs over their
            // values.
            QueryBuilder.AppendLine($"JOIN [IProperty] uccp ON uccp.ParentID = ucc.[IElementID]");
            QueryBuilder.AppendLine($"JOIN {query.TableSearchFunctionName}([IProperty], *, '{EscapeSqlLiteral(query.SearchQuery)}') TblKey " +
                                    $"ON tblKey.[key] = uccp.[IPropertyID]");

            string contextFilter = Queries.GetFilterWhereClause(query, "uce", "ucs");
            string childStereoTypeFilter = GetUseCaseChildrenStereoTypeFilter();

            AppendFilters(contextFilter, childStereoTypeFilter);

            ICriteria propertyContentCriteria = session.CreateCriteria(EntityType);

            string sqlFilter = QueryBuilder.ToString();
            propertyContentCriteria.Add(
                Expression.Sql($"{PrimaryKeyColumnName} IN {System.Environment.NewLine}({System.Environment.NewLine}{sqlFilter}{System.Environment.NewLine})")
                );

            // Property matches are added to ContentQueries, next to the content queries below.
            ContentQueries.Add(propertyContentCriteria);
        }

        protected override void InitContentQueries(ISession session, IDictionary<System.Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            base.InitContentQueries(session, existingIndexes, query);

            if (_rootChildrenStereoTypes == null || !_rootChildrenStereoTypes.Any())
            {
                return;
            }

            // All child types go into one query, so the builder is cleared once, before the loop.
            QueryBuilder.Clear();

            // Puts UNION between the selects only; with types A and B the text is "SELECT ... A
            // ... WHERE ... UNION SELECT ... B ... WHERE ...".
            bool isFirstIteration = true;

            foreach (var kvp in _rootChildrenStereoTypes)
            {
                if (isFirstIteration)
                {
                    isFirstIteration = false;
                }
                else
                {
                    QueryBuilder.AppendLine($"UNION");
                }

                AppendHierarchySelect();

                string childElementType = kvp.Key.Name;
                // Each type's own table is searched, named by the key type's Name, and its KEY is
                // matched to the descendant's element id.
                QueryBuilder.AppendLine($"JOIN {query.TableSearchFunctionName}({childElementType}, *, '{EscapeSqlLiteral(query.SearchQuery)}') TblKey " +
                                        $"ON tblKey.[key] = ucc.IElementID");
                string contextFilter = Queries.GetFilterWhereClause(query, "uce", "ucs");
                // Only this type's prefix is used, so a match in table A counts only for
                // descendants with A's stereotype.
                string childStereoTypeFilter = $"uccs.HierarchicalSuperStereotypeId LIKE '{kvp.Value}%'";

                AppendFilters(contextFilter, childStereoTypeFilter);
            }

            ICriteria contentCriteria = session.CreateCriteria(EntityType);

            string sqlFilter = QueryBuilder.ToString();
            contentCriteria.Add(
                Expression.Sql($"{PrimaryKeyColumnName} IN {System.Environment.NewLine}({System.Environment.NewLine}{sqlFilter}{System.Environment.NewLine})")
                );

            ContentQueries.Add(contentCriteria);
        }

        private void AppendHierarchySelect()
        {
            QueryBuilder.AppendLine($"SELECT DISTINCT uc.[IUseCaseID]");
            QueryBuilder.AppendLine($"FROM [IUseCase] uc");
            QueryBuilder.AppendLine($"JOIN [IElement] uce ON uc.[IUseCaseID] = uce.[IElementID]");
            QueryBuilder.AppendLine($"JOIN [IStereoType] ucs ON ucs.[IStereoTypeID] = uce.[StereoTypeID]");
            // The "_%" pattern matches strict descendants at any depth; the use case's own element
            // is not included.
            QueryBuilder.AppendLine($"JOIN [IElement] ucc ON ucc.[HierarchicalOwnerId] LIKE uce.[HierarchicalOwnerId] + '_%'");
            QueryBuilder.AppendLine($"JOIN [IStereoType] uccs ON uccs.[IStereoTypeID] = ucc.[StereoTypeID]");
        }

        private string GetUseCaseChildrenStereoTypeFilter()
        {
            StringBuilder filterBuilder = new StringBuilder();
            // For prefixes "1.2" and "1.5" the result is "(", "uccs... LIKE '1.2%' OR", "uccs...
            // LIKE '1.5%'", ")" on separate lines.
            filterBuilder.AppendLine("(");

            bool isFirstIteration = true;

            foreach (string hierarchyId in _rootChildrenStereoTypes.Values)
            {
                if (isFirstIteration)
                {
                    isFirstIteration = false;
                }
                else
                {
                    filterBuilder.AppendLine(" OR");
                }

                filterBuilder.Append($"uccs.HierarchicalSuperStereotypeId LIKE '{hierarchyId}%'");
            }

            filterBuilder.AppendLine();
            filterBuilder.AppendLine(")");

            return filterBuilder.ToString();
        }

        private void AppendFilters(string contextFilter, string childStereoTypeFilter)
        {
            // GetFilterWhereClause returns either a full "WHERE ..." clause or null, so the
            // stereotype filter either continues it with AND or opens the WHERE itself, and the
            // query gets exactly one WHERE.
            if (contextFilter != null)
            {
                QueryBuilder.AppendLine(contextFilter);
                QueryBuilder.AppendLine("AND");
            }
            else
            {
                QueryBuilder.AppendLine("WHERE");
            }

            QueryBuilder.AppendLine(childStereoTypeFilter);
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }
    }
}
