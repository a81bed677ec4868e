using System.Collections.Generic;
using Ixtevo.RiaFramework.RiaViewData;
using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// View model for workspace.
  /// </summary>
  public interface IWorkspace
  {
    /// <summary>
    /// Id for searching the workspace view model - the entity id of the active context (organization, project, ...).
    /// </summary>
    EntityId EntityId { get; }

    /// <summary>
    /// Id for searching the workspace view model - solution for ViewModel won't accept IEntity as interface.
    /// </summary>
    long InstanceId { get; }

    /// <summary>
    /// For workspace this EntityId and the id of the active context are identical. This is the only place where the entity is update after initialization.
    /// </summary>
    EntityId ContextEntityId { get; set; }

    /// <summary>
    /// Name of the workspace view model.
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Returns the relationship relevant browser for the active menu in the workspace.
    /// </summary>
    IEnumerable<ViewModel> GetRelationshipBrowsers();
  }
}
