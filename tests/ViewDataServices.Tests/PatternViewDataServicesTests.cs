namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.PatternComponent.PatternViewDatas;
    using Ixtevo.Objectif.Components.PatternComponent.PatternViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class PatternViewDataServicesTests
    {
        [Fact]
        public void ThePatternIsServedByPatternViewDataService()
        {
            Assert.IsType<PatternViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(PatternViewData).FullName));
        }
    }
}
