using Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewModelDefinition;
using System;

namespace Ixtevo.Objectif.Components.BackstageComponent.BackstageViewModels.Extensions
{
  /// <summary>
  /// Extension methods for IApplicationDefinition interfaces and classes.
  /// </summary>
  public static class ApplicationDefinitionExtension
  {
    /// <summary>
    /// Throws if the model is not of type BackstageMenuViewModel.
    /// </summary>
    /// <param name="model">Throws if this is not of type BackstageMenuViewModel</param>
    /// <returns>Returns itself.</returns>
    public static BackstageMenuViewModel ToBackstageMenuViewModel(this IBackstageMenu model)
    {
      // Null also fails this check and throws, so callers get no null back.
      if (!(model is BackstageMenuViewModel))
        throw new ArgumentException("IBackstageMenuViewModel instance must be of type BackstageMenuViewModel");

      return model as BackstageMenuViewModel;
    }
  }
}
