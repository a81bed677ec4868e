/*
 * The seven Gantt task kinds, each matching a group of label properties on IActivityView.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums
{
   public enum GanttLabelTaskKind
   {
      MilestoneTask,
      ReferencedMilestoneTask,
      FixedSummaryTask,
      SummaryTask,
      ReferencedTask,
      FixedTask,
      StandardTask
   }
}
