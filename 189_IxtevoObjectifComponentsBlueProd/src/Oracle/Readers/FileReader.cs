/*
 * Builds Oracle SQL for the file product increments under one parent and maps each returned row to
 * a FileInfo; the SQL and schema go to the OracleBaseReader base constructor. A row is kept only
 * when it is not a directory, not deleted, not a reference, has an OID, and has a metatype whose
 * hierarchy path starts with the include prefix and with neither exclude prefix.
 */
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Text;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
    internal class FileReader : OracleBaseReader<FileInfo>
    {
        public static string GetSql(string schemaName, long parentId, string includeMetatypeHierarchyId, string excludeIsProductMetatypeId, string excludeRefMetatypeId)
        {
            var sqlQuery = new StringBuilder();
            sqlQuery.AppendLine("SELECT pi.ID, pi.OID, pi.PRODUCTNAME, pi.STATETYPENAME, pi.REVISIONFILESIZE, pi.REVISIONFILECREATIONDATE,");
            sqlQuery.AppendLine("       pi.REVISIONFILEMODIFICATIONDATE, pi.REVISIONFILEACCESSDATE, pi.REVISIONFILEATTRIBUTES,");
            sqlQuery.AppendLine("       pi.REVISIONCHECKSUM, pi.REVISIONCONTENTPATH, pod.DESCRIPTION");
            // {0} is the schema and appears three times; its double quotes are doubled so it stays
            // one quoted identifier.
            sqlQuery.AppendLine("FROM \"{0}\".PRODUCTINCREMENT pi");
            // The left outer join keeps increments that have no description row; column 11 is then
            // NULL.
            sqlQuery.AppendLine("LEFT OUTER JOIN \"{0}\".POBJECTDESCRIPTION pod ON pod.POBJECT = pi.OID");
            sqlQuery.AppendLine("WHERE pi.PARENT = {1} AND pi.ISDIRECTORY = 0 AND pi.ISDELETED = 0");
            sqlQuery.AppendLine("      AND pi.OID IS NOT NULL");
            sqlQuery.AppendLine("      AND pi.ISREFERENCE = 0");
            sqlQuery.AppendLine("      AND pi.METATYPE IN (SELECT ID FROM \"{0}\".METATYPE");
            // Single quotes in the three prefixes are doubled before substitution. A null prefix
            // formats as nothing, so a null exclude prefix gives NOT LIKE '%' and drops every row
            // with a path.
            sqlQuery.AppendLine("                                    WHERE HIERARCHYIDPATH LIKE '{2}%'");
            sqlQuery.AppendLine("                                      AND HIERARCHYIDPATH NOT LIKE '{3}%'");
            sqlQuery.AppendLine("                                      AND HIERARCHYIDPATH NOT LIKE '{4}%')");
            return string.Format(sqlQuery.ToString(), schemaName?.Replace("\"", "\"\""), parentId, includeMetatypeHierarchyId?.Replace("'", "''"), excludeIsProductMetatypeId?.Replace("'", "''"), excludeRefMetatypeId?.Replace("'", "''"));
        }

        internal FileReader(string connection, string schemaName, long parentId, string includeMetatypeHierarchyId, string excludeIsProductMetatypeId, string excludeRefMetatypeId)
            : base(connection, schemaName, GetSql(schemaName, parentId, includeMetatypeHierarchyId, excludeIsProductMetatypeId, excludeRefMetatypeId))
        {}

        /// <summary>
        /// Ordinals 0 to 11 follow the SELECT list order, so adding or moving a column means
        /// updating both places.
        /// </summary>
        internal override FileInfo GetItem(OracleDataReader oracleReader)
        {
            return new FileInfo
            {
                Identifier = oracleReader.GetLong(0),
                Oid = oracleReader.GetLong(1),
                Name = oracleReader.GetString(2),
                State = oracleReader.GetString(3),
                FileSize = oracleReader.GetLong(4),
                FileCreationDate = oracleReader.GetNullableDate(5),
                FileModificationDate = oracleReader.GetNullableDate(6),
                FileAccessDate = oracleReader.GetNullableDate(7),
                FileAttributes = oracleReader.GetLong(8),
                FileChecksum = oracleReader.GetAsString(9),
                ContentPath = oracleReader.GetAsString(10),
                Description = oracleReader.GetAsString(11)
            };
        }
    }
}
