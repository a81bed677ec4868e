/*
 * Serves a tree grid whose rows are cost centers. GetQueryTable_CostCenter describes the
 * CostCenter table on top of an IElement base table, in a plain or a revision variant.
 * CreateProperty maps four known view attributes to query properties, and
 * CreateQueryJoinForViewTypePath adds a stereotype join for the StereoType navigation.
 * QueryViewData runs all SQL on one TreeQuerySqlService. CreateViewDatas then turns the result
 * rows into ProjectTimeRecordingReportingCostCenterTreeViewData objects and fills their stereotype
 * hierarchy in a second pass over the finished list. LoadSubTree decides from the sub tree request
 * and the depth whether to reset a row's lazy children, then passes its extension rows on one
 * level deeper.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    /// <summary>
    /// Tree grid service for cost center rows; the overrides below give the base class the tables,
    /// joins, properties and view data for this view.
    /// </summary>
    public class ProjectTimeRecordingReportingCostCenterTreeViewTreeGridService : Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeGridServiceBase
    {
        /// <summary>
        /// Builds the property for the Name attribute as a custom string property rather than a
        /// column value, flagged as built-in under the name Name. The column name it passes is the
        /// view attribute's own name.
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty 
        CreateNameProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
            var result = new TreeQueryCustomProperty(attributeTable, typeof (String), viewAttribute.Name, displayName);
            result.BuiltInPropertyName = "Name";
            result.IsBuiltInProperty = true;
			return result;
		}

        /// <summary>
        /// Builds a custom string property flagged as built-in StereoTypeHierarchy. CreateViewDatas
        /// does not read this value from the result rows;
        /// StereoTypeSqlService.SetStereotypeHierarchy fills it afterwards from each row's
        /// StereoTypeId.
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty 
        CreateStereoTypeHierarchyProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
            var result = new TreeQueryCustomProperty(attributeTable, typeof (String), viewAttribute.Name, displayName);
            result.BuiltInPropertyName = "StereoTypeHierarchy";
            result.IsBuiltInProperty = true;
			return result;
		}

        /// <summary>
        /// Builds the stereotype id as a column value property of type Int64, flagged as built-in
        /// StereoTypeId. CreateViewDatas reads it back through GetResultEntityId with the key
        /// StereoTypeId and the entity name IStereoType.
        /// </summary>
        private Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty  
        CreateStereoTypeIdProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
            // IStereoTypeID is the row id of the plain stereotype table and the entity id of the
            // revision one (see GetQueryTable_IStereoType), so both variants expose a column of
            // that name.
            var result = new TreeQueryColumnValueProperty(attributeTable, typeof (Int64), viewAttribute.Name, displayName, "IStereoTypeID");
            result.BuiltInPropertyName = "StereoTypeId";
            result.IsBuiltInProperty = true;
			return result;
		}

        /// <summary>
        /// CreateViewDatas produces this type, and LoadSubTree rejects any view data that is not of
        /// it.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof (ProjectTimeRecordingReportingCostCenterTreeViewData); }
        }

        /// <summary>
        /// Both the alias and the revision flag pass straight through, so the source table comes
        /// back with its IElement base table already attached under the alias plus "_IElement".
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_CostCenter(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Matches the EntityTypeId that GetQueryTable_CostCenter sets on the plain (non-revision)
        /// table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter"; }
        }

        public override string SourceEntityTableName
        {
            get { return "CostCenter"; }
        }

        /// <summary>
        /// Supports exactly one navigation: from a table that has an IElement base, along
        /// StereoType, to IStereoType. The join links the IElement column StereoTypeID to
        /// IStereoTypeID of a newly built stereotype table.
        /// </summary>
        public override Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryJoin
        CreateQueryJoinForViewTypePath(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery treeQuery, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable parentTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath viewTypePath, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // BaseTableByEntityName matches on the entity name given as the second TreeQueryTable
            // argument. Because of that, a cost center table of either variant qualifies, since
            // GetQueryTable_CostCenter always attaches an IElement base.
            if (parentTable.BaseTableByEntityName("IElement") != null)
            {
                if (viewTypePath.NavigationProperty == "StereoType" &&
                    viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
                {
                    // The stereotype table gets a fresh alias from the query. It copies the
                    // parent's revision flag, so a revision query joins the IStereoTypeRevision
                    // table and a plain query joins IStereoType.
                    return new TreeQueryJoin(viewTypeNavigationPath,
                                             parentTable, "IElement", "StereoTypeID",
                                             GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID")
                               {IsBuiltIn = true};
                }
            }
            // Any other navigation, or a parent table without an IElement base, yields no join.
            return null;
        }

        /// <summary>
        /// Maps a view attribute to one of four built-in properties by exact, case-sensitive name.
        /// The display name comes from the customization whenever one is given, even if its
        /// DisplayName is empty. Otherwise it is the attribute name; for example, an uncustomized
        /// "ShortName" attribute is displayed as "ShortName".
        /// </summary>
        public override Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryProperty CreateProperty(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewAttribute customizedViewAttribute)
        {
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            // The attribute name contains a space ("StereoType Id"), while the built-in name set
            // inside CreateStereoTypeIdProperty has none ("StereoTypeId").
            if (viewAttribute.Name == "StereoType Id")
            {
                return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ShortName")
            {
                return CreateShortNameProperty(attributeTable, viewAttribute, displayName);
            }
            // Any attribute name other than these four fails with a plain Exception, so the view
            // type may use only these attributes.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Without a parent row, it reads the base query rows and so builds the top level. With a
        /// parent row, it reads the sub query rows stored under queryKey for that parent. A null
        /// row set returns an empty list, never null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, string queryKey, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDataList = new List<ViewData>();

            IEnumerable<Hashtable> resultRows;
            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            if (resultRows == null) return viewDataList;

            foreach (Hashtable sqlResultRow in resultRows)
            {
                // QueryId is the id of the customized view type when there is one, otherwise that
                // of the view type. The cast to object lets ?? combine the two unrelated types.
                var viewData = new ProjectTimeRecordingReportingCostCenterTreeViewData
                    {
                        QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                        DataServiceKind = DataServiceKind.TreeQueryService,
                        EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                };
            
                // The stereotype id comes from the StereoTypeId built-in property and is resolved
                // against the IStereoType entity.
                viewData.StereoTypeId = queryResult.GetResultEntityId(sqlResultRow, "StereoTypeId", "IStereoType");
                // The column alias is looked up by the built-in name ShortName, so this line
                // depends on the query containing the property that CreateShortNameProperty
                // builds.
                viewData.ShortName = (string)sqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ShortName"]];
                // Every result column that is not a built-in property is carried over as an
                // additional value.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(sqlResultRow);

                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType,
                                                        queryResult, viewData, sqlResultRow);

                // Each row starts with a new, empty lazy child row collection.
                // LoadViewDataForLazyChildCollections later resets it in the same way.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                viewDataList.Add(viewData);
            }

            // This runs once, after the loop, because it needs the complete list: it sets
            // StereoTypeHierarchy on each view data from its StereoTypeId. It uses the session's
            // NHibernate session.
            var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
            stereoTypeSqlService.SetStereotypeHierarchy(viewDataList, "StereoTypeId", "StereoTypeHierarchy");
            return viewDataList;
        }

        private void CreateChildViewDatasForViewCompositions(Ixtevo.RiaFramework.RiaServices.RiaSession session,
                                                             Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType,
                                                             Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType,
                                                             Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult,
                                                             Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingReportingCostCenterTreeViewData viewData,
                                                             Hashtable viewDataSqlResultRow)
        {
            foreach (var child in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(child.ChildViewType))
                {
                    // ReSharper disable UnusedVariable
                    var customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, child);
                    var queryKey = GetQueryKey(queryResult.TreeQuery, child);
                    // ReSharper restore UnusedVariable
                }
            }
        }

        /// <summary>
        /// Runs the base query with the context, then the sub queries, then the manual view
        /// composition sub queries, all on one sqlService so that its Result collects every result
        /// set. Only after all three does CreateViewDatas read that Result, with a null parent row
        /// so that the top-level rows are built.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext queryContext, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        /// <summary>
        /// Resets the row's lazy children to an empty collection and marks them as loaded. Apart
        /// from viewType's composition list and viewData, it does not read its arguments.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, 
                                                        CustomizedViewType customizedViewType, 
                                                        ViewType viewType, 
                                                        ProjectTimeRecordingReportingCostCenterTreeViewData viewData, 
                                                        SubTreeRequest subTreeRequest, 
                                                        int queryDepth, 
                                                        IEnumerable<Filter> filters)
        {
            foreach (var viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                
            }
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Loads the subtree below one cost center row. Without a request it stops at depth 0;
        /// otherwise it resets the lazy children. With a request it honours DontRefresh, and resets
        /// the lazy children only when the request says they were loaded. Extension rows are then
        /// handed on at depth minus one. For example, no request and depth 2 resets the children
        /// and passes depth 1.
        /// </summary>
        public override void LoadSubTree(RiaSession session,
                                          CustomizedViewType customizedViewType,
                                          ViewType viewType,
                                          ViewData viewData,
                                          SubTreeRequest subTreeRequest,
                                          int depth,
                                          IEnumerable<Filter> filters)
        {
            // Other view data types fail here with an ArgumentException naming the viewData
            // parameter, before anything is changed.
            var customizedViewData = viewData as ProjectTimeRecordingReportingCostCenterTreeViewData;
            if (customizedViewData == null)
            {
                throw new ArgumentException("view data must be of type ProjectTimeRecordingReportingCostCenterTreeViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                // With no request, depth 0 leaves the row untouched and also skips the extension
                // rows below.
                if (depth == 0)
                    return;
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, customizedViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // A request flagged DontRefresh returns before any reset and before the extension
                // rows.
                if (subTreeRequest.DontRefresh)
                    return;

                // When the request does not report its lazy children as loaded, the row keeps its
                // current AdditionalChildRows and only the extension step below runs. Depth is not
                // checked on this path, so a request with depth 0 passes depth -1 on.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, customizedViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (var child in viewType.ChildViewTypeCompositions)
            {
                var childViewType = child.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, child);
                    var treeGridService = GetTreeGridQueryService(session, child.ChildViewType);

                    IEnumerable<ViewData> viewDataList = null;

                    if (viewDataList != null)
                    {
                        foreach (var childViewData in viewDataList)
                        {
                            if (subTreeRequest == null)
                            {
                                treeGridService.LoadSubTree(session, customizedChildView, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest subChildSubTreeRequest;
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subChildSubTreeRequest))
                                {
                                    // ReSharper disable RedundantNameQualifier
                                    treeGridService.LoadSubTree(session, customizedChildView, childViewType, childViewData, subChildSubTreeRequest, depth - 1, filters);
                                    // ReSharper restore RedundantNameQualifier
                                }
                            }
                        }
                    }
                }
            }
            // The extension rows stored in AdditionalChildRows receive the same request and
            // filters and one less depth. The null check skips rows whose collection was never
            // set.
            if (customizedViewData.AdditionalChildRows != null)
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, customizedViewData.AdditionalChildRows.Items,
                                                 subTreeRequest, depth - 1, filters);
        }

        public override void SetQueryContextForViewTypeComposition(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            /*
             * No preconfigured viewtype-compositions for this view
             */
        }

        public override void SetQueryContextForViewTypeExtension(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeExtension viewTypeExtension)
        {
            throw new NotImplementedException();
        }

        public override bool IsLazyLoadViewTypeComposition(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            // No lazyloaded viewtypecompositions for this view
            return false;
        }

        /// <summary>
        /// Only one composition is manual: a CostCenters child role under the project-user tree
        /// view, when the parent query's source entity name is exactly "PROJECTUSER" (upper case).
        /// Every other combination returns false.
        /// </summary>
        public override bool IsManualViewTypeComposition(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "PROJECTUSER" &&
                viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectTimeRecordingReportingProjectUserTreeViewData" &&
                viewTypeComposition.ChildRoleName == "CostCenters")
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// No composition of this view relates parent and child through a hierarchical id.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override Ixtevo.RiaFramework.RiaViewData.ViewData QueryTreeGrid(Ixtevo.RiaFramework.RiaServices.RiaSession session, object contextEntity, long revisionPointId, Ixtevo.RiaFramework.RiaViewData.ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// The revision variant reads CostCenterRevision, with its own row id, the CostCenterID
        /// entity id and a revision point field. The plain variant uses CostCenterID as both row id
        /// and entity id. The entity name CostCenter is the same in both variants.
        /// </summary>
        public TreeQueryTable GetQueryTable_CostCenter(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "CostCenterRevision" : "CostCenter", "CostCenter", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "CostCenterRevisionID";
                table.EntityIdentifierField = "CostCenterID";
                table.RevisionPointIdentifierField = "CostCenterRevisionPointID";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.CostCenterRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                table.TableIdentifierField = "CostCenterID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.CostCenter";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

			// The IElement base table uses the same revision flag, so both levels stay on one
			// variant. Its alias is derived from this one: for example, "t0" gives "t0_IElement".
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			
            return table;
        }

        /// <summary>
        /// Same pattern as the cost center table. The revision variant additionally names the
        /// RevisionKind and DeletedRevisionStub fields, and both variants name the Version field.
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

            // These fields are set in both variants. StereoTypeID is also the column that the
            // stereotype join in CreateQueryJoinForViewTypePath starts from.
            table.HierarchyIdPathField = "HierarchicalOwnerId";
            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }

        /// <summary>
        /// Follows the IElement pattern but has no base table and sets no hierarchy or
        /// user-defined-property fields.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            var table = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                table.TableIdentifierField = "IStereoTypeRevisionID";
                table.EntityIdentifierField = "IStereoTypeID";
                table.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "IStereoTypeID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                table.VersionField = "Version";
            }
            return table;
        }

        /// <summary>
        /// Builds the ShortName property as a column value read from the ShortName column. Its
        /// built-in name is the key CreateViewDatas uses to find the column alias.
        /// </summary>
        private TreeQueryProperty CreateShortNameProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
        {
            var result = new TreeQueryColumnValueProperty(attributeTable, typeof(String), viewAttribute.Name, displayName, "ShortName");
            result.BuiltInPropertyName = "ShortName";
            result.IsBuiltInProperty = true;
            return result;
        }
    }
}
