namespace RiaServices.Tests
{
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    public class NameStartsWith : PredicateBase<IElement>
    {
        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
        {
            return element.Name.StartsWith(param);
        }
    }

    [PredicateConfiguration(useCache: true)]
    public class NameStartsWithCounted : PredicateBase<IElement>
    {
        public static int Calls;

        public override bool Invoke(RiaSession session, IElement element, string propertyName, string param)
        {
            Calls++;
            return element.Name.StartsWith(param);
        }
    }

    [Collection("persistence")]
    public class FilterServiceTests
    {
        [DatabaseFact]
        public void APredicateThatUsesTheCacheIsAskedOnceASessionForEachElement()
        {
            var filter = new[] { new Filter("f") { Condition = new PredicateCondition { PredicateType = "NameStartsWithCounted", Param = "a" } } };
            var items = new[] { "a1", "b1" }.Select(n => new IElement { Name = n }).ToList();
            using (var session = new RiaSession(new SessionInfo()))
            {
                FilterService.GetItems(session, items, "Children", filter);
                Assert.Equal(new[] { "a1" }, FilterService.GetItems(session, items, "Children", filter).Select(i => i.Name));
            }
            Assert.Equal(2, NameStartsWithCounted.Calls);
        }

        [Fact]
        public void TheItemsOfTheFilteredRoleMustMeetTheCombinedPredicateConditions()
        {
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition { PredicateType = "NameStartsWith", Param = "a" });
            condition.AddSubCondition(new PredicateCondition { PredicateType = "NameStartsWith", Param = "b", CombinationOperatorToPreviousCondition = Operator.OR });
            condition.AddSubCondition(new PredicateCondition { PredicateType = "NameStartsWith", Param = "ax", Negate = true, CombinationOperatorToPreviousCondition = Operator.AND });
            var filter = new[] { new Filter("f") { CollectionName = "Children", Condition = condition } };
            var items = new[] { "a1", "ax1", "b1", "c1" }.Select(n => new IElement { Name = n }).ToList();

            Assert.Equal(new[] { "a1", "b1" }, FilterService.GetItems(null, items, "Children", filter).Select(i => i.Name));
            Assert.Equal(4, FilterService.GetItems(null, items, "Other", filter).Count());
        }
    }
}
