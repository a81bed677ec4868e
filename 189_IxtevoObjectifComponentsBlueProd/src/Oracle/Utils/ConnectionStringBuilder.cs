/*
 * Checks the connection fields entered in the dialog and formats them into an Oracle connection
 * string. It uses a TCP address and a service name, with the user and password given inline.
 */
using System;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportViewDatas;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils
{
	internal class ConnectionStringBuilder
	{
		/// <summary>
		/// Placeholders 0 to 4 are host, port, service name, user and password, in that order.
		/// </summary>
		private const string OracleConnectionString =
			"Data Source=(DESCRIPTION=(ADDRESS_LIST=(ADDRESS=(PROTOCOL=TCP)(HOST={0})(PORT={1})))(CONNECT_DATA=(SERVER=DEDICATED)(SERVICE_NAME={2})));User Id={3};Password={4}";

		/// <summary>
		/// Fields are checked in a fixed order, and the first blank one throws. OracleSchema is
		/// checked but not used in the string. The password is not checked, and a null password is
		/// written as empty.
		/// </summary>
		internal static string GetConnectionString(BlueProductImportDialogData dialog)
		{
			if (string.IsNullOrWhiteSpace(dialog.OracleHost))
			{
				throw new Exception("Input OracleHost is not valid.");
			}

			if (string.IsNullOrWhiteSpace(dialog.OraclePort))
			{
				throw new Exception("Input OraclePort is not valid.");
			}

			if (string.IsNullOrWhiteSpace(dialog.OracleService))
			{
				throw new Exception("Input OracleService is not valid.");
			}

			if (string.IsNullOrWhiteSpace(dialog.OracleUser))
			{
				throw new Exception("Input OracleUser is not valid.");
			}

			if (string.IsNullOrWhiteSpace(dialog.OracleSchema))
			{
				throw new Exception("Input OracleSchema is not valid.");
			}

			return string.Format(OracleConnectionString, dialog.OracleHost, dialog.OraclePort, dialog.OracleService,
				dialog.OracleUser, dialog.OracleUserPassword);
		}
	}
}
