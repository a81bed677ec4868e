using Ixtevo.RiaFramework.RiaViewModel;

namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition
{
  /// <summary>
  /// View model for backstage menu.
  /// </summary>
  public interface IBackstageMenu
  {
    /// <summary>
    /// Id for searching back stage menu - solution for ViewModel won't accept IEntity as interface
    /// </summary>
    long InstanceId { get; }

    /// <summary>
    /// View model for currently active menu.
    /// </summary>
    ViewModel ActiveMenu { get; set; }

    /// <summary>
    /// View model for project menu in backstage.
    /// </summary>
    ViewModel ProjectMenu { get; }
  }
}
