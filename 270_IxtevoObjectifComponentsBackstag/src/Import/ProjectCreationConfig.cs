using Ixtevo.Objectif.Components.EntityComponent.EntityEnums;
using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageServices.Import
{
    /// <summary>
    /// Options for creating a project from an import. By default it creates a classic project that
    /// is not a value stream project, outside any value stream container, and not a migration.
    /// </summary>
    internal class ProjectCreationConfig : ContextCreationConfig
    {
        public ProjectCreationConfig()
        {
            IsMigrationFromOtherDatabase    = false;
            IsValueStreamProjectCreation    = false;
            ProjectKind                     = ProjectKind.Project;
            // The default id means no container value stream.
            ContainerValueStreamId          = default;
        }

        /// <summary>
        /// Gets or sets the container value stream.
        /// </summary>
        public EntityId ContainerValueStreamId { get; set; }

        /// <summary>
        /// Gets or sets whether to create a new <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.ValueStreamProject"/> or a <see cref="Ixtevo.Objectif.Components.EntityComponent.Entities.Project"/>
        /// </summary>
        public bool IsValueStreamProjectCreation { get; set; }

        /// <summary>
        /// Gets or sets the corresponding <see cref="ProjectKind"/>
        /// </summary>
        public ProjectKind ProjectKind { get; set; }
    }
}
