namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions
{
    /// <summary>
    ///     Diese Klasse ist ein Extension für <see cref="OpenDynamicHierarchicalQueryDynamicCommandExtensionBase" />.
    ///     Sie dient zur Bereitstellung des zu verwendenden EntityType
    /// </summary>
    public class ActivityOpenDynamicHierarchicalQueryDynamicCommandExtension : OpenDynamicHierarchicalQueryDynamicCommandExtensionBase
    {
        /// <summary>
        /// Fixes the entity type the base command opens the dynamic hierarchical query for.
        /// </summary>
        public override string EntityType => "Ixtevo.Objectif.Components.EntityComponent.Entities.Activity";

        /// <summary>
        /// An empty name is supplied for this command's deviance submenu.
        /// </summary>
        public override string DevianceSubMenuName => string.Empty;
    }
}
