/*
 * Binds the hierarchical-query commands to entities whose EntityTypeId equals the IPackage type
 * name, with an empty DevianceSubMenuName.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions;

public class PackageOpenDynamicHierarchicalQueryDynamicCommandExtension : OpenDynamicHierarchicalQueryDynamicCommandExtensionBase
{
    public override            string EntityType           => "Ixtevo.Objectif.Components.EntityComponent.Entities.IPackage";
    public override            string DevianceSubMenuName  => string.Empty;
}
