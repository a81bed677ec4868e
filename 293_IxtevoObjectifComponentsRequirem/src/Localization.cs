/*
 * Exposes the component's localized message texts as static properties. Every read calls
 * LocalizationService.Localize again, so this class caches nothing. Each key comes from nameof of
 * its own property, so renaming a property changes the key it looks up, and the resource entry has
 * to be renamed with it.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.RequirementComponent.RequirementViewModels
{
  /// <summary>
  /// The localized texts of this component's view models, one property a localization key, each
  /// named as its key.
  /// </summary>
  internal static class Localization
  {
    public static string DeriveRequirementsFromProjectDialog_Error_QueryNotSet => LocalizationService.Localize(nameof(DeriveRequirementsFromProjectDialog_Error_QueryNotSet));

    public static string DeriveRequirementsFromProjectDialog_Error_SelectQuery_NotLoaded => LocalizationService.Localize(nameof(DeriveRequirementsFromProjectDialog_Error_SelectQuery_NotLoaded));

    public static string DeriveRequirementsFromProjectDialog_Error_SelectQuery_NoRequirements_Main => LocalizationService.Localize(nameof(DeriveRequirementsFromProjectDialog_Error_SelectQuery_NoRequirements_Main));

    public static string DeriveRequirementsFromProjectDialog_Error_SelectQuery_NoRequirements_Detail => LocalizationService.Localize(nameof(DeriveRequirementsFromProjectDialog_Error_SelectQuery_NoRequirements_Detail));
  }
}
