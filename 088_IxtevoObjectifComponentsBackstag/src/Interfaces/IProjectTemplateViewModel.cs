using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Interfaces
{
    /// <summary>
    /// Template details needed when creating a project: whether it has a configuration, whether it
    /// has placeholders, and the start date to use.
    /// </summary>
    public interface IProjectTemplateViewModel : ITemplateBaseViewModel
    {
        bool HasConfiguration { get; }
        /// <summary>
        /// Determine whether this template has any placeholders.
        /// </summary>
        bool HasPlaceholders { get; }
        /// <summary>
        /// Darf das Startdatum beim Erstellen des Projekts abgefragt werden (wenn konfiguriert);
        /// abh. davon, ob der Schritt übersprungen werden soll
        /// </summary>
        bool RequestStartDate { get; }
        /// <summary>
        /// Das Startdatum, zu dem das Template instanziiert werden soll
        /// </summary>
        DateTime StartDate { get; set; }
    }
}
