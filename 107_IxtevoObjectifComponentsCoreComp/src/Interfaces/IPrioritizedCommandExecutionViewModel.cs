using Ixtevo.RiaFramework.RiaViewData;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewModels.Interfaces
{
    /// <summary>
    /// Only the prioritized entity id is exposed; the command logic itself is not part of this
    /// contract.
    /// </summary>
    public interface IPrioritizedCommandExecutionViewModel
    {
        /// <summary>
        /// The entity that has to be processed with a higher priority.
        /// </summary>
        EntityId PrioritizedEntityId { get; }
    }
}
