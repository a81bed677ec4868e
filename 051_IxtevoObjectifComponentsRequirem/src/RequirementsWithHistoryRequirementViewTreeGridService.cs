/*
 * Builds a tree-grid view of requirements together with their revision history, using the
 * tree-query framework. GetSourceTable and the GetQueryTable_ methods describe each SQL table in a
 * current or revision variant, and each table is chained to its base table.
 * CreateQueryJoinForViewTypePath adds joins to the stereotype and the state, and CreateProperty
 * maps each view attribute name to a column or computed property. QueryViewData runs the base
 * query and its sub-queries; CreateViewDatas then turns the result rows into view datas, attaches
 * the associated project user children and fills the computed stereotype hierarchy and user list.
 * Revisions are not part of the SQL result: LoadSubTree fills them on demand through
 * LoadViewDataForLazyChildCollections, which reads each requirement revision through the entity
 * API, and then recurses into child view types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using NHibernate;

using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaFilter;

using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices {

    /// <summary>
    /// Service class providing query operations for
    /// RequirementsWithHistoryRequirementViewDatas.
    /// </summary>
    public class RequirementsWithHistoryRequirementViewTreeGridService : TreeGridServiceBase {

        #region "Tree Property Creation"

        /// <summary>
        /// Marked as not selectable and typed as string. Its value is never read from a result row;
        /// CreateViewDatas sets StereoTypeHierarchy afterwards by loading the stereotype entity by
        /// id.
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
        /// Reads Identifier through the domain element property mechanism as text. It is registered
        /// as built-in, so CreateViewDatas can fetch it with BuiltInDomainElementPropertyValue
        /// under the name "Identifier".
        /// </summary>
        private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Text, typeof(string), viewAttribute.Name, displayName, "Identifier")
            {
                BuiltInPropertyName = "Identifier",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// Plain-text large-text domain element property that is not built-in. CreateViewDatas
        /// never reads it through a built-in alias and sets no typed field for it. The creators
        /// below, up to CreateRemarksToAcceptanceProperty, differ from this one only in the domain
        /// element property name they read.
        /// </summary>
        private TreeQueryProperty CreateContentProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "Content")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                IsBuiltInProperty = false,
            };
        }

        /// <summary>
        /// Same shape as the Content creator, reading the SourceOther domain element property.
        /// </summary>
        private TreeQueryProperty CreateSourceOtherProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "SourceOther")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                IsBuiltInProperty = false,
            };
        }

        private TreeQueryProperty CreateApproachAndReasonProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "ApproachAndReason")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                IsBuiltInProperty = false,
            };
        }

        /// <summary>
        /// Risk text is kept as a plain large-text value, exactly like the other non-built-in text
        /// properties.
        /// </summary>
        private TreeQueryProperty CreateRiskDescriptionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "RiskDescription")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                IsBuiltInProperty = false,
            };
        }

        private TreeQueryProperty CreateRiskEstimationProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "RiskEstimation")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                IsBuiltInProperty = false,
            };
        }

        private TreeQueryProperty CreateProceduresProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "Procedures")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                IsBuiltInProperty = false,
            };
        }

        private TreeQueryProperty CreateOtherAcceptanceCriteriaProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "OtherAcceptanceCriteria")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                IsBuiltInProperty = false,
            };
        }

        private TreeQueryProperty CreateRemarksToAcceptanceProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "RemarksToAcceptance")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                IsBuiltInProperty = false,
            };
        }

        /// <summary>
        /// PlannedWorkload is the only domain element property here that is read as a long rather
        /// than as text. On the revision path, LoadViewDataForLazyChildCollections copies it from
        /// the revision entity instead.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Long, typeof(long), viewAttribute.Name, displayName, "PlannedWorkload")
            {
                IsBuiltInProperty = false,
            };
        }

        /// <summary>
        /// Name lives on the IElement base table, so the column is taken from the IElement table
        /// reached through attributeTable's base-table chain. For a requirement table aliased "r"
        /// this is the table aliased "r_IElement", not the IDomainElement table itself.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
            {
                BuiltInPropertyName = "Name",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// attributeTable is expected to be the stereotype table added by
        /// CreateQueryJoinForViewTypePath. IStereoType has no base table, so its own Name column is
        /// read. The built-in name "StereoTypeName" is the alias key that CreateViewDatas looks up.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name")
            {
                BuiltInPropertyName = "StereoTypeName",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// Reads the Icon column as bytes flagged as an image. CreateViewDatas casts the cell found
        /// under the "CurrentStateIcon" alias straight to byte[].
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(byte[]), viewAttribute.Name, displayName, "Icon")
            {
                ByteArrayFormat = ByteArrayFormat.Image,
                BuiltInPropertyName = "CurrentStateIcon",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// On the joined state table, Name sits two levels down: IState has IStateElement as its
        /// base table, and IStateElement has IElement as its base.
        /// BaseTableByEntityName("IElement") therefore reaches that innermost table.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
            {
                BuiltInPropertyName = "CurrentStateName",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// Reads the stereotype's own key column. CreateViewDatas turns it into an entity id with
        /// GetResultEntityId under "StereoTypeId", and the later hierarchy lookup depends on that
        /// id.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID")
            {
                BuiltInPropertyName = "StereoTypeId",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// Same as the stereotype id, but using the state table's IStateID key and the built-in
        /// name "CurrentStateId".
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStateID")
            {
                BuiltInPropertyName = "CurrentStateId",
                IsBuiltInProperty = true,
            };
        }

        #endregion

        /// <summary>
        /// Source rows always come from the requirement table chain; getRevisionTable only selects
        /// the revision-table variant of every table in that chain.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable) {
            return GetQueryTable_Requirement(aliasName, getRevisionTable);
        }

        public override Type ViewDataType {
            get { return typeof(RequirementsWithHistoryRequirementViewData); }
        }

        /// <summary>
        /// Matches the EntityTypeId that GetQueryTable_Requirement sets on the non-revision
        /// requirement table.
        /// </summary>
        public override string SourceEntityFullName {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; }
        }

        /// <summary>
        /// Gives the table name, not the type name; GetQueryTable_Requirement passes this same
        /// value as the entity name of its table.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "IDomainElement"; }
        }

        /// <summary>
        /// Supplies joins for the two navigations this view follows from a requirement. Both checks
        /// need an IElement table in the parent's chain, because the foreign key columns
        /// StereoTypeID and CurrentStateID sit on IElement. The new table copies the parent's
        /// revision flag, so a revision query joins revision tables of the target as well. Any
        /// other navigation returns null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) {
            if ((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "StereoType") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"))  {
                TreeQueryTable baseStereoTypeTable = GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable);
                // Matches the parent's IElement.StereoTypeID against the stereotype table's
                // IStereoTypeID, under a fresh alias from the tree query, and flags the join as
                // built-in.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", baseStereoTypeTable, null, "IStereoTypeID") { IsBuiltIn = true };
            }
            if ((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "CurrentState") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState"))  {
                // The state table brings its own IStateElement and IElement base tables;
                // CreateCurrentStateNameProperty relies on them to reach Name.
                TreeQueryTable baseStateTable = GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable);
                // Matches the parent's IElement.CurrentStateID against IStateID in the same way as
                // the stereotype join.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", baseStateTable, null, "IStateID") { IsBuiltIn = true };
            }
            return null;
        }

        /// <summary>
        /// Dispatches from the view attribute name to the matching creator. A customized attribute,
        /// when present, supplies the display name; otherwise the raw attribute name is shown, so
        /// an uncustomized "CurrentState Name" is displayed as "CurrentState Name". The names
        /// containing a space expect attributeTable to be the joined stereotype or state table,
        /// while the plain names use the requirement table chain.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute) {
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "Identifier")
            {
                return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Content")
            {
                return CreateContentProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "SourceOther")
            {
                return CreateSourceOtherProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "ApproachAndReason")
            {
                return CreateApproachAndReasonProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "RiskDescription")
            {
                return CreateRiskDescriptionProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "RiskEstimation")
            {
                return CreateRiskEstimationProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Procedures")
            {
                return CreateProceduresProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "OtherAcceptanceCriteria")
            {
                return CreateOtherAcceptanceCriteriaProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "RemarksToAcceptance")
            {
                return CreateRemarksToAcceptanceProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "PlannedWorkload")
            {
                return CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CurrentState Icon")
            {
                return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CurrentState Name")
            {
                return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "CurrentState Id")
            {
                return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "AssociatedProjectUsers")
            {
                return CreateAssociatedProjectUsersProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            else {
                // Any name without a branch above throws a plain Exception rather than returning
                // null. Every attribute passed in must therefore appear in this chain.
                throw(new Exception("Invalid property name"));
            }
        }

        /// <summary>
        /// Turns SQL result rows into requirement view datas. With no parent row, the base query's
        /// rows are used. With a parent row, only the sub-query rows for queryKey that belong to
        /// that parent are used, which is the case when this view is nested under another one. A
        /// null row set yields an empty list.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow) {

            List<ViewData> outputViewDatas = new List<ViewData>();

            IEnumerable<Hashtable> baseQueryResultRows;
            if (parentViewDataResultRow == null)
                baseQueryResultRows = GetBaseQueryResultRows(queryResult);
            else
                baseQueryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);

            if (baseQueryResultRows == null)
                return outputViewDatas;

            // Each built-in value is read by the alias the query result recorded for its built-in
            // property name. The casts follow the types chosen in the creators: string for the
            // names, byte[] for the icon and DateTime for TimeStamp.
            foreach (Hashtable viewDataResultRow in baseQueryResultRows) {
                // QueryId comes from the customized view type when one is given, and otherwise
                // from the base view type.
                RequirementsWithHistoryRequirementViewData viewData = new RequirementsWithHistoryRequirementViewData {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    Identifier = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataResultRow, "Identifier"),
                    Name = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                    StereoTypeName = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                    CurrentStateIcon = (byte[])viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]],
                    CurrentStateName = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]],
                    StereoTypeId = queryResult.GetResultEntityId(viewDataResultRow, "StereoTypeId", "IStereoType"),
                    CurrentStateId = queryResult.GetResultEntityId(viewDataResultRow, "CurrentStateId", "IState"),
                    TimeStamp = (DateTime)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow),
                };

                // Child user views must be attached here, before the second pass below reads
                // AssociatedProjectUserViews.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);

                // Extension rows start empty on every build; LoadSubTree walks whatever has been
                // added to them.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                outputViewDatas.Add(viewData);
            }

            // A second pass over the finished list. OfType only narrows the type, since every item
            // added above is a requirement view data.
            foreach (var viewData in outputViewDatas.OfType<RequirementsWithHistoryRequirementViewData>())
            {
                // Loads the stereotype entity once per row by the id read from the result, and
                // then asks it for its hierarchy.
                viewData.StereoTypeHierarchy = EntityService.QueryEntity<IStereoType>(session, viewData.StereoTypeId).GetStereoTypeHierarchy(session);
                // Revisions start as a lazy placeholder; LoadViewDataForLazyChildCollections
                // replaces it with the loaded history.
                viewData.Revisions = new LazyViewDataCollection<RequirementsWithHistoryRequirementRevisionViewData>(1);

                var users = new List<string>();
                // When Items is null, no names are collected and the joined text below is an empty
                // string.
                if (viewData.AssociatedProjectUserViews.Items != null)
                {
                    string lastName = null;
                    foreach (var userView in viewData.AssociatedProjectUserViews.Items)
                    {
                        if (!string.IsNullOrWhiteSpace(userView.DatabaseUserFullName))
                        {
                            lastName = userView.DatabaseUserFullName;
                        }
                        userView.WorkingTime.ToString();
                        if (lastName != null) {
                            users.Add(lastName);
                        }
                    }
                }
                // Names are sorted with the default string comparer and joined with a comma and a
                // space; for example, "b" and "a" give "a, b".
                viewData.AssociatedProjectUsers = string.Join(", ", users.OrderBy(name => name));
            }

            return outputViewDatas;
        }

        /// <summary>
        /// Considers only compositions whose child is a tree-query view type, and of those builds
        /// only the "AssociatedProjectUserViews" role. The child service builds the user view datas
        /// from the sub-query rows that belong to this requirement's row. If no sub-query result
        /// exists for the key, the property keeps whatever value it had.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsWithHistoryRequirementViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions) {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
                    CustomizedViewType customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    string subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                    if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews") {
                        TreeQuerySqlResult subQuerySqlResult = SubQueryResult(queryResult, subQueryKey);
                        if (subQuerySqlResult != null) {
                            // The cast throws InvalidCastException if the service registered for
                            // the child view type is a different class.
                            List<ViewData> childViewDatas = ((RequirementsWithHistoryAssociatedProjectUserViewTreeGridService)GetTreeGridQueryService(session,viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session,childViewType,customizedChildView,subQueryKey,subQuerySqlResult,viewDataSqlResultRow);
                            viewData.AssociatedProjectUserViews = new ViewDataCollection<RequirementsWithHistoryAssociatedProjectUserViewData>(childViewDatas.Cast<RequirementsWithHistoryAssociatedProjectUserViewData>().ToList());
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs the base query, then its sub-queries, then the manual composition hook, which is
        /// empty in this class. Only after that does it build view datas from the collected result,
        /// passing no parent row so that top-level rows are used.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType) {
            TreeQuerySqlService querySqlService = new TreeQuerySqlService(session, query);
            querySqlService.ExecuteSqlBaseQuery(queryContext);
            querySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, querySqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, querySqlService.Result, null);
        }

        /// <summary>
        /// Fills Revisions from the entity history instead of from SQL. Each revision produces one
        /// revision view data, built from its history entry view data plus values read from the
        /// revision entity. Only attributes that the customized view shows are copied into
        /// AdditionalValues, and the list ends up sorted newest first.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsWithHistoryRequirementViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters) {
            // Extension rows are reset to empty on each lazy load, and the view data is marked as
            // having its lazy children loaded before any revision is read.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;

            // Requests the requirement's revisions over a fixed, wide window of revision times;
            // each result is then read through the entity API rather than the tree query.
            var requirementRevisions = EntityService.QueryEntity<Requirement>(session, viewData.EntityId).GetRevisionsByRevisionTime(session, new DateTime(1800, 1, 1), new DateTime(2100, 1, 1));
            var requirementsWithHistoryRequirementRevisionViewDataList = new List<RequirementsWithHistoryRequirementRevisionViewData>();

            // The attribute names and user-defined property types are computed once and reused for
            // every revision in the loop.
            var getNecessaryAttributes = GetNecessaryAttributes(session, customizedViewType);
            var getCustomizedViewTypeUserDefinedProperties = GetUserDefinedProperties(customizedViewType);

            // Fetched once, for the default-value lookups inside the loop.
            var nhibernateSession = session.GetNHibernateSession();

            foreach (var requirementRevision in requirementRevisions)
            {
                // The history entry view data, queried at depth 0 with no filters, supplies the
                // name, state, description, date, user and version of this revision.
                var historyEntryViewData = ViewDataServiceFactory.QueryViewData<RequirementHistoryEntryViewData>(session, requirementRevision, 0, Enumerable.Empty<Filter>());

                // Stereotype name, id and hierarchy come from the revision entity's StereoType,
                // while the state and name fields come from the history entry.
                var requirementsWithHistoryRequirementRevisionViewData = new RequirementsWithHistoryRequirementRevisionViewData()
                {
                    ElementHistoryEntryView = historyEntryViewData.ElementHistoryEntryView,
                    EntityId = historyEntryViewData.EntityId,
                    Name = historyEntryViewData.ElementHistoryEntryView.Name,
                    StereoTypeName = requirementRevision.StereoType.Name,
                    StereoTypeId = EntityService.GetEntityId(session, requirementRevision.StereoType),
                    StereoTypeHierarchy = requirementRevision.StereoType.GetStereoTypeHierarchy(session),
                    CurrentStateName = historyEntryViewData.ElementHistoryEntryView.CurrentStateName,
                    CurrentStateId = historyEntryViewData.ElementHistoryEntryView.CurrentStateId,
                    CurrentStateIcon = historyEntryViewData.ElementHistoryEntryView.CurrentStateIcon,
                    Identifier = requirementRevision.Identifier,
                    Description = historyEntryViewData.ElementHistoryEntryView.Description,
                    Date = historyEntryViewData.ElementHistoryEntryView.Date,
                    UserName = historyEntryViewData.ElementHistoryEntryView.UserName,
                    EntityVersion = historyEntryViewData.ElementHistoryEntryView.EntityVersion,
                    AdditionalValues = new Dictionary<string, object>(),
                };

                // Each built-in field is copied only when the customized view includes an
                // attribute with that exact name. A view showing only Content and IsFixed gets
                // exactly those two keys. IsFixed has no SQL creator in CreateProperty but is
                // still copied here.
                if (getNecessaryAttributes.Contains("Content"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("Content", requirementRevision.Content);
                }
                if (getNecessaryAttributes.Contains("SourceOther"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("SourceOther", requirementRevision.SourceOther);
                }
                if (getNecessaryAttributes.Contains("ApproachAndReason"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("ApproachAndReason", requirementRevision.ApproachAndReason);
                }
                if (getNecessaryAttributes.Contains("RiskDescription"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("RiskDescription", requirementRevision.RiskDescription);
                }
                if (getNecessaryAttributes.Contains("RiskEstimation"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("RiskEstimation", requirementRevision.RiskEstimation);
                }
                if (getNecessaryAttributes.Contains("Procedures"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("Procedures", requirementRevision.Procedures);
                }
                if (getNecessaryAttributes.Contains("OtherAcceptanceCriteria"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("OtherAcceptanceCriteria", requirementRevision.OtherAcceptanceCriteria);
                }
                if (getNecessaryAttributes.Contains("RemarksToAcceptance"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("RemarksToAcceptance", requirementRevision.RemarksToAcceptance);
                }
                if (getNecessaryAttributes.Contains("PlannedWorkload"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("PlannedWorkload", requirementRevision.PlannedWorkload);
                }
                if (getNecessaryAttributes.Contains("IsFixed"))
                {
                    requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add("IsFixed", requirementRevision.IsFixed);
                }

                // AllProperties is read only when at least one user-defined property is requested,
                // so views without such properties never touch it.
                IEnumerable<IPropertyRevision> requirementRevisionAllProperties = Enumerable.Empty<IPropertyRevision>();
                if (getCustomizedViewTypeUserDefinedProperties.Any())
                {
                    requirementRevisionAllProperties = requirementRevision.AllProperties;
                }
                foreach (var userDefinedPropertyToLoad in getCustomizedViewTypeUserDefinedProperties)
                {
                    // A key that is already present is left as it is; without this check,
                    // Dictionary.Add would throw on the duplicate.
                    if (!requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.ContainsKey(userDefinedPropertyToLoad.Key))
                    {
                        // Matches on the property type's Uuid as produced by ToString, which is
                        // the same string form GetUserDefinedProperties uses for its keys.
                        IPropertyRevision propertyRevision = requirementRevisionAllProperties.FirstOrDefault(prop => prop.PropertyType.Uuid.ToString() == userDefinedPropertyToLoad.Key);
                        if (propertyRevision == null)
                        {
                            // Falls back to the property type's default value at the revision's
                            // context revision point; the null-conditional yields null when no
                            // property type revision is found there.
                            propertyRevision = nhibernateSession.GetPropertyTypeRevisionByContextRevisionPointId(userDefinedPropertyToLoad.Key, requirementRevision.Instance.ContextRevisionPointId)?.DefaultValue;
                        }
                        if (propertyRevision == null)
                        {
                            // With neither a stored value nor a default, the key is left out
                            // rather than added with a null value.
                            continue;
                        }

                        // The stored value is converted according to the property kind recorded by
                        // GetUserDefinedProperties.
                        requirementsWithHistoryRequirementRevisionViewData.AdditionalValues.Add(userDefinedPropertyToLoad.Key, GetPropertyRevisionValue(propertyRevision, userDefinedPropertyToLoad.Value));
                    }
                }

                requirementsWithHistoryRequirementRevisionViewDataList.Add(requirementsWithHistoryRequirementRevisionViewData);
            }

            // Sorts newest first by history date. OrderByDescending is stable, so revisions with
            // equal dates keep the order in which they were returned.
            var orderedRequirementRevisionViewDatas = requirementsWithHistoryRequirementRevisionViewDataList.OrderByDescending(item => item.Date).ToList();
            viewData.Revisions = new LazyViewDataCollection<RequirementsWithHistoryRequirementRevisionViewData>(orderedRequirementRevisionViewDatas);
        }

        /// <summary>
        /// Converts a property revision by its kind. Numeric and hierarchical kinds both read as
        /// long, time and date kinds both read as DateTime, and any other kind yields an empty
        /// string instead of throwing.
        /// </summary>
        private object GetPropertyRevisionValue(IPropertyRevision propertyRevision, PropertyTypeType propertyTypeType)
        {
            switch (propertyTypeType)
            {
                case PropertyTypeType.PTT_BOOLEANPROPERTY:
                    return propertyRevision.ValueAsBool;
                case PropertyTypeType.PTT_ENUMPROPERTY:
                    // An enum property may have no value set; it then reads as null instead
                    // of throwing.
                    return propertyRevision.ValueAsEnumValue?.Name;
                case PropertyTypeType.PTT_NUMERICPROPERTY:
                case PropertyTypeType.Hierarchical:
                    return propertyRevision.ValueAsLong;
                case PropertyTypeType.PTT_STRINGPROPERTY:
                    return propertyRevision.ValueAsString;
                case PropertyTypeType.Time:
                case PropertyTypeType.PTT_DATEPROPERTY:
                    return propertyRevision.ValueAsDateTime;
                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Collects the names of the view attributes from the customized view and from the
        /// customized view of its first child composition only. Attributes that resolve to null are
        /// dropped, and Distinct removes names shared by the parent and the child.
        /// </summary>
        private List<string> GetNecessaryAttributes(RiaSession session, CustomizedViewType customizedViewType)
        {
            var content = customizedViewType.ChildCustomizedViewTypeCompositions.FirstOrDefault();
            var attributes = customizedViewType.CustomizedViewAttributes.ToList().Select(attribute => attribute.GetViewAttribute(session)).ToList();
            if (content != null)
            {
                attributes.AddRange(content.ChildCustomizedViewType.CustomizedViewAttributes.Select(attribute => attribute.GetViewAttribute(session)));
            }
            return attributes.Where(attribute => attribute != null).Select(attribute => attribute.Name).Distinct().ToList();
        }

        /// <summary>
        /// Maps user-defined property type Uuid strings to their property kinds, looking at the
        /// same two customized views as GetNecessaryAttributes. Assignment through the indexer
        /// means a Uuid seen twice keeps the later kind instead of throwing.
        /// </summary>
        private Dictionary<string, PropertyTypeType> GetUserDefinedProperties(CustomizedViewType customizedViewType)
        {
            var content = customizedViewType.ChildCustomizedViewTypeCompositions.FirstOrDefault();
            var propertyTypes = customizedViewType.CustomizedViewAttributes.Where(a => a.AttributeKind == ViewAttributeKind.USER_DEFINED_PROPERTY && a.StereoTypePropertyType != null).Select(a => a.StereoTypePropertyType).ToList();
            if (content != null)
            {
                propertyTypes.AddRange(content.ChildCustomizedViewType.CustomizedViewAttributes.Where(a => a.AttributeKind == ViewAttributeKind.USER_DEFINED_PROPERTY && a.StereoTypePropertyType != null).Select(a => a.StereoTypePropertyType));
            }
            propertyTypes = propertyTypes.Where(attribute => attribute != null).Distinct().ToList();
            var propertyTypeIdTypeTuples = new Dictionary<string,PropertyTypeType>();
            foreach (var tuple in propertyTypes)
            {
                propertyTypeIdTypeTuples[$"{tuple.Uuid}"] = tuple.Type;   
            }
            return propertyTypeIdTypeTuples; 
        }

        /// <summary>
        /// Without a request, depth counts the remaining levels. Depth 0 stops at once, while depth
        /// 2 loads revisions here and calls the child services with depth 1, which pass 0 on to
        /// their own children. With a request, DontRefresh stops everything below this node, and
        /// revisions are reloaded only when the request reports that lazy children were loaded.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters) {
            var requirementsWithHistoryRequirementViewData = viewData as RequirementsWithHistoryRequirementViewData;
            // Only requirement view datas are accepted; anything else gets an ArgumentException
            // naming viewData.
            if (requirementsWithHistoryRequirementViewData == null) {
                throw(new ArgumentException("view data must be of type RequirementsWithHistoryRequirementViewData", "viewData"));
            }
            if (subTreeRequest == null) {
                if (depth == 0) {
                    return;
                }
                LoadViewDataForLazyChildCollections(session,customizedViewType,viewType, requirementsWithHistoryRequirementViewData, subTreeRequest, depth, filters);
            }
            else 
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded) 
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsWithHistoryRequirementViewData, subTreeRequest, depth, filters);
                }
            }
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions) {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    TreeGridServiceBase childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;

                    // Revisions and user views are the two child roles walked here. Each
                    // composition has a single role name, so at most one of these checks supplies
                    // childViewDatas.
                    if (viewTypeComposition.ChildRoleName == "Revisions" && requirementsWithHistoryRequirementViewData.Revisions != null)
                    {
                        childViewDatas = requirementsWithHistoryRequirementViewData.Revisions.Items;
                    }
                    if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews" && requirementsWithHistoryRequirementViewData.AssociatedProjectUserViews != null)
                    {
                        childViewDatas = requirementsWithHistoryRequirementViewData.AssociatedProjectUserViews.Items;
                    }

                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            // With a request, a child is descended into only if the request holds
                            // a sub-request under that child's ViewDataId; other children are
                            // skipped.
                            if (subTreeRequest == null) {
                                childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out SubTreeRequest subSubTreeRequest)) {
                                childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, subSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
            // Extension rows are loaded at the same reduced depth as the child compositions.
            if (requirementsWithHistoryRequirementViewData.AdditionalChildRows != null) {
                LoadSubTreeForViewTypeExtensions(session,customizedViewType,viewType,requirementsWithHistoryRequirementViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Acts only when the parent query's source is the IPackage table and the composition comes
        /// from the package view type. The parent's source table, identifier alias and identifier
        /// field become this query's parent context identifier. A hidden OwnerID property on the
        /// IElement base table is added and set as this query's context property.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition) {
            if ((parentQuery.SourceTable.EntityName == "IPackage") && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithHistoryPackageViewData")) {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                TreeQueryColumnValueProperty ownerIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(ownerIdProperty);
                thisQuery.ContextProperty = ownerIdProperty;
            }
        }
        /// <summary>
        /// Uses the same condition as SetQueryContextForViewTypeComposition: the
        /// package-to-requirement composition is lazy, and every other composition is not.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
            if ((parentQuery.SourceTable.EntityName == "IPackage") && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithHistoryPackageViewData")) {
                return true;
            }
            return false;
        }
        /// <summary>
        /// No composition is treated as manual, which agrees with the empty
        /// ExecuteSqlManualViewCompositionSubQueries below.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
            return false;
        }
        /// <summary>
        /// Relationships are never resolved through the hierarchical id here, even though the
        /// IElement tables declare HierarchicalOwnerId.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
            return false;
        }
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter) {
            return null;
        }

        #region "Table creation"

        /// <summary>
        /// Requirement rows live in IDomainElement, or in its revision table, with IElement as the
        /// base table under a suffixed alias; alias "r" gives "r_IElement". The revision variant
        /// adds a revision point field and keeps the entity identifier separate from the row
        /// identifier. The current variant uses one field for both, and in either variant
        /// SubtypeName is the subtype name column.
        /// </summary>
        public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable) {
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                queryTable.TableIdentifierField = "IDomainElementRevisionID";
                queryTable.EntityIdentifierField = "IDomainElementID";
                queryTable.RevisionPointIdentifierField = "IDomainElementRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            }
            else {
                queryTable.TableIdentifierField = "IDomainElementID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                queryTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            }
            queryTable.EntitySubTypeNameField = "SubtypeName";
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return queryTable;
        }

        /// <summary>
        /// The revision variant also names the revision kind and deleted-stub columns, and both
        /// variants share Version and HierarchicalOwnerId. The table is flagged as the owner of
        /// element user-defined properties, with StereoTypeID pointing at the stereotype.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable) {
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                queryTable.TableIdentifierField = "IElementRevisionID";
                queryTable.EntityIdentifierField = "IElementID";
                queryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                queryTable.RevisionKindField = "RevisionKind";
                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                queryTable.VersionField = "Version";
            }
            else {
                queryTable.TableIdentifierField = "IElementID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                queryTable.VersionField = "Version";
            }
            queryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            queryTable.IsElementUserdefinedPropertiesOwner = true;
            queryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return queryTable;
        }

        /// <summary>
        /// Stereotype tables stand alone with no base table, which is why
        /// CreateStereoTypeNameProperty reads Name from the table directly.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable) {
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                queryTable.TableIdentifierField = "IStereoTypeRevisionID";
                queryTable.EntityIdentifierField = "IStereoTypeID";
                queryTable.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                queryTable.RevisionKindField = "RevisionKind";
                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                queryTable.VersionField = "Version";
            }
            else {
                queryTable.TableIdentifierField = "IStereoTypeID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                queryTable.VersionField = "Version";
            }
            return queryTable;
        }

        /// <summary>
        /// Builds a three-level chain. Alias "s" gives "s_IStateElement" as the base, and that
        /// table in turn gets "s_IStateElement_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable) {
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                queryTable.TableIdentifierField = "IStateRevisionID";
                queryTable.EntityIdentifierField = "IStateID";
                queryTable.RevisionPointIdentifierField = "IStateRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else {
                queryTable.TableIdentifierField = "IStateID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
            return queryTable;
        }

        /// <summary>
        /// Middle link of the state chain: it carries its own identifiers and delegates to an
        /// IElement base table under a suffixed alias.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable) {
            TreeQueryTable queryTable = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                queryTable.TableIdentifierField = "IStateElementRevisionID";
                queryTable.EntityIdentifierField = "IStateElementID";
                queryTable.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else {
                queryTable.TableIdentifierField = "IStateElementID";
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;
                queryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                queryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            queryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return queryTable;
        }

        #endregion

        #region "View Property Creation"

        /// <summary>
        /// Adds no manual sub-queries; QueryViewData still calls it after the regular sub-queries.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
        }

        /// <summary>
        /// A custom string property with no source column. CreateViewDatas fills
        /// AssociatedProjectUsers by joining the names taken from the child user views.
        /// </summary>
        private TreeQueryProperty CreateAssociatedProjectUsersProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "AssociatedProjectUsers",
                IsBuiltInProperty = true,
            };
        }

        /// <summary>
        /// Reads TimeStamp from the IElement base table as DateTime. CreateViewDatas unboxes the
        /// cell straight to DateTime, so the column must yield a value on every row.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp") {
                BuiltInPropertyName = "TimeStamp",
                IsBuiltInProperty = true,
            };
        }

        #endregion
    }
}
