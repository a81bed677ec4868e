/*
 * The three context kinds for a cumulative flow diagram: project, activity, package.
 */
namespace Ixtevo.Objectif.Components.ActivityComponent.ActivityViewModels.Enums
{
   public enum CumulativeFlowDiagramContextKind
   {
      Project,
      Activity,
      Package
   }
}
