/*
 * Shared base for the Oracle readers: a subclass passes a finished SQL string to the constructor
 * and maps rows in GetItem. ExecuteReader opens its own connection, runs the query and collects
 * one mapped item per row. ExecuteScalar runs the query for a single value, passes it through
 * ValidateResult, and turns Oracle error 942 into a message exception.
 */
using System;
using System.Collections.Generic;
using Oracle.ManagedDataAccess.Client;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
	internal abstract class OracleBaseReader<TResultType>
	{
		private readonly string connection;
		private readonly string sqlCommand;
		private string schemaName;

		internal abstract TResultType GetItem(global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleReader);

		protected OracleBaseReader(string connection, string schemaName, string sqlCommand)
		{
			this.connection = connection;
			this.sqlCommand = sqlCommand;
			this.schemaName = schemaName;
		}

		/// <summary>
		/// Returns an empty list when the query matches no rows; each call opens and disposes a new
		/// connection.
		/// </summary>
		internal IList<TResultType> ExecuteReader()
		{
			IList<TResultType> result = new List<TResultType>();

			using (var oracleConnection = new OracleConnection(connection))
			{
				oracleConnection.Open();
				using (var command = new OracleCommand(sqlCommand, oracleConnection))
				using (OracleDataReader oracleReader = command.ExecuteReader())
				{
					while (oracleReader.Read())
					{
						TResultType item = GetItem(oracleReader);
						result.Add(item);
					}
				}

				oracleConnection.Close();
			}

			return result;
		}

		/// <summary>
		/// A null scalar (no rows) is still passed to ValidateResult, so a subclass must treat
		/// null.
		/// </summary>
		internal TResultType ExecuteScalar()
		{
			TResultType scalar;

			using (var oracleConnection = new OracleConnection(connection))
			{
				oracleConnection.Open();

				using (var command = new OracleCommand(sqlCommand, oracleConnection))
				{
					try
					{
						scalar = ExecuteScalar(command);
						ValidateResult(scalar);
					}
					catch (OracleException exception)
					{
						// Only this error number is translated; any other OracleException is
						// rethrown unchanged, and exceptions from ValidateResult are not caught
						// here.
						if (exception.Number == 942)
						{
							throw new Exception("_MESSAGE_|BlueProductImportDialog_Validation_Oracle||ORACONFIGURATION");
						}

						throw;
					}
				}

				oracleConnection.Close();
			}

			return scalar;
		}

		/// <summary>
		/// The cast takes the first column of the first row; when no row matches, the driver
		/// returns null, which becomes null for a reference type.
		/// </summary>
		protected virtual TResultType ExecuteScalar(OracleCommand command)
		{
			return (TResultType) command.ExecuteScalar();
		}

		/// <summary>
		/// Does nothing by default; SchemaReader overrides it to reject a schema build number that
		/// is missing, unparsable or too low.
		/// </summary>
		internal virtual void ValidateResult(TResultType output)
		{
		}
	}
}
