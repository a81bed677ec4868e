/*
 * Adds a content query that finds domain elements through their IDomainElementProperty rows. The
 * base content and property queries are kept, and this one is appended to the same ContentQueries
 * list. Matches therefore score as content hits, not name hits. The query is skipped when that
 * property table has no full-text index.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using NHibernate;
    using NHibernate.Criterion;

    /// <summary>
    /// Domain element executor
    /// </summary>
    internal class DomainElementQueryExecutor : EntityQueryExecutor
    {
        public DomainElementQueryExecutor(Type entityType)
            : base(entityType)
        {
        }

        protected override void InitContentQueries(ISession session, IDictionary<Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            // Keeps the entity's own table-content query ahead of the property query added here.
            base.InitContentQueries(session, existingIndexes, query);

            var domainElementPropertyType = typeof(IDomainElementProperty);
            
            IndexableTable domainPropertyTable;
            // The table search function below only works on an indexed table, so without the index
            // nothing is added.
            if (!existingIndexes.TryGetValue(domainElementPropertyType, out domainPropertyTable))
                return;

            var criteria = session.CreateCriteria(this.EntityType);

            this.QueryBuilder.Clear();
            // Selects entities whose IDomainElementProperty rows, linked through DomainElementID,
            // have an IDomainElementPropertyID returned by the table search.
            var commandText = Queries.BuildEntityPropertyTableQueryFilter(
                this.PrimaryKeyColumnName, this.EntityTableName, domainElementPropertyType.Name, 
                "IDomainElementPropertyID", "DomainElementID",
                query.TableSearchFunctionName, query.SearchQuery);

            // The optional hierarchy filter narrows the subquery; when it is null the subquery is
            // used unchanged.
            var queryWhereClause = Queries.GetFilterWhereClause(query, "element", "stereo");
            this.QueryBuilder.AppendLine(commandText);
            if (queryWhereClause != null)
            {
                this.QueryBuilder.AppendLine(queryWhereClause);
            }
            var propertyQryText = this.QueryBuilder.ToString();
            criteria.Add(Expression.Sql(string.Format("{0} IN {1}({1}{2}{1})", this.PrimaryKeyColumnName, Environment.NewLine, propertyQryText)));
            this.ContentQueries.Add(criteria);
        }
    }
}
