/*
 * Reads the values of enum property types (PropertyTypeType.Enum, code 3) whose metatype hierarchy
 * path starts with a given prefix, and maps each row to a PropertyTypeValueInfo.
 */
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Text;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
    internal class PropertyTypeValueReader : OracleBaseReader<PropertyTypeValueInfo>
    {
        public static string GetSql(string schemaName, string metatypeHierarchyId)
        {
            var sqlQuery = new StringBuilder();
            sqlQuery.AppendLine("SELECT ptv.ID, ptv.PROPERTYTYPE, ptv.VALUE, ptv.NAME");
            sqlQuery.AppendLine("FROM \"{0}\".PROPERTYTYPEVALUE ptv");
            // The inner join drops values whose PROPERTYTYPE has no matching property type row.
            sqlQuery.AppendLine("INNER JOIN \"{0}\".PROPERTYTYPE pt ON pt.ID = ptv.PROPERTYTYPE");
            sqlQuery.AppendLine("WHERE pt.METATYPEID IN (SELECT ID FROM \"{0}\".METATYPE WHERE HIERARCHYIDPATH LIKE '{1}%')");
            sqlQuery.AppendLine("  AND pt.TYPE = {2}");
            // Schema double quotes and prefix single quotes are doubled; {2} becomes the enum code
            // 3.
            return string.Format(sqlQuery.ToString(), schemaName?.Replace("\"", "\"\""), metatypeHierarchyId?.Replace("'", "''"), PropertyTypeType.Enum);
        }

        internal PropertyTypeValueReader(string connection, string schemaName, string metatypeHierarchyId)
            : base(connection, schemaName, GetSql(schemaName, metatypeHierarchyId))
        {}

        /// <summary>
        /// Ordinals follow the SELECT order; only PROPERTYTYPE is read with GetNullableLong, and
        /// the rest are read as non-nullable.
        /// </summary>
        internal override PropertyTypeValueInfo GetItem(OracleDataReader oracleReader)
        {
            return new PropertyTypeValueInfo
            {
                Identifier = oracleReader.GetLong(0),
                PropertyTypeIdentifier = oracleReader.GetNullableLong(1),
                Value = oracleReader.GetLong(2),
                Name = oracleReader.GetString(3)
            };
        }
    }
}
