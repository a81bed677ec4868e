/*
 * Builds the tree-grid query for road-map activity rows and turns its results into
 * RoadMapActivityViewData objects. The GetQueryTable_* builders describe the activity table and
 * the project, stereotype and organization tables, each in current or revision form.
 * CreateQueryJoinForViewTypePath and CreateProperty map view paths and view attributes onto those
 * tables. QueryViewData runs the SQL base query, then the subqueries, then the manual composition
 * subqueries, and passes the result to CreateViewDatas, which reads each column through the
 * BuiltInPropertyName keys that the Create*Property helpers register. LoadSubTree later walks the
 * ActivityPorts children that CreateViewDatas attached.
 */
#nullable enable
#pragma warning disable CS0108, CS0114

using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaServiceInterface;
using System.Collections.Generic;
using System.Linq;
using System;
using System.Collections;
using System.Data;


namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	public class RoadMapActivityViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// Reads the STARTDATE column of the attribute table itself as a DateTime. The
		/// BuiltInPropertyName "StartDate" is the key CreateViewDatas uses to find this column's
		/// result alias, so the two strings must stay equal.
		/// </summary>
		private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable, typeof (System.DateTime), viewAttribute.Name, displayName, "STARTDATE") {BuiltInPropertyName = "StartDate", IsBuiltInProperty = true};
		}

		/// <summary>
		/// Reads ENDDATE from the attribute table as a DateTime and registers it under the key
		/// "EndDate", which CreateViewDatas looks up.
		/// </summary>
		private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable, typeof (System.DateTime), viewAttribute.Name, displayName, "ENDDATE") {BuiltInPropertyName = "EndDate", IsBuiltInProperty = true};
		}

		/// <summary>
		/// Reads the Name column from the table that BaseTableByEntityName("IElement") returns, not
		/// from attributeTable. For a table built by GetQueryTable_Project, that is the project's
		/// "_IElement" base table.
		/// </summary>
		private TreeQueryProperty CreateProjectNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof (System.String), viewAttribute.Name, displayName, "Name") {BuiltInPropertyName = "ProjectName", IsBuiltInProperty = true};
		}

		/// <summary>
		/// Reads the same IElement Name column as the project name helper but registers it as
		/// "Name". Which entity the name belongs to depends on the attribute table the caller
		/// passes.
		/// </summary>
		private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof (System.String), viewAttribute.Name, displayName, "Name") {BuiltInPropertyName = "Name", IsBuiltInProperty = true};
		}

		/// <summary>
		/// Reads Name directly from attributeTable. GetQueryTable_IStereoType sets no BaseTable, so
		/// the stereotype's Name column sits on the IStereoType table itself.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable, typeof (System.String), viewAttribute.Name, displayName, "Name") {BuiltInPropertyName = "StereoTypeName", IsBuiltInProperty = true};
		}

		/// <summary>
		/// The column is ProjectID on revision tables and ID on current tables, the same choice
		/// GetQueryTable_Project makes for EntityIdentifierField and the project join makes for its
		/// target column. The property is marked with IsSelectable = false.
		/// </summary>
		private TreeQueryProperty CreateProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable, typeof (System.Int64), viewAttribute.Name, displayName, attributeTable.IsRevisionTable ? "ProjectID" : "ID") {BuiltInPropertyName = "ProjectId", IsBuiltInProperty = true, IsSelectable = false};
		}

		/// <summary>
		/// IStereoTypeID is both the current table's identifier column and the revision table's
		/// entity identifier column, so one name serves both modes.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable, typeof (System.Int64), viewAttribute.Name, displayName, "IStereoTypeID") {BuiltInPropertyName = "StereoTypeId", IsBuiltInProperty = true, IsSelectable = false};
		}

		public override Type ViewDataType => typeof (RoadMapActivityViewData);

		/// <summary>
		/// Delegates to GetQueryTable_Activity with the given alias. For example, alias "a" gives a
		/// base IElement table with the alias "a_IElement".
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{ 
			return GetQueryTable_Activity(aliasName, getRevisionTable);
		}

		public override string SourceEntityFullName => "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

		/// <summary>
		/// Must equal the entity name that GetQueryTable_Activity gives its tables, because
		/// CreateQueryJoinForViewTypePath tests parentTable.EntityName against "ACTIVITY".
		/// </summary>
		public override string SourceEntityTableName => "ACTIVITY";

		/// <summary>
		/// Recognises three navigation paths, each by both its property name and its target
		/// entity's full name. Any other combination returns null. Every joined table copies the
		/// parent's IsRevisionTable flag, so current and revision tables are never mixed within one
		/// join.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			// The project join is offered only when the parent is the activity table. It uses
			// PROJECT as the parent-side column and the project table's ProjectID (revision) or ID
			// (current) column.
			if (parentTable.EntityName == "ACTIVITY" && (viewTypePath.NavigationProperty == "Project" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Project"))
			{ 
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, null, "PROJECT", GetQueryTable_Project(treeQuery.CreateTableAlias("Project"), parentTable.IsRevisionTable), null, parentTable.IsRevisionTable ? "ProjectID" : "ID") {IsBuiltIn = true};
			}  
			// Any parent with an IElement base table can join its stereotype. The join goes from
			// the IElement StereoTypeID column to IStereoTypeID, the same column
			// GetQueryTable_IElement names as the stereotype identifier for user-defined
			// properties.
			if (parentTable.BaseTableByEntityName("IElement") != null && (viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"))
			{ 
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") {IsBuiltIn = true};
			}  
			// Joins the parent's IElement OwnerID column to IElementID on the organization table's
			// own IElement base table, so ownership is resolved through the element tables on both
			// sides.
			if (parentTable.BaseTableByEntityName("IElement") != null && (viewTypePath.NavigationProperty == "ParentOrganization" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization"))
			{ 
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "OwnerID", GetQueryTable_Organization(treeQuery.CreateTableAlias("Organization"), parentTable.IsRevisionTable), "IElement", "IElementID") {IsBuiltIn = true};
			}
			return null;
		}

		/// <summary>
		/// The display name comes from the customized attribute when there is one, and from the
		/// attribute name otherwise. Names are matched exactly and are case sensitive, spaces
		/// included, so "Project Name" matches but "ProjectName" does not.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{ 
			var displayName =  customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			if (viewAttribute.Name == "StartDate")
			{ 
				return CreateStartDateProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "EndDate")
			{ 
				return CreateEndDateProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "Project Name")
			{ 
				return CreateProjectNameProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "Name")
			{ 
				return CreateNameProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "StereoType Name")
			{ 
				return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "Project Id")
			{ 
				return CreateProjectIdProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "StereoType Id")
			{ 
				return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "ParentOrganization Name")
			{ 
				return CreateParentOrganizationNameProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "ParentOrganization Id")
			{ 
				return CreateParentOrganizationIdProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "ProjectKind")
			{ 
				return CreateProjectKindProperty(attributeTable, viewAttribute, displayName);
			}  
			if (viewAttribute.Name == "ProjectStatus")
			{ 
				return CreateProjectStatusProperty(attributeTable, viewAttribute, displayName);
			}
			// Any attribute name not matched above, for example "project name" in lower case, ends
			// here with an exception.
			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// With no parent row, the rows come from the base query result. With a parent row, they
		/// come from the subquery result stored under queryKey that belongs to that parent. A null
		/// row set gives an empty list.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable? parentViewDataResultRow)
		{
			var viewDatas = new List<ViewData>();

			IEnumerable<Hashtable> viewDataSqlResultRows;
			if (parentViewDataResultRow == null)
			{ 
				viewDataSqlResultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{ 
				viewDataSqlResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}
			if (viewDataSqlResultRows == null)
			{ 
				return viewDatas;
			}

			foreach (Hashtable viewDataSqlResultRow in viewDataSqlResultRows)
			{ 
				// QueryId uses the customized view type when there is one and the view type
				// otherwise. The direct casts unbox each value, so each column must hold exactly
				// the cast type. The Id fields go through GetResultEntityId with the entity name
				// of the joined table.
				var viewData = new RoadMapActivityViewData
								{
									QueryId=EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
									DataServiceKind=DataServiceKind.TreeQueryService,
									EntityId=queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
									StartDate = (System.DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]],
									EndDate = (System.DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]],
									ProjectName = (System.String)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectName"]],
									Name = (System.String)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]],
									StereoTypeName = (System.String)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]],
									ProjectId = queryResult.GetResultEntityId(viewDataSqlResultRow, "ProjectId", "PROJECT"),
									StereoTypeId = queryResult.GetResultEntityId(viewDataSqlResultRow, "StereoTypeId", "IStereoType"),
									ParentOrganizationName = (System.String)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ParentOrganizationName"]],
									ParentOrganizationId = queryResult.GetResultEntityId(viewDataSqlResultRow, "ParentOrganizationId", "Organization"),
									ProjectKind = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectKind"]],
									ProjectStatus = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectStatusKind)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["ProjectStatus"]],
									AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow),
								};
				// Runs after the view data is built, because the children are stored on it. This
				// row is passed on as the parent row, so each child service keeps only the
				// subquery rows that belong to this activity.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
				// Giving every row a non-null AdditionalChildRows means the view type extension
				// step at the end of LoadSubTree always runs for these rows.
				viewData.AdditionalChildRows=new LazyViewDataCollection<ViewData>(0L);
				viewDatas.Add(viewData);
			}
			return viewDatas;
		}

		/// <summary>
		/// Fills child collections eagerly from subquery results that are already loaded. It
		/// handles only tree-query child view types with the role "ActivityPorts" and ignores every
		/// other composition.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RoadMapActivityViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{ 
				var childViewType = viewTypeComposition.ChildViewType;
				if (Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{ 
					var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
					if (viewTypeComposition.ChildRoleName == "ActivityPorts")
					{ 
						// SubQueryResult can return null when no subquery exists for this key.
						// ActivityPorts is then left unset, and LoadSubTree allows for that
						// through its null-conditional access.
						var childQueryResult = SubQueryResult(queryResult, childQueryKey);
						if (childQueryResult != null)
						{ 
							// The explicit cast throws InvalidCastException if the service
							// registered for the child view type is of any other class.
							var childSubQueryService = (RoadMapActivityPortViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
							var childViewDatas = childSubQueryService.InternalCreateViewDatas(session, childViewType, customizedChildViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
							viewData.ActivityPorts = new ViewDataCollection<RoadMapActivityPortViewData>(childViewDatas.Cast<RoadMapActivityPortViewData>().ToList());
						}
					}
				}
			}
		}

		/// <summary>
		/// The subqueries run after the base query and before CreateViewDatas. Passing null as the
		/// parent row makes CreateViewDatas read the base rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var sqlService = new TreeQuerySqlService(session, query);

			sqlService.ExecuteSqlBaseQuery(queryContext);
			sqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

			return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
		}

		/// <summary>
		/// Resets AdditionalChildRows to a new LazyViewDataCollection created with 0L, then marks
		/// the view data's lazy children as loaded.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RoadMapActivityViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{ 
			}

			viewData.AdditionalChildRows=new LazyViewDataCollection<ViewData>(0L);

			viewData.AreLazyChildrenLoaded=true;
		}

		/// <summary>
		/// Throws ArgumentException unless viewData is a RoadMapActivityViewData. With no request,
		/// a depth of 0 stops at once and any other depth loads the lazy children. With a request,
		/// DontRefresh stops at once, and AreLazyChildrenLoaded decides whether the lazy children
		/// are reloaded.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			var roadMapActivityViewData = viewData as RoadMapActivityViewData;
			if (roadMapActivityViewData == null)
			{ 
				throw new ArgumentException("view data must be of type RoadMapActivityViewData", nameof (viewData));
			}
			if (subTreeRequest == null)
			{ 
				if (depth == 0)
				{ 
					return;
				}

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, roadMapActivityViewData, subTreeRequest, depth, filters);
			}
			else
			{ 
				if (subTreeRequest.DontRefresh)
				{ 
					return;
				}

				if (subTreeRequest.AreLazyChildrenLoaded)
				{ 
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, roadMapActivityViewData, subTreeRequest, depth, filters);
				}
			}
    		
			// Recurses into ActivityPorts children with the depth lowered by one. For example,
			// depth 2 with no request calls each port's service with depth 1.
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{ 
				var childViewType = viewTypeComposition.ChildViewType;
				if (Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{ 
					var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
					var treeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

					IEnumerable<ViewData>? childViewDataList = null;
					// Only the "ActivityPorts" role yields children. Other compositions leave the
					// list null and are skipped.
					if (viewTypeComposition.ChildRoleName == "ActivityPorts")
					{ 
						childViewDataList = roadMapActivityViewData.ActivityPorts?.Items;
					}

					if (childViewDataList != null)
					{ 
						foreach (var childViewData in childViewDataList)
						{ 
							if (subTreeRequest == null)
							{ 
                                // When no request came in, each child gets a new request keyed by
                                // its own ViewDataId, with MaxDepth -1 and an empty list of
                                // dependent properties.
                                var childSubTreeRequest = new SubTreeRequest
                                {
                                    ContextViewDataId = childViewData.ViewDataId,
                                    MaxDepth = -1,
                                    RefreshOnlyDependentProperties = new string[] { }
                                };
								treeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
							}
							else
							{ 
								SubTreeRequest childSubTreeRequest;
								// When a request came in, only children that have a sub-request
								// inside it are visited. Children without one are skipped.
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
								{ 
									treeGridService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
								}
							}
						}
					}
				}
			}

			// View type extensions are loaded for the items in AdditionalChildRows, also one level
			// deeper.
			if (roadMapActivityViewData.AdditionalChildRows != null)
			{ 
				this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, roadMapActivityViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		/// <summary>
		/// Sets no query context for any composition.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
		}

		/// <summary>
		/// No composition is lazy, which matches CreateViewDatas building ActivityPorts from
		/// subqueries that are already loaded.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			return false;
		}

		/// <summary>
		/// Returns true only for the "Milestones" role under the organization road map and project
		/// road map view types, and only when the parent query's source entity is IDomainElement.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{ 
			if (parentQuery.SourceTable.EntityName == "IDomainElement" && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.OrganizationRoadMapViewData" && viewTypeComposition.ChildRoleName == "Milestones"))
			{ 
				return true;
			}  
			if (parentQuery.SourceTable.EntityName == "IDomainElement" && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectRoadMapViewData" && viewTypeComposition.ChildRoleName == "Milestones"))
			{ 
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns false for every composition.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{ 
			return false;
		}

		/// <summary>
		/// Returns null for any context entity, revision point or filter.
		/// </summary>
		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{ 
			return null;
		}

		/// <summary>
		/// The physical table is ActivityRevision or ACTIVITY, but the entity name is always
		/// ACTIVITY, so the entity-name checks elsewhere behave the same in both modes.
		/// </summary>
		public TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				// In revision mode, each row has its own revision ID, while ActivityID links it to
				// the entity and ActivityRevisionPointID links it to its revision point.
				table.TableIdentifierField = "ActivityRevisionID";
				table.EntityIdentifierField = "ActivityID";
				table.RevisionPointIdentifierField = "ActivityRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{ 
				table.TableIdentifierField = "ID";
				// In a current table, the entity is identified by its own row ID.
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			// The base IElement table's alias is derived from this table's alias, so nested
			// aliases stay unique within one query.
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}

		/// <summary>
		/// Builds the shared element table that activity, project and organization tables all use
		/// as their base table.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "IElementRevisionID";
				table.EntityIdentifierField = "IElementID";
				table.RevisionPointIdentifierField = "IElementRevisionPointID";
				// Of the builders here, only IElement and IStereoType name a revision-kind column
				// and a deleted-revision-stub column.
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
			// These three settings apply in both modes: the hierarchical owner id path,
			// user-defined property ownership, and StereoTypeID as the stereotype column for those
			// properties.
			table.HierarchyIdPathField = "HierarchicalOwnerId";
			table.IsElementUserdefinedPropertiesOwner = true;
			table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return table;
		}

		/// <summary>
		/// Follows the same pattern as the activity table. In revision mode, rows are linked to
		/// their entity through ProjectID, which is why the project join and the ProjectId property
		/// switch between ProjectID and ID.
		/// </summary>
		public TreeQueryTable GetQueryTable_Project(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "ProjectRevision" : "PROJECT", "PROJECT", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "ProjectRevisionID";
				table.EntityIdentifierField = "ProjectID";
				table.RevisionPointIdentifierField = "ProjectRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ProjectRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{ 
				table.TableIdentifierField = "ID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Project";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}

		/// <summary>
		/// Unlike the other builders, it sets no BaseTable, so the stereotype's columns, Name
		/// included, are all read from this table.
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
		/// Reads Name from the IElement base of the attribute table, the same column the Name and
		/// project name helpers read, but registers it under "ParentOrganizationName".
		/// </summary>
		private TreeQueryProperty CreateParentOrganizationNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof (System.String), viewAttribute.Name, displayName, "Name") {BuiltInPropertyName = "ParentOrganizationName", IsBuiltInProperty = true};
		}

		private TreeQueryProperty CreateParentOrganizationIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			// Uses OrganizationID in both modes, unlike ProjectId, which switches columns.
			// OrganizationID is the current table's identifier column and the revision table's
			// entity identifier column.
			return new TreeQueryColumnValueProperty(attributeTable, typeof (System.Int64), viewAttribute.Name, displayName, "OrganizationID") {BuiltInPropertyName = "ParentOrganizationId", IsBuiltInProperty = true, IsSelectable = false};
		}

		/// <summary>
		/// In current mode, the identifier column is OrganizationID rather than ID, unlike the
		/// activity and project tables. The organization join meets this table through its IElement
		/// base table.
		/// </summary>
		public TreeQueryTable GetQueryTable_Organization(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "OrganizationRevision" : "Organization", "Organization", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				table.TableIdentifierField = "OrganizationRevisionID";
				table.EntityIdentifierField = "OrganizationID";
				table.RevisionPointIdentifierField = "OrganizationRevisionPointID";
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.OrganizationRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else
			{ 
				table.TableIdentifierField = "OrganizationID";
				table.EntityIdentifierField = table.TableIdentifierField;
				table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Organization";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return table;
		}

		/// <summary>
		/// Typed as the ProjectKind enum, the same type CreateViewDatas casts the PROJECTKIND
		/// column's value to.
		/// </summary>
		private TreeQueryProperty CreateProjectKindProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable, typeof (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectKind), viewAttribute.Name, displayName, "PROJECTKIND") {BuiltInPropertyName = "ProjectKind", IsBuiltInProperty = true};
		}

		/// <summary>
		/// Typed as ProjectStatusKind, matching the cast of the PROJECTSTATUS value in
		/// CreateViewDatas.
		/// </summary>
		private TreeQueryProperty CreateProjectStatusProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{ 
			return new TreeQueryColumnValueProperty(attributeTable, typeof (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ProjectStatusKind), viewAttribute.Name, displayName, "PROJECTSTATUS") {BuiltInPropertyName = "ProjectStatus", IsBuiltInProperty = true};
		}
	}
}
