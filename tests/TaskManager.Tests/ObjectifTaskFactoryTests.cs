using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks;
using Xunit;

namespace TaskManager.Tests
{
    /// <summary>
    /// The task the task manager runs for a task configuration, built from the task type name the
    /// configuration stores (the task types the server finds: ProductlineServer.Tests).
    /// </summary>
    public class ObjectifTaskFactoryTests
    {
        [Fact]
        public void TheFactoryBuildsATaskByItsFullName()
        {
            Assert.True(ObjectifTaskFactory.TryGetObjectifTask(typeof(TaskFetchMails).FullName, out var task));
            Assert.IsType<TaskFetchMails>(task);
            Assert.False(ObjectifTaskFactory.TryGetObjectifTask("Unknown.Task", out task));
        }
    }
}
