/*
 * Holds the SELECT that reads one row of SQL Server SERVERPROPERTY values, plus mappers that turn
 * such a row, and full-text language and document-filter rows, into info objects. The column order
 * in ServerInfoQuery matches the ordinals read by GetSqlServerInfo, so the two must change
 * together. The language and document-type mappers read the same ordinals as their counterparts in
 * FulltextQueryFunctions.
 */
using System;
using System.Data.SqlClient;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Definitions;
using Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.Enums;

// ReSharper disable once CheckNamespace
namespace Ixtevo.Objectif.Components.FullTextSearchComponent.FullTextSearchManager.FulltextActions.Queries
{
    public class ServerQueries
    {
        /// <summary>
        /// SERVERPROPERTY returns sql_variant values. The CASE turns IsClustered into the text
        /// CLUSTERED or STANDALONE, which is why the mapper reads ordinal 7 as a string.
        /// InstanceName is NULL on a default instance, and the mapper turns that NULL into an empty
        /// string.
        /// </summary>
        public const string ServerInfoQuery =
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
								            SERVERPROPERTY('FilestreamEffectiveLevel') FilestreamEffectiveLevel";
    }

    public static class ServerQueryFunctions
    {
        internal static readonly Func<SqlDataReader, SqlServerInfo> SqlServerInfoFunc = r => GetSqlServerInfo(r);

        internal readonly static Func<SqlDataReader, FulltextLanguageInfo> FullTextLanguageInfoFunc = r => GetFullTextLanguageInfo(r);

        internal static readonly Func<SqlDataReader, FulltextDocumentTypeInfo> FullTextDocumentTypeInfoFunc = r => GetFullTextDocumentTypeInfo(r);


        /// <summary>
        /// EditionId is read as a 64-bit integer and EngineEdition as a 32-bit one; each is
        /// converted to its enum and then to the member name. Enum.ToObject does not check the
        /// value, so a number with no matching member comes out as its digits. IsFullTextInstalled
        /// maps NULL to NotApplicable, 1 to Installed and anything else to NotInstalled. Both
        /// filestream levels map 0 to "disabled", 1 to "enabled" and every other value to "enabled
        /// with access", so 2 gives "enabled with access".
        /// </summary>
        internal static SqlServerInfo GetSqlServerInfo(SqlDataReader sqlDataReader)
        {
            return new SqlServerInfo
                       {
                           MachineName = sqlDataReader.GetString(0),
                           InstanceName = sqlDataReader.IsDBNull(1) ? string.Empty : sqlDataReader.GetString(1),
                           Edition = sqlDataReader.GetString(2),
                           EditionId = ((ServerEditionId)Enum.ToObject(typeof(ServerEditionId), sqlDataReader.GetInt64(3))).ToString(),
                           EngineEdition = ((EngineEdition)Enum.ToObject(typeof(EngineEdition), sqlDataReader.GetInt32(4))).ToString(),
                           ProductVersion = sqlDataReader.GetString(5),
                           ProductLevel = sqlDataReader.GetString(6),
                           IsClustered = sqlDataReader.GetString(7),
                           IsFullTextInstalled = sqlDataReader.IsDBNull(8) ? FullTextState.NotApplicable : (sqlDataReader.GetInt32(8) == 1)? FullTextState.Installed: FullTextState.NotInstalled,
                           FilestreamConfiguredLevel = sqlDataReader.GetInt32(9) == 0 ? "disabled" : sqlDataReader.GetInt32(9) == 1 ? "enabled" : "enabled with access",
                           FilestreamEffectiveLevel = sqlDataReader.GetInt32(10) == 0 ? "disabled" : sqlDataReader.GetInt32(10) == 1 ? "enabled" : "enabled with access"
                       };
        }

        /// <summary>
        /// Same layout as the language mapper in FulltextQueryFunctions: column 0 is the identifier
        /// and column 1 the name, both non-NULL.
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
        /// Same layout as the document-type mapper in FulltextQueryFunctions. A NULL filter path
        /// becomes "not available", and the Guid in column 1 is stored as text.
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
