namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewDatas.Enumerations
{
    /// <summary>
    /// Implicit values from zero; keep new members at the end.
    /// </summary>
    public enum BackstageContentKind
    {
        ShowDefault,
        ShowUserBoard,
        ShowDashBoard,
        /// <summary>
        /// No kind chosen: the user has no backstage content setting of their own, so the general
        /// setting applies.
        /// </summary>
        NotDefined,
    }
}
