/*
 * Resolves, for a batch of element IDs, the full name and ID of the user behind each element's
 * latest revision of kind 0 or 1, either now or as of a given revision point. Two SQL templates
 * are built once from static fields. Each GetPropertyValuesByKey call prefills empty results,
 * fills a template with batches of inlined ID lists, and hands every row to ProcessResults.
 * ProcessResults prefers the current user record and falls back to the user's revision.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Transform;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
	public class ModifyingUser : CalculatedQueryProperty<IElement>
	{
		/// <summary>
		/// These aliases name the SELECT columns and are also the keys ProcessResults reads from
		/// each row, so both uses must change together.
		/// </summary>
		private static readonly string IdColAlias = "Id";
		private static readonly string DbUserIdColAlias = "dbuId";
		private static readonly string DbUserFullNameColAlias = "dbuFull";
		private static readonly string DbRevUserDbUserIdColAlias = "dbuRevDbuId";
		private static readonly string DbRevUserFullNameColAlias = "dbuRevFull";
		/// <summary>
		/// Static initializers run in textual order, so the aliases above are set before
		/// PrepareQuery formats them into the SQL; moving these lines above them would leave the
		/// aliases empty.
		/// </summary>
		private static readonly string EntityQuery = PrepareQuery(false);
		private static readonly string EntityQueryWhereClause = PrepareQueryWhereCondition(false);
		private static readonly string RevisionQuery = PrepareQuery(true);
		private static readonly string RevisionQueryWhereClause = PrepareQueryWhereCondition(true);

		public override Type PropertyType
		{
			get { return typeof(string); }
		}

		public override Type GenericPropertyTargetType
		{
			get { return typeof(DatabaseUser); }
		}

		public override PropertyTypeKind PropertyTypeKind
		{
			get { return PropertyTypeKind.Text; }
		}

		/// <summary>
		/// Returns a T-SQL batch with {0} for the ID filter and, in the revision variant, {1} for
		/// the revision point; any literal brace added here must be doubled, as the text goes
		/// through string.Format again.
		/// </summary>
		private static string PrepareQuery(bool isQueryForRevision)
		{
			StringBuilder query = new StringBuilder();
			if (isQueryForRevision)
			{
				query.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
				query.AppendLine("INSERT INTO @ids SELECT DISTINCT e.[IElementID], e.[Uuid] FROM [IElementRevision] e WHERE {0}");
				query.AppendLine();

				// Aliases for columns:
				string selectClause = string.Format("SELECT e.[IElementID] AS [{0}], du.[FullName] AS [{1}], dur.[FullName] AS [{2}], du.[DatabaseUserID] AS [{3}], dur.[DatabaseUserID] AS [{4}]",
					IdColAlias, DbUserFullNameColAlias, DbRevUserFullNameColAlias, DbUserIdColAlias, DbRevUserDbUserIdColAlias);
				query.AppendLine(selectClause);

				query.AppendLine("FROM @ids e");

				// Picks, per Uuid, the newest revision of kind 0 or 1 at or before revision point
				// {1}; an element with none yields no row and keeps its empty default.
				query.AppendLine("JOIN [IElementRevision] er ON er.[IElementRevisionID] =");
				query.AppendLine("(");
				query.AppendLine("    SELECT MAX(innerRev.[IElementRevisionID]) FROM [IElementRevision] innerRev");
				query.AppendLine("    WHERE innerRev.[IElementRevisionPointID] <= {1} AND innerRev.[Uuid] = e.[Uuid] AND innerRev.[RevisionKind] IN (1,0)");
				query.AppendLine(")");

				query.AppendLine("JOIN [RevisionPoint] rp ON er.[IElementRevisionPointID] = rp.[RevisionPointID]");
				// The LEFT JOIN keeps rows without a DatabaseUser match, but the inner JOIN below
				// drops the row when the user has no revision at or before the change's revision
				// point.
				query.AppendLine("LEFT JOIN [DatabaseUser] du ON rp.[DatabaseUserId] = du.[DatabaseUserID]");
				query.AppendLine("JOIN [DatabaseUserRevision] dur ON dur.[DatabaseUserRevisionID] = ");
				query.AppendLine("(");
				query.AppendLine("    SELECT MAX(innerdur.[DatabaseUserRevisionID])");
				query.AppendLine("    FROM [DatabaseUserRevision] innerdur");
				query.AppendLine("    WHERE innerdur.[DatabaseUserRevisionPointID] <= rp.[RevisionPointID] AND innerdur.[DatabaseUserID] = rp.[DatabaseUserId]");
				query.AppendLine(")");
			}
			else
			{
				//
				// NOTE: We use here the IElementID directly instead of Guid (ReferencedBaseElementGuid) because for some reason
				//       we need MSSQL to use the index rather than do a table scan (plan cache?)
				//

				string selectClause = string.Format("SELECT e.[IElementID] AS [{0}], du.[FullName] AS [{1}], dur.[FullName] AS [{2}], du.[DatabaseUserID] AS [{3}], dur.[DatabaseUserID] AS [{4}]",
					IdColAlias, DbUserFullNameColAlias, DbRevUserFullNameColAlias, DbUserIdColAlias, DbRevUserDbUserIdColAlias);

				// Table variables stage the work: filter IElement by ID, gather every kind 0 or 1
				// revision sharing each Uuid, then keep the highest revision point per element.
				query.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
				query.AppendLine("DECLARE @itemsTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");
				query.AppendLine("DECLARE @distinctTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");
				query.AppendLine();		   

				query.AppendLine("INSERT INTO @ids SELECT e.[IElementID], e.[Uuid] FROM [IElement] e");
				query.AppendLine("WHERE {0}");
				query.AppendLine();

				query.AppendLine("INSERT INTO @itemsTable SELECT e.[IElementID], er.[IElementRevisionPointID] FROM @ids e JOIN [IElementRevision] er ON er.[Uuid] = e.[Uuid] WHERE er.[RevisionKind] IN (1,0)");
				// Example: revisions of element 5 at points 10 and 14 leave (5, 14), so the user
				// of point 14 is reported.
				query.AppendLine("INSERT INTO @distinctTable SELECT er.[IElementID], MAX(er.[IElementRevisionPointID]) FROM @itemsTable er GROUP BY er.[IElementID]");
				query.AppendLine();

				query.AppendLine(selectClause);
				query.AppendLine("FROM @distinctTable e");

				query.AppendLine("JOIN [RevisionPoint] rp ON e.[IElementRevisionPointID] = rp.[RevisionPointID]");
				query.AppendLine("LEFT JOIN [DatabaseUser] du ON rp.[DatabaseUserId] = du.[DatabaseUserID]");
				query.AppendLine("JOIN [DatabaseUserRevision] dur ON dur.[DatabaseUserRevisionID] =");
				query.AppendLine("(");
				query.AppendLine("    SELECT MAX(innerdur.[DatabaseUserRevisionID])");
				query.AppendLine("    FROM [DatabaseUserRevision] innerdur");
				query.AppendLine("    WHERE innerdur.[DatabaseUserRevisionPointID] <= rp.[RevisionPointID] AND innerdur.[DatabaseUserID] = rp.[DatabaseUserId]");
				query.AppendLine(")");
			}
			return query.ToString();
		}

		private static string PrepareQueryWhereCondition(bool isQueryForRevision)
		{
			return string.Format("e.[{0}] IN ({1})", "IElementID", "{0}");
		}

		/// <summary>
		/// Each ID is parsed as a 64-bit integer and re-rendered in invariant culture, so only
		/// integer text is spliced into the SQL: "7" and "0012" become "7, 12", and non-numeric or
		/// overflowing text throws.
		/// </summary>
		private static string ToIdList(IEnumerable<string> ids)
		{
			return string.Join(", ", ids.Select(id => long.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
		}

		/// <summary>
		/// An empty list returns three empty tables with no query. Otherwise every ID is prefilled
		/// with an empty string so IDs without a result row still appear; duplicate IDs make
		/// ToDictionary throw, and the caller's list is emptied as batches are taken from it.
		/// </summary>
		public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> elementIds, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			if (!elementIds.Any())
			{
				propertyIdsByKey = new Hashtable();
				propertyValuesByKey = new Hashtable();
				additionalObservedEntityIds = new Hashtable();
				return;
			}
			additionalObservedEntityIds = new Hashtable();
			propertyValuesByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
			propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
			// One statement holds up to three IN lists of at most 1000 IDs joined by OR; 4500 IDs
			// give statements of 1000+1000+1000 and then 1000+500.
			while (elementIds.Count > 0)
			{
				List<string> subIds = new List<string>();
				// Split the query into smaller queries because of the limitations of the MS SQL (Maximum 2100 editable parameters per query)
				for (int i = 0; i < 3; i++)
				{
					if (elementIds.Count > 0)
					{
						int limit = Math.Min(1000, elementIds.Count);
						subIds.Add(string.Format(EntityQueryWhereClause, ToIdList(elementIds.GetRange(0, limit))));
						elementIds.RemoveRange(0, limit);
					}
				}

				string whereClause = string.Format("({0})", string.Join(" OR ", subIds));
				string sql = string.Format(EntityQuery, whereClause);
				foreach (Hashtable row in nhSession.CreateSQLQuery(sql).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
				{
					ProcessResults(row, propertyValuesByKey, propertyIdsByKey);
				}
			}
		}

		/// <summary>
		/// As above, but revisionPointId fills {1}, so each element resolves to its newest
		/// qualifying revision at or before that point.
		/// </summary>
		public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			if (!ids.Any())
			{
				propertyIdsByKey = new Hashtable();
				propertyValuesByKey = new Hashtable();
				additionalObservedEntityIds = new Hashtable();
				return;
			}
			additionalObservedEntityIds = new Hashtable();
			propertyValuesByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)string.Empty));
			propertyIdsByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)string.Empty));
			while (ids.Count > 0)
			{
				List<string> subIds = new List<string>();
				// Split the query into smaller queries because of the limitations of the MS SQL (Maximum 2100 editable parameters per query)
				for (int i = 0; i < 3; i++)
				{
					if (ids.Count > 0)
					{
						int limit = Math.Min(1000, ids.Count);
						subIds.Add(string.Format(RevisionQueryWhereClause, ToIdList(ids.GetRange(0, limit))));
						ids.RemoveRange(0, limit);
					}
				}

				string whereClause = string.Format("({0})", string.Join(" OR ", subIds));
				string sql = string.Format(RevisionQuery, whereClause, revisionPointId);
				foreach (Hashtable row in nhSession.CreateSQLQuery(sql).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
				{
					ProcessResults(row, propertyValuesByKey, propertyIdsByKey);
				}
			}
		}

		/// <summary>
		/// Overwrites one element's prefilled entries. A current name that is empty or missing
		/// falls back to the revision's name, so an empty name and X give X; the ID is the current
		/// user's ID, else the revision's user ID, else null.
		/// </summary>
		private static void ProcessResults(Hashtable row, Hashtable propertyValuesByKey, Hashtable propertyIdsByKey)
		{
			string id = row[IdColAlias].ToString();
			
			string dbuFullName = row[DbUserFullNameColAlias] as string ?? string.Empty; // Convert DBnull and null to empty string
			string dburFullName = row[DbRevUserFullNameColAlias] as string ?? string.Empty; // Convert DBnull and null to empty string

			long? dbuDbuId = (long?)row[DbUserIdColAlias];
			long? dburDbuId = (long?)row[DbRevUserDbUserIdColAlias];

            propertyValuesByKey[id] = !string.IsNullOrEmpty(dbuFullName) ? dbuFullName : dburFullName;
            propertyIdsByKey[id] = dbuDbuId.HasValue ? dbuDbuId.Value.ToString() : dburDbuId.HasValue ? dburDbuId.Value.ToString() : null;
        }

		public override bool IsRevisionContext
		{
			get { return true; }
		}
	}
}
