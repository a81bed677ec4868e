/*
 * Lists the live directory product increments under one hierarchy path prefix, excluding
 * references and any whose metatype path starts with the given external-reference prefix. Each row
 * becomes a ProductIncrementDirectoryInfo, with its description taken from POBJECTDESCRIPTION when
 * one exists.
 */
using System.Text;
using Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Utils;

namespace Ixtevo.Objectif.Components.BlueProductImportComponent.BlueProductImportServices.Oracle.Readers
{
	internal class DirectoryProductReader : OracleBaseReader<ProductIncrementDirectoryInfo>
	{
		public static string GetSql(string schemaName, string hierarchyId, string externalReferenceMetatypeId)
		{
			schemaName = SqlText.Identifier(schemaName);
			hierarchyId = SqlText.Literal(hierarchyId);
			externalReferenceMetatypeId = SqlText.Literal(externalReferenceMetatypeId);

			var sb = new StringBuilder();
			sb.AppendLine(
				$"SELECT pi.ID, pi.OID, pi.PARENT, pi.CREATIONDATE, pi.PRODUCTNAME, pi.HIERARCHYIDPATH, pi.STATETYPENAME, pod.DESCRIPTION");
			sb.AppendLine($"FROM \"{schemaName}\".PRODUCTINCREMENT pi");
			// Left join keeps directories that have no description; column 7 is then null and
			// GetAsString returns null. A directory with several description rows is returned once
			// per row.
			sb.AppendLine($"LEFT OUTER JOIN \"{schemaName}\".POBJECTDESCRIPTION pod ON pod.POBJECT = pi.OID");
			sb.AppendLine(
				$"WHERE pi.HIERARCHYIDPATH LIKE '{hierarchyId}%' AND pi.ISDIRECTORY = -1 AND pi.ISDELETED = 0");
			sb.AppendLine($"      AND pi.ISREFERENCE = 0");
			sb.AppendLine(
				$"      AND pi.METATYPE NOT IN (SELECT ID FROM \"{schemaName}\".METATYPE WHERE HIERARCHYIDPATH LIKE '{externalReferenceMetatypeId}%')");
			// Sorting by path puts each directory before its descendants, because a path sorts
			// ahead of any longer path that starts with it.
			sb.AppendLine("ORDER BY HIERARCHYIDPATH");

			return sb.ToString();
		}

		internal DirectoryProductReader(string connection, string schemaName, string hierarchyId, string externalReferenceMetatypeId)
			: base(connection, schemaName, GetSql(schemaName, hierarchyId, externalReferenceMetatypeId))
		{
		}

		internal override ProductIncrementDirectoryInfo GetItem(global::Oracle.ManagedDataAccess.Client.OracleDataReader oracleReader)
		{
			// Column positions follow the SELECT list; only ID is read as a required value, and
			// the other columns may be null.
			return new ProductIncrementDirectoryInfo
			{
				Identifier = oracleReader.GetLong(0),
				Oid = oracleReader.GetNullableLong(1),
				Parent = oracleReader.GetNullableLong(2),
				CreationDate = oracleReader.GetNullableDate(3),
				ProductName = oracleReader.GetAsString(4),
				HierarchyIdPath = oracleReader.GetAsString(5),
				StateTypeName = oracleReader.GetAsString(6),
				Description = oracleReader.GetAsString(7)
			};
		}
	}
}
