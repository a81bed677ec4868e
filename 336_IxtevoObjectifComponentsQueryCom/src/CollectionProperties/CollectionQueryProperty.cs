/*
 * Reads the relationships of one stereotype that link a set of context elements to other elements,
 * and reports the ids and names of the far-side elements for each context element. IsSourceOfRship
 * picks the direction: when true, context ids are matched on ClientElementID and the far side is
 * the server element; otherwise the reverse. When the far side's stereotype is the session's
 * global ProjectUser stereotype, the far side is resolved through PROJECTUSER and USER to
 * DatabaseUser, so ids are database user ids and names are full names. One overload reads current
 * tables and the other reads revision tables as of a revision point. GetWhereFilterFragment builds
 * a matching EXISTS condition so a main query can be filtered by the same far-side ids.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using NHibernate;
using NHibernate.Transform;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Entities = Ixtevo.Objectif.Components.EntityComponent.Entities;
using RiaFramework = Ixtevo.RiaFramework;
using Ixtevo.RiaFramework.RiaServiceInterface;

namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.CollectionProperties
{
	public class CollectionQueryProperty : ICollectionQueryProperty
	{
		/// <summary>
		/// This clause is appended to the revision queries, with {0} as the revision point and {1}
		/// as the same OR'd IN blocks. For the relationship, project user, user and database user,
		/// it keeps only the row whose revision point is the highest one at or below {0`}`, which
		/// is each record's state as of that point.
		/// </summary>
		private const string ADDITIONAL_PROJECTUSER_WHERE_STATEMENT = @" AND depRshipRevision.IDependsRelationshipRevisionPointID IN (SELECT MAX(sub.IDependsRelationshipRevisionPointID) FROM IDependsRelationshipRevision sub WHERE {1} AND sub.IDependsRelationshipRevisionPointID <= {0} AND sub.IDependsRelationshipID = depRshipRevision.IDependsRelationshipID GROUP BY sub.IDependsRelationshipID) AND elemRev.RevisionKind <> -1 AND pUserRev.ProjectUserRevisionPointID IN (SELECT MAX(sub.ProjectUserRevisionPointID) FROM ProjectUserRevision sub WHERE sub.ProjectUserRevisionPointID <= {0} AND sub.ProjectUserID = pUserRev.ProjectUserID GROUP BY sub.ProjectUserID) AND orgUserRev.UserRevisionPointID IN (SELECT MAX(sub.UserRevisionPointID) FROM UserRevision sub WHERE sub.UserRevisionPointID <= {0} AND sub.UserID = orgUserRev.UserID GROUP BY sub.UserID) AND dbUserRev.DatabaseUserRevisionPointID IN (SELECT MAX(sub.DatabaseUserRevisionPointID) FROM DatabaseUserRevision sub WHERE sub.DatabaseUserRevisionPointID <= {0} AND sub.DatabaseUserID = dbUserRev.DatabaseUserID GROUP BY sub.DatabaseUserID)";
		/// <summary>
		/// This matches the project-user clause up to the relationship filter. The
		/// latest-at-or-before-{0} rule is then applied to the far-side element revision instead of
		/// to the user chain.
		/// </summary>
		private const string ADDITIONAL_ELEMENT_WHERE_STATEMENT = @" AND depRshipRevision.IDependsRelationshipRevisionPointID IN (SELECT MAX(sub.IDependsRelationshipRevisionPointID) FROM IDependsRelationshipRevision sub WHERE {1} AND sub.IDependsRelationshipRevisionPointID <= {0} AND sub.IDependsRelationshipID = depRshipRevision.IDependsRelationshipID GROUP BY sub.IDependsRelationshipID) AND elemRev.RevisionKind <> -1 AND targetElementRevision.IElementRevisionPointID IN (SELECT MAX(sub.IElementRevisionPointID) FROM IElementRevision sub WHERE sub.IElementRevisionPointID <= {0} AND sub.IElementID = targetElementRevision.IElementID GROUP BY sub.IElementID) ";

		#region Public properties

		public Type ContextType { get; set; }
		public IStereoType ContextStereoType { get; set; }
		public String CollectionName { get; set; }
		public Type RshipType { get; set; }
		public Type GenericPropertyTargetType { get; set; }
		/// <summary>
		/// Stereotype whose relationships are read; when it is null, every method returns empty
		/// results without querying.
		/// </summary>
		public IStereoType RshipStereoType { get; set; }
		/// <summary>
		/// True when the context elements are the clients of the relationships, so the far side is
		/// the server element. False reverses both the matched column and the joined side.
		/// </summary>
		public Boolean IsSourceOfRship { get; set; }

		#endregion

		#region Public methods
		public void GetPropertyValuesByKey(RiaSession session, IEnumerable<Hashtable> mainQueryResult, List<String> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			propertyValuesByKey = new Hashtable();
			propertyIdsByKey = new Hashtable();
			additionalObservedEntityIds = new Hashtable();

			var nhSession = session.GetNHibernateSession();

			// Returning here leaves the output tables empty and the caller's id list untouched.
			if (RshipStereoType == null)
			{
				return;
			}

			var sqlQueryBase = String.Empty;
			if (IsSourceOfRship)
			{
				// The far-side targets are project users, so names and ids come from DatabaseUser
				// and the output ids are DatabaseUserID values, the same kind
				// GetWhereFilterFragment expects.
				if (RshipStereoType.RshipTargetStereotype == session.GetGlobalStereoTypeByType(typeof(ProjectUser)))
				{
					sqlQueryBase = string.Format(
						@"SELECT IDependsRelationship.ClientElementID, DatabaseUser.FullName as Name, DatabaseUser.DatabaseUserID as Id FROM IDependsRelationship INNER JOIN IElement as RshipElement on IDependsRelationshipID = RshipElement.IElementID INNER JOIN PROJECTUSER on IDependsRelationship.ServerElementID = PROJECTUSER.ID INNER JOIN [USER] on PROJECTUSER.[USER] = [USER].ID INNER JOIN DatabaseUser on DatabaseUser.DatabaseUserID = [USER].DatabaseUserID WHERE RshipElement.EntityTypeName = 'ArtifactRelationship' AND RshipElement.StereoTypeID = {0} ",
						RshipStereoType.Id);
				}
				else
				{
					sqlQueryBase = String.Format(
						@"SELECT IDependsRelationship.ClientElementID, TargetElement.Name, TargetElement.IElementID as Id FROM IDependsRelationship INNER JOIN IElement as RshipElement on IDependsRelationshipID = RshipElement.IElementID INNER JOIN IElement as TargetElement on IDependsRelationship.ServerElementID = TargetElement.IElementID WHERE RshipElement.EntityTypeName = 'ArtifactRelationship' AND RshipElement.StereoTypeID = {0} ",
						RshipStereoType.Id);
				}
			}
			else
			{
				if (RshipStereoType.RshipSourceStereoType == session.GetGlobalStereoTypeByType(typeof(ProjectUser)))
				{
					sqlQueryBase = String.Format(
						@"SELECT IDependsRelationship.ServerElementID, DatabaseUser.FullName as Name, DatabaseUser.DatabaseUserID as Id FROM IDependsRelationship INNER JOIN IElement as RshipElement on IDependsRelationshipID = RshipElement.IElementID INNER JOIN PROJECTUSER on IDependsRelationship.ClientElementID = PROJECTUSER.ID INNER JOIN [USER] on PROJECTUSER.[USER] = [USER].ID INNER JOIN DatabaseUser on DatabaseUser.DatabaseUserID = [USER].DatabaseUserID WHERE RshipElement.EntityTypeName = 'ArtifactRelationship' AND RshipElement.StereoTypeID = {0} ",
						RshipStereoType.Id);
				}
				else
				{
					sqlQueryBase = String.Format(
						@"SELECT IDependsRelationship.ServerElementID, SourceElement.Name, SourceElement.IElementID as Id FROM IDependsRelationship INNER JOIN IElement as RshipElement on IDependsRelationshipID = RshipElement.IElementID INNER JOIN IElement as SourceElement on IDependsRelationship.ClientElementID = SourceElement.IElementID WHERE RshipElement.EntityTypeName = 'ArtifactRelationship' AND RshipElement.StereoTypeID = {0} ",
						RshipStereoType.Id);
				}
			}

			// These hold far-side ids and names per context element id, in query row order. An
			// element with no matching relationship never gets a key, so it is absent from both
			// outputs.
			var idsDictionary = new Dictionary<string, List<string>>();
			var valuesDictionary = new Dictionary<string, List<string>>();
			var concatenationSeparator = ", ";

			// This loop consumes the caller's list in passes of up to three IN blocks of at most
			// 1000 ids each, OR'd into one query. For example, 3500 ids give one query for 3000
			// ids and then one for 500.
			while (ids.Count > 0)
			{
				var whereStatements = new List<string>();
				for (var i = 0; i < 3; i++)
				{
					if (ids.Count > 0)
					{
						var constMaximumNumberOfIdsInWhereStatement = Math.Min(1000, ids.Count);

						// Context ids are matched on the context side's column, which is the same
						// column the select reads back as the row key.
						if (IsSourceOfRship)
						{
							whereStatements.Add(
							   string.Format(
									   "ClientElementID in ({0})", String.Join(", ", ids.GetRange(0, constMaximumNumberOfIdsInWhereStatement))));
						}
						else {
							whereStatements.Add(
							   string.Format(
									   "ServerElementID in ({0})", String.Join(", ", ids.GetRange(0, constMaximumNumberOfIdsInWhereStatement))));
						}
						ids.RemoveRange(0, constMaximumNumberOfIdsInWhereStatement);
					}
				}
				// The base query already ends inside a WHERE clause with a trailing space, so the
				// batch condition is appended with AND.
				var sqlQuery = string.Format("{0} AND ({1})", sqlQueryBase, string.Join(" OR ", whereStatements));

				foreach (
					var hashtable in
						nhSession.CreateSQLQuery(sqlQuery).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().
							Cast<Hashtable>())
				{
					// When IsSourceOfRship is false this holds the server element id. Either way,
					// the output key is the database's text form of the context element id.
					var clientElementId = IsSourceOfRship ? hashtable["ClientElementID"].ToString() : hashtable["ServerElementID"].ToString();
					if (!idsDictionary.TryGetValue(clientElementId, out List<String> idList)) {
						idList = new List<String>();
						idsDictionary.Add(clientElementId, idList);
					}
					// Each relationship row adds one far-side id and one name, so repeated rows
					// give repeated entries.
					idList.Add(hashtable["Id"].ToString());

					if (!valuesDictionary.TryGetValue(clientElementId, out List<String> valueList)) {
						valueList = new List<String>();
						valuesDictionary.Add(clientElementId, valueList);
					}
					valueList.Add(hashtable["Name"].ToString());
				}
			}


			// Only the name lists are sorted, in place with the default string comparer. Id lists
			// keep row order, so the nth id need not belong to the nth name.
			valuesDictionary.ForEach(kvp => kvp.Value.Sort());

			// For example, element 42 with rows (7, Beta) and (3, Alpha) gives values["42"] =
			// "Alpha, Beta" and ids["42"] = "7,3". Names are joined with ", " and ids with "," and
			// no space.
			propertyValuesByKey =
				new Hashtable(
					valuesDictionary.ToDictionary(
						kvp => kvp.Key,
						kvp => string.Join(concatenationSeparator, kvp.Value)));

			propertyIdsByKey = new Hashtable(
					idsDictionary.ToDictionary(
						kvp => kvp.Key,
						kvp => string.Join(",", kvp.Value)));
		}

		/// <summary>
		/// Revision-point counterpart of the first overload. It makes the same direction and
		/// ProjectUser choices but queries the revision tables, and appends the matching
		/// latest-revision clause to each batched query.
		/// </summary>
		public void GetPropertyValuesByKey(RiaSession session, long revisionPointId, IEnumerable<Hashtable> mainQueryResult, List<String> ids, out Hashtable propertyIdsByKey, out Hashtable propertyValuesByKey, out Hashtable additionalObservedEntityIds)
		{
			propertyValuesByKey = new Hashtable();
			propertyIdsByKey = new Hashtable();
			additionalObservedEntityIds = new Hashtable();

			var nhSession = session.GetNHibernateSession();

			if (RshipStereoType == null) {
				return;
			}

			string sqlQueryBase = string.Empty;
			// This is chosen together with the base query because the clause refers to aliases
			// that only that base query defines: pUserRev, orgUserRev and dbUserRev, or
			// targetElementRevision.
			string additionalWhereStatement;

			if (IsSourceOfRship)
			{
				if (RshipStereoType.RshipTargetStereotype == session.GetGlobalStereoTypeByType(typeof(ProjectUser)))
				{
					sqlQueryBase = string.Format(
						@"SELECT depRshipRevision.ClientElementID, dbUserRev.FullName as Name, dbUserRev.DatabaseUserID as Id FROM IDependsRelationshipRevision as depRshipRevision INNER JOIN IElementRevision as elemRev on IDependsRelationshipID = elemRev.IElementID INNER JOIN ProjectUserRevision as pUserRev on depRshipRevision.ServerElementID = pUserRev.ProjectUserID INNER JOIN UserRevision as orgUserRev on pUserRev.[USER] = orgUserRev.UserID INNER JOIN DatabaseUserRevision as dbUserRev on dbUserRev.DatabaseUserID = orgUserRev.DatabaseUserID WHERE elemRev.EntityTypeName = 'ArtifactRelationship' AND elemRev.StereoTypeID = {0} ",
						RshipStereoType.Id);
					additionalWhereStatement = ADDITIONAL_PROJECTUSER_WHERE_STATEMENT;
				}
				else
				{
					sqlQueryBase = string.Format(
						@"SELECT depRshipRevision.ClientElementID, targetElementRevision.Name, targetElementRevision.IElementID as Id FROM IDependsRelationshipRevision as depRshipRevision INNER JOIN IElementRevision as elemRev on IDependsRelationshipID = elemRev.IElementID INNER JOIN IElementRevision as targetElementRevision on depRshipRevision.ServerElementID = targetElementRevision.IElementID WHERE elemRev.EntityTypeName = 'ArtifactRelationship' AND elemRev.StereoTypeID = {0} ",
						RshipStereoType.Id);
					additionalWhereStatement = ADDITIONAL_ELEMENT_WHERE_STATEMENT;
				}
			}
			else
			{
				if (RshipStereoType.RshipSourceStereoType == session.GetGlobalStereoTypeByType(typeof(ProjectUser)))
				{
					sqlQueryBase = String.Format(
						@"SELECT depRshipRevision.ServerElementID, dbUserRev.FullName as Name, dbUserRev.DatabaseUserID as Id FROM IDependsRelationshipRevision as depRshipRevision INNER JOIN IElementRevision as elemRev on IDependsRelationshipID = elemRev.IElementID INNER JOIN ProjectUserRevision as pUserRev on depRshipRevision.ClientElementID = pUserRev.ProjectUserID INNER JOIN UserRevision as orgUserRev on pUserRev.[USER] = orgUserRev.UserID INNER JOIN DatabaseUserRevision as dbUserRev on dbUserRev.DatabaseUserID = orgUserRev.DatabaseUserID WHERE elemRev.EntityTypeName = 'ArtifactRelationship' AND elemRev.StereoTypeID = {0} ",
						RshipStereoType.Id);
					additionalWhereStatement = ADDITIONAL_PROJECTUSER_WHERE_STATEMENT;
				}
				else
				{
					// Here the alias targetElementRevision names the source-side element, which
					// lets ADDITIONAL_ELEMENT_WHERE_STATEMENT apply unchanged in both directions.
					sqlQueryBase = String.Format(
						@"SELECT depRshipRevision.ServerElementID, targetElementRevision.Name, targetElementRevision.IElementID as Id FROM IDependsRelationshipRevision as depRshipRevision INNER JOIN IElementRevision as elemRev on IDependsRelationshipID = elemRev.IElementID INNER JOIN IElementRevision as targetElementRevision on depRshipRevision.ClientElementID = targetElementRevision.IElementID WHERE elemRev.EntityTypeName = 'ArtifactRelationship' AND elemRev.StereoTypeID = {0} ",
						RshipStereoType.Id);
					additionalWhereStatement = ADDITIONAL_ELEMENT_WHERE_STATEMENT;
				}
			}

			var idsDictionary = new Dictionary<string, List<string>>();
			var valuesDictionary = new Dictionary<string, List<string>>();
			var concatenationSeparator = ", ";

			while (ids.Count > 0)
			{
				var whereStatements = new List<string>();

				for (var i = 0; i < 3; i++)
				{
					if (ids.Count > 0)
					{
						var constMaximumNumberOfIdsInWhereStatement = Math.Min(1000, ids.Count);

						if (IsSourceOfRship)
						{
							whereStatements.Add(
							   string.Format(
									   "ClientElementID in ({0})", String.Join(", ", ids.GetRange(0, constMaximumNumberOfIdsInWhereStatement))));
						}
						else {
							whereStatements.Add(
							   string.Format(
									   "ServerElementID in ({0})", String.Join(", ", ids.GetRange(0, constMaximumNumberOfIdsInWhereStatement))));
						}
						ids.RemoveRange(0, constMaximumNumberOfIdsInWhereStatement);
					}
				}
				var sqlQuery = string.Format("{0} AND ({1})", sqlQueryBase, string.Join(" OR ", whereStatements));
				// The IN blocks are passed a second time as {1} so the relationship revision
				// subquery is limited to the same ids. revisionPointId fills {0} in every
				// subquery.
				sqlQuery += string.Format(additionalWhereStatement, revisionPointId, string.Join(" OR ", whereStatements));

				foreach (var hashtable in nhSession.CreateSQLQuery(sqlQuery).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>())
				{
					var portKey = IsSourceOfRship ? hashtable["ClientElementID"].ToString() : hashtable["ServerElementID"].ToString();
					if (!idsDictionary.TryGetValue(portKey, out List<String> idList))
					{
						idList = new List<String>();
						idsDictionary.Add(portKey, idList);
					}
					idList.Add(hashtable["Id"].ToString());

					if (!valuesDictionary.TryGetValue(portKey, out List<String> valueList))
					{
						valueList = new List<String>();
						valuesDictionary.Add(portKey, valueList);
					}
					valueList.Add(hashtable["Name"].ToString());
				}
			}

			valuesDictionary.ForEach(kvp => kvp.Value.Sort());

			propertyValuesByKey =
				new Hashtable(
					valuesDictionary.ToDictionary(
						kvp => kvp.Key,
						kvp => string.Join(concatenationSeparator, kvp.Value)));

			propertyIdsByKey = new Hashtable(
				idsDictionary.ToDictionary(
					kvp => kvp.Key,
					kvp => string.Join(",", kvp.Value)));

		}

		/// <summary>
		/// Returns a SQL condition that holds for an outer row whose identifierField value is the
		/// context element of at least one relationship of this stereotype with its far side in
		/// ids. identifierField is inserted verbatim as the outer column expression. For
		/// project-user far sides, ids are compared with [USER].DatabaseUserID, matching the ids
		/// GetPropertyValuesByKey reports.
		/// </summary>
		public string GetWhereFilterFragment(RiaSession session, string identifierField, IEnumerable<string> ids)
		{
			// An empty string means no filter condition is produced.
			if (RshipStereoType == null) {
				return string.Empty;
			}

			// The ids are parsed before the direction is chosen, so a non-numeric id throws in
			// every branch.
			var idList = JoinNumericIds(ids);

			if (IsSourceOfRship)
			{
				if (RshipStereoType.RshipTargetStereotype == session.GetGlobalStereoTypeByType(typeof(ProjectUser)))
				{
					return string.Format("(Exists (SELECT * FROM IDependsRelationship INNER JOIN IElement as RshipElement on IDependsRelationshipID = RshipElement.IElementID INNER JOIN PROJECTUSER on IDependsRelationship.ServerElementID = PROJECTUSER.ID INNER JOIN [USER] on PROJECTUSER.[USER] = [USER].ID WHERE IDependsRelationship.ClientElementID = {0} AND RshipElement.EntityTypeName = 'ArtifactRelationship' AND RshipElement.StereoTypeID = {1} AND [USER].DatabaseUserID in ({2}))) ", identifierField, RshipStereoType.Id, idList);
				}
				return string.Format("(Exists (SELECT * FROM IDependsRelationship INNER JOIN IElement as RshipElement on IDependsRelationshipID = RshipElement.IElementID INNER JOIN IElement as TargetElement on IDependsRelationship.ServerElementID = TargetElement.IElementID WHERE IDependsRelationship.ClientElementID = {0} AND RshipElement.EntityTypeName = 'ArtifactRelationship' AND RshipElement.StereoTypeID = {1} AND TargetElement.IElementID in ({2}))) ", identifierField, RshipStereoType.Id, idList);
			}
			if (RshipStereoType.RshipSourceStereoType == session.GetGlobalStereoTypeByType(typeof(ProjectUser)))
			{
				return  string.Format("(Exists (SELECT * FROM IDependsRelationship INNER JOIN IElement as RshipElement on IDependsRelationshipID = RshipElement.IElementID INNER JOIN PROJECTUSER on IDependsRelationship.ClientElementID = PROJECTUSER.ID INNER JOIN [USER] on PROJECTUSER.[USER] = [USER].ID WHERE IDependsRelationship.ServerElementID = {0} AND RshipElement.EntityTypeName = 'ArtifactRelationship' AND RshipElement.StereoTypeID = {1} AND [USER].DatabaseUserID in ({2}))) ", identifierField, RshipStereoType.Id, idList);
			}
			return string.Format("(Exists (SELECT * FROM IDependsRelationship INNER JOIN IElement as RshipElement on IDependsRelationshipID = RshipElement.IElementID INNER JOIN IElement as SourceElement on IDependsRelationship.ClientElementID = SourceElement.IElementID WHERE IDependsRelationship.ServerElementID = {0} AND RshipElement.EntityTypeName = 'ArtifactRelationship' AND RshipElement.StereoTypeID = {1} AND SourceElement.IElementID in ({2}))) ", identifierField, RshipStereoType.Id, idList);
		}
		#endregion

		#region Private methods
		/// <summary>
		/// Each id is parsed as a 64-bit integer and written back in invariant form, so " 007"
		/// becomes "7" and "-5" stays "-5". Text that is not an integer throws FormatException, and
		/// a value outside the long range throws OverflowException. The results are joined with ","
		/// and no spaces.
		/// </summary>
		private static string JoinNumericIds(IEnumerable<string> ids)
		{
			return string.Join(",", ids.Select(id => long.Parse(id, NumberStyles.Integer, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture)));
		}
		#endregion
	}
}
