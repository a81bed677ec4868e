namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDatas;
    using Ixtevo.Objectif.Components.ProcessStateMachineComponent.ProcessStateMachineViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class ProcessStateMachineViewDataServicesTests
    {
        [Fact]
        public void TheEventSelectionDialogIsServedBySelectProcessEventDialogDataService()
        {
            Assert.IsType<SelectProcessEventDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(SelectProcessEventDialogData).FullName));
        }
    }
}
