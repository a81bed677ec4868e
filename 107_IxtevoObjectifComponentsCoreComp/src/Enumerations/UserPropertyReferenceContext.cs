using System;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Enumerations
{
    /// <summary>
    /// Die Datenbank-Attribute eines ProjectUsers können in verschiedenen Kontexten angezeigt werden.
    /// Abhängig vom Kontext stehen diese Attribute in verschiedenen Referenz-Elementrollen.
    /// </summary>
    public enum UserPropertyReferenceContext
    {
        // Kontext: Attribut wird als Anzeigeinformation eines Elements/Aktivität angezeigt, z.B. ActivityGrid.
        ElementOrActivity,

        // Kontext: Attribut wird als Anzeigeinformation eines ProjectUsers angezeigt, z.B. UserGrid.
        ProjectUser,

        // Kontext: Attribut ist eine Information eines abstraken Benutzers auf einem OrganizationalUnit- oder Position-Element
        ElementFromOrganization
    }
}
