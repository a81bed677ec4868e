/*
 * Builds the tree-grid view data for a time-recording view whose source is an organization.
 * QueryTreeGrid resolves the customized view type and its context element and builds a query.
 * QueryViewData runs the base query and its subqueries, and CreateViewDatas turns each result row
 * into an OrganizationTimeRecordingViewData. To each of those it attaches the root organization
 * row from the "RootOrganization" composition, time-recording settings for the session user, the
 * stereotype hierarchy, and cost centers for the working days read from a nested subquery's
 * StartDate and EndDate conditions. LoadSubTree later descends into the RootOrganization and
 * CostCenters children, and the metadata methods describe the Organization table and its IElement
 * base table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree-grid service for OrganizationTimeRecordingViewData that accepts only the
    /// StereoTypeHierarchy attribute, creates no joins for view type paths and reports no lazy,
    /// manual or hierarchical-id compositions.
    /// </summary>
    public class OrganizationTimeRecordingViewTreeGridService : TreeGridServiceBase
    {
        #region Public methods

        public override Type ViewDataType
        {
            get
            {
                return typeof(OrganizationTimeRecordingViewData);
            }
        }

        /// <summary>
        /// Delegates to GetQueryTable_Organization, so the source is the Organization table
        /// (current or revision) with IElement as its base table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, Boolean getRevisionTable)
        {
            return this.GetQueryTable_Organization(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return typeof(Organization).FullName; }
        }

        public override string SourceEntityTableName
        {
            get { return "Organization"; }
        }

        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }
        
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // The customized attribute's display name wins; without a customization the view
            // attribute's own name is shown.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
     
            // StereoTypeHierarchy is the only supported attribute; any other name reaches the
            // exception below.
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                 return this.CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
                
            throw new Exception("Invalid property name");
        }

        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            // Returned as is when no rows are found, so callers get an empty list rather than
            // null.
            var viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> resultRows;
            // A top-level call passes no parent row and reads the base query rows; a nested call
            // reads only the subquery rows under queryKey that belong to the given parent row.
            if (parentViewDataResultRow == null)
            {
                resultRows = base.GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = base.GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A null row set from either branch ends the method with the empty list.
            if (resultRows == null)
            {
                return viewDatas;
            }

            // 作業記録に必要な情報をクエリーする
            foreach (var resultRow in resultRows)
            {
                // QueryId is the entity id of the customized view type when one is given,
                // otherwise of the view type; Name stays empty without a customization.
                var viewData = new OrganizationTimeRecordingViewData
                {
                    QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                    Name = customizedViewType != null ? customizedViewType.Name : string.Empty,
                    GridColumns = new ViewDataCollection<GridColumnViewData>(this.GetTreeGridColumns(queryResult.TreeQuery)),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow),
                };

                // Fills RootOrganization from the same result row before the view data is added to
                // the list.
                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
                viewDatas.Add(viewData);
            }

            // 読み込んだ作業記録に必要な情報を取得する
            var user = session.GetSessionUserOrDefault();
            // Every element was created above as an OrganizationTimeRecordingViewData, so this
            // cast always succeeds.
            IEnumerable<OrganizationTimeRecordingViewData> organizationTimeRecordingViewDatas = viewDatas.Cast<OrganizationTimeRecordingViewData>();

            // Runs after all rows are built so the user lookup inside LoadSettings happens once
            // for the whole list.
            LoadSettings(session, customizedViewType, organizationTimeRecordingViewDatas);

            // 作業日
            IEnumerable<DateTime> baseLinesDate = GetWorkingDatesBySubQuery(viewType, customizedViewType, queryResult);

            // ビューデータの各項目を整形する
            foreach (var viewData in viewDatas.Cast<OrganizationTimeRecordingViewData>())
            {
                // Without a customized view type StereoTypeHierarchy is left unset.
                if (customizedViewType != null)
                {
                    viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
                }

                // The cost centers depend only on the session user and the working days, not on
                // the row, and are sorted by Name before being stored.
                var costCenterViews = TimeRecordingService.CreateCostCenterViewDatas(session, user, baseLinesDate, null);
                viewData.CostCenters = new ViewDataCollection<CostCenterTimeRecordingViewData>(costCenterViews.ToList().OrderBy(cc => cc.Name).ToList());
            }

            return viewDatas;
        }

        /// <summary>
        /// Walks the compositions RootOrganization, Projects and RootActivities in that order, each
        /// step replacing viewType, customizedViewType and queryResult with those of the child,
        /// then reads the date conditions of the query reached. The result is empty when the
        /// customized view type or the query result is null after the walk, or when the where
        /// condition is not a CombinedCondition.
        /// </summary>
        private IEnumerable<DateTime> GetWorkingDatesBySubQuery(ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult)
        {
            this.GetSubTreeQueryResult("RootOrganization", ref viewType, ref customizedViewType, ref queryResult);

            // 組織コストビュー以下にあるクエリーを取得する
            this.GetSubTreeQueryResult("Projects", ref viewType, ref customizedViewType, ref queryResult);

            // 組織コストビュー以下にあるクエリーを取得する
            this.GetSubTreeQueryResult("RootActivities", ref viewType, ref customizedViewType, ref queryResult);

            // クエリーに使用するカスタマイズビュータイプがない場合は処理を終了する
            if (customizedViewType == null || queryResult == null)
            {
                return Enumerable.Empty<DateTime>();
            }

            // 検索条件から使用行の日付範囲を抽出する
            var conditions = queryResult.TreeQuery.WhereCondition as CombinedCondition;

            // The date conditions come inside a CombinedCondition. A where condition that is
            // absent or a single condition gives no working dates.
            if (conditions == null)
            {
                return Enumerable.Empty<DateTime>();
            }

            // Only the first SimpleCondition for each of StartDate and EndDate is used; all other
            // sub-conditions are ignored.
            var startDateCondition = conditions.SubConditions.FirstOrDefault(c => c is SimpleCondition && (c as SimpleCondition).PropertyName == "StartDate") as SimpleCondition;
            var endDateCondition = conditions.SubConditions.FirstOrDefault(c => c is SimpleCondition && (c as SimpleCondition).PropertyName == "EndDate") as SimpleCondition;
            // A missing condition leaves its bound at DateTime.MinValue or DateTime.MaxValue.
            DateTime intervalStartDate = DateTime.MinValue;
            DateTime intervalEndDate = DateTime.MaxValue;

            if (endDateCondition != null)
            {
                // The EndDate condition's parameter, parsed with the invariant culture and cut to
                // its date, becomes the first day of the range.
                intervalStartDate = DateTime.Parse(endDateCondition.Param, CultureInfo.InvariantCulture).Date;
            }

            if (startDateCondition != null)
            {
                // The StartDate condition's parameter, cut to its date, gives the day after the
                // last day of the range.
                intervalEndDate = DateTime.Parse(startDateCondition.Param, CultureInfo.InvariantCulture).Date.AddDays(-1);
            }

            // 日付範囲内の日付を返す（終了日を含めるため1を足している）
            return Enumerable.Range(0, (1 + intervalEndDate.Subtract(intervalStartDate).Days)).Select(offset => intervalStartDate.AddDays(offset));
        }

        /// <summary>
        /// Moves one level down the view tree through the first composition whose ChildRoleName
        /// matches, replacing the three ref arguments. It returns with nothing changed when
        /// queryResult or customizedViewType is null or no composition matches; a later early
        /// return keeps the replacements already made, so the arguments can then refer to different
        /// levels.
        /// </summary>
        private void GetSubTreeQueryResult(string childRoleName, ref ViewType viewType, ref CustomizedViewType customizedViewType, ref TreeQuerySqlResult queryResult)
        {
            if (queryResult == null || customizedViewType == null)
            {
                return;
            }

            // 土台ビューの取得処理
            ViewTypeComposition viewTypeToApply = viewType.ChildViewTypeCompositions.FirstOrDefault(comp => comp.ChildRoleName == childRoleName);

            if (viewTypeToApply == null)
            {
                return;
            }

            // Replaced before the null check, so on the return below the caller's viewType becomes
            // null.
            viewType = viewTypeToApply.ChildViewType;

            if (viewType == null)
            {
                return;
            }

            // The customized child view is derived from the child view type together with the
            // parent's customization and the composition.
            customizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeToApply);

            // テーブルのクエリキーを取得
            var subQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeToApply);

            if (string.IsNullOrEmpty(subQueryKey))
            {
                return;
            }

            // The caller's result now points at the subquery result for this composition.
            queryResult = this.SubQueryResult(queryResult, subQueryKey);
        }

        /// <summary>
        /// Only compositions with a tree-query child view are considered, and of those only
        /// RootOrganization is filled here; CostCenters are set later in CreateViewDatas.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, OrganizationTimeRecordingViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (childViewType.IsTreeQueryViewType() == false)
                {
                    continue;
                }

                var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var subQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                if (viewTypeComposition.ChildRoleName == "RootOrganization") // ルート組織の取得
                {
                    var subTreeQueryResult = this.SubQueryResult(queryResult, subQueryKey);
                    if (subTreeQueryResult == null)
                    {
                        continue;
                    }

                    // The service registered for the child view type must be an
                    // OrganizationTimeRecordingRowViewTreeGridService, or the cast throws
                    // InvalidCastException; passing this row as parent keeps only rows that belong
                    // to it.
                    var childViewDatas = ((OrganizationTimeRecordingRowViewTreeGridService)this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(
                        session,
                        childViewType,
                        childCustomizedViewType,
                        subQueryKey,
                        subTreeQueryResult,
                        viewDataSqlResultRow
                    );

                    // Only the first child row is kept; an empty child result leaves
                    // RootOrganization null.
                    viewData.RootOrganization = childViewDatas.Cast<OrganizationTimeRecordingRowViewData>().ToList().Cast<OrganizationTimeRecordingRowViewData>().FirstOrDefault();
                }
            }
        }

        /// <summary>
        /// Runs the base query, then the subqueries and the manual composition subqueries, which
        /// this class leaves empty, and converts the whole result with no parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            this.ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// 子コレクションをロード
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, OrganizationTimeRecordingViewData viewData, SubTreeRequest subTreeRequest, Int32 queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            // Only sets the flag marking this view data's lazy children as loaded.
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Without a request, depth controls the descent: 0 stops at once, otherwise each child is
        /// loaded with depth - 1, so depth 2 hands 1 to the children's services. With a request,
        /// DontRefresh stops at this node, and a child is loaded only when the request holds a
        /// sub-request for its ViewDataId.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, Int32 depth, IEnumerable<Filter> filters)
        {
            var organizationViewData = viewData as OrganizationTimeRecordingViewData;
            if (organizationViewData == null)
            {
                // Any other view data type, including null, is rejected.
                throw new ArgumentException("view data must be of type OrganizationTimeRecordingViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, organizationViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, organizationViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (childViewType.IsTreeQueryViewType() == false)
                {
                    continue;
                }

                var childCustomizedViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                var childService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                IEnumerable<ViewData> childViewDatas = null;

                // RootOrganization supplies a single child and CostCenters the whole collection;
                // other role names and unset data skip the composition.
                if (viewTypeComposition.ChildRoleName == "RootOrganization" && organizationViewData.RootOrganization != null)
                {
                    childViewDatas = new List<ViewData> { organizationViewData.RootOrganization };
                }

                if (viewTypeComposition.ChildRoleName == "CostCenters" && organizationViewData.CostCenters != null)
                {
                    childViewDatas = organizationViewData.CostCenters.Items;
                }

                if (childViewDatas == null)
                {
                    continue;
                }

                foreach (ViewData childViewData in childViewDatas)
                {
                    if (subTreeRequest == null)
                    {
                        childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
                    }
                    else
                    {
                        SubTreeRequest childSubTreeRequest;
                        if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                        {
                            childService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolves the user from the session info's UserEntityId; the session info must be an
        /// ObjectifSessionInfo or the cast throws. Nothing is set when there is no customized view
        /// type or no user is found.
        /// </summary>
        private void LoadSettings(RiaSession session, CustomizedViewType customizedViewType, IEnumerable<OrganizationTimeRecordingViewData> viewDatas)
        {
            if (customizedViewType == null)
            {
                return;
            }

            // 取得済みの CustomizedViewType から作業記録で使用させるルールを取得する
            var objectifSessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            var user = session.QueryEntity<User>(objectifSessionInfo.UserEntityId);

            // ユーザを取得できなかったため、処理を終了する
            if (user == null)
            {
                return;
            }

            foreach (var viewData in viewDatas)
            {
                // View datas whose EntityId is a RevisionEntityId keep TimeRecordingSettings
                // unset; each other one gets its own settings object built from the same view type
                // and user.
                if (viewData.EntityId is RevisionEntityId == false)
                {
                    viewData.TimeRecordingSettings = ActivityQuerySettingsService.CreateTimeRecordingSettings(session, customizedViewType, user);
                }
            }
        }

        /// <summary>
        /// 要素ステレオタイプ情報取得処理を生成する
        /// </summary>
        /// <returns>生成していた処理を返す</returns>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            // Declares a string-typed custom property under the attribute name and flags it as the
            // built-in StereoTypeHierarchy property.
            return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "StereoTypeHierarchy",
                IsBuiltInProperty = true,
            };
        }
        #endregion

        #region Abstract methods
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }

        public override Boolean IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// With no manual compositions, ExecuteSqlManualViewCompositionSubQueries has nothing to
        /// run and is left empty.
        /// </summary>
        public override Boolean IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override Boolean IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// The context entity must be a CustomizedViewType. The query is limited to the id of one
        /// context element and the first resulting view data is returned, or null when there is
        /// none.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, Object contextEntity, Int64 revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }

            ViewType viewType;
            var customizedViewType = contextEntity as CustomizedViewType;
            viewType = customizedViewType.GetViewType(session);

            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
            }

            // The revision point is looked up from revisionPointId and passed into the query.
            RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);
            TreeQuery query = this.CreateQuery(session, viewType, customizedViewType, this.GetQueryKey(viewType), true, revisionPoint, 0, filter);
            IElement contextElement;
            contextElement = customizedViewType.ContextElement;

            if (contextElement == null)
            {
                // Falls back to the element context of the customized view type's package; the as
                // Organization cast makes a context element of any other type count as missing.
                contextElement = customizedViewType.GetPackage(session).GetElementContext(session) as Organization;
            }

            if (contextElement == null)
            {
                // The message is a key string with the customized view type's name appended after
                // a '|' separator.
                throw new Exception(string.Format("_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{0}", customizedViewType.Name));
            }

            // Only this one element id is passed, so the base query covers that single
            // organization; IgnoreWhereCondition is carried over from the service.
            List<string> elementIdentifiers = new List<string> { contextElement.Id.ToString() };
            var context = new TreeQueryContext
            {
                ElementIdentifiers = elementIdentifiers,
                IgnoreWhereCondition = this.IgnoreWhereCondition,
            };

            return this.QueryViewData(session, query, context, viewType, customizedViewType).FirstOrDefault();
        }

        #endregion

        #region Metadata

        /// <summary>
        /// 組織のメタデータ
        /// </summary>
        public TreeQueryTable GetQueryTable_Organization(String tableAlias, Boolean getRevisionTable)
        {
            // The revision table has its own row id, OrganizationRevisionID, apart from the entity
            // id OrganizationID, plus a revision point field; in the current table the entity id
            // is the row id.
            TreeQueryTable tqt = new TreeQueryTable(getRevisionTable ? "OrganizationRevision" : "Organization", "Organization", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                tqt.TableIdentifierField = "OrganizationRevisionID";
                tqt.EntityIdentifierField = "OrganizationID";
                tqt.RevisionPointIdentifierField = "OrganizationRevisionPointID";
                tqt.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision";
                tqt.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                tqt.TableIdentifierField = "OrganizationID";
                tqt.EntityIdentifierField = tqt.TableIdentifierField;
                tqt.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
                tqt.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The base table uses the same revision choice and an alias with "_IElement" appended,
            // so alias "o" gives "o_IElement".
            tqt.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return tqt;
        }

        /// <summary>
        /// IElement のメタデータ
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(String tableAlias, Boolean getRevisionTable)
        {
            // Only the revision variant adds revision point, revision kind and deleted-stub
            // fields; both variants share the Version field, the HierarchicalOwnerId path and
            // StereoTypeID for user-defined properties.
            TreeQueryTable tqt = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                tqt.TableIdentifierField = "IElementRevisionID";
                tqt.EntityIdentifierField = "IElementID";
                tqt.RevisionPointIdentifierField = "IElementRevisionPointID";
                tqt.RevisionKindField = "RevisionKind";
                tqt.DeletedRevisionStubField = "DeletedRevisionStub";
                tqt.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                tqt.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                tqt.VersionField = "Version";
            }
            else
            {
                tqt.TableIdentifierField = "IElementID";
                tqt.EntityIdentifierField = tqt.TableIdentifierField;
                tqt.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                tqt.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                tqt.VersionField = "Version";
            }
            tqt.HierarchyIdPathField = "HierarchicalOwnerId";
            tqt.IsElementUserdefinedPropertiesOwner = true;
            tqt.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return tqt;
        }
        #endregion
        #region Manual Subqueries
        public override void ExecuteSqlManualViewCompositionSubQueries(RiaSession session, TreeQuerySqlService treeQuerySqlService, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
        }
        #endregion
    }
}
