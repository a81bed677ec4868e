/*
 * Builds and runs SQL tree queries for requirement rows of a hierarchy grid, and turns the result
 * rows into RequirementsHierarchyRequirementViewData objects. Each requirement row comes from the
 * IDomainElement table with an IElement base table, and optional joins reach the stereotype and
 * the current state. QueryViewData runs the base query and its sub queries first, then hands the
 * combined result to CreateViewDatas. CreateViewDatas fills the built-in fields and attaches child
 * collections, either from eager sub query results or as lazy placeholders. LoadSubTree and
 * LoadViewDataForLazyChildCollections later fill those placeholders and recurse into the children
 * with a decreasing depth.
 */
#pragma warning disable

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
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
using Newtonsoft.Json;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// Each view attribute name is resolved to a query property through CreateProperty, and each
	/// built-in property name set there must match a key that CreateViewDatas reads back from
	/// BuiltInPropertyQueryResultAliases.
	/// </summary>
	public class RequirementsHierarchyRequirementViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// A Text domain element property stored under the key "Identifier". It is marked not
		/// built-in, and CreateViewDatas sets no named field of the view data from it.
		/// </summary>
		private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Text, typeof(string), viewAttribute.Name, displayName, "Identifier");
			treeQueryDomainElementProperty.IsBuiltInProperty = false;
			return treeQueryDomainElementProperty;
		}

		/// <summary>
		/// This and the next seven factories all build a LargeText domain element property shown as
		/// plain text and marked not built-in. They differ only in the storage key passed as the
		/// last constructor argument, here "Content".
		/// </summary>
		private TreeQueryProperty CreateContentProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "Content");
			treeQueryDomainElementProperty.LargeTextFormat = LargeTextFormat.PlainText;
			treeQueryDomainElementProperty.IsBuiltInProperty = false;
			return treeQueryDomainElementProperty;
		}

		/// <summary>
		/// Same shape as the Content factory, keyed "SourceOther".
		/// </summary>
		private TreeQueryProperty CreateSourceOtherProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "SourceOther");
			treeQueryDomainElementProperty.LargeTextFormat = LargeTextFormat.PlainText;
			treeQueryDomainElementProperty.IsBuiltInProperty = false;
			return treeQueryDomainElementProperty;
		}

		private TreeQueryProperty CreateApproachAndReasonProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "ApproachAndReason");
			treeQueryDomainElementProperty.LargeTextFormat = LargeTextFormat.PlainText;
			treeQueryDomainElementProperty.IsBuiltInProperty = false;
			return treeQueryDomainElementProperty;
		}

		private TreeQueryProperty CreateRiskDescriptionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "RiskDescription");
			treeQueryDomainElementProperty.LargeTextFormat = LargeTextFormat.PlainText;
			treeQueryDomainElementProperty.IsBuiltInProperty = false;
			return treeQueryDomainElementProperty;
		}

		private TreeQueryProperty CreateRiskEstimationProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "RiskEstimation");
			treeQueryDomainElementProperty.LargeTextFormat = LargeTextFormat.PlainText;
			treeQueryDomainElementProperty.IsBuiltInProperty = false;
			return treeQueryDomainElementProperty;
		}

		private TreeQueryProperty CreateProceduresProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "Procedures");
			treeQueryDomainElementProperty.LargeTextFormat = LargeTextFormat.PlainText;
			treeQueryDomainElementProperty.IsBuiltInProperty = false;
			return treeQueryDomainElementProperty;
		}

		private TreeQueryProperty CreateOtherAcceptanceCriteriaProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "OtherAcceptanceCriteria");
			treeQueryDomainElementProperty.LargeTextFormat = LargeTextFormat.PlainText;
			treeQueryDomainElementProperty.IsBuiltInProperty = false;
			return treeQueryDomainElementProperty;
		}

		private TreeQueryProperty CreateRemarksToAcceptanceProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.LargeText, typeof(string), viewAttribute.Name, displayName, "RemarksToAcceptance");
			treeQueryDomainElementProperty.LargeTextFormat = LargeTextFormat.PlainText;
			treeQueryDomainElementProperty.IsBuiltInProperty = false;
			return treeQueryDomainElementProperty;
		}

		/// <summary>
		/// The domain element key is "PlannedWorkload", but the built-in name is "Workload".
		/// CreateViewDatas reads the value back as a long through BuiltInDomainElementPropertyValue
		/// with the name "Workload", so the two names must stay in step.
		/// </summary>
		private TreeQueryProperty CreateWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryDomainElementProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryDomainElementPropertyTypeKind.Long, typeof(long), viewAttribute.Name, displayName, "PlannedWorkload");
			treeQueryDomainElementProperty.BuiltInPropertyName = "Workload";
			treeQueryDomainElementProperty.IsBuiltInProperty = true;
			return treeQueryDomainElementProperty;
		}

		/// <summary>
		/// Reads the "Name" column from the IElement base table of the given table, not from the
		/// table itself. Requirement names therefore come from the IElement row that
		/// GetQueryTable_Requirement attaches as the base table.
		/// </summary>
		private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryColumnValueProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
			treeQueryColumnValueProperty.BuiltInPropertyName = "Name";
			treeQueryColumnValueProperty.IsBuiltInProperty = true;
			return treeQueryColumnValueProperty;
		}

		/// <summary>
		/// Reads "Name" straight from the given table, unlike CreateNameProperty, which goes
		/// through the IElement base table. The stereotype table built by GetQueryTable_IStereoType
		/// has no base table, so the column is taken from that table directly. The built-in name
		/// "StereoTypeName" keeps the two "Name" columns apart in the result aliases.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryColumnValueProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name");
			treeQueryColumnValueProperty.BuiltInPropertyName = "StereoTypeName";
			treeQueryColumnValueProperty.IsBuiltInProperty = true;
			return treeQueryColumnValueProperty;
		}

		/// <summary>
		/// The state table chains IState to IStateElement to IElement, so the state's name sits in
		/// the IElement base row of the state. For example, a state alias "s" gives base tables
		/// "s_IStateElement" and "s_IStateElement_IElement", and the name column is found in the
		/// last of these.
		/// </summary>
		private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryColumnValueProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
			treeQueryColumnValueProperty.BuiltInPropertyName = "CurrentStateName";
			treeQueryColumnValueProperty.IsBuiltInProperty = true;
			return treeQueryColumnValueProperty;
		}

		/// <summary>
		/// The stereotype key column is fetched as a long but marked not selectable.
		/// CreateViewDatas turns it into an entity id with GetResultEntityId(row, "StereoTypeId",
		/// "IStereoType"). The stereotype hierarchy step then reads that id through the view data's
		/// StereoTypeId property.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryColumnValueProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID");
			treeQueryColumnValueProperty.BuiltInPropertyName = "StereoTypeId";
			treeQueryColumnValueProperty.IsBuiltInProperty = true;
			treeQueryColumnValueProperty.IsSelectable = false;
			return treeQueryColumnValueProperty;
		}

		/// <summary>
		/// Works like the stereotype id property, for the IStateID column. CreateViewDatas reads it
		/// back with the built-in name "CurrentStateId" and the entity name "IState".
		/// </summary>
		private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryColumnValueProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStateID");
			treeQueryColumnValueProperty.BuiltInPropertyName = "CurrentStateId";
			treeQueryColumnValueProperty.IsBuiltInProperty = true;
			treeQueryColumnValueProperty.IsSelectable = false;
			return treeQueryColumnValueProperty;
		}

		/// <summary>
		/// A byte array column flagged as an image. CreateViewDatas casts the raw row value to
		/// byte[] under the built-in name "CurrentStateIcon".
		/// </summary>
		private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryColumnValueProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(byte[]), viewAttribute.Name, displayName, "Icon");
			treeQueryColumnValueProperty.ByteArrayFormat = ByteArrayFormat.Image;
			treeQueryColumnValueProperty.BuiltInPropertyName = "CurrentStateIcon";
			treeQueryColumnValueProperty.IsBuiltInProperty = true;
			return treeQueryColumnValueProperty;
		}

		/// <summary>
		/// CreateViewDatas creates instances of this type. Other services compare requested ids
		/// against a ViewDataType full name when they filter sub tree requests.
		/// </summary>
		public override Type ViewDataType
		{
			get { return typeof(RequirementsHierarchyRequirementViewData); }
		}

		/// <summary>
		/// Gives the base class the same requirement table that GetQueryTable_Requirement builds,
		/// in either its live or its revision form.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_Requirement(aliasName, getRevisionTable);
		}

		/// <summary>
		/// The same type name is set as EntitySubTypeName on both variants of the requirement
		/// table.
		/// </summary>
		public override string SourceEntityFullName
		{
			get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; }
		}

		/// <summary>
		/// Matches the logical table name that GetQueryTable_Requirement passes in both variants.
		/// </summary>
		public override string SourceEntityTableName
		{
			get { return "IDomainElement"; }
		}

		/// <summary>
		/// Supports exactly two navigation paths, StereoType and CurrentState. Both require that
		/// the parent table has an IElement base table, because the foreign key columns
		/// StereoTypeID and CurrentStateID are read from that base table. The joined table takes
		/// the revision flag of the parent, so live rows join live tables and revision rows join
		/// revision tables. Any other path gets null and no join from this service.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			if (parentTable.BaseTableByEntityName("IElement") != null &&
				viewTypePath.NavigationProperty == "StereoType" &&
				viewTypePath.TargetElementFullName == typeof(IStereoType).FullName
			)
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true };
			}

			if (parentTable.BaseTableByEntityName("IElement") != null &&
				viewTypePath.NavigationProperty == "CurrentState" &&
				viewTypePath.TargetElementFullName == typeof(IState).FullName
			)
			{
				return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID") { IsBuiltIn = true };
			}

			return null;
		}

		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
		{
			// A customized attribute's DisplayName wins. Without one, the raw attribute name is
			// shown, for example "StereoType Name" with its space.
			var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
			// The attribute names are compared by exact, case-sensitive string equality, one
			// branch per supported attribute. The order of the branches does not matter because no
			// two names are equal.
			if (viewAttribute.Name == "Identifier")
			{
				return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "Content")
			{
				return CreateContentProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "SourceOther")
			{
				return CreateSourceOtherProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "ApproachAndReason")
			{
				return CreateApproachAndReasonProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "RiskDescription")
			{
				return CreateRiskDescriptionProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "RiskEstimation")
			{
				return CreateRiskEstimationProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "Procedures")
			{
				return CreateProceduresProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "OtherAcceptanceCriteria")
			{
				return CreateOtherAcceptanceCriteriaProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "RemarksToAcceptance")
			{
				return CreateRemarksToAcceptanceProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "Workload")
			{
				return CreateWorkloadProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "Name")
			{
				return CreateNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "StereoType Name")
			{
				return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "CurrentState Name")
			{
				return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "StereoType Id")
			{
				return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "CurrentState Id")
			{
				return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "CurrentState Icon")
			{
				return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "StereoTypeHierarchy")
			{
				return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "AssociatedProjectUsers")
			{
				return CreateAssociatedProjectUsersProperty(attributeTable, viewAttribute, displayName);
			}
			if (viewAttribute.Name == "TimeStamp")
			{
				return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			}
			// Any attribute name not matched above throws. Adding an attribute to the view type
			// therefore needs a new branch here and, for built-in values, a matching read in
			// CreateViewDatas.
			throw new Exception("Invalid property name");
		}

		/// <summary>
		/// Builds one view data per result row. The rows come from the base query or, when a parent
		/// row is given, from the sub query under queryKey that belongs to that parent. The method
		/// recurses into child compositions for each row. After the loop it fills the stereotype
		/// hierarchy and the associated users text for the whole list.
		/// </summary>
		public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
		{
			List<ViewData> viewDatas = new List<ViewData>();
			IEnumerable<Hashtable> viewDataResultRows;
			// A null parent row means top-level rows. Otherwise only the rows of the sub query
			// that belong to the parent row are used.
			if (parentViewDataResultRow == null)
			{
				viewDataResultRows = GetBaseQueryResultRows(queryResult);
			}
			else
			{
				viewDataResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}

			// With no rows, an empty list is returned and the post-processing steps below are
			// skipped.
			if (viewDataResultRows == null)
			{
				return viewDatas;
			}

			foreach (Hashtable viewDataResultRow in viewDataResultRows)
			{

				RequirementsHierarchyRequirementViewData viewData = new RequirementsHierarchyRequirementViewData();
				// The query id comes from the customized view type when there is one, otherwise
				// from the base view type.
				viewData.QueryId = EntityService.GetEntityId(session, customizedViewType != null ? (object)customizedViewType : (object)viewType);
				viewData.DataServiceKind = DataServiceKind.TreeQueryService;
				// The entity id is built from the source table, the row and the query's context
				// revision point, so rows read from a revision keep that revision in their id.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);
				viewData.Workload = queryResult.BuiltInDomainElementPropertyValue<long>(viewDataResultRow, "Workload");
				// BuiltInPropertyQueryResultAliases maps each built-in name set by the property
				// factories to its column alias in the row, and the value is then cast to the
				// field type.
				viewData.Name = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
				viewData.StereoTypeName = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
				viewData.CurrentStateName = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
				viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataResultRow, "StereoTypeId", "IStereoType");
				viewData.CurrentStateId = queryResult.GetResultEntityId(viewDataResultRow, "CurrentStateId", "IState");
				viewData.CurrentStateIcon = (byte[])viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
				viewData.TimeStamp = (DateTime)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
				// Columns that are not read into a named field above are collected through
				// GetAdditionalColumnValues.
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);
				
				// Child collections are attached before the row is added, so the complete view
				// data goes into the list.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);
				// Starts with an empty lazy collection of extension rows. LoadSubTree later passes
				// its Items to LoadSubTreeForViewTypeExtensions.
				viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
				viewDatas.Add(viewData);
			}

			// The stereotype hierarchy step receives the whole list at once, after every row is
			// built. It reads each item's "StereoTypeId" and writes "StereoTypeHierarchy", the
			// custom non-selectable property that CreateStereoTypeHierarchyProperty declares.
			var stereoTypeSqlService = new StereoTypeSqlService(session.GetNHibernateSession());
			stereoTypeSqlService.SetStereotypeHierarchy(viewDatas, "StereoTypeId", "StereoTypeHierarchy");

			// Every item added above is a RequirementsHierarchyRequirementViewData, so this filter
			// keeps all of them. The loop below can then cast each item to that type.
			var viewDataGridData = from viewData in viewDatas
				where viewData is RequirementsHierarchyRequirementViewData
				select viewData;
			
			foreach (RequirementsHierarchyRequirementViewData item in viewDataGridData)
			{
				List<string> associatedUserNames = new List<string>();
				// AssociatedProjectUserViews is only assigned when the AssociatedProjectUserViews
				// sub query produced a result, so both the collection object and its Items are
				// checked.
				if (item.AssociatedProjectUserViews != null && item.AssociatedProjectUserViews.Items != null)
				{
					foreach (var associatedProjectUserView in item.AssociatedProjectUserViews.Items)
					{
						string name = null;
						// Null, empty or whitespace-only full names are skipped, so such users are
						// left out of the joined text.
						if (!string.IsNullOrWhiteSpace(associatedProjectUserView.DatabaseUserFullName))
						{
							name = associatedProjectUserView.DatabaseUserFullName;
						}
						
						string workTime = associatedProjectUserView.WorkingTime.ToString();
						if (name != null)
						{
							associatedUserNames.Add(name);
						}
					}
				}

				// The names are sorted with the default string comparer and joined with ", ". For
				// example, ["user B", "user A"] gives "user A, user B", and no users gives an
				// empty string. The whole object, set up for this requirement's Id, is stored as a
				// JSON string.
				var names = new AssignedResourcesProperty();
				AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForRequirement(names, item.Id);
				names.Names = string.Join(", ", associatedUserNames.OrderBy(name => name));
				item.AssociatedProjectUsers = JsonConvert.SerializeObject(names);
			}
			return viewDatas;
		}

		/// <summary>
		/// Hides the base method with `new` so that it can write to the typed collection properties
		/// of this view data. For each tree-query child composition, an eager sub query result is
		/// turned into child view datas through the child service. If there is only a lazy sub
		/// query result, the collection gets a placeholder built with 1 or 0, depending on whether
		/// that result reports children for this id. If there is neither, the property is left as
		/// it was.
		/// </summary>
		private new void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsHierarchyRequirementViewData viewData, Hashtable viewDataSqlResultRow)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				ViewType childViewType = viewTypeComposition.ChildViewType;
				// Child view types that are not tree-query view types are skipped. They are
				// handled neither here nor in LoadSubTree.
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}

				CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				// The query key names the sub query for this composition inside the parent query,
				// and it is used to find both the eager and the lazy result.
				String queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

				if (viewTypeComposition.ChildRoleName == "RealizingActivities")
				{
					TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
					if (childQueryResult != null)
					{
						// The child service is cast to its concrete type so that
						// InternalCreateViewDatas can be called. The current row is passed as the
						// parent row, so only this requirement's children are built.
						var childViewDatas = ((RequirementsHierarchyRealizingActivityViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
						viewData.RealizingActivities = new LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData>(childViewDatas.Cast<RequirementsHierarchyRealizingActivityViewData>().ToList());
					}
					else
					{
						LazyTreeQuerySqlResult lazySubQueryResult = LazySubQueryResult(queryResult, queryKey);
						if (lazySubQueryResult != null)
						{
							// The lazy result is asked by the plain id taken out of EntityId, not
							// by the full EntityId.
							var id = TreeGridServiceBase.GetOriginalId(viewData.EntityId);
							Boolean hasLazyLoadChildren = lazySubQueryResult.HasLazyLoadChildren(id);
							if (hasLazyLoadChildren)
							{
								viewData.RealizingActivities = new LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData>(1);
							}
							else
							{
								viewData.RealizingActivities = new LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData>(0);
							}
						}
					}
				}

				if (viewTypeComposition.ChildRoleName == "ContainedRequirements")
				{
					TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
					if (childQueryResult != null)
					{
						var childViewDatas = ((RequirementsHierarchyContainedRequirementViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
						viewData.ContainedRequirements = new LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData>(childViewDatas.Cast<RequirementsHierarchyContainedRequirementViewData>().ToList());
					}
					else
					{
						LazyTreeQuerySqlResult lazySubQueryResult = LazySubQueryResult(queryResult, queryKey);
						if (lazySubQueryResult != null)
						{
							var id = TreeGridServiceBase.GetOriginalId(viewData.EntityId);
							Boolean hasLazyLoadChildren = lazySubQueryResult.HasLazyLoadChildren(id);
							if (hasLazyLoadChildren)
							{
								viewData.ContainedRequirements = new LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData>(1);
							}
							else
							{
								viewData.ContainedRequirements = new LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData>(0);
							}
						}
					}
				}

				// This role has no lazy branch. Without an eager result,
				// AssociatedProjectUserViews is left as it was, which is why CreateViewDatas
				// checks it for null.
				if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews")
				{
					TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
					if (childQueryResult != null)
					{
						var childViewDatas = ((AssociatedProjectUserViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
						viewData.AssociatedProjectUserViews = new ViewDataCollection<AssociatedProjectUserViewData>(childViewDatas.Cast<AssociatedProjectUserViewData>().ToList());
					}
				}
			}
		}

		/// <summary>
		/// Runs the base query, then its sub queries, then the sub queries of manual compositions,
		/// all against the same sqlService. CreateViewDatas then reads the combined
		/// sqlService.Result with a null parent row, so the base rows become top-level view data.
		/// </summary>
		public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
		{
			var sqlService = new TreeQuerySqlService(session, query);
			sqlService.ExecuteSqlBaseQuery(queryContext);
			sqlService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);
			return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
		}

		/// <summary>
		/// Loads the RealizingActivities and ContainedRequirements collections by running a
		/// separate child query for each one. A collection that is already loaded is skipped. Each
		/// query is tied to this requirement's id and to the revision point taken from its
		/// EntityId. At the end, the view data is marked as having its lazy children loaded, even
		/// when both collections were skipped.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsHierarchyRequirementViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
		{
			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}

				CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				if (viewTypeComposition.ChildRoleName == "RealizingActivities")
				{
					if (viewData.RealizingActivities != null && viewData.RealizingActivities.IsLoaded)
					{
						continue;
					}
					var treeGridService = (RequirementsHierarchyRealizingActivityViewTreeGridService)this.GetTreeGridQueryService(session, childViewType);
					string id = TreeGridServiceBase.GetOriginalId(viewData.EntityId);
					RevisionPoint revisionPoint = this.GetRevisionPoint(session, TreeGridServiceBase.GetRevisionPointId(viewData.EntityId));
					// The query key comes from this service's GetQueryKey for the child view type,
					// and the depth and filters are passed on unchanged.
					TreeQuery query = treeGridService.CreateQuery(session, childViewType, childCustomizedViewType, this.GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);

					TreeQueryContext queryContext = new TreeQueryContext();
					// The child query is restricted to IDependsRelationship rows whose
					// ServerElementID equals this requirement's id. The ContainedRequirements
					// branch below uses ClientElementID instead, so the requirement sits on
					// opposite ends of the relationship in the two roles.
					queryContext.ContextProperty = new TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(long), "ServerElementID");
					queryContext.ContextConditionIdentifiers = new List<string>() { id };
					queryContext.IgnoreWhereCondition = IgnoreWhereCondition;
					// When the request does not ask for all lazy children to be refreshed, the
					// load can be narrowed to the instance ids the client asked for that belong to
					// the child view data type.
					if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
					{
						List<EntityId> requestedViewDataInstanceIds = TreeGridServiceBase.GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, treeGridService.ViewDataType.FullName);
						// A null or empty id list leaves ElementIdentifiers unset, so all children
						// of this requirement are loaded.
						if (requestedViewDataInstanceIds != null && requestedViewDataInstanceIds.Count > 0)
						{
							queryContext.ElementIdentifiers = requestedViewDataInstanceIds.Select(TreeGridServiceBase.GetOriginalId).ToList();
						}
					}

					var childViewDatas = treeGridService.QueryViewData(session, query, queryContext, childViewType, childCustomizedViewType).Cast<RequirementsHierarchyRealizingActivityViewData>().ToList();
					// The collection is replaced with a new one built from the query result, in
					// place of any lazy placeholder.
					viewData.RealizingActivities = new LazyViewDataCollection<RequirementsHierarchyRealizingActivityViewData>(childViewDatas);
				}

				if (viewTypeComposition.ChildRoleName == "ContainedRequirements")
				{
					if (viewData.ContainedRequirements != null && viewData.ContainedRequirements.IsLoaded)
					{
						continue;
					}
					var treeGridService = (RequirementsHierarchyContainedRequirementViewTreeGridService)this.GetTreeGridQueryService(session, childViewType);
					string id = TreeGridServiceBase.GetOriginalId(viewData.EntityId);
					RevisionPoint revisionPoint = this.GetRevisionPoint(session, TreeGridServiceBase.GetRevisionPointId(viewData.EntityId));
					TreeQuery query = treeGridService.CreateQuery(session, childViewType, childCustomizedViewType, this.GetQueryKey(childViewType), true, revisionPoint, queryDepth, filters);

					TreeQueryContext queryContext = new TreeQueryContext();
					queryContext.ContextProperty = new TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName("IDependsRelationship"), typeof(long), "ClientElementID");
					queryContext.ContextConditionIdentifiers = new List<string>() { id };
					queryContext.IgnoreWhereCondition = IgnoreWhereCondition;
					if (subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren)
					{
						List<EntityId> requestedViewDataInstanceIds = TreeGridServiceBase.GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, treeGridService.ViewDataType.FullName);
						if (requestedViewDataInstanceIds != null && requestedViewDataInstanceIds.Count > 0)
						{
							queryContext.ElementIdentifiers = requestedViewDataInstanceIds.Select(TreeGridServiceBase.GetOriginalId).ToList();
						}
					}

					var childViewDatas = treeGridService.QueryViewData(session, query, queryContext, childViewType, childCustomizedViewType).Cast<RequirementsHierarchyContainedRequirementViewData>().ToList();
					viewData.ContainedRequirements = new LazyViewDataCollection<RequirementsHierarchyContainedRequirementViewData>(childViewDatas);
				}

			}

			viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
			viewData.AreLazyChildrenLoaded = true;
		}

		/// <summary>
		/// Decides whether to load this node's lazy collections, then recurses into each child
		/// collection with depth minus one. Without a request, depth 0 stops at once, and any other
		/// depth loads and recurses. With a request, DontRefresh stops at once,
		/// AreLazyChildrenLoaded triggers loading, and otherwise the method recurses over what is
		/// already present. For example, depth 2 with no request loads this node, loads each child
		/// at depth 1, and stops at the grandchildren at depth 0.
		/// </summary>
		public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
		{
			// Only requirement view data is accepted, because the typed child collections below
			// are read from it.
			var viewDataAnalytics = viewData as RequirementsHierarchyRequirementViewData;
			if (viewDataAnalytics == null)
			{
				throw new ArgumentException("view data must be of type RequirementsHierarchyRequirementViewData", "viewData");
			}

			if (subTreeRequest == null)
			{
				if (depth == 0)
				{
					return;
				}

				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataAnalytics, subTreeRequest, depth, filters);
			}
			else
			{
				if (subTreeRequest.DontRefresh)
				{
					return;
				}

				if (subTreeRequest.AreLazyChildrenLoaded)
				{
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataAnalytics, subTreeRequest, depth, filters);
				}
			}

			foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = viewTypeComposition.ChildViewType;
				if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					continue;
				}

				var childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
				TreeGridServiceBase treeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
				IEnumerable<ViewData> childViewDatas = null;
				// Each composition matches at most one role. childViewDatas is reset for every
				// composition, so a role without a collection adds no recursion.
				if (viewTypeComposition.ChildRoleName == "RealizingActivities" && viewDataAnalytics.RealizingActivities != null)
				{
					childViewDatas = viewDataAnalytics.RealizingActivities.Items;
				}

				if (viewTypeComposition.ChildRoleName == "ContainedRequirements" && viewDataAnalytics.ContainedRequirements != null)
				{
					childViewDatas = viewDataAnalytics.ContainedRequirements.Items;
				}

				if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews" && viewDataAnalytics.AssociatedProjectUserViews != null)
				{
					childViewDatas = viewDataAnalytics.AssociatedProjectUserViews.Items;
				}

				if (childViewDatas != null)
				{
					foreach (var childViewData in childViewDatas)
					{
						// Without a request, every child is visited with a null request. With a
						// request, only children that have their own sub request, looked up by
						// ViewDataId, are visited.
						if (subTreeRequest == null)
						{
							treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, null, depth - 1, filters);
						}
						else
						{
							SubTreeRequest subTreeSubRequest;
							if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeSubRequest))
							{
								treeGridService.LoadSubTree(session, childCustomizedViewType, childViewType, childViewData, subTreeSubRequest, depth - 1, filters);
							}
						}
					}
				}
			}

			// Extension rows are recursed with the same request and depth minus one through the
			// base class helper.
			if (viewDataAnalytics.AdditionalChildRows != null)
			{
				this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDataAnalytics.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}

		/// <summary>
		/// Applies only when the parent query's source is IPackage under the package view type. The
		/// parent's table, identifier alias and identifier field are recorded on this query. A
		/// hidden OwnerID property on the requirement's IElement base table is added as the context
		/// property, so requirements are matched to their package by OwnerID. Any other parent
		/// leaves the query unchanged.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RequirementsHierarchyPackageViewData).FullName)
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

				var ownerIdProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
				ownerIdProperty.IsHidden = true;
				thisQuery.TreeQueryProperties.Add(ownerIdProperty);
				thisQuery.ContextProperty = ownerIdProperty;
			}
		}

		/// <summary>
		/// Uses the same package condition as SetQueryContextForViewTypeComposition. Requirements
		/// under a package are reported as lazily loaded, and every other composition as eagerly
		/// loaded.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == typeof(RequirementsHierarchyPackageViewData).FullName)
			{
				return true;
			}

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

		public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
		{
			return null;
		}

		/// <summary>
		/// The physical table is IDomainElementRevision or IDomainElement, depending on the flag,
		/// and the logical name is always IDomainElement. In the revision variant, the row id, the
		/// entity id and the revision point are separate fields. In the live variant, the entity id
		/// field is the row id field. The IElement base table takes the alias plus "_IElement", so
		/// "r" gives "r_IElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable requirement = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				requirement.TableIdentifierField = "IDomainElementRevisionID";
				requirement.EntityIdentifierField = "IDomainElementID";
				requirement.RevisionPointIdentifierField = "IDomainElementRevisionPointID";
				requirement.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision";
				requirement.EntitySuperTypeId = typeof(IElementRevision).FullName;
				requirement.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
			
			}
			else
			{
				requirement.TableIdentifierField = "IDomainElementID";
				requirement.EntityIdentifierField = requirement.TableIdentifierField;
				requirement.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
				requirement.EntitySuperTypeId = typeof(IElement).FullName;
				requirement.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
			}

			requirement.EntitySubTypeNameField = "SubtypeName";

			requirement.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return requirement;
		}

		#region QueryTable_IElement
		/// <summary>
		/// The revision variant adds revision point, revision kind and deleted stub fields, and
		/// both variants set Version. HierarchicalOwnerId is set as the hierarchy path.
		/// User-defined properties are keyed by StereoTypeID, the same column that the stereotype
		/// join starts from.
		/// </summary>
		public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable element = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				element.TableIdentifierField = "IElementRevisionID";
				element.EntityIdentifierField = "IElementID";
				element.RevisionPointIdentifierField = "IElementRevisionPointID";
				element.RevisionKindField = "RevisionKind";
				element.DeletedRevisionStubField = "DeletedRevisionStub";
				element.EntityTypeId = typeof(IElementRevision).FullName;
				element.EntitySuperTypeId = typeof(IElementRevision).FullName;
				element.VersionField = "Version";
			}
			else
			{
				element.TableIdentifierField = "IElementID";
				element.EntityIdentifierField = element.TableIdentifierField;
				element.EntityTypeId = typeof(IElement).FullName;
				element.EntitySuperTypeId = typeof(IElement).FullName;
				element.VersionField = "Version";
			}

			element.HierarchyIdPathField = "HierarchicalOwnerId";
			element.IsElementUserdefinedPropertiesOwner = true;
			element.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

			return element;
		}

		#endregion


		#region QueryTable_IStereoType
		/// <summary>
		/// Has no base table, so properties on a joined stereotype read their columns from this
		/// table directly.
		/// </summary>
		public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable relationship = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				relationship.TableIdentifierField = "IStereoTypeRevisionID";
				relationship.EntityIdentifierField = "IStereoTypeID";
				relationship.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
				relationship.RevisionKindField = "RevisionKind";
				relationship.DeletedRevisionStubField = "DeletedRevisionStub";
				relationship.EntityTypeId = typeof(IStereoTypeRevision).FullName;
				relationship.EntitySuperTypeId = typeof(IStereoTypeRevision).FullName;
				relationship.VersionField = "Version";
			}
			else
			{
				relationship.TableIdentifierField = "IStereoTypeID";
				relationship.EntityIdentifierField = relationship.TableIdentifierField;
				relationship.EntityTypeId = typeof(IStereoType).FullName;
				relationship.EntitySuperTypeId = typeof(IStereoType).FullName;
				relationship.VersionField = "Version";
			}
			return relationship;
		}

		#endregion

		#region QueryTable_IState
		/// <summary>
		/// Links IState to IStateElement with the alias suffix "_IStateElement", which then links
		/// to IElement. The state's name is reached through this chain. No version or revision kind
		/// field is set at this level.
		/// </summary>
		public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable state = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				state.TableIdentifierField = "IStateRevisionID";
				state.EntityIdentifierField = "IStateID";
				state.RevisionPointIdentifierField = "IStateRevisionPointID";
				state.EntityTypeId = typeof(IStateRevision).FullName;
				state.EntitySuperTypeId = typeof(IElementRevision).FullName;
			}
			else
			{
				state.TableIdentifierField = "IStateID";
				state.EntityIdentifierField = state.TableIdentifierField;
				state.EntityTypeId = typeof(IState).FullName;
				state.EntitySuperTypeId = typeof(IElement).FullName;
			}

			state.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);

			return state;
		}
		#endregion

		#region QueryTable_IStateElement
		/// <summary>
		/// Sits between IState and IElement. The "_IElement" suffix is added to an alias that
		/// already ends in "_IStateElement".
		/// </summary>
		public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
		{
			TreeQueryTable stateElement = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
			if (getRevisionTable)
			{
				stateElement.TableIdentifierField = "IStateElementRevisionID";
				stateElement.EntityIdentifierField = "IStateElementID";
				stateElement.RevisionPointIdentifierField = "IStateElementRevisionPointID";
				stateElement.EntityTypeId = typeof(IStateElementRevision).FullName;
				stateElement.EntitySuperTypeId = typeof(IElementRevision).FullName;
			}
			else
			{
				stateElement.TableIdentifierField = "IStateElementID";
				stateElement.EntityIdentifierField = stateElement.TableIdentifierField;
				stateElement.EntityTypeId = typeof(IStateElement).FullName;
				stateElement.EntitySuperTypeId = typeof(IElement).FullName;
			}

			stateElement.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

			return stateElement;
		}
		#endregion
		
		/// <summary>
		/// A custom property of type string that is not selectable. Its value is set after the
		/// query, when CreateViewDatas calls SetStereotypeHierarchy.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryCustomProperty = new TreeQueryCustomProperty(attributeTable,typeof(string),viewAttribute.Name,displayName);
			treeQueryCustomProperty.BuiltInPropertyName = "StereoTypeHierarchy";
			treeQueryCustomProperty.IsBuiltInProperty = true;
			treeQueryCustomProperty.IsSelectable = false;
			return treeQueryCustomProperty;
		}
		
		/// <summary>
		/// Adds no extra filter condition to the query.
		/// </summary>
		protected override ConditionBase CreateAdditionalQueryFilter(RiaSession session, TreeQuery query, IEnumerable<Filter> filters) => null;


		/// <summary>
		/// CreateViewDatas fills this built-in value as JSON holding the sorted, comma-joined full
		/// names of the associated users.
		/// </summary>
		private TreeQueryProperty CreateAssociatedProjectUsersProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryCustomProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
			treeQueryCustomProperty.BuiltInPropertyName = "AssociatedProjectUsers";
			treeQueryCustomProperty.IsBuiltInProperty = true;
			return treeQueryCustomProperty;
		}
		
		/// <summary>
		/// Read from the IElement base table. CreateViewDatas casts the raw row value to DateTime
		/// under the built-in name "TimeStamp".
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
		{
			var treeQueryColumnValueProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
			treeQueryColumnValueProperty.BuiltInPropertyName = "TimeStamp";
			treeQueryColumnValueProperty.IsBuiltInProperty = true;
			return treeQueryColumnValueProperty;
		}

	}
}
