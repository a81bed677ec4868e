/*
 * Builds and runs a grouped count of the live, non-directory, non-reference children under each
 * live directory inside one hierarchy prefix. The six-argument constructor counts children whose
 * metatype falls under an include prefix but under neither exclude prefix. The four-argument
 * constructor counts children under the include prefix alone. Every text argument passes through
 * SqlText before it is placed in the query.
 */
using System.Text;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
	internal class DirectoryProductChildReader : OracleBaseReader<ChildCountInfo>
	{
		/// <summary>
		/// Prefix matching: a path matches when it starts with hierarchyId, and a metatype path
		/// matches when it starts with the include prefix and starts with neither exclude prefix.
		/// </summary>
		public static string GetFilesCountSql(string schemaName, string hierarchyId,
			string includeMetatypeHierarchyId, string excludeIsProductMetatypeId, string excludeRefMetatypeId)
		{
			schemaName = SqlText.Identifier(schemaName);
			hierarchyId = SqlText.Literal(hierarchyId);
			includeMetatypeHierarchyId = SqlText.Literal(includeMetatypeHierarchyId);
			excludeIsProductMetatypeId = SqlText.Literal(excludeIsProductMetatypeId);
			excludeRefMetatypeId = SqlText.Literal(excludeRefMetatypeId);

			var sb = new StringBuilder();
			sb.AppendLine($"SELECT pi.ID, COUNT(pif.ID)");
			sb.AppendLine($"FROM \"{schemaName}\".PRODUCTINCREMENT pi");
			// Because of the inner join, a directory with no qualifying children gets no row at
			// all rather than a row with count 0.
			sb.AppendLine($"INNER JOIN \"{schemaName}\".PRODUCTINCREMENT pif ON pi.ID = pif.PARENT");
			sb.AppendLine($"WHERE pi.HIERARCHYIDPATH LIKE '{hierarchyId}%' AND pi.ISDIRECTORY = -1 AND");
			sb.AppendLine($"      pi.ISDELETED = 0 AND pif.ISDELETED = 0 AND pif.ISDIRECTORY = 0");
			sb.AppendLine($"      AND pif.ISREFERENCE = 0");
			// Only the metatype is filtered here; the directory itself is matched by its path
			// prefix and the directory and deleted flags alone.
			sb.AppendLine($"      AND pif.METATYPE IN (SELECT ID FROM \"{schemaName}\".METATYPE");
            sb.AppendLine($"                                     WHERE HIERARCHYIDPATH LIKE '{includeMetatypeHierarchyId}%'");
            sb.AppendLine($"                                       AND HIERARCHYIDPATH NOT LIKE '{excludeIsProductMetatypeId}%'");
            sb.AppendLine($"                                       AND HIERARCHYIDPATH NOT LIKE '{excludeRefMetatypeId}%')");
			// Grouping by pi.ID gives at most one row per directory, which becomes one
			// ChildCountInfo.
			sb.AppendLine($"GROUP BY pi.ID");

			return sb.ToString();
		}

		/// <summary>
		/// Same shape as GetFilesCountSql, but no metatype prefixes are excluded, so every live
		/// non-reference child whose metatype path starts with includeMetatypeHierarchyId is
		/// counted.
		/// </summary>
		public static string GetReqCountSql(string schemaName, string hierarchyId, string includeMetatypeHierarchyId)
		{
			schemaName = SqlText.Identifier(schemaName);
			hierarchyId = SqlText.Literal(hierarchyId);
			includeMetatypeHierarchyId = SqlText.Literal(includeMetatypeHierarchyId);

			var sb = new StringBuilder();
			sb.AppendLine($"SELECT pi.ID, COUNT(pir.ID)");
			sb.AppendLine($"FROM \"{schemaName}\".PRODUCTINCREMENT pi");
			sb.AppendLine($"INNER JOIN \"{schemaName}\".PRODUCTINCREMENT pir ON pi.ID = pir.PARENT");
			sb.AppendLine($"WHERE pi.HIERARCHYIDPATH LIKE '{hierarchyId}%' AND pi.ISDIRECTORY = -1 AND");
			sb.AppendLine($"      pi.ISDELETED = 0 AND pir.ISDELETED = 0 AND pir.ISDIRECTORY = 0");
			sb.AppendLine($"      AND pir.ISREFERENCE = 0");
			sb.AppendLine(
				$"      AND pir.METATYPE IN (SELECT ID FROM \"{schemaName}\".METATYPE WHERE HIERARCHYIDPATH LIKE '{includeMetatypeHierarchyId}%')");
			sb.AppendLine($"GROUP BY pi.ID");

			return sb.ToString();
		}

		/// <summary>
		/// The argument count picks the query: this constructor uses GetFilesCountSql, and the
		/// four-argument one below uses GetReqCountSql.
		/// </summary>
		internal DirectoryProductChildReader(string connection, string schemaName, string hierarchyId,
			string includeMetatypeHierarchyId, string excludeIsProductMetatypeId, string excludeRefMetatypeId) : base(connection,
			schemaName, GetFilesCountSql(schemaName, hierarchyId, includeMetatypeHierarchyId, excludeIsProductMetatypeId, excludeRefMetatypeId))
		{
		}

		internal DirectoryProductChildReader(string connection, string schemaName, string hierarchyId,
			string includeMetatypeHierarchyId) : base(connection,
			schemaName, GetReqCountSql(schemaName, hierarchyId, includeMetatypeHierarchyId))
		{
		}

		/// <summary>
		/// Both queries return the ID first and the COUNT second, so the same mapping serves both.
		/// </summary>
		internal override ChildCountInfo GetItem(global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleReader)
		{
			return new ChildCountInfo
			{
				Identifier = oracleReader.GetLong(0),
				Count = oracleReader.GetLong(1)
			};
		}
	}
}
