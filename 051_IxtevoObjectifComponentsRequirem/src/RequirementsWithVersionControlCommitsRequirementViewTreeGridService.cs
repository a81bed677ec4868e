/*
 * Describes a requirement tree-grid view to the tree query engine, runs its SQL, and turns the
 * result rows into RequirementsWithVersionControlCommitsRequirementViewData objects. The table
 * factories at the end build the requirement table and the stereo type and state tables, each
 * chained to its base tables, and CreateQueryJoinForViewTypePath links them. CreateProperty maps
 * each view attribute name to a factory that says which column or domain element property feeds
 * it. QueryViewData runs the base query and then the sub-queries, and then calls CreateViewDatas,
 * which fills each row in two passes. LoadSubTree and LoadViewDataForLazyChildCollections later
 * fill the lazy commit-revision children and walk child services down to a given depth.
 */
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Text;
using Ixtevo.RiaFramework.RiaServicesNHibernate;
using NHibernate;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.Constants;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService.SqlResults;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData.Properties;
using Ixtevo.Objectif.Components.EntityComponent.Entities;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.EntityComponent.EntityExtensions;
using Ixtevo.RiaFramework.RiaFilter;
using Ixtevo.RiaFramework.RiaServices;
using Ixtevo.RiaFramework.RiaServiceInterface;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// This class provides TreeGrid query metadata and implements query execution for the
    /// type RequirementsWithVersionControlCommitsRequirementViewData.
    /// </summary>
    public class RequirementsWithVersionControlCommitsRequirementViewTreeGridService
        : TreeGridServiceBase
    {
#region TreeQueryProperty Factory implementations
        #region Custom Property Factories
        /// <summary>
        /// Unlike the column-backed factories below, this passes no source column or domain element
        /// key, only the value type and names. CreateViewDatas fills StereoTypeHierarchy itself in
        /// its second pass by loading the stereo type entity.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeHierarchyProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(
                attributeTable,
                typeof (System.String),
                viewAttribute.Name,
                displayName)
            {
                BuiltInPropertyName = "StereoTypeHierarchy",
                IsBuiltInProperty = true
            };
        }
        /// <summary>
        /// Also passes no source column or key. CreateViewDatas fills AssociatedProjectUsers in its
        /// second pass by joining the names of the child AssociatedProjectUserViews rows.
        /// </summary>
        private TreeQueryProperty CreateAssociatedProjectUsersProperty(TreeQueryTable attributeTable, ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryCustomProperty(
                attributeTable,
                typeof (System.String),
                viewAttribute.Name,
                displayName)
            {
                BuiltInPropertyName = "AssociatedProjectUsers",
                IsBuiltInProperty = true
            };
        }
            
        #endregion Custom Property Factories

        #region Built-in Property Factories
        /// <summary>
        /// The last constructor argument names the domain element property to read. CreateViewDatas
        /// reads the value back with BuiltInDomainElementPropertyValue under the key "Identifier",
        /// so that key and BuiltInPropertyName must stay equal for the value to arrive.
        /// </summary>
        private TreeQueryProperty CreateIdentifierProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.Text,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "Identifier")
            {
                BuiltInPropertyName = "Identifier",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// A LargeText domain element property shown as plain text. The next seven factories have
        /// the same shape and differ only in the property key, which is also the key
        /// CreateViewDatas passes to BuiltInDomainElementPropertyValue.
        /// </summary>
        private TreeQueryProperty CreateContentProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "Content")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                BuiltInPropertyName = "Content",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Same large plain-text shape as Content, keyed "SourceOther" both for the query and for
        /// the read-back in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateSourceOtherProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "SourceOther")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                BuiltInPropertyName = "SourceOther",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Same large plain-text shape, keyed "ApproachAndReason"; renaming the key here also
        /// requires changing the matching read in CreateViewDatas.
        /// </summary>
        private TreeQueryProperty CreateApproachAndReasonProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "ApproachAndReason")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                BuiltInPropertyName = "ApproachAndReason",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Same large plain-text shape, keyed "RiskDescription".
        /// </summary>
        private TreeQueryProperty CreateRiskDescriptionProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "RiskDescription")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                BuiltInPropertyName = "RiskDescription",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Same large plain-text shape, keyed "RiskEstimation".
        /// </summary>
        private TreeQueryProperty CreateRiskEstimationProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "RiskEstimation")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                BuiltInPropertyName = "RiskEstimation",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Same large plain-text shape, keyed "Procedures".
        /// </summary>
        private TreeQueryProperty CreateProceduresProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "Procedures")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                BuiltInPropertyName = "Procedures",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Same large plain-text shape, keyed "OtherAcceptanceCriteria".
        /// </summary>
        private TreeQueryProperty CreateOtherAcceptanceCriteriaProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "OtherAcceptanceCriteria")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                BuiltInPropertyName = "OtherAcceptanceCriteria",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Same large plain-text shape, keyed "RemarksToAcceptance".
        /// </summary>
        private TreeQueryProperty CreateRemarksToAcceptanceProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.LargeText,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "RemarksToAcceptance")
            {
                LargeTextFormat = LargeTextFormat.PlainText,
                BuiltInPropertyName = "RemarksToAcceptance",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// The only numeric domain element property. Its kind is Long and its CLR type is Int64,
        /// and CreateViewDatas reads it with BuiltInDomainElementPropertyValue&lt;Int64&gt;, so the
        /// three must agree.
        /// </summary>
        private TreeQueryProperty CreatePlannedWorkloadProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryDomainElementProperty(attributeTable,
                TreeQueryDomainElementPropertyTypeKind.Long,
                typeof(Int64),
                viewAttribute.Name,
                displayName,
                "PlannedWorkload")
            {
                BuiltInPropertyName = "PlannedWorkload",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Name is an ordinary column, so this reads it from the IElement base table found through
        /// BaseTableByEntityName. For the requirement table, that base is the one
        /// GetQueryTable_Requirement attaches under the alias suffix "_IElement".
        /// </summary>
        private TreeQueryProperty CreateNameProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                typeof(string),
                viewAttribute.Name,
                displayName,
                "Name")
            {
                BuiltInPropertyName = "Name",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Also read from the IElement base table. CreateViewDatas unboxes the cell straight to
        /// DateTime, so the column is expected to hold a value in every row.
        /// </summary>
        private TreeQueryProperty CreateTimeStampProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                typeof(DateTime),
                viewAttribute.Name,
                displayName,
                "TimeStamp")
            {
                BuiltInPropertyName = "TimeStamp",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Reads Name from attributeTable as given, not from an IElement base. The IStereoType
        /// table built by GetQueryTable_IStereoType has no base table, so its Name column sits on
        /// that table itself. BuiltInPropertyName "StereoTypeName" is the alias key CreateViewDatas
        /// looks up.
        /// </summary>
        private TreeQueryProperty CreateStereoTypeNameProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable,
                typeof(string),
                viewAttribute.Name,
                displayName,
                "Name")
            {
                BuiltInPropertyName = "StereoTypeName",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Reads the Icon column as a byte array and marks it ByteArrayFormat.Image so the grid can
        /// show it as a picture. CreateViewDatas casts the cell to byte[].
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIconProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable,
                typeof(byte[]),
                viewAttribute.Name,
                displayName,
                "Icon")
            {
                ByteArrayFormat = ByteArrayFormat.Image,
                BuiltInPropertyName = "CurrentStateIcon",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Unlike StereoTypeName, this reads Name from the IElement base of attributeTable. An
        /// IState table from GetQueryTable_IState reaches IElement only through its IStateElement
        /// base.
        /// </summary>
        private TreeQueryProperty CreateCurrentStateNameProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable.BaseTableByEntityName("IElement"),
                typeof(string),
                viewAttribute.Name,
                displayName,
                "Name")
            {
                BuiltInPropertyName = "CurrentStateName",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Reads IStereoTypeID, which is the identifier field of the non-revision IStereoType
        /// table. CreateViewDatas turns it into an entity id through GetResultEntityId with the
        /// entity name "IStereoType".
        /// </summary>
        private TreeQueryProperty CreateStereoTypeIdProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable,
                typeof (System.Int64),
                viewAttribute.Name,
                displayName,
                "IStereoTypeID")
            {
                BuiltInPropertyName = "StereoTypeId",
                IsBuiltInProperty = true
            };
        }

        /// <summary>
        /// Reads IStateID, which is the identifier field of the non-revision IState table.
        /// CreateViewDatas turns it into an entity id with the entity name "IState".
        /// </summary>
        private TreeQueryProperty CreateCurrentStateIdProperty(TreeQueryTable attributeTable,
            ViewAttribute viewAttribute, string displayName)
        {
            return new TreeQueryColumnValueProperty(attributeTable,
                typeof (System.Int64),
                viewAttribute.Name,
                displayName,
                "IStateID")
            {
                BuiltInPropertyName = "CurrentStateId",
                IsBuiltInProperty = true
            };
        }
        #endregion Built-in Property Factories
#endregion


        #region TreeGridServiceBase Overrides
        /// <summary>
        /// The type that CreateViewDatas creates for each result row, and that LoadSubTree requires
        /// for its viewData argument.
        /// </summary>
        public override System.Type ViewDataType
        {
            get { return typeof(RequirementsWithVersionControlCommitsRequirementViewData); }
        }

        /// <summary>
        /// Every query of this view starts at the requirement table. The revision flag chooses
        /// IDomainElementRevision over IDomainElement, and the IElement base table follows the same
        /// flag.
        /// </summary>
        public override TreeQueryTable GetSourceTable(string aliasName, bool getRevisionTable)
        {
            return GetQueryTable_Requirement(aliasName, getRevisionTable);
        }

        /// <summary>
        /// Matches the EntityTypeId and EntitySubTypeName that GetQueryTable_Requirement sets on
        /// the non-revision table.
        /// </summary>
        public override string SourceEntityFullName
        {
            get { return "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement"; }
        }

        /// <summary>
        /// Matches the entity name passed as the second argument of the TreeQueryTable constructor
        /// in GetQueryTable_Requirement.
        /// </summary>
        public override string SourceEntityTableName
        {
            get { return "IDomainElement"; }
        }

        /// <summary>
        /// Gives a join for only two navigation paths, StereoType and CurrentState, and only when
        /// the parent table has an IElement base. The foreign key columns StereoTypeID and
        /// CurrentStateID belong to IElement. For example, a parent requirement table with
        /// navigation "CurrentState" and target IState gets the second join.
        /// </summary>
        public override TreeQueryJoin CreateQueryJoinForViewTypePath(
            TreeQuery treeQuery,
            TreeQueryTable parentTable,
            ViewTypePath viewTypePath,
            CustomizedViewTypePath customizedViewTypePath,
            string viewTypeNavigationPath)
        {
            // StereoType
            if (parentTable.BaseTableByEntityName("IElement") != null &&
                (viewTypePath.NavigationProperty == "StereoType" &&
                 viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType"))
            {
                // Joins IElement.StereoTypeID of the parent to IStereoTypeID of a new IStereoType
                // table. CreateTableAlias gives the new table its alias, which keeps several joins
                // apart. The parent's IsRevisionTable is passed on, so a query over revisions
                // joins the revision tables as well.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "StereoTypeID", this.GetQueryTable_IStereoType(treeQuery.CreateTableAlias("IStereoType"), parentTable.IsRevisionTable), null, "IStereoTypeID")
                {
                    IsBuiltIn = true
                };
            }
            // CurrentState
            if (parentTable.BaseTableByEntityName("IElement") != null &&
                (viewTypePath.NavigationProperty == "CurrentState" &&
                 viewTypePath.TargetElementFullName == "Ixtevo.Objectif.Components.EntityComponent.Entities.IState"))
            {
                // Same pattern for IElement.CurrentStateID and IStateID. The IState table created
                // here brings its IStateElement and IElement base tables with it.
                return new TreeQueryJoin(viewTypeNavigationPath, parentTable, "IElement", "CurrentStateID", this.GetQueryTable_IState(treeQuery.CreateTableAlias("IState"), parentTable.IsRevisionTable), null, "IStateID")
                {
                    IsBuiltIn = true
                };
            }
            // Any other navigation path, or a parent without an IElement base, gets no join from
            // this service.
            return null;
        }

        /// <summary>
        /// Picks the factory by an exact, case-sensitive comparison of viewAttribute.Name with each
        /// string in turn.
        /// </summary>
        public override TreeQueryProperty CreateProperty(
            TreeQueryTable attributeTable,
            ViewAttribute viewAttribute,
            CustomizedViewAttribute customizedViewAttribute)
        {
            // A customized view attribute replaces only the display name; the factories still
            // choose the column by viewAttribute.Name. For example, a customized DisplayName
            // "Title" on the attribute "Name" gives a column headed "Title" that still reads
            // IElement.Name.
            string displayName = customizedViewAttribute != null ? customizedViewAttribute.DisplayName : viewAttribute.Name;
            // Identifier
            if (viewAttribute.Name == "Identifier")
            { return CreateIdentifierProperty(attributeTable, viewAttribute, displayName); }
            // Content
            if (viewAttribute.Name == "Content")
            { return CreateContentProperty(attributeTable, viewAttribute, displayName); }
            // SourceOther
            if (viewAttribute.Name == "SourceOther")
            { return CreateSourceOtherProperty(attributeTable, viewAttribute, displayName); }
            // ApproachAndReason
            if (viewAttribute.Name == "ApproachAndReason")
            { return CreateApproachAndReasonProperty(attributeTable, viewAttribute, displayName); }
            // RiskDescription
            if (viewAttribute.Name == "RiskDescription")
            { return CreateRiskDescriptionProperty(attributeTable, viewAttribute, displayName); }
            // RiskEstimation
            if (viewAttribute.Name == "RiskEstimation")
            { return CreateRiskEstimationProperty(attributeTable, viewAttribute, displayName); }
            // Procedures
            if (viewAttribute.Name == "Procedures")
            { return CreateProceduresProperty(attributeTable, viewAttribute, displayName); }
            // OtherAcceptanceCriteria
            if (viewAttribute.Name == "OtherAcceptanceCriteria")
            { return CreateOtherAcceptanceCriteriaProperty(attributeTable, viewAttribute, displayName); }
            // RemarksToAcceptance
            if (viewAttribute.Name == "RemarksToAcceptance")
            { return CreateRemarksToAcceptanceProperty(attributeTable, viewAttribute, displayName); }
            // PlannedWorkload
            if (viewAttribute.Name == "PlannedWorkload")
            { return CreatePlannedWorkloadProperty(attributeTable, viewAttribute, displayName); }
            // Name
            if (viewAttribute.Name == "Name")
            { return CreateNameProperty(attributeTable, viewAttribute, displayName); }
            // TimeStamp
            if (viewAttribute.Name == "TimeStamp")
            { return CreateTimeStampProperty(attributeTable, viewAttribute, displayName); }
            // StereoTypeName
            if (viewAttribute.Name == "StereoType Name")
            { return CreateStereoTypeNameProperty(attributeTable, viewAttribute, displayName); }
            // CurrentStateIcon
            if (viewAttribute.Name == "CurrentState Icon")
            { return CreateCurrentStateIconProperty(attributeTable, viewAttribute, displayName); }
            // CurrentStateName
            if (viewAttribute.Name == "CurrentState Name")
            { return CreateCurrentStateNameProperty(attributeTable, viewAttribute, displayName); }
            // StereoTypeId
            if (viewAttribute.Name == "StereoType Id")
            { return CreateStereoTypeIdProperty(attributeTable, viewAttribute, displayName); }
            // CurrentStateId
            if (viewAttribute.Name == "CurrentState Id")
            { return CreateCurrentStateIdProperty(attributeTable, viewAttribute, displayName); }
            // StereoTypeHierarchy
            if (viewAttribute.Name == "StereoTypeHierarchy")
            { return CreateStereoTypeHierarchyProperty(attributeTable, viewAttribute, displayName); }
            // AssociatedProjectUsers
            if (viewAttribute.Name == "AssociatedProjectUsers")
            { return CreateAssociatedProjectUsersProperty(attributeTable, viewAttribute, displayName); }
            
            // Reached by any name not tested above. The names of related attributes contain a
            // space, such as "StereoType Name", while their BuiltInPropertyName does not. A new
            // attribute therefore needs a branch here, a factory, and a matching read in
            // CreateViewDatas.
            throw new Exception("Invalid property name");
        }

        /// <summary>
        /// Works in two modes. With no parent row, it converts the base query rows. With a parent
        /// row, it converts only that parent's sub-query rows for queryKey. The first pass copies
        /// columns and builds child compositions; the second pass fills the values that need
        /// further session lookups.
        /// </summary>
        public override List<ViewData> CreateViewDatas(
            RiaSession session,
            ViewType viewType,
            CustomizedViewType customizedViewType,
            string queryKey,
            TreeQuerySqlResult queryResult,
            Hashtable parentViewDataResultRow)
        {
            // Returned empty when there are no rows, so callers always get a list.
            List<ViewData> viewDatas = new List<ViewData>();
            IEnumerable<Hashtable> queryResultRows;
            if (parentViewDataResultRow == null)
            {
                // The base rows are used when the caller is QueryViewData, which passes a null
                // parent row.
                queryResultRows = GetBaseQueryResultRows(queryResult);
            }
            else
            {
                // A child service takes this path when it is invoked for one parent row, so it
                // sees only the rows of that parent.
                queryResultRows = GetSubQueryResultRowsForParent(queryResult, queryKey, parentViewDataResultRow);
            }

            // A missing result set gives an empty list rather than null.
            if (queryResultRows == null)
                return viewDatas;
            foreach (Hashtable sqlRow in queryResultRows)
            {
                RequirementsWithVersionControlCommitsRequirementViewData viewData =
                    new RequirementsWithVersionControlCommitsRequirementViewData();
                {
                    // Casting to object lets the null-coalescing operator pick between the two
                    // unrelated types. The customized view type supplies the id when there is one;
                    // otherwise the plain view type does.
                    viewData.QueryId = session.GetEntityId((object)customizedViewType ?? viewType);
                    viewData.DataServiceKind = DataServiceKind.TreeQueryService;
                   
                    // ContextRevisionPoint is passed so that an id built from a revision query
                    // refers to the state at that revision point.
                    viewData.EntityId = queryResult.TreeQuery.SourceTable.CreateEntityId(session, sqlRow, queryResult.TreeQuery.ContextRevisionPoint);
                    // Each key here is the BuiltInPropertyName set by the matching factory above.
                    viewData.Identifier = queryResult.BuiltInDomainElementPropertyValue<string>(sqlRow, "Identifier");
                    viewData.Content = queryResult.BuiltInDomainElementPropertyValue<string>(sqlRow, "Content");
                    viewData.SourceOther = queryResult.BuiltInDomainElementPropertyValue<string>(sqlRow, "SourceOther");
                    viewData.ApproachAndReason = queryResult.BuiltInDomainElementPropertyValue<string>(sqlRow, "ApproachAndReason");
                    viewData.RiskDescription = queryResult.BuiltInDomainElementPropertyValue<string>(sqlRow, "RiskDescription");
                    viewData.RiskEstimation = queryResult.BuiltInDomainElementPropertyValue<string>(sqlRow, "RiskEstimation");
                    viewData.Procedures = queryResult.BuiltInDomainElementPropertyValue<string>(sqlRow, "Procedures");
                    viewData.OtherAcceptanceCriteria = queryResult.BuiltInDomainElementPropertyValue<string>(sqlRow, "OtherAcceptanceCriteria");
                    viewData.RemarksToAcceptance = queryResult.BuiltInDomainElementPropertyValue<string>(sqlRow, "RemarksToAcceptance");
                    viewData.PlannedWorkload = queryResult.BuiltInDomainElementPropertyValue<Int64>(sqlRow, "PlannedWorkload");
                    // Column-value properties are read by looking up the result alias stored under
                    // their BuiltInPropertyName, then indexing the row with that alias. The direct
                    // casts require the cell types to match what the factories declare.
                    viewData.Name = (string)sqlRow[queryResult.BuiltInPropertyQueryResultAliases["Name"]];
                    viewData.TimeStamp = (System.DateTime)sqlRow[queryResult.BuiltInPropertyQueryResultAliases["TimeStamp"]];
                    viewData.StereoTypeName = (System.String)sqlRow[queryResult.BuiltInPropertyQueryResultAliases["StereoTypeName"]];
                    viewData.CurrentStateIcon = (System.Byte[])sqlRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateIcon"]];
                    viewData.CurrentStateName = (System.String)sqlRow[queryResult.BuiltInPropertyQueryResultAliases["CurrentStateName"]];
                    // The ids are converted into entity ids for the named entity rather than cast.
                    // StereoTypeId is the value the second pass uses to load the stereo type.
                    viewData.StereoTypeId = queryResult.GetResultEntityId(sqlRow, "StereoTypeId", "IStereoType");
                    viewData.CurrentStateId = queryResult.GetResultEntityId(sqlRow, "CurrentStateId", "IState");
                    // Collects the row's values for any columns outside the built-in set, which
                    // lets added columns reach the grid without new fields.
                    viewData.AdditionalValues = queryResult.GetAdditionalColumnValues(sqlRow);
                    // Must run before the second pass, because that pass reads
                    // AssociatedProjectUserViews, which this call fills.
                    CreateChildViewDatasForViewCompositions(
                        session,
                        viewType,
                        customizedViewType,
                        queryResult,
                        viewData,
                        sqlRow);
                    // Starts with an empty lazy collection. LoadViewDataForLazyChildCollections
                    // replaces it with another empty one when lazy children load.
                    viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
                }
                // Only rows completed by the first pass are added. The second pass iterates this
                // list, not the raw rows.
                viewDatas.Add(viewData);
            }

            // Populate Context Properties Pass 2
            foreach (RequirementsWithVersionControlCommitsRequirementViewData viewData in viewDatas.OfType<RequirementsWithVersionControlCommitsRequirementViewData>())
            {
                // StereoTypeHierarchy
                viewData.StereoTypeHierarchy = (session.QueryEntity<IStereoType>(viewData.StereoTypeId)).GetStereoTypeHierarchy(session);
                // Runs one count query for each view data. The lazy commit-revision collection is
                // created with 1 when at least one commit revision exists and with 0 otherwise.
                // Its items are loaded later by LoadViewDataForLazyChildCollections.
                if (HasVersionControlCommitRevision(session, viewData.Id))
                {
                    viewData.VersionControlCommitRevisions = new LazyViewDataCollection<RequirementsWithVersionControlCommitsRevisionViewData>(1);
                }
                else
                {
                    viewData.VersionControlCommitRevisions = new LazyViewDataCollection<RequirementsWithVersionControlCommitsRevisionViewData>(0);
                }
                // Built fresh for each requirement, so names never carry over between rows.
                List<string> projectUserNames = new List<string>();
                // When the child composition produced no items, the loop is skipped and
                // AssociatedProjectUsers becomes an empty string.
                if (viewData.AssociatedProjectUserViews.Items != null)
                {
                    foreach (var associatedProjectUserView in viewData.AssociatedProjectUserViews.Items)
                    {
                        String userName = null;
                        // Users whose full name is null, empty or whitespace are left out of the
                        // joined text.
                        if (!String.IsNullOrWhiteSpace(associatedProjectUserView.DatabaseUserFullName))
                        {
                            userName = associatedProjectUserView.DatabaseUserFullName;
                        }

                        var workingTimeString = associatedProjectUserView.WorkingTime.ToString();
                        if (userName != null)
                        {
                            projectUserNames.Add(userName);
                        }
                    }
                }
                // Sorts the names with the default string comparer and keeps duplicates. For
                // example, full names "B User" and "A User" give "A User, B User".
                viewData.AssociatedProjectUsers = String.Join(", ", projectUserNames.OrderBy(name => name));
            }
            return viewDatas;
        }

        /// <summary>
        /// Counts the revisions of one domain element whose revision point is also recorded as a
        /// version control commit. A null or empty id returns false without querying.
        /// </summary>
        private bool HasVersionControlCommitRevision(RiaSession session, string requirementId)
        {
            if (string.IsNullOrEmpty(requirementId))
            {
                return false;
            }
            StringBuilder queryText = new StringBuilder();
            // The requirement id is sent as the named parameter :requirementId rather than placed
            // into the SQL text.
            queryText.AppendLine("SELECT Count(1) FROM IDomainElementRevision AS rev");
            queryText.AppendLine("INNER JOIN VersionControlCommit ON rev.IDomainElementRevisionPointID = VersionControlCommit.RevisionPointID");
            queryText.AppendLine("WHERE rev.IDomainElementID = :requirementId");

            // Runs as native SQL on the underlying NHibernate session, outside the tree query
            // machinery.
            ISQLQuery query = session.GetNHibernateSession().CreateSQLQuery(queryText.ToString());
            query.SetParameter("requirementId", requirementId);
            var queryResult = query.List();
            // COUNT returns a single row. The method returns true only when that single value is
            // above zero.
            return queryResult.Count == 1 && (int) queryResult[0] > 0;
        }

        /// <summary>
        /// Builds child view data for the eager compositions. Only the AssociatedProjectUserViews
        /// role is handled here; the commit revisions are loaded lazily elsewhere. The child rows
        /// come from sub-query results that ExecuteSqlSubQueries has already fetched, narrowed to
        /// this parent by viewDataSqlResultRow.
        /// </summary>
        private void CreateChildViewDatasForViewCompositions(RiaSession session, ViewType viewType, CustomizedViewType customizedViewType, TreeQuerySqlResult queryResult, RequirementsWithVersionControlCommitsRequirementViewData viewData, Hashtable viewDataSqlResultRow)
        {
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                // Children whose view type is not a tree query view type are ignored.
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                // Resolves the child's customized view type, if any, so that the child service
                // applies the same customization.
                var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);

                // The key derived from the tree query and the composition selects the sub-query
                // result set that belongs to this composition.
                var subQueryKey = this.GetQueryKey(queryResult.TreeQuery, viewTypeComposition);
                if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews")
                {
                    var subQueryResult = SubQueryResult(queryResult, subQueryKey);
                    // Without a sub-query result, AssociatedProjectUserViews is left as it was.
                    if(subQueryResult == null) continue;
                    // The child service is cast to its concrete type to reach
                    // InternalCreateViewDatas. The parent row is passed so that only this
                    // requirement's user rows are converted.
                    List<ViewData> dataViews = ((RequirementsWithVersionControlCommitsAssociatedProjectUserViewTreeGridService) GetTreeGridQueryService(session, viewTypeComposition.ChildViewType)).InternalCreateViewDatas(session, childViewType, customizedChildViewType, subQueryKey, subQueryResult, viewDataSqlResultRow);
                    // Wraps the child rows in a typed collection; the Cast call requires every
                    // child row to be of the associated project user view data type.
                    viewData.AssociatedProjectUserViews = new ViewDataCollection<RequirementsWithVersionControlCommitsAssociatedProjectUserViewData>(dataViews.Cast<RequirementsWithVersionControlCommitsAssociatedProjectUserViewData>().ToList());
                    continue;
                }
            }
        }

        /// <summary>
        /// The order matters: the base query runs first, then the sub-queries, then the manual
        /// composition queries, which do nothing in this service. Only then is the result
        /// converted, with a null parent row so that the base rows are used.
        /// </summary>
        public override IEnumerable<ViewData> QueryViewData(
            RiaSession session,
            TreeQuery query,
            TreeQueryContext queryContext,
            ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            // One SQL service per call holds both the base result and the sub-query results that
            // CreateViewDatas reads through tqsr.Result.
            TreeQuerySqlService tqsr = new TreeQuerySqlService(session, query);
            tqsr.ExecuteSqlBaseQuery(queryContext);
            tqsr.ExecuteSqlSubQueries();
            this.ExecuteSqlManualViewCompositionSubQueries(session, tqsr, query, queryContext, viewType, customizedViewType);
            return this.CreateViewDatas(session, viewType, customizedViewType, query.Key, tqsr.Result, null);
        }

        /// <summary>
        /// Marks the view data's lazy children as loaded and fills the lazy
        /// VersionControlCommitRevisions role. Other child compositions are left untouched.
        /// </summary>
        public void LoadViewDataForLazyChildCollections(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, RequirementsWithVersionControlCommitsRequirementViewData viewData, SubTreeRequest subTreeRequest, int queryDepth, IEnumerable<Filter> filters)
        {
            viewData.AdditionalChildRows = new LazyViewDataCollection<ViewData>(0);
            viewData.AreLazyChildrenLoaded = true;
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                var childViewType = viewTypeComposition.ChildViewType;

                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType))
                    continue;

                var customizedChildViewType = GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                if (viewTypeComposition.ChildRoleName == "VersionControlCommitRevisions")
                {
                    // A collection that is already loaded is kept, so repeated calls do not query
                    // the revisions again.
                    if (viewData.VersionControlCommitRevisions == null || !viewData.VersionControlCommitRevisions.IsLoaded)
                    {
                        // The revision child service builds the commit revision rows for this
                        // requirement. The cast to the concrete service type is needed to reach
                        // GetVersionControlCommitsRevisions.
                        List<RequirementsWithVersionControlCommitsRevisionViewData> dataViews = ((RequirementsWithVersionControlCommitsRevisionViewTreeGridService)GetTreeGridQueryService(session, childViewType)).GetVersionControlCommitsRevisions(session, viewData, customizedViewType, customizedChildViewType);
                        viewData.VersionControlCommitRevisions = new LazyViewDataCollection<RequirementsWithVersionControlCommitsRevisionViewData>(dataViews);
                    }
                    continue;
                }
            }
        }

        /// <summary>
        /// Walks the subtree of one requirement. Without a request, it loads the lazy children and
        /// descends into every child until depth reaches 0; a depth of 0 here returns at once. With
        /// a request, depth is not checked: DontRefresh stops the walk, and only the children named
        /// in the request are visited. For example, depth 2 loads this node and calls each child
        /// with depth 1.
        /// </summary>
        public override void LoadSubTree(RiaSession session, CustomizedViewType customizedViewType, ViewType viewType, ViewData viewData, SubTreeRequest subTreeRequest, int depth, IEnumerable<Filter> filters)
        {
            var viewDataAsRequirementsWithVersionControlCommitsRequirementViewData = viewData as RequirementsWithVersionControlCommitsRequirementViewData;
            if (viewDataAsRequirementsWithVersionControlCommitsRequirementViewData == null)
            {
                // Only view data created by this service is accepted.
                throw new System.ArgumentException("view data must be of type RequirementsWithVersionControlCommitsRequirementViewData", "viewData");
            }
            if (subTreeRequest == null)
            {
                if (depth == 0) return;
                LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataAsRequirementsWithVersionControlCommitsRequirementViewData, subTreeRequest, depth, filters);
            }
            else
            {
                // A request marked DontRefresh leaves this node and all its children as they are.
                if (subTreeRequest.DontRefresh) return;
                // Lazy children are reloaded only when the client reports them as already loaded.
                if (subTreeRequest.AreLazyChildrenLoaded)
                    LoadViewDataForLazyChildCollections(session, customizedViewType, viewType, viewDataAsRequirementsWithVersionControlCommitsRequirementViewData, subTreeRequest, depth, filters);
            }
            foreach (ViewTypeComposition viewTypeComposition in viewType.ChildViewTypeCompositions)
            {
                ViewType childViewType = viewTypeComposition.ChildViewType;
                if (!TreeQueryViewType.IsTreeQueryViewType(childViewType)) continue;
                CustomizedViewType customizedChildViewType = this.GetCustomizedChildViewFromViewComposition(viewType, customizedViewType, viewTypeComposition);
                TreeGridServiceBase childViewTypeQueryService = this.GetTreeGridQueryService(session, viewTypeComposition.ChildViewType);
                IEnumerable<ViewData> viewDataCollection = null;
                // The role name chooses which child collection is walked. A role whose collection
                // is null is skipped.
                if (viewTypeComposition.ChildRoleName == "AssociatedProjectUserViews" && viewDataAsRequirementsWithVersionControlCommitsRequirementViewData.AssociatedProjectUserViews != null)
                    viewDataCollection = viewDataAsRequirementsWithVersionControlCommitsRequirementViewData.AssociatedProjectUserViews.Items;
                if (viewTypeComposition.ChildRoleName == "VersionControlCommitRevisions" && viewDataAsRequirementsWithVersionControlCommitsRequirementViewData.VersionControlCommitRevisions != null)
                    viewDataCollection = viewDataAsRequirementsWithVersionControlCommitsRequirementViewData.VersionControlCommitRevisions.Items;

                if(viewDataCollection != null)
                {
                    foreach (ViewData childViewData in viewDataCollection)
                    {                        
                        // Without a request, every child is visited with one less depth.
                        if (subTreeRequest == null)
                        {
                            childViewTypeQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, null, depth - 1, filters);
                        }
                        else
                        {
                            SubTreeRequest childSubTreeRequest;
                            // With a request, a child is visited only if the request holds a
                            // sub-request under that child's ViewDataId.
                            if (subTreeRequest.TryGetSubTreeSubRequest(childViewData.ViewDataId, out childSubTreeRequest))
                                childViewTypeQueryService.LoadSubTree(session, customizedChildViewType, childViewType, childViewData, childSubTreeRequest, depth - 1, filters);
                        }
                    }
                }
            }

            // View type extension rows are walked with the same request and one less depth.
            if (viewDataAsRequirementsWithVersionControlCommitsRequirementViewData.AdditionalChildRows != null)
            {
                this.LoadSubTreeForViewTypeExtensions(session, customizedViewType, viewType, viewDataAsRequirementsWithVersionControlCommitsRequirementViewData.AdditionalChildRows.Items, subTreeRequest, depth - 1, filters);
            }
        }

        /// <summary>
        /// Links this query to its parent only when the parent is the package view over IPackage.
        /// In that case, each requirement row is matched to the package whose identifier equals the
        /// requirement's IElement.OwnerID. For any other parent, no context is set.
        /// </summary>
        public override void SetQueryContextForViewTypeComposition(
            TreeQuery parentQuery,
            TreeQuery thisQuery,
            ViewTypeComposition viewTypeComposition)
        {
            if (parentQuery.SourceTable.EntityName == "IPackage" && viewTypeComposition.ParentViewType.FullyQualifiedName == "Ixtevo.Objectif.Components.RequirementComponent.RequirementViewDatas.RequirementsWithVersionControlCommitsPackageViewData")
            {
                thisQuery.ParentQueryContextIdentifierTable = parentQuery.SourceTable;
                thisQuery.ParentQueryContextIdentifierResultAlias = parentQuery.SourceTable.EntityIdentifierAlias;
                thisQuery.ParentQueryContextIdentifierFieldName = parentQuery.SourceTable.EntityIdentifierField;
                // OwnerID is read from the IElement base and marked hidden, so it is used for
                // matching but not shown as a grid column.
                var contextProperty = new TreeQueryColumnValueProperty(thisQuery.SourceTable.BaseTableByEntityName("IElement"),
                    typeof(Int64),
                    "OwnerID")
                {
                    IsHidden = true
                };
                thisQuery.TreeQueryProperties.Add(contextProperty);
                thisQuery.ContextProperty = contextProperty;
            }
        }

        public override void SetQueryContextForViewTypeExtension(
            TreeQuery parentQuery,
            TreeQuery thisQuery,
            ViewTypeExtension viewTypeExtension)
        {
            // This view type cannot be used as a view type extension.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returning false makes every composition of this view run as a normal eager sub-query;
        /// the revisions are instead made lazy by LoadViewDataForLazyChildCollections.
        /// </summary>
        public override bool IsLazyLoadViewTypeComposition(
            TreeQuery parentQuery,
            ViewType parentViewType,
            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// No composition is manual, which is why ExecuteSqlManualViewCompositionSubQueries has
        /// nothing to run.
        /// </summary>
        public override bool IsManualViewTypeComposition(
            TreeQuery parentQuery,
            ViewType parentViewType,
            ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Called by QueryViewData between the sub-queries and CreateViewDatas; it has no effect in
        /// this service.
        /// </summary>
        public override void ExecuteSqlManualViewCompositionSubQueries(
            RiaSession session,
            TreeQuerySqlService treeQuerySqlService,
            TreeQuery query,
            TreeQueryContext queryContext,
            ViewType viewType,
            CustomizedViewType customizedViewType)
        {
            
        }

        /// <summary>
        /// Relationships of this view are matched by plain id columns such as OwnerID, not by the
        /// hierarchical id path.
        /// </summary>
        public override bool IsEntityRelationshipUsingHierarchicalId(TreeQuery parentQuery, ViewType parentViewType, ViewTypeComposition viewTypeComposition)
        {
            return false;
        }

        /// <summary>
        /// Returns null for every context and filter.
        /// </summary>
        public override ViewData QueryTreeGrid(RiaSession session, object contextEntity, long revisionPointId, ViewData contextViewData, IEnumerable<Filter> filter)
        {
            
            return null;
        }
        #endregion TreeGridServiceBase Overrides

#region TreeQueryTable Factories
        /// <summary>
        /// Builds the requirement table from the domain element table, choosing the revision or
        /// current form, and chains the IElement base table to it. For example, alias "r" gives a
        /// base alias of "r_IElement", so several requirement tables in one query keep distinct
        /// aliases.
        /// </summary>
        public TreeQueryTable GetQueryTable_Requirement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = 
                new TreeQueryTable((getRevisionTable ? "IDomainElementRevision" : "IDomainElement"), "IDomainElement", tableAlias, getRevisionTable);
            // In a revision table, the row id and the entity id are different columns, and the
            // revision point column says which revision a row belongs to.
            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IDomainElementRevisionID";
                treeQueryTable.EntityIdentifierField = "IDomainElementID";
                treeQueryTable.RevisionPointIdentifierField = "IDomainElementRevisionPointID";
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrapperRevisions.RequirementRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                treeQueryTable.EntitySubTypeName =
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IDomainElementID";
                // In the current table, one column serves as both the row id and the entity id.
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                treeQueryTable.EntitySubTypeName =
                    "Ixtevo.Objectif.Components.RequirementComponent.RequirementEntityWrappers.Requirement";
            }
            // Set for both forms; this is the column that holds the subtype name.
            treeQueryTable.EntitySubTypeNameField = "SubtypeName";

            // Built with the same revision flag, so a revision requirement table always sits on a
            // revision IElement table.
            treeQueryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return treeQueryTable;
        }
        /// <summary>
        /// Builds the element table that the requirement and state tables share as their base. Only
        /// the revision form sets the revision kind and deleted-stub columns. Both forms set the
        /// hierarchical owner path and name StereoTypeID as the stereotype key for user-defined
        /// properties.
        /// </summary>
        public TreeQueryTable GetQueryTable_IElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = 
                new TreeQueryTable((getRevisionTable ? "IElementRevision" : "IElement"), "IElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IElementRevisionID";
                treeQueryTable.EntityIdentifierField = "IElementID";
                treeQueryTable.RevisionPointIdentifierField = "IElementRevisionPointID";
                treeQueryTable.RevisionKindField = "RevisionKind";
                treeQueryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                    treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
                treeQueryTable.VersionField = "Version";
                
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IElementID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
                treeQueryTable.VersionField = "Version";
            }
            // Both forms keep the owner path and the user-defined property settings, so these
            // features work the same over current data and revisions.
            treeQueryTable.HierarchyIdPathField = "HierarchicalOwnerId";
            treeQueryTable.IsElementUserdefinedPropertiesOwner = true;
            treeQueryTable.ElementUserdefinedPropertiesOwnerStereotypeIdentifierField = "StereoTypeID";
            return treeQueryTable;
        }
        /// <summary>
        /// Builds the stereo type table joined by the StereoType navigation. It has no base table,
        /// which is why StereoTypeName and StereoTypeId are read from this table directly.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStereoType(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = 
                new TreeQueryTable((getRevisionTable ? "IStereoTypeRevision" : "IStereoType"), "IStereoType", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IStereoTypeRevisionID";
                treeQueryTable.EntityIdentifierField = "IStereoTypeID";
                treeQueryTable.RevisionPointIdentifierField = "IStereoTypeRevisionPointID";
                treeQueryTable.RevisionKindField = "RevisionKind";
                treeQueryTable.DeletedRevisionStubField = "DeletedRevisionStub";
                    treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStereoTypeRevision";
                treeQueryTable.VersionField = "Version";
                
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IStereoTypeID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStereoType";
                treeQueryTable.VersionField = "Version";
            }
            return treeQueryTable;
        }
        /// <summary>
        /// Builds the state table joined by the CurrentState navigation. Unlike the stereo type
        /// table, its revision form sets no revision kind, deleted-stub or version columns. Its
        /// base is the IStateElement table.
        /// </summary>
        public TreeQueryTable GetQueryTable_IState(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = 
                new TreeQueryTable((getRevisionTable ? "IStateRevision" : "IState"), "IState", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IStateRevisionID";
                treeQueryTable.EntityIdentifierField = "IStateID";
                treeQueryTable.RevisionPointIdentifierField = "IStateRevisionPointID";
                    treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IStateID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IState";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // For alias "s" this creates "s_IStateElement", whose own base becomes
            // "s_IStateElement_IElement"; that IElement table is where CurrentStateName is read.
            treeQueryTable.BaseTable = GetQueryTable_IStateElement(tableAlias + "_IStateElement", getRevisionTable);
            return treeQueryTable;
        }
        /// <summary>
        /// The middle link between the state table and its IElement base. It follows the same
        /// revision and current split as the other factories.
        /// </summary>
        public TreeQueryTable GetQueryTable_IStateElement(string tableAlias, bool getRevisionTable)
        {
            TreeQueryTable treeQueryTable = 
                new TreeQueryTable((getRevisionTable ? "IStateElementRevision" : "IStateElement"), "IStateElement", tableAlias, getRevisionTable);
            if (getRevisionTable)
            {
                treeQueryTable.TableIdentifierField = "IStateElementRevisionID";
                treeQueryTable.EntityIdentifierField = "IStateElementID";
                treeQueryTable.RevisionPointIdentifierField = "IStateElementRevisionPointID";
                    treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IStateElementRevision";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.EntityRevisions.IElementRevision";
            }
            else
            {
                treeQueryTable.TableIdentifierField = "IStateElementID";
                treeQueryTable.EntityIdentifierField = treeQueryTable.TableIdentifierField;
                treeQueryTable.EntityTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IStateElement";
                treeQueryTable.EntitySuperTypeId = "Ixtevo.Objectif.Components.EntityComponent.Entities.IElement";
            }

            // Ends the chain at IElement with the same revision flag, so the state and element
            // tables of one join are either all revision tables or all current ones.
            treeQueryTable.BaseTable = GetQueryTable_IElement(tableAlias + "_IElement", getRevisionTable);
            return treeQueryTable;
        }
#endregion TreeQueryTable Factories
    }
} // Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
