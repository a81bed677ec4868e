namespace Ixtevo.Objectif.Components.CoreComponent.CoreViewServices.ViewServiceDefinition
{
  using Ixtevo.RiaFramework.RiaViewData;
  using Ixtevo.RiaFramework.RiaViewModel;

  /// <summary>Holds stored pane view models during processing.</summary>
  public interface IPaneViewModelService
  {
    /// <summary>
    /// Store pane view model in list to be able to reactivate view model later during loading of layout e.g.
    /// Could be used for serialization of view model, too.
    /// </summary>
    /// <param name="paneViewModel">pane view model to store</param>
    void StorePaneViewModelForActiveContext(ViewModel paneViewModel);

    /// <summary>
    /// Allows deserialization of pane view models before adding to dock manager when is used in combination with ViewModelFactory.
    /// Serialization of positions is now independent from pane view models especially useful to serialize into string variable instead of files.
    /// Method is corresponding to "RemovePaneViewModelFromActiveContext".
    /// </summary>
    ViewModel GetPaneViewModelForActiveContext(long instanceId);

    /// <summary>
    /// Removes stored pane view models from store.
    /// </summary>
    /// <param name="instanceId">id of the view model to be removed</param>
    void RemovePaneViewModelFromActiveContext(long instanceId);

    /// <summary>
    /// Removes all stored pane view models from store.
    /// </summary>
    void ClearPaneViewModelsForActiveContext();

    /// <summary>
    /// Removes all stored pane view models from store for a specific context entity id.
    /// </summary>
    void ClearPaneViewModels(EntityId contextEntityId);

    /// <summary>
    /// Removes all stored pane view models from store.
    /// </summary>
    void ClearAllPaneViewModels();

    /// <summary>
    /// Adds all stored pane view models to view model factory in dock manager.
    /// </summary>
    void AddPaneViewModelsToViewModelFactoryForActiveContext();

    /// <summary>
    /// Removes all stored pane view models from view model factory in dock manager.
    /// </summary>
    void RemovePaneViewModelsFromViewModelFactoryForActiveContext();
  }
}
