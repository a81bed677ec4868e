/*
 * Serves the tree grid rows for requirement references, which are read from IDomainDependency
 * through its IDependsRelationship and IElement base tables, for both current and revision tables.
 * The framework calls CreateProperty for each view attribute to turn it into a query column,
 * CreateQueryJoinForViewTypePath to join the Requirement, stereotype, state and rank tables, and
 * SetQueryContextForViewTypeComposition to hang rows under a parent package. QueryViewData runs
 * the base query and its sub queries, then CreateViewDatas turns result rows into view data in two
 * passes. The first pass copies columns row by row and attaches the child Requirement view data.
 * The second pass batch-loads relationship ids, variation assets and assigned users for all rows
 * together.
 */
using System.Collections.Generic;
using Ixtevo.Objectif.Components.CoreComponent.CoreServices.Helper;
using Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Types;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.ServiceComponent.ServerExtensions;
using NHibernate;
using NHibernate.Transform;
using Newtonsoft.Json;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices.Utils;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using Ixtevo.RiaFramework.RiaViewData;
using TreeQueryConstants = Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Every property and join here is resolved against the source chain built by
    /// GetQueryTable_RequirementReference: IDomainDependency, then IDependsRelationship, then
    /// IElement. BuiltInPropertyName on each property is the key that CreateViewDatas later uses to
    /// find that property's column in a result row.
    /// </summary>
    public class RequirementsBacklogRequirementReferenceViewTreeGridService : TreeGridServiceBase
    {
        /// <summary>
        /// Builds a column-less custom property. IsSelectable false keeps it out of the SQL select,
        /// and CreateViewDatas fills the value with the shared stereotype hierarchy.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "StereoTypeHierarchy";
            newProperty.IsBuiltInProperty = true;
            newProperty.IsSelectable = false;

            return newProperty;
        }

        /// <summary>
        /// Identifier is read as a Text-kind domain element property rather than a plain column.
        /// CreateViewDatas reads it back through BuiltInDomainElementPropertyValue&lt;string&gt;
        /// under the same name.
        /// </summary>
        private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryConstants.TreeQueryDomainElementPropertyTypeKind.Text, typeof(string), viewAttribute.Name, displayName, "Identifier");

            newProperty.BuiltInPropertyName = "Identifier";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// Same pattern as Identifier but of Long kind. The value comes back through
        /// BuiltInDomainElementPropertyValue&lt;long&gt;.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryConstants.TreeQueryDomainElementPropertyTypeKind.Long, typeof(long), viewAttribute.Name, displayName, "PlannedWorkload");

            newProperty.BuiltInPropertyName = "PlannedWorkload";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// The Name column is taken from the IElement table found in attributeTable's chain, not
        /// from attributeTable itself. For the source chain that is the third level,
        /// IDomainDependency to IDependsRelationship to IElement.
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");

            newProperty.BuiltInPropertyName = "Name";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// Reads Name directly from attributeTable. The IStereoType table built by
        /// GetQueryTable_IStereoType has no base table, so a Name column on it has to come from
        /// that table itself.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(string), viewAttribute.Name, displayName, "Name");

            newProperty.BuiltInPropertyName = "StereoTypeName";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// The Icon column is a byte array. ByteArrayFormat.Image tells the tree query framework to
        /// treat those bytes as an image.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(byte[]), viewAttribute.Name, displayName, "Icon");

            newProperty.ByteArrayFormat = ByteArrayFormat.Image;
            newProperty.BuiltInPropertyName = "CurrentStateIcon";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// Position is selected as a long. CreateViewDatas turns a missing value into 0.
        /// </summary>
        private TreeQueryProperty CreateCurrentStatePositionProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "Position");

            newProperty.BuiltInPropertyName = "CurrentStatePosition";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// Uses the same column name as CreateNameProperty, reached through IElement. On the IState
        /// chain (IState to IStateElement to IElement) that lookup goes two levels down. A
        /// different BuiltInPropertyName keeps its result alias apart from the requirement
        /// reference's own Name.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(string), viewAttribute.Name, displayName, "Name");

            newProperty.BuiltInPropertyName = "CurrentStateName";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// IDomainElementID is the identifier column of the IDomainElement table built by
        /// GetQueryTable_Requirement. CreateViewDatas turns it into an entity id with the entity
        /// name "IDomainElement".
        /// </summary>
        private TreeQueryProperty CreateRequirementIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IDomainElementID");

            newProperty.BuiltInPropertyName = "RequirementId";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// IStereoTypeID is the identifier column of the joined IStereoType table. It is read back
        /// as an IStereoType entity id.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStereoTypeID");

            newProperty.BuiltInPropertyName = "StereoTypeId";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// IStateID is the identifier column of the joined IState table. It is read back as an
        /// IState entity id.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "IStateID");

            newProperty.BuiltInPropertyName = "CurrentStateId";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// The alias is passed on down the base chain. For example, alias "RR" gives the tables RR,
        /// RR_IDependsRelationship and RR_IDependsRelationship_IElement.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_RequirementReference(aliasName, getRevisionTable);
        }

        /// <summary>
        /// CreateViewDatas creates only objects of this type. LoadSubTree rejects any other type.
        /// </summary>
        public override System.Type ViewDataType
        {
            get { return typeof(RequirementsBacklogRequirementReferenceViewData); }
        }

        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference"; }
        }

        /// <summary>
        /// Matches the logical table name given to the root TreeQueryTable in
        /// GetQueryTable_RequirementReference.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "IDomainDependency"; }
        }

        /// <summary>
        /// Each branch matches on three things together: the parent chain must contain the needed
        /// base table, the navigation property name must match, and the target type name must
        /// match. The new table gets a fresh alias from the query and copies the parent's
        /// IsRevisionTable flag, so revision queries join revision tables. Paths that match no
        /// branch return null.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(TreeQuery treeQuery, TreeQueryTable parentTable, ViewTypePath viewTypePath, CustomizedViewTypePath customizedViewTypePath, string viewTypeNavigationPath)
        {
            // Joins the relationship's ServerElementID to IElementID on the IElement base of a
            // Requirement table. The server end of the reference is therefore the requirement this
            // row shows.
            if ((parentTable.BaseTableByEntityName("IDependsRelationship") != null) && (viewTypePath.NavigationProperty == "Requirement") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"))
            {
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IDependsRelationship", "ServerElementID", GetQueryTable_Requirement(treeQuery.CreateTableAlias("Requirement"), parentTable.IsRevisionTable), "IElement", "IElementID")
                {
                    IsBuiltIn = true
                };
            }
            // Joins IElement.StereoTypeID to IStereoTypeID. No target base entity name is given,
            // so the key column belongs to the joined IStereoType table itself.
            if ((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "StereoType") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"))
            {
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID")
                {
                    IsBuiltIn = true
                };
            }
            // Joins IElement.CurrentStateID to the IState table's own IStateID. The state's Name
            // is later found two base levels down, through IStateElement.
            if ((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "CurrentState") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState"))
            {
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID")
                {
                    IsBuiltIn = true
                };
            }
            // Joins IElement.IElementID to ElementRank.ElementID. This gives a rank row keyed by
            // the element, which RelativeRank and ElementRankId read from.
            if ((parentTable.BaseTableByEntityName("IElement") != null) && (viewTypePath.NavigationProperty == "ElementRank") && (viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank"))
            {
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "IElementID", GetQueryTable_ElementRank(treeQuery.CreateTableAlias("ElementRank"), parentTable.IsRevisionTable), null, "ElementID"){IsBuiltIn = true};
            }
            return null;
        }

        /// <summary>
        /// Picks the builder by exact, case-sensitive comparison with the attribute name. Several
        /// names contain a space, such as "StereoType Name", and must match the view type
        /// definition character for character. Names that match nothing throw.
        /// </summary>
        public override TreeQueryProperty CreateProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, CustomizedViewAttribute customizedViewAttribute)
        {
            // When a customization exists, its DisplayName wins even if it is empty. The attribute
            // name is used only when there is no customization at all.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;

            if (viewAttribute.Name == "Identifier")
            {
                return this.CreateIdentifierProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "PlannedWorkload")
            {
                return this.CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Name")
            {
                return this.CreateNameProperty(attributeTable, viewAttribute, displayName);
            }
            // The names with a space address columns on joined tables. Which table arrives as
            // attributeTable is decided by the caller, based on the join built in
            // CreateQueryJoinForViewTypePath.
            if (viewAttribute.Name == "StereoType Name")
            {
                return this.CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Icon")
            {
                return this.CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Position")
            {
                return this.CreateCurrentStatePositionProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Name")
            {
                return this.CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Requirement Id")
            {
                return this.CreateRequirementIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoType Id")
            {
                return this.CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "CurrentState Id")
            {
                return this.CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "StereoTypeHierarchy")
            {
                return this.CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName);
            }
            // The seven relationship-id attributes starting here, together with VariationAssetIds,
            // are non-selectable list properties. CreateViewDatas fills them in its second pass,
            // not from SQL.
            if (viewAttribute.Name == "ContainedRequirementIds")
            {
                return this.CreateContainedRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "ContainedInRequirementIds")
            {
                return this.CreateContainedInRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "BaseRequirementIds")
            {
                return this.CreateBaseRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "DerivedRequirementIds")
            {
                return this.CreateDerivedRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "DependsOnRequirementIds")
            {
                return this.CreateDependsOnRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "DependentRequirementIds")
            {
                return this.CreateDependentRequirementIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "BaseUseCaseIds")
            {
                return this.CreateBaseUseCaseIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "AssociatedProjectUsers")
            {
                return this.CreateAssociatedProjectUsersProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "RelativeRank")
            {
                return this.CreateRelativeRankProperty(attributeTable, viewAttribute, displayName);
            }
            // The name has a space, but the BuiltInPropertyName set by the builder is
            // "ElementRankId". CreateViewDatas looks it up under that spaceless key.
            if (viewAttribute.Name == "ElementRank Id")
            {
                return this.CreateElementRankIdProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "IsFixed")
            {
                return this.CreateIsFixedProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "VariationAssetIds")
            {
                return this.CreateVariationAssetIdsProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "TimeStamp")
            {
                // TimeStamp and Requirement TimeStamp read the same IElement column. They differ
                // only in the table each is built on and in their result alias.
                return this.CreateTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            if (viewAttribute.Name == "Requirement TimeStamp")
            {
                return this.CreateRequirementTimeStampProperty(attributeTable, viewAttribute, displayName);
            }
            // An unknown attribute name stops query building here instead of leaving out the
            // column.
            throw new System.Exception("Invalid property name");
        }

        /// <summary>
        /// Works in two passes. The first pass builds one view data per result row from column
        /// aliases and attaches the child Requirement view data. The second pass, which runs only
        /// when there are rows, fetches relationships and variation assets for all requirement ids
        /// at once and fills the list and JSON properties.
        /// </summary>
        public override List<ViewData> CreateViewDatas(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType,
            string queryKey, TreeQuerySqlResult queryResult, System.Collections.Hashtable parentViewDataResultRow)
        {
            List<ViewData> viewDataCollection = new List<ViewData>();
            IEnumerable<System.Collections.Hashtable> viewQueryResultRows;
            // A null parent row means this is the top-level query. Otherwise only the sub-query
            // rows that belong to the given parent row are used.
            if (parentViewDataResultRow == null)
            {
                viewQueryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                viewQueryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }
            // No matching rows gives an empty list, so the second pass and its SQL queries are
            // skipped.
            if (viewQueryResultRows == null)
            {
                return viewDataCollection;
            }
            foreach (System.Collections.Hashtable viewDataResultRow in viewQueryResultRows)
            {
                RequirementsBacklogRequirementReferenceViewData viewData = new RequirementsBacklogRequirementReferenceViewData();

                // The query id is the entity id of the customized view type when there is one,
                // otherwise of the view type.
                viewData.QueryId = Ixtevo.RiaFramework.RiaServices.EntityService.GetEntityId(session, customizedViewType ?? (object)viewType);
                viewData.DataServiceKind = DataServiceKind.TreeQueryService;

                // The context revision point is passed in, so rows from revision tables produce
                // ids tied to that revision.
                viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, viewDataResultRow, queryResult.TreeQuery.ContextRevisionPoint);

                // Domain element properties go through their own accessor. Plain columns are read
                // by looking up their alias in BuiltInPropertyQueryResultAliases, keyed by the
                // BuiltInPropertyName set in the Create methods.
                viewData.Identifier = queryResult.BuiltInDomainElementPropertyValue<string>(viewDataResultRow, "Identifier");
                viewData.PlannedWorkload = queryResult.BuiltInDomainElementPropertyValue<long>(viewDataResultRow, "PlannedWorkload");
                viewData.Name = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                viewData.StereoTypeName = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
                viewData.CurrentStateIcon = (byte[])viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
                // The value has to be boxed exactly as a long for the "as" conversion to keep it.
                // A null, a DBNull or any other numeric type turns into 0.
                viewData.CurrentStatePosition = (viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStatePosition"]] as long?) ?? default(long);
                viewData.CurrentStateName = (string)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
                // The second argument is the BuiltInPropertyName and the third is the entity name
                // used for the resulting id.
                viewData.RequirementId = queryResult.GetResultEntityId(viewDataResultRow, "RequirementId", "IDomainElement");
                viewData.StereoTypeId = queryResult.GetResultEntityId(viewDataResultRow, "StereoTypeId", "IStereoType");
                viewData.CurrentStateId = queryResult.GetResultEntityId(viewDataResultRow, "CurrentStateId", "IState");
                viewData.RelativeRank = (viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["RelativeRank"]] as long?) ?? default(long);
                viewData.ElementRankId = queryResult.GetResultEntityId(viewDataResultRow, "ElementRankId", "ElementRank");
                viewData.IsFixed = queryResult.BuiltInDomainElementPropertyValue<bool>(viewDataResultRow, "IsFixed");
                // TimeStamp is unboxed directly. RequirementTimeStamp below instead falls back to
                // DateTime's default value when its column is null or of another type.
                viewData.TimeStamp = (System.DateTime)viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                viewData.RequirementTimeStamp = (viewDataResultRow[queryResult.BuiltInPropertyQueryResultAliases["RequirementTimeStamp"]] as System.DateTime?) ?? default(System.DateTime);
                // Takes the values of result columns outside the built-in properties.
                viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(viewDataResultRow);

                // Must run before the second pass. It sets viewData.Requirement, and the second
                // pass reads the assigned project users from it.
                CreateChildViewDatasForViewCompositions(session, viewType, customizedViewType, queryResult, viewData, viewDataResultRow);

                // Starts each row with an empty lazy collection.
                // LoadViewDataForLazyChildCollections replaces it the same way when the subtree is
                // loaded.
                viewData.AdditionalChildRows = new Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<ViewData>(0);

                viewDataCollection.Add(viewData);
            }

            if (viewDataCollection.Any())
            {
                // RequirementId.Id is the IDomainElementID selected for each row. These ids go
                // straight into the SQL IN lists below.
                var requirementIds = viewDataCollection.OfType<RequirementsBacklogRequirementReferenceViewData>().Select(vd => vd.RequirementId.Id).ToList();
                Queue<string> stringQueue = new Queue<string>();

                // Splits the ids into comma-separated chunks of at most 1000, so each IN list
                // stays bounded. For example, 2500 ids become three chunks of 1000, 1000 and 500.
                // The loop empties requirementIds.
                while (requirementIds.Count > 0)
                {
                    int elements = System.Math.Min(1000, requirementIds.Count);
                    stringQueue.Enqueue(string.Join(", ", requirementIds.GetRange(0, elements)));
                    requirementIds.RemoveRange(0, elements);
                }

                // These lists collect results across all chunks. Each is later matched against
                // every row's requirement id.
                List<System.Collections.Hashtable> variationAssets = new List<System.Collections.Hashtable>();
                List<System.Collections.Hashtable> containsRelationItems = new List<System.Collections.Hashtable>();
                List<System.Collections.Hashtable> derivedRelationItems = new List<System.Collections.Hashtable>();
                List<System.Collections.Hashtable> dependsRelationItems = new List<System.Collections.Hashtable>();
                List<System.Collections.Hashtable> useCaseDerivedRelationItems = new List<System.Collections.Hashtable>();

                // Each chunk runs one query for relationships whose client or server end is in the
                // chunk. {0} appears twice in the statement. The four subtype names are the full
                // names of the relation types, matched against SubtypeName.
                foreach (var result in stringQueue)
                {
                    string sql = string.Format("SELECT ClientElementID, ServerElementID, SubtypeName FROM IDomainDependency " +
                                               "INNER JOIN IDependsRelationship ON IDomainDependencyID = IDependsRelationshipID and " +
                                               "(SubtypeName = '{1}' or SubtypeName = '{2}' or " +
                                               "SubtypeName = '{3}' or SubtypeName = '{4}') " +
                                               "WHERE ClientElementID in ({0}) or ServerElementID in ({0});",
                                result, typeof(ContainsReqRship).FullName, typeof(DerivedReqRship).FullName,
                                typeof(DependsReqRship).FullName, typeof(UseCaseDerivedReqRshp).FullName);
                    // List() runs the query once. Each map row is cast to Hashtable, and the four
                    // filters below re-enumerate that loaded list, not the database.
                    var dependsRelationships = session.GetNHibernateSession().CreateSQLQuery(sql).SetResultTransformer(new AliasToEntityMapResultTransformer()).List().Cast<System.Collections.Hashtable>();
                    // Variation assets are loaded per chunk with the same id string and are
                    // resolved per row later.
                    variationAssets.AddRange(BacklogSqlQueries.GetVariationAssets(session, result));
                    containsRelationItems.AddRange(dependsRelationships.Where(item => (string)item["SubtypeName"] == typeof(ContainsReqRship).FullName).ToList());
                    derivedRelationItems.AddRange(dependsRelationships.Where(item => (string)item["SubtypeName"] == typeof(DerivedReqRship).FullName).ToList());
                    dependsRelationItems.AddRange(dependsRelationships.Where(item => (string)item["SubtypeName"] == typeof(DependsReqRship).FullName).ToList());
                    useCaseDerivedRelationItems.AddRange(dependsRelationships.Where(item => (string)item["SubtypeName"] == typeof(UseCaseDerivedReqRshp).FullName).ToList());
                }
                
                // Computed once for the global RequirementReference stereotype. The same object is
                // assigned to every row.
                var stereoTypeHierarchy = IStereoTypeExtension.GetStereoTypeHierarchy(SessionExtension.GetGlobalStereoTypeByType(session, typeof(RequirementReference)), session);

                // Every row gets fresh lists, so rows never share or add to each other's id lists.
                foreach (var viewData in viewDataCollection.OfType<RequirementsBacklogRequirementReferenceViewData>())
                {
                    if (viewData != null)
                    {
                        viewData.StereoTypeHierarchy = stereoTypeHierarchy;
                        viewData.BaseUseCaseIds = new List<Ixtevo.RiaFramework.RiaViewData.EntityId>();
                        viewData.BaseRequirementIds = new List<Ixtevo.RiaFramework.RiaViewData.EntityId>();
                        viewData.DerivedRequirementIds = new List<Ixtevo.RiaFramework.RiaViewData.EntityId>();
                        viewData.ContainedInRequirementIds = new List<Ixtevo.RiaFramework.RiaViewData.EntityId>();
                        viewData.ContainedRequirementIds = new List<Ixtevo.RiaFramework.RiaViewData.EntityId>();
                        viewData.DependentRequirementIds = new List<Ixtevo.RiaFramework.RiaViewData.EntityId>();
                        viewData.DependsOnRequirementIds = new List<Ixtevo.RiaFramework.RiaViewData.EntityId>();

                        // Each relation list feeds two properties with the column pair swapped,
                        // which gives the two directions of that relation kind. Use-case
                        // derivations are read only with ClientElementID first and are typed as
                        // IUseCase.
                        viewData.BaseUseCaseIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(viewData.RequirementId.Id, useCaseDerivedRelationItems, "ClientElementID", "ServerElementID", typeof(IUseCase)));
                        viewData.BaseRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(viewData.RequirementId.Id, derivedRelationItems, "ClientElementID", "ServerElementID", typeof(Requirement)));
                        viewData.DerivedRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(viewData.RequirementId.Id, derivedRelationItems, "ServerElementID", "ClientElementID", typeof(Requirement)));
                        viewData.ContainedInRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(viewData.RequirementId.Id, containsRelationItems, "ClientElementID", "ServerElementID", typeof(Requirement)));
                        viewData.ContainedRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(viewData.RequirementId.Id, containsRelationItems, "ServerElementID", "ClientElementID", typeof(Requirement)));
                        viewData.DependsOnRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(viewData.RequirementId.Id, dependsRelationItems, "ClientElementID", "ServerElementID", typeof(Requirement)));
                        viewData.DependentRequirementIds.AddRange(RequirementsBacklogRequirementViewTreeGridService.ToEntityIds(viewData.RequirementId.Id, dependsRelationItems, "ServerElementID", "ClientElementID", typeof(Requirement)));
                        // Uses the variation assets of all chunks together with this row's
                        // requirement id.
                        viewData.VariationAssetIds = BacklogSqlQueries.GetVariationAssetIds<Variation>(session, viewData.RequirementId.Id, variationAssets);

                        // Names are collected from the child Requirement's associated project
                        // users. When no child Requirement was attached, the list stays empty.
                        var assignedUsers = new List<string>();
                        if (viewData.Requirement?.AssociatedProjectUserViews.Items != null)
                        {
                            // Carries the last non-blank name forward, so a blank name repeats the
                            // one before it and items before the first name add nothing. Example:
                            // names "", "Ann", " ", "Bob" add Ann, Ann, Bob. Duplicates are kept.
                            string previousEditedByValue = null;
                            foreach (AssociatedProjectUserDetailViewData item in viewData.Requirement.AssociatedProjectUserViews.Items)
                            {
                                if (!string.IsNullOrWhiteSpace(item.DatabaseUserFullName))
                                    previousEditedByValue = item.DatabaseUserFullName;
                                item.WorkingTime.ToString();

                                if (previousEditedByValue != null)
                                {
                                    assignedUsers.Add(previousEditedByValue);
                                }
                            }
                        }

                        var assignedResourcesProperty = new AssignedResourcesProperty();
                        // Uses the child Requirement's Id when a child exists, otherwise the row's
                        // RequirementId.
                        AssignedResourcesPropertyHelper.InitAssignedResourcesPropertyForRequirement(assignedResourcesProperty, viewData.Requirement?.Id ?? viewData.RequirementId?.Id);

                        // Sorted with the default string comparer and joined with ", ". For
                        // example, Bob and Ann become "Ann, Bob".
                        assignedResourcesProperty.Names = string.Join(", ", assignedUsers.OrderBy(name => name));

                        // The property is stored as a JSON string, not as an object.
                        viewData.AssociatedProjectUsers = JsonConvert.SerializeObject(assignedResourcesProperty);
                    }
                }


            }

            return viewDataCollection;
        }

        /// <summary>
        /// Only tree-query child compositions with the role name "Requirement" are handled; all
        /// others are ignored here. The sub-query result is found by the composition's query key.
        /// The current row is passed as the parent row, so the child service sees only that row's
        /// children.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsBacklogRequirementReferenceViewData viewData, System.Collections.Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewComposition.ChildViewType;
                if (TreeQueryConstants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                    string queryKey = GetQueryKey(queryResult.TreeQuery, viewComposition);
                    if (viewComposition.ChildRoleName == "Requirement")
                    {
                        TreeQuerySqlResult childQueryResult = SubQueryResult(queryResult, queryKey);
                        if (childQueryResult != null)
                        {
                            // The cast needs the service registered for the child view type to be
                            // an AssociatedProjectUserRequirementViewTreeGridService. Any other
                            // type throws an InvalidCastException.
                            var childViewDatas = ((AssociatedProjectUserRequirementViewTreeGridService)GetTreeGridQueryService(session, viewComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, queryKey, childQueryResult, viewDataSqlResultRow);
                            // Keeps only the first child view data. With no child rows,
                            // Requirement stays null.
                            viewData.Requirement = childViewDatas.Cast<AssociatedProjectUserRequirementViewData>().ToList().FirstOrDefault();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The order matters. Sub queries and manual composition sub queries use the base query's
        /// results, and CreateViewDatas with a null parent row then reads the base rows.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(RiaSession session, TreeQuery query, TreeQueryContext queryContext, ViewType viewType, CustomizedViewType customizedViewType)
        {
            var queryService = new Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.TreeQuerySqlService(session, query);
            queryService.ExecuteSqlBaseQuery(queryContext);
            queryService.ExecuteSqlSubQueries();
            base.ExecuteSqlManualViewCompositionSubQueries(session, queryService, query, queryContext, viewType, customizedViewType);
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, queryService.Result, null);
        }

        /// <summary>
        /// Replaces the lazy child collection with an empty one and marks the lazy children as
        /// loaded, so callers see a finished, empty set.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsBacklogRequirementReferenceViewData viewData, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters)
        {
            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
            }
            viewData.AdditionalChildRows = new Ixtevo.RiaFramework.RiaViewData.LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
        }

        /// <summary>
        /// Decision order: a view data of the wrong type throws. Without a request, depth 0 stops
        /// at once; any other depth reloads the lazy collection and recurses. With a request,
        /// DontRefresh stops, and the lazy collection is reloaded only if either side already marks
        /// it as loaded. After that, children are visited with depth minus one.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest subTreeRequest, int depth, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filters)
        {
            RequirementsBacklogRequirementReferenceViewData concreteViewData = viewData as RequirementsBacklogRequirementReferenceViewData;
            if (concreteViewData == null)
            {
                throw new System.ArgumentException("view data must be of type RequirementsBacklogRequirementReferenceViewData", "viewData");
            }
            if (subTreeRequest == null)
            {
                if (depth == 0)
                {
                    return;
                }
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, concreteViewData, subTreeRequest, depth, filters);
            }
            else
            {
                if (subTreeRequest.DontRefresh)
                {
                    return;
                }
                if ((viewData.AreLazyChildrenLoaded) || (subTreeRequest.AreLazyChildrenLoaded))
                {
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, concreteViewData, subTreeRequest, depth, filters);
                }
            }

            foreach (ViewTypeComposition viewComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewComposition.ChildViewType;
                if (TreeQueryConstants.TreeQueryViewType.IsTreeQueryViewType(childViewType))
                {
                    CustomizedViewType customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewComposition);
                    TreeGridServiceBase childViewTreeQueryService = GetTreeGridQueryService(session, viewComposition.ChildViewType);
                    List<ViewData> childViewDatas = null;
                    // The only child handled is the attached Requirement view data from
                    // CreateChildViewDatasForViewCompositions. Other roles leave childViewDatas
                    // null and are skipped.
                    if (viewComposition.ChildRoleName == "Requirement")
                    {
                        if (concreteViewData.Requirement != null)
                        {
                            childViewDatas = new List<ViewData>
                            {
                                concreteViewData.Requirement
                            };
                        }
                    }
                    if (childViewDatas != null)
                    {
                        foreach (ViewData childViewData in childViewDatas)
                        {
                            Ixtevo.RiaFramework.RiaServiceInterface.SubTreeRequest childSubTreeRequest;
                            // Without a request every child is loaded to depth minus one. With a
                            // request, only children that have a matching sub request, found by
                            // ViewDataId, are loaded.
                            if (subTreeRequest == null)
                            {
                                childViewTreeQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                            }
                            else if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                            {
                                childViewTreeQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                            }
                        }
                    }
                }
            }
            // Extension rows are loaded with the same request and depth minus one as the
            // compositions.
            if (concreteViewData.AdditionalChildRows != null)
            {
                LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, concreteViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Sets up a context only under a package query for the backlog package view. Each
        /// reference's IElement.OwnerID is then matched against the parent package's entity
        /// identifier. Under any other parent no context is set here.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(TreeQuery parentQuery, TreeQuery thisQuery, ViewTypeComposition viewTypeComposition)
        {
            if ((parentQuery.SourceTable.EntityName == "IPackage") && (viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsBacklogPackageViewData"))
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // Hidden, so OwnerID is selected only to link rows to the parent and does not show
                // as a grid column.
                TreeQueryColumnValueProperty ieElementsProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"), typeof(long), "OwnerID");
                ieElementsProperty.IsHidden = true;
                thisQuery.TreeQueryProperties.Add(ieElementsProperty);
                thisQuery.ContextProperty = ieElementsProperty;
            }
        }

        /// <summary>
        /// Child compositions are never lazy. CreateViewDatas attaches the Requirement child right
        /// away from the sub-query result.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No composition is manual, so none of them is given to
        /// ExecuteSqlManualViewCompositionSubQueries as handled by this service.
        /// </summary>
        public override bool IsManualViewTypeComposition(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Relationships are not resolved through the HierarchicalOwnerId path for any composition.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns null for every input. Rows from this service come through QueryViewData and
        /// CreateViewDatas.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Ixtevo.RiaFramework.RiaFilter.Filter> filter)
        {
            return null;
        }

        #region GetQueryTable methods

        /// <summary>
        /// The physical table is the revision table or the plain one, while the logical name stays
        /// IDomainDependency. Revision tables keep their own row id apart from the entity id and
        /// add a revision point field. SubtypeName is the discriminator column that
        /// EntitySubTypeName is matched against.
        /// </summary>
        public TreeQueryTable GetQueryTable_RequirementReference(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable dbTable = new TreeQueryTable(getRevisionTable ? "IDomainDependencyRevision" : "IDomainDependency", "IDomainDependency", tableAlias, getRevisionTable);
            if (getRevisionTable == true)
            {
                dbTable.TableIdentifierField = "IDomainDependencyRevisionID";
                dbTable.EntityIdentifierField = "IDomainDependencyID";
                dbTable.RevisionPointIdentifierField = "IDomainDependencyRevisionPointID";
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementReferenceRevision";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                dbTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";
            }
            else
            {
                dbTable.TableIdentifierField = "IDomainDependencyID";
                dbTable.EntityIdentifierField = dbTable.TableIdentifierField;
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                dbTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.RequirementReference";
            }
            dbTable.EntitySubTypeNameField = "SubtypeName";
            // The base alias is built by appending "_" and the entity name. This keeps aliases
            // unique for each chain, even when the same base table appears under several joined
            // tables.
            dbTable.BaseTable = GetQueryTable_IDependsRelationship(tableAlias + "_" + "IDependsRelationship", getRevisionTable);
            return dbTable;
        }

        /// <summary>
        /// This table has no subtype name of its own, so the subtype filter comes from the top
        /// table. Its base is IElement, which ends the chain.
        /// </summary>
        public TreeQueryTable GetQueryTable_IDependsRelationship(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable dbTable = new TreeQueryTable(getRevisionTable ? "IDependsRelationshipRevision" : "IDependsRelationship", "IDependsRelationship", tableAlias, getRevisionTable);
            if (getRevisionTable == true)
            {
                dbTable.TableIdentifierField = "IDependsRelationshipRevisionID";
                dbTable.EntityIdentifierField = "IDependsRelationshipID";
                dbTable.RevisionPointIdentifierField = "IDependsRelationshipRevisionPointID";
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IDependsRelationshipRevision";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                dbTable.TableIdentifierField = "IDependsRelationshipID";
                dbTable.EntityIdentifierField = dbTable.TableIdentifierField;
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IDependsRelationship";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            dbTable.BaseTable = GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);
            return dbTable;
        }

        /// <summary>
        /// Ends every chain in this service. Only here do revision tables add the revision kind and
        /// deleted-stub fields. HierarchicalOwnerId and the StereoTypeID-driven user-defined
        /// properties hang off this table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable dbTable = new TreeQueryTable(getRevisionTable ? "IElementRevision" : "IElement", "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable == true)
            {
                dbTable.TableIdentifierField = "IElementRevisionID";
                dbTable.EntityIdentifierField = "IElementID";
                dbTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                dbTable.RevisionKindField = "RevisionKind";
                dbTable.DeletedRevisionStubField = "DeletedRevisionStub";
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                dbTable.VersionField = "Version";
            }
            else
            {
                dbTable.TableIdentifierField = "IElementID";
                dbTable.EntityIdentifierField = dbTable.TableIdentifierField;
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                dbTable.VersionField = "Version";
            }
            dbTable.HierarchyIdPathField = "HierarchicalOwnerId";
            dbTable.IsElementUserdefinedPropertiesOwner = true;
            dbTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return dbTable;
        }

        /// <summary>
        /// The Requirement table is IDomainElement filtered by the Requirement subtype name. Its
        /// base is IElement directly, which the Requirement join uses for IElementID.
        /// </summary>
        public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable dbTable = new TreeQueryTable(getRevisionTable ? "IDomainElementRevision" : "IDomainElement", "IDomainElement", tableAlias, getRevisionTable);
            if (getRevisionTable == true)
            {
                dbTable.TableIdentifierField = "IDomainElementRevisionID";
                dbTable.EntityIdentifierField = "IDomainElementID";
                dbTable.RevisionPointIdentifierField = "IDomainElementRevisionPointID";
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                dbTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            }
            else
            {
                dbTable.TableIdentifierField = "IDomainElementID";
                dbTable.EntityIdentifierField = dbTable.TableIdentifierField;
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                dbTable.EntitySubTypeName = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            }
            dbTable.EntitySubTypeNameField = "SubtypeName";
            dbTable.BaseTable = GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);
            return dbTable;
        }

        /// <summary>
        /// Has no base table. That is why the stereotype Name and IStereoTypeID columns are read
        /// from this table itself.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable dbTable = new TreeQueryTable(getRevisionTable ? "IStereoTypeRevision" : "IStereoType", "IStereoType", tableAlias, getRevisionTable);
            if (getRevisionTable == true)
            {
                dbTable.TableIdentifierField = "IStereoTypeRevisionID";
                dbTable.EntityIdentifierField = "IStereoTypeID";
                dbTable.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                dbTable.RevisionKindField = "RevisionKind";
                dbTable.DeletedRevisionStubField = "DeletedRevisionStub";
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                dbTable.VersionField = "Version";
            }
            else
            {
                dbTable.TableIdentifierField = "IStereoTypeID";
                dbTable.EntityIdentifierField = dbTable.TableIdentifierField;
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                dbTable.VersionField = "Version";
            }
            return dbTable;
        }

        /// <summary>
        /// The chain runs IState, then IStateElement, then IElement. The state Name lives on
        /// IElement, two levels below the joined IState table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable dbTable = new TreeQueryTable(getRevisionTable ? "IStateRevision" : "IState", "IState", tableAlias, getRevisionTable);
            if (getRevisionTable == true)
            {
                dbTable.TableIdentifierField = "IStateRevisionID";
                dbTable.EntityIdentifierField = "IStateID";
                dbTable.RevisionPointIdentifierField = "IStateRevisionPointID";
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                dbTable.TableIdentifierField = "IStateID";
                dbTable.EntityIdentifierField = dbTable.TableIdentifierField;
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            dbTable.BaseTable = GetQueryTable_IStateElement(tableAlias + "_" + "IStateElement", getRevisionTable);
            return dbTable;
        }

        /// <summary>
        /// A middle link only. It contributes identifiers and type ids and passes the alias on to
        /// IElement.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable dbTable = new TreeQueryTable(getRevisionTable ? "IStateElementRevision" : "IStateElement", "IStateElement", tableAlias, getRevisionTable);
            if (getRevisionTable == true)
            {
                dbTable.TableIdentifierField = "IStateElementRevisionID";
                dbTable.EntityIdentifierField = "IStateElementID";
                dbTable.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                dbTable.TableIdentifierField = "IStateElementID";
                dbTable.EntityIdentifierField = dbTable.TableIdentifierField;
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }
            dbTable.BaseTable = GetQueryTable_IElement(tableAlias + "_" + "IElement", getRevisionTable);
            return dbTable;
        }

        #endregion

        #region Additional CreateProperty methods

        /// <summary>
        /// Filled from containsRelationItems with ServerElementID first. It is not selectable and
        /// carries no column.
        /// </summary>
        private TreeQueryProperty CreateContainedRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "ContainedRequirementIds";
            newProperty.IsBuiltInProperty = true;
            newProperty.IsSelectable = false;

            return newProperty;
        }

        /// <summary>
        /// Filled from containsRelationItems with ClientElementID first, the opposite direction to
        /// ContainedRequirementIds.
        /// </summary>
        private TreeQueryProperty CreateContainedInRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "ContainedInRequirementIds";
            newProperty.IsBuiltInProperty = true;
            newProperty.IsSelectable = false;

            return newProperty;
        }

        /// <summary>
        /// Filled from derivedRelationItems with ClientElementID first.
        /// </summary>
        private TreeQueryProperty CreateBaseRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "BaseRequirementIds";
            newProperty.IsBuiltInProperty = true;
            newProperty.IsSelectable = false;

            return newProperty;
        }

        /// <summary>
        /// Filled from derivedRelationItems with ServerElementID first, the opposite direction to
        /// BaseRequirementIds.
        /// </summary>
        private TreeQueryProperty CreateDerivedRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "DerivedRequirementIds";
            newProperty.IsBuiltInProperty = true;
            newProperty.IsSelectable = false;

            return newProperty;
        }

        /// <summary>
        /// Filled from dependsRelationItems with ClientElementID first.
        /// </summary>
        private TreeQueryProperty CreateDependsOnRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "DependsOnRequirementIds";
            newProperty.IsBuiltInProperty = true;
            newProperty.IsSelectable = false;

            return newProperty;
        }

        /// <summary>
        /// Filled from dependsRelationItems with ServerElementID first, the opposite direction to
        /// DependsOnRequirementIds.
        /// </summary>
        private TreeQueryProperty CreateDependentRequirementIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "DependentRequirementIds";
            newProperty.IsBuiltInProperty = true;
            newProperty.IsSelectable = false;

            return newProperty;
        }

        /// <summary>
        /// Filled from useCaseDerivedRelationItems with ClientElementID first, and the ids are
        /// typed as IUseCase.
        /// </summary>
        private TreeQueryProperty CreateBaseUseCaseIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "BaseUseCaseIds";
            newProperty.IsBuiltInProperty = true;
            newProperty.IsSelectable = false;

            return newProperty;
        }

        /// <summary>
        /// A string-typed custom property with IsSelectable left at its default. Its value is the
        /// JSON built in the second pass of CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateAssociatedProjectUsersProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(string), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "AssociatedProjectUsers";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// RelativeRank is read as a long from attributeTable. CreateViewDatas turns a null value
        /// into 0.
        /// </summary>
        private TreeQueryProperty CreateRelativeRankProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "RelativeRank");

            newProperty.BuiltInPropertyName = "RelativeRank";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// ElementRankID is the identifier column of the ElementRank table. It is read back as an
        /// ElementRank entity id under the key "ElementRankId".
        /// </summary>
        private TreeQueryProperty CreateElementRankIdProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable, typeof(long), viewAttribute.Name, displayName, "ElementRankID");

            newProperty.BuiltInPropertyName = "ElementRankId";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        #endregion

        #region GetQueryTable methods

        /// <summary>
        /// Has no base table. Its ElementID column is the join target for IElement.IElementID in
        /// CreateQueryJoinForViewTypePath.
        /// </summary>
        public TreeQueryTable GetQueryTable_ElementRank(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable dbTable = new TreeQueryTable(getRevisionTable ? "ElementRankRevision" : "ElementRank", "ElementRank", tableAlias, getRevisionTable);
            if (getRevisionTable == true)
            {
                dbTable.TableIdentifierField = "ElementRankRevisionID";
                dbTable.EntityIdentifierField = "ElementRankID";
                dbTable.RevisionPointIdentifierField = "ElementRankRevisionPointID";
                dbTable.RevisionKindField = "RevisionKind";
                dbTable.DeletedRevisionStubField = "DeletedRevisionStub";
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRankRevision";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.ElementRankRevision";
                dbTable.VersionField = "Version";
            }
            else
            {
                dbTable.TableIdentifierField = "ElementRankID";
                dbTable.EntityIdentifierField = dbTable.TableIdentifierField;
                dbTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank";
                dbTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.ElementRank";
                dbTable.VersionField = "Version";
            }
            return dbTable;
        }

        #endregion

        #region Additional CreateProperty methods

        /// <summary>
        /// A Boolean-kind domain element property. It is read back through
        /// BuiltInDomainElementPropertyValue&lt;bool&gt;.
        /// </summary>
        private TreeQueryProperty CreateIsFixedProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryDomainElementProperty(attributeTable, TreeQueryConstants.TreeQueryDomainElementPropertyTypeKind.Boolean, typeof(bool), viewAttribute.Name, displayName, "IsFixed");

            newProperty.BuiltInPropertyName = "IsFixed";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// Not selectable. CreateViewDatas fills it from the variation assets loaded for all
        /// chunks.
        /// </summary>
        private TreeQueryProperty CreateVariationAssetIdsProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryCustomProperty(attributeTable, typeof(List<Ixtevo.RiaFramework.RiaViewData.EntityId>), viewAttribute.Name, displayName);

            newProperty.BuiltInPropertyName = "VariationAssetIds";
            newProperty.IsBuiltInProperty = true;
            newProperty.IsSelectable = false;

            return newProperty;
        }

        #endregion

        #region Additional CreateProperty methods

        /// <summary>
        /// TimeStamp is taken from the IElement base of attributeTable. The direct DateTime cast in
        /// CreateViewDatas expects a value in every row.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.DateTime), viewAttribute.Name, displayName, "TimeStamp");

            newProperty.BuiltInPropertyName = "TimeStamp";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        /// <summary>
        /// Same column and type as TimeStamp. Only the BuiltInPropertyName differs, so both can be
        /// selected side by side from different attribute tables under separate aliases.
        /// </summary>
        private TreeQueryProperty CreateRequirementTimeStampProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            TreeQueryProperty newProperty = new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"), typeof(System.DateTime), viewAttribute.Name, displayName, "TimeStamp");

            newProperty.BuiltInPropertyName = "RequirementTimeStamp";
            newProperty.IsBuiltInProperty = true;

            return newProperty;
        }

        #endregion
    }
}
