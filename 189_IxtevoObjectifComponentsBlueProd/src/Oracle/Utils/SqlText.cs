/*
 * Escapes text for SQL by doubling embedded quotes, for example a'b becomes a''b; null stays null.
 */
namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils
{
	internal static class SqlText
	{
		internal static string Identifier(string name)
		{
			return name?.Replace("\"", "\"\"");
		}

		internal static string Literal(string value)
		{
			return value?.Replace("'", "''");
		}
	}
}
