namespace ViewDataServices.Tests
{
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDatas;
    using Ixtevo.Objectif.Components.DiagramComponent.DiagramViewDataServices;
    using Ixtevo.RiaFramework.RiaServices;

    using Xunit;

    public class DiagramViewDataServicesTests
    {
        [Fact]
        public void TheNoteNodeIsServedByNoteNodeViewDataService()
        {
            Assert.IsType<NoteNodeViewDataService>(ViewDataServiceFactory.GetViewDataService(null, typeof(NoteNodeViewData).FullName));
        }
    }
}
