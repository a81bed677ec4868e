/*
 * Reads the schema's build number from ORACONFIGURATION and rejects schemas that are too old or
 * whose value is not an integer. It is run through ExecuteScalar, which calls ValidateResult on
 * the value read.
 */
using System;
using System.Text;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
	internal class SchemaReader : OracleBaseReader<string>
	{
		/// <summary>
		/// Lowest accepted build number; it is also placed in the error message.
		/// </summary>
		private const int IsBlueMinSchemaVersion = 36;

		public static string GetSql(string schemaName)
		{
			schemaName = SqlText.Identifier(schemaName);

			var sb = new StringBuilder();
			sb.AppendLine($"SELECT VALUE");
			sb.AppendLine($"FROM \"{schemaName}\".ORACONFIGURATION");
			sb.AppendLine($"WHERE PROPERTY = 'BUILDNO'");

			return sb.ToString();
		}

		internal SchemaReader(string connection, string schemaName)
			: base(connection, schemaName, GetSql(schemaName))
		{
		}

		/// <summary>
		/// Only ExecuteScalar is supported; ExecuteReader would throw on the first row.
		/// </summary>
		internal override string GetItem(global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleReader)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Example: "36" or "40" passes; "35" throws the version message carrying 36; "abc", or
		/// null when the BUILDNO row is missing, fails TryParse and throws the corrupted-schema
		/// message.
		/// </summary>
		internal override void ValidateResult(string output)
		{
			if (!int.TryParse(output, out var version))
			{
				throw new Exception(
					"_MESSAGE_|BlueProductImportDialog_Validation_SchemaCorrupted");
			}

			if (version < IsBlueMinSchemaVersion)
			{
				throw new Exception(
					$"_MESSAGE_|BlueProductImportDialog_Validation_SchemaVersion|{IsBlueMinSchemaVersion}");
			}
		}
	}
}
