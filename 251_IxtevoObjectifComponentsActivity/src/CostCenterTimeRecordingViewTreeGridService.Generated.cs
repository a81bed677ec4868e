/*
 * Builds tree-grid rows for cost centers in a time-recording view. It describes the CostCenter
 * table together with its IElement base table, in either current or revision form, and maps view
 * attributes to query properties. QueryViewData runs the SQL base query and subqueries, then
 * CreateViewDatas turns each result row into a CostCenterTimeRecordingViewData and fills the
 * stereotype hierarchy in one pass. CreateViewDatas reads the built-in names "Name", "ShortName"
 * and "StereoTypeId" that the property factories declare, so the two sides must keep the same
 * names. LoadSubTree walks child compositions and view-type extensions, passing each a depth one
 * lower.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServiceInterface;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServicesNHibernate;
    using Ixtevo.RiaFramework.RiaViewData;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;


    /// <summary>
    /// Overrides the TreeGridServiceBase hooks for the CostCenter source entity; the table
    /// factories below build new TreeQueryTable instances on each call and keep no state between
    /// calls.
    /// </summary>
    public class CostCenterTimeRecordingViewTreeGridService : TreeGridServiceBase {
        /// <summary>
        /// The hierarchy value is not read from a column: it is a custom string property that
        /// cannot be selected, and CreateViewDatas fills it after the query by handing the name
        /// "StereoTypeHierarchy" to the stereotype service.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
            var result = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName) {
                BuiltInPropertyName = "StereoTypeHierarchy",
                IsBuiltInProperty = true,
                IsSelectable = false
            };

            return result;
        }

        #region ViewDataType
        /// <summary>
        /// CreateViewDatas creates instances of this type, and LoadSubTree rejects any other view
        /// data type.
        /// </summary>
        public override Type ViewDataType {
            get {
                return typeof(CostCenterTimeRecordingViewData);
            }
        }
        #endregion

        #region GetSourceTable
        /// <summary>
        /// Delegates to GetQueryTable_CostCenter, so the source table always carries its IElement
        /// base table, which the join and Name logic depend on.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable) {
           return GetQueryTable_CostCenter(aliasName, getRevisionTable);
        }
        #endregion

        #region SourceEntityFullName
        /// <summary>
        /// This value must agree with the entity full name used in GetQueryTable_CostCenter for the
        /// non-revision table.
        /// </summary>
        public override string SourceEntityFullName {
           get {
                return "Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter";
            }
        }
        #endregion

        #region SourceEntityTableName
        /// <summary>
        /// Matches the table name GetQueryTable_CostCenter uses when no revision table is
        /// requested.
        /// </summary>
        public override string SourceEntityTableName {
           get {
                return "CostCenter";
            }
        }
        #endregion

        #region CreateQueryJoinForViewTypePath
        /// <summary>
        /// Only one navigation is resolved here: from a table with an IElement base along
        /// "StereoType" to IStereoType. The IElement column StereoTypeID is matched to
        /// IStereoTypeID, and the target takes the parent's revision flag, so revision queries join
        /// revision tables. For example, a CostCenter parent with path StereoType gets the join,
        /// while a plain IStereoType parent has no IElement base and falls through.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath) {
            if (parentTable.BaseTableByEntityName("IElement") != null) {
                if (viewTypePath.NavigationProperty == "StereoType") {
                    if (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType") {
                        // CreateTableAlias gives each joined stereotype table its own alias, so
                        // several joins in one query do not clash.
                        return new TreeQueryJoin(
                            viewTypeNavigationPath,
                            parentTable,
                            "IElement",
                            "StereoTypeID",
                            GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable),
                            null,
                            "IStereoTypeID") { IsBuiltIn = true };
                    }
                }
            }
            // Null means this service knows no join for the requested navigation path.
            return null;
        }
        #endregion

        #region CreateProperty
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute) {
            // The customized display name wins; without a customization the raw attribute name is
            // shown.
            var displayName = customizedViewAttribute != null? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // The dispatch uses exact, case-sensitive names; note that the view attribute is
            // "StereoType Id" with a space, while the built-in name it maps to is "StereoTypeId".
            if (viewAttribute.Name == "StereoTypeHierarchy") {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Id") {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Name") {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ShortName") {
                return CreateShortNameProperty(attributeTable, viewAttribute, displayName);
            }

            // Any attribute not listed above throws, so a new attribute needs a branch here and a
            // matching read in CreateViewDatas.
            throw new Exception("Invalid property name");
        }
        #endregion

        #region CreateViewData
        /// <summary>
        /// Turns SQL result rows into view data, either the top-level rows or the rows of one
        /// sub-query that belong to a given parent row.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow) {
            var result = new List<ViewData>();
            IEnumerable<Hashtable> viewDataSqlResultRows;
            // A null parent row marks the top level; otherwise only the rows under queryKey that
            // belong to that parent are taken.
            if (parentViewDataResultRow == null) {
                viewDataSqlResultRows = GetBaseQueryResultRows(queryResult);
            } else {
                viewDataSqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // With no rows the empty list is returned at once, and the stereotype hierarchy pass
            // below is skipped.
            if (viewDataSqlResultRows == null) {
                return result;
            }
            foreach (var viewDataSqlResultRow in viewDataSqlResultRows) {
                var viewData = new CostCenterTimeRecordingViewData();
                // The query id comes from the customized view type when one is given, and from the
                // plain view type otherwise.
                viewData.QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The entity id is built from the source table, the row and the query's context
                // revision point, so rows from revision tables get revision-aware ids.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);
                // Reads the id produced by the "StereoTypeId" built-in property, which
                // CreateStereoTypeIdProperty defines on the IStereoTypeID column.
                viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataSqlResultRow, "StereoTypeId", "IStereoType");
                // BuiltInPropertyQueryResultAliases maps the built-in name declared in
                // CreateNameProperty to the column alias used in the row.
                viewData.Name = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.ShortName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ShortName"]];
                // Values of non-built-in properties, such as user-defined columns, are collected
                // here instead of in typed fields.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
                // Every row starts with an empty additional-children collection; LoadSubTree later
                // passes its items to the view-type extensions.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                result.Add(viewData);
            }
            // Runs once over all finished rows instead of per row, using each row's StereoTypeId
            // to set its StereoTypeHierarchy value.
            var hierarchyQueryService = new StereoTypeSqlService(session.GetNHibernateSession());
            hierarchyQueryService.SetStereotypeHierarchy(result, "StereoTypeId", "StereoTypeHierarchy");
            return result;
        }
        #endregion

        #region CreateChildViewDatasForViewCompositions
        /// <summary>
        /// For each child composition whose child is a tree-query view type, this resolves the
        /// customized child view and the sub-query key for that composition.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
            CostCenterTimeRecordingViewData viewData, Hashtable viewDataSqlResultRow) {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions) {
                if (TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType)) {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var subQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                }
            }
        }
        #endregion
        
        #region QueryViewDatas
        /// <summary>
        /// The order matters: the base query must run before the subqueries that hang off it, and
        /// the manual composition subqueries run last. Rows are then built with no parent row,
        /// which selects the top-level result rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType) {
            var treeQuerySqlService = new TreeQuerySqlService(session, query);
            treeQuerySqlService.ExecuteSqlBaseQuery(queryContext);
            treeQuerySqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, treeQuerySqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQuerySqlService.Result, null);
        }
        #endregion

        #region LoadViewDataForLazyViewCompositions
        /// <summary>
        /// Resets the extra children and marks lazy children as loaded; this service reports no
        /// lazy compositions, so no composition data is fetched here.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, CostCenterTimeRecordingViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters) {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions) {
            }
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }
        #endregion

        #region LoadSubTree
        /// <summary>
        /// Loads children of one row down to the given depth. With no request, a depth of zero
        /// stops at once; otherwise lazy collections are loaded. With a request, DontRefresh stops
        /// at once, and lazy collections are reloaded only when the request says they were loaded.
        /// Children and extensions receive depth minus one, so with depth 1 and no request they are
        /// called with 0 and stop at their own depth check.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters) {
            var currentViewData = viewData as CostCenterTimeRecordingViewData;
            // The cast must succeed because the lazy-load and extension steps use the cost-center
            // view data members.
            if (currentViewData == null) {
                throw new ArgumentException("view data must be of type CostCenterTimeRecordingViewData", "viewData");
            }
            if (subTreeRequest == null) {
                if (depth == 0) {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, currentViewData, subTreeRequest, depth, filters);
            } else {
                if (subTreeRequest.DontRefresh) {
                    return;
                }
                if (subTreeRequest.AreLazyChildrenLoaded) {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, currentViewData, subTreeRequest, depth, filters);
                }
            }
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions) {
                var childViewType = viewTypeComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType)) {
                    // Each child composition is served by the tree grid service of its child view
                    // type, resolved per composition.
                    var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var treeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> subTreeElements = null;
                    if (subTreeElements != null) {
                        foreach (var subTreeElement in subTreeElements) {
                            // Without a request every child element is loaded; with a request only
                            // children that have a matching sub-request keyed by their ViewDataId
                            // are loaded.
                            if (subTreeRequest == null) {
                                treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, subTreeElement, null, depth - 1, filters);
                            } else {
                                SubTreeRequest childSubTreeRequest;
                                if (subTreeRequest.TryGetSubTreeSubRequest(subTreeElement.ViewDataId, out childSubTreeRequest)) {
                                    treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, subTreeElement, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
            // Extension rows are handled only when the collection exists, and they also get depth
            // minus one.
            if (currentViewData.AdditionalChildRows != null) {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, currentViewData.AdditionalChildRows.Items, subTreeRequest, depth-1, filters);
            }
        }
        #endregion

        #region SetQueryContextForViewTypeComposition
        /// <summary>
        /// Child queries of this view type get no extra context from the parent query.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition) {
            return;
        }
        #endregion

        #region IsLazyLoadViewTypeComposition
        /// <summary>
        /// No composition is loaded lazily for this view type.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
            return false;
        }
        #endregion

        #region IsManualViewTypeComposition
        /// <summary>
        /// Only two compositions count as manual: from the Organization entity with
        /// OrganizationTimeRecordingViewData and role CostCenters, and from the "PROJECT" entity
        /// with ProjectTimeRecordingViewData and the same role. All comparisons are case-sensitive,
        /// so an entity named "Project" would not match.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
            if (parentQuery.SourceTable.EntityName == "Organization") {
                if (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationTimeRecordingViewData") {
                    if (viewTypeComposition.ChildRoleName == "CostCenters") {
                        return true;
                    }
                }
            }
            if (parentQuery.SourceTable.EntityName == "PROJECT") {
                if (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingViewData") {
                    if (viewTypeComposition.ChildRoleName == "CostCenters") {
                        return true;
                    }
                }
            }
            return false;
        }
        #endregion

        #region IsEntityRelationshipUsingHierarchicalIdViewTypeComposition
        /// <summary>
        /// No composition of this view type resolves its relationship through hierarchical ids.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition) {
            return false;
        }
        #endregion

        #region QueryTreeGrid
        /// <summary>
        /// Returns null whatever the arguments; rows come from QueryViewData instead.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter) {
            return null;
        }
        #endregion

        #region GetQueryTable_CostCenterResource
        /// <summary>
        /// Builds the CostCenterResource table description; the revision form adds the revision
        /// point, revision kind and deleted-stub fields, and the current form uses the table id as
        /// entity id. No base table is attached.
        /// </summary>
        public TreeQueryTable GetQueryTable_CostCenterResource(string tableAlias, bool getRevisionTable) {
            var result = new TreeQueryTable(getRevisionTable ? "CostCenterResourceRevision" : "CostCenterResource", "CostCenterResource", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                result.TableIdentifierField = "CostCenterResourceRevisionID";
                result.EntityIdentifierField = "CostCenterResourceID";
                result.RevisionPointIdentifierField = "CostCenterResourceRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCenterResourceRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCenterResourceRevision";
                result.VersionField = "Version";
            } else {
                result.TableIdentifierField = "CostCenterResourceID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenterResource";
                result.VersionField = "Version";
            }
            return result;
        }
        #endregion
        #region GetQueryTable_CostCenter
        /// <summary>
        /// The alias of the base table is derived from this alias, so "cc" gives "cc_IElement", and
        /// the base table uses the same revision flag, which keeps both levels on current or on
        /// revision data. The super type is IElement, or IElementRevision for revisions.
        /// </summary>
        public TreeQueryTable GetQueryTable_CostCenter(string tableAlias, bool getRevisionTable) {
            var result = new TreeQueryTable(getRevisionTable ? "CostCenterRevision" : "CostCenter", "CostCenter", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                result.TableIdentifierField = "CostCenterRevisionID";
                result.EntityIdentifierField = "CostCenterID";
                result.RevisionPointIdentifierField = "CostCenterRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCenterRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            } else {
                result.TableIdentifierField = "CostCenterID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            // The IElement base table is what BaseTableByEntityName("IElement") finds in the join
            // and the Name property.
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }
        #endregion
        #region GetQueryTable_IElement
        /// <summary>
        /// Besides the id fields, IElement carries the hierarchical owner path and owns
        /// user-defined properties. Their stereotype is read from StereoTypeID, the same column
        /// that the StereoType join uses.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable) {
            var result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                result.TableIdentifierField = "IElementRevisionID";
                result.EntityIdentifierField = "IElementID";
                result.RevisionPointIdentifierField = "IElementRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.VersionField = "Version";
            } else {
                result.TableIdentifierField = "IElementID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.VersionField = "Version";
            }
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return result;
        }
        #endregion
        #region GetQueryTable_IStereoType
        /// <summary>
        /// Describes the IStereoType table that the StereoType join targets; the revision form adds
        /// the revision point, revision kind and deleted-stub fields.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable) {
            var result = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
            if (getRevisionTable) {
                result.TableIdentifierField = "IStereoTypeRevisionID";
                result.EntityIdentifierField = "IStereoTypeID";
                result.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                result.VersionField = "Version";
            } else {
                result.TableIdentifierField = "IStereoTypeID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                result.VersionField = "Version";
            }
            return result;
        }
        #endregion

        #region CreateStereoTypeIdProperty
        /// <summary>
        /// A long value read from the IStereoTypeID column of the table it is given;
        /// CreateViewDatas turns it into an entity id with GetResultEntityId.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
            var result = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID") {
                BuiltInPropertyName = "StereoTypeId",
                IsBuiltInProperty = true,
                IsSelectable = false
            };

            return result;
        }
        #endregion

        #region CreateNameProperty
        /// <summary>
        /// Name is read from the IElement base table, not from the given table; since the join code
        /// compares BaseTableByEntityName with null, this base table can be missing for a table
        /// without an IElement base.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
            var result = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name") {
                BuiltInPropertyName = "Name",
                IsBuiltInProperty = true,
                IsSelectable = false
            };

            return result;
        }
        #endregion

        #region CreateShortNameProperty
        /// <summary>
        /// ShortName is read from the given table itself, and unlike the other built-in properties
        /// it does not set IsSelectable to false.
        /// </summary>
        private TreeQueryProperty CreateShortNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName) {
            var result = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "ShortName") {
                BuiltInPropertyName = "ShortName",
                IsBuiltInProperty = true
            };

            return result;
        }
        #endregion
}
}
