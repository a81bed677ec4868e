using System.Collections.Generic;
using System.Windows.Threading;
using Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions;
using Xunit;

namespace UiCore.Tests
{
    public class DispatcherHelperTests
    {
        // Expanding a whole tree waits after each step so that the work queued above ContextIdle
        // (e.g. generating the new item containers) is done before the next level is visited.
        [Fact]
        public void WaitForPriority_ReturnsAfterHigherPriorityWorkAndBeforeLowerPriorityWork()
        {
            var done = new List<string>();
            var dispatcher = Dispatcher.CurrentDispatcher;
            dispatcher.BeginInvoke(DispatcherPriority.SystemIdle, new DispatcherOperationCallback(o => { done.Add("idle"); return null; }), null);
            dispatcher.BeginInvoke(DispatcherPriority.Background, new DispatcherOperationCallback(o => { done.Add("background"); return null; }), null);

            DispatcherHelper.WaitForPriority(DispatcherPriority.ContextIdle);

            Assert.Equal(new[] { "background" }, done);
        }
    }
}
