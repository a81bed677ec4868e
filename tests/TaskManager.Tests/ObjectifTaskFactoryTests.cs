using System.Linq;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.Tasks;
using Xunit;

namespace TaskManager.Tests
{
    /// <summary>
    /// The task types the task configuration dialog offers and the server runs, as the factory finds
    /// them in the application's folder.
    /// </summary>
    public class ObjectifTaskFactoryTests
    {
        [Fact]
        public void TheFactoryFindsEachTaskTypeAndBuildsItByItsFullName()
        {
            var tasks = ObjectifTaskFactory.GetAvailableObjectifTasks().ToList();

            Assert.Equal(30, tasks.Count);
            Assert.True(ObjectifTaskFactory.TryGetObjectifTask(typeof(TaskFetchMails).FullName, out var task));
            Assert.IsType<TaskFetchMails>(task);
            Assert.False(ObjectifTaskFactory.TryGetObjectifTask("Unknown.Task", out task));
        }
    }
}
