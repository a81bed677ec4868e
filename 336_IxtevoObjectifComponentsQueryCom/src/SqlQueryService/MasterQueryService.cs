/*
 * Builds one SQL statement for a master query instance, together with an optional detail query,
 * runs it, and returns either a grid view data for display or just the ids that matched.
 * GenerateSqlStatement fills the inherited SqlStatement in a fixed order: the from fragment and
 * table infos, then property infos, then the select and group-by parts. After that it adds either
 * a single-row id filter (row refresh) or the context and where filters, and finally lets the
 * detail service generate its own statement. Execution runs the master SQL, passes the master ids
 * to the detail service as join keys, and can drop master rows whose number of detail rows fails a
 * detail-count condition. Most context filters are string fragments that match HierarchicalOwnerId
 * paths with LIKE prefixes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.QueryComponent.QueryEntityWrappers;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.Extensions;
using Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos;
using Ixtevo.Objectif.Components.QueryComponent.QueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate.Metadata;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Comparer;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations;



namespace Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService
{
	/// <summary>
	///     The <see cref="MasterQueryService" /> generates and executes a sql statement due an existing <see cref="QueryInstance" />
	///     .<br />
	///     Execution:<br />
	///     - in presentation layer <see cref="ExecuteQuery">ExecuteQuery</see> executes the sql statement, generates the view data
	///     and return the result of the query<br />
	///     - in service layer <see cref="ExecuteQueryWithIdColumnsOnly">ExecuteQueryWithIdColumnsOnly</see> executes the sql
	///     statement and return the ids of the result
	/// </summary>
	internal class MasterQueryService : EntityQueryServiceBase
	{
		#region Fields

		/// <summary>
		/// Created only when the detail instance's query type equals the master query type's
		/// DetailQueryType, and null otherwise. Every detail step below checks it for null.
		/// </summary>
		private readonly DetailQueryService _detailQueryService;

		/// <summary>
		/// Keys for the project and organization table infos that GetContextFilterTableInfo builds
		/// lazily; each service instance gets its own new pair.
		/// </summary>
		private Guid _projectTableGuid = Guid.NewGuid();

		private Guid _organizationTableGuid = Guid.NewGuid();

		/// <summary>
		/// Cache for GetContextFilterTableInfo. It is filled on the first request and reused for
		/// every later context condition on this instance.
		/// </summary>
		private TableInfo _projectTableInfo;

		private TableInfo _organizationTableInfo;

		/// <summary>
		/// Table aliases used inside the EXISTS subqueries of context property filters, and also
		/// handed to the cached table infos as their aliases.
		/// </summary>
		private string _contextProjectAlias = "ctx_pr";
		private string _contextOrgAlias = "ctx_org";

		/// <summary>
		/// Gathers stereotype ids from the master and detail results so that GetRowViewDatas can
		/// receive the matching stereotype hierarchies.
		/// </summary>
		private readonly StereoTypeSqlQueryService _stereoTypeSqlQueryService;
		#endregion

		#region Ctor

		/// <summary>
		/// A regular query with no row to refresh.
		/// </summary>
		internal MasterQueryService(
			RiaSession session, QueryInstance queryInstance, IEnumerable<Filter> additionalFilters = null)
			: this(session, queryInstance, null, additionalFilters)
		{
		}

		/// <summary>
		/// A non-null rowToRefresh turns GenerateSqlStatement into a single-row query: the row-id
		/// filter replaces the context and where filters.
		/// </summary>
		internal MasterQueryService(
			RiaSession session, QueryInstance queryInstance, RowViewData rowToRefresh, IEnumerable<Filter> additionalFilters)
			: base(session, queryInstance, additionalFilters)
		{
			RowToRefresh = rowToRefresh;

			// A detail instance whose query type differs from the master type's DetailQueryType is
			// ignored, and the query then runs without a detail part.
			if (queryInstance.DetailQueryInstance != null
				&& queryInstance.DetailQueryInstance.QueryType != null
				&& queryInstance.DetailQueryInstance.QueryType == queryInstance.QueryType.DetailQueryType)
			{
				_detailQueryService = new DetailQueryService(session, queryInstance.DetailQueryInstance, this);
			}

			_stereoTypeSqlQueryService = new StereoTypeSqlQueryService(session.GetNHibernateSession());
		}

		internal MasterQueryService(
			RiaSession session, QueryInstanceReference queryInstanceReference, IEnumerable<Filter> additionalFilters)
			: this(session, queryInstanceReference, null, additionalFilters)
		{
		}

		/// <summary>
		/// Same setup as the QueryInstance constructor, but it reads the instance through the
		/// reference.
		/// </summary>
		internal MasterQueryService(
			RiaSession session, QueryInstanceReference queryInstanceReference, RowViewData rowToRefresh, IEnumerable<Filter> additionalFilters)
			: base(session, queryInstanceReference, additionalFilters)
		{
			RowToRefresh = rowToRefresh;

			if (queryInstanceReference.QueryInstance.DetailQueryInstance != null
				&& queryInstanceReference.QueryInstance.DetailQueryInstance.QueryType != null
				&& queryInstanceReference.QueryInstance.DetailQueryInstance.QueryType == queryInstanceReference.QueryInstance.QueryType.DetailQueryType)
			{
				_detailQueryService = new DetailQueryService(session, queryInstanceReference.QueryInstance.DetailQueryInstance, this);
			}

			_stereoTypeSqlQueryService = new StereoTypeSqlQueryService(session.GetNHibernateSession());
		}

		#endregion

		protected RowViewData RowToRefresh { get; set; }

		/// <summary>
		/// True only when a row to refresh was passed to the constructor.
		/// </summary>
		protected bool IsRowRefreshQuery
		{
			get
			{
				return RowToRefresh != null;
			}
		}

		#region Public API

		/// <summary>
		/// Replaces SqlStatement with a new one and runs only the first two generation steps, which
		/// is enough to resolve the table infos and property infos; no select or filter fragments
		/// are built.
		/// </summary>
		internal IEnumerable<QueryPropertyInfo> GetPropertyInfos()
		{
			SqlStatement = new SqlStatement();

			CreateFromFragmentAndGetTableInfos();
			CreatePropertyInfosForQueryProperties();

			return PropertyInfos.Values.ToList();
		}

		#region GenerateSqlStatement

		internal override void GenerateSqlStatement()
		{
			SqlStatement = new SqlStatement();

			// The from fragment fills TableInfos, which the property infos and every filter
			// fragment below look up by query type Uuid, so it has to come first.
			CreateFromFragmentAndGetTableInfos();
			CreatePropertyInfosForQueryProperties();

			CreateSelectAndGroupByFragments();

			// A row refresh skips both the context filter and the user where conditions, so the
			// refreshed row comes back even if it no longer matches them.
			if (IsRowRefreshQuery)
			{
				GenerateRowFilterFragment();
			}
			else
			{
				GenerateContextFilterFragment();
				GenerateWhereFragment();
			}

			// The detail statement is generated after the master one because the detail service
			// was built with this master as its parent.
			if (_detailQueryService != null)
			{
				_detailQueryService.GenerateSqlStatement();
			}
		}

		#endregion

		/// <summary>
		///     Executes the query for the presentation layer
		/// </summary>
		/// <returns></returns>
		internal QueryGridViewData ExecuteQuery()
		{
			// Reuses an existing SqlStatement, so GenerateSqlStatement runs at most once through
			// this path.
			if (SqlStatement == null)
			{
				GenerateSqlStatement();
			}

			return ExecuteSqlStatementAndCreateGridViewData();
		}

		/// <summary>
		///     Executes the query for the service layer
		/// </summary>
		internal IEnumerable<long> ExecuteQueryWithIdColumnsOnly()
		{
			// The id-only mode is switched on for master and detail before the statement is
			// regenerated here, which happens on every call.
			SetIsQueryWithIdColumnsOnly();

			if (_detailQueryService != null)
			{
				_detailQueryService.SetIsQueryWithIdColumnsOnly();
			}

			GenerateSqlStatement();

			return ExecuteSqlStatementForQueryWithIdColumnsOnly();
		}

		#endregion

		#region GenerateSqlStatement private helper methods

		/// <summary>
		/// Looks up the query type's table info and sets WhereIdFragment only when the row's super
		/// type id equals the full name of the top-most super type of the context entity type.
		/// Single quotes in the id are doubled and a null id becomes ''; for an id 42 the fragment
		/// is the identifier field followed by = '42'. In any other case no id filter is set.
		/// </summary>
		protected void GenerateRowFilterFragment()
		{
			TableInfo qti = null;
			TableInfos.TryGetValue(QueryInstance.QueryType.Uuid, out qti);

			if (RowToRefresh.EntityId.EntitySuperTypeId == EntityService.GetTopMostSuperType(qti.ContextEntityType).FullName)
			{
				SqlStatement.WhereIdFragment = string.Format("{0} = '{1}'", qti.IdentifierField, (RowToRefresh.EntityId.Id ?? string.Empty).Replace("'", "''"));
			}
		}

		/// <summary>
		/// Each query context element contributes at most one fragment, and null or blank results
		/// (unknown element context, no permission, unhandled kind) are dropped. The rest are ORed,
		/// each in parentheses: fragments A and B give ((A) OR (B)).
		/// </summary>
		private void GenerateContextFilterFragment()
		{
			var contextWhereFragments = new List<string>();

			foreach (var queryContextElement in this.QueryContextElements)
			{
				var tmp = this.GenerateWhereContextFragment(this.QueryInstance.ExecutionKind, queryContextElement);
				if (!string.IsNullOrWhiteSpace(tmp))
				{
					contextWhereFragments.Add(tmp);
				}

			}

			// " 0 != 0" is never true, so a context with no usable element returns no rows instead
			// of every row.
			if (!contextWhereFragments.Any())
			{
				// there must be no results if the context has no valid element
				contextWhereFragments.Add(" 0 != 0");
			}


			this.SqlStatement.WhereContextFragment = "((" + string.Join(") OR (", contextWhereFragments) + "))";
		}


		/// <summary>
		/// First checks or replaces the context element according to the execution kind, then
		/// returns null when the element context is missing or the user may not open it, and
		/// finally picks a HierarchicalOwnerId pattern by kind. A kind that no branch handles
		/// returns null, and the caller drops it.
		/// </summary>
		private string GenerateWhereContextFragment(ExecutionKind executionKind, IElement queryContextElement)
		{
			TableInfo queryTypeTableinfo = null;
			TableInfos.TryGetValue(QueryInstance.QueryType.Uuid, out queryTypeTableinfo);

			// use the right query context if no context element is given by the client to generate the temporarily
			// context filter fragment and use intern for basic administration screens
			if (executionKind == ExecutionKind.ActPortfolioAdministration
				|| executionKind == ExecutionKind.ProjectReportEngine)
			{
				// For portfolio administration and the report engine, a missing element or one
				// that is neither an Organization nor a Project is replaced by ElementContext.
				if (queryContextElement == null || (!(queryContextElement is Organization) && !(queryContextElement is Project)))
				{
					queryContextElement = this.ElementContext;
				}
			}
			else if (executionKind == ExecutionKind.ActActivitySteerUnderlyingActivityRelationshipKind
					 || executionKind == ExecutionKind.ActGeneralLookup)
			{
				// These kinds accept only an Activity as context element and throw otherwise.
				if (!(queryContextElement is Activity))
				{
					throw new Exception("_MESSAGE_|MasterQueryService_Exceptions_InvalidContextActivity");
				}
			}
			else if (executionKind == ExecutionKind.ItcIT4ITRelationshipKind
					 || executionKind == ExecutionKind.ItcGeneralLookup)
			{
				// These kinds accept only an Artifact as context element and throw otherwise.
				if (!(queryContextElement is Artifact))
				{
					throw new Exception("_MESSAGE_|MasterQueryService_Exceptions_InvalidContextArtifact");
				}
			}

			// Taken from the element after any substitution above; every LIKE pattern below is
			// built from this path.
			var hierarchicalOwnerId = queryContextElement.HierarchicalOwnerId;

			var elementContext = queryContextElement.GetElementContext();

			// return in case the element context could not be found
			if (elementContext == null)
			{
				return null;
			}

			// A null result here removes this context element from the OR list in
			// GenerateContextFilterFragment.
			if (elementContext is Project
				&& !(this.Session.GetDatabaseUser().CanOpenProject((Project)elementContext)))
			{
				return null;
			}

			// The organization permission check is skipped for the report engine and for query
			// types whose context entity type is Project or Organization.
			if (executionKind != ExecutionKind.ProjectReportEngine &&
				elementContext is Organization
				&& !this.Session.GetDatabaseUser().CanOpenOrganization((Organization)elementContext)
				&& queryTypeTableinfo.ContextEntityType != typeof(Project)
				&& queryTypeTableinfo.ContextEntityType != typeof(Organization))
			{
				return null;
			}

			// Direct children only: a row's owner path must equal the context path plus the row's
			// own identifier plus ','. With context path 1,5, and row id 9, the row path must
			// match '1,5,9,'. With no wildcard in the context path this is an equality test.
			if (executionKind == ExecutionKind.ItcPortfolioAdministration
				|| executionKind == ExecutionKind.ActActivitySteerUnderlyingActivityRelationshipKind
				|| executionKind == ExecutionKind.ItcIT4ITRelationshipKind)
			{
				return string.Format("{0} like '{1}' + CAST({2} as varchar(max)) + ','", queryTypeTableinfo.HierarchicalOwnerIdField, hierarchicalOwnerId, queryTypeTableinfo.IdentifierField);
			}

			// '_%' needs at least one more character after the context path, so the context
			// element itself is excluded and all of its descendants are included.
			if (executionKind == ExecutionKind.GeneralLookup
				|| executionKind == ExecutionKind.ActGeneralLookup
				|| executionKind == ExecutionKind.ItcGeneralLookup)
			{
				return string.Format("{0} like '{1}_%'", queryTypeTableinfo.HierarchicalOwnerIdField, hierarchicalOwnerId);
			}

			// Report engine on a project context: each reported portfolio project adds a prefix
			// match, and the matches are ORed. With no reported projects the element adds nothing.
			if (executionKind == ExecutionKind.ProjectReportEngine
				&& queryContextElement is Project)
			{
				// generate a project specific dataselection fragment with all selected reported projects in the portfolio tree
				var portfolioProjects = this.GetReportedPortfolioProjects((Project)queryContextElement);
				if (!portfolioProjects.Any())
				{
					return null;
				}

				// add 'or' fragments for all portfolio projects, only sub-owners of query will be selected
				var inConditions = portfolioProjects
					.Select(p => string.Format("({0} like '{1}%')", queryTypeTableinfo.HierarchicalOwnerIdField, p.HierarchicalOwnerId))
					.ToArray();

				return string.Join(" OR ", inConditions);
			}

			// The plain prefix '{1}%' also matches the context element's own path, and the
			// sub-fragments appended below narrow it further.
			if (executionKind == ExecutionKind.ActPortfolioAdministration
				|| executionKind == ExecutionKind.ProjectReportEngine)
			{

				// with assertion for the portfolio:
				// - only sub-objects will be selected, the context element itself will be excluded

				// with assertion for the execution job "ProjectReportEngine":
				// - if context element is an organization it will only return objects if the org is NOT "the main org"
				// - all objects of all leaf orgs will be selected
				// - all objects of all sub projects (portfolio) the organization covers will get selected

				if (executionKind == ExecutionKind.ActPortfolioAdministration
					&& this.ElementContext is Organization)
				{
					// In portfolio administration under an organization ElementContext, an
					// archived project used as context element gives no fragment, so its rows are
					// left out.
					var plt = queryContextElement as Project;

					// archived projects are not selected
					if (plt != null
						&& plt.ProjectStatus == ProjectStatusKind.Archived)
					{
						return null;
					}
				}

				var dataSelectionFragment = string.Format("{0} like '{1}%'", queryTypeTableinfo.HierarchicalOwnerIdField, hierarchicalOwnerId);

				// Keeps only objects owned directly by the organization. A row is dropped when
				// some Project or Organization lies strictly below the context (pattern '_%') and
				// that element's path is a strict prefix of the row path (pattern '%_').
				if (executionKind == ExecutionKind.ActPortfolioAdministration
					&& queryContextElement is Organization)
				{
					var subOrganizationAndSubProjectFragment = new StringBuilder();
					subOrganizationAndSubProjectFragment.AppendLine(" AND Not Exists ");
					subOrganizationAndSubProjectFragment.AppendLine(" (Select 1 from IElement subProjectOrOrganization ");
					subOrganizationAndSubProjectFragment.AppendLine("  Where subProjectOrOrganization.EntityTypeName in ('Project', 'Organization') ");
					subOrganizationAndSubProjectFragment.AppendLine(string.Format("AND subProjectOrOrganization.HierarchicalOwnerId like '{0}_%' ", hierarchicalOwnerId));
					subOrganizationAndSubProjectFragment.AppendLine(string.Format("AND {0} like subProjectOrOrganization.HierarchicalOwnerId + '%_')", queryTypeTableinfo.HierarchicalOwnerIdField));

					dataSelectionFragment += subOrganizationAndSubProjectFragment.ToString();
				}
				// only applicable for the tenant configuration queries
				//	user can only query for "suborgs" or "projects" (project user or admin only)
				//	and corresponding suborg admins or suborg and project users
				else if (executionKind == ExecutionKind.ProjectReportEngine
					&& queryContextElement is Organization)
				{
					// Report engine on an organization context: drops rows below any template
					// sub-organization, and rows below any sub-project that is a template or
					// archived, using the same strict-prefix test.
					var subOrganizationWithSubProjectAdminsFragment = new StringBuilder();
					subOrganizationWithSubProjectAdminsFragment.AppendLine(" AND Not Exists ");
					subOrganizationWithSubProjectAdminsFragment.AppendLine(" (Select 1 From Organization templateSubOrganization ");
					subOrganizationWithSubProjectAdminsFragment.AppendLine("  Inner Join IElement As organizationElement On templateSubOrganization.OrganizationID = organizationElement.IElementID ");
					subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("  Where templateSubOrganization.OrganizationKind = {0} ", (long)OrganizationKind.TemplateOrganization));
					subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("AND organizationElement.HierarchicalOwnerId like '{0}_%' ", hierarchicalOwnerId));
					subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("AND {0} like organizationElement.HierarchicalOwnerId + '%_') ", queryTypeTableinfo.HierarchicalOwnerIdField));

					subOrganizationWithSubProjectAdminsFragment.AppendLine(" AND Not Exists ");
					subOrganizationWithSubProjectAdminsFragment.AppendLine(" (Select 1 From Project templateSubProject ");
					subOrganizationWithSubProjectAdminsFragment.AppendLine("  Inner Join IElement As projectElement On templateSubProject.ID = projectElement.IElementID ");
					subOrganizationWithSubProjectAdminsFragment.AppendLine("WHERE");
					subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("(templateSubProject.ProjectKind = {0} OR templateSubProject.ProjectStatus = {1})", (long)ProjectKind.TemplateProject, (long)ProjectStatusKind.Archived));
					subOrganizationWithSubProjectAdminsFragment.AppendLine("AND projectElement.HierarchicalOwnerId like '" + hierarchicalOwnerId + "_%' ");
					subOrganizationWithSubProjectAdminsFragment.AppendLine("AND " + queryTypeTableinfo.HierarchicalOwnerIdField + " like projectElement.HierarchicalOwnerId + '%_')");

					// User-defined context conditions from ContextWhereConditions are appended
					// with AND, and only when they are not blank.
					var otherContextFilters = GetContextPropertiesWhereFragments(queryTypeTableinfo.HierarchicalOwnerIdField, hierarchicalOwnerId);
					if (!string.IsNullOrWhiteSpace(otherContextFilters))
					{
						subOrganizationWithSubProjectAdminsFragment.AppendLine("AND ");
						subOrganizationWithSubProjectAdminsFragment.AppendLine(otherContextFilters);
					}
					subOrganizationWithSubProjectAdminsFragment.AppendLine();

					// check Session extension if user is an admin: return all orgs (or projects of orgs the admin user is member of)
					if (!this.Session.GetDatabaseUser().IsAdminInContext((Organization)queryContextElement)
						&& this.Session.GetDatabaseUser().OrganizationUsers.Count == 1)
					{
						// This block runs only when the user is not an admin in the context
						// organization and has exactly one organization user. Rows are then
						// limited to the user's parent organization, or to projects inside the
						// context where this organization user appears as a project user.
						var orgUser = this.Session.GetDatabaseUser().OrganizationUsers.FirstOrDefault();
						if (orgUser != null)
						{
							// condition fragment to select all user projects and org admins for all started users in org contexts
							subOrganizationWithSubProjectAdminsFragment.AppendLine(" AND ( ");

							// An administrator sees everything under the parent organization. A
							// non-administrator gets only objects owned directly by it, because
							// rows below nested projects and organizations are excluded.
							if (orgUser.IsAdministrator)
							{
								subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("({0} like '{1}%')", queryTypeTableinfo.HierarchicalOwnerIdField, orgUser.ParentOrganization.HierarchicalOwnerId));
								subOrganizationWithSubProjectAdminsFragment.AppendLine(" OR ");
							}
							else
							{
								subOrganizationWithSubProjectAdminsFragment.AppendLine("(");
								subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("({0} like '{1}%')", queryTypeTableinfo.HierarchicalOwnerIdField, orgUser.ParentOrganization.HierarchicalOwnerId));

								subOrganizationWithSubProjectAdminsFragment.AppendLine(" AND Not Exists ");
								subOrganizationWithSubProjectAdminsFragment.AppendLine(" (Select 1 from IElement subProjectOrOrganization ");
								subOrganizationWithSubProjectAdminsFragment.AppendLine("  Where subProjectOrOrganization.EntityTypeName in ('Project', 'Organization') ");
								subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("AND subProjectOrOrganization.HierarchicalOwnerId like '{0}_%' ", orgUser.ParentOrganization.HierarchicalOwnerId));
								subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("AND {0} like subProjectOrOrganization.HierarchicalOwnerId + '%')", queryTypeTableinfo.HierarchicalOwnerIdField));
								subOrganizationWithSubProjectAdminsFragment.AppendLine(")");
								subOrganizationWithSubProjectAdminsFragment.AppendLine(" OR ");
							}

							// The second OR branch: rows lying below a project within the context
							// whose ProjectUser entry's "USER" column equals this organization
							// user's id.
							subOrganizationWithSubProjectAdminsFragment.AppendLine(" (Exists ");
							subOrganizationWithSubProjectAdminsFragment.AppendLine(" (Select 1 From ProjectUser subProjectUser ");
							subOrganizationWithSubProjectAdminsFragment.AppendLine("  Inner Join IElement As projectUserElement On subProjectUser.ID = projectUserElement.IElementID ");
							subOrganizationWithSubProjectAdminsFragment.AppendLine("  Inner Join IElement As projectElement On projectUserElement.OwnerID = projectElement.IElementID ");
							// USER is quoted because it is a reserved word in SQL.
							subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("  Where subProjectUser.\"USER\" = {0} ", orgUser.Id));
							subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("AND projectElement.HierarchicalOwnerId like '{0}_%' ", hierarchicalOwnerId));
							subOrganizationWithSubProjectAdminsFragment.AppendLine(string.Format("AND {0} like projectElement.HierarchicalOwnerId + '%'))", queryTypeTableinfo.HierarchicalOwnerIdField));
							subOrganizationWithSubProjectAdminsFragment.AppendLine(" ) ");
						}
					}

					dataSelectionFragment += subOrganizationWithSubProjectAdminsFragment.ToString();
				}

				return dataSelectionFragment;
			}

			return null;
		}

		/// <summary>
		/// Returns an empty string when there are no context conditions. Otherwise it reads them
		/// first in the filter framework format and, if that fails, parses them as a legacy
		/// condition string.
		/// </summary>
		private string GetContextPropertiesWhereFragments(string hierarchicalOwnerIdField, string contextHierarchicalOwnerId)
		{
			// translate the where filter framework condition
			if (string.IsNullOrEmpty(this.QueryInstance.ContextWhereConditions))
			{
				return string.Empty;
			}

			ConditionBase conditionFragment;
			Filter dataSelectionConditionWellformd;
			if (Filter.TryGetFilter(this.QueryInstance.ContextWhereConditions, out dataSelectionConditionWellformd))
			{
				conditionFragment = dataSelectionConditionWellformd.Condition;
			}
			else
			{
				conditionFragment = ConditionBase.Parse(this.QueryInstance.ContextWhereConditions);
			}

			return this.GetContextWhereFragment(conditionFragment, hierarchicalOwnerIdField, contextHierarchicalOwnerId);

		}

		/// <summary>
		/// Turns a condition tree into SQL recursively. A combined condition yields a parenthesized
		/// sequence; conditions that are not combined or query conditions yield an empty string.
		/// Empty sub-fragments are skipped, so the first non-empty fragment gets no leading
		/// operator.
		/// </summary>
		private string GetContextWhereFragment(ConditionBase condition, string hierarchicalOwnerIdField, string contextHierarchicalOwnerId)
		{
			if (condition == null)
			{
				return string.Empty;
			}

			var combinedCondition = condition as CombinedCondition;
			if (combinedCondition != null) // combined condition
			{
				var subFragments = new List<string>();
				foreach (var subCondition in combinedCondition.SubConditions)
				{
					string combinationFragment = string.Empty;
					if (subFragments.Count > 0) // only set combination operator, if it is not the first subCondition to avoid sql syntax errors
					{
						// UNDEFINED defaults to AND. Subconditions A, B (OR) and C (UNDEFINED)
						// give "( A OR B AND C)", and the space in front of A comes from the empty
						// operator of the first entry.
						combinationFragment = subCondition.CombinationOperatorToPreviousCondition == Operator.UNDEFINED
								? Operator.AND.ToString()
								: subCondition.CombinationOperatorToPreviousCondition.ToString();
					}
					string subFragment = this.GetContextWhereFragment(subCondition, hierarchicalOwnerIdField, contextHierarchicalOwnerId);
					// An XOR folds everything collected so far into one fragment P, then adds ((P
					// AND NOT (X)) OR (NOT P AND (X))) for the new fragment X. Later subconditions
					// then chain onto that single entry.
					if (!string.IsNullOrEmpty(subFragment) && subFragments.Count > 0 && subCondition.CombinationOperatorToPreviousCondition == Operator.XOR)
					{
						// SQL has no XOR: exactly one of the sub-fragments so far and this one holds.
						var previousSubFragments = "(" + string.Join(" ", subFragments) + ")";
						subFragments.Clear();
						subFragments.Add("((" + previousSubFragments + " AND NOT (" + subFragment + ")) OR (NOT " + previousSubFragments + " AND (" + subFragment + ")))");
					}
					else if (!string.IsNullOrEmpty(subFragment))
					{
						subFragments.Add(combinationFragment + " " + subFragment);
					}
				}

				// All sub-fragments being empty makes the whole combined condition vanish rather
				// than leaving an empty pair of parentheses.
				if (subFragments.Count == 0)
				{
					return string.Empty;
				}

				var sqlFragment = "(" + string.Join(" ", subFragments) + ")";
				return sqlFragment;
			}

			var queryCondition = condition as QueryCondition;
			if (queryCondition != null)
			{
				// A query condition without a navigation path, property name or operator cannot be
				// translated and throws a message key.
				if (string.IsNullOrWhiteSpace(queryCondition.NavigationPath))
				{
					throw new Exception("_MESSAGE_|QueryServices_Exceptions_GeneratingContextFilterFailed_NavigationPathNotSet");
				}

				if (string.IsNullOrWhiteSpace(queryCondition.PropertyName))
				{
					throw new Exception("_MESSAGE_|QueryServices_Exceptions_GeneratingContextFilterFailed_PropertyNotSet");
				}

				if (string.IsNullOrWhiteSpace(queryCondition.SqlOperator))
				{
					throw new Exception("_MESSAGE_|QueryServices_Exceptions_GeneratingContextFilterFailed_OperatorNotSet");
				}

				// A two-part path such as Project.StereoType is handled as a navigation. A single
				// part other than Project or Organization, or more than two parts, is ignored and
				// returns an empty string.
				var pathSplit = queryCondition.NavigationPath.Split('.');
				if (pathSplit.Length == 2)
				{
					return this.GetContextNavigationWhereFragment(queryCondition, pathSplit[0], pathSplit[1], hierarchicalOwnerIdField, contextHierarchicalOwnerId);
				}

				if (pathSplit.Length != 1 || !(pathSplit[0] == "Project" || pathSplit[0] == "Organization"))
				{
					return string.Empty;
				}

				bool isProject = pathSplit[0] == "Project";

				// Both table infos are fetched because the subquery always starts from the project
				// table, and an organization condition joins the project's owner organization.
				var projectTableInfo = this.GetContextFilterTableInfo(true);
				var orgTableInfo = this.GetContextFilterTableInfo(false);

				TableInfo contextTable = isProject ? projectTableInfo : orgTableInfo;


				var sqlCompatibleParam = this.GetSqlCompatibleParam(queryCondition);
				var whereFragment = this.GetWhereFragmentForQueryCondition(queryCondition, contextTable, sqlCompatibleParam);

				if (contextTable == null ||
					string.IsNullOrWhiteSpace(whereFragment))
				{
					return string.Empty;
				}

				// The EXISTS subquery looks at non-template, non-archived projects strictly below
				// the context. For an Organization path it goes through the project's owner
				// organization, which must not be a template, and the condition is tested on that
				// project or organization.
				var fromFragment = GetFromFragmentForEntity(this.Session, projectTableInfo, projectTableInfo.EntityPersister, _contextProjectAlias);

				var existFragment = new StringBuilder();
				existFragment.AppendLine("EXISTS (");
				existFragment.AppendLine("SELECT 1");
				existFragment.AppendLine("FROM");
				existFragment.AppendLine(fromFragment);
				if (!isProject)
				{
					existFragment.AppendLine("JOIN Organization " + _contextOrgAlias + " ON " + _contextOrgAlias + ".OrganizationID = " + projectTableInfo.OwnerIdField);
					existFragment.AppendLine("JOIN IElement " + orgTableInfo.ElementTableAlias + " ON " + orgTableInfo.ElementIdField + " = " + _contextOrgAlias + ".OrganizationID");
				}
				existFragment.AppendLine("WHERE");
				existFragment.AppendLine(string.Format("{0}.ProjectKind <> {1}", _contextProjectAlias, (long)ProjectKind.TemplateProject));
				existFragment.AppendLine(string.Format("AND {0}.ProjectStatus <> {1}", _contextProjectAlias, (long)ProjectStatusKind.Archived));
				if (!isProject)
				{
					existFragment.AppendLine(string.Format("AND {0}.OrganizationKind <> {1} ", _contextOrgAlias, (long)OrganizationKind.TemplateOrganization));
				}

				// With context path '1,' the project path must match '1,_%'. The row path must
				// then be the project path plus at least one more character, so the row lies
				// strictly below that project.
				existFragment.AppendLine("AND " + projectTableInfo.HierarchicalOwnerIdField + " like '" + contextHierarchicalOwnerId + "_%' ");
				existFragment.AppendLine("AND " + hierarchicalOwnerIdField + " like " + projectTableInfo.HierarchicalOwnerIdField + " + '%_'");

				existFragment.AppendLine("AND (" + whereFragment + ")");

				existFragment.AppendLine(")");

				return existFragment.ToString();
			}

			return string.Empty;
		}

		/// <summary>
		/// Supports only Project or Organization combined with CurrentState or StereoType, filtered
		/// on Name; any other combination returns an empty string and is ignored. The operator is
		/// spliced into the SQL text as it stands, so it must pass IsComparisonOperator or the
		/// method throws.
		/// </summary>
		private string GetContextNavigationWhereFragment(QueryCondition queryCondition, string navigationContext, string navigationProperty, string hierarchicalOwnerIdField, string contextHierarchicalOwnerId)
		{
			if ((navigationContext != "Project" && navigationContext != "Organization")
				|| (navigationProperty != "CurrentState" && navigationProperty != "StereoType"))
			{
				return string.Empty;
			}

			if (queryCondition.PropertyName != "Name")
			{
				return string.Empty;
			}

			if (!IsComparisonOperator(queryCondition.SqlOperator))
			{
				throw new Exception("_MESSAGE_|QueryServices_Exceptions_GeneratingContextFilterFailed_OperatorNotSet");
			}

			bool isProject = navigationContext == "Project";

			// StereoType joins IStereoType through StereoTypeID and CurrentState joins IElement
			// through CurrentStateID. For an Organization context the id is read from the owning
			// organization's element (ctx_org_e) rather than from the project's element.
			var navigatedInterface = navigationProperty == "StereoType" ? "IStereoType" : "IElement";
			var propertyIDName = navigationProperty == "StereoType" ? "StereoTypeID" : "CurrentStateID";

			var existFragment = new StringBuilder();
			existFragment.AppendLine("EXISTS (");
			existFragment.AppendLine("SELECT 1 FROM [PROJECT] ctx");
			existFragment.AppendLine("JOIN IElement ctx_e ON ctx_e.IElementID = ctx.ID");
			var propertyOwnerInterfaceAlias = "ctx_e";
			if (!isProject)
			{
				propertyOwnerInterfaceAlias = "ctx_org_e";

				existFragment.AppendLine("JOIN IElement ctx_org_e ON ctx_org_e.IElementID = ctx_e.OwnerID");
				existFragment.AppendLine("JOIN Organization ctx_org ON ctx_org.OrganizationID = ctx_org_e.IElementID");
			}

			existFragment.AppendLine("JOIN " + navigatedInterface + " ctx_f ON ctx_f." + navigatedInterface + "ID = " + propertyOwnerInterfaceAlias + "." + propertyIDName);
			existFragment.AppendLine("WHERE");
			existFragment.AppendLine(string.Format("ctx.ProjectKind <> {0}", (long)ProjectKind.TemplateProject));
			existFragment.AppendLine(string.Format("AND ctx.ProjectStatus <> {0}", (long)ProjectStatusKind.Archived));
			if (!isProject)
			{
				existFragment.AppendLine(string.Format("AND ctx_org.OrganizationKind <> {0} ", (long)OrganizationKind.TemplateOrganization));
			}
			// Same strict-descendant pair as the property filter above: the project is below the
			// context, and the row is below the project.
			existFragment.AppendLine("AND ctx_e.HierarchicalOwnerId like '" + contextHierarchicalOwnerId + "_%' ");
			existFragment.AppendLine("AND " + hierarchicalOwnerIdField + " like ctx_e.HierarchicalOwnerId + '%_'");
			// Single quotes in Param are doubled, and a null Param compares against ''.
			existFragment.AppendLine("AND ctx_f.Name " + queryCondition.SqlOperator + " '" + (queryCondition.Param ?? string.Empty).Replace("'", "''") + "'");
			existFragment.AppendLine(")");

			return existFragment.ToString();
		}

		/// <summary>
		/// Whitespace runs are collapsed and the text is upper-cased before the lookup, so "not
		/// like" is accepted as NOT LIKE. Null returns false.
		/// </summary>
		private static bool IsComparisonOperator(string sqlOperator)
		{
			if (sqlOperator == null)
			{
				return false;
			}

			var normalized = string.Join(" ", sqlOperator.Split((char[])null, StringSplitOptions.RemoveEmptyEntries)).ToUpperInvariant();
			switch (normalized)
			{
				case "=":
				case "<>":
				case "!=":
				case "<":
				case ">":
				case "<=":
				case ">=":
				case "!<":
				case "!>":
				case "LIKE":
				case "NOT LIKE":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Builds the Project or Organization table info from the NHibernate class metadata, with
		/// the type as both entity and context type, no parent, and the fixed context alias. The
		/// result is cached in the matching field so later calls return the same instance.
		/// </summary>
		private TableInfo GetContextFilterTableInfo(bool isProject)
		{
			if (isProject && this._projectTableInfo != null)
			{
				return this._projectTableInfo;
			}

			if (!isProject && this._organizationTableInfo != null)
			{
				return this._organizationTableInfo;
			}

			var tableAlias = isProject ? _contextProjectAlias : _contextOrgAlias;
			var tableGuid = isProject ? _projectTableGuid : _organizationTableGuid;

			var type = isProject ? typeof(Project) : typeof(Organization);
			var classMetadata = this.SessionFactory.GetClassMetadata(type);

			TableInfo ti = new TableInfo(tableGuid, classMetadata, type, type, null, tableAlias);

			AddHierarchicalOwnerIdColumn(ti);
			SetStereoTypeField(ti);
			SetIdentifierField(ti);
			SetOwnerField(ti);
			SetElementTableAliasAndIdentifierField(ti);

			if (isProject)
			{
				this._projectTableInfo = ti;
			}
			else
			{
				this._organizationTableInfo = ti;
			}

			return ti;
		}

		#endregion
		/// <summary>
		/// Runs the master query, then the detail query restricted to the master ids, and returns
		/// the ids that pass the detail-count filter.
		/// </summary>
		private IEnumerable<long> ExecuteSqlStatementForQueryWithIdColumnsOnly()
		{
			TableInfo tiQuery = null;
			if (!TableInfos.TryGetValue(QueryInstance.QueryType.Uuid, out tiQuery))
			{
				throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_TableMetadataNotFound|{0}", this.QueryInstance.QueryType.ContextElementFullName));
			}

			// Every context type except Pattern counts as a project or organization query for
			// ExecuteSqlQuery.
			var isProjectOrOrganizationQuery = this.QueryType.ContextElementFullName != typeof(Pattern).FullName;
			this.ExecuteSqlQuery(tiQuery, isProjectOrOrganizationQuery);
			if (this._detailQueryService != null)
			{
				this._detailQueryService.ExecuteSqlQuery(GetIdsForJoiningDetailQuery(tiQuery, Result));
			}

			return FilterQueryResult(tiQuery);
		}

		/// <summary>
		/// An iterator, so the filtering runs only as the caller enumerates. Without a detail query
		/// it yields every master id. With one, the WhereConditions are parsed again to find a
		/// DetailQueryCountCondition.
		/// </summary>
		private IEnumerable<long> FilterQueryResult(TableInfo rowContextTableInfo)
		{
			if (_detailQueryService == null)
			{
				foreach (var item in Result)
				{
					yield return (long)item[rowContextTableInfo.IdentifierAlias];
				}
			}

			else
			{
				Filter filter;

				ConditionBase condition = null;
				DetailQueryCountCondition detailQueryCountCondition = null;

				if (!string.IsNullOrEmpty(QueryInstance.WhereConditions))
				{
					if (Filter.TryGetFilter(QueryInstance.WhereConditions, out filter))
					{
						condition = filter.Condition;
					}
					else
					{
						// old conditions which are not confirm to the new filter Framework Condition Format or
						// user defined conditions
						condition = ConditionBase.Parse(QueryInstance.WhereConditions);
					}

					if (_detailQueryService != null)
					{
						detailQueryCountCondition = TryGetDetailQueryCountCondition(condition);
					}
				}
				

				// -1 stays only when no count condition exists. A Param that fails to parse sets
				// conditionCount to 0, because TryParse writes 0 on failure, and the test then
				// runs against zero. A negative Param lets every row through unfiltered.
				long conditionCount = -1;

				if (detailQueryCountCondition != null)
				{
					long.TryParse(detailQueryCountCondition.Param, out conditionCount);
				}

				foreach (var item in Result)
				{
					var key = item[rowContextTableInfo.IdentifierAlias];

					if (detailQueryCountCondition != null && conditionCount >= 0)
					{
						var keyAsString = key.ToString();

						// Counts the detail rows whose master foreign key, as a string, equals
						// this master id. With operator ">" and Param "2", a master with 3 details
						// is yielded and one with 2 is not.
						var detailCount = _detailQueryService.Result.Where(ht => ht[MASTER_QUERY_FOREIGN_KEY_ALIAS] != null && ht[MASTER_QUERY_FOREIGN_KEY_ALIAS].ToString() == keyAsString).LongCount();

						switch (detailQueryCountCondition.Operator)
						{
							case "=":
								if (detailCount == conditionCount)
								{

									yield return (long)key;
								}
								break;
							case "!=":
								if (detailCount != conditionCount)
								{
									yield return (long)key;
								}
								break;
							case ">":
								if (detailCount > conditionCount)
								{
									yield return (long)key;
								}
								break;
							case "<":
								if (detailCount < conditionCount)
								{
									yield return (long)key;
								}
								break;
							case ">=":
								if (detailCount >= conditionCount)
								{
									yield return (long)key;
								}
								break;
							case "<=":
								if (detailCount <= conditionCount)
								{
									yield return (long)key;
								}
								break;
						}

						// Rows under an operator not listed in the switch are dropped, because
						// continue skips the unconditional yield below.
						continue;
					}

					yield return (long)item[rowContextTableInfo.IdentifierAlias];
				}
			}
		}


		/// <summary>
		/// Fills the grid metadata first and then executes the SQL. Columns are added before rows
		/// because AddRowsToGrid reads the grid's columns to find the detail columns and the sort
		/// keys.
		/// </summary>
		private QueryGridViewData ExecuteSqlStatementAndCreateGridViewData()
		{
			var entityId = EntityService.GetEntityId(this.Session, this.ContextElement);

			QueryGridViewData queryGridViewData = new QueryGridViewData()
			{
				EntityId = entityId,
				DataServiceKind = DataServiceKind.ViewDataService,
				QueryId = EntityService.GetEntityId(Session, QueryInstance),
				Columns = new ViewDataCollection<ColumnViewData>()
			};


			queryGridViewData.Name = QueryInstance.Name;
			queryGridViewData.ShowMultiLineRTF = QueryInstance.ShowMultiLineRTF;
			queryGridViewData.ShowRowNumbers = QueryInstance.ShowRowNumbers;
			queryGridViewData.ContextMenuConfiguration = QueryInstance.ContextMenuConfiguration;
			queryGridViewData.QueryTypeId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(this.Session, this.QueryInstance.QueryType);
			queryGridViewData.QueryTypeContextElementFullName = this.QueryInstance.QueryType.ContextElementFullName;

			long defaultGridPageSize;
			// With paging disabled the default page size is reported as 0.
			if (this.QueryInstance.IsGridPagingEnabled(out defaultGridPageSize))
			{
				queryGridViewData.GridPagingIsEnabled = true;
				queryGridViewData.GridPagingDefaultSize = defaultGridPageSize;
			}
			else
			{
				queryGridViewData.GridPagingIsEnabled = false;
				queryGridViewData.GridPagingDefaultSize = 0;
			}

			// if an GridQueryDefinition is present the query result rows are filtered before sent to the client
			if (AdditionalFilters != null)
			{
				queryGridViewData.Filter = AdditionalFilters.Select(f => f.ToXml()).ToList();
			}

			// Starts with the elements of the instance's context entries that are not null;
			// AddAdditionalObeservedEntityIds later extends this list with owner ids.
			queryGridViewData.ObservedContextIds = new List<EntityId>();

			// observed context ids
			foreach (var qic in QueryInstance.ContextElements)
			{
				if (qic.Element != null)
				{
					queryGridViewData.ObservedContextIds.Add(EntityService.GetEntityId(this.Session, qic.Element));
				}
			}

			// Falls back to the User behind the session's project user; with neither, no query
			// instance settings are attached.
			User user = Session.GetSessionUserOrDefault();
			if (user == null)
			{
				ProjectUser projectUser = Session.GetSessionProjectUserOrDefault();
				if (projectUser != null)
				{
					user = projectUser.User;
				}
			}

			if (user != null)
			{
				// use global query instance settings (not file instance specific) stored for the
				// current user and create ViewData
				var queryInstanceUuid = this.ContextElement.Uuid.ToString();
				var queryInstanceSettings = user.GetQueryInstanceSettings(Session, queryInstanceUuid);
				if (queryInstanceSettings != null)
				{
					queryGridViewData.QueryInstanceSettings = ViewDataServiceFactory.QueryViewData<QueryInstanceSettingsViewData>(Session, queryInstanceSettings, 0);
				}
				else
				{
					queryGridViewData.QueryInstanceSettings = ViewDataServiceFactory.InitViewData<QueryInstanceSettingsViewData>(Session, user, 0, Enumerable.Empty<Filter>());
					queryGridViewData.QueryInstanceSettings.QueryInstanceUuid = queryInstanceUuid;
				}
			}


			// Command and pattern items are loaded only when the current context id equals
			// ElementContext's id; otherwise empty collections are sent.
			if (this.CurrentContextId == this.ElementContext.Id)
			{
				queryGridViewData.CommandItems = 
					ViewDataServiceFactory.QueryViewDataCollection<QueryCommandItemViewData>(
					Session, QueryInstance.GetChildQueryCommandItems(this.Session), 32767);

				queryGridViewData.PatternItems = 
					ViewDataServiceFactory.QueryViewDataCollection<QueryPatternItemViewData>(
					Session, QueryInstance.GetChildQueryPatternItems(this.Session), 32767);
			}
			else
			{
				queryGridViewData.CommandItems = new ViewDataCollection<QueryCommandItemViewData>();
				queryGridViewData.PatternItems = new ViewDataCollection<QueryPatternItemViewData>();
			}

			TableInfo rowContextTableinfo = null;
			// The query type's table info must have been registered by
			// CreateFromFragmentAndGetTableInfos; without it the method throws with the context
			// element name.
			if (!TableInfos.TryGetValue(QueryInstance.QueryType.Uuid, out rowContextTableinfo))
			{
				throw new Exception(string.Format("_MESSAGE_|QueryServices_Exceptions_TableMetadataNotFound|{0}", this.QueryInstance.QueryType.ContextElementFullName));
			}

			var isProjectOrOrganizationQuery = this.QueryType.ContextElementFullName != typeof(Pattern).FullName;
			this.ExecuteSqlQuery(rowContextTableinfo, isProjectOrOrganizationQuery);
			// The detail query receives the master identifiers as strings, which become its join
			// keys.
			if (this._detailQueryService != null)
			{
				this._detailQueryService.ExecuteSqlQuery(GetIdsForJoiningDetailQuery(rowContextTableinfo, Result));
			}

			AddColumnsToGrid(queryGridViewData);

			AddRowsToGrid(queryGridViewData, rowContextTableinfo);

			// Runs after the rows, since it reads the master Result again.
			this.AddAdditionalObeservedEntityIds(queryGridViewData, rowContextTableinfo);

			return queryGridViewData;
		}

		/// <summary>
		/// Collects the distinct, non-empty owner ids of the master rows and adds each one as an
		/// IElement EntityId, unless an observed id with the same Id string is already listed. The
		/// type is not compared.
		/// </summary>
		private void AddAdditionalObeservedEntityIds(QueryGridViewData queryGridViewData, TableInfo rowContextTableinfo)
		{
			// no need to observe additional entities if there are no master owners
			if (string.IsNullOrEmpty(rowContextTableinfo.OwnerIdAlias))
			{
				return;
			}

			// generate list of all distinct query owner ids
			var ownerIds = new List<string>();
			foreach (var item in this.Result)
			{
				if (item[rowContextTableinfo.OwnerIdAlias] != null)
				{
					var ownerId = item[rowContextTableinfo.OwnerIdAlias].ToString();

					if (!string.IsNullOrEmpty(ownerId))
					{
						ownerIds.Add(ownerId);
					}
				}
			}

			if (queryGridViewData.ObservedContextIds == null)
			{
				queryGridViewData.ObservedContextIds = new List<EntityId>();
			}

			var entityAndSuperType = typeof(IElement).FullName;
			foreach (var ownerId in ownerIds.Distinct())
			{
				// add owner id only if they are not already present in observed context ids
				if (!queryGridViewData.ObservedContextIds.Any(id => id.Id == ownerId))
				{
					queryGridViewData.ObservedContextIds.Add(new EntityId(entityAndSuperType, entityAndSuperType, ownerId, 0));
				}
			}
		}

		private void AddColumnsToGrid(QueryGridViewData queryGridViewData)
		{
			// add columns for the master query
			foreach (var c in this.GetGridColumns())
			{
				queryGridViewData.Columns.Add(c);
			}

			// if there is a detail query add all the detail query columns and a detail query expander column at the end
			if (this._detailQueryService != null)
			{
				// The detail columns go after all master columns, nested inside a single expander
				// column.
				this.AppendDetailQueryColumns(queryGridViewData);
			}
		}

		private void AppendDetailQueryColumns(QueryGridViewData queryGridViewData)
		{
			if (this._detailQueryService == null)
			{
				return;
			}

			// The Details column carries the detail columns in DetailGridColumns. SortGrid skips
			// that column on the master level, so it never acts as a master sort key.
			var detailGridColumn = new ColumnViewData()
			{
				EntityId = EntityService.GetEntityId(this.Session, this._detailQueryService.QueryInstance),
				Key = "Details",
				DataServiceKind = DataServiceKind.ViewDataService,
				QueryId = EntityService.GetEntityId(Session, this._detailQueryService.QueryInstance),
				PropertyTypeKind = PropertyTypeKind.DetailGrid,
				DetailGridColumns = new ViewDataCollection<ColumnViewData>(), 
				SortIndex = null
			};

			queryGridViewData.Columns.Add(detailGridColumn);
			foreach (var c in this._detailQueryService.GetGridColumns())
			{
				// Inside the detail grid only link and simple link-list columns stay editable;
				// every other detail column is read-only.
				if (c.PropertyTypeKind == PropertyTypeKind.Link
					|| c.PropertyTypeKind == PropertyTypeKind.SimpleLinkList)
				{
					// set detail grid link columns read-only=false
					c.ReadOnly = false;
				}
				else
				{
					c.ReadOnly = true;
				}

				detailGridColumn.DetailGridColumns.Add(c);
			}
		}

		/// <summary>
		/// Builds the row view data and attaches detail rows. When a detail-count condition exists
		/// it filters rows the same way as FilterQueryResult, using the number of attached detail
		/// rows. The surviving rows are then sorted by the grid's sort columns.
		/// </summary>
		private void AddRowsToGrid(QueryGridViewData queryGridViewData, TableInfo rowContextTableinfo)
		{
			var rows = new List<RowViewData>();


			// Stereotype ids from both results must be gathered before GetRowViewDatas runs,
			// because it receives the stereotype hierarchies built from them.
			this._stereoTypeSqlQueryService.AddStereotypeIdsFromQueryResult(rowContextTableinfo, Result);

			if (_detailQueryService != null)
			{
				TableInfo detailTableInfo = null;
				this._detailQueryService.TableInfos.TryGetValue(this.QueryInstance.QueryType.DetailQueryType.Uuid, out detailTableInfo);
				this._stereoTypeSqlQueryService.AddStereotypeIdsFromQueryResult(detailTableInfo, _detailQueryService.Result);
			}

			Filter filter;
			ConditionBase condition = null;
			DetailQueryCountCondition detailQueryCountCondition = null;

			if (!string.IsNullOrEmpty(QueryInstance.WhereConditions))
			{
				if (Filter.TryGetFilter(QueryInstance.WhereConditions, out filter))
				{
					condition = filter.Condition;
				}
				else
				{
					// old conditions which are not conform to the new filter framework condition format or user defined conditions
					condition = ConditionBase.Parse(QueryInstance.WhereConditions);
				}

				if (_detailQueryService != null)
				{
					detailQueryCountCondition = TryGetDetailQueryCountCondition(condition);
				}
			}

			// Same rule as in FilterQueryResult: -1 means no count filter, and a Param that fails
			// to parse becomes 0.
			long conditionCount = -1;

			if (detailQueryCountCondition != null)
			{
				long.TryParse(detailQueryCountCondition.Param, out conditionCount);
			}

			// The first column with DetailGridColumns is the Details column added by
			// AppendDetailQueryColumns; this is null when there is no detail query.
			var firstExistingDetailQueryColumns = queryGridViewData.Columns.Items.Select(item => item.DetailGridColumns).FirstOrDefault(item => item != null);

			// build up grid rows with detail query grid rows included
			foreach (var row in this.GetRowViewDatas(rowContextTableinfo, Result, this._stereoTypeSqlQueryService.StereotypeHierarchies))
			{
				if (_detailQueryService != null)
				{
					this.AppendDetailQueryRows(row, firstExistingDetailQueryColumns);
				}

				// DetailGridRows is set here only when a detail service exists, and a count
				// condition is only looked for in that case too, so the count is available
				// whenever this branch runs.
				if (detailQueryCountCondition != null && conditionCount >= 0)
				{
					switch (detailQueryCountCondition.Operator)
					{
						case "=":
							if (row.DetailGridRows.Items.Count == conditionCount)
							{
								rows.Add(row);
							}
							break;
						case "!=":
							if (row.DetailGridRows.Items.Count != conditionCount)
							{
								rows.Add(row);
							}
							break;
						case ">":
							if (row.DetailGridRows.Items.Count > conditionCount)
							{
								rows.Add(row);
							}
							break;
						case "<":
							if (row.DetailGridRows.Items.Count < conditionCount)
							{
								rows.Add(row);
							}
							break;
						case ">=":
							if (row.DetailGridRows.Items.Count >= conditionCount)
							{
								rows.Add(row);
							}
							break;
						case "<=":
							if (row.DetailGridRows.Items.Count <= conditionCount)
							{
								rows.Add(row);
							}
							break;
					}

					// Rows under an operator not listed in the switch are left out, because
					// continue skips the Add below.
					continue;
				}

				rows.Add(row);
			}

			// Sorting is skipped for an empty list.
			if (rows.Count > 0)
			{
				rows = SortGrid(rows, queryGridViewData.Columns, true);
			}

			queryGridViewData.Rows = new ViewDataCollection<RowViewData>();
			foreach (var row in rows)
			{
				queryGridViewData.Rows.Add(row);
			}
		}

		/// <summary>
		/// Depth-first search through combined conditions; the first DetailQueryCountCondition
		/// found is returned and any later ones are ignored.
		/// </summary>
		private DetailQueryCountCondition TryGetDetailQueryCountCondition(ConditionBase condition)
		{
			var detailQueryCountCondition = condition as DetailQueryCountCondition;
			if (detailQueryCountCondition != null)
			{
				return detailQueryCountCondition;
			}

			var combinedCondition = condition as CombinedCondition;
			if (combinedCondition == null)
			{
				return null;
			}

			foreach (var subCondition in combinedCondition.SubConditions)
			{
				var cond = this.TryGetDetailQueryCountCondition(subCondition);
				if (cond != null)
				{
					return cond;
				}
			}

			return null;
		}

		/// <summary>
		/// Sort keys are the columns with SortIndex &gt;= 0. On the master level the column holding
		/// detail columns is excluded. Each key re-sorts the whole list, starting from the highest
		/// SortIndex, and LINQ ordering is stable. So the key with the smallest SortIndex becomes
		/// the primary order: A (0) and B (1) sort by B first, then A, giving order by A with ties
		/// broken by B.
		/// </summary>
		private static List<RowViewData> SortGrid(List<RowViewData> rows, ViewDataCollection<ColumnViewData> columns, bool isMaster)
		{
			IDictionary<ColumnViewData, IDictionary<long, long>> sortedEnumValuesForColumns = new Dictionary<ColumnViewData, IDictionary<long, long>>();

			var sortKeyCollection = new List<KeyValuePair<ColumnViewData, SortOrderKind>>();

			// first order by the last clicked (or hovered) column and descending for all others to have a sorting in the fallback case
			foreach (var sortKey in columns.Items.Where(item => !(isMaster && item.DetailGridColumns != null) && (item.SortIndex ?? -1) > -1).OrderByDescending(item => item.SortIndex))
			{
				sortKeyCollection.Add(new KeyValuePair<ColumnViewData, SortOrderKind>(sortKey, sortKey.SortOrder));

				// prepare sorting user defined enum columns
				if (sortKey.IsUserDefinedProperty && sortKey.EnumValues != null && sortKey.EnumValues.Any())
				{
					// store the correct sort order in a dictionary for faster access while sorting in the loop
					var keysCollection = sortKey.EnumValues.Keys.ToList();
					// Maps each enum key to its position in EnumValues.Keys, so user-defined enums
					// sort in list order rather than by key value. Keys [30, 10, 20] map to 0, 1
					// and 2.
					var enumValuesSortOrder = keysCollection.ToDictionary(k => k, k => (long)keysCollection.IndexOf(k));

					sortedEnumValuesForColumns.Add(sortKey, enumValuesSortOrder);
				}
			}


			foreach (var sortKey in sortKeyCollection)
			{
				var isAscending = sortKey.Value == SortOrderKind.ASCENDING;

				// sort enum according to the value inside the index (not to the key)
				IDictionary<long, long> sortedUserDefinedEnumValuesForColumn;

				// Date and DateTime values use the default comparer; everything else, including
				// translated enum values, goes through NaturalSortComparer.
				if (sortKey.Key.PropertyTypeKind == PropertyTypeKind.DateTime
					|| sortKey.Key.PropertyTypeKind == PropertyTypeKind.Date)
				{
					rows = isAscending
							? rows.OrderBy(item => GetValueOrNull(item, sortKey.Key)).ToList()
							: rows.OrderByDescending(item => GetValueOrNull(item, sortKey.Key)).ToList();
				}
				else if (sortKey.Key.PropertyTypeKind == PropertyTypeKind.Enum 
					&& sortKey.Key.IsUserDefinedProperty
					&& sortedEnumValuesForColumns.TryGetValue(sortKey.Key, out sortedUserDefinedEnumValuesForColumn))
				{
					rows = isAscending
							? rows.OrderBy(item => GetValueOrNull(item, sortKey.Key, sortedUserDefinedEnumValuesForColumn),
							   new NaturalSortComparer()).ToList()
							: rows.OrderByDescending(item => GetValueOrNull(item, sortKey.Key, sortedUserDefinedEnumValuesForColumn),
								new NaturalSortComparer()).ToList();
				}
				else
				{
					rows = isAscending
							? rows.OrderBy(item => GetValueOrNull(item, sortKey.Key),
							   new NaturalSortComparer()).ToList()
							: rows.OrderByDescending(item => GetValueOrNull(item, sortKey.Key),
								new NaturalSortComparer()).ToList();
				}

			}

			return rows;
		}

	
		private static object GetValueOrNull(RowViewData row, ColumnViewData column)
		{
			return GetValueOrNull(row, column, null);
		}

		/// <summary>
		/// Returns the row's value for the column key, or the column's DefaultValue when it is
		/// missing or null. For an Int64 enum value it returns the sort position when a position
		/// map is given and contains the key, otherwise the display text from EnumValues, otherwise
		/// the raw number.
		/// </summary>
		private static object GetValueOrNull(RowViewData row, ColumnViewData column, IDictionary<long, long> sortedEnumValues)
		{
			object value = null;

			row.Values.TryGetValue(column.Key, out value);

			if (value == null)
			{
				value = column.DefaultValue;
			}

			if (column.PropertyTypeKind == PropertyTypeKind.Enum
				&& value is Int64)
			{
				// translate enum value via sort index (not the key)
				if (sortedEnumValues != null)
				{
					long sortIndex;
					if (sortedEnumValues.TryGetValue((long)value, out sortIndex))
					{
						value = sortIndex;
						return value;
					}
				}

				string stringValue;
				if (column.EnumValues.TryGetValue((long)value, out stringValue))
				{
					value = stringValue;
				}
			}
			return value;
		}

		/// <summary>
		/// Attaches to one master row the detail results whose master foreign key, as a string,
		/// equals the row's entity id. It builds their row view data and sorts them with the detail
		/// columns, where no column is excluded.
		/// </summary>
		private void AppendDetailQueryRows(RowViewData rowViewData, ViewDataCollection<ColumnViewData> detailGridColumns)
		{
			// An empty collection is still attached so that a master row without details keeps the
			// detail structure.
			rowViewData.DetailGridRows = new ViewDataCollection<RowViewData>(); // creates an ViewDataCollection object even if there are no detail rows. This allows the client code to recognize the existence of a detail query root type.
			TableInfo detailTableinfo = null;
			this._detailQueryService.TableInfos.TryGetValue(this.QueryInstance.QueryType.DetailQueryType.Uuid, out detailTableinfo);

			var detailHashTables = this._detailQueryService.Result.ToList().Where(ht => ht[MASTER_QUERY_FOREIGN_KEY_ALIAS] != null && ht[MASTER_QUERY_FOREIGN_KEY_ALIAS].ToString() == rowViewData.EntityId.Id);

			var result = new List<RowViewData>();
			foreach (var detailRowViewData in this._detailQueryService.GetRowViewDatas(detailTableinfo, detailHashTables, this._stereoTypeSqlQueryService.StereotypeHierarchies))
			{
				result.Add(detailRowViewData);
			}

			// Sorting is skipped when there are no detail rows or no detail columns were found.
			if (result.Count > 0
				&& detailGridColumns != null)
			{
				result = SortGrid(result, detailGridColumns, false);
			}

			foreach (var dr in result)
			{
				rowViewData.DetailGridRows.Add(dr);
			}
		}

		/// <summary>
		/// Returns the master identifiers as strings. The Select is lazy, so it reads Result when
		/// the detail query enumerates it.
		/// </summary>
		private static IEnumerable<string> GetIdsForJoiningDetailQuery(TableInfo rowContextTableinfo, IEnumerable<Hashtable> sqlResult)
		{
			return sqlResult.Select(item => item[rowContextTableinfo.IdentifierAlias].ToString());
		}
	}
}
