/*
 * Builds backlog grid rows for use case references, which are dependency records stored in
 * IDomainDependency on top of IDependsRelationship and IElement. The Create...Property methods map
 * each view attribute name to a column of the right table in that chain, or of a joined use case,
 * stereotype, state or rank table. The joins are supplied by CreateQueryJoinForViewTypePath.
 * QueryViewData runs the SQL base query and its sub-queries, then CreateViewDatas turns every
 * result row into a RequirementsBacklogUseCaseReferenceViewData. It reads those rows through the
 * BuiltInPropertyName aliases set by the Create...Property methods, so the two sets of names must
 * stay identical. After the rows exist, it runs batched extra queries to attach derived
 * requirement ids, variation asset ids and the stereotype hierarchy, none of which come from the
 * main query.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.EntityComponent.EntityRevisionExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices.Utils;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementServices;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using TreeQueryMetaData = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Tree-grid query service whose source entity is UseCaseReference. Every table, column, entity
    /// and subtype name it uses is a literal string that has to match the database schema and the
    /// entity type names exactly.
    /// </summary>
    public class RequirementsBacklogUseCaseReferenceViewTreeGridService : TreeGridServiceBase
    {
        #region property generation

        /// <summary>
        /// StereoTypeHierarchy is a custom property with IsSelectable false, so no SQL column is
        /// selected for it. CreateViewDatas fills the value afterwards, from the global stereotype
        /// of UseCaseReference.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable, 
                                                       typeof(string), 
                                                       viewAttribute.Name, 
                                                       displayName)
                {
                    BuiltInPropertyName = "StereoTypeHierarchy",
                    IsBuiltInProperty = true,
                    IsSelectable = false
                };
            return property;
        }

        /// <summary>
        /// Reads the Identifier column from attributeTable itself, not from its IElement base
        /// table. CreateViewDatas casts this value straight to string, so a database null stays
        /// null.
        /// </summary>
        private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(string),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "Identifier")
            {
                BuiltInPropertyName = "Identifier",
                IsBuiltInProperty = true

            };
            return property;
        }
        /// <summary>
        /// PlannedWorkload is declared as long. CreateViewDatas turns a null, or any value that is
        /// not a boxed long, into 0.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(long),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "PlannedWorkload")
            {
                BuiltInPropertyName = "PlannedWorkload",
                IsBuiltInProperty = true

            };
            return property;
        }

        /// <summary>
        /// Name lives on the element base row, so the column is taken from the IElement table found
        /// through attributeTable.BaseTableByEntityName instead of from attributeTable. For the
        /// source table, that is the IElement table at the end of the IDomainDependency,
        /// IDependsRelationship, IElement chain.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                                                            typeof(string),
                                                            viewAttribute.Name,
                                                            displayName,
                                                            "Name")
                                 {
                                     BuiltInPropertyName = "Name",
                                     IsBuiltInProperty = true
                                 };
            return property;
        }

        /// <summary>
        /// Unlike Name, this reads the Name column directly from attributeTable.
        /// GetQueryTable_IStereoType gives the stereotype table no base table, so the column has to
        /// exist on the IStereoType table reached through the StereoType join.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(string),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "Name")
            {
                BuiltInPropertyName = "StereoTypeName",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// The state icon is read as raw bytes from the Icon column and marked with
        /// ByteArrayFormat.Image. CreateViewDatas casts the stored value straight to byte[].
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                            typeof(byte[]),
                                                            viewAttribute.Name,
                                                            displayName,
                                                            "Icon")
            {
                ByteArrayFormat = ByteArrayFormat.Image, BuiltInPropertyName = "CurrentStateIcon", IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Position of the current state, read as long. CreateViewDatas maps null to 0.
        /// </summary>
        private TreeQueryProperty CreateCurrentStatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(long),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "Position")
            {
                BuiltInPropertyName = "CurrentStatePosition",
                IsBuiltInProperty = true

            };
            return property;
        }

        /// <summary>
        /// The state table chain is IState, then IStateElement, then IElement. The name is found on
        /// the state's IElement base row, which is why BaseTableByEntityName is used here while
        /// StereoTypeName reads its own table.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                                                       typeof(string),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "Name")
            {
                BuiltInPropertyName = "CurrentStateName",
                IsBuiltInProperty = true

            };
            return property;
        }

        /// <summary>
        /// The raw key column IUseCaseID is selected here. CreateViewDatas reads it back through
        /// GetResultEntityId with entity name IUseCase rather than as a bare long.
        /// </summary>
        private TreeQueryProperty CreateUseCaseIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(long),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "IUseCaseID")
            {
                BuiltInPropertyName = "UseCaseId",
                IsBuiltInProperty = true

            };
            return property;
        }

        /// <summary>
        /// Selects IStereoTypeID. CreateViewDatas resolves it through GetResultEntityId with entity
        /// name IStereoType.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(long),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "IStereoTypeID")
            {
                BuiltInPropertyName = "StereoTypeId",
                IsBuiltInProperty = true

            };
            return property;
        }

        /// <summary>
        /// Selects IStateID. CreateViewDatas resolves it through GetResultEntityId with entity name
        /// IState.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(long),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "IStateID")
            {
                BuiltInPropertyName = "CurrentStateId",
                IsBuiltInProperty = true

            };
            return property;
        }
        #endregion
        /// <summary>
        /// Tells the framework which view data class the rows produced by CreateViewDatas belong
        /// to.
        /// </summary>
        public override Type ViewDataType
        {
            get { return typeof(RequirementsBacklogUseCaseReferenceViewData); }
        }

        /// <summary>
        /// The source table is the UseCaseReference chain; getRevisionTable chooses between the
        /// current tables and the ...Revision tables.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_UseCaseReference(aliasName, getRevisionTable);
        }

        public override string SourceEntityFullName => "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";

        public override string SourceEntityTableName => "IDomainDependency";

        /// <summary>
        /// Supplies the four built-in joins this view needs. Each one is picked only when the
        /// parent table chain contains the named entity, and the navigation property and target
        /// type name both match exactly. Otherwise the method returns null. Each join passes the
        /// parent's IsRevisionTable flag on to the target table, so a revision query joins revision
        /// tables throughout. Each joined table gets a fresh alias from treeQuery.CreateTableAlias,
        /// so repeated joins to the same entity do not clash.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQueryMetaData.TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // The use case join needs an IDependsRelationship table in the parent chain, because
            // the referenced use case is that relationship's server element.
            if (parentTable.BaseTableByEntityName("IDependsRelationship") != null && viewTypePath.NavigationProperty == "UseCase" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase")
            {
                // Joins IDependsRelationship.ServerElementID to IElementID on the use case's
                // IElement base table. For example, a reference row with ServerElementID 42 joins
                // the use case whose element id is 42.
                return new TreeQueryJoin(viewTypeNavigationPath,
                                                parentTable,
                                                "IDependsRelationship",
                                                "ServerElementID",
                                                GetQueryTable_IUseCase(treeQuery.CreateTableAlias("IUseCase"), parentTable.IsRevisionTable),
                                                "IElement",
                                                "IElementID")
                {
                    IsBuiltIn = true
                };
            }
            // The stereotype join needs an IElement base: IElement.StereoTypeID is matched against
            // IStereoTypeID. Where the use case join names IElement, this passes null, and
            // IStereoTypeID is a column of the IStereoType table itself.
            if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
            {
                return new TreeQueryJoin(viewTypeNavigationPath,
                                                parentTable,
                                                "IElement",
                                                "StereoTypeID",
                                                GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable),
                                                null,
                                                "IStereoTypeID")
                {
                    IsBuiltIn = true
                };
            }
            // Links the element's CurrentStateID to IStateID on the joined state table, which in
            // turn brings in IStateElement and IElement for the state's name.
            if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
            {
                return new TreeQueryJoin(viewTypeNavigationPath,
                                                parentTable,
                                                "IElement",
                                                "CurrentStateID",
                                                GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable),
                                                null,
                                                "IStateID")
                {
                    IsBuiltIn = true
                };
            }
            // This join runs the other way from the others: the rank row points at the element.
            // IElement.IElementID is matched against ElementRank.ElementID, so an element with no
            // rank row yields no rank columns.
            if (parentTable.BaseTableByEntityName("IElement") != null && viewTypePath.NavigationProperty == "ElementRank" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank")
            {
                return new TreeQueryJoin(viewTypeNavigationPath,
                                                parentTable,
                                                "IElement",
                                                "IElementID",
                                                GetQueryTable_ElementRank(treeQuery.CreateTableAlias("ElementRank"), parentTable.IsRevisionTable),
                                                null,
                                                "ElementID")
                {
                    IsBuiltIn = true
                };
            }
            // Any other navigation path gets no built-in join from this service.
            return null;
        }

        /// <summary>
        /// Dispatches on the exact view attribute name to the matching Create...Property method.
        /// Several attribute names contain a space, while the BuiltInPropertyName each method sets
        /// does not. For example, "StereoType Name" yields the alias key "StereoTypeName" that
        /// CreateViewDatas reads.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized attribute overrides the caption; without one, the attribute's own name
            // is shown.
            var displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            
            if (viewAttribute.Name == "Identifier")
            { return CreateIdentifierProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "PlannedWorkload")
            { return CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName); }
            
            if (viewAttribute.Name == "Name")
            { return CreateNameProperty(attributeTable, viewAttribute, displayName); }

            // The spaced attribute names come in pairs with one of the joins, for example
            // StereoType with Name, or CurrentState with Icon, Position, Name and Id.
            if (viewAttribute.Name == "StereoType Name")
            { return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName); }
            
            if (viewAttribute.Name == "CurrentState Icon")
            { return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "CurrentState Position")
            { return CreateCurrentStatePositionProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "CurrentState Name")
            { return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "UseCase Id")
            { return CreateUseCaseIdProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "StereoType Id")
            { return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "CurrentState Id")
            { return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "StereoTypeHierarchy")
            { return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName); }

            // DerivedRequirementIds and VariationAssetIds, like StereoTypeHierarchy, are custom
            // non-selectable properties. CreateViewDatas fills them after the SQL rows are read.
            if (viewAttribute.Name == "DerivedRequirementIds")
            { return CreateDerivedRequirementIdsProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "RelativeRank")
            { return CreateRelativeRankProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "ElementRank Id")
            { return CreateElementRankIdProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "IsFixed")
            { return CreateIsFixedProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "VariationAssetIds")
            { return CreateVariationAssetIdsProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "TimeStamp")
            { return CreateTimeStampProperty(attributeTable, viewAttribute, displayName); }

            if (viewAttribute.Name == "UseCase TimeStamp")
            { return CreateUseCaseTimeStampProperty(attributeTable, viewAttribute, displayName); }

            // Any attribute name not listed above ends the query-building step with this
            // exception.
            throw new Exception("Invalid property name");
        }
        /// <summary>
        /// Turns SQL result rows into view data. With a null parent row it reads the base query
        /// rows. With a parent row it reads only that parent's rows from the sub-query named by
        /// queryKey. A second phase then fills the list-valued and hierarchy fields, using one set
        /// of extra queries shared by all rows instead of one query per row.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
        {
            var result = new List<ViewData>();

            IEnumerable<System.Collections.Hashtable> sqlQueryResultRows;

            if (parentViewDataResultRow == null)
            {
                sqlQueryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                sqlQueryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // If there are no rows for this query or parent, the method returns an empty list and
            // skips the batched queries.
            if (sqlQueryResultRows == null)
            {
                return result;
            }

            foreach (System.Collections.Hashtable viewDataSqlResultRow in sqlQueryResultRows)
            {
                // The object cast lets ?? choose between the two unrelated view type classes, so
                // the customized view type's id is used whenever one is supplied.
                var viewData = new RequirementsBacklogUseCaseReferenceViewData
                                   {
                                       QueryId = EntityService.GetEntityId(session, (object)customizedViewType ?? viewType),
                                       DataServiceKind = DataServiceKind.TreeQueryService,
                                       EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint),
                                       Identifier = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Identifier"]]
                                   };
                // "as long?" gives null both for a database null and for a value boxed as another
                // numeric type. Either case becomes 0 instead of throwing.
                viewData.PlannedWorkload = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["PlannedWorkload"]] as long?) ?? 0;
                // Plain casts: a null string or icon stays null, but a value of another type
                // throws InvalidCastException.
                viewData.Name = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.StereoTypeName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
                viewData.CurrentStateIcon = (byte[])viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
                viewData.CurrentStatePosition = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStatePosition"]] as long?) ?? 0;
                viewData.CurrentStateName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
                // The three id columns are turned into EntityId values through GetResultEntityId,
                // which takes the built-in property name and the entity it refers to.
                viewData.UseCaseId = queryResult.GetResultEntityId(viewDataSqlResultRow, "UseCaseId", "IUseCase");
                viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataSqlResultRow, "StereoTypeId", "IStereoType");
                viewData.CurrentStateId = queryResult.GetResultEntityId(viewDataSqlResultRow, "CurrentStateId", "IState");
                viewData.RelativeRank = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["RelativeRank"]] as long?) ?? 0;
                viewData.ElementRankId = queryResult.GetResultEntityId(viewDataSqlResultRow, "ElementRankId", "ElementRank");
                // A missing IsFixed value reads as false.
                viewData.IsFixed = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["IsFixed"]] as bool?) ?? false;
                // This non-nullable cast requires a TimeStamp value in every row. Unboxing a null
                // to DateTime throws.
                viewData.TimeStamp = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                // A null use case timestamp becomes default(DateTime), which is DateTime.MinValue.
                viewData.UseCaseTimeStamp = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["UseCaseTimeStamp"]] as DateTime?) ?? default(DateTime);
                // Values of extra, non-built-in columns are attached as they are.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);
                result.Add(viewData);
                
            }

            // The follow-up queries run only when at least one row was built.
            if (result.Any())
            {
                // Gathers the use case id of every row, in row order, as the keys for the derived
                // requirement and variation asset lookups.
                List<string> useCaseIds = result.OfType<RequirementsBacklogUseCaseReferenceViewData>()
                    .Select(vd => vd.UseCaseId.Id)
                    .ToList();
                // Splits the ids into comma-separated batches of at most 1000, so each SQL IN list
                // stays bounded. For example, 2500 ids give batches of 1000, 1000 and 500.
                Queue<string> batchOfIds = new Queue<string>();
                while (useCaseIds.Count > 0)
                {
                    // Math.Min lets the last, shorter batch take whatever is left. Removing the
                    // taken range each time is what ends the loop.
                    var batchOfIdsCount = Math.Min(1000, useCaseIds.Count);
                    batchOfIds.Enqueue(string.Join(", ", useCaseIds.GetRange(0, batchOfIdsCount)));
                    useCaseIds.RemoveRange(0, batchOfIdsCount);
                }

                // Rows from every batch are collected here, so the per-item loop below can match
                // against all of them together.
                List<Hashtable> variationAssetsHashtable = new List<Hashtable>();
                List<Hashtable> derivedReqHashTable = new List<Hashtable>();

                foreach (var batchOfId in batchOfIds)
                {
                    // Selects the client and server element ids of IDependsRelationship rows whose
                    // dependency subtype is UseCaseDerivedReqRshp and whose server element is one
                    // of this batch's use cases.
                    string queryUseCaseDerivedReqRshpDomainDependency =
                   "SELECT ClientElementID, ServerElementID, SubtypeName FROM IDomainDependency INNER JOIN " +
                   "IDependsRelationship ON IDomainDependencyID = IDependsRelationshipID and (SubtypeName = " +
                   "'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp') " +
                   "WHERE ServerElementID in (:serverElementIds);";
                    // The batch string is split back on ", " into separate values for the IN
                    // parameter list. AliasToEntityMapResultTransformer returns each row as a map
                    // keyed by column name, and Cast<Hashtable> requires every row to be a
                    // Hashtable.
                    var queryUseCaseDerivedReqRshp = session.GetNHibernateSession().CreateSQLQuery(queryUseCaseDerivedReqRshpDomainDependency)
                                                            .SetParameterList("serverElementIds", batchOfId.Split(new[] { ", " }, StringSplitOptions.RemoveEmptyEntries))
                                                            .SetResultTransformer(new AliasToEntityMapResultTransformer())
                                                            .List().Cast<Hashtable>();

                    // Variation assets are fetched through BacklogSqlQueries with the same
                    // comma-joined batch string that the derived requirement query used.
                    variationAssetsHashtable.AddRange(BacklogSqlQueries.GetVariationAssets(session, batchOfId));
                    // Keeps only rows whose SubtypeName is exactly the full type name of
                    // UseCaseDerivedReqRshp, matching what the SQL condition asks for.
                    derivedReqHashTable.AddRange(queryUseCaseDerivedReqRshp.Where(item => item["SubtypeName"].ToString() == typeof(UseCaseDerivedReqRshp).FullName).ToList());
                }
                
                // The hierarchy string is computed once, from the global stereotype of
                // UseCaseReference, and shared by every row. It does not depend on each row's own
                // StereoTypeId.
                var useCaseStereoTypeHierarchyString = session.GetGlobalStereoTypeByType(typeof(UseCaseReference))
                                                              .GetStereoTypeHierarchy(session);
                // Each row gets a new DerivedRequirementIds list, so no list is shared between
                // rows.
                foreach (var item in result.OfType<RequirementsBacklogUseCaseReferenceViewData>())
                {
                    if (item != null)
                    {
                        item.StereoTypeHierarchy = useCaseStereoTypeHierarchyString;
                        item.DerivedRequirementIds = new List<EntityId>();
                        // Looks up the collected relationship rows by this row's use case id:
                        // ServerElementID is the column to match and ClientElementID the column to
                        // return, with the resulting ids typed as Requirement.
                        item.DerivedRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(item.UseCaseId.Id, derivedReqHashTable, "ServerElementID", "ClientElementID",
                                                                                     typeof(Requirement)));
                        
                        // Picks this use case's variation assets out of the rows gathered over all
                        // batches, as Variation entity ids.
                        item.VariationAssetIds = BacklogSqlQueries.GetVariationAssetIds<Variation>(
                            session, item.UseCaseId.Id, variationAssetsHashtable);
                    }
                }
            }

            return result;
        }

        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsBacklogUseCaseReferenceViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                if (TreeQueryViewType.IsTreeQueryViewType(viewComposition.ChildViewType))
                {
                    base.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);

                    string subQueryKey = GetQueryKey(queryResult.TreeQuery, viewComposition);
                }
            }
        }

        /// <summary>
        /// The steps must run in this order. The base query runs first, so sub-queries and manual
        /// composition sub-queries have parent results to attach to. CreateViewDatas then reads the
        /// finished result with a null parent row, so it builds the top-level rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQueryMetaData.TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var sqlService = new TreeQuerySqlService(session, query);
            sqlService.ExecuteSqlBaseQuery(queryContext);
            sqlService.ExecuteSqlSubQueries();

            ExecuteSqlManualViewCompositionSubQueries(session, sqlService, query, queryContext, viewType, customizedViewType);

            return CreateViewDatas(session, viewType, customizedViewType, query.Key, sqlService.Result, null);
        }

        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsBacklogUseCaseReferenceViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                
            }

            // Resets the extra child rows to a fresh lazy collection, replacing any earlier one,
            // and marks the lazy children as loaded.
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0L);

            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Refreshes one row's subtree. A request that is null, or one without DontRefresh, leads
        /// to the view type extensions being loaded one level deeper. Depth drops by one per level.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            // Only this service's own view data type is accepted; any other type throws
            // ArgumentException before anything is loaded.
            var requirementViewData = viewData as RequirementsBacklogUseCaseReferenceViewData;
            if (requirementViewData == null)
            {
                throw new ArgumentException("view data must be of type RequirementsBacklogUseCaseReferenceViewData", "viewData");
            }

            // With no sub-tree request, depth alone decides. At depth 0 nothing is loaded;
            // otherwise the lazy children are (re)loaded.
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh ends the call before the lazy children or the extensions are
                // touched.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                // With an explicit request, the lazy children are reloaded only when the request
                // says they were loaded before.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, requirementViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewComposition.ChildViewType;
                if (TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                    var queryService = GetTreeGridQueryService(session, viewComposition.ChildViewType);

                    IEnumerable<ViewData> childViewDatas = null;
                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            if (subTreeRequest == null)
                            {
                                queryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else
                            {
                                SubTreeRequest subTreeSubRequest;
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out subTreeSubRequest))
                                {
                                    queryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, subTreeSubRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }

            // Extension rows are loaded one level below this row, using the same request and
            // filters.
            if (requirementViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType,
                    requirementViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Only for a UseCaseReference query placed under a package in the backlog package view: it
        /// ties each child row to its parent package. The parent package's identifier table, result
        /// alias and field become the context identifiers. This query's owner column becomes the
        /// value they are compared against.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, TreeQueryMetaData.TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogPackageViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;

                // OwnerID is read from the IElement base of this query's source table and hidden
                // from the grid. Its only role is to serve as the context property added below.
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID")
                    {IsHidden = true};

                thisQuery.TreeQueryProperties.Add(contextProperty);

                thisQuery.ContextProperty = contextProperty;
            }
        }

        /// <summary>
        /// Child compositions of this view are never treated as lazy or as manual compositions, and
        /// never use hierarchical ids for their relationships.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        { return false; }

        public override bool IsManualViewTypeComposition(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        { return false; }

        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQueryMetaData.TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// Builds the source table chain: IDomainDependency with base IDependsRelationship, which
        /// in turn has base IElement. Each base alias is derived from the one above it. For
        /// example, alias "t" gives "t_IDependsRelationship" and then
        /// "t_IDependsRelationship_IElement", so two source tables with different aliases never
        /// share base aliases.
        /// </summary>
        public TreeQueryTable GetQueryTable_UseCaseReference(string tableAlias, bool getRevisionTable)
        {

            // The physical table changes to the ...Revision table for revision queries, while the
            // entity name stays IDomainDependency. BaseTableByEntityName lookups depend on that
            // entity name.
            var result = new TreeQueryTable(getRevisionTable ? "IDomainDependencyRevision" : "IDomainDependency", "IDomainDependency", tableAlias, getRevisionTable);

            // In a revision table, the row key and the entity key are different columns.
            // RevisionPointIdentifierField names the column that says which revision point the row
            // belongs to.
            if (getRevisionTable)
            {
                result.TableIdentifierField = "IDomainDependencyRevisionID";
                result.EntityIdentifierField = "IDomainDependencyID";
                result.RevisionPointIdentifierField = "IDomainDependencyRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappersRevisions.UseCaseReferenceRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                result.EntitySubTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
            }
            else
            {
                result.TableIdentifierField = "IDomainDependencyID";
                // In the current table, a row and its entity share one key.
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                result.EntitySubTypeName = "Ixtevo.Objectif.Components.UseCaseComponent.UseCaseEntityWrappers.UseCaseReference";
             }

            // IDomainDependency holds several subtypes, so the SubtypeName column, together with
            // EntitySubTypeName set in both branches, restricts the source to UseCaseReference
            // rows.
            result.EntitySubTypeNameField = "SubtypeName";

            result.BaseTable = GetQueryTable_IDependsRelationship(tableAlias + "_IDependsRelationship", getRevisionTable);

            return result;
        }

        #region Queryable Entities
         
        /// <summary>
        /// Middle link of the source chain: IDependsRelationship, with its own revision variant and
        /// an IElement base table. The use case join relies on its ServerElementID column.
        /// </summary>
        public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
        {
            
            var result = new TreeQueryTable(getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "IDependsRelationshipRevisionID";
                result.EntityIdentifierField = "IDependsRelationshipID";
                result.RevisionPointIdentifierField = "IDependsRelationshipRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "IDependsRelationshipID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // Like every base table here, this one's alias is the caller's alias plus a suffix
            // naming the base entity.
            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return result;
        }

        /// <summary>
        /// Root of every element chain, with no base table of its own. The revision variant also
        /// names RevisionKind and DeletedRevisionStub, which the other element tables leave to this
        /// base. VersionField is set in both branches.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            

            var result = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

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


            // The hierarchy path column and the user-defined-properties settings are set on both
            // current and revision tables. The owning stereotype is identified through the
            // element's StereoTypeID.
            result.HierarchyIdPathField = "HierarchicalOwnerId";
            result.IsElementUserdefinedPropertiesOwner = true;
            result.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return result;
        }

        /// <summary>
        /// Target of the use case join, built on its own IElement base table so the join can match
        /// IElementID there.
        /// </summary>
        public TreeQueryTable GetQueryTable_IUseCase(string tableAlias, bool getRevisionTable)
        {
            

            var result = new TreeQueryTable(getRevisionTable ? "IUseCaseRevision" : "IUseCase", "IUseCase", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "IUseCaseRevisionID";
                result.EntityIdentifierField = "IUseCaseID";
                result.RevisionPointIdentifierField = "IUseCaseRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IUseCaseRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "IUseCaseID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IUseCase";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return result;
        }

        /// <summary>
        /// Stereotype table with no base table. It carries its own revision kind, deleted stub and
        /// version fields and is its own supertype. This is why StereoTypeName reads Name directly
        /// from it.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            

            var result = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "IStereoTypeRevisionID";
                result.EntityIdentifierField = "IStereoTypeID";
                result.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                result.VersionField = "Version";
            }
            else
            {
                result.TableIdentifierField = "IStereoTypeID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                result.VersionField = "Version";
            }

            return result;
        }

        /// <summary>
        /// Target of the current state join. Its chain is IState, then IStateElement, then
        /// IElement, each alias extending the previous one.
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            

            var result = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "IStateRevisionID";
                result.EntityIdentifierField = "IStateID";
                result.RevisionPointIdentifierField = "IStateRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "IStateID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            result.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);

            return result;
        }

        /// <summary>
        /// Middle link of the state chain, between IState and the shared IElement base.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            

            var result = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "IStateElementRevisionID";
                result.EntityIdentifierField = "IStateElementID";
                result.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                result.TableIdentifierField = "IStateElementID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            result.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);

            return result;
        }

        #endregion
        /// <summary>
        /// Filled in CreateViewDatas from the batched UseCaseDerivedReqRshp query, not by the main
        /// SQL.
        /// </summary>
        private TreeQueryProperty CreateDerivedRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable,
                                                       typeof(List<EntityId>),
                                                       viewAttribute.Name,
                                                       displayName)
                {
                    BuiltInPropertyName = "DerivedRequirementIds",
                    IsBuiltInProperty = true,
                    IsSelectable = false
                };
            return property;
        }

        /// <summary>
        /// RelativeRank is read directly from attributeTable, which for this attribute is the
        /// ElementRank table brought in by the ElementRank join. A null becomes 0 in
        /// CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateRelativeRankProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(long),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "RelativeRank")
            {
                BuiltInPropertyName = "RelativeRank",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Selects ElementRankID. CreateViewDatas resolves it through GetResultEntityId with entity
        /// name ElementRank.
        /// </summary>
        private TreeQueryProperty CreateElementRankIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(long),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "ElementRankID")
            {
                BuiltInPropertyName = "ElementRankId",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Rank table reached through IElement.IElementID = ElementRank.ElementID. Like
        /// IStereoType, it has no base table and supplies its own revision kind, deleted stub and
        /// version fields.
        /// </summary>
        public TreeQueryTable GetQueryTable_ElementRank(string tableAlias, bool getRevisionTable)
        {


            var result = new TreeQueryTable(getRevisionTable ? "ElementRankRevision" : "ElementRank", "ElementRank", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                result.TableIdentifierField = "ElementRankRevisionID";
                result.EntityIdentifierField = "ElementRankID";
                result.RevisionPointIdentifierField = "ElementRankRevisionPointID";
                result.RevisionKindField = "RevisionKind";
                result.DeletedRevisionStubField = "DeletedRevisionStub";
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRankRevision";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRankRevision";
                result.VersionField = "Version";
            }
            else
            {
                result.TableIdentifierField = "ElementRankID";
                result.EntityIdentifierField = result.TableIdentifierField;
                result.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank";
                result.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank";
                result.VersionField = "Version";
            }

            return result;
        }

        /// <summary>
        /// A boolean column read as bool. A null becomes false in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateIsFixedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable,
                                                       typeof(bool),
                                                       viewAttribute.Name,
                                                       displayName,
                                                       "IsFixed")
            {
                BuiltInPropertyName = "IsFixed",
                IsBuiltInProperty = true
            };
            return property;
        }

        /// <summary>
        /// Filled in CreateViewDatas from BacklogSqlQueries results, not selected by the main
        /// query.
        /// </summary>
        private TreeQueryProperty CreateVariationAssetIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryCustomProperty(attributeTable,
                                                       typeof(List<EntityId>),
                                                       viewAttribute.Name,
                                                       displayName)
            {
                BuiltInPropertyName = "VariationAssetIds",
                IsBuiltInProperty = true,
                IsSelectable = false
            };
            return property;
        }
        /// <summary>
        /// Reads TimeStamp from the IElement base of attributeTable. CreateViewDatas requires the
        /// value to be present.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                                                            typeof(DateTime),
                                                            viewAttribute.Name,
                                                            displayName,
                                                            "TimeStamp")
            {
                BuiltInPropertyName = "TimeStamp",
                IsBuiltInProperty = true

            };
            return property;
        }
        /// <summary>
        /// Uses the same TimeStamp column on an IElement base as CreateTimeStampProperty and
        /// differs only in its built-in name. Which element's timestamp it returns depends on the
        /// table the caller passes. CreateViewDatas turns a null here into DateTime.MinValue.
        /// </summary>
        private TreeQueryProperty CreateUseCaseTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            var property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                                                            typeof(DateTime),
                                                            viewAttribute.Name,
                                                            displayName,
                                                            "TimeStamp")
            {
                BuiltInPropertyName = "UseCaseTimeStamp",
                IsBuiltInProperty = true

            };
            return property;
        }
    }
}
