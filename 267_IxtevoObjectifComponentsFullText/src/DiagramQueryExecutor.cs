/*
 * Adds a diagram-specific content query to the base entity search. The base queries are registered
 * first. The method then adds one criteria that matches a diagram when any node it owns carries an
 * IDiagramElementProperty row found by the full-text table function. That extra query needs a
 * full-text index on IDiagramElementProperty. It reuses the shared QueryBuilder, so the builder is
 * cleared before the SQL is written.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    using System;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using NHibernate;
    using NHibernate.Criterion;

    /// <summary>
    /// Diagram query executor
    /// </summary>
    internal class DiagramQueryExecutor : EntityQueryExecutor
    {
        public DiagramQueryExecutor(Type entityType)
            : base(entityType)
        {
        }

        protected override void InitContentQueries(ISession session, IDictionary<Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            // Runs first so the diagram's own table-content query stays in ContentQueries;
            // ExecuteSearch later unions every content query, so the node-property query below
            // only adds hits.
            base.InitContentQueries(session, existingIndexes, query);

            var criteria = session.CreateCriteria(EntityType);

            IndexableTable diagramPropertyTable;
            var diagramPropertyType = typeof(IDiagramElementProperty);
            // Without an index entry for the property table the CONTAINSTABLE or FREETEXTTABLE
            // join below cannot be issued, so only the base queries remain.
            if (!existingIndexes.TryGetValue(diagramPropertyType, out diagramPropertyTable))
            {
                return;
            }

            this.QueryBuilder.Clear();
            this.QueryBuilder.AppendLine(Queries.BuildEntityElementFilter(this.PrimaryKeyColumnName, this.EntityTableName));
            // A null filter means no WHERE has been written yet, so the count condition must open
            // one; otherwise it is chained to the filter with AND.
            var whereClause = Queries.GetFilterWhereClause(query, "element", "stereo");
            if (whereClause == null)
            {
                this.QueryBuilder.AppendLine("WHERE (");
            }
            else
            {
                this.QueryBuilder.AppendLine(whereClause);
                this.QueryBuilder.AppendLine("AND (");
            }

            this.QueryBuilder.AppendLine("    SELECT COUNT(*)");
            this.QueryBuilder.AppendLine("    FROM [IAbstractDiagramNode] node");
            this.QueryBuilder.AppendLine("    JOIN [IElement] nodeElement ON nodeElement.IElementID = node.IAbstractDiagramNodeID");
            this.QueryBuilder.AppendLine("    JOIN [IDiagramElementProperty] nodeProp ON nodeProp.DiagramElementID = node.IAbstractDiagramNodeID");
            // A node property row counts when its id appears as KEY in the table search result;
            // the search string is placed inside a quoted literal, which is why terms have their
            // quotes doubled when the query is built.
            this.QueryBuilder.AppendLine(string.Format("    JOIN {0}([IDiagramElementProperty], *, '{1}') KeyTbl ON nodeProp.IDiagramElementPropertyID = KeyTbl.[KEY]", query.TableSearchFunctionName, query.SearchQuery));
            // Correlates the count with the outer diagram row, so '> 0' keeps diagrams that own at
            // least one matching node.
            this.QueryBuilder.AppendLine("    WHERE nodeElement.OwnerID = entity.IAbstractDiagramID");
            this.QueryBuilder.AppendLine(") > 0");

            var commandText = this.QueryBuilder.ToString();

            criteria.Add(Expression.Sql(string.Format("{0} IN {1}({1}{2}{1})", this.PrimaryKeyColumnName, Environment.NewLine, commandText)));
            this.ContentQueries.Add(criteria);
        }
    }
}
