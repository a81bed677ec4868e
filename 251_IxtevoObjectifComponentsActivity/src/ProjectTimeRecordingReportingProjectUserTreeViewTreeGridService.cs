/*
 * Builds the project-user level of a time recording report tree grid. It describes how to query
 * ProjectUser rows with their IElement base table, joins them to stereotype, user and database
 * user, and turns each result row into a project-user view data. Each row then gets per-activity
 * and per-cost-center working times for the reporting interval. The tree query machinery calls
 * CreateProperty and CreateQueryJoinForViewTypePath while it builds the SQL, and QueryViewData
 * then runs the queries and hands the result to CreateViewDatas. GetTreeQueryContext must fill the
 * shared ScaledCostContext in Context before CreateViewDatas runs, because CreateViewDatas throws
 * when the interval dates are missing. LoadSubTree later walks the child collections already held
 * in memory.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices.Costs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators.Costs;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices.Calculators;

using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaFilter;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree grid service for the project-user rows of the time recording report. Each row carries
    /// its activity resources, activities and cost centers as in-memory child collections instead
    /// of lazily queried ones.
    /// </summary>
    public class ProjectTimeRecordingReportingProjectUserTreeViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Custom property with no backing column. The string value is not read from the result
        /// row: CreateViewDatas fills StereoTypeHierarchy afterwards through
        /// StereoTypeSqlService.SetStereotypeHierarchy. It is not selectable.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "StereoTypeHierarchy",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
        }

        /// <summary>
        /// Double-typed custom property without a column. CreateViewDatas never reads this alias
        /// from a result row, and the working times it produces come from the calculation service.
        /// </summary>
        private TreeQueryProperty CreateActualWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "ActualWorkingTime",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Same shape as the actual working time property, registered under the built-in name
        /// PlannedWorkingTime.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkingTimeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "PlannedWorkingTime",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Same shape as the other working time properties, registered under the built-in name
        /// WorkingTimeDifference.
        /// </summary>
        private TreeQueryProperty CreateWorkingTimeDifferenceProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "WorkingTimeDifference",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Reads the IStereoTypeID column of the attribute table. CreateViewDatas turns it into an
        /// entity id with GetResultEntityId(resultRow, "StereoTypeId", "IStereoType"), so the
        /// built-in name must stay StereoTypeId.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID")
            {
                BuiltInPropertyName = "StereoTypeId",
                IsBuiltInProperty = true,
                IsSelectable = false,
            };
        }

        /// <summary>
        /// Maps the FullName column to the built-in Name. CreateViewDatas casts that value straight
        /// to string, and the final list is sorted by it.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "FullName")
            {
                BuiltInPropertyName = "Name",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Reads DatabaseUserID as a long. CreateViewDatas converts it with GetResultEntityId under
        /// the entity name DatabaseUser.
        /// </summary>
        private TreeQueryProperty CreateDatabaseUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DatabaseUserID")
            {
                BuiltInPropertyName = "DatabaseUserId",
                IsBuiltInProperty = true,
                IsSelectable = false,
            };
        }

        #region implementation of abstract methods

        /// <summary>
        /// Type of the view data objects this service produces in CreateViewDatas.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(ProjectTimeRecordingReportingProjectUserTreeViewData); }
        }

        /// <summary>
        /// Delegates to GetQueryTable_ProjectUser, so the live or revision table is chosen the same
        /// way as for every other ProjectUser table built here.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ProjectUser(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Full type name of the entity that the source table rows represent.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser"; }
        }

        /// <summary>
        /// Matches the entity name given to the table in GetQueryTable_ProjectUser and the
        /// EntityName checked in CreateQueryJoinForViewTypePath.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "PROJECTUSER"; }
        }

        /// <summary>
        /// Supports three navigations: IElement to its stereotype, ProjectUser to User, and User to
        /// DatabaseUser. The last applies only to a User table, so it follows the ProjectUser to
        /// User join. Any other navigation returns null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // Any table whose base table is IElement qualifies, which includes the ProjectUser,
            // User and DatabaseUser tables built below. The join goes from IElement.StereoTypeID
            // to IStereoType.IStereoTypeID.
            if (parentTable.BaseTableByEntityName("IElement") != null &&
                viewTypePath.NavigationProperty == "StereoType" &&
                viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
            {
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID"){ IsBuiltIn = true };
            }
            else if (parentTable.EntityName == "PROJECTUSER" && viewTypePath.NavigationProperty == "User" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.User")
            {
                // Joins the USER column of the project user to the user table. The target field is
                // UserID for revision tables and ID for live tables, matching the
                // EntityIdentifierField that GetQueryTable_User sets in each case.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "USER", GetQueryTable_User(treeQuery.CreateTableAlias("User"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "UserID" : "ID") { IsBuiltIn = true };
            }
            else if (parentTable.EntityName == "USER" && viewTypePath.NavigationProperty == "DatabaseUser" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser")
            {
                // Joins USER.DatabaseUserID to DatabaseUser.DatabaseUserID. That field name is the
                // same for both table kinds, so no revision switch is needed.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "DatabaseUserID", GetQueryTable_DatabaseUser(treeQuery.CreateTableAlias("DatabaseUser"), parentTable.IsRevisionTable), null, "DatabaseUserID") { IsBuiltIn = true };
            }
            
            // Null tells the caller that this service does not handle the requested navigation.
            return null;
        }

        /// <summary>
        /// Picks a property factory by the view attribute name. The display name comes from the
        /// customized attribute when there is one, otherwise from the attribute name. Each factory
        /// sets the BuiltInPropertyName that CreateViewDatas later uses to find the column alias in
        /// the result.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            //IElement
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // Attribute names such as "StereoType Id" contain a space, while the built-in names
            // looked up in CreateViewDatas do not. The two spellings are mapped only through this
            // chain.
            if (viewAttribute.Name == "StereoType Id")
            {
                // Built from the IStereoTypeID column of the attribute table.
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Name")
            {
                // Built from the FullName column.
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            //ProjectUser
            else if (viewAttribute.Name == "DatabaseUser Id")
            {
                // Built from the DatabaseUserID column.
                return CreateDatabaseUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            //ViewData
            else if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                // Custom property whose value is filled after the query.
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "ActualWorkingTime")
            {
                // Custom double property for actual working time.
                return CreateActualWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "PlannedWorkingTime")
            {
                // Custom double property for planned working time.
                return CreatePlannedWorkingTimeProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "WorkingTimeDifference")
            {
                // Custom double property for the working time difference.
                return CreateWorkingTimeDifferenceProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "IsDisabled")
            {
                // Bool column ISDISABLED.
                return CreateIsDisabledProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "IsActive")
            {
                // Bool column ISACTIVE.
                return CreateIsActiveProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "User IsDisabled")
            {
                // Bool column ISDISABLED, registered under UserIsDisabled.
                return CreateUserIsDisabledProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "DatabaseUser IsDisabled")
            {
                // Bool column IsDisabled, registered under DatabaseUserIsDisabled.
                return CreateDatabaseUserIsDisabledProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "User Id")
            {
                // User id column, whose name depends on the table kind.
                return CreateUserIdProperty(attributeTable, viewAttribute, displayName);
            }
            else
            {
                // Any attribute name not listed above stops query construction with this
                // exception.
                throw new Exception("Invalid property name");
            }
        }

        /// <summary>
        /// Turns result rows into project-user view data and applies the access check. It then
        /// computes working times per activity and cost center for the interval held in the
        /// ScaledCostContext, drops excluded users that have nothing to show, and returns the list
        /// sorted by name.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult,
            Hashtable parentViewDataResultRow)
        {
            // Stays empty and is returned as is when there are no rows.
            var viewDatas = new List<ViewData>();

            // A null parent row means this is the top-level query, so the base rows are used.
            // Otherwise only the sub-query rows under queryKey that belong to that parent row are
            // taken.
            var baseQueryResultRows = parentViewDataResultRow == null ? GetBaseQueryResultRows(queryResult) : GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

            // A null row set returns the empty list before the project-user check and the context
            // check below, so neither exception is thrown in that case.
            if (baseQueryResultRows == null)
            {
                return viewDatas;
            }

            foreach (var resultRow in baseQueryResultRows)
            {
                // IsDisabled and IsActive are cast directly and must be non-null bools. The user
                // and database-user flags use "as bool?", so any value that is not a bool, such as
                // DBNull, becomes false. QueryId prefers the customized view over the base view
                // type.
                var viewData = new ProjectTimeRecordingReportingProjectUserTreeViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType"),
                    Name = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                    DatabaseUserId = queryResult.GetResultEntityId(resultRow, "DatabaseUserId", "DatabaseUser"),
                    IsDisabled = (bool)resultRow[queryResult.BuiltInPropertyQueryResultAliases["IsDisabled"]],
                    IsActive = (bool)resultRow[queryResult.BuiltInPropertyQueryResultAliases["IsActive"]],
                    UserIsDisabled = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["UserIsDisabled"]] as bool?) ?? false,
                    DatabaseUserIsDisabled = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["DatabaseUserIsDisabled"]] as bool?) ?? false,
                    UserId = queryResult.GetResultEntityId(resultRow, "UserId", "USER"),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow)
                };

                // Fills ActivityResources from the ActivityResources sub-query for this row. Later
                // steps read and extend that collection.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
                // No extra child rows are provided for this level.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                viewDatas.Add(viewData);
            }

            // The current project user is resolved from the session's database user and project. A
            // missing database user yields null through the ?. operator and leads to the exception
            // below.
            var dbUser = session.GetDatabaseUser();
            var currentProjectUser = dbUser?.GetProjectUser(session.GetProject());
            if (currentProjectUser == null)
            {
                // The message key is thrown when the logged-in user has no project user in the
                // session's project.
                throw new Exception("_MESSAGE_|TimeRecordingReporting_No_ProjectUser_Error_Message");
            }

            // Without the CanViewTimeRecordingReporting right, or with no rights object at all,
            // the list keeps only the row whose entity id string equals the current project user's
            // id. For example, for id 42 only the row with EntityId.Id "42" is kept.
            if (currentProjectUser.ProjectUserAccessRights == null || !currentProjectUser.ProjectUserAccessRights.CanViewTimeRecordingReporting)
            {
                viewDatas = viewDatas.Where(projUser => ((ProjectTimeRecordingReportingProjectUserTreeViewData)projUser).EntityId.Id == currentProjectUser.Id.ToString()).ToList();
            }

            // Fills each row's StereoTypeHierarchy from its StereoTypeId in one call over the
            // whole list.
            var stereotypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
	        stereotypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

            // calcualte working times
            var scaledCostContext = Context as ScaledCostContext;
            // GetTreeQueryContext must have stored a ScaledCostContext whose setting has both
            // interval dates. Without them, no interval can be built and the method throws.
            if (scaledCostContext == null || scaledCostContext.CurrentSetting == null ||
                !scaledCostContext.CurrentSetting.IntervalStartDate.HasValue || !scaledCostContext.CurrentSetting.IntervalEndDate.HasValue)
            {
                throw new Exception("internal error: Missing currentSettings");
            }

            // Both interval ends are included: the cost center query below uses >= FirstDay and <=
            // LastDay.
            var intervalSettings = new ScaledCostInterval
            {
                FirstDay = scaledCostContext.CurrentSetting.IntervalStartDate.Value,
                LastDay = scaledCostContext.CurrentSetting.IntervalEndDate.Value
            };

            // The stored time scale unit value is cast to the TimeScaleUnit enum that the
            // calculation service expects.
            var timeScaleUnitEntity = (TimeScaleUnit)scaledCostContext.CurrentSetting.TimeScaleUnit;
            // One calculation service is shared by all project users in this call.
            var calculationService = new TimeRecordingReportingCalculationService(session, intervalSettings, timeScaleUnitEntity);

            // A typed list of the rows. Rows removed later are removed from viewDatas, not from
            // this list.
            var projectUserViewDatas = viewDatas.OfType<ProjectTimeRecordingReportingProjectUserTreeViewData>().ToList();
            // Gathers the ids of every activity with recorded time or an activity resource across
            // all project users, so the activity view data can be loaded in a single batch.
            var allIds = GetAllActivityIds(projectUserViewDatas, calculationService);

            // Load all activity viewdatas
            var activityViewDatas = LoadActivityViewDatas(session, viewType, customizedViewType, allIds.ToList());
            
            // Handles each project user in turn: completes its activity resources, builds cloned
            // activities with working times, adds cost centers with working times, then either
            // removes the row or computes its total.
            foreach (var projectUserViewData in projectUserViewDatas.ToList())
            {
                // Fresh collections on each row, so the later Add calls build only this user's
                // children.
                projectUserViewData.Activities = new ViewDataCollection<ProjectTimeRecordingReportingActivityTreeViewData>();
                projectUserViewData.CostCenters = new ViewDataCollection<ProjectTimeRecordingReportingCostCenterTreeViewData>();

                // The project user entity supplies the project id and the id used to look up
                // actual work times.
                var projectUser = EntityService.QueryEntity<ProjectUser>(session, projectUserViewData.EntityId);
                // The user entity is needed for the cost center working time query and
                // calculation.
                var user = EntityService.QueryEntity<User>(session, projectUserViewData.UserId);
                // ProjectId
                var projectId = projectUser.Project.GetEntityId(session);

                // A user counts as excluded when the project user is disabled or inactive, or when
                // its user or database user is disabled. Excluded users keep only activities with
                // recorded time and are dropped when nothing remains.
                bool isOrganizationUserExcluded = projectUserViewData.IsDisabled ||
                                                  !projectUserViewData.IsActive || projectUserViewData.UserIsDisabled ||
                                                  projectUserViewData.DatabaseUserIsDisabled;

                // Activity related data
                var activitiesForProjectUser = new HashSet<string>(calculationService.GetActualWorkTimesForProjectUser(projectUser.Id.ToString()).Select(t => t.ActivityId.ToString()).Distinct());

                // The set holds the distinct ids of activities for which this project user has
                // actual work times.
                foreach (var activityId in activitiesForProjectUser)
                {
                    // Add activity resources which were not loaded from the resource action
                    if (!projectUserViewData.ActivityResources.Items.Any(ar => ar.ActivityId.Id == activityId))
                    {
                        // Activities with recorded time but no resource row get a synthetic
                        // resource with zero planned time, so their actual time still appears.
                        var activityResourceViewData = BuildActivityResourceData(session, activityId, projectUserViewData.EntityId);
                        projectUserViewData.ActivityResources.Items.Add(activityResourceViewData);
                    }
                }
                
                // Create working time for activity resources and activities
                foreach (var activityResourceViewData in projectUserViewData.ActivityResources.Items.ToList())
                {
                    // For excluded users, resources of activities without recorded time are
                    // removed. The loop iterates over a copy (ToList), so removing here does not
                    // disturb the enumeration.
                    if (isOrganizationUserExcluded && !activitiesForProjectUser.Contains(activityResourceViewData.ActivityId.Id))
                    {
                        projectUserViewData.ActivityResources.Items.Remove(activityResourceViewData);
                    }
                    else
                    {
                        // Only create the activity tree view data if there is an activity resource
                        if (activityViewDatas.TryGetValue(activityResourceViewData.ActivityId.Id, out var preLoadedActivityViewData))
                        {
                            // The preloaded activity is shared across project users, so a clone is
                            // needed. Without it, each user's WorkingTimePerInterval would
                            // overwrite the previous one on the same instance.
                            var activityViewData = CloneActivityViewData(preLoadedActivityViewData);
                            // Combines the resource's planned times and working time records with
                            // the project user and project ids for the calculation.
                            var resourceData = BuildResourceData(session, activityResourceViewData, projectUserViewData.EntityId, projectId);
                            activityViewData.WorkingTimePerInterval = calculationService.CreateWorkingTimePerInterval(resourceData);
                            projectUserViewData.Activities.Add(activityViewData);   
                        }
                    }
                }

                // Cost centers are returned only when this user has CostCenterWorkingTime entries
                // inside the interval.
                var costCenterWorkingTimes = GetCostCentersWithWorkingTimes(session, user, intervalSettings);
                foreach (var costCenter in costCenterWorkingTimes)
                {
                    var costCenterViewData = new ProjectTimeRecordingReportingCostCenterTreeViewData
                    {
                        StereoTypeHierarchy = costCenter.StereoType.GetStereoTypeHierarchy(session),
                        StereoTypeId = EntityService.GetEntityId(session, costCenter.StereoType),
                        Name = costCenter.Name,
                        EntityId = EntityService.GetEntityId(session, costCenter),
                        ShortName = costCenter.ShortName,
                        WorkingTimePerInterval = calculationService.CreateWorkingTimePerInterval(costCenter, user)
                    };
                    
                    // A cost center whose calculation yields no interval items is left out.
                    if (costCenterViewData.WorkingTimePerInterval.Items.Any())
                    {
                        projectUserViewData.CostCenters.Add(costCenterViewData);
                    }
                }

                // Cleanup project user view daten collection
                if (isOrganizationUserExcluded && !projectUserViewData.Activities.Items.Any() && !projectUserViewData.CostCenters.Items.Any())
                {
                    // The row is removed from the returned list only; the typed list used by this
                    // loop is unaffected.
                    viewDatas.Remove(projectUserViewData);
                }
                else
                {
                    // The total is calculated while ActivityResources still holds the resources.
                    // ClearCalculationData runs only afterwards.
                    projectUserViewData.WorkingTimePerInterval = calculationService.CalculateProjectUserWorkingTimePerInterval(projectUserViewData);

                    // The resources were needed only for the calculation, so they are replaced by
                    // an empty collection.
                    ClearCalculationData(projectUserViewData);
                }
            }

            // Final ordering is by the Name read from FullName, using the default string comparer.
            viewDatas = viewDatas.OrderBy(data => ((ProjectTimeRecordingReportingProjectUserTreeViewData)data).Name).ToList();
            return viewDatas;
        }

        /// <summary>
        /// Copies the identifying and display fields of a preloaded activity into a new instance.
        /// AdditionalValues gets its own dictionary, although the values in it are the same
        /// objects. WorkingTimePerInterval is not copied; the caller sets it for each project user.
        /// </summary>
        private ProjectTimeRecordingReportingActivityTreeViewData CloneActivityViewData(ProjectTimeRecordingReportingActivityTreeViewData activityViewData)
        {
            var clonedData = new ProjectTimeRecordingReportingActivityTreeViewData();
            clonedData.EntityId = activityViewData.EntityId;
            clonedData.OwnerEntityId = activityViewData.OwnerEntityId;
            clonedData.QueryId = activityViewData.QueryId;
            clonedData.DataServiceKind = activityViewData.DataServiceKind;
            clonedData.Filter = activityViewData.Filter;
            clonedData.StartDate = activityViewData.StartDate;
            clonedData.EndDate = activityViewData.EndDate;
            clonedData.ParentHierarchyPath = activityViewData.ParentHierarchyPath;
            clonedData.Name = activityViewData.Name;
            clonedData.StereoTypeId = activityViewData.StereoTypeId;
            clonedData.StereoTypeHierarchy = activityViewData.StereoTypeHierarchy;
            clonedData.AdditionalValues = new Dictionary<string, object>(activityViewData.AdditionalValues);
            clonedData.StartDate = activityViewData.StartDate;
            return clonedData;
        }

        /// <summary>
        /// NHibernate criteria query on CostCenterWorkingTime. It filters on the given user and on
        /// a Date within FirstDay..LastDay inclusive, then reduces the hits to distinct cost
        /// centers ordered by name.
        /// </summary>
        private IEnumerable<CostCenter> GetCostCentersWithWorkingTimes(RiaSession session, User organizationUser,
            ScaledCostInterval timeInterval)
        {
            var criteria = session.GetNHibernateSession().CreateCriteria<CostCenterWorkingTime>();
            criteria.Add(NHibernate.Criterion.Restrictions.Eq("User", organizationUser));
            criteria.Add(NHibernate.Criterion.Restrictions.Ge("Date", timeInterval.FirstDay));
            criteria.Add(NHibernate.Criterion.Restrictions.Le("Date", timeInterval.LastDay));

            // Distinct uses the default equality of CostCenter. The criteria query runs when List
            // is called here, while the projection and ordering run lazily when the caller
            // enumerates.
            return criteria.List<CostCenterWorkingTime>().Select(c => c.CostCenter).Distinct().OrderBy(cc => cc.Name);
        }

        /// <summary>
        /// Returns the union of activity ids from actual work times and existing activity resources
        /// for all project users. The set removes duplicates across users.
        /// </summary>
        private HashSet<string> GetAllActivityIds(List<ProjectTimeRecordingReportingProjectUserTreeViewData> projectUserViewDatas, TimeRecordingReportingCalculationService calculationService)
        {
            var allIds = new HashSet<string>();

            foreach (var projectUser in projectUserViewDatas)
            {
                // The project user's entity id string, the same form the calculation service is
                // called with in CreateViewDatas.
                var projectUserId = projectUser.EntityId.Id;
                // Activity related data
                foreach (var activityTime in calculationService.GetActualWorkTimesForProjectUser(projectUserId))
                {
                    // Activity ids from work times are converted to strings so they compare with
                    // the Id strings of entity ids.
                    allIds.Add(activityTime.ActivityId.ToString());
                }

                foreach (var sqlActivityResourceViewData in projectUser.ActivityResources.Items.ToList())
                {
                    // Resource rows already hold the activity id as a string.
                    allIds.Add(sqlActivityResourceViewData.ActivityId.Id);
                }
            }

            return allIds;
        }

        /// <summary>
        /// Loads the activity view data for the given ids through the view bound to the Activities
        /// composition and returns it keyed by activity entity id. Returns null when the view type
        /// has no Activities composition.
        /// </summary>
        private Dictionary<string, ProjectTimeRecordingReportingActivityTreeViewData> LoadActivityViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, List<string> activityIds)
        {
            // Get the view composition
            var viewComposition = viewType.ChildViewTypeCompositions.Where(vtc => vtc.ChildRoleName == "Activities").FirstOrDefault();
            if (viewComposition == null)
            {
                return null;
            }

            // Evaluate the view and customized view for the activities
            CustomizedViewType customizedActivityView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
            // The customized child view is preferred. Otherwise the composition's child view type
            // identifies the view to query.
            var viewEntityId = EntityService.GetEntityId(session, customizedActivityView ?? (viewComposition.ChildViewType as object));

            // Create the view data Ids
            var viewDataIds = activityIds.Select(id => new ViewDataId(typeof(ProjectTimeRecordingReportingActivityTreeViewData), new EntityId(typeof(Activity).FullName, typeof(IElement).FullName, id))).ToList();

            // One batch query for all requested activities.
            var preLoadedActivityViewDatas = TreeQueryServiceFactory.QueryViewData(session, viewDataIds, viewEntityId);
            
            // Keys are EntityId.Id strings, the same form as ActivityId.Id on the resources that
            // CreateViewDatas uses for the lookup. Items that are not activity tree view data are
            // dropped.
            return preLoadedActivityViewDatas?.OfType<ProjectTimeRecordingReportingActivityTreeViewData>().ToDictionary(activity => activity.EntityId.Id);
        }

        /// <summary>
        /// Replaces ActivityResources with an empty collection once the totals are computed, so
        /// LoadSubTree finds no resource children for this row.
        /// </summary>
        private void ClearCalculationData(ProjectTimeRecordingReportingProjectUserTreeViewData projectUserViewData)
        {
            // Clean up activity resource view data collection
            projectUserViewData.ActivityResources = new ViewDataCollection<ProjectTimeRecordingReportingActivityResourceTreeViewData>();
        }

        /// <summary>
        /// Builds a resource row for an activity that has recorded time but no real resource.
        /// Planned time is zero, and EntityId is the activity's own entity id because no resource
        /// entity exists. Convert.ToInt64 throws for an id string that is not numeric.
        /// </summary>
        private ProjectTimeRecordingReportingActivityResourceTreeViewData BuildActivityResourceData(RiaSession session, string activityId, EntityId projectUserId)
        {
            var activity = EntityService.QueryEntity<Activity>(session, Convert.ToInt64(activityId));

            var resourceViewData = new ProjectTimeRecordingReportingActivityResourceTreeViewData()
            {
                ActivityId = EntityService.GetEntityId(session, activity),
                ActivityStartDate = activity.StartDate,
                ActivityEndDate = activity.EndDate,
                PlannedWorkingTime = 0,
                ProjectUserId = projectUserId,
                Name = activity.Name,
                EntityId = activity.GetEntityId(session)
            };

            return resourceViewData;
        }

        /// <summary>
        /// Copies a resource view data into the calculation input. A null working time list becomes
        /// an empty collection, so the calculation always receives a collection.
        /// </summary>
        private static ActivityResourceData BuildResourceData(RiaSession session, ProjectTimeRecordingReportingActivityResourceTreeViewData resourceViewData, EntityId projectUserId, EntityId projectId)
        {
            var resourceData = new ActivityResourceData()
            {
                ActivityId = resourceViewData.ActivityId,
                ActivityResourceId = resourceViewData.EntityId,
                ActivityStartDate = resourceViewData.ActivityStartDate,
                ActivityEndDate = resourceViewData.ActivityEndDate,
                PlannedWorkingTime = resourceViewData.PlannedWorkingTime,
                PlannedWorkingTimeOnFirstDay = resourceViewData.PlannedWorkingTimeOnFirstDay,
                PlannedWorkingTimeOnLastDay = resourceViewData.PlannedWorkingTimeOnLastDay,
                ProjectId = projectId,
                ProjectUserId = projectUserId
            };
            if (resourceViewData.ActivityResourceWorkingTimes?.Items != null)
            {
                // The items are wrapped in a new collection of the calculation type.
                resourceData.ActivityResourceWorkingTimes =
                    new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>(resourceViewData
                        .ActivityResourceWorkingTimes.Items);
            }
            else
            {
                resourceData.ActivityResourceWorkingTimes = new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>();
            }

            return resourceData;
        }
        /// <summary>
        /// Calculation input for an activity without a resource. The resource id is null, all
        /// planned values are zero and the working time list is empty, so only recorded times can
        /// contribute.
        /// </summary>
        private static ActivityResourceData BuildResourceData(RiaSession session, ProjectTimeRecordingReportingActivityTreeViewData activityViewData, EntityId projectUserId, EntityId projectId)
        {
            var resourceData = new ActivityResourceData()
            {
                ActivityId = activityViewData.EntityId,
                ActivityResourceId = null,
                ActivityStartDate = activityViewData.StartDate,
                ActivityEndDate = activityViewData.EndDate,
                PlannedWorkingTime = 0,
                PlannedWorkingTimeOnFirstDay = 0,
                PlannedWorkingTimeOnLastDay = 0,
                ProjectId = projectId,
                ProjectUserId = projectUserId,
                ActivityResourceWorkingTimes = new ViewDataCollection<ActivityResourceWorkingTimeRecordingViewData>()
            };

            return resourceData;
        }
        /// <summary>
        /// Prepares the ScaledCostContext that CreateViewDatas reads. Settings passed in the
        /// context view data take precedence. Missing interval dates are refreshed from the
        /// customized view, grid columns are computed only once, and view settings fall back to
        /// GetSettings.
        /// </summary>
        public override void GetTreeQueryContext(RiaSession session, CustomizedViewType customizedViewType, TreeQuery treeQuery, ViewData contextViewData = null)
        {
            // Returns without touching Context when either argument is null. CreateViewDatas then
            // throws unless an earlier call already filled the context.
            if (treeQuery == null || customizedViewType == null)
                return;

            var scaledCostContext = Context as ScaledCostContext;
            if (scaledCostContext == null)
            {
                // A new context is created and stored, so later calls and CreateViewDatas share
                // the same instance.
                scaledCostContext = new ScaledCostContext();
                Context = scaledCostContext;
            }

            // Settings carried by the report view data replace any stored setting, even one that
            // already has dates.
            if (contextViewData is ProjectTimeRecordingReportingViewData viewData && viewData.ScaledCostSettings != null)
            {
                scaledCostContext.CurrentSetting = viewData.ScaledCostSettings;
            }

            // When dates are still missing, fresh settings are loaded for the customized view.
            if (scaledCostContext.CurrentSetting == null || 
                !scaledCostContext.CurrentSetting.IntervalStartDate.HasValue ||
                !scaledCostContext.CurrentSetting.IntervalEndDate.HasValue)
            {
                scaledCostContext.CurrentSetting =
                    ActivityCostQueryUtil.RefreshScaledCostSettings(session, customizedViewType);
            }

            // Grid columns are computed from the tree query only when none are stored yet.
            if (scaledCostContext.GridColumns == null || scaledCostContext.GridColumns.Count == 0)
            {
                scaledCostContext.GridColumns = GetTreeGridColumns(treeQuery);
            }

            // View settings sent with the report view data overwrite the stored ones.
            if (contextViewData is ProjectTimeRecordingReportingViewData projUserViewData && projUserViewData.Settings != null)
            {
                scaledCostContext.CurrentViewSettings = projUserViewData.Settings;
            }

            if (scaledCostContext.CurrentViewSettings == null)
            {
                // Settings are derived from the customized view and the grid columns only when
                // none were supplied.
                scaledCostContext.CurrentViewSettings = GetSettings(session, customizedViewType, scaledCostContext.GridColumns);
            }
        }

        /// <summary>
        /// Fills the row's ActivityResources from the ActivityResources sub-query, using that child
        /// view's own service to build the rows for this parent row. Other compositions are ignored
        /// here because their children are built in CreateViewDatas.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ProjectTimeRecordingReportingProjectUserTreeViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                // Child views that are not tree query views have no sub-query to read.
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                // The key identifies this composition's sub-query in the query result.
                var queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                if (viewTypeComposition.ChildRoleName == "ActivityResources")
                {
                    // A null sub-result leaves ActivityResources untouched.
                    var subQueryResult = SubQueryResult(queryResult, queryKey);
                    if (subQueryResult != null)
                    {
                        // The cast requires the child service to be the activity resource tree
                        // grid service, since InternalCreateViewDatas is called on that type. The
                        // parent row limits the results to this project user.
                        var activityResourceViewDatas = ((ProjectTimeRecordingReportingActivityResourceTreeViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
                        // mapping activity resource views to special ViewDataCollection
                        viewData.ActivityResources = new ViewDataCollection<ProjectTimeRecordingReportingActivityResourceTreeViewData>(activityResourceViewDatas.Cast<ProjectTimeRecordingReportingActivityResourceTreeViewData>().ToList());
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base query, then the sub-queries, then the manual composition queries, which do
        /// nothing here. The result goes to CreateViewDatas with a null parent row so that the base
        /// rows are used.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var queryService = new TreeQuerySqlService(session, query);
            queryService.ExecuteSqlBaseQuery(queryContext);
            queryService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
        }

        /// <summary>
        /// Marks the lazy children as loaded and gives the row an empty set of extra child rows. No
        /// data is queried.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ProjectTimeRecordingReportingProjectUserTreeViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Walks the child collections already held by the row (activity resources, activities and
        /// cost centers) and recurses into each with depth minus one. With a sub-tree request, only
        /// children that have their own sub-request are visited. Viewdata of any other type throws.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var iTaskListViewData = viewData as ProjectTimeRecordingReportingProjectUserTreeViewData;
            if (iTaskListViewData == null)
                throw new ArgumentException("view data must be of type ProjectTimeRecordingReportingProjectUserTreeViewData", nameof(viewData));

            if (subTreeRequest == null)
            {
                // Without a request, depth 0 stops the walk before any child is visited.
                if (depth == 0)
                    return;

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, iTaskListViewData, subTreeRequest, depth, filters);
            }
            else if (!subTreeRequest.DontRefresh)
            {
                // With a request that allows refreshing, the lazy state is reset only when the
                // request says the lazy children were loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, iTaskListViewData, subTreeRequest, depth, filters);
            }
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var treeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViews = null;
                    // Each role name maps to one collection. A null collection leaves childViews
                    // null, and that role is skipped.
                    if (viewTypeComposition.ChildRoleName == "ActivityResources" && iTaskListViewData.ActivityResources != null)
                    {
                        childViews = iTaskListViewData.ActivityResources.Items;
                    }
                    if (viewTypeComposition.ChildRoleName == "Activities" && iTaskListViewData.Activities != null)
                    {
                        childViews = iTaskListViewData.Activities.Items;
                    }
                    if (viewTypeComposition.ChildRoleName == "CostCenters" && iTaskListViewData.CostCenters != null)
                    {
                        childViews = iTaskListViewData.CostCenters.Items;
                    }
                    if (childViews != null)
                    {
                        foreach (var viewDataItem in childViews)
                        {
                            if (subTreeRequest == null)
                            {
                                // Without a request, every child is loaded one level shallower.
                                treeGridService.LoadSubTree(session, customizedChildViewType, childViewType, viewDataItem, null, depth - 1, filters);
                            }
                            else
                            {
                                // Children missing from the request's sub-requests are not loaded.
                                if (subTreeRequest.TryGetSubTreeSubRequest(viewDataItem.ViewDataId, out SubTreeRequest childViewTypeSubTreeRequest))
                                {
                                    treeGridService.LoadSubTree(session, customizedChildViewType, childViewType, viewDataItem, childViewTypeSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }

            if (iTaskListViewData.AdditionalChildRows != null)
            {
                // Extension rows are passed on with the same request and depth minus one.
                // CreateViewDatas sets this collection to an empty list.
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, iTaskListViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// When project users are queried under a project in the time recording report view, the
        /// child query is tied to the parent project's identifier. A hidden OwnerID property on the
        /// IElement base table becomes the context property used for that link.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "PROJECT" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingReportingViewData")
            {
                // The parent's source table and its identifier alias and field tell the child
                // query which parent value to match.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // OwnerID is read from the IElement base table and kept hidden, so it serves only
                // as the context value.
                var ownerIdProperty = new TreeQueryColumnValueProperty(
                    thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                    typeof(long),
                    "OwnerID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(ownerIdProperty);
                thisQuery.ContextProperty = ownerIdProperty;
            }
        }

        /// <summary>
        /// View type extensions are not supported by this service; calling this throws.
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// No composition is loaded lazily, so all sub-queries run with the parent query.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No composition is treated as manual, which matches the empty
        /// ExecuteSqlManualViewCompositionSubQueries.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No manual sub-queries exist, so QueryViewData's call does nothing.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
        }

        /// <summary>
        /// Relationships are matched by plain ids, not hierarchical ids.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// This service provides no single tree-grid root view data and always returns null.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
        #endregion implementation of abstract methods

        /// <summary>
        /// Builds the ProjectUser table with IElement as its base table. Revision tables use a
        /// different physical table name and identifier fields, while the entity name stays
        /// PROJECTUSER for the join checks.
        /// </summary>
        public TreeQueryTable GetQueryTable_ProjectUser(string tableAlias, bool getRevisionTable)
        {
            var tableQueryPart = new TreeQueryTable(getRevisionTable ? "ProjectUserRevision" : "PROJECTUSER", "PROJECTUSER",
                                                    tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                // In the revision table, the row id, entity id and revision point are separate
                // fields.
                tableQueryPart.TableIdentifierField = "ProjectUserRevisionID";
                tableQueryPart.EntityIdentifierField = "ProjectUserID";
                tableQueryPart.RevisionPointIdentifierField = "ProjectUserRevisionPointID";

                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectUserRevision";
                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                // In the live table, the row id and the entity id are the same ID field.
                tableQueryPart.TableIdentifierField = "ID";
                tableQueryPart.EntityIdentifierField = tableQueryPart.TableIdentifierField;
                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ProjectUser";
                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The base table alias adds "_IElement" to the given alias. For example, "pu" becomes
            // "pu_IElement", which keeps aliases unique per joined table.
            tableQueryPart.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return tableQueryPart;
        }

        /// <summary>
        /// Builds the IElement base table. It carries the version, the hierarchical owner id path
        /// and the stereotype field for user-defined properties. Revision tables also get revision
        /// kind and deleted revision stub fields.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var tableQueryPart = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement",
                                                    tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                tableQueryPart.TableIdentifierField = "IElementRevisionID";
                tableQueryPart.EntityIdentifierField = "IElementID";
                tableQueryPart.RevisionPointIdentifierField = "IElementRevisionPointID";
                tableQueryPart.RevisionKindField = "RevisionKind";
                tableQueryPart.DeletedRevisionStubField = "DeletedRevisionStub";

                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";

                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";

                tableQueryPart.VersionField = "Version";
            }
            else
            {
                tableQueryPart.TableIdentifierField = "IElementID";
                tableQueryPart.EntityIdentifierField = tableQueryPart.TableIdentifierField;
                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

                tableQueryPart.VersionField = "Version";
            }

            // These settings apply to live and revision tables alike.
            tableQueryPart.HierarchyIdPathField = "HierarchicalOwnerId";
            tableQueryPart.IsElementUserdefinedPropertiesOwner = true;
            tableQueryPart.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return tableQueryPart;
        }

        /// <summary>
        /// Builds the stereotype table that joins to IElement.StereoTypeID. It has no base table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            var tableQueryPart = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType",
                                                    tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                tableQueryPart.TableIdentifierField = "IStereoTypeRevisionID";
                tableQueryPart.EntityIdentifierField = "IStereoTypeID";
                tableQueryPart.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                tableQueryPart.RevisionKindField = "RevisionKind";
                tableQueryPart.DeletedRevisionStubField = "DeletedRevisionStub";

                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";

                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";

                tableQueryPart.VersionField = "Version";
            }
            else
            {
                tableQueryPart.TableIdentifierField = "IStereoTypeID";
                tableQueryPart.EntityIdentifierField = tableQueryPart.TableIdentifierField;
                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";

                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";

                tableQueryPart.VersionField = "Version";
            }

            return tableQueryPart;
        }

        /// <summary>
        /// Builds the user table under the entity name USER. CreateQueryJoinForViewTypePath and
        /// GetResultEntityId in CreateViewDatas both match that name.
        /// </summary>
        public TreeQueryTable GetQueryTable_User(string tableAlias, bool getRevisionTable)
        {
            var tableQueryPart = new TreeQueryTable(getRevisionTable ? "UserRevision" : "USER", "USER",
                                                    tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                // The revision entity identifier is UserID; the ProjectUser to User join and
                // CreateUserIdProperty pick UserID or ID to match.
                tableQueryPart.TableIdentifierField = "UserRevisionID";
                tableQueryPart.EntityIdentifierField = "UserID";
                tableQueryPart.RevisionPointIdentifierField = "UserRevisionPointID";

                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.UserRevision";

                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                tableQueryPart.TableIdentifierField = "ID";
                tableQueryPart.EntityIdentifierField = tableQueryPart.TableIdentifierField;
                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.User";

                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The user table gets its own IElement base table with the "_IElement" alias suffix.
            tableQueryPart.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return tableQueryPart;
        }

        /// <summary>
        /// Builds the database user table. Unlike the other live tables, its identifier field is
        /// DatabaseUserID rather than ID.
        /// </summary>
        public TreeQueryTable GetQueryTable_DatabaseUser(string tableAlias, bool getRevisionTable)
        {
            var tableQueryPart = new TreeQueryTable(getRevisionTable ? "DatabaseUserRevision" : "DatabaseUser", "DatabaseUser", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                tableQueryPart.TableIdentifierField = "DatabaseUserRevisionID";
                tableQueryPart.EntityIdentifierField = "DatabaseUserID";
                tableQueryPart.RevisionPointIdentifierField = "DatabaseUserRevisionPointID";

                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.DatabaseUserRevision";

                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                tableQueryPart.TableIdentifierField = "DatabaseUserID";
                tableQueryPart.EntityIdentifierField = tableQueryPart.TableIdentifierField;
                tableQueryPart.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.DatabaseUser";

                tableQueryPart.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The database user table also sits on its own IElement base table.
            tableQueryPart.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return tableQueryPart;
        }

        /// <summary>
        /// Bool column ISDISABLED of the attribute table. CreateViewDatas casts it directly, so a
        /// null value there would fail.
        /// </summary>
        private TreeQueryProperty CreateIsDisabledProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISDISABLED")
            {
                BuiltInPropertyName = "IsDisabled",
                IsBuiltInProperty = true,
                IsSelectable = false,
            };
        }

        /// <summary>
        /// Bool column ISACTIVE. It is also cast directly in CreateViewDatas, and a false value
        /// marks the user as excluded.
        /// </summary>
        private TreeQueryProperty CreateIsActiveProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISACTIVE")
            {
                BuiltInPropertyName = "IsActive",
                IsBuiltInProperty = true,
                IsSelectable = false,
            };
        }

        /// <summary>
        /// Uses the same ISDISABLED column name as CreateIsDisabledProperty. The separate built-in
        /// name UserIsDisabled keeps the two result aliases apart, and a missing value reads as
        /// false.
        /// </summary>
        private TreeQueryProperty CreateUserIsDisabledProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISDISABLED")
            {
                BuiltInPropertyName = "UserIsDisabled",
                IsBuiltInProperty = true,
                IsSelectable = false,
            };
        }

        /// <summary>
        /// The column is spelled IsDisabled here. A missing value reads as false in
        /// CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateDatabaseUserIsDisabledProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "IsDisabled")
            {
                BuiltInPropertyName = "DatabaseUserIsDisabled",
                IsBuiltInProperty = true,
                IsSelectable = false,
            };
        }

        /// <summary>
        /// Column UserID on revision tables and ID on live tables, matching the user table
        /// identifiers. CreateViewDatas reads it with the entity name USER to load the user entity.
        /// </summary>
        private TreeQueryProperty CreateUserIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "UserID" : "ID")
            {
                BuiltInPropertyName = "UserId",
                IsBuiltInProperty = true,
                IsSelectable = false,
            };
        }
    }
}
