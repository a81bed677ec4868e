/*
 * Gets the hierarchy path of a project's root product increment, meaning the one without a parent
 * that is not a template. It is meant to run through ExecuteScalar, which returns the first path
 * found, or null when none exists.
 */
using System;
using System.Text;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
	internal class RootProductIncrementReader : OracleBaseReader<string>
	{
		public static string GetSql(string schemaName, long projectId)
		{
			schemaName = SqlText.Identifier(schemaName);

			var sb = new StringBuilder();
			sb.AppendLine($"SELECT HIERARCHYIDPATH");
			sb.AppendLine($"FROM \"{schemaName}\".PRODUCTINCREMENT");
			// If several rows match, ExecuteScalar takes whichever comes first, since the query
			// has no ORDER BY.
			sb.AppendLine($"WHERE PROJECT = {projectId} AND PARENT IS NULL AND ISTEMPLATEPRODUCT = 0");

			return sb.ToString();
		}

		internal RootProductIncrementReader(string connection, string schemaName, long projectId)
			: base(connection, schemaName, GetSql(schemaName, projectId))
		{
		}

		/// <summary>
		/// Row mapping is not supported, so ExecuteReader on this reader throws as soon as a row is
		/// read.
		/// </summary>
		internal override string GetItem(global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleReader)
		{
			throw new NotSupportedException();
		}
	}
}
