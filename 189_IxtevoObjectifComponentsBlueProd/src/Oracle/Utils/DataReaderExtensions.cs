/*
 * Read helpers for OracleDataReader that return a default or null for database nulls, so the
 * readers' GetItem methods can map nullable columns by position.
 */
using System;
using Oracle.ManagedDataAccess.Client;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils
{
	public static class DataReaderExtensions
	{
		public static string GetAsString(this OracleDataReader reader, int index)
		{
			return GetAsString(reader, index, null);
		}

		public static string GetAsString(this OracleDataReader reader, int index, string defaultValue)
		{
			// A database null returns defaultValue, which is null in the one-argument overload.
			return reader.IsDBNull(index) ? defaultValue : reader.GetString(index);
		}

		public static long GetLong(this OracleDataReader reader, int index)
		{
			// No null check: GetInt64 throws if the column is null, so use GetNullableLong for
			// nullable columns.
			return reader.GetInt64(index);
		}

		public static long? GetNullableLong(this OracleDataReader reader, int index)
		{
			return reader.IsDBNull(index) ? null : reader.GetInt64(index);
		}

		public static DateTime? GetNullableDate(this OracleDataReader reader, int index)
		{
			return reader.IsDBNull(index) ? null : reader.GetDateTime(index);
		}
	}
}
