/*
 * Builds tree-grid view data for a view whose rows come from the IPackage table, with IElement
 * attached as its base table. QueryTreeGrid resolves the customized view type, builds a query
 * limited to one context element and hands it to QueryViewData. QueryViewData runs the base query
 * and its subqueries, then CreateViewDatas turns each result row into a view data object. For each
 * row, a child composition with role "Package" is delegated to the package tree-grid service, and
 * its first result becomes the Package property. LoadSubTree later walks down that Package child
 * with the depth lowered by one. CreateProperty accepts only two built-in custom properties, and
 * CreateViewDatas sets their values from the customized view type.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Tree-grid service for requirements combined with version control commits; the overrides
    /// below fill in the query and result-set protocol of TreeGridServiceBase for this view.
    /// </summary>
    public class RequirementsWithVersionControlCommitsViewTreeGridService : TreeGridServiceBase
    {
        #region Custom properties

        /// <summary>
        /// Only reached from CreateProperty when the attribute name is "StereoTypeHierarchy"; the
        /// property is string-typed and flagged as built-in under that fixed name.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// Same pattern as the stereotype property, but typed as WorkloadUnit; CreateViewDatas
        /// fills the matching view data property, defaulting to ManHours.
        /// </summary>
        private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, typeof(WorkloadUnit), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "WorkloadUnit";
            property.IsBuiltInProperty = true;
            return property;
        }
        #endregion


        /// <summary>
        /// Must match the class CreateViewDatas instantiates, since LoadSubTree rejects any other
        /// view data type.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(RequirementsWithVersionControlCommitsViewData); }
        }

        #region Query protocol

        /// <summary>
        /// Always IPackage; getRevisionTable only switches between the revision table and the
        /// current table.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_IPackage(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Must agree with the EntityTypeId that GetQueryTable_IPackage sets for the non-revision
        /// table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; }
        }

        public override string SourceEntityTableName
        {
            get { return "IPackage"; }
        }

        #region CreateQueryJoinForViewTypePath

        /// <summary>
        /// No join is built for view type paths; every caller receives null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable,
               ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            return null;
        }

        #endregion

        #region CreateProperty

        /// <summary>
        /// The display name falls back to the attribute name when there is no customization, e.g. a
        /// customized DisplayName "Stereotype" labels the "StereoTypeHierarchy" property. Any other
        /// attribute name throws, so view types served here may only declare these two attributes.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "WorkloadUnit")
            {
                return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
            }
            throw new System.Exception("Invalid property name");
        }

        #endregion

        #endregion

        #region Result set protocol

        /// <summary>
        /// Runs in two passes: first one view data per result row, with its children, then settings
        /// and built-in values for all of them. A top-level call (null parent row) reads the base
        /// query rows; a nested call reads only the subquery rows under queryKey that belong to the
        /// parent row. Null rows yield an empty list.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            var viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> resultRows;
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            if (resultRows == null) return viewDatas;
            foreach (var viewDataSqlResultRow in resultRows)
            {
                // QueryId identifies the customized view type when one exists, otherwise the plain
                // view type; Name stays empty without customization.
                var viewData = new RequirementsWithVersionControlCommitsViewData()
                {
                    QueryId = session.GetEntityId(customizedViewType ?? (object)viewType),
                    Name = customizedViewType != null ? customizedViewType.Name : String.Empty,
                    GridColumns = new ViewDataCollection<GridColumnViewData>(GetTreeGridColumns(queryResult.TreeQuery)),
                    DataServiceKind = DataServiceKind.TreeQueryService,
                    EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                    AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow)
                };
                // Children are built from the same result row, so the Package subquery rows are
                // matched to this row.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
                viewDatas.Add(viewData);
            }
            foreach (var viewData in viewDatas.OfType<RequirementsWithVersionControlCommitsViewData>())
            {
                // Settings depend on the grid columns assigned above, so this runs after the first
                // pass has filled GridColumns.
                viewData.Settings = GetSettings(session, customizedViewType, viewData.GridColumns.Items);

                #region Built-in custom properties
                // Without a customized view type, StereoTypeHierarchy keeps the default value of
                // its type.
                if (customizedViewType != null)
                {
                    viewData.StereoTypeHierarchy = customizedViewType.StereoType.GetStereoTypeHierarchy(session);
                } 
                viewData.WorkloadUnit = customizedViewType != null ? customizedViewType.WorkloadUnit : WorkloadUnit.ManHours;
                #endregion

            }
            return viewDatas;
        }

        #region CreateChildViewDatasForViewCompositions

        /// <summary>
        /// Only child compositions that are tree-query view types with role name "Package" are
        /// handled; all others are skipped. If no subquery result exists under the child's query
        /// key, Package stays unset.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsWithVersionControlCommitsViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (var childViewRelation in viewType.ChildViewTypeCompositions)
            {
                var childViewType = childViewRelation.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewRelation);
                    var subQueryKey = GetQueryKey(queryResult.TreeQuery, childViewRelation);
                    if (childViewRelation.ChildRoleName == "Package")
                    {
                        TreeQuerySqlResult subQueryResult = SubQueryResult(queryResult, subQueryKey);
                        if (subQueryResult != null)
                        {
                            // The cast requires the service registered for the child view type to
                            // be RequirementsWithVersionControlCommitsPackageViewTreeGridService,
                            // otherwise it throws InvalidCastException. The current row is passed
                            // as the parent row so the child only sees its own subquery rows.
                            var viewDataList = ((RequirementsWithVersionControlCommitsPackageViewTreeGridService)GetTreeGridQueryService(session, childViewRelation.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildView, subQueryKey, subQueryResult, viewDataSqlResultRow);
                            // Only the first package view data is kept; an empty list leaves
                            // Package null.
                            viewData.Package = viewDataList.Cast<RequirementsWithVersionControlCommitsPackageViewData>().ToList().FirstOrDefault();
                        }
                    }
                }
            }
        }

        #endregion

        /// <summary>
        /// The three query steps run on the same SQL service, so sqlService.Result holds the base
        /// and subquery result sets when CreateViewDatas reads them with a null parent row.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType,
                customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Marks the view data so that its lazy children count as loaded.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType,
            ViewType viewType, RequirementsWithVersionControlCommitsViewData viewData, SubTreeRequest subTreeRequest,
            int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Without a sub-tree request, depth 0 stops at once; any other depth marks lazy children
        /// loaded and descends. With a request, DontRefresh stops the walk, and the request's
        /// AreLazyChildrenLoaded decides the marking, but the descent still happens. Children are
        /// visited with depth - 1, e.g. depth 2 here calls the Package child with depth 1.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType,
            ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Any other view data type is rejected with ArgumentException, because only this type
            // carries the Package property.
            var typedViewData = viewData as RequirementsWithVersionControlCommitsViewData;
            if (typedViewData == null)
            {
                throw new ArgumentException(
                    "view data must be of type RequirementsWithVersionControlCommitsViewData", "viewData");
            }

            /* Load lazyloaded child collections if this isn't  insubtree query
             * (otherwise lazy loaded children are loaded with recursive queries */
            if (subTreeRequest == null)
            {
                // depth 0 -> return
                if (depth == 0)
                {
                    return;
                }
                // otherwise load lazyload children
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // subtree request && don't refresh -> return
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // or if lazy children are subtreequeried
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, typedViewData, subTreeRequest, depth, filters);
                }
            }

            /* TreeGridCompositions */

            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childType = viewTypeComposition.ChildViewType;
                if ( TreeQueryViewType.IsTreeQueryViewType(childType))
                {
                    var childCustomized = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    // Load all TreeGrid childviews
                    var queryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    
                    // Stays null unless the composition's role is "Package" and CreateViewDatas
                    // found a package for this row.
                    IEnumerable<ViewData> childCollection = null;
                    if (viewTypeComposition.ChildRoleName == "Package" && typedViewData.Package != null)
                    {
                        childCollection = (new List<ViewData>
                        {
                            typedViewData.Package
                        });
                    }

                    if (childCollection != null)
                    {
                        foreach (var child in childCollection)
                        {
                            // With no request every child descends; with a request only children
                            // whose ViewDataId has a matching sub-request do, and the rest are
                            // left as they are.
                            if (subTreeRequest == null)
                            {
                                queryService.LoadSubTree(session, childCustomized, childType, child, null, depth-1, filters);
                            }
                            else if (subTreeRequest.TryGetSubTreeSubRequest(child.ViewDataId, out var subRequest))
                            {
                                queryService.LoadSubTree(session, childCustomized, childType, child, subRequest, depth-1, filters);
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Compositions need no extra query context from the parent query.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        /// <summary>
        /// View type extensions are not supported for this view and always throw.
        /// </summary>
        public override void SetQueryContextForViewTypeExtension(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeExtension viewTypeExtension)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// All compositions are loaded eagerly with the parent query, so the lazy-load path is
        /// never chosen.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No composition is treated as manual.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Child entities are never related through the hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        #endregion

        /// <summary>
        /// contextEntity must be a non-null CustomizedViewType; other values throw
        /// ArgumentNullException or ArgumentException. The result is the first view data produced,
        /// or null when there is none.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            if (contextEntity == null)
            {
                throw new ArgumentNullException("contextEntity");
            }
            CustomizedViewType customizedViewType = contextEntity as CustomizedViewType;
            if (customizedViewType == null)
            {
                throw new ArgumentException("context entity must be of type CustomizedViewType", "contextEntity");
            }
            var viewType = customizedViewType.GetViewType(session);
            // The revision point from revisionPointId is passed into the query so that it can read
            // the matching revision tables.
            RevisionPoint revisionPoint = GetRevisionPoint(session, revisionPointId);
            var treeQuery = CreateQuery(session, viewType, customizedViewType, GetQueryKey(viewType), true, revisionPoint, 0, filter);

            // The customized view type's own context element wins; its package is only a fallback,
            // and if both are missing the call throws.
            var contextElement = customizedViewType.ContextElement;
            if (contextElement == null)
            {
                contextElement = customizedViewType.GetPackage(session);
            }
            if (contextElement == null)
            {
                throw new Exception($"_MESSAGE_|TreeQueryComponent_Exceptions_CustomizedViewTypeHasNoContextElementSet|{customizedViewType.Name}");
            }
            // The context element's id is the only element identifier, so the query is rooted at
            // that single element.
            List<string> ids = new List<string> { contextElement.Id.ToString() };
            var context = new TreeQueryContext { ElementIdentifiers = ids, IgnoreWhereCondition = IgnoreWhereCondition };
            return QueryViewData(session, treeQuery, context, viewType, customizedViewType).FirstOrDefault();
        }

        #region QueryTable definitions

        /// <summary>
        /// Builds the IPackage table and attaches IElement as its base table. The base alias gets a
        /// "_IElement" suffix so the two aliases differ, e.g. alias "p" gives base alias
        /// "p_IElement". The revision variant keys rows by revision id and tracks entity and
        /// revision point ids separately; the current variant uses the same field for the table and
        /// entity id.
        /// </summary>
        public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IPackageRevision" : "IPackage", "IPackage", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IPackageRevisionID";
                table.EntityIdentifierField = "IPackageID";
                table.RevisionPointIdentifierField = "IPackageRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "IPackageID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return table;
        }

        /// <summary>
        /// The revision variant additionally names the revision kind and deleted-stub fields. Both
        /// variants share the version field, the hierarchical owner path and the stereotype id
        /// field that identify the owner of element user-defined properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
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

        #endregion
    }
}
