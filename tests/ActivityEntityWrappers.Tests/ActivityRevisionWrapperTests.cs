namespace ActivityEntityWrappers.Tests
{
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappers;
    using Ixtevo.Objectif.Components.ActivityComponent.ActivityEntityWrappersRevisions;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ActivityRevisionWrapperTests
    {
        [Fact]
        public void BurnupChartRevisionsAreReadThroughTheirRevisionWrapper()
        {
            Assert.Equal(typeof(BurnupChartInstanceRevision), EntityWrapperInformation.GetRelatedEntityWrapperRevisionType(typeof(BurnupChartInstance)));
        }
    }
}
