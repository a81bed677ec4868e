/*
 * Builds and runs tree-grid queries over activities and turns the result rows into
 * ActivityViewData objects. On the query side, each view attribute name maps either to a column of
 * the ACTIVITY, IElement, IStereoType or IState tables or to a custom value computed later. Joins
 * and parent-context links are set up for child view compositions. QueryViewData runs the base
 * query and its sub-queries, then CreateViewDatas reads each row into a view data. It attaches
 * child collections through the sibling services and fills derived values: calculated dates,
 * budgets, remaining costs, stereotype hierarchy and colour, violation flags and assigned
 * resources. LoadSubTree and LoadViewDataForLazyChildCollections then walk the built tree to fill
 * child activity collections that were left unloaded.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.Constants;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisions;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityQueryServices
{
	/// <summary>
	/// Tree-grid service for activity rows. Context is set at most once by GetTreeQueryContext. The
	/// ChildActivities role is the only role that can be deferred and loaded later through
	/// LoadSubTree.
	/// </summary>
	public class ActivityViewTreeGridService : TreeGridServiceBase
	{
		/// <summary>
		/// LoadViewDataForLazyChildCollections uses the FullName of this type to pick out which
		/// requested sub-instance ids belong to activity view data.
		/// </summary>
		public override Type ViewDataType
		{
			get { return typeof(Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData); }
		}
		#region GetTreeQueryContext
		/// <summary>
		/// Sets Context only when all of these hold: it is still null; the context view data is an
		/// ActivityViewData whose TopMostCustomizedViewTypeUuid differs from the default Guid; that
		/// customized view type is found; and it has exactly one child composition. In that case
		/// the single child's customized view type becomes Context. Every other case returns
		/// without changing Context.
		/// </summary>
		public override void GetTreeQueryContext(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery treeQuery, Ixtevo.RiaFramework.RiaViewData.ViewData contextViewData = null)

		{
			// This guard makes repeated calls harmless: once Context holds a value, later calls
			// return before any lookup and keep the first value.
			if(Context != null) 
				return;
			// The as-cast yields null for any other view data type, so non-activity contexts stop
			// at the next check.
			var activityViewData = contextViewData as ActivityViewDatas.ActivityViewData;
			if(activityViewData == null || activityViewData.TopMostCustomizedViewTypeUuid == default(Guid)) 
				return;
			// The uuid is passed in its string form to the lookup. An unknown uuid gives null,
			// which the next check turns into an early return.
			var topMostCustomizedViewType =
				Components.CoreComponent.CoreServices.Utils.LocateElementsServices.GetEntityByUuid<Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType>(session,
				activityViewData.TopMostCustomizedViewTypeUuid.ToString());
			if(topMostCustomizedViewType == null) 
				return;
			// With zero or several child compositions no single child can be chosen, so Context
			// stays null. With exactly one, First() returns that composition's child view type.
			if(topMostCustomizedViewType.ChildCustomizedViewTypeCompositions.Count == 1)
				Context = topMostCustomizedViewType.ChildCustomizedViewTypeCompositions.First().ChildCustomizedViewType;
		}
		#endregion
		#region CreateProperty
		/// <summary>
		/// Maps one view attribute to a query property by comparing viewAttribute.Name, in order,
		/// against a fixed list of names. The first equal name picks a helper, and that helper
		/// fixes the column, the CLR type and the BuiltInPropertyName key that CreateViewDatas
		/// reads back. The comparison is exact and case-sensitive, so "startdate" does not match
		/// "StartDate" and ends in the exception at the bottom.
		/// </summary>
		public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewAttribute customizedViewAttribute)
		{
			// The grid caption comes from the customized attribute when there is one, otherwise
			// from the raw attribute name. For example, a customization showing "Begin" gives
			// "Begin"; with no customization the caption is "StartDate".
			var displayName = customizedViewAttribute == null ? viewAttribute.Name : customizedViewAttribute.DisplayName;
			// Every branch forwards the same table, attribute and caption unchanged. Only the
			// helper chosen differs, so adding an attribute means adding both a branch here and a
			// helper below.
			if (viewAttribute.Name == "Position")
				return CreatePositionProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "StartDate")
				return CreateStartDateProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "EndDate")
				return CreateEndDateProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "DurationUnit")
				return CreateDurationUnitProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "DurationInTicks")
				return CreateDurationInTicksProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "Restriction")
				return CreateRestrictionProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "WorkloadUnit")
				return CreateWorkloadUnitProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RestrictionDate")
				return CreateRestrictionDateProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "WorkloadInResourceTicks")
				return CreateWorkloadInResourceTicksProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "IsStarted")
				return CreateIsStartedProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "IsFinished")
				return CreateIsFinishedProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "CalculationMode")
				return CreateCalculationModeProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "Name")
				return CreateNameProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "PercentageDone")
				return CreatePercentageDoneProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "InternalPersonalPlannedCosts")
				return CreateInternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "StereoTypeName")
				return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "StereoTypeId")
				return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "StereoTypeHierarchy")
				return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
			// The three CurrentState attribute names contain a space. Their helpers register keys
			// without it (CurrentStateIcon, CurrentStateName, CurrentStateId), and those are the
			// keys CreateViewDatas looks up.
			if (viewAttribute.Name == "CurrentState Icon")
				return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "CurrentState Name")
				return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "CurrentState Id")
				return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "AssignedResources")
				return CreateAssignedResourcesProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "Uuid")
				return CreateUuidProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RestrictionNotPossible")
				return CreateRestrictionNotPossibleProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "HasViolatedStart")
				return CreateHasViolatedStartProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "HasViolatedEnd")
				return CreateHasViolatedEndProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "FixedPlannedWorkloadInTicks")
				return CreateFixedPlannedWorkloadInTicksProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "SchedulingKind")
				return CreateSchedulingKindProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "WorkloadFromRequirements")
				return CreateWorkloadFromRequirementsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "CalculatedStartDate")
				return CreateCalculatedStartDateProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "CalculatedEndDate")
				return CreateCalculatedEndDateProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "Identifier")
				return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ActivityKind")
				return CreateActivityKindProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "IsProgramActivity")
				return CreateIsProgramActivityProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "CustomColor")
				return CreateCustomColorProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ActivityCalculationKind")
				return CreateActivityCalculationKindProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "StereoTypeCustomColor")
				return CreateStereoTypeCustomColorProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "IsCriticalPath")
				return CreateIsCriticalPathProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "FreeBuffer")
				return CreateFreeBufferProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "TimeStamp")
				return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "InternalPersonalActualCosts")
				return CreateInternalPersonalActualCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "InternalPersonalPlannedCumulatedCosts")
				return CreateInternalPersonalPlannedCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ExternalPersonalPlannedCumulatedCosts")
				return CreateExternalPersonalPlannedCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ExternalPersonalActualCosts")
				return CreateExternalPersonalActualCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ExternalPersonalPlannedCosts")
				return CreateExternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "AdditionalPlannedCosts")
				return CreateAdditionalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "AdditionalPlannedCumulatedCosts")
				return CreateAdditionalPlannedCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "AdditionalActualCosts")
				return CreateAdditionalActualCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "AdditionalActualCumulatedCosts")
				return CreateAdditionalActualCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "InternalPersonalActualCumulatedCosts")
				return CreateInternalPersonalActualCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "ExternalPersonalActualCumulatedCosts")
				return CreateExternalPersonalActualCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
			// The attribute called PlannedBudget is served by a property whose BuiltInPropertyName
			// is CumulatedBudget. That is the alias CreateViewDatas reads into
			// viewData.CumulatedBudget.
			if (viewAttribute.Name == "PlannedBudget")
				return CreatePlannedBudgetProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "DistributedBudget")
				return CreateDistributedBudgetProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "FreeBudget")
				return CreateFreeBudgetProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RemainingInternalPersonalPlannedCosts")
				return CreateRemainingInternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RemainingExternalPersonalPlannedCosts")
				return CreateRemainingExternalPersonalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RemainingAdditionalPlannedCosts")
				return CreateRemainingAdditionalPlannedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RemainingInternalPersonalCosts")
				return CreateRemainingInternalPersonalCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RemainingExternalPersonalCosts")
				return CreateRemainingExternalPersonalCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "RemainingAdditionalPlannedCumulatedCosts")
				return CreateRemainingAdditionalPlannedCumulatedCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "AdditionalPlannedRemainingCosts")
				return CreateAdditionalPlannedRemainingCostsProperty(attributeTable, viewAttribute, displayName);
			if (viewAttribute.Name == "TopMostCustomizedViewTypeUuid")
				return CreateTopMostCustomizedViewTypeUuidProperty(attributeTable, viewAttribute, displayName);
			// Reached for every name not listed above, so an attribute added to the view type
			// without a branch here stops query construction with this exception.
			throw new Exception("Invalid property name");
		}
		/// <summary>
		/// Reads the long POSITION column and marks it not selectable. CreateViewDatas still reads
		/// the value through the Position alias for every row.
		/// </summary>
		private TreeQueryProperty CreatePositionProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "POSITION")
			{
				BuiltInPropertyName = "Position",
				IsBuiltInProperty = true,
				IsSelectable = false,
			};
		}
		/// <summary>
		/// Non-nullable DateTime, cast directly in CreateViewDatas. SetViolatedProperties compares
		/// its date part with today.
		/// </summary>
		private TreeQueryProperty CreateStartDateProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "STARTDATE")
			{
				BuiltInPropertyName = "StartDate",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Non-nullable DateTime. Its date part drives HasViolatedEnd in SetViolatedProperties.
		/// </summary>
		private TreeQueryProperty CreateEndDateProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName, "ENDDATE")
			{
				BuiltInPropertyName = "EndDate",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Declared with the TimeUnit enum type, which CreateViewDatas uses as its cast target when
		/// reading the value back.
		/// </summary>
		private TreeQueryProperty CreateDurationUnitProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit), viewAttribute.Name, displayName, "DURATIONUNIT")
			{
				BuiltInPropertyName = "DurationUnit",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// The attribute DurationInTicks is read from the column DURATION. The view name and the
		/// column name differ here.
		/// </summary>
		private TreeQueryProperty CreateDurationInTicksProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "DURATION")
			{
				BuiltInPropertyName = "DurationInTicks",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Declared with the ActivityRestrictionKind enum type, matching the cast in
		/// CreateViewDatas.
		/// </summary>
		private TreeQueryProperty CreateRestrictionProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind), viewAttribute.Name, displayName, "RESTRICTION")
			{
				BuiltInPropertyName = "Restriction",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Declared with the WorkloadUnit enum type, matching the cast in CreateViewDatas.
		/// </summary>
		private TreeQueryProperty CreateWorkloadUnitProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit), viewAttribute.Name, displayName, "WORKLOADUNIT")
			{
				BuiltInPropertyName = "WorkloadUnit",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// The only date in this group declared as DateTime?, matching the nullable cast that
		/// CreateViewDatas uses for RestrictionDate.
		/// </summary>
		private TreeQueryProperty CreateRestrictionDateProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(DateTime?), viewAttribute.Name, displayName, "RESTRICTIONDATE")
			{
				BuiltInPropertyName = "RestrictionDate",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// The attribute WorkloadInResourceTicks is read from the column WORKLOAD.
		/// </summary>
		private TreeQueryProperty CreateWorkloadInResourceTicksProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKLOAD")
			{
				BuiltInPropertyName = "WorkloadInResourceTicks",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Boolean column. SetViolatedProperties reads it: an activity that is started never gets
		/// HasViolatedStart.
		/// </summary>
		private TreeQueryProperty CreateIsStartedProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISSTARTED")
			{
				BuiltInPropertyName = "IsStarted",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Boolean column. It suppresses HasViolatedEnd and forces RestrictionNotPossible to false
		/// in CreateViewDatas.
		/// </summary>
		private TreeQueryProperty CreateIsFinishedProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISFINISHED")
			{
				BuiltInPropertyName = "IsFinished",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Declared with the ActivityCalculationMode enum type, matching the cast in
		/// CreateViewDatas.
		/// </summary>
		private TreeQueryProperty CreateCalculationModeProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityCalculationMode), viewAttribute.Name, displayName, "CALCULATIONMODE")
			{
				BuiltInPropertyName = "CalculationMode",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Name is not stored on the activity table. It is read from the IElement base table that
		/// GetQueryTable_Activity attaches, found here through BaseTableByEntityName.
		/// </summary>
		private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
			{
				BuiltInPropertyName = "Name",
				IsBuiltInProperty = true,
			};
		}
		#endregion
		#region CreateQueryJoinForViewTypePath
		/// <summary>
		/// Supplies joins for two navigation paths, StereoType and CurrentState, and only when the
		/// parent table has an IElement base table. Each join gets a fresh alias from
		/// treeQuery.CreateTableAlias. It passes on the parent's IsRevisionTable flag, so a
		/// revision query joins revision tables of the target too. IsBuiltIn is set on both joins.
		/// </summary>
		public override TreeQueryJoin CreateQueryJoinForViewTypePath(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery treeQuery, TreeQueryTable parentTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypePath viewTypePath, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
		{
			if(parentTable.BaseTableByEntityName("IElement") != null)
			{
				// Both the navigation name and the target entity full name must match. The join
				// links IElement.StereoTypeID of the parent to IStereoTypeID of a new IStereoType
				// table.
				if(viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
					return new TreeQueryJoin(viewTypeNavigationPath, 
						parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID")
						{ IsBuiltIn = true };
				// Joins IElement.CurrentStateID to IStateID. The IState table built by
				// GetQueryTable_IState carries an IStateElement and IElement base chain below it.
				if(viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
					return new TreeQueryJoin(viewTypeNavigationPath,
						parentTable, "IElement", "CurrentStateID", GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID")
						{ IsBuiltIn = true };
			}
			// Returned for every other path, and for any parent table without an IElement base
			// table.
			return null;
		}
		#endregion
		/// <summary>
		/// Builds child collections for one activity row. It loops over the child compositions that
		/// are tree-query view types and picks the action by ChildRoleName. It asks the service
		/// registered for the child view type to build child view data from the sub-query rows
		/// belonging to this parent row. ChildActivities alone has a deferred branch. The other
		/// three roles keep their property unchanged when their sub-query did not run.
		/// </summary>
		private void CreateChildViewDatasForViewCompositions(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, ActivityViewDatas.ActivityViewData viewData, System.Collections.Hashtable viewDataSqlResultRow)
		{
			foreach(var childViewComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = childViewComposition.ChildViewType;
				if(TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType)) 
				{
					// The customized child view may be null. The child services receive it as is.
					var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewComposition);
					// The key names the sub-query of this composition inside queryResult. The same
					// key is used for both the eager and the deferred lookup below.
					var queryKey = GetQueryKey(queryResult.TreeQuery, childViewComposition);
					if(childViewComposition.ChildRoleName == "ChildActivities")
					{
						// Eager path: the sub-query already ran with the parent query, so child
						// rows for this parent can be built right now.
						var subQueryResult = SubQueryResult(queryResult, queryKey);
						if(subQueryResult != null)
						{
							// The cast requires the service for the child view type to be an
							// ActivityViewTreeGridService, otherwise it throws
							// InvalidCastException. Passing viewDataSqlResultRow makes the child's
							// CreateViewDatas take only the sub-query rows of this parent.
							var childViewDatas = ((ActivityViewTreeGridService)(GetTreeGridQueryService(session, childViewComposition.ChildViewType))).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
							viewData.ChildActivities = new LazyViewDataCollection<ActivityViewDatas.ActivityViewData>(childViewDatas.Cast<ActivityViewDatas.ActivityViewData>().ToList());
						}
						else
						{
							// Deferred path: no child rows were fetched. When neither result
							// exists, ChildActivities is left as it was.
							var lazyResult = LazySubQueryResult(queryResult, queryKey);
							if(lazyResult != null)
							{
								// The deferred result is asked by the parent's original id whether
								// any child exists. The children themselves are not loaded here.
								if(lazyResult.HasLazyLoadChildren(GetOriginalId(viewData.EntityId)))
								{
									// An unloaded collection created with 1 marks that children
									// exist, so LoadViewDataForLazyChildCollections can fetch them
									// later. CreateViewDatas tests ChildActivities.Count > 0 on
									// these collections.
									viewData.ChildActivities = new LazyViewDataCollection<ActivityViewDatas.ActivityViewData>(1);
								}
                                else
								{
									// Created with 0 when the deferred result reports no children
									// for this activity.
									viewData.ChildActivities = new LazyViewDataCollection<ActivityViewDatas.ActivityViewData>(0);
								}
							}
						}
					}
					else if(childViewComposition.ChildRoleName == "ActivityResources")
					{
						// ActivityResources has no deferred branch. Without a sub-query result the
						// property keeps its current value.
						var subQueryResult = SubQueryResult(queryResult, queryKey);
						if(subQueryResult != null)
						{
							var childViewDatas = ((ActivityResourceViewTreeGridService)(GetTreeGridQueryService(session, childViewComposition.ChildViewType))).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
							viewData.ActivityResources = new ViewDataCollection<ActivityViewDatas.ActivityResourceViewData>(childViewDatas.Cast<ActivityViewDatas.ActivityResourceViewData>().ToList());
						}
					}
					else if(childViewComposition.ChildRoleName == "InputControlFlows")
					{
						// Predecessor rows come from the PredecessorViewTreeGridService registered
						// for the child view type, again filtered to this parent row.
						var subQueryResult = SubQueryResult(queryResult, queryKey);
						if(subQueryResult != null)
						{
							var childViewDatas = ((PredecessorViewTreeGridService)(GetTreeGridQueryService(session, childViewComposition.ChildViewType))).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
							viewData.InputControlFlows = new ViewDataCollection<ActivityViewDatas.PredecessorViewData>(childViewDatas.Cast<ActivityViewDatas.PredecessorViewData>().ToList());
						}
					}
					else if(childViewComposition.ChildRoleName == "OutputControlFlows")
					{
						// Successor rows come from the SuccessorViewTreeGridService, built the
						// same way as the predecessors.
						var subQueryResult = SubQueryResult(queryResult, queryKey);
						if(subQueryResult != null)
						{
							var childViewDatas = ((SuccessorViewTreeGridService)(GetTreeGridQueryService(session, childViewComposition.ChildViewType))).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, subQueryResult, viewDataSqlResultRow);
							viewData.OutputControlFlows = new ViewDataCollection<ActivityViewDatas.SuccessorViewData>(childViewDatas.Cast<ActivityViewDatas.SuccessorViewData>().ToList());
						}
					}
				}
			}
		}
		/// <summary>
		/// The steps run in a fixed order. The base query runs first so that sub-queries and manual
		/// composition sub-queries can use its rows. Then CreateViewDatas runs with a null parent
		/// row, so it reads the base rows.
		/// </summary>
		public override IEnumerable<Ixtevo.RiaFramework.RiaViewData.ViewData> QueryViewData(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery query, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext queryContext, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType)
		{
			var queryService = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService(session, query);
			// queryContext restricts the base query. LoadViewDataForLazyChildCollections, for
			// example, limits it to rows owned by one activity and optionally to given element
			// ids.
			queryService.ExecuteSqlBaseQuery(queryContext);
			queryService.ExecuteSqlSubQueries();
			ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
			// The query's own Key serves as the query key of the top level.
			return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
		}
		/// <summary>
		/// Fills ChildActivities collections that are missing or not loaded. It builds a query
		/// through the child service, restricted to rows whose IElement.OwnerID is this activity,
		/// runs it, and stores the rows as a loaded collection. Other roles are not queried here.
		/// At the end AdditionalChildRows is reset and AreLazyChildrenLoaded is set, even when
		/// nothing needed loading.
		/// </summary>
		public void LoadViewDataForLazyChildCollections(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType,
			Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData viewData, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters)
		{
			foreach (var childViewComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = childViewComposition.ChildViewType;
				if (TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewComposition);
					if (childViewComposition.ChildRoleName == "ChildActivities")
					{
						// Already loaded collections are skipped, so calling this again does not
						// query the same children twice.
						if(viewData.ChildActivities == null || ! viewData.ChildActivities.IsLoaded)
						{
							var childTreeGridQueryService = (ActivityViewTreeGridService)GetTreeGridQueryService(session, childViewType);
							// The original id of this activity is the owner value the child rows
							// must carry.
							var contextId = GetOriginalId(viewData.EntityId);
							// The revision point comes from the parent's entity id, so the
							// children are read at the same revision as the parent. A live parent
							// gives the revision point that GetRevisionPoint returns for its id.
							var contextRevisionPoint = GetRevisionPoint(session, GetRevisionPointId(viewData.EntityId));
							// The child query is created by the child service, with queryDepth and
							// the filters passed through unchanged.
							var query = childTreeGridQueryService.CreateQuery(session, childViewType, customizedChildViewType, GetQueryKey(childViewType), true, contextRevisionPoint, queryDepth, filters);
							var queryContext = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryContext();
							// The context column is OwnerID on the child query's IElement base
							// table. Together with the single identifier below, it ties the child
							// rows to this activity.
							queryContext.ContextProperty = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties.TreeQueryColumnValueProperty(query.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
							queryContext.ContextConditionIdentifiers = new List<string> { contextId };
							// The child query takes this service's IgnoreWhereCondition setting.
							queryContext.IgnoreWhereCondition = IgnoreWhereCondition;
							// A request that names specific sub-instances, without asking to
							// refresh all deferred children, narrows the child query to those ids.
							// A null or empty id list leaves the query unrestricted.
							if(subTreeRequest != null && !subTreeRequest.RefreshAllLazyChildren) 
							{
								// Requested instance ids are filtered by the child service's view
								// data type name, then converted to original ids for the element
								// filter.
								var requestedEntityIds = GetRequestedEntityIds(subTreeRequest.SubViewDataInstanceIds, childTreeGridQueryService.ViewDataType.FullName);
								if(requestedEntityIds != null && requestedEntityIds.Count > 0)
									queryContext.ElementIdentifiers = requestedEntityIds.Select(GetOriginalId).ToList();
							}
							// Uses the child service's full QueryViewData pipeline, so the loaded
							// children get their own sub-queries, deferred markers and derived
							// values.
							var childViewDatas = childTreeGridQueryService.QueryViewData(session, query, queryContext, childViewType, customizedChildViewType).Cast<ActivityViewDatas.ActivityViewData>().ToList();
							viewData.ChildActivities = new LazyViewDataCollection<ActivityViewDatas.ActivityViewData>(childViewDatas);
						}
					}
				}
			}
			// Replaced by a new empty collection on every call, so earlier additional rows are
			// dropped.
			viewData.AdditionalChildRows = new LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(0);
			// Set for every call, even when ChildActivities was already loaded and no query ran.
			viewData.AreLazyChildrenLoaded = true;
		}
		/// <summary>
		/// Walks the view data tree recursively. Without a request, depth counts the levels still
		/// to load. Example with depth 2: the root loads its deferred children, each child is
		/// called with depth 1 and loads its own, and each grandchild is called with depth 0 and
		/// returns. With a request, DontRefresh stops at once, deferred loading happens only when
		/// AreLazyChildrenLoaded is set, and only children named in a sub-request are visited.
		/// </summary>
		public override void LoadSubTree(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.RiaFramework.RiaViewData.ViewData viewData, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest,
		int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters)
		{
			// Any view data type other than ActivityViewData is rejected with an ArgumentException
			// naming the viewData parameter.
			var activityViewData = viewData as ActivityViewDatas.ActivityViewData;
			if(activityViewData == null)
			{
				throw new ArgumentException("view data must be of type ActivityViewData", "viewData");
			}
			if (subTreeRequest == null)
			{
				// Depth 0 returns before the composition walk as well, so nothing under this node
				// is touched.
				if (depth == 0)
					return;
				LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters);
            }
			else
			{
				// DontRefresh skips loading and recursion for this node and its whole subtree.
				if (subTreeRequest.DontRefresh)
					return;
				// When the flag is false, the existing collections are only walked, and their
				// deferred children stay unloaded.
				if (subTreeRequest.AreLazyChildrenLoaded)
					LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, activityViewData, subTreeRequest, depth, filters);
			}
			// This walk runs after any deferred loading above, so freshly loaded ChildActivities
			// are visited too.
			foreach(var childViewComposition in viewType.ChildViewTypeCompositions)
			{
				var childViewType = childViewComposition.ChildViewType;
				if(TreeQueryComponent.TreeQueryServices.Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
				{
					var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, childViewComposition);
					// The child service is used through the base type here. LoadSubTree is
					// dispatched to whatever service handles the child view type.
					var childTreeGridQueryService = GetTreeGridQueryService(session, childViewComposition.ChildViewType);
					IEnumerable<Ixtevo.RiaFramework.RiaViewData.ViewData> childViewDatas = null;
					// Each role reads its own collection. The role names differ, so at most one of
					// these four tests sets childViewDatas for a composition.
					if(childViewComposition.ChildRoleName == "ChildActivities" && activityViewData.ChildActivities != null)
					{
						childViewDatas = activityViewData.ChildActivities.Items;
                    }
					if(childViewComposition.ChildRoleName == "ActivityResources" && activityViewData.ActivityResources != null)
					{
						childViewDatas = activityViewData.ActivityResources.Items;
                    }
					if(childViewComposition.ChildRoleName == "InputControlFlows" && activityViewData.InputControlFlows != null)
					{
						childViewDatas = activityViewData.InputControlFlows.Items;
                    }
					if(childViewComposition.ChildRoleName == "OutputControlFlows" && activityViewData.OutputControlFlows != null)
					{
						childViewDatas = activityViewData.OutputControlFlows.Items;
                    }
					if(childViewDatas != null) 
					{
						// Each child is visited with the customized child view type and child view
						// type of its composition.
						foreach(var childViewData in childViewDatas)
						{
							// Without a request, every child is visited with depth - 1.
							if(subTreeRequest == null)
							{
								childTreeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
							}
							else
							{
								SubTreeRequest childSubTreeRequest;
								// A child is visited only if the request holds a sub-request for
								// its ViewDataId. Children not named in the request are skipped
								// entirely.
								if(subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
								{
									childTreeGridQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
								}
							}
						}
					}
				}
			}
			// Additional rows go through the view type extension handling with the same request
			// and one level less depth.
			if(activityViewData.AdditionalChildRows != null)
			{
				LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, activityViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
			}
		}
		/// <summary>
		/// Links a child query to its parent query for four parent cases: an ACTIVITY source under
		/// ActivityViewData or ActivityProjectPlanViewData, and a PROJECT source under
		/// ProjectPlanWithWorkloadChartViewData or ProjectRootViewData. Each case points the child
		/// at the parent's source table and its entity identifier alias and field. Three cases add
		/// a hidden OwnerID column as the child's context property. The ActivityProjectPlanViewData
		/// case sets ContextPropertyIsElementId instead. Any other pair leaves thisQuery unchanged.
		/// </summary>
		public override void SetQueryContextForViewTypeComposition(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery thisQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
		{
			// Both the parent source entity name and the parent view type's full name must match.
			// The entity name comes from the second TreeQueryTable argument, ACTIVITY in
			// GetQueryTable_Activity.
			if(parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				// The OwnerID column is taken from the child's IElement base table and marked
				// hidden. It is both added to the child's properties and made its context
				// property.
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
			// In this case no OwnerID column is added. ContextPropertyIsElementId is set on the
			// child query instead.
			if(parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityProjectPlanViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				thisQuery.ContextPropertyIsElementId = true;
			}
			// Same wiring as the ActivityViewData case, but for a PROJECT parent under
			// ProjectPlanWithWorkloadChartViewData.
			if(parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanWithWorkloadChartViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
			// Same wiring for a PROJECT parent under ProjectRootViewData.
			if(parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectRootViewData")
			{
				thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
				thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
				thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
				var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
				thisQuery.TreeQueryProperties.Add(contextProperty);
				thisQuery.ContextProperty = contextProperty;
			}
		}
		/// <summary>
		/// Returns true for every composition under ActivityViewData with an ACTIVITY source,
		/// whatever its role. CreateChildViewDatasForViewCompositions has a deferred branch only
		/// for ChildActivities, though.
		/// </summary>
		public override bool IsLazyLoadViewTypeComposition(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
		{
			if (parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData")
				return true;
			return false;
		}
		/// <summary>
		/// Returns null for every input. Rows are produced through QueryViewData and
		/// CreateViewDatas instead.
		/// </summary>
		public override Ixtevo.RiaFramework.RiaViewData.ViewData QueryTreeGrid(Ixtevo.RiaFramework.RiaServices.RiaSession session, object contextEntity, long revisionPointId, Ixtevo.RiaFramework.RiaViewData.ViewData contextViewData, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
		{
			return null;
		}
		#region GetSourceTable
		/// <summary>
		/// The source table of this service is always the activity table, live or revision as
		/// requested.
		/// </summary>
		public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
		{
			return GetQueryTable_Activity(aliasName, getRevisionTable);
		}
		/// <summary>
		/// Builds the activity table for live or revision queries. A revision table has its own row
		/// id, ActivityID as entity id and a revision point field. A live table uses ID for both
		/// ids. Both kinds get an IElement base table whose alias is the given alias plus
		/// "_IElement"; alias "a" gives "a_IElement".
		/// </summary>
		public TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_Activity(string tableAlias, bool getRevisionTable)
		{
			// The second argument, ACTIVITY, is the entity name in both modes.
			// SetQueryContextForViewTypeComposition and the other composition checks compare
			// against it.
			var sourceTable = new TreeQueryTable(getRevisionTable ? "ActivityRevision" : "ACTIVITY", "ACTIVITY", tableAlias, getRevisionTable);
			if(getRevisionTable)
			{
				sourceTable.TableIdentifierField = "ActivityRevisionID";
				sourceTable.EntityIdentifierField = "ActivityID";
				sourceTable.RevisionPointIdentifierField = "ActivityRevisionPointID";
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else 
			{
				sourceTable.TableIdentifierField = "ID";
				// In live rows the table id doubles as the entity id.
				sourceTable.EntityIdentifierField = sourceTable.TableIdentifierField;
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";

			}
			// The base table is built with the same revision flag, so live and revision tables are
			// never mixed in one chain.
			sourceTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return sourceTable;
		}
		/// <summary>
		/// Full name of the entity type this service reads.
		/// </summary>
		public override string SourceEntityFullName
		{
			get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity"; }
		}
		/// <summary>
		/// Table name of the entity this service reads, the same as the entity name of the table
		/// built by GetQueryTable_Activity.
		/// </summary>
		public override string SourceEntityTableName
		{
			get { return "ACTIVITY"; }
		}
		#endregion
		/// <summary>
		/// Builds the IElement table for live or revision queries. The revision table adds revision
		/// kind and deleted-stub fields, and both modes carry a Version field. Both modes set the
		/// hierarchical id path field and mark the table as owner of user-defined properties, keyed
		/// by StereoTypeID. The chain of base tables ends here.
		/// </summary>
		public TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
		{
			var sourceTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
			if(getRevisionTable)
			{
				sourceTable.TableIdentifierField = "IElementRevisionID";
				sourceTable.EntityIdentifierField = "IElementID";
				sourceTable.RevisionPointIdentifierField = "IElementRevisionPointID";
				sourceTable.RevisionKindField = "RevisionKind";
				sourceTable.DeletedRevisionStubField = "DeletedRevisionStub";
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
				sourceTable.VersionField = "Version";
			}
			else 
			{
				sourceTable.TableIdentifierField = "IElementID";
				sourceTable.EntityIdentifierField = sourceTable.TableIdentifierField;
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
				sourceTable.VersionField = "Version";
			}
			// Set in both modes, together with the user-defined properties settings below.
			sourceTable.HierarchyIdPathField = "HierarchicalOwnerId";
			sourceTable.IsElementUserdefinedPropertiesOwner = true;
			sourceTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
			return sourceTable;
		}
		#region CreateCollectionViewDatas
		/// <summary>
		/// Turns query rows into activity view data in two passes. The first pass reads the
		/// built-in aliases of each row and attaches child collections while the row is at hand.
		/// The second pass fills values that need other rows or entities: child aggregates,
		/// restriction override, remaining costs and budget, stereotype hierarchy and colour.
		/// SetManualProperties runs last. A null parent row selects the base rows; otherwise only
		/// the sub-query rows under queryKey that belong to that parent row are read.
		/// </summary>
		public override List<Ixtevo.RiaFramework.RiaViewData.ViewData> CreateViewDatas(Ixtevo.RiaFramework.RiaServices.RiaSession session, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType viewType, Ixtevo.Objectif.Components.EntityComponent.Entities.CustomizedViewType customizedViewType, string queryKey, 
			Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults.TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
		{
			var collection = new List<Ixtevo.RiaFramework.RiaViewData.ViewData>();
			IEnumerable<System.Collections.Hashtable> dbResults;
			if(parentViewDataResultRow == null)
			{
				dbResults = GetBaseQueryResultRows(queryResult);
			}
			else 
			{
				dbResults = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
			}
			// No rows gives an empty list, and none of the later steps run.
			if(dbResults == null)
				return collection;
			foreach(System.Collections.Hashtable record in dbResults)
			{
				var viewData = new ActivityViewDatas.ActivityViewData();
				// The query id comes from the customized view type when there is one, otherwise
				// from the view type.
				viewData.QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType);
				viewData.DataServiceKind = Ixtevo.RiaFramework.RiaViewData.DataServiceKind.TreeQueryService;
				// The entity id is built from the source table, the row and the query's revision
				// point. Its EntityIdKind later chooses between the batched and the per-entity
				// child aggregation.
				viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, record, queryResult.TreeQuery.ContextRevisionPoint);
				// These casts unbox directly, so each entry must hold exactly the declared type. A
				// long column boxed as int, for example, throws InvalidCastException.
				viewData.Position = (long)record[queryResult.BuiltInPropertyQueryResultAliases["Position"]];
				viewData.StartDate = (DateTime)record[queryResult.BuiltInPropertyQueryResultAliases["StartDate"]];
				viewData.EndDate = (DateTime)record[queryResult.BuiltInPropertyQueryResultAliases["EndDate"]];
				viewData.DurationUnit = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.TimeUnit)record[queryResult.BuiltInPropertyQueryResultAliases["DurationUnit"]];
				viewData.DurationInTicks = (long)record[queryResult.BuiltInPropertyQueryResultAliases["DurationInTicks"]];
				viewData.Restriction = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityRestrictionKind)record[queryResult.BuiltInPropertyQueryResultAliases["Restriction"]];
				viewData.WorkloadUnit = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.WorkloadUnit)record[queryResult.BuiltInPropertyQueryResultAliases["WorkloadUnit"]];
				// The nullable casts for RestrictionDate and CustomColor also accept a null entry.
				// The other casts need a value.
				viewData.RestrictionDate = (DateTime?)record[queryResult.BuiltInPropertyQueryResultAliases["RestrictionDate"]];
				viewData.WorkloadInResourceTicks = (long)record[queryResult.BuiltInPropertyQueryResultAliases["WorkloadInResourceTicks"]];
				viewData.IsStarted = (bool)record[queryResult.BuiltInPropertyQueryResultAliases["IsStarted"]];
				viewData.IsFinished = (bool)record[queryResult.BuiltInPropertyQueryResultAliases["IsFinished"]];
				viewData.CalculationMode = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityCalculationMode)record[queryResult.BuiltInPropertyQueryResultAliases["CalculationMode"]];
				viewData.Name = (string)record[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
				viewData.PercentageDone = (long)record[queryResult.BuiltInPropertyQueryResultAliases["PercentageDone"]];
				viewData.InternalPersonalPlannedCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalPlannedCosts"]];
				viewData.StereoTypeName = (string)record[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
				// Ids of joined rows are read through GetResultEntityId from the joined entity
				// name, not through a plain alias.
				viewData.StereoTypeId = queryResult.GetResultEntityId(record, "StereoTypeId", "IStereoType");
				// The state icon comes back as raw bytes. CreateCurrentStateIconProperty declares
				// them as an image.
				viewData.CurrentStateIcon = (byte[])record[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
				viewData.CurrentStateName = (string)record[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
				viewData.CurrentStateId = queryResult.GetResultEntityId(record, "CurrentStateId", "IState");
				viewData.Uuid = (Guid)record[queryResult.BuiltInPropertyQueryResultAliases["Uuid"]];
				viewData.RestrictionNotPossible = (bool)record[queryResult.BuiltInPropertyQueryResultAliases["RestrictionNotPossible"]];
				viewData.FixedPlannedWorkloadInTicks = (long)record[queryResult.BuiltInPropertyQueryResultAliases["FixedPlannedWorkloadInTicks"]];
				viewData.SchedulingKind = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind)record[queryResult.BuiltInPropertyQueryResultAliases["SchedulingKind"]];
				viewData.WorkloadFromRequirements = (long)record[queryResult.BuiltInPropertyQueryResultAliases["WorkloadFromRequirements"]];
				viewData.Identifier = (string)record[queryResult.BuiltInPropertyQueryResultAliases["Identifier"]];
				viewData.ActivityKind = (Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind)record[queryResult.BuiltInPropertyQueryResultAliases["ActivityKind"]];
				viewData.CustomColor = (long?)record[queryResult.BuiltInPropertyQueryResultAliases["CustomColor"]];
				viewData.IsCriticalPath = (bool)record[queryResult.BuiltInPropertyQueryResultAliases["IsCriticalPath"]];
				viewData.FreeBuffer = (long)record[queryResult.BuiltInPropertyQueryResultAliases["FreeBuffer"]];
				viewData.TimeStamp = (DateTime)record[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
				viewData.InternalPersonalActualCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalActualCosts"]];
				viewData.InternalPersonalPlannedCumulatedCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalPlannedCumulatedCosts"]];
				viewData.ExternalPersonalPlannedCumulatedCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalPlannedCumulatedCosts"]];
				viewData.ExternalPersonalActualCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalActualCosts"]];
				viewData.ExternalPersonalPlannedCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalPlannedCosts"]];
				viewData.AdditionalPlannedCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["AdditionalPlannedCosts"]];
				viewData.AdditionalPlannedCumulatedCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["AdditionalPlannedCumulatedCosts"]];
				viewData.AdditionalActualCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["AdditionalActualCosts"]];
				viewData.AdditionalActualCumulatedCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["AdditionalActualCumulatedCosts"]];
				viewData.InternalPersonalActualCumulatedCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["InternalPersonalActualCumulatedCosts"]];
				viewData.ExternalPersonalActualCumulatedCosts = (double)record[queryResult.BuiltInPropertyQueryResultAliases["ExternalPersonalActualCumulatedCosts"]];
				// CumulatedBudget is the alias registered by CreatePlannedBudgetProperty.
				viewData.CumulatedBudget = (double)record[queryResult.BuiltInPropertyQueryResultAliases["CumulatedBudget"]];
				// Values of columns outside the built-in set are kept in AdditionalValues.
				viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(record);

				// Children must be built here, because their sub-query rows are found through this
				// parent's row.
				CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, record);
				// Every new row starts with an empty additional-rows collection.
				viewData.AdditionalChildRows = new LazyViewDataCollection<Ixtevo.RiaFramework.RiaViewData.ViewData>(0);
				collection.Add(viewData);
			}
			// If no row is a revision, one batched SQL pass fills the child aggregates for all
			// rows, and the per-row entity loading below is skipped. If any row is a revision, the
			// batch is skipped and each qualifying row loads its entity instead.
			bool childActivityDetailsLoaded = false;
			if (!collection.Any(viewData => viewData.EntityId.EntityIdKind == Ixtevo.RiaFramework.RiaViewData.EntityIdKind.EntityRevision))
			{
				// The batch runs on the underlying NHibernate session and writes straight into the
				// view data in collection.
				LoadChildActivityDetails(session.GetNHibernateSession(), collection);
				childActivityDetailsLoaded = true;
			}
			// Hierarchy strings cached by stereotype id string, so each stereotype is queried once
			// per call.
			var knownStereoTypes = new Dictionary<string, string>();
			foreach(ActivityViewDatas.ActivityViewData viewData in collection)
			{
				// A finished activity never shows RestrictionNotPossible, whatever the column
				// held.
				if(viewData.IsFinished)
					viewData.RestrictionNotPossible = false;
				// Aggregates are needed only for rows that report children which are not loaded
				// yet. When the batch ran, it already set them.
				if (!viewData.AreLazyChildrenLoaded && viewData.ChildActivities.Count > 0)
				{
					if(!childActivityDetailsLoaded)
					{
						// Revision rows load the ActivityRevision and aggregate over its children.
						// Live rows in the same mixed collection load the Activity.
						if(viewData.EntityId.EntityIdKind == Ixtevo.RiaFramework.RiaViewData.EntityIdKind.EntityRevision)
                        {
                            var activityRevision = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ActivityRevision>(session, viewData.EntityId);
                            if (activityRevision != null)
                            {
                                var childActivities = activityRevision.ChildActivities;
                                // With Unconstrained scheduling, CalculatedStartDate and
                                // CalculatedEndDate are not set.
                                if (viewData.SchedulingKind != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind.Unconstrained)
								{
									viewData.CalculatedStartDate = childActivities.Min(child => child.StartDate);
                                    viewData.CalculatedEndDate = childActivities.Max(child => child.EndDate);
								}
								// The budget is summed for every scheduling kind. For example,
								// children with cumulated budgets 100 and 250 give 350.
								viewData.DistributedBudget = childActivities.Sum(child => child.CumulatedBudget);
							}
						}
						else
						{
							// Live rows take the same steps through the Activity entity.
							var activity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>(session, viewData.EntityId);
							if(activity != null)
							{ 
								var childActivities = activity.ChildActivities;
								if(viewData.SchedulingKind != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind.Unconstrained)
								{
									viewData.CalculatedStartDate = childActivities.Min(child => child.StartDate);
									viewData.CalculatedEndDate = childActivities.Max(child => child.EndDate);
								}
								viewData.DistributedBudget = childActivities.Sum(child => child.CumulatedBudget);
							}
						}
					}
				}
				// These three "remaining planned" values are set for every row.
				viewData.RemainingInternalPersonalPlannedCosts = viewData.InternalPersonalPlannedCosts - viewData.InternalPersonalPlannedCumulatedCosts;
				// Example: external planned 400 minus external planned cumulated 150 gives 250.
				viewData.RemainingExternalPersonalPlannedCosts = viewData.ExternalPersonalPlannedCosts - viewData.ExternalPersonalPlannedCumulatedCosts;
				viewData.AdditionalPlannedRemainingCosts = viewData.AdditionalPlannedCosts - viewData.AdditionalPlannedCumulatedCosts;
				// Free budget is the row's own cumulated budget minus what its children hold. For
				// example, 1000 - 350 = 650.
				viewData.FreeBudget = viewData.CumulatedBudget - viewData.DistributedBudget;
				// Remaining personal costs subtract actual cumulated costs from planned costs. For
				// example, 500 - 120 = 380.
				viewData.RemainingInternalPersonalCosts = viewData.InternalPersonalPlannedCosts - viewData.InternalPersonalActualCumulatedCosts;
				viewData.RemainingExternalPersonalCosts = viewData.ExternalPersonalPlannedCosts - viewData.ExternalPersonalActualCumulatedCosts;
				// The additional variant subtracts the non-cumulated actual costs.
				viewData.RemainingAdditionalPlannedCosts = viewData.AdditionalPlannedCosts - viewData.AdditionalActualCosts;
				// Adds planned cumulated and planned costs, then subtracts actual cumulated costs.
				// For example, 200 + 50 - 80 = 170.
				viewData.RemainingAdditionalPlannedCumulatedCosts = viewData.AdditionalPlannedCumulatedCosts + viewData.AdditionalPlannedCosts - viewData.AdditionalActualCumulatedCosts;
				// The cache key is the Id string alone, without the id kind.
				string stereoTypeKey = viewData.StereoTypeId.Id;
				string stereoTypeHierarchy;
				// The first row with a given stereotype queries it; later rows reuse the cached
				// string.
				if (!knownStereoTypes.TryGetValue(stereoTypeKey, out stereoTypeHierarchy))
				{
					// Live stereotype ids load IStereoType. Every other kind loads
					// IStereoTypeRevision.
					if (viewData.StereoTypeId.EntityIdKind == Ixtevo.RiaFramework.RiaViewData.EntityIdKind.Entity)
					{
						stereoTypeHierarchy = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType>(session, viewData.StereoTypeId).GetStereoTypeHierarchy(session);
					}
					else
					{
						stereoTypeHierarchy = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(session, viewData.StereoTypeId).GetStereoTypeHierarchy(session);
					}
					// The unmodified hierarchy is cached. The Reference rewrite below works on the
					// local variable only.
					knownStereoTypes.Add(stereoTypeKey, stereoTypeHierarchy);
				}
				// For any activity kind other than Activity, the names in the hierarchy are rewritten to
				// their Reference forms. Replace works on substrings, so every occurrence inside
				// longer names is rewritten too. The rewrite is applied to a local copy, so the
				// cached value stays unchanged.
				if(viewData.ActivityKind != Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind.Activity)
				{
					stereoTypeHierarchy = stereoTypeHierarchy.Replace("Activity", "ActivityReference")
					.Replace("Milestone", "MilestoneReference");
                }
                // The stereotype hierarchy is set on every row, rewritten or not.
                viewData.StereoTypeHierarchy = stereoTypeHierarchy;

				// The colour context differs by kind. A live stereotype is looked up against the
				// activity's Project, or its element context when it has none. A revision
				// stereotype is matched against the session context inside
				// GetStereoTypeCustomColor.
				if(viewData.StereoTypeId.EntityIdKind == Ixtevo.RiaFramework.RiaViewData.EntityIdKind.Entity) 
				{
					var activity = Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.Activity>(session, viewData.EntityId);
					viewData.StereoTypeCustomColor = 
						GetStereoTypeCustomColor(Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType>(session, viewData.StereoTypeId), 
						activity.Project ?? activity.GetElementContext(session, session.GetContextOrDefault()));
				}
				else 
				{
					// The revision overload takes the session and reads the context from it.
					viewData.StereoTypeCustomColor = 
						GetStereoTypeCustomColor(Ixtevo.RiaFramework.RiaServices.EntityService.QueryEntity<Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision>(session, viewData.StereoTypeId), 
						session);
				}

			}
			// Runs after the derived values, since the violation flags, IsProgramActivity and
			// AssignedResources use dates, flags, kind and resources read above.
			SetManualProperties(collection);
			return collection;
		}
		/// <summary>
		/// Fills DistributedBudget, CalculatedStartDate and CalculatedEndDate for all activity rows
		/// with grouped SQL queries instead of loading entities. Rows are keyed by view data Id, so
		/// two rows with the same Id make ToDictionary throw. Activities with no children return no
		/// SQL row and keep their values.
		/// </summary>
		private void LoadChildActivityDetails(NHibernate.ISession nHibernateISession, IEnumerable<Ixtevo.RiaFramework.RiaViewData.ViewData> resultViewDatas)
		{
			var activityViewDatas = resultViewDatas.OfType<ActivityViewDatas.ActivityViewData>().ToList();
            if (!activityViewDatas.Any())
            {
                // No activity rows means no query is sent.
                return;
            }
			// OwnerId values from SQL are matched against these keys after ToString.
			var activityViewDataDictionary = activityViewDatas.ToDictionary(activity => activity.Id);
			// The ids are passed to GetIdsInBlocks with 1000 as the block size. Each block becomes
			// one parameter list and one query.
			foreach(var idBlock in Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService.GetIdsInBlocks(activityViewDataDictionary.Keys, 1000))
			{
				// Aggregates the direct children of each owner: earliest start, latest end and the
				// sum of cumulated budgets, grouped by IElement.OwnerID.
				var sql =
					@" SELECT IElement.OwnerID As OwnerId, Min(Activity.StartDate) As MinStartDate, Max(Activity.EndDate) As MaxEndDate, Sum(Activity.CumulatedBudget) As CumulatedBudgetSum FROM Activity " +
					@" INNER JOIN IElement ON Activity.ID = IElement.IElementID " +
					@" WHERE IElement.OwnerID IN (:ownerIds) " +
					@" GROUP BY IElement.OwnerID";
                // AliasToEntityMapResultTransformer returns each row as a Hashtable keyed by the
                // column aliases of the SELECT.
                foreach(System.Collections.Hashtable row in nHibernateISession.CreateSQLQuery(sql).SetParameterList("ownerIds", idBlock).SetResultTransformer(new NHibernate.Transform.AliasToEntityMapResultTransformer()).List().Cast<System.Collections.Hashtable>())
				{
					// The owner id is converted to a string so it matches the dictionary keys.
					var activityId = row["OwnerId"].ToString();
					ActivityViewDatas.ActivityViewData viewData;
					if(activityViewDataDictionary.TryGetValue(activityId, out viewData))
					{
						var value = row["CumulatedBudgetSum"];
						// The type test skips a null sum and any value not boxed as double,
						// leaving DistributedBudget unchanged.
						if(value is double)
						{
							var sumDouble = (double)value;
							viewData.DistributedBudget = sumDouble;
						}
						// Like the per-entity path, Unconstrained activities get no calculated
						// dates.
						if(viewData.SchedulingKind != EntityComponent.EntityEnums.ActivitySchedulingKind.Unconstrained)
						{
							value = row["MinStartDate"];
							// A null or non-DateTime minimum leaves CalculatedStartDate unchanged.
							if (value is DateTime) 
							{
								var dateTimeValue = (DateTime)value;
								viewData.CalculatedStartDate = dateTimeValue;
							}
							value = row["MaxEndDate"];
							// A null or non-DateTime maximum leaves CalculatedEndDate unchanged.
							if (value is DateTime) 
							{
								var dateTimeValue = (DateTime)value;
								viewData.CalculatedEndDate = dateTimeValue;
							}
						}
					}
				}
			}
		}
        /// <summary>
        /// Walks up the SuperStereotype chain from the given stereotype. At each level it takes the
        /// first setting whose Project or Organization equals the context. If that setting has a
        /// Color, it returns that colour. For example, a child without a matching setting and a
        /// parent with colour 5 gives 5. A stereotype without a super stereotype ends the walk with
        /// null.
        /// </summary>
        private long? GetStereoTypeCustomColor(Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType currentStereoType, Ixtevo.Objectif.Components.EntityComponent.Entities.IElement context)
		{
			long? result = null;
			var stereoType = currentStereoType;
			// The loop condition ends the walk once a colour is found.
			while(result == null) 
			{
				// Settings for other projects or organizations are ignored. A matching setting
				// without a Color falls through to the super stereotype.
				var settings = stereoType.StereotypeSettings.FirstOrDefault(s => ((s.Project != null && s.Project == context) || (s.Organization != null && s.Organization == context)));
				if(settings != null)
				{
					if(settings.Color != null) 
					{
						result = settings.Color;
						// continue re-tests the loop condition. result is no longer null, so the
						// loop ends here.
						continue;
					}
				}
				// The top of the chain has been reached without a colour, so null is returned.
				if(stereoType.SuperStereotype == null) 
				{
					break;
				}
				stereoType = stereoType.SuperStereotype;
			}
			return result;
		}
		/// <summary>
		/// Revision variant: settings match by ProjectId or OrganizationId equal to the session
		/// context's Id. With no context, nothing matches and the walk ends at the root with null.
		/// </summary>
		private long? GetStereoTypeCustomColor(Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision currentStereoType, Ixtevo.RiaFramework.RiaServices.RiaSession session)
		{
		    long? result = null;
			var stereoType = currentStereoType;
			// The context is read once and used for every level of the walk.
			var context = session.GetContextOrDefault();
			while (result == null)
			{
				var settings = stereoType.StereotypeSettings.FirstOrDefault(s => ((s.Project != null && context != null && s.Project.ProjectId == context.Id) || (s.Organization != null && context != null && s.Organization.OrganizationId == context.Id)));
				if (settings != null)
				{
					if(settings.Color != null) 
					{
						result = settings.Color;
						continue;
					}
				}
				if (stereoType.SuperStereotype == null)
				{
					break;
				}
				stereoType = stereoType.SuperStereotype;
			}
			return result;
		}
		#endregion
		#region SetManualProperties
		/// <summary>
		/// The Where clause keeps only ActivityViewData, so the explicit cast in the foreach cannot
		/// fail.
		/// </summary>
		private void SetManualProperties(List<Ixtevo.RiaFramework.RiaViewData.ViewData> viewDatas)
		{
			foreach(ActivityViewDatas.ActivityViewData viewData in viewDatas.Where(vd => vd is ActivityViewDatas.ActivityViewData))
			{
				// Violation flags depend on today's date, so they are computed on every read
				// rather than taken from the row.
				SetViolatedProperties(viewData);
				// Every kind other than Activity counts as a program activity.
				viewData.IsProgramActivity = viewData.ActivityKind == Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind.Activity
					? false
					: true;
				//Fill AssignedResources Property
				SetAssignedResourcesProperty(viewData);
			}
		}

		/// <summary>
		/// Builds the AssignedResources JSON. Each resource contributes a name by preference: user
		/// full name, then project group name, then resource pool name. Resources where all three
		/// are blank or whitespace are left out. Names are sorted and joined with ", ", so "Team B"
		/// and "Ann" give "Ann, Team B". The activity id is passed only for live entities; revision
		/// rows pass null.
		/// </summary>
		private void SetAssignedResourcesProperty(ActivityViewDatas.ActivityViewData activityViewData)
		{

			var assignedResourceNames = new List<string>();

			// Reads the resource rows that CreateChildViewDatasForViewCompositions attached for
			// the ActivityResources role.
			foreach (var item in activityViewData.ActivityResources.Items)
			{
                string name = null;
                // IsNullOrWhiteSpace treats blank names as missing, so the next source is tried.
                if (!String.IsNullOrWhiteSpace(item.DatabaseUserFullName))
                {
                    name = item.DatabaseUserFullName;
                }
                else if (!String.IsNullOrWhiteSpace(item.ProjectGroupName))
                {
                    name = item.ProjectGroupName;
                }
                else if (!String.IsNullOrWhiteSpace(item.ResourcePoolName))
                {
                    name = item.ResourcePoolName;
                }
                // A resource with no usable name adds nothing.
                if(name != null)
                    assignedResourceNames.Add(name);
			}
			var assignedResourcesProperty = new CoreComponent.CoreViewDatas.Types.AssignedResourcesProperty();
			// The id argument is the view data's Id for live entities and null for revision
			// entities.
			CoreComponent.CoreServices.Helper.AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForActivity(assignedResourcesProperty, activityViewData.EntityId.EntityIdKind == Ixtevo.RiaFramework.RiaViewData.EntityIdKind.Entity ? activityViewData.Id : null);
			// OrderBy uses the default string comparer, so the order follows the current culture.
			assignedResourcesProperty.Names = string.Join(", ", assignedResourceNames.OrderBy(name => name));

			// AssignedResources holds the serialized JSON text of the property object, not the
			// object itself.
			activityViewData.AssignedResources = Newtonsoft.Json.JsonConvert.SerializeObject(assignedResourcesProperty);
		}
		/// <summary>
		/// Compares date parts only, against the local current date. A start before today on an
		/// activity that is not started sets HasViolatedStart. An end before today on an activity
		/// that is not finished sets HasViolatedEnd. For example, a start yesterday gives true, and
		/// a start today gives false because the test is strictly less than.
		/// </summary>
		private void SetViolatedProperties(ActivityViewDatas.ActivityViewData activityViewData)
		{
			// Read once, so both tests use the same day even across midnight.
			var myDate = DateTime.Now;
			if(activityViewData.StartDate.Date < myDate.Date && !activityViewData.IsStarted)
			{
				activityViewData.HasViolatedStart = true;
			}
			else
			{
				activityViewData.HasViolatedStart = false;
			}
			// The end test mirrors the start test, with IsFinished instead of IsStarted.
			if(activityViewData.EndDate.Date < myDate.Date && !activityViewData.IsFinished)
			{
				activityViewData.HasViolatedEnd = true;
            }
			else
			{
				activityViewData.HasViolatedEnd = false;
				return;
			}
        }
		#endregion
		#region Non-Built In Property CreateProperty Methods
		/// <summary>
		/// PercentageDone is a long column. CreateViewDatas reads it through this alias.
		/// </summary>
		TreeQueryProperty CreatePercentageDoneProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "PERCENTAGEDONE")
			{
				BuiltInPropertyName = "PercentageDone",
				IsBuiltInProperty = true
			};
        }
		/// <summary>
		/// Planned internal personal costs come back as a double. They feed
		/// RemainingInternalPersonalPlannedCosts and RemainingInternalPersonalCosts.
		/// </summary>
		TreeQueryProperty CreateInternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALPLANNEDCOSTS")
			{
				BuiltInPropertyName = "InternalPersonalPlannedCosts",
				IsBuiltInProperty = true
			};
        }
		/// <summary>
		/// Reads the Name column of the table it is given and registers it under the StereoTypeName
		/// key.
		/// </summary>
		TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name")
			{
				BuiltInPropertyName = "StereoTypeName",
				IsBuiltInProperty = true
			};
		}
			#endregion
		/// <summary>
		/// Only the RootActivities composition under ProjectPlanViewData with a PROJECT source is
		/// treated as manual. Every other composition returns false.
		/// </summary>
		public override bool IsManualViewTypeComposition(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
		{
			if(parentQuery.SourceTable.EntityName == "PROJECT" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData" && viewTypeComposition.ChildRoleName == "RootActivities")
				return true;
			return false;
		}
		/// <summary>
		/// Reads IStereoTypeID and is not selectable. CreateViewDatas reads this id through
		/// GetResultEntityId, not through an alias cast.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID")
			{
				BuiltInPropertyName = "StereoTypeId",
				IsBuiltInProperty = true,
				IsSelectable = false,
			};
		}
		#region GetQueryTable_IStereoType
		/// <summary>
		/// Builds the IStereoType table for live or revision queries. Unlike the activity and state
		/// tables, it has no base table. Both modes carry a Version field, and only the revision
		/// table has kind and deleted-stub fields.
		/// </summary>
		public TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
		{
			var sourceTable = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
			if(getRevisionTable)
			{
				sourceTable.TableIdentifierField = "IStereoTypeRevisionID";
				sourceTable.EntityIdentifierField = "IStereoTypeID";
				sourceTable.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
				sourceTable.RevisionKindField = "RevisionKind";
				sourceTable.DeletedRevisionStubField = "DeletedRevisionStub";
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
				sourceTable.VersionField = "Version";
			}
			else 
			{
				sourceTable.TableIdentifierField = "IStereoTypeID";
				sourceTable.EntityIdentifierField = sourceTable.TableIdentifierField;
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
				sourceTable.VersionField = "Version";
			}
			return sourceTable;
		}
		#endregion
		/// <summary>
		/// Only the ChildActivities composition under ActivityViewData with an ACTIVITY source is
		/// reported as related through the hierarchical id.
		/// </summary>
		public override bool IsEntityRelationshipUsingHierarchicalId(Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQuery parentQuery, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewType parentViewType, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
		{
			if(parentQuery.SourceTable.EntityName == "ACTIVITY" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ActivityViewData" && viewTypeComposition.ChildRoleName == "ChildActivities")
				return true;
			return false;
		}
		/// <summary>
		/// A custom property has no column behind it. CreateViewDatas fills the value from the
		/// cached stereotype hierarchy.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "StereoTypeHierarchy",
				IsBuiltInProperty = true,
				IsSelectable = false
			};
		}
		/// <summary>
		/// Reads the Icon column of the table it is given. CreateViewDatas casts the value to
		/// byte[].
		/// </summary>
		private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			// The icon bytes are declared as an image.
			return new TreeQueryColumnValueProperty(attributeTable, typeof(byte[]), viewAttribute.Name, displayName, "Icon")
			{
				ByteArrayFormat = Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ByteArrayFormat.Image,
				BuiltInPropertyName = "CurrentStateIcon",
				IsBuiltInProperty = true
			};
        }
		/// <summary>
		/// The state name is read from the table that BaseTableByEntityName("IElement") returns for
		/// the given table.
		/// </summary>
		private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
			{
				BuiltInPropertyName = "CurrentStateName",
				IsBuiltInProperty = true
			};
        }
		/// <summary>
		/// Reads IStateID and is not selectable. The row's CurrentStateId comes from
		/// GetResultEntityId.
		/// </summary>
		private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStateID")
			{
				BuiltInPropertyName = "CurrentStateId",
				IsBuiltInProperty = true,
				IsSelectable = false,
			};
		}
		#region GetQueryTable_IState
		/// <summary>
		/// Builds the IState table with a chain of base tables: IState, then IStateElement, then
		/// IElement. Aliases grow by suffix, so "s" gives "s_IStateElement" and then
		/// "s_IStateElement_IElement".
		/// </summary>
		public TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
		{
			var sourceTable = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
			if(getRevisionTable)
			{
				sourceTable.TableIdentifierField = "IStateRevisionID";
				sourceTable.EntityIdentifierField = "IStateID";
				sourceTable.RevisionPointIdentifierField = "IStateRevisionPointID";
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else 
			{
				sourceTable.TableIdentifierField = "IStateID";
				sourceTable.EntityIdentifierField = sourceTable.TableIdentifierField;
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			sourceTable.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
			return sourceTable;
		}
		/// <summary>
		/// Middle link of the state chain. It takes the revision flag from its caller and attaches
		/// the IElement table below it.
		/// </summary>
		public TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
		{
			var sourceTable = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
			if(getRevisionTable)
			{
				sourceTable.TableIdentifierField = "IStateElementRevisionID";
				sourceTable.EntityIdentifierField = "IStateElementID";
				sourceTable.RevisionPointIdentifierField = "IStateElementRevisionPointID";
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
			}
			else 
			{
				sourceTable.TableIdentifierField = "IStateElementID";
				sourceTable.EntityIdentifierField = sourceTable.TableIdentifierField;
				sourceTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
				sourceTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
			}
			sourceTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
			return sourceTable;
		}
		#endregion
		/// <summary>
		/// Only RootActivities under ProjectPlanViewData can serve as the source of a manual
		/// composition. No entity name is checked here.
		/// </summary>
		public override bool ManualViewTypeCompositionCanBeSource(Ixtevo.Objectif.Components.EntityComponent.Entities.ViewTypeComposition viewTypeComposition)
		{
			if(viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.ActivityComponent.ActivityViewDatas.ProjectPlanViewData" && viewTypeComposition.ChildRoleName == "RootActivities")
				return true;
			return false;
		}
		/// <summary>
		/// Custom property. SetAssignedResourcesProperty fills it with JSON built from the resource
		/// rows.
		/// </summary>
		private TreeQueryProperty CreateAssignedResourcesProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "AssignedResources",
				IsBuiltInProperty = true
			};
        }
		/// <summary>
		/// Uuid is read from the IElement base table, where element-wide columns such as Name and
		/// TimeStamp also live.
		/// </summary>
		private TreeQueryProperty CreateUuidProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(Guid), viewAttribute.Name, displayName, "Uuid")
			{
				BuiltInPropertyName = "Uuid",
				IsBuiltInProperty = true
			};
        }
		/// <summary>
		/// Custom property. SetViolatedProperties computes it from StartDate and IsStarted.
		/// </summary>
		private TreeQueryProperty CreateHasViolatedStartProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "HasViolatedStart",
				IsBuiltInProperty = true
			};
        }
		/// <summary>
		/// Custom property. SetViolatedProperties computes it from EndDate and IsFinished.
		/// </summary>
		private TreeQueryProperty CreateHasViolatedEndProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "HasViolatedEnd",
				IsBuiltInProperty = true
			};
        }
		/// <summary>
		/// Column value that CreateViewDatas overrides to false for finished activities.
		/// </summary>
		private TreeQueryProperty CreateRestrictionNotPossibleProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "RESTRICTIONNOTPOSSIBLE")
			{
				BuiltInPropertyName = "RestrictionNotPossible",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// The attribute FixedPlannedWorkloadInTicks is read from the column FIXEDPLANNEDWORKLOAD.
		/// </summary>
		private TreeQueryProperty CreateFixedPlannedWorkloadInTicksProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "FIXEDPLANNEDWORKLOAD")
			{
				BuiltInPropertyName = "FixedPlannedWorkloadInTicks",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Scheduling kind decides whether calculated dates are filled. Unconstrained rows never
		/// get them.
		/// </summary>
		private TreeQueryProperty CreateSchedulingKindProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivitySchedulingKind), viewAttribute.Name, displayName, "SCHEDULINGKIND")
			{
				BuiltInPropertyName = "SchedulingKind",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Long column read directly into WorkloadFromRequirements.
		/// </summary>
		private TreeQueryProperty CreateWorkloadFromRequirementsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "WORKLOADFROMREQUIREMENTS")
			{
				BuiltInPropertyName = "WorkloadFromRequirements",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Custom property. It is filled from the earliest child start, either by
		/// LoadChildActivityDetails or by the per-entity path in CreateViewDatas.
		/// </summary>
		private TreeQueryProperty CreateCalculatedStartDateProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "CalculatedStartDate",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. It is filled from the latest child end by the same two paths.
		/// </summary>
		private TreeQueryProperty CreateCalculatedEndDateProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(DateTime), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "CalculatedEndDate",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Identifier is a string column on the activity table.
		/// </summary>
		private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "IDENTIFIER")
			{
				BuiltInPropertyName = "Identifier",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. SetManualProperties derives it from ActivityKind.
		/// </summary>
		private TreeQueryProperty CreateIsProgramActivityProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "IsProgramActivity",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// ActivityKind also decides whether the stereotype hierarchy gets its Reference names.
		/// </summary>
		private TreeQueryProperty CreateActivityKindProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(Ixtevo.Objectif.Components.EntityComponent.EntityEnums.ActivityKind), viewAttribute.Name, displayName, "ACTIVITYKIND")
			{
				BuiltInPropertyName = "ActivityKind",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Nullable long column. It is not selectable, and its value is still read into
		/// CustomColor.
		/// </summary>
		private TreeQueryProperty CreateCustomColorProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long?), viewAttribute.Name, displayName, "CUSTOMCOLOR")
			{
				BuiltInPropertyName = "CustomColor",
				IsBuiltInProperty = true,
				IsSelectable = false,
			};
		}
		/// <summary>
		/// Custom, not selectable property of the ActivityCalculationKind type.
		/// </summary>
		private TreeQueryProperty CreateActivityCalculationKindProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(ActivityCalculationKind), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "ActivityCalculationKind",
				IsBuiltInProperty = true,
				IsSelectable = false
			};
		}
		/// <summary>
		/// Custom property. CreateViewDatas fills it through GetStereoTypeCustomColor, which can
		/// return null.
		/// </summary>
		private TreeQueryProperty CreateStereoTypeCustomColorProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(long?), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "StereoTypeCustomColor",
				IsBuiltInProperty = true,
				IsSelectable = false
			};
		}
		/// <summary>
		/// Boolean column read directly into IsCriticalPath.
		/// </summary>
		private TreeQueryProperty CreateIsCriticalPathProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName, "ISCRITICALPATH")
			{
				BuiltInPropertyName = "IsCriticalPath",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Long column read directly into FreeBuffer.
		/// </summary>
		private TreeQueryProperty CreateFreeBufferProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "FREEBUFFER")
			{
				BuiltInPropertyName = "FreeBuffer",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// TimeStamp is read from the IElement base table, not the activity table.
		/// </summary>
		private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp")
			{
				BuiltInPropertyName = "TimeStamp",
				IsBuiltInProperty = true,
			};
		}
		/// <summary>
		/// Actual internal personal costs, read as a double.
		/// </summary>
		TreeQueryProperty CreateInternalPersonalActualCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALACTUALCOSTS")
			{
				BuiltInPropertyName = "InternalPersonalActualCosts",
				IsBuiltInProperty = true

			};
		}
		/// <summary>
		/// Planned cumulated internal costs. They are subtracted from planned costs to give
		/// RemainingInternalPersonalPlannedCosts.
		/// </summary>
		TreeQueryProperty CreateInternalPersonalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALPLANNEDCUMULATEDCOSTS")
			{
				BuiltInPropertyName = "InternalPersonalPlannedCumulatedCosts",
				IsBuiltInProperty = true

			};
		}
		/// <summary>
		/// Planned cumulated external costs. They are subtracted from external planned costs.
		/// </summary>
		TreeQueryProperty CreateExternalPersonalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALPLANNEDCUMULATEDCOSTS")
			{
				BuiltInPropertyName = "ExternalPersonalPlannedCumulatedCosts",
				IsBuiltInProperty = true

			};
		}
		/// <summary>
		/// Actual external personal costs, read as a double.
		/// </summary>
		TreeQueryProperty CreateExternalPersonalActualCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALACTUALCOSTS")
			{
				BuiltInPropertyName = "ExternalPersonalActualCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// External planned costs. They are the minuend of both external remaining values.
		/// </summary>
		TreeQueryProperty CreateExternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALPLANNEDCOSTS")
			{
				BuiltInPropertyName = "ExternalPersonalPlannedCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Additional planned costs. They enter RemainingAdditionalPlannedCosts,
		/// AdditionalPlannedRemainingCosts and RemainingAdditionalPlannedCumulatedCosts.
		/// </summary>
		TreeQueryProperty CreateAdditionalPlannedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALPLANNEDCOSTS")
			{
				BuiltInPropertyName = "AdditionalPlannedCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Planned cumulated additional costs, used both as a minuend and as an addend in the
		/// remaining values.
		/// </summary>
		TreeQueryProperty CreateAdditionalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALPLANNEDCUMULATEDCOSTS")
			{
				BuiltInPropertyName = "AdditionalPlannedCumulatedCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Actual additional costs, subtracted in RemainingAdditionalPlannedCosts.
		/// </summary>
		TreeQueryProperty CreateAdditionalActualCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALACTUALCOSTS")
			{
				BuiltInPropertyName = "AdditionalActualCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Actual cumulated additional costs, subtracted in
		/// RemainingAdditionalPlannedCumulatedCosts.
		/// </summary>
		TreeQueryProperty CreateAdditionalActualCumulatedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "ADDITIONALACTUALCUMULATEDCOSTS")
			{
				BuiltInPropertyName = "AdditionalActualCumulatedCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Actual cumulated internal costs, subtracted from planned costs in
		/// RemainingInternalPersonalCosts.
		/// </summary>
		TreeQueryProperty CreateInternalPersonalActualCumulatedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "INTERNALPERSONALACTUALCUMULATEDCOSTS")
			{
				BuiltInPropertyName = "InternalPersonalActualCumulatedCosts",
				IsBuiltInProperty = true

			};
		}
		/// <summary>
		/// Actual cumulated external costs, subtracted from planned costs in
		/// RemainingExternalPersonalCosts.
		/// </summary>
		TreeQueryProperty CreateExternalPersonalActualCumulatedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "EXTERNALPERSONALACTUALCUMULATEDCOSTS")
			{
				BuiltInPropertyName = "ExternalPersonalActualCumulatedCosts",
				IsBuiltInProperty = true

			};
		}
		/// <summary>
		/// Custom property. It is the sum of the children's cumulated budgets, set by the batch or
		/// the per-entity path.
		/// </summary>
		private TreeQueryProperty CreateDistributedBudgetProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "DistributedBudget",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. It is computed as CumulatedBudget minus DistributedBudget.
		/// </summary>
		private TreeQueryProperty CreateFreeBudgetProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "FreeBudget",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Reads the CUMULATEDBUDGET column under the CumulatedBudget key, although the attribute
		/// is named PlannedBudget.
		/// </summary>
		private TreeQueryProperty CreatePlannedBudgetProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryColumnValueProperty(attributeTable, typeof(double), viewAttribute.Name, displayName, "CUMULATEDBUDGET")
			{
				BuiltInPropertyName = "CumulatedBudget",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. It is planned minus planned cumulated internal costs.
		/// </summary>
		private TreeQueryProperty CreateRemainingInternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "RemainingInternalPersonalPlannedCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. It is planned minus planned cumulated external costs.
		/// </summary>
		private TreeQueryProperty CreateRemainingExternalPersonalPlannedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "RemainingExternalPersonalPlannedCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. It is additional planned costs minus additional actual costs.
		/// </summary>
		private TreeQueryProperty CreateRemainingAdditionalPlannedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "RemainingAdditionalPlannedCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. It is internal planned costs minus internal actual cumulated costs.
		/// </summary>
		private TreeQueryProperty CreateRemainingInternalPersonalCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "RemainingInternalPersonalCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. It is external planned costs minus external actual cumulated costs.
		/// </summary>
		private TreeQueryProperty CreateRemainingExternalPersonalCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "RemainingExternalPersonalCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. It is planned cumulated plus planned minus actual cumulated additional
		/// costs.
		/// </summary>
		private TreeQueryProperty CreateRemainingAdditionalPlannedCumulatedCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "RemainingAdditionalPlannedCumulatedCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom property. It is additional planned minus additional planned cumulated costs.
		/// </summary>
		private TreeQueryProperty CreateAdditionalPlannedRemainingCostsProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(double), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "AdditionalPlannedRemainingCosts",
				IsBuiltInProperty = true
			};
		}
		/// <summary>
		/// Custom, not selectable Guid property. GetTreeQueryContext reads this value from the
		/// context view data to find the top-most customized view type.
		/// </summary>
		private TreeQueryProperty CreateTopMostCustomizedViewTypeUuidProperty(TreeQueryTable attributeTable, Ixtevo.Objectif.Components.EntityComponent.Entities.ViewAttribute viewAttribute, string displayName)
		{
			return new TreeQueryCustomProperty(attributeTable, typeof(Guid), viewAttribute.Name, displayName)
			{
				BuiltInPropertyName = "TopMostCustomizedViewTypeUuid",
				IsBuiltInProperty = true,
				IsSelectable = false
			};
		}
	}
}
