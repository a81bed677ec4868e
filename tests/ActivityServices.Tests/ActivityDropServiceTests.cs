namespace ActivityServices.Tests
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityServices;
    using Ixtevo.Objectif.Components.EntityComponent.Entities;
    using Xunit;

    /// <summary>
    /// 093 ActivityDropService: the siblings a dropped block of activities pushes down.
    /// </summary>
    public class ActivityDropServiceTests
    {
        [Fact]
        public void SiblingsFollowRightAfterTheDroppedBlockInTheirOrder()
        {
            var first = new Activity { Position = 3 };
            var second = new Activity { Position = 7 };

            // A block of two was placed at positions 3 and 4; the next free position is 5.
            ActivityDropService.UpdateChildrenPositions(new[] { first, second }, 3, 5);

            Assert.Equal(5, first.Position);
            Assert.Equal(6, second.Position);
        }

        [Fact]
        public void SiblingsKeepTheirPositionsWhenNothingWasPlaced()
        {
            var sibling = new Activity { Position = 7 };

            ActivityDropService.UpdateChildrenPositions(new[] { sibling }, 3, 3);

            Assert.Equal(7, sibling.Position);
        }
    }
}
