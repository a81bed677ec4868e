namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDatas;
    using Ixtevo.Objectif.Components.CognitiveServicesComponent.CognitiveServicesViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class CognitiveServicesViewDataServicesTests
    {
        [Fact]
        public void TheAiAssistantDialogIsServedByConfigurableAiAssistantDialogDataService()
        {
            Assert.IsType<ConfigurableAiAssistantDialogDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ConfigurableAiAssistantDialogData).FullName));
        }
    }
}
