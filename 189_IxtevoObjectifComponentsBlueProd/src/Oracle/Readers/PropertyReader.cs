/*
 * Two readers over one Oracle schema: PropertyReader returns every PROPERTY row of one object as a
 * PropertyInfo, and LongPropertyValueReader reads the VALUE of one PROPERTYVALUE row by ID through
 * a scalar query instead of row mapping. The LONGPROPERTYVALUE column is read into LongPropertyId.
 */
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;
using Oracle.ManagedDataAccess.Client;
using System.Text;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
    internal class PropertyReader : OracleBaseReader<PropertyInfo>
    {
        public static string GetReqPropSql(string schemaName, long objectId)
        {
            var sqlQuery = new StringBuilder();
            sqlQuery.AppendLine("SELECT ID, OBJECT, PROPERTYTYPE, ENUMVALUE, REFERENCEDOBJECT, VALUE, LONGPROPERTYVALUE");
            sqlQuery.AppendLine("FROM \"{0}\".PROPERTY");
            // objectId is a long, so it is written as a number with no quoting.
            sqlQuery.AppendLine("WHERE OBJECT = {1}");
            return string.Format(sqlQuery.ToString(), schemaName?.Replace("\"", "\"\""), objectId);
        }

        internal PropertyReader(string connection, string schemaName, long objectId) 
            : base(connection, schemaName, GetReqPropSql(schemaName, objectId))
        { }

        /// <summary>
        /// Only the ID column is read as non-nullable; the other numeric columns go through
        /// GetNullableLong.
        /// </summary>
        internal override PropertyInfo GetItem(OracleDataReader oracleReader)
        {
            return new PropertyInfo
            {
                Id = oracleReader.GetLong(0),
                Object = oracleReader.GetNullableLong(1),
                PropertyType = oracleReader.GetNullableLong(2),
                EnumValue = oracleReader.GetNullableLong(3),
                RefObject = oracleReader.GetNullableLong(4),
                Value = oracleReader.GetAsString(5),
                LongPropertyId = oracleReader.GetNullableLong(6),
            };
        }
    }

    internal class LongPropertyValueReader : OracleBaseReader<string>
    {
        public static string GetSql(string schemaName, long propertyId)
        {
            var sqlQuery = new StringBuilder();
            sqlQuery.AppendLine("SELECT VALUE");
            sqlQuery.AppendLine("FROM \"{0}\".PROPERTYVALUE");
            sqlQuery.AppendLine("WHERE ID = {1}");
            return string.Format(sqlQuery.ToString(), schemaName?.Replace("\"", "\"\""), propertyId);
        }

        /// <summary>
        /// projectId is passed to GetSql as the PROPERTYVALUE ID.
        /// </summary>
        internal LongPropertyValueReader(string connection, string schemaName, long projectId)
            : base(connection, schemaName, GetSql(schemaName, projectId))
        {
        }

        /// <summary>
        /// ExecuteScalar yields the first column of the first row. A string is returned as is, an
        /// OracleClob is read through its Value, and anything else, such as null when no row
        /// matches or DBNull, becomes an empty string.
        /// </summary>
        protected override string ExecuteScalar(OracleCommand command)
        {
            var result = command.ExecuteScalar();
            switch (result)
            {
                case string value:
                    return value;
                case global::Oracle.ManagedDataAccess.Types.OracleClob clobValue:
                    return clobValue.Value;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Rows are not mapped here because the value comes from ExecuteScalar; calling this throws
        /// NotSupportedException.
        /// </summary>
        internal override string GetItem(OracleDataReader oracleReader)
        {
            throw new System.NotSupportedException();
        }
    }
}
