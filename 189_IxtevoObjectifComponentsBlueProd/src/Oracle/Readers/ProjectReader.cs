/*
 * Reads the projects that are not organisational units and whose FINISHSTATE is 0, 1 or 2, mapping
 * each to a ProjectInfo with its ID, name and completion state.
 */
using System.Text;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
	internal class ProjectReader : OracleBaseReader<ProjectInfo>
	{
		public static string GetSql(string schemaName)
		{
			schemaName = SqlText.Identifier(schemaName);

			var sb = new StringBuilder();
			sb.AppendLine($"SELECT ID, NAME, FINISHSTATE");
			sb.AppendLine($"FROM \"{schemaName}\".PROJECT");
			// Projects with any other FINISHSTATE value, or with ISORGUNIT not 0, are left out.
			sb.AppendLine($"WHERE ISORGUNIT = 0 AND FINISHSTATE IN (0,1,2)");

			return sb.ToString();
		}

		internal ProjectReader(string connection, string schemaName)
			: base(connection, schemaName, GetSql(schemaName))
		{
		}

		/// <summary>
		/// FINISHSTATE is stored in CompletionState as read, with no mapping.
		/// </summary>
		internal override ProjectInfo GetItem(global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleReader)
		{
			return new ProjectInfo
			{
				Identifier = oracleReader.GetLong(0),
				Name = oracleReader.GetAsString(1),
				CompletionState = oracleReader.GetLong(2)
			};
		}
	}
}
