/*
 * Enumerates entity type kinds for a target context element, including combined kinds.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewModels.Enumeration
{
   public enum TargetContextElementEntityTypeKind
   {
      Organization,
      Project,
      Activity,
      Package,
      ActivityOrPackage,
      CumulativeFlowDiagram,
      ElementOrActivity
   }
}
