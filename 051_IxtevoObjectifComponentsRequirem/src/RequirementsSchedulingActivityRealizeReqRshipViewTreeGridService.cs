/*
 * Builds tree-grid rows for activity-to-requirement realization relationships. It does this by
 * describing SQL table chains, joins and column properties for a tree query, then turning the
 * result rows into RequirementsSchedulingActivityRealizeReqRshipViewData objects. QueryViewData
 * runs the base query, the sub queries and the manual composition queries through
 * TreeQuerySqlService, and then hands the result to CreateViewDatas. CreateViewDatas fills each
 * row from result aliases keyed by the BuiltInPropertyName values that the Create*Property
 * factories set, so the names used in both places must agree. It then enriches all rows in a
 * second pass: it runs batched relationship SQL and looks up each stereotype hierarchy once.
 * LoadSubTree and SetQueryContextForViewTypeComposition connect these rows to parent and child
 * view types.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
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
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
#pragma warning disable 1591

	/// <summary>
	/// Contains code for querying the values of properties of ViewData type RequirementsSchedulingActivityRealizeReqRshipViewData.
	/// </summary>
	public class RequirementsSchedulingActivityRealizeReqRshipViewTreeGridService : TreeGridServiceBase
	{

	/// <summary>
	/// Creates a Double domain-element property. CreateViewDatas reads its value back with
	/// BuiltInDomainElementPropertyValue&lt;Double&gt; under the same "RelativeWorkload" key, so
	/// the key and the CLR type here must keep matching that call.
	/// </summary>
	private TreeQueryProperty CreateRelativeWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Double, typeof(System.Double), viewAttribute.Name, displayName, "RelativeWorkload");
		property.BuiltInPropertyName = "RelativeWorkload";
		property.IsBuiltInProperty = true;
		return property;
	}

	/// <summary>
	/// Creates a Text domain-element property backed by System.String. CreateViewDatas reads it
	/// back under the key "Identifier" as a string.
	/// </summary>
	private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Text, typeof(System.String), viewAttribute.Name, displayName, "Identifier");
		property.BuiltInPropertyName = "Identifier";
		property.IsBuiltInProperty = true;
		return property;
	}

	/// <summary>
	/// Creates a Long domain-element property paired with Int64. CreateViewDatas reads it as Int64,
	/// so changing the kind or the type on only one side breaks the typed read.
	/// </summary>
	private TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryDomainElementProperty property = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Long, typeof(System.Int64), viewAttribute.Name, displayName, "PlannedWorkload");
		property.BuiltInPropertyName = "PlannedWorkload";
		property.IsBuiltInProperty = true;
		return property;
	}

	/// <summary>
	/// Reads the "Name" column from the IElement layer of the attribute table chain rather than
	/// from attributeTable itself. In the chains built by the GetQueryTable_* methods, the name
	/// column sits on that bottom layer.
	/// </summary>
	private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.String), viewAttribute.Name, displayName, "Name");
		property.BuiltInPropertyName = "Name";
		property.IsBuiltInProperty = true;
		return property;
	}

	/// <summary>
	/// Unlike Name, this takes the "Name" column from attributeTable itself. The IStereoType table
	/// built by GetQueryTable_IStereoType has no base table, so its columns are on the joined table
	/// directly.
	/// </summary>
	private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName, "Name");
		property.BuiltInPropertyName = "StereoTypeName";
		property.IsBuiltInProperty = true;
		return property;
	}

	/// <summary>
	/// Reads the "Icon" column as a byte array and sets ByteArrayFormat.Image, so the bytes are
	/// flagged as image data rather than plain binary.
	/// </summary>
	private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Byte[]), viewAttribute.Name, displayName, "Icon");
		property.ByteArrayFormat = ByteArrayFormat.Image;
		property.BuiltInPropertyName = "CurrentStateIcon";
		property.IsBuiltInProperty = true;
		return property;
	}

	/// <summary>
	/// The IState table chain is IState, then IStateElement, then IElement. The state's name is
	/// taken from the IElement layer of that chain, while the position and identifier are read from
	/// the IState table passed in.
	/// </summary>
	private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.String), viewAttribute.Name, displayName, "Name");
		property.BuiltInPropertyName = "CurrentStateName";
		property.IsBuiltInProperty = true;
		return property;
	}

	/// <summary>
	/// Selects IDomainElementID as Int64. CreateViewDatas turns this value into an EntityId for
	/// "IDomainElement", and that id drives the batched relationship lookups.
	/// </summary>
	private TreeQueryProperty CreateRequirementIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "IDomainElementID");
		property.BuiltInPropertyName = "RequirementId";
		property.IsBuiltInProperty = true;
		return property;
	}

	/// <summary>
	/// Selects IStereoTypeID. Once CreateViewDatas converts it to an EntityId, it becomes the key
	/// of the stereotype hierarchy cache.
	/// </summary>
	private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "IStereoTypeID");
		property.BuiltInPropertyName = "StereoTypeId";
		property.IsBuiltInProperty = true;
		return property;
	}

	/// <summary>
	/// Selects IStateID. CreateViewDatas converts it to an EntityId for "IState".
	/// </summary>
	private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
	{
		TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "IStateID");
		property.BuiltInPropertyName = "CurrentStateId";
		property.IsBuiltInProperty = true;
		return property;
	}

		/// <summary>
		/// Names the view data type this service produces. CreateViewDatas creates instances of it,
		/// and LoadSubTree throws for any other type.
		/// </summary>
		public override Type ViewDataType
		{
			get
			{
				return typeof(RequirementsSchedulingActivityRealizeReqRshipViewData);
			}
		}

		/// <summary>
		/// Returns the root table chain of the query. getRevisionTable switches every layer of the
		/// chain to its revision table.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_ActivityRealizeReqRship(aliasName, getRevisionTable);
		}
		
		/// <summary>
		/// Matches the EntitySubTypeName and EntityTypeId that
		/// GetQueryTable_ActivityRealizeReqRship sets for non-revision tables.
		/// </summary>
		public override string SourceEntityFullName
		{
			get
			{
				return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
			}
		}

		/// <summary>
		/// Matches the logical table name passed as the second constructor argument in
		/// GetQueryTable_ActivityRealizeReqRship.
		/// </summary>
		public override string SourceEntityTableName
		{
			get
			{
				return "IDomainDependency";
			}
		}

		/// <summary>
		/// Maps one navigation step of a view type path to a join. A case matches only when the
		/// parent chain contains the named base table and both the navigation property and the
		/// target full name are equal. The first matching case wins. Each joined table takes a
		/// fresh alias from the tree query and keeps the parent's revision mode, so live tables and
		/// revision tables are never mixed.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			// Add join for: Requirement
			if (parentTable.BaseTableByEntityName("IDependsRelationship") != null &&
				viewTypePath.NavigationProperty == "Requirement" &&
				viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement")
			{
				// Joins IDependsRelationship.ServerElementID to IElementID on the IElement layer
				// of the requirement chain. The requirement is therefore the server end of the
				// relationship, which matches the hidden ClientElementID context property added in
				// SetQueryContextForViewTypeComposition.
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IDependsRelationship", "ServerElementID", GetQueryTable_Requirement(treeQuery.CreateTableAlias("Requirement"), parentTable.IsRevisionTable), "IElement", "IElementID")
				{
					IsBuiltIn = true
				};
			}

			// Add join for: StereoType
			if (parentTable.BaseTableByEntityName("IElement") != null &&
				viewTypePath.NavigationProperty == "StereoType" &&
				viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
			{
				// Joins IElement.StereoTypeID to IStereoTypeID, which is the identifier field of
				// the stereotype table. That table has no base layer, so no target entity name is
				// given here.
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID")
				{
					IsBuiltIn = true
				};
			}

			// Add join for: CurrentState
			if (parentTable.BaseTableByEntityName("IElement") != null &&
				viewTypePath.NavigationProperty == "CurrentState" &&
				viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
			{
				// Joins IElement.CurrentStateID to IStateID, which is the identifier of the top
				// IState layer in the state chain.
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID")
				{
					IsBuiltIn = true
				};
			}


			// Null tells the caller that this service has no built-in join for the given path.
			return null;
		}

		/// <summary>
		/// Dispatches on viewAttribute.Name with exact, case-sensitive comparisons. Several
		/// attribute names contain spaces while the factory's BuiltInPropertyName does not. For
		/// example, "CurrentState Name" goes to CreateCurrentStateNameProperty, which registers
		/// "CurrentStateName".
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// When a customization exists, its DisplayName is used as it is. Otherwise the
			// attribute name also serves as the display name.
			var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

			// Create RelativeWorkload property
			if (viewAttribute.Name == "RelativeWorkload")
			{
				return CreateRelativeWorkloadProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create Identifier property
			if (viewAttribute.Name == "Identifier")
			{
				return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create PlannedWorkload property
			if (viewAttribute.Name == "PlannedWorkload")
			{
				return CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create Name property
			if (viewAttribute.Name == "Name")
			{
				return CreateNameProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create StereoType Name property
			if (viewAttribute.Name == "StereoType Name")
			{
				return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create CurrentState Icon property
			if (viewAttribute.Name == "CurrentState Icon")
			{
				return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create CurrentState Name property
			if (viewAttribute.Name == "CurrentState Name")
			{
				return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create Requirement Id property
			if (viewAttribute.Name == "Requirement Id")
			{
				return CreateRequirementIdProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create StereoType Id property
			if (viewAttribute.Name == "StereoType Id")
			{
				return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create CurrentState Id property
			if (viewAttribute.Name == "CurrentState Id")
			{
				return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create CurrentState Position property
			if (viewAttribute.Name == "CurrentState Position")
			{
				return CreateCurrentStatePositionProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create StereoTypeHierarchy property
			if (viewAttribute.Name == "StereoTypeHierarchy")
			{
				return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create ContainedRequirementIds property
			if (viewAttribute.Name == "ContainedRequirementIds")
			{
				return CreateContainedRequirementIdsProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create ContainedInRequirementIds property
			if (viewAttribute.Name == "ContainedInRequirementIds")
			{
				return CreateContainedInRequirementIdsProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create BaseRequirementIds property
			if (viewAttribute.Name == "BaseRequirementIds")
			{
				return CreateBaseRequirementIdsProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create DerivedRequirementIds property
			if (viewAttribute.Name == "DerivedRequirementIds")
			{
				return CreateDerivedRequirementIdsProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create DependsOnRequirementIds property
			if (viewAttribute.Name == "DependsOnRequirementIds")
			{
				return CreateDependsOnRequirementIdsProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create DependentRequirementIds property
			if (viewAttribute.Name == "DependentRequirementIds")
			{
				return CreateDependentRequirementIdsProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create BaseUseCaseIds property
			if (viewAttribute.Name == "BaseUseCaseIds")
			{
				return CreateBaseUseCaseIdsProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create TimeStamp property
			if (viewAttribute.Name == "TimeStamp")
			{
				return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			}
		
			// Create Requirement TimeStamp property
			if (viewAttribute.Name == "Requirement TimeStamp")
			{
				return CreateRequirementTimeStampProperty(attributeTable, viewAttribute, displayName);
			}
		

			// Any attribute name without a branch above ends here. Adding a view attribute
			// therefore needs a branch and a factory.
			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// Works in two phases. First it creates one view data per result row, filled from the
		/// row's aliased columns. Then, if any rows exist, it loads the relationship ids and
		/// stereotype hierarchies for all of them at once, which avoids a query per row.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			var result = new List<ViewData>();

			IEnumerable<Hashtable> queryResultRows;

			// A null parent row means base rows are used. Otherwise only the sub-query rows that
			// belong to the given parent row are used.
			if (parentViewDataResultRow == null)
			{
				// This is a base query.
				queryResultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				// This is a sub query.
				queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			// With no rows, the method returns an empty list and skips the enrichment phase
			// entirely.
			if (queryResultRows == null)
			{
				return result;
			}

			foreach (Hashtable viewDataResultRow in queryResultRows)
			{
				// QueryId comes from the customized view type when one is given, and otherwise
				// from the view type.
				RequirementsSchedulingActivityRealizeReqRshipViewData viewData = new RequirementsSchedulingActivityRealizeReqRshipViewData { QueryId = session.GetEntityId(customizedViewType ?? (object)viewType) };
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				viewData.DataServiceQuery = queryResult.TreeQuery;
				// The source table builds the row's EntityId from the row values and the query's
				// context revision point, so revision queries yield revision-aware ids.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.RelativeWorkload = queryResult.BuiltInDomainElementPropertyValue<System.Double>(viewDataResultRow, "RelativeWorkload");
				viewData.Identifier = queryResult.BuiltInDomainElementPropertyValue<System.String>(viewDataResultRow, "Identifier");
				viewData.PlannedWorkload = queryResult.BuiltInDomainElementPropertyValue<System.Int64>(viewDataResultRow, "PlannedWorkload");
				// Name, StereoTypeName, CurrentStateIcon and CurrentStateName are plain casts of
				// the values found through the alias map.
				viewData.Name = (System.String) viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
				viewData.StereoTypeName = (System.String) viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
				viewData.CurrentStateIcon = (System.Byte[]) viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
				viewData.CurrentStateName = (System.String) viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
				viewData.RequirementId = queryResult.GetResultEntityId(viewDataResultRow, "RequirementId", "IDomainElement");
				viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataResultRow, "StereoTypeId", "IStereoType");
				viewData.CurrentStateId = queryResult.GetResultEntityId(viewDataResultRow, "CurrentStateId", "IState");
				// The "as Int64?" conversion yields null for a missing or non-Int64 value, and
				// GetValueOrDefault turns that into 0.
				viewData.CurrentStatePosition = (viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStatePosition"]] as System.Int64?).GetValueOrDefault();
				// TimeStamp is cast directly to DateTime. RequirementTimeStamp, on the next line,
				// falls back to default(DateTime), which is DateTime.MinValue, when its value is
				// not a DateTime.
				viewData.TimeStamp = (System.DateTime) viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
				viewData.RequirementTimeStamp = (viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["RequirementTimeStamp"]] as System.DateTime? ).GetValueOrDefault();

				// Get additional columns.
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);

			// Create child view datas for view type compositions.
			CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);

			// Every row gets an empty lazy collection. LoadSubTree checks this property for null
			// before loading view type extensions.
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

				result.Add(viewData);
			}

			// The batched enrichment below runs only when at least one view data was produced.
			if (result.Any())
			{
				// Collects the requirement id string of every row. Duplicates are kept, so the
				// same id can be sent more than once.
				var requirementIds = result.OfType<RequirementsSchedulingActivityRealizeReqRshipViewData>().Select(vd => vd.RequirementId.Id).ToList();
				var requirementIdChunks = new Queue<List<string>>();				
				// Splits the ids into batches of at most 1000 so each IN list stays bounded. For
				// example, 2500 ids become batches of 1000, 1000 and 500.
				while(requirementIds.Count > 0)
				{
					var take = Math.Min(1000, requirementIds.Count);
					requirementIdChunks.Enqueue(requirementIds.GetRange(0, take));
					requirementIds.RemoveRange(0, take);
				}			
				// The filters below decide the contents of these lists: the first holds
				// ContainsReqRship rows, the second DerivedReqRship rows, the third
				// DependsReqRship rows and the fourth UseCaseDerivedReqRshp rows. Each list
				// gathers rows across all batches.
				var containsRqRshipReqByContainedInIds = new List<Hashtable>();
				var containsRqRshipReqByContainedIds = new List<Hashtable>();	
				var dependsOnRqRshipReqByDependentIds = new List<Hashtable>();
				var dependsOnUseCaseRqRshipReqByRequirementIds = new List<Hashtable>();
				foreach(List<string> queryIds in requirementIdChunks)
				{
					// Fetches the relationships of the four subtypes in which either end is in the
					// batch. The subtype names come from typeof(...).FullName, and both uses of
					// :ids are bound by one parameter list. A relationship whose two ends fall in
					// different batches is returned by both batches.
					string sql = $"SELECT ClientElementID, ServerElementID, SubtypeName FROM IDomainDependency INNER JOIN IDependsRelationship ON IDomainDependencyID = IDependsRelationshipID and (SubtypeName = '{typeof(ContainsReqRship).FullName}' or SubtypeName = '{typeof(DerivedReqRship).FullName}' or SubtypeName = '{typeof(DependsReqRship).FullName}' or SubtypeName = '{typeof(UseCaseDerivedReqRshp).FullName}') WHERE ClientElementID in (:ids) or ServerElementID in (:ids);";
					
					// NHibernate's AliasToEntityMapResultTransformer returns each row as a map
					// from column alias to value. List() runs the SQL once per batch, and the
					// Where filters below then re-enumerate the fetched list without querying
					// again.
					var queryResults = session
						.GetNHibernateSession()
						.CreateSQLQuery(sql)
						.SetParameterList("ids", queryIds)
						.SetResultTransformer(new AliasToEntityMapResultTransformer())
						.List()
						.Cast<Hashtable>();
					
					// Splits the batch's rows by SubtypeName into the four lists.
					containsRqRshipReqByContainedInIds.AddRange(queryResults.Where(item => item["SubtypeName"].ToString() == typeof(ContainsReqRship).FullName).ToList());					
					containsRqRshipReqByContainedIds.AddRange(queryResults.Where(item => item["SubtypeName"].ToString() == typeof(DerivedReqRship).FullName).ToList());					
					dependsOnRqRshipReqByDependentIds.AddRange(queryResults.Where(item => item["SubtypeName"].ToString() == typeof(DependsReqRship).FullName).ToList());	
					dependsOnUseCaseRqRshipReqByRequirementIds.AddRange(queryResults.Where(item => item["SubtypeName"].ToString() == typeof(UseCaseDerivedReqRshp).FullName).ToList());
				}

				// Caches the hierarchy text per stereotype EntityId, so a stereotype shared by
				// many rows is loaded and resolved only once per call.
				var stereoTypeNameCache = new Dictionary<EntityId, string>();
				foreach(var val in result.OfType<RequirementsSchedulingActivityRealizeReqRshipViewData>())
				{
					if (val != null)
					{
						// Rows without a stereotype id keep StereoTypeHierarchy unset.
						if (val.StereoTypeId != null)
						{
							if (!stereoTypeNameCache.TryGetValue(val.StereoTypeId, out var stereoTypeHierarchyName))
							{
								// A stereotype that cannot be loaded caches an empty string, so it
								// is not queried again for later rows.
								var stereoType = session.QueryEntity<IStereoType>(val.StereoTypeId);

								if (stereoType != null)
								{
									stereoTypeHierarchyName = stereoType.GetStereoTypeHierarchy(session);
								}
								else
								{
									stereoTypeHierarchyName = string.Empty;
								}

								stereoTypeNameCache.Add(val.StereoTypeId, stereoTypeHierarchyName);
							}
							
							val.StereoTypeHierarchy = stereoTypeHierarchyName;
						}

						// Every row gets seven fresh lists, so each list is non-null even when no
						// relationship matched.
						val.BaseUseCaseIds = new List<EntityId>();				
						val.BaseRequirementIds = new List<EntityId>();	
						val.DerivedRequirementIds = new List<EntityId>();	
						val.ContainedInRequirementIds = new List<EntityId>();	
						val.ContainedRequirementIds = new List<EntityId>();	
						val.DependentRequirementIds = new List<EntityId>();	
						val.DependsOnRequirementIds = new List<EntityId>();	
						
						// Each pair of calls passes the same rows with the two column names
						// swapped. For example, BaseRequirementIds and DerivedRequirementIds both
						// use the DerivedReqRship rows, one built from the client side and one
						// from the server side. BaseUseCaseIds alone uses the
						// UseCaseDerivedReqRshp rows with IUseCase as the entity type.
						val.BaseUseCaseIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(val.RequirementId.Id, dependsOnUseCaseRqRshipReqByRequirementIds, "ClientElementID", "ServerElementID", typeof(IUseCase)));
						val.BaseRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(val.RequirementId.Id, containsRqRshipReqByContainedIds, "ClientElementID", "ServerElementID", typeof(Requirement)));								
						val.DerivedRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(val.RequirementId.Id, containsRqRshipReqByContainedIds, "ServerElementID", "ClientElementID", typeof(Requirement)));			
						val.ContainedInRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(val.RequirementId.Id, containsRqRshipReqByContainedInIds, "ClientElementID", "ServerElementID", typeof(Requirement)));	
						val.ContainedRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(val.RequirementId.Id, containsRqRshipReqByContainedInIds, "ServerElementID", "ClientElementID", typeof(Requirement)));		
						val.DependsOnRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(val.RequirementId.Id, dependsOnRqRshipReqByDependentIds, "ClientElementID", "ServerElementID", typeof(Requirement)));			
						val.DependentRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(val.RequirementId.Id, dependsOnRqRshipReqByDependentIds, "ServerElementID", "ClientElementID", typeof(Requirement)));				
					}
					
				}
			}

			return result;
		}

		/// <summary>
		/// For each child composition whose view type is a tree-query view type, resolves the
		/// customized child view and the child query key from the parent's TreeQuery.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(
			RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsSchedulingActivityRealizeReqRshipViewData viewData, Hashtable viewDataSqlResultRow)
		{
			// Create child view datas for child view type compositions.
			foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = childViewTypeComposition.ChildViewType;

				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
					var childQueryKey = GetQueryKey(queryResult.TreeQuery, childViewTypeComposition);					
				}
			}
		}

		/// <summary>
		/// Runs the base query first, then the generated sub queries, then the manual composition
		/// sub queries, all on one TreeQuerySqlService. Its Result then holds everything that
		/// CreateViewDatas reads. The null parent row selects the base rows.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var sqlService = new TreeQuerySqlService(session, query);

			sqlService.ExecuteSqlBaseQuery(queryContext);		
			sqlService.ExecuteSqlSubQueries();
			this.ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

			return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
		}


		/// <summary>
		/// Loads lazy child collections defined for viewData during GetSubTree.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(
			RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsSchedulingActivityRealizeReqRshipViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			// Create child view datas for child view type compositions.
			foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
			{
			}			
			// Leaves the view data with an empty extra-row collection and flags its lazy children
			// as loaded.
			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
			viewData.AreLazyChildrenLoaded = true;
		}				

		/// <summary>
		/// Accepts only this service's view data type and throws ArgumentException for any other.
		/// Depth drops by one per level. For example, a call with depth 2 passes 1 to children and
		/// 0 to grandchildren.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{			
			var concreteViewData = viewData as RequirementsSchedulingActivityRealizeReqRshipViewData;
			if (concreteViewData == null)
			{
				throw new ArgumentException("view data must be of type RequirementsSchedulingActivityRealizeReqRshipViewData", "viewData");
			}

			// Load lazy children
			if (subTreeRequest == null)
			{
				// Without a request, depth 0 stops here before any lazy children are loaded.
				if(depth == 0)
				{
					return;
				}
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, concreteViewData, subTreeRequest, depth, filters);				
			}
			else
			{
				// A request marked DontRefresh returns at once and loads nothing for this node.
				if (subTreeRequest.DontRefresh)
				{
					return;
				}
				
				// With a request, lazy children are loaded only when the request says they already
				// were.
				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, concreteViewData, subTreeRequest, depth, filters);
				}
			}			

			// Load subtree from view type compositions
			foreach (var childViewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = childViewTypeComposition.ChildViewType;
				if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewTypeComposition);
					var childQueryKey = GetQueryKey(concreteViewData.DataServiceQuery, childViewTypeComposition);
					// Resolves the query service that handles the child view type, so the
					// recursion continues through that service's own LoadSubTree.
					var service = GetTreeGridQueryService(session, childViewTypeComposition.ChildViewType);
					var childViewDatas = default(IEnumerable<ViewData>);
					if (childViewDatas != null)
					{
						foreach (var childViewData in childViewDatas)
						{
							if (subTreeRequest == null)
							{
								// Without a request, each child is loaded one level shallower.
								service.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else
							{
								var childSubTreeRequest = default(SubTreeRequest);
								// With a request, a child is loaded only if the request holds a
								// sub-request for that child's ViewDataId. Other children are
								// skipped.
								if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
								{
									service.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
								}
							}
						}
					}
				}
			}

			// AdditionalChildRows
			if (concreteViewData.AdditionalChildRows != null)
			{			
				// Extension rows are loaded with the same request and one level less depth.
				this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, concreteViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}		

		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			// Applies only when the parent query's source entity is "ACTIVITY" and the parent view
			// type is the scheduling activity view data. Every other composition leaves thisQuery
			// unchanged.
			if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingActivityViewData")
			{
				// The parent's source table and its entity identifier alias and field become the
				// parent context identifier of this query.
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

				// Registers ClientElementID from the IDependsRelationship layer as this query's
				// context property, paired with the parent identifier set above, which ties each
				// relationship row to its activity. The column is added hidden so it is queried
				// but not treated as a visible column.
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(Int64), "ClientElementID");
				contextProperty.IsHidden = true;
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}			
		}


		/// <summary>
		/// Returns true if the a (empty) lazy child collection has to be created for RequirementsSchedulingActivityRealizeReqRshipViewData for the passed viewTypeComposition.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Returns false for every composition, so no empty lazy child collection is requested.
			return false;
		}

		/// <summary>
		/// Returns true if a "manual query" must be executed for RequirementsSchedulingActivityRealizeReqRshipViewData for the passed viewTypeComposition.
		/// </summary>
		public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Returns false for every composition, so no manual query is requested.
			return false;
		}

		/// <summary>
		/// Returns true if the hierarchy id must be used to join tables of the passed viewTypeComposition.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			// Returns false for every composition, so joins never use the hierarchy id.
			return false;
		}

		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			// Returns null whatever arguments are passed.
			return null;
		}








		/// <summary>
		/// Builds a three-layer chain: IDomainDependency on top, then IDependsRelationship, then
		/// IElement. In revision mode each layer has its own row identifier and revision-point
		/// field, while EntityIdentifierField still names the entity id. Aliases grow by suffix, so
		/// alias "R" yields "R_IDependsRelationship" and "R_IDependsRelationship_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_ActivityRealizeReqRship(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IDomainDependencyRevision" : "IDomainDependency", "IDomainDependency", tableAlias, getRevisionTable);
			
			if (getRevisionTable)
			{
				table.TableIdentifierField = "IDomainDependencyRevisionID";
				table.EntityIdentifierField = "IDomainDependencyID";
				table.RevisionPointIdentifierField = "IDomainDependencyRevisionPointID";

				table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.ActivityRealizeReqRshipRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
			}
			else
			{
				table.TableIdentifierField = "IDomainDependencyID";
				table.EntityIdentifierField = table.TableIdentifierField;

				table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ActivityRealizeReqRship";
			}
	
			// SubtypeName is the column that holds the subtype name in the shared
			// IDomainDependency table. The batched SQL in CreateViewDatas filters relationships by
			// the same column.
			table.EntitySubTypeNameField = "SubtypeName";
	

			// The base table gives this chain access to ClientElementID and ServerElementID on
			// IDependsRelationship and to the common IElement columns.
			table.BaseTable = GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);

			return table;
		}

		/// <summary>
		/// Middle layer holding the two relationship ends used by the joins and the context
		/// property. It sets no subtype fields, and its base table is IElement.
		/// </summary>
		public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship", tableAlias, getRevisionTable);
			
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
		/// Bottom layer shared by most chains. Only its revision variant adds RevisionKind and
		/// DeletedRevisionStub, while Version is set in both modes.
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

			// These settings apply in both modes. StereoTypeID is the field that links an
			// element's user-defined properties to its stereotype.
			table.HierarchyIdPathField = "HierarchicalOwnerId";
			table.IsElementUserdefinedPropertiesOwner = true;
			table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			return table;
		}

		/// <summary>
		/// Requirement chain of IDomainElement on IElement. RequirementId reads IDomainElementID
		/// from its top layer, and the Requirement join reaches IElementID on its base layer.
		/// </summary>
		public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);
			
			if (getRevisionTable)
			{
				table.TableIdentifierField = "IDomainElementRevisionID";
				table.EntityIdentifierField = "IDomainElementID";
				table.RevisionPointIdentifierField = "IDomainElementRevisionPointID";

				table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
			}
			else
			{
				table.TableIdentifierField = "IDomainElementID";
				table.EntityIdentifierField = table.TableIdentifierField;

				table.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
				table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				table.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
			}
	
			table.EntitySubTypeNameField = "SubtypeName";
	

			table.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return table;
		}

		/// <summary>
		/// Single-layer table with no base table, so its Name, Icon and identifier columns are read
		/// from the table itself. Like IElement, its revision variant carries RevisionKind and
		/// DeletedRevisionStub, and its super type id names itself.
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
		/// State chain of IState, then IStateElement, then IElement. The Icon, Position and
		/// IStateID columns are on the top layer, and Name is on the IElement layer.
		/// </summary>
		public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
			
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
		/// Middle layer of the state chain, linking IState to IElement with an alias suffix of
		/// "_IStateElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
		{
			var table = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
			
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
/// Reads the state's Position column. Like StereoTypeHierarchy, it is marked IsSelectable = false,
/// yet CreateViewDatas still reads it through the alias map and falls back to 0.
/// </summary>
private TreeQueryProperty CreateCurrentStatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.EntityComponent.Entities.IState.Position:System.Int64
	TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(System.Int64), viewAttribute.Name, displayName, "Position");
	property.BuiltInPropertyName = "CurrentStatePosition";
	property.IsBuiltInProperty = true;
	property.IsSelectable = false;

	return property;
}

/// <summary>
/// A custom property with no column behind it. CreateViewDatas fills it from the stereotype
/// hierarchy cache after the rows are built.
/// </summary>
private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingActivityRealizeReqRshipViewData.StereoTypeHierarchy:System.String
	TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.String), viewAttribute.Name, displayName);
	property.BuiltInPropertyName = "StereoTypeHierarchy";
	property.IsBuiltInProperty = true;
	property.IsSelectable = false;

	return property;
}

/// <summary>
/// CreateViewDatas fills this list from the ContainsReqRship rows, passing ServerElementID before
/// ClientElementID.
/// </summary>
private TreeQueryProperty CreateContainedRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingActivityRealizeReqRshipViewData.ContainedRequirementIds:System.Collections.Generic.List`1[[Ixtevo.RiaFramework.RiaViewData.EntityId, Ixtevo.RiaFramework, Version=2.20.2.0, Culture=neutral, PublicKeyToken=null]]
	TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);
	property.BuiltInPropertyName = "ContainedRequirementIds";
	property.IsBuiltInProperty = true;

	return property;
}

/// <summary>
/// CreateViewDatas fills this list from the ContainsReqRship rows, passing ClientElementID before
/// ServerElementID.
/// </summary>
private TreeQueryProperty CreateContainedInRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingActivityRealizeReqRshipViewData.ContainedInRequirementIds:System.Collections.Generic.List`1[[Ixtevo.RiaFramework.RiaViewData.EntityId, Ixtevo.RiaFramework, Version=2.20.2.0, Culture=neutral, PublicKeyToken=null]]
	TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);
	property.BuiltInPropertyName = "ContainedInRequirementIds";
	property.IsBuiltInProperty = true;

	return property;
}

/// <summary>
/// CreateViewDatas fills this list from the DerivedReqRship rows, passing ClientElementID before
/// ServerElementID.
/// </summary>
private TreeQueryProperty CreateBaseRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingActivityRealizeReqRshipViewData.BaseRequirementIds:System.Collections.Generic.List`1[[Ixtevo.RiaFramework.RiaViewData.EntityId, Ixtevo.RiaFramework, Version=2.20.2.0, Culture=neutral, PublicKeyToken=null]]
	TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);
	property.BuiltInPropertyName = "BaseRequirementIds";
	property.IsBuiltInProperty = true;

	return property;
}

/// <summary>
/// CreateViewDatas fills this list from the DerivedReqRship rows, passing ServerElementID before
/// ClientElementID.
/// </summary>
private TreeQueryProperty CreateDerivedRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingActivityRealizeReqRshipViewData.DerivedRequirementIds:System.Collections.Generic.List`1[[Ixtevo.RiaFramework.RiaViewData.EntityId, Ixtevo.RiaFramework, Version=2.20.2.0, Culture=neutral, PublicKeyToken=null]]
	TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);
	property.BuiltInPropertyName = "DerivedRequirementIds";
	property.IsBuiltInProperty = true;

	return property;
}

/// <summary>
/// CreateViewDatas fills this list from the DependsReqRship rows, passing ClientElementID before
/// ServerElementID.
/// </summary>
private TreeQueryProperty CreateDependsOnRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingActivityRealizeReqRshipViewData.DependsOnRequirementIds:System.Collections.Generic.List`1[[Ixtevo.RiaFramework.RiaViewData.EntityId, Ixtevo.RiaFramework, Version=2.20.2.0, Culture=neutral, PublicKeyToken=null]]
	TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);
	property.BuiltInPropertyName = "DependsOnRequirementIds";
	property.IsBuiltInProperty = true;

	return property;
}

/// <summary>
/// CreateViewDatas fills this list from the DependsReqRship rows, passing ServerElementID before
/// ClientElementID.
/// </summary>
private TreeQueryProperty CreateDependentRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingActivityRealizeReqRshipViewData.DependentRequirementIds:System.Collections.Generic.List`1[[Ixtevo.RiaFramework.RiaViewData.EntityId, Ixtevo.RiaFramework, Version=2.20.2.0, Culture=neutral, PublicKeyToken=null]]
	TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);
	property.BuiltInPropertyName = "DependentRequirementIds";
	property.IsBuiltInProperty = true;

	return property;
}

/// <summary>
/// CreateViewDatas fills this list from the UseCaseDerivedReqRshp rows and typed as IUseCase rather
/// than Requirement.
/// </summary>
private TreeQueryProperty CreateBaseUseCaseIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsSchedulingActivityRealizeReqRshipViewData.BaseUseCaseIds:System.Collections.Generic.List`1[[Ixtevo.RiaFramework.RiaViewData.EntityId, Ixtevo.RiaFramework, Version=2.20.2.0, Culture=neutral, PublicKeyToken=null]]
	TreeQueryCustomProperty property = new TreeQueryCustomProperty(attributeTable, typeof(System.Collections.Generic.List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);
	property.BuiltInPropertyName = "BaseUseCaseIds";
	property.IsBuiltInProperty = true;

	return property;
}

/// <summary>
/// Reads TimeStamp from the IElement layer of the attribute table chain. CreateViewDatas casts it
/// directly to DateTime.
/// </summary>
private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.EntityComponent.Entities.ICoreElement.TimeStamp:System.DateTime
	TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.DateTime), viewAttribute.Name, displayName, "TimeStamp");
	property.BuiltInPropertyName = "TimeStamp";
	property.IsBuiltInProperty = true;

	return property;
}

/// <summary>
/// Reads the same TimeStamp column as CreateTimeStampProperty, so the attribute table passed in
/// decides which element it belongs to. The separate BuiltInPropertyName keeps its result alias
/// apart, and CreateViewDatas falls back to DateTime.MinValue when the value is absent.
/// </summary>
private TreeQueryProperty CreateRequirementTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
{
	// Origin: Ixtevo.Objectif.Components.EntityComponent.Entities.ICoreElement.TimeStamp:System.DateTime
	TreeQueryColumnValueProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.DateTime), viewAttribute.Name, displayName, "TimeStamp");
	property.BuiltInPropertyName = "RequirementTimeStamp";
	property.IsBuiltInProperty = true;

	return property;
}


	}
#pragma warning restore 1591
}
