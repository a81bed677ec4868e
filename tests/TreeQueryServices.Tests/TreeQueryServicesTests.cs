/*
 * Tests the tree query server code without a database. It covers how a combined condition becomes
 * a SQL where fragment, how the service factory hands out tree query services by view data type
 * name, how a command named by a client reaches its operation, and how the from fragment filters
 * on a subtype. Conditions and table descriptions are built in memory, and the SQL builders get a
 * null session. The assertions therefore check the generated SQL text or the thrown exception
 * directly.
 */
namespace TreeQueryServices.Tests
{
    using System;
    using System.Collections.Generic;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
    using Ixtevo.Objectif.Components.ProductComponent.ProductQueryServices;
    using Ixtevo.Objectif.Components.ProductComponent.ProductViewDatas;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.SqlService;
    using Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryServices.TreeQueryMetaData;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaViewData;

    using Xunit;

    public class TreeQueryServicesTests
    {
        /// <summary>
        /// Builds a condition requiring a built-in Boolean column to equal true. toPrevious says
        /// how it joins the condition before it, and the first condition uses UNDEFINED.
        /// </summary>
        private static QueryCondition IsSet(string column, Operator toPrevious)
        {
            return new QueryCondition
            {
                PropertyName = column,
                PropertyKind = ViewAttributeKind.BUILD_IN_PROPERTY.ToString(),
                PropertyTypeKind = "Boolean",
                SqlOperator = "=",
                Param = "true",
                CombinationOperatorToPreviousCondition = toPrevious
            };
        }

        // SQL has no XOR: the filter writes "exactly one of the two holds".
        [Fact]
        public void XorWhereHoldsWhenExactlyOneConditionHolds()
        {
            // IsDone comes first with no combination, then IsArchived is joined to it by XOR.
            var condition = new CombinedCondition()
                .AddSubCondition(IsSet("IsDone", Operator.UNDEFINED))
                .AddSubCondition(IsSet("IsArchived", Operator.XOR));

            string sql = TreeQuerySqlFilter.CreateWhereConditionSqlFragment(null, new TreeQueryTable("IElement", "IElement", "t0", false),
                new List<TreeQueryJoin>(), new List<TreeQuery>(), condition);

            // The expected fragment expands A XOR B into (A AND NOT B) OR (NOT A AND B). It writes
            // true as '1' and qualifies each column with the alias t0.
            Assert.Equal("(((( [t0].[IsDone] = '1') AND NOT ([t0].[IsArchived] = '1')) OR (NOT ( [t0].[IsDone] = '1') AND ([t0].[IsArchived] = '1'))))", sql);
        }

        // A tree query request asks the factory for the service of its view data type: each caller
        // gets a service of its own (its query context and where-condition flag are its own), and
        // a type that no tree grid service serves is refused.
        [Fact]
        public void AProductTreeIsServedByTheTreeGridServiceOfItsViewDataType()
        {
            var service = TreeQueryServiceFactory.GetTreeQueryService(null, typeof(ProductHierarchyViewData).FullName);
            // Setting the flag on this instance must not carry over to the next service the
            // factory returns, which is checked just below.
            service.IgnoreWhereCondition = true;

            Assert.IsType<ProductHierarchyViewTreeGridService>(service);
            Assert.False(TreeQueryServiceFactory.GetTreeQueryService(null, typeof(ProductHierarchyViewData).FullName).IgnoreWhereCondition);
            ITreeQueryService none;
            // The base ViewData type has no tree grid service, so TryGet returns false while Get
            // throws InvalidOperationException.
            Assert.False(TreeQueryServiceFactory.TryGetTreeQueryService(null, typeof(ViewData).FullName, out none));
            Assert.Throws<InvalidOperationException>(() => TreeQueryServiceFactory.GetTreeQueryService(null, typeof(ViewData).FullName));
        }

        [Fact]
        public void TheCustomizedViewOperationTheClientNamesIsRunAndAsksForACustomizedViewType()
        {
            // The operation is named by service type name and operation id, as a client sends
            // them, and no session or context entity is given.
            var error = Assert.Throws<ArgumentException>(() => ModelServiceFactory.ExecuteCommand(null,
                "Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryRiaServices.TreeQueryService", "QueryCustomizedViewType",
                new ViewType(), new List<ViewData>()));

            // The message names contextEntity, which shows that the named operation itself ran and
            // stopped on its missing context.
            Assert.Equal("contextEntity", error.Message);
        }

        // A derived table's subtype name filters on the base table's subtype column; a table with
        // no subtype name is not filtered.
        [Fact]
        public void TheFromFragmentFiltersOnTheSubTypeNameOnlyWhenOneIsGiven()
        {
            var baseTable = new TreeQueryTable("IElement", "IElement", "t01", false) { TableIdentifierField = "IElementID", EntitySubTypeNameField = "SubTypeName" };
            // The derived table joins its base table through IElementID. The base table's
            // SubTypeName column is the column the subtype filter applies to.
            var table = new TreeQueryTable("IRequirement", "IRequirement", "t0", false) { TableIdentifierField = "IElementID", BaseTable = baseTable, EntitySubTypeName = "Requirement" };

            // With the subtype name Requirement set, the fragment holds it as a quoted literal.
            Assert.Contains("'Requirement'", TreeQuerySqlStatement.BuildFromFragmentForTable(table));

            // Clearing the subtype name on the same table must remove the filter, so the column
            // name no longer appears in the fragment.
            table.EntitySubTypeName = null;
            Assert.DoesNotContain("SubTypeName", TreeQuerySqlStatement.BuildFromFragmentForTable(table));
        }
    }
}
