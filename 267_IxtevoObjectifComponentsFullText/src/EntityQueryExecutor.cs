/*
 * Finds elements of one entity type by full-text search and scores each hit. InitQueries fills
 * NameQueries and ContentQueries with criteria, each restricting the primary key to a raw SQL
 * subquery. Each query is added only when the table it needs has a full-text index. Subclasses add
 * related-table queries by overriding the virtual Init methods. ExecuteSearch runs every criteria,
 * unions the hits per group and can filter them by the ids of a prior query. It then scores each
 * element id: 2 for a name hit, 1 for content only, 3 for both. QueryBuilder is shared scratch
 * text, so each Init method clears it first.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchServices.FullText
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using NHibernate;
    using NHibernate.Criterion;

    /// <summary>
    /// Wrapper for query execution.
    /// </summary>
    internal class EntityQueryExecutor
    {
        /// <summary>
        /// The two weights are added per element id, so a name hit always outranks a content-only
        /// hit.
        /// </summary>
        private const long NameRank = 2L;
        private const long ContentRank = 1L;

        /// <summary>
        /// Shared by all Init methods and their overrides; each clears it before writing, so a
        /// query's text must be read out with ToString before the next Init method runs.
        /// </summary>
        protected readonly StringBuilder QueryBuilder = new StringBuilder();

        protected Type EntityType;

        /// <summary>
        /// Either plain 'ID' or the table name plus 'ID', chosen by HasPrimaryKeyColumnIdName.
        /// </summary>
        protected string PrimaryKeyColumnName;

        protected string EntityTableName;

        /// <summary>
        /// Collection of queries to return results if a search term exists in an element name.
        /// </summary>
        protected IList<ICriteria> NameQueries = new List<ICriteria>();

        /// <summary>
        /// Collection of queries to return results if a search term exists in element content.
        /// </summary>
        protected IList<ICriteria> ContentQueries = new List<ICriteria>();

        public EntityQueryExecutor(Type entityType)
        {
            this.EntityType = entityType;
            this.EntityTableName = entityType.Name;
            // Example: a type named IElement gives table IElement and key IElementID, while a type
            // named Project gives key ID.
            this.PrimaryKeyColumnName = GetPrimaryKeyColumnName(this.EntityTableName);
        }
        
        /// <summary>
        /// Returns the union of name and content hits. Through ranks, it also returns a score keyed
        /// by element id, formatted with the invariant culture. ranks is assigned first so it is an
        /// empty dictionary, never null, on every return path.
        /// </summary>
        public IList<IElement> ExecuteSearch(ISession session, IDictionary<Type, IndexableTable> existingIndexes, FulltextSearchQuery query, out Dictionary<string, long> ranks)
        {
            ranks = new Dictionary<string, long>();
            // A 'Search Within' request whose prior query returned no ids cannot match anything,
            // so an empty list is returned without running any query.
            if (query.IsSearchWithQuery && !query.HasQueryResults)
            {
                return new List<IElement>();
            }

            var nameResults = new List<IElement>();
            var contentResults = new List<IElement>();

            InitQueries(session, existingIndexes, query);

            // Both lists stay empty when there is no IElement index, because InitQueries then
            // returns at once. They also stay empty when no name column and no content table is
            // indexed. This is reported as an error rather than as an empty result.
            if (this.NameQueries.Count == 0 && this.ContentQueries.Count == 0)
            {
                throw new Exception("No queries defined for '" + this.EntityType.Name + "' entity");
            }

            try
            {
                // Every criteria hits the database here; Union drops elements already collected,
                // so an element matched by several criteria of one group appears once in it.
                nameResults = this.NameQueries.Aggregate(nameResults,
                                                         (current, criteria) => current.Union(criteria.List<IElement>()).ToList());
                contentResults = this.ContentQueries.Aggregate(contentResults,
                                                               (current, criteria) => current.Union(criteria.List<IElement>()).ToList());
            }
            catch (Exception e)
            {
                // The converter receives the table name so the raised error identifies which
                // entity's search failed.
                throw FulltextExceptionConverter.CreateException(e, this.EntityTableName);
            }

            // Only applies when the prior query returned too many ids for SQL IN lists; then the
            // restriction happens here in memory.
            nameResults = FilterQueryResults(nameResults, query);
            contentResults = FilterQueryResults(contentResults, query);
            
            // Each name hit starts at NameRank; the loop below adds ContentRank for content hits,
            // e.g. id 7 found by both ends at 3 and id 9 found only in content at 1.
            ranks = nameResults.ToDictionary((IElement result) => result.Id.ToString(CultureInfo.InvariantCulture),
                                             (IElement result) => NameRank);

            foreach (var result in contentResults)
            {
                var id = result.Id.ToString(CultureInfo.InvariantCulture);
                if (ranks.ContainsKey(id))
                {
                    ranks[id] += ContentRank;
                }
                else
                {
                    ranks.Add(id, ContentRank);
                }
            }

            // Union yields its first sequence first, so name hits precede content-only hits and
            // elements found in both appear once.
            return nameResults.Union(contentResults).ToList();
        }

        /// <summary>
        /// Example: with FilterWithQueryResults set and QueryResults {5, 9}, elements with ids 5, 7
        /// and 9 are reduced to 5 and 9; with it unset the same list instance is returned.
        /// </summary>
        private List<IElement> FilterQueryResults(List<IElement> elementsToFilter, FulltextSearchQuery query)
        {
            if (!query.FilterWithQueryResults)
            {
                return elementsToFilter;
            }

            return elementsToFilter.Where(e => query.QueryResults.Contains(e.Id)).ToList();
        }

        /// <summary>
        /// Builds the query whose hits earn NameRank. It selects entity rows whose key is returned
        /// by the table search over the element table, narrowed by the optional hierarchy filter
        /// clause.
        /// </summary>
        protected virtual void InitNameQueries(ISession session, IndexableTable elementTable, FulltextSearchQuery query)
        {
            this.QueryBuilder.Clear();
            var commandText = Queries.BuildEntityElementTableQueryFilter(
                this.PrimaryKeyColumnName, this.EntityTableName, query.TableSearchFunctionName, query.SearchQuery);
            var whereClause = Queries.GetFilterWhereClause(query, "element", "stereo");
            this.QueryBuilder.AppendLine(commandText);
            if (whereClause != null)
            {
                this.QueryBuilder.AppendLine(whereClause);
            }

            var criteria = session.CreateCriteria(this.EntityType);
            var nameQryText = this.QueryBuilder.ToString();
            // The restriction has the form 'KEY IN (subquery)' with the subquery on its own lines,
            // e.g. 'IElementID IN' followed by the bracketed SQL, and NHibernate adds it to the
            // entity criteria as raw SQL.
            criteria.Add(Expression.Sql(string.Format("{0} IN {1}({1}{2}{1})", this.PrimaryKeyColumnName, Environment.NewLine, nameQryText)));
            this.NameQueries.Add(criteria);
        }

        /// <summary>
        /// Adds a content query for entities owning IProperty rows, linked through ParentID, whose
        /// IPropertyID the table search returns; nothing is added when IProperty has no index
        /// entry.
        /// </summary>
        protected virtual void InitPropertyQueries(ISession session, IDictionary<Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            var propertyType = typeof(IProperty);

            IndexableTable propertyTable;
            if (!existingIndexes.TryGetValue(propertyType, out propertyTable))
                return;

            var criteria = session.CreateCriteria(this.EntityType);

            this.QueryBuilder.Clear();
            var commandText = Queries.BuildEntityPropertyTableQueryFilter(
                this.PrimaryKeyColumnName, this.EntityTableName, propertyType.Name, "IPropertyID", "ParentID", 
                query.TableSearchFunctionName, query.SearchQuery);

            var queryWhereClause = Queries.GetFilterWhereClause(query, "element", "stereo");
            this.QueryBuilder.AppendLine(commandText);
            if (queryWhereClause != null)
            {
                this.QueryBuilder.AppendLine(queryWhereClause);
            }

            var propertyQryText = this.QueryBuilder.ToString();
            criteria.Add(Expression.Sql(string.Format("{0} IN {1}({1}{2}{1})",
                                     this.PrimaryKeyColumnName, Environment.NewLine, propertyQryText)));
            this.ContentQueries.Add(criteria);
        }

        /// <summary>
        /// Searches the entity's own indexed columns and only runs when the entity type itself is
        /// in the index map; subclass overrides call this first and then append their own
        /// related-table queries.
        /// </summary>
        protected virtual void InitContentQueries(ISession session, IDictionary<Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            IndexableTable entityIndexedTable;
            if (!existingIndexes.TryGetValue(this.EntityType, out entityIndexedTable))
                return;

            var criteria = session.CreateCriteria(this.EntityType);

            this.QueryBuilder.Clear();
            var commandText = Queries.BuildEntityTableQueryFilter(
                this.PrimaryKeyColumnName, this.EntityTableName, query.TableSearchFunctionName, query.SearchQuery);

            var queryWhereClause = Queries.GetFilterWhereClause(query, "element", "stereo");
            this.QueryBuilder.AppendLine(commandText);
            if (queryWhereClause != null)
            {
                this.QueryBuilder.AppendLine(queryWhereClause);
            }

            var contentQryText = this.QueryBuilder.ToString();
            criteria.Add(Expression.Sql(string.Format("{0} IN {1}({1}{2}{1})", this.PrimaryKeyColumnName, Environment.NewLine, contentQryText)));
            this.ContentQueries.Add(criteria);
        }

        /// <summary>
        /// Order is name, then property, then content queries, all depending on an IElement index;
        /// without it nothing is added and ExecuteSearch throws.
        /// </summary>
        private void InitQueries(ISession session, IDictionary<Type, IndexableTable> existingIndexes, FulltextSearchQuery query)
        {
            IndexableTable elementTable;
            if (!existingIndexes.TryGetValue(typeof(IElement), out elementTable))
                return;

            // For some entities there is no name, and 'Name' will not be in the indexed elements, so skip if not.
            // Diagram entities fall into this category.
            if (elementTable.Columns.FirstOrDefault(c => c.ColumnName == "Name") != null)
            {
                InitNameQueries(session, elementTable, query);
            }

            InitPropertyQueries(session, existingIndexes, query);
            InitContentQueries(session, existingIndexes, query);
        }

        private static string GetPrimaryKeyColumnName(string table)
        {
            // Example: 'Project' is in the list, so the column is 'ID'; 'IElement' is not, so it
            // becomes 'IElementID'.
            return (HasPrimaryKeyColumnIdName(table) ? string.Empty : table) + "ID";
        }

        /// <summary>
        /// Returns whether the primary key column of the table is named plainly 'ID'
        /// instead of the table name followed by 'ID'. Table names are compared
        /// case insensitively.
        /// </summary>
        private static bool HasPrimaryKeyColumnIdName(string table)
        {
            // The comparison upper-cases the table name first, so 'project' and 'Project' both
            // match the PROJECT case.
            switch (table.ToUpper())
            {
                case "ACTIVITY":
                case "ACTIVITYCOST":
                case "ACTIVITYPORT":
                case "COSTCATEGORY":
                case "PROJECTGROUP":
                case "RESOURCEPOOL":
                case "ACTIVITYRESOURCE":
                case "RESOURCEPOOLUSER":
                case "ACTIVITYRESOURCEWORKINGTIME":
                case "ACTIVITYWORKINGTIME":
                case "CONTROLFLOW":
                case "PROJECTUSER":
                case "GLOBALSETTING":
                case "GLOBALSETTINGGROUP":
                case "PROJECTGROUPMEMBER":
                case "PROJECT":
                case "RESOURCEREQUEST":
                case "USER":
                case "VIEWGROUP":
                    return true;
                default:
                    return false;
            }
        }
    }
}
