/*
 * Reads every metatype whose hierarchy path starts with a root prefix, returning ID, parent ID,
 * name and description in path order. The parent IDs let callers rebuild the tree from the flat
 * list.
 */
using System.Text;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
	internal class ReqMetatypeReader : OracleBaseReader<ReqMetatypeInfo>
	{
		public static string GetSql(string schemaName, string rootHierarchyId)
		{
			schemaName = SqlText.Identifier(schemaName);
			rootHierarchyId = SqlText.Literal(rootHierarchyId);

			var sb = new StringBuilder();
			sb.AppendLine($"SELECT ID, PARENTID, NAME, DESCRIPTION");
			sb.AppendLine($"FROM \"{schemaName}\".METATYPE");
			sb.AppendLine($"WHERE HIERARCHYIDPATH LIKE '{rootHierarchyId}%'");
			// Path order puts each metatype ahead of its descendants, so a parent is listed before
			// its children.
			sb.AppendLine($"ORDER BY HIERARCHYIDPATH");

			return sb.ToString();
		}

		internal ReqMetatypeReader(string connection, string schemaName, string rootHierarchyId)
			: base(connection, schemaName, GetSql(schemaName, rootHierarchyId))
		{
		}

		/// <summary>
		/// ParentIdentifier is null for a metatype with no PARENTID.
		/// </summary>
		internal override ReqMetatypeInfo GetItem(global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleReader)
		{
			return new ReqMetatypeInfo
			{
				Identifier = oracleReader.GetLong(0),
				ParentIdentifier = oracleReader.GetNullableLong(1),
				Name = oracleReader.GetAsString(2),
				Description = oracleReader.GetAsString(3),
			};
		}
	}
}
