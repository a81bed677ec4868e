/*
 * Supplies the Artifact-specific settings for the shared customized-view dynamic command base
 * class: the fully qualified entity type name and a localized submenu header.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Extensions
{
  public class ShowArtifactCustomizedViewDynamicCommandExtension : ShowCustomizedViewDynamicCommandExtensionBase
  {
    public override string EntityType
    {
      get { return "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact"; }
    }

    public override string DevianceSubMenuName
    {
      get
      {
        // The header is looked up on every read rather than cached, so it reflects whatever the
        // localization service returns at that moment.
        return LocalizationService.Localize("DynamicMenuHeader_ShowArtifactCustomizedViews#DevianceContextLocalization");
      }
    }
  }
}
