/*
 * Describes to the tree-query engine how requirement rows of a requirements backlog grid are read,
 * and turns the query results into RequirementsBacklogRequirementViewData objects. CreateProperty
 * maps each view attribute name to a column, domain-element or custom query property.
 * CreateQueryJoinForViewTypePath adds joins to the stereotype, current state and element rank
 * tables, and the GetQueryTable_* methods describe those tables and their base-table chains in
 * plain or revision form. QueryViewData runs the SQL base query, the sub-queries and the manual
 * composition sub-queries, then hands the combined result to CreateViewDatas. That method fills
 * each view data from its row and its associated-user children, then loads relationship rows and
 * variation assets in batches of up to 1000 ids to fill id lists, the stereotype hierarchy and a
 * JSON list of assigned users.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices.Utils;
using Newtonsoft.Json;
using NHibernate.Transform;
using Constants = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{

    /// <summary>
    /// Overrides the TreeGridServiceBase hooks for the requirement backlog row view. The class
    /// declares no fields, so every call works only on its parameters and on the TreeQuery and
    /// result objects passed in; the same instance can serve several queries.
    /// </summary>
    public class RequirementsBacklogRequirementViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Builds a domain-element property of kind Text for the requirement identifier. Its
        /// BuiltInPropertyName "Identifier" is the key CreateViewDatas passes to
        /// BuiltInDomainElementPropertyValue&lt;string&gt;, so renaming it here without changing
        /// that lookup would break the row mapping.
        /// </summary>
        private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryDomainElementProperty(attributeTable, Constants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(string), viewAttribute.Name, displayName, "Identifier");
            property.BuiltInPropertyName = "Identifier";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// Same pattern as the identifier, but of kind Long with CLR type long, matching the
        /// BuiltInDomainElementPropertyValue&lt;long&gt; read of "PlannedWorkload" in
        /// CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryDomainElementProperty(attributeTable, Constants.TreeQueryDomainElementPropertyTypeKind.Long, typeof(long), viewAttribute.Name, displayName, "PlannedWorkload");
            property.BuiltInPropertyName = "PlannedWorkload";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// Reads the Name column from the IElement base table of attributeTable rather than from
        /// attributeTable itself; for the requirement source table that is the table
        /// GetQueryTable_Requirement attaches as BaseTable. CreateViewDatas finds the value through
        /// BuiltInPropertyQueryResultAliases["Name"].
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "Name";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// The type CreateViewDatas instantiates for every result row; the LoadSubTree override
        /// also requires view data of this type.
        /// </summary>
        public override Type ViewDataType
        {
            get
            {
                return typeof(RequirementsBacklogRequirementViewData);
            }
        }

        /// <summary>
        /// The getRevisionTable flag selects the revision tables (IDomainElementRevision and
        /// IElementRevision) instead of the current ones; the alias is passed through unchanged and
        /// also prefixes the base table alias.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Requirement(aliasName, getRevisionTable);
        }

        /// <summary>
        /// The requirement wrapper type, which is also the EntityTypeId and EntitySubTypeName that
        /// GetQueryTable_Requirement gives the non-revision table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get
            {
                return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            }
        }

        /// <summary>
        /// Requirements share the generic IDomainElement table with other element kinds;
        /// GetQueryTable_Requirement tells them apart through the SubtypeName column.
        /// </summary>
        public override string SourceEntityTableName
        {
            get
            {
                return "IDomainElement";
            }
        }

        /// <summary>
        /// Adds a built-in join for three navigation paths of an IElement-based parent: StereoType,
        /// CurrentState and ElementRank. Each joined table takes its alias from
        /// treeQuery.CreateTableAlias and copies the parent's IsRevisionTable flag, so a revision
        /// query joins revision tables throughout. For any other path, or a parent without an
        /// IElement base, it returns null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {


            // The parent must have IElement somewhere in its base-table chain, because all three
            // joins start from columns on the IElement table; the requirement table built by
            // GetQueryTable_Requirement qualifies through its BaseTable.
            if (parentTable.BaseTableByEntityName("IElement") != null)
            {
                // Both the navigation property name and the full target type name have to match
                // exactly; a match on only one of them falls through to the next check.
                if (viewTypePath.NavigationProperty == "StereoType" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType")
                {
                    // Joins IElement.StereoTypeID to IStereoTypeID of a new IStereoType table,
                    // giving the StereoType Name and StereoType Id attributes a table to read
                    // from.
                    return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID") { IsBuiltIn = true };
                }
            }


            if (parentTable.BaseTableByEntityName("IElement") != null)
            {
                if (viewTypePath.NavigationProperty == "CurrentState" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState")
                {
                    // Joins IElement.CurrentStateID to IStateID of an IState table; that table
                    // carries its own IStateElement and IElement base tables, from which the state
                    // name is read.
                    return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID") { IsBuiltIn = true };
                }
            }


            if (parentTable.BaseTableByEntityName("IElement") != null)
            {
                if (viewTypePath.NavigationProperty == "ElementRank" && viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank")
                {
                    // This join runs the other way: the ElementRank row points at the element, so
                    // the element's own IElementID is matched against ElementRank.ElementID rather
                    // than a foreign key on IElement.
                    return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "IElementID", GetQueryTable_ElementRank(treeQuery.CreateTableAlias("ElementRank"), parentTable.IsRevisionTable), null, "ElementID") { IsBuiltIn = true };
                }
            }

            // Null here means this service adds no join for the path.
            return null;
        }

        /// <summary>
        /// Dispatches on the exact, case-sensitive attribute name, including the names containing a
        /// space such as "StereoType Name"; each branch delegates to one private factory below. Any
        /// name not listed throws, so adding an attribute to the view type needs a matching branch
        /// here and, for built-in values, a matching read in CreateViewDatas.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // When a customized attribute exists its DisplayName is taken as it is, even if empty;
            // only a missing customized attribute falls back to the raw attribute name.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            if (viewAttribute.Name == "Identifier")
            {
                return CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "PlannedWorkload")
            {
                return CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "Name")
            {
                return CreateNameProperty(attributeTable, viewAttribute, displayName);
            }

            // The relationship id lists are custom, non-selectable properties; their values come
            // from the separate relationship query in CreateViewDatas, not from a column of the
            // base query.
            if (viewAttribute.Name == "ContainedRequirementIds")
            {
                return CreateContainedRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "ContainedInRequirementIds")
            {
                return CreateContainedInRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "BaseRequirementIds")
            {
                return CreateBaseRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "DerivedRequirementIds")
            {
                return CreateDerivedRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "DependsOnRequirementIds")
            {
                return CreateDependsOnRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "DependentRequirementIds")
            {
                return CreateDependentRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "BaseUseCaseIds")
            {
                return CreateBaseUseCaseIdsProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "AssociatedProjectUsers")
            {
                return CreateAssociatedProjectUsersProperty(attributeTable, viewAttribute, displayName);
            }

            // The StereoType and CurrentState attributes read columns of whatever table is passed
            // as attributeTable; CreateViewDatas reads them back under BuiltInPropertyName keys
            // without the space, such as "StereoTypeName".
            if (viewAttribute.Name == "StereoType Name")
            {
                return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "CurrentState Icon")
            {
                return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "CurrentState Position")
            {
                return CreateCurrentStatePositionProperty(attributeTable, viewAttribute, displayName);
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

            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "RelativeRank")
            {
                return CreateRelativeRankProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "ElementRank Id")
            {
                return CreateElementRankIdProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "IsFixed")
            {
                return CreateIsFixedProperty(attributeTable, viewAttribute, displayName);
            }


            if (viewAttribute.Name == "VariationAssetIds")
            {
                return CreateVariationAssetIdsProperty(attributeTable, viewAttribute, displayName);
            }

            if (viewAttribute.Name == "TimeStamp")
            {
                return CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }

            // A plain Exception, not ArgumentException, is thrown for every unlisted attribute
            // name.
            throw new Exception("Invalid property name");
        }


        /// <summary>
        /// Übertrage aus der Datenbank geladene Zeilen in eine Liste von ViewDatas des beschriebenen ViewData-Typs.
        /// </summary>
        /// <param name="session">Die aktuelle Session für das Entfernte Datamodel.</param>
        /// <param name="viewType">Der View-Typ, für den die Query formuliert ist, und als welcher die Ergebnisse interpretiert werden sollen (z.B. "RequirementsBacklogRequirementView").</param>
        /// <param name="customizedViewType">Dar anwendungs-spezifische View-Typ, für den die Query formuliert ist, und als welcher die Ergebnisse interpretiert werden sollen (z.B. "RequirementsBacklogRequirementView").</param>
        /// <param name="queryKey">Der Erkennungs-Schlüssel für eine spezielle Abfrage.</param>
        /// <param name="queryResult">Die Query, die gerade ausgeführt wird.</param>
        /// <param name="parentViewDataResultRow">Die Ergebnis-Zeile in der Basis-Query des Eltern-ViewDatas, wenn gezielt die Unter-Query für ein gegebenes Eltern-ViewData ausgeführt wird, null sonst.</param>
        /// <returns></returns>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, string queryKey, TreeQuerySqlResult queryResult, Hashtable parentViewDataResultRow)
        {
            // The list is returned as is when no rows exist, so callers receive an empty list
            // rather than null.
            List<ViewData> viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> queryResultRows;
            // A null parent row means the top-level call from QueryViewData; otherwise only the
            // sub-query rows belonging to that parent row are mapped.
            if (parentViewDataResultRow == null)
            {
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }



            // No rows at all (null) ends the call early and skips the relationship and stereotype
            // lookups below.
            if (queryResultRows == null)
            {
                return viewDatas;
            }


            foreach (Hashtable viewDataSqlResultRow in queryResultRows)
            {

                RequirementsBacklogRequirementViewData viewData = new RequirementsBacklogRequirementViewData();
                // The cast to Object makes the null test a reference comparison, bypassing any ==
                // overload on CustomizedViewType; the customized view type's entity id wins when
                // one is given.
                viewData.QueryId = EntityService.GetEntityId(session, (Object)customizedViewType == null ? viewType : customizedViewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                // The source table builds the row's entity id at the query's context revision
                // point, so rows from a revision query get ids tied to that revision.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataSqlResultRow, queryResult.TreeQuery.ContextRevisionPoint);

                // Every key used below must equal a BuiltInPropertyName set by the Create*Property
                // factories or the StereoType/CurrentState/ElementRank id names passed to
                // GetResultEntityId; a renamed property on one side only breaks the mapping.
                viewData.Identifier = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataSqlResultRow, "Identifier");
                viewData.PlannedWorkload = queryResult.BuiltInDomainElementPropertyValue<long>(viewDataSqlResultRow, "PlannedWorkload");
                viewData.Name = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.StereoTypeName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
                viewData.CurrentStateIcon = (byte[])viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
                // The as long? pattern yields null for a missing value or a value boxed as a
                // different type, and the row then gets 0 instead of an exception.
                viewData.CurrentStatePosition = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStatePosition"]] as long?) ?? default;
                viewData.CurrentStateName = (string)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
                // Id columns are turned into EntityId values tagged with the given entity name,
                // here IStereoType; StereoTypeId is later used as the stereotype hierarchy cache
                // key.
                viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataSqlResultRow, "StereoTypeId", "IStereoType");
                viewData.CurrentStateId = queryResult.GetResultEntityId(viewDataSqlResultRow, "CurrentStateId", "IState");
                viewData.RelativeRank = (viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["RelativeRank"]] as long?) ?? default;
                viewData.ElementRankId = queryResult.GetResultEntityId(viewDataSqlResultRow, "ElementRankId", "ElementRank");
                viewData.IsFixed = queryResult.BuiltInDomainElementPropertyValue<bool>(viewDataSqlResultRow, "IsFixed");
                // TimeStamp is unboxed directly, so the row must hold a DateTime; unlike
                // RelativeRank and CurrentStatePosition there is no fallback value.
                viewData.TimeStamp = (DateTime)viewDataSqlResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataSqlResultRow);

                // Attaches the associated project users from their sub-query result before the
                // view data is added; the user-name loop further down reads these children.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataSqlResultRow);


                // LoadViewDataForLazyChildCollections assigns the same kind of collection, so rows
                // look alike whether or not a subtree load has run.
                viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);

                viewDatas.Add(viewData);
            }

            // The relationship, variation and stereotype lookups run once per call over all rows
            // together instead of once per row.
            if (viewDatas.Any())
            {
                // Ids are split into comma-joined batches of at most 1000 each. Example: 2350 ids
                // give the batches 1000, 1000 and 350, so the loop below runs three relationship
                // queries and three variation-asset queries.
                List<string> requirementIds = viewDatas.OfType<RequirementsBacklogRequirementViewData>().Select(x => x.Id).ToList();
                Queue<string> stringifiedRequirementIds = new Queue<string>();
                while (requirementIds.Count > 0)
                {
                    // Min keeps the last batch from reading past the end of the list; RemoveRange
                    // then shrinks the list so the while loop ends once it is empty.
                    int position = Math.Min(1000, requirementIds.Count);
                    stringifiedRequirementIds.Enqueue(string.Join(", ", requirementIds.GetRange(0, position)));
                    requirementIds.RemoveRange(0, position);
                }
                List<Hashtable> queryVariationAssetsResult = new List<Hashtable>();
                List<Hashtable> allContaines = new List<Hashtable>();
                List<Hashtable> allDerived = new List<Hashtable>();
                List<Hashtable> allDepends = new List<Hashtable>();
                List<Hashtable> allUseCaseDerived = new List<Hashtable>();
                foreach (string batchOfIds in stringifiedRequirementIds)
                {
                    // Loads every relationship of the four requirement relationship subtypes in
                    // which either end is in the batch; the batch string fills both IN lists
                    // because the {0} placeholder appears twice. A returned row can therefore link
                    // a requirement in this call to an element outside it.
                    string sql = String.Format("SELECT ClientElementID, ServerElementID, SubtypeName FROM IDomainDependency INNER JOIN IDependsRelationship ON IDomainDependencyID = IDependsRelationshipID and (SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.ContainsReqRship' or SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DerivedReqRship' or SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.DependsReqRship' or SubtypeName = 'Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.UseCaseDerivedReqRshp') WHERE ClientElementID in ({0}) or ServerElementID in ({0});",
                        batchOfIds);
                    // AliasToEntityMapResultTransformer returns each row as a map keyed by column
                    // alias, which is then viewed as a Hashtable; the ClientElementID,
                    // ServerElementID and SubtypeName keys used below come from the SELECT list.
                    var result = session.GetNHibernateSession().CreateSQLQuery(sql).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<Hashtable>();


                    // Variation assets are collected per batch too, and matched to each
                    // requirement later by GetVariationAssetIds.
                    queryVariationAssetsResult.AddRange(BacklogSqlQueries.GetVariationAssets(session, batchOfIds));

                    // Rows are split by comparing SubtypeName with the full CLR type names, so
                    // these types must keep the same full names as the string literals in the SQL,
                    // or their rows are silently dropped.
                    allContaines.AddRange(result.Where(item => item["SubtypeName"].ToString() == typeof(ContainsReqRship).FullName).ToList());
                    allDerived.AddRange(result.Where(item => item["SubtypeName"].ToString() == typeof(DerivedReqRship).FullName).ToList());
                    allDepends.AddRange(result.Where(item => item["SubtypeName"].ToString() == typeof(DependsReqRship).FullName).ToList());
                    allUseCaseDerived.AddRange(result.Where(item => item["SubtypeName"].ToString() == typeof(UseCaseDerivedReqRshp).FullName).ToList());
                }

                // Rows that share a stereotype reuse one hierarchy lookup within this call; the
                // cache lives only for this call.
                Dictionary<EntityId, string> stereoTypesHierarchyCache = new Dictionary<EntityId, string>();
                foreach (RequirementsBacklogRequirementViewData viewData in viewDatas.OfType<RequirementsBacklogRequirementViewData>())
                {
                    if (viewData != null)
                    {
                        // Rows without a stereotype keep whatever StereoTypeHierarchy the view
                        // data already had.
                        if (viewData.StereoTypeId != null)
                        {
                            // On a cache miss the stereotype entity is loaded and its hierarchy
                            // string computed; a stereotype that cannot be found is cached as an
                            // empty string so it is not queried again.
                            if (stereoTypesHierarchyCache.TryGetValue(viewData.StereoTypeId, out string stereoTypeHierarchy) == false)
                            {
                                var stereoType = EntityService.QueryEntity<IStereoType>(session, viewData.StereoTypeId);
                                if (stereoType != null)
                                {
                                    stereoTypeHierarchy = stereoType.GetStereoTypeHierarchy(session);
                                }
                                else
                                {
                                    stereoTypeHierarchy = string.Empty;
                                }
                                stereoTypesHierarchyCache.Add(viewData.StereoTypeId, stereoTypeHierarchy);
                            }
                            viewData.StereoTypeHierarchy = stereoTypeHierarchy;
                        }
                        // All seven lists are created fresh for every row, so a row with no
                        // matching relationship ends up with empty lists, not null.
                        viewData.BaseUseCaseIds = new List<EntityId>();
                        viewData.BaseRequirementIds = new List<EntityId>();
                        viewData.DerivedRequirementIds = new List<EntityId>();
                        viewData.ContainedInRequirementIds = new List<EntityId>();
                        viewData.ContainedRequirementIds = new List<EntityId>();
                        viewData.DependentRequirementIds = new List<EntityId>();
                        viewData.DependsOnRequirementIds = new List<EntityId>();

                        // ToEntityIds keeps rows whose first key equals this requirement's id and
                        // takes the other end. For a DerivedReqRship row with Client 17 and Server
                        // 42, requirement 17 gets 42 in BaseRequirementIds and requirement 42 gets
                        // 17 in DerivedRequirementIds; the contains and depends pairs below follow
                        // the same client-to-server rule.
                        viewData.BaseUseCaseIds.AddRange(ToEntityIds(viewData.Id, allUseCaseDerived, "ClientElementID", "ServerElementID", typeof(IUseCase)));
                        viewData.BaseRequirementIds.AddRange(ToEntityIds(viewData.Id, allDerived, "ClientElementID", "ServerElementID", typeof(Requirement)));
                        viewData.DerivedRequirementIds.AddRange(ToEntityIds(viewData.Id, allDerived, "ServerElementID", "ClientElementID", typeof(Requirement)));
                        // With a ContainsReqRship row Client 5 and Server 9, requirement 5 lists 9
                        // under ContainedInRequirementIds and requirement 9 lists 5 under
                        // ContainedRequirementIds.
                        viewData.ContainedInRequirementIds.AddRange(ToEntityIds(viewData.Id, allContaines, "ClientElementID", "ServerElementID", typeof(Requirement)));
                        viewData.ContainedRequirementIds.AddRange(ToEntityIds(viewData.Id, allContaines, "ServerElementID", "ClientElementID", typeof(Requirement)));

                        // With a DependsReqRship row Client 3 and Server 8, requirement 3 lists 8
                        // under DependsOnRequirementIds and requirement 8 lists 3 under
                        // DependentRequirementIds.
                        viewData.DependsOnRequirementIds.AddRange(ToEntityIds(viewData.Id, allDepends, "ClientElementID", "ServerElementID", typeof(Requirement)));
                        viewData.DependentRequirementIds.AddRange(ToEntityIds(viewData.Id, allDepends, "ServerElementID", "ClientElementID", typeof(Requirement)));
                        // Searches the variation results gathered from all batches, so a
                        // requirement is found whichever batch it was in.
                        viewData.VariationAssetIds = BacklogSqlQueries.GetVariationAssetIds<Variation>(session, viewData.Id, queryVariationAssetsResult);


                        // Collects one name per associated-user entry. An entry with a blank
                        // DatabaseUserFullName repeats the last non-blank name, and entries before
                        // the first non-blank name are skipped. Example: names "B", "", "A" give
                        // B, B, A.
                        List<string> csvAssociatedProjectUser = new List<string>();
                        if (viewData.AssociatedProjectUserViews.Items != null)
                        {
                            string currentUserName = null;
                            foreach (var associatedUser in viewData.AssociatedProjectUserViews.Items)
                            {
                                if (!string.IsNullOrWhiteSpace(associatedUser.DatabaseUserFullName))
                                {
                                    currentUserName = associatedUser.DatabaseUserFullName;
                                }
                                associatedUser.WorkingTime.ToString();
                                if (currentUserName != null)
                                {
                                    csvAssociatedProjectUser.Add(currentUserName);
                                }
                            }
                        }

                        // The assigned-resources value is initialized for this requirement's id;
                        // its Names is the collected list sorted with the default string comparer
                        // and joined with ", ", duplicates kept (B, B, A becomes "A, B, B"). The
                        // whole object is stored as a JSON string, matching the string type that
                        // CreateAssociatedProjectUsersProperty declares.
                        var assignedResourcesPropertyValue = new AssignedResourcesProperty();
                        AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForRequirement(assignedResourcesPropertyValue, viewData.Id);
                        assignedResourcesPropertyValue.Names = String.Join(", ", csvAssociatedProjectUser.OrderBy(name => name));
                        viewData.AssociatedProjectUsers = JsonConvert.SerializeObject(assignedResourcesPropertyValue);
                    }
                }
            }
            return viewDatas;
        }

        /// <summary>
        /// Keeps the relationship rows whose requirementIdKey column, compared as a string, equals
        /// requirementId, and wraps the relationTargetIdKey column into an EntityId of
        /// targetEntityType with IElement as super type and 0L as last argument. The result is lazy
        /// and is evaluated when the caller's AddRange enumerates it.
        /// </summary>
        internal static IEnumerable<EntityId> ToEntityIds(string requirementId, IEnumerable<Hashtable> hashtables, string requirementIdKey, string relationTargetIdKey, Type targetEntityType)
        {
            return hashtables.Where(dep => dep[requirementIdKey].ToString() == requirementId).Select(dep => dep[relationTargetIdKey]).Select(id => new EntityId(targetEntityType.FullName, typeof(IElement).FullName, id.ToString(), 0L));
        }

        /// <summary>
        /// Handles only compositions whose child view type is a tree-query view type and whose role
        /// is "AssociatedProjectUserViews"; every other composition is passed over. When the child
        /// sub-query produced no result, AssociatedProjectUserViews is left as it was.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsBacklogRequirementViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    string childQueryKey = GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                    if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews")
                    {
                        // The child result is looked up under the key built from the parent query
                        // and the composition, the same key scheme the sub-query execution uses
                        // for storing it.
                        TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, childQueryKey);
                        if (childQueryResult != null)
                        {
                            // The service found for the child view type is cast to
                            // AssociatedProjectUserDetailViewTreeGridService to reach
                            // InternalCreateViewDatas; a service of any other type makes the cast
                            // throw InvalidCastException.
                            var queryService = (AssociatedProjectUserDetailViewTreeGridService)GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                            // Passing this requirement's result row as parent row limits the child
                            // view data to the users of this one requirement.
                            List<ViewData> childViewDatas = queryService.InternalCreateViewDatas(session, childViewType, customizedChildViewType, childQueryKey, childQueryResult, viewDataSqlResultRow);
                            viewData.AssociatedProjectUserViews = new ViewDataCollection<AssociatedProjectUserDetailViewData>(childViewDatas.Cast<AssociatedProjectUserDetailViewData>().ToList());
                        }
                    }
                }
            }
        }


        /// <summary>
        /// The three SQL steps run in this order before any mapping, because CreateViewDatas reads
        /// base rows, composition sub-query results and manual composition results from the same
        /// queryService.Result. The null parent row makes CreateViewDatas map the base query rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var queryService = new TreeQuerySqlService(session, query);
            queryService.ExecuteSqlBaseQuery(queryContext);
            queryService.ExecuteSqlSubQueries();
            ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
            return CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
        }

        /// <summary>
        /// Marks the lazy children as loaded and resets AdditionalChildRows to the same kind of
        /// collection CreateViewDatas assigns; this view defines no lazily loaded compositions,
        /// matching IsLazyLoadViewTypeComposition returning false.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsBacklogRequirementViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                // don't do this with lazy loaded children
            }
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }


        /// <summary>
        /// Refreshes the subtree below one requirement view data. Without a request the depth
        /// limits recursion; with a request the depth is not checked and the request's own
        /// sub-requests decide which children are visited. Example: depth 1 with no request visits
        /// each associated user with depth 0.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            RequirementsBacklogRequirementViewData casted_viewData = viewData as RequirementsBacklogRequirementViewData;
            // Any other view data type is rejected with an ArgumentException naming the viewData
            // parameter.
            if (casted_viewData == null)
            {
                throw new ArgumentException("view data must be of type RequirementsBacklogRequirementViewData", "viewData");
            }
            if (subTreeRequest == null)
            {
                // A depth of 0 without a request stops here, before lazy loading and before any
                // child is visited.
                if (depth == 0)
                {
                    return;
                }

                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, casted_viewData, subTreeRequest, depth, filters);
            }
            else
            {
                // DontRefresh skips this node and its whole subtree, including the extension rows.
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }

                // Lazy children are reloaded only when the request says they were loaded on the
                // client side before.
                if (subTreeRequest.AreLazyChildrenLoaded)
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, casted_viewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (Constants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                    var queryService = GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                    IEnumerable<ViewData> childViewDatas = null;
                    // Only the associated-user composition has children here; for any other
                    // composition childViewDatas stays null and nothing is visited.
                    if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews")
                    {
                        if (casted_viewData.AssociatedProjectUserViews != null)
                        {
                            childViewDatas = casted_viewData.AssociatedProjectUserViews.Items;
                        }
                    }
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
                                // With a request, only children that have their own sub-request
                                // under their ViewDataId are refreshed; the rest are left
                                // unchanged.
                                if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out SubTreeRequest childSubTreeRequest))
                                {
                                    queryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                                }
                            }
                        }
                    }
                }
            }
            // Extension rows are processed one level deeper as well, with the same request and
            // filters as this node.
            if (casted_viewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, casted_viewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }


        /// <summary>
        /// Applies only when this query hangs below a package query of the backlog package view. It
        /// links the two queries by taking the parent package table's identifier alias and field,
        /// and adds a hidden OwnerID column from this query's IElement base table as context
        /// property, so each requirement row is tied to its package through the requirement's
        /// OwnerID. For any other parent the query context is left untouched.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogPackageViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // IsHidden keeps the OwnerID column out of the visible attributes while it still
                // takes part in the SQL as the context column.
                TreeQueryColumnValueProperty responsibilityReferencePropertySqlExpression = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID") { IsHidden = true };
                thisQuery.TreeQueryProperties.Add(responsibilityReferencePropertySqlExpression);
                thisQuery.ContextProperty = responsibilityReferencePropertySqlExpression;
            }
        }


        /// <summary>
        /// Every child composition of this view is loaded eagerly with the parent query.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No composition is treated as manual; associated users come through the regular sub-query
        /// path handled in CreateChildViewDatasForViewCompositions.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Child compositions are linked by entity id, not by the HierarchicalOwnerId path that
        /// GetQueryTable_IElement exposes.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns null for every input; in this class view data is produced through QueryViewData.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            return null;
        }

        /// <summary>
        /// In plain form the table row id and the entity id are the same IDomainElementID column.
        /// In revision form the row id is IDomainElementRevisionID, the entity id stays
        /// IDomainElementID and a revision point field is added. The IElement base table gets the
        /// alias with "_IElement" appended, for example "r" gives "r_IElement".
        /// </summary>
        public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);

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

            // SubtypeName is the column that separates requirements from other rows of
            // IDomainElement, checked against EntitySubTypeName; it is also the column the
            // relationship query filters on.
            table.EntitySubTypeNameField = "SubtypeName";

            // This base table is what BaseTableByEntityName("IElement") finds for the Name and
            // TimeStamp properties, for the joins and for the OwnerID context column.
            table.BaseTable = GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);


            return table;
        }

        /// <summary>
        /// Describes IElement in plain or revision form; only the revision form gets the
        /// RevisionKind and DeletedRevisionStub fields, while both forms carry a Version field.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);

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

            // HierarchicalOwnerId is declared as the hierarchy path column, and StereoTypeID as
            // the key for user-defined properties owned by the element.
            table.HierarchyIdPathField = "HierarchicalOwnerId";

            table.IsElementUserdefinedPropertiesOwner = true;
            table.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";

            return table;
        }



        /// <summary>
        /// Like the other relationship id lists, this property has no column and is not selectable;
        /// CreateViewDatas fills ContainedRequirementIds from the relationship query rows.
        /// </summary>
        private TreeQueryProperty CreateContainedRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "ContainedRequirementIds";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        private TreeQueryProperty CreateContainedInRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "ContainedInRequirementIds";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        private TreeQueryProperty CreateBaseRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "BaseRequirementIds";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        private TreeQueryProperty CreateDerivedRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "DerivedRequirementIds";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        private TreeQueryProperty CreateDependsOnRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "DependsOnRequirementIds";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        private TreeQueryProperty CreateDependentRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "DependentRequirementIds";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }


        /// <summary>
        /// Filled in CreateViewDatas from UseCaseDerivedReqRshp rows, taking the server end as an
        /// IUseCase id.
        /// </summary>
        private TreeQueryProperty CreateBaseUseCaseIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "BaseUseCaseIds";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }


        /// <summary>
        /// A string custom property that, unlike the id lists, stays selectable; its value is the
        /// JSON written by CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateAssociatedProjectUsersProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "AssociatedProjectUsers";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// Reads the Name column of attributeTable itself; CreateViewDatas reads it back under the
        /// key "StereoTypeName".
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "StereoTypeName";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// The Icon column is declared as a byte array in image format and read back with a byte[]
        /// cast in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(byte[]), viewAttribute.Name, displayName, "Icon");
            property.ByteArrayFormat = ByteArrayFormat.Image;
            property.BuiltInPropertyName = "CurrentStateIcon";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// Not selectable; CreateViewDatas reads Position with a fallback of 0 when the value is
        /// absent.
        /// </summary>
        private TreeQueryProperty CreateCurrentStatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "Position");
            property.BuiltInPropertyName = "CurrentStatePosition";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        /// <summary>
        /// Reads Name from the IElement base of attributeTable. For the IState table from
        /// GetQueryTable_IState that base sits two levels down, IState to IStateElement to
        /// IElement.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");
            property.BuiltInPropertyName = "CurrentStateName";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// The long column IStereoTypeID is turned into an EntityId through GetResultEntityId with
        /// the entity name "IStereoType" in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID");
            property.BuiltInPropertyName = "StereoTypeId";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// The long column IStateID becomes CurrentStateId through GetResultEntityId with the
        /// entity name "IState".
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStateID");
            property.BuiltInPropertyName = "CurrentStateId";
            property.IsBuiltInProperty = true;
            return property;
        }


        /// <summary>
        /// IStereoType has no base table, so every column the stereotype attributes read must sit
        /// on this table itself.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);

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
        /// The IState base chain is IState, then IStateElement, then IElement, each alias extending
        /// the previous one with "_" and the entity name.
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);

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

            table.BaseTable = GetQueryTable_IStateElement(tableAlias + "_" + "IStateElement", getRevisionTable);


            return table;
        }

        /// <summary>
        /// Links to IElement with the alias extended by "_IElement", completing the chain that
        /// CurrentStateName reads its Name from.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);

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

            table.BaseTable = GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);


            return table;
        }

        /// <summary>
        /// Not selectable and without a column; CreateViewDatas fills it from the cached hierarchy
        /// lookup of each row's stereotype.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "StereoTypeHierarchy";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        /// <summary>
        /// Reads RelativeRank from attributeTable; CreateViewDatas falls back to 0 when the value
        /// is not a long.
        /// </summary>
        private TreeQueryProperty CreateRelativeRankProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "RelativeRank");
            property.BuiltInPropertyName = "RelativeRank";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// The long column ElementRankID becomes an EntityId through GetResultEntityId with the
        /// entity name "ElementRank".
        /// </summary>
        private TreeQueryProperty CreateElementRankIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "ElementRankID");
            property.BuiltInPropertyName = "ElementRankId";
            property.IsBuiltInProperty = true;
            return property;
        }

        /// <summary>
        /// ElementRank has no base table; it is reached through the join on ElementID from
        /// CreateQueryJoinForViewTypePath.
        /// </summary>
        public TreeQueryTable GetQueryTable_ElementRank(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable table = new TreeQueryTable(getRevisionTable ? "ElementRankRevision" : "ElementRank", "ElementRank", tableAlias, getRevisionTable);

            if (getRevisionTable)
            {
                table.TableIdentifierField = "ElementRankRevisionID";
                table.EntityIdentifierField = "ElementRankID";
                table.RevisionPointIdentifierField = "ElementRankRevisionPointID";
                table.RevisionKindField = "RevisionKind";
                table.DeletedRevisionStubField = "DeletedRevisionStub";
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRankRevision";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRankRevision";
                table.VersionField = "Version";
            }
            else
            {
                table.TableIdentifierField = "ElementRankID";
                table.EntityIdentifierField = table.TableIdentifierField;
                table.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank";
                table.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank";
                table.VersionField = "Version";
            }

            return table;
        }

        /// <summary>
        /// A domain-element property of kind Boolean, read back with
        /// BuiltInDomainElementPropertyValue&lt;bool&gt; under "IsFixed".
        /// </summary>
        private TreeQueryProperty CreateIsFixedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryDomainElementProperty(attributeTable, Constants.TreeQueryDomainElementPropertyTypeKind.Boolean, typeof(bool), viewAttribute.Name, displayName, "IsFixed");
            property.BuiltInPropertyName = "IsFixed";
            property.IsBuiltInProperty = true;
            return property;
        }




        /// <summary>
        /// Not selectable and without a column; CreateViewDatas fills it from the variation assets
        /// gathered over all id batches.
        /// </summary>
        private TreeQueryProperty CreateVariationAssetIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryCustomProperty(attributeTable, typeof(List<EntityId>), viewAttribute.Name, displayName);
            property.BuiltInPropertyName = "VariationAssetIds";
            property.IsBuiltInProperty = true;
            property.IsSelectable = false;
            return property;
        }

        /// <summary>
        /// Reads TimeStamp from the IElement base table; CreateViewDatas unboxes it directly as
        /// DateTime, so the column must not be null.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty property = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(DateTime), viewAttribute.Name, displayName, "TimeStamp");
            property.BuiltInPropertyName = "TimeStamp";
            property.IsBuiltInProperty = true;
            return property;
        }

    }

}
