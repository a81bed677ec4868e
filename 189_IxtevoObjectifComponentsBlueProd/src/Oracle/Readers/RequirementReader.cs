/*
 * Reads the requirement product increments under one parent and maps each row to a
 * RequirementInfo. It uses the same filters as the file query, but with one include prefix, no
 * exclude prefixes and no description join. A row must not be a directory, deleted or a reference,
 * and must have an OID and a metatype whose hierarchy path starts with the prefix.
 */
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Text;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
    internal class RequirementReader : OracleBaseReader<RequirementInfo>
    {
        public static string GetSql(string schemaName, long parentId, string includeMetatypeHierarchyId)
        {
            var sqlQuery = new StringBuilder();
            sqlQuery.AppendLine("SELECT pi.ID, pi.OID, pi.PRODUCTNAME, pi.STATETYPENAME, pi.METATYPE, pi.REVISIONCONTENTPATH");
            sqlQuery.AppendLine("FROM \"{0}\".PRODUCTINCREMENT pi");
            sqlQuery.AppendLine("WHERE pi.PARENT = {1} AND pi.ISDIRECTORY = 0 AND pi.ISDELETED = 0");
            sqlQuery.AppendLine("      AND pi.OID IS NOT NULL");
            sqlQuery.AppendLine("      AND pi.ISREFERENCE = 0");
            // LIKE '{2}%' is a prefix match, so any metatype whose hierarchy path begins with the
            // given id matches.
            sqlQuery.AppendLine("      AND pi.METATYPE IN (SELECT ID FROM \"{0}\".METATYPE WHERE HIERARCHYIDPATH LIKE '{2}%')");
            return string.Format(sqlQuery.ToString(), schemaName?.Replace("\"", "\"\""), parentId, includeMetatypeHierarchyId?.Replace("'", "''"));
        }

        internal RequirementReader(string connection, string schemaName, long parentId, string includeMetatypeHierarchyId) 
            : base(connection, schemaName, GetSql(schemaName, parentId, includeMetatypeHierarchyId))
        { }

        /// <summary>
        /// METATYPE is kept as MetatypeId; ordinals 0 to 5 follow the SELECT list.
        /// </summary>
        internal override RequirementInfo GetItem(OracleDataReader oracleReader)
        {
            return new RequirementInfo
            {
                Identifier = oracleReader.GetLong(0),
                Oid = oracleReader.GetLong(1),
                Name = oracleReader.GetString(2),
                State = oracleReader.GetString(3),
                MetatypeId = oracleReader.GetLong(4),
                ContentPath = oracleReader.GetAsString(5)
            };
        }
    }
}
