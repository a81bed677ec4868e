/*
 * Reads the metatypes of one project whose names are among four fixed names, returning each ID,
 * name and hierarchy path. The paths give the other readers the prefixes they use to include or
 * exclude metatypes.
 */
using System.Text;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
	internal class FilterMetatypeReader : OracleBaseReader<FilterMetatypeInfo>
	{
		public static string GetSql(string schemaName, long projectId)
		{
			schemaName = SqlText.Identifier(schemaName);

			var sb = new StringBuilder();
			sb.AppendLine($"SELECT ID, NAME, HIERARCHYIDPATH");
			sb.AppendLine($"FROM \"{schemaName}\".METATYPE");
			// projectId is a long, so it is written as plain digits and needs no quoting; names
			// outside the four listed return no row.
			sb.AppendLine($"WHERE PROJECT = {projectId} AND NAME IN ('PRODUCTREVISION', 'IN-STEP DOCUMENT', 'REQUIREMENTS SPECIFICATION', 'IN-STEP PRODUCT REFERENCE')");

			return sb.ToString();
		}

		internal FilterMetatypeReader(string connection, string schemaName, long projectId)
			: base(connection, schemaName, GetSql(schemaName, projectId))
		{
		}

		internal override FilterMetatypeInfo GetItem(global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleReader)
		{
			return new FilterMetatypeInfo
			{
				Identifier = oracleReader.GetLong(0),
				Name = oracleReader.GetAsString(1),
				HierarchyPathId = oracleReader.GetAsString(2)
			};
		}
	}
}
