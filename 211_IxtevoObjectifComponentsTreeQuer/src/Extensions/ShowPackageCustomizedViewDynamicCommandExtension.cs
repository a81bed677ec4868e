/*
 * Offers the same customized-views menu entry for packages under its own localized submenu, with
 * no visibility rule beyond the base class.
 */
using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices;

namespace Ixtevo.Objectif.Components.TreeQueryComponent.TreeQueryViewModels.Extensions
{
    public class ShowPackageCustomizedViewDynamicCommandExtension : ShowCustomizedViewDynamicCommandExtensionBase
    {
        public override string EntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";

        public override string DevianceSubMenuName => LocalizationService.Localize("DynamicMenuHeader_ShowPackageCustomizedViews#DevianceContextLocalization");
    }
}
