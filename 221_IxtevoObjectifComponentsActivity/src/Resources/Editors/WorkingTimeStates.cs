/*
 * Holds state enumerations nested in one class so that callers can import them statically, as the
 * working-time display does with WorkingTimeState.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityXaml.Resources.Editors
{
   public class WorkingTimeStates
   {
      public enum WorkingTimeState
      {
         Unplanned,
         Unedited,
         ThresholdUnmet,
         ThresholdMet,
         ThresholdExceeded,
      }

      public enum PlannedWorkingtimeState
      {
         Unloaded,
         Underloaded,
         Fullcapacity,
         Overloaded,
         Unplanned,
      }
   }
}
