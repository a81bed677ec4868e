namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDatas;
    using Ixtevo.Objectif.Components.GoalComponent.GoalViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class GoalViewDataServicesTests
    {
        [Fact]
        public void TheGoalDiagramWindowIsServedByGoalDiagramWindowDataService()
        {
            Assert.IsType<GoalDiagramWindowDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(GoalDiagramWindowData).FullName));
        }
    }
}
