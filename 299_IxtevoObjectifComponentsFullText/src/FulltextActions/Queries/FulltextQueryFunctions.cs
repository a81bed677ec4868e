/*
 * Maps the current row of a SqlDataReader into small info objects for entity tables, full-text
 * index columns, full-text languages, stoplists and document filters. Each static field wraps one
 * private mapping method in a Func, so it can be passed wherever a row-mapping delegate is
 * expected. The reader must already be positioned on a row. Every mapper reads columns by ordinal,
 * so the SELECT that feeds it must return columns in exactly this order and with these SQL types,
 * or the typed getters throw.
 */
using System;
using System.Data.SqlClient;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Queries
{
    internal class FulltextQueryFunctions
    {
        /// <summary>
        /// Each delegate is created once, when the class is first used, and keeps no state, so one
        /// instance can serve any number of readers.
        /// </summary>
        internal readonly static Func<SqlDataReader, EntityTableInfo> EntityTableInfoFunc = r => GetEntityTableInfo(r);

        internal readonly static Func<SqlDataReader, FlatFulltextIndexInfo> FulltextIndexDetailInfoFunc = r => GetFulltextIndexDetailInfo(r);

        internal readonly static Func<SqlDataReader, FulltextLanguageInfo> FullTextLanguageInfoFunc = r => GetFullTextLanguageInfo(r);

        internal readonly static Func<SqlDataReader, FulltextStoplistInfo> FullTextStoplistInfoFunc = r => GetFullTextStoplistInfo(r);

        internal readonly static Func<SqlDataReader, FulltextDocumentTypeInfo> FullTextDocumentTypeInfoFunc = r => GetFullTextDocumentTypeInfo(r);

        /// <summary>
        /// Expects column 0 as an int and columns 1 and 2 as non-NULL strings; a NULL in any of
        /// them makes the typed getter throw.
        /// </summary>
        private static EntityTableInfo GetEntityTableInfo(SqlDataReader sqlDataReader)
        {
            return new EntityTableInfo
                       {
                           TableId = sqlDataReader.GetInt32(0),
                           TableName = sqlDataReader.GetString(1),
                           PrimaryKeyName = sqlDataReader.GetString(2)
                       };
        }

        private static FlatFulltextIndexInfo GetFulltextIndexDetailInfo(SqlDataReader sqlDataReader)
        {
            // Columns 0 to 10 and 14 are read without a null check and must be non-NULL; only the
            // type column (11, 12) and the stoplist (13) may be NULL. A NULL type column gives a
            // null IndexTypeColumnId and an empty IndexTypeColumnName. A NULL stoplist gives -1,
            // so -1 marks an index with no stoplist: a row whose column 13 is NULL yields
            // IndexStoplistId = -1.
            FlatFulltextIndexInfo fulltextIndexInfo = new FlatFulltextIndexInfo
                                                          {
                                                              CatalogId = sqlDataReader.GetInt32(0),
                                                              CatalogName = sqlDataReader.GetString(1),
                                                              IndexTableId = sqlDataReader.GetInt32(2),
                                                              IsIndexEnabled = sqlDataReader.GetBoolean(3),
                                                              IndexTrackingState = sqlDataReader.GetString(4),
                                                              IndexTableName = sqlDataReader.GetString(5),
                                                              IndexIndexId = sqlDataReader.GetInt32(6),
                                                              IndexIndexName = sqlDataReader.GetString(7),
                                                              IndexLanguage = sqlDataReader.GetInt32(8),
                                                              IndexColumnId = sqlDataReader.GetInt32(9),
                                                              IndexColumnName = sqlDataReader.GetString(10),
                                                              IndexTypeColumnId = sqlDataReader.IsDBNull(11)
                                                                                      ? null
                                                                                      : sqlDataReader.GetInt32(11),
                                                              IndexTypeColumnName = sqlDataReader.IsDBNull(12) ? string.Empty: sqlDataReader.GetString(12),
                                                              IndexStoplistId = sqlDataReader.IsDBNull(13) ? -1 : sqlDataReader.GetInt32(13),
                                                              IsCatalogAccent = sqlDataReader.GetBoolean(14)
                                                          };
            return fulltextIndexInfo;
        }

        /// <summary>
        /// Column 0 is the numeric language identifier and column 1 its name; both must be
        /// non-NULL.
        /// </summary>
        private static FulltextLanguageInfo GetFullTextLanguageInfo(SqlDataReader sqlDataReader)
        {
            return new FulltextLanguageInfo
            {
                LanguageIdentifier = sqlDataReader.GetInt32(0),
                LanguageName = sqlDataReader.GetString(1)
            };
        }

        /// <summary>
        /// Column 0 is the stoplist id and column 1 its name; both must be non-NULL.
        /// </summary>
        private static FulltextStoplistInfo GetFullTextStoplistInfo(SqlDataReader sqlDataReader)
        {
            return new FulltextStoplistInfo
            {
                Id = sqlDataReader.GetInt32(0),
                Name = sqlDataReader.GetString(1)
            };
        }

        /// <summary>
        /// Column 1 must be a uniqueidentifier and is stored in its default Guid string form (32
        /// hex digits grouped 8-4-4-4-12). A NULL path in column 2 becomes the text "not
        /// available", so FilterPath is never null. Columns 0, 3 and 4 must be non-NULL.
        /// </summary>
        private static FulltextDocumentTypeInfo GetFullTextDocumentTypeInfo(SqlDataReader sqlDataReader)
        {
            return new FulltextDocumentTypeInfo
                       {
                           DocumentType = sqlDataReader.GetString(0),
                           FilterIdentifier = sqlDataReader.GetGuid(1).ToString(),
                           FilterPath = sqlDataReader.IsDBNull(2) ? "not available" : sqlDataReader.GetString(2),
                           FilterVersion = sqlDataReader.GetString(3),
                           FilterManufacturer = sqlDataReader.GetString(4)
                       };
        }
    }
}
