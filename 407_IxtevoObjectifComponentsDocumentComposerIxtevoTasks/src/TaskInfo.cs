using System;
using System.Collections.Generic;
using System.Linq;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoTasks
{
    /// <summary>A task of an imported project plan with its sub-tasks; the root stands for the project itself.</summary>
    public class TaskInfo
    {
        /// <summary>The task's id in the file, which predecessors refer to.</summary>
        public int Id { get; set; }
        public string Name { get; set; }
        public DateTime Start { get; set; }
        public DateTime Finish { get; set; }
        public TimeSpan Duration { get; set; }
        public TimeSpan Work { get; set; }
        public bool IsMilestone { get; set; }
        /// <summary>The constraint by the name of the activity restriction kinds (e.g. MustStartOn).</summary>
        public string Restriction { get; set; }
        /// <summary>The constraint's date; DateTime.MinValue where the file names none.</summary>
        public DateTime RestrictionDate { get; set; } = DateTime.MinValue;
        public List<int> Predecessors { get; } = new List<int>();
        /// <summary>The work of each assigned resource (by name), in minutes.</summary>
        public Dictionary<string, long> AssignedStaff { get; } = new Dictionary<string, long>();
        public List<TaskInfo> Children { get; } = new List<TaskInfo>();
        /// <summary>The id of the activity the task was imported into.</summary>
        public long ElementId { get; set; }

        public override string ToString()
        {
            return $"{Name} ({Id}): {Start:d} - {Finish:d}, {Children.Count} sub-tasks, {Children.Sum(CountTasks)} tasks below";
        }

        private static int CountTasks(TaskInfo task) => 1 + task.Children.Sum(CountTasks);
    }
}
