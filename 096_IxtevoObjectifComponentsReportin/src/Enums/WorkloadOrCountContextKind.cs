/*
 * Chooses between workload and count, with Workload as the zero default.
 */
namespace Ixtevo.Objectif.Components.ReportingComponent.ReportingViewDatas.Enums
{
    public enum WorkloadOrCountContextKind
    {
        Workload = 0,
        Count = 1,
    }
}
