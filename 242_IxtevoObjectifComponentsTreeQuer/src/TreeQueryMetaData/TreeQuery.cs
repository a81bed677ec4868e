using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData
{
    /// <summary>
    /// A TreeQuery holds meta information for a SQL query (FROM- WHERE- and JOIN-Queries) which is used build an SQL Query string.
    /// </summary>
    public class TreeQuery
    {
        /// <summary>
        /// This counter makes the aliases unique within one TreeQuery only. For example, two calls
        /// with "Elem" give "Elem1" and "Elem2".
        /// </summary>
        private int _maxTableAliasId = 0;

        public TreeQueryTable SourceTable { get; set; }
        public string SourceEntityFullTypeName { get; set; }
        public string Key { get; private set; }
        public bool IsRefreshQuery { get; internal set; }
        public List<TreeQueryProperty> TreeQueryProperties { get; set; }
        public List<TreeQueryJoin> TreeQueryJoins { get; set; }
        public List<TreeQuery> SubQueries { get; set; }
        public List<TreeQuery> FilterSubQueries { get; set; }
        public List<TreeQuery> ManualViewCompositionSubQueries { get; set; }
        public string ParentQueryContextIdentifierResultAlias { get; set; }
        public string ParentQueryContextIdentifierFieldName { get; set; }
        public TreeQueryTable ParentQueryContextIdentifierTable { get; set; }
        public TreeQueryColumnValueProperty ContextProperty { get; set; }
        public string ManuellViewCompositionContextFieldName { get; set; }
        public bool ContextPropertyIsElementId { get; set; }
        public TreeQueryColumnValueProperty RecursiveSubQueryContextProperty { get; set; }
        public bool RecursiveSubQueryContextPropertyIsElementId { get; set; }
        public string RecursiveSubQueryParentQueryContextIdentifierResultAlias { get; set; }
        /// <summary>
        /// Gets or sets the recursive sub query for select by hierarchical id.
        /// </summary>
        /// <value>
        /// The recursive sub query select by hierarchical id.
        /// </value>
        public TreeQuery RecursiveSubQueryForSelectByHierarchicalId { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether this instance is lazy loaded.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is lazy loaded; otherwise, <c>false</c>.
        /// </value>
        public bool IsLazyLoaded { get; set; }
        public ConditionBase WhereCondition { get; set; }
        public bool UseHierarchicalIdForFiltering { get; set; }
        public List<TreeQueryJoin> ContextTreeQueryJoins { get; set; }

        /// <summary>
        /// Gets or sets the context revision point.
        /// </summary>
        /// <value>
        /// The RVT.
        /// </value>
        public RevisionPoint ContextRevisionPoint { get; set; }
        /// <summary>
        /// This is computed on every access from the session and the query entity.
        /// </summary>
        public EntityId QueryId { get { return EntityService.GetEntityId(RiaSession, QueryEntity); } }
        public object QueryEntity { get; private set; }
        public RiaSession RiaSession { get; private set; }

        /// <summary>
        /// Gets or sets the condition for usage in a sub query. It's assigned to the parent query and used for building the where clause of the current query.
        /// </summary>
        public SubQueryCondition UsingSubQueryCondition { get; set; }
        public long SortKey { get; set; }
        public IEnumerable<Filter> ContextFilters { get; internal set; }

        /// <summary>
        /// Constructor.
        /// </summary>
        public TreeQuery(RiaSession session, string key, object queryEntity)
        {
            Key = key;
            RiaSession = session;
            TreeQueryProperties = new List<TreeQueryProperty>();
            TreeQueryJoins = new List<TreeQueryJoin>();
            ContextTreeQueryJoins = new List<TreeQueryJoin>();
            SubQueries = new List<TreeQuery>();
            ManualViewCompositionSubQueries = new List<TreeQuery>();
            FilterSubQueries = new List<TreeQuery>();
            QueryEntity = queryEntity;
        }

        /// <summary>
        /// Creates a new unique table alias for the given table name
        /// </summary>        
        public string CreateTableAlias(string tableName)
        {
            _maxTableAliasId++;
            return tableName + _maxTableAliasId;
        }

        /// <summary>
        /// Gets the table by its alias or <code>null</code> if there is now table with the given alias
        /// </summary>
        public TreeQueryTable GetQueryTableByAlias(string tableAlias)
        {
            // Test the source table
            for (var tableChainLink = SourceTable; tableChainLink != null; tableChainLink = tableChainLink.BaseTable)
            {
                if (tableChainLink.TableAlias == tableAlias)
                {
                    return tableChainLink;
                }
            }

            // Look in preceding joins
            foreach (TreeQueryJoin query in ContextTreeQueryJoins)
            {
                if (query.SourceTable.TableAlias == tableAlias)
                {
                    return query.SourceTable;
                }
                if (query.TargetTable.TableAlias == tableAlias)
                {
                    return query.TargetTable;
                }
            }

            // Look in preceding joins
            foreach (TreeQueryJoin query in TreeQueryJoins)
            {
                if (query.SourceTable.TableAlias == tableAlias)
                {
                    return query.SourceTable;
                }
                if (query.TargetTable.TableAlias == tableAlias)
                {
                    return query.TargetTable;
                }
            }

            return null;
        }
    }
}
