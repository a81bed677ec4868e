/*
 * Serves package rows for a requirements backlog tree grid on top of the tree query framework.
 * Attribute names map to column-backed or computed properties. The source table is IPackage
 * chained down to IElement, and joins to stereotype and current-state tables are added for those
 * two navigation paths. QueryViewData runs the base, sub and manual composition SQL queries, and
 * CreateViewDatas then turns result rows into view data, filling child collections through the
 * services of the composed view types. When a customized view type is given, it also orders the
 * backlogs by context element, computes workloads, navigation flags and variation ids, and falls
 * back to a default backlog when no backlog is marked as source; LoadSubTree later walks the child
 * collections built there down to a given depth.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Utils;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.RiaFramework.RiaServicesNHibernate;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Package-level service of the backlog grid; apart from the query table helpers at the end and
    /// LoadViewDataForLazyChildCollections, its public members override TreeGridServiceBase
    /// members, while the private ones support CreateViewDatas.
    /// </summary>
    public class RequirementsBacklogPackageViewTreeGridService : TreeGridServiceBase
    {
        #region Query Properties

        /// <summary>
        /// Maps each view attribute name to the property that produces its value. Names outside the
        /// listed cases throw, so a new attribute on the view type needs a case here and, for a
        /// computed one, code in CreateViewDatas that fills it.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute supplies the display name; without one the attribute's own
            // name is shown, e.g. attribute "Position" with no customization displays as
            // "Position".
            string displayName = (customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name);

            switch (viewAttribute.Name)
            {
                #region BuiltIn Properties

                // The built-in cases read SQL columns, and CreateViewDatas looks their values up
                // by the BuiltInPropertyName set in each factory, so those names must match the
                // keys used there.
                case "Name":
                    return CreateNameProperty(attributeTable, viewAttribute, displayName);

                case "StereoType Name":
                    return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);

                case "CurrentState Icon":
                    return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);

                case "CurrentState Name":
                    return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);

                case "StereoType Id":
                    return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);

                case "CurrentState Id":
                    return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);

                #endregion BuiltIn Properties

                #region Custom Properties

                // Except TimeStamp, these cases create custom properties with no column behind
                // them; CreateViewDatas and GetAssignedVariations compute their values from
                // entities and set them on the view data.
                case "IsSourceBacklog":
                    return CreateIsSourceBacklogProperty(attributeTable, viewAttribute, displayName);

                case "Position":
                    return CreatePositionProperty(attributeTable, viewAttribute, displayName);

                case "PlannedWorkload":
                    return CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName);

                case "AccumulatedWorkload":
                    return CreateAccumulatedWorkloadProperty(attributeTable, viewAttribute, displayName);

                // The attribute name is plural while the factory sets the singular
                // BuiltInPropertyName VariationConfigurationFromHierarchyIds, which is also the
                // member GetAssignedVariations fills.
                case "VariationConfigurationsFromHierarchyIds":
                    return CreateVariationConfigurationsFromHierarchyIdsProperty(attributeTable, viewAttribute, displayName);

                case "VariationAssetFromHierarchyIds":
                    return CreateVariationAssetFromHierarchyIdsProperty(attributeTable, viewAttribute, displayName);

                case "TimeStamp":
                    return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);

                case "ProjectId":
                    return CreateProjectIdProperty(attributeTable, viewAttribute, displayName);

                case "ProjectName":
                    return CreateProjectNameProperty(attributeTable, viewAttribute, displayName);

                case "CanNavigateToOtherViews":
                    return CreateCanNavigateToOtherViewsProperty(attributeTable, viewAttribute, displayName);

                #endregion Custom Properties

                // The string switch is case sensitive, so an attribute name that differs from a
                // case label only in case or spacing also ends here with an exception.
                default:
                    throw new Exception("Invalid property name");
            }
        }

        #region BuiltIn Properties

        /// <summary>
        /// Takes the Name column from the IElement base table found beneath attributeTable rather
        /// than from attributeTable itself.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
                       {
                           BuiltInPropertyName = "Name",
                           IsBuiltInProperty = true
                       };
        }

        /// <summary>
        /// Unlike the element name, reads Name from attributeTable itself without walking to a base
        /// table; GetQueryTable_IStereoType builds the stereotype table with no base table.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name")
                       {
                           BuiltInPropertyName = "StereoTypeName",
                           IsBuiltInProperty = true
                       };
        }

        /// <summary>
        /// The Icon column comes back as bytes, and the Image format marks those bytes for display
        /// as a picture.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(byte[]), viewAttribute.Name, displayName, "Icon")
                       {
                           ByteArrayFormat = ByteArrayFormat.Image,
                           BuiltInPropertyName = "CurrentStateIcon",
                           IsBuiltInProperty = true
                       };
        }

        /// <summary>
        /// BaseTableByEntityName finds the IElement table beneath attributeTable; for a table built
        /// by GetQueryTable_IState that is two levels down, through IStateElement.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name")
                       {
                           BuiltInPropertyName = "CurrentStateName",
                           IsBuiltInProperty = true
                       };
        }

        /// <summary>
        /// Raw identifier column of the stereotype table; CreateViewDatas converts it to an
        /// EntityId of IStereoType through GetResultEntityId instead of reading the long.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID")
                       {
                           BuiltInPropertyName = "StereoTypeId",
                           IsBuiltInProperty = true
                       };
        }

        /// <summary>
        /// Same pattern with the IStateID column, converted to an EntityId of IState in
        /// CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStateID")
                       {
                           BuiltInPropertyName = "CurrentStateId",
                           IsBuiltInProperty = true
                       };
        }

        #endregion BuiltIn Properties

        #region Custom Properties

        /// <summary>
        /// Not read from SQL: CreateViewDatas sets it from the IsSource flag of the matching
        /// context element, or to true for the default backlog fallback. IsSelectable is false
        /// here, as on several other computed properties.
        /// </summary>
        private TreeQueryProperty CreateIsSourceBacklogProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName)
                       {
                           BuiltInPropertyName = "IsSourceBacklog",
                           IsBuiltInProperty = true,
                           IsSelectable = false,
                       };
        }

        /// <summary>
        /// Position is the running counter assigned in CreateViewDatas, or the default backlog's
        /// own ElementPosition, never a stored column.
        /// </summary>
        private TreeQueryProperty CreatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(long), viewAttribute.Name, displayName)
                       {
                           BuiltInPropertyName = "Position",
                           IsBuiltInProperty = true,
                           IsSelectable = false
                       };
        }

        /// <summary>
        /// Summed in CreateViewDatas from the Workload or FixedPlannedWorkload of the activities
        /// realizing the package.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(long), viewAttribute.Name, displayName)
                       {
                           BuiltInPropertyName = "PlannedWorkload",
                           IsBuiltInProperty = true,
                           IsSelectable = false
                       };
        }

        /// <summary>
        /// Unlike the planned workload, this property leaves IsSelectable at its default; the value
        /// comes from AccumulatedWorkloadCalculator.
        /// </summary>
        private TreeQueryProperty CreateAccumulatedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(long), viewAttribute.Name, displayName)
                       {
                           BuiltInPropertyName = "AccumulatedWorkload",
                           IsBuiltInProperty = true
                       };
        }

        /// <summary>
        /// Holds EntityIds of variations; GetAssignedVariations fills it for non-source backlogs
        /// and sets it to an empty list for source ones.
        /// </summary>
        private TreeQueryProperty CreateVariationConfigurationsFromHierarchyIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName)
                       {
                           BuiltInPropertyName = "VariationConfigurationFromHierarchyIds",
                           IsBuiltInProperty = true,
                           IsSelectable = false,
                       };
        }

        /// <summary>
        /// Counterpart filled only for source backlogs, from the variation assets of the package
        /// that the backlog resolves to in the hierarchy map.
        /// </summary>
        private TreeQueryProperty CreateVariationAssetFromHierarchyIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName)
                       {
                           BuiltInPropertyName = "VariationAssetFromHierarchyIds",
                           IsBuiltInProperty = true,
                           IsSelectable = false,
                       };
        }

        /// <summary>
        /// Fills both variation id lists on each backlog. packagesPerHierarchy maps a package to
        /// the hierarchical context package it was collected under, or to null when it is a context
        /// element itself, so Value ?? Key picks the package whose variations count. Backlogs whose
        /// package is not a key are left untouched. Each pass keeps its own cache, so assets and
        /// configurations of one package never mix.
        /// </summary>
        private void GetAssignedVariations(RiaSession session, List<RequirementsBacklogPackageViewData> packageBacklogs, IDictionary<IPackage, IPackage> packagesPerHierarchy)
        {

            // Asset cache shared by all source backlogs, so two backlogs under the same hierarchy
            // root read that root's assets only once.
            IDictionary<IPackage, IList<Variation>> collectedVariations = new Dictionary<IPackage, IList<Variation>>();

            foreach (var packageBacklog in packageBacklogs.Where(pb => pb.IsSourceBacklog))
            {
               // Linear search comparing each key's id as text with the view data id;
               // FirstOrDefault on a dictionary yields a default pair with a null Key when nothing
               // matches.
               var keyValuePacket = packagesPerHierarchy.FirstOrDefault(kvp => kvp.Key.Id.ToString() == packageBacklog.Id);

                if (keyValuePacket.Key == null)
                    continue;

                // Example: a child package collected under hierarchical context package R has
                // Value R, so its backlog shows R's variation assets; a context element itself has
                // Value null and uses its own.
                IPackage package = keyValuePacket.Value ?? keyValuePacket.Key;

                packageBacklog.VariationAssetFromHierarchyIds = GetVariationAssets(package, collectedVariations).Select(
                i => EntityService.GetEntityId(session, i)).ToList();

                // Source backlogs carry no configurations; the list is set empty rather than left
                // null.
                packageBacklog.VariationConfigurationFromHierarchyIds = new List<EntityId>();
            }

            IDictionary<IPackage, IList<Variation>> relatedPackagesCollectedVariations = new Dictionary<IPackage, IList<Variation>>();

            // Non-source backlogs get the reverse: no assets, and configurations inherited up the
            // parent chain.
            foreach (var packageBacklog in packageBacklogs.Where(pb=>!pb.IsSourceBacklog))
            {
                var keyValuePacket = packagesPerHierarchy.FirstOrDefault(kvp => kvp.Key.Id.ToString() == packageBacklog.Id);

                if (keyValuePacket.Key == null)
                    continue;

                var package = keyValuePacket.Value ?? keyValuePacket.Key;

                packageBacklog.VariationAssetFromHierarchyIds = new List<EntityId>();

                // The same package is passed as both context and starting point; the context stays
                // the cache key while the starting point moves up through the recursion.
                packageBacklog.VariationConfigurationFromHierarchyIds = GetVariationConfigurations(package,package,relatedPackagesCollectedVariations).Select(
                    i=>EntityService.GetEntityId(session,i)).ToList();
            }
        }

        /// <summary>
        /// Returns the cached list when present; otherwise reads the package's variation assets
        /// once, stores them, including an empty list, and returns them.
        /// </summary>
        private IList<Variation> GetVariationAssets(IPackage package, IDictionary<IPackage, IList<Variation>> collectedVariations)
        {
            IList<Variation> variations;

            if(collectedVariations.TryGetValue(package, out variations))
                return variations;

            variations = package.VariationAssets.Select(va => va.Variation).ToList();
            collectedVariations.Add(package, variations);

            return variations;
        }

        /// <summary>
        /// Walks from currentPackage up through ParentAsPackage until a package has variation
        /// configurations and caches that first non-empty list under contextPackage. Example: P has
        /// none and its parent Q has V1; the call for (P, P) misses the cache, finds P empty,
        /// recurses with (P, Q), finds [V1], stores it under P and returns it. If no ancestor has
        /// any, an empty list comes back and nothing is cached.
        /// </summary>
        private IList<Variation> GetVariationConfigurations(IPackage contextPackage, IPackage currentPackage, IDictionary<IPackage, IList<Variation>> collectedVariations)
        {
            IList<Variation> variations = new List<Variation>();

            // Reached above the topmost package without finding configurations; this ends the
            // recursion with an empty list.
            if (currentPackage == null)
                return variations;

            // On a miss TryGetValue sets variations to null, and the next assignment replaces it.
            if (collectedVariations.TryGetValue(contextPackage, out variations))
                return variations;

            variations = currentPackage.VariationConfigurations.Select(va => va.Variation).ToList();

            // An empty level is not cached; only the first non-empty level found is stored under
            // the context package.
            if(!variations.Any())
                return GetVariationConfigurations(contextPackage, currentPackage.ParentAsPackage, collectedVariations);

            collectedVariations.Add(contextPackage, variations);

            return variations;
        }

        /// <summary>
        /// Listed among the custom properties but is a column value from the IElement base table,
        /// which CreateViewDatas casts straight to DateTime.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp")
            {
                BuiltInPropertyName = "TimeStamp",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Computed in CreateViewDatas from the element context of the package.
        /// </summary>
        private TreeQueryProperty CreateProjectIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(EntityId), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "ProjectId",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Name of that same element context, set next to ProjectId.
        /// </summary>
        private TreeQueryProperty CreateProjectNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName)
            {
                BuiltInPropertyName = "ProjectName",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Set only for backlogs matched to a context element, by querying the views that have the
        /// package as source or target.
        /// </summary>
        private TreeQueryProperty CreateCanNavigateToOtherViewsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(attributeTable, typeof(bool), viewAttribute.Name, displayName)
                       {
                           BuiltInPropertyName = "CanNavigateToOtherViews",
                           IsBuiltInProperty = true,
                           IsSelectable = false,
                       };
        }

        #endregion Custom Properties

        #endregion Query Properties

        #region Query Creation

        /// <summary>
        /// Every query of this service starts on the package table; the revision flag selects
        /// IPackageRevision instead.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_IPackage(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Same entity type name that GetQueryTable_IPackage sets as EntityTypeId on the
        /// non-revision table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage"; }
        }

        /// <summary>
        /// Matches the entity name given to the TreeQueryTable in GetQueryTable_IPackage;
        /// IsManualViewTypeComposition compares against the same string.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "IPackage"; }
        }

        /// <summary>
        /// Adds joins only for the two built-in navigation paths of an element, StereoType to
        /// IStereoType and CurrentState to IState, and both require an IElement base table beneath
        /// the parent table. The new table gets an alias from the tree query and inherits the
        /// parent's revision flag, so revision queries join revision tables. Any other path returns
        /// null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            if ((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "StereoType") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"))
            {
                // Joins the parent's IElement.StereoTypeID to IStereoTypeID of the new stereotype
                // table.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true };
            }
            if ((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "CurrentState") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState"))
            {
                // Joins IElement.CurrentStateID to IStateID; the IState table brings its own
                // IStateElement and IElement base tables.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID") { IsBuiltIn = true };
            }
            return null;
        }

        #endregion Query Creation

        #region Query Execution

        /// <summary>
        /// CreateViewDatas builds one view data of this type for each result row.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(RequirementsBacklogPackageViewData); }
        }

        /// <summary>
        /// Turns SQL result rows into package view data. With no parent row it uses the base query
        /// rows; with one it uses the sub query rows belonging to that parent. Built-in columns and
        /// child collections are filled per row, and the project data follows; settings, positions,
        /// workloads, navigation flags and variations are added only when a customized view type is
        /// given.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDatas = new List<ViewData>();

            IEnumerable<Hashtable> viewDataRows;

            if (parentViewDataResultRow == null)
            {
                // Top-level call, as made by QueryViewData, which passes a null parent row.
                viewDataRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                viewDataRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            if (viewDataRows == null)
            {
                // Null rows end the call with an empty list before any computed values are set.
                return viewDatas;
            }

            foreach (Hashtable viewDataSqlResultRow in viewDataRows)
            {
                // QueryId identifies the customized view type when there is one, else the view
                // type; the source table builds the EntityId from the row at the query's context
                // revision point.
                var viewData = new RequirementsBacklogPackageViewData { QueryId = EntityService.GetEntityId(session, customizedViewType ?? (object)viewType), DataServiceKind = DataServiceKind.TreeQueryService, EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint) };

                // Each built-in value is read through the alias the SQL result assigned to that
                // built-in property name, which is why these keys must match the
                // BuiltInPropertyName values set in the property factories.
                viewData.Name = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.StereoTypeName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
                viewData.CurrentStateIcon = (byte[])viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
                viewData.CurrentStateName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
                viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataSqlResultRow, "StereoTypeId", "IStereoType");
                viewData.CurrentStateId = queryResult.GetResultEntityId(viewDataSqlResultRow, "CurrentStateId", "IState");
                viewData.TimeStamp = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                // Columns other than the built-ins go into AdditionalValues.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);

                // Child collections are built from the sub query results for this row before the
                // view data joins the list.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);

                // An empty lazy collection; LoadViewDataForLazyChildCollections resets it the same
                // way.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                viewDatas.Add(viewData);
            }

            // Without a customized view type there are no stereotypes; otherwise the source and
            // target stereotypes of its root restrict the hierarchical child packages below.
            var stereotype = customizedViewType == null ? null : TreeQueryService.GetRootCustomizedViewType(customizedViewType).SourceContextElementStereoType;
            var targetStereotype = customizedViewType == null ? null : TreeQueryService.GetRootCustomizedViewType(customizedViewType).TargetContextElementStereoType;

            foreach (RequirementsBacklogPackageViewData viewData in viewDatas.OfType<RequirementsBacklogPackageViewData>())
            {
                // Each backlog reloads its package entity to find the element context, whose id
                // and name become ProjectId and ProjectName.
                IPackage contextPackage = EntityService.QueryEntity<IPackage>(session, viewData.EntityId);
                IElement context = contextPackage.GetElementContext();
                
                viewData.ProjectId = EntityService.GetEntityId(session, context);
                viewData.ProjectName = context.Name;
                
                // load available forms for create
                if (customizedViewType != null && !customizedViewType.ContextElements.Any())
                {
                    // Runs only for a customized view with no context elements; when there are
                    // context elements, the loop further down sets the forms of each matched
                    // backlog instead, so the two never overlap.
                    IEnumerable<Form> availableFormsForCreate = this.GetAvailableFormsForCreate(session, contextPackage);
                    viewData.AvailableFormsForCreate = ViewDataServiceFactory.QueryViewDataCollection<RequirementsBacklogAvailableFormViewData>(session, availableFormsForCreate);
                    
                }
            }

            // Without a customized view type the result holds only row values, children and
            // project data; settings, positions, workloads and variations are skipped.
            if (customizedViewType == null)
            {
                return viewDatas;
            }


            // Attaches per-user view settings to each backlog before the context element pass.
            LoadSettings(session, customizedViewType, viewDatas.Cast<RequirementsBacklogPackageViewData>());

            // One calculator serves all packages of this call, including the default backlog
            // below.
            AccumulatedWorkloadCalculator accumulatedWorkloadCalculator = new AccumulatedWorkloadCalculator(session);

            // Maps each collected package to the hierarchical context element it came from, or to
            // null for a context element itself; the first context element to add a package keeps
            // the entry. GetAssignedVariations resolves variations through this map.
            IDictionary<IPackage, IPackage> packagesPerHierarchy = new Dictionary<IPackage, IPackage>();
            // Running position counter, starting at 1 and advanced once for each collected
            // package, whether or not the package has a row.
            long id = 1;

            // Context elements are handled in their ElementPosition order; those without a
            // position get 32767, which places them after any with a smaller position.
            foreach (CustomizedViewTypeContext ce in customizedViewType.ContextElements.OrderBy(ce => ce.ElementPosition == null ? 32767 : ce.ElementPosition.Position))
            {
                List<IPackage> contextPackages = new List<IPackage>();

                IPackage contextElementPackage = ce.ContextElement as IPackage;
                // Context elements whose element context is an Organization are skipped entirely:
                // they add no packages to the map and take no positions.
                if (contextElementPackage.GetElementContext() is Organization)
                {
                    continue;
                }

                // A hierarchical context element contributes the packages WithChildren yields over
                // Packages; otherwise only the element itself is used.
                if (ce.Hierarchical)
                {
                    // collect child packages first
                    IEnumerable<IPackage> contextChildren = contextElementPackage.WithChildren(p => p.Packages);
                    // A source context keeps only packages whose stereotype is the root view's
                    // source stereotype or a sub stereotype of it; a target context filters by the
                    // target stereotype; a null stereotype leaves the packages unfiltered.
                    if (ce.IsSource && (stereotype != null))
                    {
                        contextChildren = contextChildren.Where(child => child.StereoType.IsStereotypeOrSubStereotypeOf(stereotype));
                    }
                    if (!ce.IsSource && (targetStereotype != null))
                    {
                        contextChildren = contextChildren.Where(child => child.StereoType.IsStereotypeOrSubStereotypeOf(targetStereotype));
                    }
                    contextPackages.AddRange(contextChildren);
                    foreach (IPackage contextChild in contextPackages)
                    {
                        if (!packagesPerHierarchy.ContainsKey(contextChild))
                        {
                            // A descendant maps to its hierarchical context element and the
                            // context element itself maps to null, so GetAssignedVariations reads
                            // a descendant's variations from the context element.
                            packagesPerHierarchy.Add(contextChild, (contextChild == contextElementPackage) ? null : contextElementPackage);
                        }
                    }
                }
                else
                {
                    contextPackages.Add(contextElementPackage);
                    if (!packagesPerHierarchy.ContainsKey(contextElementPackage))
                    {
                        // Non-hierarchical elements map to null, so their own variations are used.
                        packagesPerHierarchy.Add(contextElementPackage, null);
                    }
                }

                // Packages are sorted by HierarchicalOwnerId before numbering. Example: two
                // context elements with two and three collected packages give positions 1 to 2 and
                // 3 to 5.
                foreach (IPackage contextPackage in contextPackages.OrderBy(p => p.HierarchicalOwnerId))
                {
                    RequirementsBacklogPackageViewData backlog =
                        viewDatas.FirstOrDefault(vd => vd.EntityId.Id == contextPackage.Id.ToString()) as
                        RequirementsBacklogPackageViewData;

                    // A package with no row in this result still takes a position; e.g. if the
                    // second of three packages has no row, the others get 1 and 3.
                    if(backlog==null)
                    {
                        id++;
                        continue;
                    }

                    // A package collected by several context elements is updated by each of them,
                    // so the last one processed decides IsSourceBacklog, Position and the other
                    // values set below.
                    backlog.IsSourceBacklog = ce.IsSource;

                    backlog.Position = id;

                    // A source backlog can navigate if some view other than the root customized
                    // view has the package as target or as source; a non-source backlog only
                    // checks views that have it as source.
                    if (ce.IsSource)
                    {
                        backlog.CanNavigateToOtherViews = TreeQueryService.QueryAvailableViewsWhereContextIsTarget(session.GetNHibernateSession(), contextPackage).Any(cvt => cvt != TreeQueryService.GetRootCustomizedViewType(customizedViewType)) || TreeQueryService.QueryAvailableViewsWhereContextIsSource(session.GetNHibernateSession(), contextPackage).Any(cvt => cvt != TreeQueryService.GetRootCustomizedViewType(customizedViewType));
                    }
                    else
                    {
                        backlog.CanNavigateToOtherViews = 
                            TreeQueryService.QueryAvailableViewsWhereContextIsSource(session.GetNHibernateSession(), contextPackage).Any(cvt => cvt != TreeQueryService.GetRootCustomizedViewType(customizedViewType));
                    }

                    
                     // Planned workload starts from the activities that realize this package.
                     var activities = contextPackage.ActivityRealizePackageRships.Select(rship => rship.Activity);
                     var hierarchicalOwnerIds = activities.Select(a => a.HierarchicalOwnerId);

                     // Keeps an activity unless its HierarchicalOwnerId starts with a different
                     // owner id from the same set. Example: with owner ids X and X followed by
                     // more characters, only the activity with X is kept, so the sum below counts
                     // the outer activity but not the one nested under it.
                     activities = activities.Where(a => hierarchicalOwnerIds.All(hid=> a.HierarchicalOwnerId == hid || !a.HierarchicalOwnerId.StartsWith(hid)));

                          // Automatically scheduled activities contribute Workload, others
                          // FixedPlannedWorkload.
                          backlog.PlannedWorkload = activities.Sum(a => a.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling
                                                                ? a.Workload
                                                                : a.FixedPlannedWorkload);
                    
                          // Accumulated workload comes from the shared calculator for this
                          // package.
                          backlog.AccumulatedWorkload = accumulatedWorkloadCalculator.CalculateAccumulatedWorkload(session, contextPackage);

                    // This branch runs only when context elements exist, so it never overlaps the
                    // earlier form loading.
                    IEnumerable<Form> availableFormsForCreate = this.GetAvailableFormsForCreate(session, contextPackage);
                    backlog.AvailableFormsForCreate = ViewDataServiceFactory.QueryViewDataCollection<RequirementsBacklogAvailableFormViewData>(session, availableFormsForCreate);

                    backlog.Position = id;
                    id++;
                }
            }


            // Only the package view data; whether any of them is a source backlog decides if the
            // default backlog fallback below is needed.
            var packageBacklogs = viewDatas.OfType<RequirementsBacklogPackageViewData>().ToList();

            // When some context element marked a source backlog, variations are assigned and the
            // fallback is skipped.
            if (packageBacklogs.Any(b=>b.IsSourceBacklog))
            {
                GetAssignedVariations(session,packageBacklogs,packagesPerHierarchy);
                return viewDatas;
            }
                

            // Check for default backlog
            CustomizedViewType rootCustomizedViewType = null;
            // The default backlog is the context element of the customized view that holds this
            // one through a composition; without such a parent, or when it has no context element,
            // the list is returned without variation ids.
            if (customizedViewType.ParentAsCustomizedViewTypeComposition != null)
            {
                rootCustomizedViewType = customizedViewType.ParentAsCustomizedViewTypeComposition.ParentCustomizedViewType;
            }
            if ((rootCustomizedViewType == null) || (rootCustomizedViewType.ContextElement == null))
            {
                return viewDatas;
            }
            // A null id also ends the call before variations are assigned.
            EntityId defaultBacklogEntityId = EntityService.GetEntityId(session, rootCustomizedViewType.ContextElement);
            if (defaultBacklogEntityId == null)
            {
                return viewDatas;
            }
            // Only a default backlog that is among this result's rows is updated.
            RequirementsBacklogPackageViewData defaultBacklog = packageBacklogs.FirstOrDefault(b => b.EntityId.Id == defaultBacklogEntityId.Id);
            if (defaultBacklog != null)
            {
                // set source backlog
                var package = EntityService.QueryEntity<IPackage>(session, defaultBacklogEntityId);
                defaultBacklog.IsSourceBacklog = true;
                // Unlike the counter above, the default backlog takes its package's own
                // ElementPosition, or 32767 when it has none.
                defaultBacklog.Position = package.ElementPosition != null ? package.ElementPosition.Position : 32767;
                // Sums every realizing activity with the same scheduling rule as above, with no
                // filter on nested owner ids.
                defaultBacklog.PlannedWorkload = package.ActivityRealizePackageRships.Sum(rShip => rShip.Activity.SchedulingKind == ActivitySchedulingKind.AutomaticScheduling ? rShip.Activity.Workload : rShip.Activity.FixedPlannedWorkload);
                defaultBacklog.AccumulatedWorkload = accumulatedWorkloadCalculator.CalculateAccumulatedWorkload(session, package);
                // Registered with a null value, so GetAssignedVariations reads this package's own
                // assets now that it is a source backlog.
                if (!packagesPerHierarchy.ContainsKey(package))
                {
                    packagesPerHierarchy.Add(package, null);
                }
            }

            // Runs whether or not a default backlog was found; without one, every matched backlog
            // is non-source and gets configuration ids.
            GetAssignedVariations(session, packageBacklogs, packagesPerHierarchy);

            return viewDatas;
        }

        /// <summary>
        /// Attaches per-user settings to each backlog that is not a revision. Returns without
        /// changes when there is no customized view or the session user cannot be found. The user's
        /// activity backlog item settings are fetched once and passed to every call.
        /// </summary>
        private void LoadSettings(RiaSession session, CustomizedViewType customizedViewType, IEnumerable<RequirementsBacklogPackageViewData> viewDatas)
        {
            if (customizedViewType == null)
            {
                return;
            }
            // The cast requires the session info to be an ObjectifSessionInfo; any other type
            // throws InvalidCastException.
            ObjectifSessionInfo sessionInfo = (ObjectifSessionInfo)session.SessionInfo;
            User user = EntityService.QueryEntity<User>(session, sessionInfo.UserEntityId);
            if (user == null)
            {
                return;
            }
            IList<ActivityBacklogItemSettings> userBacklogItemSettings = user.GetUserActivityBacklogItemSettings(session);
            foreach (var viewData in viewDatas)
            {
                if (viewData.EntityId is RevisionEntityId)
                {
                    continue;
                }
                viewData.ViewSettings = ActivityQuerySettingsService.CreateRequirementBacklogPackageSettings(session, customizedViewType, user, viewData.Id, userBacklogItemSettings);
            }
        }

        /// <summary>
        /// Builds the child collections of one package row. Each tree query child composition is
        /// matched by ChildRoleName to one of five roles; the child view type's service is cast to
        /// the matching concrete type and asked for view data from the sub query rows of this row.
        /// A role with no sub query result leaves its collection unset, and other role names are
        /// ignored.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsBacklogPackageViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    // Don't do anything for non-Treequery view types
                    continue;
                }

                // The customized child view and the query key both depend on the composition, so
                // they are looked up once for each composition.
                CustomizedViewType childCustomizedViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                string queryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);

                if (viewTypeComposition.ChildRoleName == "Requirements")
                {
                    // A missing sub query result leaves Requirements unset.
                    TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
                    if (childQueryResult != null)
                    {
                        // The cast requires the service of the child view type to be a
                        // RequirementsBacklogRequirementViewTreeGridService; any other type throws
                        // InvalidCastException, and the same holds for the casts of the other
                        // roles.
                        List<ViewData> childViewDatas = ((RequirementsBacklogRequirementViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(
                            session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
                        viewData.Requirements = new ViewDataCollection<RequirementsBacklogRequirementViewData>(childViewDatas.Cast<RequirementsBacklogRequirementViewData>().ToList());
                    }
                    continue;
                }

                if (viewTypeComposition.ChildRoleName == "UseCases")
                {
                    TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
                    if (childQueryResult != null)
                    {
                        List<ViewData> childViewDatas = ((RequirementsBacklogUseCaseViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(
                            session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
                        viewData.UseCases = new ViewDataCollection<RequirementsBacklogUseCaseViewData>(childViewDatas.Cast<RequirementsBacklogUseCaseViewData>().ToList());
                    }
                    continue;
                }

                if (viewTypeComposition.ChildRoleName == "RequirementReferences")
                {
                    TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
                    if (childQueryResult != null)
                    {
                        List<ViewData> childViewDatas = ((RequirementsBacklogRequirementReferenceViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(
                            session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
                        viewData.RequirementReferences = new ViewDataCollection<RequirementsBacklogRequirementReferenceViewData>(childViewDatas.Cast<RequirementsBacklogRequirementReferenceViewData>().ToList());
                    }
                    continue;
                }

                if (viewTypeComposition.ChildRoleName == "UseCaseReferences")
                {
                    TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
                    if (childQueryResult != null)
                    {
                        List<ViewData> childViewDatas = ((RequirementsBacklogUseCaseReferenceViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(
                            session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
                        viewData.UseCaseReferences = new ViewDataCollection<RequirementsBacklogUseCaseReferenceViewData>(childViewDatas.Cast<RequirementsBacklogUseCaseReferenceViewData>().ToList());
                    }
                    continue;
                }

                if (viewTypeComposition.ChildRoleName == "Activities")
                {
                    TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
                    if (childQueryResult != null)
                    {
                        List<ViewData> childViewDatas = ((RequirementsBacklogActivityViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(
                            session, childViewType, childCustomizedViewType, queryKey, childQueryResult, viewDataSqlResultRow);
                        viewData.Activities = new ViewDataCollection<RequirementsBacklogActivityViewData>(childViewDatas.Cast<RequirementsBacklogActivityViewData>().ToList());
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// Lists the forms offered for creating items in a package. Outside a project the list is
        /// empty; otherwise the forms available for requirements and use cases in that project are
        /// kept only if their context stereotype is Requirement, UseCase or a sub stereotype of
        /// either.
        /// </summary>
        private IEnumerable<Form> GetAvailableFormsForCreate(RiaSession session, IPackage contextPackage)
        {
            Project project = contextPackage.GetElementContext(session) as Project;
            if (project == null)
            {
                return Enumerable.Empty<Form>();
            }
            IEnumerable<Form> formsConformingToServiceOffering = EntityQueryService.GetAvailableCreateFormsForContext(session, contextPackage, project, new[] { typeof(Requirement), typeof(IUseCase) });
            string[] allowedStereoTypesForCreate = new string[] { "Requirement", "UseCase" };
            // Deferred Where; the stereotype test runs only when the result is enumerated.
            var availableForms = formsConformingToServiceOffering.Where(
                form => allowedStereoTypesForCreate.Any(allowedStereoType => form.ContextStereoType.IsStereotypeOrSubStereotypeOf(allowedStereoType)));

            return availableForms;
        }

        /// <summary>
        /// Runs the base query, the sub queries and the manual composition sub queries before
        /// CreateViewDatas reads their results, then builds top-level view data with a null parent
        /// row so the base result rows are used.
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
        /// Marks a backlog's lazy children as loaded and resets AdditionalChildRows to an empty
        /// collection; no child rows are loaded here.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsBacklogPackageViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Recurses through child collections already built by CreateViewDatas. With no request the
        /// whole tree is walked and depth 0 stops it; with a request, DontRefresh stops it and only
        /// children the request names are visited. Children are loaded by the service of their
        /// child view type with depth reduced by one.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var requirementsBacklogPackageViewData = viewData as RequirementsBacklogPackageViewData;
            if (requirementsBacklogPackageViewData == null)
            {
                // Any other view data type is rejected before any work is done.
                throw new ArgumentException("view data must be of type RequirementsBacklogPackageViewData", "viewData");
            }

            if (subTreeRequest == null)
            {
                // Depth 0 with no request returns before the lazy flag is set.
                if (depth == 0)
                {
                    return;
                }
                this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsBacklogPackageViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // Lazy children are reset and flagged only when the request reports them as
                // loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    this.LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementsBacklogPackageViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    // Don't do anything for non-Treequery view types
                    continue;
                }

                CustomizedViewType customizedChildView = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                TreeGridServiceBase treeGridService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);

                IEnumerable<ViewData> childViewDatas = null;

                // Picks the collection for the composition's role; an unknown role or an unset
                // collection leaves childViewDatas null, and the composition is skipped.
                if (viewTypeComposition.ChildRoleName == "Requirements")
                {
                    if (requirementsBacklogPackageViewData.Requirements != null)
                    {
                        childViewDatas = requirementsBacklogPackageViewData.Requirements.Items;
                    }
                }
                if (viewTypeComposition.ChildRoleName == "UseCases")
                {
                    if (requirementsBacklogPackageViewData.UseCases != null)
                    {
                        childViewDatas = requirementsBacklogPackageViewData.UseCases.Items;
                    }
                }
                if (viewTypeComposition.ChildRoleName == "RequirementReferences")
                {
                    if (requirementsBacklogPackageViewData.RequirementReferences != null)
                    {
                        childViewDatas = requirementsBacklogPackageViewData.RequirementReferences.Items;
                    }
                }
                if (viewTypeComposition.ChildRoleName == "UseCaseReferences")
                {
                    if (requirementsBacklogPackageViewData.UseCaseReferences != null)
                    {
                        childViewDatas = requirementsBacklogPackageViewData.UseCaseReferences.Items;
                    }
                }
                if (viewTypeComposition.ChildRoleName == "Activities")
                {
                    if (requirementsBacklogPackageViewData.Activities != null)
                    {
                        childViewDatas = requirementsBacklogPackageViewData.Activities.Items;
                    }
                }

                if (childViewDatas != null)
                {
                    foreach (ViewData childViewData in childViewDatas)
                    {
                        // Without a request every child is walked one level shallower; e.g. depth
                        // 2 here loads the children with depth 1 and their children with depth 0.
                        if (subTreeRequest == null)
                        {
                            treeGridService.LoadSubTree(session, customizedChildView, childViewType, childViewData, null, depth - 1, filters);
                            continue;
                        }
                        SubTreeRequest subTreeSubRequest;
                        // With a request, children whose ViewDataId it does not name are not
                        // visited.
                        if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeSubRequest))
                        {
                            treeGridService.LoadSubTree(session, customizedChildView, childViewType, childViewData, subTreeSubRequest, depth - 1, filters);
                        }
                    }
                }
            }
            // The null-conditional access covers view data whose AdditionalChildRows is unset.
            IEnumerable<ViewData> childViewDatasForViewTypeExtensions = requirementsBacklogPackageViewData.AdditionalChildRows?.Items;
            if (childViewDatasForViewTypeExtensions != null)
            {
                this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, childViewDatasForViewTypeExtensions, subTreeRequest, depth - 1, filters);
            }
        }

        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
        }

        /// <summary>
        /// No composition of this service is treated as lazily loaded.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }
        #endregion Query Execution

        #region Manual ViewTypeCompositions of ViewTypes that use this Query Service

        /// <summary>
        /// Three parent view type and role pairs allow this service as the source of a manual
        /// composition: RequirementsBacklogs under the backlog and backlog scheduling views, and
        /// DomainBacklogs under the domain backlog view.
        /// </summary>
        public override bool ManualViewTypeCompositionCanBeSource(ViewTypeComposition viewTypeComposition)
        {
            if ((viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogViewData") && (viewTypeComposition.ChildRoleName == "RequirementsBacklogs")) {
                return true; }

            if ((viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogSchedulingViewData") && (viewTypeComposition.ChildRoleName == "RequirementsBacklogs"))
            {
                return true;
            }

            if ((viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DomainBacklogViewData") && (viewTypeComposition.ChildRoleName == "DomainBacklogs"))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stricter than the source check: the scheduling and domain backlog pairs are accepted as
        /// source only.
        /// </summary>
        public override bool ManualViewTypeCompositionCanBeTarget(ViewTypeComposition viewTypeComposition)
        {
            // Only "RequirementsBacklogs" of "RequirementsBacklogViewData" as manual ViewTypeCompositions here
            if ((viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogViewData") && (viewTypeComposition.ChildRoleName == "RequirementsBacklogs")) {
                return true; }

            return false;
        }

        /// <summary>
        /// Same three pairs as the source check, and the parent query must also start on the
        /// IPackage table, the SourceEntityTableName of this service.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            if ((parentQuery.SourceTable.EntityName == "IPackage") &&
                (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogViewData") &&
                (viewTypeComposition.ChildRoleName == "RequirementsBacklogs"))
            {
                return true;
            }

            if ((parentQuery.SourceTable.EntityName == "IPackage") &&
             (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogSchedulingViewData") &&
             (viewTypeComposition.ChildRoleName == "RequirementsBacklogs"))
            {
                return true;
            }

            if ((parentQuery.SourceTable.EntityName == "IPackage") &&
             (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.DomainBacklogViewData") &&
             (viewTypeComposition.ChildRoleName == "DomainBacklogs"))
            {
                return true;
            }
            return false;
        }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        #endregion Manual ViewTypeCompositions of ViewTypes that use this Query Service

        #region Tree Grid

        /// <summary>
        /// This service builds no tree grid of its own and returns null.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        #endregion Tree Grid

            #region Helpers to create query meta data

        /// <summary>
        /// Builds the package table or its revision table with IElement as base table under the
        /// alias plus "_IElement", e.g. alias "p" gives base alias "p_IElement". Revision tables
        /// key rows by revision id and carry the entity id and revision point in separate fields;
        /// live tables use one id field for both.
        /// </summary>
        public TreeQueryTable GetQueryTable_IPackage(string tableAlias, bool getRevisionTable)
        {
            var TableIPackage = new TreeQueryTable(getRevisionTable ? (@"IPackageRevision") : (@"IPackage"), @"IPackage", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                TableIPackage.TableIdentifierField = "IPackageRevisionID";
                TableIPackage.EntityIdentifierField = "IPackageID";
                TableIPackage.RevisionPointIdentifierField = "IPackageRevisionPointID";
                TableIPackage.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IPackageRevision";
                TableIPackage.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                TableIPackage.TableIdentifierField = "IPackageID";
                TableIPackage.EntityIdentifierField = TableIPackage.TableIdentifierField;
                TableIPackage.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
                TableIPackage.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            TableIPackage.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return TableIPackage;
        }

        /// <summary>
        /// The IElement table carries the hierarchy path, the version and the stereotype field used
        /// for user-defined properties; only its revision variant adds revision kind and deleted
        /// stub fields, and it has no base table of its own.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            var TableIElement = new TreeQueryTable(getRevisionTable ? (@"IElementRevision") : (@"IElement"), @"IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                TableIElement.TableIdentifierField = "IElementRevisionID";
                TableIElement.EntityIdentifierField = "IElementID";
                TableIElement.RevisionPointIdentifierField = "IElementRevisionPointID";
                TableIElement.RevisionKindField = "RevisionKind";
                TableIElement.DeletedRevisionStubField = "DeletedRevisionStub";
                TableIElement.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                TableIElement.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                TableIElement.VersionField = "Version";
            }
            else
            {
                TableIElement.TableIdentifierField = "IElementID";
                TableIElement.EntityIdentifierField = TableIElement.TableIdentifierField;
                TableIElement.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                TableIElement.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                TableIElement.VersionField = "Version";
            }
            TableIElement.HierarchyIdPathField = "HierarchicalOwnerId";
            TableIElement.IsElementUserdefinedPropertiesOwner = true;
            TableIElement.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return TableIElement;
        }

        /// <summary>
        /// Stereotype table without a base table; its revision variant sets the same revision kind,
        /// deleted stub and version fields as IElement.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            var TableIStereoType = new TreeQueryTable(getRevisionTable ? (@"IStereoTypeRevision") : (@"IStereoType"), @"IStereoType", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                TableIStereoType.TableIdentifierField = "IStereoTypeRevisionID";
                TableIStereoType.EntityIdentifierField = "IStereoTypeID";
                TableIStereoType.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                TableIStereoType.RevisionKindField = "RevisionKind";
                TableIStereoType.DeletedRevisionStubField = "DeletedRevisionStub";
                TableIStereoType.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                TableIStereoType.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                TableIStereoType.VersionField = "Version";
            }
            else
            {
                TableIStereoType.TableIdentifierField = "IStereoTypeID";
                TableIStereoType.EntityIdentifierField = TableIStereoType.TableIdentifierField;
                TableIStereoType.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                TableIStereoType.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                TableIStereoType.VersionField = "Version";
            }
            return TableIStereoType;
        }

        /// <summary>
        /// State table chained to IStateElement and then IElement, e.g. alias "s" yields
        /// "s_IStateElement" and "s_IStateElement_IElement", the table that holds the current-state
        /// name column.
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            var TableIState = new TreeQueryTable(getRevisionTable ? (@"IStateRevision") : (@"IState"), @"IState", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                TableIState.TableIdentifierField = "IStateRevisionID";
                TableIState.EntityIdentifierField = "IStateID";
                TableIState.RevisionPointIdentifierField = "IStateRevisionPointID";
                TableIState.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                TableIState.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                TableIState.TableIdentifierField = "IStateID";
                TableIState.EntityIdentifierField = TableIState.TableIdentifierField;
                TableIState.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                TableIState.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            TableIState.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
            return TableIState;
        }

        /// <summary>
        /// Middle link of the state chain; like IPackage and IState, its revision variant names
        /// IElementRevision as super type and leaves revision kind fields to the IElement base.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            var TableIStateElement = new TreeQueryTable(getRevisionTable ? (@"IStateElementRevision") : (@"IStateElement"), @"IStateElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                TableIStateElement.TableIdentifierField = "IStateElementRevisionID";
                TableIStateElement.EntityIdentifierField = "IStateElementID";
                TableIStateElement.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                TableIStateElement.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                TableIStateElement.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                TableIStateElement.TableIdentifierField = "IStateElementID";
                TableIStateElement.EntityIdentifierField = TableIStateElement.TableIdentifierField;
                TableIStateElement.EntityTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                TableIStateElement.EntitySuperTypeId = @"Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            TableIStateElement.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return TableIStateElement;
        }

        #endregion Helpers to create query meta data
    }
}
