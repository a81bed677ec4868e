/*
 * Builds requirement trees with progress figures (current state, planned workload, fixed flag,
 * realized flag) for a project, a package or an activity, by running raw SQL through NHibernate
 * and linking the rows in memory. Each entry point first loads the requirements directly in scope.
 * It then loads the project's contains-relationships and keeps those reachable from the loaded
 * set. Missing child requirements are fetched through a temporary id table, parent and child lists
 * are wired up, and only the roots are returned. FinalStateStereotype is static state shared by
 * all calls: it is looked up by name when still null and its Id decides IsRealized. The activity
 * variant also attaches backlog rows to activities, drops two-way refinements by activity depth
 * and marks agile parents.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using log4net;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Utils;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementServices.Helper
{
	/// <summary>
	/// Stateless apart from FinalStateStereotype; every entry point repeats the same load, extend,
	/// link and return-roots sequence over its own local list.
	/// </summary>
	public static class HierarchicalRequirementQuery
	{
		public const bool USE_DERIVED_REQ_RSHIP = false;

		/// <summary>
		/// Set lazily by each entry point from the session it receives, and then reused by every
		/// later call whatever its session. Its Id is inserted into the SQL, so the query builders
		/// must not run before it is set.
		/// </summary>
		public static IStereoType FinalStateStereotype { get; set; }

		private static readonly ILog _logger = LogManager.GetLogger(typeof(HierarchicalRequirementQuery));

		/// <summary>
		/// Picks the overload by the runtime type of contextElement. Activity is tested first, then
		/// IPackage, and anything else is cast to Project.
		/// </summary>
		public static IEnumerable<HierarchicalRequirementProgressData> QueryHierarchicalRequirementData(
			RiaSession session, Project project, IElement contextElement)
		{
			var contextActivity = contextElement as Activity;
			if (contextActivity != null)
			{
				return QueryHierarchicalRequirementData(session, contextActivity);
			}
			var contextPackage = contextElement as IPackage;
			if (contextPackage != null)
			{
				return QueryHierarchicalRequirementData(session, contextPackage);
			}
			var contextProject = contextElement as Project;
			return QueryHierarchicalRequirementData(session, contextProject);
		}

		/// <summary>
		/// Returns only root nodes; the rest of the tree is reachable through ChildRequirements.
		/// </summary>
		public static IEnumerable<HierarchicalRequirementProgressData> QueryHierarchicalRequirementData(
			RiaSession session, Project project)
		{
			// first create a list of all requirements relevant to the project, with directly 
			// scheduled requirements in case of Backlog. Missing requirements will be queried with the list of relationships.
			ISession nhibernateSession = session.GetNHibernateSession();
			List<HierarchicalRequirementProgressData> requirementData = new List<HierarchicalRequirementProgressData>();
			if (FinalStateStereotype == null)
			{
				FinalStateStereotype = session.GetGlobalStereoTypeByName("FinalState");
			}

			// Backlog requirements AND refinements are requested separately
			var queryString = GetBacklogRequirementsQueryString(FinalStateStereotype.Id, project);
			
			// AliasToEntityMapResultTransformer turns each row into a Hashtable keyed by the
			// column aliases. CalculateRequirementProgressData reads values by exactly these
			// aliases.
			var query = nhibernateSession.CreateSQLQuery(queryString).SetResultTransformer(
				new AliasToEntityMapResultTransformer());
			var temp = query.List().Cast<Hashtable>();
			requirementData.AddRange(
				CalculateRequirementProgressData(temp).Where(
					cur => requirementData.All(existing => existing.RequirementId != cur.RequirementId)));
			
			// Refinement contains-relationships
			var relationshipPairs = GetRelationshipsInHierarchy(QueryAllRelevantRefinesRelationships(nhibernateSession, project), requirementData).ToList();
			// Child ids may already be in requirementData. Such rows come back from the second
			// query but are filtered out before they are added.
			var requirementIds = relationshipPairs.Select(cur => cur.ChildRequirementId).Distinct().ToList();

			// With no reachable pairs there is nothing to fetch, so the temp-table round trip is
			// skipped.
			if (requirementIds.Any())
			{
				var createTableQueryString = CreateTempTable(requirementIds.Select(cur => cur.ToString()), "requirementIdsTable");

				// Query requirement and activity refinements
				var queryStringRequirements = GetRequirementDataQueryString(FinalStateStereotype.Id);

				// Creation, insert, select and drop go out as one batch, so the #table exists in
				// the same SQL session when the SELECT reads it.
				var trueWholeQeuryString = createTableQueryString + queryStringRequirements;

				query = nhibernateSession.CreateSQLQuery(trueWholeQeuryString).SetResultTransformer(
					new AliasToEntityMapResultTransformer());
				// Adds only ids not yet present, so a requirement already loaded keeps the values
				// from its first row.
				requirementData.AddRange(
					CalculateRequirementProgressData(query.List().Cast<Hashtable>()).Where(
						cur => requirementData.All(existing => existing.RequirementId != cur.RequirementId)));
			}

			// Fill in parent node information
			foreach (var rData in requirementData)
			{
				// Parents are resolved only among loaded entries; a parent id with no loaded row
				// is silently ignored.
				var parentRequirementIds = relationshipPairs.Where(cur => cur.ChildRequirementId == rData.RequirementId).Select(cur => cur.ParentRequirementId).ToList();
				rData.ParentRequirements =
					requirementData.Where(cur => parentRequirementIds.Contains(cur.RequirementId)).ToList();
			}

			// Fill in child node information
			foreach (var rData in requirementData)
			{
				// Children are derived by reverse lookup of ParentRequirements, so this loop must
				// run after every entry's parents are set.
				rData.ChildRequirements = requirementData.Where(cur => cur.ParentRequirements.Contains(rData)).ToList();
			}
			// An entry is a root when none of its parents were loaded. The Where is lazy and
			// evaluates against the final lists.
			return requirementData.Where(cur => !cur.ParentRequirements.Any());
		}

		public static IEnumerable<HierarchicalRequirementProgressData> QueryHierarchicalRequirementData(
			RiaSession session, Activity contextActivity)
		{
			// first create a list of all activity relevant requirements
			ISession nhibernateSession = session.GetNHibernateSession();
			List<HierarchicalRequirementProgressData> requirementData = new List<HierarchicalRequirementProgressData>();
			if (FinalStateStereotype == null)
			{
				FinalStateStereotype = session.GetGlobalStereoTypeByName("FinalState");
			}

			// Selects requirements realized by relationships stored under the context activity's
			// hierarchy, which covers the activity and everything below it. ParentActivityId is
			// the owner of the realize relationship.
			var queryString = GetActivityRealizeRequirementsQueryString(FinalStateStereotype.Id, contextActivity);
			var query = nhibernateSession.CreateSQLQuery(queryString).SetResultTransformer(
				new AliasToEntityMapResultTransformer());
			// No existence filter is needed here because the list is still empty. Duplicate rows
			// per requirement are merged inside CalculateRequirementProgressData.
			requirementData.AddRange(CalculateRequirementProgressData(query.List().Cast<Hashtable>()));

			// fetch refinements leading to Backlog
			{
				// Loads the context activity and all activities whose HierarchicalOwnerId starts
				// with its own. The joined OwnedElements produce repeated root rows, which
				// DistinctRootEntityResultTransformer collapses.
				var criteria = session.GetNHibernateSession().CreateCriteria<Activity>();
				criteria.SetFetchMode("OwnedElements", FetchMode.Join);
				criteria.Add(Restrictions.Like("HierarchicalOwnerId", contextActivity.HierarchicalOwnerId + "%"));
				IList<Activity> possibleBacklogActivities = criteria.SetResultTransformer(
					new DistinctRootEntityResultTransformer()).List<Activity>();
				// Packages realized by any of these activities decide which backlog requirements
				// belong to the activity tree.
				var involvedPackages = possibleBacklogActivities.SelectMany(a => a.ActivityRealizePackageRships).Select(rship => rship.Package).ToList();
				if (involvedPackages.Any())
				{
					var queryStringBacklogRequirements = GetBacklogRequirementsQueryString(FinalStateStereotype.Id, involvedPackages);
					query = nhibernateSession.CreateSQLQuery(queryStringBacklogRequirements).SetResultTransformer(
						new AliasToEntityMapResultTransformer());
					// Materialized as a list because the Hashtables are changed below before
					// conversion.
					var backlogReqHashTables = query.List().Cast<Hashtable>().ToList();

					// Fill in missing ParentActivityIds
					var reversePackages = involvedPackages.OrderByDescending(p => p.HierarchicalOwnerId).ToList();
					foreach (var ht in backlogReqHashTables)
					{
						// HierarchicalOwnerId is the last column of both backlog SELECTs; for
						// reference rows it is the reference's location, not the requirement's.
						var owner = ht["HierarchicalOwnerId"];
						if (owner != null)
						{
							var hierarchicalOwnerId = owner.ToString();
							var owningPackage = reversePackages.FirstOrDefault(
								p => hierarchicalOwnerId.StartsWith(p.HierarchicalOwnerId));
							if (owningPackage != null)
							{
								// The first loaded activity that realizes the owning package
								// receives the requirement. Rows with no match keep no
								// ParentActivityId and later read as 0.
								var activity =
									possibleBacklogActivities.FirstOrDefault(
										a => a.ActivityRealizePackageRships.Any(realize => realize.Package.Id == owningPackage.Id));
								if (activity != null)
								{
									// Written into the row before conversion so that
									// CalculateRequirementProgressData picks it up like an SQL
									// column.
									ht["ParentActivityId"] = activity.Id;
								}
							}
						}
					}

					// Requirements already realized directly by an activity are skipped, so their
					// direct ParentActivityId wins over the backlog assignment.
					requirementData.AddRange(
						CalculateRequirementProgressData(backlogReqHashTables).Where(
							cur => requirementData.All(existing => existing.RequirementId != cur.RequirementId)));
				}
			}

			// Refinement contains-relationships
			var sqlRelevantRelationships = QueryAllRelevantRefinesRelationships(nhibernateSession, contextActivity.Project);
			var relationshipPairs = GetRelationshipsInHierarchy(sqlRelevantRelationships, requirementData).ToList();
			var requirementIds = relationshipPairs.Select(cur => cur.ChildRequirementId).Distinct().ToList();

			if (requirementIds.Any())
			{
				var createTableQueryString = CreateTempTable(requirementIds.Select(cur => cur.ToString()), "requirementIdsTable");

				// Query requirement and activity refinements
				var queryStringRequirements = GetRequirementDataQueryString(FinalStateStereotype.Id);

				var trueWholeQeuryString = createTableQueryString + queryStringRequirements;

				query = nhibernateSession.CreateSQLQuery(trueWholeQeuryString).SetResultTransformer(
					new AliasToEntityMapResultTransformer());
				requirementData.AddRange(
					CalculateRequirementProgressData(query.List().Cast<Hashtable>()).Where(
						cur => requirementData.All(existing => existing.RequirementId != cur.RequirementId)));
			}

			// Filter recursive refinement relationships
			relationshipPairs = RemoveRecursiveRelationships(relationshipPairs, contextActivity, requirementData).ToList();
			// Flat pre-order list of the context activity and its descendants, used only to look
			// up IsAgile.
			var activityData = QueryFlatActivityData(contextActivity);

			// Fill in parent node information
			foreach (var rData in requirementData)
			{
				var parentRequirementIds = relationshipPairs.Where(cur => cur.ChildRequirementId == rData.RequirementId).Select(cur => cur.ParentRequirementId).ToList();
				rData.ParentRequirements =
					requirementData.Where(cur => parentRequirementIds.Contains(cur.RequirementId)).ToList();

				// This is for later, when showing it in the user interface, to
				// restrict deep refinement structures only in agile activities.
				// Especially Backlog is too huge to display as a whole.
				var relatedActivity = activityData.FirstOrDefault(cur => cur.ActivityId == rData.ParentActivityId);
				// Requirements with ParentActivityId 0 or an activity outside the tree get false.
				rData.IsParentActivityAgile = relatedActivity != null && relatedActivity.IsAgile;
			}

			// Fill in child node information
			foreach (var rData in requirementData)
			{
				rData.ChildRequirements = requirementData.Where(cur => cur.ParentRequirements.Contains(rData)).ToList();
			}
			return requirementData.Where(cur => !cur.ParentRequirements.Any());
		}

		/// <summary>
		/// One LIKE per package joined by OR. An empty list would yield an empty condition, which
		/// is why the activity overload checks Any first.
		/// </summary>
		private static string GetBacklogRequirementsQueryString(long finalStateStereotypeId, IEnumerable<IPackage> packages)
		{
			List<IPackage> packagesList = packages.ToList();
			// In '{0}_%' the underscore matches exactly one character, so only elements strictly
			// below the package match, not the package element itself.
			var packageRestrictions =
				string.Join(
					" OR ",
					packagesList.Select(package => string.Format("reqE.HierarchicalOwnerId LIKE '{0}_%'", EscapeSqlLiteral(package.HierarchicalOwnerId))));
			var packageDepRestrictions =
				string.Join(
					" OR ",
					packagesList.Select(package => string.Format("RefElement.HierarchicalOwnerId LIKE '{0}_%'", EscapeSqlLiteral(package.HierarchicalOwnerId))));
			return GetBacklogRequirementsQueryString(finalStateStereotypeId, packageRestrictions, packageDepRestrictions);
		}

		/// <summary>
		/// Same backlog query scoped to everything below the project.
		/// </summary>
		private static string GetBacklogRequirementsQueryString(long finalStateStereotypeId, Project project)
		{
			string packageRestriction = string.Format(
					"reqE.HierarchicalOwnerId LIKE '{0}_%'", EscapeSqlLiteral(project.HierarchicalOwnerId));
			string packageDepRestriction = string.Format(
					"RefElement.HierarchicalOwnerId LIKE '{0}_%'", EscapeSqlLiteral(project.HierarchicalOwnerId));
			return GetBacklogRequirementsQueryString(finalStateStereotypeId, packageRestriction, packageDepRestriction);
		}

		/// <summary>
		/// UNION of requirements owned in scope and requirement references stored in scope, with
		/// each reference resolved to the requirement it points at (ServerElementID). The joins
		/// yield one row per outgoing transition of the current state. A requirement whose current
		/// state has no outgoing transition yields no row, because those joins are INNER.
		/// </summary>
		private static string GetBacklogRequirementsQueryString(long finalStateStereotypeId, string domainElementCondition, string domainDependencyCondition)
		{
			return // 1) Domain Elements
				"SELECT reqE.IElementID 'RequirementId', reqE.CurrentStateId, sE.Name 'CurrentStateName'" +
					GetPlannedWorkloadProperty() + GetIsFixedProperty() + GetIsRealizedProperty(finalStateStereotypeId) + ", reqE.HierarchicalOwnerId " +
					"FROM IDomainElement " +
					"INNER JOIN IElement reqE ON IDomainElementID = IElementID " +
					"LEFT JOIN IDomainElementProperty plannedWorkloadProperty ON plannedWorkloadProperty.DomainElementID = reqE.IElementID AND plannedWorkloadProperty.PropertyName = 'PlannedWorkload' " +
					"LEFT JOIN IDomainElementProperty isFixedProperty ON isFixedProperty.DomainElementID = reqE.IElementID AND isFixedProperty.PropertyName = 'IsFixed' " +
					"INNER JOIN IState s ON s.IStateID = reqE.CurrentStateId " +
					"INNER JOIN IElement sE ON sE.IElementID = s.IStateID " +
					"INNER JOIN IElement curStateE ON curStateE.IElementID = s.IStateID " +
					"INNER JOIN IDependsRelationship outgoingTransitionDR ON outgoingTransitionDR.ClientElementID = curStateE.IElementID " +
					"INNER JOIN IElement targetStateE ON targetStateE.IElementID = outgoingTransitionDR.ServerElementID " +
					"INNER JOIN IStereoType targetStereotype ON targetStereotype.IStereoTypeID = targetStateE.StereoTypeID " +
					"WHERE SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement' AND ("+
						domainElementCondition+") " +
			
					"UNION " +

					// 1) Dependencies
					"SELECT reqE.IElementID 'RequirementId', reqE.CurrentStateId, sE.Name 'CurrentStateName'" +
					GetPlannedWorkloadProperty() + GetIsFixedProperty() + GetIsRealizedProperty(finalStateStereotypeId) + ", RefElement.HierarchicalOwnerId " +
					"FROM IDomainDependency " +
					"INNER JOIN IDependsRelationship ON IDomainDependencyID = IDependsRelationshipID " +
					"INNER JOIN IElement RefElement ON IDependsRelationshipID = RefElement.IElementID " +
					"INNER JOIN IElement reqE ON IDependsRelationship.ServerElementID = reqE.IElementID " +
					"LEFT JOIN IDomainElementProperty plannedWorkloadProperty ON plannedWorkloadProperty.DomainElementID = reqE.IElementID AND plannedWorkloadProperty.PropertyName = 'PlannedWorkload' " +
					"LEFT JOIN IDomainElementProperty isFixedProperty ON isFixedProperty.DomainElementID = reqE.IElementID AND isFixedProperty.PropertyName = 'IsFixed' " +
					"INNER JOIN IState s ON s.IStateID = reqE.CurrentStateId " +
					"INNER JOIN IElement sE ON sE.IElementID = s.IStateID " +
					"INNER JOIN IElement curStateE ON curStateE.IElementID = s.IStateID " +
					"INNER JOIN IDependsRelationship outgoingTransitionDR ON outgoingTransitionDR.ClientElementID = curStateE.IElementID " +
					"INNER JOIN IElement targetStateE ON targetStateE.IElementID = outgoingTransitionDR.ServerElementID " +
					"INNER JOIN IStereoType targetStereotype ON targetStereotype.IStereoTypeID = targetStateE.StereoTypeID " +
					"WHERE SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference' AND ("+
						domainDependencyCondition + ")";
		}

		/// <summary>
		/// Reads ids from #requirementIdsTable, so it only works when appended to the
		/// CreateTempTable script with the table name "requirementIdsTable". It drops the table at
		/// the end so that a later batch on the same session can create it again.
		/// </summary>
		private static string GetRequirementDataQueryString(long finalStateStereotypeId)
		{
			return "SELECT req.Id 'RequirementId', reqE.CurrentStateId, sE.Name 'CurrentStateName'" +
					GetPlannedWorkloadProperty() + GetIsFixedProperty() + GetIsRealizedProperty(finalStateStereotypeId) +
					"FROM #requirementIdsTable req " +
					"INNER JOIN IElement reqE ON reqE.IElementId = req.Id " +
					"LEFT JOIN IDomainElementProperty plannedWorkloadProperty ON plannedWorkloadProperty.DomainElementID = req.Id AND plannedWorkloadProperty.PropertyName = 'PlannedWorkload' " +
					"LEFT JOIN IDomainElementProperty isFixedProperty ON isFixedProperty.DomainElementID = req.Id AND isFixedProperty.PropertyName = 'IsFixed'" +
					"INNER JOIN IState s ON s.IStateID = reqE.CurrentStateId " +
					"INNER JOIN IElement sE ON sE.IElementID = s.IStateID " +
					"INNER JOIN IElement curStateE ON curStateE.IElementID = s.IStateID " +
					"INNER JOIN IDependsRelationship outgoingTransitionDR ON outgoingTransitionDR.ClientElementID = curStateE.IElementID " +
					"INNER JOIN IElement targetStateE ON targetStateE.IElementID = outgoingTransitionDR.ServerElementID " +
					"INNER JOIN IStereoType targetStereotype ON targetStereotype.IStereoTypeID = targetStateE.StereoTypeID; " +
					"IF(OBJECT_ID('tempdb..#requirementIdsTable') IS NOT NULL) " +
					"DROP TABLE #requirementIdsTable ";
		}

		/// <summary>
		/// The LIKE has no '_%', so relationships stored anywhere whose HierarchicalOwnerId starts
		/// with the activity's id are included.
		/// </summary>
		private static string GetActivityRealizeRequirementsQueryString(long finalStateStereotypeId, Activity contextActivity)
		{

			return "SELECT reqE.IElementId 'RequirementId', reqE.CurrentStateId, sE.Name 'CurrentStateName'" +
					GetPlannedWorkloadProperty() + GetIsFixedProperty() +
					", actRealizeReqE.OwnerId 'ParentActivityId'" +
					GetIsRealizedProperty(finalStateStereotypeId) +
					"FROM IElement actRealizeReqE " +
					"INNER JOIN IDependsRelationship actRealizeReqDR ON actRealizeReqDR.IDependsRelationshipID = actRealizeReqE.IElementID " +
					"INNER JOIN IElement reqE ON reqE.IElementID = actRealizeReqDR.ServerElementID " +
					"LEFT JOIN IDomainElementProperty plannedWorkloadProperty ON plannedWorkloadProperty.DomainElementID = reqE.IElementID AND plannedWorkloadProperty.PropertyName = 'PlannedWorkload' " +
					"LEFT JOIN IDomainElementProperty isFixedProperty ON isFixedProperty.DomainElementID = reqE.IElementID AND isFixedProperty.PropertyName = 'IsFixed'" +
					"INNER JOIN IState s ON s.IStateID = reqE.CurrentStateId " +
					"INNER JOIN IElement sE ON sE.IElementID = s.IStateID " +
					"INNER JOIN IElement curStateE ON curStateE.IElementID = s.IStateID " +
					"INNER JOIN IDependsRelationship outgoingTransitionDR ON outgoingTransitionDR.ClientElementID = curStateE.IElementID " +
					"INNER JOIN IElement targetStateE ON targetStateE.IElementID = outgoingTransitionDR.ServerElementID " +
					"INNER JOIN IStereoType targetStereotype ON targetStereotype.IStereoTypeID = targetStateE.StereoTypeID " +
					"WHERE actRealizeReqE.HierarchicalOwnerId LIKE '" + EscapeSqlLiteral(contextActivity.HierarchicalOwnerId) + "%' ";
		}

		private static string GetPlannedWorkloadProperty()
		{
			// A missing PlannedWorkload property yields 0, so the PlannedValue column is never
			// null.
			return ", CASE WHEN plannedWorkloadProperty.ValueAsLong IS NULL THEN 0 ELSE plannedWorkloadProperty.ValueAsLong END 'PlannedValue'";
		}

		private static string GetIsFixedProperty()
		{
			// A missing IsFixed property yields 0.
			return ", CASE WHEN isFixedProperty.ValueAsBool IS NULL THEN 0 ELSE isFixedProperty.ValueAsBool END 'IsFixed'";
		}

		private static string GetIsRealizedProperty(long stereoTypeId)
		{
			// Evaluated per transition row: 1 when that transition leads to a state with the given
			// stereotype. For example, a state with transitions to 'Review' and to a
			// final-stereotype state gives rows 0 and 1, which are later OR-ed to true.
			return string.Format(", CASE WHEN targetStateE.StereoTypeID = {0} THEN 1 ELSE 0 END 'IsRealized'", stereoTypeId);
		}

		// doubles single quotes so that a value can be placed inside a SQL string literal
		private static string EscapeSqlLiteral(string value)
		{
			return value == null ? null : value.Replace("'", "''");
		}

		public static IEnumerable<HierarchicalRequirementProgressData> QueryHierarchicalRequirementData(
			RiaSession session, IPackage contextPackage)
		{
			// first create a list of all requirements relevant in the Backlog for the given package
			ISession nhibernateSession = session.GetNHibernateSession();
			List<HierarchicalRequirementProgressData> requirementData = new List<HierarchicalRequirementProgressData>();
			if (FinalStateStereotype == null)
			{
				FinalStateStereotype = session.GetGlobalStereoTypeByName("FinalState");
			}

			// The package list comes from WithChildren over the Packages selector and scopes the
			// backlog query.
			var involvedPackages = contextPackage.WithChildren(p => p.Packages).ToList();
			var queryString = GetBacklogRequirementsQueryString(FinalStateStereotype.Id, involvedPackages);
			var query = nhibernateSession.CreateSQLQuery(queryString).SetResultTransformer(
				new AliasToEntityMapResultTransformer());
			var temp = query.List().Cast<Hashtable>();
			requirementData.AddRange(
				CalculateRequirementProgressData(temp).Where(
					cur => requirementData.All(existing => existing.RequirementId != cur.RequirementId)));


			// Refinement contains-relationships
			var relationshipPairs = GetRelationshipsInHierarchy(QueryAllRelevantRefinesRelationships(nhibernateSession, contextPackage.GetProject()), requirementData);
			var requirementIds = relationshipPairs.Select(cur => cur.ChildRequirementId).Distinct().ToList();

			if (requirementIds.Any())
			{
				var createTableQueryString = CreateTempTable(requirementIds.Select(cur => cur.ToString()), "requirementIdsTable");

				// Query requirement and activity refinements
				var queryStringRequirements = GetRequirementDataQueryString(FinalStateStereotype.Id);

				var trueWholeQeuryString = createTableQueryString + queryStringRequirements;

				query = nhibernateSession.CreateSQLQuery(trueWholeQeuryString).SetResultTransformer(
					new AliasToEntityMapResultTransformer());
				requirementData.AddRange(
					CalculateRequirementProgressData(query.List().Cast<Hashtable>()).Where(
						cur => requirementData.All(existing => existing.RequirementId != cur.RequirementId)));
			}

			// Fill in parent node information
			foreach (var rData in requirementData)
			{
				var parentRequirementIds = relationshipPairs.Where(cur => cur.ChildRequirementId == rData.RequirementId).Select(cur => cur.ParentRequirementId).ToList();
				rData.ParentRequirements =
					requirementData.Where(cur => parentRequirementIds.Contains(cur.RequirementId)).ToList();
			}

			// Fill in child node information
			foreach (var rData in requirementData)
			{
				rData.ChildRequirements = requirementData.Where(cur => cur.ParentRequirements.Contains(rData)).ToList();
			}
			return requirementData.Where(cur => !cur.ParentRequirements.Any());

		}

		/// <summary>
		/// The context activity is the root, with a null parent.
		/// </summary>
		private static IEnumerable<ActivityProgressData> QueryFlatActivityData(Activity contextActivity)
		{
			return CalculateActivityProgressData(null, new[] { contextActivity});
		}

		// calculates activity progress data from an iteration over object graphs, which is actually easier to read and maintain, than a hardcoded SQL query
		private static IEnumerable<ActivityProgressData> CalculateActivityProgressData(ActivityProgressData parentActivityData, IEnumerable<Activity> activities)
		{
			// Pre-order traversal: each activity is yielded before its descendants, and each child
			// points to its parent's data object.
			foreach (var cur in activities)
			{

				var curActivityData = new ActivityProgressData
				{
					ParentActivity = parentActivityData,
					ActivityId = cur.Id,
					TotalWorkload = GetTotalWorkloadInTicks(cur),
					IsAgile =
						cur.EarnedValueCalculationKind == EarnedValueActivityCalculationKind.Agile,
					PercentageComplete = cur.PercentageDone
				};
				yield return curActivityData;
				foreach (var child in CalculateActivityProgressData(curActivityData, cur.ChildActivities))
				{
					yield return child;
				}
			}
		}

		// Flatten Sql tuples (req-id, curState, planned) into HierarchicalRequirementProgressData
		private static IEnumerable<HierarchicalRequirementProgressData> CalculateRequirementProgressData(
			IEnumerable<Hashtable> items)
		{
			List<HierarchicalRequirementProgressData> resultData =
				new List<HierarchicalRequirementProgressData>();
			foreach (var sqlResult in items)
			{
				// Unboxing requires the boxed type to be exactly long, so these columns must come
				// back as bigint; an int column would throw InvalidCastException.
				long reqId = (long) sqlResult["RequirementId"];
				// A null state gives id 0 and an empty name.
				long stateId = (long) (sqlResult["CurrentStateId"] ?? 0);
				string stateName = (string)(sqlResult["CurrentStateName"] ?? "");
				var parentActivity = sqlResult["ParentActivityId"];
				// Absent for the project and package queries, where it becomes 0, meaning no
				// parent activity.
				long parentActivityId = parentActivity != null ? (long) parentActivity : 0;
				long plannedValue = (long) sqlResult["PlannedValue"];
				// IsFixed may arrive as bool or as integer; a null value is read as false.
				bool isFixed = sqlResult["IsFixed"] != null && Convert.ToBoolean(sqlResult["IsFixed"]);
				// The CASE with integer literals returns int, hence the int unboxing.
				bool isRealized = ((int) sqlResult["IsRealized"]) == 1;
				// Linear search merges the repeated rows of one requirement. The first row decides
				// state, parent activity, planned value and fixed flag.
				var curReqData =
					resultData.FirstOrDefault(cur => cur.RequirementId == reqId);
				if (curReqData == null)
				{
					curReqData = new HierarchicalRequirementProgressData
					{
						CurrentStateId = stateId,
						CurrentStateName = stateName,
						ParentActivityId =  parentActivityId,
						RequirementId = reqId,
						PlannedValue = plannedValue,
						IsFixed = isFixed
					};
					resultData.Add(curReqData);
				}

				// OR across a requirement's rows: rows 0, 1, 0 give true, and once true it stays
				// true.
				curReqData.IsRealized = curReqData.IsRealized || isRealized;
			}
			// Returns one entry per distinct RequirementId in first-seen order.
			return resultData;
		}

		// returns all contains-relationships of the project as parent/child pairs, duplicate entries are filtered
		private static IEnumerable<RelationshipIdPair> QueryAllRelevantRefinesRelationships(
			ISession nhibernateSession, Project project)
		{
			// Scoped by '_%' to relationships stored strictly below the project element.
			var queryString = "SELECT dr.ServerElementID 'ServerElement', dr.ClientElementID 'ClientElement', drE.OwnerId 'OwnerId', dd.SubtypeName 'SubtypeName' " +
							  "FROM IDomainDependency dd " +
							  "JOIN IDependsRelationship dr ON dr.IDependsRelationshipID = dd.IDomainDependencyID " +
							  "JOIN IElement drE ON drE.IElementID = dr.IDependsRelationshipID " +
							  "WHERE dd.SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship' " +
							  "AND drE.HierarchicalOwnerId LIKE '" + EscapeSqlLiteral(project.HierarchicalOwnerId) + "_%' ";

			var query = nhibernateSession.CreateSQLQuery(queryString).SetResultTransformer(
	new AliasToEntityMapResultTransformer());

			var myResult = query.List().Cast<Hashtable>();

			var resultList = new List<RelationshipIdPair>();

			foreach (Hashtable h in myResult)
			{


				// now we have to look whether the relationship is a real refinement-relationship, the Reqrship is from parent to child

				// This is not possible or too complex in sql
				var serverEl = (long)h["ServerElement"];
				var clientEl = (long)h["ClientElement"];
				var ownerId = (long)h["OwnerId"];
				var assocType = (string)h["SubtypeName"];


				// The owner of the relationship element is one end and the other end is the one
				// that is not the owner. For example, owner 5, server 5 and client 9 give parentId
				// 9 and childId 5.
				var parentId = ownerId == serverEl ? clientEl : serverEl;
				var childId = ownerId;

				
				RelationshipIdPair curRelationshipPair;
				if (assocType == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship")
				{
					curRelationshipPair = new RelationshipIdPair { ParentRequirementId = parentId, ChildRequirementId = childId };
				}
				else  // ContainsRshipTo
				{
					// For contains-relationships the ends are swapped, so the owning requirement
					// becomes the parent. In the example above the pair is parent 5, child 9.
					curRelationshipPair = new RelationshipIdPair { ParentRequirementId = childId, ChildRequirementId = parentId };
				}

				// filter duplicate entries in result-set
				if (resultList.All(cur => (cur.ParentRequirementId != curRelationshipPair.ParentRequirementId || cur.ChildRequirementId != curRelationshipPair.ChildRequirementId)))
				{
					resultList.Add(curRelationshipPair);
				}
			}

			return resultList;

		}

		/// <summary>
		/// Fixed-point pass: a pair is accepted when its parent is loaded or is the child of an
		/// already accepted pair. Each round either accepts something or stops. For loaded {1} and
		/// pairs (2→3), (1→2): round one accepts only 1→2, round two accepts 2→3, then nothing is
		/// outstanding. Pairs never reachable are left out.
		/// </summary>
		private static IEnumerable<RelationshipIdPair> GetRelationshipsInHierarchy(
			IEnumerable<RelationshipIdPair> relationshipPairs, IEnumerable<HierarchicalRequirementProgressData> existingRequirementData)
		{
			List<RelationshipIdPair> hierarchicalRelationshipPairs = new List<RelationshipIdPair>();
			List<RelationshipIdPair> outstandingRelationshipPairs = relationshipPairs.ToList();
			List<long> existingRequirementIds = existingRequirementData.Select(cur => cur.RequirementId).ToList();
			bool didSomething = true;
			while (didSomething && outstandingRelationshipPairs.Any())
			{
				didSomething = false;
				foreach (var pair in outstandingRelationshipPairs.ToList())
				{
					if (existingRequirementIds.Contains(pair.ParentRequirementId) ||
						hierarchicalRelationshipPairs.Any(cur => cur.ChildRequirementId == pair.ParentRequirementId))
					{
						hierarchicalRelationshipPairs.Add(pair);
						outstandingRelationshipPairs.Remove(pair);
						didSomething = true;
					}
				}
			}
			return hierarchicalRelationshipPairs;
		}
		
		/// <summary>
		/// Ids are inserted verbatim without quotes, so callers must pass numeric strings.
		/// </summary>
		public static string CreateTempTable(IEnumerable<string> ids, string tableName)
		{
			List<string> idsList = ids.ToList();
			StringBuilder queryBuilder = new StringBuilder();
			// [PER0014902 Performance problems when generating Burndown with >500 Reqs]
			// Each Insert with 1000 values expands to 1000 SELECT "Union ALL" statements. Apparently there's a limit to concatenation of
			// those of around 350 statements at a time.

			queryBuilder.AppendLine(string.Format("CREATE TABLE #{0} (Id bigint) ", tableName));

			while (idsList.Count > 0)
			{
				// SQL Server accepts at most 1000 rows per INSERT ... VALUES, so ids are sent in
				// chunks. For example, 2500 ids become inserts of 1000, 1000 and 500.
				var paquet = Math.Min(1000, idsList.Count);
				var joined = string.Join(",", idsList.GetRange(0, paquet).Select(i => string.Format("({0})", i)));
				queryBuilder.AppendLine(string.Format("INSERT INTO #{0} (Id) VALUES {1};", tableName, joined));
				idsList.RemoveRange(0, paquet);
			}
			return queryBuilder.ToString();
		}

		/// <summary>
		/// Maps each activity id in the tree to its depth, with the root at the given level (0 from
		/// RemoveRecursiveRelationships). An id seen twice makes Dictionary.Add throw
		/// ArgumentException.
		/// </summary>
		private static Dictionary<long, long> CalculateActivityLevels(Activity activity, int level)
		{
			var current = new Dictionary<long, long>{{activity.Id, level}};
			foreach (var child in activity.ChildActivities)
			{
				foreach (var x in CalculateActivityLevels(child, level + 1))
				{
					current.Add(x.Key, x.Value);
				}
			}
			return current;
		}

		/// <summary>
		/// Returns -1 when the requirement is unknown or has no parent activity. A parent activity
		/// missing from activityLevels makes the indexer throw KeyNotFoundException.
		/// </summary>
		private static long GetParentActivityLevel(long requirementId, IDictionary<long, long> activityLevels, IEnumerable<HierarchicalRequirementProgressData> requirementsData)
		{
			var req = requirementsData.FirstOrDefault(cur => cur.RequirementId == requirementId);
			if (req == null || req.ParentActivityId == 0)
			{
				return -1;
			}
			return activityLevels[req.ParentActivityId];
		}

		// In rare cases it is possible that a refines-relationship is scheduled below the same activity (or a child thereof).
		// As this leads to recursions, we filter here - this requires a check whether e.g. REQ A -> REQ B and REQ B -> REQ A exists below the same activity.
		private static IEnumerable<RelationshipIdPair> RemoveRecursiveRelationships(IEnumerable<RelationshipIdPair> relationships, Activity rootActivity, IEnumerable<HierarchicalRequirementProgressData> requirementsData)
		{
			// Both inputs are materialized so the repeated reverse-pair lookups do not
			// re-enumerate them.
			var relationshipsList = relationships.ToList();
			var requirementsDataList = requirementsData.ToList();
			var activityLevels = CalculateActivityLevels(rootActivity, 0);
			foreach (var curRship in relationshipsList)
			{
				var recursiveRelationship =
					relationshipsList.FirstOrDefault(
						target => target.ParentRequirementId == curRship.ChildRequirementId && target.ChildRequirementId == curRship.ParentRequirementId);
				// Pairs without a reverse counterpart are always yielded.
				if (recursiveRelationship != null)
				{
			
					var recursiveParentActivityLevel = GetParentActivityLevel(recursiveRelationship.ParentRequirementId, activityLevels, requirementsDataList);
					var curParentActivityLevel = GetParentActivityLevel(curRship.ParentRequirementId, activityLevels,
						requirementsDataList);
					// The continue skips the yield, so a two-way pair whose parent has no activity
					// level is dropped.
					if (curParentActivityLevel == -1)
					{
						continue;
					}
					// Same depth aborts the whole query: the error is logged and an exception
					// carrying a message key is thrown.
					if (recursiveParentActivityLevel == curParentActivityLevel)
					{
						// Cannot happen!
						var parentRequirement = requirementsDataList.FirstOrDefault(cur => cur.RequirementId == curRship.ParentRequirementId);
						_logger.ErrorFormat("Requirement {0} and {1} must not be refined recursively and scheduled below the same activity {2}.",
							curRship.ParentRequirementId, curRship.ChildRequirementId, parentRequirement == null ? 0 : parentRequirement.ParentActivityId);
						throw new Exception("_MESSAGE_|AgileEarnedValueService_Exception_RecursionInScheduledRequirements");
					}
					// Drops the pair when the reverse pair's parent sits higher in the activity
					// tree. With A at depth 1 and B at depth 2, B→A is dropped (1 < 2) and A→B is
					// kept (2 < 1 is false).
					if (recursiveParentActivityLevel >= 0 && recursiveParentActivityLevel < curParentActivityLevel)
					{
						continue;
					}
				}
				yield return curRship;
			}

		}

		private static long GetTotalWorkloadInTicks(Activity activity)
		{
			// Activities that are not manually scheduled report FixedPlannedWorkload; manually
			// scheduled ones report Workload.
			if (activity.SchedulingKind != ActivitySchedulingKind.ManualScheduling)
			{
				return activity.FixedPlannedWorkload;
			}
			return activity.Workload;
		}

	}
}
