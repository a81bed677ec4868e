/*
 * Builds a text property for test cases that lists the requirements each one verifies, found
 * through relationship rows whose subtype is the verify relationship. One overload reads the
 * current tables and the other reads revision tables as of a revision point. Both consume the
 * caller's testCaseIds list in batches and leave it empty. Each batch's ids are checked as numeric
 * and pasted into raw SQL run through the NHibernate session. Rows are grouped by test case id
 * into two hashtables: requirement ids joined by "," and sorted requirement names joined by ", ".
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper;
using NHibernate;
using NHibernate.Transform;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.TestCaseComponent.TestCaseServices.QueryInstancePropertyExtension
{
	public class VerifiedRequirements : CalculatedQueryProperty<TestCase>
	{
		/// <summary>
		/// These fragments are built once in the static constructor. They keep the {0} (id list)
		/// and {1} (revision point) placeholders, which are filled per batch with string.Format.
		/// </summary>
		private static readonly string _revisionQuery;
		private static readonly string _revisionQueryWhereFragment;
		private static readonly string _revisionQueryRequirementWhereFragment;

		static VerifiedRequirements()
		{
			_revisionQuery = GetRevisionQuery();
			_revisionQueryWhereFragment = GetRevisionQueryWhereFragment();
			_revisionQueryRequirementWhereFragment = GetRevisionQueryRequirementWhereFragment();
		}

		public override Type PropertyType
		{
			get { return typeof(string); }
		}

		public override PropertyTypeKind PropertyTypeKind
		{
			get { return PropertyTypeKind.Text; }
		}

		public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> testCaseIds,
			out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			// Always returned empty. Test cases without any matching row get no key in either
			// output table.
			additionalObservedEntityIds = new Hashtable();

			var testCasesReqs = new Dictionary<string, List<string>>();
			var testCasesReqIds = new Dictionary<string, List<string>>();

			while (testCaseIds.Count > 0)
			{
				var queryParams = new List<string>();

				// Packs up to three IN lists of at most 1000 ids each into one statement, joined
				// with OR. For example, 2500 ids give lists of 1000, 1000 and 500 in a single
				// query. 3500 ids give a first query with 3000 ids and a second with 500.
				for (int i = 0; i < 3; i++)
				{
					if (testCaseIds.Count > 0)
					{
						var take = Math.Min(1000, testCaseIds.Count);
						queryParams.Add(string.Format("ClientElementID in ({0})", JoinNumericIds(testCaseIds, take)));
						// Removes the consumed ids from the caller's list, which ends the while
						// loop and also empties the list the caller passed in.
						testCaseIds.RemoveRange(0, take);
					}
				}

				// Joins each verify dependency to its relationship row and, through
				// ServerElementID, to the requirement element. ClientElementID is the test case id
				// that rows are grouped by.
				string query = string.Format("{0} AND ({1})", "SELECT IDependsRelationship.ClientElementID, Requirement.IElementID as RequirementId, Requirement.Name FROM IDomainDependency as VerifyRship INNER JOIN IDependsRelationship on IDomainDependencyID = IDependsRelationshipID INNER JOIN IElement as Requirement on ServerElementID = Requirement.IElementID WHERE SubtypeName = 'Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp'", string.Join(" OR ", queryParams));
				foreach (Hashtable row in nhSession.CreateSQLQuery(query).SetResultTransformer(new AliasToEntityMapResultTransformer()).List())
				{
					var testCaseId = row["ClientElementID"].ToString();
					List<string> testCaseReqIds;
					if (!testCasesReqIds.TryGetValue(testCaseId, out testCaseReqIds))
					{
						testCaseReqIds = new List<string>();
						testCasesReqIds.Add(testCaseId, testCaseReqIds);
					}
					testCaseReqIds.Add(row["RequirementId"].ToString());

					List<string> testCaseReqNames;
					if (!testCasesReqs.TryGetValue(testCaseId, out testCaseReqNames))
					{
						testCaseReqNames = new List<string>();
						testCasesReqs.Add(testCaseId, testCaseReqNames);
					}
					testCaseReqNames.Add(row["Name"].ToString());
				}
			}

			// Only the names are sorted. The id lists keep row order, so the n-th id in
			// propertyIdsByKey need not belong to the n-th name in propertyValuesByKey.
			testCasesReqs.ForEach(kvp => kvp.Value.Sort());

			propertyIdsByKey = new Hashtable(testCasesReqIds.ToDictionary(kvp => kvp.Key, kvp => string.Join(",", kvp.Value)));
			propertyValuesByKey = new Hashtable(testCasesReqs.ToDictionary(kvp => kvp.Key, kvp => string.Join(", ", kvp.Value)));
		}

		public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> testCaseIds,
			out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			additionalObservedEntityIds = new Hashtable();

			var testCasesReqs = new Dictionary<string, List<string>>();
			var testCasesReqIds = new Dictionary<string, List<string>>();

			// Both fragments use {1}, so the single Format call on each batch fills the revision
			// point into the relationship and requirement subqueries alike.
			string query = string.Format("{0} {1} AND {2}", _revisionQuery, _revisionQueryWhereFragment, _revisionQueryRequirementWhereFragment);
			while (testCaseIds.Count > 0)
			{
				// Unlike the current-state overload, each statement here carries only one IN list
				// of at most 1000 ids.
				var take = Math.Min(1000, testCaseIds.Count);
				string param = JoinNumericIds(testCaseIds, take);
				testCaseIds.RemoveRange(0, take);

				string sqlQuery = string.Format(query, param, revisionPointId);
				foreach (Hashtable row in nhSession.CreateSQLQuery(sqlQuery).SetResultTransformer(new AliasToEntityMapResultTransformer()).List())
				{
					var testCaseId = row["ClientElementID"].ToString();
					List<string> testCaseReqIds;
					if (!testCasesReqIds.TryGetValue(testCaseId, out testCaseReqIds))
					{
						testCaseReqIds = new List<string>();
						testCasesReqIds.Add(testCaseId, testCaseReqIds);
					}
					testCaseReqIds.Add(row["RequirementId"].ToString());

					List<string> testCaseReqNames;
					if (!testCasesReqs.TryGetValue(testCaseId, out testCaseReqNames))
					{
						testCaseReqNames = new List<string>();
						testCasesReqs.Add(testCaseId, testCaseReqNames);
					}
					testCaseReqNames.Add(row["Name"].ToString());
				}
			}

			testCasesReqs.ForEach(kvp => kvp.Value.Sort());

			propertyIdsByKey = new Hashtable(testCasesReqIds.ToDictionary(kvp => kvp.Key, kvp => string.Join(",", kvp.Value)));
			propertyValuesByKey = new Hashtable(testCasesReqs.ToDictionary(kvp => kvp.Key, kvp => string.Join(", ", kvp.Value)));
		}

		/// <summary>
		/// Inspects only the first count ids and does not remove them. The ids go straight into SQL
		/// text, so each must parse as a long under NumberStyles.Integer, which also accepts a sign
		/// and surrounding whitespace. The first failure throws before any query is built.
		/// </summary>
		private static string JoinNumericIds(List<string> ids, int count)
		{
			var range = ids.GetRange(0, count);
			foreach (var id in range)
			{
				long value;
				if (!long.TryParse(id, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
					throw new ArgumentException("Test case ids must be numeric.", "testCaseIds");
			}
			return string.Join(", ", range);
		}

		private static string GetRevisionQuery()
		{
			var builder = new StringBuilder();
			// Column aliases match the current-state query, so the row handling in both overloads
			// reads the same keys.
			builder.AppendLine("SELECT drRev.ClientElementID, RequirementRev.IElementID as RequirementId, RequirementRev.Name");
			builder.AppendLine("FROM IDomainDependencyRevision AS ddRev");
			builder.AppendLine("INNER JOIN IDependsRelationshipRevision AS drRev ON ddrev.IDomainDependencyRevisionID = drRev.IDependsRelationshipRevisionID");
			// elRev is the element revision row of the dependency itself and is needed only for
			// the RevisionKind filter in the where fragment.
			builder.AppendLine("INNER JOIN IElementRevision AS elRev ON ddrev.IDomainDependencyRevisionID = elRev.IElementRevisionID");
			// This join matches every revision of the requirement. The requirement fragment
			// narrows it to one revision per requirement.
			builder.AppendLine("INNER JOIN IElementRevision AS RequirementRev ON ServerElementID = RequirementRev.IElementID");

			return builder.ToString();
		}

		private static string GetRevisionQueryWhereFragment()
		{
			var builder = new StringBuilder();
			builder.AppendLine("WHERE ddrev.SubtypeName = 'Ixtevo.Objectif.Components.TestCaseComponent.TestCaseEntityWrapper.TestCaseVerifyReqRshp' AND");
			builder.AppendLine(" drRev.IDependsRelationshipRevisionPointID IN (");
			// For each relationship, keeps only its latest revision at or before the requested
			// point. For example, revisions at points 5, 8 and 12 with revisionPointId 10 select
			// point 8.
			builder.AppendLine("SELECT MAX(sub.IDependsRelationshipRevisionPointID)");
			builder.AppendLine("FROM IDependsRelationshipRevision sub");
			builder.AppendLine("WHERE sub.ClientElementID IN ({0}) AND");
			builder.AppendLine("sub.IDependsRelationshipRevisionPointID <= {1} AND");
			builder.AppendLine("sub.IDependsRelationshipID = drRev.IDependsRelationshipID");
			builder.AppendLine("GROUP BY sub.IDependsRelationshipID)");
			// Rows whose dependency element revision has RevisionKind -1 are excluded from the
			// result.
			builder.AppendLine("AND elRev.RevisionKind <> -1");

			return builder.ToString();
		}

		private static string GetRevisionQueryRequirementWhereFragment()
		{
			var builder = new StringBuilder();
			// Picks the latest revision of each requirement at or before the point, so the name
			// returned is the one valid at that point and not the current one.
			builder.AppendLine("RequirementRev.IElementRevisionPointID IN (");
			builder.AppendLine("SELECT MAX(sub.IElementRevisionPointID)");
			builder.AppendLine("FROM IElementRevision sub");
			builder.AppendLine("WHERE sub.IElementRevisionPointID <= {1} AND sub.IElementID = RequirementRev.IElementID");
			builder.AppendLine("GROUP BY sub.IElementID)");

			return builder.ToString();
		}
	}
}
