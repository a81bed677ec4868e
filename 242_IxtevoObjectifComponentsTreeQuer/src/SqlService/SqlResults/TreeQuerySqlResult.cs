using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaServices;
using System;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Utils;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults
{
    /// <summary>
    /// Holds the rows of one tree query together with the side results that fill user-defined,
    /// domain element and calculated columns. Rows are only ever appended, and every append clears
    /// the grouping cache.
    /// </summary>
    public class TreeQuerySqlResult
    {
        #region fields
        private List<Hashtable> _resultRows;
        private Dictionary<string, string> _builtInPropertyResultAliases;
        private Dictionary<string, TreeQueryColumnValueProperty> _builtInPropertiesByPropertyName;
        private Dictionary<string, TreeQueryDomainElementProperty> _builtInDomainElementProperties;
        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeQuerySqlResult"/> class.
        /// </summary>
        /// <param name="query">The query.</param>
        public TreeQuerySqlResult(TreeQuery query)
        {
            _resultRows = new List<Hashtable>();
            TreeQuery = query;
            SubQueryResults = new List<TreeQuerySqlResult>();
            LazySubQueryResults = new List<LazyTreeQuerySqlResult>();
        }

        #endregion

        #region properties
        /// <summary>
        /// Gets the element properties SQL result.
        /// </summary>
        /// <value>
        /// The element properties SQL result.
        /// </value>
        public ElementPropertiesSqlResult ElementPropertiesSqlResult { get; set; }
        /// <summary>
        /// Gets or sets the domain element properties SQL result.
        /// </summary>
        /// <value>
        /// The domain element properties SQL result.
        /// </value>
        public DomainElementPropertiesSqlResult DomainElementPropertiesSqlResult { get; set; }
        /// <summary>
        /// Gets or sets the entity  wrapper information result.
        /// </summary>
        /// <value>
        /// The entity wrapper information SQL result.
        /// </value>
        public EntityWrapperInformationSqlResult EntityWrapperInformationSqlResult { get; set; }

        /// <summary>
        /// Gets or sets the calculated properties SQL result.
        /// </summary>
        /// <value>
        /// The calculated properties SQL result.
        /// </value>
        public CalculatedPropertiesSqlResult CalculatedPropertiesSqlResult { get; set; }
        /// <summary>
        /// Gets the tree query.
        /// </summary>
        public TreeQuery TreeQuery { get; private set; }

        /// <summary>
        /// Gets or sets the base tree query context.
        /// </summary>
        /// <value>
        /// The base tree query context.
        /// </value>
        public TreeQueryContext BaseTreeQueryContext { get; internal set; }

        /// <summary>
        /// Gets the sub query results.
        /// </summary>
        /// <value>
        /// The sub query results.
        /// </value>
        public List<TreeQuerySqlResult> SubQueryResults { get; private set; }

        /// <summary>
        /// Gets the lazy sub query results.
        /// </summary>
        /// <value>
        /// The lazy sub query results.
        /// </value>
        public List<LazyTreeQuerySqlResult> LazySubQueryResults { get; private set; }

        /// <summary>
        /// Gets or sets the ids of elements with lazy loaded children.
        /// </summary>
        /// <value>
        /// The ids of elements with lazy loaded children.
        /// </value>
        public List<string> IdsOfElementsWithLazyLoadedChildren { get; set; }

        #endregion

        #region SqlResults

        /// <summary>
        /// Adds the result rows.
        /// </summary>
        /// <param name="resultRows">The result rows.</param>
        public void AddResultRows(List<Hashtable> resultRows)
        {
            // The cache is cleared before the rows are added, so no grouping built from the old
            // row set is reused.
            _groupedResultCache = null;
            _resultRows.AddRange(resultRows);
        }
        /// <summary>
        /// Returns the result rows.
        /// </summary>
        public IEnumerable<Hashtable> ResultRows()
        {
            return _resultRows;
        }

        /// <summary>
        /// Gets the id blocks.
        /// </summary>
        /// <param name="idAlias">The id alias.</param>
        /// <param name="idsPerBlock">The ids per block.</param>
        /// <returns></returns>
        public IEnumerable<List<string>> GetIdBlocks(string idAlias, int idsPerBlock)
        {
            return GetIdBlocks(new List<string> { idAlias }, idsPerBlock);
        }

        /// <summary>
        /// Gets the id blocks.
        /// </summary>
        /// <param name="idAliases">The id aliases.</param>
        /// <param name="idsPerBlock">The ids per block.</param>
        /// <returns></returns>
        public IEnumerable<List<string>> GetIdBlocks(IEnumerable<string> idAliases, int idsPerBlock)
        {
            // Duplicates are dropped across all aliases, so an id present in two alias columns or
            // in several rows is sent only once. The Contains check is linear, so this loop grows
            // quadratically with the number of rows.
            List<string> allIDs = new List<string>();
            foreach (Hashtable resultRow in _resultRows)
            {
                foreach (string idAlias in idAliases)
                {
                    if (resultRow[idAlias] != null)
                    {
                        string currentID = resultRow[idAlias].ToString();
                        if (!allIDs.Contains(currentID))
                        {
                            allIDs.Add(currentID);
                        }
                    }
                }
            }
            List<List<string>> idBlocks = new List<List<string>>();
            // The ids are cut into consecutive blocks of at most idsPerBlock ids, keeping
            // first-seen order. For example, 7 ids with 3 per block give blocks of 3, 3 and 1. A
            // zero idsPerBlock would never shrink the list.
            while (allIDs.Count > 0)
            {
                int currentBlockLenght = Math.Min(idsPerBlock, allIDs.Count);
                idBlocks.Add(allIDs.GetRange(0, currentBlockLenght));
                allIDs.RemoveRange(0, currentBlockLenght);
            }
            return idBlocks;
        }
        #endregion

        #region Group By

        /// <summary>
        /// This cache maps a grouping field alias to its groups, where each group maps a key value
        /// to its rows. It is rebuilt lazily after AddResultRows clears it.
        /// </summary>
        Dictionary<string, Dictionary<string, List<Hashtable>>> _groupedResultCache;

        // Returns the result rows of this sql result grouped by the given key.
        // The key indicates the field name of a query result that was requested to be grouped for.
        // The result is internally cached until the next rows are loaded.
        private Dictionary<string, List<Hashtable>> GroupedResults(string groupByKey)
        {
            if (_groupedResultCache == null)
            {
                _groupedResultCache = new Dictionary<string, Dictionary<string, List<Hashtable>>>();
            }

            if (_groupedResultCache.ContainsKey(groupByKey))
            {
                return _groupedResultCache[groupByKey];
            }

            Dictionary<string, List<Hashtable>> groupedResult = new Dictionary<string, List<Hashtable>>();
            foreach (Hashtable row in _resultRows)
            {
                // Null and DBNull keys both fall into the group under the empty string, so rows
                // without a context value are still grouped.
                string keyName = "";
                object keyResult = row[groupByKey];
                if (keyResult != null && keyResult != DBNull.Value)
                {
                    keyName = keyResult.ToString();
                }

                List<Hashtable> resultsGroup;
                if (!groupedResult.TryGetValue(keyName, out resultsGroup))
                {
                    resultsGroup = new List<Hashtable>();
                    groupedResult.Add(keyName, resultsGroup);
                }
                resultsGroup.Add(row);
            }
            _groupedResultCache.Add(groupByKey, groupedResult);

            return groupedResult;
        }


        /// <summary>
        /// Returns the resulting rows for the context identifiers
        /// </summary>
        /// <param name="contextFieldAlias">The context field alias.</param>
        /// <param name="contextIdentifiers">The context identifiers.</param>
        /// <returns></returns>
        public List<Hashtable> ResultsForContextIdentifiers(string contextFieldAlias, List<string> contextIdentifiers)
        {
            List<Hashtable> result = new List<Hashtable>();
            foreach (Hashtable row in _resultRows)
            {
                var value = row[contextFieldAlias];
                // This scans the rows directly instead of using the cache, and it skips rows whose
                // context value is null or DBNull. Each check against the identifier list is
                // linear.
                if (value != null && value != DBNull.Value && contextIdentifiers.Contains(value.ToString()))
                {
                    result.Add(row);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the resulting rows for the context identifier
        /// </summary>
        /// <param name="contextId"></param>
        /// <param name="contextFieldAlias"></param>
        /// <returns></returns>
        public List<Hashtable> ResultsForContextId(string contextId, string contextFieldAlias)
        {
            List<Hashtable> queryResults;

            // The result is null, not an empty list, when no row carries this context id. Callers
            // must check for null.
            GroupedResults(contextFieldAlias).TryGetValue(contextId, out queryResults);

            return queryResults;
        }

        #endregion

        #region Additional Column Values

        /// <summary>
        /// Gets the built in property query result aliases.
        /// </summary>
        public Dictionary<string, string> BuiltInPropertyQueryResultAliases
        {
            get
            {
                if (_builtInPropertyResultAliases != null)
                {
                    return _builtInPropertyResultAliases;
                }

                InitBuiltInPropertyDictionaries();

                return _builtInPropertyResultAliases;
            }
        }

        /// <summary>
        /// Gets the built in properties by property name.
        /// </summary>
        private Dictionary<string, TreeQueryColumnValueProperty> BuiltInPropertiesByPropertyName
        {
            get
            {
                if (_builtInPropertiesByPropertyName != null)
                {
                    return _builtInPropertiesByPropertyName;
                }

                InitBuiltInPropertyDictionaries();

                return _builtInPropertiesByPropertyName;
            }
        }

        /// <summary>
        /// Initializes the built in property dictionaries.
        /// </summary>
        private void InitBuiltInPropertyDictionaries()
        {
            // Both maps are filled together, so one property getter's lazy init also serves the
            // other.
            if (_builtInPropertiesByPropertyName != null && _builtInPropertyResultAliases != null)
            {
                return;
            }
            _builtInPropertiesByPropertyName = new Dictionary<string, TreeQueryColumnValueProperty>();
            _builtInPropertyResultAliases = new Dictionary<string, string>();

            foreach (TreeQueryProperty treeQueryProperty in TreeQuery.TreeQueryProperties)
            {
                if (treeQueryProperty is TreeQueryColumnValueProperty)
                {
                    TreeQueryColumnValueProperty treeQueryColumnValueProperty = (TreeQueryColumnValueProperty)treeQueryProperty;
                    if (treeQueryColumnValueProperty.IsBuiltInProperty &&
                        !String.IsNullOrWhiteSpace(treeQueryColumnValueProperty.BuiltInPropertyName))
                    {
                        // A duplicate BuiltInPropertyName makes Dictionary.Add throw. This happens
                        // on the first access of either property.
                        _builtInPropertyResultAliases.Add(treeQueryColumnValueProperty.BuiltInPropertyName, treeQueryColumnValueProperty.FieldAlias);
                        _builtInPropertiesByPropertyName.Add(treeQueryColumnValueProperty.BuiltInPropertyName, treeQueryColumnValueProperty);
                    }
                }
            }
        }

        /// <summary>
        /// Gets the additional column values.
        /// </summary>
        /// <param name="resultRow">The result row.</param>
        /// <returns></returns>
        public Dictionary<string, object> GetAdditionalColumnValues(Hashtable resultRow)
        {
            Dictionary<string, object> additionalColumnResults = new Dictionary<string, object>();

            foreach (TreeQueryProperty queryProperty in TreeQuery.TreeQueryProperties)
            {
                // Built-in and hidden properties are left out. A property matching more than one
                // type check would add its key twice, and Add would throw.
                if (!queryProperty.IsBuiltInProperty && !queryProperty.IsHidden)
                {
                    if (queryProperty is TreeQueryColumnValueProperty queryAttr)
                    {
                        additionalColumnResults.Add(queryProperty.ResultPropertyName, resultRow[queryAttr.FieldAlias]);
                    }
                    if (queryProperty is TreeQueryDomainElementProperty domainElementProperty)
                    {
                        additionalColumnResults.Add(queryProperty.ResultPropertyName, DomainElementPropertyValue(resultRow, domainElementProperty));
                    }
                    if (queryProperty is TreeQueryElementUserDefinedProperty treeQueryElementUserDefinedProperty)
                    {
                        additionalColumnResults.Add(queryProperty.ResultPropertyName, ElementUserDefinedPropertyValue(resultRow, treeQueryElementUserDefinedProperty, out long position));
                        // A position is added only for enum values that resolved, under the key
                        // "<ResultPropertyName>_Position".
                        if (position > -1)
                        {
                            additionalColumnResults.Add($"{queryProperty.ResultPropertyName}_Position", position);
                        }
                    }
                    if (queryProperty is TreeQueryCalculatedProperty treeQueryCalculatedProperty)
                    {
                        additionalColumnResults.Add(queryProperty.ResultPropertyName, CalculatedPropertyValue(resultRow, treeQueryCalculatedProperty));
                    }
                }
            }
            return additionalColumnResults;
        }

        #endregion

        #region BuiltInColumnValues

        /// <summary>
        /// Gets the result entity id.
        /// </summary>
        /// <param name="resultRow">The result row.</param>
        /// <param name="builtInPropertyName">Name of the built in property.</param>
        /// <param name="entityName">Name of the entity.</param>
        /// <returns></returns>
        public EntityId GetResultEntityId(Hashtable resultRow, string builtInPropertyName, string entityName)
        {
            TreeQueryColumnValueProperty treeQueryProperty;
            // Null is returned when the query does not define this built-in property, or when the
            // row's id column is null or DBNull.
            if (!BuiltInPropertiesByPropertyName.TryGetValue(builtInPropertyName, out treeQueryProperty))
            {
                return null;
            }

            object idResult = resultRow[treeQueryProperty.FieldAlias];

            if (idResult != null && !DBNull.Value.Equals(idResult))
            {
                string entityFullName = null;
                // The entity type name is read from the row only for non-domain tables that select
                // one. A registered wrapper type takes precedence over the fully qualified entity
                // type name.
                if (!treeQueryProperty.Table.IsDomainElement && !String.IsNullOrWhiteSpace(treeQueryProperty.Table.EntityTypeNameAlias))
                {
                    entityFullName = (string)resultRow[treeQueryProperty.Table.EntityTypeNameAlias];
                    if(!string.IsNullOrWhiteSpace(entityFullName))
                    {
                        string wrapperFullName;
                        // The id column is unboxed as long here, so it must hold an Int64 for this
                        // cast to succeed.
                        if (EntityWrapperInformationSqlResult.TryGetEntityWrapperFullTypeNameForEntity(entityFullName, (long)idResult, out wrapperFullName))
                        {
                            entityFullName = wrapperFullName;
                        }
                        else
                        {
                            entityFullName = treeQueryProperty.Table.GetFullQualifiedEntityTypeName(entityFullName);
                        }
                    }
                }

                var queryTable = treeQueryProperty.Table.BaseTableByEntityName(entityName);

                // Revision tables build a revision entity id with version 0. The query's context
                // revision point, when set, overrides the revision point stored in each row.
                if (treeQueryProperty.Table.IsRevisionTable)
                {
                    var rowId = (long)resultRow[treeQueryProperty.Table.TableIdentifierAlias];
                    var rvtId = 0L;
                    if (TreeQuery.ContextRevisionPoint != null)
                    {
                        rvtId = TreeQuery.ContextRevisionPoint.Id;
                    }
                    else
                    {
                        rvtId = (long)resultRow[treeQueryProperty.Table.RevisionPointIdentifierAlias];
                    }
                    var deletedRevisionStub = resultRow.GetValueAsBool(treeQueryProperty.Table.DeletedRevisionStubAlias);
                    if (string.IsNullOrWhiteSpace(entityFullName))
                    {
                        return queryTable.CreateRevisionEntityId(rowId.ToString(), 0, idResult.ToString(), rvtId, deletedRevisionStub);
                    }
                    else
                    {
                        return queryTable.CreateRevisionEntityId(entityFullName, rowId.ToString(), 0, idResult.ToString(), rvtId, deletedRevisionStub);
                    }
                }

                // For a normal table, the version, stereotype, hierarchy path and state are read
                // only when the table defines an alias for them. Otherwise they keep 0 or null.
                long version = 0;
                if (!String.IsNullOrWhiteSpace(treeQueryProperty.Table.VersionAlias))
                {
                    version = (long)resultRow[treeQueryProperty.Table.VersionAlias];
                }
                string stereotypeId = null;
                if (!string.IsNullOrEmpty(treeQueryProperty.Table.StereoTypeIdAlias))
                {
                    stereotypeId = resultRow[treeQueryProperty.Table.StereoTypeIdAlias]?.ToString();
                }

                string hierarchyIdPath = null;
                if (!string.IsNullOrEmpty(treeQueryProperty.Table.HierarchyIdPathAlias))
                { 
                    hierarchyIdPath = resultRow[treeQueryProperty.Table.HierarchyIdPathAlias]?.ToString();
                }

                string currentStateId = null;
                if (!string.IsNullOrEmpty(treeQueryProperty.Table.CurrentStateIdAlias))
                {
                    currentStateId = resultRow[treeQueryProperty.Table.CurrentStateIdAlias]?.ToString();
                }

                var riaSession = TreeQuery != null ? TreeQuery.RiaSession : null;
                if (string.IsNullOrWhiteSpace(entityFullName))
                {
                    return queryTable.CreateEntityId(riaSession, idResult.ToString(), version, stereotypeId, hierarchyIdPath, currentStateId);
                }
                else
                {
                    return queryTable.CreateEntityId(riaSession, entityFullName, idResult.ToString(), version, stereotypeId, hierarchyIdPath, currentStateId);
                }
            }
            return null;
        }

        #endregion

        #region UserDefinedProperties

        /// <summary>
        /// Gets the value of the element property.
        /// </summary>
        /// <param name="resultRow">The result row.</param>
        /// <param name="elementUserDefinedProperty">The element user defined property.</param>
        /// <param name="position">Will be set to the position value, if an enum value was selecte. Has to be checked if position is set. For Non-Enum values position is -1.</param>
        /// <returns></returns>
        private object ElementUserDefinedPropertyValue(Hashtable resultRow, TreeQueryElementUserDefinedProperty elementUserDefinedProperty, out long position)
        {
            // The position stays -1 whenever no enum value is resolved, including on every early
            // return.
            position = -1;
            if (this.ElementPropertiesSqlResult == null)
            {
                return null;
            }
            var solutionElementId = resultRow[elementUserDefinedProperty.Table.EntityIdentifierAlias];

            if (solutionElementId == null || solutionElementId == DBNull.Value)
            {
                return null;
            }
            var elementIdAsLong = (long)solutionElementId;

            var queryStereoType = (long)resultRow[elementUserDefinedProperty.Table.ElementUserdefinedPropertiesOwnerTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierAlias];

            // The value is shown only when the owner's stereotype allows this property type.
            // Otherwise the column stays null instead of showing the default value.
            if (!this.ElementPropertiesSqlResult.IsValidElementStereoTypeForPropertyType(queryStereoType, elementUserDefinedProperty.PropertyTypeId))
            {
                return null;
            }

            return this.ElementPropertiesSqlResult.ResultForElement(elementIdAsLong, elementUserDefinedProperty, out position);
        }
        #endregion

        #region DomainElementProperties

        /// <summary>
        /// Gets the value of the element property.
        /// </summary>
        /// <param name="resultRow">The result row.</param>
        /// <param name="domainElementProperty">The domain element property.</param>
        /// <returns></returns>
        private object DomainElementPropertyValue(Hashtable resultRow, TreeQueryDomainElementProperty domainElementProperty)
        {
            if (this.DomainElementPropertiesSqlResult == null)
            {
                return null;
            }

            var solutionElementId = resultRow[domainElementProperty.Table.EntityIdentifierAlias];

            if (solutionElementId == null || solutionElementId == DBNull.Value)
            {
                return null;
            }

            var elementIdAsLong = (long)solutionElementId;

            return this.DomainElementPropertiesSqlResult.PropertyValueForElement(elementIdAsLong, domainElementProperty.PropertyName);
        }

        /// <summary>
        /// This returns default(T) when the side result, the built-in property or the value is
        /// missing. A value of a different type makes the cast throw.
        /// </summary>
        public T BuiltInDomainElementPropertyValue<T>(Hashtable resultRow, string builtInPropertyName)
        {
            if (this.DomainElementPropertiesSqlResult == null)
            {
                return default(T);
            }

            TreeQueryDomainElementProperty domainElementProperty;
            this.BuiltInDomainElementProperties.TryGetValue(builtInPropertyName, out domainElementProperty);

            if (domainElementProperty == null)
            {
                return default(T);
            }

            var result = DomainElementPropertyValue(resultRow, domainElementProperty);

            if(result == null)
            {
                return default(T);
            }

            return (T)result;
        }

        /// <summary>
        /// Gets the built in domain element properties.
        /// </summary>
        /// <value>
        /// The built in domain element properties.
        /// </value>
        private Dictionary<string, TreeQueryDomainElementProperty> BuiltInDomainElementProperties
        {
            get
            {
                if (this._builtInDomainElementProperties != null)
                {
                    return this._builtInDomainElementProperties; // already computed, return cached value.
                }
                this._builtInDomainElementProperties = new Dictionary<string, TreeQueryDomainElementProperty>();
                foreach (TreeQueryProperty treeQueryProperty in TreeQuery.TreeQueryProperties)
                {
                    if (treeQueryProperty is TreeQueryDomainElementProperty &&
                        treeQueryProperty.IsBuiltInProperty &&
                        !String.IsNullOrWhiteSpace(treeQueryProperty.BuiltInPropertyName))
                    {
                        this._builtInDomainElementProperties.Add(treeQueryProperty.BuiltInPropertyName, (TreeQueryDomainElementProperty)treeQueryProperty);
                    }
                }
                return this._builtInDomainElementProperties;
            }
        }

        #endregion

        #region CalculatedProperties

        /// <summary>
        /// Gets the value of the Calculated property.
        /// </summary>
        /// <param name="resultRow">The result row.</param>
        /// <param name="calculatedProperty">The Calculated property.</param>
        /// <returns></returns>
        private object CalculatedPropertyValue(Hashtable resultRow, TreeQueryCalculatedProperty calculatedProperty)
        {
            if (this.CalculatedPropertiesSqlResult == null)
            {
                return null;
            }

            var elementIdentifier = resultRow[calculatedProperty.Table.EntityIdentifierAlias];

            if (elementIdentifier == null || elementIdentifier == DBNull.Value)
            {
                return null;
            }

            var elementIdAsLong = (long)elementIdentifier;

            return this.CalculatedPropertiesSqlResult.ResultForElement(elementIdAsLong, calculatedProperty);
        }

        #endregion CalculatedProperties
    }
}
