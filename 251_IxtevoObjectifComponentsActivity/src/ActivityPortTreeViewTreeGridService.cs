/*
 * Describes activity ports to the tree query framework and turns the query results into
 * ActivityPortTreeViewData rows. GetSourceTable supplies the port table with its base chain
 * (IDependsRelationship, then IElement), and CreateQueryJoinForViewTypePath adds joins for the
 * Element, StereoType and CurrentState paths. CreateProperty maps each view attribute to a column
 * property tagged with a built-in name. After QueryViewData has run the base query and its
 * subqueries, CreateViewDatas reads each row's columns back through those built-in names.
 * LoadSubTree then marks lazy children as loaded and descends into view type extensions with one
 * less level of depth.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewDatas;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
public partial class ActivityPortTreeViewTreeGridService : TreeGridServiceBase
{
/// <summary>
/// Boolean ISINPUT column of the given table. CreateViewDatas casts it directly to bool, so every
/// row needs a value here.
/// </summary>
TreeQueryProperty CreateIsInputProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable,
dataType: typeof(Boolean),
name: viewAttribute.Name,
displayName: displayName,
fieldName: "ISINPUT")
{ BuiltInPropertyName = "IsInput", IsBuiltInProperty = true };
return p;

}
/// <summary>
/// Name column of the given table, stored under the built-in key Name.
/// </summary>
TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable,
dataType: typeof(String),
name: viewAttribute.Name,
displayName: displayName,
fieldName: "Name")
{ BuiltInPropertyName = "Name", IsBuiltInProperty = true };
return p;

}
/// <summary>
/// Reads the same Name column as CreateNameProperty, and only the built-in key differs. Which name
/// it shows therefore depends entirely on the attribute table the caller passes in.
/// </summary>
TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable,
dataType: typeof(String),
name: viewAttribute.Name,
displayName: displayName,
fieldName: "Name")
{ BuiltInPropertyName = "StereoTypeName", IsBuiltInProperty = true };
return p;

}
/// <summary>
/// Icon bytes of the given table, flagged as image data. CreateViewDatas casts the cell to a byte
/// array.
/// </summary>
TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable,
dataType: typeof(System.Byte[]),
name: viewAttribute.Name,
displayName: displayName,
fieldName: "Icon")
{ ByteArrayFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat.Image, BuiltInPropertyName = "CurrentStateIcon", IsBuiltInProperty = true };
return p;

}
/// <summary>
/// Name comes from the IElement table in the base chain. For an IState table with alias s,
/// GetQueryTable_IState and GetQueryTable_IStateElement make that table s_IStateElement_IElement.
/// </summary>
TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable.BaseTableByEntityName("IElement"),
dataType: typeof(String),
name: viewAttribute.Name,
displayName: displayName,
fieldName: "Name")
{ BuiltInPropertyName = "CurrentStateName", IsBuiltInProperty = true };
return p;

}
/// <summary>
/// This and the next two id properties are not selectable. Each reads the identifier column of
/// IElement, IStereoType or IState. CreateViewDatas reads them through GetResultEntityId with the
/// matching entity name, not by a direct cast.
/// </summary>
TreeQueryProperty CreateElementIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable,
dataType: typeof(System.Int64),
name: viewAttribute.Name,
displayName: displayName,
fieldName: "IElementID")
{ BuiltInPropertyName = "ElementId", IsBuiltInProperty = true, IsSelectable = false};
return p;

}
TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable,
dataType: typeof(System.Int64),
name: viewAttribute.Name,
displayName: displayName,
fieldName: "IStereoTypeID")
{ BuiltInPropertyName = "StereoTypeId", IsBuiltInProperty = true, IsSelectable = false};
return p;

}
TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
var p = new TreeQueryColumnValueProperty(attributeTable: attributeTable,
dataType: typeof(System.Int64),
name: viewAttribute.Name,
displayName: displayName,
fieldName: "IStateID")
{ BuiltInPropertyName = "CurrentStateId", IsBuiltInProperty = true, IsSelectable = false};
return p;

}
/// <summary>
/// Type of the objects CreateViewDatas produces.
/// </summary>
public override Type ViewDataType { get { return typeof(ActivityPortTreeViewData); } }
    /// <summary>
    /// getRevisionTable switches every table in the port's base chain to its revision table
    /// together.
    /// </summary>
    public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
    {
        return GetQueryTable_ActivityPort(aliasName, getRevisionTable);
    }
public override string SourceEntityFullName { get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityPort"; } }
public override string SourceEntityTableName { get { return "ACTIVITYPORT"; } }
    /// <summary>
    /// Adds a built-in join for three navigation paths and returns null for any other path. Each
    /// new table gets a fresh alias from treeQuery.CreateTableAlias. It also takes the parent
    /// table's revision mode, so live and revision tables are never joined together.
    /// </summary>
    public override  TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
    {
        // Element path: the parent needs an IDependsRelationship table in its base chain. That
        // table's ServerElementID is matched to IElementID of a new IElement table.
        if (
            parentTable.BaseTableByEntityName("IDependsRelationship") != null && viewTypePath.NavigationProperty == "Element" && viewTypePath.TargetElementFullName =="Ixtevo.Objectif.Components.EntityComponent.Entities.IElement"
)
            return new TreeQueryJoin(viewTypeNavigationPath,
                parentTable,
                "IDependsRelationship",
                "ServerElementID",
                GetQueryTable_IElement(treeQuery.CreateTableAlias("IElement"),
                    parentTable.IsRevisionTable),
                null,
                "IElementID"){IsBuiltIn = true};
        // StereoType path from an IElement table. Unlike the Element join, no base table name is
        // passed, and StereoTypeID is matched to IStereoTypeID of a new IStereoType table.
        if (
            parentTable.EntityName == "IElement" && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName =="Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"
)
            return new TreeQueryJoin(viewTypeNavigationPath,
                parentTable,
                null,
                "StereoTypeID",
                GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"),
                    parentTable.IsRevisionTable),
                null,
                "IStereoTypeID"){IsBuiltIn = true};
        // CurrentState path from an IElement table: CurrentStateID is matched to IStateID of a new
        // IState table. That table brings its own IStateElement and IElement bases.
        if (
            parentTable.EntityName == "IElement" && viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName =="Ixtevo.Objectif.Components.EntityComponent.Entities.IState"
)
            return new TreeQueryJoin(viewTypeNavigationPath,
                parentTable,
                null,
                "CurrentStateID",
                GetQueryTable_IState(treeQuery.CreateTableAlias("IState"),
                    parentTable.IsRevisionTable),
                null,
                "IStateID"){IsBuiltIn = true};
        return null;
    }
    /// <summary>
    /// Picks a factory by exact attribute name. Names with spaces map to built-in keys without
    /// them, so "CurrentState Name" becomes CurrentStateName. Any name not listed throws, so a new
    /// attribute on the view type needs its own branch here.
    /// </summary>
    public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
    {
        // When a customized attribute exists, its DisplayName is used even if that value is null.
        // Otherwise the raw attribute name is used.
        string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
        if (viewAttribute.Name == "IsInput")
            return CreateIsInputProperty(attributeTable, viewAttribute, displayName);
        if (viewAttribute.Name == "Name")
            return CreateNameProperty(attributeTable, viewAttribute, displayName);
        if (viewAttribute.Name == "StereoType Name")
            return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
        if (viewAttribute.Name == "CurrentState Icon")
            return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
        if (viewAttribute.Name == "CurrentState Name")
            return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
        if (viewAttribute.Name == "Element Id")
            return CreateElementIdProperty(attributeTable, viewAttribute, displayName);
        if (viewAttribute.Name == "StereoType Id")
            return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
        if (viewAttribute.Name == "CurrentState Id")
            return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
            // These last three factories live in the other part of this partial class.
            if (viewAttribute.Name == "StereoTypeHierarchy")
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            if (viewAttribute.Name == "TimeStamp")
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            if (viewAttribute.Name == "Element TimeStamp")
                return CreateElementTimeStampProperty(attributeTable, viewAttribute, displayName);
        throw new System.Exception("Invalid property name");
    }
    /// <summary>
    /// Makes one ActivityPortTreeViewData per result row. With no parent row it takes the base
    /// query's rows. With a parent row it takes only that parent's rows from the subquery stored
    /// under queryKey.
    /// </summary>
    public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
    {
        var viewDatas = new List<ViewData>();
        var resultRows = parentViewDataResultRow == null ? GetBaseQueryResultRows(queryResult)
            : GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
        // No rows gives an empty list, not null.
        if (resultRows == null)
            return viewDatas;
        foreach (Hashtable resultRow in resultRows)
        {
            // Each built-in value is found by looking up the factory's BuiltInPropertyName in
            // BuiltInPropertyQueryResultAliases to get the row's column alias. A direct cast needs
            // a value of that exact type, so a null cell makes the bool and DateTime casts throw.
            // ElementTimeStamp instead uses as with GetValueOrDefault, so a missing value becomes
            // DateTime.MinValue. QueryId comes from the customized view type when one is given,
            // otherwise from the view type.
            ActivityPortTreeViewData viewData = new ActivityPortTreeViewData
            {
                QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                DataServiceKind = DataServiceKind.TreeQueryService,
                EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, resultRow, queryResult.TreeQuery.ContextRevisionPoint),
                IsInput = (bool)resultRow[queryResult.BuiltInPropertyQueryResultAliases["IsInput"]],
                Name = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
                StereoTypeName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
                CurrentStateIcon = (System.Byte[])resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]],
                CurrentStateName = (string)resultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]],
                ElementId = queryResult.GetResultEntityId(resultRow, "ElementId", "IElement"),
                StereoTypeId = queryResult.GetResultEntityId(resultRow, "StereoTypeId", "IStereoType"),
                CurrentStateId = queryResult.GetResultEntityId(resultRow, "CurrentStateId", "IState"),
                TimeStamp = (System.DateTime)resultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]],
                ElementTimeStamp = (resultRow[queryResult.BuiltInPropertyQueryResultAliases["ElementTimeStamp"]] as Nullable<System.DateTime>).GetValueOrDefault(),
                AdditionalValues = queryResult.GetAdditionalColumnValues(resultRow)
            };
            CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, resultRow);
            // Every row starts with an empty lazy collection of additional children.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewDatas.Add(viewData);
        }
        // Fills the hierarchy for the whole list in one call after every row is built. It reads
        // each item's StereoTypeId and writes StereoTypeHierarchy, using the NHibernate session
        // behind the RiaSession.
        StereoTypeSqlService sqlService = new StereoTypeSqlService(session.GetNHibernateSession());
        sqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");
        return viewDatas;
    }
    /// <summary>
    /// Walks the view type's child compositions. For each child that is a tree query view type, it
    /// resolves the customized child view and the composition's query key.
    /// </summary>
    void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, ViewData viewData, Hashtable viewDataSqlResultRow)
    {
        foreach (ViewTypeComposition vtc in viewType.ChildViewTypeCompositions)
        {
            ViewType childViewType = vtc.ChildViewType;
            if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
            {
                CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, vtc);
                string subKey = GetQueryKey(queryResult.TreeQuery, vtc);
            }
        }
    }
    /// <summary>
    /// Runs the SQL in a fixed order: the base query, then its subqueries, then the manual view
    /// composition subqueries. Only then does it build view data from the combined result. A null
    /// parent row makes CreateViewDatas read the base rows.
    /// </summary>
    public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
    {
        var sqlService = new TreeQuerySqlService(session, query);
        sqlService.ExecuteSqlBaseQuery(queryContext);
        sqlService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
        var viewDatas = CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        return viewDatas;
    }
    /// <summary>
    /// Replaces the additional children with an empty lazy collection and marks the lazy children
    /// as loaded.
    /// </summary>
    public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ActivityPortTreeViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
    {
        foreach (ViewTypeComposition vtc in viewType.ChildViewTypeCompositions)
        {
        }
        viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
        viewData.AreLazyChildrenLoaded = true;
    }
    /// <summary>
    /// Loads the subtree below one port row. Without a request, depth 0 stops at once and any other
    /// depth loads lazy children. With a request, DontRefresh stops at once, and lazy children load
    /// only when the request's AreLazyChildrenLoaded is set.
    /// </summary>
    public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
    {
        ActivityPortTreeViewData activityPortTreeViewData = viewData as ActivityPortTreeViewData;
        // Any other view data type is rejected with an ArgumentException that names viewData.
        if (activityPortTreeViewData == null)
            throw new ArgumentException("view data must be of type ActivityPortTreeViewData", "viewData");
        if (subTreeRequest == null)
        {
            if (depth == 0)
                return;
            LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityPortTreeViewData, subTreeRequest, depth, filters);
        }
        else
        {
            if (subTreeRequest.DontRefresh)
                return;
            if (subTreeRequest.AreLazyChildrenLoaded)
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityPortTreeViewData, subTreeRequest, depth, filters);
        }
        foreach (ViewTypeComposition vtc in viewType.ChildViewTypeCompositions)
        {
            ViewType childViewType = vtc.ChildViewType;
            if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
            {
                CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, vtc);
                TreeGridServiceBase treeGridQueryService = GetTreeGridQueryService(session, vtc.ChildViewType);
                IEnumerable<ViewData> childRows = null;
                if (childRows != null)
                    foreach (ViewData childRow in childRows)
                    {
                        if (subTreeRequest == null)
                            treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childRow, null, depth - 1, filters);
                        else
                        {
                            SubTreeRequest subSubTreeRequest;
                            if (subTreeRequest.TryGetSubTreeSubRequest(childRow.ViewDataId, out subSubTreeRequest))
                                treeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childRow, subSubTreeRequest, depth - 1, filters);
                        }
                    }
            }
        }
        // Extensions get one level less depth, so depth 3 passes 2. The early returns above skip
        // this step.
        if (activityPortTreeViewData.AdditionalChildRows != null)
            LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, activityPortTreeViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
    }
    /// <summary>
    /// A parent context is set only when the parent query starts from an ACTIVITY table and the
    /// parent view type is ActivityTreeViewData. In every other case this query is left unchanged.
    /// </summary>
    public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
    {
        if (parentQuery.SourceTable.EntityName == "ACTIVITY"
            && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityTreeViewData")
        {
            // The parent's source table, with its identifier alias and identifier field, becomes
            // the context identifier for this query.
            thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
            thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
            thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
            // A hidden Int64 OwnerID column on this query's IElement base table is added to the
            // query. It is then made the context property, paired with the parent identifier set
            // above.
            TreeQueryColumnValueProperty queryProperty = new TreeQueryColumnValueProperty(attributeTable: thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                dataType: typeof(Int64),
                name: "OwnerID")
            { IsHidden = true };
            thisQuery.TreeQueryProperties.Add(queryProperty);
            thisQuery.ContextProperty = queryProperty;
        }
    }
    /// <summary>
    /// This and the next two flags answer false for every composition: none is lazy-loaded, none is
    /// manual, and none relates entities by hierarchical id.
    /// </summary>
    public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
        return false;
    }
    public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
        return false;
    }
    public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
    {
        return false;
    }
    /// <summary>
    /// Returns null on every call.
    /// </summary>
    public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, Int64 revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
    {
        return null;
    }

    /// <summary>
    /// ACTIVITYPORT sits on an IDependsRelationship base, which sits on IElement. Each base alias
    /// extends the one above it, so alias a gives a_IDependsRelationship and then
    /// a_IDependsRelationship_IElement.
    /// </summary>
    public TreeQueryTable GetQueryTable_ActivityPort(string tableAlias, bool getRevisionTable)
    {
        var table = new TreeQueryTable(tableName: getRevisionTable ? "ActivityPortRevision" : "ACTIVITYPORT",
            entityName: "ACTIVITYPORT",
            tableAlias: tableAlias,
            isRevisionTable: getRevisionTable);
        // Revision variant: it has its own row id, keeps the entity id in a separate column and
        // adds a revision point column. Its super type is IElementRevision.
        if (getRevisionTable)
        {
            table.TableIdentifierField = "ActivityPortRevisionID";
            table.EntityIdentifierField = "ActivityPortID";
            table.RevisionPointIdentifierField = "ActivityPortRevisionPointID";
            table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityPortRevision";
            table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
        }
        else
        {
            // The live port table's id column is ID, not the EntityID form used by the other live
            // tables here. That column serves as both row id and entity id.
            table.TableIdentifierField = "ID";
            table.EntityIdentifierField = table.TableIdentifierField;
            table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ActivityPort";
            table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
        }
        // The base alias is built from this table's alias, so two ports in one query with
        // different aliases never share base tables.
        table.BaseTable = GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);
        return table;
    }
    /// <summary>
    /// Same pattern one level down: a revision or live variant, then an IElement base.
    /// </summary>
    public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
    {
        var table = new TreeQueryTable(tableName: getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship",
            entityName: "IDependsRelationship",
            tableAlias: tableAlias,
            isRevisionTable: getRevisionTable);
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
        table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
        return table;
    }
    /// <summary>
    /// Root of the base chains built here, so it sets no base table. Only this table and
    /// IStereoType set RevisionKind and DeletedRevisionStub on their revision variant, and both
    /// variants carry Version.
    /// </summary>
    public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
    {
        var table = new TreeQueryTable(tableName: getRevisionTable ? "IElementRevision" : "IElement",
            entityName: "IElement",
            tableAlias: tableAlias,
            isRevisionTable: getRevisionTable);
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
        // In both modes the table carries the hierarchical owner path and owns user-defined
        // element properties. StereoTypeID is the column that names the stereotype for those
        // properties.
        table.HierarchyIdPathField = "HierarchicalOwnerId";
        table.IsElementUserdefinedPropertiesOwner = true;
        table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
        return table;
    }
    /// <summary>
    /// IStereoType has no base table, so a stereotype join adds only one table.
    /// </summary>
    public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
    {
        var table = new TreeQueryTable(tableName: getRevisionTable ? "IStereoTypeRevision" : "IStereoType",
            entityName: "IStereoType",
            tableAlias: tableAlias,
            isRevisionTable: getRevisionTable);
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
    /// IState sits on IStateElement, which sits on IElement, so a state join brings three tables.
    /// Alias s gives s_IStateElement and then s_IStateElement_IElement.
    /// </summary>
    public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
    {
        var table = new TreeQueryTable(tableName: getRevisionTable ? "IStateRevision" : "IState",
            entityName: "IState",
            tableAlias: tableAlias,
            isRevisionTable: getRevisionTable);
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
        // The IElement base reached through this chain is where CreateCurrentStateNameProperty
        // reads Name.
        table.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
        return table;
    }
    /// <summary>
    /// Middle link of the state chain. Its super type is IElement (or IElementRevision in revision
    /// mode), and its base is an IElement table.
    /// </summary>
    public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
    {
        var table = new TreeQueryTable(tableName: getRevisionTable ? "IStateElementRevision" : "IStateElement",
            entityName: "IStateElement",
            tableAlias: tableAlias,
            isRevisionTable: getRevisionTable);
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
}
}
