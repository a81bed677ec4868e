/*
 * Checks FilterService.GetItems against the database and the filter XML that RiaService.GetFilter
 * reads. GetItems applies a filter only to the role its CollectionName names, and a cached
 * predicate is counted through a trace listener to show it is asked once per session. The last two
 * tests check that filters survive serialization.
 */
namespace RiaServices.Tests
{
    using System.Diagnostics;
    using System.Linq;

    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Ixtevo.RiaFramework.RiaFilter;
    using Ixtevo.RiaFramework.RiaServices;
    using Ixtevo.RiaFramework.RiaServices.RiaFilter;
    using Ixtevo.RiaFramework.RiaViewData;

    using Persistence.Tests;

    using Xunit;

    /// <summary>The filters of a request, with the predicates the core component (029) ships.</summary>
    [Collection("persistence")]
    public class FilterServiceTests
    {
        [DatabaseFact]
        public void APredicateThatUsesTheCacheIsAskedOnceASessionForEachElement()
        {
            // The predicate traces each time it is asked.
            var asked = new Asked();
            var filter = new[] { new Filter("f") { Condition = new PredicateCondition { PredicateType = "ElementContainsAnyHierarchicalIdInHierarchy", Param = "" } } };
            var items = new[] { new IElement { Name = "a1" } }.ToList();
            // Trace.Listeners is process-wide, so the listener is removed in the finally block.
            Trace.Listeners.Add(asked);
            try
            {
                using (var session = new RiaSession(new SessionInfo()))
                {
                    // Two calls in one session must ask the predicate only once, because the
                    // second answer comes from the session's cache.
                    FilterService.GetItems(session, items, "Children", filter);
                    Assert.Single(FilterService.GetItems(session, items, "Children", filter));
                    Assert.Equal(1, asked.Count);
                }
                // A new session starts without the cached answer, so the predicate is asked again
                // and the count reaches 2.
                using (var session = new RiaSession(new SessionInfo()))
                {
                    FilterService.GetItems(session, items, "Children", filter);
                }
                Assert.Equal(2, asked.Count);
            }
            finally
            {
                Trace.Listeners.Remove(asked);
            }
        }

        /// <summary>
        /// Counts trace lines announcing a call of the cached predicate. Write is ignored, and only
        /// WriteLine messages are matched.
        /// </summary>
        private sealed class Asked : TraceListener
        {
            public int Count;

            public override void Write(string message)
            {
            }

            public override void WriteLine(string message)
            {
                if (message.StartsWith("Invoke ElementContainsAnyHierarchicalIdInHierarchy"))
                {
                    Count++;
                }
            }
        }

        [DatabaseFact]
        public void TheItemsOfTheFilteredRoleMustMeetTheCombinedPredicateConditions()
        {
            // Sub-conditions combine left to right: (starts with a OR starts with b) AND NOT
            // starts with ax.
            var condition = new CombinedCondition();
            condition.AddSubCondition(new PredicateCondition { PredicateType = "StartsWith", PropertyName = "Name", Param = "a" });
            condition.AddSubCondition(new PredicateCondition { PredicateType = "StartsWith", PropertyName = "Name", Param = "b", CombinationOperatorToPreviousCondition = Operator.OR });
            condition.AddSubCondition(new PredicateCondition { PredicateType = "StartsWith", PropertyName = "Name", Param = "ax", Negate = true, CombinationOperatorToPreviousCondition = Operator.AND });
            var filter = new[] { new Filter("f") { CollectionName = "Children", Condition = condition } };
            var organization = new Organization { Name = "Ixtevo" };
            // Traced over these names, a1 and b1 pass, ax1 passes the OR but fails the negation,
            // and c1 fails the OR. Under AND-before-OR precedence ax1 would pass, so the expected
            // result shows left-to-right evaluation.
            var items = new[] { "a1", "ax1", "b1", "c1" }.Select(n => new IElement { Name = n, Owner = organization }).ToList();

            using (var session = new RiaSession(new SessionInfo()))
            {
                Assert.Equal(new[] { "a1", "b1" }, FilterService.GetItems(session, items, "Children", filter).Select(i => i.Name));
                // For a role other than the filter's CollectionName, all four items come back
                // unfiltered.
                Assert.Equal(4, FilterService.GetItems(session, items, "Other", filter).Count());
            }
        }

        [Fact]
        public void AnIndentedListOfFiltersKeepsTheConditionOfEachFilter()
        {
            var sent = new Filter("f") { Condition = new PredicateCondition { PredicateType = "StartsWith", PropertyName = "Name", Param = "a" } };
            // XDocument.ToString re-indents the serialized filters, adding whitespace between the
            // elements.
            var indented = System.Xml.Linq.XDocument.Parse(Filter.SerializeFiltersToXml(new[] { sent })).ToString();

            var received = Assert.Single(RiaService.GetFilter(new[] { indented }));
            // Equal ToXml output shows the condition survived parsing of the indented form.
            Assert.Equal(sent.ToXml(), received.ToXml());
        }

        [Fact]
        public void ASqlConditionReachesTheServerWithItsParameter()
        {
            // The Param holds escaped markup, which must come back as the same string rather than
            // as parsed elements.
            var sent = new Filter("f") { Condition = new SqlCondition { Type = "Builder", Param = "<Param ConditionContextEntityTypeName=\"IElement\">a &lt; b</Param>" } };

            var received = Assert.Single(RiaService.GetFilter(new[] { sent.ToXml() }));
            // The received condition must still be a SqlCondition carrying the same Param.
            Assert.Equal(((SqlCondition)sent.Condition).Param, Assert.IsType<SqlCondition>(received.Condition).Param);
        }
    }
}
