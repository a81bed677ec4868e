using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Import
{
    /// <summary>
    /// Settings shared by project and organization creation from an import. Strings start empty,
    /// not null, and the target organization starts as the default id.
    /// </summary>
    internal abstract class ContextCreationConfig
    {
        public ContextCreationConfig()
        {
            Name                            = string.Empty;
            ShortName                       = string.Empty;
            // The default id means no target organization has been chosen.
            TargetOrganizationId            = default;
            XmiFilePath                     = string.Empty;
        }

        /// <summary>
        /// Gets or sets if the operation if from a previous version of Objectif Lean 
        /// from another database.
        /// </summary>
        public bool IsMigrationFromOtherDatabase { get; set; }

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the short name.
        /// </summary>
        public string ShortName { get; set; }

        /// <summary>
        /// Gets the organization to attach to the future project.
        /// </summary>
        public EntityId TargetOrganizationId { get; set; }

        /// <summary>
        /// Gets or sets the xmi path file.
        /// </summary>
        public string XmiFilePath { get; set; }
    }
}
