/*
 * Builds and runs tree queries over transition-type rows and turns each result row into a
 * TreeElementTransitionsViewData that carries the name and id of the related event type. The
 * GetQueryTable_ methods describe chains of tables linked through BaseTable (transition type to
 * depends relationship to element, and state to state element to element), each built in a live or
 * revision form chosen by one flag. While a query is built, CreateQueryJoinForViewTypePath adds
 * the event-type join and CreateProperty adds its two built-in columns. QueryViewData then runs
 * the queries on one SQL service and passes the combined result to CreateViewDatas. When
 * transitions sit under a state view over elements, SetQueryContextForViewTypeComposition links
 * them to the parent element's current state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ProductComponent.ProductQueryServices
{
    /// <summary>
    /// Tree-grid query service for transition-type rows; the built-in property names set in the two
    /// property factories must match the keys CreateViewDatas reads back from the query result.
    /// </summary>
    public class TreeElementTransitionsViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Maps the "EventType Name" view attribute to the string Name column of the given table;
        /// the built-in name "EventTypeName" is the key CreateViewDatas uses to find this column's
        /// result alias.
        /// </summary>
        TreeQueryProperty CreateEventTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            var result = new TreeQueryColumnValueProperty(attributeTable, typeof(String), viewAttribute.Name, displayName, "Name");
            result.BuiltInPropertyName = "EventTypeName";
            result.IsBuiltInProperty = true;
            return result;
        }

        /// <summary>
        /// Maps the "EventType Id" view attribute to the Int64 IEventTypeID column; the built-in
        /// name "EventTypeId" is the key that CreateViewDatas passes to GetResultEntityId.
        /// </summary>
        TreeQueryProperty CreateEventTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, String displayName)
        {
            var result = new TreeQueryColumnValueProperty(attributeTable, typeof(Int64), viewAttribute.Name, displayName, "IEventTypeID");
            result.BuiltInPropertyName = "EventTypeId";
            result.IsBuiltInProperty = true;
            return result;
        }

        /// <summary>
        /// Every row becomes this type: CreateViewDatas instantiates it and LoadSubTree rejects any
        /// other view data.
        /// </summary>
        public override Type ViewDataType { get { return typeof(TreeElementTransitionsViewData); } }

        /// <summary>
        /// The alias passes straight through, and each base table gets it with a suffix, so alias
        /// "t" gives "t", "t_IDependsRelationship" and "t_IDependsRelationship_IElement".
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ITransitionType(aliasName, getRevisionTable);
        }

        public override String SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType"; }
        }

        /// <summary>
        /// Matches the logical table name that GetQueryTable_ITransitionType assigns, in both the
        /// live and the revision form.
        /// </summary>
        public override String SourceEntityTableName
        {
            get { return "ITransitionType"; }
        }

		/// <summary>
		/// Recognizes exactly one navigation: from a transition-type table through "EventType" to
		/// the event-type entity, joining the parent's EventTypeID to IEventTypeID. Any other
		/// parent entity or path returns null.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            if (parentTable.EntityName == "ITransitionType")
            {
                    if (viewTypePath.NavigationProperty == "EventType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType")
                    {
                        // The event-type table takes the parent's IsRevisionTable flag, so a live
                        // parent joins live event types and a revision parent joins revision rows;
                        // its alias is obtained from the query's CreateTableAlias.
                        var result = new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "EventTypeID", GetQueryTable_IEventType(treeQuery.CreateTableAlias("IEventType"), parentTable.IsRevisionTable), null, "IEventTypeID");
                        result.IsBuiltIn = true;
                        return result;
                    }
            }

            return null;
        }

        /// <summary>
        /// Only two attribute names are accepted, and they contain a space, unlike the built-in
        /// names they map to. Any other attribute, for example a renamed one, reaches the throw
        /// below while the query is being built.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // Whenever a customization is passed, its DisplayName is taken as is; the attribute
            // name is used only when no customization exists.
            String displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "EventType Name")
            {
                return CreateEventTypeNameProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "EventType Id")
            {
                return CreateEventTypeIdProperty(attributeTable, viewAttribute, displayName);
            }

            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Has two modes. With no parent row it reads the base query rows. With a parent row it
        /// reads only the rows of the sub query under queryKey that belong to that parent. Each row
        /// yields one view data with its query id, entity id, event-type name and id, and any extra
        /// column values.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, String queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> result = new List<ViewData>();

            IEnumerable<Hashtable> viewDataSqlResultRows;

            if (parentViewDataResultRow == null)
            {
                viewDataSqlResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                viewDataSqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A null row set yields an empty list rather than null, so callers can always iterate
            // the result.
            if (viewDataSqlResultRows == null)
            {
                return result;
            }
            foreach (Hashtable viewDataSqlResultRow in viewDataSqlResultRows)
            {
                var viewData = new TreeElementTransitionsViewData();
                // The cast to object gives both sides of ?? a common type; the customized view
                // type's id is used when one exists, otherwise the base view type's id.
                viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built by the source table from this row together with the
                // query's context revision point.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
                // Result columns are keyed by alias, so the alias registered for built-in
                // "EventTypeName" is looked up first and then used to read the row.
                viewData.EventTypeName = (String)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["EventTypeName"]];
                // Reads the id through the result's own helper, naming the built-in property and
                // the "IEventType" entity rather than reading a raw column.
                viewData.EventTypeId = queryResult.GetResultEntityId(viewDataSqlResultRow, "EventTypeId", "IEventType");

                // Takes the row's remaining columns beyond the built-ins, as collected by the
                // result.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

                result.Add(viewData);
            }

            return result;
        }

        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, TreeElementTransitionsViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                if (viewTypeComposition.ChildViewType.IsTreeQueryViewType())
                {
                    GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }

		/// <summary>
		/// Runs the base query, then the sub queries, then the manual view-composition sub queries,
		/// all on one service, and maps its accumulated Result with a null parent row so only
		/// top-level rows become view data.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);

            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Ends by setting AreLazyChildrenLoaded on the given view data.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, TreeElementTransitionsViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }

            viewData.AreLazyChildrenLoaded = true;
        }


        /// <summary>
        /// Accepts only TreeElementTransitionsViewData and throws ArgumentException for anything
        /// else, including null.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            TreeElementTransitionsViewData elementViewData = viewData as TreeElementTransitionsViewData;
            if (elementViewData == null)
            {
                throw new ArgumentException("view data must be of type TreeElementTransitionsViewData", "viewData");
            }

            // Without a request the load is limited by depth alone: at depth 0 the method returns
            // at once, and at any other depth it loads lazy children.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, elementViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // A request flagged DontRefresh stops the load before lazy children or
                // compositions are touched.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // Reloads lazy children only when the request reports them as already loaded, so a
                // request without that flag leaves them unloaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, elementViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (childViewType.IsTreeQueryViewType())
                {
                    CustomizedViewType childCustomView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                    TreeGridServiceBase childTreeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;

                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            SubTreeRequest childSubTreeRequest;

                            if (subTreeRequest == null)
                            {
                                childTreeGridService.LoadSubTree(session, childCustomView, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                {
                                    childTreeGridService.LoadSubTree(session, childCustomView, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Acts only when the parent query's source is the element table and the composition's
        /// parent view type is the state view data; any other pairing leaves both queries
        /// unchanged.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "IElement")
            {
                if (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas.TreeElementStateViewData")
                {
                    // State and Transitions use a dependsRelationship to connect them...
                    TreeQueryTable iStateTable = GetQueryTable_IState(thisQuery.CreateTableAlias("IState"), thisQuery.ContextRevisionPoint != null);
                    // Matches the state chain's IElementID against ClientElementID in this query's
                    // depends-relationship base table.
                    TreeQueryJoin stateJoin = new TreeQueryJoin(iStateTable, "IElement", "IElementID", thisQuery.SourceTable, "IDependsRelationship", "ClientElementID");
                    thisQuery.ContextTreeQueryJoins.Add(stateJoin);
                    // A hidden CurrentStateID column is added to the parent query so each parent
                    // row carries the id it is paired with, without showing it as a column.
                    TreeQueryColumnValueProperty element_CurrentStateIDProperty = new TreeQueryColumnValueProperty(parentQuery.SourceTable, typeof(Int64), "CurrentStateID");
                    element_CurrentStateIDProperty.IsHidden = true;
                    parentQuery.TreeQueryProperties.Add(element_CurrentStateIDProperty);

                    // Records where the parent's CurrentStateID lives, namely its table, result
                    // alias and field, as this query's context identifier.
                    thisQuery.ParentQueryContextIdentifierTable = element_CurrentStateIDProperty.Table;
                    thisQuery.ParentQueryContextIdentifierResultAlias = element_CurrentStateIDProperty.FieldAlias;
                    thisQuery.ParentQueryContextIdentifierFieldName = element_CurrentStateIDProperty.FieldName;

                    // A hidden IStateID column on the joined state table becomes this query's
                    // context property, the value paired with the parent's CurrentStateID.
                    TreeQueryColumnValueProperty stateIdProperty = new TreeQueryColumnValueProperty(iStateTable, typeof(Int64), "IStateID");
                    stateIdProperty.IsHidden = true;
                    thisQuery.TreeQueryProperties.Add(stateIdProperty);

                    thisQuery.ContextProperty = stateIdProperty;
                }
            }
        }

        /// <summary>
        /// View-type extensions are not supported by this service; every call throws.
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Compositions under this service are never lazy-loaded.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// This service never reports a composition as manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
			return null;
        }

        /// <summary>
        /// In the revision form the table id, entity id and revision-point fields differ, for
        /// example ITransitionTypeRevisionID against ITransitionTypeID. In the live form a single
        /// ID field serves as both table and entity identifier.
        /// </summary>
        public TreeQueryTable GetQueryTable_ITransitionType(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "ITransitionTypeRevision" : "ITransitionType", "ITransitionType", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "ITransitionTypeRevisionID";
                table.EntityIdentifierField = "ITransitionTypeID";
                table.RevisionPointIdentifierField = "ITransitionTypeRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ITransitionTypeRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "ITransitionTypeID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ITransitionType";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The base table gets this alias plus "_IDependsRelationship", which keeps the nested
            // aliases distinct from this table's alias.
            table.BaseTable = GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);

            return table;
        }

        /// <summary>
        /// The middle link of the transition-type chain, built in the same live or revision pattern
        /// as the table above, with the element table as its base.
        /// </summary>
        public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IDependsRelationshipRevisionID";
                table.EntityIdentifierField = "IDependsRelationshipID";
                table.RevisionPointIdentifierField = "IDependsRelationshipRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "IDependsRelationshipID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // The element table gets this alias plus "_IElement", so aliases grow with each level
            // of the chain.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// The element table ends both chains and has no base table. Only its revision form sets
        /// RevisionKind and DeletedRevisionStub, while Version, the hierarchy path field and the
        /// stereotype field for user-defined properties are set in both forms.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IElementRevisionID";
                table.EntityIdentifierField = "IElementID";
                table.RevisionPointIdentifierField = "IElementRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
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

            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }

        /// <summary>
        /// The event-type table has no base table and names itself as its own super type in both
        /// forms; its revision form adds RevisionKind, DeletedRevisionStub and Version like the
        /// element table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IEventType(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IEventTypeRevision" : "IEventType", "IEventType", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IEventTypeRevisionID";
                table.EntityIdentifierField = "IEventTypeID";
                table.RevisionPointIdentifierField = "IEventTypeRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IEventTypeRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IEventTypeRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "IEventTypeID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IEventType";
                table.VersionField = "Version";
            }

            return table;
        }

        /// <summary>
        /// Builds the state table that SetQueryContextForViewTypeComposition joins; with alias "s"
        /// its chain is "s", "s_IStateElement" and "s_IStateElement_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IStateRevisionID";
                table.EntityIdentifierField = "IStateID";
                table.RevisionPointIdentifierField = "IStateRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "IStateID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// The middle link of the state chain, with the element table as its base and the same live
        /// or revision pattern as the other chain tables.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IStateElementRevisionID";
                table.EntityIdentifierField = "IStateElementID";
                table.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "IStateElementID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return table;
        }

        /// <summary>
        /// Relationships under this service never use the hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

    }
}
