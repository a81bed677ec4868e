/*
 * Holds two limits: recommended requirements are effectively unbounded (int.MaxValue), recently
 * satisfied ones stop at five.
 */
namespace Ixtevo.Objectif.Components.ProductComponent.ProductCommon
{
    public static class CompareDialogConstants
    {
        public const int MAX_RECOMMENDED_REQUIREMENTS = int.MaxValue;
        public const int MAX_RECENTLY_SATISFIED_REQUIREMENTS = 5;
    }
}
