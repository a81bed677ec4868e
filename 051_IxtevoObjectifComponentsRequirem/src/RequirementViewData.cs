namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementQueryServices
{
    /// <summary>
    /// Role names of the requirement view compositions, as the view type's compositions name the
    /// view data collection they fill.
    /// </summary>
    public static class RequirementViewData
    {
        public const string PROP_CHILD_ACTIVITIES = "Activities";
    }
}
