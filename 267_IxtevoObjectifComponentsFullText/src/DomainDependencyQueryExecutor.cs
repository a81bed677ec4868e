/*
 * Adds a full-text content query that finds domain dependencies through their property rows. The
 * override first lets the base executor register its own queries. Then, only when
 * IDomainDependencyProperty has an entry in the index map, it builds a SQL subquery with Queries,
 * adds any element and stereotype filters, and wraps the text as an NHibernate criteria on the
 * entity's primary key. QueryBuilder and ContentQueries are shared with the base class.
 */
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Criterion;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    /// <summary>
    /// Query executor class for domain dependencies.
    /// </summary>
    /// <remarks>
    /// DomainDependency join with IElement and IStereoType is done to get owner and stereotype information of domain dependencies.
    /// </remarks>
    internal class DomainDependencyQueryExecutor : EntityQueryExecutor
    {
        public DomainDependencyQueryExecutor(System.Type entityType)
            : base(entityType)
        {
        }
        
        protected override void InitContentQueries(ISession session, System.Collections.Generic.IDictionary<System.Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            base.InitContentQueries(session, existingIndexes, query);

            System.Type propertyType = typeof(IDomainDependencyProperty);
            // Without a full-text index on the property table the search function would fail, so
            // the query is skipped.
            if (!existingIndexes.TryGetValue(propertyType, out IndexableTable propertyTable))
            {
                return;
            }

            var propertyCriteria = session.CreateCriteria(EntityType);

            // QueryBuilder is shared with the base executor, so text left from earlier queries is
            // dropped before building.
            QueryBuilder.Clear();
            string queryFilter = Queries.BuildEntityPropertyTableQueryFilter(
                PrimaryKeyColumnName, EntityTableName,
                propertyType.Name, "IDomainDependencyPropertyID", "DomainDependencyID",
                query.TableSearchFunctionName, query.SearchQuery);
            string elementFilter = Queries.GetFilterWhereClause(query);

            QueryBuilder.AppendLine(queryFilter);
            // GetFilterWhereClause returns null when the query has no filters; the subquery then
            // has no WHERE.
            if (elementFilter != null)
            {
                QueryBuilder.AppendLine(elementFilter);
            }

            string sqlFilter = QueryBuilder.ToString();
            // Keeps only entities whose key is in the subquery result, e.g. "ID IN (SELECT
            // DISTINCT [entity].[ID] ...)".
            propertyCriteria.Add(Expression.Sql($"{PrimaryKeyColumnName} IN {System.Environment.NewLine}({System.Environment.NewLine}{sqlFilter}{System.Environment.NewLine})"));

            ContentQueries.Add(propertyCriteria);
        }
    }
}
