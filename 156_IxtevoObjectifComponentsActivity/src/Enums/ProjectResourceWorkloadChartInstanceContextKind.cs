/*
 * The three context kinds for a project resource workload chart instance.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums
{
   public enum ProjectResourceWorkloadChartInstanceContextKind
   {
      Project,
      Activity,
      ProjectGroup
   }
}
