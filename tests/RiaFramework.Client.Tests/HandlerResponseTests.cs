using System.Collections;
using Ixtevo.RiaFramework.RiaAccessScopes;
using Ixtevo.RiaFramework.RiaDiagram.Handler;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel.Handler;
using Xunit;

namespace RiaFramework.Client.Tests
{
    public class HandlerResponseTests
    {
        [Fact]
        public void CompartmentResize_APressOnASliderArmsTheDragYetLeavesTheEventToTheOtherMachines()
        {
            Client.Start();
            var node = new TestNode();
            node.Init(new EntityId("Element", "n", 1) { ElementAccessKind = AccessKind.Write }, null);
            var machine = new CompartmentResizeStateMachine { SliderIndex = 0, CompartmentNames = new ArrayList { "a", "b" } };
            var press = new CompartmentResizeStateMachine.LeftButtonDownEventParams { ViewModel = node };

            Assert.Equal(HandlerResponse.HandledAndProcessEvents, machine.LeftButtonDown(press));

            machine.SliderIndex = -1;
            Assert.Equal(HandlerResponse.Unhandled, machine.LeftButtonDown(press));
        }
    }
}
