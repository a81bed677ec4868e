using System.Windows.Threading;

namespace Ixtevo.Objectif.Components.UserInterfaceComponent.UiCore.Extensions
{
    public static class DispatcherHelper
    {
        /// <summary>
        /// Runs the current dispatcher until all work queued at the given priority or above is
        /// done, e.g. ContextIdle lets layout generate new item containers first.
        /// </summary>
        public static void WaitForPriority(DispatcherPriority priority)
        {
            var frame = new DispatcherFrame();
            Dispatcher.CurrentDispatcher.BeginInvoke(priority, new DispatcherOperationCallback(ExitFrame), frame);
            Dispatcher.PushFrame(frame);
        }

        private static object ExitFrame(object frame)
        {
            ((DispatcherFrame)frame).Continue = false;
            return null;
        }
    }
}
