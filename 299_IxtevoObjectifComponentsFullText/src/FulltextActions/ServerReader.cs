/*
 * Reads SQL Server instance properties, the primary-keyed tables of one database and, when
 * full-text search is installed, that database's full-text languages, document types, indexes and
 * stoplists into a single SqlServerInfo. RetrieveFulltextInfo runs the sequence and calls the
 * other public methods with the same connection and database name, though each of them can also be
 * called on its own. The per-database queries begin with a USE statement whose database name is
 * passed through EscapeIdentifier so it fits inside square brackets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using log4net;
using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Extensions;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Queries;

namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions
{
  public static class ServerReader
  {
    private static readonly ILog _logger = LogManager.GetLogger(typeof(ServerReader));

    /// <summary>
    /// Gathers everything in a fixed order: first the single-row instance query, then the entity
    /// tables, then the full-text details only if the instance reports full-text as installed.
    /// </summary>
    public static SqlServerInfo RetrieveFulltextInfo(ConnectionInfo connectionInfo, string databaseName)
    {
      _logger.InfoFormat("Connecting to '{0}' database (SqlServer instance: {1})...", databaseName, connectionInfo.FullInstanceName);
      _logger.InfoFormat("... retrieving sql server instance info ...");
      var serverInfo = connectionInfo
        .ExecuteSingleReaderQuery(
          "Server info",
          @"SELECT SERVERPROPERTY('MachineName') MachineName,
				            SERVERPROPERTY('InstanceName') InstanceName,
				            SERVERPROPERTY('Edition') Edition, -- 32bit or 64 bit
				            SERVERPROPERTY('EditionId') EditionId,
				            SERVERPROPERTY('EngineEdition') EngineEdition,
				            SERVERPROPERTY('ProductVersion') ProductVersion,
				            SERVERPROPERTY('ProductLevel') ProductLevel, /* RTM or SP1 etc*/
				            CASE SERVERPROPERTY('IsClustered') WHEN 1 THEN 'CLUSTERED' ELSE 'STANDALONE' END ServerType,
				            SERVERPROPERTY('IsFullTextInstalled') FullTextInstalled,
				            SERVERPROPERTY('FilestreamConfiguredLevel') FilestreamConfiguredLevel,
				            SERVERPROPERTY('FilestreamEffectiveLevel') FilestreamEffectiveLevel",
          ServerQueryFunctions.SqlServerInfoFunc);

      // A null result means no instance row was read, so the method throws before anything else is
      // queried and no partly filled object is returned.
      if (serverInfo == null)
        throw new Exception($"Could not retrieve data from '{connectionInfo.FullInstanceName}' SqlServer instance");

      _logger.InfoFormat($"... retrieving metamodel info ...");


      // Entity tables are read before the full-text check, so they are filled even on instances
      // without full-text search.
      serverInfo.EntityTables = RetrieveEntityTableInfo(connectionInfo, databaseName);

      // Any state other than Installed takes the else branch, which sets the four full-text
      // collections to empty lists instead of leaving them unset.
      if (serverInfo.IsFullTextInstalled == FullTextState.Installed)
      {
        _logger.InfoFormat($"... retrieving full text search info ...");
        serverInfo.FulltextLanguages = connectionInfo
          .ExecuteReaderQuery(
            "Full text languages",
            "SELECT * FROM sys.fulltext_languages ORDER BY lcid",
            FulltextQueryFunctions.FullTextLanguageInfoFunc);

        serverInfo.FulltextDocumentTypes = connectionInfo
          .ExecuteReaderQuery(
            "Full text document",
            "SELECT * FROM sys.fulltext_document_types ORDER BY document_type",
            FulltextQueryFunctions.FullTextDocumentTypeInfoFunc);

        serverInfo.ExistingFulltextIndexes = RetrieveFulltextIndexInfo(connectionInfo, databaseName);

        var stoplists =
          RetrieveStoplistsInfo(connectionInfo, databaseName);
        // Stoplists are copied into a new list in name order, so names "B" and "A" are stored as
        // A, then B.
        serverInfo.FulltextStoplists = new List<FulltextStoplistInfo>();
        foreach (var sl in stoplists.OrderBy(i => i.Name))
        {
          serverInfo.FulltextStoplists.Add(sl);
        }
      }
      else
      {
        serverInfo.FulltextLanguages = new List<FulltextLanguageInfo>();
        serverInfo.FulltextDocumentTypes = new List<FulltextDocumentTypeInfo>();
        serverInfo.FulltextStoplists = new List<FulltextStoplistInfo>();
        serverInfo.ExistingFulltextIndexes = new List<FulltextIndexDetailInfo>();
      }

      _logger.InfoFormat("Connecton to '{0}' database (SqlServer instance: {1}) established.", databaseName, connectionInfo.FullInstanceName);
      return serverInfo;
    }

    public static IList<FulltextIndexDetailInfo> RetrieveFulltextIndexInfo(ConnectionInfo connectionInfo, string databaseName)
    {
      // The joins yield one row per indexed column, with the catalog, table and unique-index
      // fields repeated on every row. The type column is optional, so it is LEFT JOINed and a
      // column without one still produces a row.
      var sql = $@"USE [{EscapeIdentifier(databaseName)}]
SELECT c.fulltext_catalog_id CatalogId, c.name CatalogName, fi.object_id IdxTableId, fi.is_enabled IdxEnabled, fi.change_tracking_state IdxTrackingState, t.name TableName, i.index_id UniqueIndexId, i.name UniqueIdxName, ic.language_id, cl.column_id ColumnId, cl.name AS ColumnName, tcl.column_id TypeColumnId, tcl.name AS TypeColumnName, fi.stoplist_id, c.is_accent_sensitivity_on
							            FROM sys.tables t 
							            INNER JOIN sys.fulltext_indexes fi ON  t.[object_id] = fi.[object_id] 
							            INNER JOIN sys.fulltext_index_columns ic ON  ic.[object_id] = t.[object_id]
							            INNER JOIN sys.columns cl ON ic.column_id = cl.column_id AND ic.[object_id] = cl.[object_id]
							            LEFT JOIN sys.columns tcl ON ic.type_column_id = tcl.column_id AND ic.[object_id] = tcl.[object_id]
							            INNER JOIN sys.fulltext_catalogs c ON fi.fulltext_catalog_id = c.fulltext_catalog_id
							            INNER JOIN sys.indexes i ON fi.unique_index_id = i.index_id AND fi.[object_id] = i.[object_id];";


      var flatResults = connectionInfo.ExecuteReaderQuery(
        "Full text index",
        sql,
        FulltextQueryFunctions.FulltextIndexDetailInfoFunc);
      // When there are no rows, a new empty list is returned instead of the query's result.
      if (!flatResults.Any())
        return new List<FulltextIndexDetailInfo>();

      var result = new List<FulltextIndexDetailInfo>();

      // Rows are sorted by table name and then grouped by table id. GroupBy keeps the order in
      // which keys first appear, so the groups come out in table-name order. A table with three
      // indexed columns gives three flat rows, which become one FulltextIndexDetailInfo holding
      // three IndexColumns.
      foreach (var indexesForTable in flatResults.OrderBy(i => i.IndexTableName).GroupBy(i => i.IndexTableId))
      {
        // The table-level fields are identical on every row of the group, so they are taken from
        // the first row.
        var indexFirst = indexesForTable.First();
        var indexToReturn = new FulltextIndexDetailInfo
        {
          CatalogId = indexFirst.CatalogId,
          CatalogName = indexFirst.CatalogName,
          IsCatalogAccent = indexFirst.IsCatalogAccent,
          IndexTableId = indexFirst.IndexTableId,
          IndexTableName = indexFirst.IndexTableName,
          IndexIndexId = indexFirst.IndexIndexId,
          IndexIndexName = indexFirst.IndexIndexName,
          IndexStoplistId = indexFirst.IndexStoplistId,
          IsIndexEnabled = indexFirst.IsIndexEnabled,
          IndexTrackingState = indexFirst.IndexTrackingState,
          IndexColumns = new List<FulltextIndexColumnDetailInfo>()
        };
        // Within a table, the columns are added in column-name order.
        foreach (var indexColumn in indexesForTable.OrderBy(i => i.IndexColumnName))
        {
          var indexColumnToAdd =
            new FulltextIndexColumnDetailInfo
            {
              IndexColumnId = indexColumn.IndexColumnId,
              IndexColumnName = indexColumn.IndexColumnName,
              IndexTypeColumnId = indexColumn.IndexTypeColumnId,
              IndexTypeColumnName = indexColumn.IndexTypeColumnName,
              IndexLanguage = indexColumn.IndexLanguage
            };
          indexToReturn.IndexColumns.Add(indexColumnToAdd);
        }
        result.Add(indexToReturn);
      }
      return result;


    }

    public static IList<EntityTableInfo> RetrieveEntityTableInfo(ConnectionInfo connectionInfo, string databaseName)
    {
      // Lists tables that have a primary-key index, sorted by name. Tables whose name ends in
      // "Revision" are skipped: "OrderRevision" is excluded, but "Revisions" is kept because the
      // LIKE pattern only matches that exact ending.
      var sql = $@"USE [{EscapeIdentifier(databaseName)}]
SELECT t.object_id, t.name, i.name
					                    FROM sys.tables t 
					                    JOIN sys.indexes i ON t.[object_id] = i.[object_id]
					                    WHERE i.is_primary_key = 1 AND t.name NOT LIKE '%Revision'
					                    ORDER BY t.name";
      var result = connectionInfo.ExecuteReaderQuery("Entity info", sql,
        FulltextQueryFunctions.EntityTableInfoFunc);
      // An empty result is replaced by a new empty list; otherwise the query's own list is
      // returned.
      if (!result.Any())
        return new List<EntityTableInfo>();
      return result;
    }

    public static IList<FulltextStoplistInfo> RetrieveStoplistsInfo(ConnectionInfo connectionInfo, string databaseName)
    {
      // Environment.NewLine puts the USE statement and the SELECT on separate lines, which matches
      // the line break written directly into the other methods' query strings.
      var sql = string.Format("USE [{0}]{1}{2}", EscapeIdentifier(databaseName), Environment.NewLine,
        "SELECT stoplist_id, name FROM sys.fulltext_stoplists");

      var result = connectionInfo.ExecuteReaderQuery("stop-list info", sql,
        FulltextQueryFunctions.FullTextStoplistInfoFunc);
      if (!result.Any())
        return new List<FulltextStoplistInfo>();
      return result;
    }

    /// <summary>
    /// Doubles each closing bracket so the name stays a single bracketed identifier: "a]b" becomes
    /// "a]]b" and is written as [a]]b].
    /// </summary>
    private static string EscapeIdentifier(string name)
    {
      return name?.Replace("]", "]]");
    }
  }
}
