/*
 * Serves the successors of activities, which are control-flow rows, to a tree-grid view as
 * SuccessorViewData objects. Query metadata is built first. GetSourceTable describes the
 * CONTROLFLOW table with its IElement base table, CreateProperty maps each view attribute to a
 * column marked as built-in, and CreateQueryJoinForViewTypePath joins to ACTIVITY through
 * IElement.OwnerID. When nested under an activity view, SetQueryContextForViewTypeComposition ties
 * the query to the parent activity's id through a hidden SOURCEACTIVITY column. QueryViewData then
 * runs the SQL, and CreateViewDatas reads each built-in value from a result row through the alias
 * registered under its BuiltInPropertyName, so both methods depend on the same names.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	using System;
	using System.Collections.Generic;
	using System.Collections;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
	using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
	using Ixtevo.Objectif.Components.EntityComponent.Entities;
	using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
	using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
	using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
	using Ixtevo.RiaFramework.RiaServices;
	using Ixtevo.RiaFramework.RiaServiceInterface;
	using Ixtevo.RiaFramework.RiaViewData;
	using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
	using Constants = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;

	/// <summary>
	/// Implements the TreeGridServiceBase hooks for the successor view; helpers such as
	/// GetBaseQueryResultRows, GetTreeGridQueryService and
	/// ExecuteSqlManualViewCompositionSubQueries are inherited.
	/// </summary>
	public class SuccessorViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// Binds the RELATIONSHIPTYPE column as a ControlFlowRelationshipType value; the
		/// BuiltInPropertyName "RelationshipType" is the key CreateViewDatas uses in
		/// BuiltInPropertyQueryResultAliases to find this column in each row.
		/// </summary>
		private TreeQueryProperty CreateRelationshipTypeProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable,
				typeof (ControlFlowRelationshipType),				
				viewAttribute.Name,
				displayName,
				"RELATIONSHIPTYPE");
			property.BuiltInPropertyName = "RelationshipType";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Binds ISLOOPBACK as bool; CreateViewDatas unboxes the row value straight to bool, so the
		/// declared type here and the value's runtime type must agree.
		/// </summary>
		private TreeQueryProperty CreateIsLoopBackProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable,
				typeof (bool),				
				viewAttribute.Name,
				displayName,
				"ISLOOPBACK");
			property.BuiltInPropertyName = "IsLoopBack";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Binds DELAYDURATION as long; the number has no unit of its own and is read together with
		/// DELAYDURATIONUNIT from CreateDelayDurationUnitProperty.
		/// </summary>
		private TreeQueryProperty CreateDelayDurationProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable,
				typeof (long),				
				viewAttribute.Name,
				displayName,
				"DELAYDURATION");
			property.BuiltInPropertyName = "DelayDuration";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Binds DELAYDURATIONUNIT as the TimeUnit enum that qualifies the DelayDuration value of
		/// the same row.
		/// </summary>
		private TreeQueryProperty CreateDelayDurationUnitProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable,
				typeof (TimeUnit),				
				viewAttribute.Name,
				displayName,
				"DELAYDURATIONUNIT");
			property.BuiltInPropertyName = "DelayDurationUnit";
			property.IsBuiltInProperty = true;
			return property;
		}

		/// <summary>
		/// Matches the objects CreateViewDatas builds, which are SuccessorViewData instances.
		/// </summary>
		public override Type ViewDataType
		{
			get { return typeof(SuccessorViewData); }
		}


		/// <summary>
		/// Supplies a join only for the TargetActivity navigation to Activity, and returns null for
		/// any other path. The join matches OwnerID on the parent's IElement base to IElementID on
		/// the joined activity's IElement base, so it yields the activity whose element id equals
		/// the control flow's OwnerID.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{   

			// Both tests are needed: BaseTableByEntityName gives null when the parent table has no
			// IElement base, and then the OwnerID column the join uses is not available.
			if((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "TargetActivity" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"))
			{	

				return new TreeQueryJoin(
					viewTypeNavigationPath,
					parentTable,
					"IElement",
					"OwnerID",
					GetQueryTable_Activity(treeQuery.CreateTableAlias("Activity"), parentTable.IsRevisionTable),
					"IElement",
					"IElementID"){IsBuiltIn=true};
			}

			return null;
		}
		
		/// <summary>
		/// The display name comes from the customized attribute when one is given, otherwise from
		/// the attribute name. Names are matched exactly, including the space in "TargetActivity
		/// Id", and any other name throws.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			string displayName = (customizedViewAttribute != null) ? customizedViewAttribute.DisplayName : viewAttribute.Name;            
			switch (viewAttribute.Name)
			{
				case "RelationshipType":
					return CreateRelationshipTypeProperty(attributeTable, viewAttribute, displayName);
				case "IsLoopBack":
					return CreateIsLoopBackProperty(attributeTable, viewAttribute, displayName);
				case "DelayDuration":
					return CreateDelayDurationProperty(attributeTable, viewAttribute, displayName);
				case "DelayDurationUnit":
					return CreateDelayDurationUnitProperty(attributeTable, viewAttribute, displayName);
				case "TargetActivity Id":
					return CreateTargetActivityIdProperty(attributeTable, viewAttribute, displayName);
				case "TimeStamp":
					return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
				default:
					throw new Exception("Invalid property name");
			}
		}

		/// <summary>
		/// For each child composition whose child view type is a tree-query view type, resolves the
		/// customized child view and the query key within this result's tree query.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, SuccessorViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				if (Constants.TreeQueryViewType.IsTreeQueryViewType(viewTypeComposition.ChildViewType))
				{
					GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
				}
			}
		}

		/// <summary>
		/// Runs the base query, then its sub-queries, then the manual view-composition sub-queries
		/// on the same service. It then builds view data from sqlService.Result with a null parent
		/// row, so the top-level rows come from the base query.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			TreeQuerySqlService sqlService = new TreeQuerySqlService(session, query);
			
			sqlService.ExecuteSqlBaseQuery(queryContext);
			sqlService.ExecuteSqlSubQueries();
			
			ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

			return CreateViewDatas(session, 
				viewType, 
				customizedViewType, 
				query.Key, 
				sqlService.Result, 
				null);
		}		
		
		/// <summary>
		/// Marks the given view data as having its lazy children loaded; LoadSubTree calls this
		/// before walking child compositions.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, SuccessorViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<RiaFramework.RiaFilter.Filter> filters)
		{   
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}

			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Only SuccessorViewData is accepted. Without a request, depth 0 stops at once; otherwise
		/// the lazy children are marked loaded. With a request, DontRefresh stops at once, and
		/// AreLazyChildrenLoaded triggers the lazy load. Calls to child services pass depth - 1, so
		/// with no request and depth 2, children are reached at depth 1 and the calls for their
		/// children return at depth 0.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<RiaFramework.RiaFilter.Filter> filters)
		{   	    		    
			SuccessorViewData SuccessorViewData = viewData as SuccessorViewData;
			
			if (SuccessorViewData == null)
			{
				throw new ArgumentException("view data must be of type SuccessorViewData", "viewData");
			}

			if (subTreeRequest == null)
			{
				if (depth == 0)
				{
					return;
				}
				
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, SuccessorViewData, subTreeRequest, depth, filters);
			}
			else
			{
				if (subTreeRequest.DontRefresh)
				{
					return;
				}
				
				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, SuccessorViewData, subTreeRequest, depth, filters);
				}
			}

			
			// Each tree-query child composition gets the child view type's own grid service and
			// customized view, so recursion continues with the child's service rather than this
			// one.
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;
				
				if (Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					TreeGridServiceBase queryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
					
					IEnumerable<ViewData> childViewDatas = null;
					
					if (childViewDatas != null)
					{
						foreach (ViewData childViewData in childViewDatas)
						{
							if (subTreeRequest == null)
							{
								queryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest subTreeSubRequest;
								
								// With a request, a child is descended into only when the request
								// holds a sub-request for its ViewDataId; other children are not
								// visited.
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeSubRequest))
								{
									queryService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, subTreeSubRequest, depth - 1, filters);
								}
							}
						}
					}
				}				
			}			
		}

		/// <summary>
		/// Acts only when the parent query's source table is ACTIVITY and the parent view is
		/// ActivityViewData; for any other parent, thisQuery is left unchanged. The parent's entity
		/// identifier becomes the context identifier, and a hidden long property on SOURCEACTIVITY
		/// becomes the context property, so that successor rows can be matched to the id of their
		/// source activity.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if ((parentQuery.SourceTable.EntityName == "ACTIVITY") && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData"))
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(thisQuery.SourceTable, typeof(long), "SOURCEACTIVITY");
				property.IsHidden = true;
				thisQuery.TreeQueryProperties.Add(property);		
				thisQuery.ContextProperty = property;
			}
		}
	
		/// <summary>
		/// No composition under this view is lazy-loaded; the answer is false whatever the
		/// arguments.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{			
			return false;
		}		
		
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<RiaFramework.RiaFilter.Filter> filter)
		{		
			return null;
		}		
		
		/// <summary>
		/// The revision layout reads ControlFlowRevision with separate row, entity and
		/// revision-point id fields, while the live layout uses ID for both row and entity id. The
		/// base table gets the alias with "_IElement" appended, so alias "cf" gives a base table
		/// aliased "cf_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_ControlFlow(string tableAlias, bool getRevisionTable)
		{   	   
			TreeQueryTable table = new TreeQueryTable((getRevisionTable) ? "ControlFlowRevision" : "CONTROLFLOW", "CONTROLFLOW", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{
				
				table.TableIdentifierField = "ControlFlowRevisionID";
				table.EntityIdentifierField = "ControlFlowID";
				table.RevisionPointIdentifierField = "ControlFlowRevisionPointID";
				table.EntityTypeId = typeof(ControlFlowRevision).FullName;
				table.EntitySuperTypeId = typeof(IElementRevision).FullName;
			}
			else
			{
				
				table.TableIdentifierField = "ID";            
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = typeof(ControlFlow).FullName;
				table.EntitySuperTypeId = typeof(IElement).FullName;
			}

			
			table.BaseTable = this.GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			
			return table;
		}		
		/// <summary>
		/// Queries for this view start from the control-flow table, in whichever layout the flag
		/// selects.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return this.GetQueryTable_ControlFlow(aliasName, getRevisionTable);	        
		}       

		public override string SourceEntityFullName
		{
			get { return typeof(ControlFlow).FullName; }
		}		
		/// <summary>
		/// Describes the IElement base table shared by control flows and activities. The revision
		/// layout adds revision-kind and deleted-stub fields. Both layouts carry Version and the
		/// HierarchicalOwnerId path, and mark the table as owning user-defined properties keyed by
		/// StereoTypeID.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{   
			TreeQueryTable table = new TreeQueryTable((getRevisionTable) ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{				
				table.TableIdentifierField = "IElementRevisionID";
				table.EntityIdentifierField = "IElementID";
				table.RevisionPointIdentifierField = "IElementRevisionPointID";				
				table.RevisionKindField = "RevisionKind";
				table.DeletedRevisionStubField = "DeletedRevisionStub";
				table.EntityTypeId = typeof(IElementRevision).FullName;
				table.EntitySuperTypeId = typeof(IElementRevision).FullName;
				table.VersionField = "Version";
			}
			else
			{				
				table.TableIdentifierField = "IElementID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = typeof(IElement).FullName;
				table.EntitySuperTypeId = typeof(IElement).FullName;
				table.VersionField = "Version";
			}
			
			table.HierarchyIdPathField = "HierarchicalOwnerId";			
			table.IsElementUserdefinedPropertiesOwner = true;
			table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			
			return table;
		}   
	
		/// <summary>
		/// Matches the live table name GetQueryTable_ControlFlow uses.
		/// </summary>
		public override string SourceEntityTableName
		{
			get { return "CONTROLFLOW"; }
		}

		/// <summary>
		/// Same shape as GetQueryTable_ControlFlow but for ACTIVITY; CreateQueryJoinForViewTypePath
		/// uses it for the joined target activity.
		/// </summary>
		public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
		{   
			TreeQueryTable table = new TreeQueryTable((getRevisionTable) ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);

			if (getRevisionTable)
			{				
				table.TableIdentifierField = "ActivityRevisionID";
				table.EntityIdentifierField = "ActivityID";
				table.RevisionPointIdentifierField = "ActivityRevisionPointID";
				table.EntityTypeId = typeof(ActivityRevision).FullName;
				table.EntitySuperTypeId = typeof(IElementRevision).FullName;
			}
			else
			{			    
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = typeof(Activity).FullName;
				table.EntitySuperTypeId = typeof(IElement).FullName;
			}

			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}

		/// <summary>
		/// Create view datas.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> viewDatas = new List<ViewData>();

			IEnumerable<Hashtable> viewDataResultRows;

			// Without a parent row, the rows come from the base query; with one, only the
			// sub-query rows under queryKey that belong to that parent row are used. A null row
			// set gives an empty list.
			if (parentViewDataResultRow == null)
			{
				viewDataResultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				viewDataResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			if (viewDataResultRows == null)
			{
				return viewDatas;
			}

			foreach (Hashtable viewDataResultRow in viewDataResultRows)
			{
				SuccessorViewData viewData = new SuccessorViewData();					

				// QueryId is the entity id of the customized view type when one is given,
				// otherwise of the base view type.
				viewData.QueryId = EntityService.GetEntityId(session, (customizedViewType != null) ? customizedViewType : viewType);
				viewData.DataServiceKind = DataServiceKind.QueryDataService;				
				// The entity id is built from the source table's identifier columns in this row,
				// at the query's context revision point.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);				
				// These are unboxing casts, so the boxed value must have exactly the expected
				// type, and a DBNull in a column makes the cast throw InvalidCastException.
				viewData.RelationshipType = (ControlFlowRelationshipType)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["RelationshipType"]];
				viewData.IsLoopBack = (bool)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["IsLoopBack"]];
				viewData.DelayDuration = (long)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["DelayDuration"]];
				viewData.DelayDurationUnit = (TimeUnit)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["DelayDurationUnit"]];
				// TargetActivityId is read through GetResultEntityId by built-in name and ACTIVITY
				// entity instead of a direct cast from the row.
				viewData.TargetActivityId = queryResult.GetResultEntityId(viewDataResultRow, "TargetActivityId", "ACTIVITY");
				viewData.TimeStamp = (DateTime)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
				// Columns that are not built-in properties are carried over as additional values.
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);
				
				
				CreateChildViewDatasForViewCompositions(
					session,
					viewType,
					customizedViewType,
					queryResult,
					viewData,
					viewDataResultRow);
				
				viewDatas.Add(viewData);
			}

			return viewDatas;
		}

		/// <summary>
		/// No composition under this view is treated as manual; the result is false in every case.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}
		
		/// <summary>
		/// Relationships under this view do not use the hierarchical id; the result is false in
		/// every case.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// The column follows the table layout, ActivityID for a revision table and ID for a live
		/// one, which matches the EntityIdentifierField that GetQueryTable_Activity sets for each
		/// layout.
		/// </summary>
		private TreeQueryProperty CreateTargetActivityIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable,
				typeof (long),				
				viewAttribute.Name,
				displayName,
				(attributeTable.IsRevisionTable) ? "ActivityID" : "ID");
			property.BuiltInPropertyName = "TargetActivityId";
			property.IsBuiltInProperty = true;
			return property;
		}
	
	

		/// <summary>
		/// The TimeStamp column lives on the IElement base table, so the property is bound to
		/// attributeTable's IElement base rather than to attributeTable itself.
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
				typeof (DateTime),				
				viewAttribute.Name,
				displayName,
				"TimeStamp");
			property.BuiltInPropertyName = "TimeStamp";
			property.IsBuiltInProperty = true;
			return property;
		}
	}
}
