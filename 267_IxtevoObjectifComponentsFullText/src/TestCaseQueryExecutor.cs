/*
 * Extends DomainElementQueryExecutor so that a test case is also found when one of its step
 * children matches the search. Each override runs the base version first and then builds one more
 * subquery in the shared QueryBuilder. The build order is: Clear, AppendHierarchySelect (test case
 * to element, stereotype and direct child elements whose domain subtype is the test case step
 * wrapper), a search-function join on the child's element, IProperty or IDomainElementProperty
 * rows, and then the WHERE filter on the parent's aliases. CreateSearchCriteria wraps the
 * builder's current text as an IN restriction on the primary key, and the result is added to
 * NameQueries or ContentQueries.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;
using System.Collections.Generic;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    /// <summary>
    /// Query executor class for test cases.
    /// </summary>
    /// <remarks>
    /// TestCase join with IElement and IStereoType is done to get owner, stereotype and child information of test cases.
    /// Join with child (IDomainElement) is done to handle child stereotype which holds test steps.
    /// Join to get element and element property names of "IDomainElement".
    /// Note : table search function is added with sub query which gets list of test cases.
    /// </remarks>
    internal class TestCaseQueryExecutor : DomainElementQueryExecutor
    {
        /// <summary>
        /// SQL aliases for the test case rows; EntityBaseAlias and EntityStereoAlias are passed to
        /// GetFilterWhereClause so that filters apply to the test case and not to its steps.
        /// </summary>
        private static readonly string EntityAlias = "entity";
        private static readonly string EntityBaseAlias = "entityElement";
        private static readonly string EntityStereoAlias = "entityStereo";
        /// <summary>
        /// Aliases for the step rows: its domain element, its IElement row and its property rows.
        /// </summary>
        private static readonly string ChildAlias = "child";
        private static readonly string ChildBaseAlias = "childElement";
        private static readonly string ChildPropertyAlias = "childProp";

        public TestCaseQueryExecutor(System.Type entityType)
            : base(entityType)
        {
        }

        protected override void InitNameQueries(ISession session, IndexableTable elementTable, FulltextSearchQuery query)
        {
            // The base call may use QueryBuilder too, so it must finish before the builder is
            // cleared here.
            base.InitNameQueries(session, elementTable, query);

            QueryBuilder.Clear();
            AppendHierarchySelect();

            // Searches IElement and matches the KEY to the step's element id, so a match in a
            // step's name selects its test case.
            AddSearchFunction(query, nameof(IElement), ChildBaseAlias, "IElementID");
            // When there are no filters the call returns null and AppendLine adds only a line
            // break, leaving the subquery without a WHERE.
            QueryBuilder.AppendLine(Queries.GetFilterWhereClause(query, EntityBaseAlias, EntityStereoAlias));

            NameQueries.Add(CreateSearchCriteria(session));
        }

        protected override void InitPropertyQueries(ISession session, IDictionary<System.Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            base.InitPropertyQueries(session, existingIndexes, query);

            System.Type propertyType = typeof(IProperty);
            // Without an index on IProperty the search function would fail, so no step property
            // query is built.
            if (!existingIndexes.TryGetValue(propertyType, out IndexableTable propertyTable))
            {
                return;
            }

            QueryBuilder.Clear();
            AppendHierarchySelect();

            // Joins IProperty rows whose ParentID is the step's element id and searches those
            // rows; the resulting criteria goes into ContentQueries.
            AddChildTableTableSearchFunction(query,
                nameof(IProperty), ChildPropertyAlias, "IPropertyID", "ParentID",
                ChildBaseAlias, "IElementID");

            QueryBuilder.AppendLine(Queries.GetFilterWhereClause(query, EntityBaseAlias, EntityStereoAlias));

            ContentQueries.Add(CreateSearchCriteria(session));
        }

        protected override void InitContentQueries(ISession session, IDictionary<System.Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            base.InitContentQueries(session, existingIndexes, query);

            System.Type domainElementPropertyType = typeof(IDomainElementProperty);
            // Step content is only searched when IDomainElementProperty has a full-text index.
            if (!existingIndexes.TryGetValue(domainElementPropertyType, out IndexableTable domainElementPropertyTable))
            {
                return;
            }

            QueryBuilder.Clear();
            AppendHierarchySelect();

            // Joins the step's IDomainElementProperty rows by DomainElementID and searches them.
            AddChildTableTableSearchFunction(query,
                nameof(IDomainElementProperty), ChildPropertyAlias, "IDomainElementPropertyID", "DomainElementID",
                ChildBaseAlias, "IElementID");

            QueryBuilder.AppendLine(Queries.GetFilterWhereClause(query, EntityBaseAlias, EntityStereoAlias));

            ContentQueries.Add(CreateSearchCriteria(session));
        }

        private void AppendHierarchySelect()
        {
            QueryBuilder.AppendLine($"SELECT DISTINCT [{EntityAlias}].[IDomainElementID]");
            QueryBuilder.AppendLine($"FROM [{nameof(IDomainElement)}] [{EntityAlias}]");
            // Links the test case's domain row to its IElement row and stereotype, which are the
            // targets of the filter aliases.
            QueryBuilder.AppendLine($"JOIN [{nameof(IElement)}] [{EntityBaseAlias}] " +
                                    $"ON [{EntityBaseAlias}].[IElementID] = [{EntityAlias}].[IDomainElementID]");
            QueryBuilder.AppendLine($"JOIN [{nameof(IStereoType)}] [{EntityStereoAlias}] " +
                                    $"ON [{EntityStereoAlias}].[IStereoTypeID] = [{EntityBaseAlias}].[StereoTypeID]");
            // Steps are direct children only, found through OwnerID, and not every descendant in
            // the hierarchy.
            QueryBuilder.AppendLine($"JOIN [{nameof(IElement)}] [{ChildBaseAlias}] " +
                                    $"ON [{ChildBaseAlias}].[OwnerID] = [{EntityBaseAlias}].[IElementID]");
            // Only child domain elements whose SubtypeName is the test case step wrapper count as
            // steps.
            QueryBuilder.AppendLine($"JOIN [{nameof(IDomainElement)}] [{ChildAlias}] " +
                                    $"ON [{ChildAlias}].[IDomainElementID] = [{ChildBaseAlias}].[IElementID]" +
                                    $" AND [{ChildAlias}].[{nameof(IDomainElement.SubtypeName)}] = 'Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseStep'");
        }

        private void AddChildTableTableSearchFunction(FulltextSearchQuery query,
            string childTable, string childTableAlias, string childTableKey, string childTableForeignKey,
            string joinTableAlias, string joinTableKey)
        {
            // Joins the child table to the given alias through its foreign key before searching
            // it, so a match counts only when it belongs to that row.
            QueryBuilder.AppendLine($"JOIN [{childTable}] [{childTableAlias}] " +
                                    $"ON [{childTableAlias}].[{childTableForeignKey}] = [{joinTableAlias}].[{joinTableKey}]");

            AddSearchFunction(query, childTable, childTableAlias, childTableKey);
        }

        private void AddSearchFunction(FulltextSearchQuery query,
            string contextTable, string contextTableAlias, string contextTableKey)
        {
            // The search text is quoted by doubling single quotes; the table name is inserted as
            // given.
            QueryBuilder.AppendLine($"JOIN {query.TableSearchFunctionName}([{contextTable}], *, '{EscapeSqlLiteral(query.SearchQuery)}') TblKey " +
                                    $"ON tblKey.[key] = [{contextTableAlias}].[{contextTableKey}]");
        }

        private static string EscapeSqlLiteral(string value)
        {
            return value?.Replace("'", "''");
        }

        private ICriteria CreateSearchCriteria(ISession session)
        {
            // Interpolating QueryBuilder reads its text at this moment, so this must run after the
            // subquery is complete and before the next Clear.
            ICriteria nameCriteria = session.CreateCriteria(EntityType)
                .Add(Expression.Sql($"{PrimaryKeyColumnName} IN {System.Environment.NewLine}({System.Environment.NewLine}{QueryBuilder}{System.Environment.NewLine})"));

            return nameCriteria;
        }
    }
}
