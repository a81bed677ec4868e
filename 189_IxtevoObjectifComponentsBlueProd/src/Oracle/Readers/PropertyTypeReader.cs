/*
 * Reads the property types that belong to any metatype whose hierarchy path starts with a given
 * prefix, keeping only the TYPE values listed by PropertyTypeType. Each row becomes a
 * PropertyTypeInfo, with flag columns turned into booleans; EnumValues is left unset.
 */
using System.Text;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Constants;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;
using Oracle.ManagedDataAccess.Client;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
	internal class PropertyTypeReader : OracleBaseReader<PropertyTypeInfo>
	{
		public static string GetSql(string schemaName, string metatypeHierarchyId)
		{
			schemaName = SqlText.Identifier(schemaName);
			metatypeHierarchyId = SqlText.Literal(metatypeHierarchyId);

			var sb = new StringBuilder();
			sb.AppendLine("SELECT \"ID\", \"METATYPEID\", \"DEFAULTVALUE\", \"NAME\", \"TYPE\", \"ISENUMERATION\", \"CARDINALITY\", \"DEFAULT\", \"ISFORMATTEDTEXT\"");
			sb.AppendLine($"FROM \"{schemaName}\".\"PROPERTYTYPE\"");
			// Column names are quoted here, so their upper-case spelling must match the schema
			// exactly.
			sb.AppendLine($"WHERE \"METATYPEID\" IN (SELECT \"ID\" FROM \"{schemaName}\".\"METATYPE\" WHERE \"HIERARCHYIDPATH\" LIKE '{metatypeHierarchyId}%')");
			// The TYPE list comes from PropertyTypeType.GetPropertyTypeFilterString and is
			// inserted without passing through SqlText.
			sb.AppendLine($"  AND \"TYPE\" IN ({PropertyTypeType.GetPropertyTypeFilterString()})");

			return sb.ToString();
		}

		internal PropertyTypeReader(string connection, string schemaName, string metatypeHierarchyId) : base(connection, schemaName,
			GetSql(schemaName, metatypeHierarchyId))
		{
		}

		/// <summary>
		/// NAME is read with GetString, not GetAsString, so a null NAME throws. ISENUMERATION
		/// counts as true for any non-zero value, but ISFORMATTEDTEXT only for -1, so a stored 1
		/// gives false.
		/// </summary>
		internal override PropertyTypeInfo GetItem(global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleReader)
		{
			return new PropertyTypeInfo
			{
				Identifier = oracleReader.GetLong(0),
				MetatypeIdentifier = oracleReader.GetNullableLong(1),
				DefaultValue = oracleReader.GetNullableLong(2),
				Name = oracleReader.GetString(3),
				Type = oracleReader.GetLong(4),
				IsEnumeration = oracleReader.GetLong(5) != 0,
				Cardinality = oracleReader.GetLong(6),
				Default = oracleReader.GetAsString(7),
				IsFormattedText = oracleReader.GetLong(8) == -1
			};
		}
	}
}
