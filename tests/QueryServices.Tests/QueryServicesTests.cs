namespace QueryServices.Tests
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Reflection;
    using System.Runtime.Serialization;

    using Ixtevo.Objectif.Components.CoreComponent.ProductlineExtensionServices.JsonSchemaServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.Objectif.Components.QueryComponent.QueryServices;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.RiaFilter;

    using Xunit;

    // Query instance conditions on two stand-in tables, found by their class names as a condition's Type.
    [SqlFilterFragmentBuilderConfiguration(false, true, false)]
    public class IsDoneFragment : SqlFilterFragmentBuilderBase<SqlCondition, IElement>
    {
        public override bool IsAvailableInSessionContext(RiaSession session) => true;

        protected override string GetWhereConditionFragment(RiaSession session, SqlCondition condition) =>
            "EXISTS (SELECT 1 FROM Done WHERE Id = " + ContextTableWithIdentifier + ")";
    }

    [SqlFilterFragmentBuilderConfiguration(false, true, false)]
    public class IsArchivedFragment : SqlFilterFragmentBuilderBase<SqlCondition, IElement>
    {
        public override bool IsAvailableInSessionContext(RiaSession session) => true;

        protected override string GetWhereConditionFragment(RiaSession session, SqlCondition condition) =>
            "EXISTS (SELECT 1 FROM Archived WHERE Id = " + ContextTableWithIdentifier + ")";
    }

    public class QueryServicesTests
    {
        private const BindingFlags Internal = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// The where fragment a query instance's stored condition gives (the service is set up
        /// with its query type's table only; building it needs no database).
        /// </summary>
        private static string WhereFragmentOfQueryInstance(ConditionBase condition)
        {
            var assembly = typeof(QueryGridService).Assembly;
            var service = FormatterServices.GetUninitializedObject(assembly.GetType("Ixtevo.Objectif.Components.QueryComponent.QueryServices.SqlQueryService.MasterQueryService"));
            var entityQueryService = service.GetType().BaseType;
            var queryType = new QueryType { Uuid = Guid.NewGuid() };
            entityQueryService.GetField("QueryInstance", Internal).SetValue(service, new QueryInstance { QueryType = queryType });

            var tableInfoType = assembly.GetType("Ixtevo.Objectif.Components.QueryComponent.QueryServices.MetaDataInfos.TableInfo");
            var tableInfo = Activator.CreateInstance(tableInfoType, Internal, null, new object[] { queryType.Uuid, null, typeof(IElement), typeof(IElement), null, "t" }, null);
            tableInfoType.GetProperty("IdentifierField", Internal).SetValue(tableInfo, "t.Id");
            var tableInfos = (IDictionary)Activator.CreateInstance(typeof(Dictionary<,>).MakeGenericType(typeof(Guid), tableInfoType));
            tableInfos.Add(queryType.Uuid, tableInfo);
            entityQueryService.BaseType.GetField("TableInfos", Internal).SetValue(service, tableInfos);

            return (string)entityQueryService.GetMethod("GetWhereFragment", Internal, null, new[] { typeof(ConditionBase) }, null).Invoke(service, new object[] { condition });
        }

        [Theory]
        [InlineData(false, false, false)]
        [InlineData(true, false, true)]
        [InlineData(false, true, true)]
        [InlineData(true, true, false)]
        public void XorWhereHoldsWhenExactlyOneConditionHolds(bool done, bool archived, bool expected)
        {
            var condition = new CombinedCondition()
                .AddSubCondition(new SqlCondition { Type = nameof(IsDoneFragment) })
                .AddSubCondition(new SqlCondition { Type = nameof(IsArchivedFragment), CombinationOperatorToPreviousCondition = Operator.XOR });

            string sql = WhereFragmentOfQueryInstance(condition);

            Assert.DoesNotContain("XOR", sql);
            string evaluated = sql.Replace("EXISTS (SELECT 1 FROM Done WHERE Id = t.Id)", done ? "1 = 1" : "1 = 0")
                                  .Replace("EXISTS (SELECT 1 FROM Archived WHERE Id = t.Id)", archived ? "1 = 1" : "1 = 0");
            Assert.Equal(expected, (bool)new DataTable().Compute(evaluated, string.Empty));
        }

        [Fact]
        public void APredicateConditionKeepsOnlyTheElementsOfTheSubtypeItNames()
        {
            var requirement = new IDomainElement { SubtypeName = "Ixtevo.Requirement" };
            var risk = new IDomainElement { SubtypeName = "Ixtevo.Risk" };
            var filter = new Filter { CollectionName = "*", Condition = new PredicateCondition { PredicateType = "HasSubtypeName", Param = "Ixtevo.Requirement" } };

            var kept = FilterService.ApplyFilter(new object[] { requirement, risk }, null, new[] { filter });

            Assert.Equal(new object[] { requirement }, kept);
        }

        [Fact]
        public void AnExtensionsJsonIsRefusedWhereItGivesTextForAnIntegerOfItsSchema()
        {
            const string schema = "{ \"type\": \"object\", \"properties\": { \"Priority\": { \"type\": \"integer\" } } }";
            var validator = new JsonSchemaJsonValidator();

            validator.ValidateJson("{ \"Priority\": 3 }", schema);
            Assert.Throws<JsonSchemaValidationException>(() => validator.ValidateJson("{ \"Priority\": \"high\" }", schema));
        }
    }
}
