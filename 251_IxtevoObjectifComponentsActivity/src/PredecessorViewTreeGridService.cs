/*
 * Serves tree-grid queries over control-flow records and turns each result row into a
 * PredecessorViewData. CreateProperty maps each supported view attribute name to a built-in column
 * property, and CreateQueryJoinForViewTypePath adds the one join from a control flow to its source
 * activity. QueryViewData runs the SQL through a TreeQuerySqlService and hands the result to
 * CreateViewDatas, which reads most values through the aliases registered under the built-in
 * property names set by the property builders. The GetQueryTable methods describe current and
 * revision tables, each chained to an IElement base table. LoadSubTree walks child view
 * compositions and passes a decreasing depth to the child services.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;
    using TreeQueryMetaData = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;

    /// <summary>
    /// Tree-grid service whose source entity is CONTROLFLOW and whose rows are PredecessorViewData;
    /// the attribute names accepted by CreateProperty must stay in step with the values read in
    /// CreateViewDatas.
    /// </summary>
    public class PredecessorViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Column property for RELATIONSHIPTYPE on the given table. Its BuiltInPropertyName is the
        /// key CreateViewDatas uses to find the result alias, and its CLR type matches the cast
        /// applied to that value there.
        /// </summary>
        TreeQueryProperty CreateRelationshipTypeProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(ControlFlowRelationshipType),
                viewAttribute.Name,
                displayName,
                "RELATIONSHIPTYPE")
            {
                BuiltInPropertyName = "RelationshipType",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Column property for ISLOOPBACK, typed bool, so CreateViewDatas can unbox the result
        /// value directly into IsLoopBack.
        /// </summary>
        TreeQueryProperty CreateIsLoopBackProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(bool),
                viewAttribute.Name,
                displayName,
                "ISLOOPBACK")
            {
                BuiltInPropertyName = "IsLoopBack",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Column property for DELAYDURATION, typed long. CreateViewDatas unboxes the value as
        /// long, so a column delivered as a boxed int would throw InvalidCastException there.
        /// </summary>
        TreeQueryProperty CreateDelayDurationProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(long),
                viewAttribute.Name,
                displayName,
                "DELAYDURATION")
            {
                BuiltInPropertyName = "DelayDuration",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Column property for DELAYDURATIONUNIT, typed TimeUnit and read back in CreateViewDatas
        /// under the built-in name DelayDurationUnit.
        /// </summary>
        TreeQueryProperty CreateDelayDurationUnitProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(TimeUnit),
                viewAttribute.Name,
                displayName,
                "DELAYDURATIONUNIT")
            {
                BuiltInPropertyName = "DelayDurationUnit",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// The view data type this service produces; LoadSubTree rejects any other type.
        /// </summary>
        public override Type ViewDataType { get => typeof(PredecessorViewData); }

        /// <summary>
        /// Supplies the join for one navigation only, from a CONTROLFLOW parent through
        /// SourceActivity to the Activity entity. Any other view type path returns null and gets no
        /// built-in join from this service.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQueryMetaData.TreeQuery treeQuery,
            TreeQueryTable parentTable,
            ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath,
            string viewTypeNavigationPath)
        {
            // All three checks must hold. A path with the right navigation name but another target
            // type, or starting from a table other than CONTROLFLOW, falls to the null branch.
            if (parentTable.EntityName == "CONTROLFLOW" && viewTypePath.NavigationProperty == "SourceActivity" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity")
            {
                // Pairs the parent's SOURCEACTIVITY column with the activity table's entity id.
                // The activity table takes the parent's revision flag, so both sides are current
                // tables or both are revision tables. In a revision table the entity id is
                // ActivityID, because ActivityRevisionID identifies the revision row.
                return new TreeQueryJoin(viewTypeNavigationPath,
                    parentTable,
                    null,
                    "SOURCEACTIVITY",
                    GetQueryTable_Activity(treeQuery.CreateTableAlias("Activity"), parentTable.IsRevisionTable),
                    null,
                    parentTable.IsRevisionTable ? "ActivityID" : "ID")
                {
                    // Marks the join as built-in, like the properties created below, as opposed to
                    // a join defined by customization.
                    IsBuiltIn = true
                };
            }
            else
                return null;
        }



        /// <summary>
        /// Dispatches on the exact, case-sensitive attribute name to one of six builders. The name
        /// "SourceActivity Id" contains a space, while the built-in property it creates is named
        /// SourceActivityId.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute wins even if its DisplayName is null; the plain attribute
            // name is used only when no customization is given.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "RelationshipType")
            {
                return CreateRelationshipTypeProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "IsLoopBack")
            {
                return CreateIsLoopBackProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "DelayDuration")
            {
                return CreateDelayDurationProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "DelayDurationUnit")
            {
                return CreateDelayDurationUnitProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "SourceActivity Id")
            {
                return CreateSourceActivityIdProperty(attributeTable, viewAttribute, displayName);
            }
            else if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            else
            {
                // Any attribute outside the six names fails the whole query. A new column needs a
                // branch here, a builder, and a matching read in CreateViewDatas.
                throw new Exception("Invalid property name");
            }
        }

        /// <summary>
        /// Visits each child composition of the view type and, for those backed by a tree query,
        /// resolves the customized child view type and the child query key against the result's
        /// tree query.
        /// </summary>
        void CreateChildViewDatasForViewCompositions(
                    RiaSession session,
                    ViewType viewType,
                    CustomizedViewType customizedViewType,
                    TreeQuerySqlResult queryResult,
                    PredecessorViewData viewData,
                    Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition currentViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                // Compositions whose child view type is not a tree-query view type are skipped.
                if (TreeQueryViewType.IsTreeQueryViewType(currentViewTypeComposition.ChildViewType))
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, currentViewTypeComposition);

                    GetQueryKey(queryResult.TreeQuery, currentViewTypeComposition);
                }
            }
        }

        /// <summary>
        /// Runs the SQL in a fixed order: the base query with the query context, then its
        /// subqueries, then the manual view-composition subqueries. Only after that does it turn
        /// the rows into view data.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQueryMetaData.TreeQuery query,
            TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService treeQuerySqlService = new TreeQuerySqlService(session, query);
            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);

            // Passing null as the parent row makes CreateViewDatas read the base query rows rather
            // than subquery rows for a parent.
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }

        /// <summary>
        /// Ends by setting AreLazyChildrenLoaded on the view data. LoadSubTree calls it for a
        /// depth-driven load without a request, or when the request's AreLazyChildrenLoaded is set.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(
            RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            PredecessorViewData viewData,
            SubTreeRequest subTreeRequest,
            int queryDepth,
            IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition currentViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads children below one PredecessorViewData. With no request, depth controls the load;
        /// with a request, its flags and sub-requests do. Each child call gets depth - 1, so depth
        /// 2 reaches a child with 1 and a grandchild with 0. A grandchild without a request returns
        /// at once.
        /// </summary>
        public override void LoadSubTree(
            RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            ViewData viewData,
            SubTreeRequest subTreeRequest,
            int depth,
            IEnumerable<Filter> filters)
        {
            // The as-cast yields null for both a null view data and a different type, so both
            // throw the ArgumentException below.
            PredecessorViewData predecessorViewData = viewData as PredecessorViewData;

            if (predecessorViewData == null)
            {
                throw new ArgumentException("view data must be of type PredecessorViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                // Only depth exactly 0 stops here; this check does not stop a negative depth.
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, predecessorViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh leaves this node and everything below it as it is.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // With a request, lazy children are reloaded only when the request marks them as
                // loaded; otherwise the method goes on to the child compositions.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, predecessorViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition currentViewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = currentViewTypeComposition.ChildViewType;

                // Child compositions that are not tree-query view types are not descended into.
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, currentViewTypeComposition);

                    // The child service is resolved per composition, so children can be loaded by
                    // a different TreeGridServiceBase than this one.
                    TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, currentViewTypeComposition.ChildViewType);

                    IEnumerable<ViewData> childViewDataList = null;

                    if (childViewDataList != null)
                    {
                        foreach (ViewData childViewData in childViewDataList)
                        {
                            // Without a request, every child is loaded with a null request and so
                            // follows the depth rule.
                            if (subTreeRequest == null)
                            {
                                treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest childSubTreeRequest;
                                // With a request, only children whose ViewDataId has a sub-request
                                // are descended into; the rest are left untouched.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Specialize this method if you need to populate additional query contexts for the children of the
        /// query anchor node.
        /// <para>
        /// The implementation in this class adds the owner of the control flow as the query context
        /// when the parent view type is the activity view type</para>
        /// </summary>
        /// <param name="parentQuery">the parent query object</param>
        /// <param name="thisQuery">the query object for this query</param>
        /// <param name="viewTypeComposition">the view type composition that defines the child element query</param>
        public override void SetQueryContextForViewTypeComposition(
            TreeQueryMetaData.TreeQuery parentQuery,
            TreeQueryMetaData.TreeQuery thisQuery,
            ViewTypeComposition viewTypeComposition)
        {
            //--------------------------------------------------------------------------------
            // If the parent view data type is ActivityViewData, then we set the context
            // element (the owner of the control flow)
            if (parentQuery.SourceTable.EntityName == "ACTIVITY" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData")
            {
                // The context is identified through the parent's source table, by its entity
                // identifier alias in the result and its identifier field.
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // A hidden OwnerID column from this query's IElement base table becomes the
                // context property. It carries the value compared with the parent activity's
                // identifier without appearing as a grid column.
                var property = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                    typeof(long), "OwnerID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(property);
                thisQuery.ContextProperty = property;
            }
        }

        /// <summary>
        /// Returns false for every composition, so this service treats none as lazy-loaded.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns null whatever the arguments.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId,
            ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }
        /// <summary>
        /// The source entityType of the data returned by this tree grid service query
        /// </summary>
        public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.ControlFlow";
        /// <summary>
        /// The source entity table name of the tree grid service query
        /// </summary>
        public override string SourceEntityTableName => "CONTROLFLOW";

        /// <summary>
        /// Builds the table description for control flows. The physical table is
        /// ControlFlowRevision or CONTROLFLOW, while the entity name stays CONTROLFLOW, which
        /// CreateQueryJoinForViewTypePath checks. The revision variant keeps separate row, entity
        /// and revision-point identifiers.
        /// </summary>
        public TreeQueryTable GetQueryTable_ControlFlow(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(
                getRevisionTable ? "ControlFlowRevision" : "CONTROLFLOW",
                "CONTROLFLOW",
                tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "ControlFlowRevisionID";
                table.EntityIdentifierField = "ControlFlowID";
                table.RevisionPointIdentifierField = "ControlFlowRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ControlFlowRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "ID";
                // In the current table the row id and the entity id are the same ID column.
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ControlFlow";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // Chains the IElement base table under a derived alias, for example "CF1" gives
            // "CF1_IElement". TimeStamp and OwnerID are read from that base table.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }
        /// <summary>
        /// The source table for this service is always the control-flow table, current or revision
        /// according to the flag.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ControlFlow(aliasName, getRevisionTable);
        }
        /// <summary>
        /// Describes IElement, the base of the chain; no further base table is set. Only the
        /// revision variant carries revision kind and deleted-stub fields, and both variants carry
        /// Version.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(
                getRevisionTable ? "IElementRevision" : "IElement",
                "IElement",
                tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField = "IElementRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                // IElementRevision is its own supertype, because it is the top of the revision
                // hierarchy.
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "IElementID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                table.VersionField = "Version";
            }

            // The hierarchy path and the user-defined properties setup apply to both the current
            // and the revision variant.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }


        /// <summary>
        /// Same pattern as the control-flow table, used by the SourceActivity join. The entity id
        /// is ID in the current table and ActivityID in the revision table, matching the join
        /// column chosen there.
        /// </summary>
        public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(
                getRevisionTable ? "ActivityRevision" : "ACTIVITY",
                "ACTIVITY",
                tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "ActivityRevisionID";
                table.EntityIdentifierField = "ActivityID";
                table.RevisionPointIdentifierField = "ActivityRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "ID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }


        /// <summary>
        /// Creates the view data objects from the tree query sql result rows
        /// </summary>
        /// <param name="session">current session</param>
        /// <param name="viewType">the view type meta data object</param>
        /// <param name="customizedViewType">the customized view type</param>
        /// <param name="queryKey">Uniquely identifies the tree query within the view</param>
        /// <param name="queryResult">the query result provides access to the additional column values</param>
        /// <param name="parentViewDataResultRow">the result row of the parent view data if this is a subquery,
        /// otherwise null</param>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType,
            CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult,
            Hashtable parentViewDataResultRow)
        {
            // Returns an empty list when no rows are available, never null.
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> sqlResultRows;
            // Without a parent row the base query rows are read. With one, only the subquery rows
            // under queryKey that belong to that parent are read.
            if (parentViewDataResultRow == null)
            {
                sqlResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                sqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            if (sqlResultRows == null)
            {
                return viewDatas;
            }
            foreach (Hashtable viewDataSqlResultRow in sqlResultRows)
            {
                // Builds one view data per row. The query id comes from the customized view type
                // if present, else the view type. The built-in values are direct unboxing casts,
                // so each column's runtime type must match exactly. SourceActivityId is read as an
                // ACTIVITY entity id through GetResultEntityId, not through the alias map.
                var viewData = new PredecessorViewData
                {
                    QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    RelationshipType = (ControlFlowRelationshipType)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["RelationshipType"]],
                    IsLoopBack = (bool)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["IsLoopBack"]],
                    DelayDuration = (long)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DelayDuration"]],
                    DelayDurationUnit = (TimeUnit)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["DelayDurationUnit"]],
                    SourceActivityId = queryResult.GetResultEntityId(viewDataSqlResultRow, "SourceActivityId", "ACTIVITY"),
                    TimeStamp = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                    AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow)
                };


                // Child compositions are handled per row, before the row's view data is added to
                // the list.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData,
                    viewDataSqlResultRow);

                viewDatas.Add(viewData);
            }

            return viewDatas;
        }
        /// <summary>
        /// specialize this method if you have a case where there are no hierarchy relationships between objects referred by the view type compositions 
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery,
            ViewType parentViewType,
            ViewTypeComposition viewTypeComposition)
        {
            // Returns false for every composition, so no composition is handled as a manual one by
            // this service.
            return false;
        }

        /// <summary>
        /// Specialize this method and return true if the relationship between the parent and the child can be inferred by the 
        /// hierarchical id of the child - elements or functional element requirements provide hierarchical ids, structural elements
        /// relationships do not because they are cross cutting across the composition hierarchy.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(
            TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            // Returns false, so parent-child links are not derived from the hierarchical id of the
            // child rows.
            return false;
        }


        /// <summary>
        /// Reads the entity id column of the table it is given: ActivityID in a revision table, ID
        /// otherwise, the same column the SourceActivity join uses. Its built-in name matches the
        /// name CreateViewDatas passes to GetResultEntityId.
        /// </summary>
        TreeQueryProperty CreateSourceActivityIdProperty(
           TreeQueryTable attributeTable,
           ViewAttribute viewAttribute,
           string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(long),
                viewAttribute.Name,
                displayName,
                attributeTable.IsRevisionTable ? "ActivityID" : "ID")
            {
                BuiltInPropertyName = "SourceActivityId",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// TimeStamp lives on the IElement base table, so the given table must have an IElement
        /// base in its chain, as the control-flow and activity tables built here do.
        /// </summary>
        TreeQueryProperty CreateTimeStampProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            string displayName)
        {
            var property = new TreeQueryColumnValueProperty(
                attributeTable.BaseTableByEntityName("IElement"),
                typeof(DateTime),
                viewAttribute.Name,
                displayName,
                "TimeStamp")
            {
                BuiltInPropertyName = "TimeStamp",
                IsBuiltInProperty = true
            };
            return property;
        }
    }
}
