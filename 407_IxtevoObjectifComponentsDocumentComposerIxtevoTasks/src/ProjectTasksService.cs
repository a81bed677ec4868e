/*
 * Parses a Project XML plan into a tree of TaskInfo objects rooted at the project. ImportProject
 * makes one pass over the tasks and places each one under the nearest earlier task with a lower
 * outline level. A second pass over the assignments then adds each resource's work, in minutes, to
 * its task. The resource names, the tasks by UID and the stack of open parents exist only for the
 * length of the call. Date and Span turn the format's text values into DateTime and TimeSpan, and
 * empty text becomes MinValue or zero.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace Ixtevo.Objectif.Components.DocumentComposerComponent.IxtevoTasks
{
    /// <summary>Reads the tasks of a project plan saved as Project XML (the XML format of project scheduling programs).</summary>
    public static class ProjectTasksService
    {
        // Constraint types of the format, by number, named as the activity restriction kinds.
        private static readonly string[] Constraints =
        {
            "AsSoonAsPossible", "AsLateAsPossible", "MustStartOn", "MustFinishOn",
            "StartNotEarlierThan", "StartNotLaterThan", "FinishNotEarlierThan", "FinishNotLaterThan"
        };

        /// <summary>
        /// The project as a tree of tasks by their outline level: the root is the project's summary
        /// task (or a task named after the project), each task holds its predecessors' ids and the
        /// work of its assigned resources.
        /// </summary>
        public static TaskInfo ImportProject(Stream stream)
        {
            XElement project = XDocument.Load(stream).Root;
            XNamespace ns = project.Name.Namespace;
            // Every element is looked up in the root's own namespace, so plans with or without a
            // default namespace are read the same way; a missing element yields null.
            string Value(XElement element, string name) => element.Element(ns + name)?.Value;

            // Maps resource UID to name. Resources without a name are left out, so their
            // assignments are skipped later; a document with no Resources element gives an empty
            // map.
            Dictionary<string, string> resources = project.Element(ns + "Resources")?.Elements(ns + "Resource")
                .Where(r => Value(r, "Name") != null).ToDictionary(r => Value(r, "UID"), r => Value(r, "Name")) ?? new Dictionary<string, string>();

            var root = new TaskInfo { Id = 0, Name = Value(project, "Title") ?? Value(project, "Name") ?? string.Empty };
            var byId = new Dictionary<int, TaskInfo>();
            // Holds the open ancestors by outline level, with the root at level 0 at the bottom,
            // so every task finds a parent.
            var parents = new Stack<(int Level, TaskInfo Task)>();
            parents.Push((0, root));
            foreach (XElement element in project.Element(ns + "Tasks")?.Elements(ns + "Task") ?? Enumerable.Empty<XElement>())
            {
                // Rows flagged IsNull get no place in the tree and cannot receive assignments.
                if (Value(element, "IsNull") == "1")
                    continue;
                int level = int.Parse(Value(element, "OutlineLevel") ?? "1", CultureInfo.InvariantCulture);
                // A level-0 task is the project summary: its fields are written onto the root
                // itself, replacing the title-based name, and it is not added as a child.
                var task = level == 0 ? root : new TaskInfo();
                task.Id = int.Parse(Value(element, "UID"), CultureInfo.InvariantCulture);
                task.Name = Value(element, "Name") ?? root.Name;
                task.Start = Date(Value(element, "Start"));
                task.Finish = Date(Value(element, "Finish"));
                task.Duration = Span(Value(element, "Duration"));
                task.Work = Span(Value(element, "Work"));
                task.IsMilestone = Value(element, "Milestone") == "1";
                if (int.TryParse(Value(element, "ConstraintType"), out int constraint) && constraint >= 0 && constraint < Constraints.Length)
                    task.Restriction = Constraints[constraint];
                task.RestrictionDate = Date(Value(element, "ConstraintDate"));
                task.Predecessors.AddRange(element.Elements(ns + "PredecessorLink").Select(p => int.Parse(Value(p, "PredecessorUID"), CultureInfo.InvariantCulture)));
                // A later task with the same UID replaces the earlier one here, so its assignments
                // go to the last one.
                byId[task.Id] = task;
                if (level == 0)
                    continue;

                // Pops until the top of the stack is shallower than this task. Example: levels 1,
                // 2, 2, 1 put A under the root and B under A; C also goes under A once B is
                // popped; D goes under the root once C and A are popped.
                while (parents.Peek().Level >= level)
                    parents.Pop();
                parents.Peek().Task.Children.Add(task);
                parents.Push((level, task));
            }

            foreach (XElement assignment in project.Element(ns + "Assignments")?.Elements(ns + "Assignment") ?? Enumerable.Empty<XElement>())
            {
                if (!int.TryParse(Value(assignment, "TaskUID"), out int taskId) || !byId.TryGetValue(taskId, out TaskInfo task))
                    continue;
                if (!resources.TryGetValue(Value(assignment, "ResourceUID") ?? string.Empty, out string resource))
                    continue;
                // Example: Work PT16H0M0S gives 960 minutes; the cast drops any fraction of a
                // minute.
                long minutes = (long)Span(Value(assignment, "Work")).TotalMinutes;
                // Several assignments of one resource to a task add up, and resources that share a
                // name share one entry.
                task.AssignedStaff[resource] = (task.AssignedStaff.TryGetValue(resource, out long known) ? known : 0) + minutes;
            }
            return root;
        }

        private static DateTime Date(string text)
        {
            // Text other than empty is parsed with the invariant culture and throws if it is not a
            // date.
            return string.IsNullOrEmpty(text) ? DateTime.MinValue : DateTime.Parse(text, CultureInfo.InvariantCulture, DateTimeStyles.None);
        }

        // Durations are written as e.g. PT16H0M0S.
        private static TimeSpan Span(string text)
        {
            return string.IsNullOrEmpty(text) ? TimeSpan.Zero : XmlConvert.ToTimeSpan(text);
        }
    }
}
