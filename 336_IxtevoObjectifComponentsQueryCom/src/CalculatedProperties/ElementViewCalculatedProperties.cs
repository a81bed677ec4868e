/*
 * Computes per-id values for query result columns: an element's last modification time (currently
 * or as of a revision point), the display name of the database user behind a project user or user,
 * and the name of a project's source template. Each class fills two hashtables keyed by the
 * caller's id strings. Values start as an empty string and ids start as the key itself, and only
 * rows found in the database overwrite them. Ids are packed into SQL IN lists of up to 1000, with
 * up to three lists OR'ed per statement, and run through the NHibernate session as raw SQL whose
 * rows arrive as hashtables keyed by column alias.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.CalculatedProperties;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using NHibernate;
using NHibernate.Transform;
using System;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CalculatedProperties
{
	/// <summary>
	/// Reads, for each element id, the time of the revision point of its latest revision whose
	/// RevisionKind is 1 or 0, either now or as of a given revision point.
	/// </summary>
	public class ModificationDate : CalculatedQueryProperty<IElement>
	{
		#region Constants
		/// <summary>
		/// These aliases are written into the SELECT by PrepareQuery and read back by
		/// ProcessResults, so both sides must keep the same text.
		/// </summary>
		private static readonly string IdColAlias = "Id";
		private static readonly string TimeColAlias = "ModificationDate";

		/// <summary>
		/// Static initializers run in textual order, so the alias fields above must stay declared
		/// before these lines; otherwise PrepareQuery would embed null aliases into the SQL.
		/// </summary>
		private static readonly string EntityQuery = PrepareQuery(false);
		private static readonly string EntityQueryWhereClause = PrepareQueryWhereCondition(false);
			
		private static readonly string RevisionQuery = PrepareQuery(true);
		private static readonly string RevisionQueryWhereClause = PrepareQueryWhereCondition(true);
		#endregion

		#region Public Methods
		public override Type PropertyType { get { return typeof(System.DateTime); } }

		public override PropertyTypeKind PropertyTypeKind { get { return PropertyTypeKind.DateTime; } }

		/// <summary>
		/// Current-state lookup. Ids are removed from the caller's elementIds list as they are
		/// batched, so the list is empty when the method returns.
		/// </summary>
		public override void GetPropertyValuesByKey(
			ISession nhSession,
			IEnumerable<Hashtable> mainQueryResult,
			string idResultAlias,
			string hierarchicalOwnerIdResultAlias,
			List<string> elementIds,
			out Hashtable propertyIdsByKey,
			out Hashtable propertyValuesByKey,
			out Hashtable additionalObservedEntityIds)
		{
			// With no ids, no SQL is sent, because an empty IN list would not be valid SQL.
			if (!elementIds.Any())
			{
				propertyIdsByKey = new Hashtable();
				propertyValuesByKey = new Hashtable();
				additionalObservedEntityIds = new Hashtable();
				return;
			}

			additionalObservedEntityIds = new Hashtable();
			// Ids with no matching row keep the empty string, so callers can get either a DateTime
			// or a string. ToDictionary throws ArgumentException if an id occurs twice.
			propertyValuesByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
			propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)id));

			// Each pass takes at most 3000 ids. For example, 4500 ids give a first statement with
			// clauses of 1000, 1000 and 1000 ids and a second with 1000 and 500.
			while (elementIds.Count > 0)
			{
				List<string> conditionClauses = new List<string>();

				for (int i = 0; i < 3; i++)
				{
					if (elementIds.Count > 0)
					{
						int iterationSize = Math.Min(1000, elementIds.Count);
						// long.Parse throws FormatException on blank or non-numeric ids. Parsing
						// to long also means only digits reach the SQL text.
						conditionClauses.Add(string.Format(EntityQueryWhereClause, string.Join(", ", elementIds.GetRange(0, iterationSize).Select(id => long.Parse(id)))));
						elementIds.RemoveRange(0, iterationSize);
					}
				}

				string wherePart = string.Format("({0})", string.Join(" OR ", conditionClauses));
				// The OR'ed clauses fill the {0} placeholder in the INSERT INTO @ids ... WHERE
				// line of the template.
				string entityQuery = string.Format(EntityQuery, wherePart);

				// AliasToEntityMapResultTransformer turns each row into a Hashtable keyed by
				// column alias, which the Cast relies on.
				foreach (Hashtable row in nhSession.CreateSQLQuery(entityQuery).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
				{
					ProcessResults(row, propertyValuesByKey);
				}
			}
		}

		/// <summary>
		/// Same batching as the current-state overload, but the clauses filter IElementRevision
		/// rows and the revision point id bounds which revisions count.
		/// </summary>
		public override void GetPropertyValuesByKey(
			ISession nhSession,
			long revisionPointId,
			IEnumerable<Hashtable> mainQueryResult,
			string idResultAlias,
			string hierarchicalOwnerIdResultAlias,
			List<string> ids,
			out Hashtable propertyIdsByKey,
			out Hashtable propertyValuesByKey,
			out Hashtable additionalObservedEntityIds)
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
			propertyIdsByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)id));

			while (ids.Count > 0)
			{
				List<string> conditionClauses = new List<string>();

				for (int i = 0; i < 3; i++)
				{
					if (ids.Count > 0)
					{
						int iterationSize = Math.Min(1000, ids.Count);
						conditionClauses.Add(string.Format(RevisionQueryWhereClause, string.Join(", ",
							ids.GetRange(0, iterationSize).Select(id => long.Parse(id)))));
						ids.RemoveRange(0, iterationSize);
					}
				}

				string wherePart = string.Format("({0})", string.Join(" OR ", conditionClauses));
				// revisionPointId fills {1}, the upper bound on IElementRevisionPointID in the
				// inner MAX subquery.
				string revisionQuery = string.Format(RevisionQuery, wherePart, revisionPointId);

				foreach (Hashtable row in nhSession.CreateSQLQuery(revisionQuery).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
				{
					ProcessResults(row, propertyValuesByKey);
				}
			}
		}

		/// <summary>
		/// The key comes from the database id's ToString, so it matches the caller's key only for
		/// canonical input. For example, input "007" parses to 7, the row yields "7", and a new key
		/// "7" is added while "007" stays empty. The DateTime cast throws if the time column is
		/// null.
		/// </summary>
		private static void ProcessResults(Hashtable row, Hashtable propertyValuesByKey)
		{
			string id = row[IdColAlias].ToString();
			DateTime modificationDate = (DateTime)row[TimeColAlias];
			
			propertyValuesByKey[id] = modificationDate;
		}

		public override bool IsRevisionContext { get { return true; } }

		public override bool IsUtcTime { get { return true; } }
		#endregion

		/// <summary>
		/// Builds a T-SQL template that is later passed through string.Format, so any literal brace
		/// added here would have to be doubled. {0} receives the id conditions, and in the revision
		/// variant {1} receives the revision point id.
		/// </summary>
		private static string PrepareQuery(bool isQueryForRevision)
		{
			StringBuilder sb = new StringBuilder();

			if (isQueryForRevision)
			{
				// Revision variant: gathers the distinct id/Uuid pairs from revisions of the
				// requested elements, then takes, per Uuid, the highest IElementRevisionID at or
				// before the point.
				sb.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
				sb.AppendLine("INSERT INTO @ids SELECT DISTINCT e.[IElementID], e.[Uuid] FROM [IElementRevision] e WHERE {0}");
				sb.AppendLine();
				string selectClause = string.Format("SELECT e.[IElementID] AS [{0}], rp.[Time] AS [{1}]", IdColAlias, TimeColAlias);
				sb.AppendLine(selectClause);
				sb.AppendLine("FROM @ids e");
				sb.AppendLine("JOIN [IElementRevision] er ON er.[IElementRevisionID] =");
				sb.AppendLine("(");
				sb.AppendLine("    SELECT MAX(innerRev.[IElementRevisionID]) FROM [IElementRevision] innerRev");
				// Revisions are matched by Uuid rather than element id, so every revision sharing
				// the element's Uuid competes for the maximum.
				sb.AppendLine("    WHERE innerRev.[IElementRevisionPointID] <= {1} AND innerRev.[Uuid] = e.[Uuid] AND innerRev.[RevisionKind] IN (1,0)");
				sb.AppendLine(")");
				sb.AppendLine("JOIN [RevisionPoint] rp ON er.[IElementRevisionPointID] = rp.[RevisionPointID]");
			}
			else
			{
				string selectClause = string.Format("SELECT e.[IElementID] AS [{0}], rp.[Time] AS [{1}]", IdColAlias, TimeColAlias);
				sb.AppendLine("DECLARE @ids TABLE ([IElementID] BIGINT, [Uuid] UNIQUEIDENTIFIER)");
				sb.AppendLine("DECLARE @itemsTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");
				sb.AppendLine("DECLARE @distinctTable TABLE ([IElementID] BIGINT, [IElementRevisionPointID] BIGINT)");

				sb.AppendLine();
				// Current variant: ids and Uuids come from the live IElement table, not from
				// revisions.
				sb.AppendLine("INSERT INTO @ids SELECT e.[IElementID], e.[Uuid] FROM [IElement] e");
				
				sb.AppendLine("WHERE {0}");
				sb.AppendLine();

				// Collects every revision point of a qualifying kind per element. The next
				// statement keeps the highest one, which is then joined to RevisionPoint for its
				// Time.
				sb.AppendLine("INSERT INTO @itemsTable SELECT e.[IElementID], er.[IElementRevisionPointID] FROM @ids e JOIN [IElementRevision] er ON er.[Uuid] = e.[Uuid] WHERE er.[RevisionKind] IN (1,0)");
				sb.AppendLine("INSERT INTO @distinctTable SELECT er.[IElementID], MAX(er.[IElementRevisionPointID]) FROM @itemsTable er GROUP BY er.[IElementID]");

				sb.AppendLine();

				sb.AppendLine(selectClause);
				sb.AppendLine("FROM @distinctTable e");
				sb.AppendLine("JOIN [RevisionPoint] rp ON e.[IElementRevisionPointID] = rp.[RevisionPointID]");
			}

			return sb.ToString();
		}

		/// <summary>
		/// Yields "e.[IElementID] IN ({0})". The alias e exists in both templates' INSERT
		/// statements, and {0} is later filled with a comma-joined id list.
		/// </summary>
		private static string PrepareQueryWhereCondition(bool isQueryForRevision)
		{
			string condition = string.Format("e.[{0}] IN ({1})", "IElementID", "{0}");

			return condition;
		}
	}

	/// <summary>
	/// A calculated property that determines the database user's name for a given project user.
	/// </summary>
	public class ProjectUserDbUserName : CalculatedQueryProperty<ProjectUser>
	{
		#region Public Methods

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <value>The type of the property, which is <see cref="string"/>.</value>
		public override System.Type PropertyType { get { return typeof(string); } }

		/// <summary>
		/// Gets the type of the generic property target, which is <see cref="DatabaseUser"/>.
		/// </summary>
		/// <value>The type of the generic property target.</value>
		public override System.Type GenericPropertyTargetType { get { return typeof(DatabaseUser); } }

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <value>The type of the property, which is <see cref="PropertyTypeKind.Text"/>.</value>
		public override Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind PropertyTypeKind { get { return PropertyTypeKind.Text; } }

		/// <summary>
		/// Gets the values for the property for each given element by its key.
		/// </summary>
		/// <param name="nhSession">The current NHibernate session.</param>
		/// <param name="mainQueryResult">Not used.</param>
		/// <param name="idResultAlias">Not used.</param>
		/// <param name="hierarchicalOwnerIdResultAlias">Not used.</param>
		/// <param name="elementIds">A list of element ids for which to query property values.</param>
		/// <param name="propertyIdsByKey">When the method returns, contains the database user id for each element, or the element id if none was found.</param>
		/// <param name="propertyValuesByKey">When the method returns, contains the database user's name for each element, or an empty string if none was found.</param>
		/// <param name="additionalObservedEntityIds">When the method returns, contains no entries.</param>
		public override void GetPropertyValuesByKey(
			ISession nhSession,
			IEnumerable<Hashtable> mainQueryResult,
			string idResultAlias,
			string hierarchicalOwnerIdResultAlias,
			List<string> elementIds,
			out Hashtable propertyIdsByKey,
			out Hashtable propertyValuesByKey,
			out Hashtable additionalObservedEntityIds)
		{
			// Unlike ModificationDate, there is no early return for an empty list, and the
			// caller's list is not modified. Duplicate ids still make ToDictionary throw.
			additionalObservedEntityIds = new Hashtable();
			propertyValuesByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
			propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)id));

			// This sequence is lazy: Any and QueryDatabaseUserIds each enumerate it and parse the
			// ids again. Blank ids are skipped and keep their defaults.
			IEnumerable<long> validElementIds = elementIds
				.Where(id => !string.IsNullOrWhiteSpace(id))
				.Select(id => long.Parse(id));

			if (validElementIds.Any())
			{
				// Two lookups: project user id to database user id, then each distinct database
				// user id to a name. Distinct avoids sending the same id twice when several
				// project users share one database user.
				Dictionary<long, long> databaseUserIdsBySourceId = QueryDatabaseUserIds(nhSession, validElementIds);
				Dictionary<long, string> dbUserNames =
					QueryDatabaseUserNames(nhSession, databaseUserIdsBySourceId.Values.Distinct());

				foreach (string elementId in elementIds)
				{
					if (!string.IsNullOrWhiteSpace(elementId))
					{
						long elementLongId = long.Parse(elementId);
						long databaseUserId;
						string databaseUserName;

						// An id is overwritten only when both lookups succeed. On success its id
						// entry changes from the string key to the long database user id.
						if (databaseUserIdsBySourceId.TryGetValue(elementLongId, out databaseUserId) &&
						    dbUserNames.TryGetValue(databaseUserId, out databaseUserName))
						{
							propertyIdsByKey[elementId] = databaseUserId;
							propertyValuesByKey[elementId] = databaseUserName;
						}
					}
				}
			}
		}

		private Dictionary<long, long> QueryDatabaseUserIds(ISession nhSession, IEnumerable<long> elementIds)
		{
			Dictionary<long, long> result = new Dictionary<long, long>();
			// ExecuteSqlStatementForIds takes a statement prefix, a condition template with a {0}
			// slot and the ids. Dictionary.Add throws if the statement returns the same
			// PROJECTUSER.ID twice.
			foreach (Hashtable item in ExecuteSqlStatementForIds(nhSession, "Select [PROJECTUSER].ID, [USER].DatabaseUserId From [PROJECTUSER] Inner Join [USER] On [PROJECTUSER].[USER] = [USER].ID Where ", "[PROJECTUSER].ID in ({0})", elementIds))
			{
				long databaseUserId = Convert.ToInt64(item["DatabaseUserId"]);
				long userId = Convert.ToInt64(item["ID"]);

				result.Add(userId, databaseUserId);
			}

			return result;
		}

		private Dictionary<long, string> QueryDatabaseUserNames(ISession nhSession, IEnumerable<long> elementIds)
		{
			Dictionary<long, string> result = new Dictionary<long, string>();
			foreach (Hashtable item in ExecuteSqlStatementForIds(nhSession, "Select DatabaseUserID, Login, FullName from [DatabaseUser] Where", "DatabaseUserID in ({0})", elementIds))
			{
				long id = Convert.ToInt64(item["DatabaseUserID"]);
				string login = item["Login"].ToString();
				string fullName = item["FullName"].ToString();

				// Prefers FullName and falls back to Login when FullName is empty or whitespace.
				// For example, FullName "" with Login "abc" stores "abc".
				result.Add(id, string.IsNullOrWhiteSpace(fullName) ? login : fullName);
			}

			return result;
		}

		/// <summary>
		/// Revision-point lookups are not supported here: three empty tables are returned whatever
		/// ids are passed.
		/// </summary>
		public override void GetPropertyValuesByKey(
			ISession nhSession,
			long revisionPointId,
			IEnumerable<Hashtable> mainQueryResult,
			string idResultAlias,
			string hierarchicalOwnerIdResultAlias,
			List<string> ids,
			out Hashtable propertyIdsByKey,
			out Hashtable propertyValuesByKey,
			out Hashtable additionalObservedEntityIds)
		{
			additionalObservedEntityIds = new Hashtable();
			propertyIdsByKey = new Hashtable();
			propertyValuesByKey = new Hashtable();
		}
		#endregion
	}


	/// <summary>
	/// A calculated property that determines the database user's name for a given user.
	/// </summary>
	public class UserDbUserName : CalculatedQueryProperty<User>
	{
		#region Public Methods

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <value>The type of the property, which is <see cref="string"/>.</value>
		public override System.Type PropertyType { get { return typeof(string); } }

		/// <summary>
		/// Gets the type of the property.
		/// </summary>
		/// <value>The type of the property, which is <see cref="PropertyTypeKind.Text"/>.</value>
		public override Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations.PropertyTypeKind PropertyTypeKind { get { return PropertyTypeKind.Text; } }

		/// <summary>
		/// Gets the type of the generic property target, which is <see cref="DatabaseUser"/>.
		/// </summary>
		/// <value>The type of the generic property target.</value>
		public override System.Type GenericPropertyTargetType { get { return typeof(DatabaseUser); } }

		/// <summary>
		/// Gets the values for the property for each given element by its key.
		/// </summary>
		/// <param name="nhSession">The current NHibernate session.</param>
		/// <param name="mainQueryResult">Not used.</param>
		/// <param name="idResultAlias">Not used.</param>
		/// <param name="hierarchicalOwnerIdResultAlias">Not used.</param>
		/// <param name="elementIds">A list of element ids for which to query property values.</param>
		/// <param name="propertyIdsByKey">When the method returns, contains the database user id for each element, or the element id if none was found.</param>
		/// <param name="propertyValuesByKey">When the method returns, contains the database user's name for each element, or an empty string if none was found.</param>
		/// <param name="additionalObservedEntityIds">When the method returns, contains no entries.</param>
		public override void GetPropertyValuesByKey(
			ISession nhSession,
			IEnumerable<Hashtable> mainQueryResult,
			string idResultAlias,
			string hierarchicalOwnerIdResultAlias,
			List<string> elementIds,
			out Hashtable propertyIdsByKey,
			out Hashtable propertyValuesByKey,
			out Hashtable additionalObservedEntityIds)
		{
			// Same flow as ProjectUserDbUserName, except that the input ids are User ids and map
			// straight to DatabaseUserId without the PROJECTUSER join.
			additionalObservedEntityIds = new Hashtable();
			propertyValuesByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)string.Empty));
			propertyIdsByKey = new Hashtable(elementIds.ToDictionary(id => id, id => (object)id));

			IEnumerable<long> validElementIds = elementIds
				.Where(id => !string.IsNullOrWhiteSpace(id))
				.Select(id => long.Parse(id));

			if (validElementIds.Any())
			{
				Dictionary<long, long> databaseUserIdsBySourceId = QueryDatabaseUserIds(nhSession, validElementIds);
				Dictionary<long, string> dbUserNames =
					QueryDatabaseUserNames(nhSession, databaseUserIdsBySourceId.Values.Distinct());

				foreach (string elementId in elementIds)
				{
					if (!string.IsNullOrWhiteSpace(elementId))
					{
						long elementLongId = long.Parse(elementId);
						long databaseUserId;
						string databaseUserName;

						if (databaseUserIdsBySourceId.TryGetValue(elementLongId, out databaseUserId) &&
						    dbUserNames.TryGetValue(databaseUserId, out databaseUserName))
						{
							propertyIdsByKey[elementId] = databaseUserId;
							propertyValuesByKey[elementId] = databaseUserName;
						}
					}
				}
			}
		}

		private Dictionary<long, long> QueryDatabaseUserIds(ISession nhSession, IEnumerable<long> elementIds)
		{
			Dictionary<long, long> result = new Dictionary<long, long>();
			// Maps each User ID to its DatabaseUserId. Dictionary.Add throws if an ID comes back
			// twice.
			foreach (Hashtable item in ExecuteSqlStatementForIds(nhSession, "Select ID, DatabaseUserId from [USER] Where ", "ID in ({0})", elementIds))
			{
				long id = Convert.ToInt64(item["ID"]);
				long databaseUserId = Convert.ToInt64(item["DatabaseUserId"]);

				result.Add(id, databaseUserId);
			}

			return result;
		}

		private Dictionary<long, string> QueryDatabaseUserNames(ISession nhSession, IEnumerable<long> elementIds)
		{
			Dictionary<long, string> result = new Dictionary<long, string>();
			foreach (Hashtable item in ExecuteSqlStatementForIds(nhSession, "Select DatabaseUserID, Login, FullName from [DatabaseUser] Where", "DatabaseUserID in ({0})", elementIds))
			{
				long id = Convert.ToInt64(item["DatabaseUserID"]);
				string login = item["Login"].ToString();
				string fullName = item["FullName"].ToString();

				// Same name rule as for project users: FullName unless it is empty or whitespace,
				// then Login.
				result.Add(id, string.IsNullOrWhiteSpace(fullName) ? login : fullName);
			}

			return result;
		}

		/// <summary>
		/// Returns empty tables for every revision-point request.
		/// </summary>
		public override void GetPropertyValuesByKey(
			ISession nhSession,
			long revisionPointId,
			IEnumerable<Hashtable> mainQueryResult,
			string idResultAlias,
			string hierarchicalOwnerIdResultAlias,
			List<string> ids,
			out Hashtable propertyIdsByKey,
			out Hashtable propertyValuesByKey,
			out Hashtable additionalObservedEntityIds)
		{
			additionalObservedEntityIds = new Hashtable();
			propertyIdsByKey = new Hashtable();
			propertyValuesByKey = new Hashtable();
		}
		#endregion
	}

	/// <summary>
	/// Resolves a project's source template name by trying three queries in priority order. Once
	/// one query returns a name for a project, the later queries no longer ask for that project.
	/// </summary>
	public class ProjectSourceTemplateName : CalculatedQueryProperty<Project>
	{
		private static readonly string IdColumnAlias = "Id";
		private static readonly string ValueColumnAlias = "Value";

		/// <summary>
		/// Static initializers run in textual order, so the column alias fields must stay declared
		/// above these query fields.
		/// </summary>
		private static readonly string SourceTemplateAndRevisionQuery = InitSourceTemplateAndRevisionQuery();
		private static readonly string SourceTemplateQuery = InitSourceTemplateQuery();
		private static readonly string OuidQuery = InitOuidQuery();

		/// <summary>
		/// The alias p is the outer Project in all three queries, so this condition fits each of
		/// them.
		/// </summary>
		private static readonly string QueryWhereClauseCondition = "p.[ID] IN ({0})";

		/// <summary>
		/// First choice: the name stored in the IElementRevision whose Uuid equals
		/// SOURCETEMPLATEUUID, reached through the ProjectRevision at the source template's
		/// revision point. It applies only when that point is set and the revision's ProjectKind
		/// equals TemplateProjectValue.
		/// </summary>
		private static string InitSourceTemplateAndRevisionQuery()
		{
			var sb = new StringBuilder();
			sb.AppendLine("SELECT p.[ID] AS [" + IdColumnAlias + "], pe_rev.[Name] AS [" + ValueColumnAlias + "]");
			sb.AppendLine("FROM [Project] p");
			sb.AppendLine("JOIN [IElement] pe ON pe.[IElementID] = p.ID");
			sb.AppendLine("JOIN [RevisionPoint] rp ON rp.[RevisionPointID] = p.[SOURCETEMPLATEREVISIONPOINTID]");
			sb.AppendLine("JOIN [ProjectRevision] p_rev ON p_rev.[ProjectRevisionPointID] = rp.[RevisionPointID]");
			sb.AppendLine("JOIN [IElementRevision] pe_rev ON pe_rev.[IElementRevisionID] = p_rev.[ProjectRevisionID] AND pe_rev.[Uuid] = p.[SOURCETEMPLATEUUID]");

			sb.Append("WHERE");
			sb.Append(string.Format(" p_rev.[{0}] = {1}", "ProjectKind", SourceTemplateRevisionCalculatedPropertyBase.TemplateProjectValue));
			sb.Append(" AND p.[SourceTemplateRevisionPointId] IS NOT NULL");
			// {0} receives an already parenthesized OR list, so the result is doubly
			// parenthesized, which is harmless.
			sb.AppendLine(" AND ({0})");

			return sb.ToString();
		}

		/// <summary>
		/// Second choice: the current name of the live element whose Uuid equals
		/// SOURCETEMPLATEUUID, provided its Project row has the template ProjectKind.
		/// </summary>
		private static string InitSourceTemplateQuery()
		{
			var sb = new StringBuilder();
			sb.AppendLine("SELECT p.[ID] AS [" + IdColumnAlias + "], pe_src.[Name] AS [" + ValueColumnAlias + "]");
			sb.AppendLine("FROM [Project] p");
			sb.AppendLine("INNER JOIN [IElement] pe_src ON pe_src.[Uuid] = p.[SOURCETEMPLATEUUID]");
			sb.AppendLine("INNER JOIN [Project] p_src ON p_src.[ID] = pe_src.[IElementID]");

			sb.Append("WHERE");
			sb.Append(string.Format(" p_src.[{0}] = {1}", "ProjectKind", SourceTemplateRevisionCalculatedPropertyBase.TemplateProjectValue));
			sb.AppendLine(" AND ({0})");

			return sb.ToString();
		}

		/// <summary>
		/// Third choice: follows the project's own element's Ouid to another element and uses that
		/// element's name if its Project has the template ProjectKind.
		/// </summary>
		private static string InitOuidQuery()
		{
			var sb = new StringBuilder();
			sb.AppendLine("SELECT p.[ID] AS [" + IdColumnAlias + "], pe_src.[Name] AS [" + ValueColumnAlias + "]");
			sb.AppendLine("FROM [Project] p");
			sb.AppendLine("INNER JOIN [IElement] pe ON pe.[IElementID] = p.[ID]");
			sb.AppendLine("INNER JOIN [IElement] pe_src ON pe_src.[Uuid] = pe.[Ouid]");
			sb.AppendLine("INNER JOIN [Project] p_src ON p_src.[ID] = pe_src.[IElementID]");

			sb.Append("WHERE");
			sb.Append(string.Format(" p_src.[{0}] = {1}", "ProjectKind", SourceTemplateRevisionCalculatedPropertyBase.TemplateProjectValue));
			sb.AppendLine(" AND ({0})");

			return sb.ToString();
		}

		public override System.Type PropertyType
		{
			get { return typeof(string); }
		}

		public override PropertyTypeKind PropertyTypeKind
		{
			get { return PropertyTypeKind.Text; }
		}

		/// <summary>
		/// Consumes the caller's ids list in batches of up to 3000. Like the other classes, it
		/// seeds empty values, uses each id as its own id, and throws on duplicate ids.
		/// </summary>
		public override void GetPropertyValuesByKey(ISession nhSession, IEnumerable<Hashtable> mainQueryResult, string idResultAlias, string hierarchicalOwnerIdResultAlias, List<string> ids,
			out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			if (ids.Count == 0)
			{
				propertyIdsByKey = new Hashtable();
				propertyValuesByKey = new Hashtable();
				additionalObservedEntityIds = new Hashtable();
				return;
			}

			additionalObservedEntityIds = new Hashtable();
			propertyValuesByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)string.Empty));
			propertyIdsByKey = new Hashtable(ids.ToDictionary(id => id, id => (object)id));

			while (ids.Count > 0)
			{
				// 3000 matches the at most three clauses of 1000 ids that ExecuteQuery builds. In
				// a larger batch, ids past 3000 would never be queried.
				int iterationSize = Math.Min(3000, ids.Count);
				List<string> iterationIds = ids.GetRange(0, iterationSize);
				ids.RemoveRange(0, iterationSize);

				// The three calls share iterationIds, and ProcessResults removes each resolved id
				// from it. For example, if the first query resolves 2500 of 3000 ids, the second
				// asks only for the other 500.
				this.ExecuteQuery(nhSession, ProjectSourceTemplateName.SourceTemplateAndRevisionQuery, iterationIds, propertyValuesByKey);
				this.ExecuteQuery(nhSession, ProjectSourceTemplateName.SourceTemplateQuery, iterationIds, propertyValuesByKey);
				this.ExecuteQuery(nhSession, ProjectSourceTemplateName.OuidQuery, iterationIds, propertyValuesByKey);
			}
		}

		/// <summary>
		/// Does nothing when every id in the batch is already resolved, so no query with an empty
		/// IN list is sent.
		/// </summary>
		private void ExecuteQuery(ISession nhSession, string queryString, List<string> iterationIds, Hashtable propertyValuesByKey)
		{
			if (iterationIds.Count <= 0)
			{
				return;
			}

			// Builds the clauses from a copy, because iterationIds shrinks while the results are
			// processed and must keep the unresolved ids for the next query.
			List<string> ids = iterationIds.ToList();
			List<string> conditionClauses = new List<string>();
			for (int i = 0; i < 3; i++)
			{
				if (ids.Count > 0)
				{
					int idsCountForClause = Math.Min(1000, ids.Count);
					conditionClauses.Add(string.Format(QueryWhereClauseCondition,
						string.Join(", ", ids.GetRange(0, idsCountForClause).Select(id => long.Parse(id)))));
					ids.RemoveRange(0, idsCountForClause);
				}
			}

			string wherePart = "(" + string.Join(" OR ", conditionClauses) + ")";

			string query = string.Format(queryString, wherePart);

			var resultTable = nhSession.CreateSQLQuery(query).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();
			foreach (Hashtable row in resultTable)
			{
				this.ProcessResults(row, propertyValuesByKey, iterationIds);
			}
		}

		/// <summary>
		/// Revision-point lookups return empty tables for this property.
		/// </summary>
		public override void GetPropertyValuesByKey(ISession nhSession, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, string idResultAlias,
			string hierarchicalOwnerIdResultAlias, List<string> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			additionalObservedEntityIds = new Hashtable();
			propertyIdsByKey = new Hashtable();
			propertyValuesByKey = new Hashtable();
		}

		/// <summary>
		/// Removing the id from iterationIds means later, lower-priority queries skip it. If
		/// several rows arrive for one id in the same query, the last one processed wins. The 'as
		/// string' yields null, not an empty string, when the name is not a string.
		/// </summary>
		private void ProcessResults(Hashtable row, Hashtable propertyValuesByKey, List<string> iterationIds)
		{
			string id = row[ProjectSourceTemplateName.IdColumnAlias].ToString();
			iterationIds.Remove(id);
			propertyValuesByKey[id] = row[ProjectSourceTemplateName.ValueColumnAlias] as string;
		}
	}
}
