/*
 * Supplies the tree-grid query service for activity working-time rows in an earned-value view. It
 * describes the ACTIVITYWORKINGTIME table in a live or a revision variant, and it maps the two
 * accepted view attributes, DateValue and Costs, to built-in column properties. It then turns SQL
 * result rows into EarnedValueActivityWorkingTimeDataViewData objects. QueryViewData runs the base
 * query, the subqueries and the manual-composition subqueries on one TreeQuerySqlService, then
 * passes the shared result to CreateViewDatas. When this query is nested under an activity
 * earned-value parent, SetQueryContextForViewTypeComposition adds a hidden ACTIVITY column that
 * ties child rows to the parent's identifier.
 */
#region Using

using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;

#endregion

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class EarnedValueActivityWorkingTimeDataViewTreeGridService : TreeGridServiceBase
    {
        #region Properties

        /// <summary>
        /// Reads DateValue from the DATEVALUE column as a nullable DateTime. Marking it built-in
        /// under the name "DateValue" is what lets CreateViewDatas look up its result alias with
        /// BuiltInPropertyQueryResultAliases["DateValue"].
        /// </summary>
        private TreeQueryProperty CreateDateValueProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryColumnValueProperty columnProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "DATEVALUE");
            columnProperty.BuiltInPropertyName = "DateValue";
            columnProperty.IsBuiltInProperty = true;
            return columnProperty;
        }

        /// <summary>
        /// Reads Costs from the INTERNALCOSTS column as a double, registered as built-in under
        /// "Costs". CreateViewDatas unboxes the value with a (double) cast, so the row must carry a
        /// boxed double under that alias.
        /// </summary>
        private TreeQueryProperty CreateCostsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryColumnValueProperty columnProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALCOSTS");
            columnProperty.BuiltInPropertyName = "Costs";
            columnProperty.IsBuiltInProperty = true;
            return columnProperty;
        }

        #endregion
       
        #region Implementation of virtual methods
        /// <summary>
        /// Reports the view-data class this service produces, which is the class CreateViewDatas
        /// instantiates.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(EarnedValueActivityWorkingTimeDataViewData); }
        }

        /// <summary>
        /// Delegates to GetQueryTable_ActivityWorkingTime, so the live and revision table layouts
        /// are defined in one place.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return this.GetQueryTable_ActivityWorkingTime(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName
        {
            get { return typeof(ActivityWorkingTime).FullName; }
        }

        /// <summary>
        /// Matches the entityName given to the TreeQueryTable in GetQueryTable_ActivityWorkingTime.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "ACTIVITYWORKINGTIME"; }
        }

        /// <summary>
        /// Returns null, so no join is built for any view type path.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute's DisplayName wins over the raw attribute name. For example,
            // a customization with DisplayName "Cost" labels the Costs column "Cost", while
            // without a customization the label stays "Costs".
            string labelText = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            // The comparisons are exact and case-sensitive, so "costs" in lower case falls through
            // to the exception.
            if (viewAttribute.Name == "DateValue")
            {
                return CreateDateValueProperty(attributeTable, viewAttribute, labelText);
            }
            else if (viewAttribute.Name == "Costs")
            {
                return CreateCostsProperty(attributeTable, viewAttribute, labelText);
            }
            else
            {
                // Any attribute other than DateValue or Costs throws, so a view type served here
                // may expose only those two attributes.
                throw new Exception($"Invalid property name");
            }
        }

        /// <summary>
        /// With a null parent row, the method takes the base query rows. With a parent row, it
        /// takes only the subquery rows for queryKey that belong to that parent. Each row becomes
        /// one view-data object, kept in result order.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDataList = new List<ViewData>();
            IEnumerable<Hashtable> queryResultRows;

            if (parentViewDataResultRow == null)
            {
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A null row set yields an empty list rather than an error.
            if (queryResultRows == null)
            {
                return viewDataList;
            }

            foreach (Hashtable viewDataResultRow in queryResultRows)
            {
                EarnedValueActivityWorkingTimeDataViewData viewData = new EarnedValueActivityWorkingTimeDataViewData();

                /// From base class
                viewData.QueryId = session.GetEntityId(customizedViewType ?? (object)viewType);
                // QueryId comes from the customized view type when one is given and from the plain
                // view type otherwise.
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built by the source table from the row together with the
                // query's context revision point.
                viewData.EntityId =  queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);

                /// Built in properties
                viewData.DateValue = (DateTime?)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["DateValue"]];
                // The alias keys are the BuiltInPropertyName values set in the two
                // Create...Property helpers, so renaming either side means changing both.
                viewData.Costs = (double)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["Costs"]];

                // Columns beyond the two built-ins are collected into AdditionalValues.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);

                this.CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
                
                viewDataList.Add(viewData);
            }
            return viewDataList;
        }

        /// <summary>
        /// For each child composition whose child view type is a tree-query view type, resolves the
        /// customized child view and the child's query key within queryResult.TreeQuery.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, EarnedValueActivityWorkingTimeDataViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    string childQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// All three query steps run on the same sqlService, so their rows land in one Result.
        /// CreateViewDatas then reads that Result with a null parent row, which means it takes the
        /// base rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            this.ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }
        /// <summary>
        /// Visits the view type's child compositions, then sets AreLazyChildrenLoaded on viewData.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, EarnedValueActivityWorkingTimeDataViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                /// LazyLoading-Child-collections are only multiple-collections
            }

            viewData.AreLazyChildrenLoaded = true;
        }

        #region Subtree Loading
        /// <summary>
        /// Creates a tree structure under the specified ViewData.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // The as-cast yields null for any other ViewData type, which leads to the
            // ArgumentException below.
            EarnedValueActivityWorkingTimeDataViewData activityWorkingTimeViewData = viewData as EarnedValueActivityWorkingTimeDataViewData;

            if (activityWorkingTimeViewData == null)
            {
                throw new ArgumentException("view data must be of type EarnedValueActivityWorkingTimeDataViewData", "viewData");
            }

            // Load ViewData for lazy child collections, if not loaded before.
            if (subTreeRequest == null)
            {
                // Without a request, depth limits the recursion. For example, depth 2 loads here
                // and calls children with 1, those call theirs with 0, and depth 0 returns at
                // once.
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityWorkingTimeViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh ends the call before any child work. When the request marks lazy
                // children as loaded, they are loaded again here.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                else if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityWorkingTimeViewData, subTreeRequest, depth, filters);
                }
            }

            // For each tree-query child composition, finds that child type's service and recurses
            // with depth - 1.
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    TreeGridServiceBase childTreeGridService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> childViewDataList=null;
                    if (childViewDataList != null)
                    {
                        foreach (ViewData childViewData in childViewDataList)
                        {
                            if (subTreeRequest == null)
                            {
                                childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest subTreeSubRequest;
                                // With a request, only children whose ViewDataId has a sub-request
                                // are visited, and each one receives its own sub-request.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeSubRequest))
                                {
                                    childTreeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, subTreeSubRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion
        #region Query Configuration

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            // The context is set only when the parent query reads ACTIVITY through the
            // EarnedValueActivityDataViewData view type. In any other case thisQuery is left
            // unchanged.
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(EarnedValueActivityDataViewData).FullName)
            {
                // Records where the parent's entity identifier lives, as a table, a result alias
                // and a field name, for matching child rows.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // Adds a hidden long column named ACTIVITY on this query's own source table to
                // hold the parent activity id. It is added to TreeQueryProperties so it is
                // selected, and assigned as ContextProperty so it is used to match rows.
                TreeQueryColumnValueProperty contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "ACTIVITY");
                contextProperty.IsHidden = true;

                thisQuery.TreeQueryProperties.Add(contextProperty);

                thisQuery.ContextProperty = contextProperty;
            }
        }

        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            // View type extensions are not supported by this service and throw.
            throw new NotImplementedException();
        }

        /// <summary>
        /// No composition under this service is loaded lazily.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns null for every context.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, System.Collections.Generic.IEnumerable<Filter> filter)
        {
            return null;
        }
        #endregion
        #region Public methods
        /// <summary>
        /// Both variants share the entity name ACTIVITYWORKINGTIME and the Version optimistic-lock
        /// field. Only the revision variant reads ActivityWorkingTimeRevision, with its own fields
        /// for the revision id, entity id, revision point, revision kind and deleted stub.
        /// </summary>
        public TreeQueryTable GetQueryTable_ActivityWorkingTime(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable queryTable = new TreeQueryTable(
                tableName: getRevisionTable ? "ActivityWorkingTimeRevision" : "ACTIVITYWORKINGTIME",
                entityName: "ACTIVITYWORKINGTIME",
                tableAlias: tableAlias,
                isRevisionTable: getRevisionTable);

            if (getRevisionTable)
            {
                /// Table
                queryTable.TableIdentifierField = "ActivityWorkingTimeRevisionID";
                // In revision rows, ActivityWorkingTimeID links each revision back to the live
                // entity, while the table identifier names the revision row itself.
                queryTable.EntityIdentifierField = "ActivityWorkingTimeID";
                queryTable.RevisionPointIdentifierField = "ActivityWorkingTimeRevisionPointID";
                queryTable.RevisionKindField = "RevisionKind";
                queryTable.DeletedRevisionStubField = "DeletedRevisionStub";

                /// Revision-Entity
                queryTable.EntityTypeId = typeof(ActivityWorkingTimeRevision).FullName;
                queryTable.EntitySuperTypeId = typeof(ActivityWorkingTimeRevision).FullName;

                /// Optimistic Lock
                queryTable.VersionField = "Version";
            }
            else
            {
                /// Table
                queryTable.TableIdentifierField = "ID";
                // In the live table the row id and the entity id are the same ID column.
                queryTable.EntityIdentifierField = queryTable.TableIdentifierField;

                /// Entity
                queryTable.EntityTypeId = typeof(ActivityWorkingTime).FullName;
                queryTable.EntitySuperTypeId = typeof(ActivityWorkingTime).FullName;

                /// Optimistic Lock
                queryTable.VersionField = "Version";
            }
            return queryTable;
        }
        /// <summary>
        /// No composition is treated as manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No relationship is resolved through a hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        #endregion
        #endregion
    }
}
