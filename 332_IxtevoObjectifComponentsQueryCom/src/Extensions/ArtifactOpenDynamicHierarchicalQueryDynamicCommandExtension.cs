/*
 * Binds the hierarchical-query commands to Artifact entities: only deviance ids whose EntityTypeId
 * equals this full type name get commands.
 */
namespace Ixtevo.Objectif.Components.QueryComponent.QueryViewModels.Extensions;

public class ArtifactOpenDynamicHierarchicalQueryDynamicCommandExtension : OpenDynamicHierarchicalQueryDynamicCommandExtensionBase
{
    public override            string EntityType           => "Ixtevo.Objectif.Components.EntityComponent.Entities.Artifact";
    public override            string DevianceSubMenuName  => string.Empty;
}
