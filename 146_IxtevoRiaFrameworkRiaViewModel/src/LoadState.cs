namespace Ixtevo.RiaFramework.RiaViewModel
{
  /// <summary>
  /// How far a view model is loaded, as ViewModelService.RefreshViewModel refreshes it.
  /// </summary>
  public enum LoadState
  {
    /// <summary>
    /// The view model alone, without the children loaded into it since.
    /// </summary>
    Partially,

    /// <summary>
    /// The view model with the children loaded into it.
    /// </summary>
    Full
  }
}
