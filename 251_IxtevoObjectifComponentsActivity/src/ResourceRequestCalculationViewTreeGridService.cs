/*
 * Builds tree-grid view data for resource requests, each carrying a work time and a from/to date
 * range. CreateProperty maps the three supported attributes to built-in column properties, and
 * CreateViewDatas later reads each row's values back through the result aliases registered under
 * those same built-in names, so the two must stay in step. QueryViewData runs the SQL queries on
 * one TreeQuerySqlService and turns its result into view data. LoadSubTree decides whether lazy
 * children are reset and then descends into view type extensions one level shallower. The source
 * table is the resource request table, or its revision table, joined to an IElement base table.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
    public class ResourceRequestCalculationViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Binds the WORKTIME column as a long under the built-in name "WorkTime". CreateViewDatas
        /// unboxes this value with a plain long cast, so every row is expected to hold a value
        /// here.
        /// </summary>
        [NotNull]
        private TreeQueryProperty CreateWorkTimeProperty([NotNull] TreeQueryTable attributeTable,
            [NotNull] ViewAttribute viewAttribute, [NotNull] string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof(long),
                viewAttribute.Name,
                displayName,
                "WORKTIME")
                                             {
                                                 BuiltInPropertyName = "WorkTime",
                                                 IsBuiltInProperty = true
                                             };
            return property;
        }

        /// <summary>
        /// The view data type that CreateViewDatas instantiates for every row.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof (ResourceRequestCalculationViewData); }
        }
        /// <summary>
        /// Delegates to GetQueryTable_ResourceRequest, so the revision flag alone selects the plain
        /// or revision table, both with the IElement base table attached.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_ResourceRequest(aliasName, getRevisionTable);
        }
        /// <summary>
        /// Matches the EntityTypeId set in the non-revision branch of
        /// GetQueryTable_ResourceRequest.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest"; }
        }
        /// <summary>
        /// Matches the logical table name passed to the TreeQueryTable constructor in
        /// GetQueryTable_ResourceRequest.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "RESOURCEREQUEST"; }
        }
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            
            return null;
        }
        /// <summary>
        /// A customized attribute's display name wins over the attribute name. Only "WorkTime",
        /// "DateFrom" and "DateTo" are accepted, compared with case-sensitive string equality, so
        /// for example "worktime" or any other name reaches the exception below.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            string displayName = customizedViewAttribute != null
                ? customizedViewAttribute.DisplayName
                : viewAttribute.Name;

            if (viewAttribute.Name == "WorkTime")
            {
                return CreateWorkTimeProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "DateFrom")
            {
                return CreateDateFromProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "DateTo")
            {
                return CreateDateToProperty(attributeTable, viewAttribute, displayName);
            }

            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Builds one view data per result row. With no parent row it reads the base query rows;
        /// with a parent row it reads only the sub-query rows under queryKey that belong to that
        /// parent. A null row set yields an empty list rather than null.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session,
            [NotNull]ViewType viewType, CustomizedViewType customizedViewType,
            string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> result = new List<ViewData>();
            IEnumerable<Hashtable> resultRows;

            if (parentViewDataResultRow == null)
            {
                resultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                resultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            if (resultRows == null)
            {
                return result;
            }

            foreach (Hashtable resultRow in resultRows)
            {
                // The cast to object lets ?? choose between two different types, so the query id
                // comes from the customized view type when one exists and from the view type
                // otherwise. WorkTime, DateFrom and DateTo are looked up through the aliases
                // registered by the built-in properties from CreateProperty. The nullable date
                // casts let an absent date come through as null.
                ResourceRequestCalculationViewData currentViewData =
                    new ResourceRequestCalculationViewData
                    {
                        QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                        DataServiceKind = DataServiceKind.TreeQueryService,
                        EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),
                        WorkTime = (long)resultRow[queryResult.BuiltInPropertyQueryResultAliases["WorkTime"]],
                        DateFrom =
                            (DateTime?)
                                    resultRow[queryResult.BuiltInPropertyQueryResultAliases["DateFrom"]],
                        DateTo = (DateTime?) resultRow[queryResult.BuiltInPropertyQueryResultAliases["DateTo"]],
                        AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow),
                    };

                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult,
                    currentViewData, resultRow);

                // Every row gets an empty lazy collection with a count of 0, which keeps
                // AdditionalChildRows non-null for the extension step at the end of LoadSubTree.
                currentViewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
                result.Add(currentViewData);
            }
            
            return result;
        }
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType,
            CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult,
            ResourceRequestCalculationViewData viewData, Hashtable viewDataSqlResultRow)
            {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(viewComposition.ChildViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                    string queryKey = GetQueryKey(queryResult.TreeQuery, viewComposition);
                }
            }
        }

        /// <summary>
        /// All query steps run on the same service instance, so its Result holds the base,
        /// sub-query and manual composition rows when CreateViewDatas reads it. The calls run in
        /// this order: base query, sub-queries, then manual composition sub-queries. Passing null
        /// as the parent row makes CreateViewDatas start from the base query rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query,
            TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            TreeQuerySqlService treeQueryService = new TreeQuerySqlService(session, query);
            treeQueryService.ExecuteSqlBaseQuery(queryContext);
            treeQueryService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, treeQueryService, query, queryContext, viewType,
                customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, treeQueryService.Result, null);
        }

        public void LoadViewDataForLazyChildCollections(RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            ResourceRequestCalculationViewData viewData,
            SubTreeRequest subTreeRequest,
            int queryDepth, IEnumerable<RiaFramework.RiaFilter.Filter> filters)
        {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
            }

            // Replaces any existing children with a fresh empty collection and flags the lazy
            // children as loaded. Callers then see a loaded node with no additional child rows.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Accepts only ResourceRequestCalculationViewData and throws ArgumentException for
        /// anything else, including null. Without a request, a depth of 0 stops at once; any other
        /// depth resets the lazy children. With a request, DontRefresh stops at once, and
        /// AreLazyChildrenLoaded triggers the reset. For example, with a null request and depth 2,
        /// the children are reset and the extensions are then loaded with depth 1.
        /// </summary>
        public override void LoadSubTree(RiaSession session,
            CustomizedViewType customizedViewType,
            ViewType viewType,
            ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filters)
        {
            ResourceRequestCalculationViewData resourceRequestCalculationViewData = viewData as ResourceRequestCalculationViewData;
            if (resourceRequestCalculationViewData == null)
            {
                throw new ArgumentException("view data must be of type ResourceRequestCalculationViewData", "viewData");

            }
            // With a request present, depth is not checked here, so a request at depth 0 still
            // reaches the extension step with depth -1.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                    return;
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, resourceRequestCalculationViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                    return;

                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, resourceRequestCalculationViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (var viewComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                    TreeGridServiceBase service = GetTreeGridQueryService(session, viewComposition.ChildViewType);
                }
            }
            // Extensions are loaded from the node's additional child rows with depth reduced by
            // one. This is how each recursion level consumes depth.
            if (resourceRequestCalculationViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType,
                    resourceRequestCalculationViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }
        /// <summary>
        /// Only acts when the parent query's source entity is PROJECT and the parent view type is
        /// the project resource workload calculation view data; both must hold, or the child query
        /// is left unchanged. The child query then takes its parent context identifier from the
        /// parent's entity identifier alias and field.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "PROJECT" &&
					viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectResourceWorkloadCalculationViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

				// The hidden OwnerID column is read from the IElement base table that
				// GetQueryTable_ResourceRequest attaches. It is added to the query's properties
				// and also set as the context property, which ties each resource request row to
				// the owning parent entity.
				TreeQueryColumnValueProperty contextProperty = new TreeQueryColumnValueProperty(
						thisQuery.SourceTable.BaseTableByEntityName("IElement"),
						typeof(long), "OwnerID")
				{
					IsHidden = true
				};

				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
		}
        /// <summary>
        /// Returns false for every composition.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every composition.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns false for every composition.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId,
            ViewData contextViewData, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Binds the DATEFROM column as a nullable DateTime under the built-in name "DateFrom",
        /// matching the nullable cast in CreateViewDatas.
        /// </summary>
        [NotNull]
        private TreeQueryProperty CreateDateFromProperty([NotNull] TreeQueryTable attributeTable,
            [NotNull] ViewAttribute viewAttribute, [NotNull] string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable,
                typeof (DateTime?),
                viewAttribute.Name,
                displayName,
                "DATEFROM")
            {
                BuiltInPropertyName = "DateFrom",
                IsBuiltInProperty = true
            };
            return property;
        }
        /// <summary>
        /// The revision variant has separate table, entity and revision point identifier fields.
        /// The plain variant uses "ID" for both the table and entity identifier. The base table
        /// alias is derived from this alias, so "rr" gives "rr_IElement"; distinct aliases for
        /// several resource request tables therefore also keep their IElement aliases distinct.
        /// </summary>
        public TreeQueryTable GetQueryTable_ResourceRequest([NotNull] string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "ResourceRequestRevision" : "RESOURCEREQUEST", "RESOURCEREQUEST", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "ResourceRequestRevisionID";
                result.EntityIdentifierField = "ResourceRequestID";
                result.RevisionPointIdentifierField = "ResourceRequestRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ResourceRequestRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "ID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ResourceRequest";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return result;
        }

        /// <summary>
        /// Binds the DATETO column as a nullable DateTime under the built-in name "DateTo", which
        /// is the key CreateViewDatas uses to read the end date.
        /// </summary>
        [NotNull]
        private TreeQueryProperty CreateDateToProperty([NotNull] TreeQueryTable attributeTable,
            [NotNull] ViewAttribute viewAttribute, [NotNull] string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(
                attributeTable, typeof (DateTime?), viewAttribute.Name, displayName, "DATETO")
            {
                BuiltInPropertyName = "DateTo",
                IsBuiltInProperty = true
            };
            return property;
        }
        /// <summary>
        /// Both variants share the Version field, the hierarchical owner path field and the
        /// stereotype field for user-defined properties. Only the revision variant adds the
        /// revision point, revision kind and deleted-stub fields. In the plain variant the entity
        /// identifier is the same "IElementID" column as the table identifier.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement([NotNull] string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                result.TableIdentifierField = "IElementRevisionID";
                result.EntityIdentifierField = "IElementID";
                result.RevisionPointIdentifierField = "IElementRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.VersionField = "Version";
            }
            else
            {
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
    }
}
