/*
 * Checks the task manager's next-due calculation for a yearly task that starts on 29 February. The
 * manager type, its constructor and its calculation method are not public, so the test sets the
 * configuration's properties, creates the manager and calls the method all through reflection. The
 * manager's single constructor argument is passed as null.
 */
using System;
using System.Reflection;
using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager;
using Ixtevo.Objectif.Components.TaskManagerComponent.TaskManagerViewModels;
using Xunit;

namespace TaskManager.Tests
{
    /// <summary>
    /// When the task manager next looks at a task configuration, as its loop works it out from the
    /// configuration's start and interval.
    /// </summary>
    public class ObjectifTaskManagerTests
    {
        [Fact]
        public void AYearlyTaskStartingOn29FebruaryIsNextDueOn28FebruaryInAYearWithoutIt()
        {
            var taskConfig = new ObjectifTaskConfigurationViewModel();
            typeof(ObjectifTaskConfigurationViewModel).GetProperty("Start").SetValue(taskConfig, new DateTime(2024, 2, 29, 6, 0, 0));
            typeof(ObjectifTaskConfigurationViewModel).GetProperty("Interval").SetValue(taskConfig, TaskInterval.EveryYear);
            var managerType = typeof(ObjectifTaskBase).Assembly.GetType("Ixtevo.Objectif.Components.TaskManagerComponent.TaskManager.ObjectifTaskManager");
            // NonPublic is needed to reach the constructor. The object[] { null } supplies one
            // null argument; a bare null would mean no arguments.
            var manager = Activator.CreateInstance(managerType, BindingFlags.Instance | BindingFlags.NonPublic, null, new object[] { null }, null);
            var calculateNextCheckDateTime = managerType.GetMethod("CalculateNextCheckDateTime", BindingFlags.Instance | BindingFlags.NonPublic);

            // Start is 29 Feb 2024 06:00 and the reference time is 10 Jan 2025 12:00. 2025 has no
            // 29 February, so the next yearly date falls back to 28 Feb 2025 while keeping the
            // 06:00 time of day.
            var next = calculateNextCheckDateTime.Invoke(manager, new object[] { taskConfig, new DateTime(2025, 1, 10, 12, 0, 0) });

            Assert.Equal(new DateTime(2025, 2, 28, 6, 0, 0), next);
        }
    }
}
