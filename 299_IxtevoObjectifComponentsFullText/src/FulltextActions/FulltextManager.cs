/*
 * Builds T-SQL scripts for full-text catalogs and indexes and runs them against one named
 * database. Every public operation except CreateFullTextIndexQuery opens its own connection to
 * that database and runs a single batch through SqlConnectionExtensions.ExecuteNonQuery with no
 * transaction. It logs before and after, and on failure logs the SQL error details and rethrows.
 * CreateFullTextIndexQuery turns one FulltextIndexDefinition into a CREATE FULLTEXT INDEX
 * statement, and the private helpers join these statements with DROP FULLTEXT INDEX lines chosen
 * by each definition's Status. Table, column, key index and catalog names go inside square
 * brackets after QuoteName doubles any closing bracket.
 */
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Configuration;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Text;
    using FulltextActions.Definitions;
    using FulltextActions.Extensions;
    using log4net;
    using Ixtevo.Objectif.Components.DatabaseComponent.DatabaseManagement;

    public static class FulltextManager
    {
        /// <summary>
        /// One logger for all operations, named after this class.
        /// </summary>
        private static readonly ILog Logger = LogManager.GetLogger(typeof(FulltextManager));

        /// <summary>
        /// Creates the catalog as the database default and then every index in indexesToCreate, in
        /// one batch. Status is ignored here, so every definition is created. Because the index
        /// statements name no catalog, they go into the default catalog made just before them.
        /// </summary>
        public static void CreateFulltextIndexes(ConnectionInfo connectionInfo, string databaseName, string catalogName, bool accentSensitive, IList<FulltextIndexDefinition> indexesToCreate)
        {
            using (var connection = new SqlConnection(connectionInfo.GetConnectionString(databaseName)))
            {
                // Opening happens before the try, so a connection failure escapes without
                // LogSqlException; the same holds for every operation below.
                connection.Open();

                try
                {
                    // For example, catalog "Docs" with accentSensitive true gives CREATE FULLTEXT
                    // CATALOG [Docs] WITH ACCENT_SENSITIVITY = ON AS DEFAULT, and the name "a]b"
                    // becomes [a]]b].
                    string query = string.Format(@"CREATE FULLTEXT CATALOG [{0}] WITH ACCENT_SENSITIVITY = {1} AS DEFAULT", QuoteName(catalogName), accentSensitive ? "ON" : "OFF");
                    // No separator is added here, because BuildCreateScript starts each index
                    // statement with a newline.
                    query += BuildCreateScript(databaseName, indexesToCreate);

                    Logger.InfoFormat("Create indexes - executing script for {0} database", databaseName);
                    // A null transaction means each statement commits on its own, so statements
                    // that ran before a failing one stay in effect.
                    connection.ExecuteNonQuery(null, query);
                    Logger.InfoFormat("Create indexes - executing script for {0} database... finished", databaseName);
                }
                catch (Exception exception)
                {
                    LogSqlException(exception);
                    throw;
                }
                finally
                {
                    // Closes the connection on every exit path; the using block would also close
                    // it on dispose.
                    if (connection.State == ConnectionState.Open){ connection.Close(); }
                }
            }
        }

        /// <summary>
        /// Applies each definition's Status in one batch. All DROP lines come before all CREATE
        /// statements, so a Merge entry is dropped and then rebuilt from its current definition.
        /// </summary>
        public static void MergeFulltextIndexes(ConnectionInfo connectionInfo, string databaseName, string catalogName, bool accentSensitive, IList<FulltextIndexDefinition> indexesToMerge)
        {
            using (var connection = new SqlConnection(connectionInfo.GetConnectionString(databaseName)))
            {
                connection.Open();

                try
                {
                    string query = BuildMergeScript(databaseName, indexesToMerge);

                    Logger.InfoFormat("Update indexes - executing script for {0} database", databaseName);
                    connection.ExecuteNonQuery(null, query);
                    Logger.InfoFormat("Update indexes - executing script for {0} database... finished", databaseName);
                }
                catch (Exception exception)
                {
                    LogSqlException(exception);
                    throw;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open){ connection.Close(); }
                }
            }
        }
        
        /// <summary>
        /// Uses only Delete and Create entries, so a Merge entry is neither dropped nor recreated
        /// here. The whole script is built before connecting, in the order drops, creates, then an
        /// optional catalog rebuild.
        /// </summary>
        public static void RecreateFulltextIndexes(ConnectionInfo connectionInfo, string databaseName, string catalogName, bool recreateCatalog, bool accentSensitive, IList<FulltextIndexDefinition> indexesToMaintain)
        {
            string dropQuery = GetIndexDropStatements(databaseName, indexesToMaintain.Where(i => i.Status == Enums.FulltextIndexMergeStatus.Delete).ToList());
            string createQuery = GetIndexCreateStatements(databaseName, indexesToMaintain.Where(i => i.Status == Enums.FulltextIndexMergeStatus.Create).ToList());
            // Empty when recreateCatalog is false; otherwise, for example, catalog "Docs" with
            // accentSensitive false gives ALTER FULLTEXT CATALOG [Docs] REBUILD WITH
            // ACCENT_SENSITIVITY = OFF.
            string rebuildQuery = recreateCatalog ? string.Format(@"ALTER FULLTEXT CATALOG [{0}] REBUILD WITH ACCENT_SENSITIVITY = {1}", QuoteName(catalogName), accentSensitive ? "ON" : "OFF") : string.Empty;
            // Places drops, creates and rebuild in that order with a newline between each; with
            // nothing to drop and no rebuild, the batch is a newline, the create statements and
            // another newline.
            string query = string.Format("{1}{0}{2}{0}{3}", Environment.NewLine, dropQuery, createQuery, rebuildQuery);
                
            using (var connection = new SqlConnection(connectionInfo.GetConnectionString(databaseName)))
            {
                connection.Open();

                try
                {
                    Logger.InfoFormat("Maintain indexes - executing change index settings script for {0} database", databaseName);
                    connection.ExecuteNonQuery(null, query);
                    Logger.InfoFormat("Maintain indexes - executing change index settings script for {0} database... finished", databaseName);
                }
                catch (Exception exception)
                {
                    LogSqlException(exception);
                    throw;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open){ connection.Close(); }
                }
            }
        }
        
        /// <summary>
        /// Rebuilds the whole catalog with the given accent sensitivity, using the overload without
        /// a timeout, so the SqlCommand default applies.
        /// </summary>
        public static void RebuildFulltextCatalog(ConnectionInfo connectionInfo, string databaseName, string catalogName, bool accentSensitive)
        {
            using (var connection = new SqlConnection(connectionInfo.GetConnectionString(databaseName)))
            {
                connection.Open();

                try
                {
                    Logger.InfoFormat("Maintain indexes - executing rebuild indexes script for {0} database", databaseName);
                    connection.ExecuteNonQuery(null, string.Format(@"ALTER FULLTEXT CATALOG [{0}] REBUILD WITH ACCENT_SENSITIVITY = {1}", QuoteName(catalogName), accentSensitive ? "ON" : "OFF"));
                    Logger.InfoFormat("Maintain indexes - executing rebuild indexes script for {0} database... finished", databaseName);
                }
                catch (Exception exception)
                {
                    LogSqlException(exception);
                    throw;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open){ connection.Close(); }
                }
            }
        }
        
        /// <summary>
        /// Reorganizes the catalog with a timeout of 1800 seconds unless the
        /// ReorganizeIndexesTimeout app setting parses as an int.
        /// </summary>
        public static void ReorganizeFulltextCatalog(ConnectionInfo connectionInfo, string databaseName, string catalogName)
        {
            int reorganizeIndexesTimeout = 1800;
            try
            {
                NameValueCollection appSettings = ConfigurationManager.AppSettings;
                // The Count check skips the lookup when there are no settings, and a missing or
                // non-numeric value fails TryParse and keeps 1800; for example "3600" gives 3600
                // seconds and "0" gives no limit.
                if(appSettings.Count > 0 && int.TryParse(appSettings["ReorganizeIndexesTimeout"], out int timeout))
                {
                    reorganizeIndexesTimeout = timeout;
                }
            }
            catch (ConfigurationErrorsException)
            {
                Logger.Warn("Could not read application settings.");
            }
            using (var connection = new SqlConnection(connectionInfo.GetConnectionString(databaseName)))
            {
                connection.Open();
                
                try
                {
                    Logger.InfoFormat("Maintain indexes - executing reorganize indexes script for {0} database", databaseName);
                    // The only call in this class that passes its own timeout.
                    connection.ExecuteNonQuery(null, string.Format(@"ALTER FULLTEXT CATALOG [{0}] REORGANIZE", QuoteName(catalogName)), reorganizeIndexesTimeout);
                    Logger.InfoFormat("Maintain indexes - executing reorganize indexes script for {0} database... finished", databaseName);
                }
                catch (Exception exception)
                {
                    LogSqlException(exception);
                    throw;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open){ connection.Close(); }
                }
            }
        }
        
        /// <summary>
        /// Builds one START FULL POPULATION line per existing index and runs them all as one batch.
        /// </summary>
        public static void StartFullPopulation(ConnectionInfo connectionInfo, string databaseName, IList<FulltextIndexDetailInfo> existingIndexes)
        {
            var startFullPopulationQueryStringBuilder = new StringBuilder();
            // An empty list leaves the command text empty.
            foreach (var index in existingIndexes)
            {
                // The index is addressed by its table alone, because a table holds at most one
                // full-text index.
                startFullPopulationQueryStringBuilder.AppendLine(string.Format(@"ALTER FULLTEXT INDEX ON [{0}] START FULL POPULATION", QuoteName(index.IndexTableName)));
            }
            
            string startFullPopulationQuery = startFullPopulationQueryStringBuilder.ToString();
                
            using (var connection = new SqlConnection(connectionInfo.GetConnectionString(databaseName)))
            {
                connection.Open();

                try
                {
                    Logger.InfoFormat("Maintain indexes - executing start population of indexes script for {0} database", databaseName);
                    connection.ExecuteNonQuery(null, startFullPopulationQuery);
                    Logger.InfoFormat("Maintain indexes - executing start population of indexes script for {0} database... finished", databaseName);
                }
                catch (Exception exception)
                {
                    LogSqlException(exception);
                    throw;
                }
                finally
                {
                    if (connection.State == ConnectionState.Open){ connection.Close(); }
                }
            }
        }

        /// <summary>
        /// Renders one definition as a single statement ending in a semicolon. For example, table
        /// Doc with columns Body (a file column with type column Ext and language 1033) and Title,
        /// key index PK_Doc, no stoplist and change tracking AUTO gives CREATE FULLTEXT INDEX ON
        /// [Doc] ( [Body] TYPE COLUMN [Ext] LANGUAGE 1033, [Title] ) KEY INDEX [PK_Doc] WITH
        /// CHANGE_TRACKING AUTO;. Columns must not be null, or the loop throws.
        /// </summary>
        public static string CreateFullTextIndexQuery(string databaseName, FulltextIndexDefinition indexInfo)
        {
            var indexStringBuilder = new StringBuilder();
            indexStringBuilder.AppendLine(string.Format("CREATE FULLTEXT INDEX ON [{0}]", QuoteName(indexInfo.TableName)));
            indexStringBuilder.AppendLine("(");
            // Counts position so that every column except the last gets a trailing comma; with
            // three columns, the first two end in "," and the third in an empty string.
            int count = 0;
            foreach (var column in indexInfo.Columns)
            {
                count++;
                indexStringBuilder.Append(string.Format("    [{0}]", QuoteName(column.ColumnName)));
                // A file column needs TypeColumnName set, because QuoteName(null) formats as an
                // empty bracket pair.
                if (column.IsFileIndex)
                    indexStringBuilder.Append(string.Format(" TYPE COLUMN [{0}]", QuoteName(column.TypeColumnName)));
                // Writes the number as it stands; null omits the clause.
                if (column.Language != null)
                    indexStringBuilder.Append(string.Format(" LANGUAGE {0}", column.Language));

                indexStringBuilder.AppendLine(count < indexInfo.Columns.Count ? "," : string.Empty);
            }
            indexStringBuilder.AppendLine(")");
            // KEY INDEX names the table's unique index, which full-text search uses as its row
            // key.
            indexStringBuilder.AppendLine(string.Format("KEY INDEX [{0}]", QuoteName(indexInfo.IndexName)));
            indexStringBuilder.AppendLine("WITH");
            // The stoplist name is written as given and followed by ", " so that CHANGE_TRACKING
            // joins the same WITH list, for example " STOPLIST SYSTEM, CHANGE_TRACKING AUTO;".
            if (!string.IsNullOrWhiteSpace(indexInfo.StoplistName))
            {
                indexStringBuilder.Append(" STOPLIST ");
                indexStringBuilder.Append(indexInfo.StoplistName + ", ");
            }

            // CHANGE_TRACKING is always written, so ChangeTracking needs a value such as AUTO,
            // MANUAL or OFF.
            indexStringBuilder.Append("CHANGE_TRACKING ");
            indexStringBuilder.AppendLine(indexInfo.ChangeTracking + ";");

            return indexStringBuilder.ToString();
        }

        /// <summary>
        /// Joins one CREATE statement per definition, each preceded by a newline; an empty list
        /// gives an empty string, which leaves only the catalog statement.
        /// </summary>
        private static string BuildCreateScript(string databaseName, IList<FulltextIndexDefinition> indexesToCreate)
        {
            string createQuery = string.Empty;

            foreach (var index in indexesToCreate)
            {
                createQuery = string.Format("{0}{1}{2}", createQuery, Environment.NewLine, CreateFullTextIndexQuery(databaseName, index));
            }
            return createQuery;
        }

        /// <summary>
        /// Sorts definitions into two buffers by Status: Delete adds a DROP, Merge adds a DROP and
        /// a CREATE, Create adds a CREATE, and any other value adds nothing. All drops come before
        /// all creates, because a table holds only one full-text index. For example, A as Merge and
        /// B as Create give DROP on A, then the CREATE statements for A and B.
        /// </summary>
        private static string BuildMergeScript(string databaseName, IList<FulltextIndexDefinition> indexesToMerge)
        {
            string dropQuery = string.Empty;
            string createQuery = string.Empty;

            foreach (var index in indexesToMerge)
            {
                switch (index.Status)
                {
                    case Enums.FulltextIndexMergeStatus.Delete:
                        {
                            // The table name here is bracketed and escaped, as on the
                            // CREATE path.
                            dropQuery = string.Format("{0}{1}{2}", dropQuery, string.Format("DROP FULLTEXT INDEX ON [{0}]", QuoteName(index.TableName)), Environment.NewLine);
                            break;
                        }
                    case Enums.FulltextIndexMergeStatus.Merge:
                        {
                            dropQuery = string.Format("{0}{1}{2}", dropQuery, string.Format("DROP FULLTEXT INDEX ON [{0}]", QuoteName(index.TableName)), Environment.NewLine);
                            createQuery = string.Format("{0}{1}{2}", createQuery, CreateFullTextIndexQuery(databaseName, index), Environment.NewLine);
                            break;
                        }
                    case Enums.FulltextIndexMergeStatus.Create:
                        {
                            createQuery = string.Format("{0}{1}{2}", createQuery, CreateFullTextIndexQuery(databaseName, index), Environment.NewLine);
                            break;
                        }
                }
            }

            // With no drops, the script starts with a blank line.
            return string.Format("{0}{1}{2}", dropQuery, Environment.NewLine, createQuery);
        }

        /// <summary>
        /// Writes one DROP line per definition, the same text as the Delete case above, without
        /// checking Status; the caller does the filtering.
        /// </summary>
        private static string GetIndexDropStatements(string databaseName, IList<FulltextIndexDefinition> indexesToDrop)
        {
            string dropQuery = string.Empty;

            foreach (var index in indexesToDrop)
            {
                dropQuery = string.Format("{0}{1}{2}", dropQuery, string.Format("DROP FULLTEXT INDEX ON [{0}]", QuoteName(index.TableName)), Environment.NewLine);
            }

            return dropQuery;
        }

        /// <summary>
        /// Writes one CREATE statement per definition, each followed by a newline; the caller
        /// filters by Status.
        /// </summary>
        private static string GetIndexCreateStatements(string databaseName, IList<FulltextIndexDefinition> indexesToCreate)
        {
            string createQuery = string.Empty;

            foreach (var index in indexesToCreate)
            {
                createQuery = string.Format("{0}{1}{2}", createQuery, CreateFullTextIndexQuery(databaseName, index), Environment.NewLine);
            }

            return createQuery;
        }

        /// <summary>
        /// Prepares a name for use inside square brackets by doubling every "]", so "a]b" becomes
        /// "a]]b", while callers add the outer brackets. A null name stays null and formats as
        /// "[]".
        /// </summary>
        private static string QuoteName(string name)
        {
            return name == null ? null : name.Replace("]", "]]");
        }

        /// <summary>
        /// Adds a SqlException's number, class and state to the message, otherwise just the
        /// message; unlike ConnectionInfoExtensions.LogException, it leaves out the script text.
        /// </summary>
        private static void LogSqlException(Exception exception)
        {
            string errorString = string.Empty;
            if(exception is SqlException sqlException)
                errorString = string.Format("Operation failed. SqlException ({0},{1},{2}): {3}", sqlException.Number, sqlException.Class, sqlException.State, sqlException.Message);
            else
                errorString = string.Format("Operation failed. {0}", exception.Message);

            Logger.Error(errorString, exception);
        }
    }
}
