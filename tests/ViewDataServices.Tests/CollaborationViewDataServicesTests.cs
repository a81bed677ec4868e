namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDatas;
    using Ixtevo.Objectif.Components.CollaborationComponent.CollaborationViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    /// <summary>
    /// 250 CollaborationViewDataServices. Reading and saving chats, messages and their users waits
    /// for the database.
    /// </summary>
    public class CollaborationViewDataServicesTests
    {
        [Fact]
        public void AChatIsServedByChatViewDataService()
        {
            Assert.IsType<ChatViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(ChatViewData).FullName));
        }
    }
}
