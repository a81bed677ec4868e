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
    }
}
