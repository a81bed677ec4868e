using System.Collections.Generic;
using System.Linq;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels;
using Ixtevo.Objectif.Components.RequirementComponent.RequirementXaml.Converters;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;
using Xunit;

namespace RequirementXaml.Tests
{
    public class RelativeRankComparerTests
    {
        private static RequirementsBacklogRequirementViewModel Requirement(string id, long rank)
        {
            var requirement = new RequirementsBacklogRequirementViewModel();
            requirement.Init(new EntityId("Requirement", id, 1), null);
            requirement.RelativeRank = rank;
            return requirement;
        }

        // The backlog lists its requirements by their relative rank; requirements of equal rank
        // keep the order of their ids as numbers, so id 10 comes after id 9.
        [Fact]
        public void BacklogRowsSortByRankThenByNumericId()
        {
            var rows = new List<ViewModel> { Requirement("10", 2), Requirement("3", 5), Requirement("9", 2), Requirement("1", 7) };

            rows.Sort(new RelativeRankComparer { PropertyName = "RelativeRank" });

            Assert.Equal(new[] { "9", "10", "3", "1" }, rows.Select(row => row.EntityId.Id));
        }
    }
}
