using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Enums
{
    /// <summary>
    /// Der Wert der einzelnen Elemente-Optionen spiegelt seine Position im ViewModel "StartPageCreateOrganizationTabModel" wieder!
    /// Die Werte der Optionen sind fortlaufend definiert.
    /// In dieser Reihenfolge (von unten nach oben wie im ViewModel) werden dann entsprechend auch die sichtbaren Reiter nummeriert.
    /// </summary>
    public enum CreateOrganizationOption
    {
        /// <summary>
        /// The value is the tab's position in StartPageCreateOrganizationTabModel. Values must stay
        /// consecutive, starting at 0.
        /// </summary>
        Template = 0,

        File = 1,
    }
}
